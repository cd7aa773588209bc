/*
 * Resets ValueGraphs to their initial state by setting every ValueNode in each listed graph to
 * that node's InitValue. Null graphs in the list are skipped. The reset happens in
 * NodeExecutionFinish, which then always exits through S1 with no duration.
 */
using System.Collections.Generic;
using UnityEngine;

public class ValueGraphInitLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    
    /// <summary>
    /// Container of the graphs to reset; its private setter ignores null.
    /// </summary>
    [SerializeField]
    private ValueGraphListForLogicNode _valueGraphList = new ValueGraphListForLogicNode();

    #region properties
    
    public ValueGraphListForLogicNode ValueGraphList
    {
        get
        {
            return _valueGraphList;
        }
        private set
        {
            if (value == null)
            {
                return;
            }

            _valueGraphList = value;
        }
    }
    
    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }
    #endregion

    public override string GetHelpString() //z BaseGUILogicNode
    {
        return
            "Description: Initialises Value Graph.\n\n" +
            "Params:Value graphs to initialise.\n\n" +
            "In: Iba I1\n\nOut: Vzdy O1\n\nDuration: 0\n\n";
    }
    
    #region execution
    
    public override NodeSlotEnum NodeExecutionFinish() //z BaseLogicNode
    {
        base.NodeExecutionFinish();
        
        // Goes through graphs in list order; an empty list does nothing but still exits on S1.
        for (int i = 0; i < ValueGraphList.List.Count; i++)
        {
            //skip
            if (ValueGraphList.List[i] == null)
            {
                continue;
            }
            
            //init value graph with all value nodes
            for (int j = 0; j < ValueGraphList.List[i].ValueNodes.Count; j++)
            {
                // Any runtime Value is discarded and replaced by the node's InitValue; a graph
                // with no ValueNodes is left untouched.
                ValueGraphList.List[i].ValueNodes[j].Value = ValueGraphList.List[i].ValueNodes[j].InitValue;
            }
        }
        
        return NodeSlotEnum.S1;
    }

    #endregion

    public override BaseLogicNode MakeCopyOfLogicNode() //z BaseLogicNode
    {
        ValueGraphInitLogicNode nodeCopy = CreateInstance<ValueGraphInitLogicNode>();

        nodeCopy._slotOut1 = SlotOut1;
        
        // The copy gets the same graph list container as the original.
        nodeCopy._valueGraphList = ValueGraphList;

        nodeCopy.GameControllingFlags = GameControllingFlags;

        return nodeCopy;
    }
}
