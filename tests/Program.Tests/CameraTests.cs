/*
 * Builds camera scenes by hand on a 1920 by 1080 screen and checks how the camera manager, the
 * primary camera and the camera logic nodes move, turn and render the view. Stages from a
 * StagesGraph reach StageManager through StageControl objects, and the camera takes each stage's
 * view and follows its source and target at the speed data's rate. Touches feed the input managers
 * for orbiting and tapping. Logic handlers receive signals that run angle, speed, motion, lens and
 * post-effect nodes. Host.Frame and Host.RunFor advance time, and camera positions are compared
 * with ViewFrom, which works out where an orbiting camera should stand.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraTests : EngineTest
{
    // The managers a game scene holds (input, stages, camera) and the main camera.
    static CameraPrimary BuildCameraScene(StageControl startingStage = null, System.Action<CameraPrimary> wire = null)
    {
        // The drag test works out its angles from the 1080 pixel height.
        Host.SetScreenSize(1920, 1080);
        var managers = new GameObject("Managers");
        // All four managers are added while the object is inactive, so none of them wakes before
        // the others exist.
        managers.SetActive(false);
        managers.AddComponent<InputManagerAdvanced>();
        managers.AddComponent<InputActionManager>();
        managers.AddComponent<StageManager>().StartingStageControl = startingStage;
        managers.AddComponent<CameraManager>();
        managers.SetActive(true);
        var cameraObject = new GameObject("Main Camera");
        // wire runs before the camera is activated, so secondary cameras and component settings
        // are in place when CameraPrimary wakes.
        cameraObject.SetActive(false);
        CameraPrimary camera = cameraObject.AddComponent<CameraPrimary>();
        wire?.Invoke(camera);
        cameraObject.SetActive(true);
        return camera;
    }

    static Stage NewStage(StagesGraph graph, string name, StageTypeEnum type, CameraTypeEnum cameraType, float distance = 1f)
    {
        Stage stage = ScriptableObject.CreateInstance<Stage>();
        stage.StageName = name;
        stage.ParentGraph = graph;
        stage.StageType = type;
        // Each stage gets its own fresh CameraInfo and a default constraint, which a test may
        // replace.
        stage.SaveStageOnEnter = false;
        stage.CameraInfo = ScriptableObject.CreateInstance<CameraInfo>();
        stage.CameraInfo.CameraType = cameraType;
        stage.CameraInfo.CurrentCameraDistance = distance;
        stage.CameraConstraint = ScriptableObject.CreateInstance<CameraDataConstrain>();
        graph.Stages.Add(stage);
        return stage;
    }

    // A speed data whose follow speed is the same at every distance.
    static CameraSpeedData ConstantSpeed(float metresPerSecond)
    {
        CameraSpeedData speed = ScriptableObject.CreateInstance<CameraSpeedData>();
        speed.SourceFollowSpeed = new NormalizedXYCurve(AnimationCurve.Linear(0f, 1f, 1f, 1f), 1f, metresPerSecond);
        speed.TargetFollowSpeed = new NormalizedXYCurve(AnimationCurve.Linear(0f, 1f, 1f, 1f), 1f, metresPerSecond);
        return speed;
    }

    // A scene whose starting stage looks around `target` from the constraint's default angles (the camera put there at once).
    static CameraPrimary BuildAroundTargetScene(Transform target, CameraDataConstrain constraint, float distance, bool smoothing = false)
    {
        var graph = ScriptableObject.CreateInstance<StagesGraph>();
        Stage stage = NewStage(graph, "Desk", StageTypeEnum.SingleObject, CameraTypeEnum.AroundTargetWorld, distance);
        stage.CameraConstraint = constraint;
        // With smoothing off the camera is placed at the view at once. The speed test turns
        // smoothing on to watch the camera travel.
        stage.NoSmoothingSource = !smoothing;
        stage.NoSmoothingTarget = !smoothing;
        StageControl control = NewStageControl(stage, false);
        control.SingleObject = target;
        CameraPrimary camera = BuildCameraScene(control);
        // Two frames pass before the camera is returned, so the starting stage is set and the
        // camera stands in it.
        Host.Frame();
        Host.Frame();
        return camera;
    }

    static CameraSecondary NewSecondaryCamera(CameraPrimary primary, string name)
    {
        var cameraObject = new GameObject(name);
        cameraObject.SetActive(false);
        // Parenting to the primary camera lets the lens test find all four Camera components under
        // it.
        cameraObject.transform.SetParent(primary.transform);
        CameraSecondary camera = cameraObject.AddComponent<CameraSecondary>();
        cameraObject.SetActive(true);
        return camera;
    }

    static void WireSecondaryCameras(CameraPrimary primary)
    {
        primary.CameraForSpecialObjects = NewSecondaryCamera(primary, "Special objects camera");
        primary.CameraForTimeShiftedObjects = NewSecondaryCamera(primary, "Time shifted camera");
        primary.CameraForInventoryBck = NewSecondaryCamera(primary, "Inventory background camera");
    }

    static Vector3 ViewFrom(Vector3 target, float horizontal, float vertical, float distance)
    {
        // Turns forward by Euler(vertical, horizontal, 0) and steps back distance from the target.
        // Worked example: target (0, 1, 0), horizontal 90, vertical 0 and distance 2 turn forward
        // into +x, which gives (-2, 1, 0).
        return target - Quaternion.Euler(vertical, horizontal, 0f) * Vector3.forward * distance;
    }

    static Touch T(float x, float y, TouchPhase phase)
    {
        // A single finger with tapCount 1; the double tap test builds its touches by hand with
        // tapCount 2.
        return new Touch { fingerId = 0, position = new Vector2(x, y), phase = phase, tapCount = 1 };
    }

    static void Signal(GraphicalLogicHandler handler, string signal) { LogicHandler.SendSignalToLogicHandler(handler.CompID, signal); }

    static void AssertAbout(float expected, float actual, float tolerance)
    {
        // AssertAbout bounds a float by plus or minus tolerance. AssertNear requires two points to
        // be closer than tolerance, 1e-3 by default.
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 1e-3f)
    {
        Assert.True(Vector3.Distance(expected, actual) < tolerance, "expected " + expected + " but was " + actual);
    }

    [Fact]
    public void OnAStageChangeTheViewIsSetAndTheCameraFollowsAtTheSpeedDataEndingAtTheSourceLookingAtTheTarget()
    {
        var graph = ScriptableObject.CreateInstance<StagesGraph>();
        Stage hall = NewStage(graph, "Hall", StageTypeEnum.SingleObject, CameraTypeEnum.AroundTargetWorld, 2f);
        // A 180 degree horizontal range allows the default of 90, which puts the camera on the
        // statue's -x side.
        hall.CameraConstraint.AngleHorizontalMax = 180f;
        hall.CameraConstraint.HorizontalDefault = 90f;
        Stage window = NewStage(graph, "Window", StageTypeEnum.SourceCurveTargetObject, CameraTypeEnum.FromSourceToTargetWorld);
        window.SourcePhaseAnimationData = ScriptableObject.CreateInstance<PhaseAnimationData>();
        window.NoSmoothingTarget = true;
        // The window stage uses its own final speed data of 1 m/s instead of the global data, and
        // the transition also opts out of the global speed data.
        window.UseGlobalSpeedDataAsFinal = false;
        window.FinalSpeedData = ConstantSpeed(1f);
        hall.Transitions.Add(new Transition { Destination = window, UseGlobalSpeedData = false });
        StageControl hallControl = NewStageControl(hall, false);
        hallControl.SingleObject = new GameObject("Statue").transform;
        hallControl.SingleObject.position = new Vector3(0f, 1f, 0f);
        StageControl windowControl = NewStageControl(window, false);
        var curve = new GameObject("Window curve").AddComponent<BezierCurve>();
        curve.points.Add(new BezierCurve.BezierPoint { position = new Vector3(0f, 1f, 5f) });
        curve.points.Add(new BezierCurve.BezierPoint { position = new Vector3(4f, 1f, 5f) });
        windowControl.SourceCurve = curve;
        windowControl.TargetObject = new GameObject("Window").transform;
        windowControl.TargetObject.position = new Vector3(0f, 1f, 10f);
        CameraPrimary camera = BuildCameraScene(hallControl);

        // the starting stage is set at once: around the statue at 90 degrees, 2 m away
        Host.Frame();
        Host.Frame();
        // ViewFrom((0, 1, 0), 90, 0, 2) is (-2, 1, 0), looking along +x at the statue.
        AssertNear(new Vector3(-2f, 1f, 0f), camera.transform.position);
        AssertNear(Vector3.right, camera.transform.forward);

        // the window view: the source on the curve's start follows at 1 m/s, the target snaps as the stage says
        Assert.True(MonoSingleton<StageManager>.Instance.SetNewStage(windowControl));
        Host.RunFor(1f);
        // Worked number: from (-2, 1, 0) to the curve's start at (0, 1, 5) is about 5.39 m, so
        // after 1 second at 1 m/s the source is 1 m along that line, within 5 cm.
        Vector3 toWindowSource = new Vector3(0f, 1f, 5f) - new Vector3(-2f, 1f, 0f);
        AssertNear(new Vector3(-2f, 1f, 0f) + toWindowSource.normalized * 1f, camera.CameraSource.transform.position, 0.05f);
        AssertNear(new Vector3(0f, 1f, 10f), camera.CameraTarget.transform.position);
        // Six seconds in all is past the 5.39 m, so the camera ends at the source, looking along
        // +z toward the window at z 10.
        Host.RunFor(5f);
        AssertNear(new Vector3(0f, 1f, 5f), camera.transform.position);
        AssertNear(Vector3.forward, camera.transform.forward);
    }

    [Fact]
    public void DraggingOnEmptySpaceOrbitsClampedOrWrappedAndKeepsTurningAfterRelease()
    {
        // The horizontal angle may run up to 60 and starts at 20. The vertical starts at 40 and
        // loops. The inertia curve is flat, scaled to 1000.
        var constraint = ScriptableObject.CreateInstance<CameraDataConstrain>();
        constraint.AngleHorizontalMax = 60f;
        constraint.HorizontalDefault = 20f;
        constraint.AngleVerticalLooped = true;
        constraint.VerticalDefault = 40f;
        constraint.CameraMovementInertia = new NormalizedXYCurve(AnimationCurve.Linear(0f, 1f, 1f, 1f), 1f, 1000f);
        Transform statue = new GameObject("Statue").transform;
        CameraPrimary camera = BuildAroundTargetScene(statue, constraint, 2f);
        CameraData data = MonoSingleton<CameraManager>.Instance.CameraData;
        AssertNear(ViewFrom(Vector3.zero, 20f, 40f, 2f), camera.transform.position);

        // 100 degrees per screen height (1080 px): right 108 px turns 10 degrees, down 216 px 20 degrees, past 50 wrapping to 10
        Touches(T(500, 500, TouchPhase.Began));
        // The horizontal angle goes from 20 to 30, and the vertical from 40 to 60, which the loop
        // brings to 10.
        Touches(T(608, 284, TouchPhase.Moved));
        Assert.True(MonoSingleton<InputActionManager>.Instance.RotatingCamera);
        AssertAbout(30f, data.HorizontalAngle, 1e-3f);
        AssertAbout(10f, data.VerticalAngle, 1e-3f);
        AssertNear(ViewFrom(Vector3.zero, 30f, 10f, 2f), camera.transform.position);

        // released, the turn goes on and dies out, the horizontal angle held at its limit
        Touches(T(608, 284, TouchPhase.Ended));
        // An empty touch frame follows the lift, as when no finger is down.
        Touches();
        Assert.False(MonoSingleton<InputActionManager>.Instance.RotatingCamera);
        Assert.True(data.HorizontalAngle > 30f);
        // A second later the carried turn has reached the horizontal limit of 60, the vertical
        // angle is still in its looped range, and no movement trend is left.
        Host.RunFor(1f);
        AssertAbout(60f, data.HorizontalAngle, 1e-3f);
        Assert.InRange(data.VerticalAngle, 0f, 50f);
        Assert.Equal(Vector3.zero, MonoSingleton<CameraManager>.Instance.CameraMovementTrend);
        AssertNear(ViewFrom(Vector3.zero, 60f, data.VerticalAngle, 2f), camera.transform.position);
    }

    [Fact]
    public void AngleNodesSetCheckAndWaitForTheAnglesStopTheOrbitAndTellWhetherTheCameraIsInBounds()
    {
        // The ComponentsManager is made before the markers so that the ID lookups below have one
        // in the scene.
        new GameObject("Components", typeof(ComponentsManager));
        var constraint = ScriptableObject.CreateInstance<CameraDataConstrain>();
        constraint.AngleHorizontalMax = 90f;
        constraint.HorizontalDefault = 20f;
        constraint.VerticalDefault = 10f;
        CameraPrimary camera = BuildAroundTargetScene(new GameObject("Statue").transform, constraint, 2f);
        GameObject inView = Marker("in view"), outOfView = Marker("out of view"), reached = Marker("reached");
        GameObject inBounds = Marker("in bounds"), outOfBounds = Marker("out of bounds");
        var bounds = Marker("Bounds").AddComponent<BoxCollider>();
        // The box sits where the camera stands for a 45 degree view, and its collider is off. The
        // checks below expect the bounds test to work with the collider off and to leave it off.
        bounds.transform.position = ViewFrom(Vector3.zero, 45f, 10f, 2f);
        bounds.enabled = false;
        var item = ScriptableObject.CreateInstance<InventoryObject>();

        // As the checks below expect, the wait node fires its next node only once the horizontal
        // angle is within 40 to 50, and that deactivates reached.
        var wait = ScriptableObject.CreateInstance<WaitingForCameraAngleLogicNode>();
        wait.AngleType = CameraAngleTypeEnum.Horizontal;
        wait.AngleMax = 50f;
        wait.AngleMin = 40f;
        Then(wait, Deactivate(reached));
        var angles = ScriptableObject.CreateInstance<AngleOptionsLogicNode>();
        angles.Direction = AngleOptionsLogicNode.DirectionOption.Both;
        angles.HorizontalAngle = 45f;
        angles.VerticalAngle = 70f;   // beyond the constraint: left as it is
        angles.Duration = 0f;
        // Then chains nodes. After the angles are set, the check tests the horizontal angle
        // against 40 to 50, deactivating inView through its first slot and outOfView through S2.
        var check = Then(angles, ScriptableObject.CreateInstance<CheckCameraAnglesLogicNode>());
        check.MaxAngle = 50f;
        check.MinAngle = 40f;
        Then(check, Deactivate(inView));
        Then(check, Deactivate(outOfView), NodeSlotEnum.S2);
        // Also chained after the angles, the default node copies the camera's current angles into
        // the item's temporary defaults.
        var defaults = Then(angles, ScriptableObject.CreateInstance<DefaultAngleOptionsLogicNode>());
        defaults.Direction = DefaultAngleOptionsLogicNode.DirectionOption.Both;
        defaults.ObjectToChange = item;
        var inBoundsCheck = ScriptableObject.CreateInstance<CameraInBoundsLogicNode>();
        inBoundsCheck.BoundsObjectID = bounds.GetComponent<IdentifiableComponent>().CompID;
        Then(inBoundsCheck, Deactivate(inBounds));
        Then(inBoundsCheck, Deactivate(outOfBounds), NodeSlotEnum.S2);
        GraphicalLogicHandler handler = NewLogicHandler(("wait", wait), ("look", angles), ("bounds", inBoundsCheck),
            ("stop", ScriptableObject.CreateInstance<StopRotatingCameraLogicNode>()));
        Host.Frame();

        // The camera starts at 20 degrees, outside the box, so the check takes S2 and only
        // outOfBounds is switched off.
        Signal(handler, "bounds");
        Assert.True(inBounds.activeSelf);
        Assert.False(outOfBounds.activeSelf);
        // 20 degrees is outside 40 to 50, so the wait has not fired after half a second.
        Signal(handler, "wait");
        Host.RunFor(0.5f);
        Assert.True(reached.activeSelf);

        // A Duration of 0 sets the angles within the signal. Horizontal becomes 45 and vertical
        // stays 10 because 70 is refused. 45 is in range, so inView goes off, and the item takes
        // 45 and 10.
        Signal(handler, "look");
        Assert.Equal(45f, MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle);
        Assert.Equal(10f, MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle);
        Assert.False(inView.activeSelf);
        Assert.True(outOfView.activeSelf);
        Assert.Equal(45f, item.TempDefaultHorizontalAngle);
        Assert.Equal(10f, item.TempDefaultVerticalAngle);
        // One frame lets the waiting node see 45 and the camera move to the new view.
        Host.Frame();
        Assert.False(reached.activeSelf);
        AssertNear(ViewFrom(Vector3.zero, 45f, 10f, 2f), camera.transform.position);
        // At 45 degrees the camera stands inside the box, so the first slot now deactivates
        // inBounds.
        Signal(handler, "bounds");
        Assert.False(inBounds.activeSelf);
        Assert.False(bounds.enabled);

        // A touch starts an orbit, and the stop node ends it within the signal.
        Touches(T(500, 500, TouchPhase.Began));
        Assert.True(MonoSingleton<InputActionManager>.Instance.RotatingCamera);
        Signal(handler, "stop");
        Assert.False(MonoSingleton<InputActionManager>.Instance.RotatingCamera);
    }

    [Fact]
    public void SpeedDataNodeEasesTheFollowSpeedOverItsDurationAndInstantTransitionJumpsToTheView()
    {
        // Smoothing is on, so the camera travels at its speed data instead of jumping.
        CameraPrimary camera = BuildAroundTargetScene(new GameObject("Statue").transform, ScriptableObject.CreateInstance<CameraDataConstrain>(), 2f, smoothing: true);
        camera.CameraSpeedData = ConstantSpeed(1f);
        var setSpeed = ScriptableObject.CreateInstance<SetCameraSpeedDataLogicNode>();
        setSpeed.TargetCameraSpeedData = ConstantSpeed(3f);
        setSpeed.Duration = 1f;
        GraphicalLogicHandler handler = NewLogicHandler(("speed", setSpeed), ("jump", ScriptableObject.CreateInstance<InstantTransitionLogicNode>()));
        Host.Frame();

        // Worked number: easing from 1 to 3 m/s over 1 second gives 2 on both curves' Max_Y half a
        // second in.
        Signal(handler, "speed");
        Host.RunFor(0.5f);
        AssertAbout(2f, camera.CameraSpeedData.SourceFollowSpeed.Max_Y, 0.05f);
        AssertAbout(2f, camera.CameraSpeedData.TargetFollowSpeed.Max_Y, 0.05f);
        Host.RunFor(0.6f);
        // Once the duration has passed, the camera holds the node's own speed data object.
        Assert.Same(setSpeed.TargetCameraSpeedData, camera.CameraSpeedData);

        // turned by 90 degrees: at 3 m/s the camera is on its way after a frame; the instant transition puts it there at once
        MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle = 90f;
        Host.Frame();
        AssertAbout(3f / 60f, Vector3.Distance(ViewFrom(Vector3.zero, 0f, 0f, 2f), camera.transform.position), 1e-3f);
        // After the instant transition, one frame puts the camera at the 90 degree view, (-2, 0,
        // 0), facing +x.
        Signal(handler, "jump");
        Host.Frame();
        AssertNear(ViewFrom(Vector3.zero, 90f, 0f, 2f), camera.transform.position);
        AssertNear(Vector3.right, camera.transform.forward);
    }

    [Fact]
    public void MotionNodesMoveTheCameraSourceAndThePhaseAnimatorRunsTheSourceAlongItsCurve()
    {
        var graph = ScriptableObject.CreateInstance<StagesGraph>();
        Stage stage = NewStage(graph, "Corridor", StageTypeEnum.SourceCurveTargetObject, CameraTypeEnum.FromSourceToTargetWorld);
        stage.SourcePhaseAnimationData = ScriptableObject.CreateInstance<PhaseAnimationData>();
        StageControl control = NewStageControl(stage, false);
        control.SourceCurve = new GameObject("Corridor curve").AddComponent<BezierCurve>();
        control.SourceCurve.points.Add(new BezierCurve.BezierPoint { position = new Vector3(0f, 0f, -4f) });
        control.SourceCurve.points.Add(new BezierCurve.BezierPoint { position = new Vector3(4f, 0f, -4f) });
        control.TargetObject = new GameObject("Door").transform;
        CameraPrimary camera = BuildCameraScene(control);
        Host.Frame();
        Host.Frame();
        // The curve's first point, (0, 0, -4), is where the source stands on entry.
        AssertNear(new Vector3(0f, 0f, -4f), camera.transform.position);
        camera.CameraSpeedData = ConstantSpeed(0f);   // the camera stays where the effects put it

        var headBob = ScriptableObject.CreateInstance<HeadBobLogicNode>();
        headBob.Time = 0.5f;
        headBob.Speed = 2f;
        var zoomOut = ScriptableObject.CreateInstance<CameraZoomOutLogicNode>();
        zoomOut.Time = 0.5f;
        zoomOut.Speed = 2f;
        var nudge = ScriptableObject.CreateInstance<CameraNudgeLogicNode>();
        nudge.NudgeMax = 0.2f;
        nudge.NudgeMin = 0.1f;
        var nudges = ScriptableObject.CreateInstance<CameraNudgeOverTimeLogicNode>();
        nudges.Duration = 0.5f;
        var animator = ScriptableObject.CreateInstance<CameraPhaseAnimatorLogicNode>();
        animator.AnimatorSelect = CameraPhaseAnimatorEnum.SourceAnimator;
        animator.AnimatorCommand = CameraPhaseAnimatorCommandEnum.Start;
        GraphicalLogicHandler handler = NewLogicHandler(("bob", headBob), ("zoom", zoomOut), ("nudge", nudge), ("nudges", nudges), ("animate", animator));
        Host.Frame();

        // the head bob lifts the camera 2 m/s for half a second
        Signal(handler, "bob");
        Host.RunFor(1f);
        AssertNear(new Vector3(0f, 1f, -4f), camera.transform.position, 0.04f);
        // the zoom-out backs it away from the target 2 m/s for half a second
        Vector3 before = camera.transform.position;
        // The door target is at the origin, so before.normalized points away from it, and 2 m/s
        // for 0.5 seconds adds 1 m along that direction.
        Signal(handler, "zoom");
        Host.RunFor(1f);
        AssertNear(before + before.normalized, camera.transform.position, 0.04f);
        // a nudge shifts it to a point in a sphere of 0.1 to 0.2 m
        before = camera.transform.position;
        Signal(handler, "nudge");
        Host.Frame();
        // The lower bound of 1e-6 only checks that the camera moved at all.
        Assert.InRange(Vector3.Distance(before, camera.transform.position), 1e-6f, 0.2f);
        // nudges over time shake both the source and the target
        before = camera.transform.position;
        Signal(handler, "nudges");
        Host.RunFor(0.6f);
        // The target starts on the door at the origin, so any other position there shows it was
        // shaken.
        Assert.NotEqual(before, camera.transform.position);
        Assert.NotEqual(Vector3.zero, camera.CameraTarget.transform.position);

        // the phase animator runs the wanted source along the curve in the data's second
        Signal(handler, "animate");
        Host.RunFor(0.5f);
        AssertNear(new Vector3(2f, 0f, -4f), MonoSingleton<CameraManager>.Instance.CameraManSource.transform.position, 0.1f);
        Host.RunFor(0.6f);
        AssertNear(new Vector3(4f, 0f, -4f), MonoSingleton<CameraManager>.Instance.CameraManSource.transform.position);
    }

    [Fact]
    public void LensNodesSetTheFieldOfViewOnEveryCameraAndTheClipPlanesAndTheFadeFollowsItsCurve()
    {
        // A pause menu is built here so the fade canvas's sorting order can be checked while
        // paused.
        var pausePanel = new GameObject("PausePanel");
        pausePanel.SetActive(false);
        SetField(pausePanel.AddComponent<BaseAnimationUI>(), "_panelAnimator", pausePanel.AddComponent<Animator>());
        var pauseObject = new GameObject("PauseMenu");
        pauseObject.SetActive(false);
        SetField(pauseObject.AddComponent<PauseMenuManager>(), "pausePanel", pausePanel.GetComponent<BaseAnimationUI>());
        pauseObject.SetActive(true);
        // WireSecondaryCameras adds three secondary cameras, which makes four Camera components in
        // all.
        CameraPrimary camera = BuildCameraScene(wire: WireSecondaryCameras);
        var fov = ScriptableObject.CreateInstance<CameraFOVSetLogicNode>();
        fov.FieldOfView = 30f;
        fov.Duration = 1f;
        var planes = ScriptableObject.CreateInstance<CameraPlainLogicNode>();
        planes.NearPlain = 0.05f;
        planes.FarPlain = 40f;
        var fade = ScriptableObject.CreateInstance<CameraFadingLogicNode>();
        fade.FadeEndColor = Color.black;
        fade.Duration = 1f;
        fade.Sort = 12;
        GraphicalLogicHandler handler = NewLogicHandler(("fov", fov), ("planes", planes), ("fade", fade));
        Host.Frame();
        Camera[] cameras = camera.GetComponentsInChildren<Camera>();
        Assert.Equal(4, cameras.Length);
        Image fadeImage = GameObject.Find("CameraFadeImage").GetComponent<Image>();
        Canvas fadeCanvas = GameObject.Find("CameraFadeCanvas").GetComponent<Canvas>();
        Assert.False(fadeImage.enabled);

        Signal(handler, "fov");
        Signal(handler, "fade");
        Host.RunFor(0.5f);
        // Worked number: moving from the default 60 degrees toward 30 over 1 second gives 45 on
        // every camera half a second in.
        foreach (Camera c in cameras) AssertAbout(45f, c.fieldOfView, 1f);
        Assert.True(fadeImage.enabled);
        // The fade's alpha eases toward black's 1 and stands at 0.5 halfway through the duration.
        AssertAbout(0.5f, fadeImage.color.a, 0.05f);
        // The fade canvas takes the node's Sort of 12 as its sorting order.
        Assert.Equal(12, fadeCanvas.sortingOrder);
        Host.RunFor(0.6f);
        foreach (Camera c in cameras) Assert.Equal(30f, c.fieldOfView);
        Assert.Equal(Color.black, fadeImage.color);

        Signal(handler, "planes");
        // The clip planes change on the primary camera within the signal, with no frame in
        // between.
        Assert.Equal(0.05f, camera.CameraComponent.nearClipPlane);
        Assert.Equal(40f, camera.CameraComponent.farClipPlane);

        // while the pause menu shows, the fade sits under it
        MonoSingleton<PauseMenuManager>.Instance.PauseMenu();
        Assert.Equal(4, fadeCanvas.sortingOrder);
    }

    [Fact]
    public void PostEffectNodeEasesBloomAndDepthOfFieldWhileTheEffectIsOnAndTheCamerasTakeTheirSettings()
    {
        // The callback runs before the camera wakes. It gives the effect its shader, asks for a
        // depth texture and adds DisableCameraDepthInForward.
        CameraPrimary camera = BuildCameraScene(wire: primary =>
        {
            WireSecondaryCameras(primary);
            primary.GetComponent<TheHousePostEffect>().theHousePostShader = Shader.Find("TheHouse/PostEffect");
            primary.GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
            primary.gameObject.AddComponent<DisableCameraDepthInForward>();
        });
        TheHousePostEffect effect = camera.TheHousePostEffect;
        var bloom = ScriptableObject.CreateInstance<TheHousePostEffectLogicNode>();
        bloom.TypeofHouseEffect = TheHousePostEffectLogicNode.TypeOfHouseEffect.Bloom;
        bloom.BloomIntensity = 2f;
        var dof = ScriptableObject.CreateInstance<TheHousePostEffectLogicNode>();
        dof.TypeofHouseEffect = TheHousePostEffectLogicNode.TypeOfHouseEffect.DepthOfField;
        dof.DofWidth = 3f;
        dof.DOFOffset = 1f;
        var bloomOff = ScriptableObject.CreateInstance<TheHousePostEffectLogicNode>();
        bloomOff.EffectEnabled = false;
        GraphicalLogicHandler handler = NewLogicHandler(("bloom", bloom), ("dof", dof), ("bloom off", bloomOff));
        Host.Frame();

        // this platform's quality preset has no post processing: off at the start, on when the game view asks for it
        Assert.Equal(DepthTextureMode.None, camera.CameraComponent.depthTextureMode);
        Assert.False(effect.enabled);
        Assert.False(Shader.IsKeywordEnabled("PPE_ON"));
        // Enabling turns the component on and sets the global PPE_ON shader keyword, and disabling
        // undoes both.
        camera.Effect_TheHousePostEffect_Enabled();
        Assert.True(effect.enabled);
        Assert.True(Shader.IsKeywordEnabled("PPE_ON"));

        Signal(handler, "bloom");
        Signal(handler, "dof");
        Host.RunFor(0.5f);
        // Halfway values for a linear one-second ease: bloom 1.25 lies midway between 0.5 and 2,
        // width 2 between 1 and 3, and offset 0.5 between 0 and 1.
        AssertAbout(1.25f, effect.bloomIntensity, 0.05f);
        AssertAbout(2f, effect.DOFWidth, 0.05f);
        AssertAbout(0.5f, effect.DOFOffset, 0.05f);
        Host.RunFor(0.6f);
        Assert.Equal(2f, effect.bloomIntensity);
        Assert.Equal(3f, effect.DOFWidth);
        Assert.Equal(1f, effect.DOFOffset);
        // The bloom-off node clears UseBLOOM within the signal.
        Signal(handler, "bloom off");
        Assert.False(effect.UseBLOOM);
        camera.Effect_TheHousePostEffect_Disabled();
        Assert.False(effect.enabled);
        Assert.False(Shader.IsKeywordEnabled("PPE_ON"));

        // the secondary cameras start off and are turned on and off; the game view sets flags and masks
        Assert.False(camera.CameraForSpecialObjects.CameraComponent.enabled);
        // The special objects camera starts disabled, and the on and off calls switch each camera
        // on its own.
        camera.TurnCameraForSpecialObjectsOn();
        camera.TurnCameraForInventoryBckOn();
        Assert.True(camera.CameraForSpecialObjects.CameraComponent.enabled);
        Assert.True(camera.CameraForInventoryBck.CameraComponent.enabled);
        camera.TurnCameraForSpecialObjectsOff();
        Assert.False(camera.CameraForSpecialObjects.CameraComponent.enabled);
        // The three culling masks go to the primary, special objects and time shifted cameras, in
        // that order.
        camera.SetCamerasParams(CameraClearFlags.SolidColor, Color.red, 1 << 3, 1 << 4, 1 << 5);
        Assert.Equal(CameraClearFlags.SolidColor, camera.CameraComponent.clearFlags);
        Assert.Equal(Color.red, camera.CameraComponent.backgroundColor);
        Assert.Equal(1 << 3, camera.CameraComponent.cullingMask);
        Assert.Equal(1 << 4, camera.CameraForSpecialObjects.CameraComponent.cullingMask);
        Assert.Equal(1 << 5, camera.CameraForTimeShiftedObjects.CameraComponent.cullingMask);

        // the light data is applied to the camera's light and read back from it
        var light = ScriptableObject.CreateInstance<StageLightData>();
        light.Range = 5f;
        light.Color = Color.red;
        light.Intensity = 2f;
        light.BounceIntensity = 0.5f;
        camera.ApplyLightData(light);
        var read = ScriptableObject.CreateInstance<StageLightData>();
        camera.FillLightDataFromCameraLight(read);
        // The four values applied to the camera light come back unchanged.
        Assert.Equal((5f, Color.red, 2f, 0.5f), (read.Range, read.Color, read.Intensity, read.BounceIntensity));
    }

    [Fact]
    public void AnObjectTurnsToTheCameraSourceAsItsWeightRisesAndADoubleTapMovesTheCameraTargetToThePointHit()
    {
        new GameObject("Components", typeof(ComponentsManager));
        Transform statue = new GameObject("Statue").transform;
        // At distance 4 with default angles the camera, and so the view source the head turns to,
        // stands at (0, 0, -4).
        CameraPrimary camera = BuildAroundTargetScene(statue, ScriptableObject.CreateInstance<CameraDataConstrain>(), 4f);
        AssertNear(new Vector3(0f, 0f, -4f), camera.transform.position);
        var head = new GameObject("Head").AddComponent<FollowCameraSource>();
        head.transform.position = new Vector3(4f, 0f, 0f);
        GameObject shelf = Marker("Shelf");
        shelf.SetActive(false);
        shelf.transform.position = new Vector3(1f, 0f, 0f);
        shelf.AddComponent<BoxCollider>();
        // ObserveAndSetCameraTarget is given the statue as the object it moves.
        shelf.AddComponent<ObserveAndSetCameraTarget>().CameraTargetToMove = statue.gameObject;
        shelf.SetActive(true);
        var observe = ScriptableObject.CreateInstance<ObserverStateLogicNode>();
        observe.ObserverObjectID = shelf.GetComponent<IdentifiableComponent>().CompID;
        observe.ObserverActive = true;
        GraphicalLogicHandler handler = NewLogicHandler(("observe", observe));
        Host.Frame();

        // the head's pointing (up) axis turns to the camera source a little in the first frame, fully as the weight rises
        Vector3 toSource = (new Vector3(0f, 0f, -4f) - head.transform.position).normalized;
        head.REFLNODE_StartFollowing();
        Host.Frame();
        Assert.InRange(Vector3.Angle(head.transform.up, toSource), 60f, 89f);
        Host.RunFor(1f);
        Assert.True(Vector3.Angle(head.transform.up, toSource) < 0.5f);
        // the weight falls back and the head stops following: the camera moves on without it
        head.REFLNODE_EndFollowing();
        Host.RunFor(1.1f);
        MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle = 90f;
        Host.Frame();
        Assert.True(Vector3.Angle(head.transform.up, toSource) < 0.5f);
        MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle = 0f;
        // Back at 0 degrees, the camera returns to (0, 0, -4) for the tap.
        Host.Frame();

        // once observing, a double tap on the shelf moves the camera target to the point hit, and the camera with it
        Signal(handler, "observe");
        // The shelf's centre is projected to the screen. A tap, an empty frame, then a touch with
        // tapCount 2 make the double tap.
        Vector3 tap = camera.CameraComponent.WorldToScreenPoint(shelf.transform.position);
        Touches(T(tap.x, tap.y, TouchPhase.Began));
        Touches(T(tap.x, tap.y, TouchPhase.Ended));
        Touches();
        Touches(new Touch { fingerId = 0, position = new Vector2(tap.x, tap.y), phase = TouchPhase.Began, tapCount = 2 });
        Touches(new Touch { fingerId = 0, position = new Vector2(tap.x, tap.y), phase = TouchPhase.Ended, tapCount = 2 });
        Touches();
        // Worked number: the ray from (0, 0, -4) toward the shelf centre (1, 0, 0) meets the box's
        // near face at z -0.5 after 3.5 of its 4 m of depth, at x 0.875.
        AssertNear(new Vector3(0.875f, 0f, -0.5f), statue.position);
        // The camera keeps its 4 m distance and its +z direction, so it stands at (0.875, 0,
        // -4.5).
        AssertNear(new Vector3(0.875f, 0f, -4.5f), camera.transform.position);
        AssertNear(Vector3.forward, camera.transform.forward);
    }
}
