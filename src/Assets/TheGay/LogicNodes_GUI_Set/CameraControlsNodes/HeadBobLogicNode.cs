/*
 * Fires a single head-bob request on the primary camera with the node's Time and Speed values when
 * the node finishes, then continues on S1. The node does no timing of its own. Time and Speed are
 * passed as stored, and the request is skipped when there is no primary camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeadBobLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private float time;

    [SerializeField]
    private float speed;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    public HeadBobLogicNode()
    {
        
    }

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return this._slotOut1; }
    }

    public float Time
    {
        get
        {
            return this.time;
        }
        set
        {
            // Time cannot go below 0, so -1 becomes 0; Speed has no such clamp and may be
            // negative.
            this.time = Mathf.Max(0f, value);
        }
    }

    public float Speed
    {
        get
        {
            return this.speed;
        }
        set
        {
            this.speed = value;
        }
    }

    public override string GetHelpString()
    {
        string ret =
            "Description: HeadBob effect na kameru." +
            "\n\nParams: Time a Speed." +
            "\n\nIn: Iba I1" +
            "\n\nOut: Vzdy O1" +
            "\n\nDuration: 0" +
            "\n\n";

        return ret;
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraHeadBob(this.Time, this.Speed);
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        HeadBobLogicNode copy = ScriptableObject.CreateInstance<HeadBobLogicNode>();
        copy._slotOut1 = this.SlotOut1;
        // Copied from the fields directly, so the values come over exactly as stored.
        copy.time = this.Time;
        copy.speed = this.Speed;
        copy.GameControllingFlags = this.GameControllingFlags;

        return copy;
    }
}
