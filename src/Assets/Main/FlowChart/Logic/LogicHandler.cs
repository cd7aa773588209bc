/*
 * Runs flowchart nodes over time on a game object. ExecuteLogicOrder and
 * ExecuteLogicOrderEventVerifier start a node; a positive duration queues it with a timer,
 * otherwise it is finished at once. Either way, ExecutionLogicOrderFinished receives the returned
 * slot; it is empty here and overridden by subclasses. Update advances every queued node each
 * frame and finishes the expired ones. The static SendSignalToLogicHandler helpers find a handler
 * by ObjectID and deliver a custom signal event to it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class LogicHandler : IdentifiableComponent {

    /// <summary>
    /// Timed nodes currently running; entries are added only by the two execute methods.
    /// </summary>
    List<LogicOrderTimes> _logicOrdersList = new List<LogicOrderTimes>();

    public List<LogicOrderTimes> LogicOrdersList
    {
        get { return _logicOrdersList; }
        // Null assignments are ignored, so the list is never null.
        private set { if(value == null) { return; } _logicOrdersList = value; }
    }

    /// <summary>
    /// The loop re-reads Count and steps i back after each RemoveAt so the next entry is not
    /// skipped.
    /// </summary>
    public virtual void Update() {
        for(int i = 0; i < LogicOrdersList.Count; i++) {

            //Edge case - LogicOrder prefab can delete itself during ExecutionLogicOrderFinished(...)
            if(LogicOrdersList[i].LogicOrder == null) {
                LogicOrdersList.RemoveAt(i);
                i--;
                continue;
            }

            //not null
            LogicOrdersList[i].LogicOrder.NodeExecutionUpdate(Time.deltaTime);

            // The timer advances after the node's own update, so the node sees this frame before
            // expiry is checked.
            LogicOrdersList[i].Update(Time.deltaTime);

            if(LogicOrdersList[i].IsExpired()) {

                // The entry is removed before finishing because the finish callback may queue new
                // nodes. Those are appended and visited later in this same pass, receiving this
                // frame's delta.
                BaseLogicNode lnfCopy = LogicOrdersList[i].LogicOrder;

                LogicOrdersList.RemoveAt(i);
                i--;

                ExecutionLogicOrderFinished(lnfCopy, lnfCopy.NodeExecutionFinish());
            }
        }
    }

    public virtual void NewEvent(BaseEventData logicEvent) {

    }

    public virtual void ExecuteLogicOrder(BaseLogicNode logicOrder, NodeSlotEnum signalINFlags = NodeSlotEnum.None) {

        if(logicOrder == null) {
            return;
        }

        // The node's start hook receives Time.time and this handler.
        logicOrder.NodeExecutionStart(Time.time, signalINFlags, this);

        // Zero or negative duration finishes immediately, so chained nodes run recursively inside
        // this call.
        if(logicOrder.NodeDuration > 0) {
            LogicOrdersList.Add(new LogicOrderTimes(logicOrder, Time.time, logicOrder.NodeDuration));
        }
        else {
            ExecutionLogicOrderFinished(logicOrder, logicOrder.NodeExecutionFinish());
        }
    }

    public virtual void ExecuteLogicOrderEventVerifier(BaseLogicNode logicOrder, BaseEventData logicEvent) {

        if(logicOrder == null) {
            return;
        }

        logicOrder.EventExecutionStart(Time.time, logicEvent, this);

        if(logicOrder.NodeDuration > 0) {
            LogicOrdersList.Add(new LogicOrderTimes(logicOrder, Time.time, logicOrder.NodeDuration));
        }
        else {
            ExecutionLogicOrderFinished(logicOrder, logicOrder.NodeExecutionFinish());
        }
    }

    protected virtual void ExecutionLogicOrderFinished(BaseLogicNode logicOrder, NodeSlotEnum signalOUTFlags = NodeSlotEnum.None) {

    }

    /// <summary>
    /// Removes every running entry whose node ID is listed, including all copies sharing that ID,
    /// and also purges null entries.
    /// </summary>
    public void RemoveFromLogicOrderListByLOID(int[] LOIDList) {

        if(LOIDList == null) {
            return;
        }

        for(int i = 0; i < LogicOrdersList.Count; i++) {

            if(LogicOrdersList[i] == null || LogicOrdersList[i].LogicOrder == null) {
                LogicOrdersList.RemoveAt(i);
                i--;
            }
            else if(IsInList(LOIDList, LogicOrdersList[i].LogicOrder.LogicNodeID)) {
                LogicOrdersList.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Linear scan; duplicates in the list have no extra effect.
    /// </summary>
    private bool IsInList(int[] list, int item) {
        for(int i = 0; i < list.Length; i++) {
            if(list[i] == item) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Any failure, whether null ID, empty signal, unknown object or missing LogicHandler, returns
    /// silently without sending.
    /// </summary>
    public static void SendSignalToLogicHandler(ObjectID logicHandlerID, string signal) {

        if(logicHandlerID == null) {
            return;
        }

        if(string.IsNullOrEmpty(signal)) {
            return;
        }

        //get Object with ID
        IdentifiableComponent componentToFind = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(logicHandlerID);
        if(componentToFind == null) {
            return;
        }

        LogicHandler lh = componentToFind.GetComponent<LogicHandler>();
        if(lh == null) {
            return;
        }

        CustomSignalEventData ed = new CustomSignalEventData();
        ed.CustomSignal = signal;

        //send signal
        lh.NewEvent(ed);
    }

    /// <summary>
    /// Sends the caller's event object itself rather than building a new one.
    /// </summary>
    public static void SendSignalToLogicHandler(ObjectID logicHandlerID, CustomSignalEventData signalEventData) {

        if(logicHandlerID == null) {
            return;
        }

        if(signalEventData == null) {
            return;
        }

        if(string.IsNullOrEmpty(signalEventData.CustomSignal)) {
            return;
        }

        //get Object with ID
        IdentifiableComponent componentToFind = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(logicHandlerID);
        if(componentToFind == null) {
            return;
        }

        LogicHandler lh = componentToFind.GetComponent<LogicHandler>();
        if(lh == null) {
            return;
        }

        //send signal
        lh.NewEvent(signalEventData);
    }
}
