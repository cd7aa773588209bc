using System.Collections.Generic;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class SignalRaycastingLogicNode : BaseGUILogicNode
{
	[SerializeField] private bool _includePhysicObjectLayer;
	[SerializeField] private ObjectIDListForLogicNode _raycastedObjectsIDs = new ObjectIDListForLogicNode();
	[SerializeField] private StringListForLogicNode _signalsIDs = new StringListForLogicNode();
	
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

	public StringListForLogicNode SignalsIDs
	{
		get { return _signalsIDs; }
		set { if(value == null)
			return;
			_signalsIDs = value; }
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
			"Description: Spravny Raycast z pohladu kamery, ak raycast narazi na niektory objekt zo zoznamu je raycast uspesny.\n\n" +
				"Params: Id objektu ktory hladame.\n\n" +
				"Params: Id signalu, ktere se budou volat po uspesnem raycastu\n\n" +
			"In: Iba I1\n\n" +
				"Duration: 0\n\n";
	}

	public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
	{
		base.NodeExecutionStart(timeStart, signalINFlags, logic);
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
			IdentifiableComponent comp = null;
			for (int i = 0 ; i < comps.Length; ++i)
			{
				if (comps[i] is IdentifiableOptComponent)
					continue;
					
				if (comps[i] != null)
				{
					comp = comps[i];
				}
			}
			if (comp != null)
			{
				CustomSignalEventData eventData = new CustomSignalEventData();
				for (int i = 0; i < RaycastedObjectsIDs.Count; ++i)
				{
					if (RaycastedObjectsIDs.List[i] == comp.CompID && RaycastedObjectsIDs.List[i] != null &&
						i < SignalsIDs.List.Count && i >= 0)
					{
						eventData.CustomSignal = SignalsIDs.List[i];
						{
							if (logic != null)
								logic.NewEvent(eventData);
						}
						break;
					}
				}
			}
		}
	}
	
	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		SignalRaycastingLogicNode copy = ScriptableObject.CreateInstance<SignalRaycastingLogicNode>();

		copy._raycastedObjectsIDs = RaycastedObjectsIDs;
		copy._signalsIDs = SignalsIDs;
		copy._includePhysicObjectLayer = IncludePhysicObjectLayer;

		copy.GameControllingFlags = GameControllingFlags;
		
		return copy;
	}
}
