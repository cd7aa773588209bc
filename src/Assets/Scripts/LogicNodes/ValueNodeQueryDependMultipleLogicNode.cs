/*
 * Logic node that applies the single-node dependency check to a list of value nodes. An entry
 * passes when all of its non-null dependencies are non-zero and its own value is zero. QueryType
 * decides whether every entry (AND) or at least one entry (OR) must pass to reach slot 1;
 * otherwise slot 2 is chosen.
 */
using UnityEngine;
using System.Collections.Generic;

public class ValueNodeQueryDependMultipleLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private List<LogicTransition> _slotOut1 = new List<LogicTransition> ();
	[SerializeField]
	private List<LogicTransition> _slotOut2 = new List<LogicTransition> ();
	
	/// <summary>
	/// A new node uses OR until this is set otherwise.
	/// </summary>
	[SerializeField]
	ValueNodeQueryTypeEnum _queryType = ValueNodeQueryTypeEnum.Use_Or;
	
	[SerializeField]
	ValueNodeListForLogicNode _valueNodeList = new ValueNodeListForLogicNode();
	
	public ValueNodeListForLogicNode ValueNodeList {
		get {
			return _valueNodeList;
		}
		private set {
			if(null == value)
				return;
	
			_valueNodeList = value;
		}
	}	
	
	public ValueNodeQueryTypeEnum QueryType
	{	get
		{
			return _queryType;
		}
		set
		{
			_queryType = value;	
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
		
	public override string GetHelpString ()
	{		
		
		return "Description: Query viacej logic nodov zohladnuje dependency (AND / OR).\n\n"
			+ "Params:Len nody v progress grafe.\n\n"
			+ "In: Iba I1\n\n"
			+ "Out:\n(AND) Kazdy v zozname musi mat Splnenu Dependency a nesmie byt nastaveny -> Splnena podmienka 01 inak 02\n(OR) Aspon jeden musi mat splnenu dependency a nesmie byt nastaveny -> Splnena podmienka 01 inak 02\n\n"
			+ "Duration: 0\n\n";
	}

	public override NodeSlotEnum NodeExecutionFinish ()
	{
		base.NodeExecutionFinish();
		
		switch(QueryType)
		{
			
			// AND: a null entry, or any entry that fails the pass test, returns S2 at once. An
			// empty list returns S1.
			case ValueNodeQueryTypeEnum.Use_And:
				for(int i=0;i<ValueNodeList.Count;i++)
				{
					if(null == ValueNodeList.List[i])
						return NodeSlotEnum.S2;
					bool dependStatus = true;
					for(int k=0;k<ValueNodeList.List[i].DependencyList.Count;k++)
					{
						if(null == ValueNodeList.List[i].DependencyList[k])
							continue;//ak niečo neexistuje tak sa jednoducho neaplikuje nech to nezhadzujeme
						if(false == ValueNodeList.List[i].DependencyList[k].GetValueAsBool)
						{
							dependStatus = false;
							break;
						}
					}
					
					bool nodeResoult = ValueNodeList.List[i].GetValueAsBool;
					// For example, an entry with dependencies valued [1, 2] and its own value 0
					// passes, and the loop moves on. The same entry with value 1 returns S2.
					if(true == dependStatus && false == nodeResoult)
						continue;					
					else
						return NodeSlotEnum.S2;
				}
				return NodeSlotEnum.S1;
				
			// OR: null entries are skipped and the first passing entry returns S1. If none pass,
			// including when the list is empty, the result is S2.
			case ValueNodeQueryTypeEnum.Use_Or:
				for(int i=0;i<ValueNodeList.Count;i++)
				{
					if(null == ValueNodeList.List[i])
						continue;
					bool dependStatus = true;
					for(int k=0;k<ValueNodeList.List[i].DependencyList.Count;k++)
					{
						if(null == ValueNodeList.List[i].DependencyList[k])
							continue;//ak niečo neexistuje tak sa jednoducho neaplikuje nech to nezhadzujeme 						
						if(false == ValueNodeList.List[i].DependencyList[k].GetValueAsBool)
						{
							dependStatus = false;
							break;
						}
					}
					
					bool nodeResoult = ValueNodeList.List[i].GetValueAsBool;
					if(true == dependStatus && false == nodeResoult)
					{
						return NodeSlotEnum.S1;
					}	
				}
				return NodeSlotEnum.S2;
				
			default:
				return NodeSlotEnum.S2;
		}		
				
	}
	
	public override BaseLogicNode MakeCopyOfLogicNode ()
	{
	  // The copy reuses the original's slot lists and value-node list instead of duplicating them.
	  var node =  ScriptableObject.CreateInstance<ValueNodeQueryDependMultipleLogicNode>();
		//preprisujeme lebo vsetky referencie ostavaju rovnake !!
		node._slotOut1 = SlotOut1;
		node._slotOut2 = SlotOut2;
		node._valueNodeList = ValueNodeList;
		node._queryType = QueryType;
		node.GameControllingFlags = GameControllingFlags;
		
		return node;	
	}

}
