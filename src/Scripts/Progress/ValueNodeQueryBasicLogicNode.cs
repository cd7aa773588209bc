/*
 * Branches on one ValueNode read as a boolean: S1 when its GetValueAsBool is true, and S2 when it
 * is false or no node is assigned. The check happens in NodeExecutionFinish, takes no time and
 * changes nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ValueNodeQueryBasicLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private ValueNode _queryNode;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    
    [SerializeField]
    private List<LogicTransition> _slotOut2 = new List<LogicTransition>();

    #region properties
    public ValueNode QueryNode
    {
        get { return _queryNode; }
        set { _queryNode = value; }
    }

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }
    
    public override List<LogicTransition> SlotOut2
    {
        get { return _slotOut2; }
    }

    #endregion

    public override string GetHelpString() //z BaseGUILogicNode
    {
        return
            "Description: Skontroluje value node ci je TRUE. Ak je node NULL berie sa ako false.\n\n" +
            "Params: Treba vybrat len node.\n\n" +
            "In: Iba I1\n\nOut: Ak je true vracia O-1 inak O-2\n\nDuration: 0\n\n";
    }

    #region execution

    public override NodeSlotEnum NodeExecutionFinish() //z BaseLogicNode
    {
        base.NodeExecutionFinish();

        // A missing node is treated as false and sends flow to S2.
        if (QueryNode == null)
        {
            return NodeSlotEnum.S2;
        }
        
        // How the stored value maps to a boolean is decided by ValueNode.GetValueAsBool, not here.
        if (QueryNode.GetValueAsBool)
        {
            return NodeSlotEnum.S1;
        }

        return NodeSlotEnum.S2;
    }

    #endregion

    public override BaseLogicNode MakeCopyOfLogicNode() //z BaseLogicNode
    {
        ValueNodeQueryBasicLogicNode nodeCopy = CreateInstance<ValueNodeQueryBasicLogicNode>();

        // The copy gets the same transition lists and query node as the original.
        nodeCopy._slotOut1 = SlotOut1;
        nodeCopy._slotOut2 = SlotOut2;
        nodeCopy._queryNode = QueryNode;

        nodeCopy.GameControllingFlags = GameControllingFlags;

        return nodeCopy;
    }
}
