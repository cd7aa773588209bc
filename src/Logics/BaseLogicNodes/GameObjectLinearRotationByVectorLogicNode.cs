/*
 * Rotates one object over MovementDuration seconds. It turns from the object's orientation at
 * start to that orientation's Euler angles plus RotationEnd, in world or local space as
 * WorldRotatiton selects. NodeExecutionStart resolves the object and computes the start and end
 * quaternions once. NodeExecutionUpdate blends between them through a curve, and
 * NodeExecutionFinish can snap to the end rotation before leaving through S1. Start must therefore
 * run before Update and Finish, which rely on the fields it fills.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameObjectLinearRotationByVectorLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private ObjectID _objectToRotate;
    [SerializeField]
    private AnimationCurve _rotationPhaseCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    [SerializeField]
    private float _movementDuration;
    [SerializeField]
    private Vector3 rotationEnd = Vector3.zero;
    [SerializeField]
    private bool _AtEndSetFinalValues = true;
    [SerializeField]
    private bool _worldRotation = false;



    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    private float ElapsedTime;

    private IdentifiableComponent rotatingObject;

    private Quaternion StartObjectRotation;
    /// <summary>
    /// This is fixed at start, so later changes to RotationEnd do not alter an animation already
    /// running.
    /// </summary>
    private Quaternion EndObjectRotation;

    public GameObjectLinearRotationByVectorLogicNode() : base()
    {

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

    public bool WorldRotatiton
    {
        get
        {
            return _worldRotation;
        }

        set
        {
            _worldRotation = value;
        }
    }

    public ObjectID ObjectToRotate
    {
        get
        {
            return _objectToRotate;
        }

        set
        {
            _objectToRotate = value;
        }
    }

    public Vector3 RotationEnd
    {
        get
        {
            return rotationEnd;
        }

        set
        {
            rotationEnd = value;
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
            // A negative value is stored as 0, which disables the per-frame blend.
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


    public override string GetHelpString()
    {
        return "Description: Over time rotation do rotace, ktera je vypoctena jako localni hodnota objektu + dany vektor. Defaultne se vyuziva lokalni rotace." + "\n\n" +
               "Params:" + "\n\n" +

               "In: Iba I1" + "\n\n" +

               "Out: Vzdy O1" + "\n\n" +

               "Duration: <Ako je danne v parametri duration>" + "\n\n";
    }


    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
    {
        base.NodeExecutionStart(timeStart, signalINFlags, logic);

        rotatingObject = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(ObjectToRotate);
        // When the ID does not resolve, the rotation fields are left as they were, and Update and
        // Finish return early on the null check.
        if (rotatingObject == null)
        {
            return;
        }


        //Ak je world rotation tak si beriem quaterniony v world space
        if (WorldRotatiton)
        {
            StartObjectRotation = rotatingObject.transform.rotation;
            // The offset is added in Euler degrees; for example, a start of (0, 90, 0) plus (0,
            // 45, 0) gives (0, 135, 0). Because the end is a single quaternion, adding 360 on one
            // axis gives back the start rotation, and the object does not turn.
            EndObjectRotation = Quaternion.Euler(rotatingObject.transform.rotation.eulerAngles + RotationEnd);
        }
        //Inak localne rotacie v local space
        else
        {
            StartObjectRotation = rotatingObject.transform.localRotation;
            // This is the same computation on localRotation, so the offset is relative to the
            // parent's space.
            EndObjectRotation = Quaternion.Euler(rotatingObject.transform.localRotation.eulerAngles + RotationEnd);
        }
    }

    public override void NodeExecutionUpdate(float deltaTime)
    {
        // A zero duration skips both the blend and the division by it. Only the optional snap in
        // Finish then rotates the object.
        if (MovementDuration == 0)
            return;

        if (rotatingObject == null)
        {
            return;
        }


        // Example: with a 4 s duration and 1 s elapsed, the phase is 0.25. The curve then maps
        // that phase, and Quaternion.Lerp clamps the curve's result to 0–1.
        ElapsedTime += deltaTime;

        // 0 az 1 hodnoty 
        float Phase = Mathf.Clamp01(ElapsedTime / MovementDuration);

        //Nastavenie rotacie
        if (WorldRotatiton)
        {
            rotatingObject.transform.rotation = Quaternion.Lerp(StartObjectRotation, EndObjectRotation, RotationPhaseCurve.Evaluate(Phase));
        }
        else
        {
            // This must write to the same space that was read at start, or a local start rotation
            // would be applied as a world one.
            rotatingObject.transform.localRotation = Quaternion.Lerp(StartObjectRotation, EndObjectRotation, RotationPhaseCurve.Evaluate(Phase));
        }
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();
        if (rotatingObject == null)
        {
            return NodeSlotEnum.S1;
        }

        // The snap writes EndObjectRotation to the same space that Start used.
        if (AtEndSetFinalValues)
        {
            //Nastavenie rotacie
            if (WorldRotatiton)
            {
                rotatingObject.transform.rotation = EndObjectRotation;
            }
            else
            {
                rotatingObject.transform.localRotation = EndObjectRotation;
            }
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        GameObjectLinearRotationByVectorLogicNode copy = ScriptableObject.CreateInstance<GameObjectLinearRotationByVectorLogicNode>();
        // The transition list is shared with the copy, and the curve assigned below is also shared
        // by reference.
        copy._slotOut1 = this.SlotOut1;

        copy._objectToRotate = ObjectToRotate;
        copy._movementDuration = NodeDuration;
        copy._rotationPhaseCurve = RotationPhaseCurve;
        copy._AtEndSetFinalValues = AtEndSetFinalValues;
        copy.rotationEnd = RotationEnd;
        copy._worldRotation = WorldRotatiton;

        copy.GameControllingFlags = GameControllingFlags;

        return copy;
    }
}
