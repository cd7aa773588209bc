/*
 * A serializable link that names a target BaseGUILogicNode and the NodeSlotEnum slot on it.
 */
using System;

[Serializable]
public class LogicTransition
{
    public BaseGUILogicNode logicOrder;
    public NodeSlotEnum nodeSlot = NodeSlotEnum.S1;

    public LogicTransition(BaseGUILogicNode dest, NodeSlotEnum slot)
    {
        logicOrder = dest;
        nodeSlot = slot;
    }

    /// <summary>
    /// Returns both fields to their declared defaults: no target and slot S1.
    /// </summary>
    public void Reset()
    {
        logicOrder = null;
        nodeSlot = NodeSlotEnum.S1;
    }
}
