/*
 * Drives the chapter 3 minigames and the book of backers through simulated touches, building each
 * scene object by hand as a scene file would. Each test creates its objects inactive through
 * Minigame and the entry helpers, wires handles to their receiving animators, and attaches an
 * end-signal handler through EndLogic. It then activates the objects and runs one Host.Frame so
 * they start before it drags, turns or sends signals. It asserts positions, rotations, collider
 * states and marker activity. The markers returned by EndLogic are expected active until their
 * signal arrives, so an assertion that a marker is inactive means its signal was sent.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static InputTests;

/// <summary>The minigames of chapter 3, the print press and the book of backers, played as the player does.</summary>
public class Minigames3Tests : EngineTest
{
    /// <summary>The minigame's logic handler (the first signal is its end signal): each listed signal, when it comes, deactivates its marker.</summary>
    static Dictionary<string, GameObject> EndLogic(Base_MG_ActionAnimator minigame, params string[] signals)
    {
        // Uses a fresh empty graph, so the handler holds only the marker transitions; the overload
        // taking a graph lets a test add its own verifiers first, as the towers test does.
        return EndLogic(minigame, ScriptableObject.CreateInstance<LogicGraph>(), signals);
    }

    static Dictionary<string, GameObject> EndLogic(Base_MG_ActionAnimator minigame, LogicGraph graph, params string[] signals)
    {
        // The handler is named after the minigame with Logic appended, so two minigames in one
        // test get distinct handlers only when their own names differ, as BlankScrollMove and
        // PrintedScrollMove do.
        Dictionary<string, GameObject> markers = MarkerLogic(minigame, minigame.name + "Logic", graph, signals);
        // The first listed signal becomes the minigame's end signal; an empty signals array would
        // throw here, so every caller passes at least one name.
        minigame.MgEndSignalValue = signals[0];
        return markers;
    }

    static T Minigame<T>(string name) where T : Component
    {
        // The object is switched off before AddComponent, so Unity runs none of the component's
        // activation callbacks until the test has set its fields and activates it.
        var minigameObject = new GameObject(name);
        minigameObject.SetActive(false);
        return minigameObject.AddComponent<T>();
    }

    /// <summary>An element of a serialized list (a [Serializable] class nested in the minigame), its fields set as the scene file does.</summary>
    static object AddEntry(object owner, string list, string type, params (string field, object value)[] fields)
    {
        // Instance fields of any visibility, because the fields the scene serializes are often
        // private.
        const System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        // The entry type is looked up first inside the owner's class, then inside the class that
        // declares the owner, so an entry nested in an entry, such as SlotMechanism under a
        // MovingMechanism owner, is also found; for a top-level owner DeclaringType is null and a
        // miss throws.
        System.Type entryType = owner.GetType().GetNestedType(type, any) ?? owner.GetType().DeclaringType.GetNestedType(type, any);
        // Passing true allows a non-public parameterless constructor.
        object entry = System.Activator.CreateInstance(entryType, true);
        foreach (var (field, value) in fields)
        {
            System.Reflection.FieldInfo info = entryType.GetField(field, any);
            // A string given for an enum field is parsed by name, so callers write cell names such
            // as TOP_LEFT; any other value is set as is and must already have the field's type.
            info.SetValue(entry, value is string name && info.FieldType.IsEnum ? System.Enum.Parse(info.FieldType, name) : value);
        }
        ((System.Collections.IList)owner.GetType().GetField(list, any).GetValue(owner)).Add(entry);
        // The entry is returned so a caller can fill its own nested lists, as the alpha best and
        // work bench tests do.
        return entry;
    }

    /// <summary>A sliding puzzle: the main slide, and a tile at each cell but the empty one, the tile of each cell having its final cell.</summary>
    static (T puzzle, ActionObject[] tiles, Dictionary<string, GameObject> got) SlidingPuzzle<T>(string[] cells, Vector3[] at, int empty, int[] finalOf) where T : Base_MG_ActionAnimator
    {
        // cells, at and finalOf are indexed alike by cell, and tiles follows the same index, so
        // tiles[empty] stays null.
        T puzzle = Minigame<T>(typeof(T).Name);
        // One slide serves the whole puzzle; it is handed over below through the private
        // mainLinearAnimator field.
        ActionAnimatorTriggerMovableLinear slide = Line("Slide", Vector3.zero, Vector3.right, null, false);
        slide.StartOrEndDynamic = true;
        // Two snaps at phase 0 and 1, each reaching half way, make a release settle at the nearer
        // end; in the chest test a tile dragged 0.4 of its 1.2 spacing slides back.
        slide.Snaps.Add(Phase(0, 0.5f));
        slide.Snaps.Add(Phase(1, 0.5f));
        SetField(puzzle, "mainLinearAnimator", slide);
        var tiles = new ActionObject[cells.Length];
        for (int cell = 0; cell < cells.Length; cell++)
        {
            if (cell != empty)
            {
                // Each tile is named after its final cell, so in the chest test the tile sitting
                // at cell 8 is Tile7.
                tiles[cell] = HandleAt("Tile" + finalOf[cell], at[cell]);
                // The puzzle is the tile's receiver, so drags on the tile reach the puzzle.
                tiles[cell].RecieverAnimators.Add(puzzle);
                tiles[cell].gameObject.SetActive(true);
            }
            // Every cell gets a grid entry, the empty one with a null action object. Example: in
            // the chest test cell 8 has finalOf 7, so its entry starts at BOTTOM_RIGHT with final
            // BOTTOM_MIDDLE.
            AddEntry(puzzle, "gridField", "GridField", ("actionObject", tiles[cell]), ("startAnimatorPosition", Point("Cell" + cell, at[cell])),
                ("startGridPosition", cells[cell]), ("finalPosition", cells[finalOf[cell]]));
        }
        // The end logic is attached before anything starts, so the solved marker exists when the
        // puzzle wakes.
        Dictionary<string, GameObject> got = EndLogic(puzzle, "solved");
        // The puzzle object itself is left inactive, so a caller can add more entries first, as
        // alpha best does with its neighbour lists.
        slide.gameObject.SetActive(true);
        return (puzzle, tiles, got);
    }

    /// <summary>
    /// Shifts a point half a unit along negative z, the depth every touch point in these tests
    /// uses.
    /// </summary>
    static Vector3 Front(Vector3 at) { return at + new Vector3(0, 0, -0.5f); }

    /// <summary>A dial turning about z (0 to endAngle) around its centre, its handle at radius 1, fast enough to follow the finger; not yet active.</summary>
    static ActionAnimatorTriggerMovableAngular Dial(string name, Vector3 centre, float endAngle = 360f)
    {
        // The handle hangs on a pivot at the centre, and the pivot becomes the animation pivot
        // below, so turning it carries the handle round.
        ActionObject handle = HandleOnPivot(name, centre);
        // The dial's object is created inactive by Minigame and becomes the handle's first
        // receiver, which is why RecieverAnimators[0] is read back as the dial.
        handle.RecieverAnimators.Add(Minigame<ActionAnimatorTriggerMovableAngular>(name));
        var dial = (ActionAnimatorTriggerMovableAngular)handle.RecieverAnimators[0];
        dial.AnimatedActionObject = handle;
        dial.AnimationPivot = handle.transform.parent;
        // Turning about z keeps the handle in the xy plane the touches move in.
        dial.UpType = AngularUpTypeEnum.UpIs_Z;
        dial.EndAngle = endAngle;
        // One data object serves as both the angular and the simple settings, so the lowered
        // snapping movement applies to both.
        var data = FastTurning();
        data.MinimalSnappingMovement = 0.01f;
        dial.AnimatorData_MovableAngular = data;
        dial.AnimatorData_MovableSimple = data;
        return dial;
    }

    static void Activate(ActionAnimatorBase animator)
    {
        // Dial leaves both the handle and the animator off; both must be switched on for the dial
        // to take touches.
        animator.AnimatedActionObject.gameObject.SetActive(true);
        animator.gameObject.SetActive(true);
    }

    /// <summary>Snaps every quarter turn.</summary>
    static void QuarterSnaps(ActionAnimatorTriggerMovableSimpleBase dial)
    {
        // Five snaps at phases 0, 0.25, 0.5, 0.75 and 1, each reaching an eighth either way, so on
        // a 360 degree dial a release within 45 degrees of a quarter settles there.
        for (int quarter = 0; quarter <= 4; quarter++) dial.Snaps.Add(Phase(quarter / 4f, 0.125f));
    }

    /// <summary>A logic node calling a component's reflection method ("Name(ParameterTypes)").</summary>
    static ReflectionLogicNode Call(IdentifiableComponent target, string method)
    {
        var call = ScriptableObject.CreateInstance<ReflectionLogicNode>();
        // The node finds its target by the component's ID together with its position among the
        // components on its GameObject, found by reference; an absent component gives -1.
        call.ObjectID = target.CompID;
        call.ComponentIndex = System.Array.IndexOf(target.GetComponents<Component>(), target);
        // The method string names the parameter types, as REFLNODE_OpenBook() or
        // REFLNODE_LeverInAction(System.Boolean).
        call.MethodsList = new List<string> { method };
        return call;
    }

    static ReflectionLogicNode CallWithBool(IdentifiableComponent target, string method, string parameter, bool value)
    {
        ReflectionLogicNode call = Call(target, method + "(System.Boolean)");
        // The bool argument is stored under the parameter's name.
        call.ParamsBool[parameter] = value;
        return call;
    }

    [Fact]
    public void TestTubeDroppedOnItsPlaceEndsTheMinigameAndElsewhereGoesBack()
    {
        Camera camera = Room();
        CH3_TestTubeMove tubeMove = Minigame<CH3_TestTubeMove>("TestTubeMove");
        ActionObject tube = HandleAt("Tube", Vector3.zero);
        tube.DefinedInputPlane.transform.SetParent(null);   // the plane stays in the rack, not on the tube it moves
        tube.RecieverAnimators.Add(tubeMove);
        var place = new GameObject("Place", typeof(BoxCollider));
        place.transform.position = new Vector3(3, 0, 0);
        SetField(tubeMove, "placeCollider", place.GetComponent<BoxCollider>());
        SetField(tubeMove, "startPosition", Point("TubeStart", Vector3.zero));
        // The tube is placed when dropped on the place collider three units to the right, and its
        // end signal then turns solved off.
        Dictionary<string, GameObject> got = EndLogic(tubeMove, "solved");
        tube.gameObject.SetActive(true);
        tubeMove.gameObject.SetActive(true);
        // One frame lets every component start before the first touch.
        Host.Frame();

        // Dropped three units left, far from the place, the tube goes back to its start, its
        // collider is on again and nothing has ended.
        DragAndLift(camera, new Vector3(0, 0, -0.5f), new Vector3(-3, 0, -0.5f));
        Assert.Equal(Vector3.zero, tube.transform.position);
        Assert.True(tube.ActionObjectCollider.enabled);
        Assert.True(got["solved"].activeSelf);
        // Dropped on the place collider, the tube stays there and the end signal arrives.
        DragAndLift(camera, new Vector3(0, 0, -0.5f), new Vector3(3, 0, -0.5f));
        Assert.False(got["solved"].activeSelf);
        Assert.Equal(3f, tube.transform.position.x, 3);
    }

    [Fact]
    public void ChestSlidesOnlyATileNextToTheEmptyCellAndEndsWhenEveryTileIsAtItsFinalCell()
    {
        Camera camera = Room();
        string[] cells = { "TOP_LEFT", "TOP_MIDDLE", "TOP_RIGHT", "MIDDLE_LEFT", "MIDDLE_MIDDLE", "MIDDLE_RIGHT", "BOTTOM_LEFT", "BOTTOM_MIDDLE", "BOTTOM_RIGHT" };
        var at = new Vector3[9];
        // Cells in row order 1.2 apart, x growing right and y growing down: cell 5, MIDDLE_RIGHT,
        // lies at (2.4, -1.2).
        for (int cell = 0; cell < 9; cell++) at[cell] = new Vector3(cell % 3 * 1.2f, -(cell / 3) * 1.2f, 0);
        // one move from solved: the empty cell is at BOTTOM_MIDDLE, its tile at BOTTOM_RIGHT
        var (chest, tiles, got) = SlidingPuzzle<CH3_ChestMiniGame>(cells, at, 7, new[] { 0, 1, 2, 3, 4, 5, 6, 8, 7 });
        // Activated here, since SlidingPuzzle leaves the puzzle off.
        chest.gameObject.SetActive(true);
        Host.Frame();

        DragAndLift(camera, Front(at[0]), Front(at[3]));   // not next to the empty cell: it stays
        // A second and a half lets any slide and snap finish before the position is read.
        Host.RunFor(1.5f);
        Near(at[0], tiles[0].transform.position);
        DragAndLift(camera, Front(at[8]), Front(at[8]) + Vector3.left * 0.4f);   // not past half way: it slides back
        Host.RunFor(1.5f);
        Near(at[8], tiles[8].transform.position);
        // Neither refused move changed the grid, so the game has not ended.
        Assert.True(got["solved"].activeSelf);
        // Tile7 dragged from BOTTOM_RIGHT onto the empty BOTTOM_MIDDLE puts every tile on its
        // final cell.
        DragAndLift(camera, Front(at[8]), Front(at[7]));
        Host.RunFor(1.5f);
        Near(at[7], tiles[8].transform.position);
        Assert.False(got["solved"].activeSelf);
    }

    [Fact]
    public void AlphaBestSlidesATileOnlyToTheEmptyCellInItsNeighbourListAndEndsWhenAllAreAtTheirFinalCells()
    {
        Camera camera = Room();
        string[] cells = { "TOP_LEFT", "TOP_MIDDLE", "TOP_RIGHT", "MIDDLE", "BOTTOM_LEFT", "BOTTOM_MIDDLE", "BOTTOM_RIGHT" };
        // Seven cells: a top row, one MIDDLE cell at the origin and a bottom row, each 1.2 apart.
        Vector3[] at = { new Vector3(-1.2f, 1.2f, 0), new Vector3(0, 1.2f, 0), new Vector3(1.2f, 1.2f, 0), Vector3.zero,
            new Vector3(-1.2f, -1.2f, 0), new Vector3(0, -1.2f, 0), new Vector3(1.2f, -1.2f, 0) };
        // one move from solved: the empty cell is at TOP_LEFT, its tile in the MIDDLE
        var (alphaBest, tiles, got) = SlidingPuzzle<CH3_AlphaBestMiniGame>(cells, at, 0, new[] { 3, 1, 2, 0, 4, 5, 6 });
        // neighbours[cell] lists the cells a tile there may move to: MIDDLE reaches all six
        // others, while BOTTOM_LEFT, index 4, reaches only MIDDLE and BOTTOM_MIDDLE.
        int[][] neighbours = { new[] { 1, 3 }, new[] { 0, 2, 3 }, new[] { 1, 3 }, new[] { 0, 1, 2, 4, 5, 6 }, new[] { 3, 5 }, new[] { 3, 4, 6 }, new[] { 3, 5 } };
        for (int cell = 0; cell < 7; cell++)
        {
            // Each entry's own neighBors list is filled after the entry is added; the enum for
            // each name is taken from the list's generic argument, so names are parsed into
            // whatever enum the list holds.
            object entry = AddEntry(alphaBest, "neighBors", "NeighBors", ("gridPosition", cells[cell]));
            var list = (System.Collections.IList)entry.GetType().GetField("neighBors").GetValue(entry);
            foreach (int neighbour in neighbours[cell]) list.Add(System.Enum.Parse(list.GetType().GetGenericArguments()[0], cells[neighbour]));
        }
        // Activated only now, so the puzzle starts with every neighbour list in place.
        alphaBest.gameObject.SetActive(true);
        Host.Frame();

        DragAndLift(camera, Front(at[4]), Front(at[0]));   // BOTTOM_LEFT does not list TOP_LEFT: it stays
        Host.RunFor(1.5f);
        Near(at[4], tiles[4].transform.position);
        Assert.True(got["solved"].activeSelf);
        // MIDDLE does list TOP_LEFT, so its tile, whose final cell is TOP_LEFT, moves there and
        // the board is solved.
        DragAndLift(camera, Front(at[3]), Front(at[0]));
        Host.RunFor(1.5f);
        Near(at[0], tiles[3].transform.position);
        Assert.False(got["solved"].activeSelf);
    }

    [Fact]
    public void PrintPressScrollCopiesDroppedOnTheirPlaceEndTheirGamesAndThePrintedOneShowsTheNextPrintedScroll()
    {
        Camera camera = Room();
        // One press collider at (0, -2) is the place for both scrolls.
        var place = new GameObject("Press", typeof(BoxCollider));
        place.transform.position = new Vector3(0, -2, 0);
        // pressAt is the press at touch depth; away is a point well off it.
        Vector3 blankAt = new Vector3(-2, 0, 0), printedAt = new Vector3(2, 0, 0), pressAt = new Vector3(0, -2, -0.5f), away = new Vector3(0, 3, -0.5f);
        var blank = Minigame<Achievement_PrintPressMovingScroll>("BlankScrollMove");
        var printed = Minigame<Achievement_PrintPressMovingPrintedScroll>("PrintedScrollMove");
        var scrolls = new ActionObject[2];
        var shownPrints = new List<GameObject> { new GameObject("Print1"), new GameObject("Print2") };
        for (int i = 0; i < 2; i++)
        {
            // Index 0 is the blank scroll and 1 the printed one; each gets a handle, a prefab with
            // a Mesh child, the shared place and a start point.
            Base_MG_ActionAnimator move = i == 0 ? blank : printed;
            scrolls[i] = HandleAt(i == 0 ? "BlankScroll" : "PrintedScroll", i == 0 ? blankAt : printedAt);
            scrolls[i].RecieverAnimators.Add(move);
            move.AnimatedActionObject = scrolls[i];
            var prefab = new GameObject(i == 0 ? "BlankScrollPrefab" : "PrintedScrollPrefab");
            new GameObject("Mesh").transform.SetParent(prefab.transform);
            SetField(move, "placeCollider", place.GetComponent<BoxCollider>());
            SetField(move, "startPosition", Point("Start" + i, i == 0 ? blankAt : printedAt));
            // The blank move takes its prefab through blanketScroll, the printed move through
            // printedScroll.
            SetField(move, i == 0 ? "blanketScroll" : "printedScroll", prefab);
            scrolls[i].gameObject.SetActive(true);
        }
        // The printed move is given the original scroll object and the list of prints, which the
        // assertions below watch turn off and on.
        SetField(printed, "originalScroll", scrolls[1].gameObject);
        SetField(printed, "printedScrolls", shownPrints);
        // Two handlers, BlankScrollMoveLogic and PrintedScrollMoveLogic, one per scroll game.
        Dictionary<string, GameObject> gotBlank = EndLogic(blank, "blank placed"), gotPrinted = EndLogic(printed, "printed placed");
        blank.gameObject.SetActive(true);
        printed.gameObject.SetActive(true);
        Host.Frame();

        // Dropped away from the press, the blank scroll ends nothing and leaves no prefab clone in
        // the scene.
        DragAndLift(camera, Front(blankAt), away);
        Assert.True(gotBlank["blank placed"].activeSelf);
        Assert.Null(GameObject.Find("BlankScrollPrefab(Clone)"));
        DragAndLift(camera, Front(blankAt), pressAt);
        Assert.False(gotBlank["blank placed"].activeSelf);

        // A drag without a lift, so the state in the middle of the drag can be checked.
        Drag(camera, Front(printedAt), away);
        Assert.False(scrolls[1].gameObject.activeSelf);   // the copy is in the hand, the original is gone
        Lift(camera, away);
        // Released away from the press, the original comes back, no print shows and the printed
        // game goes on.
        Assert.True(scrolls[1].gameObject.activeSelf);
        Assert.False(shownPrints[0].activeSelf);
        Assert.True(gotPrinted["printed placed"].activeSelf);
        // Dropped on the press, the printed copy shows the first print only and ends the printed
        // game.
        DragAndLift(camera, Front(printedAt), pressAt);
        Assert.True(shownPrints[0].activeSelf);
        Assert.False(shownPrints[1].activeSelf);
        Assert.False(gotPrinted["printed placed"].activeSelf);
    }

    [Fact]
    public void BoardSwitchesOpenTheirFinishLineAtTheEndOfTheirTrackAndTheGameEndsWhenAllAreFinished()
    {
        Camera camera = Room();
        CH3_BoardMiniGame board = Minigame<CH3_BoardMiniGame>("Board");
        ActionAnimatorMultiLinearMultiActionObject tracks = Minigame<ActionAnimatorMultiLinearMultiActionObject>("Tracks");
        tracks.observingActionObject = false;
        SetField(board, "multiLinearAnim", tracks);
        // beforeFinish_1 is set to phase 1 within 0.1.
        SetField(board, "beforeFinish_1", Phase(1, 0.1f));
        var switches = new ActionObject[2];
        var carried = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            // Switch i starts at (0, -3i); its track runs two units right to a corner, where its
            // finish line rises two units.
            Vector3 start = new Vector3(0, -3 * i, 0), corner = start + new Vector3(2, 0, 0);
            switches[i] = HandleAt("Switch" + i, start);
            switches[i].RecieverAnimators.Add(tracks);
            ActionAnimatorTriggerMovableLinear track = Line("Track" + i, start, corner, null, false);
            ActionAnimatorTriggerMovableLinear finish = Line("Finish" + i, corner, corner + Vector3.up * 2, null, false);
            track.InitPhase = finish.InitPhase = 0;
            // This trigger spans the whole track, centre 0.5 and half width 0.5.
            track.ImmediateTriggers.Add(Phase(0.5f, 0.5f));
            finish.ImmediateTriggers.Add(Phase(1, 0.05f));
            // Reaching the end of the track, within 0.1 of phase 1, lets the switch leave onto the
            // finish line at its start.
            var exit = new MultiLinerarExitAreaDesc { phaseInfo = Phase(1, 0.1f), exitTo = finish, exitToPhase = Phase(0, 0) };
            tracks.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = track, uniqueID = "track" + i, exitAreas = { exit }, neighbors = { "finish" + i } });
            // The finish line starts closed; the second switch shows it stays closed until its
            // switch reaches the end of its track.
            tracks.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = finish, uniqueID = "finish" + i, NotAccessible = true, neighbors = { "track" + i } });
            tracks.mulLinearObjects.Add(new ActionAnimatorMultiLinearMultiActionObject.MutliLinearActionObject { actionObject = switches[i], initPhase = Phase(0, 0), startingLine = "track" + i });
            // The lever sits in a slot at the corner; the first drag below shows the switch taking
            // it along.
            var slot = new GameObject("Slot" + i);
            slot.transform.position = corner;
            carried[i] = new GameObject("Lever" + i).transform;
            carried[i].SetParent(slot.transform, false);
            // The entry ties the switch to its lever, its finish line and its track, with the
            // finish line's ID.
            AddEntry(board, "switchComp", "SwitchComponent", ("actionObject", switches[i]), ("tSwitch", carried[i]),
                ("linearAnimatorFinish", finish), ("linearAnimatorBFinish", track), ("uniqueID", "finish" + i));
            switches[i].gameObject.SetActive(true);
            track.gameObject.SetActive(true);
            finish.gameObject.SetActive(true);
        }
        Dictionary<string, GameObject> got = EndLogic(board, "solved");
        tracks.gameObject.SetActive(true);
        board.gameObject.SetActive(true);
        Host.Frame();

        // To the corner, then up: the first switch reached the end, so it climbs the finish line
        // to (2, 2) with its lever.
        Drag(camera, Front(switches[0].transform.position), new Vector3(2, 0, -0.5f));
        Move(camera, new Vector3(2, 0, -0.5f), new Vector3(2, 2, -0.5f));
        Lift(camera, new Vector3(2, 2, -0.5f));
        Near(new Vector3(2, 2, 0), switches[0].transform.position);
        Near(new Vector3(2, 2, 0), carried[0].position);   // the switch took the lever from its slot
        // Only one of the two switches has finished, so the game goes on.
        Assert.True(got["solved"].activeSelf);

        Drag(camera, Front(switches[1].transform.position), new Vector3(1, -3, -0.5f));   // not at the end: the finish line stays closed
        Move(camera, new Vector3(1, -3, -0.5f), new Vector3(1, -1, -0.5f));
        Lift(camera, new Vector3(1, -1, -0.5f));
        // The switch stays at x 1 on its track, and the lever stays in its slot at the corner.
        Near(new Vector3(1, -3, 0), switches[1].transform.position);
        Near(new Vector3(2, -3, 0), carried[1].position);
        Assert.True(got["solved"].activeSelf);
        // Carried on to the corner and up, the second switch finishes too and the game ends.
        Drag(camera, new Vector3(1, -3, -0.5f), new Vector3(2, -3, -0.5f));
        Move(camera, new Vector3(2, -3, -0.5f), new Vector3(2, -1, -0.5f));
        Lift(camera, new Vector3(2, -1, -0.5f));
        Near(new Vector3(2, -1, 0), switches[1].transform.position);
        Assert.False(got["solved"].activeSelf);
    }

    [Fact]
    public void PedestalCirclesUnlockTheMainLockWhenAllFourLocksAreTurnedAndEndWhenItIsTurnedHalfWay()
    {
        Camera camera = Room();
        CH3_Pedestal_Circles_MiniGame pedestal = Minigame<CH3_Pedestal_Circles_MiniGame>("PedestalCircles");
        // The main lock turns at the centre, the four locks at corners 2.5 out on each axis.
        ActionAnimatorTriggerMovableAngular mainLock = Dial("MainLock", Vector3.zero);
        QuarterSnaps(mainLock);
        mainLock.AnimatedActionObject.RecieverAnimators.Add(pedestal);
        mainLock.AnimatedActionObject.GetComponent<BoxCollider>().enabled = false;   // locked
        SetField(pedestal, "mainLock", mainLock);
        // The main lock unlocks at a quarter turn, within 0.02.
        SetField(pedestal, "unlockMainLockPhase", Phase(0.25f, 0.02f));
        SetField(pedestal, "tmpTransform", mainLock.AnimationPivot);
        string[] fields = { "phaseInfo0", "phaseInfo90", "phaseInfo180", "phaseInfo270", "phaseInfo360" };
        // phaseInfo0 to phaseInfo360 mark the five quarter positions, each within 0.02 of a turn,
        // about 7 degrees.
        for (int quarter = 0; quarter <= 4; quarter++) SetField(pedestal, fields[quarter], Phase(quarter / 4f, 0.02f));
        string[] corners = { "leftTop", "rightTop", "leftBottom", "rightBottom" };
        Vector3[] centres = { new Vector3(-2.5f, 2.5f, 0), new Vector3(2.5f, 2.5f, 0), new Vector3(-2.5f, -2.5f, 0), new Vector3(2.5f, -2.5f, 0) };
        var locks = new ActionAnimatorTriggerMovableAngular[4];
        var shapes = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            locks[i] = Dial(corners[i] + "Lock", centres[i]);
            QuarterSnaps(locks[i]);
            locks[i].ImmediateTriggers.Add(Phase(0.1f, 0.1f));   // away from its place, a lock locks the main lock again
            // With the trigger before it, locks cover phase 0 to 0.2 and 0.3 to 1, leaving only
            // the gap around the quarter snap at 0.25, so a lock resting anywhere but its place is
            // in a trigger.
            locks[i].ImmediateTriggers.Add(Phase(0.65f, 0.35f));
            // The shape's collider refers to the lock's handle, so touching the shape turns that
            // lock.
            var shape = new GameObject(corners[i] + "Shape", typeof(BoxCollider));
            shape.AddComponent<ActionObjectColliderReference>().ActionObjectReference = locks[i].AnimatedActionObject;
            shape.transform.SetParent(locks[i].AnimatedActionObject.transform, false);
            shapes[i] = shape.transform;
            // Lock is a non-public nested class, so it is built by reflection.
            var lockEntry = System.Activator.CreateInstance(typeof(CH3_Pedestal_Circles_MiniGame).GetNestedType("Lock", System.Reflection.BindingFlags.NonPublic));
            SetField(lockEntry, "tLock", shapes[i]);
            SetField(lockEntry, "parent", locks[i].AnimatedActionObject.transform);
            // Each corner field, leftTop to rightBottom, gets the entry for its own lock.
            SetField(pedestal, corners[i], lockEntry);
            Activate(locks[i]);
        }
        SetField(pedestal, "locks", new List<ActionAnimatorTriggerMovableAngular>(locks));
        SetField(pedestal, "collidersLocks", new List<Collider>(System.Array.ConvertAll(locks, l => l.AnimatedActionObject.ActionObjectCollider)));
        Activate(mainLock);
        Dictionary<string, GameObject> got = EndLogic(pedestal, "solved");
        pedestal.gameObject.SetActive(true);
        Host.Frame();

        Turn(camera, mainLock, 180f);   // still locked: the touch finds nothing
        Assert.Equal(0f, mainLock.CurrentAngle);
        // Three locks turned a quarter; the fourth half a turn, past its place.
        for (int i = 0; i < 3; i++) Turn(camera, locks[i], 90f);
        Turn(camera, locks[3], 180f);   // one lock past its place: still locked
        Assert.False(mainLock.AnimatedActionObject.ActionObjectCollider.enabled);
        // With the fourth lock brought to 90 degrees every lock rests at its place, and the main
        // lock's collider is turned on.
        Turn(camera, locks[3], 90f);
        Assert.True(mainLock.AnimatedActionObject.ActionObjectCollider.enabled);
        // A quarter turn of the main lock moves each shape to another lock: the rightTop shape now
        // hangs on the leftTop lock.
        Turn(camera, mainLock, 90f);
        Assert.Same(locks[0].AnimatedActionObject.transform, shapes[1].parent);   // the shapes went round a quarter
        // A quarter turn is not yet the end.
        Assert.True(got["solved"].activeSelf);
        // At half a turn the leftTop shape hangs on the rightBottom lock, each shape's collider
        // reference follows the handle it moved to, and the game ends.
        Turn(camera, mainLock, 180f);
        Assert.Same(locks[3].AnimatedActionObject.transform, shapes[0].parent);
        Assert.Same(locks[0].AnimatedActionObject, shapes[3].GetComponent<ActionObjectColliderReference>().ActionObjectReference);
        Assert.False(got["solved"].activeSelf);
    }

    [Fact]
    public void PedestalMainBuildingTowerTurnedRightOpensItsPathAndMovingThroughToTheFinishEndsIt()
    {
        Camera camera = Room();
        CH3_Pedestal_MainBuilding_MiniGame building = Minigame<CH3_Pedestal_MainBuilding_MiniGame>("MainBuilding");
        ActionObject mover = HandleAt("Mover", Vector3.zero);
        mover.RecieverAnimators.Add(building);
        ActionAnimatorMultiLinear paths = Minigame<ActionAnimatorMultiLinear>("Paths");
        paths.AnimatedActionObject = mover;
        paths.StartingLineID = "road";
        // The road runs two units right, and the bridge rises two units from its end.
        ActionAnimatorTriggerMovableLinear road = Line("Road", Vector3.zero, new Vector3(2, 0, 0), null, false);
        ActionAnimatorTriggerMovableLinear bridge = Line("Bridge", new Vector3(2, 0, 0), new Vector3(2, 2, 0), null, false);
        road.InitPhase = bridge.InitPhase = 0;
        // The top of the bridge is the finish.
        bridge.ImmediateTriggers.Add(Phase(1, 0.05f));
        // At the end of the road, within 0.1, the mover may leave onto the bridge at its start.
        var exit = new MultiLinerarExitAreaDesc { phaseInfo = Phase(1, 0.1f), exitTo = bridge, exitToPhase = Phase(0, 0) };
        paths.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = road, uniqueID = "road", exitAreas = { exit }, neighbors = { "bridge" } });
        paths.DesignLines.Add(new MultiLinerarLineDesignDesc { linearAnimator = bridge, uniqueID = "bridge", NotAccessible = true, neighbors = { "road" } });
        ActionAnimatorTriggerMovableAngular tower = Dial("Tower", new Vector3(-3, 3, 0));
        QuarterSnaps(tower);
        // The tower's trigger spans its whole turn.
        tower.ImmediateTriggers.Add(Phase(0.5f, 0.5f));
        SetField(building, "multiLinear", paths);
        SetField(building, "finishAnimator", bridge);
        // The bridge opens when the tower rests at a quarter or at three quarters, each within
        // 0.02.
        AddEntry(building, "notAccesPaths", "NotAccesiblePaths", ("angularAnimator", tower), ("uniqueIDPaths", new List<string> { "bridge" }),
            ("correctPhase", Phase(0.25f, 0.02f)), ("secondCorrectPhase", Phase(0.75f, 0.02f)));
        Dictionary<string, GameObject> got = EndLogic(building, "solved");
        mover.gameObject.SetActive(true);
        road.gameObject.SetActive(true);
        bridge.gameObject.SetActive(true);
        Activate(tower);
        paths.gameObject.SetActive(true);
        building.gameObject.SetActive(true);
        Host.Frame();
        Vector3 corner = new Vector3(2, 0, -0.5f), top = new Vector3(2, 2, -0.5f);

        Drag(camera, Front(Vector3.zero), corner);   // the bridge is still closed
        Move(camera, corner, top);
        Lift(camera, top);
        // The mover stopped at the corner, at the end of the road.
        Near(new Vector3(2, 0, 0), mover.transform.position);
        Assert.True(got["solved"].activeSelf);
        // A quarter turn of the tower opens the bridge.
        Turn(camera, tower, 90f);
        Drag(camera, corner, top);
        Assert.False(tower.AnimatedActionObject.ActionObjectCollider.enabled);   // no turning the tower under the mover
        Lift(camera, top);
        // The mover reached the top of the bridge, the finish, and the game ends.
        Near(new Vector3(2, 2, 0), mover.transform.position);
        Assert.False(got["solved"].activeSelf);
    }

    [Fact]
    public void PedestalTowersLeverSelectsTheTowerTheWheelTurnsAndTheMoverReachesTheFinishWhenBothPathsAreOpen()
    {
        Camera camera = Room();
        CH3_Pedestal_Towers_MiniGame towers = Minigame<CH3_Pedestal_Towers_MiniGame>("PedestalTowers");
        // The towers component needs an ID, since the reflection nodes below find it by CompID.
        towers.CompID = NewID("PedestalTowers");
        ActionObject mover = HandleAt("Mover", Vector3.zero);
        mover.RecieverAnimators.Add(towers);
        ActionAnimatorMultiLinear paths = Minigame<ActionAnimatorMultiLinear>("Paths");
        paths.AnimatedActionObject = mover;
        paths.StartingLineID = "road";
        // Three lines in a chain: the road runs right, bridgeA up, bridgeB right again; only the
        // road is open at the start.
        Vector3[] points = { Vector3.zero, new Vector3(2, 0, 0), new Vector3(2, 2, 0), new Vector3(4, 2, 0) };
        string[] ids = { "road", "bridgeA", "bridgeB" };
        var lines = new ActionAnimatorTriggerMovableLinear[3];
        for (int i = 0; i < 3; i++)
        {
            lines[i] = Line(ids[i], points[i], points[i + 1], null, false);
            lines[i].InitPhase = 0;
        }
        // The end of bridgeB is the finish.
        lines[2].ImmediateTriggers.Add(Phase(1, 0.05f));
        for (int i = 0; i < 3; i++)
        {
            // Each line exits at phase 1 onto the next line's start and at phase 0 onto the
            // previous line's end, so the mover can go both ways along the chain.
            var line = new MultiLinerarLineDesignDesc { linearAnimator = lines[i], uniqueID = ids[i], NotAccessible = i > 0 };
            if (i > 0)
            {
                line.neighbors.Add(ids[i - 1]);
                line.exitAreas.Add(new MultiLinerarExitAreaDesc { phaseInfo = Phase(0, 0.1f), exitTo = lines[i - 1], exitToPhase = Phase(1, 0) });
            }
            if (i < 2)
            {
                line.neighbors.Add(ids[i + 1]);
                line.exitAreas.Add(new MultiLinerarExitAreaDesc { phaseInfo = Phase(1, 0.1f), exitTo = lines[i + 1], exitToPhase = Phase(0, 0) });
            }
            paths.DesignLines.Add(line);
        }
        var towerDials = new ActionAnimatorTriggerMovableAngular[2];
        for (int i = 0; i < 2; i++)
        {
            // The towers have no handles; the test turns them only through the wheel.
            towerDials[i] = Minigame<ActionAnimatorTriggerMovableAngular>("Tower" + i);
            towerDials[i].AnimationPivot = new GameObject("Tower" + i + "Pivot").transform;
            towerDials[i].UpType = AngularUpTypeEnum.UpIs_Z;
            towerDials[i].EndAngle = 90f;
            towerDials[i].ImmediateTriggers.Add(Phase(0.5f, 0.5f));
            // Each tower opens one bridge, tower 0 bridgeA and tower 1 bridgeB.
            AddEntry(towers, "notAccesPaths", "NotAccesiblePaths", ("angularAnimator", towerDials[i]), ("uniqueIDPath", ids[i + 1]));
        }
        // The wheel turns up to 3600 degrees, ten full turns.
        ActionAnimatorTriggerMovableAngular wheel = Dial("Wheel", new Vector3(-3, -3, 0), 3600f);
        ActionAnimatorTriggerMovableAngular lever = Dial("Lever", new Vector3(-3, 3, 0), 60f);
        // The lever moves over 60 degrees and starts in the middle, at 30, with triggers at both
        // ends.
        lever.InitPhase = 0.5f;
        lever.Snaps.Add(Phase(0.5f, 0.5f));   // it springs back to the middle
        lever.ImmediateTriggers.Add(Phase(1, 0.1f));
        lever.ImmediateTriggers.Add(Phase(0, 0.1f));
        SetField(towers, "multiLinear", paths);
        SetField(towers, "finishAnimator", lines[2]);
        // finishInOne and finishInZero mark the two ends of the finish line within 0.02.
        SetField(towers, "finishInOne", Phase(1, 0.02f));
        SetField(towers, "finishInZero", Phase(0, 0.02f));
        SetField(towers, "leverIsUp", Phase(1, 0.1f));
        SetField(towers, "leverIsDown", Phase(0, 0.1f));
        SetField(towers, "leverAnimator", lever);
        // The wheel drives the tower the lever has selected.
        SetField(towers, "movementAnimator", wheel);
        // the lever's signal holds the lever for its animation's time, as the scene's graph does
        var graph = ScriptableObject.CreateInstance<LogicGraph>();
        var pulled = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
        pulled.CustomSignal = "ROTATE_UP";
        var hold = CallWithBool(towers, "REFLNODE_LeverInAction", "enabled", true);
        var delay = ScriptableObject.CreateInstance<DelayLogicNode>();
        delay.Delay = 1f;
        typeof(GameControlingLogicNode).GetField("_gameControllingFlags", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .SetValue(delay, (GameControlingFlagsEnum)0);   // it only holds the lever, it takes no control of the game
        // The chain: the signal enables the lever hold, a one second delay follows, then the hold
        // is disabled.
        pulled.SlotOut1.Add(new LogicTransition(hold, NodeSlotEnum.S1));
        hold.SlotOut1.Add(new LogicTransition(delay, NodeSlotEnum.S1));
        delay.SlotOut1.Add(new LogicTransition(CallWithBool(towers, "REFLNODE_LeverInAction", "enabled", false), NodeSlotEnum.S1));
        graph.EventVerifiers.Add(pulled);
        // Markers for ROTATE_UP and ROTATE_DOWN show which lever signal came.
        Dictionary<string, GameObject> got = EndLogic(towers, graph, "solved", "ROTATE_UP", "ROTATE_DOWN");
        mover.gameObject.SetActive(true);
        foreach (var line in lines) line.gameObject.SetActive(true);
        foreach (var tower in towerDials) tower.gameObject.SetActive(true);
        Activate(wheel);
        Activate(lever);
        paths.gameObject.SetActive(true);
        towers.gameObject.SetActive(true);
        Host.Frame();
        Vector3 corner = new Vector3(2, 0, -0.5f), top = new Vector3(2, 2, -0.5f), end = new Vector3(4, 2, -0.5f);

        Turn(camera, wheel, 460f);   // five turns of the wheel turn the selected tower a quarter, no further
        // Exactly one tower reached its end.
        Assert.Equal(1, System.Array.FindAll(towerDials, t => t.CurrentPhase >= 0.99f).Length);
        Vector3 back = new Vector3(1, 0, -0.5f);
        Drag(camera, Front(Vector3.zero), corner);   // one path is still closed; back off the towers' paths, the lever works again
        Move(camera, corner, top);
        Move(camera, top, end);
        Move(camera, end, top);
        Move(camera, top, corner);
        Move(camera, corner, back);
        Host.Frame();   // held still: no sliding on
        Lift(camera, back);
        // The mover rests at (1, 0), back on the road.
        Near(new Vector3(1, 0, 0), mover.transform.position);
        Assert.True(got["solved"].activeSelf);
        // Turned to 60 degrees, the top of its range, the lever sends ROTATE_DOWN and not
        // ROTATE_UP.
        Turn(camera, lever, 60f);
        // One second covers the delay that holds the lever.
        Host.RunFor(1f);
        Assert.False(got["ROTATE_UP"].activeSelf);
        Assert.True(got["ROTATE_DOWN"].activeSelf);
        // Turning the wheel on to 920, another 460 degrees, brings the other tower round as well.
        Turn(camera, wheel, 920f);
        Assert.True(towerDials[0].CurrentPhase >= 0.99f && towerDials[1].CurrentPhase >= 0.99f);
        // With both bridges open the mover goes all the way to the end of bridgeB.
        Drag(camera, back, corner);
        Move(camera, corner, top);
        Move(camera, top, end);
        Lift(camera, end);
        Near(new Vector3(4, 2, 0), mover.transform.position);
        Assert.False(got["solved"].activeSelf);
    }

    [Fact]
    public void BookOfBackersOpensWithItsPageTextsAndACoverDraggedPastHalfWayTurnsThePage()
    {
        Camera camera = Room();
        // The language pack holds one item, keyed D_Backers_Title; the title page below expects
        // its text.
        Host.RegisterResource(LocalisationManager.LanguagePackDirectory + "EN", new TextAsset("<language name=\"English\" title=\"EN\"><item key=\"D_Backers_Title\">Our backers</item></language>"));
        var managers = new GameObject("Localisation");
        // The manager stays off until its font list is set.
        managers.SetActive(false);
        var localisation = managers.AddComponent<LocalisationManager>();
        var font = new SeriallizableWrapperTMProFontAsset();
        // A font wrapper listing only EN.
        font.languageTitle.Add("EN");
        SetField(localisation, "fontAssets", new List<SeriallizableWrapperTMProFontAsset> { font });
        managers.SetActive(true);
        localisation.LanguagePackLoad("EN");

        BookOfBackers book = Minigame<BookOfBackers>("BookOfBackers");
        book.CompID = NewID("BookOfBackers");
        // A part rotated about y; the page angles below are read against these angles.
        GameObject Part(string name, float yAngle)
        {
            var part = new GameObject(name);
            part.transform.rotation = Quaternion.Euler(0, yAngle, 0);
            return part;
        }
        // The opened front part lies at 170 degrees; the right stack lies at 10, 12 and 14 and the
        // left at 166, 164 and 162.
        book.OpenedBookTransformForFrontPart = Part("FrontOpened", 170);
        (book.OpenedBookRightQueue0, book.OpenedBookRightQueue1, book.OpenedBookRightQueue2) = (Part("Right0", 10), Part("Right1", 12), Part("Right2", 14));
        (book.OpenedBookLeftQueue0, book.OpenedBookLeftQueue1, book.OpenedBookLeftQueue2) = (Part("Left0", 166), Part("Left1", 164), Part("Left2", 162));
        book.FrontPart = Part("FrontPart", 0);
        book.FrontDeskAnimator = AnimatorOn("FrontDesk");
        book.BackDeskAnimator = AnimatorOn("BackDesk");
        book.PagesParent = new GameObject("Pages").transform;
        var pagePrefab = new GameObject("Page", typeof(Animator));
        // The prefab is off while its texts are attached, then switched on.
        pagePrefab.SetActive(false);
        book.PagePrefab = pagePrefab.AddComponent<BookOfBackersPage>();
        book.PagePrefab.PageAnimator = pagePrefab.GetComponent<Animator>();
        book.PagePrefab.FrontText = new GameObject("Front", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
        book.PagePrefab.BackText = new GameObject("Back", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
        book.PagePrefab.FrontText.transform.SetParent(pagePrefab.transform);
        book.PagePrefab.BackText.transform.SetParent(pagePrefab.transform);
        pagePrefab.SetActive(true);
        var titleKey = ScriptableObject.CreateInstance<LocalisationKey>();
        titleKey.LocalKey = "Backers_Title";
        // Seven pages of content: the localised title, then names 1 to names 6.
        book.PagesContent.Add(new BookOfBackers.PageDefinition { LocalisedContentKey = titleKey });
        for (int page = 1; page < 7; page++) book.PagesContent.Add(new BookOfBackers.PageDefinition { NonLocalizedContent = "names " + page });
        ActionObject backCover = HandleAt("BackCover", new Vector3(2.5f, 0, 0)), frontCover = HandleAt("FrontCover", new Vector3(-2.5f, 0, 0));
        (book.BackCoverActionObject, book.FrontCoverActionObject) = (backCover, frontCover);
        foreach (ActionObject cover in new[] { backCover, frontCover })
        {
            cover.RecieverAnimators.Add(book);
            cover.gameObject.SetActive(true);
        }
        book.gameObject.SetActive(true);
        var graph = ScriptableObject.CreateInstance<LogicGraph>();
        foreach (string operation in new[] { "Open", "Close" })
        {
            var verifier = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
            verifier.CustomSignal = operation;
            // Each signal calls the book's reflection method of the same operation.
            verifier.SlotOut1.Add(new LogicTransition(Call(book, "REFLNODE_" + operation + "Book()"), NodeSlotEnum.S1));
            graph.EventVerifiers.Add(verifier);
        }
        GraphicalLogicHandler logic = Handler("BookLogic", graph);
        Host.Frame();
        // After one frame the pages are children of PagesParent; child 2 is the first page and
        // child 0 the third.
        BookOfBackersPage firstPage = book.PagesParent.GetChild(2).GetComponent<BookOfBackersPage>();
        BookOfBackersPage thirdPage = book.PagesParent.GetChild(0).GetComponent<BookOfBackersPage>();
        Vector3 back = Front(backCover.transform.position), front = Front(frontCover.transform.position);

        // Two seconds after Open the first page shows the title and names 1, the third page names
        // 5 on its back, and the first page rests at 14 degrees, the top of the right stack.
        LogicHandler.SendSignalToLogicHandler(logic.CompID, "Open");
        Host.RunFor(2.1f);
        Assert.Equal("Our backers", firstPage.FrontText.text);
        Assert.Equal("names 1", firstPage.BackText.text);
        Assert.Equal("names 5", thirdPage.BackText.text);
        Assert.Equal(14f, firstPage.transform.rotation.eulerAngles.y, 2);
        DragAndLift(camera, back, back + Vector3.left * 0.7f);   // not past half way: the page falls back
        Host.RunFor(1f);
        Assert.Equal(14f, firstPage.transform.rotation.eulerAngles.y, 2);
        // Dragged to x -1, past half way, the page turns over to 166 degrees, the top of the left
        // stack.
        DragAndLift(camera, back, new Vector3(-1, 0, -0.5f));
        Host.RunFor(1f);
        Assert.Equal(166f, firstPage.transform.rotation.eulerAngles.y, 2);
        // The front cover dragged right turns the page back to the right stack.
        DragAndLift(camera, front, new Vector3(1, 0, -0.5f));
        Host.RunFor(1f);
        Assert.Equal(14f, firstPage.transform.rotation.eulerAngles.y, 2);

        // nepárny počet strán: tretie otočenie dotiahne posledné strany, posledná ("names 6") ostane vpravo a nič nezlyhá
        List<string> errors = LoggedErrors(() =>
        {
            // Three more turns, each given a second to settle.
            for (int turn = 0; turn < 3; turn++)
            {
                DragAndLift(camera, back, new Vector3(-1, 0, -0.5f));
                Host.RunFor(1f);
            }
        });
        // The three turns logged no errors.
        Assert.Empty(errors);
        // The third page lies at 164, second on the left stack, while the first page shows names 6
        // at 10, the bottom of the right stack.
        Assert.Equal(164f, thirdPage.transform.rotation.eulerAngles.y, 2);
        Assert.Equal("names 6", firstPage.FrontText.text);
        Assert.Equal(10f, firstPage.transform.rotation.eulerAngles.y, 2);

        // Close brings the first page's local rotation and the front part back to zero.
        LogicHandler.SendSignalToLogicHandler(logic.CompID, "Close");
        Host.RunFor(1.1f);
        Assert.Equal(0f, firstPage.transform.localRotation.eulerAngles.y, 2);
        Assert.Equal(Quaternion.identity, book.FrontPart.transform.localRotation);
    }

    [Fact]
    public void WorkBenchDiscsCarryTheirSlotElementsRoundAndIntoTheSharedSlotAndEndWhenEverySlotHoldsAFinalElement()
    {
        Camera camera = Room();
        CH3_WorkBench_CirclesMiniGame workBench = Minigame<CH3_WorkBench_CirclesMiniGame>("WorkBench");
        // Slots in clockwise order; each offset puts a slot 1.5 from its disc's pivot.
        string[] slots = { "TOP", "RIGHT", "BOTTOM", "LEFT" };
        Vector3[] offsets = { new Vector3(0, 1.5f, 0), new Vector3(1.5f, 0, 0), new Vector3(0, -1.5f, 0), new Vector3(-1.5f, 0, 0) };
        var discs = new ActionAnimatorTriggerMovableAngular[2];
        var elements = new Transform[2][];
        var mechanisms = new object[2];
        for (int d = 0; d < 2; d++)
        {
            discs[d] = Dial("Disc" + d, new Vector3(d == 0 ? -1.5f : 1.5f, 0, 0));
            QuarterSnaps(discs[d]);
            discs[d].InitSnappingValue = discs[d].InitSnapEndEventCalled = true;   // at rest in its snap
            discs[d].AnimatedActionObject.RecieverAnimators.Add(workBench);
            // The mechanism names the disc's resting phases: X at 0 and 1, Y at a quarter, C at
            // half and D at three quarters, each within 0.02.
            mechanisms[d] = AddEntry(workBench, "movingMechanisms", "MovingMechanism", ("angularAnimator", discs[d]), ("initPhase", "X"),
                ("phasesX", new List<PhaseInfo> { Phase(0, 0.02f), Phase(1, 0.02f) }), ("phasesY", new List<PhaseInfo> { Phase(0.25f, 0.02f) }),
                ("phasesC", new List<PhaseInfo> { Phase(0.5f, 0.02f) }), ("phasesD", new List<PhaseInfo> { Phase(0.75f, 0.02f) }));
            // The right disc's LEFT element is the left disc's RIGHT element: with the discs at x
            // -1.5 and 1.5, both slots are at the origin and hold one shared Transform.
            elements[d] = new Transform[4];
            for (int s = 0; s < 4; s++)
                elements[d][s] = d == 1 && s == 3 ? elements[0][1] : Point("Element" + d + slots[s], discs[d].AnimationPivot.position + offsets[s]);
        }
        // the left disc turned a quarter to the left is the solution: its right slot (shared with the right disc's left one) gets its bottom element
        for (int d = 0; d < 2; d++)
            for (int s = 0; s < 4; s++)
            {
                // The left disc's slot s needs the element from slot s + 1, so TOP needs the RIGHT
                // element; the right disc keeps its own elements except LEFT, which needs the left
                // disc's BOTTOM element.
                Transform final = d == 0 ? elements[0][(s + 1) % 4] : s == 3 ? elements[0][2] : elements[1][s];
                // Only the slots at the origin are shared; slots[4 - s] maps RIGHT to LEFT and
                // LEFT to RIGHT, the other disc's side of the same slot.
                bool shared = d == 0 && s == 1 || d == 1 && s == 3;
                AddEntry(mechanisms[d], "slots", "SlotMechanism", ("position", slots[s]), ("initElement", elements[d][s]),
                    ("sharedAngular", shared ? discs[1 - d] : null), ("sharedPosition", shared ? slots[4 - s] : "NONE"), ("finalElements", new List<Transform> { final }));
            }
        Dictionary<string, GameObject> got = EndLogic(workBench, "solved");
        Activate(discs[0]);
        Activate(discs[1]);
        workBench.gameObject.SetActive(true);
        Host.Frame();

        Turn(camera, discs[1], 90f);   // the right disc takes the shared element round and gives its top one to the left disc
        // The shared element went round to the right disc's bottom slot.
        Near(discs[1].AnimationPivot.position + offsets[2], elements[0][1].position);
        Assert.True(got["solved"].activeSelf);
        // Turned back to 0, the right disc returns the shared element to the origin.
        Turn(camera, discs[1], 0f);
        Turn(camera, discs[0], 90f);
        // The left disc's quarter turn carries the shared element up to its TOP slot, its final
        // one, and every slot then holds a final element.
        Near(discs[0].AnimationPivot.position + offsets[0], elements[0][1].position);
        Assert.False(got["solved"].activeSelf);
    }
}
