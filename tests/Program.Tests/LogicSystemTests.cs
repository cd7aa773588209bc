/*
 * Builds a logic graph in code (a "close" verifier, then a 2 s delay, then a node that deactivates
 * the door by ID) and steps the host to check the door's timing.
 */
using UnityEngine;
using Xunit;

public class LogicSystemTests : EngineTest
{
    [Fact]
    public void ASignalRunsTheGraphAndTheDelayNodePassesOnOnlyAfterItsTime()
    {
        new GameObject("Managers", typeof(ComponentsManager));

        var doorObject = new GameObject("Door");
        // The object stays inactive while the ID component is added, so Unity runs its Awake and
        // OnEnable only after CompID is set.
        doorObject.SetActive(false);
        doorObject.AddComponent<IdentifiableComponent>().CompID = NewID("Door");
        doorObject.SetActive(true);

        var verifier = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
        verifier.CustomSignal = "close";
        var delay = ScriptableObject.CreateInstance<DelayLogicNode>();
        delay.Delay = 2f;
        var closeDoor = ScriptableObject.CreateInstance<GameObjectManipulationLogicNode>();
        closeDoor.Operation = GameObjectManipulationOperationEnum.Deactivate;
        closeDoor.ListOfIDObjects.List.Add(doorObject.GetComponent<IdentifiableComponent>().CompID);
        verifier.SlotOut1.Add(new LogicTransition(delay, NodeSlotEnum.S1));
        delay.SlotOut1.Add(new LogicTransition(closeDoor, NodeSlotEnum.S1));
        var graph = ScriptableObject.CreateInstance<LogicGraph>();
        graph.EventVerifiers.Add(verifier);

        var handlerObject = new GameObject("Logic");
        handlerObject.SetActive(false);
        var handler = handlerObject.AddComponent<GraphicalLogicHandler>();
        handler.CompID = NewID("Logic");
        handler.LogicGraphs.Add(graph);
        handlerObject.SetActive(true);
        Host.Frame();

        LogicHandler.SendSignalToLogicHandler(handler.CompID, "open");
        // "open" matches no verifier, since the only one waits for "close", so the door is still
        // active after three seconds.
        Host.RunFor(3f);
        Assert.True(doorObject.activeSelf);

        LogicHandler.SendSignalToLogicHandler(handler.CompID, "close");
        // 1.5 s is short of the 2 s delay; one more second makes 2.5 s, past it, and the door is
        // then deactivated.
        Host.RunFor(1.5f);
        Assert.True(doorObject.activeSelf);
        Host.RunFor(1f);
        Assert.False(doorObject.activeSelf);
    }
}
