/*
 * Holds a map from stage ID to previous stage ID and stores it as line-based text: a count line,
 * then one key line and one value line per pair. Loading rebuilds the map from that text and falls
 * back to an empty map on any parse failure. savePreviousStage updates a single pair and at once
 * persists the previous-stage block.
 */
using System;
using System.IO;
using System.Linq;

public class PersistentPreviousStagesInfo : PersistentScriptableObject
{
    public DictionaryStrKeyStringValue savedPreviousStages = new DictionaryStrKeyStringValue();

    public override string GetObjectDataForSaving()
    {
        // Example: {"s1":"s0"} gives "1", "s1", "s0" on three lines. An empty map gives "0"
        // followed by one line break.
        return savedPreviousStages.Count + Environment.NewLine + String.Join(Environment.NewLine, savedPreviousStages.Select(x => x.Key + Environment.NewLine + x.Value).ToArray());
    }

    public override void InitPersistent()
    {
        savedPreviousStages.Clear();
    }

    public override void LoadObjectFromSavedData(string data)
    {
        if (String.IsNullOrEmpty(data))
        {
            InitPersistent();
            return;
        }
            
        StringReader sr = null;
        try
        {
            savedPreviousStages.Clear();

            sr = new StringReader(data);

            // A non-numeric first line throws here. The catch then logs the error and leaves the
            // map empty.
            int amountOfStages = int.Parse(sr.ReadLine());
            for (int i = 0; i < amountOfStages; i++)
            {
                String stageId = sr.ReadLine();
                String previousStageId = sr.ReadLine();
                savedPreviousStages.Add(stageId, previousStageId);
            }
        }
        catch (Exception e)
        {
            Logging.LogBugReportException(e.Message + e.StackTrace);
            InitPersistent();
        }
        finally
        {
            if (sr != null)
                sr.Close();
        }
    }

    /// <summary>
    /// Adds the pair, or replaces the previous stage if one is already stored, then saves at once.
    /// </summary>
    public void savePreviousStage(String stage, String previousStage)
    {
        if (savedPreviousStages.ContainsKey(stage))
        {
            savedPreviousStages[stage] = previousStage;
        }
        else
        {
            savedPreviousStages.Add(stage, previousStage);
        }

        MonoSingleton<PersistenceManager>.Instance.SavePreviousStageBlock();
    }
}
