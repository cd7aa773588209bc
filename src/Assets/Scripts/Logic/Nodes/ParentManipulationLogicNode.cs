/*
 * When the node finishes, it reparents every object in a list of child IDs under the transform of
 * one parent object, then always exits through S1. The parent and the children are all resolved
 * through the ComponentsManager singleton. A missing parent cancels all reparenting, while a
 * missing child is only skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParentManipulationLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private ObjectID _parentID;

	[SerializeField]
	private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

	[SerializeField]
	private ObjectIDListForLogicNode _childIDObjects = new ObjectIDListForLogicNode();

	public override bool SlotIn1 
	{ 
		get {return true;}
	}

   	public override List<LogicTransition> SlotOut1 
   	{ 
   		get{return _slotOut1;}
   	}

    public ObjectID ParentID
    {
        get { return _parentID; }
        set { _parentID = value; }
    }

    public ObjectIDListForLogicNode ChildIDObjects
    {
        get { return _childIDObjects; }
        // Null is ignored, so the loop can read ChildIDObjects.List without a null check.
        set
        {
            if (value == null)
            {
                return;
            }
            _childIDObjects = value;
        }
    }

    public override string GetHelpString()
    {
        return "Description: Manipuluje parentovanie. Na kazdom child vykona to ze jeho parent bude PARENT(Z parametru).\n\n" +
               "Params: Parent + jeho children.\n\n" +
               "In: Iba I1\n\n" +
               "Out: Vzdy O1\n\n" +
               "Duration: 0\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        IdentifiableComponent parentCmp = ComponentsManager.Instance.TryGetIDComponent(ParentID);
        // Without a parent there is nothing to attach to, so the node exits at once through S1 and
        // no child moves.
        if (parentCmp == null)
        {
            return NodeSlotEnum.S1;
        }

        for (int i = 0; i < ChildIDObjects.List.Count; ++i)
        {
            IdentifiableComponent childCmp = ComponentsManager.Instance.TryGetIDComponent(ChildIDObjects.List[i]);
            if (childCmp == null)
            {
                continue;
            }

            // SetParent with one argument keeps each child's world position, rotation and scale,
            // and adjusts its local values to fit the new parent.
            childCmp.transform.SetParent(parentCmp.transform);
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
	{
		ParentManipulationLogicNode node = ScriptableObject.CreateInstance<ParentManipulationLogicNode>();
		node._slotOut1 = SlotOut1;
		// The copy shares the same child ID list object and transition list.
		node._childIDObjects = ChildIDObjects;
		node._parentID = ParentID;

	    node.GameControllingFlags = GameControllingFlags;

		return node;
	}
}
