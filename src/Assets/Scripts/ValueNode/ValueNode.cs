using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Value node for GameController
/// </summary>
[Serializable]
public class ValueNode :ScriptableObject {
	/// <summary>
	/// Prednastavena hodnota ID pre ValueNode.
	/// </summary>
	public const int DefaulValueID = 0;	

	[SerializeField]
	private int _valueNodeID;//ValueNodeJe nám to ID vytvorené pri vhkladaní ValueNodu
	[SerializeField]
	private bool _boolView;// služi na to ze aj keby to boli boolo floaty tak ich pohladom boola zobrazuje editor !!
	[SerializeField]
	private ValueGraph _parentGraph;
	[SerializeField]
	private float _value;
	[SerializeField]
	private float _initValue;
	[SerializeField]
	private string _nodeName = "Value";
	[SerializeField]
	private List<ValueNode> _dependencyList = new List<ValueNode> ();
	
	[SerializeField]
	private bool _sendChangeEvent = true;
	
	public bool SendChangeEvent {
		get {
			return _sendChangeEvent;
		}
		set {
			_sendChangeEvent = value;
		}
	}	
	
	
	public ValueGraph ParentGraph {
		get {
			return _parentGraph;
		}
		set {
			_parentGraph = value;
		}
	}
	
	
	public bool BoolView {
		get {
			return _boolView;
		}
		set {
			_boolView = value;
		}
	}
	
	/// <summary>
	/// Gets the value as bool.
	/// </summary>
	/// <value>The value as bool.</value>
	public bool GetValueAsBool
	{
		// Any nonzero value is true, negatives and fractions such as 0.5 included; the comparison
		// with 0 is exact.
		get{ return Value != 0;}
	}
	
	public string NodeName {
		get {
			return _nodeName;
		}
		set {
			// A null name is ignored and the previous name kept.
			if(null == value)
				return;

			_nodeName = value;
		}
	}
	
	public int ValueNodeID {
		get {
			return _valueNodeID;
		}
		set {
			_valueNodeID = value;
		}
	}
	
	public float Value {
		get {
			return _value;
		}
		set {
			// The event fires only on a real change, with a parent graph set and SendChangeEvent
			// on; assigning the same value stays silent.
			var fromValueBefore = _value;
			_value = value;
			if(null != ParentGraph && fromValueBefore != _value && SendChangeEvent)
			{	
				 ParentGraph.FireEventValueChanged(this);
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the initialize value.
	/// </summary>
	/// <value>The initialize value.</value>
	public float InitValue {
		// Setting InitValue never changes Value or fires an event.
		get {
			return _initValue;
		}
		set {
			_initValue = value;
		}
	}
	
	public List<ValueNode> DependencyList {
		get {
			return _dependencyList;
		}
		private set {
			_dependencyList = value;
		}
	}
	
	public override string ToString ()
	{
		return "ID:"+ValueNodeID+" "+NodeName;
	}
}
