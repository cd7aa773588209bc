/*
 * When the node finishes, it asks the ProfileManager singleton to delete the folder of the current
 * profile if that folder exists, and then exits through S1. CurrentProfile is read without a null
 * check, so a profile must be active before this node runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeleteActiveProfileSaveDataLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

	public override List<LogicTransition> SlotOut1 
   	{ 
   		get{return _slotOut1;}
   	}

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override string GetHelpString()
    {
        return "Description: Vyhodi zlozku aktivneho profilu.\n\n" +
               "Params: .\n\n" +
               "In: Iba I1\n\n" +
               "Out: O1 uspech inak O2\n\n" +
               "Duration: 0\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // The folder name is read at finish time, so it belongs to whichever profile is current at
        // that moment.
        ProfileManager.Instance.DeletePlayerProfileFolderIfExist(ProfileManager.Instance.CurrentProfile.FolderName);

        // Every run leaves through S1, whether or not a folder was found.
        return NodeSlotEnum.S1;    
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
	{
		DeleteActiveProfileSaveDataLogicNode node = ScriptableObject.CreateInstance<DeleteActiveProfileSaveDataLogicNode>();
		node._slotOut1 = SlotOut1;
        node.GameControllingFlags = GameControllingFlags;

		return node;
	}
}
