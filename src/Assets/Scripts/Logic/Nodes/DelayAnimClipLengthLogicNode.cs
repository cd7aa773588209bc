/*
 * Holds the signal for as long as an assigned animation clip lasts, reporting the clip length as
 * the node duration, and then exits through S1. With no clip the duration is zero, so the signal
 * passes straight on.
 */
using System.Collections.Generic;
using UnityEngine;

public class DelayAnimClipLengthLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private AnimationClip _animClip;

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

	public AnimationClip AnimClip
	{
		get {return _animClip;}
		set {_animClip = value;}
	}

    public override float NodeDuration
    {
        // Example: a 2.5 second clip gives a duration of 2.5, and a missing clip gives 0 instead
        // of a null dereference.
        get { return AnimClip == null ? 0.0f : AnimClip.length; }
    }

    public override string GetHelpString()
    {
        return "Description: Po istom case dovoli signalu cestovat dalej. Zavisi od dlzky AnimClipu\n\n" +
               "Params: Animation Clip.\n\n" +
               "In: Iba I1\n\n" +
               "Out: Vzdy O1\n\n" +
               "Duration: <Podla dlzky Anim clipu> ak je null delay je 0 seconds\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
	{
		DelayAnimClipLengthLogicNode node = ScriptableObject.CreateInstance<DelayAnimClipLengthLogicNode>();
		// The copy shares both the transition list and the clip reference with this node.
		node._slotOut1 = SlotOut1;
		node._animClip = AnimClip;

	    node.GameControllingFlags = GameControllingFlags;

		return node;
	}
}
