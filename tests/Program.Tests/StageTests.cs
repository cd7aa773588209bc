/*
 * Exercises the stage manager and the scene systems around it on an engine host. It covers stage
 * transitions with their camera, save and light effects, start-up, clicks on a stage, the stage
 * logic nodes, inventory item stages, game view switching, level loading and the minigame node.
 * The helpers build the managers on an inactive object and switch it on only once every field is
 * set, so the components wake fully configured. Logic graphs report an outcome by deactivating a
 * marker object, and a test reads the marker's activeSelf to learn which event fired or which out
 * slot a node took. Most tests create a ComponentsManager object first and step two frames before
 * acting.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageTests : EngineTest
{
    /// <summary>
    /// Shared by every test in the class and never reset; only its uniqueness matters, because it
    /// keeps marker names distinct.
    /// </summary>
    static int MarkerCount;

    // The managers a game scene holds: input, stages (with its own logic handler) and camera. ComponentsManager comes first, in its own object.
    static StageManager BuildManagers(StageControl startingStage, PersistentStageInfo stageInfo = null, LogicGraph ownGraph = null)
    {
        // Components added to an inactive object do not wake until it is activated, so the manager
        // fields are filled in below before any of their Awake code runs.
        var managers = new GameObject("Managers");
        managers.SetActive(false);
        managers.AddComponent<InputManagerAdvanced>();
        StageManager stageManager = managers.AddComponent<StageManager>();
        stageManager.StartingStageControl = startingStage;
        stageManager.PersistentInfoAboutCurrentStage = stageInfo;
        // Uses the GraphicalLogicHandler that comes with StageManager. The extra graph goes in
        // before activation, so it is already listening when the manager starts; the start-up test
        // relies on this to catch its started signal.
        if (ownGraph != null) managers.GetComponent<GraphicalLogicHandler>().LogicGraphs.Add(ownGraph);
        managers.AddComponent<CameraManager>();
        // Activation wakes InputManagerAdvanced, StageManager and CameraManager with their fields
        // already set.
        managers.SetActive(true);
        return stageManager;
    }

    /// <summary>
    /// Pre-increment, so the first marker made in a run is "Marker 1".
    /// </summary>
    static GameObject NewMarker() { return Marker("Marker " + ++MarkerCount); }

    // A logic graph whose verifier deactivates the returned marker when its event comes.
    static LogicGraph OnEvent(BaseGUILogicNode verifier, out GameObject marker)
    {
        marker = NewMarker();
        // The verifier's first out slot leads to the node that deactivates the marker, entered on
        // its S1. The marker going inactive is therefore the sign that the event arrived.
        verifier.SlotOut1.Add(new LogicTransition(Deactivate(marker), NodeSlotEnum.S1));
        return Graph(verifier);
    }

    static GameObject OnInternalCall(StageControl control, InternalCallEnum call)
    {
        // The graph goes on the given stage control's own logic handler, so the marker drops only
        // when that stage receives the internal call.
        var verifier = ScriptableObject.CreateInstance<InternalCallEventVerifier>();
        verifier.InternalCall = call;
        control.LogicHandler.LogicGraphs.Add(OnEvent(verifier, out GameObject marker));
        return marker;
    }

    static GameObject OnInputCall(StageControl control, InputCallEnum call)
    {
        // Same as OnInternalCall, but it listens for an input call on the stage's handler.
        var verifier = ScriptableObject.CreateInstance<InputCallEventVerifier>();
        verifier.InputCall = call;
        control.LogicHandler.LogicGraphs.Add(OnEvent(verifier, out GameObject marker));
        return marker;
    }

    // Runs a node on the logic handler and tells which out slot it went on.
    static NodeSlotEnum Run(LogicHandler handler, BaseGUILogicNode node)
    {
        // Gives each out slot its own fresh marker, so whichever one goes inactive identifies the
        // slot the node left by.
        GameObject s1 = NewMarker(), s2 = NewMarker();
        node.SlotOut1.Add(new LogicTransition(Deactivate(s1), NodeSlotEnum.S1));
        // SlotOut2 may be null on a single-out node, which is why the null-conditional is used;
        // such a node can only report S1 or None.
        node.SlotOut2?.Add(new LogicTransition(Deactivate(s2), NodeSlotEnum.S1));
        // The slot is read straight after this call, so the node and its transitions must finish
        // inside it. A node that finishes later reads as None.
        handler.ExecuteLogicOrder(node, NodeSlotEnum.S1);
        // S1 is checked first. For example, a node that left by O2 keeps s1 active and deactivates
        // s2, which gives S2; if neither marker changed, the result is None.
        return !s1.activeSelf ? NodeSlotEnum.S1 : !s2.activeSelf ? NodeSlotEnum.S2 : NodeSlotEnum.None;
    }

    static void Tap(Vector2 at)
    {
        TapAt(at);
        // Half a second of host time lets the input manager handle both the press and the release
        // of the tap.
        Host.RunFor(0.5f);
    }

    [Fact]
    public void ATransitionMovesTheCameraToTheNewStageTellsBothStagesSavesItAndFadesTheLight()
    {
        // Created before anything else, as the comment on BuildManagers asks.
        new GameObject("Components", typeof(ComponentsManager));
        var graph = ScriptableObject.CreateInstance<StagesGraph>();
        // The light assertions below tie the last argument to the stage's light: the camera light
        // is 1 while in Hall and ends at 3 after the move to Desk.
        Stage hall = NewStage(graph, "Hall", 1f);
        Stage desk = NewStage(graph, "Desk", 3f);
        // Only Hall has a transition, to Desk; its one-second time is the length of the light fade
        // checked at the end.
        hall.Transitions.Add(new Transition { Destination = desk, TransitionTime = 1f });
        StageControl hallControl = NewStageControl(hall);
        StageControl deskControl = NewStageControl(desk);
        GameObject hallLeft = OnInternalCall(hallControl, InternalCallEnum.StageLeave);
        GameObject deskEntered = OnInternalCall(deskControl, InternalCallEnum.StageEnter);
        var stageInfo = ScriptableObject.CreateInstance<PersistentStageInfo>();
        StageManager stageManager = BuildManagers(hallControl, stageInfo);
        CameraPrimary camera = NewCamera(false);
        // Two frames: after the first the manager has started but has no current stage, and the
        // second enters the starting stage. The start-up test shows the same split.
        Host.Frame();
        Host.Frame();
        Assert.Same(hallControl, stageManager.CurrentStageControl);
        Assert.Equal(1f, camera.CameraLight.intensity);

        Stage left = null, entered = null;
        bool afterEnter = false;
        // The handlers are attached after start-up, so they record only the transition made below.
        stageManager.NewStageEnter += (oldStage, newStage) => { left = oldStage; entered = newStage; };
        stageManager.AfterNewStageEnter += () => afterEnter = true;
        // The effects below are checked with no frame stepped, so SetNewStage applies them at
        // once: camera target and type, leave and enter calls, saved stage name and both events.
        Assert.True(stageManager.SetNewStage(deskControl));

        Assert.Same(deskControl, stageManager.CurrentStageControl);
        Assert.Same(deskControl.SingleObject, MonoSingleton<CameraManager>.Instance.CurrentManTarget);
        Assert.Equal(CameraTypeEnum.AroundTargetWorld, MonoSingleton<CameraManager>.Instance.CameraData.CameraType);
        Assert.False(hallLeft.activeSelf);
        Assert.False(deskEntered.activeSelf);
        // Stores the destination's name; this is the value the start-up test reads back to pick
        // the stage to enter.
        Assert.Equal("Desk", stageInfo.StoredStageName);
        Assert.Same(hall, left);
        Assert.Same(desk, entered);
        Assert.True(afterEnter);

        // Halfway through the one-second fade from 1 to 3 the light is expected near 2; the test
        // allows 1.8 to 2.2.
        Host.RunFor(0.5f);
        Assert.InRange(camera.CameraLight.intensity, 1.8f, 2.2f);
        // At 1.1 s in total the fade is past its one-second length and sits exactly at Desk's 3.
        Host.RunFor(0.6f);
        Assert.Equal(3f, camera.CameraLight.intensity);
    }

    [Fact]
    public void ATransitionIsRefusedWhileTransitionsAreOffOrWhenNoTransitionLeadsToTheStage()
    {
        new GameObject("Components", typeof(ComponentsManager));
        var graph = ScriptableObject.CreateInstance<StagesGraph>();
        Stage hall = NewStage(graph, "Hall");
        Stage desk = NewStage(graph, "Desk");
        Stage attic = NewStage(graph, "Attic");
        hall.Transitions.Add(new Transition { Destination = desk });
        StageControl hallControl = NewStageControl(hall);
        StageControl deskControl = NewStageControl(desk);
        StageControl atticControl = NewStageControl(attic);
        StageManager stageManager = BuildManagers(hallControl);
        Host.Frame();
        Host.Frame();

        // With transitions switched off, even Desk, which Hall does lead to, is refused.
        stageManager.CanTransitionStage = false;
        Assert.False(stageManager.SetNewStage(deskControl));
        stageManager.CanTransitionStage = true;
        // Attic has no transition from Hall, so moving to it is refused even with transitions on;
        // a null target is refused too.
        Assert.False(stageManager.SetNewStage(atticControl));
        Assert.False(stageManager.SetNewStage(null));
        // Every refusal leaves the current stage unchanged.
        Assert.Same(hallControl, stageManager.CurrentStageControl);
    }

    [Fact]
    public void StartSignalsItsOwnHandlerReportsLoadingAndEntersTheStoredStageOnTheNextFrame()
    {
        new GameObject("Components", typeof(ComponentsManager));
        var graph = ScriptableObject.CreateInstance<StagesGraph>();
        StageControl hallControl = NewStageControl(NewStage(graph, "Hall"));
        StageControl deskControl = NewStageControl(NewStage(graph, "Desk"));
        var stageInfo = ScriptableObject.CreateInstance<PersistentStageInfo>();
        // The saved name differs from the starting stage, so entering Desk proves the stored name
        // wins over StartingStageControl.
        stageInfo.StoredStageName = "Desk";
        var startedSignal = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
        // The signal name the manager sends on start; the graph on its own handler deactivates
        // `started` when the signal arrives.
        startedSignal.CustomSignal = "sys_stageManagerStarted";
        StageManager stageManager = BuildManagers(hallControl, stageInfo, OnEvent(startedSignal, out GameObject started));
        // the saved previous stages name a stage that this scene does not hold: it is passed over
        stageManager.PersistentInfoAboutPreviousStages = ScriptableObject.CreateInstance<PersistentPreviousStagesInfo>();
        stageManager.PersistentInfoAboutPreviousStages.savedPreviousStages.Add("Desk", "Attic");
        bool loadingFinished = false;
        stageManager.LoadingFinishedEvent += () => loadingFinished = true;

        // The first frame sends the started signal and raises LoadingFinishedEvent, but enters no
        // stage yet, so CurrentStageControl is still null.
        Host.Frame();
        Assert.False(started.activeSelf);
        Assert.True(loadingFinished);
        Assert.Null(stageManager.CurrentStageControl);

        // On the second frame the manager enters the stage named in the stored info, Desk, and
        // passes over the saved previous-stage entry for Attic.
        Host.Frame();
        Assert.Same(deskControl, stageManager.CurrentStageControl);
    }

    [Fact]
    public void ClicksOutsideUIZonesReachTheCurrentStageOnlyWhileStageClicksAreAllowed()
    {
        new GameObject("Components", typeof(ComponentsManager));
        var graph = ScriptableObject.CreateInstance<StagesGraph>();
        StageControl hallControl = NewStageControl(NewStage(graph, "Hall"));
        StageManager stageManager = BuildManagers(hallControl);
        // A rect placed at (100, 100) is registered as the pause button's game zone, so a tap
        // there belongs to the UI and not to the stage.
        var pauseButton = new GameObject("Pause button", typeof(RectTransform));
        pauseButton.transform.position = new Vector3(100f, 100f, 0f);
        MonoSingleton<InputManagerAdvanced>.Instance.RegisterNewGameZone(InputManagerAdvanced.GameZoneType.PauseButton, pauseButton.GetComponent<RectTransform>());
        Host.Frame();
        Host.Frame();
        // The listeners are added after start-up and go on Hall's handler, so only input delivered
        // to the current stage can drop these markers.
        GameObject clickedDown = OnInputCall(hallControl, InputCallEnum.ClickDown);
        GameObject clicked = OnInputCall(hallControl, InputCallEnum.Click);

        stageManager.CanUseInputClicksInStage = false;
        // While CanUseInputClicksInStage is false, a tap clear of every zone still reaches neither
        // listener.
        Tap(new Vector2(500f, 400f));
        Assert.True(clickedDown.activeSelf);
        Assert.True(clicked.activeSelf);

        stageManager.CanUseInputClicksInStage = true;
        // Clicks are allowed again, but this tap lands on the pause zone, so the stage gets
        // nothing.
        Tap(new Vector2(100f, 100f));
        Assert.True(clickedDown.activeSelf);
        Assert.True(clicked.activeSelf);

        // A tap away from the zone reaches the stage as both a ClickDown and a Click.
        Tap(new Vector2(500f, 400f));
        Assert.False(clickedDown.activeSelf);
        Assert.False(clicked.activeSelf);
    }

    [Fact]
    public void StageNodesMoveBetweenStagesGoBackAndTellWhereThePlayerIs()
    {
        new GameObject("Components", typeof(ComponentsManager));
        var graph = ScriptableObject.CreateInstance<StagesGraph>();
        Stage hall = NewStage(graph, "Hall");
        Stage desk = NewStage(graph, "Desk");
        // Hall's transition to Desk records Hall as its previous stage; Desk leads back to Hall
        // without one.
        hall.Transitions.Add(new Transition { Destination = desk, PreviousStage = hall });
        desk.Transitions.Add(new Transition { Destination = hall });
        StageControl hallControl = NewStageControl(hall);
        StageControl deskControl = NewStageControl(desk);
        StageManager stageManager = BuildManagers(hallControl);
        Host.Frame();
        Host.Frame();
        // Nodes run on the stage manager's own handler.
        LogicHandler logic = stageManager.GetComponent<GraphicalLogicHandler>();

        var atHall = ScriptableObject.CreateInstance<QueryCurrentStageLogicNode>();
        atHall.CheckedStage = hall;
        // The query node leaves by O1 when the checked stage is the current one.
        Assert.Equal(NodeSlotEnum.S1, Run(logic, atHall));
        var toNowhere = ScriptableObject.CreateInstance<SetStageLogicNode>();
        toNowhere.NewStageObjectID = NewID("Nowhere");
        // An ID that no stage control holds makes the set node leave by O2.
        Assert.Equal(NodeSlotEnum.S2, Run(logic, toNowhere));
        var toDesk = ScriptableObject.CreateInstance<SetStageLogicNode>();
        toDesk.NewStageObjectID = deskControl.CompID;
        Assert.Equal(NodeSlotEnum.S1, Run(logic, toDesk));
        Assert.Same(deskControl, stageManager.CurrentStageControl);
        // A fresh node is needed because Run added marker transitions to the earlier instance's
        // slots. Reusing it would leave two sets of markers on each slot.
        atHall = ScriptableObject.CreateInstance<QueryCurrentStageLogicNode>();
        atHall.CheckedStage = hall;
        // Now that Desk is current, the same query leaves by O2.
        Assert.Equal(NodeSlotEnum.S2, Run(logic, atHall));

        // The previous-stage node leaves by O1 and brings the player back from Desk to Hall.
        Assert.Equal(NodeSlotEnum.S1, Run(logic, ScriptableObject.CreateInstance<SetPreviousStageLogicNode>()));
        Assert.Same(hallControl, stageManager.CurrentStageControl);

        // The camera's horizontal angle is set before the scroll move to show that it carries
        // over.
        MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle = 40f;
        var scrollToDesk = ScriptableObject.CreateInstance<SetStageForScrollLogicNode>();
        scrollToDesk.NewStageObjectID = deskControl.CompID;
        // After the scroll move, Desk's horizontal default takes the camera's 40 degrees and the
        // camera stays at 40, so the view does not jump.
        Assert.Equal(NodeSlotEnum.S1, Run(logic, scrollToDesk));
        Assert.Same(deskControl, stageManager.CurrentStageControl);
        Assert.Equal(40f, desk.CameraConstraint.HorizontalDefault);
        Assert.Equal(40f, MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle);
    }

    [Fact]
    public void LeavingAShownItemReturnsToTheOverriddenMainStage()
    {
        new GameObject("Components", typeof(ComponentsManager));
        var graph = ScriptableObject.CreateInstance<StagesGraph>();
        StageControl hallControl = NewStageControl(NewStage(graph, "Hall"));
        StageControl deskControl = NewStageControl(NewStage(graph, "Desk"));
        StageControl lensControl = NewStageControl(NewStage(graph, "Lens"));
        // Marks Lens as the stage used to show an item, which the inventory enters in ShowItem.
        lensControl.IsInventoryItemStage = true;
        // The player starts on Desk, which is the main stage the item view would otherwise return
        // to.
        StageManager stageManager = BuildManagers(deskControl);
        var lens = ScriptableObject.CreateInstance<InventoryObject>();
        lens.ObjectPrefab = new GameObject("Lens model").transform;
        lens.InitStageControlID = lensControl.CompID;
        var inventoryObject = new GameObject("Inventory");
        // The inventory object stays inactive until its private panel animator and material are
        // set.
        inventoryObject.SetActive(false);
        InventoryManager inventory = inventoryObject.AddComponent<InventoryManager>();
        // The private field is declared on the generic base class. Reflection on the derived type
        // does not return a base class's private fields, so the lookup goes through
        // AnimatorUIManager<InventoryManager>.
        typeof(AnimatorUIManager<InventoryManager>).GetField("_panelAnimator", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(inventory, new GameObject("Inventory panel", typeof(RectTransform), typeof(Animator)).GetComponent<Animator>());
        inventory.UIWithGreyScale = new Material(Shader.Find("UI/Greyscale"));
        inventory.AvailableItems.Add(lens);
        inventoryObject.SetActive(true);
        Host.Frame();
        Host.Frame();
        // The item must be held before ShowItem, which the test expects to succeed and to switch
        // to the item's stage.
        inventory.AddToInventory(lens, false, false);
        Assert.True(inventory.ShowItem(lens, false));
        Assert.Same(lensControl, stageManager.CurrentStageControl);

        // The override node names Hall as the main stage to return to, so StopShowItem ends on
        // Hall rather than on Desk, where showing began.
        var overrideMainStage = ScriptableObject.CreateInstance<OverrideItemPreviousMainStageControlLogicNode>();
        overrideMainStage.StageControlID = hallControl.CompID;
        Assert.Equal(NodeSlotEnum.S1, Run(stageManager.GetComponent<GraphicalLogicHandler>(), overrideMainStage));
        inventory.StopShowItem();
        Assert.Same(hallControl, stageManager.CurrentStageControl);
    }

    [Fact]
    public void TheInventoryViewClearsToSolidColourWithItsMasksPausesAmbientSoundsAndTurnsThePostEffectOff()
    {
        new GameObject("Components", typeof(ComponentsManager));
        // No starting stage is needed: this test only switches game views.
        StageManager stageManager = BuildManagers(null);
        CameraPrimary camera = NewCamera(false);
        var audioObject = new GameObject("Audio Object", typeof(AudioObject));
        // The default audio object is flagged as 3D ambient, so the waterfall it plays counts as
        // an ambient sound to pause in the inventory view.
        audioObject.GetComponent<AudioObject>().Is3DAmbientSound = true;
        var audioManager = new GameObject("Audio", typeof(AudioManager)).GetComponent<AudioManager>();
        audioManager.DefaultAudioObject = audioObject.GetComponent<AudioObject>();
        AudioClip waterfall = Host.CreateAudioClip("waterfall", 100f);
        audioManager.AddAudioItem(false, waterfall);
        var viewsObject = new GameObject("Game View");
        viewsObject.SetActive(false);
        GameViewManager views = viewsObject.AddComponent<GameViewManager>();
        // Each view has its own layer mask: layer 0 for play, layer 8 for the inventory on the
        // main camera, and layer 9 for the special-objects camera there.
        views.PrimCamera_GameView_CullMask = 1 << 0;
        views.PrimCamera_InvView_CullMask = 1 << 8;
        views.SecCameraSpecialObjects_InvView_CullMask = 1 << 9;
        viewsObject.SetActive(true);
        Host.Frame();
        audioManager.PlayAudioSound("waterfall");
        // Single throws unless exactly one playing source holds the waterfall clip.
        AudioSource waterfallSource = Object.FindObjectsOfType<AudioSource>().Single(s => s.clip == waterfall);
        InGameViewEnum changedTo = InGameViewEnum.GamePlayView;
        // Keeps the view from the most recent change event.
        views.GameViewChangedEvent += view => changedTo = view;

        var toInventory = ScriptableObject.CreateInstance<GameViewSetLogicNode>();
        toInventory.TargetGameView = InGameViewEnum.InventoryView;
        // The slot taken is not checked; only the effects of the view change are.
        Run(stageManager.GetComponent<GraphicalLogicHandler>(), toInventory);
        Assert.Equal(InGameViewEnum.InventoryView, changedTo);
        Assert.Equal(CameraClearFlags.SolidColor, camera.CameraComponent.clearFlags);
        Assert.Equal(1 << 8, camera.CameraComponent.cullingMask);
        Assert.Equal(1 << 9, camera.CameraForSpecialObjects.CameraComponent.cullingMask);
        // Entering the inventory view pauses the ambient source and disables the post effect.
        Assert.False(waterfallSource.isPlaying);
        Assert.False(camera.TheHousePostEffect.enabled);

        // Going back restores the skybox clear, layer 0 and the waterfall sound. The post effect
        // is not checked on the way back.
        views.ChangeGameView(InGameViewEnum.GamePlayView);
        Assert.Equal(InGameViewEnum.GamePlayView, changedTo);
        Assert.Equal(CameraClearFlags.Skybox, camera.CameraComponent.clearFlags);
        Assert.Equal(1 << 0, camera.CameraComponent.cullingMask);
        Assert.True(waterfallSource.isPlaying);
    }

    // The profile manager lives across scenes; the level's logic handler is in the scene being left.
    static ProfileManager BuildProfile(string scene)
    {
        var profiles = new GameObject("Profiles");
        profiles.SetActive(false);
        AddLocalisation(profiles);
        profiles.AddComponent<ProfileManager>();
        profiles.SetActive(true);
        // The object survives the scene loads that the level-load tests trigger, so the profile
        // stays readable after them.
        Object.DontDestroyOnLoad(profiles);
        // One frame wakes the profile manager before a profile is added and activated.
        Host.Frame();
        ProfileManager profileManager = profiles.GetComponent<ProfileManager>();
        profileManager.AddNewPlayerProfile("Anna");
        profileManager.ActivateAnotherProfile("Anna");
        // The scene stored here, Chapter2, is what a node with LoadSceneFromCurrentProfile loads
        // in place of its own LevelToLoad.
        profileManager.SetCurrentProfileUnityScene(scene);
        return profileManager;
    }

    static LogicHandler NewLevelLogic()
    {
        // A fresh handler in the current scene; a level load removes it with that scene, which is
        // why the loop below makes one for each load.
        return new GameObject("Level logic", typeof(GraphicalLogicHandler)).GetComponent<GraphicalLogicHandler>();
    }

    [Fact]
    public void AnAsyncLevelLoadReportsProgressWaitsForTheFadeOutAndOpensTheProfilesScene()
    {
        new GameObject("Components", typeof(ComponentsManager));
        BuildProfile("Chapter2");
        var loadStateObject = new GameObject("Loading bar");
        loadStateObject.SetActive(false);
        // The node finds the load-state object through this ID.
        loadStateObject.AddComponent<IdentifiableComponent>().CompID = NewID("Loading bar");
        BaseLoadStateImplementator loadState = loadStateObject.AddComponent<BaseLoadStateImplementator>();
        loadStateObject.SetActive(true);
        var load = ScriptableObject.CreateInstance<LoadUnityLevelLogicNode>();
        load.AsyncLoad = true;
        // Loading from the profile means "Chapter1" is ignored and Chapter2, stored by
        // BuildProfile, is expected.
        load.LoadSceneFromCurrentProfile = true;
        load.LevelToLoad = "Chapter1";
        load.FadeOutDuration = 1f;
        load.LoadStateImplementatorID = loadStateObject.GetComponent<IdentifiableComponent>().CompID;

        NewLevelLogic().ExecuteLogicOrder(load, NodeSlotEnum.S1);
        Host.RunFor(0.5f);
        // At 0.5 s the one-second fade-out is not over. The scene is not yet active and progress
        // sits at 0.9, where a Unity async load stops while its activation is held back.
        Assert.Equal(0.9f, loadState.LoadProgress);
        Assert.NotEqual("Chapter2", SceneManager.GetActiveScene().name);
        // At 1.2 s the fade-out has ended and Chapter2 is the active scene.
        Host.RunFor(0.7f);
        Assert.Equal("Chapter2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ALevelLoadPrefersTheMainMenuFlagThenTheAchievementsFlagThenItsOwnLevel()
    {
        new GameObject("Components", typeof(ComponentsManager));
        ProfileManager profileManager = BuildProfile("Chapter2");
        ProfileData profile = profileManager.CurrentProfile;
        // Both flags are set at once to show the order: the main-menu flag is taken first, then
        // the achievements flag, then the node's own level.
        profile.LoadMainMenu = true;
        profile.SetBitOnProfileDataFlag(ProfileData.ProfileDataFlagsEnum.LoadAchievementScene, true);
        string[] loaded = new string[3];
        for (int i = 0; i < loaded.Length; i++)
        {
            var load = ScriptableObject.CreateInstance<LoadUnityLevelLogicNode>();
            load.LevelToLoad = "Chapter1";
            // Each load runs on a new handler, because the previous one was in the scene that was
            // just replaced.
            NewLevelLogic().ExecuteLogicOrder(load, NodeSlotEnum.S1);
            // A non-async load is done within one frame, so the active scene can be read right
            // away.
            Host.Frame();
            loaded[i] = SceneManager.GetActiveScene().name;
        }

        Assert.Equal(new[] { "MainMenu", "Achievements", "Chapter1" }, loaded);
        // Each flag is cleared when it is taken; that is why the second load goes to Achievements
        // and the third to Chapter1.
        Assert.False(profile.LoadMainMenu);
        Assert.False(profile.IsSetProfileDataFlag(ProfileData.ProfileDataFlagsEnum.LoadAchievementScene));
    }

    [Fact]
    public void TheMinigameNodeEntersAndExitsTheMinigameWithItsHintOverride()
    {
        new GameObject("Components", typeof(ComponentsManager));
        var hints = new GameObject("Hints", typeof(HintManager)).GetComponent<HintManager>();
        var minigameObject = new GameObject("Test tubes");
        minigameObject.SetActive(false);
        // Kept inactive until its ID and hint override are set.
        CH3_TestTubeMove minigame = minigameObject.AddComponent<CH3_TestTubeMove>();
        minigame.CompID = NewID("Test tubes");
        minigame.ProgressHintOverride = ScriptableObject.CreateInstance<ProgressHint>();
        minigameObject.SetActive(true);
        LogicHandler logic = NewLevelLogic();
        Host.Frame();

        var enter = ScriptableObject.CreateInstance<MinigameOperationLogicNode>();
        enter.MinigameID = minigame.CompID;
        enter.MinigameOperation = MinigameOperationEnum.Enter;
        // Entering the minigame installs its progress-hint override on the hint manager.
        Assert.Equal(NodeSlotEnum.S1, Run(logic, enter));
        Assert.Same(minigame.ProgressHintOverride, hints.ProgressHintOverrride);

        var exit = ScriptableObject.CreateInstance<MinigameOperationLogicNode>();
        exit.MinigameID = minigame.CompID;
        exit.MinigameOperation = MinigameOperationEnum.Exit;
        Assert.Equal(NodeSlotEnum.S1, Run(logic, exit));
        // Exiting clears the override again.
        Assert.Null(hints.ProgressHintOverrride);
    }
}
