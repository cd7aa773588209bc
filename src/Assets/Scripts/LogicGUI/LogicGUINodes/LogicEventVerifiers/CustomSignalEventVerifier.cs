/*
 * Logic node that emits output S1 when an incoming custom signal event carries exactly the
 * configured string. EventExecutionStart stores the event, and NodeExecutionFinish then compares
 * it and chooses the output slot, so the two must be called in that order.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CustomSignalEventVerifier : BaseGUILogicNode
{
    [SerializeField]
    private string _customSignal = string.Empty;
    public string CustomSignal
    {
        get { return _customSignal; }
        set { _customSignal = value; }
    }
    //-----------------------------------------------------------------------------------------
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }
    //-----------------------------------------------------------------------------------------
    private CustomSignalEventData data;
    //-----------------------------------------------------------------------------------------
    public override string GetHelpString()
    {
        return "Description: Ak sa custom signal zhoduje s vyplnenym tak ziskavam vystup O1. Pozor na medzery a velke/male pismena!\n\n" +
            "Params: Signal na ktory reagujem.\n\n" +
            "In: N/A.\n\n" +
            "Out: O1.\n\n" +
            "Duration: 0.\n\n";
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        CustomSignalEventVerifier nodeToReturn = ScriptableObject.CreateInstance<CustomSignalEventVerifier>();
        // The copy gets the same transition list object, not a duplicate, so the copy and the
        // original share their outgoing transitions.
        nodeToReturn._slotOut1 = this._slotOut1;
        nodeToReturn._customSignal = this.CustomSignal;
        return nodeToReturn;
    }

    public override Type TypeOfEvent
    {
        get { return typeof(CustomSignalEventData); }
    }

    public override void EventExecutionStart(float timeStart, BaseEventData logicEvent, LogicHandler logic)
    {
        // The `as` cast yields null for any other event type, and NodeExecutionFinish treats null
        // as no output.
        data = logicEvent as CustomSignalEventData;
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        if (data == null)
        {
            return NodeSlotEnum.None;
        }

        // string.Equals is an ordinal, case-sensitive comparison, so "Open" does not match "open"
        // or "Open ".
        if (data.CustomSignal.Equals(CustomSignal))
        {
            return NodeSlotEnum.S1;
        }

        return NodeSlotEnum.None;
    }
}
