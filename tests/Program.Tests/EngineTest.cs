// Every test runs the game from a fresh start of the Unity stand-in: its state is global, so tests run one at a time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base for the engine tests. It resets the host around every test and builds the scene objects the
/// tests share.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Host.Reset();
        // Each test saves into a fresh directory of its own, so no save file carries over between
        // tests.
        Host.SetPersistentDataPath(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")));
    }

    /// <summary>
    /// Resets again so that no objects or host state outlive the test.
    /// </summary>
    public void Dispose() { Host.Reset(); }

    // ---- scene building shared by the test classes ----

    protected static ObjectID NewID(string id)
    {
        ObjectID objectID = ScriptableObject.CreateInstance<ObjectID>();
        objectID.ID = id;
        return objectID;
    }

    /// <summary>Sets a serialized field that has no property (declared on the object's class or a base class), as the scene file does.</summary>
    protected static void SetField(object target, string field, object value)
    {
        // Walks up through the base classes, because a private field of a base class is not found
        // from the derived type.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, value); return; }
        }
        // A renamed or missing field fails the test here instead of being skipped.
        throw new MissingFieldException(target.GetType().Name, field);
    }

    protected static ObjectID ID(GameObject gameObject) { return gameObject.GetComponent<IdentifiableComponent>().CompID; }

    /// <summary>An object of the scene with its IdentifiableComponent (and the given components), activated once wired.</summary>
    protected static GameObject Identified(string name, params Type[] components)
    {
        var go = new GameObject(name);
        // Kept inactive so that the ID is set before the other components wake.
        go.SetActive(false);
        go.AddComponent<IdentifiableComponent>().CompID = NewID(name);
        foreach (Type type in components) go.AddComponent(type);
        go.SetActive(true);
        return go;
    }

    /// <summary>The warnings, errors and exceptions logged while the action runs.</summary>
    protected static List<string> LoggedErrors(Action run)
    {
        var errors = new List<string>();
        // Everything but plain logs is collected, including warnings, asserts and exceptions.
        Application.LogCallback log = (condition, stack, type) => { if (type != LogType.Log) errors.Add(condition); };
        Application.logMessageReceived += log;
        run();
        Application.logMessageReceived -= log;
        return errors;
    }

    /// <summary>An active object with an ID, for the logic graphs to switch off.</summary>
    protected static GameObject Marker(string id) { return Identified(id); }

    /// <summary>A logic node that deactivates the object.</summary>
    protected static GameObjectManipulationLogicNode Deactivate(GameObject target)
    {
        var node = ScriptableObject.CreateInstance<GameObjectManipulationLogicNode>();
        node.Operation = GameObjectManipulationOperationEnum.Deactivate;
        // The node finds its objects by ID, so the target needs an IdentifiableComponent.
        node.ListOfIDObjects.List.Add(ID(target));
        return node;
    }

    /// <summary>A panel's animator controller as the project's asset holds it: "Closed" first, "Opened" while the bool is on, "Closed" again once it is off.</summary>
    protected static RuntimeAnimatorController PanelController(string boolParameter)
    {
        RuntimeAnimatorController controller = Host.CreateAnimatorController("Panel");
        Host.SetDefaultState(controller, "Closed");
        Host.AddTransition(controller, "Closed", "Opened", boolParameter, true);
        Host.AddTransition(controller, "Opened", "Closed", boolParameter, false);
        return controller;
    }

    protected static LocalisationKey Key(string key)
    {
        LocalisationKey localisationKey = ScriptableObject.CreateInstance<LocalisationKey>();
        localisationKey.LocalKey = key;
        return localisationKey;
    }

    protected static T Node<T>() where T : BaseGUILogicNode { return ScriptableObject.CreateInstance<T>(); }

    protected static PhaseInfo Phase(float phase, float range)
    {
        var info = ScriptableObject.CreateInstance<PhaseInfo>();
        info.Phase = phase;
        info.RangePlus = range;
        info.RangeMinus = range;
        return info;
    }

    /// <summary>A custom signal's verifier that runs the nodes one after another (each from the previous one's out slot 1).</summary>
    protected static CustomSignalEventVerifier Chain(string signal, params BaseGUILogicNode[] chain)
    {
        var verifier = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
        verifier.CustomSignal = signal;
        BaseGUILogicNode previous = verifier;
        foreach (BaseGUILogicNode node in chain)
        {
            // Each node is entered through its first in-slot from the previous node's first
            // out-slot. The verifier starts the chain, and an empty chain leaves it with no
            // outputs.
            previous.SlotOut1.Add(new LogicTransition(node, NodeSlotEnum.S1));
            previous = node;
        }
        return verifier;
    }

    /// <summary>Joins the node's out slot to the next node and gives the next one.</summary>
    protected static T Then<T>(BaseGUILogicNode from, T to, NodeSlotEnum outSlot = NodeSlotEnum.S1) where T : BaseGUILogicNode
    {
        // A slot outside S1 to S4 adds no link.
        switch (outSlot)
        {
            case NodeSlotEnum.S1: from.SlotOut1.Add(new LogicTransition(to, NodeSlotEnum.S1)); break;
            case NodeSlotEnum.S2: from.SlotOut2.Add(new LogicTransition(to, NodeSlotEnum.S1)); break;
            case NodeSlotEnum.S3: from.SlotOut3.Add(new LogicTransition(to, NodeSlotEnum.S1)); break;
            case NodeSlotEnum.S4: from.SlotOut4.Add(new LogicTransition(to, NodeSlotEnum.S1)); break;
        }
        return to;
    }

    protected static LogicGraph Graph(params BaseGUILogicNode[] verifiers)
    {
        var graph = ScriptableObject.CreateInstance<LogicGraph>();
        foreach (BaseGUILogicNode verifier in verifiers) graph.EventVerifiers.Add(verifier);
        return graph;
    }

    /// <summary>A stage manager on an object of its own, its current stage set as the scene's serialized field sets it; awake.</summary>
    protected static StageManager CurrentStageManager(StageControl current)
    {
        var managerObject = new GameObject("StageManager");
        managerObject.SetActive(false);
        StageManager stageManager = managerObject.AddComponent<StageManager>();
        // The current stage goes into the private field before the manager wakes, as the scene
        // file would set it.
        SetField(stageManager, "_currentStageControl", current);
        managerObject.SetActive(true);
        return stageManager;
    }

    /// <summary>A logic handler in the scene running the graph, registered under its ID (on the stage manager's current stage if asked); awake.</summary>
    protected static GraphicalLogicHandler Handler(string id, LogicGraph graph, bool stage = false)
    {
        var handlerObject = new GameObject(id);
        handlerObject.SetActive(false);
        var handler = handlerObject.AddComponent<GraphicalLogicHandler>();
        handler.CompID = NewID(id);
        handler.LogicGraphs.Add(graph);
        if (stage)
        {
            // The stage control sits on the handler's own object and becomes the current stage of
            // a manager of its own.
            handlerObject.AddComponent<StageControl>();
            CurrentStageManager(handlerObject.GetComponent<StageControl>());
        }
        handlerObject.SetActive(true);
        return handler;
    }

    /// <summary>A started logic handler whose graph runs the nodes one after another on the custom signal.</summary>
    protected static GraphicalLogicHandler Logic(string signal, params BaseGUILogicNode[] chain)
    {
        GraphicalLogicHandler handler = Handler("Logic " + signal, Graph(Chain(signal, chain)));
        // One frame lets the handler's Start run before any signal is sent.
        Host.Frame();
        return handler;
    }

    /// <summary>A logic handler in the scene ("Logic") whose graph starts each node on its custom signal.</summary>
    protected static GraphicalLogicHandler NewLogicHandler(params (string signal, BaseGUILogicNode first)[] starts)
    {
        var graph = ScriptableObject.CreateInstance<LogicGraph>();
        foreach (var (signal, first) in starts) graph.EventVerifiers.Add(Chain(signal, first));
        // No frame is run here, so callers advance one frame before signalling.
        return Handler("Logic", graph);
    }

    protected static void Touches(params Touch[] touches)
    {
        // The touches stay set for this frame. An empty call clears them and runs one more frame.
        Host.SetTouches(touches);
        Host.Frame();
    }

    /// <summary>Finger 0 touches the screen point and lifts (a tap), a frame each; then nothing touches the screen.</summary>
    protected static void TapAt(Vector2 at)
    {
        // The press has no tap count; only the release counts as the first tap.
        Host.SetTouches(new Touch { fingerId = 0, position = at, phase = TouchPhase.Began });
        Host.Frame();
        Host.SetTouches(new Touch { fingerId = 0, position = at, phase = TouchPhase.Ended, tapCount = 1 });
        Host.Frame();
        // Nothing touches the screen from the next frame on, but no frame is run here.
        Host.SetTouches();
    }

    /// <summary>The game scene's input, stage (starting at the given stage) and camera managers, awake (their Start runs on the next frame).</summary>
    protected static void GameManagers(StageControl startingStage = null)
    {
        var managers = new GameObject("Managers");
        managers.SetActive(false);
        managers.AddComponent<InputManagerAdvanced>();
        managers.AddComponent<StageManager>().StartingStageControl = startingStage;
        managers.AddComponent<CameraManager>();
        managers.SetActive(true);
    }

    /// <summary>A single-object stage of the graph, looked at around its target, with its light data.</summary>
    protected static Stage NewStage(StagesGraph graph, string name, float lightIntensity = 1f)
    {
        Stage stage = ScriptableObject.CreateInstance<Stage>();
        stage.StageName = name;
        stage.ParentGraph = graph;
        stage.StageType = StageTypeEnum.SingleObject;
        stage.CameraInfo = ScriptableObject.CreateInstance<CameraInfo>();
        stage.CameraInfo.CameraType = CameraTypeEnum.AroundTargetWorld;
        stage.CameraConstraint = ScriptableObject.CreateInstance<CameraDataConstrain>();
        stage.StageLightData = ScriptableObject.CreateInstance<StageLightData>();
        stage.StageLightData.Intensity = lightIntensity;
        graph.Stages.Add(stage);
        return stage;
    }

    /// <summary>The stage's control in the scene (with an object of its own to look at if asked), awake.</summary>
    protected static StageControl NewStageControl(Stage stage, bool view = true)
    {
        var stageObject = new GameObject(stage.StageName);
        stageObject.SetActive(false);
        StageControl control = stageObject.AddComponent<StageControl>();
        control.CompID = NewID(stage.StageName);
        control.ControledStage = stage;
        if (view) control.SingleObject = new GameObject(stage.StageName + " view").transform;
        stageObject.SetActive(true);
        return control;
    }

    /// <summary>The main camera (tagged so, unless asked not to be) with its secondary cameras for the inventory background, special objects and time-shifted objects; awake.</summary>
    protected static CameraPrimary NewCamera(bool tagged = true)
    {
        var cameraObject = new GameObject("Main Camera");
        if (tagged) cameraObject.tag = "MainCamera";
        cameraObject.SetActive(false);
        CameraPrimary camera = cameraObject.AddComponent<CameraPrimary>();
        // The secondary cameras are made active under the inactive main camera, so they all wake
        // together with it.
        camera.CameraForInventoryBck = NewSecondaryCamera("Inventory Camera", cameraObject.transform);
        camera.CameraForSpecialObjects = NewSecondaryCamera("Special Objects Camera", cameraObject.transform);
        camera.CameraForTimeShiftedObjects = NewSecondaryCamera("Time Shift Camera", cameraObject.transform);
        cameraObject.SetActive(true);
        return camera;
    }

    private static CameraSecondary NewSecondaryCamera(string name, Transform parent)
    {
        var cameraObject = new GameObject(name);
        cameraObject.transform.SetParent(parent);
        return cameraObject.AddComponent<CameraSecondary>();
    }

    /// <summary>The scene's audio manager with its default audio object (a prefab: an active object under an inactive holder, so that only its copies run), awake, with an item per sound.</summary>
    protected static AudioManager NewAudioManager(params string[] sounds)
    {
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var prefab = new GameObject("AudioObject");
        prefab.transform.SetParent(prefabs.transform);
        // The holder is inactive, so the prefab never wakes. Its sound also must not play when a
        // copy wakes.
        prefab.AddComponent<AudioObject>().ObjectAudioSource.playOnAwake = false;
        var go = new GameObject("AudioManager");
        go.SetActive(false);
        AudioManager manager = go.AddComponent<AudioManager>();
        manager.DefaultAudioObject = prefab.GetComponent<AudioObject>();
        go.SetActive(true);
        foreach (string sound in sounds)
        {
            manager.AddAudioItem(false, Host.CreateAudioClip(sound, 1f));
            // The new item is named through the current selection, so this relies on AddAudioItem
            // selecting the item it adds.
            manager.GetCurrentSelectedAudioItem().audioItemName = sound;
        }
        return manager;
    }

    /// <summary>The mixer manager over a master mixer that exposes the four volumes, with its game and paused snapshots (and its SFX group if asked); not yet awake.</summary>
    protected static AudioMixerManager AddMixerManager(GameObject managers, bool sfxGroup = false)
    {
        // All four exposed volumes start at 0.
        AudioMixer mixer = Host.CreateAudioMixer("Master", new Dictionary<string, float> { { "masterVol", 0f }, { "sfxVol", 0f }, { "musicVol", 0f }, { "ambientVol", 0f } });
        var audio = managers.AddComponent<AudioMixerManager>();
        audio.masterMixer = mixer;
        if (sfxGroup) audio.soundEffectsMixerGroup = Host.CreateAudioMixerGroup(mixer, "SFX");
        audio.GameAudioSnapshot = Host.CreateAudioMixerSnapshot(mixer, "Game");
        audio.GamePausedAudioSnapshot = Host.CreateAudioMixerSnapshot(mixer, "Paused");
        return audio;
    }

    protected static SeriallizableWrapperTMProFontAsset FontGroup(int group, params string[] languageTitles)
    {
        var fonts = new SeriallizableWrapperTMProFontAsset { groupIndex = group };
        fonts.languageTitle.AddRange(languageTitles);
        return fonts;
    }

    /// <summary>Adds the localisation manager with its font groups (English alone, in group 0, if none given); not yet awake.</summary>
    protected static LocalisationManager AddLocalisation(GameObject managers, params SeriallizableWrapperTMProFontAsset[] fonts)
    {
        var localisation = managers.AddComponent<LocalisationManager>();
        // The given groups are copied into a new list, so later changes to the argument do not
        // reach the manager.
        SetField(localisation, "fontAssets", new List<SeriallizableWrapperTMProFontAsset>(fonts.Length > 0 ? fonts : new[] { FontGroup(0, "EN") }));
        return localisation;
    }

    /// <summary>An English language pack with the one item "hello".</summary>
    protected const string HelloPack = "<language name=\"English\" title=\"EN\"><item key=\"hello\">Hello</item></language>";

    /// <summary>The managers a scene holds for profiles (audio mixer, localisation with its font groups and the English pack if given, profiles) on one object, not yet woken.</summary>
    protected static GameObject ProfileManagers(string englishPack = HelloPack, string name = "Managers", params SeriallizableWrapperTMProFontAsset[] fonts)
    {
        // The pack is registered before the managers wake, so localisation can find it as it
        // loads. A null pack registers nothing.
        if (englishPack != null) Host.RegisterResource(LocalisationManager.LanguagePackDirectory + "EN", new TextAsset(englishPack));
        var managers = new GameObject(name);
        managers.SetActive(false);
        AddMixerManager(managers);
        AddLocalisation(managers, fonts);
        managers.AddComponent<ProfileManager>();
        return managers;
    }

    /// <summary>Wakes the profile managers, runs their first frame and makes the given profile the active one (none if null).</summary>
    protected static ProfileManager StartProfiles(GameObject managers, string profile = null)
    {
        managers.SetActive(true);
        // The managers start on this frame, before any profile is added.
        Host.Frame();
        ProfileManager profiles = managers.GetComponent<ProfileManager>();
        if (profile != null)
        {
            profiles.AddNewPlayerProfile(profile);
            // The profile is added before it is activated.
            profiles.ActivateAnotherProfile(profile);
        }
        return profiles;
    }

    protected static PersistenceBlock Block(string id, params PersistentScriptableObject[] objects)
    {
        return new PersistenceBlock { BlockID = id, PersistenceList = new List<PersistentScriptableObject>(objects) };
    }
}
