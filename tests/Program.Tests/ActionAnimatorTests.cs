/*
 * Drives linear sliders, angular wheels, multi-line paths, the cross tile, their observers and
 * logic nodes through simulated touches, then checks phases, positions, events and marker objects.
 * Each test builds its scene, usually with new objects kept inactive until their fields are set,
 * runs a frame, and then feeds Drag, Move and Lift gestures between Host frames. A marker that
 * ends up inactive is read as proof that a logic signal or node reached it, and one that stays
 * active as proof that it did not. The asserts fix the default slider's mapping to x = 4 · phase −
 * 2: phase 0.25, 0.5, 0.75, 0.9 and 1 sit at x = −1, 0, 1, 1.6 and 2. The default wheel spans 120
 * degrees, so phase 0.5 is 60 degrees.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static InputTests;

/// <summary>Action animators, their observers and logic nodes, driven by touches (the scene helpers are InputTests').</summary>
public class ActionAnimatorTests : EngineTest
{
    /// <summary>
    /// Hooks five markers to the five trigger and movement kinds in the stage's graph, and one
    /// marker to the ordinary trigger in a second graph, so the test can see which logic handler
    /// each event reaches.
    /// </summary>
    [Fact]
    public void TriggersAndMovementReachTheCurrentStagesLogicHandlerAndTheEvents()
    {
        Camera camera = Room();
        var graph = ScriptableObject.CreateInstance<LogicGraph>();
        GameObject immediate = Marker("Immediate"), ordinary = Marker("Ordinary"), started = Marker("Started"), ended = Marker("Ended"), delta = Marker("Delta");
        When(graph, OnTrigger(AnimatorTriggerTypeEnum.ImmediateTrigger), immediate);
        When(graph, OnTrigger(AnimatorTriggerTypeEnum.OrdinaryTrigger), ordinary);
        When(graph, OnMovement(AnimatorMovementTypeEnum.StartedMoving), started);
        When(graph, OnMovement(AnimatorMovementTypeEnum.EndedMoving), ended);
        When(graph, OnMovement(AnimatorMovementTypeEnum.DeltaMoving), delta);
        // stage: true makes this the current stage's handler. The slider is tied to it by CompID
        // two steps below, and that is the only route by which the stage graph hears the slider.
        GraphicalLogicHandler stageLogic = Handler("StageLogic", graph, stage: true);
        var otherGraph = ScriptableObject.CreateInstance<LogicGraph>();
        GameObject otherOrdinary = Marker("OtherOrdinary");
        When(otherGraph, OnTrigger(AnimatorTriggerTypeEnum.OrdinaryTrigger), otherOrdinary);
        GraphicalLogicHandler otherLogic = Handler("OtherLogic", otherGraph);
        ActionObject handle = Handle("Handle");
        ActionAnimatorTriggerMovableLinear slider = Slider(handle, stageLogic.CompID);
        // Both triggers sit at the end of travel, phase 1 ± 0.05, so the drag to x = 2.5 below,
        // past the end at x = 2, enters them.
        slider.ImmediateTriggers.Add(Phase(1f, 0.05f));
        slider.OrdinaryTriggers.Add(Phase(1f, 0.05f));
        var events = new List<string>();
        slider.ImmediateTriggerEvent += a => events.Add("immediate");
        slider.OrdinaryTriggerEvent += a => events.Add("ordinary");
        slider.ObjectStartedMovingEvent += a => events.Add("started");
        slider.ObjectTroppedMovingEvent += a => events.Add("ended");
        slider.AnimatorMovementDelta += d => events.Add("delta");
        Host.RunFor(0.1f);

        Drag(camera, new Vector3(0, 0, -0.5f), new Vector3(2.5f, 0, -0.5f));
        Host.RunFor(0.2f);
        Lift(camera, new Vector3(2.5f, 0, -0.5f));
        Host.RunFor(0.5f);
        // The finger goes to x = 2.5, beyond the end at x = 2, but the phase stops at 1 instead of
        // running past it.
        Assert.Equal(1f, slider.CurrentPhase);
        // The events are compared as a set, so the many delta events count once. The immediate
        // trigger fires while the handle is held at the end, and the ordinary trigger fires after
        // the Lift.
        Assert.Equal(new[] { "started", "delta", "immediate", "ended", "ordinary" }, new HashSet<string>(events));
        // All five markers are off, which shows the stage handler received every trigger and
        // movement kind the slider raised.
        Assert.False(immediate.activeSelf || ordinary.activeSelf || started.activeSelf || ended.activeSelf || delta.activeSelf);

        // a logic handler that is not the current stage's gets nothing, unless the check is ignored; the C# event still fires
        slider.LogicHandlerID = otherLogic.CompID;
        events.Clear();
        Drag(camera, new Vector3(2, 0, -0.5f), new Vector3(2.2f, 0, -0.5f));
        Lift(camera, new Vector3(2.2f, 0, -0.5f));
        // The C# event fires even though the slider now reports to a handler that is not the
        // current stage's.
        Assert.Contains("ordinary", events);
        // The other handler's marker is still on, so the stage check kept the ordinary trigger
        // from reaching it.
        Assert.True(otherOrdinary.activeSelf);
        slider.IgnoreCurrentStageCheck = true;
        Drag(camera, new Vector3(2, 0, -0.5f), new Vector3(2.2f, 0, -0.5f));
        Lift(camera, new Vector3(2.2f, 0, -0.5f));
        // With the check ignored, the same short drag at the end of travel and its release now
        // reach the other handler.
        Assert.False(otherOrdinary.activeSelf);
    }

    [Fact]
    public void TheLinearSliderFollowsTheFingerAndOnReleaseSnapsOrSlowsDown()
    {
        Camera camera = Room();
        ActionObject handle = Handle("Handle");
        ActionAnimatorTriggerMovableLinear slider = Slider(handle);
        // A flat curve at 1, scaled by 40, keeps the slowdown constant. The coasting distance is
        // therefore v² / (2 · 40).
        slider.AnimatorData_MovableSimple.Inertia = new NormalizedXYCurve(AnimationCurve.Linear(0, 1, 1, 1), 1, 40);
        // The snap covers phase 0.85 to 0.95, which is x = 1.4 to 1.8.
        slider.Snaps.Add(Phase(0.9f, 0.05f));
        Host.Frame();
        // Before any touch, the handle rests at phase 0.5, the origin.
        Assert.Equal(Vector3.zero, handle.transform.position);

        // released moving at 3 units a second: slows down by 40 units a second each second
        Drag(camera, new Vector3(0, 0, -0.5f), new Vector3(-0.5f, 0.5f, -0.5f), 10);
        // The handle tracks the finger along x only. The finger's upward 0.5 is dropped because
        // the handle is held to the slider's line.
        Assert.Equal(-0.5f, handle.transform.position.x, 3);
        Lift(camera, new Vector3(-0.5f, 0.5f, -0.5f));
        Host.RunFor(0.5f);
        // Released at 3 units a second, it coasts 3² / (2 · 40) = 0.1125 further, to about x =
        // −0.6125, which falls inside the checked range.
        Assert.InRange(handle.transform.position.x, -0.5f - 0.15f, -0.5f - 0.08f);
        Assert.False(slider.ActionObjectMoving);
        // The coast stays on the line as well, so y never leaves 0.
        Assert.Equal(0f, handle.transform.position.y);

        // let go by the snap at phase 0.9 (x = 1.6): it goes there
        float x = handle.transform.position.x;
        // Released at x = 1.5, which is phase 0.875, inside the snap's 0.85 to 0.95 range.
        Drag(camera, new Vector3(x, 0, -0.5f), new Vector3(1.5f, 0, -0.5f), 20);
        Lift(camera, new Vector3(1.5f, 0, -0.5f));
        Host.RunFor(1f);
        Assert.Equal(1.6f, handle.transform.position.x, 3);
        // Phase 0.9 maps to 4 · 0.9 − 2 = 1.6, matching the position checked just above.
        Assert.Equal(0.9f, slider.CurrentPhase, 3);
    }

    [Fact]
    public void TheLinearSliderStopsAtAReactionColliderAndMovesOnlyTheAcceptedWay()
    {
        Camera camera = Room();
        ActionObject handle = Handle("Handle");
        // Unity reports trigger contacts only when one of the two colliders has a Rigidbody.
        // Making it kinematic keeps physics from moving the handle itself.
        handle.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        var wall = new GameObject("Wall", typeof(BoxCollider));
        wall.GetComponent<BoxCollider>().isTrigger = true;
        wall.transform.position = new Vector3(1.5f, 0, 0);
        // Only the colliders listed here stop the handle, and only while ReactToColliders is on.
        handle.ReactToColliders = true;
        handle.ReactionColliders.Add(wall.GetComponent<BoxCollider>());
        ActionAnimatorTriggerMovableLinear slider = Slider(handle);
        Host.Frame();

        // The finger runs on to 1.8, through the wall. The handle halts before the wall's box,
        // which spans x 1 to 2 at BoxCollider's default unit size.
        Drag(camera, new Vector3(0, 0, -0.5f), new Vector3(1.8f, 0, -0.5f), 20);
        Host.RunFor(0.2f);
        Assert.InRange(handle.transform.position.x, 0.4f, 0.5f);
        Assert.True(slider.IsInAnyCollision());
        // Moving away from the wall is not blocked, so the handle jumps straight back to the
        // finger at 0.2.
        Move(camera, new Vector3(1.8f, 0, -0.5f), new Vector3(0.2f, 0, -0.5f), 10);
        Assert.Equal(0.2f, handle.transform.position.x, 3);
        Host.Frame();
        Lift(camera, new Vector3(0.2f, 0, -0.5f));

        // Setting the accepted direction to 1 lets the handle move only toward +x, as the next two
        // checks show.
        slider.AnimatorData_MovableSimple.AcceptedDirectionParam = 1f;
        Drag(camera, new Vector3(0.2f, 0, -0.5f), new Vector3(-1f, 0, -0.5f), 10);
        // The finger goes to −1, but the handle stays at 0.2 because that way is refused.
        Assert.Equal(0.2f, handle.transform.position.x, 3);
        Move(camera, new Vector3(-1f, 0, -0.5f), new Vector3(0.4f, 0, -0.5f), 10);
        // The finger then comes back past the handle toward +x, and the handle follows it to 0.4.
        Assert.Equal(0.4f, handle.transform.position.x, 3);
    }

    [Fact]
    public void TheWheelTurnsWithTheDragClampedSnapsAndTriggersOnRelease()
    {
        Camera camera = Room();
        // In the checks below, the handle turns at radius 1 around the origin, and the wheel's
        // range is 120 degrees.
        ActionAnimatorTriggerMovableAngular wheel = Wheel(Handle("Handle"));
        // The snap covers phase 0.3 to 0.7, which is 36 to 84 degrees.
        wheel.Snaps.Add(Phase(0.5f, 0.2f));
        // The ordinary trigger covers phase 0.58 to 0.62, which is 69.6 to 74.4 degrees.
        wheel.OrdinaryTriggers.Add(Phase(0.6f, 0.02f));
        int ordinary = 0;
        wheel.OrdinaryTriggerEvent += a => ordinary++;
        Host.Frame();

        // The finger sweeps from (1, 0) to (0, 1), a quarter turn, and the handle rides the circle
        // to (0, 1).
        Drag(camera, new Vector3(1, 0, -0.5f), new Vector3(0, 1, -0.5f), 10);
        Host.Frame();
        Assert.Equal(90f, wheel.CurrentAngle, 1);
        Assert.Equal(0f, wheel.AnimatedActionObject.transform.position.x, 2);
        Assert.Equal(1f, wheel.AnimatedActionObject.transform.position.y, 2);

        // The point (−1, −0.5) lies at about 206.6 degrees, past the 120-degree maximum, so the
        // angle clamps at 120.
        Move(camera, new Vector3(0, 1, -0.5f), new Vector3(-1, -0.5f, -0.5f), 10);
        Host.Frame();
        Assert.Equal(120f, wheel.CurrentAngle, 1);

        // The point (0.309, 0.951) lies at 72 degrees, which is phase 72 / 120 = 0.6. That is
        // inside both the trigger range and the snap range.
        Move(camera, new Vector3(-1, -0.5f, -0.5f), new Vector3(0.309f, 0.951f, -0.5f), 10);
        Host.Frame();
        Assert.Equal(72f, wheel.CurrentAngle, 0);
        // Being inside the trigger range while held does not fire the ordinary trigger. Only the
        // release does.
        Assert.Equal(0, ordinary);
        Lift(camera, new Vector3(0.309f, 0.951f, -0.5f));
        Assert.Equal(1, ordinary);
        Host.RunFor(2f);
        // The snap then pulls phase 0.6 to 0.5, which is 60 degrees.
        Assert.Equal(60f, wheel.CurrentAngle, 1);
        // The pivot's own z rotation follows the same 60 degrees.
        Assert.Equal(Quaternion.Euler(0, 0, 60).eulerAngles.z, wheel.AnimationPivot.eulerAngles.z, 1);
    }

    [Fact]
    public void ALoopedWheelSpunByTheLogicNodeWrapsAroundAndSlowsDown()
    {
        Camera camera = Room();
        ActionAnimatorTriggerMovableAngular wheel = Wheel(Handle("Handle"), 360f);
        // Looped lets the angle wrap past the full turn instead of clamping.
        wheel.Looped = true;
        float turned = 0f;
        wheel.AnimatorMovementDelta += d => turned += d;
        // The verifier waits for the custom signal "spin" and passes control through its first out
        // slot to the speed node's S1.
        var verifier = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
        verifier.CustomSignal = "spin";
        var spin = ScriptableObject.CreateInstance<SetSpeedOnAngularAnimatorLogicNode>();
        // The node finds the wheel by CompID and gives it 600 degrees a second in direction 1.
        spin.ActionAnimatorID = wheel.CompID;
        spin.Speed = 600f;
        spin.Direction = 1f;
        verifier.SlotOut1.Add(new LogicTransition(spin, NodeSlotEnum.S1));
        var graph = ScriptableObject.CreateInstance<LogicGraph>();
        graph.EventVerifiers.Add(verifier);
        GraphicalLogicHandler logic = Handler("Logic", graph);
        Host.Frame();

        LogicHandler.SendSignalToLogicHandler(logic.CompID, "spin");
        Host.RunFor(3f);
        // 600 degrees a second slowing by 360 a second each second: 500 degrees
        Assert.InRange(turned, 490f, 510f);
        // The total of 500 degrees wrapped once: 500 − 360 = 140.
        Assert.Equal(turned - 360f, wheel.CurrentAngle, 1);
        // The wheel stops after 600 / 360 ≈ 1.67 s, well inside the 3 s that ran.
        Assert.Equal(0f, wheel.AngularSpeedOfActionObject);
    }

    [Fact]
    public void TheMultiLinearAnimatorSwitchesToTheNextLineAtTheExitArea()
    {
        Camera camera = Room();
        ActionObject handle = Handle("Handle");
        // H runs from x = −2 to 0 and carries the handle. V runs from y = 0 to 2 and starts with
        // no object.
        ActionAnimatorTriggerMovableLinear horizontal = Line("H", new Vector3(-2, 0, 0), new Vector3(0, 0, 0), handle);
        ActionAnimatorTriggerMovableLinear vertical = Line("V", new Vector3(0, 0, 0), new Vector3(0, 2, 0), null);
        var multiObject = new GameObject("Path");
        // The object is kept inactive so Unity delays the new component's Awake and OnEnable until
        // its lines and exits below are filled in.
        multiObject.SetActive(false);
        var path = multiObject.AddComponent<ActionAnimatorMultiLinear>();
        path.AnimatedActionObject = handle;
        path.StartingLineID = "H";
        // Reaching H's phase 0.9 to 1.0 moves the handle onto V at phase 0. The neighbors list
        // names V as H's neighbour.
        var exit = new MultiLinerarExitAreaDesc { phaseInfo = Phase(1f, 0.1f), exitTo = vertical, exitToPhase = Phase(0f, 0f) };
        path.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = horizontal, uniqueID = "H", exitAreas = { exit }, neighbors = { "V" } });
        path.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = vertical, uniqueID = "V" });
        var lines = new List<string>();
        path.eventNextLine += id => lines.Add(id);
        // Registering the path as a receiver routes touches on the handle to it.
        handle.RecieverAnimators.Add(path);
        handle.gameObject.SetActive(true);
        multiObject.SetActive(true);
        Host.Frame();
        // The handle starts at x = −1, the midpoint of H.
        Assert.Equal(new Vector3(-1, 0, 0), handle.transform.position);

        // The drag ends at x = 0, H's phase 1, inside the exit area. The next move goes up along
        // V.
        Drag(camera, new Vector3(-1, 0, -0.5f), new Vector3(0, 0, -0.5f), 10);
        Move(camera, new Vector3(0, 0, -0.5f), new Vector3(0, 1.5f, -0.5f), 10);
        Host.Frame();
        // The line switch is announced once, with V's id.
        Assert.Equal(new[] { "V" }, lines);
        Assert.Same(vertical, path.CurrentLine.linearAnimator);
        Assert.Equal(0f, handle.transform.position.x, 3);
        // y = 1.5 is phase 0.75 along V.
        Assert.Equal(1.5f, handle.transform.position.y, 3);
    }

    [Fact]
    public void TheMultiActionObjectPathKeepsEachObjectsLineAndPhase()
    {
        Camera camera = Room();
        ActionObject a = Handle("A"), b = Handle("B");
        // These starts match the init phases: −2 + 0.25 · 2 = −1.5 on H, and 0.5 · 2 = 1 on V.
        a.transform.position = new Vector3(-1.5f, 0, 0);
        b.transform.position = new Vector3(0, 1, 0);
        ActionAnimatorTriggerMovableLinear horizontal = Line("H", new Vector3(-2, 0, 0), new Vector3(0, 0, 0), null);
        ActionAnimatorTriggerMovableLinear vertical = Line("V", new Vector3(0, 0, 0), new Vector3(0, 2, 0), null);
        var multiObject = new GameObject("Paths");
        multiObject.SetActive(false);
        var paths = multiObject.AddComponent<ActionAnimatorMultiLinearMultiActionObject>();
        // Observing is off for the first drags and turned on again near the end.
        paths.observingActionObject = false;
        paths.StartingLineID = "H";
        paths.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = horizontal, uniqueID = "H" });
        paths.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = vertical, uniqueID = "V" });
        paths.mulLinearObjects.Add(new ActionAnimatorMultiLinearMultiActionObject.MutliLinearActionObject { actionObject = a, startingLine = "H", initPhase = Phase(0.25f, 0) });
        paths.mulLinearObjects.Add(new ActionAnimatorMultiLinearMultiActionObject.MutliLinearActionObject { actionObject = b, startingLine = "V", initPhase = Phase(0.5f, 0) });
        a.RecieverAnimators.Add(paths);
        b.RecieverAnimators.Add(paths);
        a.gameObject.SetActive(true);
        b.gameObject.SetActive(true);
        multiObject.SetActive(true);
        Host.Frame();

        Drag(camera, new Vector3(-1.5f, 0, -0.5f), new Vector3(-1f, 0.3f, -0.5f));
        Host.Frame();
        Lift(camera, new Vector3(-1f, 0.3f, -0.5f));
        // The finger ended 0.3 above H, but A is held on its horizontal line.
        Near(new Vector3(-1, 0, 0), a.transform.position);

        Drag(camera, new Vector3(0, 1, -0.5f), new Vector3(0.3f, 1.5f, -0.5f));
        Host.Frame();
        Lift(camera, new Vector3(0.3f, 1.5f, -0.5f));
        Near(new Vector3(0, 1.5f, 0), b.transform.position);
        // Dragging B along V leaves A where it was, so each object keeps its own line and phase.
        Near(new Vector3(-1, 0, 0), a.transform.position);

        Drag(camera, new Vector3(-1f, 0, -0.5f), new Vector3(-0.5f, 0, -0.5f));
        Host.Frame();
        Assert.Equal(-0.5f, a.transform.position.x, 3);
        Near(new Vector3(0, 1.5f, 0), b.transform.position);
        Lift(camera, new Vector3(-0.5f, 0, -0.5f));

        // observing on (its default) with no observer for the line: the drag and the release go through without an error
        paths.observingActionObject = true;
        // Any errors logged while the gesture runs are collected and must be none.
        List<string> errors = LoggedErrors(() =>
        {
            Drag(camera, new Vector3(-0.5f, 0, -0.5f), new Vector3(-1.5f, 0, -0.5f));
            Host.Frame();
            Lift(camera, new Vector3(-1.5f, 0, -0.5f));
        });
        Assert.Empty(errors);
        Assert.Equal(-1.5f, a.transform.position.x, 3);
    }

    [Fact]
    public void TheCrossTileTurnsFromItsVerticalToItsHorizontalLineAtTheCentre()
    {
        Camera camera = Room();
        ActionObject handle = Handle("Handle");
        var tileObject = new GameObject("Cross");
        tileObject.SetActive(false);
        var cross = tileObject.AddComponent<ActionAnimatorCrossTile>();
        // The tile's arms reach 1 from its centre. The asserts move the handle 0.6 and 0.8 along
        // them, even though both lines are given zero ends.
        cross.CenterToSideDistance = 1f;
        cross.VerticalLinear = Line("V", Vector3.zero, Vector3.zero, null);
        cross.HorizontalLinear = Line("H", Vector3.zero, Vector3.zero, null);
        handle.RecieverAnimators.Add(cross);
        handle.gameObject.SetActive(true);
        tileObject.SetActive(true);
        Host.Frame();

        // A mostly upward drag starts on the vertical part, and the handle takes only the 0.6 of
        // height.
        Drag(camera, new Vector3(0, 0, -0.5f), new Vector3(0.1f, 0.6f, -0.5f));
        Host.Frame();
        Assert.Equal(ActionAnimatorCrossTile.CrossPart.Vertical, cross.CurrentCrossPart);
        Assert.Equal(0.6f, handle.transform.position.y, 3);
        // Coming back to the centre and then going right is where the tile turns from its vertical
        // line to its horizontal one.
        Move(camera, new Vector3(0.1f, 0.6f, -0.5f), new Vector3(0, 0, -0.5f));
        Move(camera, new Vector3(0, 0, -0.5f), new Vector3(0.8f, 0, -0.5f));
        Host.Frame();
        Assert.Equal(ActionAnimatorCrossTile.CrossPart.Horizontal, cross.CurrentCrossPart);
        Assert.Equal(0.8f, handle.transform.position.x, 3);
        // On the horizontal part, the height drops back to 0.
        Assert.Equal(0f, handle.transform.position.y, 3);
    }

    [Fact]
    public void ObserversFollowTheirAnimatorsPhaseIntoStateAngleColourFloatAndPosition()
    {
        Camera camera = Room();
        ActionAnimatorTriggerMovableLinear slider = Slider(Handle("Handle"));
        var observers = new GameObject("Observers");
        observers.SetActive(false);
        Animator door = AnimatorOn("Door"), wing = AnimatorOn("Wing");
        var state = observers.AddComponent<ObserveAndAnimateState>();
        state.SimpleAnimator = slider;
        state.ObservingAnimator = door;
        state.StateName = "open";
        var angle = observers.AddComponent<ObserveAndSetAngleValueLinear>();
        angle.SimpleAnimator = slider;
        // The needle turns phase × 90 degrees about z, so phase 0.75 gives 67.5.
        angle.EndingAngles = new Vector3(0, 0, 90);
        Transform needle = Point("Needle", Vector3.zero);
        angle.ObjectsToSet.Add(needle);
        var position = observers.AddComponent<ObserveAndSetPositionObjectLinear>();
        position.SimpleAnimator = slider;
        position.ObjectToSet = Point("Follower", Vector3.zero);
        // From y = −5 to 5, phase 0.75 places the follower at −5 + 0.75 · 10 = 2.5.
        position.StartTransform = Point("From", new Vector3(0, -5, 0));
        position.EndTransform = Point("To", new Vector3(0, 5, 0));
        var color = observers.AddComponent<ObserveAndSetColorRenderParam>();
        Renderer lamp = RendererOn("Lamp");
        // These observers take their settings by field name through SetField instead of through
        // public members.
        SetField(color, "SimpleAnimator", slider);
        SetField(color, "RendererToSet", lamp);
        // From black, the green channel at phase 0.75 reads 0.75.
        SetField(color, "MinColor", Color.black);
        var boost = observers.AddComponent<ObserveAndSetFloatRenderParam>();
        SetField(boost, "SimpleAnimator", slider);
        SetField(boost, "RendererToSet", lamp);
        // With a maximum of 4, phase 0.75 gives _Boost 3.
        SetField(boost, "MaxValue", 4f);
        var twoAnim = observers.AddComponent<ObserveTwoAnimAndSetColorRenderParam>();
        Renderer glow = RendererOn("Glow");
        // Both curves read the same slider, and the checked green is their product, 0.75 · 0.75 =
        // 0.5625.
        SetField(twoAnim, "FirstSimpleAnimator", slider);
        SetField(twoAnim, "SecondSimpleAnimator", slider);
        SetField(twoAnim, "RendererToSet", glow);
        SetField(twoAnim, "MinColor", Color.black);
        // This modifier spans the second curve's whole 0 to 1 range on the observers object.
        var allOn = new ObserveTwoAnimAndSetColorRenderParam.GOModifikator { go = observers, min = 0f, max = 1f };
        SetField(twoAnim, "GOModificatorsForSecondCurve", new List<ObserveTwoAnimAndSetColorRenderParam.GOModifikator> { allOn });
        var special = observers.AddComponent<ObserveAndAnimateStateByPhaseSpecialWing>();
        special.SimpleAnimator = slider;
        special.ObservingAnimator = wing;
        special.StateName = "flap";
        // The wing moves 0.25 of each unit the slider travels.
        SetField(special, "_speedAnimWing", 0.25f);
        // Every observer is told to start with the scene before the object is activated.
        foreach (BaseObserver observer in observers.GetComponents<BaseObserver>()) observer.StartObserverOnStart = true;
        observers.SetActive(true);
        Host.Frame();

        // the slider from phase 0.5 to 0.75 (x = 1)
        Drag(camera, new Vector3(0, 0, -0.5f), new Vector3(1, 0, -0.5f));
        Host.Frame();
        Assert.Equal(0.75f, slider.CurrentPhase, 3);
        Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("open"));
        Assert.Equal(0.75f, door.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);
        // The door is held at normalized time 0.75 with speed 0: the phase sets the frame, and the
        // animator does not play on its own.
        Assert.Equal(0f, door.speed);
        Assert.Equal(67.5f, needle.localEulerAngles.z, 2);
        Assert.Equal(2.5f, position.ObjectToSet.position.y, 3);
        Assert.Equal(0.75f, lamp.sharedMaterial.GetColor("_Color").g, 3);
        Assert.Equal(3f, lamp.sharedMaterial.GetFloat("_Boost"), 3);
        Assert.Equal(0.75f * 0.75f, glow.sharedMaterial.GetColor("_Color").g, 3);
        // the wing moved by the deltas (1 unit * 0.25 from 0.5) and goes back to the middle
        Assert.InRange(wing.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.65f, 0.75f);
        Host.RunFor(1f);
        // After a second, the wing has settled back at the middle, 0.5.
        Assert.Equal(0.5f, wing.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);
    }

    [Fact]
    public void TheScrollingListFollowsTheFingersVerticalDrag()
    {
        Room();
        var listObject = new GameObject("List");
        listObject.SetActive(false);
        var list = listObject.AddComponent<ScrollingListObserver>();
        list.ObjectToSet = Point("Items", Vector3.zero);
        list.StartTransform = Point("Top", new Vector3(0, 0, 0));
        // The items run from y = 0 at phase 0 to y = 10 at phase 1.
        list.EndTransform = Point("Bottom", new Vector3(0, 10, 0));
        list.StartObserverOnStart = true;
        listObject.SetActive(true);
        Host.Frame();

        // 500 pixels up on a 1000 pixel high screen: 0.5 * 0.3 of the phase
        Touches(T(0, 500, 200, TouchPhase.Began));
        // Five moves of 100 pixels each take the finger from 200 to 700.
        for (int i = 1; i <= 5; i++) Touches(T(0, 500, 200 + i * 100, TouchPhase.Moved));
        Touches(T(0, 500, 700, TouchPhase.Ended));
        Touches();
        // The phase starts at 0.5, and the drag adds 0.5 · 0.3 = 0.15, giving 0.65.
        Assert.Equal(0.65f, list.InternalPhase, 3);
        // 0.65 of the 10-unit span is y = 6.5.
        Assert.Equal(6.5f, list.ObjectToSet.position.y, 3);
    }

    [Fact]
    public void DeltaObserversSumTheMovementAndSignalTheLogicHandlerAtTheTriggerValue()
    {
        Camera camera = Room();
        ActionAnimatorTriggerMovableLinear slider = Slider(Handle("Handle"));
        GameObject stateDone = Marker("StateDone"), deltaDone = Marker("DeltaDone");
        GameObject backDone = Marker("BackDone");
        // Each signal name is paired with a marker that the handler turns off when that signal
        // arrives.
        GraphicalLogicHandler logic = SignalHandler("Logic", ("state", stateDone), ("delta", deltaDone), ("back", backDone));
        var observers = new GameObject("Observers");
        observers.SetActive(false);
        // This ID lets the init node further down find these observers by the same NewID name.
        observers.AddComponent<IdentifiableComponent>().CompID = NewID("Observers");
        var state = observers.AddComponent<ObserveDeltaAndAnimateState>();
        state.SimpleAnimator = slider;
        state.ObservingAnimator = AnimatorOn("Gauge");
        // Positive cumulation adds only forward deltas, so moving back does not lower
        // CurrentValue.
        state.CumulationObserver = ObserveDeltaAndAnimateState.ObserverDeltaCumulation.Positive;
        state.SpeedAnim = 1f;
        state.TriggerValue = 1f;
        state.LogicHandlerID = logic.CompID;
        state.SignalValue = "state";
        var delta = observers.AddComponent<DeltaAnimatorObserverAndObjectRotation>();
        delta.LinearAnimator = slider;
        delta.EndingAngles = new Vector3(0, 0, 90);
        Transform needle = Point("Needle", Vector3.zero);
        delta.ObjectsToSet.Add(needle);
        // The trigger value also sets the needle's scale: angle = sum / 1.5 · 90.
        delta.TriggerValue = 1.5f;
        delta.LogicHandlerID = logic.CompID;
        delta.SignalValue = "delta";
        var belt = observers.AddComponent<ObserveShiftingBelt>();
        belt.SimpleAnimator = slider;
        belt.RendererToSet = RendererOn("Belt");
        // The belt's _TimeProp is the net movement times 0.5.
        belt.deltaModificator = 0.5f;
        var rotates = observers.AddComponent<DeltaAnimatorRotatesObjectObserver>();
        rotates.LinearAnimator = slider;
        rotates.ObjectToRotate = new GameObject("Cog");
        rotates.AxisOfRotation = DeltaAnimatorRotatesObjectObserver.Axis.Z;
        // The cog turns 100 degrees about z for each unit of net movement.
        rotates.Modificator = 100f;
        var back = observers.AddComponent<DeltaAnimatorObserver>();
        back.LinearAnimator = slider;
        // With positive cumulation off, this observer sums backward moves only.
        back.PositiveCumulation = false;
        back.TriggerValue = 1.5f;
        back.LogicHandlerID = logic.CompID;
        back.SignalValue = "back";
        foreach (BaseObserver observer in observers.GetComponents<BaseObserver>()) observer.StartObserverOnStart = true;
        observers.SetActive(true);
        Host.Frame();

        // Forward 0.6 and then back 0.3 leaves a net movement of 0.3.
        Drag(camera, new Vector3(0, 0, -0.5f), new Vector3(0.6f, 0, -0.5f));
        Move(camera, new Vector3(0.6f, 0, -0.5f), new Vector3(0.3f, 0, -0.5f));
        Host.Frame();
        // Only the forward 0.6 counts, and the gauge's normalized time follows it.
        Assert.Equal(0.6f, state.CurrentValue, 3);
        Assert.Equal(0.6f, state.ObservingAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);
        // 0.3 net · 0.5 = 0.15.
        Assert.Equal(0.15f, belt.RendererToSet.sharedMaterial.GetFloat("_TimeProp"), 3);
        // 0.3 net · 100 = 30 degrees.
        Assert.Equal(30f, rotates.ObjectToRotate.transform.eulerAngles.z, 1);
        // The needle's sum is also 0.6, giving 0.6 / 1.5 · 90 = 36 degrees.
        Assert.Equal(0.6f / 1.5f * 90f, needle.localEulerAngles.z, 1);
        // 0.6 is below the trigger value 1, so "state" has not been sent yet.
        Assert.True(stateDone.activeSelf);
        // the negative sum is 0.3 so far, below its trigger value 1.5
        Assert.True(backDone.activeSelf);

        Move(camera, new Vector3(0.3f, 0, -0.5f), new Vector3(0.8f, 0, -0.5f));
        Host.Frame();
        // Forward 0.5 more brings the positive sum to 0.6 + 0.5 = 1.1. That passes 1, so "state"
        // is sent.
        Assert.Equal(1.1f, state.CurrentValue, 3);
        Assert.False(stateDone.activeSelf);
        // The needle's sum of 1.1 is still below its 1.5.
        Assert.True(deltaDone.activeSelf);
        Move(camera, new Vector3(0.8f, 0, -0.5f), new Vector3(1.3f, 0, -0.5f));
        Host.Frame();
        // Another 0.5 forward brings it to 1.6, which passes 1.5, and "delta" is sent.
        Assert.False(deltaDone.activeSelf);
        Assert.True(backDone.activeSelf);
        // back by 1.3 more: the negative sum 1.6 passes 1.5
        Move(camera, new Vector3(1.3f, 0, -0.5f), new Vector3(0f, 0, -0.5f));
        Host.Frame();
        Assert.False(backDone.activeSelf);

        // the logic node sets the observer's summed value
        var verifier = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
        verifier.CustomSignal = "init";
        var init = ScriptableObject.CreateInstance<InitObserverTriggeralueLogicNode>();
        init.ObserverID = NewID("Observers");
        init.TriggerValue = 0.2f;
        verifier.SlotOut1.Add(new LogicTransition(init, NodeSlotEnum.S1));
        // The verifier is added to the handler's first graph after the handler has started, and it
        // still hears the signal.
        logic.LogicGraphs[0].EventVerifiers.Add(verifier);
        LogicHandler.SendSignalToLogicHandler(logic.CompID, "init");
        Host.Frame();
        Assert.Equal(0.2f, state.CurrentValue, 3);
    }

    [Fact]
    public void LogicNodesInitSetPhasesAndEvaluateTheAnimatorsPhase()
    {
        Camera camera = Room();
        ActionObject handle = Handle("Handle");
        // id gives the slider the CompID that the logic nodes below look it up by.
        ActionAnimatorTriggerMovableLinear slider = Slider(handle, id: "Slider");
        GameObject inRange = Marker("InRange"), notInRange = Marker("NotInRange"), anyIn = Marker("AnyIn"), anyNotIn = Marker("AnyNotIn");
        GraphicalLogicHandler logic = SignalHandler("Logic");
        var reinit = ScriptableObject.CreateInstance<ExecuteOnActionAnimatorLogicNode>();
        reinit.ActionAnimatorID = slider.CompID;
        reinit.ExecuteOperation = ExecuteOnActionAnimatorOperationEnum.InitAnimator;
        OnSignal(logic, "reinit", reinit);
        var init = ScriptableObject.CreateInstance<InitSimpleActionAnimatorLogicNode>();
        init.SimpleActionAnimatorID = slider.CompID;
        init.NewPhase = 0.25f;
        OnSignal(logic, "init", init);
        var snaps = ScriptableObject.CreateInstance<SetPhasesOnActionAnimatorLogicNode>();
        snaps.ActionAnimatorID = slider.CompID;
        snaps.ExecuteOperation = SetPhasesOnActionAnimatorEnum.SetSnaps;
        snaps.PhaseInfoList.List.Add(Phase(1f, 0.3f));
        OnSignal(logic, "snaps", snaps);
        var eval = ScriptableObject.CreateInstance<SimplePhaseEvalOnAnimatorLogicNode>();
        eval.AnimatorID = slider.CompID;
        eval.EvalPhaseInfo = Phase(0.25f, 0.05f);
        // The eval node sends phases inside its range to SlotOut1 and all other phases to
        // SlotOut2. Each slot leads to a node that turns off one marker.
        eval.SlotOut1.Add(new LogicTransition(Deactivate(inRange), NodeSlotEnum.S1));
        eval.SlotOut2.Add(new LogicTransition(Deactivate(notInRange), NodeSlotEnum.S1));
        OnSignal(logic, "eval", eval);
        var any = ScriptableObject.CreateInstance<AnyPhaseEvalOnAnimatorLogicNode>();
        any.AnimatorID = slider.CompID;
        any.EvalPhaseInfos = new PhaseInfoListForLogicNode();
        // The any-node's ranges are 0 to 0.05 and 0.85 to 0.95.
        any.EvalPhaseInfos.List.Add(Phase(0f, 0.05f));
        any.EvalPhaseInfos.List.Add(Phase(0.9f, 0.05f));
        any.SlotOut1.Add(new LogicTransition(Deactivate(anyIn), NodeSlotEnum.S1));
        any.SlotOut2.Add(new LogicTransition(Deactivate(anyNotIn), NodeSlotEnum.S1));
        OnSignal(logic, "any", any);
        Host.Frame();

        Drag(camera, new Vector3(0, 0, -0.5f), new Vector3(1, 0, -0.5f));
        Host.Frame();
        Lift(camera, new Vector3(1, 0, -0.5f));
        Assert.Equal(0.75f, slider.CurrentPhase, 3);
        Signal(logic, "reinit");
        // InitAnimator puts the slider back at its starting phase 0.5, undoing the drag to 0.75.
        Assert.Equal(0.5f, slider.CurrentPhase, 3);

        Signal(logic, "init");
        Assert.Equal(0.25f, slider.CurrentPhase, 3);
        // Phase 0.25 maps to x = 4 · 0.25 − 2 = −1.
        Assert.Equal(-1f, handle.transform.position.x, 3);
        Signal(logic, "eval");
        Signal(logic, "any");
        // Phase 0.25 is inside the eval range 0.2 to 0.3, so only the in-range marker is off.
        Assert.False(inRange.activeSelf);
        Assert.True(notInRange.activeSelf);
        // Phase 0.25 is in neither of the any-node's ranges, so only its not-in marker is off.
        Assert.True(anyIn.activeSelf);
        Assert.False(anyNotIn.activeSelf);

        // let go within the new snap's range (phase 0.7 and up): it goes to the end
        Signal(logic, "snaps");
        // Released at x = 1, which is phase 0.75, inside the new snap's 0.7 to 1.0.
        Drag(camera, new Vector3(-1, 0, -0.5f), new Vector3(1, 0, -0.5f));
        Host.Frame();
        Lift(camera, new Vector3(1, 0, -0.5f));
        Host.RunFor(1f);
        Assert.Equal(1f, slider.CurrentPhase, 3);
        Assert.Equal(2f, handle.transform.position.x, 3);
    }

    [Fact]
    public void LogicNodesSwitchAndPresetObserversAndEditAndCancelActionObjects()
    {
        Camera camera = Room();
        ActionObject handle = Handle("Handle");
        handle.gameObject.AddComponent<IdentifiableComponent>().CompID = NewID("Handle");
        ActionAnimatorTriggerMovableLinear slider = Slider(handle, id: "Slider");
        var observerObject = new GameObject("Observer");
        observerObject.SetActive(false);
        observerObject.AddComponent<IdentifiableComponent>().CompID = NewID("Observer");
        var observer = observerObject.AddComponent<ObserveAndSetPositionObjectLinear>();
        observer.SimpleAnimator = slider;
        observer.ObjectToSet = Point("Follower", Vector3.zero);
        // The follower's y is 4 · phase at z = 5.
        observer.StartTransform = Point("From", new Vector3(0, 0, 5));
        observer.EndTransform = Point("To", new Vector3(0, 4, 5));
        observerObject.SetActive(true);
        var otherPlane = new GameObject("OtherPlane");
        otherPlane.SetActive(false);
        otherPlane.AddComponent<IdentifiableComponent>().CompID = NewID("OtherPlane");
        otherPlane.transform.rotation = Quaternion.Euler(-90, 0, 0);
        InputPlaneMarker otherMarker = otherPlane.AddComponent<InputPlaneMarker>();
        otherPlane.SetActive(true);

        GraphicalLogicHandler logic = SignalHandler("Logic");
        var watch = ScriptableObject.CreateInstance<ObserverStateLogicNode>();
        watch.ObserverObjectID = NewID("Observer");
        watch.ObserverActive = true;
        OnSignal(logic, "watch", watch);
        var unwatch = ScriptableObject.CreateInstance<ObserverStateMultipleLogicNode>();
        unwatch.ListOfIDObjects.List.Add(NewID("Observer"));
        OnSignal(logic, "unwatch", unwatch);
        var preset = ScriptableObject.CreateInstance<InitObserverByCustomPhaseLogicNode>();
        preset.ObserverID = NewID("Observer");
        preset.NewPhase = 0.25f;
        OnSignal(logic, "preset", preset);
        var cancel = ScriptableObject.CreateInstance<ActionObjectCancelCurrentLogicNode>();
        cancel.ActionObjectID = NewID("Handle");
        OnSignal(logic, "cancel", cancel);
        foreach (EditRecieverTypeEnum option in new[] { EditRecieverTypeEnum.RemoveReciever, EditRecieverTypeEnum.AddReciever })
        {
            var edit = ScriptableObject.CreateInstance<ActionObjectEditRecieverAnimatorsLogicNode>();
            edit.ActionObjectID = NewID("Handle");
            edit.EditOption = option;
            edit.AnimatorsIDs.List.Add(NewID("Slider"));
            OnSignal(logic, option.ToString(), edit);
        }
        foreach (EditInputPlaneMarkerEnum option in new[] { EditInputPlaneMarkerEnum.ClearInputPlaneMarker, EditInputPlaneMarkerEnum.AssignInputPlaneMarker })
        {
            var plane = ScriptableObject.CreateInstance<ActionObjectInputPlaneMarkerLogicNode>();
            plane.ActionObjectID = NewID("Handle");
            plane.EditOption = option;
            plane.InputPlaneMarkerObjectID = NewID("OtherPlane");
            OnSignal(logic, option.ToString(), plane);
        }
        Host.Frame();

        Signal(logic, "preset");
        // Presetting phase 0.25 places the follower at y = 1 while the observer is not yet
        // watching.
        Assert.Equal(1f, observer.ObjectToSet.position.y, 3);
        Signal(logic, "watch");
        // Once watching, it takes the slider's own phase 0.5, which is y = 2.
        Assert.Equal(2f, observer.ObjectToSet.position.y, 3);
        Drag(camera, new Vector3(0, 0, -0.5f), new Vector3(1, 0, -0.5f));
        Host.Frame();
        // The drag to phase 0.75 gives y = 3.
        Assert.Equal(3f, observer.ObjectToSet.position.y, 3);

        // cancelled by the logic in the middle of the drag: the rest of it moves nothing
        Signal(logic, "cancel");
        // The cancel releases the slider from the input manager in the middle of the gesture.
        Assert.False(slider.InInputManagerInfluence);
        Move(camera, new Vector3(1, 0, -0.5f), new Vector3(0, 0, -0.5f));
        Lift(camera, new Vector3(0, 0, -0.5f));
        // The finger's return to 0 and the Lift leave the handle at x = 1.
        Assert.Equal(1f, handle.transform.position.x, 3);
        Signal(logic, "unwatch");
        Assert.False(observer.ObserverActive);

        Signal(logic, "RemoveReciever");
        // Removing the slider leaves the handle with no receivers, and adding it back restores
        // exactly that one.
        Assert.Empty(handle.RecieverAnimators);
        Signal(logic, "AddReciever");
        Assert.Equal(new ActionAnimatorBase[] { slider }, handle.RecieverAnimators);

        Signal(logic, "ClearInputPlaneMarker");
        // With no input plane, a touch on the handle does not bring it under the input manager.
        Assert.Null(handle.DefinedInputPlane);
        Touches(At(camera, 0, new Vector3(1, 0, -0.5f), TouchPhase.Began));
        Assert.False(handle.InInputManagerInfluence);
        Lift(camera, new Vector3(1, 0, -0.5f));
        Signal(logic, "AssignInputPlaneMarker");
        // The assign node puts the rotated plane back as the handle's input plane, found by its
        // NewID.
        Assert.Same(otherMarker, handle.DefinedInputPlane);
        Drag(camera, new Vector3(1, 0, -0.5f), new Vector3(1.5f, 0, -0.5f));
        Host.Frame();
        // With the plane restored, the drag moves the handle again, to x = 1.5.
        Assert.Equal(1.5f, handle.transform.position.x, 3);
    }

    [Fact]
    public void TheWheelInTheTwoDimensionalModeTurnsWithAHorizontalDrag()
    {
        // the input plane parallel to the view turns to the primary camera
        PrimaryCameraRoom();
        ActionAnimatorTriggerMovableAngular wheel = Wheel(Handle("Handle"));
        // The pivot sits 10 in front of the origin, and the touches below are aimed near it at z =
        // 9.5.
        wheel.AnimationPivot.position = new Vector3(0, 0, 10);
        wheel.InitPhase = 0.5f;
        wheel.EnableMovement2D = true;
        wheel.AnimatorData_MovableAngular.Mov2D_MovementType = Movement2DTypeEnum.Horizontal;
        wheel.AnimatorData_MovableAngular.Mov2D_LineDeltaMax = 0.05f;
        var marker = new GameObject("ViewPlane").AddComponent<InputPlaneMarker>();
        marker.ParallelToView = true;
        wheel.AnimatedActionObject.DefinedInputPlane = marker;
        Host.Frame();
        Host.Frame();
        Camera camera = Camera.main;
        // InitPhase 0.5 of the 120-degree range is 60 degrees.
        Assert.Equal(60f, wheel.CurrentAngle, 1);

        // The finger moves 1 to the right at constant height, in 10 steps.
        Drag(camera, new Vector3(0.5f, 0.85f, 9.5f), new Vector3(1.5f, 0.85f, 9.5f), 10);
        Host.RunFor(1f);
        // The camera stays at the origin through the drag.
        Near(Vector3.zero, camera.transform.position);
        // the hit point on the view plane chases the finger along the plane's right axis; dragging right turns the wheel up
        Assert.InRange(wheel.CurrentAngle, 62f, 75f);
        // After a second, the wheel has stopped moving, and its angle has risen by a bounded
        // amount, not the full drag.
        Assert.False(wheel.ActionObjectMoving);
        Move(camera, new Vector3(1.5f, 0.85f, 9.5f), new Vector3(0.5f, 0.85f, 9.5f), 10);
        Host.RunFor(1f);
        // Dragging back to the start returns the wheel to 60 degrees.
        Assert.Equal(60f, wheel.CurrentAngle, 0);
        Lift(camera, new Vector3(0.5f, 0.85f, 9.5f));
    }
}
