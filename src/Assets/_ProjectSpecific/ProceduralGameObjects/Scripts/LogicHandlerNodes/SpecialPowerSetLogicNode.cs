/*
 * Sets the player's power to PowerSet when the node finishes, by calling
 * PlayerPowersManager.ChangePower with a second argument of false, and then always continues
 * through S1.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpecialPowerSetLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private PlayerPowersEnum _powerSet;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    public PlayerPowersEnum PowerSet
    {
        get
        {
            return _powerSet;
        }

        set
        {
            _powerSet = value;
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
        return "Description: Nastavi player power.\n\n" +
                        "Params: SelfExplanatory.\n\n" +
                        "In: Iba I1\n\n" +
                        "Out: Vzdy O1\n\n" +
                "Duration: 0\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        // The call happens when the node finishes, after the base finish step has run.
        MonoSingleton<PlayerPowersManager>.Instance.ChangePower(PowerSet, false);
        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        // The copy shares this node's transition list and takes PowerSet by value.
        SpecialPowerSetLogicNode to = ScriptableObject.CreateInstance<SpecialPowerSetLogicNode>();

        to._slotOut1 = SlotOut1;
        to._powerSet = PowerSet;
        to.GameControllingFlags = GameControllingFlags;

        return to;
    }
}
