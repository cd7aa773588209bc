/*
 * Animates one object toward another over MovementDuration seconds, blending position, rotation or
 * both. Each frame it blends from the pose the object had at start to the target's current pose.
 * NodeExecutionStart resolves both objects and records the start pose in fields that
 * NodeExecutionUpdate reads every frame, so Start must run before any Update. Update turns elapsed
 * time into a 0–1 phase, shapes it with a separate curve per channel and lerps.
 * NodeExecutionFinish can snap the object onto the target's pose and always leaves through S1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameObjectLinearMoveLogicNode : BaseGUILogicNode {

    [SerializeField]
    private ObjectID _objectToMove;
    [SerializeField]
    private bool _inculdeMovement = true;
    [SerializeField]
    private AnimationCurve _phaseCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    [SerializeField]
    private float _movementDuration;
    [SerializeField]
    private ObjectID _moveToThisObject;
    [SerializeField]
    private AnimationCurve _rotationPhaseCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    [SerializeField]
    private bool _includeRotation;
    [SerializeField]
    private bool _AtEndSetFinalValues = true;



    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    private float ElapsedTime;

    private IdentifiableComponent movingObject;
    private IdentifiableComponent destinationObject;

    /// <summary>
    /// This is the pose captured at start. The lerp always begins from it rather than from the
    /// object's current pose, so anything else moving the object is overwritten each frame.
    /// </summary>
    private Vector3 StartObjectPosition = GeneralMath.VECTOR3_ZERO;
    private Quaternion StartObjectRotation;

    public GameObjectLinearMoveLogicNode() : base () {

    }

    public bool AtEndSetFinalValues
    {
        get
        {
            return _AtEndSetFinalValues;
        }

        set
        {
            _AtEndSetFinalValues = value;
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
            // A negative duration is stored as 0, which turns off the per-frame animation in
            // NodeExecutionUpdate.
            _movementDuration = Mathf.Max(0, value);
        }
    }

    public bool IncludeMovement
    {
        get
        {
            return _inculdeMovement;
        }

        set
        {
            _inculdeMovement = value;
        }
    }


    public AnimationCurve PhaseCurve
    {
        get
        {
            return _phaseCurve;
        }

        set
        {
            _phaseCurve = value;
        }
    }

    public ObjectID MoveToThisObject
    {
        get
        {
            return _moveToThisObject;
        }

        set
        {
            _moveToThisObject = value;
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



    public AnimationCurve RotationPhaseCurve
    {
        get
        {
            return _rotationPhaseCurve;
        }

        set
        {
            _rotationPhaseCurve = value;
        }
    }

    public bool IncludeRotation
    {
        get
        {
            return _includeRotation;
        }

        set
        {
            _includeRotation = value;
        }
    }

    public override string GetHelpString()
    {
        return "Description: Over time posuva linearne objekt na miesto urcenia." + "\n\n" +
               "Params:" + "\n\n" +

               "In: Iba I1" + "\n\n" +

               "Out: Vzdy O1" + "\n\n" +

               "Duration: <Ako je danne v parametri duration>" + "\n\n";
    }


    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
    {
        base.NodeExecutionStart(timeStart, signalINFlags, logic);

        movingObject = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(ObjectToMove);
        // Without the moving object the destination is not looked up. Update and Finish then do
        // nothing, because they test both references.
        if (movingObject == null)
        {
            return;
        }

        StartObjectPosition = movingObject.transform.position;
        StartObjectRotation = movingObject.transform.rotation;

        destinationObject = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(MoveToThisObject);
    }

    public override void NodeExecutionUpdate(float deltaTime)
    {
        // A zero duration skips animation entirely and avoids dividing by zero. In that case only
        // Finish can move the object, and only when AtEndSetFinalValues is set.
        if (MovementDuration == 0)
            return;

        if (destinationObject == null || movingObject == null)
        {
            return;
        }


        // Example: with a 2 s duration and 0.5 s elapsed, the phase is 0.25. Past 2 s the phase
        // clamps to 1, so any extra frames hold the end pose.
        ElapsedTime += deltaTime;

        // 0 az 1 hodnoty 
        float Phase = Mathf.Clamp01(ElapsedTime / MovementDuration);

        //Nastavenie posunu
        if (IncludeMovement)
        {
            // The target position is read every frame, so a moving destination is followed.
            // Vector3.Lerp clamps its factor to 0–1, so curve values outside that range do not
            // overshoot.
            movingObject.transform.position = Vector3.Lerp(StartObjectPosition, destinationObject.transform.position, PhaseCurve.Evaluate(Phase));
        }
        //Nastavenie rotacie
        if (IncludeRotation)
        {
            // Rotation uses its own curve with the same phase, so position and rotation can ease
            // differently over the same time. Quaternion.Lerp clamps its factor as well.
            movingObject.transform.rotation = Quaternion.Lerp(StartObjectRotation, destinationObject.transform.rotation, RotationPhaseCurve.Evaluate(Phase));
        }

    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        // If either object was missing at start, the node leaves without touching anything.
        if (movingObject == null || destinationObject == null)
        {
            return NodeSlotEnum.S1;
        }

        // Snapping gives the exact target pose even when the last frame's phase fell short of 1.
        // It applies only to the channels that are enabled.
        if (AtEndSetFinalValues)
        {
            //Nastavenie posunu
            if (IncludeMovement)
            {
                movingObject.transform.position = destinationObject.transform.position;
            }
            //Nastavenie rotacie
            if (IncludeRotation)
            {
                movingObject.transform.rotation = destinationObject.transform.rotation;
            }
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        GameObjectLinearMoveLogicNode copy = ScriptableObject.CreateInstance<GameObjectLinearMoveLogicNode>();
        // The copy uses this node's transition list itself, not a new list.
        copy._slotOut1 = this.SlotOut1;

        copy._objectToMove = ObjectToMove;
        copy._inculdeMovement = IncludeMovement;
        // AnimationCurve is a class, so the copy and this node share the same curve instances.
        copy._phaseCurve = PhaseCurve;
        copy._moveToThisObject = MoveToThisObject;
        copy._movementDuration = NodeDuration;
        copy._includeRotation = IncludeRotation;
        copy._rotationPhaseCurve = RotationPhaseCurve;
        copy._AtEndSetFinalValues = AtEndSetFinalValues;

        copy.GameControllingFlags = GameControllingFlags;

        return copy;
    }
}
