/*
 * Sends one custom signal event, carrying the configured signal string, as soon as the node
 * starts. The event goes either to the logic handler running the node or to each handler named by
 * ID in the receiver list, never to both. All delivery happens in NodeExecutionStart, and
 * NodeExecutionFinish only reports output slot S1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/*
 * Description:       Posle Custom Signal Event.
 */
public class CustomSignalEventSenderLogicNode : BaseGUILogicNode
{
	#region Variables
	[SerializeField] private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	[SerializeField] private string _customSignal = string.Empty;
	[SerializeField] private Boolean _sendToSelf;
	/// <summary>
	/// IDs of the handlers that receive the signal; it is read only when SendToSelf is false.
	/// </summary>
	[SerializeField] private ObjectIDListForLogicNode _listOfRecievers = new ObjectIDListForLogicNode();
	#endregion
	#region InterfaceImplement
	public override Boolean SlotIn1
	{
		get { return true; }
	}
	public override List<LogicTransition> SlotOut1
	{
		get { return _slotOut1; }
	}
	#endregion

	#region PublicProperties
	public ObjectIDListForLogicNode ListOfRecievers
	{
		get
		{
			return _listOfRecievers;
		}
		set
		{
			_listOfRecievers = value;
		}
	}
	public Boolean SendToSelf
	{
		get
		{
			return _sendToSelf;
		}
		set
		{
			_sendToSelf = value;
		}
	}

	public string CustomSignal
	{
		get {
			return _customSignal;
		}
		set {
			_customSignal = value; 
		}
	}
	#endregion

	#region logic
	public override string GetHelpString()
	{
		return "Description: Posle custom signal event.\n\n"+
				"Params:\n"+
				"->Signal je signal ktory posielam.\n"+
				"->SendToSelf poslem logic handleru z ktoreho sa vykonava tento logic node.\n"+
				"->Ak NotSendToSelf Recievers su IDcka logic handlerov komu posielam tento signal event.\n"+
				"\n"+
				"In: Iba I1\n\n"+
				"Out: Vzdy O1\n\n"+
				"Duration: 0\n\n";
	}

	public override void NodeExecutionStart(float timeStart,NodeSlotEnum signalINFlags, LogicHandler logic)
	{
		base.NodeExecutionStart(timeStart,signalINFlags, logic);

		// One data object is created per start, and that same instance is handed to every
		// receiver.
		var data = new CustomSignalEventData();
		data.CustomSignal = CustomSignal;

		// With SendToSelf set, the receiver list is ignored entirely; if the running handler is
		// null, the event goes nowhere.
		if (SendToSelf)
		{
			if (logic != null)
			{
				logic.NewEvent(data);
			}
		}
		else
		{
			for (int i = 0; i < ListOfRecievers.List.Count; i++)
			{
				// Null entries in the ID list are skipped before any lookup.
				if (ListOfRecievers.List[i] == null)
				{
					continue;
				}
				// Each ID is resolved through the component registry; a lookup that finds nothing,
				// or finds a component that is not a LogicHandler, gives null from the as-cast and
				// is skipped.
				var recHandler = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(ListOfRecievers.List[i]) as LogicHandler;
				if(recHandler != null)
				{
					recHandler.NewEvent(data);
				}
			}
		}
	}

	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();
		return NodeSlotEnum.S1; ;
	}

	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		var newLogicNode = ScriptableObject.CreateInstance<CustomSignalEventSenderLogicNode>();

		// The copy gets the same transition list and receiver list objects as this node, so
		// changing the contents through either node changes both.
		newLogicNode._slotOut1 = this.SlotOut1;
		newLogicNode._customSignal = this.CustomSignal;
		newLogicNode._sendToSelf = this.SendToSelf;
		newLogicNode._listOfRecievers = this.ListOfRecievers;
		newLogicNode.GameControllingFlags = this.GameControllingFlags;
		return newLogicNode;
	}
	#endregion
}
