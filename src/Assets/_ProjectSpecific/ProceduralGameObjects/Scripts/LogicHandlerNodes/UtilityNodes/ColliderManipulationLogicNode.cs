/*
 * Enables or disables every Collider on each object listed in ListOfIDObjects, in one step when
 * the node finishes. Each ID is resolved through ComponentsManager, and objects that are not found
 * are skipped. Every collider on a found object is set the same way, then the node exits through
 * S1.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderManipulationLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private ColliderManipulationOperationEnum _operation;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }


    [SerializeField]
    private ObjectIDListForLogicNode _listOfIDObjects = new ObjectIDListForLogicNode();

    public ObjectIDListForLogicNode ListOfIDObjects
    {
        get { return _listOfIDObjects; }
        set
        {
            // A null assignment is ignored, which keeps the list non-null for the loop in
            // NodeExecutionFinish.
            if (value == null)
                return;
            _listOfIDObjects = value;
        }
    }

    public ColliderManipulationOperationEnum Operation
    {
        get { return _operation; }
        set { _operation = value; }
    }

    public override string GetHelpString()
    {
        return "Description: Vykona operaciu na collideroch identifikovatelnyych objektov.\n\n" +
                        "Params: Operacia + Objekty.\n\n" +
                        "In: Iba I1\n\n" +
                        "Out: Vzdy O1\n\n" +
                "Duration: 0\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        for (int i = 0; i < ListOfIDObjects.List.Count; ++i)
        {
            var objToManipulate = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(ListOfIDObjects.List[i]);
            if (objToManipulate == null)
                continue;

            // GetComponents collects all Collider components on that object, of any collider type.
            Collider[] colliders = objToManipulate.GetComponents<Collider>();

            for (int j = 0; j < colliders.Length; ++j)
            {
                if (ListOfIDObjects.List[i] == null)
                    continue;
                // Any operation other than Activate disables the colliders.
                if (Operation == ColliderManipulationOperationEnum.Activate)
                {
                    colliders[j].enabled = true;
                }
                else
                {
                    colliders[j].enabled = false;
                }
            }
        }
        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        // The ID list object is shared with the copy rather than duplicated.
        ColliderManipulationLogicNode to = ScriptableObject.CreateInstance<ColliderManipulationLogicNode>();

        to._slotOut1 = SlotOut1;
        to._operation = Operation;
        to._listOfIDObjects = ListOfIDObjects;
        to.GameControllingFlags = GameControllingFlags;

        return to;
    }
}
