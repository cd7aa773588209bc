/*
 * Logic node that emits output S1 when an incoming internal call event matches the configured
 * InternalCall value. EventExecutionStart stores the event, and NodeExecutionFinish then compares
 * it and chooses the output slot, so the two must be called in that order.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class InternalCallEventVerifier : BaseGUILogicNode
{
    [SerializeField]
    private InternalCallEnum _internalCall = InternalCallEnum.StageEnter;
    public InternalCallEnum InternalCall
    {
        get { return _internalCall; }
        set { _internalCall = value; }
    }
    //-----------------------------------------------------------------------------------------
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }
    //-----------------------------------------------------------------------------------------
    private InternalCallEventData data;

    //-----------------------------------------------------------------------------------------
    public override string GetHelpString()
    {
        return "Description: Ak sa internal call zhoduje s vybrany tak ziskavam vystup O1.\n\n" +
            "Params: IternalCall na ktory reagujem.\n\n" +
            "In: N/A.\n\n" +
            "Out: O1.\n\n" +
            "Duration: 0.\n\n";
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        InternalCallEventVerifier nodeToReturn = ScriptableObject.CreateInstance<InternalCallEventVerifier>();
        // Assigns the same transition list object, so the copy and the original share their
        // outgoing transitions.
        nodeToReturn._slotOut1 = this._slotOut1;
        nodeToReturn._internalCall = this.InternalCall;
        return nodeToReturn;
    }

    public override Type TypeOfEvent
    {
        get { return typeof(InternalCallEventData); }
    }

    public override void EventExecutionStart(float timeStart, BaseEventData logicEvent, LogicHandler logic)
    {
        // The `as` cast yields null for any other event type, which NodeExecutionFinish answers
        // with None.
        data = logicEvent as InternalCallEventData;
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        if (data == null)
        {
            return NodeSlotEnum.None;
        }

        // This is an exact enum match. The default configured value is StageEnter, and any other
        // internal call produces no output.
        if (data.internalCall == InternalCall)
        {
            return NodeSlotEnum.S1;
        }

        return NodeSlotEnum.None;
    }
}
