/*
 * Plays chapter 1 and 2 minigames through simulated touches on a camera in a test room. Most tests
 * build the minigame component, its handles, animators and descriptors in code, then wire a logic
 * handler to it and send "enter". They then drag, tap and lift at world points, reading results
 * from descriptor fields and from markers that stay active until their signal arrives. Objects are
 * mostly kept inactive while their components are set up, so Unity runs Awake and OnEnable on the
 * finished setup. The local helpers build spinners, knobs, tracks, cross tiles and globe
 * positions; scene and input helpers come from InputTests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static InputTests;

/// <summary>The minigames of chapters 1 and 2, entered by the minigame node and played as the player does.</summary>
public class Minigames12Tests : EngineTest
{
    /// <summary>The minigame's logic handler: "enter"/"exit" run the minigame node; each listed signal, when it comes, deactivates its marker.</summary>
    static Dictionary<string, GameObject> MinigameLogic(Base_MG_ActionAnimator minigame, params string[] signals)
    {
        // A new, empty LogicGraph is made on each call and both Enter and Exit are passed, so
        // every test gets a graph of its own.
        return InputTests.MinigameLogic(minigame, ScriptableObject.CreateInstance<LogicGraph>(), new[] { MinigameOperationEnum.Enter, MinigameOperationEnum.Exit }, signals);
    }

    static void Signal(Base_MG_ActionAnimator minigame, string signal)
    {
        LogicHandler.SendSignalToLogicHandler(minigame.MgEndLogicHandlerID, signal);
        // One frame passes after the signal, so callers read the minigame's state a frame later.
        Host.Frame();
    }

    /// <summary>An inertia that stops a let-go animator in one frame.</summary>
    static NormalizedXYCurve StopAtOnce()
    {
        // AnimationCurve.Linear(0, 1, 1, 1) is flat at 1 over 0 to 1; Spinner's inertia, by
        // contrast, is flat at 0 with 0 as its last argument.
        return new NormalizedXYCurve(AnimationCurve.Linear(0, 1, 1, 1), 1, 1e6f);
    }

    [Fact]
    public void HexTowersMovesHexesOnlyOntoLargerOnesAndEndsWhenOneTowerHoldsThemAll()
    {
        Camera camera = Room();
        CH2_HexTowers_MG_ActionAnimator towers = Minigame<CH2_HexTowers_MG_ActionAnimator>("HexTowers");
        var big = new CH2_HexTowers_MG_HexDesc { HexGameObject = new GameObject("Big"), HexSize = 2 };
        var small = new CH2_HexTowers_MG_HexDesc { HexGameObject = new GameObject("Small"), HexSize = 1 };
        // The towers stand at x = -2, 0 and 2, and a tower's level n point is at (x, n, -0.5), so
        // each hex is expected one unit higher for every hex beneath it.
        var x = new[] { -2f, 0f, 2f };
        for (int i = 0; i < 3; i++)
        {
            ActionObject towerObject = HandleAt("Tower" + i, new Vector3(x[i], 0, 0));
            towerObject.RecieverAnimators.Add(towers);
            // Only the third tower, at x = 2, gets a finish count: 2, the number of hexes in the
            // game. The other two get -1.
            var tower = new CH2_HexTowers_MG_TowerDesc { TowerActionObject = towerObject, NumberOfHexesForFinishGame = i == 2 ? 2 : -1 };
            for (int level = 0; level < 2; level++) tower.PositionsFromBase.Add(Point("Tower" + i + "Level" + level, new Vector3(x[i], level, -0.5f)).gameObject);
            towers.AllTowers.Add(tower);
            towerObject.gameObject.SetActive(true);
        }
        // Big is pushed before small. The test expects small to be taken first from this tower,
        // and big to be next in its TowerQueue once small has gone.
        towers.AllTowers[0].InitPushOnTower.AddRange(new[] { big, small });
        Dictionary<string, GameObject> got = MinigameLogic(towers, "solved");
        towers.gameObject.SetActive(true);
        Host.Frame();
        Signal(towers, "enter");
        // A, B and C are the level-0 points of the three towers; every drag below starts and ends
        // at one of them.
        Vector3 A = new Vector3(-2, 0, -0.5f), B = new Vector3(0, 0, -0.5f), C = new Vector3(2, 0, -0.5f);

        // Small moves to the empty middle tower and rests on its level-0 point.
        DragAndLift(camera, A, B);
        Assert.Equal(new Vector3(0, 0, -0.5f), small.HexGameObject.transform.position);
        DragAndLift(camera, A, B);   // the big one never on the small one: it goes back
        Assert.Equal(new Vector3(-2, 0, -0.5f), big.HexGameObject.transform.position);
        Assert.Same(big, towers.AllTowers[0].TowerQueue.Peek());
        // Big goes onto the empty third tower. One hex there is fewer than its finish count of 2,
        // so the solved marker stays active.
        DragAndLift(camera, A, C);
        Assert.True(got["solved"].activeSelf);
        // Small onto big makes 2 hexes on the third tower. Small sits on level 1 (y = 1), and
        // "solved" arrives.
        DragAndLift(camera, B, C);
        Assert.Equal(new Vector3(2, 1, -0.5f), small.HexGameObject.transform.position);
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>A looped angular animator turning a pivot about z (0 to 360 degrees), with no inertia: set spinning, it spins on.</summary>
    static ActionAnimatorTriggerMovableAngular Spinner(string name, ActionObject actionObject, Transform pivot, float initPhase)
    {
        // Built inactive, so every animator field is set before SetActive(true) starts it.
        var spinnerObject = new GameObject(name);
        spinnerObject.SetActive(false);
        var spinner = spinnerObject.AddComponent<ActionAnimatorTriggerMovableAngular>();
        spinner.AnimatedActionObject = actionObject;
        spinner.AnimationPivot = pivot;
        spinner.UpType = AngularUpTypeEnum.UpIs_Z;
        spinner.EndAngle = 360f;
        spinner.Looped = true;
        spinner.InitPhase = initPhase;
        var data = FastTurning();
        data.Inertia = new NormalizedXYCurve(AnimationCurve.Linear(0, 0, 1, 0), 1, 0);
        // MovableAngular and MovableSimple share one data object. A later change through either
        // one affects both, as when Knob sets Inertia through MovableSimple.
        spinner.AnimatorData_MovableAngular = data;
        spinner.AnimatorData_MovableSimple = data;
        spinnerObject.SetActive(true);
        return spinner;
    }

    /// <summary>
    /// A touch that begins and ends at one point, with no move between.
    /// </summary>
    static void Tap(Camera camera, Vector3 at)
    {
        Touches(At(camera, 0, at, TouchPhase.Began));
        Lift(camera, at);
    }

    [Fact]
    public void CabinetGearsEndWhenEveryStoppedRingWaitsInACorrectPhase()
    {
        Camera camera = Room();
        CH2_CabinetGears_MG_ActionAnimator gears = Minigame<CH2_CabinetGears_MG_ActionAnimator>("CabinetGears");
        // A new list replaces the component's own, so only the two rings built below take part.
        gears.RingDescriptors = new List<CH2_CabinetGears_MG_RingDesc>();
        // The rings at x = -2 and 2 start at phases 0 and 0.1. Each counts as correct at 0.5 and
        // 0.7 respectively, with 0.04 passed to Phase as the width.
        var centres = new[] { new Vector3(-2, 0, 0), new Vector3(2, 0, 0) };
        float[] initPhases = { 0f, 0.1f }, correct = { 0.5f, 0.7f };
        for (int i = 0; i < 2; i++)
        {
            var pivot = new GameObject("Ring" + i + "Pivot").transform;
            pivot.position = centres[i];
            ActionObject ringObject = Handle("Ring" + i);
            ringObject.transform.SetParent(pivot, false);
            ringObject.RecieverAnimators.Add(gears);
            // Ring colliders start disabled. The asserts after "enter" and "exit" expect the
            // minigame to turn the first one on and then off again.
            ringObject.GetComponent<BoxCollider>().enabled = false;
            ringObject.gameObject.SetActive(true);
            var ring = new CH2_CabinetGears_MG_RingDesc
            {
                RingActionObject = ringObject,
                RingActionObjectCollider = ringObject.GetComponent<BoxCollider>(),
                RingAngularAnimator = Spinner("Ring" + i, ringObject, pivot, initPhases[i]),
            };
            ring.RingCorrectPositions.Add(Phase(correct[i], 0.04f));
            gears.RingDescriptors.Add(ring);
        }
        Dictionary<string, GameObject> got = MinigameLogic(gears, "solved");
        gears.gameObject.SetActive(true);
        Host.Frame();
        Signal(gears, "enter");
        Assert.True(gears.RingDescriptors[0].RingActionObjectCollider.enabled);

        // both spin at 60 degrees a second; the first stopped in its place alone is not enough
        Host.RunFor(10f, 1f / 60f, () => gears.RingDescriptors[0].RingAngularAnimator.CurrentPhase >= 0.5f);
        Tap(camera, new Vector3(-2, 0, -0.5f));
        // The tap stops the first ring and it waits. The second ring is still turning, so the
        // solved marker stays active.
        Assert.True(gears.RingDescriptors[0].InWaitingState);
        Assert.True(got["solved"].activeSelf);
        // The stopped phase is kept to check that the waiting ring does not move while the second
        // spins on to 0.7.
        float stopped = gears.RingDescriptors[0].RingAngularAnimator.CurrentPhase;
        Host.RunFor(10f, 1f / 60f, () => gears.RingDescriptors[1].RingAngularAnimator.CurrentPhase >= 0.7f);
        Assert.Equal(stopped, gears.RingDescriptors[0].RingAngularAnimator.CurrentPhase, 2);
        Tap(camera, new Vector3(2, 0, -0.5f));
        // Both rings now wait in their correct phases, so "solved" has been sent.
        Assert.False(got["solved"].activeSelf);

        Signal(gears, "exit");
        Assert.False(gears.RingDescriptors[0].RingActionObjectCollider.enabled);
    }

    [Fact]
    public void ThePhosphorBombThrownAtItsTargetSendsItsSignalAndNotWhenItHitsSomethingElse()
    {
        new GameObject("Managers", typeof(ComponentsManager));
        var graph = ScriptableObject.CreateInstance<LogicGraph>();
        // Lit is the marker for "bomb_hit"; the asserts read it going inactive as the signal's
        // arrival.
        GameObject lit = Marker("Lit");
        var verifier = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
        verifier.CustomSignal = "bomb_hit";
        When(graph, verifier, lit);
        GraphicalLogicHandler logic = Handler("BombLogic", graph);
        // The target is a 3 × 3 × 0.2 box centred at z = 4, with its near face at z = 3.9. The
        // wall is the same box turned to face x and centred at x = 4.
        var target = new GameObject("Target", typeof(BoxCollider));
        target.transform.position = new Vector3(0, 0, 4);
        target.GetComponent<BoxCollider>().size = new Vector3(3, 3, 0.2f);
        var wall = new GameObject("Wall", typeof(BoxCollider));
        wall.transform.position = new Vector3(4, 0, 0);
        wall.GetComponent<BoxCollider>().size = new Vector3(0.2f, 3, 3);

        var bombObject = new GameObject("Bomb");
        bombObject.SetActive(false);
        bombObject.transform.localScale = Vector3.one * 0.2f;
        CH2_PhosphorBomb bomb = bombObject.AddComponent<CH2_PhosphorBomb>();
        // Only this collider is named as the impact that sends the signal; the wall is the other
        // collider the bomb can hit.
        bomb.SendSignalOnThisInpact = target.GetComponent<BoxCollider>();
        bomb.SendSignalLogicHandlerID = logic.CompID;
        bomb.SignalToSend = "bomb_hit";
        bombObject.SetActive(true);
        var spawn = new GameObject("Spawn");
        var thrower = new GameObject("Thrower").AddComponent<CH2_ThrowPhosphorBomb>();
        thrower.SpawnPointAndDirection = spawn;
        thrower.InstantiatedBomb = bomb;
        thrower.ForceValue = 10f;
        Host.Frame();
        // After one frame the bomb is inactive; the test expects it hidden until it is thrown.
        Assert.False(bombObject.activeSelf);

        // Quaternion.Euler(0, 90, 0) turns the forward axis from +z to +x, straight at the wall.
        spawn.transform.rotation = Quaternion.Euler(0, 90, 0);   // towards the wall
        thrower.REFLNODE_FireBomb();
        Assert.True(bombObject.activeSelf);
        // The run ends once the bomb deactivates on impact. Lit still being active then shows that
        // the wall hit sent nothing.
        Host.RunFor(2f, 1f / 60f, () => !bombObject.activeSelf);
        Assert.False(bombObject.activeSelf);
        Assert.True(lit.activeSelf);

        // With the identity rotation the spawn faces +z, towards the target's near face.
        spawn.transform.rotation = Quaternion.identity;   // towards the target
        thrower.REFLNODE_FireBomb();
        Host.RunFor(2f, 1f / 60f, () => !bombObject.activeSelf);
        Assert.False(bombObject.activeSelf);
        Assert.False(lit.activeSelf);
        // The bomb ends between z = 3.5 and 4, at or just before the target's near face at 3.9.
        Assert.InRange(bombObject.transform.position.z, 3.5f, 4f);
    }

    /// <summary>A knob: an angular animator (0 to 720 degrees about z) turning a pivot at the centre, the handle one unit right of it; it stops when let go.</summary>
    static ActionAnimatorTriggerMovableAngular Knob(string name, ActionObject handle, Vector3 centre)
    {
        // The handle is parented keeping its local values, then set one unit along the pivot's x
        // axis. Turning the pivot therefore swings it on a circle of radius 1.
        var pivot = new GameObject(name + "Pivot").transform;
        pivot.position = centre;
        handle.transform.SetParent(pivot, false);
        handle.transform.localPosition = new Vector3(1, 0, 0);
        ActionAnimatorTriggerMovableAngular knob = Spinner(name, handle, pivot, 0f);
        // Spinner's looping is switched off and its range doubled to 720 degrees. Because the data
        // object is shared, setting Inertia through MovableSimple also sets it for MovableAngular.
        knob.Looped = false;
        knob.EndAngle = 720f;
        knob.AnimatorData_MovableSimple.Inertia = StopAtOnce();
        return knob;
    }

    [Fact]
    public void ObscuraInteriorLightRidersMoveByTheKnobsAsTheSelectorChoosesAndEndInTheirSolution()
    {
        Camera camera = Room();
        CH2_ObscuraInteriorLight_MG_ActionAnimator obscura = Minigame<CH2_ObscuraInteriorLight_MG_ActionAnimator>("Obscura");
        // The selector line runs from x = -2 to 2 at y = 2. A drag to x = 1 therefore gives phase
        // (1 + 2) / 4 = 0.75, as asserted below.
        obscura.SelectorActionObject = HandleAt("Selector", new Vector3(0, 2, 0));
        obscura.SelectorLinearAnimator = Line("SelectorLine", new Vector3(-2, 2, 0), new Vector3(2, 2, 0), obscura.SelectorActionObject);
        obscura.SelectorLinearAnimator.AnimatorData_MovableSimple.Inertia = StopAtOnce();
        obscura.KnobLeftActionObject = Handle("KnobLeft");
        // Knob centres at (-3, -2) and (2, -2) put the left handle at (-2, -2) and the right one
        // at (3, -2).
        obscura.KnobLeftAnimator = Knob("KnobLeft", obscura.KnobLeftActionObject, new Vector3(-3, -2, 0));
        obscura.KnobRightActionObject = Handle("KnobRight");
        obscura.KnobRightAnimator = Knob("KnobRight", obscura.KnobRightActionObject, new Vector3(2, -2, 0));
        foreach (ActionObject handle in new[] { obscura.SelectorActionObject, obscura.KnobLeftActionObject, obscura.KnobRightActionObject })
        {
            handle.RecieverAnimators.Add(obscura);
            handle.gameObject.SetActive(true);
        }
        obscura.KnobTurningConstant = 1f;
        var rider = new CH2_ObscuraInteriorLight_MG_RiderDesc { RidersAnimator = AnimatorOn("Rider"), StateName = "Ride", CorrectSolution = Phase(0.9f, 0.1f) };
        // There are two speed bands: around phase 0.25 the left and right speeds are 0.5 and -0.5,
        // and around 0.75 both are 0.5. The selector's phase picks the band.
        rider.PhaseSpeeds.Add(new CH2_ObscuraInteriorLight_MG_SpeedInPhaseDesc { InThisPhase = Phase(0.25f, 0.2f), SpeedWhenLeftKnob = 0.5f, SpeedWhenRightKnob = -0.5f });
        rider.PhaseSpeeds.Add(new CH2_ObscuraInteriorLight_MG_SpeedInPhaseDesc { InThisPhase = Phase(0.75f, 0.2f), SpeedWhenLeftKnob = 0.5f, SpeedWhenRightKnob = 0.5f });
        rider.RidersAnimator.speed = 0f;   // the riders' state is only posed by the knobs
        obscura.Riders.Add(rider);
        Dictionary<string, GameObject> got = MinigameLogic(obscura, "solved");
        obscura.gameObject.SetActive(true);
        Host.Frame();
        Signal(obscura, "enter");

        // with the selector in the middle the knob moves nothing
        DragAndLift(camera, new Vector3(3, -2, -0.5f), new Vector3(2, -1, -0.5f));
        Assert.Equal(90f, obscura.KnobRightAnimator.CurrentAngle, 0);
        Assert.Equal(0.5f, rider.CurrentPhase);
        Assert.True(got["solved"].activeSelf);

        DragAndLift(camera, new Vector3(0, 2, -0.5f), new Vector3(1, 2, -0.5f));
        Assert.Equal(0.75f, obscura.SelectorLinearAnimator.CurrentPhase, 2);
        // the left knob turned the same way moves the rider back
        DragAndLift(camera, new Vector3(-2, -2, -0.5f), new Vector3(-2.5f, -1.5f, -0.5f));
        Assert.Equal(0.5f - 45f * 0.5f / 60f, rider.CurrentPhase, 3);
        Assert.True(got["solved"].activeSelf);
        // About (2, -2), the right handle goes from (0, 1) to (-1, 0), another 90 degrees. That
        // gives 0.125 + 90 × 0.5 / 60 = 0.875, within Phase(0.9, 0.1), so "solved" is sent and the
        // animator shows the same normalized time.
        DragAndLift(camera, new Vector3(2, -1, -0.5f), new Vector3(1, -2, -0.5f));
        Assert.Equal(0.125f + 90f * 0.5f / 60f, rider.CurrentPhase, 3);
        Assert.Equal(rider.CurrentPhase, rider.RidersAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime, 3);
        Assert.False(got["solved"].activeSelf);
    }

    [Fact]
    public void LampCrystalsLightTheirRaysInAChainAndEndWhenAllAreTurnedIntoPlace()
    {
        Camera camera = Room();
        CH1_LampCrystals_MG_ActionAnimator crystals = Minigame<CH1_LampCrystals_MG_ActionAnimator>("LampCrystals");
        // Centres at x = -3 and 1 put the handles at x = -2 and 2. A correct phase of 0.125 on a
        // 720-degree knob is 0.125 × 720 = 90 degrees.
        var centres = new[] { new Vector3(-3, 0, 0), new Vector3(1, 0, 0) };
        for (int i = 0; i < 2; i++)
        {
            ActionObject handle = Handle("Crystal" + i);
            var crystal = new CH1_LampCrystals_MG_CrystalDesc
            {
                CrystalActionObject = handle,
                CrystalAngularAnim = Knob("Crystal" + i, handle, centres[i]),
                CorrectCrystalPosition = Phase(0.125f, 0.02f),   // 90 degrees
                NotCorrectRay = new GameObject("Crystal" + i + "BrokenRay"),
            };
            crystal.CorrectRay.Add(new GameObject("Crystal" + i + "Ray"));
            crystals.CrystalDescriptors.Add(crystal);
            handle.RecieverAnimators.Add(crystals);
            handle.gameObject.SetActive(true);
        }
        Dictionary<string, GameObject> got = MinigameLogic(crystals, "solved");
        crystals.gameObject.SetActive(true);
        Host.Frame();
        Signal(crystals, "enter");
        CH1_LampCrystals_MG_CrystalDesc first = crystals.CrystalDescriptors[0], second = crystals.CrystalDescriptors[1];

        // the second in place: the ray still stops at the first
        DragAndLift(camera, new Vector3(2, 0, -0.5f), new Vector3(1, 1, -0.5f));
        // A short run before the knob angle and the rays are read.
        Host.RunFor(0.2f);
        Assert.Equal(90f, second.CrystalAngularAnim.CurrentAngle, 0);
        // The first crystal is still at 0, so only its broken ray shows and nothing reaches the
        // second.
        Assert.True(first.NotCorrectRay.activeSelf);
        Assert.False(first.CorrectRay[0].activeSelf || second.CorrectRay[0].activeSelf || second.NotCorrectRay.activeSelf);
        Assert.True(got["solved"].activeSelf);

        // Turning the first crystal by 90 degrees as well lights both correct rays and sends
        // "solved".
        DragAndLift(camera, new Vector3(-2, 0, -0.5f), new Vector3(-3, 1, -0.5f));
        Host.RunFor(0.2f);
        Assert.True(first.CorrectRay[0].activeSelf && second.CorrectRay[0].activeSelf);
        Assert.False(first.NotCorrectRay.activeSelf);
        Assert.False(got["solved"].activeSelf);
    }

    [Fact]
    public void BustHelmDiscCarriesPiecesBetweenSlotsAndEndsWhenEverySlotHoldsItsPiece()
    {
        Camera camera = Room();
        CH1_BustHelmDisc_MG_ActionAnimator bust = Minigame<CH1_BustHelmDisc_MG_ActionAnimator>("BustHelmDisc");
        bust.DiscActionObject = Handle("Disc");
        bust.DiscAnimator = Knob("Disc", bust.DiscActionObject, Vector3.zero);
        bust.DiscAnimator.EndAngle = 180f;
        // The disc handle moves from Knob's (1, 0) to 1.5 below the centre. At 90 and 180 degrees
        // it sits at (1.5, 0) and (0, 1.5), the points dragged below.
        bust.DiscActionObject.transform.localPosition = new Vector3(0, -1.5f, 0);
        bust.DiscRoot = bust.DiscAnimator.AnimationPivot;
        bust.TilesRoot = new GameObject("Tiles").transform;
        // the slot line runs on the disc, from its slot (phase 0) out to the outskirt slot it faces (phase 1)
        bust.DiscSlotAnimator = Line("DiscSlot", new Vector3(1, 0, 0), new Vector3(3, 0, 0), null, false);
        // The slot line's ends are parented keeping world positions, so they turn with the disc.
        // It runs from (1, 0) to (3, 0) at 0 degrees, from (0, 1) to (0, 3) at 90, and from (-1,
        // 0) to (-3, 0) at 180.
        bust.DiscSlotAnimator.StartObject.SetParent(bust.DiscRoot);
        bust.DiscSlotAnimator.EndObject.SetParent(bust.DiscRoot);
        bust.DiscSlotAnimator.AnimatorData_MovableSimple.Inertia = StopAtOnce();
        bust.DiscSlotTriggerStartPhase = Phase(0f, 0.05f);
        bust.DiscSlotTriggerEndPhase = Phase(1f, 0.05f);
        bust.DiscSlotAnimator.OrdinaryTriggers.AddRange(new[] { bust.DiscSlotTriggerStartPhase, bust.DiscSlotTriggerEndPhase });
        bust.DiscSlotAnimator.gameObject.SetActive(true);
        // A starts on the 0-degree slot's point (3, 0), and B on the 90-degree slot's point (0,
        // 3).
        ActionObject a = HandleAt("PieceA", new Vector3(3, 0, 0)), b = HandleAt("PieceB", new Vector3(0, 3, 0));
        foreach (ActionObject handle in new[] { bust.DiscActionObject, a, b })
        {
            handle.RecieverAnimators.Add(bust);
            handle.gameObject.SetActive(true);
        }
        a.transform.SetParent(bust.TilesRoot);
        b.transform.SetParent(bust.TilesRoot);
        // slots at 0, 90 and 180 degrees: A and B start one slot short of their places
        bust.OutskirtSlots.Add(new CH1_BustHelmDisc_MG_SlotDesc { DiscPhaseInfo = Phase(0f, 0.05f), ActionObjectInSlot = a });
        // Slot 1 starts with B and wants A; slot 2 is empty and wants B. So B must go from slot 1
        // to slot 2, and A from slot 0 to slot 1.
        bust.OutskirtSlots.Add(new CH1_BustHelmDisc_MG_SlotDesc { DiscPhaseInfo = Phase(0.5f, 0.05f), ActionObjectInSlot = b, ActionObjectCorrect = a });
        bust.OutskirtSlots.Add(new CH1_BustHelmDisc_MG_SlotDesc { DiscPhaseInfo = Phase(1f, 0.05f), ActionObjectCorrect = b });
        Dictionary<string, GameObject> got = MinigameLogic(bust, "solved");
        bust.gameObject.SetActive(true);
        Host.Frame();
        Signal(bust, "enter");
        Vector3 handleAt0 = new Vector3(0, -1.5f, -0.5f), handleAt90 = new Vector3(1.5f, 0, -0.5f), handleAt180 = new Vector3(0, 1.5f, -0.5f);

        DragAndLift(camera, handleAt0, handleAt90);
        Assert.Equal(90f, bust.DiscAnimator.CurrentAngle, 1);
        // At 90 degrees B is drawn in from (0, 3) to (0, 1) and becomes a child of DiscRoot, so it
        // rides the next turn.
        DragAndLift(camera, new Vector3(0, 3, -0.5f), new Vector3(0, 1, -0.5f));
        Assert.Same(b, bust.ActionObjectInDiscSlot);
        Assert.Same(bust.DiscRoot, b.transform.parent);
        DragAndLift(camera, handleAt90, handleAt180);
        // After the second quarter turn, B is at (-1, 0), where the disc's end of the slot line
        // now lies.
        Near(new Vector3(-1, 0, 0), b.transform.position);
        DragAndLift(camera, new Vector3(-1, 0, -0.5f), new Vector3(-3, 0, -0.5f));
        Assert.Same(b, bust.OutskirtSlots[2].ActionObjectInSlot);
        // B is in its slot but A is not yet, so the solved marker stays active.
        Assert.True(got["solved"].activeSelf);

        // The disc goes back to 0 degrees in two quarter drags. A single straight drag from (0,
        // 1.5) to (0, -1.5) would pass over the pivot.
        DragAndLift(camera, handleAt180, handleAt90);
        DragAndLift(camera, handleAt90, handleAt0);
        DragAndLift(camera, new Vector3(3, 0, -0.5f), new Vector3(1, 0, -0.5f));
        Assert.Same(a, bust.ActionObjectInDiscSlot);
        DragAndLift(camera, handleAt0, handleAt90);
        // At 90 degrees A is pushed out from (0, 1) to (0, 3) into slot 1. With both pieces in
        // place, "solved" is sent.
        DragAndLift(camera, new Vector3(0, 1, -0.5f), new Vector3(0, 3, -0.5f));
        Assert.Same(a, bust.OutskirtSlots[1].ActionObjectInSlot);
        Near(new Vector3(0, 3, 0), a.transform.position);
        Assert.False(got["solved"].activeSelf);
    }

    static MultiLinerarLineDesignDesc Track(string id, Vector3 start, Vector3 end)
    {
        // Each track starts at phase 0 and stops as soon as it is let go. Its uniqueID is the name
        // other lines use to join it.
        ActionAnimatorTriggerMovableLinear line = Line(id, start, end, null);
        line.InitPhase = 0f;
        line.AnimatorData_MovableSimple.Inertia = StopAtOnce();
        return new MultiLinerarLineDesignDesc { uniqueID = id, linearAnimator = line };
    }

    /// <summary>Joins two lines: leaving one at an end phase goes onto the other at its end phase.</summary>
    static void Join(MultiLinerarLineDesignDesc from, float fromPhase, MultiLinerarLineDesignDesc to, float toPhase)
    {
        from.neighbors.Add(to.uniqueID);
        // Each side gets its own neighbour and exit entry, so the join works in both directions.
        // The leaving window has width 0.05 and the arrival phase width 0.
        from.exitAreas.Add(new MultiLinerarExitAreaDesc { phaseInfo = Phase(fromPhase, 0.05f), exitTo = to.linearAnimator, exitToPhase = Phase(toPhase, 0f) });
        to.neighbors.Add(from.uniqueID);
        to.exitAreas.Add(new MultiLinerarExitAreaDesc { phaseInfo = Phase(toPhase, 0.05f), exitTo = from.linearAnimator, exitToPhase = Phase(fromPhase, 0f) });
    }

    [Fact]
    public void CabinetDiscTurnsAStoredTileToItsPlaceWithTheCorrectAndIncorrectSignals()
    {
        Camera camera = Room();
        CH2_CabinetDisc_MG_ActionAnimator cabinet = Minigame<CH2_CabinetDisc_MG_ActionAnimator>("CabinetDisc");
        // In this test the tile enters at E and leaves at W, with this flag set to false.
        cabinet.TileCanExitOnlyWhereItWasLoaded = false;
        cabinet.TileInSlotMustBeAtLeast = 0.9f;
        cabinet.DiscActionObject = Handle("Disc");
        cabinet.DiscAngularAnimator = Knob("Disc", cabinet.DiscActionObject, Vector3.zero);
        cabinet.DiscAngularAnimator.EndAngle = 180f;
        cabinet.DiscActionObject.transform.localPosition = new Vector3(0, -2, 0);
        cabinet.DiscTransform = cabinet.DiscAngularAnimator.AnimationPivot;
        cabinet.TilesParentTransform = new GameObject("Tiles").transform;
        // tracks lead from outside (phase 0) to the disc's edge, the disc's lines from its edge (phase 0) inwards
        MultiLinerarLineDesignDesc trackE = Track("trackE", new Vector3(5, 0, 0), new Vector3(3, 0, 0)), discE = Track("discE", new Vector3(3, 0, 0), new Vector3(1, 0, 0));
        MultiLinerarLineDesignDesc trackW = Track("trackW", new Vector3(-5, 0, 0), new Vector3(-3, 0, 0)), discW = Track("discW", new Vector3(-3, 0, 0), new Vector3(-1, 0, 0));
        // Each track's inner end (phase 1) meets the disc line's outer end (phase 0): trackE's (3,
        // 0) meets discE's (3, 0), and likewise at x = -3 for the west.
        Join(trackE, 1f, discE, 0f);
        Join(trackW, 1f, discW, 0f);
        var multiObject = new GameObject("Tracks");
        multiObject.SetActive(false);
        cabinet.TilesMultilinearAnimator = multiObject.AddComponent<ActionAnimatorMultiLinear>();
        cabinet.TilesMultilinearAnimator.DesignLines.AddRange(new[] { trackE, discE, trackW, discW });
        cabinet.TilesMultilinearAnimator.StartingLineID = "trackE";
        multiObject.SetActive(true);
        // Position E is the disc at phase 0, using discE and loading from trackE. Position W is
        // the disc at phase 1, or 180 degrees, using discW and trackW. Each track is loaded at
        // phase 1, its end at the disc.
        cabinet.AllDiscPositions.Add(new CH2_CabinetDisc_MG_DiscPositionDesc { DiscPositionID = "E", lineID = "discE", lineIDNextToLoad = "trackE", phaseInfoNextToLoad = Phase(1f, 0f) });
        cabinet.AllDiscPositions[0].DiscPosition.Add(Phase(0f, 0.02f));
        cabinet.AllDiscPositions.Add(new CH2_CabinetDisc_MG_DiscPositionDesc { DiscPositionID = "W", lineID = "discW", lineIDNextToLoad = "trackW", phaseInfoNextToLoad = Phase(1f, 0f) });
        cabinet.AllDiscPositions[1].DiscPosition.Add(Phase(1f, 0.02f));
        ActionObject tileObject = HandleAt("Tile", new Vector3(5, 0, 0));
        tileObject.transform.SetParent(cabinet.TilesParentTransform);
        // CorrectGlobalZAngle 180 matches the half turn the tile makes with the disc. CorrectList
        // puts its place at trackW's phase 0, its outer end at (-5, 0, 0).
        var tile = new CH2_CabinetDisc_MG_TileDesc { TileActionObject = tileObject, LastMultilinearPart = "trackE", StoredInDiscPositionID = string.Empty, CorrectGlobalZAngle = 180, SignalToCorrect = "tile_ok", SignalToInCorrect = "tile_wrong" };
        tile.CorrectList.Add(new CH2_CabinetDisc_MG_TileDesc.CorrectMultilPart { CorrectMultilinearPart = "trackW", CorrectPhaseOnThisPart = Phase(0f, 0.05f) });
        cabinet.AllTiles.Add(tile);
        foreach (ActionObject handle in new[] { cabinet.DiscActionObject, tileObject })
        {
            handle.RecieverAnimators.Add(cabinet);
            handle.gameObject.SetActive(true);
        }
        Dictionary<string, GameObject> got = MinigameLogic(cabinet, "solved", "tile_ok", "tile_wrong");
        cabinet.gameObject.SetActive(true);
        Host.Frame();
        Signal(cabinet, "enter");

        // in along the east track into the disc: stored there
        Drag(camera, new Vector3(5, 0, -0.5f), new Vector3(1, 0, -0.5f), 20);
        Lift(camera, new Vector3(1, 0, -0.5f));
        Assert.Equal("discE", tile.LastMultilinearPart);
        Assert.Equal("E", tile.StoredInDiscPositionID);
        Assert.Same(cabinet.DiscTransform, tileObject.transform.parent);

        // half a turn: the tile comes round to the west, upside down, and goes out along the west track
        Drag(camera, new Vector3(0, -2, -0.5f), new Vector3(2, 0, -0.5f), 10);
        Move(camera, new Vector3(2, 0, -0.5f), new Vector3(0, 2, -0.5f), 10);
        Lift(camera, new Vector3(0, 2, -0.5f));
        Host.RunFor(0.2f);
        Assert.Equal(180f, cabinet.DiscAngularAnimator.CurrentAngle, 1);
        // discE's inner end (1, 0), turned 180 degrees about the origin, is (-1, 0).
        Near(new Vector3(-1, 0, 0), tileObject.transform.position);
        // Both markers are still active here, so neither signal has come yet.
        Assert.True(got["tile_ok"].activeSelf && got["solved"].activeSelf);
        // The drag runs out along discW and onto trackW, to its phase 0 at (-5, 0). That is the
        // tile's correct place, so "tile_ok" and "solved" arrive.
        Drag(camera, new Vector3(-1, 0, -0.5f), new Vector3(-5, 0, -0.5f), 20);
        Lift(camera, new Vector3(-5, 0, -0.5f));
        Assert.Equal("trackW", tile.LastMultilinearPart);
        Near(new Vector3(-5, 0, 0), tileObject.transform.position);
        Assert.False(got["tile_ok"].activeSelf || got["solved"].activeSelf);

        Assert.True(got["tile_wrong"].activeSelf);
        // One unit back to (-4, 0) is trackW's phase 0.5, outside its correct window, so
        // "tile_wrong" arrives.
        DragAndLift(camera, new Vector3(-5, 0, -0.5f), new Vector3(-4, 0, -0.5f));
        Assert.False(got["tile_wrong"].activeSelf);
    }

    /// <summary>A cross tile at a centre, its arms one unit long towards its open edges.</summary>
    static ActionAnimatorCrossTile CrossTile(string name, Transform parent, ActionAnimatorCrossTile.CrossPart startingPart, bool west, bool east, bool north, bool south)
    {
        // Built inactive, so the cross tile's fields and lines are all set before it starts.
        var tileObject = new GameObject(name);
        tileObject.SetActive(false);
        tileObject.transform.SetParent(parent, false);
        var tile = tileObject.AddComponent<ActionAnimatorCrossTile>();
        tile.CenterToSideDistance = 1f;
        tile.WestOpen = west; tile.EastOpen = east; tile.NorthOpen = north; tile.SouthOpen = south;
        tile.StartingCrossPart = startingPart;
        Vector3 c = parent.position;
        // A closed edge gives an arm of length 0. A tile open only to its south has a horizontal
        // line from c to c and a vertical line from c - (0, 1) to c.
        tile.HorizontalLinear = Line(name + "H", c + new Vector3(west ? -1 : 0, 0, 0), c + new Vector3(east ? 1 : 0, 0, 0), null, false);
        tile.VerticalLinear = Line(name + "V", c + new Vector3(0, south ? -1 : 0, 0), c + new Vector3(0, north ? 1 : 0, 0), null, false);
        foreach (ActionAnimatorTriggerMovableLinear line in new[] { tile.HorizontalLinear, tile.VerticalLinear })
        {
            line.InitObjectPositionOnStartUp = false;
            line.AnimatorData_MovableSimple.Inertia = StopAtOnce();
            line.transform.SetParent(tileObject.transform, false);
            line.gameObject.SetActive(true);
        }
        tileObject.SetActive(true);
        return tile;
    }

    [Fact]
    public void LampLabyrinthLetsTheCrystalOntoTheFinalTileOnlyThroughAnOpenEdgeAfterTheTileIsTurned()
    {
        Camera camera = Room();
        CH1_LampLabyrinth_MG_ActionAnimator labyrinth = Minigame<CH1_LampLabyrinth_MG_ActionAnimator>("LampLabyrinth");
        labyrinth.ColumnsCount = 2;
        ActionObject crystal = Handle("Crystal");
        // the start tile leads east; the final tile, open only to its south, must be turned a quarter clockwise to face it
        Transform startRoot = Point("StartTile", Vector3.zero), finalRoot = Point("FinalTile", new Vector3(2, 0, 0));
        var start = new CH1_LampLabyrinth_MG_TileDesc(0) { StaticDummyPosition = startRoot, TileTransformRoot = startRoot };
        start.CrossTile = CrossTile("StartCross", startRoot, ActionAnimatorCrossTile.CrossPart.Horizontal, false, true, false, false);
        var final = new CH1_LampLabyrinth_MG_TileDesc(1) { StaticDummyPosition = finalRoot };
        final.CrossTile = CrossTile("FinalCross", finalRoot, ActionAnimatorCrossTile.CrossPart.Vertical, false, false, false, true);
        // The turner is a child of finalRoot, 0.8 to its right at (2.8, 0). The final cross tile
        // is also a child of finalRoot, so turning the root turns its arms too.
        final.MovableTile = Handle("FinalTurner");
        final.MovableTile.transform.SetParent(finalRoot, false);
        final.MovableTile.transform.localPosition = new Vector3(0.8f, 0, 0);
        // With StartAngle -180 and EndAngle 180, InitPhase 0.5 starts at -180 + 0.5 × 360 = 0
        // degrees, and phase 0.25 is -90. AngleValues map these two phases to CCW0 and CCW3.
        final.MovableTileAngular = Spinner("FinalTurn", final.MovableTile, finalRoot, 0.5f);
        final.MovableTileAngular.Looped = false;
        final.MovableTileAngular.StartAngle = -180f;
        final.MovableTileAngular.EndAngle = 180f;
        final.MovableTileAngular.AnimatorData_MovableSimple.Inertia = StopAtOnce();
        labyrinth.AngleValues.Add(new CH1_LampLabyrinth_MG_AngleVal { Val = CH1_LampLabyrinth_MG_Angle.CCW0, Phase = Phase(0.5f, 0.05f) });
        labyrinth.AngleValues.Add(new CH1_LampLabyrinth_MG_AngleVal { Val = CH1_LampLabyrinth_MG_Angle.CCW3, Phase = Phase(0.25f, 0.05f) });
        labyrinth.Tiles.AddRange(new[] { start, final });
        labyrinth.FinalCrossTile = final.CrossTile;
        foreach (ActionObject handle in new[] { crystal, final.MovableTile })
        {
            handle.RecieverAnimators.Add(labyrinth);
            handle.gameObject.SetActive(true);
        }
        Dictionary<string, GameObject> got = MinigameLogic(labyrinth, "solved");
        labyrinth.gameObject.SetActive(true);
        Host.Frame();
        Signal(labyrinth, "enter");

        // to the start tile's east edge: the final tile's west is closed
        DragAndLift(camera, new Vector3(0, 0, -0.5f), new Vector3(1.2f, 0, -0.5f));
        Near(new Vector3(1, 0, 0), crystal.transform.position);
        Assert.True(got["solved"].activeSelf);

        // About (2, 0) the turner goes from (0.8, 0) to (0, -0.8), 90 degrees clockwise. The final
        // tile's south arm now points west, towards (1, 0).
        DragAndLift(camera, new Vector3(2.8f, 0, -0.5f), new Vector3(2, -0.8f, -0.5f));
        Assert.Equal(-90f, final.MovableTileAngular.CurrentAngle, 1);
        Assert.Equal(CH1_LampLabyrinth_MG_Angle.CCW3, final.CurrentAngle);

        // Drag with no lift: "solved" is checked while the touch is still down, with the crystal
        // at the final tile's centre on its vertical part. The lift follows.
        Drag(camera, new Vector3(1, 0, -0.5f), new Vector3(2, 0, -0.5f));
        Assert.False(got["solved"].activeSelf);
        Assert.Equal(ActionAnimatorCrossTile.CrossPart.Vertical, final.CrossTile.CurrentCrossPart);
        Near(new Vector3(2, 0, 0), crystal.transform.position);
        Lift(camera, new Vector3(2, 0, -0.5f));
    }

    static CH2_GlobeMap_MG_PositionDesc Position(string id, Vector3 at, int soldiers)
    {
        // Each position's tower is the object moved by its multi-linear animator. The animator
        // stays inactive until its lines are filled and the test's loop activates it.
        ActionObject tower = HandleAt(id + "Tower", at);
        var multiObject = new GameObject(id + "Paths");
        multiObject.SetActive(false);
        multiObject.AddComponent<ActionAnimatorMultiLinear>().AnimatedActionObject = tower;
        // The signal name is the id plus "_conquered", matching the marker names the test asks
        // for.
        return new CH2_GlobeMap_MG_PositionDesc { PositionID = id, Start_SoldiersOnThisPosition = soldiers, SignalWhenConquered = id + "_conquered", TowerActionObject = tower, MultiLinearAnimatorOnThisPosition = multiObject.GetComponent<ActionAnimatorMultiLinear>() };
    }

    [Fact]
    public void GlobeMapConquersAlongThePathsResetsToTheCheckPointWhenLostAndReportsEachConquest()
    {
        Camera camera = Room();
        CH2_GlobeMap_MG_ActionAnimator globe = Minigame<CH2_GlobeMap_MG_ActionAnimator>("GlobeMap");
        CH2_GlobeMap_MG_PositionDesc home = Position("home", Vector3.zero, 0), weak = Position("weak", new Vector3(3, 0, 0), 3), strong = Position("strong", new Vector3(0, 3, 0), 30);
        // the paths from home: dragging the home marker to a path's end attacks there; let go, it returns home
        MultiLinerarLineDesignDesc toWeak = Track("weak", Vector3.zero, new Vector3(3, 0, 0)), toStrong = Track("strong", Vector3.zero, new Vector3(0, 3, 0));
        // Both paths start at home (phase 0), so the tower can pass from one to the other there.
        Join(toWeak, 0f, toStrong, 0f);
        foreach (MultiLinerarLineDesignDesc path in new[] { toWeak, toStrong })
        {
            path.linearAnimator.ImmediateTriggers.Add(Phase(1f, 0.05f));
            path.linearAnimator.Snaps.Add(Phase(0f, 1f));
            globe.PathFromTowers.Add(new CH2_GlobeMap_MG_PathDesc { LinPathAnimator = path.linearAnimator, PathFromPositionID = "home", PathToPositionID = path.uniqueID });
        }
        home.MultiLinearAnimatorOnThisPosition.DesignLines.AddRange(new[] { toWeak, toStrong });
        home.MultiLinearAnimatorOnThisPosition.StartingLineID = "weak";
        // the home counter, the weak country's flag and colour, the defeat flag at home
        home.PositionSoldierCounter = new GameObject("HomeCounter").AddComponent<CH2_GlobeMap_MG_Counter>();
        home.PositionSoldierCounter.TurningSpeed = 1000f;
        home.PositionSoldierCounter.right = new GameObject("Ones").transform;
        weak.PositionFlag = new GameObject("WeakFlag").AddComponent<CH2_GlobeMap_MG_Flag>();
        weak.PositionFlag.flag = new GameObject("WeakFlagCloth").transform;
        MeshRenderer countryRenderer = (MeshRenderer)RendererOn("WeakCountry");
        countryRenderer.gameObject.SetActive(false);
        weak.Country = countryRenderer.gameObject.AddComponent<CH2_GlobeMap_MG_Country>();
        // Three separate materials, so Assert.Same can tell which one the country's renderer ends
        // up with.
        weak.Country.ConqueredMapMaterial = new Material((Shader)null);
        weak.Country.NotConqueredMapMaterial = new Material((Shader)null);
        weak.Country.ColoringInProgressMaterial = new Material((Shader)null);
        countryRenderer.gameObject.SetActive(true);
        home.DefeatFlag = RendererOn("HomeDefeatFlag").gameObject.AddComponent<CH2_GlobeMap_MG_DefeatFlag>();
        home.DefeatFlag.defeatFlag = home.DefeatFlag.transform;
        globe.Positions.AddRange(new[] { home, weak, strong });
        foreach (CH2_GlobeMap_MG_PositionDesc position in globe.Positions)
        {
            position.TowerActionObject.RecieverAnimators.Add(globe);
            position.TowerActionObject.gameObject.SetActive(true);
            position.MultiLinearAnimatorOnThisPosition.gameObject.SetActive(true);
        }
        // Levels 0 and 1 equal the list positions, so the later call with 1 picks this second
        // check point whether it takes a level or an index.
        var start = new CH2_GlobeMap_MG_CheckPointDesc { Level = 0, StoredNumberOfSoldiers = 10 };
        start.ConqueredPositions.Add("home");
        start.EnabledPositions.AddRange(new[] { "home", "weak", "strong" });
        var later = new CH2_GlobeMap_MG_CheckPointDesc { Level = 1, StoredNumberOfSoldiers = 40 };
        later.ConqueredPositions.AddRange(new[] { "home", "weak" });
        later.EnabledPositions.AddRange(new[] { "home", "weak", "strong" });
        globe.CheckPoints.AddRange(new[] { start, later });
        Dictionary<string, GameObject> got = MinigameLogic(globe, "weak_conquered", "strong_conquered");
        globe.gameObject.SetActive(true);
        Host.Frame();
        Signal(globe, "enter");
        // Home was built with 0 soldiers, so the 10 is the start check point's stored count.
        Assert.Equal(10, home.SoldiersOnThisPosition);

        // 10 against 3: conquered, the 3 left join: 13 on each of my territories
        Drag(camera, new Vector3(0, 0, -0.5f), new Vector3(3, 0, -0.5f), 10);
        Lift(camera, new Vector3(3, 0, -0.5f));
        Assert.True(weak.Conquered);
        Assert.False(got["weak_conquered"].activeSelf);
        Assert.Equal(13, home.SoldiersOnThisPosition);
        // Two seconds let the tower return home and the counter, flag and country colour settle
        // before they are checked.
        Host.RunFor(2f);
        Near(Vector3.zero, home.TowerActionObject.transform.position);
        Assert.True(Quaternion.Angle(Quaternion.Euler(7 * 32.727272f, 0, 0), home.PositionSoldierCounter.right.localRotation) <= 1f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(weak.PositionFlag.Conquered), weak.PositionFlag.flag.localRotation) <= 1f);
        Assert.Same(weak.Country.ConqueredMapMaterial, countryRenderer.sharedMaterial);

        // 13 against 30: lost, back to the check point
        Drag(camera, new Vector3(0, 0, -0.5f), new Vector3(0, 3, -0.5f), 10);
        Lift(camera, new Vector3(0, 3, -0.5f));
        // 13 is fewer than 30, so the defeat flag shows and both conquests are undone. Home is
        // back to the start check point's 10, and no conquest signal is sent for strong.
        Assert.True(home.DefeatFlag.GetComponent<Renderer>().enabled);
        Assert.False(weak.Conquered || strong.Conquered);
        Assert.Equal(10, home.SoldiersOnThisPosition);
        Assert.True(got["strong_conquered"].activeSelf);
        Host.RunFor(2f);

        // Loads the later check point, with home and weak conquered and its 40 soldiers on weak.
        globe.REFLNODE_SetCheckPointAndResetGame(1);
        Assert.True(weak.Conquered);
        Assert.Equal(40, weak.SoldiersOnThisPosition);
        Drag(camera, new Vector3(0, 0, -0.5f), new Vector3(0, 3, -0.5f), 10);
        Lift(camera, new Vector3(0, 3, -0.5f));
        // 40 against 30 wins, so strong is conquered and its signal is sent.
        Assert.True(strong.Conquered);
        Assert.False(got["strong_conquered"].activeSelf);
    }
}
