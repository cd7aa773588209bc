/*
 * Logic node that checks one value node together with its dependencies and picks one of four
 * output slots from the two boolean results.
 */
using UnityEngine;
using System.Collections.Generic;

public class ValueNodeQueryDependLogicNode : BaseGUILogicNode
{
	[SerializeField]
	ValueNode _queryNode;
	[SerializeField]
	private List<LogicTransition> _slotOut1 = new List<LogicTransition> ();
	[SerializeField]
	private List<LogicTransition> _slotOut2 = new List<LogicTransition> ();
	[SerializeField]
	private List<LogicTransition> _slotOut3 = new List<LogicTransition> ();
	[SerializeField]
	private List<LogicTransition> _slotOut4 = new List<LogicTransition> ();
	
	public ValueNode QueryNode
	{	get
		{
			return _queryNode;
		}
		set
		{
			_queryNode = value;	
		}
	}
	
	public override bool SlotIn1 
	{
		get {
			return true;
		}
	}

	public override List<LogicTransition> SlotOut1
	{
		get {
			return _slotOut1;
		}
	}

	public override List<LogicTransition> SlotOut2
	{
		get {
			return _slotOut2;
		}
	}
	
	public override List<LogicTransition> SlotOut3
	{
		get {
			return _slotOut3;
		}
	}
	
	public override List<LogicTransition> SlotOut4
	{
		get {
			return _slotOut4;
		}
	}
		
	public override string GetHelpString ()
	{		
		
		return "Description: Kontroluje value node a jeho dependencies.\n\n"
			+ "Params: Treba vybrat len node.\n\n"
			+ "In: Iba I1\n\n"
			+ "Out: O-1 : (dependStatus && !nodeStatus)\nO-2 : (dependStatus && nodeStatus)\nO-3 : (!dependStatus && nodeStatus)\nO-4 : (!dependStatus && !nodeStatus)\n\n"
			+ "Duration: 0\n\n";
	}

	public override NodeSlotEnum NodeExecutionFinish ()
	{
		base.NodeExecutionFinish();
		
		// With no query node the result is S4, the same slot used for unmet dependencies with a
		// zero value.
		if(null == QueryNode)
			return NodeSlotEnum.S4;
				
		// Dependencies count as met unless a non-null entry has the value zero. Null entries are
		// skipped, and an empty list counts as met.
		bool dependStatus = true;
		for(int i=0;i<QueryNode.DependencyList.Count;i++)
		{
			if(null == QueryNode.DependencyList[i])
				continue;//ak niečo neexistuje tak sa jednoducho neaplikuje nech to nezhadzujeme
			if(false == QueryNode.DependencyList[i].GetValueAsBool)
			{
				dependStatus = false;
				break;
			}
		}		

		bool nodeResoult = QueryNode.GetValueAsBool;
		// Met dependencies with a zero value give S1, met with non-zero give S2, unmet with
		// non-zero give S3, and unmet with zero give S4. For example, dependencies valued 1 and 3
		// with a node value of 0 give S1.
		if(true == dependStatus && false == nodeResoult)
			return NodeSlotEnum.S1;
		if(true == dependStatus && true == nodeResoult)
			return NodeSlotEnum.S2;
		if(false == dependStatus && true == nodeResoult)
			return NodeSlotEnum.S3;
		
		return NodeSlotEnum.S4;				
	}
	
	public override BaseLogicNode MakeCopyOfLogicNode ()
	{
	  // The slot lists and the query node are shared with the original rather than duplicated.
	  var node =  ScriptableObject.CreateInstance<ValueNodeQueryDependLogicNode>();
		//preprisujeme lebo vsetky referencie ostavaju rovnake !!
		node._slotOut1 = SlotOut1;
		node._slotOut2 = SlotOut2;
		node._slotOut3 = SlotOut3;
		node._slotOut4 = SlotOut4;
		node._queryNode = QueryNode;
		node.GameControllingFlags = GameControllingFlags;
		
		return node;	
	}
	

}
