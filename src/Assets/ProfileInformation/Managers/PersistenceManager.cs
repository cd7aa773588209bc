/*
 * Keeps four named persistence blocks and a list of extra blocks in step with the current
 * profile's saved object data. To save a block, each entry is turned into one string, and the
 * strings are stored as an array under the block's trimmed ID through ProfileManager. To load,
 * that array is read back and its strings are handed to the entries in the same order; null
 * entries are skipped on both sides so the positions line up. Start resets every entry, may save
 * and clear a chapter-finish flag, then enters the load phase and loads all blocks. The load phase
 * lasts until StageManager raises its loading-finished event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class PersistenceManager : MonoSingleton<PersistenceManager>
{
    /// <summary>
    /// The four fixed blocks are assigned in the inspector and exposed through the matching
    /// properties below.
    /// </summary>
    [SerializeField]
    private PersistenceBlock _progressBlock;
    [SerializeField]
    private PersistenceBlock _stageBlock;
    [SerializeField]
    private PersistenceBlock _stagePreviousBlock;
    [SerializeField]
    private PersistenceBlock _achievementsBlock;

    /// <summary>
    /// Extra blocks are handled in one loop by InitAllBlocks, SaveOtherBlocks and LoadOtherBlocks.
    /// Each is stored under its own ID.
    /// </summary>
    [SerializeField]
    private List<PersistenceBlock> _persistenceBlocks = new List<PersistenceBlock>();

    /// <summary>
    /// Set true by Start just before LoadAllBlocks, and set false again only by the StageManager
    /// loading-finished handler.
    /// </summary>
    private bool inLoadPhase;

    /// <summary>
    /// Profile flag that marks the chapter as finished. Start compares it with None, and clears it
    /// after re-saving all blocks.
    /// </summary>
    [SerializeField] private ProfileData.ProfileDataFlagsEnum finishChapterFlag;

    /// <summary>
    /// Every Save method reuses this one scratch buffer and clears it before filling it for a
    /// block.
    /// </summary>
    private List<String> _tempStringList = new List<String>();
    /// <summary>
    /// The setter ignores null, so the buffer can never become null.
    /// </summary>
    private List<String> TempStringList
    {
        get { return _tempStringList; }
        set
        {
            if (value == null) return;
            _tempStringList = value;
        }
    }

    /// <summary>
    /// The setter ignores null, so the loops over PersistenceBlocks never meet a null list.
    /// </summary>
    public List<PersistenceBlock> PersistenceBlocks
    {
        get { return _persistenceBlocks; }
        set
        {
            if (value == null) return;

            _persistenceBlocks = value;
        }
    }

    public PersistenceBlock StageBlock
    {
        get { return _stageBlock; }
        set { _stageBlock = value; }
    }

    public PersistenceBlock ProgressBlock
    {
        get { return _progressBlock; }
        set { _progressBlock = value; }
    }

    public PersistenceBlock AchievementsBlock
    {
        get { return _achievementsBlock; }
        set { _achievementsBlock = value; }
    }

    public PersistenceBlock StagePreviousBlock
    {
        get { return _stagePreviousBlock; }
        set { _stagePreviousBlock = value; }
    }

    public bool InLoadPhase
    {
        get { return inLoadPhase; }
        private set { inLoadPhase = value; }
    }

    public override void Init()
    {
        base.Init();

        // Requires a StageManager, since this handler is what ends the load phase.
        MonoSingleton<StageManager>.Instance.LoadingFinishedEvent += Instance_LoadingFinishedEvent;

        // CheckPointManager is optional. Only when it is in the scene does a checkpoint save also
        // write the progress block.
        if (MonoSingleton<CheckPointManager>.InstanceExistsInScene())
        {
            MonoSingleton<CheckPointManager>.Instance.SaveGame += Instance_SaveGame;
        }
    }

    /// <summary>
    /// A checkpoint writes only the progress block. Stage, achievement and other blocks are left as
    /// last saved.
    /// </summary>
    private void Instance_SaveGame()
    {
        SaveProgressBlock();
    }

    void Instance_LoadingFinishedEvent()
    {
        InLoadPhase = false;
    }

    public override void Start()
    {
        base.Start();
        // With no profile, nothing is reset or loaded, and InLoadPhase keeps its current value.
        if (MonoSingleton<ProfileManager>.Instance.CurrentProfile == null)
        {
            Logging.LogError("Persistence Manager -> Current Profile is null!");
            return;
        }

        Logging.Log("LOADING", LoggingTagsEnum.DEBUG);

        // Runs before the flag checks, so any SaveAllBlocks below stores these freshly initialized
        // values for every block, achievements included, and replaces the saved data.
        InitAllBlocks();

        // Cases: fix flag and GameCompleted both set: save all blocks, then clear the finish flag
        // and the fix flag. Fix flag set, game not completed, finish flag configured but not set:
        // clear only the fix flag. Fix flag not set but finish flag set: save all blocks and clear
        // the finish flag. Any other case changes nothing. The profile is saved after each change.
        if (MonoSingleton<ProfileManager>.Instance.CurrentProfile.IsSetProfileDataFlag(
            ProfileData.ProfileDataFlagsEnum.ResetAchievementInconsistencyFix))
        {
            if (MonoSingleton<ProfileManager>.Instance.CurrentProfile.IsSetProfileDataFlag(
                ProfileData.ProfileDataFlagsEnum.GameCompleted))
            {
                SaveAllBlocks();
                MonoSingleton<ProfileManager>.Instance.CurrentProfile.SetBitOnProfileDataFlag(
                    finishChapterFlag,
                    false);

                MonoSingleton<ProfileManager>.Instance.CurrentProfile.SetBitOnProfileDataFlag(
                    ProfileData.ProfileDataFlagsEnum.ResetAchievementInconsistencyFix,
                    false);

                MonoSingleton<ProfileManager>.Instance.saveProfile();
            }
            else if (finishChapterFlag != ProfileData.ProfileDataFlagsEnum.None)
            {
                if (!MonoSingleton<ProfileManager>.Instance.CurrentProfile.IsSetProfileDataFlag(finishChapterFlag))
                {
                    MonoSingleton<ProfileManager>.Instance.CurrentProfile.SetBitOnProfileDataFlag(
                        ProfileData.ProfileDataFlagsEnum.ResetAchievementInconsistencyFix,
                        false);

                    MonoSingleton<ProfileManager>.Instance.saveProfile();
                }
            }
        }
        else if (MonoSingleton<ProfileManager>.Instance.CurrentProfile.IsSetProfileDataFlag(finishChapterFlag))
        {
            SaveAllBlocks();
            MonoSingleton<ProfileManager>.Instance.CurrentProfile.SetBitOnProfileDataFlag(
                finishChapterFlag,
                false);
            MonoSingleton<ProfileManager>.Instance.saveProfile();
        }

        // Loading happens after any flag-driven save. If that save ran, LoadAllBlocks reads back
        // the data just written.
        InLoadPhase = true;
        LoadAllBlocks();
    }

    /// <summary>
    /// Each flag selects one group of blocks to reset to defaults. Every selected block must be
    /// assigned and its entries must be non-null, because nothing is checked here.
    /// </summary>
    public void InitAllBlocks(bool progressBlock = true, bool stageBlock = true, 
        bool stagePreviousBlock = true, bool achievementBlock = true, bool otherBlocks = true)
    {
        if (progressBlock)
        {
            for (int i = 0; i < ProgressBlock.PersistenceList.Count; i++)
            {
                ProgressBlock.PersistenceList[i].InitPersistent();
            }
        }

        if (stageBlock)
        {
            for (int i = 0; i < StageBlock.PersistenceList.Count; i++)
            {
                StageBlock.PersistenceList[i].InitPersistent();
            }
        }

        if (stagePreviousBlock)
        {
            for (int i = 0; i < StagePreviousBlock.PersistenceList.Count; i++)
            {
                StagePreviousBlock.PersistenceList[i].InitPersistent();
            }
        }

        if (achievementBlock)
        {
            for (int i = 0; i < AchievementsBlock.PersistenceList.Count; i++)
            {
                AchievementsBlock.PersistenceList[i].InitPersistent();
            }
        }

        if (otherBlocks)
        {
            for (int i = 0; i < PersistenceBlocks.Count; i++)
            {
                for (int ix = 0; ix < PersistenceBlocks[i].PersistenceList.Count; ix++)
                {
                    PersistenceBlocks[i].PersistenceList[ix].InitPersistent();
                }
            }
        }
    }

    /// <summary>
    /// A missing block, or an ID that is empty or only whitespace, saves nothing. Null entries are
    /// skipped, so entries [A, null, B] give a two-string array. The loaders count positions the
    /// same way.
    /// </summary>
    public void SaveProgressBlock()
    {
        if (ProgressBlock == null || string.IsNullOrEmpty(ProgressBlock.BlockID))
            return;

        string blockId = ProgressBlock.BlockID.Trim();

        if (string.IsNullOrEmpty(blockId))
            return;

        // The buffer may still hold another block's strings, so it is emptied before this block is
        // collected.
        TempStringList.Clear();

        for (int i = 0; i < ProgressBlock.PersistenceList.Count; i++)
        {
            if (ProgressBlock.PersistenceList[i] == null)
                continue;

            TempStringList.Add(ProgressBlock.PersistenceList[i].GetObjectDataForSaving());
        }

        // ToArray passes a separate array, so later reuse of the buffer does not change what was
        // handed over.
        MonoSingleton<ProfileManager>.Instance.SaveObjectData(blockId, TempStringList.ToArray());
    }

    /// <summary>
    /// Same pattern as SaveProgressBlock, for the achievements block.
    /// </summary>
    public void SaveAchievementBlock()
    {
        if (AchievementsBlock == null || string.IsNullOrEmpty(AchievementsBlock.BlockID))
            return;

        string blockId = AchievementsBlock.BlockID.Trim();

        if (string.IsNullOrEmpty(blockId))
            return;

        TempStringList.Clear();

        for (int i = 0; i < AchievementsBlock.PersistenceList.Count; i++)
        {
            if (AchievementsBlock.PersistenceList[i] == null)
                continue;

            TempStringList.Add(AchievementsBlock.PersistenceList[i].GetObjectDataForSaving());
        }

        MonoSingleton<ProfileManager>.Instance.SaveObjectData(blockId, TempStringList.ToArray());
    }

    /// <summary>
    /// Same pattern as SaveProgressBlock, for the current-stage block.
    /// </summary>
    public void SaveStageBlock()
    {
        if (StageBlock == null || string.IsNullOrEmpty(StageBlock.BlockID))
            return;

        string blockId = StageBlock.BlockID.Trim();

        if (string.IsNullOrEmpty(blockId))
            return;

        TempStringList.Clear();

        for (int i = 0; i < StageBlock.PersistenceList.Count; i++)
        {
            if (StageBlock.PersistenceList[i] == null)
                continue;

            TempStringList.Add(StageBlock.PersistenceList[i].GetObjectDataForSaving());
        }

        MonoSingleton<ProfileManager>.Instance.SaveObjectData(blockId, TempStringList.ToArray());
    }

    /// <summary>
    /// Same pattern, for the previous-stage block. PersistentPreviousStagesInfo calls this after
    /// every change it records.
    /// </summary>
    public void SavePreviousStageBlock()
    {
        if (StagePreviousBlock == null || String.IsNullOrEmpty(StagePreviousBlock.BlockID))
            return;

        string blockId = StagePreviousBlock.BlockID.Trim();

        if (string.IsNullOrEmpty(blockId))
            return;

        TempStringList.Clear();
        for (int i = 0; i < StagePreviousBlock.PersistenceList.Count; i++)
        {
            if (StagePreviousBlock.PersistenceList[i] == null) continue;
            TempStringList.Add(StagePreviousBlock.PersistenceList[i].GetObjectDataForSaving());
        }

        MonoSingleton<ProfileManager>.Instance.SaveObjectData(blockId, TempStringList.ToArray());
    }

    /// <summary>
    /// A null block or a blank ID skips only that block; the loop goes on to the rest. Each block
    /// gets its own cleared buffer and its own save call.
    /// </summary>
    public void SaveOtherBlocks()
    {
        for (int i = 0; i < PersistenceBlocks.Count; i++)
        {
            if (PersistenceBlocks[i] == null)
                continue;

            if (String.IsNullOrEmpty(PersistenceBlocks[i].BlockID))
                continue;

            string blockId = PersistenceBlocks[i].BlockID.Trim();

            if (string.IsNullOrEmpty(blockId))
                continue;

            TempStringList.Clear();
            for (int x = 0; x < PersistenceBlocks[i].PersistenceList.Count; x++)
            {
                if (PersistenceBlocks[i].PersistenceList[x] == null)
                    continue;

                TempStringList.Add((PersistenceBlocks[i].PersistenceList[x].GetObjectDataForSaving()));
            }

            MonoSingleton<ProfileManager>.Instance.SaveObjectData(blockId, TempStringList.ToArray());
        }
    }

    /// <summary>
    /// Saves in the order progress, achievements, stage, previous stage, others. Flags set to false
    /// leave that group's stored data untouched.
    /// </summary>
    public void SaveAllBlocks(bool progressBlock = true, bool stageBlock = true, 
        bool stagePreviousBlock = true, bool achievementBlock = true, bool otherBlocks = true)
    {
        if (progressBlock)
        {
            SaveProgressBlock();
        }

        if (achievementBlock)
        {
            SaveAchievementBlock();
        }

        if (stageBlock)
        {
            SaveStageBlock();
        }

        if (stagePreviousBlock)
        {
            SavePreviousStageBlock();
        }

        if (otherBlocks)
        {
            SaveOtherBlocks();
        }
    }

    /// <summary>
    /// If no data is saved under the ID, every entry is reset to defaults instead. Otherwise the
    /// saved strings go to the non-null entries in order. The counter moves only on non-null
    /// entries, matching how the save skipped them. Extra saved strings are ignored.
    /// </summary>
    public void LoadProgressBlock()
    {
        if (ProgressBlock == null)
            return;

        if (String.IsNullOrEmpty(ProgressBlock.BlockID))
            return;

        string blockId = ProgressBlock.BlockID.Trim();

        if (string.IsNullOrEmpty(blockId))
            return;

        string[] progressData = MonoSingleton<ProfileManager>.Instance.LoadObjectData(blockId);

        if (progressData == null)
        {
            for (int i = 0; i < ProgressBlock.PersistenceList.Count; i++)
            {
                ProgressBlock.PersistenceList[i].InitPersistent();
            }
            return;
        }

        int count = 0;
        // Example: three non-null entries but only two saved strings. The third access throws, the
        // error is logged, the first two entries keep their loaded values, and the third keeps
        // whatever it held before.
        try
        {
            for (int i = 0; i < ProgressBlock.PersistenceList.Count; i++)
            {
                if (ProgressBlock.PersistenceList[i] == null)
                    continue;

                ProgressBlock.PersistenceList[i].LoadObjectFromSavedData(progressData[count++]);
            }
        }
        catch (Exception e)
        {
            Logging.LogBugReportException("Persistence Load Error ... Inconsistent in block:" + blockId + " ... skipping block." + e.Message + e.StackTrace);
        }
    }

    /// <summary>
    /// Same loading pattern as LoadProgressBlock, for the current-stage block.
    /// </summary>
    public void LoadStageBlock()
    {
        if (StageBlock == null)
            return;

        if (String.IsNullOrEmpty(StageBlock.BlockID))
            return;

        string blockId = StageBlock.BlockID.Trim();

        if (string.IsNullOrEmpty(blockId))
            return;

        string[] progressData = MonoSingleton<ProfileManager>.Instance.LoadObjectData(blockId);

        if (progressData == null)
        {
            for (int i = 0; i < StageBlock.PersistenceList.Count; i++)
            {
                StageBlock.PersistenceList[i].InitPersistent();
            }
            return;
        }

        int count = 0;
        try
        {
            for (int i = 0; i < StageBlock.PersistenceList.Count; i++)
            {
                if (StageBlock.PersistenceList[i] == null)
                    continue;

                StageBlock.PersistenceList[i].LoadObjectFromSavedData(progressData[count++]);
            }
        }
        catch (Exception e)
        {
            Logging.LogBugReportException("Persistence Load Error ... Inconsistent in block:" + blockId + " ... skipping block." + e.Message + e.StackTrace);
        }
    }

    /// <summary>
    /// Same loading pattern, for the previous-stage block.
    /// </summary>
    public void LoadPreviousStageBlock()
    {
        if (StagePreviousBlock == null)
            return;

        if (string.IsNullOrEmpty(StagePreviousBlock.BlockID))
            return;

        string blockId = StagePreviousBlock.BlockID.Trim();

        if (string.IsNullOrEmpty(blockId))
            return;

        string[] progressData = MonoSingleton<ProfileManager>.Instance.LoadObjectData(blockId);

        if (progressData == null)
        {
            for (int i = 0; i < StagePreviousBlock.PersistenceList.Count; i++)
            {
                StagePreviousBlock.PersistenceList[i].InitPersistent();
            }
            return;
        }

        int count = 0;
        try
        {
            for (int i = 0; i < StagePreviousBlock.PersistenceList.Count; i++)
            {
                if (StagePreviousBlock.PersistenceList[i] == null)
                    continue;

                StagePreviousBlock.PersistenceList[i].LoadObjectFromSavedData(progressData[count++]);
            }
        }
        catch (Exception e)
        {
            Logging.LogBugReportException("Persistence Load Error ... Inconsistent in block:" + blockId + " ... skipping block." + e.Message + e.StackTrace);
        }
    }

    /// <summary>
    /// Each block has its own try, so one inconsistent block is logged and skipped while the
    /// remaining blocks still load.
    /// </summary>
    public void LoadOtherBlocks()
    {
        for (int i = 0; i < PersistenceBlocks.Count; i++)
        {
            if (PersistenceBlocks[i] == null)
                continue;

            if (String.IsNullOrEmpty(PersistenceBlocks[i].BlockID))
                continue;

            string blockId = PersistenceBlocks[i].BlockID.Trim();

            if (string.IsNullOrEmpty(blockId))
                continue;

            string[] progressData = MonoSingleton<ProfileManager>.Instance.LoadObjectData(blockId);

            if (progressData == null)
            {
                for (int ix = 0; ix < PersistenceBlocks[i].PersistenceList.Count; ix++)
                {
                    PersistenceBlocks[i].PersistenceList[ix].InitPersistent();
                }
            }
            else
            {
                int count = 0;

                try
                {
                    for (int x = 0; x < PersistenceBlocks[i].PersistenceList.Count; x++)
                    {
                        if (PersistenceBlocks[i].PersistenceList[x] == null)
                            continue;

                        PersistenceBlocks[i].PersistenceList[x].LoadObjectFromSavedData(progressData[count++]);
                    }
                }
                catch (Exception e)
                {
                    Logging.LogBugReportException("Persistence Load Error ... Inconsistent in block:" + blockId + " ... skipping block." + e.Message + e.StackTrace);
                }
            }
        }
    }

    /// <summary>
    /// Same loading pattern, for the achievements block.
    /// </summary>
    public void LoadAchievementsBlock()
    {
        if (AchievementsBlock == null)
            return;

        if (String.IsNullOrEmpty(AchievementsBlock.BlockID))
            return;

        string blockId = AchievementsBlock.BlockID.Trim();

        if (string.IsNullOrEmpty(blockId))
            return;

        string[] progressData = MonoSingleton<ProfileManager>.Instance.LoadObjectData(blockId);

        if (progressData == null)
        {
            for (int i = 0; i < AchievementsBlock.PersistenceList.Count; i++)
            {
                AchievementsBlock.PersistenceList[i].InitPersistent();
            }
            return;
        }

        int count = 0;
        try
        {
            for (int i = 0; i < AchievementsBlock.PersistenceList.Count; i++)
            {
                if (AchievementsBlock.PersistenceList[i] == null)
                    continue;

                AchievementsBlock.PersistenceList[i].LoadObjectFromSavedData(progressData[count++]);
            }
        }
        catch (Exception e)
        {
            Logging.LogBugReportException("Persistence Load Error ... Inconsistent in block:" + blockId + " ... skipping block." + e.Message + e.StackTrace);
        }
    }

    /// <summary>
    /// Loads in the order progress, stage, others, previous stage, achievements, which is not the
    /// order SaveAllBlocks uses.
    /// </summary>
    public void LoadAllBlocks()
    {
        LoadProgressBlock();

        LoadStageBlock();

        LoadOtherBlocks();

        LoadPreviousStageBlock();

        LoadAchievementsBlock();
    }

    /// <summary>
    /// Resets and saves every group except achievements, so achievement progress survives a chapter
    /// reset both in memory and in the saved data.
    /// </summary>
    public void ResetChapter()
    {
        InitAllBlocks(true, true, true, false, true);
        SaveAllBlocks(true, true, true, false, true);
    }
}
