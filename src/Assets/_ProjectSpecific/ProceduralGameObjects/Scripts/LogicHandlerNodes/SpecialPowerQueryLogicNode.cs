/*
 * Branches the logic graph on the player's current power. NodeExecutionFinish compares
 * PlayerPowersManager.CurrentPower with PowerQuery and returns S1 on a match, or S2 otherwise.
 * That return chooses which of the two transition lists the flow follows.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialPowerQueryLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private PlayerPowersEnum _powerQuery;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    /// <summary>
    /// Transitions taken when the current power differs from PowerQuery.
    /// </summary>
    [SerializeField]
    private List<LogicTransition> _slotOut2 = new List<LogicTransition>();

    public PlayerPowersEnum PowerQuery
    {
        get
        {
            return _powerQuery;
        }

        set
        {
            _powerQuery = value;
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

    public override List<LogicTransition> SlotOut2
    {
        get { return _slotOut2; }
    }

    public override string GetHelpString()
    {
        return "Description: Spyta sa ktora power je teraz zapnuta.\n\n" +
                        "Params: SelfExplanatory.\n\n" +
                        "In: Iba I1\n\n" +
                        "Out: Ak True tak O1  inak O2\n\n" +
                "Duration: 0\n\n";
    }

    /// <summary>
    /// Runs its check when the node finishes, so the result reflects the power held at that moment.
    /// </summary>
    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        // Equality test only: it answers whether this exact power is active, not whether any power
        // is.
        if (MonoSingleton<PlayerPowersManager>.Instance.CurrentPower == PowerQuery)
        {
            return NodeSlotEnum.S1;
        }

        return NodeSlotEnum.S2;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        // Both transition lists are shared by reference with the copy.
        SpecialPowerQueryLogicNode to = ScriptableObject.CreateInstance<SpecialPowerQueryLogicNode>();

        to._slotOut1 = SlotOut1;
        to._slotOut2 = SlotOut2;
        to._powerQuery = PowerQuery;
        to.GameControllingFlags = GameControllingFlags;

        return to;
    }
}
