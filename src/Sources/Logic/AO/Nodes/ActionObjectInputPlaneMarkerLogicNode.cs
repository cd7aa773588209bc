/*
 * Logic-graph node that sets or clears the input plane marker used by an ActionObject. On finish
 * it resolves the ActionObject by ObjectID through ComponentsManager. With ClearInputPlaneMarker
 * it sets DefinedInputPlane to null. With AssignInputPlaneMarker it resolves a second ID to an
 * InputPlaneMarker component and stores that. A failed lookup ends the node with the plane left as
 * it was. Output is always S1.
 */
using UnityEngine;
using System.Collections.Generic;


public class ActionObjectInputPlaneMarkerLogicNode:BaseGUILogicNode
{

	[SerializeField]
	ObjectID _actionObjectID;

	[SerializeField]
	EditInputPlaneMarkerEnum _editOption;

    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition> ();

	[SerializeField]
	ObjectID _inputPlaneMarkerObjectID;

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

	public EditInputPlaneMarkerEnum EditOption {
		get {
			return _editOption;
		}
		set {
			_editOption = value;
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

	public ObjectID InputPlaneMarkerObjectID {
		get {
			return _inputPlaneMarkerObjectID;
		}
		set {
			_inputPlaneMarkerObjectID = value;
		}
	}

	//----------------------------------------------------------APP LOGIC
	public override string GetHelpString()
	{
		string ret="";
		ret=ret+"Description: Nastavi na Action Objecte Input plane marker.\n\n";
		ret=ret+"Params: Na ktory action object , operacia , aky input plane marker.\n\n";
		ret=ret+"In: Iba I1\n\n";
		ret=ret+"Out: Vzdy O1\n\n";		
		ret=ret+"Duration: 0\n\n";	

		return ret;
	}	

	public override NodeSlotEnum NodeExecutionFinish()
	{		
		//VYSTUPNE UPRAVENI FLAGY-POZOR base.NodeExecutionFinish() taktiez meni!!!
		base.NodeExecutionFinish();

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
		//-------------------Process 
		switch (EditOption) {
		case EditInputPlaneMarkerEnum.ClearInputPlaneMarker:
			ao.DefinedInputPlane=null;			
			break;
		case EditInputPlaneMarkerEnum.AssignInputPlaneMarker:			

			// Assignment needs three steps to succeed: a non-null marker ID, a registered
			// component for it, and an InputPlaneMarker on that component. If any step fails, the
			// old DefinedInputPlane is kept, not cleared.
			if(InputPlaneMarkerObjectID==null)
			{			
				return NodeSlotEnum.S1;
			}		

			IdentifiableComponent tmpIDPlaneComponent=MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(InputPlaneMarkerObjectID);
			if(tmpIDPlaneComponent==null)
			{			
				return NodeSlotEnum.S1;
			}
			
			InputPlaneMarker inputPlane=tmpIDPlaneComponent.GetComponent<InputPlaneMarker>();
			if(inputPlane==null)
			{			
				return NodeSlotEnum.S1;
			}
			ao.DefinedInputPlane=inputPlane;

			break;

		}	
		
		return NodeSlotEnum.S1;
	}

	//----------------------------------------------------------COPY
	public override BaseLogicNode MakeCopyOfLogicNode ()
	{
		ActionObjectInputPlaneMarkerLogicNode node = ScriptableObject.CreateInstance <ActionObjectInputPlaneMarkerLogicNode>();
		node._slotOut1=SlotOut1;
		node._actionObjectID=ActionObjectID;		
		node._editOption=EditOption;
		// Only the ObjectID is copied; the marker component is looked up again when the copy
		// finishes.
		node._inputPlaneMarkerObjectID=InputPlaneMarkerObjectID;
		node.GameControllingFlags=GameControllingFlags;

		return node;
	}
}
