/*
 * When the node finishes, it plays, stops or pauses the ParticleSystem on each object in a list of
 * object IDs, then always exits through S1. IDs are resolved through the ComponentsManager
 * singleton. Objects that are missing, or that have no ParticleSystem on the same game object, are
 * skipped. Each call passes true, so child particle systems are affected as well, and each
 * operation first checks the system's current state.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemManipulationLogicNode : BaseGUILogicNode
{
	[SerializeField]
	private ParticleSystemManipulationOperationEnum _operation;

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
        set
        {
            // Null is ignored, which keeps the list non-null for the loop in NodeExecutionFinish.
            if (value == null)
            {
                return;
            }
            _listOfIDObjects = value;
        }
    }

	public ParticleSystemManipulationOperationEnum Operation
	{
		get {return _operation;}
		set {_operation = value;}
	}

    public override string GetHelpString()
    {
        return "Description: Vykona operaciu na particle systeme identifikovatelnych objektov.\n\n" +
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
                continue;
            }

            // Only a ParticleSystem on the identified object itself is used; child objects are not
            // searched.
            ParticleSystem particleSys = cmp.GetComponent<ParticleSystem>();
            if (particleSys == null)
            {
                continue;
            }

            switch (Operation)
            {
                case ParticleSystemManipulationOperationEnum.Play:
                {
                    // Play is called when the system is not playing or is paused. A paused system
                    // is therefore resumed, and a running one is not restarted.
                    if (particleSys.isPlaying == false || particleSys.isPaused == true)
                    {
                        particleSys.Play(true);
                    }
                    break;
                }
                case ParticleSystemManipulationOperationEnum.Stop:
                {
                    // Stop is called only on a system that is currently playing, and it also stops
                    // child systems.
                    if (particleSys.isPlaying == true)
                    {
                        particleSys.Stop(true);
                    }
                    break;
                }
                case ParticleSystemManipulationOperationEnum.Pause:
                {
                    // An already paused system is left as it is, so running the node again does
                    // not repeat the call.
                    if (particleSys.isPaused == false)
                    {
                        particleSys.Pause(true);
                    }
                    break;
                }
            }
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
	{
		ParticleSystemManipulationLogicNode node = ScriptableObject.CreateInstance<ParticleSystemManipulationLogicNode>();
		node._slotOut1 = SlotOut1;
		node._operation = Operation;
		// The copy shares the ID list object and transition list with this node.
		node._listOfIDObjects = ListOfIDObjects;

	    node.GameControllingFlags = GameControllingFlags;

		return node;
	}
}
