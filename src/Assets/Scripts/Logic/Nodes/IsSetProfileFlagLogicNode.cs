/*
 * Branches on one flag of the current player profile. When the node finishes, it asks the
 * CurrentProfile of the ProfileManager singleton whether the configured flag is set, and it exits
 * through S1 if so and through S2 otherwise. The check runs at finish time, so it sees any change
 * made to the profile before then.
 */
using System.Collections.Generic;
using UnityEngine;

public class IsSetProfileFlagLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private ProfileData.ProfileDataFlagsEnum _flag;

	[SerializeField]
	private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

	[SerializeField]
	private List<LogicTransition> _slotOut2 = new List<LogicTransition>();

	public override List<LogicTransition> SlotOut1 
   	{ 
   		get{return _slotOut1;}
   	}

   	public override List<LogicTransition> SlotOut2 
   	{ 
   		get{return _slotOut2;}
   	}

   	public override bool SlotIn1 
	{ 
		get {return true;}
	}

    public ProfileData.ProfileDataFlagsEnum Flag
    {
        get { return _flag; }
        set { _flag = value; }
    }

    public override string GetHelpString()
    {
        return "Description: Kontrola flagu.\n\n" +
               "Params: Flag.\n\n" +
               "In: Iba I1\n\n" +
               "Out: O1 uspech inak O2\n\n" +
               "Duration: 0\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // CurrentProfile is dereferenced without a null check, so a profile must be loaded before
        // this node runs.
        if (ProfileManager.Instance.CurrentProfile.IsSetProfileDataFlag(_flag))
        {
            return NodeSlotEnum.S1;
        }

        return NodeSlotEnum.S2;   
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
	{
		IsSetProfileFlagLogicNode node = ScriptableObject.CreateInstance<IsSetProfileFlagLogicNode>();
		// Both transition lists are shared with the copy rather than duplicated.
		node._slotOut1 = SlotOut1;
		node._slotOut2 = SlotOut2;
		node._flag = Flag;

        node.GameControllingFlags = GameControllingFlags;

		return node;
	}
}
