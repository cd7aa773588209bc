/*
 * Gives the primary camera one nudge of random strength when the node finishes, then always
 * continues through S1. The strength is picked uniformly between NudgeMin and NudgeMax. The two
 * setters keep 0 ≤ NudgeMin ≤ NudgeMax at all times.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraNudgeLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private float _nudgeMin;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    [SerializeField]
    private float _nudgeMax = 0.25f;

    public CameraNudgeLogicNode()
    {
        
    }

    public float NudgeMin
    {
        get
        {
            return this._nudgeMin;
        }
        set
        {
            //S min value neguju nikdi a prakticky je to jediny otravny z nudge vluny
            this._nudgeMin = Mathf.Max(0f, Mathf.Min(value, this._nudgeMax));
        }
    }

    public float NudgeMax
    {
        get
        {
            return this._nudgeMax;
        }
        set
        {
            // Never drops below NudgeMin; with a min of 0.2, setting 0.1 stores 0.2.
            this._nudgeMax = Mathf.Max(value, this._nudgeMin);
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

    public override string GetHelpString()
    {
        string ret =
            "Description: Nudge the camera." +
            "\n\nParams: Min , Max." +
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
            // Random.Range with floats can return either end, so equal min and max give a fixed
            // strength.
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraNudge_SphericalSource(Random.Range(this.NudgeMin, this.NudgeMax));
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        CameraNudgeLogicNode copy = ScriptableObject.CreateInstance<CameraNudgeLogicNode>();
        copy._slotOut1 = this.SlotOut1;
        // Backing fields are written directly, skipping the setters, so the copy takes the pair as
        // it stands.
        copy._nudgeMin = this.NudgeMin;
        copy._nudgeMax = this.NudgeMax;
        copy.GameControllingFlags = this.GameControllingFlags;

        return copy;
    }
}
