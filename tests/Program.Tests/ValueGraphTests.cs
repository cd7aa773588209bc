/*
 * Drives value graphs through a scene's logic handler. Each test builds a ValueGraph of nodes,
 * pairs logic nodes with custom signals, sends those signals one frame at a time and checks node
 * values, raised events, saved text and written files. The helpers create nodes with numbered IDs,
 * start a handler, and set up profile and game managers for the persistence tests. Those managers
 * must be running before the handler's logic saves or loads anything.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ValueGraphTests : EngineTest
{
    // ---- scene building ----

    public ValueGraphTests()
    {
        // xUnit builds a new instance for each test, so every test gets its own ComponentsManager
        // object.
        new GameObject("Components", typeof(ComponentsManager));
    }

    static T AddNode<T>(ValueGraph graph, string name, float initValue = 0f) where T : ValueNode
    {
        T node = ScriptableObject.CreateInstance<T>();
        node.NodeName = name;
        node.InitValue = initValue;
        // IDs follow the order in which nodes are added: the first node gets 1 and the third gets
        // 3.
        node.ValueNodeID = graph.ValueNodes.Count + 1;
        node.ParentGraph = graph;
        graph.ValueNodes.Add(node);
        return node;
    }

    /// <summary>A logic handler in the scene; each of its graph's verifiers starts the paired node when that custom signal reaches it.</summary>
    static GraphicalLogicHandler StartLogic(params (string signal, BaseGUILogicNode node)[] entries)
    {
        GraphicalLogicHandler handler = NewLogicHandler(entries);
        // One frame passes so the handler is running before the first Send.
        Host.Frame();
        return handler;
    }

    static void Send(GraphicalLogicHandler handler, string signal)
    {
        LogicHandler.SendSignalToLogicHandler(handler.CompID, signal);
        // The frame lets the handler act on the signal, so the asserts that follow read the values
        // it wrote.
        Host.Frame();
    }

    static ValueNodeManualSetLogicNode SetNode(float value, params ValueNode[] nodes)
    {
        var node = ScriptableObject.CreateInstance<ValueNodeManualSetLogicNode>();
        node.ValueToSet = value;
        // The nodes are written in list order; the first test's event record shows KeyFound,
        // DoorOpened, HintSeen in that order.
        node.ValueNodeList.List.AddRange(nodes);
        return node;
    }

    /// <summary>Wires each out slot N of the query to a node that writes N into the outcome node.</summary>
    static BaseGUILogicNode WithOutcome(BaseGUILogicNode query, ValueNode outcome)
    {
        // Slot index i writes i + 1, so a query that leaves through SlotOut2 leaves 2 in the
        // outcome node. Slots a query does not have are null and are skipped.
        List<LogicTransition>[] slots = { query.SlotOut1, query.SlotOut2, query.SlotOut3, query.SlotOut4 };
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i] != null) slots[i].Add(new LogicTransition(SetNode(i + 1, outcome), NodeSlotEnum.S1));
        }
        return query;
    }

    /// <summary>The managers a scene holds for profiles (audio mixer, localisation with its English pack, profiles), started, with the profile "Ann" active.</summary>
    static ProfileManager StartProfileManagers() { return StartProfiles(ProfileManagers(HelloPack, "Profile managers"), "Ann"); }

    /// <summary>The game managers: input, stages with their persistent assets, and persistence with its blocks; woken and started.</summary>
    static PersistenceManager StartGameManagers(PersistentStageInfo stageInfo, PersistentPreviousStagesInfo previousInfo,
        PersistenceBlock progress, PersistenceBlock stage, PersistenceBlock previous, PersistenceBlock achievements, params PersistenceBlock[] others)
    {
        var managers = new GameObject("Managers");
        // The object stays inactive while components are added and their fields filled, so the
        // managers only wake once every block and asset is assigned.
        managers.SetActive(false);
        managers.AddComponent<InputManagerAdvanced>();
        StageManager stageManager = managers.AddComponent<StageManager>();
        stageManager.PersistentInfoAboutCurrentStage = stageInfo;
        stageManager.PersistentInfoAboutPreviousStages = previousInfo;
        PersistenceManager persistence = managers.AddComponent<PersistenceManager>();
        persistence.ProgressBlock = progress;
        persistence.StageBlock = stage;
        persistence.StagePreviousBlock = previous;
        persistence.AchievementsBlock = achievements;
        persistence.PersistenceBlocks.AddRange(others);
        managers.SetActive(true);
        Host.Frame();
        // The tests rely on the managers having started before any logic node saves or loads.
        Host.Frame();
        return persistence;
    }

    static StageControl NewStageControl(string name, out Stage stage)
    {
        stage = ScriptableObject.CreateInstance<Stage>();
        stage.StageName = name;
        return NewStageControl(stage, false);
    }

    // ---- job 1: value graph state ----

    [Fact]
    public void ChangedValuesRaiseTheEventAndTheSaveKeepsReachedCheckpointsWithTheirDependencies()
    {
        var progress = ScriptableObject.CreateInstance<ValueGraph>();
        ProgressValueNode doorOpened = AddNode<ProgressValueNode>(progress, "DoorOpened");
        doorOpened.IsCheckPoint = true;
        ProgressValueNode keyFound = AddNode<ProgressValueNode>(progress, "KeyFound");
        doorOpened.DependencyList.Add(keyFound);
        ProgressValueNode chestOpened = AddNode<ProgressValueNode>(progress, "ChestOpened");
        chestOpened.IsCheckPoint = true;
        ProgressValueNode coins = AddNode<ProgressValueNode>(progress, "Coins", 5f);
        chestOpened.DependencyList.Add(coins);
        ValueNode hintSeen = AddNode<ValueNode>(progress, "HintSeen");
        // Resets every node to its init value, so Coins starts at 5 and the rest at 0.
        progress.InitPersistent();
        var changed = new List<string>();
        // The handler is added after the reset, so only changes made by the signals are recorded.
        progress.ValueNodeChanged += node => changed.Add(node.NodeName);

        ValueNodeManualSetLogicNode open = SetNode(1f, keyFound, doorOpened, hintSeen);
        var addCoins = ScriptableObject.CreateInstance<ValueNodeArithmeticLogicNode>();
        addCoins.UseValForFirst = false;
        addCoins.FirstValNode = coins;
        addCoins.SecondVal = 3f;
        addCoins.ResultValNode = coins;
        // Chained after the set node, the arithmetic node adds 3 to Coins on each signal: 5
        // becomes 8, then 11.
        open.SlotOut1.Add(new LogicTransition(addCoins, NodeSlotEnum.S1));
        GraphicalLogicHandler handler = StartLogic(("progress", open));

        Send(handler, "progress");
        Assert.Equal(new[] { "KeyFound", "DoorOpened", "HintSeen", "Coins" }, changed);
        changed.Clear();
        Send(handler, "progress");
        // The second signal writes 1 into nodes that already hold 1, and no event follows. Only
        // Coins, which really changes, is reported.
        Assert.Equal(new[] { "Coins" }, changed);
        Assert.Equal(11f, coins.Value);

        // the door's checkpoint is reached: it and its dependency keep their values; the chest's is not: they keep their init values
        string saved = progress.GetObjectDataForSaving();
        // The count is 4 because only the four ProgressValueNodes are saved and the plain HintSeen
        // node is left out. DoorOpened holds 1, so it and its dependency KeyFound keep 1.
        // ChestOpened holds 0, so it and Coins are saved at their init values 0 and 5, even though
        // Coins holds 11.
        Assert.Equal(string.Join(Environment.NewLine, "4", "DoorOpened", "1", "KeyFound", "1", "ChestOpened", "0", "Coins", "5"), saved);

        progress.InitPersistent();
        // Values follow node order: DoorOpened, KeyFound, ChestOpened, Coins, HintSeen.
        Assert.Equal(new[] { 0f, 0f, 0f, 5f, 0f }, progress.ValueNodes.ConvertAll(n => n.Value));
        progress.LoadObjectFromSavedData(saved);
        Assert.Equal(new[] { 1f, 1f, 0f, 5f, 0f }, progress.ValueNodes.ConvertAll(n => n.Value));
    }

    // ---- job 2: query nodes ----

    [Fact]
    public void QueryNodesTakeTheOutSlotThatTheValuesAndTheirDependenciesGive()
    {
        var progress = ScriptableObject.CreateInstance<ValueGraph>();
        ValueNode outcome = AddNode<ValueNode>(progress, "Outcome");
        ValueNode key = AddNode<ValueNode>(progress, "Key");
        ValueNode door = AddNode<ValueNode>(progress, "Door");
        ValueNode lamp = AddNode<ValueNode>(progress, "Lamp");
        door.DependencyList.Add(key);
        lamp.DependencyList.Add(key);

        var basic = ScriptableObject.CreateInstance<ValueNodeQueryBasicLogicNode>();
        basic.QueryNode = door;
        var all = ScriptableObject.CreateInstance<ValueNodeQueryBasicMultipleLogicNode>();
        all.QueryType = ValueNodeQueryTypeEnum.Use_And;
        all.ValueNodeList.List.AddRange(new[] { key, door });
        var any = ScriptableObject.CreateInstance<ValueNodeQueryBasicMultipleLogicNode>();
        any.QueryType = ValueNodeQueryTypeEnum.Use_Or;
        any.ValueNodeList.List.AddRange(new[] { key, door });
        var depend = ScriptableObject.CreateInstance<ValueNodeQueryDependLogicNode>();
        depend.QueryNode = door;
        var allReady = ScriptableObject.CreateInstance<ValueNodeQueryDependMultipleLogicNode>();
        allReady.QueryType = ValueNodeQueryTypeEnum.Use_And;
        allReady.ValueNodeList.List.AddRange(new[] { door, lamp });
        var anyReady = ScriptableObject.CreateInstance<ValueNodeQueryDependMultipleLogicNode>();
        anyReady.QueryType = ValueNodeQueryTypeEnum.Use_Or;
        anyReady.ValueNodeList.List.AddRange(new[] { door, lamp });
        var compare = ScriptableObject.CreateInstance<ValueNodeCompareLogicNode>();
        compare.UseValForFirst = false;
        compare.FirstValNode = key;
        compare.SecondVal = 1f;
        GraphicalLogicHandler handler = StartLogic(
            ("basic", WithOutcome(basic, outcome)), ("all", WithOutcome(all, outcome)), ("any", WithOutcome(any, outcome)),
            ("depend", WithOutcome(depend, outcome)), ("allReady", WithOutcome(allReady, outcome)), ("anyReady", WithOutcome(anyReady, outcome)),
            ("compare", WithOutcome(compare, outcome)));
        // Clearing the outcome first means a query that takes no slot reads 0 rather than the
        // previous answer.
        Func<string, float> ask = signal => { outcome.Value = 0f; Send(handler, signal); return outcome.Value; };

        // With every value at 0, the basic queries take slot 2 (not set) and the dependency query
        // takes slot 4.
        Assert.Equal(new[] { 2f, 2f, 2f, 4f, 2f, 2f }, new[] { ask("basic"), ask("all"), ask("any"), ask("depend"), ask("allReady"), ask("anyReady") });
        key.Value = 1f;
        // With Key set, the OR query passes (1) while AND and the basic door query fail (2). Door
        // is unset and its dependency Key is met, so depend takes slot 1. Lamp is in the same
        // state, so both multiple dependency queries take slot 1.
        Assert.Equal(new[] { 2f, 2f, 1f, 1f, 1f, 1f }, new[] { ask("basic"), ask("all"), ask("any"), ask("depend"), ask("allReady"), ask("anyReady") });
        door.Value = 1f;
        // With Door also set, depend takes slot 2. AND over the dependency queries now fails
        // because Door is set (2), while OR still passes through Lamp (1).
        Assert.Equal(new[] { 1f, 1f, 1f, 2f, 2f, 1f }, new[] { ask("basic"), ask("all"), ask("any"), ask("depend"), ask("allReady"), ask("anyReady") });
        key.Value = 0f;
        // Door set while its dependency Key is unset gives slot 3, so the four depend slots cover
        // every combination of Door and Key.
        Assert.Equal(3f, ask("depend"));

        // each comparison of the key's value with 1, for the key at 0, 1 and 2
        var expected = new Dictionary<CompareOperationEnum, float[]>
        {
            { CompareOperationEnum.Less, new[] { 1f, 2f, 2f } },
            { CompareOperationEnum.LessOrEqual, new[] { 1f, 1f, 2f } },
            { CompareOperationEnum.Equal, new[] { 2f, 1f, 2f } },
            { CompareOperationEnum.GreaterOrEqual, new[] { 2f, 1f, 1f } },
            { CompareOperationEnum.Greater, new[] { 2f, 2f, 1f } },
        };
        // A true comparison takes slot 1 and a false one slot 2. For example, Less with Key at 0
        // checks 0 < 1 and writes 1.
        foreach (var operation in expected)
        {
            compare.CompareOperation = operation.Key;
            var outcomes = new float[3];
            for (int value = 0; value < 3; value++)
            {
                key.Value = value;
                outcomes[value] = ask("compare");
            }
            Assert.Equal(operation.Value, outcomes);
        }

        // a missing (null) entry of the list: AND is not met, OR passes it over
        key.Value = 1f;
        door.Value = 0f;
        // Key is 1 and Door and Lamp are 0, which gave 1 for both queries at the second check
        // above. With a null entry at the front, only the AND query changes, to 2.
        allReady.ValueNodeList.List.Insert(0, null);
        anyReady.ValueNodeList.List.Insert(0, null);
        Assert.Equal(new[] { 2f, 1f }, new[] { ask("allReady"), ask("anyReady") });
    }

    // ---- job 3: write nodes ----

    [Fact]
    public void WriteNodesSetComputeAndResetTheValues()
    {
        var progress = ScriptableObject.CreateInstance<ValueGraph>();
        ValueNode lives = AddNode<ValueNode>(progress, "Lives", 3f);
        ValueNode score = AddNode<ValueNode>(progress, "Score");
        ValueNode bonus = AddNode<ValueNode>(progress, "Bonus");
        ValueNode result = AddNode<ValueNode>(progress, "Result");
        // Sets Lives to its init value 3 and the other nodes to 0.
        progress.InitAllValues();

        ValueNodeManualSetLogicNode copyLives = SetNode(0f, bonus);
        // The first value comes from the Lives node, so the 0 passed to SetNode is not what Bonus
        // receives: Bonus becomes 3.
        copyLives.UseValForFirst = false;
        copyLives.FirstValNode = lives;
        var calc = ScriptableObject.CreateInstance<ValueNodeArithmeticLogicNode>();
        calc.UseValForFirst = false;
        calc.FirstValNode = score;
        calc.UseValForSecond = false;
        calc.SecondValNode = lives;
        calc.ResultValNode = result;
        var init = ScriptableObject.CreateInstance<ValueGraphInitLogicNode>();
        init.ValueGraphList.List.Add(progress);
        // The "set" node writes 7 into both Score and Bonus.
        GraphicalLogicHandler handler = StartLogic(("set", SetNode(7f, score, bonus)), ("copy", copyLives), ("calc", calc), ("init", init));

        Send(handler, "set");
        Assert.Equal(new[] { 7f, 7f }, new[] { score.Value, bonus.Value });
        Send(handler, "copy");
        Assert.Equal(3f, bonus.Value);

        var results = new List<float>();
        foreach (ArithmeticOperationEnum operation in new[] { ArithmeticOperationEnum.Addition, ArithmeticOperationEnum.Subtraction, ArithmeticOperationEnum.Multiplication, ArithmeticOperationEnum.Division })
        {
            calc.Operation = operation;
            Send(handler, "calc");
            results.Add(result.Value);
        }
        // Score 7 and Lives 3 give 7 + 3, 7 − 3, 7 × 3 and 7 / 3, in that order.
        Assert.Equal(new[] { 10f, 4f, 21f, 7f / 3f }, results);
        lives.Value = 0f;
        Send(handler, "calc");
        // Division is still the chosen operation, and with a divisor of 0 the result is 0 rather
        // than an infinity.
        Assert.Equal(0f, result.Value);

        Send(handler, "init");
        // The init node returns every node of the listed graph to its init value: Lives back to 3
        // and the others to 0.
        Assert.Equal(new[] { 3f, 0f, 0f, 0f }, progress.ValueNodes.ConvertAll(n => n.Value));
    }

    // ---- job 4: progress nodes that store the stage ----

    [Fact]
    public void ProgressNodesStoreTheStageAndPreviousStageThenSetTheValues()
    {
        ProfileManager profiles = StartProfileManagers();
        StageControl hallControl = NewStageControl("Hall", out Stage hall);
        StageControl deskControl = NewStageControl("Desk", out Stage desk);
        var stageInfo = ScriptableObject.CreateInstance<PersistentStageInfo>();
        var previousInfo = ScriptableObject.CreateInstance<PersistentPreviousStagesInfo>();
        var progress = ScriptableObject.CreateInstance<ValueGraph>();
        ProgressValueNode hallVisited = AddNode<ProgressValueNode>(progress, "HallVisited");
        ProgressValueNode deskOpened = AddNode<ProgressValueNode>(progress, "DeskOpened");
        // The block names passed here are also the file names checked in the last test.
        StartGameManagers(stageInfo, previousInfo, Block("progress", progress), Block("stage", stageInfo), Block("previous", previousInfo), Block("achievements"));
        var storedWhenSet = new List<string>();
        // Records which stage name is stored at the moment each value changes. This shows the
        // stage is stored before the value is set.
        progress.ValueNodeChanged += node => storedWhenSet.Add(stageInfo.StoredStageName);

        var enterHall = ScriptableObject.CreateInstance<ProgressNodeManualSetLogicNode>();
        enterHall.StoringStageOverride = hall;
        enterHall.ValueToSet = 1f;
        enterHall.ValueNodeList.List.Add(hallVisited);
        var openDesk = ScriptableObject.CreateInstance<ProgressNodeManulSetWithPreviousStateLogicNode>();
        openDesk.StoringStageOverride = desk;
        openDesk.StoringPreviousStageOverride = hall;
        openDesk.ValueToSet = 1f;
        openDesk.ValueNodeList.List.Add(deskOpened);
        GraphicalLogicHandler handler = StartLogic(("hall", enterHall), ("desk", openDesk));

        Send(handler, "hall");
        // The profile now holds the override stage's name under "stage".
        Assert.Equal(new[] { "Hall" }, profiles.LoadObjectData("stage"));
        Assert.Equal(1f, hallVisited.Value);

        Send(handler, "desk");
        Assert.Equal(new[] { "Desk" }, profiles.LoadObjectData("stage"));
        // The previous stage override is handed to the current stage's control.
        Assert.Same(hall, deskControl.PreviousStage);
        // The previous-stages block is saved as a count followed by pairs of stage name and
        // previous stage name.
        Assert.Equal(new[] { string.Join(Environment.NewLine, "1", "Desk", "Hall") }, profiles.LoadObjectData("previous"));
        Assert.Equal(1f, deskOpened.Value);
        // Each change was reported after its own stage had been stored: Hall for the first node,
        // Desk for the second.
        Assert.Equal(new[] { "Hall", "Desk" }, storedWhenSet);
    }

    // ---- job 5: saving and loading every block ----

    [Fact]
    public void DataPersistenceSavesEveryBlockToItsFileAndLoadsThemBack()
    {
        ProfileManager profiles = StartProfileManagers();
        var stageInfo = ScriptableObject.CreateInstance<PersistentStageInfo>();
        var previousInfo = ScriptableObject.CreateInstance<PersistentPreviousStagesInfo>();
        var progress = ScriptableObject.CreateInstance<ValueGraph>();
        ValueNode coins = AddNode<ValueNode>(progress, "Coins", 1f);
        var achievements = ScriptableObject.CreateInstance<ValueGraph>();
        ValueNode firstDoor = AddNode<ValueNode>(achievements, "FirstDoor");
        var lights = ScriptableObject.CreateInstance<ValueGraph>();
        ValueNode lampOn = AddNode<ValueNode>(lights, "LampOn");
        StartGameManagers(stageInfo, previousInfo, Block("progress", progress), Block("stage", stageInfo), Block("previous", previousInfo),
            Block("achievements", achievements), Block("lights", lights));
        var save = ScriptableObject.CreateInstance<DataPersistenceLogicNode>();
        save.PersistenceOperation = DataPersistenceOperationEnum.SaveAll;
        var load = ScriptableObject.CreateInstance<DataPersistenceLogicNode>();
        load.PersistenceOperation = DataPersistenceOperationEnum.LoadAll;
        GraphicalLogicHandler handler = StartLogic(("save", save), ("load", load));

        coins.Value = 4f;
        stageInfo.StoredStageName = "Desk";
        // Keyed by stage name, the value is that stage's previous stage.
        previousInfo.savedPreviousStages.Add("Desk", "Hall");
        firstDoor.Value = 1f;
        lampOn.Value = 2f;
        Send(handler, "save");
        // Each block is written as its own file, named after the block, in the active profile's
        // folder under Profiles.
        string folder = Path.Combine(Application.persistentDataPath, "Profiles", profiles.CurrentProfile.FolderName);
        foreach (string block in new[] { "progress", "stage", "previous", "achievements", "lights" })
        {
            Assert.True(File.Exists(Path.Combine(folder, block)), block);
        }

        foreach (PersistentScriptableObject asset in new PersistentScriptableObject[] { progress, stageInfo, previousInfo, achievements, lights })
        {
            // Resetting every asset first means the assertions can only pass if the load restores
            // the saved values.
            asset.InitPersistent();
        }
        Send(handler, "load");
        // Coins had init value 1 but was saved at 4, so only a real load gives 4.
        Assert.Equal(new[] { 4f, 1f, 2f }, new[] { coins.Value, firstDoor.Value, lampOn.Value });
        Assert.Equal("Desk", stageInfo.StoredStageName);
        Assert.Equal("Hall", previousInfo.savedPreviousStages["Desk"]);
    }
}
