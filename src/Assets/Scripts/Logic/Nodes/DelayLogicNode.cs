/*
 * Holds the signal for a fixed number of seconds, which it reports as the node duration, and then
 * exits through S1.
 */
using System.Collections.Generic;
using UnityEngine;

public class DelayLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private float _delay;

	[SerializeField]
	private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

	public override bool SlotIn1 
	{ 
		get {return true;}
	}

   	public override List<LogicTransition> SlotOut1 
   	{ 
   		get{return _slotOut1;}
   	}

    public float Delay
    {
        get { return _delay; }
        // Negative input is clamped, so setting -3 stores 0 and the signal passes on with no wait.
        // A value placed in the serialized field by other means does not go through this clamp.
        set { _delay = Mathf.Max(0.0f, value); }
    }

    public override float NodeDuration
    {
        get { return _delay; }
    }

    public override string GetHelpString()
    {
        return "Description: Po istom case dovoli signalu cestovat dalej.\n\n" +
               "Params: Delay v sekundach.\n\n" +
               "In: Iba I1\n\n" +
               "Out: Vzdy O1\n\n" +
               "Duration: <Ako Specifikovane v parametre>\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
	{
		DelayLogicNode node = ScriptableObject.CreateInstance<DelayLogicNode>();
		node._slotOut1 = SlotOut1;
		// NodeDuration returns _delay directly, so this copies the raw stored delay.
		node._delay = NodeDuration;

	    node.GameControllingFlags = GameControllingFlags;

		return node;
	}
}
