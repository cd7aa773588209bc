/*
 * Starts a screen fade on the primary camera toward a chosen colour and then passes control on
 * through the single output slot. Unlike the FOV node, this node does no per-frame work:
 * NodeExecutionStart hands the colour, duration, phase curve and sort value to the camera in one
 * call, and the camera carries out the fade. NodeDuration reports the same duration, so the
 * handler keeps the node active for as long as the fade takes before NodeExecutionFinish runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraFadingLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private Color _fadeEndColor = new Color(0, 0, 0, 1.0f);

    [SerializeField]
    private AnimationCurve _phaseCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

    [SerializeField]
    private float _duration = 1.0f;

    [SerializeField]
    private int _sort = 10;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    public CameraFadingLogicNode()
    {
        
    }

    public int Sort
    {
        get
        {
            return this._sort;
        }
        set
        {
            this._sort = value;
        }
    }
    
    public Color FadeEndColor
    {
        get
        {
            return this._fadeEndColor;
        }
        set
        {
            this._fadeEndColor = value;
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
            // Clamped to 0 or more; the same value goes both to the camera and to NodeDuration,
            // which keeps the node's run time matched to the fade.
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
        get { return this._duration; }
    }

    public override string GetHelpString()
    {
        string ret =
            "Description: Nastavi Fading." +
            "\n\nParams:" +
            "\n->Duration je dlzka" +
            "\n-> Self Explanatory" +
            "\n\nIn: Iba I1" +
            "\n\nOut: Vzdy O1" +
            "\n\nDuration: <Ako je danne v parametri duration>" +
            "\n\n";

        return ret;
    }

    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
    {
        base.NodeExecutionStart(timeStart, signalINFlags, logic);

        // With no primary camera, no fade starts, yet the node still runs for its duration and
        // exits through S1.
        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.StartCameraFading(
                this.FadeEndColor,
                this.Duration,
                this.PhaseCurve,
                this.Sort
            );
        }
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        // No camera cleanup happens here; the fade is owned by the camera once started.
        base.NodeExecutionFinish();

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        CameraFadingLogicNode copy = ScriptableObject.CreateInstance<CameraFadingLogicNode>();
        // The transition list and curve are shared by reference with the original, not duplicated.
        copy._slotOut1 = this.SlotOut1;
        copy._fadeEndColor = this.FadeEndColor;
        copy._phaseCurve = this.PhaseCurve;
        copy._duration = this.NodeDuration;
        copy._sort = this.Sort;
        copy.GameControllingFlags = this.GameControllingFlags;

        return copy;
    }
}
