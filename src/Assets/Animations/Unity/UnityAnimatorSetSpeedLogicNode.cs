/*
 * Ramps an Animator's playback speed from a start speed to an end speed over a set duration,
 * shaped by an AnimationCurve. NodeExecutionStart resolves the target object by ObjectID, takes
 * its Animator, and caches the start speed (either the Animator's current speed or the configured
 * startSpeed, applied at once) and the end speed. Each NodeExecutionUpdate adds the frame delta to
 * the elapsed time and sets the speed by interpolating between the cached speeds.
 * NodeExecutionFinish can snap to the end speed and always leaves through S1. The cached Animator
 * and speeds are shared across these calls, so Start must run before Update and Finish use them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class UnityAnimatorSetSpeedLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private ObjectID _objectToChange;

    [SerializeField] 
    private AnimationCurve _phaseCurve = AnimationCurve.Linear(0, 0, 1, 1);

    [SerializeField]
    private float _movementDuration;

    [SerializeField]
    private bool _startFromCurrentPositionSpeed = true;

    [SerializeField]
    private bool setEndSetFinalValue = true;

    [SerializeField]
    private float startSpeed;

    [SerializeField]
    private float endSpeed = 1;
    
    /// <summary>
    /// Seconds added up from update deltas; divided by MovementDuration to get the curve input.
    /// </summary>
    private float ElapsedTime;
    private Animator changingObject;
    /// <summary>
    /// Speeds captured at start so that later edits to startSpeed or endSpeed do not affect a run
    /// already in progress.
    /// </summary>
    private float totalStartSpeed;
    private float totalEndSpeed;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    #region properties

    public bool StartFromCurrentPositionSpeed
    {
        get { return _startFromCurrentPositionSpeed; }
        set { _startFromCurrentPositionSpeed = value; }
    }
    
    public bool AtEndSetFinalValues
    {
        get { return setEndSetFinalValue; }
        set { setEndSetFinalValue = value; }
    }

    public ObjectID ObjectToChange
    {
        get { return _objectToChange; }
        set { _objectToChange = value; }
    }

    public float StartSpeed
    {
        get { return startSpeed; }
        set { startSpeed = value; }
    }
    
    public float EndSpeed
    {
        get { return endSpeed; }
        set { endSpeed= value; }
    }

    public float MovementDuration
    {
        get { return _movementDuration; }
        // Negative durations are clamped to 0; a duration of 0 makes NodeExecutionUpdate skip
        // interpolation entirely.
        set { _movementDuration = Mathf.Max(0, value); }
    }

    public AnimationCurve PhaseCurve
    {
        get { return _phaseCurve; }
        set { _phaseCurve = value; }
    }


    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }

    /// <summary>
    /// Reports the movement duration as the node's duration, so this node takes time to run, unlike
    /// the zero-duration value nodes.
    /// </summary>
    public override float NodeDuration
    {
        get
        {
            return _movementDuration;
        }
    }

    #endregion

    public override string GetHelpString() //z BaseGUILogicNode
    {
        return
            "Description: Over time posuva linearne objekt na miesto urcenia.\n\n" +
            "Params:\n\nIn: Iba I1\n\nOut: Vzdy O1\n\nDuration: <Ako je danne v parametri duration>\n\n";
    }

    #region execution

    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic) //z BaseLogicNode
    {
        base.NodeExecutionStart(timeStart, signalINFlags, logic);

        // If no component is registered for the ID, the method returns early and leaves the
        // Animator reference and cached speeds as they were.
        IdentifiableComponent obj = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(_objectToChange);

        if (obj == null)
        {
            return;
        }
        
        // The Animator must be on the same GameObject as the identifiable component.
        changingObject = obj.GetComponent<Animator>();

        // True means continue from whatever speed the Animator already has; false forces the
        // configured start speed onto the Animator immediately, so the first frame does not jump.
        if (StartFromCurrentPositionSpeed)
        {
            totalStartSpeed = changingObject.speed;
        }
        else
        {
             totalStartSpeed = startSpeed;
             changingObject.speed = totalStartSpeed;
        }
        
        totalEndSpeed = endSpeed;
    }

    public override void NodeExecutionUpdate(float deltaTime) //z BaseLogicNode
    {
        // Guards the division below; with zero duration the speed stays at its start value until
        // Finish optionally sets the end speed.
        if (MovementDuration == 0)
        {
            return;
        }
        if (changingObject == null || changingObject == null)
        {
            return;
        }
        ElapsedTime += deltaTime;
        // For example, a duration of 2 and an elapsed time of 0.5 gives 0.25; once elapsed passes
        // the duration, the clamp holds the value at 1.
        float curvePercent = Mathf.Clamp01(ElapsedTime / MovementDuration);
        
        // With the default linear curve, start 0 and end 1, a curve input of 0.25 gives speed
        // 0.25; a curve returning values outside 0..1 is clamped by Mathf.Lerp to the two speeds.
        changingObject.speed = Mathf.Lerp(totalStartSpeed, totalEndSpeed, PhaseCurve.Evaluate(curvePercent));
    }

    public override NodeSlotEnum NodeExecutionFinish() //z BaseLogicNode
    {
        base.NodeExecutionFinish();

        if (changingObject == null)
        {
            return NodeSlotEnum.S1;
        }

        // Snaps to the exact end speed, because the last update may land short of a curve input of
        // 1.
        if (AtEndSetFinalValues)
        {
            changingObject.speed = totalEndSpeed;
        }

        return NodeSlotEnum.S1;
    }

    #endregion

    public override BaseLogicNode MakeCopyOfLogicNode() //z BaseLogicNode
    {
        UnityAnimatorSetSpeedLogicNode nodeCopy = CreateInstance<UnityAnimatorSetSpeedLogicNode>();

        // The copy gets the same transition list and AnimationCurve objects, not duplicates, so
        // editing one affects the other.
        nodeCopy._slotOut1 = SlotOut1;

        nodeCopy._objectToChange = ObjectToChange;
        
        nodeCopy._phaseCurve = PhaseCurve;
        
        nodeCopy.endSpeed = endSpeed;

        nodeCopy._movementDuration = NodeDuration;
        
        nodeCopy.startSpeed = startSpeed;
        
        nodeCopy._startFromCurrentPositionSpeed = StartFromCurrentPositionSpeed;

        nodeCopy.setEndSetFinalValue = AtEndSetFinalValues;

        nodeCopy.GameControllingFlags = GameControllingFlags;

        return nodeCopy;
    }
}
