/*
 * Removes logic nodes, by their integer IDs, from the order list of one or more LogicHandlers when
 * the node starts. When SendToSelf is set, the removal goes to the handler passed into
 * NodeExecutionStart. Otherwise each handler ID in ListOfLogicHandlers is resolved through
 * ComponentsManager and receives the same ID array. Finish does nothing beyond returning S1.
 */
using System.Collections.Generic;
using UnityEngine;

public class RemoveLogicLogicNode : BaseGUILogicNode
{
	#region Properties

	#region Input

	public override bool SlotIn1 { get { return true; } }			

	#endregion

	#region Output
	[SerializeField]
	List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	public override List<LogicTransition> SlotOut1 { get { return this._slotOut1; } }

	#region LogicList	
	/// <summary>
	/// The IDs of the logic nodes to remove; an empty list makes the start a no-op.
	/// </summary>
	public IntListForLogicNode ListOfLogicIDs {
		get {
			return _listOfLogicIDs;
		}

		set {
			_listOfLogicIDs = value;
		}
	}
	[SerializeField]
	IntListForLogicNode _listOfLogicIDs = new IntListForLogicNode();
	#endregion
	#region Logic Handlers List	
	/// <summary>
	/// The target handlers, used only when SendToSelf is false.
	/// </summary>
	public ObjectIDListForLogicNode ListOfLogicHandlers {
		get {
			return _listOfLogicHandlers;
		}

		set {
			_listOfLogicHandlers = value;
		}
	}	
	[SerializeField]
	ObjectIDListForLogicNode _listOfLogicHandlers = new ObjectIDListForLogicNode();
	#endregion

	/// <summary>
	/// Defaults to true, which sends the removal to the running handler and ignores
	/// ListOfLogicHandlers.
	/// </summary>
	[SerializeField]
	bool _sendToSelf = true;
	public bool SendToSelf {
		get {
			return _sendToSelf;
		}

		set {
			_sendToSelf = value;
		}
	}
	#endregion
	#endregion

	#region Initialization

	#endregion

	#region Public methods
	public override string GetHelpString()
	{
		return "Description: Pokusi sa odstranit LogickeNody, ktore sa prave vykonavaju v Logic Handleri. Zmysel ma uvazovat len nad takymi, ktore maju NeNulovy duration, pretoze ostatne sa vykonaju okamzite." +
			"\n\nParams:" +
			"\n->SendToSelf Posle na LogicHandler z ktoreho sa vykonava tento logic node." +
			"\n->Node IDs List ,ktore logicke nody sa maju vyhodit, toto je INT cislo z laveho horneho rohu logic nodu." +
			"\n->Ak Nemam zaskrtnute SendToSelf tak vyplnam Recievers co su IDcka logic handlerov na ktory sa posle tento prikaz." +
			"\n\nIn: Iba I1" +
			"\n\nOut: Vzdy O1" +
			"\n\nDuration: 0" +
			"\n\n";
	}
	/// <summary>
	/// The removal runs at start, after the base start, and before the node reports finish.
	/// </summary>
	public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
	{
		base.NodeExecutionStart(timeStart, signalINFlags, logic);

		// The list is turned into an array once, so every handler receives the same array.
		int[] ids = ListOfLogicIDs.List.ToArray();
		if (ids == null)
			return;
		if (ids.Length == 0)
			return;

		// With SendToSelf set, a null logic argument means that no removal happens at all.
		if (SendToSelf)
		{
			if (logic !=null)
				logic.RemoveFromLogicOrderListByLOID(ids);
		}
		else
		{
			// Null entries are skipped. IDs that do not resolve to a LogicHandler give null from
			// the 'as' cast and are skipped as well.
			for (int i = 0; i < ListOfLogicHandlers.List.Count; i++)
			{
				if (ListOfLogicHandlers.List[i] == null)
					continue;
				LogicHandler log = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(ListOfLogicHandlers.List[i]) as LogicHandler;
				if (log != null)
					log.RemoveFromLogicOrderListByLOID(ids);
			}
		}
	}
	/// <summary>
	/// The removal has already happened at start, so finish only returns S1.
	/// </summary>
	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();

		return NodeSlotEnum.S1;
	}
	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		RemoveLogicLogicNode newInstance = RemoveLogicLogicNode.CreateInstance<RemoveLogicLogicNode>();
		newInstance._slotOut1 = SlotOut1;
		newInstance._listOfLogicIDs = ListOfLogicIDs;
		newInstance._listOfLogicHandlers = ListOfLogicHandlers;
		newInstance._sendToSelf = SendToSelf;
        newInstance.GameControllingFlags = GameControllingFlags;
        return newInstance;
	}
	#endregion
}
