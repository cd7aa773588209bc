/*
 * Logic-graph node that edits the list of receiver animators on an ActionObject found by ObjectID.
 * On finish it resolves the ActionObject through ComponentsManager. It then either clears
 * RecieverAnimators or, for each ID in AnimatorsIDs, resolves an ActionAnimatorBase and adds or
 * removes it according to EditOption. Adding skips animators already in the list, so this node
 * never adds duplicates. Output is S1 on every path.
 */
using UnityEngine;
using System.Collections.Generic;


public class ActionObjectEditRecieverAnimatorsLogicNode:BaseGUILogicNode
{

	[SerializeField]
	ObjectID _actionObjectID;

	[SerializeField]
	EditRecieverTypeEnum _editOption;


    [SerializeField]
    List<LogicTransition> _slotOut1 = new List<LogicTransition> ();

	[SerializeField]
	ObjectIDListForLogicNode _animatorsIDs=new ObjectIDListForLogicNode();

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





	public ObjectIDListForLogicNode AnimatorsIDs {
		get {
			return _animatorsIDs;
		}
		set {
			// A null assignment is ignored, so AnimatorsIDs stays non-null and the loop in
			// NodeExecutionFinish can read its List without a null check.
			if(value==null)
			{
				return;
			}
			_animatorsIDs = value;
		}
	}
			
	public EditRecieverTypeEnum EditOption {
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

	//----------------------------------------------------------APP LOGIC
	public override string GetHelpString()
	{
		string ret="";
		ret=ret+"Description: Nastavi na Action Objecte Reciever Animatory. NOTE ked pridavam animatory tak ak tam uz je tak sa neprida.\n\n";
		ret=ret+"Params: Ktory ACtion, Object, Operacia co vykonat, Ktore Animatory.\n\n";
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
		//-------------------------PROCESS LOGIC
		if(EditOption==EditRecieverTypeEnum.ClearRecievers)
		{
			ao.RecieverAnimators.Clear();
		}else
		{
			for (int i = 0; i < AnimatorsIDs.List.Count; i++) 
			{
				// Null entries are skipped. An ID that resolves to no component, or to an object
				// without ActionAnimatorBase, returns at once, so the IDs after it are not
				// processed. Example: with IDs [A, unresolvable, B], A is handled and B is not.
				if(AnimatorsIDs.List[i]==null)						
				{					
					continue;
				}
				
				IdentifiableComponent tmpAnimatorIDComponent=MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(AnimatorsIDs.List[i]);
				if(tmpAnimatorIDComponent==null)
				{					
					return NodeSlotEnum.S1;
				}
				
				ActionAnimatorBase animatorBase=tmpAnimatorIDComponent.GetComponent<ActionAnimatorBase>();
				if(animatorBase==null)
				{					
					return NodeSlotEnum.S1;
				}


				// Only Add and Remove act here; any other option value leaves the list as it is.
				switch(EditOption)
				{
					case EditRecieverTypeEnum.AddReciever:
						if(!ao.RecieverAnimators.Contains(animatorBase))
						{
							ao.RecieverAnimators.Add(animatorBase);
						}
					break;
					case EditRecieverTypeEnum.RemoveReciever:
						ao.RecieverAnimators.Remove(animatorBase);
					break;
				}			
			}
		}
		return NodeSlotEnum.S1;
	}

	//----------------------------------------------------------COPY
	public override BaseLogicNode MakeCopyOfLogicNode ()
	{
		ActionObjectEditRecieverAnimatorsLogicNode node = ScriptableObject.CreateInstance <ActionObjectEditRecieverAnimatorsLogicNode>();
		node._slotOut1=SlotOut1;
		node._actionObjectID=ActionObjectID;		
		node._editOption=EditOption;
		// The copy shares the same AnimatorsIDs object and the same transition list object with
		// this node, rather than getting new ones.
		node._animatorsIDs=AnimatorsIDs;
		node.GameControllingFlags=GameControllingFlags;

		return node;
	}
}
