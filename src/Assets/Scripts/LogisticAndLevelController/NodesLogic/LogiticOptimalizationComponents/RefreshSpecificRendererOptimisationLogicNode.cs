/*
 * Refreshes optimization components on chosen objects when the node finishes. Each ID in
 * ListOfIDObjects is resolved through ComponentsManager.TryGetIDOptComponent, and unresolved IDs
 * are dropped. The resolved components are first all evaluated against game progress and then all
 * applied. The node always returns S1.
 */
using System.Collections.Generic;
using UnityEngine;

public class RefreshSpecificRendererOptimisationLogicNode : BaseGUILogicNode
{
	#region Properties

	#region Input

	public override bool SlotIn1 { get { return true; } }

	#endregion

	#region Output
	[SerializeField]
	List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	public override List<LogicTransition> SlotOut1 { get { return this._slotOut1; } }

	#region OptimisationList
	[SerializeField]
	ObjectIDListForLogicNode _listOfIDObjects = new ObjectIDListForLogicNode();
	public ObjectIDListForLogicNode ListOfIDObjects {
		get {
			return _listOfIDObjects;
		}

		// A null assignment is ignored, so the list stays non-null unless the field is set
		// directly.
		set {
			if (value == null)
				return;
			_listOfIDObjects = value;
		}
	}
	#endregion
	#endregion
	#endregion

	#region Initialization

	#endregion

	#region Public methods
	public override string GetHelpString()
	{
		return "Description: Vykonaj refresh renderer opt na specifickych objektoch.\n" +
				"\nParams: Operacia + Objekty." +
			"\n\nIn: Iba I1" +
			"\n\nOut: Vzdy O1" +
			"\n\nDuration: 0" +
			"\n\n";
	}
	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();

		// Collects only the IDs that resolve, so later passes never see null entries. For example,
		// with three IDs of which one fails, the list holds two components.
		List<IdentifiableOptComponent> components = new List<IdentifiableOptComponent>();
		for (int i = 0; i < ListOfIDObjects.List.Count; i++)
		{
			IdentifiableOptComponent cmp = MonoSingleton<ComponentsManager>.Instance.TryGetIDOptComponent(ListOfIDObjects.List[i]);
			if (cmp == null)
				continue;

			components.Add(cmp);
		}

		// Every component is evaluated before any is applied, so no Apply runs in between the
		// evaluations.
		for (int i = 0; i < components.Count; i++)
		{
			components[i].EvaluateGameProgress();
		}

		// The second pass applies the state that was just evaluated, in the same order the IDs are
		// listed.
		for (int i = 0; i < components.Count; i++)
		{
			components[i].Apply();
		}

		return NodeSlotEnum.S1;
	}
	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		RefreshSpecificRendererOptimisationLogicNode newInstance = RefreshSpecificRendererOptimisationLogicNode.CreateInstance<RefreshSpecificRendererOptimisationLogicNode>();
		newInstance._slotOut1 = SlotOut1;
		// The ID list object is assigned to the copy without building a new list.
		newInstance._listOfIDObjects = ListOfIDObjects;
        newInstance.GameControllingFlags = GameControllingFlags;
        return newInstance;
	}
	#endregion
}
