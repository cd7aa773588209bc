/*
 * Exercises profile storage end to end through ProfileManager and PersistenceManager. It covers
 * the profile list and per-profile object-data files, saving, loading and resetting persistence
 * blocks at a chapter start, the logic nodes that read and write the active profile's flags and
 * scene, checkpoint saves with play time, the profile picker UI, and the build settings and
 * light-mapping nodes. Tests build their scenes with the static helpers and drive frames and time
 * through Host. Many tests call Host.Reset between two starts and then expect the second
 * StartProfileManagers to rebuild its state from the files under Application.persistentDataPath.
 * The tampering tests rewrite those UTF-16 files directly and expect the changed content to be
 * refused.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PersistenceTests : EngineTest
{
    // ---- scene building ----

    /// <summary>Wakes the scene's objects and runs their first frame.</summary>
    static void Start(GameObject managers)
    {
        // Unity calls Start only on active objects, so activation has to come first; the following
        // frame is what runs each component's Start, in the order the components were added.
        managers.SetActive(true);
        Host.Frame();
    }

    static ProfileManager StartProfileManagers() { return StartProfiles(ProfileManagers()); }

    /// <summary>A previous run that made the profile and left it active; the next start is a fresh one.</summary>
    static void PlayedBefore(string profile, ProfileData.ProfileDataFlagsEnum flags, string savedStage)
    {
        ProfileManager profiles = StartProfileManagers();
        profiles.AddNewPlayerProfile(profile);
        profiles.ActivateAnotherProfile(profile);
        // "Stage" is the object-data key that AddPersistence gives the stage block, so a later
        // chapter start loads this single saved entry into its stage info.
        profiles.SaveObjectData("Stage", new[] { savedStage });
        // The flags are assigned after the object data is written, and saveProfile writes them
        // out; the tests after a reset read these flags back from disk.
        profiles.CurrentProfile.ProfileDataFlags = flags;
        profiles.saveProfile();
        Host.Reset();
    }

    /// <summary>A chapter scene's persistence manager whose stage block holds the given stage info, its other blocks empty.</summary>
    static PersistenceManager AddPersistence(GameObject managers, PersistentStageInfo stage)
    {
        var persistence = managers.AddComponent<PersistenceManager>();
        persistence.ProgressBlock = Block("Progress");
        // Only this block gets a real info object; the other three are built with a name alone,
        // which the summary above calls empty.
        persistence.StageBlock = Block("Stage", stage);
        persistence.StagePreviousBlock = Block("PreviousStages");
        persistence.AchievementsBlock = Block("Achievements");
        return persistence;
    }

    /// <summary>Stands for a script that starts between persistence and stages: records what it finds then.</summary>
    class StartProbe : MonoBehaviour
    {
        /// <summary>
        /// Both fields are captured in Start, so they show the persistence manager's state at the
        /// moment a component added between it and the stage manager starts.
        /// </summary>
        public bool InLoadPhase;
        public string LoadedStage;

        void Start()
        {
            InLoadPhase = PersistenceManager.Instance.InLoadPhase;
            // Entry 0 of the stage block's list is the info object passed to AddPersistence; its
            // saved data is the loaded stage name.
            LoadedStage = PersistenceManager.Instance.StageBlock.PersistenceList[0].GetObjectDataForSaving();
        }
    }

    /// <summary>Runs the node in a scene's logic graph on a custom signal; its out slots S1 and S2 each deactivate a marker object; gives the slot it went out of.</summary>
    static NodeSlotEnum RunNode(BaseGUILogicNode node)
    {
        // Only one ComponentsManager is created per scene, so several RunNode calls in the same
        // test share it.
        if (!ComponentsManager.InstanceExistsInScene()) new GameObject("Components", typeof(ComponentsManager));
        // The node's instance ID is part of each name, so repeated calls in one test get distinct
        // markers and handler IDs.
        GameObject s1 = Identified("S1 " + node.GetInstanceID()), s2 = Identified("S2 " + node.GetInstanceID());
        node.SlotOut1.Add(new LogicTransition(Deactivate(s1), NodeSlotEnum.S1));
        // Nodes with a single out slot leave SlotOut2 null; then s2 is never deactivated and the
        // result can only be S1 or None.
        if (node.SlotOut2 != null) node.SlotOut2.Add(new LogicTransition(Deactivate(s2), NodeSlotEnum.S1));
        LogicGraph graph = Graph(Chain("run", node));
        var logic = new GameObject("Logic");
        // The logic object stays inactive while its ID and graph are assigned, so the handler
        // already has both when it wakes.
        logic.SetActive(false);
        var handler = logic.AddComponent<GraphicalLogicHandler>();
        handler.CompID = NewID("Logic " + node.GetInstanceID());
        handler.LogicGraphs.Add(graph);
        logic.SetActive(true);
        // This frame runs the handler's Start before the signal is sent.
        Host.Frame();
        LogicHandler.SendSignalToLogicHandler(handler.CompID, "run");
        // A tenth of a second gives the graph time to pass the signal through the node to a
        // marker.
        Host.RunFor(0.1f);
        // s1 is checked first, and None means neither marker was switched off.
        return !s1.activeSelf ? NodeSlotEnum.S1 : !s2.activeSelf ? NodeSlotEnum.S2 : NodeSlotEnum.None;
    }

    static T Persistent<T>() where T : PersistentScriptableObject { return ScriptableObject.CreateInstance<T>(); }

    static string ProfilesFolder { get { return Path.Combine(Application.persistentDataPath, "Profiles"); } }

    // ---- job 1: profiles ----

    [Fact]
    public void AddingAProfileChecksItsNameAndRemovingRefusesTheActiveOne()
    {
        ProfileManager profiles = StartProfileManagers();

        // A name made only of spaces counts as empty, not as wrong characters.
        Assert.Equal(AddProfileResultEnum.EmptyName, profiles.AddNewPlayerProfile("   "));
        Assert.Equal(AddProfileResultEnum.WrongCharacters, profiles.AddNewPlayerProfile("Ann?"));
        Assert.Equal(AddProfileResultEnum.NameTooLong, profiles.AddNewPlayerProfile("A name far too long"));
        // The padded name succeeds, and the plain name on the next line is then a duplicate, so
        // names are compared without their surrounding spaces.
        Assert.Equal(AddProfileResultEnum.Succefull, profiles.AddNewPlayerProfile(" Ann "));
        Assert.Equal(AddProfileResultEnum.DuplicitName, profiles.AddNewPlayerProfile("Ann"));
        // The loop starts at 1 because one profile already exists. With a maximum of five, for
        // example, it adds P1 to P4 and fills the list.
        for (int i = 1; i < ProfileManager.MaxNumberOfProfiles; i++) profiles.AddNewPlayerProfile("P" + i);
        Assert.Equal(AddProfileResultEnum.TooManyProfiles, profiles.AddNewPlayerProfile("Bob"));

        profiles.ActivateAnotherProfile("Ann");
        // Removal refuses the active profile even though it exists.
        Assert.Equal(RemoveProfileResultEnum.CurrentlyActive, profiles.RemovePlayerProfile("Ann"));
        Assert.Equal(RemoveProfileResultEnum.NotFound, profiles.RemovePlayerProfile("Bob"));
        Assert.Equal(RemoveProfileResultEnum.EmptyName, profiles.RemovePlayerProfile(""));
        Assert.Equal(RemoveProfileResultEnum.Succefull, profiles.RemovePlayerProfile("P1"));
        Assert.DoesNotContain("P1", profiles.getProfileNames());
    }

    [Fact]
    public void ActivatingAProfileLoadsItsLanguageAndRaisesTheEvent()
    {
        ProfileManager profiles = StartProfileManagers();
        profiles.AddNewPlayerProfile("Ann");
        profiles.AddNewPlayerProfile("Bob");
        // This registers a language pack resource for "SK", whose "hello" item reads "Ahoj".
        Host.RegisterResource(LocalisationManager.LanguagePackDirectory + "SK", new TextAsset("<language name=\"Slovensky\" title=\"EN\"><item key=\"hello\">Ahoj</item></language>"));
        profiles.ActivateAnotherProfile("Bob");
        // The language is saved for the profile that is active at this point, not for the first
        // one.
        profiles.saveLanguageSettings("SK");
        int raised = 0;
        // The handler is attached after setup, so only the two activations below are counted.
        profiles.activateAnotherProfile += () => raised++;

        Assert.Equal(ActivateProfileResultEnum.Succefull, profiles.ActivateAnotherProfile("Ann"));
        // A profile with no saved language gives the default text for the key.
        Assert.Equal("Hello", LocalisationManager.Instance.Item("hello"));
        Assert.Equal(ActivateProfileResultEnum.Succefull, profiles.ActivateAnotherProfile("Bob"));

        Assert.Equal("Bob", profiles.CurrentProfile.ProfileName);
        Assert.Equal("Ahoj", LocalisationManager.Instance.Item("hello"));
        // One raise per successful activation call: two calls give 2.
        Assert.Equal(2, raised);
    }

    [Fact]
    public void TheProfileListIsReadBackOnTheNextStart()
    {
        ProfileManager profiles = StartProfileManagers();
        profiles.AddNewPlayerProfile("Ann");
        profiles.AddNewPlayerProfile("Bob");
        profiles.ActivateAnotherProfile("Bob");
        profiles.SetCurrentProfileUnityScene("Chapter1");
        profiles.saveHintEnabled(false);
        profiles.saveLanguageSettings("SK");
        profiles.CurrentProfile.SetBitOnProfileDataFlag(ProfileData.ProfileDataFlagsEnum.Chapter1_Finish);
        // Audio settings are set as well, so the reloaded values below show that they belong to
        // the same saved state.
        AudioMixerManager.Instance.setMusicVol(0.25f);
        AudioMixerManager.Instance.setMasterVol(AudioMixerManager.MasterSoundEnabled.OFF);

        Host.Reset();
        // The language pack is registered again after the reset, because the next start applies
        // the reloaded profile's language and the text check reads from it.
        Host.RegisterResource(LocalisationManager.LanguagePackDirectory + "SK", new TextAsset("<language name=\"Slovensky\" title=\"EN\"><item key=\"hello\">Ahoj</item></language>"));
        profiles = StartProfileManagers();

        Assert.Equal(new List<string> { "Ann", "Bob" }, profiles.getProfileNames());
        ProfileData bob = profiles.CurrentProfile;
        Assert.Equal("Bob", bob.ProfileName);
        // The second profile added is expected to get folder "1".
        Assert.Equal("1", bob.FolderName);
        Assert.Equal("Chapter1", bob.UnityScene);
        Assert.Equal("SK", bob.ProfileLanguage);
        Assert.Equal("Ahoj", LocalisationManager.Instance.Item("hello"));
        Assert.False(bob.HintsEnable);
        Assert.True(bob.IsSetProfileDataFlag(ProfileData.ProfileDataFlagsEnum.Chapter1_Finish));
        Assert.Equal(0.25f, AudioMixerManager.Instance.getMusicVol());
        Assert.False(AudioMixerManager.Instance.getMasterVol());
    }

    [Fact]
    public void ATamperedProfileListIsRefusedByItsHash()
    {
        ProfileManager profiles = StartProfileManagers();
        profiles.AddNewPlayerProfile("Ann");
        profiles.ActivateAnotherProfile("Ann");
        string file = Path.Combine(ProfilesFolder, "plist");
        // The file is read and rewritten as UTF-16 (Encoding.Unicode), so only the name changes. A
        // file that no longer matches its stored hash must be refused.
        File.WriteAllText(file, File.ReadAllText(file, System.Text.Encoding.Unicode).Replace("Ann", "Eve"), System.Text.Encoding.Unicode);

        Host.Reset();
        profiles = StartProfileManagers();

        // The whole list is dropped, not only the edited entry, and no profile is left current.
        Assert.Empty(profiles.getProfileNames());
        Assert.Null(profiles.CurrentProfile);
    }

    // ---- job 2: per-profile object data ----

    [Fact]
    public void ObjectDataRoundTripsAndATamperedFileGivesNull()
    {
        ProfileManager profiles = StartProfileManagers();
        profiles.AddNewPlayerProfile("Ann");
        profiles.ActivateAnotherProfile("Ann");

        // The null entry is dropped, while the multi-line entry and the empty string survive, so
        // three values come back.
        profiles.SaveObjectData("Door", new[] { "open", null, "two\nlines", "" });
        Assert.Equal(new[] { "open", "two\nlines", "" }, profiles.LoadObjectData("Door"));

        string file = Path.Combine(ProfilesFolder, profiles.CurrentProfile.FolderName, "Door");
        // Editing the saved file's content makes the load return null instead of the altered
        // values.
        File.WriteAllText(file, File.ReadAllText(file, System.Text.Encoding.Unicode).Replace("open", "shut"), System.Text.Encoding.Unicode);
        Assert.Null(profiles.LoadObjectData("Door"));
    }

    // ---- job 3: persistence blocks ----

    [Fact]
    public void SavedBlocksLoadBackAndResettingTheChapterKeepsOnlyAchievements()
    {
        GameObject managers = ProfileManagers();
        // The component is added here directly, not through AddPersistence, so that an extra block
        // named "Chapter1_TIME" can join PersistenceBlocks next to the four named ones.
        var persistence = managers.AddComponent<PersistenceManager>();
        var progress = Persistent<PersistentStageInfo>();
        var stage = Persistent<PersistentStageInfo>();
        var previous = Persistent<PersistentPreviousStagesInfo>();
        var achievements = Persistent<PersistentStageInfo>();
        var time = Persistent<PersistentChapterTimeCounter>();
        persistence.ProgressBlock = Block("Progress", progress);
        persistence.StageBlock = Block("Stage", stage);
        persistence.StagePreviousBlock = Block("PreviousStages", previous);
        persistence.AchievementsBlock = Block("Achievements", achievements);
        persistence.PersistenceBlocks.Add(Block("Chapter1_TIME", time));
        // The managers start before any profile exists; the profile is created and activated
        // afterwards, and the blocks save into that profile.
        Start(managers);
        ProfileManager.Instance.AddNewPlayerProfile("Ann");
        ProfileManager.Instance.ActivateAnotherProfile("Ann");

        progress.StoredStageName = "Door open";
        stage.StoredStageName = "Hall";
        previous.savePreviousStage("Hall", "Gate");
        achievements.StoredStageName = "Gold";
        time.Time = 12.5f;
        persistence.SaveAllBlocks();
        // InitAllBlocks clears the in-memory values, so the next load can only restore them from
        // the saved data.
        persistence.InitAllBlocks();
        Assert.Equal("", stage.StoredStageName);
        Assert.Empty(previous.savedPreviousStages);

        persistence.LoadAllBlocks();
        Assert.Equal(new object[] { "Door open", "Hall", "Gate", "Gold", 12.5f }, new object[] { progress.StoredStageName, stage.StoredStageName, previous.savedPreviousStages["Hall"], achievements.StoredStageName, time.Time });

        // ResetChapter clears the saved chapter data. After reloading, only the achievements block
        // keeps its value, and the time block drops to 0.
        persistence.ResetChapter();
        persistence.LoadAllBlocks();
        Assert.Equal(new object[] { "", "", 0, "Gold", 0f }, new object[] { progress.StoredStageName, stage.StoredStageName, previous.savedPreviousStages.Count, achievements.StoredStageName, time.Time });
    }

    [Fact]
    public void AChapterStartsWithTheProfileThenLoadsItsBlocksAndLeavesTheLoadPhaseWhenStagesFinishLoading()
    {
        PlayedBefore("Ann", ProfileData.ProfileDataFlagsEnum.None, "Hall");
        GameObject managers = ProfileManagers();
        PersistenceManager persistence = AddPersistence(managers, Persistent<PersistentStageInfo>());
        // The probe is added between PersistenceManager and StageManager, so its Start runs after
        // persistence has loaded and before the stages finish.
        StartProbe probe = managers.AddComponent<StartProbe>();
        managers.AddComponent<StageManager>();
        Start(managers);

        Assert.True(probe.InLoadPhase);
        Assert.Equal("Hall", probe.LoadedStage);
        // By the end of the start frame the stage manager has finished loading, and the
        // persistence manager has left the load phase.
        Assert.False(persistence.InLoadPhase);
    }

    [Fact]
    public void AFinishedChapterStartsFromCleanBlocksAndClearsItsFlag()
    {
        // Chapter1_Finish is combined with FirstRun, so the check below can show that only the
        // finish bit is cleared.
        PlayedBefore("Ann", ProfileData.ProfileDataFlagsEnum.Chapter1_Finish | ProfileData.ProfileDataFlagsEnum.FirstRun, "Hall");
        GameObject managers = ProfileManagers();
        var stage = Persistent<PersistentStageInfo>();
        PersistenceManager persistence = AddPersistence(managers, stage);
        // finishChapterFlag is set through SetField, which tells this chapter's manager which
        // finished flag it reacts to.
        SetField(persistence, "finishChapterFlag", ProfileData.ProfileDataFlagsEnum.Chapter1_Finish);
        Start(managers);

        // The stage starts empty instead of with the saved "Hall".
        Assert.Equal("", stage.StoredStageName);
        Host.Reset();
        ProfileData ann = StartProfileManagers().CurrentProfile;
        // After the reset, only FirstRun remains, so the cleared flag was also written to disk.
        Assert.Equal(ProfileData.ProfileDataFlagsEnum.FirstRun, ann.ProfileDataFlags);
        // The cleared stage block was saved back as a single empty entry.
        Assert.Equal(new[] { "" }, ProfileManager.Instance.LoadObjectData("Stage"));
    }

    // ---- job 4: profile flag and scene nodes ----

    [Fact]
    public void FlagNodesSetSaveAndTestTheActiveProfilesFlag()
    {
        PlayedBefore("Ann", ProfileData.ProfileDataFlagsEnum.None, "Hall");
        ProfileManager profiles = StartProfileManagers();
        var isSet = ScriptableObject.CreateInstance<IsSetProfileFlagLogicNode>();
        isSet.Flag = ProfileData.ProfileDataFlagsEnum.Chapter2_Finish;
        // The flag is not set yet, so the query leaves through S2.
        Assert.Equal(NodeSlotEnum.S2, RunNode(isSet));

        var set = ScriptableObject.CreateInstance<SetProfileFlagLogicNode>();
        set.Flag = ProfileData.ProfileDataFlagsEnum.Chapter2_Finish;
        set.Value = true;
        Assert.Equal(NodeSlotEnum.S1, RunNode(set));
        // A fresh node is needed because RunNode appends transitions to the node it is given;
        // reusing the earlier query would give its slots a second set of targets.
        isSet = ScriptableObject.CreateInstance<IsSetProfileFlagLogicNode>();
        isSet.Flag = ProfileData.ProfileDataFlagsEnum.Chapter2_Finish;
        Assert.Equal(NodeSlotEnum.S1, RunNode(isSet));

        Host.Reset();
        // The flag survives a reset, so the set node also saved the profile.
        Assert.True(StartProfileManagers().CurrentProfile.IsSetProfileDataFlag(ProfileData.ProfileDataFlagsEnum.Chapter2_Finish));
    }

    [Fact]
    public void SceneNodeSetsTheProfilesSceneAndTheDeleteNodeRemovesItsSaveData()
    {
        PlayedBefore("Ann", ProfileData.ProfileDataFlagsEnum.None, "Hall");
        ProfileManager profiles = StartProfileManagers();
        var setScene = ScriptableObject.CreateInstance<SetActiveProfileUnitySceneLogicNode>();
        setScene.LevelName = "Chapter2";
        Assert.Equal(NodeSlotEnum.S1, RunNode(setScene));
        // A node with no LevelName leaves through S2 and leaves the earlier scene in place.
        Assert.Equal(NodeSlotEnum.S2, RunNode(ScriptableObject.CreateInstance<SetActiveProfileUnitySceneLogicNode>()));
        Assert.Equal("Chapter2", profiles.CurrentProfile.UnityScene);

        Assert.Equal(NodeSlotEnum.S1, RunNode(ScriptableObject.CreateInstance<DeleteActiveProfileSaveDataLogicNode>()));
        Assert.False(Directory.Exists(Path.Combine(ProfilesFolder, profiles.CurrentProfile.FolderName)));
        // With its folder deleted, the profile's object data reads as null.
        Assert.Null(profiles.LoadObjectData("Stage"));

        Host.Reset();
        // The scene is still read back after the reset, so deleting save data keeps the profile
        // entry itself.
        Assert.Equal("Chapter2", StartProfileManagers().CurrentProfile.UnityScene);
    }

    // ---- job 5: checkpoints and play time ----

    [Fact]
    public void ACheckpointSavesProgressAndPlayTimeAndTheTotalSumsTheProfilesTimes()
    {
        PlayedBefore("Ann", ProfileData.ProfileDataFlagsEnum.None, "Hall");
        GameObject managers = ProfileManagers();
        var graph = ScriptableObject.CreateInstance<ValueGraph>();
        var checkpoint = ScriptableObject.CreateInstance<ProgressValueNode>();
        checkpoint.NodeName = "DoorOpen";
        checkpoint.IsCheckPoint = true;
        var counter = ScriptableObject.CreateInstance<ValueNode>();
        counter.NodeName = "Counter";
        foreach (ValueNode node in new[] { checkpoint, counter }) { node.ParentGraph = graph; graph.ValueNodes.Add(node); }
        var checkPoints = managers.AddComponent<CheckPointManager>();
        checkPoints.ValueProgressGraph = graph;
        PersistenceManager persistence = AddPersistence(managers, Persistent<PersistentStageInfo>());
        // The progress block is replaced by one holding the value graph, which is what a
        // checkpoint saves.
        persistence.ProgressBlock = Block("Progress", graph);
        var chapterTime = Persistent<PersistentChapterTimeCounter>();
        persistence.PersistenceBlocks.Add(Block("Chapter1_TIME", chapterTime));
        var time = managers.AddComponent<TimeManager>();
        // SetField points the TimeManager's private counter at the chapter time block, so the play
        // time is saved under "Chapter1_TIME".
        SetField(time, "persistentTimeCounter", chapterTime);
        Start(managers);
        int saves = 0;
        checkPoints.SaveGame += () => saves++;
        ProfileManager profiles = ProfileManager.Instance;

        Host.RunFor(10f);
        // Changing a node that is not a checkpoint neither raises SaveGame nor writes progress.
        counter.Value = 3f;
        Assert.Equal(0, saves);
        Assert.Null(profiles.LoadObjectData("Progress"));

        // Setting the checkpoint node's value saves at once, with no frame in between.
        checkpoint.Value = 1f;
        Assert.Equal(1, saves);
        // The single saved entry holds three lines, joined with the platform newline.
        Assert.Equal(string.Join(System.Environment.NewLine, "1", "DoorOpen", "1"), profiles.LoadObjectData("Progress")[0]);
        Assert.InRange(time.PlayTime, 10f, 10.1f);
        // The saved time is expected to parse back to PlayTime within three decimal places.
        Assert.Equal(time.PlayTime, float.Parse(profiles.LoadObjectData("Chapter1_TIME")[0]), 3);

        profiles.SaveObjectData("Chapter2_TIME", new[] { "5" });
        // The total adds every chapter's saved time for the profile: about 10 from this chapter
        // plus 5 from "Chapter2_TIME".
        Assert.Equal(time.PlayTime + 5f, TimeManager.getTotalPlayTime(), 3);
    }

    // ---- job 6: profile picker ----

    static GameObject UIObject(string name, Transform parent, params System.Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // SetParent with false keeps the child's local values rather than its world position.
        go.transform.SetParent(parent, false);
        foreach (System.Type type in components) go.AddComponent(type);
        return go;
    }

    [Fact]
    public void ThePickerShowsAButtonPerProfileMarksTheCurrentOneAndScrollsPastThree()
    {
        ProfileManager profiles = StartProfileManagers();
        foreach (string name in new[] { "Ann", "Bob", "Cid", "Dan" }) profiles.AddNewPlayerProfile(name);
        profiles.ActivateAnotherProfile("Bob");

        GameObject template = UIObject("ProfileButton", null, typeof(Button), typeof(UIProfileButtonHolder));
        UIObject("Background", template.transform, typeof(Image));
        UIObject("Label", template.transform, typeof(TMPro.TextMeshProUGUI));
        Button profileButton = template.GetComponent<Button>();
        ColorBlock colors = profileButton.colors;
        // The template's normal color is gray, so the white one marking the current profile stands
        // out in the check below.
        colors.normalColor = Color.gray;
        profileButton.colors = colors;
        GameObject canvas = UIObject("ProfilesCanvas", null, typeof(Canvas));
        // The canvas stays inactive while the panel's fields are assigned, and is activated only
        // after all of them are set.
        canvas.SetActive(false);
        GameObject panelObject = UIObject("ScrollPanel", canvas.transform, typeof(LayoutElement));
        var panel = panelObject.AddComponent<UIScrollPanelHandler>();
        panel.profileButton = profileButton;
        // The viewport starts with Content as its only child, so the child 1 checked below is an
        // object the panel adds and gives currentImage.
        panel.verticalLayout = UIObject("Content", UIObject("Viewport", panelObject.transform).transform).transform;
        panel.scrollbar = UIObject("Scrollbar", panelObject.transform, typeof(Scrollbar)).GetComponent<Scrollbar>();
        panel.currentImage = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), Vector2.zero);
        canvas.SetActive(true);
        Host.Frame();

        panel.createProfilesUI();
        UIProfileButtonHolder[] buttons = panel.verticalLayout.GetComponentsInChildren<UIProfileButtonHolder>();
        Assert.Equal(new[] { "Ann", "Bob", "Cid", "Dan" }, System.Array.ConvertAll(buttons, b => b.ProfileName));
        Assert.Equal("Cid", buttons[2].GetComponentInChildren<TMPro.TMP_Text>().text);
        Assert.Equal(new[] { Color.gray, Color.white, Color.gray, Color.gray }, System.Array.ConvertAll(buttons, b => b.GetComponent<Button>().colors.normalColor));
        Assert.Same(panel.currentImage, panel.verticalLayout.parent.GetChild(1).GetComponent<Image>().sprite);
        Assert.True(panel.scrollbar.gameObject.activeSelf);
        // Four profiles with the second one current are expected to place the scrollbar at 2/3.
        Assert.Equal(2f / 3f, panel.scrollbar.value, 4);

        // Clicking a button changes the panel's CurrentProfile; the profile manager is not asked
        // to activate it here.
        buttons[2].GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Cid", panel.CurrentProfile);

        profiles.RemovePlayerProfile("Dan");
        profiles.ActivateAnotherProfile("Cid");
        panel.createProfilesUI();
        buttons = panel.verticalLayout.GetComponentsInChildren<UIProfileButtonHolder>();
        Assert.Equal(3, buttons.Length);
        Assert.Equal(Color.white, buttons[2].GetComponent<Button>().colors.normalColor);
        // With three profiles the scrollbar is hidden, so scrolling only appears above three.
        Assert.False(panel.scrollbar.gameObject.activeSelf);
    }

    // ---- job 7: build settings and light mapping ----

    [Fact]
    public void GlobalSettingsLoadTheBuildSettingsAssetAndReportTheDevice()
    {
        var buildSettings = ScriptableObject.CreateInstance<GlobalBuildSettings>();
        buildSettings.versionCode = 42;
        buildSettings.buildCode = "2.3";
        // The asset is registered at the path that GlobalSettingsManager loads from.
        Host.RegisterResource(GeneralPaths.CurrentGlobalBuildSettingsPath, buildSettings);
        var settings = new GameObject("Settings", typeof(GlobalSettingsManager)).GetComponent<GlobalSettingsManager>();

        // A versionCode of 42 is reported as 1000042.
        Assert.Equal(1000042, settings.VersionCode);
        Assert.Equal("2.3", settings.VersionName);
        List<string> lines = settings.getInformationToBugReport();
        Assert.Contains("versionCompression - ETC", lines);
        Assert.Contains("processorCount - " + SystemInfo.processorCount, lines);
        // The test host reports a Null graphics device, and that is the value the bug report line
        // carries.
        Assert.Contains("graphicsDeviceType - " + UnityEngine.Rendering.GraphicsDeviceType.Null, lines);
        Assert.Contains("qualitySettingsName - " + QualitySettings.names[QualitySettings.GetQualityLevel()], lines);
    }

    [Fact]
    public void TheLightMappingNodeAppliesTheHoldersLightmapsAndProbesAndSwitchesItsObjects()
    {
        new GameObject("Components", typeof(ComponentsManager));
        GameObject lamp = Identified("Lamp"), candle = Identified("Candle");
        candle.SetActive(false);
        // Two baked probes hold 54 coefficients, 27 each, filled by the loop below.
        LightmapSettings.lightProbes.bakedProbes = new UnityEngine.Rendering.SphericalHarmonicsL2[2];
        var info = ScriptableObject.CreateInstance<LightMappingInfo>();
        info.LightMaps.Add(new Texture2D(4, 4, TextureFormat.RGBA32, false));
        for (int i = 0; i < 2 * 27; i++) info.LightProbesCoeficients.Add(i);
        var holder = ScriptableObject.CreateInstance<LightInfoHolder>();
        holder.LightMappingInfo = info;
        holder.ActiveObjects = new List<ObjectID> { candle.GetComponent<IdentifiableComponent>().CompID };
        // The deactivation list includes a null ID, and the node still leaves through S1.
        holder.DeactivatedObjects = new List<ObjectID> { lamp.GetComponent<IdentifiableComponent>().CompID, null };
        var node = ScriptableObject.CreateInstance<SwitcherLightMappingLogicNode>();
        node.LightInfoHolder = holder;

        Assert.Equal(NodeSlotEnum.S1, RunNode(node));
        Assert.Same(info.LightMaps[0], LightmapSettings.lightmaps[0].lightmapLight);
        UnityEngine.Rendering.SphericalHarmonicsL2[] probes = LightmapSettings.lightProbes.bakedProbes;
        // The values show channel-major order within each probe: entry [c, k] is c*9+k plus 27 per
        // probe, so [2,8] of probe 0 is 26 and [0,0] of probe 1 is 27.
        Assert.Equal(new[] { 0f, 26f, 27f, 53f }, new[] { probes[0][0, 0], probes[0][2, 8], probes[1][0, 0], probes[1][2, 8] });
        Assert.True(candle.activeSelf);
        Assert.False(lamp.activeSelf);
    }
}
