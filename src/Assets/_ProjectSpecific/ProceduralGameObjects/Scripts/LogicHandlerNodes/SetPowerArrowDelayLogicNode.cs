/*
 * Sets how long PlayerPowersManager waits before the up or down power arrow appears. All the work
 * happens in NodeExecutionFinish, which writes Value to the delay field matching PowerArrow and
 * always returns S1.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetPowerArrowDelayLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private PowerArrowType _powerArrow;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    /// <summary>
    /// Delay written to PlayerPowersManager. It defaults to 2 and is neither clamped nor checked.
    /// </summary>
    [SerializeField]
    private float _value = 2.0f;

    public float Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public PowerArrowType PowerArrow
    {
        get
        {
            return _powerArrow;
        }

        set
        {
            _powerArrow = value;
        }
    }

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }

    public override string GetHelpString()
    {
        return "Description: Nastavuje delay kedy sa ma vysunut power arrow\n\n" +
                        "Params: SelfExplanatory.\n\n" +
                        "In: Iba I1\n\n" +
                        "Out: Ak True tak O1\n\n" +
                "Duration: 0\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // Each of the two enum members maps to its own manager field, so exactly one of these
        // branches runs for a valid PowerArrow.
        if (PowerArrow == PowerArrowType.Up)
        {
            MonoSingleton<PlayerPowersManager>.Instance.PowerArrowUpDelay = Value;
        }
        if (PowerArrow == PowerArrowType.Down)
        {
            MonoSingleton<PlayerPowersManager>.Instance.PowerArrowDownDelay = Value;
        }

        return NodeSlotEnum.S1;
    }

    /// <summary>
    /// The copy shares the transition list; PowerArrow and Value are copied as values.
    /// </summary>
    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        SetPowerArrowDelayLogicNode to = ScriptableObject.CreateInstance<SetPowerArrowDelayLogicNode>();

        to._slotOut1 = SlotOut1;
        to._powerArrow = PowerArrow;
        to._value = Value;
        to.GameControllingFlags = GameControllingFlags;

        return to;
    }




    /// <summary>
    /// Selects which of the manager's two delay fields the node writes.
    /// </summary>
    public enum PowerArrowType
    {
        Up,
        Down
    }


}
