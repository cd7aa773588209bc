/*
 * Logic node that emits output S1 for a player power change event, either for every change or only
 * when the new power equals the configured one. EventExecutionStart stores the event, and
 * NodeExecutionFinish then decides the output slot.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class PlayerPowerChangedVerifier : BaseGUILogicNode
{
    [SerializeField]
    private PlayerPowersEnum _playerPower;
    [SerializeField]
    private bool _reactToAnyChange;

    public bool ReactToAnyChange
    {
        get { return _reactToAnyChange; }
        set { _reactToAnyChange = value; }
    }

    public PlayerPowersEnum PlayerPower
    {
        get { return _playerPower; }
        set { _playerPower = value; }
    }
    //-----------------------------------------------------------------------------------------
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }
    //-----------------------------------------------------------------------------------------
    private PlayerPowerEventData data;
    //-----------------------------------------------------------------------------------------
    public override string GetHelpString()
    {
        return "Description: Ked sa zmeni player power tak sa posle event, ktory sa moze verifikovat. Ak sa PlayerPower zhoduje s vybrany tak ziskavam vystup O1.\n\n" +
            "Params: PlayerPower na ktory reagujem.\n\n" +
            "In: N/A.\n\n" +
            "Out: O1.\n\n" +
            "Duration: 0.\n\n";
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        PlayerPowerChangedVerifier nodeToReturn = ScriptableObject.CreateInstance<PlayerPowerChangedVerifier>();
        // Assigns the same transition list object, so the copy and the original share their
        // outgoing transitions; both flags are copied by value.
        nodeToReturn._slotOut1 = this._slotOut1;
        nodeToReturn._playerPower = this.PlayerPower;
        nodeToReturn._reactToAnyChange = this.ReactToAnyChange;
        return nodeToReturn;
    }

    public override Type TypeOfEvent
    {
        get { return typeof(PlayerPowerEventData); }
    }

    public override void EventExecutionStart(float timeStart, BaseEventData logicEvent, LogicHandler logic)
    {
        // The `as` cast yields null for any other event type, which NodeExecutionFinish answers
        // with None.
        data = logicEvent as PlayerPowerEventData;
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        if (data == null)
        {
            return NodeSlotEnum.None;
        }

        // The any-change check comes before the power comparison, so every power event passes
        // while it is set.
        if (ReactToAnyChange)
        {
            return NodeSlotEnum.S1;
        }

        // Example: with PlayerPower set to EchoWaves, an event whose new power is EchoWaves yields
        // S1, and any other new power yields None.
        if (data.playerPower == PlayerPower)
        {
            return NodeSlotEnum.S1;
        }

        return NodeSlotEnum.None;
    }
}
