/*
 * Logic node that emits output S1 when an incoming input call event matches the configured
 * InputCall value. EventExecutionStart stores the event, and NodeExecutionFinish then compares it
 * and chooses the output slot, so the two must be called in that order.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class InputCallEventVerifier : BaseGUILogicNode
{
    [SerializeField]
    private InputCallEnum _inputCall = InputCallEnum.Click;
    public InputCallEnum InputCall
    {
        get { return _inputCall; }
        set { _inputCall = value; }
    }
    //-----------------------------------------------------------------------------------------
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }
    //-----------------------------------------------------------------------------------------
    private InputCallEventData data;

    //-----------------------------------------------------------------------------------------
    public override string GetHelpString()
    {
        return "Description: Ak sa input callzhoduje s vybrany tak ziskavam vystup O1.\n\n" +
            "Params: InputCall na ktory reagujem.\n\n" +
            "In: N/A.\n\n" +
            "Out: O1.\n\n" +
            "Duration: 0.\n\n";
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        InputCallEventVerifier nodeToReturn = ScriptableObject.CreateInstance<InputCallEventVerifier>();
        // Assigns the same transition list object, so the copy and the original share their
        // outgoing transitions.
        nodeToReturn._slotOut1 = this._slotOut1;
        nodeToReturn._inputCall = this.InputCall;
        return nodeToReturn;
    }

    public override Type TypeOfEvent
    {
        get { return typeof(InputCallEventData); }
    }

    public override void EventExecutionStart(float timeStart, BaseEventData logicEvent, LogicHandler logic)
    {
        // The `as` cast yields null for any other event type, which NodeExecutionFinish answers
        // with None.
        data = logicEvent as InputCallEventData;
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        if (data == null)
        {
            return NodeSlotEnum.None;
        }

        // This is an exact enum match. Events carrying any other input call produce no output.
        if (data.inputCall == InputCall)
        {
            return NodeSlotEnum.S1;
        }

        return NodeSlotEnum.None;
    }
}
