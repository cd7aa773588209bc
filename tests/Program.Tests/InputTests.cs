/*
 * Scene builders create managers, a camera, action objects and animators, keeping their
 * GameObjects inactive while they are configured so the components start up on finished setups.
 * Touch helpers convert world points to screen touches through the camera and feed them in as
 * Began, Moved and Ended phases. Logic helpers wire custom signals either to nodes or to markers
 * that get deactivated, so a test checks a marker's activeSelf to see whether a signal arrived.
 * The facts cover tap and gesture events, dragging and camera rotation, hinged dragging, phase
 * animation timing, the held-item icon and the key-press stage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Touch input and dragging action objects; the scene-building helpers here serve ActionAnimatorTests and the minigame tests too.</summary>
public class InputTests : EngineTest
{
    /// <summary>
    /// Screen position in pixels with the origin at bottom-left, on the 1000x1000 screen the rooms
    /// set up. tapCount defaults to 1; the double-tap test passes 2.
    /// </summary>
    internal static Touch T(int finger, float x, float y, TouchPhase phase, int tapCount = 1)
    {
        return new Touch { fingerId = finger, position = new Vector2(x, y), phase = phase, tapCount = tapCount };
    }

    /// <summary>
    /// Passes when the two points are less than 0.001 apart, which allows for float error picked up
    /// through transforms.
    /// </summary>
    internal static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", was " + actual);
    }

    /// <summary>The managers and a main camera at (0, 0, -10) looking along +z at a 1000x1000 screen.</summary>
    internal static Camera Room()
    {
        // With its default rotation the camera looks along +z, so from z = -10 the world origin
        // lands at the screen centre (500, 500).
        Host.SetScreenSize(1000, 1000);
        var managers = new GameObject("Managers", typeof(ComponentsManager), typeof(InputManagerAdvanced), typeof(PlayerPowersManager), typeof(InputActionManager));
        var camera = new GameObject("Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        return camera.GetComponent<Camera>();
    }

    /// <summary>The managers with the camera manager and a primary camera (it stays at the origin looking along +z) on a 1000x1000 screen.</summary>
    internal static Camera PrimaryCameraRoom()
    {
        Host.SetScreenSize(1000, 1000);
        var managers = new GameObject("Managers");
        // The managers are added to an inactive object that is activated afterwards, so each
        // manager's Awake runs with all seven already attached.
        managers.SetActive(false);
        foreach (System.Type manager in new[] { typeof(ComponentsManager), typeof(InputManagerAdvanced), typeof(PlayerPowersManager), typeof(InputActionManager), typeof(QualitySettingsManager), typeof(StageManager), typeof(CameraManager) })
            managers.AddComponent(manager);
        managers.SetActive(true);
        return new GameObject("Main Camera", typeof(CameraPrimary)).GetComponent<Camera>();
    }

    /// <summary>A handle (an action object with its input plane facing the camera) at the origin.</summary>
    internal static ActionObject Handle(string name)
    {
        var handle = new GameObject(name);
        // The handle stays inactive until a caller activates it (Slider, Wheel or the test
        // itself), so the ActionObject starts up with DefinedInputPlane already set.
        handle.SetActive(false);
        handle.layer = LayerMask.NameToLayer("ActionObjects");
        handle.AddComponent<BoxCollider>();
        var actionObject = handle.AddComponent<ActionObject>();
        var plane = new GameObject(name + "Plane");
        plane.transform.SetParent(handle.transform);
        // Rotating -90 degrees about x turns the plane's up axis from +y to -z, toward the cameras
        // that look along +z.
        plane.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        actionObject.DefinedInputPlane = plane.AddComponent<InputPlaneMarker>();
        return actionObject;
    }

    internal static Transform Point(string name, Vector3 position)
    {
        var point = new GameObject(name);
        point.transform.position = position;
        return point.transform;
    }

    /// <summary>A linear slider from (-2, 0, 0) to (2, 0, 0) moving the handle, fast enough to follow the finger at once.</summary>
    internal static ActionAnimatorTriggerMovableLinear Slider(ActionObject handle, ObjectID logicHandlerID = null, string id = null)
    {
        ActionAnimatorTriggerMovableLinear slider = Line("Slider", new Vector3(-2, 0, 0), new Vector3(2, 0, 0), handle, false);
        slider.LogicHandlerID = logicHandlerID;
        // CompID is set only when an id is given; a null LogicHandlerID is stored as it is.
        if (id != null) slider.CompID = NewID(id);
        handle.RecieverAnimators.Add(slider);
        handle.gameObject.SetActive(true);
        slider.gameObject.SetActive(true);
        return slider;
    }

    internal static ActionAnimatorTriggerMovableLinear Line(string name, Vector3 start, Vector3 end, ActionObject handle, bool activate = true)
    {
        var lineObject = new GameObject(name);
        lineObject.SetActive(false);
        var line = lineObject.AddComponent<ActionAnimatorTriggerMovableLinear>();
        line.AnimatedActionObject = handle;
        line.StartObject = Point(name + "Start", start);
        line.EndObject = Point(name + "End", end);
        // InitPhase 0.5 is halfway along the line. For Slider's (-2, 0, 0) to (2, 0, 0) that is
        // the origin, where Handle places the object.
        line.InitPhase = 0.5f;
        var data = ScriptableObject.CreateInstance<AnimatorMovableLinearData>();
        data.Speed = new NormalizedXYCurve(AnimationCurve.Linear(0, 0, 1, 1), 1, 60);
        data.SnapSpeed = new NormalizedXYCurve(AnimationCurve.Linear(0, 0, 1, 1), 1, 10);
        line.AnimatorData_MovableSimple = data;
        lineObject.SetActive(activate);
        return line;
    }

    internal static Touch At(Camera camera, int finger, Vector3 world, TouchPhase phase)
    {
        // The depth that WorldToScreenPoint returns is dropped, so only the pixel x and y reach
        // the touch. With Room's camera the origin gives (500, 500).
        Vector3 screen = camera.WorldToScreenPoint(world);
        return T(finger, screen.x, screen.y, phase);
    }

    /// <summary>Drags finger 0 from one world point to another over a few frames (without lifting it).</summary>
    internal static void Drag(Camera camera, Vector3 from, Vector3 to, int steps = 5)
    {
        Touches(At(camera, 0, from, TouchPhase.Began));
        Move(camera, from, to, steps);
    }

    internal static void Move(Camera camera, Vector3 from, Vector3 to, int steps = 5)
    {
        // Steps count from 1, so the first Moved touch is already a fraction of the way along and
        // the last is exactly at the end. With 5 steps from x 0 to x 1, the touches fall at 0.2,
        // 0.4, 0.6, 0.8 and 1.
        for (int i = 1; i <= steps; i++) Touches(At(camera, 0, Vector3.Lerp(from, to, (float)i / steps), TouchPhase.Moved));
    }

    internal static void Lift(Camera camera, Vector3 at)
    {
        // The Ended touch is followed by a call with no touches, so the next frame starts with the
        // finger gone.
        Touches(At(camera, 0, at, TouchPhase.Ended));
        Touches();
    }

    /// <summary>The verifier, when it lets an event through, deactivates the marker.</summary>
    internal static void When(LogicGraph graph, BaseGUILogicNode verifier, GameObject marker)
    {
        // Markers start active, so tests treat activeSelf turning false as proof that the event
        // got through.
        verifier.SlotOut1.Add(new LogicTransition(Deactivate(marker), NodeSlotEnum.S1));
        graph.EventVerifiers.Add(verifier);
    }

    /// <summary>The custom signal runs the node in the handler's first graph.</summary>
    internal static void OnSignal(GraphicalLogicHandler logic, string signal, BaseGUILogicNode node)
    {
        var verifier = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
        verifier.CustomSignal = signal;
        verifier.SlotOut1.Add(new LogicTransition(node, NodeSlotEnum.S1));
        // LogicGraphs[0] is used, so the handler must already hold at least one graph.
        logic.LogicGraphs[0].EventVerifiers.Add(verifier);
    }

    internal static void Signal(GraphicalLogicHandler logic, string signal)
    {
        LogicHandler.SendSignalToLogicHandler(logic.CompID, signal);
        // A frame follows the send, so callers check state after that frame.
        Host.Frame();
    }

    internal static SimpleAnimatorTriggerEventVerifier OnTrigger(AnimatorTriggerTypeEnum type)
    {
        var verifier = ScriptableObject.CreateInstance<SimpleAnimatorTriggerEventVerifier>();
        verifier.TriggerType = type;
        verifier.CheckFrom = false;
        verifier.CheckPhase = false;
        return verifier;
    }

    internal static SimpleAnimatorMovementEventVerifier OnMovement(AnimatorMovementTypeEnum type)
    {
        var verifier = ScriptableObject.CreateInstance<SimpleAnimatorMovementEventVerifier>();
        verifier.MovementType = type;
        verifier.CheckFrom = false;
        verifier.CheckPhase = false;
        return verifier;
    }

    /// <summary>Angular data fast enough to follow the finger at once and to snap quickly; its inertia slows a let-go animator by 360 degrees a second.</summary>
    internal static AnimatorMovableAngularData FastTurning()
    {
        var data = ScriptableObject.CreateInstance<AnimatorMovableAngularData>();
        data.Speed = new NormalizedXYCurve(AnimationCurve.Linear(0, 0, 1, 1), 180, 180 * 60);
        data.SnapSpeed = new NormalizedXYCurve(AnimationCurve.Linear(0, 0, 1, 1), 180, 180 * 10);
        data.Inertia = new NormalizedXYCurve(AnimationCurve.Linear(0, 1, 1, 1), 1, 360);
        return data;
    }

    /// <summary>A wheel turning about z at the origin (0 to 120 degrees) with the handle on it at (1, 0, 0).</summary>
    internal static ActionAnimatorTriggerMovableAngular Wheel(ActionObject handle, float endAngle = 120f)
    {
        var pivot = new GameObject("Pivot");
        // The pivot is at the origin, so the handle starts at world (1, 0, 0), at 0 degrees about
        // z, where OnCircle(centre, 0) touches just in front of it.
        handle.transform.SetParent(pivot.transform);
        handle.transform.localPosition = new Vector3(1, 0, 0);
        var wheelObject = new GameObject("Wheel");
        wheelObject.SetActive(false);
        var wheel = wheelObject.AddComponent<ActionAnimatorTriggerMovableAngular>();
        wheel.CompID = NewID("Wheel");
        wheel.AnimatedActionObject = handle;
        wheel.AnimationPivot = pivot.transform;
        wheel.UpType = AngularUpTypeEnum.UpIs_Z;
        wheel.EndAngle = endAngle;
        var data = FastTurning();
        wheel.AnimatorData_MovableAngular = data;
        // The same data asset fills both the angular and the simple data slots.
        wheel.AnimatorData_MovableSimple = data;
        handle.RecieverAnimators.Add(wheel);
        handle.gameObject.SetActive(true);
        wheelObject.SetActive(true);
        return wheel;
    }

    internal static Animator AnimatorOn(string name)
    {
        return new GameObject(name, typeof(Animator)).GetComponent<Animator>();
    }

    internal static Renderer RendererOn(string name)
    {
        var renderer = new GameObject(name, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material((Shader)null);
        return renderer;
    }

    /// <summary>A logic handler whose graph, on each custom signal given, deactivates that signal's marker.</summary>
    internal static GraphicalLogicHandler SignalHandler(string id, params (string signal, GameObject marker)[] reactions)
    {
        var graph = ScriptableObject.CreateInstance<LogicGraph>();
        // Each pair adds its own verifier, built from Chain(signal), to the same graph, and a
        // single handler runs that graph.
        foreach (var (signal, marker) in reactions) When(graph, Chain(signal), marker);
        return Handler(id, graph);
    }

    // ---- minigames (the helpers the minigame tests share) ----

    /// <summary>A handle one unit right of its pivot (its parent), the pivot at the centre.</summary>
    internal static ActionObject HandleOnPivot(string name, Vector3 centre)
    {
        ActionObject handle = Handle(name + "Handle");
        var pivot = new GameObject(name + "Pivot");
        pivot.transform.position = centre;
        handle.transform.SetParent(pivot.transform);
        // The pivot has no rotation, so the handle sits at centre + (1, 0, 0). A centre of (3, 0,
        // 0) puts it at (4, 0, 0), and OnCircle(centre, 0) touches (4, 0, -0.5) just in front of
        // it.
        handle.transform.localPosition = new Vector3(1, 0, 0);
        return handle;
    }

    internal static ActionObject HandleAt(string name, Vector3 position)
    {
        ActionObject handle = Handle(name);
        // Returned inactive, as Handle leaves it.
        handle.transform.position = position;
        return handle;
    }

    /// <summary>Drags finger 0 from one world point to another and lifts it there.</summary>
    internal static void DragAndLift(Camera camera, Vector3 from, Vector3 to)
    {
        Drag(camera, from, to);
        Lift(camera, to);
    }

    /// <summary>The point at the angle (degrees about z) on the unit circle round the centre, half a unit in front of it.</summary>
    internal static Vector3 OnCircle(Vector3 centre, float angle)
    {
        double radians = angle * System.Math.PI / 180;
        // Example: angle 90 around the origin gives about (0, 1, -0.5). The -0.5 places the touch
        // point between the camera and the handles at z = 0.
        return centre + new Vector3((float)System.Math.Cos(radians), (float)System.Math.Sin(radians), -0.5f);
    }

    /// <summary>Takes the dial's handle, drags it round the dial's centre to the given angle, holds it still a frame, lets go and lets it snap.</summary>
    internal static void Turn(Camera camera, ActionAnimatorTriggerMovableAngular dial, float to)
    {
        Vector3 centre = dial.AnimationPivot.position;
        float from = dial.CurrentAngle;
        // One Moved touch per 10 degrees, rounded up, with at least one. Turning from 0 to 95
        // takes 10 steps of 9.5 degrees, and a turn to the current angle still makes one step.
        int steps = Mathf.Max(1, Mathf.CeilToInt(Mathf.Abs(to - from) / 10f));
        Touches(At(camera, 0, OnCircle(centre, from), TouchPhase.Began));
        for (int i = 1; i <= steps; i++) Touches(At(camera, 0, OnCircle(centre, Mathf.Lerp(from, to, (float)i / steps)), TouchPhase.Moved));
        Host.Frame();
        Lift(camera, OnCircle(centre, to));
        Host.RunFor(0.5f);
    }

    /// <summary>A minigame with its ID, whose end signal is "solved"; not yet active.</summary>
    internal static T Minigame<T>(string name) where T : Base_MG_ActionAnimator
    {
        var minigameObject = new GameObject(name);
        // Inactive so the caller can finish wiring IDs and logic before the minigame starts up.
        minigameObject.SetActive(false);
        T minigame = minigameObject.AddComponent<T>();
        minigame.CompID = NewID(name);
        minigame.MgEndSignalValue = "solved";
        return minigame;
    }

    internal static Dictionary<string, GameObject> MinigameLogic(Base_MG_ActionAnimator minigame, params string[] signals)
    {
        return MinigameLogic(minigame, ScriptableObject.CreateInstance<LogicGraph>(), signals);
    }

    internal static Dictionary<string, GameObject> MinigameLogic(Base_MG_ActionAnimator minigame, LogicGraph graph, params string[] signals)
    {
        // Defaults to a fresh graph and only the Enter operation.
        return MinigameLogic(minigame, graph, new[] { MinigameOperationEnum.Enter }, signals);
    }

    /// <summary>The minigame's logic handler running the graph: the signal of each operation ("enter", "exit") runs the minigame node; each listed signal, when it comes, deactivates its marker.</summary>
    internal static Dictionary<string, GameObject> MinigameLogic(Base_MG_ActionAnimator minigame, LogicGraph graph, MinigameOperationEnum[] operations, params string[] signals)
    {
        foreach (var operation in operations)
        {
            var verifier = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
            // Operation names become lowercase signals: Enter listens for "enter" and Exit for
            // "exit".
            verifier.CustomSignal = operation.ToString().ToLower();
            var node = ScriptableObject.CreateInstance<MinigameOperationLogicNode>();
            node.MinigameID = minigame.CompID;
            node.MinigameOperation = operation;
            verifier.SlotOut1.Add(new LogicTransition(node, NodeSlotEnum.S1));
            graph.EventVerifiers.Add(verifier);
        }
        return MarkerLogic(minigame, "MinigameLogic", graph, signals);
    }

    /// <summary>The minigame's logic handler (for its end and custom signals) running the graph: each listed signal, when it comes, deactivates its marker.</summary>
    internal static Dictionary<string, GameObject> MarkerLogic(Base_MG_ActionAnimator minigame, string handlerID, LogicGraph graph, params string[] signals)
    {
        var markers = new Dictionary<string, GameObject>();
        foreach (string signal in signals)
        {
            // Markers are named "Got <signal>". A signal listed twice gets a second marker in the
            // dictionary, while the first marker stays wired in the graph.
            markers[signal] = Marker("Got " + signal);
            When(graph, Chain(signal), markers[signal]);
        }
        GraphicalLogicHandler handler = Handler(handlerID, graph);
        // The same handler receives the end signal and the custom signals, so one marker
        // dictionary covers both.
        minigame.MgEndLogicHandlerID = handler.CompID;
        minigame.LogicHandlerIDForCustomSignals = handler.CompID;
        return markers;
    }

    [Fact]
    public void TouchesGiveDownHoldUpClickDoubleClickPinchBackAndZoneFlags()
    {
        Room();
        InputManagerAdvanced input = InputManagerAdvanced.Instance;
        var zone = new GameObject("PauseButton", typeof(RectTransform));
        var zoneRect = (RectTransform)zone.transform;
        // The zone's centre at (500, 500) is where the double-tap touches land, so those
        // ClickedDown events carry a UI zone flag ("down0UI"), while the first touch at (100, 100)
        // does not.
        zoneRect.position = new Vector3(500, 500, 0);
        input.RegisterNewGameZone(InputManagerAdvanced.GameZoneType.PauseButton, zoneRect);
        var events = new List<string>();
        InputInfoAdvanced lastHold = null;
        input.ClickedDown += i => events.Add("down" + i.InputID + (i.ZoneFlags.ContainsUIZone() ? "UI" : ""));
        input.ClickedHold += i => { events.Add("hold"); lastHold = i.Clone(); };
        input.ClickedUp += i => events.Add("up");
        input.Clicked += i => events.Add("click");
        input.DoubleClicked += i => events.Add("double");
        input.RightClicked += f => events.Add("right");
        input.BackButtonClicked += () => events.Add("back");
        Host.Frame();

        Touches(T(3, 100, 100, TouchPhase.Began));
        Touches(T(3, 110, 104, TouchPhase.Moved));
        Assert.Equal(new Vector3(110, 104, 0), input.CurrentScreenPosition);
        Assert.Equal(new Vector3(100, 100, 0), input.LastScreenPosition);
        // The hold delta is the move from (100, 100) to (110, 104), which is (10, 4).
        Assert.Equal(new Vector3(10, 4, 0), lastHold.DeltaScreenPosition);
        Touches(T(3, 110, 104, TouchPhase.Ended));
        Touches();
        Assert.Equal(new[] { "down3", "hold", "up" }, events);
        // A single tap raises a click only after the double-tap wait has passed; the extra 0.05 s
        // makes sure the wait is over.
        Host.RunFor(InputManagerAdvanced.WaitingTimeForDoubleTap + 0.05f);
        Assert.Equal("click", events[events.Count - 1]);

        events.Clear();
        Touches(T(0, 500, 500, TouchPhase.Began));
        Touches(T(0, 500, 500, TouchPhase.Ended));
        Touches();
        // The second tap reports tapCount 2, and the manager reports a double instead of a second
        // click.
        Touches(T(0, 500, 500, TouchPhase.Began, 2));
        Touches(T(0, 500, 500, TouchPhase.Ended, 2));
        Touches();
        Host.RunFor(0.5f);
        Assert.Equal(new[] { "down0UI", "up", "down0UI", "up", "double" }, events);

        // a drag begun inside the double-tap wait is no double tap: the first tap still clicks
        events.Clear();
        Touches(T(0, 100, 100, TouchPhase.Began));
        Touches(T(0, 100, 100, TouchPhase.Ended));
        Touches(T(0, 300, 300, TouchPhase.Began));
        Touches(T(0, 600, 300, TouchPhase.Ended));
        Touches();
        Host.RunFor(0.5f);
        Assert.Single(events.FindAll(e => e == "click"));
        Assert.False(input.WaitingForDoubleClickOrTap);

        events.Clear();
        // Two fingers 300 px apart move until they are 100 px apart, and that pinch raises
        // RightClicked.
        Touches(T(0, 100, 300, TouchPhase.Began), T(1, 400, 300, TouchPhase.Began));
        Touches(T(0, 200, 300, TouchPhase.Moved), T(1, 300, 300, TouchPhase.Moved));
        Assert.Contains("right", events);
        Touches();
        // Escape stands for the back button.
        Host.SetKey(KeyCode.Escape, true);
        Host.Frame();
        Assert.Equal("back", events[events.Count - 1]);
    }

    [Fact]
    public void ATouchOnAnActionObjectDragsItAndATouchOnEmptySpaceRotatesTheCamera()
    {
        Camera camera = Room();
        ActionObject handle = Handle("Handle");
        ActionAnimatorTriggerMovableLinear slider = Slider(handle);
        Host.Frame();

        // The touch is 0.1 above the handle's centre and half a unit in front of it. The input
        // plane moves to the touched height (y 0.1), and finger 0 takes control.
        Touches(At(camera, 0, new Vector3(0, 0.1f, -0.5f), TouchPhase.Began));
        Assert.Equal(0.1f, handle.DefinedInputPlane.transform.position.y, 4);
        Assert.Equal(0, handle.ControlledByInput);
        Assert.True(slider.InInputManagerInfluence);
        Move(camera, new Vector3(0, 0.1f, -0.5f), new Vector3(1, 0.3f, -0.5f));
        Host.Frame();
        // The finger ends at x 1, y 0.3, but the slider's line runs along x, so the handle follows
        // x to 1 and stays at y 0.
        Assert.Equal(1f, handle.transform.position.x, 3);
        Assert.Equal(0f, handle.transform.position.y, 3);
        Assert.False(InputActionManager.Instance.RotatingCamera);

        Lift(camera, new Vector3(1, 0.3f, -0.5f));
        Assert.False(slider.InInputManagerInfluence);
        Assert.Equal(InputInfoAdvanced.DefaultIDNotUsed, handle.ControlledByInput);

        // (3, 3, 0) misses the handle's collider, so the touch rotates the camera instead.
        Touches(At(camera, 0, new Vector3(3, 3, 0), TouchPhase.Began));
        Assert.True(InputActionManager.Instance.RotatingCamera);
        Lift(camera, new Vector3(3, 3, 0));
        Assert.False(InputActionManager.Instance.RotatingCamera);

        Drag(camera, new Vector3(1, 0, -0.5f), new Vector3(0.5f, 0, -0.5f));
        Assert.True(handle.InInputManagerInfluence);
        // CancelCurrentAll releases the dragged handle and its slider without a lift and empties
        // the current action objects.
        InputActionManager.Instance.CancelCurrentAll();
        Assert.False(handle.InInputManagerInfluence);
        Assert.False(slider.InInputManagerInfluence);
        Assert.Equal(0, InputActionManager.Instance.CurrentActionObjectsCount);
    }

    [Fact]
    public void ATouchOnAColliderReferenceDragsItsHingedActionObjectFromItsInitHitPoint()
    {
        Camera camera = Room();
        ActionObject door = Handle("Door");
        door.gameObject.AddComponent<Rigidbody>();
        door.gameObject.AddComponent<HingeJoint>();
        var hinge = door.gameObject.AddComponent<HingedObject>();
        hinge.InInfluenceLocalRotation = new Vector3(0, 30, 0);
        door.HingedObj = hinge;
        // The hit point starts at the Edge point (0.5, 0, 0) before any touch, as the first
        // assertion checks.
        door.gameObject.AddComponent<SetInitHitPointActionObject>().initPositionGO = Point("Edge", new Vector3(0.5f, 0, 0)).gameObject;
        var knob = new GameObject("Knob", typeof(BoxCollider));
        knob.layer = LayerMask.NameToLayer("ActionObjects");
        knob.transform.position = new Vector3(2, 0, 0);
        knob.AddComponent<ActionObjectColliderReference>().ActionObjectReference = door;
        door.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal(new Vector3(0.5f, 0, 0), door.ActionHitPoint.transform.position);
        Assert.False(hinge.HingeObjRigidBody.isKinematic);

        // Touching the knob at (2, 0, 0) moves the door's hit point to the touched point (2, 0,
        // -0.5), which is the same in the door's space because the door sits unrotated at the
        // origin. The hinge body is kinematic while held, and after a frame the door has
        // InInfluenceLocalRotation's 30 degrees about y.
        Touches(At(camera, 0, new Vector3(2, 0, -0.5f), TouchPhase.Began));
        Assert.True(door.InInputManagerInfluence);
        Near(new Vector3(2, 0, -0.5f), door.transform.InverseTransformPoint(door.ActionHitPoint.transform.position));
        Assert.True(hinge.HingeObjRigidBody.isKinematic);
        Host.Frame();
        Assert.Equal(30f, door.transform.localEulerAngles.y, 1);
        Lift(camera, new Vector3(2, 0, -0.5f));
        Assert.False(door.InInputManagerInfluence);
        Assert.False(hinge.HingeObjRigidBody.isKinematic);
    }

    [Fact]
    public void ThePhaseAnimatorPlaysPausesLoopsAndResetsItsPhaseOverTheFrames()
    {
        PrimaryCameraRoom();
        var data = ScriptableObject.CreateInstance<PhaseAnimationData>();
        // With AnimationTime 2 s, the phase is 0.5 after 1 s and stays 0.5 through 1 s of pause.
        // 1.5 s more would reach 1.25, so it stops at exactly 1 and is no longer animating.
        data.AnimationTime = 2f;
        PhaseAnimationAnimator animator = CameraManager.Instance.TargetPhaseAnimationAnimator;
        animator.AnimationData = data;
        Host.Frame();

        animator.StartAnimation();
        Host.RunFor(1f);
        Assert.Equal(0.5f, animator.AnimationPhase, 2);
        animator.PauseAnimation();
        Host.RunFor(1f);
        Assert.Equal(0.5f, animator.AnimationPhase, 2);
        animator.UnPauseAnimation();
        Host.RunFor(1.5f);
        Assert.Equal(1f, animator.AnimationPhase);
        Assert.False(animator.CurrentlyAnimating);

        // Looping, 2.5 s after the reset is 1.25 cycles, which wraps to 0.25. StopAnimation puts
        // the phase back to 0.
        data.Loop = true;
        animator.ResetAnimation();
        Host.RunFor(2.5f);
        Assert.Equal(0.25f, animator.AnimationPhase, 2);
        Assert.True(animator.CurrentlyAnimating);
        animator.StopAnimation();
        Assert.Equal(0f, animator.AnimationPhase);
        Assert.False(animator.CurrentlyAnimating);
    }

    [Fact]
    public void TheHeldItemsIconFollowsTheFingerAndTheCursorIsHidden()
    {
        Room();
        new GameObject("Hand", typeof(ResolutionManager), typeof(ItemInHandManager), typeof(CursorManager));
        Host.Frame();
        Assert.False(Cursor.visible);
        var icon = Sprite.Create(null, new Rect(0, 0, 8, 8), Vector2.zero);

        ItemInHandManager.Instance.HandlingItem_Show(icon);
        Touches(T(0, 700, 300, TouchPhase.Began));
        Touches(T(0, 700, 300, TouchPhase.Stationary));
        Image image = Object.FindObjectOfType<Canvas>().GetComponentInChildren<Image>();
        Assert.True(image.enabled);
        Assert.Same(icon, image.sprite);
        // The icon sits at the touch's offset from the screen centre: (700, 300) - (500, 500) =
        // (200, -200), and later (600, 500) gives (100, 0). It is dimmed to white / 1.6 until
        // HandlingItem_CorrectUse, and plain white after it.
        Assert.Equal(new Vector3(200, -200, 0), image.rectTransform.localPosition);
        Assert.Equal(new Vector2(150, 150), image.rectTransform.sizeDelta);
        Assert.Equal(Color.white / 1.6f, image.color);
        ItemInHandManager.Instance.HandlingItem_CorrectUse();
        Touches(T(0, 600, 500, TouchPhase.Moved));
        Touches(T(0, 600, 500, TouchPhase.Stationary));
        Assert.Equal(new Vector3(100, 0, 0), image.rectTransform.localPosition);
        Assert.Equal(Color.white, image.color);

        ItemInHandManager.Instance.HandlingItem_StopShow();
        Host.Frame();
        Assert.False(image.enabled);
    }

    [Fact]
    public void AKeyPressedByTouchTurnsAndSignalsTheCurrentStage()
    {
        Camera camera = Room();
        // Both markers start active, and each is deactivated when its custom signal reaches the
        // stage handler's graph.
        GameObject pushed = Marker("Pushed"), ready = Marker("Ready");
        var graph = ScriptableObject.CreateInstance<LogicGraph>();
        foreach (var (signal, marker) in new[] { ("StartPushKey", pushed), ("CheckPedalReady", ready) })
        {
            var verifier = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
            verifier.CustomSignal = signal;
            When(graph, verifier, marker);
        }
        Handler("Stage", graph, stage: true);
        var keyPivot = new GameObject("KeyPivot");
        var key = new GameObject("Key", typeof(BoxCollider));
        key.transform.SetParent(keyPivot.transform);
        var keysObject = new GameObject("Keys");
        keysObject.SetActive(false);
        var keys = keysObject.AddComponent<ControllerKeys>();
        // ControllerKeys is configured while its object is inactive and activated afterwards, so
        // it starts with a 0.5 s rotation and the key's collider as its only long key.
        SetField(keys, "DurationRotation", 0.5f);
        SetField(keys, "longKeys", new List<Collider> { key.GetComponent<BoxCollider>() });
        keysObject.SetActive(true);
        Host.Frame();

        // Before REFLNODE_inControlKeysStage(true), a touch on the key leaves the Pushed marker
        // active. After it, a new tap on the key starts the push.
        Touches(At(camera, 0, new Vector3(0, 0, -0.5f), TouchPhase.Began));
        Assert.True(pushed.activeSelf);
        keys.REFLNODE_inControlKeysStage(true);
        Touches(At(camera, 0, new Vector3(0, 0, -0.5f), TouchPhase.Ended));
        Touches(At(camera, 0, new Vector3(0, 0, -0.5f), TouchPhase.Began));
        Lift(camera, new Vector3(0, 0, -0.5f));
        // Two sixtieths of a second short of the 0.5 s rotation, StartPushKey has arrived, camera
        // control is blocked and the pivot has turned about 5 degrees about x, but CheckPedalReady
        // has not yet arrived. 0.6 s later the pivot is back at identity, CheckPedalReady has
        // arrived and camera control is restored.
        Host.RunFor(0.5f - 2f / 60f);
        Assert.False(pushed.activeSelf);
        Assert.False(InputActionManager.Instance.CanManipulteCamera);
        Assert.InRange(keyPivot.transform.localEulerAngles.x, 4.5f, 5.01f);
        Assert.True(ready.activeSelf);
        Host.RunFor(0.6f);
        Assert.Equal(Quaternion.identity, keyPivot.transform.localRotation);
        Assert.True(InputActionManager.Instance.CanManipulteCamera);
        Assert.False(ready.activeSelf);
    }
}
