/*
 * Moves the primary camera's field of view from whatever value it holds when the node starts to a
 * configured target over a set duration. NodeExecutionStart records the starting value,
 * NodeExecutionUpdate adds each frame's time and blends toward the target along the phase curve,
 * and NodeExecutionFinish writes the exact target and leaves through the single output slot. Each
 * step reaches the camera through the CameraManager singleton and does nothing to it when no
 * primary camera exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraFOVSetLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private float _fieldOfView = 60.0f;

    [SerializeField]
    private AnimationCurve _phaseCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
    
    [SerializeField]
    private float _duration = 1.0f;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    /// <summary>
    /// Value read from the camera at start and used as the lerp origin in every update.
    /// </summary>
    private float StartFieldOfView;

    /// <summary>
    /// Running total of the deltaTime values passed to NodeExecutionUpdate; the phase is derived
    /// from it.
    /// </summary>
    private float ElapsedTime;

    public CameraFOVSetLogicNode()
    {
        
    }

    public float FieldOfView
    {
        get
        {
            return this._fieldOfView;
        }
        set
        {
            // Negative values are stored as 0.
            this._fieldOfView = Mathf.Max(0f, value);
        }
    }

    public AnimationCurve PhaseCurve
    {
        get
        {
            return this._phaseCurve;
        }
        set
        {
            this._phaseCurve = value;
        }
    }

    public float Duration
    {
        get
        {
            return this._duration;
        }
        set
        {
            // Negative durations are stored as 0.
            this._duration = Mathf.Max(0f, value);
        }
    }

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return this._slotOut1; }
    }

    public override float NodeDuration
    {
        // The handler is told the node runs exactly as long as the configured duration.
        get { return this._duration; }
    }

    public override string GetHelpString()
    {
        string ret =
            "Description: Nastavi field of view na kamere." +
            "\n\nParams:" +
            "\n->Duration je dlzka ako dlho bude zmenu vykonavat z hodnot, ktore boli na componente pri zacati tohto logic nodu" +
            "\n->FOV remenne componentu na kamere" +
            "\n->Ak Duration nie je 0 PhaseCurve mozem ovplivnovat priebeh" +
            "\n\nIn: Iba I1" +
            "\n\nOut: Vzdy O1" +
            "\n\nDuration: <Ako je danne v parametri duration>" +
            "\n\n";

        return ret;
    }

    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
    {
        base.NodeExecutionStart(timeStart, signalINFlags, logic);

        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            // Taken through an out parameter, so later frames blend from the value the camera had
            // at this moment.
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.Effect_FieldOfView_GetParameters(out this.StartFieldOfView);
        }
    }

    public override void NodeExecutionUpdate(float deltaTime)
    {
        this.ElapsedTime += deltaTime;

        // Linear time fraction clamped to [0, 1]; for example, with a duration of 2 and 0.5
        // elapsed, the phase is 0.25.
        float phase = Mathf.Clamp01(this.ElapsedTime / this.Duration);

        //Evaluate the curve
        phase = this.PhaseCurve.Evaluate(phase);
        
        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            // Mathf.Lerp clamps its t to [0, 1], so a curve that overshoots cannot push the FOV
            // past either end; with a start of 60, a target of 90 and phase 0.25, the camera gets
            // 67.5.
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.Effect_FieldOfView_SetParameters(
                Mathf.Lerp(this.StartFieldOfView, this.FieldOfView, phase)
            );
        }
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        //End positions must be set by hand, not just by the phaseslide
        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            // The last update can land short of phase 1, so the target is written here directly.
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.Effect_FieldOfView_SetParameters(this.FieldOfView);
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        CameraFOVSetLogicNode copy = ScriptableObject.CreateInstance<CameraFOVSetLogicNode>();
        // Lists and AnimationCurve are reference types, so the copy shares the same transition
        // list and curve object as this node instead of holding its own.
        copy._slotOut1 = this.SlotOut1;
        copy._fieldOfView = this.FieldOfView;
        copy._phaseCurve = this.PhaseCurve;
        copy._duration = this.NodeDuration;

        copy.GameControllingFlags = this.GameControllingFlags;

        return copy;
    }
}
