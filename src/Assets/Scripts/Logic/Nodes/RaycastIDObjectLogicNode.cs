using System;
using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class RaycastIDObjectLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	[SerializeField]
	private List<LogicTransition> _slotOut2 = new List<LogicTransition>();

	[SerializeField] private bool _includePhysicObjectLayer = false;
	
	[SerializeField] private ObjectIDListForLogicNode _raycastedObjectsIDs = new ObjectIDListForLogicNode();

	public bool IncludePhysicObjectLayer
	{
		get { return _includePhysicObjectLayer; }
		set { _includePhysicObjectLayer = value; }
	}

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

	public override List<LogicTransition> SlotOut2
	{
		get
		{
			return _slotOut2;
		}
	}

	public ObjectIDListForLogicNode RaycastedObjectsIDs
	{
		get { return _raycastedObjectsIDs; }
		set {
			if (value == null)
				return;
			_raycastedObjectsIDs = value; }
	}

	public override string GetHelpString()
	{
		return
			"Description: Spravy Raycast z pohladu kamery, ak raycast narazi na niektory objekt zo zoznamu je raycast uspesny.\n\n" +
				"Params: Id objektu ktory hladame.\n\n" +
				"In: Iba I1\n\n" +
				"Out: O1 - Uspesny Raycast , O2 - Neuspesny\n\n" +
				"Duration: 0\n\n";
	}

	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();
		Ray ray = Camera.main.ScreenPointToRay(MonoSingleton<InputManagerAdvanced>.Instance.CurrentScreenPosition);
		RaycastHit hit;
		bool raycastSuccessful = false;

		if (IncludePhysicObjectLayer)
		{
			raycastSuccessful = Physics.Raycast(ray, out hit, 500, ~(1 << LayerMask.NameToLayer("BBT")));
		}
		else
		{
			raycastSuccessful = Physics.Raycast(ray, out hit, 500, ~(1 << LayerMask.NameToLayer("PhysicObject") | 1 << LayerMask.NameToLayer("BBT")));
		}
		if (raycastSuccessful)
		{
			IdentifiableComponent[] comps = hit.collider.GetComponents<IdentifiableComponent>();
			for (int i = 0 ; i < comps.Length; ++i)
			{
				if (comps[i] is IdentifiableOptComponent)
					continue;
					
				if (comps[i] != null && RaycastedObjectsIDs.List.Contains(comps[i].CompID))
				{
					return NodeSlotEnum.S1;
				}
			}
		}

		return NodeSlotEnum.S2;
	}

	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		RaycastIDObjectLogicNode copy = ScriptableObject.CreateInstance<RaycastIDObjectLogicNode>();


		copy._slotOut1 = SlotOut1;
		copy._slotOut2 = SlotOut2;
		copy._raycastedObjectsIDs = RaycastedObjectsIDs;
		copy._includePhysicObjectLayer = IncludePhysicObjectLayer;
		
		copy.GameControllingFlags = GameControllingFlags;
		
		return copy;
	}
}
