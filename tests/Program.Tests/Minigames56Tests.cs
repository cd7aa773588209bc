/*
 * Builds the chapter-5 and chapter-6 minigames from bare GameObjects and plays them with simulated
 * touches. Angular makes every dial, lever, wheel and crank: a pivot at a point with its handle
 * one unit to the right, left inactive until the test has chosen which component the handle
 * reports to; Selector and Lever are its two ready-made shapes. Each test wires fields, publicly
 * or through reflection for private fields and nested types, activates the parts, runs a frame,
 * and only then calls Enter. Turn drags along a circle in about 10° steps and waits a second for
 * snapping, and signal objects from MinigameLogic stay active until their signal arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static InputTests;

/// <summary>The minigames of chapters 5 and 6, entered by the minigame node and played as the player does.</summary>
public class Minigames56Tests : EngineTest
{
    /// <summary>
    /// Unlike the chapter-4 helper, this one only sends "enter" and runs a frame; each test
    /// activates its objects and runs a frame itself first.
    /// </summary>
    static void Enter(Base_MG_ActionAnimator minigame)
    {
        LogicHandler.SendSignalToLogicHandler(minigame.MgEndLogicHandlerID, "enter");
        Host.Frame();
    }

    /// <summary>An angular animator turning a pivot at the given point about z from 0 to endAngle degrees, its handle one unit right of the pivot;
    /// the handle sends its input to the receiver (the animator itself, or the minigame that drives it). Left inactive.</summary>
    static ActionAnimatorTriggerMovableAngular Angular(string name, Vector3 pivotAt, float endAngle, float initPhase, out ActionObject handle)
    {
        // The pivot is new with identity rotation and scale, so the handle at local (1, 0, 0) sits
        // at pivotAt + (1, 0, 0), angle 0 about the pivot.
        var pivot = new GameObject(name + "Pivot");
        pivot.transform.position = pivotAt;
        handle = Handle(name + "Handle");
        handle.transform.SetParent(pivot.transform);
        handle.transform.localPosition = new Vector3(1, 0, 0);
        var animatorObject = new GameObject(name);
        // Inactive while fields are set, as with every part built here.
        animatorObject.SetActive(false);
        var animator = animatorObject.AddComponent<ActionAnimatorTriggerMovableAngular>();
        animator.CompID = NewID(name);
        animator.AnimatedActionObject = handle;
        animator.AnimationPivot = pivot.transform;
        // Rotation about z, with EndAngle degrees as phase 1: a 90° lever at 45° is at phase 0.5.
        animator.UpType = AngularUpTypeEnum.UpIs_Z;
        animator.EndAngle = endAngle;
        animator.InitPhase = initPhase;
        // The returned data gets a minimal snapping movement of 0.01 and serves both data slots.
        var data = FastTurning();
        data.MinimalSnappingMovement = 0.01f;
        animator.AnimatorData_MovableAngular = data;
        animator.AnimatorData_MovableSimple = data;
        return animator;
    }

    /// <summary>Drags a handle on a circle about the centre from one angle to another and lets it go, then lets it snap.</summary>
    static void Turn(Camera camera, Vector3 centre, float from, float to)
    {
        // Touch down at the start angle.
        Touches(At(camera, 0, OnCircle(centre, from), TouchPhase.Began));
        // About one step per 10°, at least two: 0 to 90 gives 9 steps, 0 to 15 gives 2, 90 to 45
        // gives 4.
        int steps = Mathf.Max(2, (int)(Mathf.Abs(to - from) / 10f));
        // Angles are interpolated linearly, so 90 to 360 sweeps through 270° and never takes the
        // shorter way round.
        for (int i = 1; i <= steps; i++) Touches(At(camera, 0, OnCircle(centre, Mathf.Lerp(from, to, (float)i / steps)), TouchPhase.Moved));
        // One frame with the finger still down, then the lift at the end angle.
        Host.Frame();
        Lift(camera, OnCircle(centre, to));
        // A second of play for the release to snap and for any reaction to finish.
        Host.RunFor(1f);
    }

    /// <summary>
    /// Wheel and lever each turn 90° with snaps at 0 and 1 (±0.3). Lock i is selected when the
    /// wheel is at phase i (±0.1) and is correct at value i, so lock 0 is already right and lock 1
    /// needs one pull with the wheel at 1.
    /// </summary>
    [Fact]
    public void WallLockMovesTheLockTheWheelSelectsAndEndsWhenEveryLockIsAtItsValue()
    {
        Camera camera = Room();
        CH6_WallLockMiniGameActionAnimator wallLock = Minigame<CH6_WallLockMiniGameActionAnimator>("WallLock");
        Vector3 wheelAt = new Vector3(-3, 0, 0), leverAt = new Vector3(3, 0, 0);
        ActionAnimatorTriggerMovableAngular wheel = Angular("DoorWheel", wheelAt, 90f, 0f, out ActionObject wheelHandle);
        wheel.Snaps.AddRange(new[] { Phase(0f, 0.3f), Phase(1f, 0.3f) });
        wheelHandle.RecieverAnimators.Add(wheel);
        ActionAnimatorTriggerMovableAngular lever = Angular("Lever", leverAt, 90f, 0f, out ActionObject leverHandle);
        lever.Snaps.AddRange(new[] { Phase(0f, 0.3f), Phase(1f, 0.3f) });
        // The lever's handle reports to the wall lock rather than to the lever animator, while the
        // wheel's handle drives the wheel itself.
        leverHandle.RecieverAnimators.Add(wallLock);
        wallLock.DoorWheelAnimator = wheel;
        wallLock.LeverAnimator = lever;
        wallLock.LeverUpSnap = Phase(0f, 0.3f);   // the lever is up at the start of its way
        var locks = new List<CH6_WallLockMiniGameActionAnimator.VerticalLock>();
        for (int i = 0; i < 2; i++)
        {
            // Phase(i, 0.1f): lock 0 belongs to wheel phase 0 and lock 1 to wheel phase 1.
            locks.Add(new CH6_WallLockMiniGameActionAnimator.VerticalLock { VerLockObject = new GameObject("Lock" + i), CorespondingPhase = Phase(i, 0.1f) });
            locks[i].CorrectPositionValues.Add(i);
        }
        wallLock.AllVerticalLocks.AddRange(locks);
        Dictionary<string, GameObject> got = MinigameLogic(wallLock, "solved");
        foreach (var actionObject in new[] { wheelHandle, leverHandle }) actionObject.gameObject.SetActive(true);
        // Handles first, then the animators and the wall lock, then a frame before Enter.
        foreach (var component in new Component[] { wheel, lever, wallLock }) component.gameObject.SetActive(true);
        Host.Frame();
        Enter(wallLock);

        Turn(camera, leverAt, 0f, 15f);   // pulled only a little: it goes back up and no lock moves
        // 15° is phase 1/6 ≈ 0.17, within 0.3 of the up snap, so the lever returns to 0.
        Assert.Equal(0f, lever.CurrentPhase, 2);
        Assert.Equal(0, locks[0].CurrentPositionVal);
        Turn(camera, wheelAt, 0f, 90f);
        // 90 of 90° is phase 1, selecting lock 1.
        Assert.Equal(1f, wheel.CurrentPhase, 2);
        Assert.True(got["solved"].activeSelf);
        Turn(camera, leverAt, 0f, 90f);
        Assert.Equal(new[] { 0, 1 }, new[] { locks[0].CurrentPositionVal, locks[1].CurrentPositionVal });
        // At value 1 the lock object stands at local x 0.1.
        Assert.Equal(0.1f, locks[1].VerLockObject.transform.localPosition.x, 3);
        Assert.False(got["solved"].activeSelf);

        // koleso medzi zámkami: páka žiadny zámok nevyberie, nič sa nepohne a nič nezlyhá
        Turn(camera, wheelAt, 90f, 45f);
        // 45° is phase 0.5: more than 0.3 from either wheel snap, so the wheel stays there, and
        // more than 0.1 from both lock phases, so no lock is selected.
        Assert.Equal(0.5f, wheel.CurrentPhase, 2);
        Assert.Empty(LoggedErrors(() => Turn(camera, leverAt, 90f, 0f)));
        Assert.Equal(new[] { 0, 1 }, new[] { locks[0].CurrentPositionVal, locks[1].CurrentPositionVal });
    }

    /// <summary>
    /// The selector snaps to right (0), middle (0.5) or left (1) and chooses which segment the two
    /// looped wheels turn: right controls segment 0, left segment 1. Each wheel's turn is added to
    /// the selected segment's z angle, and the game ends when both segments stand at 0°.
    /// </summary>
    [Fact]
    public void Pipe3WheelsTurnTheSegmentsTheSelectorPicksAndEndWhenAllAreAtTheirAngle()
    {
        Camera camera = Room();
        CH6_Pipe3MGActionAnimator pipes = Minigame<CH6_Pipe3MGActionAnimator>("Pipe3");
        Vector3 selectorAt = new Vector3(0, -3, 0), rightAt = new Vector3(3, 0, 0), leftAt = new Vector3(-3, 0, 0);
        // out writes the new handle straight into the minigame's PipeSelector field.
        pipes.PipeSelectorAnimator = Angular("Selector", selectorAt, 90f, 0f, out pipes.PipeSelector);
        pipes.PipeSelectorAnimator.Snaps.AddRange(new[] { Phase(0f, 0.25f), Phase(0.5f, 0.25f), Phase(1f, 0.25f) });
        pipes.PipeSelector.RecieverAnimators.Add(pipes.PipeSelectorAnimator);
        pipes.SelectorRight = Phase(0f, 0.1f);
        pipes.SelectorMid = Phase(0.5f, 0.1f);
        pipes.SelectorLeft = Phase(1f, 0.1f);
        // Snaps at 0, 0.25, 0.5, 0.75 and 1, each ±0.125, so any release settles on a quarter
        // turn.
        for (int i = 0; i <= 4; i++) pipes.AllWheelSnappings.Add(Phase(i / 4f, 0.125f));
        pipes.RightWhellAnimator = Angular("RightWheel", rightAt, 360f, 0f, out pipes.RightWhellActionObject);
        pipes.LeftWhellAnimator = Angular("LeftWheel", leftAt, 360f, 0f, out pipes.LeftWhellActionObject);
        foreach (var wheel in new[] { pipes.RightWhellAnimator, pipes.LeftWhellAnimator })
        {
            wheel.Looped = true;
            wheel.Snaps.AddRange(pipes.AllWheelSnappings);
            wheel.AnimatedActionObject.RecieverAnimators.Add(pipes);
        }
        // Segment 0 starts at 90° and segment 1 at 270°; each needs 0°.
        float[] starts = { 90f, 270f };
        for (int i = 0; i < 2; i++)
        {
            var segment = new GameObject("Segment" + i);
            segment.transform.localRotation = Quaternion.Euler(0, 0, starts[i]);
            pipes.PipeSegments.Add(new CH6_Pipe3MGActionAnimator.PipeSegment { ID = i, SegmentGameObject = segment, CorrectZAngle = 0f });
        }
        pipes.SelectorRightControllingIDs.Add(0);
        pipes.SelectorLeftControllingIDs.Add(1);
        Dictionary<string, GameObject> got = MinigameLogic(pipes, "solved");
        foreach (var animator in new[] { pipes.PipeSelectorAnimator, pipes.RightWhellAnimator, pipes.LeftWhellAnimator })
        {
            animator.AnimatedActionObject.gameObject.SetActive(true);
            animator.gameObject.SetActive(true);
        }
        pipes.gameObject.SetActive(true);
        Host.Frame();
        Enter(pipes);

        Turn(camera, rightAt, 0f, 90f);   // the selector on the right: the right wheel turns the first segment only
        // 90 + 90 = 180 for segment 0, while segment 1 stays at 270.
        Assert.Equal(180f, pipes.PipeSegments[0].SegmentGameObject.transform.localEulerAngles.z, 1);
        Assert.Equal(270f, pipes.PipeSegments[1].SegmentGameObject.transform.localEulerAngles.z, 1);
        // Another 180° brings segment 0 to 360, that is 0, its correct angle.
        Turn(camera, rightAt, 90f, 270f);
        // Selector to 90°, phase 1: left.
        Turn(camera, selectorAt, 0f, 90f);
        Assert.True(got["solved"].activeSelf);
        // The left wheel adds 90 to segment 1's 270, also reaching 0, and the solved signal
        // arrives.
        Turn(camera, leftAt, 0f, 90f);
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>
    /// The pointer is a looped full-turn dial that its own handle drives. After four untouched
    /// seconds SynchronisationSolutionTime still reads 0; after a half turn and 3.5 seconds more
    /// (the turn's own second plus 2.5) it reads 3 and the solved signal has arrived.
    /// </summary>
    [Fact]
    public void TimeSyncEndsOnlyAfterThePointerIsHeldNearTheMovingTargetForTheSyncTime()
    {
        Camera camera = Room();
        CH5_TimeSyncMinigame sync = Minigame<CH5_TimeSyncMinigame>("TimeSync");
        sync.PointerAngularAnimator = Angular("Pointer", Vector3.zero, 360f, 0f, out ActionObject pointer);
        sync.PointerAngularAnimator.Looped = true;
        pointer.RecieverAnimators.Add(sync.PointerAngularAnimator);
        SetField(sync, "TimeSyncDeviceMaterial", new Material((Shader)null));
        SetField(sync, "TimeSyncWindowMaterial", new Material((Shader)null));
        SetField(sync, "PC_ControlSpeed", 0.001f);
        Dictionary<string, GameObject> got = MinigameLogic(sync, "solved");
        pointer.gameObject.SetActive(true);
        sync.PointerAngularAnimator.gameObject.SetActive(true);
        sync.gameObject.SetActive(true);
        Host.Frame();
        Enter(sync);

        Host.RunFor(4f);   // the target starts half a turn away from the pointer
        Assert.Equal(0f, sync.SynchronisationSolutionTime);
        Assert.True(got["solved"].activeSelf);
        Turn(camera, Vector3.zero, 0f, 180f);
        Assert.True(got["solved"].activeSelf);
        Host.RunFor(2.5f);
        Assert.Equal(3f, sync.SynchronisationSolutionTime);
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>
    /// The disc is a looped full turn; the crank turns 90°, snaps back to 0 from anywhere (one snap
    /// at 0 with range 1) and fires an immediate trigger at its end. The first pull turns the disc
    /// 270° while its collider is off, leaving it at 0.75, not a finish phase. From 0.5,
    /// discFinishPI0, a pull ends the game and the disc collider stays off.
    /// </summary>
    [Fact]
    public void AstroCrankPulledWithTheDiscInPhaseEndsTheMinigameAfterTheDiscTurns()
    {
        Camera camera = Room();
        CH5_AstroMiniGameBase astro = Minigame<CH5_AstroMiniGameBase>("Astro");
        Vector3 discAt = new Vector3(-3, 0, 0), crankAt = new Vector3(3, 0, 0);
        ActionAnimatorTriggerMovableAngular disc = Angular("Disc", discAt, 360f, 0f, out ActionObject discHandle);
        disc.Looped = true;
        discHandle.RecieverAnimators.Add(disc);
        ActionAnimatorTriggerMovableAngular crank = Angular("Crank", crankAt, 90f, 0f, out ActionObject crankHandle);
        crank.Snaps.Add(Phase(0f, 1f));
        crank.ImmediateTriggers.Add(Phase(1f, 0.05f));
        crankHandle.RecieverAnimators.Add(crank);
        SetField(astro, "angularAnimatorDisc", disc);
        SetField(astro, "angularAnimatorCrank", crank);
        SetField(astro, "discFinishPI0", Phase(0.5f, 0.05f));
        SetField(astro, "discFinishPI1", Phase(0.25f, 0.05f));
        SetField(astro, "collidersList", new List<Collider> { discHandle.GetComponent<Collider>(), crankHandle.GetComponent<Collider>() });
        Dictionary<string, GameObject> got = MinigameLogic(astro, "solved");
        foreach (var animator in new[] { disc, crank })
        {
            animator.AnimatedActionObject.gameObject.SetActive(true);
            animator.gameObject.SetActive(true);
        }
        astro.gameObject.SetActive(true);
        Host.Frame();
        Enter(astro);

        Turn(camera, crankAt, 0f, 90f);   // out of phase: the disc turns its 270 degrees and the game goes on
        Assert.False(discHandle.GetComponent<Collider>().enabled);
        Host.RunFor(3f);
        Assert.Equal(0.75f, disc.CurrentPhase, 2);
        Assert.True(discHandle.GetComponent<Collider>().enabled);
        Assert.True(got["solved"].activeSelf);
        // From 270° back to 180°: phase 0.5, matching discFinishPI0 within 0.05.
        Turn(camera, discAt, 270f, 180f);
        Turn(camera, crankAt, 0f, 90f);
        Host.RunFor(3f);
        Assert.False(got["solved"].activeSelf);
        Assert.False(discHandle.GetComponent<Collider>().enabled);
    }

    /// <summary>
    /// Two looped discs, each with a selector holding its snap phase, 0.25 for disc 0 and 0.5 for
    /// disc 1, and a crank like the first phase's. The game ends on a pull with every disc at its
    /// snap phase; a pull with one disc unset leaves the discs where they stood.
    /// </summary>
    [Fact]
    public void AstroSecondPhaseEndsWhenTheCrankIsPulledWithEverySelectorDiscSet()
    {
        Camera camera = Room();
        CH5_AstroMiniGameSecondPhaseBase astro = Minigame<CH5_AstroMiniGameSecondPhaseBase>("Astro2");
        Vector3 crankAt = new Vector3(0, -3, 0);
        ActionAnimatorTriggerMovableAngular crank = Angular("Crank", crankAt, 90f, 0f, out ActionObject crankHandle);
        crank.Snaps.Add(Phase(0f, 1f));
        crank.ImmediateTriggers.Add(Phase(1f, 0.05f));
        crankHandle.RecieverAnimators.Add(crank);
        SetField(astro, "angularAnimatorCrank", crank);
        var discsAt = new[] { new Vector3(-3, 0, 0), new Vector3(3, 0, 0) };
        var discs = new List<ActionAnimatorTriggerMovableAngular>();
        var colliders = new List<Collider>();
        // The selector class and the selectorsList field are private, so the test reaches them by
        // reflection and adds to the list the astro already holds.
        var selectorType = typeof(CH5_AstroMiniGameSecondPhaseBase).GetNestedType("CH5_AstroSelector", System.Reflection.BindingFlags.NonPublic);
        var selectors = (System.Collections.IList)typeof(CH5_AstroMiniGameSecondPhaseBase).GetField("selectorsList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(astro);
        for (int i = 0; i < 2; i++)
        {
            discs.Add(Angular("Disc" + i, discsAt[i], 360f, 0f, out ActionObject discHandle));
            discs[i].Looped = true;
            discHandle.RecieverAnimators.Add(discs[i]);
            colliders.Add(discHandle.GetComponent<Collider>());
            object selector = System.Activator.CreateInstance(selectorType);
            SetField(selector, "angularAnimatorDisc", discs[i]);
            // 0.25 × (i + 1): disc 0 must stand at 90°, disc 1 at 180°.
            SetField(selector, "snapPhase", Phase(0.25f * (i + 1), 0.05f));
            SetField(selector, "RotationDefaultAngle", 360f);   // each disc turns a whole round and stays where it was set
            selectors.Add(selector);
        }
        SetField(astro, "collidersList", colliders);
        Dictionary<string, GameObject> got = MinigameLogic(astro, "solved");
        foreach (var animator in new List<ActionAnimatorTriggerMovableAngular>(discs) { crank })
        {
            animator.AnimatedActionObject.gameObject.SetActive(true);
            animator.gameObject.SetActive(true);
        }
        astro.gameObject.SetActive(true);
        Host.Frame();
        Enter(astro);
        astro.REFLNODE_turnOnEvents();   // as the scene's reflection node does

        Turn(camera, discsAt[0], 0f, 90f);
        Turn(camera, crankAt, 0f, 90f);   // the second disc not yet set
        // During the pull the first disc's collider is off; three seconds later it is back and the
        // disc is again at 0.25.
        Assert.False(colliders[0].enabled);
        Host.RunFor(3f);
        Assert.True(colliders[0].enabled);
        Assert.Equal(0.25f, discs[0].CurrentPhase, 2);
        Assert.True(got["solved"].activeSelf);
        // Disc 1 to 180°, phase 0.5, and the next pull ends the game.
        Turn(camera, discsAt[1], 0f, 180f);
        Turn(camera, crankAt, 0f, 90f);
        Host.RunFor(3f);
        Assert.False(got["solved"].activeSelf);
        Assert.False(colliders[1].enabled);
    }

    /// <summary>An angular animator of a quarter turn, snapping at its start, middle and end, that its own handle drives.</summary>
    static ActionAnimatorTriggerMovableAngular Selector(string name, Vector3 at, out ActionObject handle)
    {
        ActionAnimatorTriggerMovableAngular selector = Angular(name, at, 90f, 0f, out handle);
        // Snaps at 0, 0.5 and 1, each ±0.25, cover the whole quarter turn, so a release lands on
        // 0°, 45° or 90°.
        selector.Snaps.AddRange(new[] { Phase(0f, 0.25f), Phase(0.5f, 0.25f), Phase(1f, 0.25f) });
        handle.RecieverAnimators.Add(selector);
        handle.gameObject.SetActive(true);
        selector.gameObject.SetActive(true);
        return selector;
    }

    /// <summary>
    /// Three number selectors each hold two value triples, atStart at phase 0 and atEnd at phase 1,
    /// and three lower selectors must reach phases 1, 1 and 0. The counters follow the column sums
    /// of Val1, Val2 and Val3 over the three selected triples; with Counter3RotationAtTen at 100°
    /// the third counter turns 10° per unit.
    /// </summary>
    [Fact]
    public void RatiosEndOnlyWithTheLowerSelectorsRightAndTheColumnSumsReached()
    {
        Camera camera = Room();
        CH6_RatiosMGActionAnimator ratios = Minigame<CH6_RatiosMGActionAnimator>("Ratios");
        // Row i of each array belongs to number selector i; selector B is never turned, so
        // atEnd[1] is not used here.
        int[][] atStart = { new[] { 1, 1, 1 }, new[] { 1, 1, 2 }, new[] { 1, 1, 1 } }, atEnd = { new[] { 2, 0, 4 }, new[] { 0, 0, 0 }, new[] { 1, 1, 2 } };
        var numbers = new CH6_RatiosMGActionAnimator.NumberSelector[3];
        var lowers = new ActionAnimatorTriggerMovableAngular[3];
        var lowerHandles = new ActionObject[3];
        for (int i = 0; i < 3; i++)
        {
            numbers[i] = new CH6_RatiosMGActionAnimator.NumberSelector();
            // Number selectors on the top row at x = −4, 0 and 4; lower selectors below them at y
            // = −2.
            numbers[i].AngularAnimator = Selector("Number" + i, new Vector3(4 * i - 4, 2, 0), out numbers[i].NumberSelectorAO);
            foreach (var (values, phase) in new[] { (atStart[i], 0f), (atEnd[i], 1f) })
            {
                var position = new CH6_RatiosMGActionAnimator.NumberSelectorPosition { Val1 = values[0], Val2 = values[1], Val3 = values[2] };
                // Each triple is chosen by one phase ± 0.1: 0 for the start triple, 1 for the end
                // triple.
                position.Position.Add(Phase(phase, 0.1f));
                numbers[i].SelectorPositions.Add(position);
            }
            lowers[i] = Selector("Lower" + i, new Vector3(4 * i - 4, -2, 0), out lowerHandles[i]);
        }
        (ratios.NumberSelectorA, ratios.NumberSelectorB, ratios.NumberSelectorC) = (numbers[0], numbers[1], numbers[2]);
        (ratios.LowerSelectorAAnimator, ratios.LowerSelectorBAnimator, ratios.LowerSelectorCAnimator) = (lowers[0], lowers[1], lowers[2]);
        (ratios.LowerSelectorA, ratios.LowerSelectorB, ratios.LowerSelectorC) = (lowerHandles[0], lowerHandles[1], lowerHandles[2]);
        ratios.SelectorACorrect.Add(Phase(1f, 0.1f));
        ratios.SelectorBCorrect.Add(Phase(1f, 0.1f));
        // Lower C is already right at 0, so only A and B need turning.
        ratios.SelectorCCorrect.Add(Phase(0f, 0.1f));
        ratios.Counter1Object = new GameObject("Counter1");
        ratios.Counter2Object = new GameObject("Counter2");
        ratios.Counter3Object = new GameObject("Counter3");
        ratios.Counter3RotationAtTen = new Vector3(0, 0, 100);
        Dictionary<string, GameObject> got = MinigameLogic(ratios, "solved");
        ratios.gameObject.SetActive(true);
        Host.Frame();
        Enter(ratios);

        Turn(camera, new Vector3(-4, -2, 0), 0f, 90f);
        Turn(camera, new Vector3(0, -2, 0), 0f, 90f);   // the lower selectors right, the sums (3, 3, 4) not
        // The Val3 sum is 1 + 2 + 1 = 4, so 4 × 10° = 40°.
        Assert.Equal(40f, ratios.Counter3Object.transform.localEulerAngles.z, 1);
        // Number selector A to its end triple (2, 0, 4): the sums become (4, 2, 7), still not
        // enough to end.
        Turn(camera, new Vector3(-4, 2, 0), 0f, 90f);
        Assert.True(got["solved"].activeSelf);
        Turn(camera, new Vector3(4, 2, 0), 0f, 90f);
        // With C also at its end triple (1, 1, 2) the sums are (4, 2, 8), and the third counter
        // shows 8 × 10° = 80°.
        Assert.Equal(80f, ratios.Counter3Object.transform.localEulerAngles.z, 1);
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>
    /// Both selectors snap left (0), middle (0.5) or right (1); the lower one names the tube poured
    /// from and the upper one the tube poured into, and a valve pull moves only as much as the
    /// receiving tube's MaxState leaves room for. Left starts at 7, middle holds at most 5 and
    /// right at most 3; the targets are 2, 2 and 3.
    /// </summary>
    [Fact]
    public void TimeshiftFluidPoursFromTheLowerSelectedTubeIntoTheUpperOneAndEndsWhenEveryTubeHoldsItsAmount()
    {
        Camera camera = Room();
        CH6_TimeshiftFluidMGActionAnimator fluid = Minigame<CH6_TimeshiftFluidMGActionAnimator>("Fluid");
        Vector3 upAt = new Vector3(-3, 2, 0), downAt = new Vector3(-3, -2, 0), valveAt = new Vector3(3, 0, 0);
        fluid.UpSelectorAnimator = Selector("Up", upAt, out fluid.UpSelector);
        fluid.DownSelectorAnimator = Selector("Down", downAt, out fluid.DownSelector);
        fluid.ValveLeverAnimator = Angular("Valve", valveAt, 90f, 0f, out fluid.ValveLever);
        fluid.ValveLeverAnimator.Snaps.Add(Phase(0f, 1f));
        fluid.ValveLeverAnimator.ImmediateTriggers.Add(Phase(1f, 0.05f));
        fluid.ValveLever.RecieverAnimators.Add(fluid.ValveLeverAnimator);
        fluid.ValveLever.gameObject.SetActive(true);
        fluid.ValveLeverAnimator.gameObject.SetActive(true);
        (fluid.LeftSnap, fluid.MidSnap, fluid.RightSnap) = (Phase(0f, 0.1f), Phase(0.5f, 0.1f), Phase(1f, 0.1f));
        // Middle and right set no StartingState and start empty.
        fluid.LeftTube = new CH6_TimeshiftFluidMGActionAnimator.TankTube { StartingState = 7, CorrectSolution = 2, FluidColumn = AnimatorOn("LeftColumn") };
        fluid.MidTube = new CH6_TimeshiftFluidMGActionAnimator.TankTube { MaxState = 5, CorrectSolution = 2, FluidColumn = AnimatorOn("MidColumn") };
        fluid.RightTube = new CH6_TimeshiftFluidMGActionAnimator.TankTube { MaxState = 3, CorrectSolution = 3, FluidColumn = AnimatorOn("RightColumn") };
        Dictionary<string, GameObject> got = MinigameLogic(fluid, "solved");
        fluid.gameObject.SetActive(true);
        Host.Frame();
        Enter(fluid);

        Turn(camera, valveAt, 0f, 90f);   // from the left tube into itself: nothing
        Assert.Equal(7, fluid.LeftTube.CurrentState);
        Turn(camera, upAt, 0f, 45f);
        // Left into middle: 5 fit, leaving 7 − 5 = 2.
        Turn(camera, valveAt, 0f, 90f);
        Assert.Equal(new[] { 2, 5, 0 }, new[] { fluid.LeftTube.CurrentState, fluid.MidTube.CurrentState, fluid.RightTube.CurrentState });
        Assert.True(got["solved"].activeSelf);
        // Lower to middle, then upper to right.
        Turn(camera, downAt, 0f, 45f);
        Turn(camera, upAt, 45f, 90f);
        Turn(camera, valveAt, 0f, 90f);   // the right tube takes only three
        // Middle keeps 5 − 3 = 2 and right is full at 3: every tube at its target.
        Assert.Equal(new[] { 2, 2, 3 }, new[] { fluid.LeftTube.CurrentState, fluid.MidTube.CurrentState, fluid.RightTube.CurrentState });
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>A quarter-turn lever that its own handle pulls, firing its immediate trigger at the end and snapping back.</summary>
    static ActionAnimatorTriggerMovableAngular Lever(string name, Vector3 at, out ActionObject handle)
    {
        ActionAnimatorTriggerMovableAngular lever = Angular(name, at, 90f, 0f, out handle);
        // One snap at 0 with range 1 spans the whole lever, so every release returns it to 0.
        lever.Snaps.Add(Phase(0f, 1f));
        lever.ImmediateTriggers.Add(Phase(1f, 0.05f));
        handle.RecieverAnimators.Add(lever);
        handle.gameObject.SetActive(true);
        lever.gameObject.SetActive(true);
        return lever;
    }

    /// <summary>
    /// Pumping fills the gas tubes and each igniter lever lights its tube; tube 0 must be lit
    /// before tube 1. Lighting tube 1 first sends resetPipes but not tube1, and tube 1 ends cold
    /// and empty. After pumping again, tube 0 then tube 1 sends tube0, tube1 and the solved signal,
    /// and both tubes burn.
    /// </summary>
    [Fact]
    public void BoilerIgnitedInTheWrongOrderResetsTheTubesAndEndsAfterTheLastInSequence()
    {
        Camera camera = Room();
        CH6_BoilerMGActionAnimator boiler = Minigame<CH6_BoilerMGActionAnimator>("Boiler");
        Vector3 pumpAt = new Vector3(0, -3, 0);
        var ignitersAt = new[] { new Vector3(-3, 1, 0), new Vector3(3, 1, 0) };
        boiler.PumpAnimator = Angular("Pump", pumpAt, 180f, 0f, out boiler.PumpActionObject);
        boiler.PumpActionObject.RecieverAnimators.Add(boiler.PumpAnimator);
        boiler.PumpActionObject.gameObject.SetActive(true);
        boiler.PumpAnimator.gameObject.SetActive(true);
        boiler.PumpObserver = new GameObject("PumpObserver").AddComponent<ObserveAndAnimateState>();
        boiler.GasFireAnimClip = Host.CreateAnimationClip("GasFire", 0.5f);
        boiler.GateRing = AnimatorOn("GateRing");
        boiler.PressureNeedleObject = new GameObject("Needle");
        boiler.FrictionParticles.Add(new GameObject("Friction", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        // The sequence number of the last tube; lighting it in order ends the game.
        boiler.FinishedSequenceNumber = 1;
        for (int i = 0; i < 2; i++)
        {
            // Tube i must be lit i-th and sends "tube" + i when it is.
            var tube = new CH6_BoilerMGActionAnimator.GasTube { CorrectSequenceNumber = i, CustomSignalOnCorrectSequence = "tube" + i };
            tube.IgniterAnimator = Lever("Igniter" + i, ignitersAt[i], out tube.IgniterActionObject);
            tube.GasTubeAnimator = AnimatorOn("GasTube" + i);
            tube.PipeAnimator = AnimatorOn("Pipe" + i);
            tube.PipeBlastA = AnimatorOn("BlastA" + i);
            tube.PipeBlastB = AnimatorOn("BlastB" + i);
            boiler.GasTubes.Add(tube);
        }
        Dictionary<string, GameObject> got = MinigameLogic(boiler, "solved", "resetPipes", "tube0", "tube1");
        boiler.gameObject.SetActive(true);
        Host.Frame();
        boiler.REFLNODE_InitPumpOperational(true);   // as the scene's reflection node does
        Enter(boiler);

        Turn(camera, pumpAt, 0f, 170f);   // gas enough for both tubes
        Assert.Equal(1f, boiler.GasTubes[1].CurrentState);
        Turn(camera, ignitersAt[1], 0f, 90f);   // the second one first: the burning tubes cool down
        Assert.False(got["resetPipes"].activeSelf);
        Assert.True(got["tube1"].activeSelf);
        Assert.False(boiler.GasTubes[1].GasBurning);
        Assert.Equal(0f, boiler.GasTubes[1].CurrentState);
        // Pump back down and up again to refill after the reset.
        Turn(camera, pumpAt, 170f, 0f);
        Turn(camera, pumpAt, 0f, 170f);
        Turn(camera, ignitersAt[0], 0f, 90f);
        Assert.False(got["tube0"].activeSelf);
        Assert.True(got["solved"].activeSelf);
        Turn(camera, ignitersAt[1], 0f, 90f);
        Assert.False(got["tube1"].activeSelf);
        Assert.False(got["solved"].activeSelf);
        Assert.True(boiler.GasTubes[0].GasBurning && boiler.GasTubes[1].GasBurning);
    }

    /// <summary>
    /// Tiles fill an 8 × 10 grid at (column, −row, 1) and only five start open. The main tile
    /// begins on the start tile at row 1, column 0, moves one tile per arrow press and closes each
    /// tile it leaves. Stopping while other tiles are still open sends the reset signal "Chest";
    /// stopping with all others closed ends the game.
    /// </summary>
    [Fact]
    public void ChestMainTileClosesTheTilesItLeavesAndEndsWhenItStopsWithAllOthersClosed()
    {
        Camera camera = Room();
        CH5_ChestMiniGameBase chest = Minigame<CH5_ChestMiniGameBase>("Chest");
        chest.rootTiles = new GameObject("Tiles");
        // Open tiles as (row, column): the top-left 2 × 2 block plus row 2, column 1.
        var open = new[] { (0, 0), (0, 1), (1, 0), (1, 1), (2, 1) };
        for (int row = 0; row < 8; row++)
            for (int column = 0; column < 10; column++)
            {
                var tileObject = new GameObject("Tile" + row + column, typeof(MeshRenderer));
                tileObject.transform.SetParent(chest.rootTiles.transform);
                tileObject.transform.position = new Vector3(column, -row, 1);
                CH5_TileBase tile = tileObject.AddComponent<CH5_TileBase>();
                // Array.IndexOf on value tuples compares by value.
                tile.tileState = System.Array.IndexOf(open, (row, column)) >= 0 ? CH5_TileStateEnum.OPENED : CH5_TileStateEnum.CLOSED;
                if (row == 1 && column == 0) chest.startTile = tile;
            }
        chest.mainTile = new GameObject("MainTile");
        chest.mainTile.transform.position = chest.startTile.transform.position;
        chest.animationClip0 = Host.CreateAnimationClip("Rotate0", 0.2f);
        chest.animationClip180 = Host.CreateAnimationClip("Rotate180", 0.2f);
        chest.finishAnimation0 = Host.CreateAnimationClip("Finish0", 0.2f);
        chest.finishAnimation180 = Host.CreateAnimationClip("Finish180", 0.2f);
        // Arrow buttons left of the grid, around (−4, 0).
        var arrows = new Dictionary<string, Vector3> { ["up"] = new Vector3(-4, 2, 0), ["down"] = new Vector3(-4, -2, 0), ["left"] = new Vector3(-5, 0, 0), ["right"] = new Vector3(-3, 0, 0) };
        var arrowObjects = new Dictionary<string, ActionObject>();
        foreach (var arrow in arrows)
        {
            arrowObjects[arrow.Key] = Handle(arrow.Key);
            arrowObjects[arrow.Key].transform.position = arrow.Value;
            arrowObjects[arrow.Key].RecieverAnimators.Add(chest);
            arrowObjects[arrow.Key].gameObject.SetActive(true);
        }
        (chest.UP_ARROW, chest.DOWN_ARROW, chest.LEFT_ARROW, chest.RIGHT_ARROW) = (arrowObjects["up"], arrowObjects["down"], arrowObjects["left"], arrowObjects["right"]);
        Dictionary<string, GameObject> got = MinigameLogic(chest, "solved", "Chest", "CLICKED_LEFT");
        chest.gameObject.SetActive(true);
        Host.Frame();
        Enter(chest);
        // A tap is a touch down and lift on the arrow, then a second for the move.
        void Press(string arrow)
        {
            Touches(At(camera, 0, arrows[arrow] + new Vector3(0, 0, -0.5f), TouchPhase.Began));
            Lift(camera, arrows[arrow] + new Vector3(0, 0, -0.5f));
            Host.RunFor(1f);
        }

        Press("left");   // off the grid: it stays
        Assert.False(got["CLICKED_LEFT"].activeSelf);
        // Row 1, column 0 is (0, −1, 1).
        Assert.Equal(new Vector3(0, -1, 1), chest.mainTile.transform.position);
        Press("right");
        Assert.Equal(CH5_TileStateEnum.CLOSED, chest.startTile.tileState);
        Press("down");   // stuck with two tiles left open: the reset signal, not the end
        // Row 2, column 1 is (1, −2, 1), while (0, 0) and (0, 1) are still open.
        Assert.Equal(new Vector3(1, -2, 1), chest.mainTile.transform.position);
        Assert.False(got["Chest"].activeSelf);
        Assert.True(got["solved"].activeSelf);
        chest.REFLNODE_resetMiniGame();   // as the scene's logic does on that signal
        // From the start: up to (0, 0), right to (0, 1), down to (1, 1), down to (2, 1); every
        // open tile is passed and closed, and the tile stops on the last one.
        foreach (string arrow in new[] { "up", "right", "down", "down" }) Press(arrow);
        Assert.Equal(new Vector3(1, -2, 1), chest.mainTile.transform.position);
        Host.RunFor(3f);
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>
    /// A handle slides on a rail from (0, 1) to (0, −2) and turns the pipe segment centred below
    /// each end: segment 0 at the origin, segment 1 at (0, −3). Both segments' angular animators
    /// share the handle and are looped with quarter snaps. The test turns segment 0 to 90°, moves
    /// the handle to segment 1 and turns it 270° from 85° to 355°, and the solved signal arrives
    /// with 355 taken as lined up with 0.
    /// </summary>
    [Fact]
    public void Pipe1HandleMovesBetweenSegmentsAlongTheRailsAndTurnsThemUntilTheyLineUpWithASolution()
    {
        Camera camera = Room();
        CH6_Pipe1MGActionAnimator pipes = Minigame<CH6_Pipe1MGActionAnimator>("Pipe1");
        pipes.HandleActionObject = Handle("PipeHandle");
        pipes.HandleActionObject.transform.position = new Vector3(0, 1, 0);
        pipes.HandleActionObject.RecieverAnimators.Add(pipes);
        pipes.HandleLinearAnimator = Line("HandleLine", new Vector3(0, 1, 0), new Vector3(0, -2, 0), pipes.HandleActionObject, false);
        // Phase 0 puts the handle at the top end, (0, 1).
        pipes.HandleLinearAnimator.InitPhase = 0f;
        pipes.HandleLinearAnimator.Snaps.AddRange(new[] { Phase(0f, 0.3f), Phase(1f, 0.3f) });
        (pipes.HandleLinearUpSnapPhaseInfo, pipes.HandleLinearDownSnapPhaseInfo) = (Phase(0f, 0.1f), Phase(1f, 0.1f));
        float[] starts = { 0f, 85f };   // druhý segment o 5° vedľa: po otočení stojí na 355°, tesne pod riešením 0°
        // Each segment lines up at any of its four listed angles.
        float[][] solutions = { new[] { 90f, 180f, 270f, 0f }, new[] { 0f, 90f, 180f, 270f } };
        for (int i = 0; i < 2; i++)
        {
            var segment = new GameObject("Segment" + i);
            // Segment i is centred at (0, −3i), one unit below its handle point at (0, 1 − 3i).
            segment.transform.position = new Vector3(0, -3 * i, 0);
            segment.transform.localRotation = Quaternion.Euler(0, 0, starts[i]);
            var turnObject = new GameObject("SegmentTurn" + i);
            turnObject.SetActive(false);
            var turn = turnObject.AddComponent<ActionAnimatorTriggerMovableAngular>();
            turn.AnimatedActionObject = pipes.HandleActionObject;
            turn.AnimationPivot = segment.transform;
            turn.UpType = AngularUpTypeEnum.UpIs_Z;
            turn.EndAngle = 360f;
            turn.Looped = true;
            // Quarter snaps at 0, 0.25, 0.5, 0.75 and 1 of a full turn, each ±0.125.
            for (int k = 0; k <= 4; k++) turn.Snaps.Add(Phase(k / 4f, 0.125f));
            // Each segment gets its own speed data, with separate curves for turning and for
            // snapping.
            var data = ScriptableObject.CreateInstance<AnimatorMovableAngularData>();
            data.Speed = new NormalizedXYCurve(AnimationCurve.Linear(0, 0, 1, 1), 180, 180 * 60);
            data.SnapSpeed = new NormalizedXYCurve(AnimationCurve.Linear(0, 0, 1, 1), 180, 180 * 10);
            data.MinimalSnappingMovement = 0.01f;
            turn.AnimatorData_MovableAngular = data;
            turn.AnimatorData_MovableSimple = data;
            pipes.PipeSegments.Add(new CH6_Pipe1MGActionAnimator.Pipe1Segment
            {
                PointForHandle = Point("HandlePoint" + i, new Vector3(0, 1 - 3 * i, 0)).gameObject, SegmentGameObject = segment, SegmentAngularAnimator = turn,
                FrontRail = true,
                Solution1 = solutions[i][0], Solution2 = solutions[i][1], Solution3 = solutions[i][2], Solution4 = solutions[i][3],
            });
        }
        Dictionary<string, GameObject> got = MinigameLogic(pipes, "solved");
        pipes.HandleActionObject.gameObject.SetActive(true);
        pipes.HandleLinearAnimator.gameObject.SetActive(true);
        foreach (var segment in pipes.PipeSegments) segment.SegmentAngularAnimator.gameObject.SetActive(true);
        pipes.gameObject.SetActive(true);
        Host.Frame();
        Enter(pipes);

        // The handle at (0, 1) is at 90° about segment 0; dragging it to 180° turns the segment
        // from 0 to 90, one of its solutions.
        Turn(camera, Vector3.zero, 90f, 180f);   // the first segment a quarter round: its front rail now meets the second one's rail
        Assert.Equal(90f, pipes.PipeSegments[0].SegmentGameObject.transform.localEulerAngles.z, 1);
        Assert.True(got["solved"].activeSelf);
        // A quarter turn about the origin carries the handle from (0, 1) to (−1, 0), so the drag
        // starts there and runs down three units.
        Drag(camera, new Vector3(-1, 0, -0.5f), new Vector3(-1, -3, -0.5f));
        Lift(camera, new Vector3(-1, -3, -0.5f));
        Host.RunFor(1f);
        // It snaps to the lower rail end, (0, −2), segment 1's handle point.
        Near(new Vector3(0, -2, 0), pipes.HandleActionObject.transform.position);
        // At (0, −2) the handle is at 90° about (0, −3); turning to 360° adds 270, taking segment
        // 1 from 85 to 355.
        Turn(camera, new Vector3(0, -3, 0), 90f, 360f);
        Assert.Equal(355f, pipes.PipeSegments[1].SegmentGameObject.transform.localEulerAngles.z, 1);
        Assert.False(got["solved"].activeSelf);
    }

    /// <summary>An instance of one of the hourglass minigame's own serialized classes, its fields set as the scene sets them.</summary>
    static object HourGlassPart(string type, params (string field, object value)[] fields)
    {
        object part = System.Activator.CreateInstance(typeof(CH5_HourGlassMiniGame).GetNestedType(type, System.Reflection.BindingFlags.NonPublic));
        foreach (var (field, value) in fields) SetField(part, field, value);
        return part;
    }

    /// <summary>
    /// Converts an int to the hourglass's private position enum; 0 to 3 serve as final places here
    /// and 4 as the starting one.
    /// </summary>
    static object HourGlassPosition(int position)
    {
        return System.Enum.ToObject(typeof(CH5_HourGlassMiniGame).GetNestedType("CH5_HourGlassActionObjectsPositions", System.Reflection.BindingFlags.NonPublic), position);
    }

    /// <summary>
    /// Appends to a list field looked up by name, public or not, on the object's runtime type.
    /// </summary>
    static void AddTo(object target, string listField, object item)
    {
        ((System.Collections.IList)target.GetType().GetField(listField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).GetValue(target)).Add(item);
    }

    /// <summary>
    /// Four pieces share one line from (−3, 0) to (3, 0) with slots at phases 0, 1/3, 2/3 and 1,
    /// that is x = −3, −1, 1 and 3. Piece 0 starts at phase 0.5, x = 0, between slots. A crank pull
    /// with it there sends HourGlassBadRun; once it is dragged to x = −3, the next pull sends
    /// HourGlassMiniGameRunning, disables the crank and within five seconds ends the game.
    /// </summary>
    [Fact]
    public void HourGlassCrankRunsTheMechanismsOnlyWithThePiecesPlacedAndEndsWhenEachIsAtItsFinalPlace()
    {
        Camera camera = Room();
        CH5_HourGlassMiniGame hourGlass = Minigame<CH5_HourGlassMiniGame>("HourGlass");
        ActionAnimatorTriggerMovableLinear line = Line("Slots", new Vector3(-3, 0, 0), new Vector3(3, 0, 0), null);
        var slotsObject = new GameObject("SlotPaths");
        slotsObject.SetActive(false);
        var slots = slotsObject.AddComponent<ActionAnimatorMultiLinearMultiActionObject>();
        slots.observingActionObject = false;
        slots.StartingLineID = "L";
        slots.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = line, uniqueID = "L" });
        var correct = HourGlassPart("CH5_HourGlassMiniGameCorrectPositions", ("animator", line));
        float[] starts = { 0.5f, 1 / 3f, 2 / 3f, 1f };   // the first piece between the slots, the others in their places
        for (int i = 0; i < 4; i++)
        {
            // Slot i, phase i/3 ± 0.05, is final position i.
            AddTo(correct, "correctPhasesObjects", HourGlassPart("CH5_HourGlassMiniGameCorrectPhaseToObjectsPositions", ("phaseInfo", Phase(i / 3f, 0.05f)), ("actionObjectPosition", HourGlassPosition(i))));
            ActionObject piece = Handle("Piece" + i);
            // x = 6 × phase − 3: phase 0.5 gives 0, 1/3 gives −1, 2/3 gives 1 and 1 gives 3.
            piece.transform.position = new Vector3(6 * starts[i] - 3, 0, 0);
            piece.RecieverAnimators.Add(slots);
            piece.gameObject.SetActive(true);
            slots.mulLinearObjects.Add(new ActionAnimatorMultiLinearMultiActionObject.MutliLinearActionObject { actionObject = piece, startingLine = "L", initPhase = Phase(starts[i], 0) });
            AddTo(hourGlass, "correctActionObjectsPositions", HourGlassPart("CH5_HourGlassMiniGameActionObjectsInformations",
                ("actionObject", piece), ("collisionCollider", piece.GetComponent<Collider>()), ("Duration", 1f), ("finalPosition", HourGlassPosition(i)), ("initPosition", HourGlassPosition(4)),
                ("mechA2LerpTo", Phase(0.8f, 0.05f)), ("shouldStayPhase", Phase(0.5f, 0.05f)), ("pushTop", new GameObject("PushTop" + i)), ("pushBottom", new GameObject("PushBottom" + i)),
                ("sandAnimatorHourGlass", AnimatorOn("Sand" + i))));
        }
        // correct is added only after all four entries are in its list.
        AddTo(hourGlass, "correctPositions", correct);
        slotsObject.SetActive(true);
        // Lever gives a crank that snaps back after each pull.
        ActionAnimatorTriggerMovableAngular crank = Lever("Crank", new Vector3(0, -3, 0), out ActionObject crankHandle);
        SetField(hourGlass, "multiLinearAnimator", slots);
        SetField(hourGlass, "angularAnimatorCrank", crank);
        SetField(hourGlass, "crankCollider", crankHandle.GetComponent<Collider>());
        SetField(hourGlass, "DurationRotation", 0.5f);
        SetField(hourGlass, "garbleSandAnimClip", Host.CreateAnimationClip("SandGarble", 1f));
        SetField(hourGlass, "rotateSandAnimClip", Host.CreateAnimationClip("SandGarbleRotate", 1f));
        SetField(hourGlass, "waitDuration", 0.5f);
        // The lock gear moves between two points at y = 2, from x = 0 to x = 4.
        SetField(hourGlass, "mechA2LockGearInfo", HourGlassPart("CH5_MechA2LockGearInfo", ("movingObject", new GameObject("Lock")), ("speedPerPhase", 0.5f),
            ("lerpFrom", Point("LockFrom", new Vector3(0, 2, 0)).gameObject), ("lerpTo", Point("LockTo", new Vector3(4, 2, 0)).gameObject), ("defaultPhase", Phase(0.3f, 0.05f)),
            ("onlyWheel", new GameObject("Wheel")), ("wheelAndComponents", new GameObject("WheelAndComponents"))));
        Dictionary<string, GameObject> got = MinigameLogic(hourGlass, "solved", "HourGlassBadRun", "HourGlassMiniGameRunning");
        hourGlass.gameObject.SetActive(true);
        Host.Frame();
        Enter(hourGlass);

        Turn(camera, new Vector3(0, -3, 0), 0f, 90f);
        // The first pull, with piece 0 between slots, sends the bad-run signal and not the running
        // one.
        Assert.False(got["HourGlassBadRun"].activeSelf);
        Assert.True(got["HourGlassMiniGameRunning"].activeSelf);
        // Piece 0 is dragged from x = 0 to the first slot at x = −3, phase 0.
        Drag(camera, new Vector3(0, 0, -0.5f), new Vector3(-3, 0, -0.5f));
        Host.Frame();
        Lift(camera, new Vector3(-3, 0, -0.5f));
        Turn(camera, new Vector3(0, -3, 0), 0f, 90f);
        Assert.False(got["HourGlassMiniGameRunning"].activeSelf);
        // The crank's collider is off while the mechanisms run.
        Assert.False(crankHandle.GetComponent<Collider>().enabled);
        Assert.True(got["solved"].activeSelf);
        Host.RunFor(5f);
        Assert.False(got["solved"].activeSelf);
        // The crank stays disabled after the game ends.
        Assert.False(crankHandle.GetComponent<Collider>().enabled);
    }
}
