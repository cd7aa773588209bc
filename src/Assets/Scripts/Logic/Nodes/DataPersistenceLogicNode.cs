/*
 * When the node finishes, it hands the chosen operation to the PersistenceManager singleton, which
 * either saves or loads all of its blocks, and the signal then passes on through output slot S1. A
 * copy made by MakeCopyOfLogicNode carries the operation, the control flags and the outgoing
 * transitions.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataPersistenceLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private DataPersistenceOperationEnum _persistenceOperation;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    public DataPersistenceOperationEnum PersistenceOperation
    {
        get { return _persistenceOperation; }
        set { _persistenceOperation = value; }
    }

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }

    public override string GetHelpString()
    {
        return "Description: Povie Persistence manazerovi co ma vykonat.\nNote: Toto su len game data nie profilove data.\n\n" +
               "Params: Persistence operation. SaveAll ulozi vsetky bloky ktore sa nachadzaju v presistence manazeri. LoadAll nacita vsetky bloky ktore sa nachadzaju v presistence manazeri.\n\n" +
               "In: Iba I1\n\n" +
               "Out: Vzdy O1\n\n" +
               "Duration: 0\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        // The base finish step runs first, ahead of the save or load.
        base.NodeExecutionFinish();

        // Any operation value other than SaveAll and LoadAll matches no case, so the manager is
        // not called, yet the node still exits through S1.
        switch (PersistenceOperation)
        {
            case DataPersistenceOperationEnum.SaveAll:
                {
                    // Each of the five flags is passed as true on every save made from this node.
                    PersistenceManager.Instance.SaveAllBlocks(true, true, true, true, true);
                    break;
                }
            case DataPersistenceOperationEnum.LoadAll:
                {
                    PersistenceManager.Instance.LoadAllBlocks();
                    break;
                }
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        DataPersistenceLogicNode node = ScriptableObject.CreateInstance<DataPersistenceLogicNode>();
        // The copy receives this node's list object itself, not a new list, so editing the
        // transitions on one node changes them on the other.
        node._slotOut1 = SlotOut1;
        node._persistenceOperation = PersistenceOperation;

        node.GameControllingFlags = GameControllingFlags;

        return node;
    }
}
