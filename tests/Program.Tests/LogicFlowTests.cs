/*
 * Tests the game's node-based logic by building small scenes in code and driving them with
 * signals, events, touches and simulated time. Each test attaches nodes to event verifiers, puts
 * each verifier in its own graph on a handler, then sends input and checks which marker objects
 * are now inactive. A marker that turns inactive shows that the flow reached the node behind it.
 * Every test first builds its objects and managers and runs at least one Host.Frame before sending
 * anything, so the handlers are started when the first event arrives. Some assertions read
 * singleton managers such as the stage, power and input managers, whose state carries from one
 * step of a test into the next.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each Fact builds its own scene from scratch, and the helper methods between the Facts only
/// assemble objects. A helper that configures components keeps their GameObject inactive until all
/// fields are set, so that the components wake with their final setup.
/// </summary>
public class LogicFlowTests : EngineTest
{
    // a graphical logic handler as a scene holds it: registered under its ID, one graph per verifier
    static GraphicalLogicHandler NewHandler(string id, params BaseGUILogicNode[] verifiers)
    {
        // The object stays inactive while the handler is configured. Unity runs Awake and OnEnable
        // of components on an inactive object only once it is activated, so the handler starts
        // with its ID and graphs already set.
        var handlerObject = new GameObject(id);
        handlerObject.SetActive(false);
        var handler = handlerObject.AddComponent<GraphicalLogicHandler>();
        handler.CompID = NewID(id);
        foreach (BaseGUILogicNode verifier in verifiers)
        {
            // Each verifier gets a graph of its own. Verifiers therefore start separate graphs,
            // and one handler can react to several events independently.
            var graph = ScriptableObject.CreateInstance<LogicGraph>();
            graph.EventVerifiers.Add(verifier);
            handler.LogicGraphs.Add(graph);
        }
        handlerObject.SetActive(true);
        return handler;
    }

    // an ID'd object in the scene; the returned node deactivates it, so an active object tells that the node was not reached
    static GameObjectManipulationLogicNode Deactivates(out GameObject marker, string id)
    {
        marker = Marker(id);
        return Deactivate(marker);
    }

    /// <summary>
    /// Returns the custom-signal verifier that Chain builds for the given name. The tests start
    /// most of their graphs through it by sending that name as a signal.
    /// </summary>
    static CustomSignalEventVerifier OnSignal(string signal) { return Chain(signal); }

    // the stage manager's current stage, set as the scene's serialized field sets it
    static GraphicalLogicHandler CurrentStage(string id, params BaseGUILogicNode[] verifiers)
    {
        GraphicalLogicHandler handler = NewHandler(id, verifiers);
        // The object is already active at this point, so the StageControl starts as soon as it is
        // added. It is then handed to CurrentStageManager before the test sends any events.
        handler.gameObject.AddComponent<StageControl>();
        CurrentStageManager(handler.GetComponent<StageControl>());
        return handler;
    }

    [Fact]
    public void EventVerifiersStartTheirGraphOnlyOnTheirOwnEvent()
    {
        // Every test creates the ComponentsManager before any ID'd object or handler is built.
        new GameObject("Managers", typeof(ComponentsManager));
        var input = ScriptableObject.CreateInstance<InputCallEventVerifier>();
        input.InputCall = InputCallEnum.DoubleClick;
        var leave = ScriptableObject.CreateInstance<InternalCallEventVerifier>();
        leave.InternalCall = InternalCallEnum.StageLeave;
        var power = ScriptableObject.CreateInstance<PlayerPowerChangedVerifier>();
        power.PlayerPower = PlayerPowersEnum.EchoWaves;
        CustomSignalEventVerifier signal = OnSignal("open");
        GameObject signalled, doubleClicked, left, echoed;
        Then(signal, Deactivates(out signalled, "Signalled"));
        Then(input, Deactivates(out doubleClicked, "DoubleClicked"));
        Then(leave, Deactivates(out left, "Left"));
        Then(power, Deactivates(out echoed, "Echoed"));
        GraphicalLogicHandler stage = CurrentStage("Stage", signal, input, leave, power);
        // The frame lets the stage handler and its graphs start before the first event reaches
        // them.
        Host.Frame();

        // This first round sends only near misses: another signal name, a Click instead of a
        // DoubleClick, StageEnter instead of StageLeave, and power changes that never turn
        // EchoWaves on. No graph may start, so all four markers stay active.
        stage.NewEvent(new CustomSignalEventData { CustomSignal = "opened" });
        stage.NewEvent(new InputCallEventData { inputCall = InputCallEnum.Click });
        stage.NewEvent(new InternalCallEventData { internalCall = InternalCallEnum.StageEnter });
        // Power verifiers are not driven through NewEvent. They react to changes made through the
        // PlayerPowersManager while the stage is current.
        MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.TimeShiftAnomalyPhase, true);
        MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.EchoWaves, false);
        Host.Frame();
        Assert.True(signalled.activeSelf && doubleClicked.activeSelf && left.activeSelf && echoed.activeSelf);

        // The second round sends each verifier's exact event. All four graphs run within one
        // frame, so every marker ends inactive.
        stage.NewEvent(new CustomSignalEventData { CustomSignal = "open" });
        stage.NewEvent(new InputCallEventData { inputCall = InputCallEnum.DoubleClick });
        stage.NewEvent(new InternalCallEventData { internalCall = InternalCallEnum.StageLeave });
        // EchoWaves was turned off in the first round without effect, so only this change to true
        // starts the power graph.
        MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.NoneActivated, false);
        MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.EchoWaves, true);
        Host.Frame();
        Assert.False(signalled.activeSelf || doubleClicked.activeSelf || left.activeSelf || echoed.activeSelf);
    }

    [Fact]
    public void SignalSenderReachesItselfOrTheListedHandlersAndNothingElse()
    {
        new GameObject("Managers", typeof(ComponentsManager));
        GameObject selfReached, otherReached;
        CustomSignalEventVerifier selfVerifier = OnSignal("ping");
        Then(selfVerifier, Deactivates(out selfReached, "SelfReached"));
        CustomSignalEventVerifier otherVerifier = OnSignal("ping");
        Then(otherVerifier, Deactivates(out otherReached, "OtherReached"));

        // toSelf sends "ping" back to its own handler. toOther keeps SendToSelf at its default,
        // and the assertions show that it then reaches only its listed receivers.
        var toSelf = ScriptableObject.CreateInstance<CustomSignalEventSenderLogicNode>();
        toSelf.CustomSignal = "ping";
        toSelf.SendToSelf = true;
        var toOther = ScriptableObject.CreateInstance<CustomSignalEventSenderLogicNode>();
        toOther.CustomSignal = "ping";
        CustomSignalEventVerifier startSelf = OnSignal("go-self");
        Then(startSelf, toSelf);
        CustomSignalEventVerifier startOther = OnSignal("go-other");
        Then(startOther, toOther);

        // Self holds the ping verifier together with both starting verifiers. Other holds only its
        // own ping verifier, so a ping reaches Other only through toOther's receiver list.
        GraphicalLogicHandler self = NewHandler("Self", selfVerifier, startSelf, startOther);
        GraphicalLogicHandler other = NewHandler("Other", otherVerifier);
        // No handler is registered under "Nobody". Because Other is still reached after it, an
        // unknown receiver does not stop delivery to the receivers listed after it.
        toOther.ListOfRecievers.List.Add(NewID("Nobody"));
        toOther.ListOfRecievers.List.Add(other.CompID);
        Host.Frame();

        // These three sends must start nothing: an unregistered handler ID, an empty signal name,
        // and signal data whose name was never set.
        LogicHandler.SendSignalToLogicHandler(NewID("Nobody"), "go-self");
        LogicHandler.SendSignalToLogicHandler(self.CompID, "");
        LogicHandler.SendSignalToLogicHandler(self.CompID, new CustomSignalEventData());
        // Signals are delivered within the send call, so the markers are checked without running a
        // frame.
        Assert.True(selfReached.activeSelf && otherReached.activeSelf);

        // "go-other" runs toOther, which pings Nobody and Other. Other's verifier fires, while
        // Self's own ping verifier stays untouched.
        LogicHandler.SendSignalToLogicHandler(self.CompID, new CustomSignalEventData { CustomSignal = "go-other" });
        Assert.True(selfReached.activeSelf);
        Assert.False(otherReached.activeSelf);

        LogicHandler.SendSignalToLogicHandler(self.CompID, "go-self");
        Assert.False(selfReached.activeSelf);
    }

    [Fact]
    public void AnimatorVerifiersReactToTheirAnimatorsEventInItsPhaseRange()
    {
        new GameObject("Managers", typeof(ComponentsManager));
        // Phase builds a PhaseInfo from two floats. The variables closed and open stand for the
        // ends of the drawer's way that the verifiers and triggers are checked against.
        PhaseInfo closed = Phase(0f, 0.05f), open = Phase(1f, 0.05f);
        ObjectID drawerID = NewID("Drawer");
        var stopped = ScriptableObject.CreateInstance<SimpleAnimatorMovementEventVerifier>();
        var stoppedOpen = ScriptableObject.CreateInstance<SimpleAnimatorMovementEventVerifier>();
        var immediate = ScriptableObject.CreateInstance<SimpleAnimatorTriggerEventVerifier>();
        var ordinary = ScriptableObject.CreateInstance<SimpleAnimatorTriggerEventVerifier>();
        stopped.MovementType = stoppedOpen.MovementType = AnimatorMovementTypeEnum.EndedMoving;
        immediate.TriggerType = AnimatorTriggerTypeEnum.ImmediateTrigger;
        ordinary.TriggerType = AnimatorTriggerTypeEnum.OrdinaryTrigger;
        // All four verifiers list the drawer's ID. They only react to events from the animator
        // whose CompID is drawerID.
        foreach (ObjectIDListForLogicNode ids in new[] { stopped.IDList, stoppedOpen.IDList, immediate.IDList, ordinary.IDList })
            ids.List.Add(drawerID);
        stopped.PhaseList.List.Add(closed);
        stoppedOpen.PhaseList.List.Add(open);
        immediate.PhaseList.List.Add(closed);
        ordinary.PhaseList.List.Add(closed);
        GameObject closedStop, openStop, immediateTrigger, ordinaryTrigger;
        Then(stopped, Deactivates(out closedStop, "ClosedStop"));
        Then(stoppedOpen, Deactivates(out openStop, "OpenStop"));
        Then(immediate, Deactivates(out immediateTrigger, "ImmediateTrigger"));
        Then(ordinary, Deactivates(out ordinaryTrigger, "OrdinaryTrigger"));
        GraphicalLogicHandler stage = CurrentStage("Stage", stopped, stoppedOpen, immediate, ordinary);

        // a drawer let go at 30 % of its way snaps shut
        var drawerObject = new GameObject("Drawer");
        drawerObject.SetActive(false);
        var start = new GameObject("Start").transform;
        var end = new GameObject("End").transform;
        end.position = new Vector3(0f, 0f, 1f);
        drawerObject.AddComponent<BoxCollider>();
        ActionObject actionObject = drawerObject.AddComponent<ActionObject>();
        var animator = drawerObject.AddComponent<ActionAnimatorTriggerMovableLinear>();
        animator.CompID = drawerID;
        // The animator reports its movement and trigger events to the handler with this ID, here
        // the current stage that holds the four verifiers.
        animator.LogicHandlerID = stage.CompID;
        animator.AnimatedActionObject = actionObject;
        animator.StartObject = start;
        animator.EndObject = end;
        // The drawer starts at phase 0.3. That lies inside the snap Phase(0f, 0.5f), so once
        // active it moves on its own toward phase 0 at the snap speed, without any input.
        animator.InitPhase = 0.3f;
        animator.Snaps.Add(Phase(0f, 0.5f));
        animator.ImmediateTriggers.Add(closed);
        animator.OrdinaryTriggers.Add(closed);
        animator.AnimatorData_MovableSimple = ScriptableObject.CreateInstance<AnimatorMovableSimpleData>();
        animator.AnimatorData_MovableSimple.SnapSpeed.Max_Y = 10f;
        actionObject.RecieverAnimators.Add(animator);
        drawerObject.SetActive(true);

        // After 0.5 s only the immediate trigger has fired, as the drawer passes into the closed
        // range during the snap. The ordinary trigger and the open-end stop do not fire in this
        // run.
        Host.RunFor(0.5f);
        Assert.True(openStop.activeSelf && ordinaryTrigger.activeSelf);
        Assert.False(immediateTrigger.activeSelf);
        // After 2 s in all the drawer rests at phase 0. The EndedMoving verifier for the closed
        // range fires only here, once the movement has ended.
        Host.RunFor(1.5f);
        Assert.True(animator.CurrentPhase < 0.001f);
        Assert.False(closedStop.activeSelf);
        Assert.True(openStop.activeSelf && ordinaryTrigger.activeSelf);
    }

    // the scene's camera at z = -10 looking along +z
    static Camera MainCamera()
    {
        var cameraObject = new GameObject("Main Camera");
        // Camera.main looks up the camera by the "MainCamera" tag. Without the tag, code that uses
        // Camera.main would find no camera.
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        return cameraObject.AddComponent<Camera>();
    }

    /// <summary>
    /// Holds one finger for a single frame and then clears it, so the next frame sees no touch.
    /// Each call therefore acts as one tap.
    /// </summary>
    static void Touch(TouchPhase phase, Vector2 position)
    {
        Host.SetTouches(new Touch { fingerId = 0, position = position, phase = phase, tapCount = 1 });
        Host.Frame();
        Host.SetTouches();
    }

    [Fact]
    public void TimedNodesHoldTheFlowAndBranchingNodesLeadOnThroughEachOutSlot()
    {
        new GameObject("Managers", typeof(ComponentsManager));
        MainCamera();
        GameObject afterClip, afterClick, queried, notQueried;
        var clipDelay = ScriptableObject.CreateInstance<DelayAnimClipLengthLogicNode>();
        // The clip lasts 1.5 s, so the delay node holds the flow for 1.5 s. The marker is still
        // active at 1.4 s and inactive by 1.6 s.
        clipDelay.AnimClip = Host.CreateAnimationClip("door_open", 1.5f);
        CustomSignalEventVerifier onClip = OnSignal("clip");
        Then(Then(onClip, clipDelay), Deactivates(out afterClip, "AfterClip"));
        CustomSignalEventVerifier onClick = OnSignal("click");
        Then(Then(onClick, ScriptableObject.CreateInstance<WaitingForClickDownLogicNode>()), Deactivates(out afterClick, "AfterClick"));
        CustomSignalEventVerifier onQuery = OnSignal("query");
        // The reroute node passes the flow on to the query node unchanged.
        var query = Then(Then(onQuery, ScriptableObject.CreateInstance<RerouteLogicNode>()), ScriptableObject.CreateInstance<GameInputQueryLogicNode>());
        // With TouchBased, the test host leads the query out of its first slot, so Queried turns
        // inactive while NotQueried on S2 stays active.
        query.GameInputQuery = GameInputEnum.TouchBased;
        Then(query, Deactivates(out queried, "Queried"));
        Then(query, Deactivates(out notQueried, "NotQueried"), NodeSlotEnum.S2);
        CustomSignalEventVerifier onRandom = OnSignal("random");
        var random2 = Then(onRandom, ScriptableObject.CreateInstance<Random2LogicNode>());
        var random4 = Then(onRandom, ScriptableObject.CreateInstance<Random4LogicNode>());
        var randomOuts = new GameObject[6];
        for (int i = 0; i < 6; i++)
            Then(i < 2 ? (BaseGUILogicNode)random2 : random4, Deactivates(out randomOuts[i], "Random" + i), (NodeSlotEnum)(1 << (i < 2 ? i : i - 2)));
        GraphicalLogicHandler handler = NewHandler("Logic", onClip, onClick, onQuery, onRandom);
        Host.Frame();

        LogicHandler.SendSignalToLogicHandler(handler.CompID, "clip");
        LogicHandler.SendSignalToLogicHandler(handler.CompID, "query");
        // Both signals go out together. After 1.4 s the query has already branched, while the 1.5
        // s clip delay is still running.
        Host.RunFor(1.4f);
        Assert.True(afterClip.activeSelf && notQueried.activeSelf);
        Assert.False(queried.activeSelf);
        Host.RunFor(0.2f);
        Assert.False(afterClip.activeSelf);

        LogicHandler.SendSignalToLogicHandler(handler.CompID, "click");
        Host.RunFor(1f);
        Assert.True(afterClick.activeSelf);
        // While the click node waits, the stage manager forbids stage transitions. The tap then
        // gives the permission back.
        Assert.False(MonoSingleton<StageManager>.Instance.CanTransitionStage);
        Touch(TouchPhase.Began, new Vector2(10f, 10f));
        // The tap frame alone does not deactivate the marker. The flow moves past the click node
        // only by the next frame.
        Host.Frame();
        Assert.False(afterClick.activeSelf);
        Assert.True(MonoSingleton<StageManager>.Instance.CanTransitionStage);

        // Both random nodes hang off the same verifier, so each "random" signal runs both, and
        // each picks one out slot. Up to 200 signals are sent until every marker is inactive, and
        // the assertion after the loop shows that every slot of both nodes can be reached.
        for (int i = 0; i < 200 && System.Array.Exists(randomOuts, o => o.activeSelf); i++)
            LogicHandler.SendSignalToLogicHandler(handler.CompID, "random");
        Assert.DoesNotContain(randomOuts, o => o.activeSelf);
    }

    static DelayLogicNode Delay(float seconds, int logicNodeID)
    {
        var delay = ScriptableObject.CreateInstance<DelayLogicNode>();
        delay.Delay = seconds;
        // LogicNodeID marks the running copy of this delay, so RemoveLogicLogicNode can stop it by
        // that number.
        delay.LogicNodeID = logicNodeID;
        return delay;
    }

    // a box at the origin on the ActionObjects layer that the player can drag
    static ActionObject DraggableBox()
    {
        var boxObject = new GameObject("Box");
        boxObject.SetActive(false);
        // The box sits on the ActionObjects layer and has its own input plane. Both are set before
        // activation, so the ActionObject starts with them.
        boxObject.layer = LayerMask.NameToLayer("ActionObjects");
        boxObject.AddComponent<BoxCollider>();
        ActionObject actionObject = boxObject.AddComponent<ActionObject>();
        actionObject.DefinedInputPlane = new GameObject("BoxInputPlane").AddComponent<InputPlaneMarker>();
        boxObject.SetActive(true);
        return actionObject;
    }

    [Fact]
    public void RemoveLogicStopsRunningCopiesByIDAndCancelActionEndsTheDrag()
    {
        new GameObject("Managers", typeof(ComponentsManager));
        new GameObject("Input", typeof(InputManagerAdvanced), typeof(InputActionManager));
        MainCamera();
        GameObject ownKept, ownRemoved, otherRemoved;
        CustomSignalEventVerifier ownStart = OnSignal("start");
        // Own runs two 2 s delays that differ only in their IDs, 7 and 8. Other runs one delay
        // with ID 7.
        Then(Then(ownStart, Delay(2f, 7)), Deactivates(out ownRemoved, "OwnRemoved"));
        Then(Then(ownStart, Delay(2f, 8)), Deactivates(out ownKept, "OwnKept"));
        CustomSignalEventVerifier otherStart = OnSignal("start");
        Then(Then(otherStart, Delay(2f, 7)), Deactivates(out otherRemoved, "OtherRemoved"));
        GraphicalLogicHandler other = NewHandler("Other", otherStart);

        var removeOwn = ScriptableObject.CreateInstance<RemoveLogicLogicNode>();
        removeOwn.ListOfLogicIDs.List.Add(7);
        var removeOther = ScriptableObject.CreateInstance<RemoveLogicLogicNode>();
        // removeOther does not act on its own handler. Instead it names the Other handler, so that
        // handler's ID-7 copy stops as well.
        removeOther.SendToSelf = false;
        removeOther.ListOfLogicIDs.List.Add(7);
        removeOther.ListOfLogicHandlers.List.Add(other.CompID);
        CustomSignalEventVerifier onStop = OnSignal("stop");
        Then(onStop, removeOwn);
        Then(onStop, removeOther);
        CustomSignalEventVerifier onCancel = OnSignal("cancel");
        Then(onCancel, ScriptableObject.CreateInstance<CancelCurrentActionLogicNode>());
        GraphicalLogicHandler own = NewHandler("Own", ownStart, onStop, onCancel);
        ActionObject box = DraggableBox();
        Host.Frame();

        LogicHandler.SendSignalToLogicHandler(own.CompID, "start");
        LogicHandler.SendSignalToLogicHandler(other.CompID, "start");
        // The stop comes at 1 s, while all three delays are still running. At 2.5 s only the ID-8
        // copy has gone on to deactivate its marker.
        Host.RunFor(1f);
        LogicHandler.SendSignalToLogicHandler(own.CompID, "stop");
        Host.RunFor(1.5f);
        Assert.False(ownKept.activeSelf);
        Assert.True(ownRemoved.activeSelf && otherRemoved.activeSelf);

        // A touch that begins on the box and is then held still for a frame makes the box the
        // single current action object.
        Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(960f, 540f), phase = TouchPhase.Began, tapCount = 1 });
        Host.Frame();
        Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(960f, 540f), phase = TouchPhase.Stationary, tapCount = 1 });
        Host.Frame();
        Assert.Equal(1, MonoSingleton<InputActionManager>.Instance.CurrentActionObjectsCount);
        Assert.True(box.InInputManagerInfluence);
        // Cancelling takes effect within the send. The action object count drops to zero and the
        // box leaves the input manager's influence, with no frame run in between.
        LogicHandler.SendSignalToLogicHandler(own.CompID, "cancel");
        Assert.Equal(0, MonoSingleton<InputActionManager>.Instance.CurrentActionObjectsCount);
        Assert.False(box.InInputManagerInfluence);
    }

    // echo, time shift, stage transition, items, action objects, stage clicks, camera
    static bool[] GameControl()
    {
        PlayerPowersManager powers = MonoSingleton<PlayerPowersManager>.Instance;
        StageManager stages = MonoSingleton<StageManager>.Instance;
        InputActionManager input = MonoSingleton<InputActionManager>.Instance;
        // The order of the seven flags is the one that the expected arrays in the control test
        // assume.
        return new[] { powers.EchoWavesPowerButtonActive, powers.TimeShiftPowerButtonActive, stages.CanTransitionStage,
            MonoSingleton<InventoryManager>.Instance.CanShowAndUseItem, input.CanManipulateActionObject, stages.CanUseInputClicksInStage, input.CanManipulteCamera };
    }

    [Fact]
    public void TimedNodesTakeControlOverTheGameAtTheirStartAndGiveItBackAtTheirEnd()
    {
        new GameObject("Managers", typeof(ComponentsManager), typeof(PlayerPowersManager), typeof(StageManager), typeof(InputManagerAdvanced), typeof(InputActionManager));
        DelayLogicNode delay = Delay(1f, 1);
        // The two groups of arguments give the control the delay holds while it runs and the
        // control it returns when it ends. The group with NoPowerActive matches what is found
        // during the delay, and the group with TimeShiftAnomalyActive matches what is found after
        // it.
        delay.UpdateGameControlFlags(true, ControlOverGameInitPower.NoPowerActive, false, false, false, false, false, false,
            true, ControlOverGameInitPower.TimeShiftAnomalyActive, true, true, true, true, true, true, false, true);
        CustomSignalEventVerifier onWait = OnSignal("wait");
        Then(onWait, delay);
        var control = ScriptableObject.CreateInstance<ControlOverGameLogicNode>();
        control.InitPower = ControlOverGameInitPower.EchoActive;
        control.EchoPowerActive = true;
        control.StageTransitionActive = true;
        control.ActionObjectManipulationActive = true;
        control.ManipulateCameraActive = false;
        CustomSignalEventVerifier onControl = OnSignal("control");
        Then(onControl, control);
        GraphicalLogicHandler handler = NewHandler("Logic", onWait, onControl);
        Host.Frame();
        MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PlayerPowersEnum.EchoWaves, false);

        LogicHandler.SendSignalToLogicHandler(handler.CompID, "wait");
        // At 0.5 s the 1 s delay is still running, so every control flag is off and no power is
        // active. At 1.1 s it has ended, every flag is on, and the time shift power is active.
        Host.RunFor(0.5f);
        Assert.Equal(new[] { false, false, false, false, false, false, false }, GameControl());
        Assert.Equal(PlayerPowersEnum.NoneActivated, MonoSingleton<PlayerPowersManager>.Instance.CurrentPower);
        Host.RunFor(0.6f);
        Assert.Equal(new[] { true, true, true, true, true, true, true }, GameControl());
        Assert.Equal(PlayerPowersEnum.TimeShiftAnomalyPhase, MonoSingleton<PlayerPowersManager>.Instance.CurrentPower);

        // The control node works within the send. Only the flags it sets come back on: echo, stage
        // transition and action objects, which gives true, false, true, false, true, false, false.
        // Its InitPower makes EchoWaves the current power.
        LogicHandler.SendSignalToLogicHandler(handler.CompID, "control");
        Assert.Equal(new[] { true, false, true, false, true, false, false }, GameControl());
        Assert.Equal(PlayerPowersEnum.EchoWaves, MonoSingleton<PlayerPowersManager>.Instance.CurrentPower);
    }

    static ObjectID Pickable(string id, string layer, Vector3 position)
    {
        var pickable = new GameObject(id);
        // The object is activated only after its layer, position, collider and ID are set, so it
        // starts fully configured.
        pickable.SetActive(false);
        pickable.layer = LayerMask.NameToLayer(layer);
        pickable.transform.position = position;
        pickable.AddComponent<BoxCollider>();
        ObjectID objectID = NewID(id);
        pickable.AddComponent<IdentifiableComponent>().CompID = objectID;
        pickable.SetActive(true);
        return objectID;
    }

    [Fact]
    public void RaycastNodesPickTheListedObjectUnderTheTouch()
    {
        new GameObject("Managers", typeof(ComponentsManager), typeof(InputManagerAdvanced));
        Camera camera = MainCamera();
        ObjectID lamp = Pickable("Lamp", "Default", new Vector3(-2f, 0f, 0f));
        ObjectID sign = Pickable("Sign", "BBT", new Vector3(2f, 0f, 0f));
        ObjectID vase = Pickable("Vase", "Default", new Vector3(0f, 2f, 0f));
        // The crate sits on the PhysicObject layer, on the line from the camera to the vase. The
        // vase is still picked through it.
        Pickable("Crate", "PhysicObject", new Vector3(0f, 2f, -2f));

        var onTouch = ScriptableObject.CreateInstance<InputCallEventVerifier>();
        onTouch.InputCall = InputCallEnum.ClickDown;
        var pickLamp = Then(onTouch, ScriptableObject.CreateInstance<RaycastIDObjectLogicNode>());
        pickLamp.RaycastedObjectsIDs.List.Add(lamp);
        var pickSign = Then(onTouch, ScriptableObject.CreateInstance<RaycastBBTObjectLogicNode>());
        pickSign.RaycastedObjectsIDs.List.Add(sign);
        var signalPicked = Then(onTouch, ScriptableObject.CreateInstance<SignalRaycastingLogicNode>());
        // The IDs and signal names are paired by position, so a hit on the vase sends "vase
        // picked", which the stage's onVase verifier receives.
        signalPicked.RaycastedObjectsIDs.List.AddRange(new[] { lamp, vase });
        signalPicked.SignalsIDs.List.AddRange(new[] { "lamp picked", "vase picked" });
        GameObject lampHit, lampMissed, signHit, signMissed, vasePicked;
        Then(pickLamp, Deactivates(out lampHit, "LampHit"));
        Then(pickLamp, Deactivates(out lampMissed, "LampMissed"), NodeSlotEnum.S2);
        Then(pickSign, Deactivates(out signHit, "SignHit"));
        Then(pickSign, Deactivates(out signMissed, "SignMissed"), NodeSlotEnum.S2);
        CustomSignalEventVerifier onVase = OnSignal("vase picked");
        Then(onVase, Deactivates(out vasePicked, "VasePicked"));
        CurrentStage("Stage", onTouch, onVase);
        Host.Frame();

        // Touching the vase misses the lamp and the sign, so both of their nodes lead out of S2.
        // The signal node sends "vase picked".
        Touch(TouchPhase.Began, camera.WorldToScreenPoint(new Vector3(0f, 2f, 0f)));
        Assert.False(lampMissed.activeSelf || signMissed.activeSelf || vasePicked.activeSelf);
        Assert.True(lampHit.activeSelf && signHit.activeSelf);
        // The sign on the BBT layer is picked by the BBT raycast node. The lamp node only misses
        // again.
        Touch(TouchPhase.Began, camera.WorldToScreenPoint(new Vector3(2f, 0f, 0f)));
        Assert.False(signHit.activeSelf);
        Assert.True(lampHit.activeSelf);
        Touch(TouchPhase.Began, camera.WorldToScreenPoint(new Vector3(-2f, 0f, 0f)));
        Assert.False(lampHit.activeSelf);
    }

    // the localisation manager with its English font group, and the English pack holding the given items
    static void Localisation(string items)
    {
        var localisationObject = new GameObject("Localisation");
        localisationObject.SetActive(false);
        var english = new SeriallizableWrapperTMProFontAsset();
        english.languageTitle.Add("EN");
        // fontAssets is private, so it is set through reflection to a single English font group
        // before the manager is activated.
        typeof(LocalisationManager).GetField("fontAssets", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(localisationObject.AddComponent<LocalisationManager>(), new System.Collections.Generic.List<SeriallizableWrapperTMProFontAsset> { english });
        localisationObject.SetActive(true);
        // The pack is registered as a resource under the language directory plus "EN". The item
        // keys in it carry a "D_" in front of the key that a LocalisationKey holds.
        Host.RegisterResource(LocalisationManager.LanguagePackDirectory + "EN", new TextAsset("<language name=\"English\" title=\"EN\">" + items + "</language>"));
    }

    // the black-bar panel as the scene holds it: an animated panel with a text, its controller starting in "Closed" and following ChangeState
    static Animator BlackBarPanel(out Text text)
    {
        var panel = new GameObject("BBTPanel", typeof(RectTransform));
        Animator panelAnimator = panel.AddComponent<Animator>();
        panelAnimator.runtimeAnimatorController = PanelController("ChangeState");
        var textObject = new GameObject("BBTText", typeof(RectTransform));
        textObject.transform.SetParent(panel.transform);
        text = textObject.AddComponent<Text>();
        var managerObject = new GameObject("BBTManager");
        managerObject.SetActive(false);
        BBTManager manager = managerObject.AddComponent<BBTManager>();
        manager.UIText = textObject.AddComponent<UISetterLanguage>();
        // Both fields are private members of the generic base class. GetField with NonPublic on
        // the derived type would not find a base class's private fields, so they are looked up on
        // AnimatorUIManager<BBTManager>.
        typeof(AnimatorUIManager<BBTManager>).GetField("_panelAnimator", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, panelAnimator);
        typeof(AnimatorUIManager<BBTManager>).GetField("outOfRenderPanel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new GameObject("OutOfRender").transform);
        managerObject.SetActive(true);
        return panelAnimator;
    }

    [Fact]
    public void BlackBarTextShowsTheLocalisedTextUntilAClickAndThenLeadsOn()
    {
        new GameObject("Managers", typeof(ComponentsManager), typeof(InputManagerAdvanced));
        EventSystem eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        Localisation("<item key=\"D_BBT_door\">The door is locked.</item>");
        MonoSingleton<LocalisationManager>.Instance.LanguagePackLoad("EN");
        Text text;
        Animator panel = BlackBarPanel(out text);
        var blackBar = ScriptableObject.CreateInstance<BBTLogicNode>();
        blackBar.LocalKey = ScriptableObject.CreateInstance<LocalisationKey>();
        blackBar.LocalKey.LocalKey = "BBT_door";
        CustomSignalEventVerifier onSay = OnSignal("say");
        GameObject afterText;
        Then(Then(onSay, blackBar), Deactivates(out afterText, "AfterText"));
        GraphicalLogicHandler handler = NewHandler("Logic", onSay);
        Host.Frame();

        LogicHandler.SendSignalToLogicHandler(handler.CompID, "say");
        // One frame after the signal, the panel shows the localised text for "BBT_door" and has
        // been told to open. The event system is switched off while the text is up.
        Host.Frame();
        Assert.Equal("The door is locked.", text.text);
        Assert.True(panel.GetBool("ChangeState"));
        Assert.False(eventSystem.enabled);
        // After 1 s the panel is open, and the flow is still held at the text node.
        Host.RunFor(1f);
        Assert.True(panel.GetCurrentAnimatorStateInfo(0).IsName("Opened"));
        Assert.True(afterText.activeSelf);

        // The tap clears ChangeState within its own frame. On the next frame the flow moves on and
        // the event system is back. One frame later the panel is closed and sits under the
        // OutOfRender transform.
        Touch(TouchPhase.Began, new Vector2(10f, 10f));
        Assert.False(panel.GetBool("ChangeState"));
        Host.Frame();
        Assert.False(afterText.activeSelf);
        Assert.True(eventSystem.enabled);
        Host.Frame();
        Assert.True(panel.GetCurrentAnimatorStateInfo(0).IsName("Closed"));
        Assert.Equal("OutOfRender", panel.transform.parent.name);
    }

    [Fact]
    public void ReflectionNodesCallTheNamedMethodOfTheIndexedComponentWithTheirArguments()
    {
        new GameObject("Managers", typeof(ComponentsManager));
        var handObject = new GameObject("TutorialHand", typeof(RectTransform));
        handObject.SetActive(false);
        ObjectID handID = NewID("TutorialHand");
        handObject.AddComponent<IdentifiableComponent>().CompID = handID;
        TutorialHandControll hand = handObject.AddComponent<TutorialHandControll>();
        // No Animation is added here, yet one is read right after TutorialHandControll was added.
        // The swipe clip is registered on it under the name "swipe".
        handObject.GetComponent<Animation>().AddClip(Host.CreateAnimationClip("swipe", 1f), "swipe");
        handObject.SetActive(true);

        var playSwipe = ScriptableObject.CreateInstance<ReflectionLogicNode>();
        playSwipe.ObjectID = handID;
        // ComponentIndex is the position of the component in GetComponents on the hand object.
        playSwipe.ComponentIndex = System.Array.IndexOf(handObject.GetComponents<Component>(), hand);
        // MethodsList holds method signatures as text. MethodIndex 1 selects
        // PlayAnimation(System.String), and ParamsString supplies its "name" argument.
        playSwipe.MethodsList = new System.Collections.Generic.List<string> { "REFLNODE_StopAnimation()", "REFLNODE_PlayAnimation(System.String)" };
        playSwipe.MethodIndex = 1;
        playSwipe.ParamsString.Add("name", "swipe");
        var moveHand = ScriptableObject.CreateInstance<ReflectionUnityMethodsLogicNode>();
        moveHand.ObjectID = handID;
        // Index 0 is the object's Transform, which Unity always lists first. Translate(Vector3)
        // moves the hand from the origin to (1, 2, 3).
        moveHand.ComponentIndex = 0;
        moveHand.MethodsList = new System.Collections.Generic.List<string> { "Translate(UnityEngine.Vector3)" };
        moveHand.ParamsVector3.Add("translation", new Vector3(1f, 2f, 3f));
        CustomSignalEventVerifier onShow = OnSignal("show");
        Then(Then(onShow, playSwipe), moveHand);
        GraphicalLogicHandler handler = NewHandler("Logic", onShow);
        Host.Frame();
        Assert.False(handObject.GetComponent<Animation>().isPlaying);

        // Both reflection calls run within the send, so the animation is playing and the hand has
        // moved before any frame runs.
        LogicHandler.SendSignalToLogicHandler(handler.CompID, "show");
        Assert.True(handObject.GetComponent<Animation>().isPlaying);
        Assert.Equal(new Vector3(1f, 2f, 3f), handObject.transform.position);
    }

    [Fact]
    public void EventSystemNodeSwitchesTheEventSystemAndDebugTextNodeWritesToTheBugReportWhenAsked()
    {
        // The build settings resource is registered before the managers exist, so it can be found
        // when the managers start.
        Host.RegisterResource(GeneralPaths.CurrentGlobalBuildSettingsPath, ScriptableObject.CreateInstance<GlobalBuildSettings>());
        new GameObject("Managers", typeof(ComponentsManager), typeof(GlobalSettingsManager), typeof(BugReportManager));
        EventSystem eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        var disable = ScriptableObject.CreateInstance<UnityEventSystemLogicNode>();
        disable.Operation = UnityEventSystemLogicNode.UnityEventSystemOperationEnum.Disable;
        var reported = ScriptableObject.CreateInstance<DebugTextLogicNode>();
        reported.DebugText = "cutscene started";
        reported.ReportToBugReport = true;
        var notReported = ScriptableObject.CreateInstance<DebugTextLogicNode>();
        notReported.DebugText = "only for the console";
        CustomSignalEventVerifier onCutscene = OnSignal("cutscene");
        Then(Then(Then(onCutscene, disable), reported), notReported);
        CustomSignalEventVerifier onEnd = OnSignal("end");
        // This sender node keeps its default Operation, and the final assertion shows that the
        // default turns the event system back on.
        Then(onEnd, ScriptableObject.CreateInstance<UnityEventSystemLogicNode>());
        GraphicalLogicHandler handler = NewHandler("Logic", onCutscene, onEnd);
        Host.Frame();

        LogicHandler.SendSignalToLogicHandler(handler.CompID, "cutscene");
        Assert.False(eventSystem.enabled);
        // The report is every file in the BugReports folder of the persistent data path, read as
        // text and joined.
        string report = string.Concat(System.Array.ConvertAll(System.IO.Directory.GetFiles(System.IO.Path.Combine(Application.persistentDataPath, "BugReports")), System.IO.File.ReadAllText));
        Assert.Contains("cutscene started", report);
        // notReported leaves ReportToBugReport at its default, so its text does not appear in any
        // report file.
        Assert.DoesNotContain("only for the console", report);
        LogicHandler.SendSignalToLogicHandler(handler.CompID, "end");
        Assert.True(eventSystem.enabled);
    }

    [Fact]
    public void BroadcastManagerRegistersTheEventsOfEveryInterfaceBelowItsRootInactiveOnesToo()
    {
        Localisation("<item key=\"D_menu\">Menu</item>");
        var root = new GameObject("Canvas");
        // The root stays inactive while it is built. Label1 stays inactive even after the root is
        // activated.
        root.SetActive(false);
        var texts = new Text[2];
        for (int i = 0; i < 2; i++)
        {
            var textObject = new GameObject("Label" + i, typeof(RectTransform));
            textObject.transform.SetParent(root.transform);
            textObject.SetActive(i == 0);
            texts[i] = textObject.AddComponent<Text>();
            textObject.AddComponent<UISetterLanguage>().localKey = ScriptableObject.CreateInstance<LocalisationKey>();
            textObject.GetComponent<UISetterLanguage>().localKey.LocalKey = "menu";
        }
        root.AddComponent<BroadCastRegisterEventManager>().rootBroadcaster = root.transform;
        root.SetActive(true);

        // Loading the pack sets the text of both labels to "Menu", the inactive Label1 as well.
        // The broadcast manager registered every UISetterLanguage below its root.
        MonoSingleton<LocalisationManager>.Instance.LanguagePackLoad("EN");
        Assert.Equal("Menu", texts[0].text);
        Assert.Equal("Menu", texts[1].text);
    }

    [Fact]
    public void MainMenuCheatStoresTheChosenChapterInTheProfileAndLoadsTheLoadingScene()
    {
        bool loadingBuilt = false;
        // The callback runs when the Loading scene is built, and the test reads it back through
        // loadingBuilt.
        Host.RegisterScene("Loading", scene => loadingBuilt = true);
        Localisation("<item key=\"D_menu\">Menu</item>");
        ProfileManager profiles = new GameObject("Profiles").AddComponent<ProfileManager>();
        // The frame lets the ProfileManager start before a profile is added and activated.
        Host.Frame();
        profiles.AddNewPlayerProfile("Ann");
        profiles.ActivateAnotherProfile("Ann");
        var cheatObject = new GameObject("Cheat");
        MainMenuCheat cheat = cheatObject.AddComponent<MainMenuCheat>();
        // Right after it is added, the cheat's object is inactive. Its CH2 method is still
        // reachable through the button listener.
        Assert.False(cheatObject.activeSelf);
        var chapter2 = new GameObject("CH2", typeof(RectTransform)).AddComponent<Button>();
        chapter2.onClick.AddListener(cheat.CH2);

        // CH2 stores "Chapter2" as the active profile's scene and loads the Loading scene. After
        // one frame, Loading has been built and is the active scene.
        chapter2.onClick.Invoke();
        Host.Frame();
        Assert.Equal("Chapter2", profiles.CurrentProfile.UnityScene);
        Assert.True(loadingBuilt);
        Assert.Equal("Loading", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
