/*
 * When the node finishes, it applies one operation to every game object in a list of object IDs
 * and then always exits through S1. The operation is activate, deactivate or destroy. Each ID is
 * resolved to an IdentifiableComponent through the ComponentsManager singleton, and the operation
 * acts on that component's game object. IDs that resolve to nothing are skipped, so a list with
 * some missing objects still processes the rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectManipulationLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private GameObjectManipulationOperationEnum _operation;

	[SerializeField]
	private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

	[SerializeField]
	private ObjectIDListForLogicNode _listOfIDObjects = new ObjectIDListForLogicNode();

	public override bool SlotIn1 
	{ 
		get {return true;}
	}

   	public override List<LogicTransition> SlotOut1 
   	{ 
   		get{return _slotOut1;}
   	}

    public ObjectIDListForLogicNode ListOfIDObjects
    {
        get { return _listOfIDObjects; }
        // A null assignment is ignored and the existing list is kept. The list therefore never
        // becomes null through this setter, and the loop in NodeExecutionFinish can read its List
        // directly.
        set
        {
            if (value == null)
            {
                return;
            }
            _listOfIDObjects = value;
        }
    }

	public GameObjectManipulationOperationEnum Operation
	{
		get {return _operation;}
		set {_operation = value;}
	}

    public override string GetHelpString()
    {
        return "Description: Vykona operaciu na gameobjecte identifikovatelnych objektov.\n\n" +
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
            IdentifiableComponent cmp = ComponentsManager.Instance.TryGetIDComponent(ListOfIDObjects.List[i]);
            if (cmp == null)
            {
                // A missing object is skipped without stopping the loop or changing the exit slot.
                continue;
            }

            // The operation is checked again for each object. An enum value not handled below
            // leaves that object untouched.
            switch (Operation)
            {
                case GameObjectManipulationOperationEnum.Activate:
                {
                    cmp.gameObject.SetActive(true);
                    break;
                }
                case GameObjectManipulationOperationEnum.Deactivate:
                {
                    cmp.gameObject.SetActive(false);
                    break;
                }
                case GameObjectManipulationOperationEnum.Destroy:
                {
                    // Unity's Destroy takes effect at the end of the current frame, so the object
                    // still exists while the remaining IDs are processed.
                    Destroy(cmp.gameObject);
                    break;
                }
            }
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
	{
		GameObjectManipulationLogicNode node = ScriptableObject.CreateInstance<GameObjectManipulationLogicNode>();
		node._slotOut1 = SlotOut1;
		node._operation = Operation;
		// The copy shares the same ID list object, so editing the list on either node affects
		// both.
		node._listOfIDObjects = ListOfIDObjects;

	    node.GameControllingFlags = GameControllingFlags;

		return node;
	}
}
