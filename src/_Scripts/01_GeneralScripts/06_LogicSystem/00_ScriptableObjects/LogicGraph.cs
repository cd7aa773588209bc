/*
 * Keeps two lists of logic nodes, logic orders and event verifiers, plus a ValueGraph reference.
 * ConsistencyCheck prunes both lists in place. It removes null nodes, and from each remaining node
 * it drops transitions whose target node is null from the output slot lists. The lists can be
 * replaced only from within the class, so outside code edits them directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogicGraph : ScriptableObject
{
    [SerializeField]
    private ValueGraph valueGraphForEditing;

    [SerializeField]
    private List<BaseGUILogicNode> _logicOrders = new List<BaseGUILogicNode>();

    [SerializeField]
    private List<BaseGUILogicNode> _eventVerifiers = new List<BaseGUILogicNode>();

    public List<BaseGUILogicNode> EventVerifiers
    {
        get
        {
            return _eventVerifiers;
        }
        private set
        {
            _eventVerifiers = value;
        }
    }
    public List<BaseGUILogicNode> LogicOrders
    {
        get
        {
            return _logicOrders;
        }
        private set
        {
            _logicOrders = value;
        }
    }
    public ValueGraph ValueGraphForEditing
    {
        get
        {
            return valueGraphForEditing;
        }
        set
        {
            valueGraphForEditing = value;
        }
    }

    public void ConsistencyCheck()
    {
        // Each list is pruned on its own, so the order of these two calls does not change the
        // result.
        ConsistencyCheckOnList(LogicOrders);
        ConsistencyCheckOnList(EventVerifiers);
    }

    /// <summary>
    /// Walks the list by index and steps the index back after every RemoveAt, so the element that
    /// shifted into that position is checked too. For example, [A, null, null, B] is checked at
    /// index 1 twice and ends as [A, B].
    /// </summary>
    private void ConsistencyCheckOnList(List<BaseGUILogicNode> List)
    {
        if (List == null)
        {
            return;
        }
        for (int i = 0; i < List.Count; i++)
        {
            if (List[i] == null)
            {
                List.RemoveAt(i);
                i--;
                continue;
            }
            // An output list that is itself null is skipped. The same step-back removal keeps only
            // the entries whose logicOrder is set.
            if (List[i].SlotOut1 != null)
            {
                for (int j = 0; j < List[i].SlotOut1.Count; j++)
                {
                    if (List[i].SlotOut1[j].logicOrder == null)
                    {
                        List[i].SlotOut1.RemoveAt(j);
                        j--;
                    }
                }
            }

            if (List[i].SlotOut2 != null)
            {
                for (int j = 0; j < List[i].SlotOut2.Count; j++)
                {
                    if (List[i].SlotOut2[j].logicOrder == null)
                    {
                        List[i].SlotOut2.RemoveAt(j);
                        j--;
                    }
                }
            }

            if (List[i].SlotOut3 != null)
            {
                for (int j = 0; j < List[i].SlotOut3.Count; j++)
                {
                    if (List[i].SlotOut3[j].logicOrder == null)
                    {
                        List[i].SlotOut3.RemoveAt(j);
                        j--;
                    }
                }
            }

            if (List[i].SlotOut3 != null)
            {
                for (int j = 0; j < List[i].SlotOut3.Count; j++)
                {
                    if (List[i].SlotOut3[j].logicOrder == null)
                    {
                        List[i].SlotOut3.RemoveAt(j);
                        j--;
                    }
                }
            }
        }
    }
}
