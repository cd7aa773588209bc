/*
 * Spins one object around Axis at AnglePerSecond degrees per second, in the chosen Space, for as
 * long as NodeExecutionUpdate keeps being called. NodeExecutionStart only resolves the object.
 * Each update applies an incremental Transform.Rotate, so the turn builds up frame by frame
 * instead of blending toward a target. Finish does no cleanup and leaves through S1, so the object
 * keeps whatever angle it reached.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameObjectSimpleRotationLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private ObjectID _objectToMove;
    [SerializeField]
    private float _movementDuration;
    [SerializeField]
    private bool _invertDirection;
    [SerializeField]
    private float _anglePerSecond = 45f;
    [SerializeField]
    private Vector3 _axis = GeneralMath.VECTOR3_UP;
    /// <summary>
    /// Space.Self rotates about the object's own axes, and Space.World rotates about the world
    /// axes.
    /// </summary>
    [SerializeField]
    private Space _space = Space.Self;



    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    private IdentifiableComponent movingObject;

    public GameObjectSimpleRotationLogicNode() : base()
    {

    }

    public bool InvertDirection
    {
        get
        {
            return _invertDirection;
        }

        set
        {
            _invertDirection = value;
        }
    }

    public float AnglePerSecond
    {
        get
        {
            return _anglePerSecond;
        }

        set
        {
            _anglePerSecond = value;
        }
    }

    public Space Space
    {
        get
        {
            return _space;
        }

        set
        {
            _space = value;
        }
    }

    public Vector3 Axis
    {
        get
        {
            return _axis;
        }

        set
        {
            _axis = value;
        }
    }

    public ObjectID ObjectToMove
    {
        get
        {
            return _objectToMove;
        }

        set
        {
            _objectToMove = value;
        }
    }

    public float MovementDuration
    {
        get
        {
            return _movementDuration;
        }

        set
        {
            // The value is clamped to zero or more. Here the duration only gates rotation, with 0
            // turning it off, and is exposed as NodeDuration; it is never used to compute the
            // angle.
            _movementDuration = Mathf.Max(0, value);
        }
    }

    public override bool SlotIn1
    {
        get
        {
            return true;
        }
    }

    public override List<LogicTransition> SlotOut1
    {
        get
        {
            return _slotOut1;
        }
    }

    public override float NodeDuration
    {
        get
        {
            return _movementDuration;
        }
    }


    public override string GetHelpString()
    {
        return "Description: Rotuje objekt okolo axis." + "\n\n" +
               "Params:" + "\n\n" +

               "In: Iba I1" + "\n\n" +

               "Out: Vzdy O1" + "\n\n" +

               "Duration: <Ako je danne v parametri duration>" + "\n\n";
    }


    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
    {
        base.NodeExecutionStart(timeStart, signalINFlags, logic);

        // This may store null, and NodeExecutionUpdate checks for that every frame.
        movingObject = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(ObjectToMove);
    }

    public override void NodeExecutionUpdate(float deltaTime)
    {
        if (MovementDuration == 0)
            return;

        if (movingObject == null)
        {
            return;
        }


        // The angle per frame is deltaTime × AnglePerSecond, negated when InvertDirection is set.
        // At 45°/s and a 0.1 s frame the object turns 4.5°, or −4.5° when inverted.
        movingObject.transform.Rotate(Axis, deltaTime * AnglePerSecond * (InvertDirection ? -1 : 1), Space);
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        GameObjectSimpleRotationLogicNode copy = ScriptableObject.CreateInstance<GameObjectSimpleRotationLogicNode>();
        // The copy references this node's transition list rather than a new one.
        copy._slotOut1 = this.SlotOut1;

        copy._objectToMove = ObjectToMove;
        copy._movementDuration = MovementDuration;
        copy._anglePerSecond = AnglePerSecond;
        copy._invertDirection = InvertDirection;
        copy._axis = Axis;
        copy._space = Space;

        copy.GameControllingFlags = GameControllingFlags;

        return copy;
    }


}
