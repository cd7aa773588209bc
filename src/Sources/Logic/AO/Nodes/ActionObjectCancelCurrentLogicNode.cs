/*
 * Logic-graph node that, when it finishes, looks up a scene object by its ObjectID and tells that
 * object's ActionObject to cancel the running action. The lookup goes from the ID to an
 * IdentifiableComponent through the ComponentsManager singleton, then to the ActionObject
 * component on the same GameObject. A miss at any step just skips the cancel. Every path leaves
 * through output slot S1.
 */
using UnityEngine;
using System.Collections.Generic;


public class ActionObjectCancelCurrentLogicNode:BaseGUILogicNode
{

	[SerializeField]
	ObjectID _actionObjectID;

    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition> ();

	public override bool SlotIn1 
	{
		get 
		{
			return true;
		}
	}

    public override List<LogicTransition> SlotOut1
	{
		get
		{
			return _slotOut1;
		}
	}

	public ObjectID ActionObjectID {
		get {
			return _actionObjectID;
		}
		set {
			_actionObjectID = value;
		}
	}

	//----------------------------------------------------------APP LOGIC
	public override string GetHelpString()
	{
		string ret="";
		ret=ret+"Description: Cancel current action na AO.\n\n";
		ret=ret+"Params: Ktory ACtion, Object.\n\n";
		ret=ret+"In: Iba I1\n\n";
		ret=ret+"Out: Vzdy O1\n\n";		
		ret=ret+"Duration: 0\n\n";	

		return ret;
	}	

	public override NodeSlotEnum NodeExecutionFinish()
	{		
		//VYSTUPNE UPRAVENI FLAGY-POZOR base.NodeExecutionFinish() taktiez meni!!!
		base.NodeExecutionFinish();

		// Each early return below still leaves through S1, so an unresolved target never holds up
		// the graph; the node simply does nothing.
		if(ActionObjectID==null)
		{			
			return NodeSlotEnum.S1;
		}		

		IdentifiableComponent tmpIDComponent=MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(ActionObjectID);
		if(tmpIDComponent==null)
		{			
			return NodeSlotEnum.S1;
		}

		ActionObject ao=tmpIDComponent.GetComponent<ActionObject>();
		if(ao==null)
		{			
			return NodeSlotEnum.S1;
		}

		ao.CancelAction();
		
		return NodeSlotEnum.S1;
	}

	//----------------------------------------------------------COPY
	public override BaseLogicNode MakeCopyOfLogicNode ()
	{
		ActionObjectCancelCurrentLogicNode node = ScriptableObject.CreateInstance <ActionObjectCancelCurrentLogicNode>();
		// The copy gets the same transition list object, not a new list, so edits to one node's
		// outgoing transitions also show in the other.
		node._slotOut1=SlotOut1;
		node._actionObjectID=ActionObjectID;		
		node.GameControllingFlags=GameControllingFlags;

		return node;
	}
}
