/*
 * Routes events and finished nodes through a serialized list of LogicGraph assets. NewEvent passes
 * each event to every non-null graph, where each event verifier whose TypeOfEvent equals the
 * event's EventType is started. When a node finishes, its returned slot picks one of its four
 * outgoing transition lists, and every target in that list is started with the transition's input
 * slot. Nodes with a positive duration are copied before running so each run keeps its own state,
 * while zero-duration nodes run the shared asset directly.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GraphicalLogicHandler : LogicHandler {

    [SerializeField]
    private List<LogicGraph> _logicGraphs = new List<LogicGraph>();

    public List<LogicGraph> LogicGraphs {
        get
        {
            // Recreates the list if it was left null, so callers never receive null.
            if(_logicGraphs == null) {
                _logicGraphs = new List<LogicGraph>();
            }
            return _logicGraphs;
        }
        private set
        {
            _logicGraphs = value;
        }
    }

    private void CheckNewEventOnLogicGraph(LogicGraph logicGraph, BaseEventData logicEvent) {

        // Every matching verifier in the graph runs, not only the first one.
        for(int i = 0; i < logicGraph.EventVerifiers.Count; i++) {

            BaseGUILogicNode eventVerifier = logicGraph.EventVerifiers[i];
            if(eventVerifier == null) {
                continue;
            }

            Type newEventType = logicEvent.EventType;
            Type eventVerifierType = eventVerifier.TypeOfEvent;

            // Exact type equality, so a verifier for a base event type does not match a derived
            // event.
            if(newEventType != eventVerifierType) {
                continue;
            }

            MakeCopyAndExecuteEventVerifier(logicGraph.EventVerifiers[i], logicEvent);
        }
    }


    public override void NewEvent(BaseEventData logicEvent) {

        if(logicEvent == null) {
            return;
        }

        for(int i = 0; i < LogicGraphs.Count; i++) {

            if(LogicGraphs[i] == null) {
                continue;
            }

            CheckNewEventOnLogicGraph(LogicGraphs[i], logicEvent);
        }
    }

    protected override void ExecutionLogicOrderFinished(BaseLogicNode logicOrder, NodeSlotEnum signalOUTFlags = NodeSlotEnum.None) {

        // Any value other than S1 to S4, including None, starts nothing; within a slot, targets
        // start in list order.
        switch(signalOUTFlags) {
            case NodeSlotEnum.S1:
                if(logicOrder.SlotOut1 != null) {
                    for(int i = 0; i < logicOrder.SlotOut1.Count; i++) {
                        MakeCopyAndExecuteLogicOrder(logicOrder.SlotOut1[i].logicOrder, logicOrder.SlotOut1[i].nodeSlot);
                    }
                }
                break;
            case NodeSlotEnum.S2:
                if(logicOrder.SlotOut2 != null) {
                    for(int i = 0; i < logicOrder.SlotOut2.Count; i++) {
                        MakeCopyAndExecuteLogicOrder(logicOrder.SlotOut2[i].logicOrder, logicOrder.SlotOut2[i].nodeSlot);
                    }
                }
                break;
            case NodeSlotEnum.S3:
                if(logicOrder.SlotOut3 != null) {
                    for(int i = 0; i < logicOrder.SlotOut3.Count; i++) {
                        MakeCopyAndExecuteLogicOrder(logicOrder.SlotOut3[i].logicOrder, logicOrder.SlotOut3[i].nodeSlot);
                    }
                }
                break;
            case NodeSlotEnum.S4:
                if(logicOrder.SlotOut4 != null) {
                    for(int i = 0; i < logicOrder.SlotOut4.Count; i++) {
                        MakeCopyAndExecuteLogicOrder(logicOrder.SlotOut4[i].logicOrder, logicOrder.SlotOut4[i].nodeSlot);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The copy receives the asset's ID so RemoveFromLogicOrderListByLOID can find running copies
    /// by the asset's ID. A null copy is skipped silently.
    /// </summary>
    private void MakeCopyAndExecuteEventVerifier(BaseLogicNode logicOrder, BaseEventData logicEvent) {

        BaseLogicNode lnCopy;

        //if duration is 0 then execute logic order this frame a.k.a. MAKE NO COPY OF LOGIC ORDER
        if(logicOrder.NodeDuration > 0) {
            lnCopy = logicOrder.MakeCopyOfLogicNode();
        }
        else {
            lnCopy = logicOrder;
        }

        if(lnCopy == null) {
            return;
        }

        lnCopy.LogicNodeID = logicOrder.LogicNodeID;

        ExecuteLogicOrderEventVerifier(lnCopy, logicEvent);
    }

    /// <summary>
    /// Same copy rule for transition targets; a zero-duration target can start further nodes
    /// recursively within this call.
    /// </summary>
    private void MakeCopyAndExecuteLogicOrder(BaseLogicNode logicOrder, NodeSlotEnum signal) {

        BaseLogicNode lnCopy;

        //if duration is 0 then execute logic order this frame a.k.a. MAKE NO COPY OF LOGIC ORDER
        if(logicOrder.NodeDuration > 0) {
            lnCopy = logicOrder.MakeCopyOfLogicNode();
        }
        else {
            lnCopy = logicOrder;
        }

        if(lnCopy == null) {
            return;
        }

        lnCopy.LogicNodeID = logicOrder.LogicNodeID;

        ExecuteLogicOrder(lnCopy, signal);
    }
}
