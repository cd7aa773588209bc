/*
 * Holds a serialized greyness effect choice, Normal or Greyscale, that can be set in the editor or
 * through EffectType. The node always leaves through output slot S1, and its copy carries over the
 * choice and the same transition list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UIGreynessLogicNode : BaseGUILogicNode
{
	#region Enums
	/// <summary>
	/// The two display modes that can be chosen for the UI material, with fixed values 0 and 1.
	/// </summary>
	public enum GreynessEffectType
	{
		Normal = 0,
		Greyscale = 1,
	}
	#endregion
	#region Variables
	[SerializeField] private GreynessEffectType _effectType;
	[SerializeField] private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
	#endregion
	#region properties
	public GreynessEffectType EffectType
	{
		get {
			return _effectType;
		}
		set {
			_effectType = value; 
		}
	}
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

	#region logic
	public override string GetHelpString()
	{
		return "Description: Nastavi Greyscale albo normal na UI materiale.\n\n" +
				"Params:\n" +
				"-> Selfexplanatory\n" +
				"\n"+
				"In: Iba I1\n\n" +
				"Out: Vzdy O1\n\n" +
				"Duration: 0\n\n";
	}

	/// <summary>
	/// Finishing does nothing beyond the base step, and the node always continues through S1.
	/// </summary>
	public override NodeSlotEnum NodeExecutionFinish()
	{
		base.NodeExecutionFinish();
		return NodeSlotEnum.S1; ;
	}

	public override BaseLogicNode MakeCopyOfLogicNode()
	{
		var newLogicNode = ScriptableObject.CreateInstance<UIGreynessLogicNode>();

		newLogicNode._slotOut1 = this.SlotOut1;
		newLogicNode._effectType = this.EffectType;
		newLogicNode.GameControllingFlags = this.GameControllingFlags;
		return newLogicNode;
	}
	#endregion
}
