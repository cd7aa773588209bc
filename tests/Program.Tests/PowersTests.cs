/*
 * Tests player powers across logic, UI and the scene. Logic nodes set and query powers, the power
 * buttons and glove arrows open with the enabled powers, echo waves show the ocular and this
 * stage's special objects, time shift moves through its anomaly, sphere and time-window phases,
 * and the time-shift UI follows those phases. The helpers build objects inactive, fill their
 * public fields or private ones through SetField or reflection, and only then activate them, so
 * the components wake fully wired. Every power change goes through the PlayerPowersManager
 * singleton. The tests observe it through its events, the panels' "ChangeState" animator bool,
 * renderer flags, material floats and the signals a SignalLog records.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PowersTests : EngineTest
{
    // Manazery a aktualna stage (jej StageControl s logikou), ako ich drzi scena.
    static StageControl NewScene(Stage stage)
    {
        var managers = new GameObject("Managers");
        managers.SetActive(false);
        managers.AddComponent<ComponentsManager>();
        managers.AddComponent<PlayerPowersManager>();
        managers.AddComponent<InputManagerAdvanced>();
        StageManager stageManager = managers.AddComponent<StageManager>();

        var stageObject = new GameObject("Stage");
        stageObject.SetActive(false);
        GraphicalLogicHandler handler = stageObject.AddComponent<GraphicalLogicHandler>();
        handler.CompID = NewID("StageLogic");
        StageControl stageControl = stageObject.AddComponent<StageControl>();
        stageControl.CompID = NewID("StageControl");
        stageControl.ControledStage = stage;
        // SetField fills the stage manager's private current-stage control. A power change from
        // the game then reaches this stage's logic handler, and a stage-based check sees the given
        // Stage as current.
        SetField(stageManager, "_currentStageControl", stageControl);
        // The managers are woken before the stage object; the following frame runs both objects'
        // Start.
        managers.SetActive(true);
        stageObject.SetActive(true);
        Host.Frame();
        return stageControl;
    }

    static Animator PanelAnimator(Component c)
    {
        // Reflection reads the private animator field declared on BaseAnimationUI, which is the
        // animator IsOpen queries.
        return (Animator)typeof(BaseAnimationUI).GetField("_panelAnimator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c.GetComponent<BaseAnimationUI>());
    }

    static bool IsOpen(Component c) { return PanelAnimator(c).GetBool("ChangeState"); }

    // UI panel s animatorom (BaseAnimationUI) a komponentom T, zapojeny ako v scene
    static T UIPanel<T>(string name, System.Action<T> wire = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        Animator animator = go.AddComponent<Animator>();
        // The controller comes from PanelController with the "ChangeState" name, the parameter
        // IsOpen reads.
        animator.runtimeAnimatorController = PanelController("ChangeState");
        SetField(go.AddComponent<BaseAnimationUI>(), "_panelAnimator", animator);
        T component = go.AddComponent<T>();
        // The wire callback runs while the object is still inactive, so its assignments are in
        // place before the panel wakes.
        if (wire != null) wire(component);
        go.SetActive(true);
        return component;
    }

    static void Touch(TouchPhase phase, float heightPart)
    {
        // A single finger with ID 0 is placed at the horizontal center, with its height as a
        // fraction of the screen: 0.9 is near the top and 0.2 near the bottom. The frame lets the
        // input manager see it.
        Host.SetTouches(new Touch { fingerId = 0, tapCount = 1, phase = phase, position = new Vector2(Screen.width / 2, Screen.height * heightPart) });
        Host.Frame();
    }

    static void UIManagers()
    {
        var managers = new GameObject("Managers");
        managers.SetActive(false);
        managers.AddComponent<PlayerPowersManager>();
        managers.AddComponent<InputManagerAdvanced>();
        managers.AddComponent<AudioManager>();
        InventoryManager inventory = managers.AddComponent<InventoryManager>();
        // Shader.Find("UI/Greyscale") gives the inventory's greyscale material.
        inventory.UIWithGreyScale = new Material(Shader.Find("UI/Greyscale"));
        // The field is declared on the generic base AnimatorUIManager<InventoryManager>, so
        // reflection has to go through that type to set it on the inventory.
        typeof(AnimatorUIManager<InventoryManager>).GetField("_panelAnimator", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(inventory, new GameObject("InventoryPanel", typeof(RectTransform), typeof(Animator)).GetComponent<Animator>());
        managers.SetActive(true);
    }

    // Logika, ktora si zapisuje prijate signaly.
    class SignalLog : LogicHandler
    {
        public readonly List<string> Signals = new List<string>();
        /// <summary>
        /// Every event is cast to CustomSignalEventData, which fits because the tests only send
        /// custom signals to these handlers.
        /// </summary>
        public override void NewEvent(BaseEventData logicEvent) { Signals.Add(((CustomSignalEventData)logicEvent).CustomSignal); }
    }

    static SignalLog NewSignalLog(string id)
    {
        var go = new GameObject(id);
        go.SetActive(false);
        SignalLog log = go.AddComponent<SignalLog>();
        // The ID is assigned before activation, so the handler wakes with it.
        log.CompID = NewID(id);
        go.SetActive(true);
        return log;
    }

    // Hlavna kamera (CameraManager ju drzi v (0,0,0), pozera na +z) so sekundarnymi kamerami pre special a time shifted objekty.
    static CameraPrimary NewPrimaryCamera()
    {
        var go = new GameObject("MainCamera");
        go.SetActive(false);
        go.AddComponent<Camera>();
        CameraPrimary primary = go.AddComponent<CameraPrimary>();
        // The primary camera gets two secondary cameras, one for special objects and one for
        // time-shifted objects; the tests check whether each camera component is enabled.
        primary.CameraForSpecialObjects = new GameObject("SpecialObjectsCamera", typeof(Camera), typeof(CameraSecondary)).GetComponent<CameraSecondary>();
        primary.CameraForTimeShiftedObjects = new GameObject("TimeShiftedCamera", typeof(Camera), typeof(CameraSecondary)).GetComponent<CameraSecondary>();
        go.SetActive(true);
        return primary;
    }

    static MeshRenderer WithMaterial(GameObject go, params string[] floats)
    {
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        // The shader is looked up by the object's name, so each object's material carries a
        // recognisable shader name; the selection check compares a name this way.
        renderer.sharedMaterial = new Material(Shader.Find(go.name));
        // Each named float starts at 0, so later checks see only what the code under test wrote.
        foreach (string property in floats) renderer.sharedMaterial.SetFloat(property, 0f);
        return renderer;
    }

    static T TimeShiftObject<T>(string name, TimeAnomalyObject anomaly, TimeWindowInterval window, System.Action<T, Animator> wire = null) where T : TimeShiftObjectBase
    {
        var go = new GameObject(name);
        go.SetActive(false);
        Animator animator = go.AddComponent<Animator>();
        T timeShiftObject = go.AddComponent<T>();
        // The wire callback runs before the ID, anomaly and renderer are set, and before
        // activation, so subclass fields such as the animator are ready when the object wakes.
        if (wire != null) wire(timeShiftObject, animator);
        timeShiftObject.CompID = NewID(name);
        timeShiftObject._timeAnomalyObject = anomaly;
        timeShiftObject.AnomalyRenderers.Add(WithMaterial(go));
        // A null window leaves TimeWindows empty, for objects driven by their own discrete
        // transformations instead.
        if (window != null) timeShiftObject.TimeWindows.Add(window);
        go.SetActive(true);
        return timeShiftObject;
    }

    static CreateCustomMeshInUI MeshInUI(string name)
    {
        var go = new GameObject(name, typeof(RectTransform), typeof(CanvasRenderer));
        go.SetActive(false);
        CreateCustomMeshInUI mesh = go.AddComponent<CreateCustomMeshInUI>();
        // The CanvasRenderer is assigned by hand before activation, so the mesh component has it
        // when it wakes.
        mesh.canvasRederer = go.GetComponent<CanvasRenderer>();
        go.SetActive(true);
        return mesh;
    }

    static RectTransform UIPoint(string name, Vector3 localPosition)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Only the local position matters; the bottle uses these points as the start and end lines
        // that bubbles travel between.
        go.transform.localPosition = localPosition;
        return (RectTransform)go.transform;
    }

    [Fact]
    public void LogicNodesSetThePowersAndAPowerChangeFromTheGameRunsTheStageLogic()
    {
        StageControl stage = NewScene(ScriptableObject.CreateInstance<Stage>());
        GameObject echoMarker = Identified("EchoMarker"), otherMarker = Identified("OtherMarker");

        var setup = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
        setup.CustomSignal = "setup";
        var available = ScriptableObject.CreateInstance<AvailablePowersLogicNode>();
        available.CanUseTimeShiftPowers = false;
        available.CanUseArmGlovePowers = false;
        var arrowDelay = ScriptableObject.CreateInstance<SetPowerArrowDelayLogicNode>();
        arrowDelay.PowerArrow = SetPowerArrowDelayLogicNode.PowerArrowType.Up;
        arrowDelay.Value = 0.5f;
        var setEcho = ScriptableObject.CreateInstance<SpecialPowerSetLogicNode>();
        setEcho.PowerSet = PlayerPowersEnum.EchoWaves;
        // setup runs three nodes in a chain: available powers, then arrow delay, then setting
        // echo.
        setup.SlotOut1.Add(new LogicTransition(available, NodeSlotEnum.S1));
        available.SlotOut1.Add(new LogicTransition(arrowDelay, NodeSlotEnum.S1));
        arrowDelay.SlotOut1.Add(new LogicTransition(setEcho, NodeSlotEnum.S1));

        var anyPowerChange = ScriptableObject.CreateInstance<PlayerPowerChangedVerifier>();
        anyPowerChange.ReactToAnyChange = true;
        var isEcho = ScriptableObject.CreateInstance<SpecialPowerQueryLogicNode>();
        isEcho.PowerQuery = PlayerPowersEnum.EchoWaves;
        // Any power change runs the echo query, whose two exits each switch off one marker.
        anyPowerChange.SlotOut1.Add(new LogicTransition(isEcho, NodeSlotEnum.S1));
        isEcho.SlotOut1.Add(new LogicTransition(Deactivate(echoMarker), NodeSlotEnum.S1));
        isEcho.SlotOut2.Add(new LogicTransition(Deactivate(otherMarker), NodeSlotEnum.S1));

        stage.LogicHandler.LogicGraphs.Add(Graph(setup, anyPowerChange));
        PlayerPowersManager powers = MonoSingleton<PlayerPowersManager>.Instance;
        var changes = new List<PlayerPowersEnum>();
        var enabledEvents = new List<string>();
        powers.PlayerPowerChanged += p => changes.Add(p);
        powers.specialPowersEnabled += e => enabledEvents.Add("any " + e);
        powers.echoPowerChanged += e => enabledEvents.Add("echo " + e);
        powers.timeShiftPowerChanged += e => enabledEvents.Add("timeShift " + e);

        // logika nastavi sily; jej vlastna zmena sily sa logike neposiela
        LogicHandler.SendSignalToLogicHandler(stage.LogicHandler.CompID, "setup");
        Host.RunFor(0.2f);
        // Enabling the powers raises the general event first, then echo enabled, then time shift
        // disabled.
        Assert.Equal(new[] { "any True", "echo True", "timeShift False" }, enabledEvents);
        Assert.True(powers.CanUseEchoWaves && !powers.CanUseTimeShift && !powers.CanUseArmGlove);
        Assert.Equal(0.5f, powers.PowerArrowUpDelay);
        Assert.Equal(PlayerPowersEnum.EchoWaves, powers.CurrentPower);
        // Both markers are still active, because the power change the logic made itself was not
        // sent back to the logic.
        Assert.True(echoMarker.activeSelf && otherMarker.activeSelf);

        // zmena z hry (tlacidlo) ide aj logike stage: dotaz na silu vedie na S2, potom na S1
        powers.ChangePower(PlayerPowersEnum.TimeShiftAnomalyPhase, true);
        Host.RunFor(0.2f);
        Assert.True(echoMarker.activeSelf);
        // The change to time shift is not echo, so the query leaves through S2 and hides the other
        // marker.
        Assert.False(otherMarker.activeSelf);
        powers.ChangePower(PlayerPowersEnum.EchoWaves, true);
        Host.RunFor(0.2f);
        Assert.False(echoMarker.activeSelf);
        // The change list includes the logic's own echo change first, so the manager event fires
        // for changes the logic makes even though the logic does not get them back.
        Assert.Equal(new[] { PlayerPowersEnum.EchoWaves, PlayerPowersEnum.TimeShiftAnomalyPhase, PlayerPowersEnum.EchoWaves }, changes);
    }

    [Fact]
    public void PowerButtonsOpenWithThePowersAndTheFingersHeightChoosesEchoOrTimeShift()
    {
        UIManagers();
        PlayerPowersManager powers = MonoSingleton<PlayerPowersManager>.Instance;
        // Arrow delays of 0.5 s up and 1 s down, checked by the timing steps below.
        powers.PowerArrowUpDelay = 0.5f;
        powers.PowerArrowDownDelay = 1f;
        UISpecialPowerPanel powerPanel = UIPanel<UISpecialPowerPanel>("SpecialPowerPanel");
        ArmGloveActivationBtn gloveBtn = UIPanel<ArmGloveActivationBtn>("ArmGloveBtn");
        GloveArrowUp arrowUp = UIPanel<GloveArrowUp>("ArrowUp");
        GloveArrowDown arrowDown = UIPanel<GloveArrowDown>("ArrowDown");
        var railObject = new GameObject("Rail", typeof(UnityEngine.UI.Image), typeof(TimeshiftUIRail));
        UnityEngine.UI.Image rail = railObject.GetComponent<UnityEngine.UI.Image>();
        EchoWavesActivationBtn echoBtn = null;
        TimeShiftActivationBtn timeBtn = null;
        MainSpecialPowersBtn mainBtn = UIPanel<MainSpecialPowersBtn>("MainPowersBtn", main =>
        {
            BaseAnimationUI mainPanel = main.GetComponent<BaseAnimationUI>();
            // Both power buttons are built inside the main button's wire callback, so the main
            // button holds them and each button knows the main panel before the main button wakes.
            main.echoWavesActBtn = echoBtn = UIPanel<EchoWavesActivationBtn>("EchoBtn", b => { SetField(b, "mainPanel", mainPanel); b.GLOWIMG = new GameObject("EchoGlow", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>(); });
            main.timeShiftActBtn = timeBtn = UIPanel<TimeShiftActivationBtn>("TimeShiftBtn", b => { SetField(b, "mainPanel", mainPanel); b.GLOWIMG = new GameObject("TimeGlow", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>(); });
        });
        Host.Frame();
        Assert.False(rail.enabled);

        // logika zapne sily: panel, tlacidla a kolajnica sa ukazu, sipky az po svojich oneskoreniach
        powers.callEventspecialPowersEnabled(true);
        powers.CanUseEchoWaves = true;
        powers.CanUseTimeShift = true;
        powers.CanUseArmGlove = true;
        Assert.True(IsOpen(powerPanel) && IsOpen(timeBtn) && IsOpen(gloveBtn) && rail.enabled);
        Host.RunFor(0.4f);
        // At 0.4 s neither delay has passed; at 0.6 s the 0.5 s up arrow is open, and at 1.1 s the
        // 1 s down arrow is open too.
        Assert.False(IsOpen(arrowUp) || IsOpen(arrowDown));
        Host.RunFor(0.2f);
        Assert.True(IsOpen(arrowUp) && !IsOpen(arrowDown));
        Host.RunFor(0.5f);
        Assert.True(IsOpen(arrowDown));

        // prst hore na otvorenom paneli: svieti echo, po pusteni sa zapne echo waves
        mainBtn.openSpecialPowerPanel();
        Assert.True(IsOpen(mainBtn));
        Touch(TouchPhase.Began, 0.9f);
        Touch(TouchPhase.Stationary, 0.9f);
        // A finger held at 90% of the height lights the echo glow to 0.8 alpha and leaves the
        // time-shift glow dark.
        Assert.Equal(0.8f, echoBtn.GLOWIMG.color.a, 3);
        Assert.Equal(0f, timeBtn.GLOWIMG.color.a, 3);
        // Closing the panel activates the lit power and clears the glow.
        mainBtn.closeSpecialPowerPanel();
        Assert.Equal(PlayerPowersEnum.EchoWaves, powers.CurrentPower);
        Assert.False(IsOpen(mainBtn));
        Assert.Equal(0f, echoBtn.GLOWIMG.color.a);

        // tlacidlo panelu pri zapnutej sile ju vypne; prst dole vyberie time shift, jeho tlacidlo ho znova vypne
        mainBtn.openSpecialPowerPanel();
        // Opening the panel while a power is active turns the power off instead, and the panel
        // stays closed.
        Assert.Equal(PlayerPowersEnum.NoneActivated, powers.CurrentPower);
        Assert.False(IsOpen(mainBtn));
        mainBtn.openSpecialPowerPanel();
        // A finger moved to 20% of the height chooses time shift.
        Touch(TouchPhase.Moved, 0.2f);
        mainBtn.closeSpecialPowerPanel();
        Assert.Equal(PlayerPowersEnum.TimeShiftAnomalyPhase, powers.CurrentPower);
        // The time-shift button switches off the active time shift.
        timeBtn.PowerButton();
        Assert.Equal(PlayerPowersEnum.NoneActivated, powers.CurrentPower);

        // bez time shiftu zmizne kolajnica, tlacidlo a dolna sipka; bez sil aj panel
        powers.CanUseTimeShift = false;
        powers.callEventspecialPowersEnabled(false);
        // Turning off time shift and then all powers closes the rail, the time-shift button, the
        // down arrow and the power panel.
        Assert.False(rail.enabled || IsOpen(timeBtn) || IsOpen(arrowDown) || IsOpen(powerPanel));
    }

    [Fact]
    public void EchoWavesShowTheOcularAndTheSpecialObjectsOfTheStageAndTapsSelectAnObjectOfInterest()
    {
        Stage stage = ScriptableObject.CreateInstance<Stage>();
        NewScene(stage);
        PlayerPowersManager powers = MonoSingleton<PlayerPowersManager>.Instance;
        powers.EchoGlobalShowSpeed = 2f;
        CameraPrimary primary = NewPrimaryCamera();

        var ocularGO = new GameObject("Ocular", typeof(RectTransform));
        ((RectTransform)ocularGO.transform).sizeDelta = new Vector2(1920f, 900f);
        var ocularImage = new GameObject("OcularImage", typeof(RectTransform));
        RectTransform ocularImageRect = (RectTransform)ocularImage.transform;
        ocularImageRect.SetParent(ocularGO.transform);
        ocularImageRect.anchorMin = new Vector2(0.5f, 0f);
        ocularImageRect.anchorMax = new Vector2(0.5f, 1f);
        ocularImageRect.sizeDelta = Vector2.zero;
        ocularImage.AddComponent<OcularImageResize>();
        var ocularPanelObject = new GameObject("OcularPanel");
        ocularPanelObject.SetActive(false);
        OcularPanel ocular = ocularPanelObject.AddComponent<OcularPanel>();
        ocular.OcularGO = ocularGO;
        ocular.UIOcularMaterial = new Material(Shader.Find("UI/Ocular"));
        ocularPanelObject.SetActive(true);

        SpecialObject inStage = null, elsewhere = null;
        // The first special object is active in this stage and the second in another stage, so
        // only the first should appear.
        foreach (Stage activeIn in new[] { stage, ScriptableObject.CreateInstance<Stage>() })
        {
            var go = new GameObject("SpecialObject");
            go.SetActive(false);
            WithMaterial(go);
            SpecialObject special = go.AddComponent<SpecialObject>();
            special.CompID = NewID("Special" + (inStage == null ? 1 : 2));
            special.ActiveInStages.Add(activeIn);
            go.SetActive(true);
            if (inStage == null) inStage = special; else elsewhere = special;
        }
        SignalLog logic = NewSignalLog("ObjectsLogic");
        var interestObject = new GameObject("ObjectOfInterest");
        interestObject.SetActive(false);
        // The camera stays at the origin looking along +z, so an object at z=5 with a collider
        // lies under a tap at the center of the screen.
        interestObject.transform.position = new Vector3(0f, 0f, 5f);
        interestObject.AddComponent<BoxCollider>();
        MeshRenderer renderer = WithMaterial(interestObject);
        EchoWaveObjectOfInterest objectOfInterest = interestObject.AddComponent<EchoWaveObjectOfInterest>();
        objectOfInterest.LogicHandlerID = logic.CompID;
        // Two clicks select the object, and the selection lasts one second.
        objectOfInterest.NumberOfClicksToSelect = 2;
        objectOfInterest.SelectionTime = 1f;
        objectOfInterest.MaterialObjNotSelected = renderer.sharedMaterial;
        objectOfInterest.MaterialObjSelected = new Material(Shader.Find("Selected"));
        // The fade value starts at 0, so the mid-way check below sees only the fade the object
        // drives.
        objectOfInterest.MaterialObjSelected.SetFloat("_FadeProgress", 0f);
        interestObject.SetActive(true);
        Host.Frame();
        Assert.False(ocularGO.activeSelf || inStage.GetComponent<Renderer>().enabled);
        Assert.False(primary.CameraForSpecialObjects.CameraComponent.enabled);

        // echo waves: okular s uhlom kamery, special objekt tejto stage sa rozplynie do viditelnosti, kamera special objektov bezi
        powers.ChangePower(PlayerPowersEnum.EchoWaves, true);
        Host.RunFor(0.25f);
        Material dissolving = inStage.GetComponent<Renderer>().sharedMaterial;
        // At 0.25 s, with EchoGlobalShowSpeed 2, the dissolve is part-way; by 0.65 s it has
        // reached 0.
        Assert.InRange(dissolving.GetFloat("_Dissolve"), 0.1f, 0.9f);
        Host.RunFor(0.4f);
        Assert.True(ocularGO.activeSelf && primary.CameraForSpecialObjects.CameraComponent.enabled);
        // A 30 degree yaw is expected to give the ocular material 30 degrees in radians as its
        // angle.
        primary.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
        Host.Frame();
        Assert.Equal(30f * Mathf.Deg2Rad, ocular.UIOcularMaterial.GetFloat("_Angle"), 4);
        // After the resize, the ocular image is expected to be 1600 wide in the 1920 by 900
        // ocular, with zero height relative to its stretched anchors.
        Assert.Equal(new Vector2(1600f, 0f), ocularImageRect.sizeDelta);
        Assert.True(inStage.GetComponent<Renderer>().enabled);
        Assert.Equal(0f, dissolving.GetFloat("_Dissolve"));
        Assert.False(elsewhere.GetComponent<Renderer>().enabled);

        // dva tapy na objekt zaujmu: signaly kliknuti, vyber; vyber po svojom case vyprcha
        for (int tap = 0; tap < 2; tap++)
        {
            Touch(TouchPhase.Began, 0.5f);
            Touch(TouchPhase.Ended, 0.5f);
            // The touches are cleared after each tap, so the next Began starts a new tap.
            Host.SetTouches();
        }
        // Each tap sends a click signal, and the second one also sends the selection signal.
        Assert.Equal(new[] { "OOfInterestClicked", "OOfInterestClicked", "OOfInterestSelected" }, logic.Signals);
        Assert.Equal("Selected", renderer.sharedMaterial.shader.name);

        Host.RunFor(0.5f);
        // Half-way through the one-second selection, the fade is mid-way.
        Assert.InRange(renderer.sharedMaterial.GetFloat("_FadeProgress"), 0.3f, 0.7f);
        Host.RunFor(0.6f);
        Assert.Equal("OOfInterestNotSelectedAnymore", logic.Signals[logic.Signals.Count - 1]);
        // After the selection time, the "not selected anymore" signal is sent and the original
        // material is restored.
        Assert.Equal(objectOfInterest.MaterialObjNotSelected, renderer.sharedMaterial);

        powers.ChangePower(PlayerPowersEnum.NoneActivated, true);
        Host.Frame();
        Assert.False(ocularGO.activeSelf || inStage.GetComponent<Renderer>().enabled || primary.CameraForSpecialObjects.CameraComponent.enabled);
        // Turning the power off hides the ocular, the special object and its camera, and sets the
        // dissolve back to 1.
        Assert.Equal(1f, dissolving.GetFloat("_Dissolve"));
    }

    [Fact]
    public void TimeShiftInAnAnomalyStageStartsTheSpheresAndTheTimeHandleDrivesTheTimeWindowObjects()
    {
        Stage stage = ScriptableObject.CreateInstance<Stage>();
        NewScene(stage);
        PlayerPowersManager powers = MonoSingleton<PlayerPowersManager>.Instance;
        CameraPrimary primary = NewPrimaryCamera();
        SignalLog logic = NewSignalLog("TimeLogic");

        var anomalyObject = new GameObject("Anomaly");
        anomalyObject.SetActive(false);
        TimeAnomalyObject anomaly = anomalyObject.AddComponent<TimeAnomalyObject>();
        anomaly.CompID = NewID("Anomaly");
        anomaly.AnomalyStages.Add(stage);
        // With three windows, the default position of 0.5 lies in window 1, the middle one.
        anomaly.NumberOfTimeWindows = 3;
        anomaly.DefaultTimePosition = 0.5f;
        anomaly.AnomalyStartNode = ScriptableObject.CreateInstance<ValueNode>();
        anomaly.AnomalyEndNode = ScriptableObject.CreateInstance<ValueNode>();
        anomalyObject.SetActive(true);

        // This window covers window 1 only and sends "middleWindow" to the log.
        var middleWindow = new TimeWindowInterval { MaxValue = 1, MinValue = 1, WindowSignal = "middleWindow", SinalLogicReciever = logic.CompID };
        TimeShiftObjectDiscrete discrete = TimeShiftObject<TimeShiftObjectDiscrete>("Discrete", anomaly, middleWindow);
        // The animated object's window runs from 0 to 2, so it stays visible in every window.
        TimeShiftObjectAnimated animated = TimeShiftObject<TimeShiftObjectAnimated>("Animated", anomaly, new TimeWindowInterval { MaxValue = 2 },
            (o, animator) => o.TimeShifObjectAnimator = animator);
        TimeShiftObjectAnimatedDiscrete animatedDiscrete = TimeShiftObject<TimeShiftObjectAnimatedDiscrete>("AnimatedDiscrete", anomaly, null, (o, animator) =>
        {
            o.TimeShifObjectAnimator = animator;
            // The animated discrete object has no window and only a transformation for window 2,
            // at phase 0.75.
            o.DiscreteWindowTransormations.Add(new TimeWindowIntervalDiscreteAnimation { MaxValue = 2, MinValue = 2, AnimationPhase = 0.75f });
        });

        var controlledObject = new GameObject("Controlled");
        controlledObject.SetActive(false);
        Material controlled = WithMaterial(controlledObject, "_Intensity", "_Opacity").sharedMaterial;
        // A linear curve from 0 to 1 makes the intensity equal to the handle position: 0.5, then
        // 0.9.
        controlledObject.AddComponent<TimeShiftObjectControler>().IntensityCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        controlledObject.SetActive(true);
        Host.Frame();

        // anomalia este nezacala (progress): time shift ostane v anomaly faze
        powers.ChangePower(PlayerPowersEnum.TimeShiftAnomalyPhase, true);
        // The start node is still 0, so the anomaly has not begun and time shift stays in its
        // anomaly phase.
        Assert.Equal(PlayerPowersEnum.TimeShiftAnomalyPhase, powers.CurrentPower);
        Assert.True(primary.CameraForTimeShiftedObjects.CameraComponent.enabled);
        powers.ChangePower(PlayerPowersEnum.NoneActivated, true);
        Assert.False(primary.CameraForTimeShiftedObjects.CameraComponent.enabled);

        // v priebehu anomalie jej stage spusti sphere fazu
        anomaly.AnomalyStartNode.Value = 1f;
        powers.ChangePower(PlayerPowersEnum.TimeShiftAnomalyPhase, true);
        Assert.Equal(PlayerPowersEnum.TimeShiftSpheresPhase, powers.CurrentPower);
        // Once the anomaly is running in its own stage, time shift moves to the sphere phase, with
        // the time-shift objects still hidden.
        Assert.False(discrete.AnomalyRenderers[0].enabled);

        // time window faza (z logiky): handle na default pozicii je v strednom okne
        powers.ChangePower(PlayerPowersEnum.TimeShiftTimeWindowPhase, false);
        Host.Frame();
        Assert.Equal(1, powers.CurrentTimeWindow);
        Assert.True(discrete.AnomalyRenderers[0].enabled && animated.AnomalyRenderers[0].enabled);
        Assert.False(animatedDiscrete.AnomalyRenderers[0].enabled);
        Assert.Contains("middleWindow", logic.Signals);
        Assert.Equal(0.5f, animated.TimeShifObjectAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        Assert.Equal(0.5f, controlled.GetFloat("_Intensity"));
        Assert.Equal(1f, controlled.GetFloat("_Opacity"));

        // posun handle do posledneho okna
        powers.CurrentTimeHandlePosition = 0.9f;
        Host.Frame();
        Assert.False(discrete.AnomalyRenderers[0].enabled);
        Assert.True(animated.AnomalyRenderers[0].enabled);
        Assert.Equal(0.9f, animated.TimeShifObjectAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime, 4);
        // In window 2 the animated object follows the handle to 0.9, and the animated discrete
        // object jumps to its set phase of 0.75.
        Assert.Equal(0.75f, animatedDiscrete.TimeShifObjectAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        Assert.Equal(0.9f, controlled.GetFloat("_Intensity"), 4);

        // koniec anomalie: objekty sa skryju
        anomaly.AnomalyEndNode.Value = 1f;
        powers.CurrentTimeHandlePosition = 0.8f;
        // Once the end node is set, moving the handle hides the objects right away, without a
        // frame.
        Assert.False(animated.AnomalyRenderers[0].enabled);

        // znicena anomalia (pocas anomalie) uz sphere fazu nespusti
        anomaly.AnomalyEndNode.Value = 0f;
        // The end node is reset first, so it is destroying the anomaly, not its end, that keeps
        // time shift in the anomaly phase.
        Object.Destroy(anomalyObject);
        Host.Frame();
        powers.ChangePower(PlayerPowersEnum.TimeShiftAnomalyPhase, true);
        Assert.Equal(PlayerPowersEnum.TimeShiftAnomalyPhase, powers.CurrentPower);
    }

    [Fact]
    public void TimeShiftUIFollowsThePhasesAndTheSliderMovesTheTimeHandle()
    {
        UIManagers();
        PlayerPowersManager powers = MonoSingleton<PlayerPowersManager>.Instance;
        var ocularGO = new GameObject("TimeShiftOcular");
        CreateCustomMeshInUI streams = MeshInUI("Streams"), window = MeshInUI("Window");
        BaseAnimationUI railPanel = UIPanel<UnityEngine.UI.Image>("RailPanel").GetComponent<BaseAnimationUI>();
        var ocularPanelObject = new GameObject("TimeShiftOcularPanel");
        ocularPanelObject.SetActive(false);
        TimeShiftOcularPanel ocular = ocularPanelObject.AddComponent<TimeShiftOcularPanel>();
        ocular.TimeShiftOcularGO = ocularGO;
        ocular.TimeShiftOcularStreams = streams;
        ocular.TimeShiftOcularWindow = window;
        ocular.TimeshiftRailUIAnimator = railPanel;
        ocularPanelObject.SetActive(true);

        var sliderObject = new GameObject("TimeSlider");
        sliderObject.SetActive(false);
        UnityEngine.UI.Slider slider = sliderObject.AddComponent<UnityEngine.UI.Slider>();
        TimeShiftWindowPhaseSlider phaseSlider = sliderObject.AddComponent<TimeShiftWindowPhaseSlider>();
        phaseSlider.SliderKnob = UIPoint("Knob", Vector3.zero);
        slider.onValueChanged.AddListener(phaseSlider.TimeShiftWindowsPhaseSliderChanged);
        sliderObject.SetActive(true);

        // flasa: bublina (prefab) stupa od spodnej ciary k hornej, farba z idle gradientu prechadza do modrej pri sferach
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var bubblePrefab = new GameObject("Bubble", typeof(RectTransform), typeof(UnityEngine.UI.Image));
        bubblePrefab.transform.SetParent(prefabs.transform);
        TimeShiftBottleBubble bubble = bubblePrefab.AddComponent<TimeShiftBottleBubble>();
        // Fixed one-second durations and zero sine amplitude make a bubble rise steadily from the
        // base line at 0 to the top line at 100.
        bubble.minDuration = bubble.MaxDuration = 1f;
        bubble.minSinAmplitude = bubble.MaxSinAmplitude = 0f;
        bubble.PossibleSprites.Add(Sprite.Create(new Texture2D(4, 4, TextureFormat.RGBA32, false), new Rect(0, 0, 4, 4), Vector2.zero));
        var bottleObject = new GameObject("BottleInside", typeof(RectTransform), typeof(UnityEngine.UI.Image));
        bottleObject.SetActive(false);
        TimeShiftBottleInside bottle = bottleObject.AddComponent<TimeShiftBottleInside>();
        bottle.IdleColor = new Gradient();
        bottle.IdleColor.SetKeys(new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.red, 1f) }, new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
        bottle.BaseLineStart = bottle.BaseLineEnd = UIPoint("Base", Vector3.zero);
        bottle.TopLineStart = bottle.TopLineEnd = UIPoint("Top", new Vector3(0f, 100f, 0f));
        bottle.BubblePrefab = bubble;
        // A ten-second gap between bubbles means only the first bubble appears during this test.
        bottle.nextBubbleMin = bottle.nextBubbleMax = 10f;
        bottle.Transitions = 0.5f;
        bottleObject.SetActive(true);
        UnityEngine.UI.Image bottleImage = bottleObject.GetComponent<UnityEngine.UI.Image>();
        Host.Frame();
        Assert.False(ocularGO.activeSelf || streams.gameObject.activeSelf || window.gameObject.activeSelf);
        Assert.Equal(Color.red, bottleImage.color);

        Host.RunFor(0.5f);
        TimeShiftBottleBubble rising = bottleObject.GetComponentInChildren<TimeShiftBottleBubble>();
        // Half-way through its one-second rise, the bubble sits around height 50.
        Assert.InRange(rising.transform.localPosition.y, 40f, 60f);
        Host.RunFor(0.6f);
        // After 1.1 s the bubble has finished and removed itself.
        Assert.Null(bottleObject.GetComponentInChildren<TimeShiftBottleBubble>());

        // anomaly faza: okular bez prudov; slider mimo time window fazy handle nehybe
        powers.ChangePower(PlayerPowersEnum.TimeShiftAnomalyPhase, true);
        Assert.True(ocularGO.activeSelf);
        Assert.False(streams.gameObject.activeSelf || window.gameObject.activeSelf);
        slider.value = 0.1f;
        // The slider is moved outside the time-window phase, so the handle keeps its position of
        // 0.5.
        Assert.Equal(0.5f, powers.CurrentTimeHandlePosition);

        // sfery: prudy, flasa zmodrie
        powers.StartEnterTimeShiftSpherePhase(2, 0.3f);
        // 0.6 s is longer than the 0.5 s transition, so the bottle has fully turned blue.
        Host.RunFor(0.6f);
        Assert.True(streams.gameObject.activeSelf);
        Assert.Equal(Color.blue, bottleImage.color);

        // time window: okno, kolajnica, slider na default pozicii; prudy sa zavru po chvili
        powers.ChangePower(PlayerPowersEnum.TimeShiftTimeWindowPhase, false);
        // The 0.3 given to the sphere phase comes back as the slider's value in the time-window
        // phase.
        Assert.Equal(0.3f, slider.value);
        Assert.True(window.gameObject.activeSelf && streams.gameObject.activeSelf && IsOpen(railPanel));
        // The energy streams close once ClosingEnergyStreamsAfterCorrectSymbol has passed.
        Host.RunFor(powers.ClosingEnergyStreamsAfterCorrectSymbol + 0.1f);
        Assert.False(streams.gameObject.activeSelf);

        slider.value = 0.8f;
        Assert.Equal(0.8f, powers.CurrentTimeHandlePosition);
        // In the time-window phase the slider drives the handle directly, and 0.8 is reported as
        // window 1.
        Assert.Equal(1, powers.CurrentTimeWindow);

        powers.ChangePower(PlayerPowersEnum.NoneActivated, true);
        Assert.False(ocularGO.activeSelf || window.gameObject.activeSelf);
    }
}
