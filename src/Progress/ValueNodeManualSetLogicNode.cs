/*
 * Writes a single float into every assigned ValueNode in a list, then always exits through S1. The
 * value is either the stored _valueToSet or, when UseValForFirst is false, the current Value of
 * FirstValNode (0 if that node is unassigned). In that case the value read is also stored back
 * into _valueToSet. All the work happens in NodeExecutionFinish, with no duration.
 */
using System.Collections.Generic;
using UnityEngine;

public class ValueNodeManualSetLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private bool _boolView;

    [SerializeField]
    private float _valueToSet;

    /// <summary>
    /// Holds the target nodes; execution goes through its List member.
    /// </summary>
    [SerializeField]
    private ValueNodeListForLogicNode _valueNodeList = new ValueNodeListForLogicNode();

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    [SerializeField] private bool _useValForFirst = true;
    [SerializeField] private ValueNode _firstValNode;

    #region properties
    public ValueNodeListForLogicNode ValueNodeList
    {
        get
        {
            return _valueNodeList;
        }
        // The private setter ignores null, so assigning through the property keeps the previous
        // list.
        private set
        {
            if (value == null)
            {
                return;
            }

            _valueNodeList = value;
        }
    }

    public float ValueToSet
    {
        get { return _valueToSet; }
        set { _valueToSet = value; }
    }

    public bool BoolView
    {
        get { return _boolView; }
        set { _boolView = value; }
    }


    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }

    public bool UseValForFirst
    {
        get { return _useValForFirst; }
        set { _useValForFirst = value; }
    }

    public ValueNode FirstValNode
    {
        get { return _firstValNode; }
        set { _firstValNode = value; }
    }
    #endregion
    
    public override string GetHelpString() //z BaseGUILogicNode
    {
        return
            "Description: Nastavi urcitu hodnotu na ValueNode.\n\n" +
            "Params:\n" +
            "->Bool View -> sprava sa k value ako k Bool (Hodnotu True Nahradi 1.0f a Hodnotu False nahradi za 0.0f)\n" +
            "->Val je hodnota ktora sa nastavuje\n" +
            "->Nodes to set vybrane ValueNody ktore sa nastavia.\n\n" +
            "In: Iba I1\n\nOut: Vzdy O1\n\nDuration: 0\n\n";
    }

    #region execution
    
    public override NodeSlotEnum NodeExecutionFinish() //z BaseLogicNode
    {
        base.NodeExecutionFinish();
        
        if (UseValForFirst)
        {
            ValueToSet = ValueToSet;
        }
        else
        {
            // Reading from the node overwrites the stored manual value, so the last value read
            // stays in _valueToSet and is carried into later copies.
            ValueToSet = FirstValNode == null ? 0 : FirstValNode.Value;
        }
        
        // Null entries are skipped; an empty list means nothing is written, but the node still
        // exits on S1.
        for (int i = 0; i < ValueNodeList.List.Count; i++)
        {
            if (ValueNodeList.List[i] == null)
            {
                continue;
            }
            
            ValueNodeList.List[i].Value = ValueToSet;
        }
        
        return NodeSlotEnum.S1;
    }

    #endregion

    public override BaseLogicNode MakeCopyOfLogicNode() //z BaseLogicNode
    {
        ValueNodeManualSetLogicNode nodeCopy = CreateInstance<ValueNodeManualSetLogicNode>();

        nodeCopy._slotOut1 = SlotOut1;

        nodeCopy._boolView = BoolView;

        nodeCopy._valueToSet = ValueToSet;

        // The copy gets the same list container, so adding or removing targets on one node changes
        // both.
        nodeCopy._valueNodeList = ValueNodeList;

        nodeCopy._useValForFirst = UseValForFirst;
        nodeCopy._firstValNode = FirstValNode;

        nodeCopy.GameControllingFlags = GameControllingFlags;

        return nodeCopy;
    }
}
