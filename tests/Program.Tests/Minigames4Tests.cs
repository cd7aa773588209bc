/*
 * Builds each chapter-4 minigame from bare GameObjects and plays it through simulated touches.
 * Every test keeps one order: create the parts inactive, wire them into the minigame's public or
 * private fields, activate them, call MinigameLogic for the signal objects, call Enter, and only
 * then send input with Turn, Drag or DragAndLift. MinigameLogic returns one GameObject per named
 * signal. The assertions read an active object as that signal not yet received and an inactive one
 * as received. Dial and ActiveDial supply the angular parts: ActiveDial's handle drives the dial
 * itself, while Dial leaves the handle's receiver for the minigame to take.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static InputTests;

/// <summary>The minigames of chapter 4, entered by the minigame node and played as the player does.</summary>
public class Minigames4Tests : EngineTest
{
    /// <summary>Activates the minigame and enters it through its logic handler.</summary>
    static void Enter(Base_MG_ActionAnimator minigame)
    {
        // The object is activated and given a frame before the signal, so its start-up code has
        // run when "enter" reaches the logic handler; the second frame lets the handler's reaction
        // take effect before a test sends any touch.
        minigame.gameObject.SetActive(true);
        Host.Frame();
        LogicHandler.SendSignalToLogicHandler(minigame.MgEndLogicHandlerID, "enter");
        Host.Frame();
    }

    /// <summary>
    /// Makes a named object with a box collider of the given size at a world position and returns
    /// the collider; the tests use these as drop areas, hit targets and buttons.
    /// </summary>
    static BoxCollider Box(string name, Vector3 position, Vector3 size)
    {
        var box = new GameObject(name, typeof(BoxCollider));
        box.transform.position = position;
        box.GetComponent<BoxCollider>().size = size;
        return box.GetComponent<BoxCollider>();
    }

    /// <summary>A dial turning about z (0 to endAngle) around its centre, its handle at radius 1; not yet active.</summary>
    static ActionAnimatorTriggerMovableAngular Dial(string name, Vector3 centre, float endAngle = 360f)
    {
        // HandleOnPivot yields the handle with its pivot as parent, and that parent becomes the
        // transform the dial rotates.
        ActionObject handle = HandleOnPivot(name, centre);
        var dialObject = new GameObject(name);
        // The dial object stays inactive while its fields are set, so the component does not start
        // up with empty data.
        dialObject.SetActive(false);
        var dial = dialObject.AddComponent<ActionAnimatorTriggerMovableAngular>();
        dial.AnimatedActionObject = handle;
        dial.AnimationPivot = handle.transform.parent;
        dial.UpType = AngularUpTypeEnum.UpIs_Z;
        dial.EndAngle = endAngle;
        // Both data slots refer to one object, so the angular and the simple movement read the
        // same speeds.
        dial.AnimatorData_MovableAngular = FastTurning();
        dial.AnimatorData_MovableSimple = dial.AnimatorData_MovableAngular;
        return dial;
    }

    /// <summary>
    /// Like Dial, but the handle lists the dial as its receiver, so touches on it turn the dial
    /// directly; the handle is activated before the dial.
    /// </summary>
    static ActionAnimatorTriggerMovableAngular ActiveDial(string name, Vector3 centre, float endAngle = 360f)
    {
        ActionAnimatorTriggerMovableAngular dial = Dial(name, centre, endAngle);
        dial.AnimatedActionObject.RecieverAnimators.Add(dial);
        dial.AnimatedActionObject.gameObject.SetActive(true);
        dial.gameObject.SetActive(true);
        return dial;
    }

    /// <summary>
    /// Each lock gets both solution phases as immediate triggers. The first lock turned 180 of its
    /// 360 degrees stops at phase 0.5 and the second, turned 90 degrees, at 0.25; only with both in
    /// place does the solved signal arrive.
    /// </summary>
    [Fact]
    public void SmallChestOpensWhenEveryLockIsTurnedToACorrectPhase()
    {
        Camera camera = Room();
        CH4_SmallChestMiniGameActionAnimator chest = Minigame<CH4_SmallChestMiniGameActionAnimator>("SmallChest");
        chest.CorrectLockSolution.Add(Phase(0.5f, 0.02f));
        chest.CorrectLockSolution.Add(Phase(0.25f, 0.02f));
        for (int i = 0; i < 2; i++)
        {
            // Lock 0 is centred at x = −2 and lock 1 at x = 2.
            ActionAnimatorTriggerMovableAngular lockDial = ActiveDial("Lock" + i, new Vector3(-2 + 4 * i, 0, 0));
            lockDial.ImmediateTriggers.AddRange(chest.CorrectLockSolution);
            chest.AllLocks.Add(lockDial);
        }
        // MinigameLogic is called after the locks are in the chest's lists and before Enter.
        Dictionary<string, GameObject> got = MinigameLogic(chest, "solved");
        Enter(chest);

        Turn(camera, chest.AllLocks[0], 180f);
        // 180 / 360 = 0.5, checked to two decimals.
        Assert.Equal(0.5f, chest.AllLocks[0].CurrentPhase, 2);
        Assert.True(got["solved"].activeSelf);
        Turn(camera, chest.AllLocks[1], 90f);
        // 90 / 360 = 0.25 completes the solution, and the solved object goes inactive.
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>
    /// Five full-turn dials with one solution each: 90° gives 0.25, 180° gives 0.5 and 45° gives
    /// 0.125, while ring 2 keeps its start 0, which is already its solution. Ring 4 at 60° stands
    /// at 1/6 ≈ 0.167, well outside 0 ± 0.02, so the game waits until it is turned back to 0.
    /// </summary>
    [Fact]
    public void RingsAreSolvedWhenAllFiveStopInTheirSolutions()
    {
        Camera camera = Room();
        CH4_RingsMiniGameActionAnimator rings = Minigame<CH4_RingsMiniGameActionAnimator>("Rings");
        // Three centres on the top row and two on the bottom, four units apart horizontally and
        // five vertically.
        var centres = new[] { new Vector3(-4, 2.5f, 0), new Vector3(0, 2.5f, 0), new Vector3(4, 2.5f, 0), new Vector3(-4, -2.5f, 0), new Vector3(0, -2.5f, 0) };
        var dials = new ActionAnimatorTriggerMovableAngular[5];
        for (int i = 0; i < 5; i++) dials[i] = ActiveDial("Ring" + i, centres[i]);
        rings.Ring1AngularAnimator = dials[0]; rings.Ring2AngularAnimator = dials[1]; rings.Ring3AngularAnimator = dials[2];
        rings.Ring4AngularAnimator = dials[3]; rings.Ring5AngularAnimator = dials[4];
        rings.Ring1CorrectSolution = Phase(0.25f, 0.02f); rings.Ring2CorrectSolution = Phase(0f, 0.02f); rings.Ring3CorrectSolution = Phase(0.5f, 0.02f);
        rings.Ring4CorrectSolution = Phase(0f, 0.02f); rings.Ring5CorrectSolution = Phase(0.125f, 0.02f);
        Dictionary<string, GameObject> got = MinigameLogic(rings, "solved");
        Enter(rings);

        Turn(camera, dials[0], 90f);
        Turn(camera, dials[2], 180f);
        Turn(camera, dials[3], 60f);   // a wrong ring
        Turn(camera, dials[4], 45f);
        Assert.True(got["solved"].activeSelf);
        Turn(camera, dials[3], 0f);
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>
    /// Only wheels 2 and 3 are turned. The erbs' expected phases are what a quarter turn of each
    /// produces, so the game ends after the second turn and not after the first.
    /// </summary>
    [Fact]
    public void WheelsTurnTheErbsAndEndWhenAllFiveAreInTheirPhases()
    {
        Camera camera = Room();
        CH4_WheelsMiniGameActionAnimator wheels = Minigame<CH4_WheelsMiniGameActionAnimator>("Wheels");
        var dials = new ActionAnimatorTriggerMovableAngular[4];
        for (int i = 0; i < 4; i++)
        {
            // Wheels are centred at x = −4.5, −1.5, 1.5 and 4.5.
            dials[i] = ActiveDial("Wheel" + i, new Vector3(-4.5f + 3 * i, 0, 0));
            dials[i].AnimatedActionObject.ActionObjectCollider.enabled = false;
        }
        wheels.Wheel1AngularAnimator = dials[0]; wheels.Wheel2AngularAnimator = dials[1]; wheels.Wheel3AngularAnimator = dials[2]; wheels.Wheel4AngularAnimator = dials[3];
        wheels.Wheel1ActionObject = dials[0].AnimatedActionObject; wheels.Wheel2ActionObject = dials[1].AnimatedActionObject;
        wheels.Wheel3ActionObject = dials[2].AnimatedActionObject; wheels.Wheel4ActionObject = dials[3].AnimatedActionObject;
        // A local factory: each erb is a bare object carrying only the CH4_WheelsErb component.
        CH4_WheelsErb Erb(string name) => new GameObject(name).AddComponent<CH4_WheelsErb>();
        wheels.Erb1 = Erb("Erb1"); wheels.Erb2 = Erb("Erb2"); wheels.ErbMiddle = Erb("ErbMiddle"); wheels.Erb3 = Erb("Erb3"); wheels.Erb4 = Erb("Erb4");
        // wheel 2 and wheel 3 a quarter turn each: 90 degrees move an erb by 0.09
        wheels.Erb1Correct = Phase(0.09f, 0.01f); wheels.Erb2Correct = Phase(0.91f, 0.01f); wheels.ErbMiddleCorrect = Phase(0f, 0.01f);
        // 0.91 equals 1 − 0.09, a shift of −0.09 wrapped into the 0..1 phase range.
        wheels.Erb3Correct = Phase(0.91f, 0.01f); wheels.Erb4Correct = Phase(0.09f, 0.01f);
        Dictionary<string, GameObject> got = MinigameLogic(wheels, "solved");
        Enter(wheels);

        Turn(camera, dials[1], 90f);
        // After wheel 2 alone, Erb1 is at 0.09 and Erb2 at 0.91, to three decimals.
        Assert.Equal(0.09f, wheels.Erb1.CurrentPhase, 3);
        Assert.Equal(0.91f, wheels.Erb2.CurrentPhase, 3);
        // Erb3 and Erb4 have not moved yet, so the solved signal is still pending.
        Assert.True(got["solved"].activeSelf);
        Turn(camera, dials[2], 90f);
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>
    /// The player drops parts at the cannon's place. The ball before any gunpowder is refused with
    /// missingGunpowder and returns; gunpowder is accepted once and refused the second time; the
    /// ball after the gunpowder sends cannonLoaded. A logic graph answers cannonLoaded by firing
    /// the cannon, and the flying ball sends the signal of the target it meets.
    /// </summary>
    [Fact]
    public void CannonsLoadGunpowderThenTheBallAndTheFiredBallSignalsWhatItHits()
    {
        Camera camera = Room();
        CH4_CannonsMiniGameActionAnimator cannons = Minigame<CH4_CannonsMiniGameActionAnimator>("Cannons");
        // Each drop goes from a part to place, which sits on the PlaceForParts box's x and y but
        // in front of it in z.
        Vector3 powderAt = new Vector3(-3, -2, 0), ballAt = new Vector3(3, -2, 0), place = new Vector3(0, 2, -0.5f);
        cannons.GunPowderAO = HandleAt("GunPowder", powderAt);
        cannons.GunPowderParticle = new GameObject("GunPowderParticle").AddComponent<ParticleSystem>();
        cannons.CannonBallAO = HandleAt("CannonBall", ballAt);
        cannons.CannonBallAO.gameObject.AddComponent<MeshRenderer>();
        // The load clip lasts 0.3 s, shorter than the 0.5 s the test waits after the refused drop.
        cannons.CannonBallLoadAnimationClip = Host.CreateAnimationClip("TakeBall", 0.3f);
        // Both parts report to the cannons minigame, not to animators of their own.
        foreach (ActionObject part in new[] { cannons.GunPowderAO, cannons.CannonBallAO })
        {
            part.RecieverAnimators.Add(cannons);
            part.gameObject.SetActive(true);
        }
        cannons.PlaceForParts = Box("PlaceForParts", new Vector3(0, 2, 1), new Vector3(2, 2, 1));
        cannons.LoadingCannonMAS = Point("LoadingStart", new Vector3(0, 2, 0)).gameObject;
        cannons.LoadingCannonMAE = Point("LoadingEnd", new Vector3(0, 2, 1)).gameObject;
        // LoadingDuration 0.5 s is covered by the RunFor calls of 0.5 s and 1 s that follow the
        // drops.
        cannons.LoadingDuration = 0.5f;
        cannons.CannonRotator = Box("CannonRotator", new Vector3(0, -4, 0), Vector3.one);

        // The flying ball is built inactive with a 0.25 radius sphere and a rigidbody, and its
        // CH4_CannonBall is added before the object is first enabled.
        var flying = new GameObject("FlyingBall", typeof(SphereCollider), typeof(Rigidbody));
        flying.SetActive(false);
        flying.GetComponent<SphereCollider>().radius = 0.25f;
        CH4_CannonBall ball = flying.AddComponent<CH4_CannonBall>();
        // Two possible targets four units wide, both at z = 15, the tower centred on x = 0 and the
        // wall on x = 8; each carries the signal the ball sends on hitting it.
        ball.PossibleHits.Add(new CH4_CannonBall.Target { HitCollider = Box("Tower", new Vector3(0, 0, 15), new Vector3(4, 4, 1)), signalToSend = "towerHit" });
        ball.PossibleHits.Add(new CH4_CannonBall.Target { HitCollider = Box("Wall", new Vector3(8, 0, 15), new Vector3(4, 4, 1)), signalToSend = "wallHit" });
        var cannonObject = new GameObject("Cannon");
        cannonObject.SetActive(false);
        // The reflection node finds the cannon by this ID.
        cannonObject.AddComponent<IdentifiableComponent>().CompID = NewID("Cannon");
        CH4_FireCannonBall fire = cannonObject.AddComponent<CH4_FireCannonBall>();
        fire.SpawnPointAndDirection = Point("Muzzle", new Vector3(0, 0, 5)).gameObject;
        fire.InstantiatedCannonBall = ball;
        // Fire settings: the muzzle point, the ball to launch, and a force of 40.
        fire.ForceValue = 40f;

        // the graph fires the cannon once it is loaded
        var fireNode = ScriptableObject.CreateInstance<ReflectionLogicNode>();
        fireNode.ObjectID = cannonObject.GetComponent<IdentifiableComponent>().CompID;
        // The node names its component by index in GetComponents order: Transform,
        // IdentifiableComponent, then CH4_FireCannonBall, which gives index 2.
        fireNode.ComponentIndex = System.Array.IndexOf(cannonObject.GetComponents<Component>(), fire);
        fireNode.MethodsList = new List<string> { "REFLNODE_FireCannonBall()" };
        // The verifier watches for the cannonLoaded signal and passes control through SlotOut1
        // into the fire node's S1 slot.
        var loaded = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
        loaded.CustomSignal = "cannonLoaded";
        loaded.SlotOut1.Add(new LogicTransition(fireNode, NodeSlotEnum.S1));
        var graph = ScriptableObject.CreateInstance<LogicGraph>();
        graph.EventVerifiers.Add(loaded);
        // This overload also takes the graph built above, alongside the six signals the test
        // checks.
        Dictionary<string, GameObject> got = MinigameLogic(cannons, graph, "missingGunpowder", "dontNeedMoreGunpowder", "cannonLoaded", "cannonAlreadyLoaded", "towerHit", "wallHit");
        // The ball reports hits to the minigame's handler ID, read after MinigameLogic has run.
        ball.SendSignalLogicHandlerID = cannons.MgEndLogicHandlerID;
        // The flying ball and the cannon are enabled only after all wiring and before Enter.
        flying.SetActive(true);
        cannonObject.SetActive(true);
        Enter(cannons);

        DragAndLift(camera, ballAt + new Vector3(0, 0, -0.5f), place);   // the ball before the gunpowder
        Assert.False(got["missingGunpowder"].activeSelf);
        Host.RunFor(0.5f);
        // After 0.5 s the refused ball is back exactly at its start.
        Assert.Equal(ballAt, cannons.CannonBallAO.transform.position);
        DragAndLift(camera, powderAt + new Vector3(0, 0, -0.5f), place);
        Host.RunFor(1f);
        // The accepted gunpowder also returns to its start once the load has played.
        Assert.Equal(powderAt, cannons.GunPowderAO.transform.position);
        DragAndLift(camera, powderAt + new Vector3(0, 0, -0.5f), place);
        // A second gunpowder drop sends dontNeedMoreGunpowder, while cannonLoaded is still
        // pending.
        Assert.False(got["dontNeedMoreGunpowder"].activeSelf);
        Assert.True(got["cannonLoaded"].activeSelf);
        Host.RunFor(0.5f);

        DragAndLift(camera, ballAt + new Vector3(0, 0, -0.5f), place);
        // This ball drop sends cannonLoaded, the graph fires, and the flying ball becomes active.
        Assert.False(got["cannonLoaded"].activeSelf);
        Assert.True(flying.activeSelf);
        // Within one second the ball reaches z = 15: the wall signal arrives, the tower signal
        // does not, and the ball object is switched off again.
        Host.RunFor(1f);
        Assert.False(got["towerHit"].activeSelf);
        Assert.True(got["wallHit"].activeSelf);
        Assert.False(flying.activeSelf);
        // cannonAlreadyLoaded is still pending before the next drop.
        Assert.True(got["cannonAlreadyLoaded"].activeSelf);
        DragAndLift(camera, ballAt + new Vector3(0, 0, -0.5f), place);   // nothing emptied the cannon yet
        Assert.False(got["cannonAlreadyLoaded"].activeSelf);
    }

    /// <summary>
    /// Ch4_DoorLock is a plain object, not a component: its public dial and phase lists are set in
    /// the initializer, and its private shape fields and the transforms that show them through
    /// SetField.
    /// </summary>
    static Ch4_DoorLock DoorLock(string name, ActionAnimatorTriggerMovableAngular dial, Ch4_DoorLock.Shapes inside, Ch4_DoorLock.Shapes outside, List<PhaseInfo>[] xyc)
    {
        var doorLock = new Ch4_DoorLock { AngularAnimator = dial, PhasesX = xyc[0], PhasesY = xyc[1], PhasesC = xyc[2] };
        SetField(doorLock, "shapeInside", inside);
        SetField(doorLock, "shapeOutside", outside);
        SetField(doorLock, "objectInside", new GameObject(name + "Inside").transform);
        SetField(doorLock, "objectOutside", new GameObject(name + "Outside").transform);
        return doorLock;
    }

    /// <summary>
    /// Four dials stop at X, Y or C. Turning the base to C moves the three lock dials one lock
    /// along; turning a lock dial then swaps shapes between locks, and the door opens once every
    /// lock holds its required inner shape.
    /// </summary>
    [Fact]
    public void DoorCircleLockSwapsShapesByTheLocksShiftsThemByTheBaseAndOpensWithTheThreeRightInnerShapes()
    {
        Camera camera = Room();
        Ch4_DoorCircleLockPuzzleMiniGameActionAnimator door = Minigame<Ch4_DoorCircleLockPuzzleMiniGameActionAnimator>("DoorCircleLock");
        // every dial stops at X (0), Y (120) or C (240 degrees)
        var xyc = new[] { new List<PhaseInfo> { Phase(0f, 0.02f) }, new List<PhaseInfo> { Phase(1f / 3, 0.02f) }, new List<PhaseInfo> { Phase(2f / 3, 0.02f) } };
        // stops reuses the three phase objects (X, Y and C, each ±0.02) and serves below as both
        // the base and the lock phases.
        var stops = new List<PhaseInfo> { xyc[0][0], xyc[1][0], xyc[2][0] };
        // Dial rather than ActiveDial: each handle reports to the door minigame, added in the loop
        // below.
        ActionAnimatorTriggerMovableAngular baseDial = Dial("Base", new Vector3(0, -3, 0)), ld = Dial("LD", new Vector3(-3, 1, 0)), rd = Dial("RD", new Vector3(3, 1, 0)), ud = Dial("UD", new Vector3(0, 3.5f, 0));
        foreach (ActionAnimatorTriggerMovableAngular dial in new[] { baseDial, ld, rd, ud })
        {
            dial.AnimatedActionObject.RecieverAnimators.Add(door);
            dial.AnimatedActionObject.gameObject.SetActive(true);
            dial.gameObject.SetActive(true);
        }
        // The door's dial and action-object fields are private and are set by name.
        SetField(door, "angularAnimatorDLBase", baseDial); SetField(door, "angularAnimatorLDLock", ld); SetField(door, "angularAnimatorRDLock", rd); SetField(door, "angularAnimatorUDLock", ud);
        SetField(door, "actionObjectBase", baseDial.AnimatedActionObject); SetField(door, "actionObjectLDLock", ld.AnimatedActionObject);
        SetField(door, "actionObjectRDLock", rd.AnimatedActionObject); SetField(door, "actionObjectUDLock", ud.AnimatedActionObject);
        Ch4_DoorLock ldLock = DoorLock("LD", ld, Ch4_DoorLock.Shapes.Square, Ch4_DoorLock.Shapes.Star, xyc);
        Ch4_DoorLock rdLock = DoorLock("RD", rd, Ch4_DoorLock.Shapes.Circle, Ch4_DoorLock.Shapes.Hexagon, xyc);
        Ch4_DoorLock udLock = DoorLock("UD", ud, Ch4_DoorLock.Shapes.Triangle, Ch4_DoorLock.Shapes.SquareWithLines, xyc);
        SetField(door, "doorLDLock", ldLock); SetField(door, "doorRDLock", rdLock); SetField(door, "doorUDLock", udLock);
        // The base mechanism reads the same X, Y and C phases as the locks.
        SetField(door, "baseLock", new Ch4_BaseMovingMechanism { AngularAnimator = baseDial, PhasesX = xyc[0], PhasesY = xyc[1], PhasesC = xyc[2] });
        SetField(door, "tempBaseTransform", new GameObject("TempBase").transform);
        SetField(door, "basePhases", stops);
        SetField(door, "lockPhases", stops);
        Dictionary<string, GameObject> got = MinigameLogic(door, "solved");
        Enter(door);

        Turn(camera, baseDial, 240f);   // X to C: the outer shapes and the dials shift one lock to the left
        // After the shift the UD lock holds RD's dial, the LD lock UD's dial and the RD lock LD's
        // dial.
        Assert.Equal(new[] { udLock.AngularAnimator, ldLock.AngularAnimator, rdLock.AngularAnimator }, new[] { rd, ud, ld });
        Turn(camera, ud, 120f);   // the dial now at the left lock swaps its shapes
        Assert.Equal(Ch4_DoorLock.Shapes.SquareWithLines, ldLock.ShapeInside);
        Turn(camera, ld, 120f);   // a wrong one: the right lock loses its circle
        Assert.Equal(Ch4_DoorLock.Shapes.Star, rdLock.ShapeInside);
        Turn(camera, rd, 120f);
        Assert.Equal(Ch4_DoorLock.Shapes.Hexagon, udLock.ShapeInside);
        // Three turns in, the right lock has lost its circle, so the door is not open yet.
        Assert.True(got["solved"].activeSelf);
        Turn(camera, ld, 0f);   // turned back: the circle is inside again and the door opens
        Assert.Equal(Ch4_DoorLock.Shapes.Circle, rdLock.ShapeInside);
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>An instance of one of the wall drawer's own serialized classes, its fields set as the scene holds them.</summary>
    static object WallDrawerPart(string type, params (string, object)[] fields)
    {
        // GetNestedType with NonPublic finds the private nested class, and Activator needs its
        // parameterless constructor; each pair then sets one field by name.
        object part = System.Activator.CreateInstance(typeof(CH4_WallDrawerMiniGameAnimator).GetNestedType(type, System.Reflection.BindingFlags.NonPublic));
        foreach ((string name, object value) in fields) SetField(part, name, value);
        return part;
    }

    /// <summary>
    /// Turns two move names into values of the drawer's private move enum, one for blocks A and one
    /// for blocks B; Enum.Parse throws on a name the enum lacks.
    /// </summary>
    static object BlockMoves(string a, string b)
    {
        System.Type moves = typeof(CH4_WallDrawerMiniGameAnimator).GetNestedType("CH4_WallDrawerMiniGameAnimatorMoves", System.Reflection.BindingFlags.NonPublic);
        return WallDrawerPart("SelectorPhaseMoves", ("animatorBlockAMove", System.Enum.Parse(moves, a)), ("animatorBlockBMove", System.Enum.Parse(moves, b)));
    }

    /// <summary>
    /// Each lever turns 0 to 90° (down to up) and each selector 0 to 180°. With selector A at phase
    /// 0, lever A up moves A's main selector to SelectorA0 and sets UP on blocks A; lever down
    /// returns it to its default point and sets DOWN. With selector A at phase 1, lever A up moves
    /// it to SelectorA1, and the combination is complete only after lever B is raised too.
    /// </summary>
    [Fact]
    public void WallDrawerLeversMoveTheBlocksBySelectorsAndEndInTheRightCombination()
    {
        Camera camera = Room();
        CH4_WallDrawerMiniGameAnimator drawer = Minigame<CH4_WallDrawerMiniGameAnimator>("WallDrawer");
        Animator blocksA = AnimatorOn("BlocksA"), blocksB = AnimatorOn("BlocksB");
        SetField(drawer, "animatorBlocksA", blocksA);
        SetField(drawer, "animatorBlocksB", blocksB);
        // Selector moves take 0.5 s, so each RunFor(1f) below lets them finish.
        SetField(drawer, "DefaultMovementDurationSelector", 0.5f);
        SetField(drawer, "DefaultMovementDurationSelectorFinish", 0.5f);
        var levers = new Dictionary<string, ActionAnimatorTriggerMovableAngular>();
        var selectorAt = new Dictionary<string, Transform>();
        // down and up are lever phases 0 and 1 with ±0.05; both are immediate triggers on each
        // lever.
        PhaseInfo down = Phase(0f, 0.05f), up = Phase(1f, 0.05f);
        foreach ((string name, float x) in new[] { ("A", -2.5f), ("B", 2.5f) })
        {
            levers[name] = ActiveDial("Lever" + name, new Vector3(x, -2, 0), 90f);
            levers[name].ImmediateTriggers.Add(down);
            levers[name].ImmediateTriggers.Add(up);
            // Selectors share the dictionary under "SelectorA" and "SelectorB" and turn through
            // 180°.
            levers["Selector" + name] = ActiveDial("Selector" + name, new Vector3(x, 2.5f, 0), 180f);
            // The main selector starts at the lever's x, two units back in z, the same place as
            // its default point.
            selectorAt[name] = Point("MainSelector" + name, new Vector3(x, 0, 2));
            SetField(drawer, "lever" + name, WallDrawerPart("LeverInfo", ("angularLever", levers[name]), ("angularSelector", levers["Selector" + name]),
                ("actionObject", levers[name].AnimatedActionObject.ActionObjectCollider), ("selector", levers["Selector" + name].AnimatedActionObject.ActionObjectCollider),
                ("defaultState", down), ("upState", up), ("mainSelector", selectorAt[name]), ("defaultStateSelector", Point("DefaultSelector" + name, new Vector3(x, 0, 2))),
                ("isInDefaultState", true)));
        }
        // The private selectorPhases list is read once and filled in place, so the drawer keeps
        // the same list instance.
        var selectorPhases = (System.Collections.IList)typeof(CH4_WallDrawerMiniGameAnimator).GetField("selectorPhases", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(drawer);
        // Selector phase 0 gives lever A's blocks UP/DOWN and lever B's LEFT/RIGHT; phase 1, added
        // next, gives LEFT/DOWN and UP/UP.
        selectorPhases.Add(WallDrawerPart("SelectorPhaseInfo", ("phaseInfo", Phase(0f, 0.05f)), ("moveToSelectorA", Point("SelectorA0", new Vector3(-3, 0, 2)).gameObject),
            ("moveToSelectorB", Point("SelectorB0", new Vector3(2, 0, 2)).gameObject), ("leverA", BlockMoves("UP", "DOWN")), ("leverB", BlockMoves("LEFT", "RIGHT"))));
        selectorPhases.Add(WallDrawerPart("SelectorPhaseInfo", ("phaseInfo", Phase(1f, 0.05f)), ("moveToSelectorA", Point("SelectorA1", new Vector3(-2, 1, 2)).gameObject),
            ("moveToSelectorB", Point("SelectorB1", new Vector3(3, 1, 2)).gameObject), ("leverA", BlockMoves("LEFT", "DOWN")), ("leverB", BlockMoves("UP", "UP"))));
        Dictionary<string, GameObject> got = MinigameLogic(drawer, "solved");
        Enter(drawer);

        Turn(camera, levers["A"], 90f);   // lever A up with its selector at the first stop
        Host.RunFor(1f);
        // SelectorA0 at (−3, 0, 2) is phase 0's target for selector A.
        Assert.Equal(new Vector3(-3, 0, 2), selectorAt["A"].position);
        Assert.True(blocksA.GetBool("UP"));
        Turn(camera, levers["A"], 0f);   // and back down: the blocks go back
        Host.RunFor(1f);
        // Back at the default point (−2.5, 0, 2).
        Assert.Equal(new Vector3(-2.5f, 0, 2), selectorAt["A"].position);
        Assert.True(blocksA.GetBool("DOWN"));
        Turn(camera, levers["SelectorA"], 180f);
        Turn(camera, levers["A"], 90f);
        Host.RunFor(1f);
        // Selector A at 180° is phase 1, whose target is (−2, 1, 2).
        Assert.Equal(new Vector3(-2, 1, 2), selectorAt["A"].position);
        Assert.True(got["solved"].activeSelf);
        Turn(camera, levers["B"], 90f);
        Host.RunFor(1f);
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>
    /// The knob stays inactive until its current and starting orientation and the line it sits on
    /// are set.
    /// </summary>
    static CH4_PavelBoardKnob Knob(string name, Vector3 position, CH4_PavelBoardKnobOrientationEnum orientation, ActionAnimatorTriggerMovableLinear horizontal, ActionAnimatorTriggerMovableLinear vertical)
    {
        var knobObject = new GameObject(name);
        knobObject.SetActive(false);
        knobObject.transform.position = position;
        knobObject.transform.localScale = Vector3.one * 0.5f;   // its own sphere collider (radius 0.5) reaches 0.25
        CH4_PavelBoardKnob knob = knobObject.AddComponent<CH4_PavelBoardKnob>();
        knob.Orientation = knob.StartingOrientation = orientation;
        knob.HorizontalOrientationLine = horizontal;
        knob.VerticalOrientationLine = vertical;
        knob.FlipAnimationTime = 0.2f;
        knobObject.SetActive(true);
        return knob;
    }

    /// <summary>
    /// The piece runs on two lines joined at (0, −2): H from (−4.5, −2) to (0, −2) and V up to (0,
    /// 3). H's end (phase 1) leads to V's start and V's start back to H's end. A horizontal knob on
    /// H lets the piece pass and turns vertical, after which it blocks the way back; the game ends
    /// with the piece at V's top, phase 1.
    /// </summary>
    [Fact]
    public void PavelBoardKnobsLetThePieceThroughFlippingOrBlockItAndTheFinalLineEndsIt()
    {
        Camera camera = Room();
        Ch4_PavelBoardMiniGameActionAnimator board = Minigame<Ch4_PavelBoardMiniGameActionAnimator>("PavelBoard");
        ActionObject piece = HandleAt("Piece", new Vector3(-4.5f, -2, 0));
        piece.RecieverAnimators.Add(board);
        ActionAnimatorTriggerMovableLinear h = Line("H", new Vector3(-4.5f, -2, 0), new Vector3(0, -2, 0), piece, false);
        // Phase 0 on H puts the piece at (−4.5, −2).
        h.InitPhase = 0f;
        ActionAnimatorTriggerMovableLinear v = Line("V", new Vector3(0, -2, 0), new Vector3(0, 3, 0), null, false);
        v.InitObjectPositionOnStartUp = false;   // only the starting line places the piece
        h.gameObject.SetActive(true);
        v.gameObject.SetActive(true);
        var pathObject = new GameObject("Board");
        pathObject.SetActive(false);
        var path = pathObject.AddComponent<ActionAnimatorMultiLinear>();
        path.AnimatedActionObject = piece;
        path.StartingLineID = "H";
        // Each line exits at its joined end, within ±0.05, to the other line's matching end with
        // no tolerance.
        path.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = h, uniqueID = "H", neighbors = { "V" },
            exitAreas = { new MultiLinerarExitAreaDesc { phaseInfo = Phase(1f, 0.05f), exitTo = v, exitToPhase = Phase(0f, 0f) } } });
        path.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = v, uniqueID = "V", neighbors = { "H" },
            exitAreas = { new MultiLinerarExitAreaDesc { phaseInfo = Phase(0f, 0.05f), exitTo = h, exitToPhase = Phase(1f, 0f) } } });
        pathObject.SetActive(true);
        board.BoardMultilinear = path;
        board.FinalLinearAnimator = v;
        // V at phase 1 ± 0.05, the point (0, 3), is the finish.
        board.FinalAnimatorPhase = Phase(1f, 0.05f);
        board.MainActionObject = piece;
        // The reset point copies where the piece stands now, H's start.
        board.StartingMainObjectPosition = Point("PieceStart", piece.transform.position).gameObject;
        // The collider reference and the reset button sit below the play area at z = 3.
        board.MainActionObjectColliderReference = Box("PieceColliderReference", new Vector3(0, -4.5f, 3), Vector3.one);
        board.ResetBtnCollider = Box("ResetButton", new Vector3(4, -4.5f, 3), Vector3.one);
        CH4_PavelBoardKnob passing = Knob("KnobOnH", new Vector3(-2.25f, -2, 0), CH4_PavelBoardKnobOrientationEnum.Horizontal, h, null);
        CH4_PavelBoardKnob onFinalLine = Knob("KnobOnV", new Vector3(0, 0.5f, 0), CH4_PavelBoardKnobOrientationEnum.Vertical, null, v);
        board.KnobDescriptors.Add(new CH4_PavelBoardKnobDesc { Knob = passing });
        board.KnobDescriptors.Add(new CH4_PavelBoardKnobDesc { Knob = onFinalLine });
        piece.gameObject.SetActive(true);
        Dictionary<string, GameObject> got = MinigameLogic(board, "solved");
        Enter(board);

        // Along H through the knob at x = −2.25, then onto V; the piece ends at (0, −1), which is
        // phase (−1 − (−2)) / 5 = 0.2 on V, short of the finish.
        Drag(camera, new Vector3(-4.5f, -2, -0.5f), new Vector3(0, -2, -0.5f), 30);
        Move(camera, new Vector3(0, -2, -0.5f), new Vector3(0, -1, -0.5f), 5);
        // One frame with the finger still down before it is lifted.
        Host.Frame();
        Lift(camera, new Vector3(0, -1, -0.5f));
        Near(new Vector3(0, -1, 0), piece.transform.position);
        Assert.Equal(CH4_PavelBoardKnobOrientationEnum.Vertical, passing.Orientation);   // passed and flipped
        Assert.True(got["solved"].activeSelf);

        // The same finger goes back down V and left along H, where the now vertical knob stops the
        // piece between x = −1.6 and −1.2.
        Drag(camera, new Vector3(0, -1, -0.5f), new Vector3(0, -2, -0.5f), 5);
        Move(camera, new Vector3(0, -2, -0.5f), new Vector3(-4.5f, -2, -0.5f), 30);
        Host.Frame();
        Assert.InRange(piece.transform.position.x, -1.6f, -1.2f);   // the flipped knob blocks the way back
        // Right again and up to (0, 3): the piece passes the vertical knob on V, which turns
        // horizontal, and reaching V's end sends the solved signal.
        Move(camera, new Vector3(-4.5f, -2, -0.5f), new Vector3(0, -2, -0.5f), 30);
        Move(camera, new Vector3(0, -2, -0.5f), new Vector3(0, 3, -0.5f), 30);
        Host.Frame();
        Lift(camera, new Vector3(0, 3, -0.5f));
        Near(new Vector3(0, 3, 0), piece.transform.position);
        Assert.Equal(CH4_PavelBoardKnobOrientationEnum.Horizontal, onFinalLine.Orientation);
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>
    /// Three lines: A from (−4, 0) to (−1, 0), B from (1, 0) to (4, 0), and C from (−3, 2) to (−3,
    /// 4). The first lock piece starts at A's start and the second at C's end. Turning the top disc
    /// from 0 to 180° carries a piece from A's end to B's start, since a half turn about the origin
    /// maps (−1, 0) to (1, 0). The game ends with a piece at B's end and none at C's end.
    /// </summary>
    [Fact]
    public void TankLockDiscsCarryTheLockPiecesBetweenLinesAndItEndsWhenTheFinishConditionsHoldAndNoWrongOne()
    {
        Camera camera = Room();
        CH4_TankLockMiniGameActionAnimator tank = Minigame<CH4_TankLockMiniGameActionAnimator>("TankLock");
        tank.MinigameRoot = new GameObject("TankLockRoot");
        ActionObject first = HandleAt("FirstLock", new Vector3(-4, 0, 0)), second = HandleAt("SecondLock", new Vector3(-3, 4, 0));
        var pathsObject = new GameObject("Paths");
        pathsObject.SetActive(false);
        var paths = pathsObject.AddComponent<ActionAnimatorMultiLinearMultiActionObject>();
        paths.observingActionObject = false;
        paths.StartingLineID = "A";
        paths.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = Line("A", new Vector3(-4, 0, 0), new Vector3(-1, 0, 0), null), uniqueID = "A" });
        paths.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = Line("B", new Vector3(1, 0, 0), new Vector3(4, 0, 0), null), uniqueID = "B" });
        paths.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = Line("C", new Vector3(-3, 2, 0), new Vector3(-3, 4, 0), null), uniqueID = "C" });
        // initPhase 0 and 1 place the pieces at (−4, 0) and (−3, 4).
        paths.mulLinearObjects.Add(new ActionAnimatorMultiLinearMultiActionObject.MutliLinearActionObject { actionObject = first, startingLine = "A", initPhase = Phase(0f, 0) });
        paths.mulLinearObjects.Add(new ActionAnimatorMultiLinearMultiActionObject.MutliLinearActionObject { actionObject = second, startingLine = "C", initPhase = Phase(1f, 0) });
        pathsObject.SetActive(true);
        tank.MultiLinearMultiObject = paths;
        tank.MovingLocksList.AddRange(new[] { first, second });
        // the top disc at the origin: at 0 degrees it holds the end of line A, turned half round it brings it to the start of line B
        ActionAnimatorTriggerMovableAngular top = Dial("TopDisc", Vector3.zero), mid = Dial("MidDisc", new Vector3(3, -3.5f, 0)), bot = Dial("BotDisc", new Vector3(-3, -3.5f, 0));
        // The discs come from Dial, not ActiveDial: their handles report to the tank, added in the
        // loop below.
        tank.DisctTopAnimator = top; tank.DisctMidAnimator = mid; tank.DisctBotAnimator = bot;
        tank.DisctTopActionObject = top.AnimatedActionObject; tank.DisctMidActionObject = mid.AnimatedActionObject; tank.DisctBotActionObject = bot.AnimatedActionObject;
        // Each disc's root is its pivot object.
        tank.DisctTopRoot = top.AnimationPivot.gameObject; tank.DisctMidRoot = mid.AnimationPivot.gameObject; tank.DisctBotRoot = bot.AnimationPivot.gameObject;
        // The top disc's snap stops are phases 0 and 0.5, each with range 0.2.
        tank.TopDiscDefaultSnaps.AddRange(new[] { Phase(0f, 0.2f), Phase(0.5f, 0.2f) });
        // A variation ties a disc phase to a spot on a line: the top disc at phase 0 holds A's
        // end, at 0.5 B's start.
        tank.TopDiscVariations.Add(new CH4_TankLockMiniGameActionAnimator.DiscVariation { DefinitionOfPosition = new List<PhaseInfo> { Phase(0f, 0.02f) }, SpecificPhaseOnLine = Phase(1f, 0.02f), NameOfLineFromMultilinear = "A" });
        tank.TopDiscVariations.Add(new CH4_TankLockMiniGameActionAnimator.DiscVariation { DefinitionOfPosition = new List<PhaseInfo> { Phase(0.5f, 0.02f) }, SpecificPhaseOnLine = Phase(0f, 0.02f), NameOfLineFromMultilinear = "B" });
        // Finish needs a piece at B's end; a piece at C's end counts as wrong.
        tank.FinishConditons.Add(new CH4_TankLockMiniGameActionAnimator.FinishCondition { LineFromMultilinear = "B", WhereOnLine = Phase(1f, 0.02f) });
        tank.FinishConditonsWrong.Add(new CH4_TankLockMiniGameActionAnimator.FinishCondition { LineFromMultilinear = "C", WhereOnLine = Phase(1f, 0.02f) });
        foreach (ActionObject part in new[] { first, second, top.AnimatedActionObject, mid.AnimatedActionObject, bot.AnimatedActionObject })
        {
            part.RecieverAnimators.Add(tank);
            part.gameObject.SetActive(true);
        }
        foreach (ActionAnimatorTriggerMovableAngular disc in new[] { top, mid, bot }) disc.gameObject.SetActive(true);
        Dictionary<string, GameObject> got = MinigameLogic(tank, "solved");
        Enter(tank);

        // The first piece is dragged along A to its end (−1, 0), the spot the top disc holds at
        // phase 0.
        DragAndLift(camera, new Vector3(-4, 0, -0.5f), new Vector3(-1, 0, -0.5f));
        Near(new Vector3(-1, 0, 0), first.transform.position);
        Turn(camera, top, 180f);
        Near(new Vector3(1, 0, 0), first.transform.position);
        // The multi-object animator records B as the first piece's current line.
        Assert.Equal("B", paths.mulLinearObjects[0].LastLine);
        DragAndLift(camera, new Vector3(1, 0, -0.5f), new Vector3(4, 0, -0.5f));
        Near(new Vector3(4, 0, 0), first.transform.position);
        Assert.True(got["solved"].activeSelf);   // the second lock still stands where it must not
        DragAndLift(camera, new Vector3(-3, 4, -0.5f), new Vector3(-3, 2, -0.5f));
        Assert.False(got["solved"].activeSelf);

        // disk s kusom zámku zastavený na fáze bez variácie: ďalšie uchopenie disku nič nepohne a nič nezlyhá
        DragAndLift(camera, new Vector3(4, 0, -0.5f), new Vector3(1, 0, -0.5f));
        // From B's start (1, 0), a further 90° carries the piece to (0, 1) and leaves the disc at
        // 270 / 360 = 0.75, outside both snap ranges (0 ± 0.2 and 0.5 ± 0.2) and matching no
        // variation.
        Turn(camera, top, 270f);
        Assert.Equal(0.75f, top.CurrentPhase, 2);
        Near(new Vector3(0, 1, 0), first.transform.position);
        // Turning again from there logs no error, and the disc stays at 0.75.
        Assert.Empty(LoggedErrors(() => Turn(camera, top, 360f)));
        Assert.Equal(0.75f, top.CurrentPhase, 2);
    }
}
