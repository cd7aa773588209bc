/*
 * Tests one of the camera manager's current angles, horizontal or vertical as chosen by Direction,
 * against an inclusive range and branches on the result. NodeExecutionFinish starts from S2 and
 * switches to S1 only when a primary camera exists and the selected angle lies between MinAngle
 * and MaxAngle. The range does not wrap at 360, so a window across zero, such as 350 to 10, never
 * matches. A range that can match needs MinAngle no greater than MaxAngle.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckCameraAnglesLogicNode : BaseGUILogicNode
{
    /// <summary>
    /// Selects which CameraData angle NodeExecutionFinish compares against the range.
    /// </summary>
    public enum DirectionOption
    {
        Horizontal, Vertical
    }

    [SerializeField]
    private DirectionOption _directionOption;

    [SerializeField]
    private float _minAngle;

    [SerializeField]
    private float _maxAngle;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    
    [SerializeField]
    private List<LogicTransition> _slotOut2 = new List<LogicTransition>();

    public CheckCameraAnglesLogicNode()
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
    
    public override List<LogicTransition> SlotOut2
    {
        get { return this._slotOut2; }
    }

    public DirectionOption Direction
    {
        get
        {
            return this._directionOption;
        }
        set
        {
            this._directionOption = value;
        }
    }

    public float MinAngle
    {
        get
        {
            return this._minAngle;
        }
        set
        {
            // Stored limits are clamped to 0 through 359.9999, so input 400 becomes 359.9999 and
            // -5 becomes 0.
            this._minAngle = Mathf.Clamp(value, 0f, 359.9999f);
        }
    }

    public float MaxAngle
    {
        get
        {
            return this._maxAngle;
        }
        set
        {
            this._maxAngle = Mathf.Clamp(value, 0f, 359.9999f);
        }
    }

    public override string GetHelpString()
    {
        string ret =
            "Description: Nastaveni Default Angles na kameru." +
            "\n\nParams:" +
            "\n Uhly vertical/horizontal pro zmenu uhlu kamery." +
            "\n\nIn: Iba I1" +
            "\n\nOut: Vzdy O1" +
            "\n\n";

        return ret;
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // S2 is the default result, covering both a missing camera and an angle outside the range.
        NodeSlotEnum returnValue = NodeSlotEnum.S2;

        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            if (this.Direction == DirectionOption.Horizontal)
            {
                // The range is inclusive on both ends: with min 30 and max 60, an angle of 30 or
                // 60 gives S1 and 60.5 gives S2.
                if (MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle >= this.MinAngle && MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle <= this.MaxAngle)
                {
                    returnValue = NodeSlotEnum.S1;
                }
            }
            else if (this.Direction == DirectionOption.Vertical)
            {
                if (MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle >= this.MinAngle && MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle <= this.MaxAngle)
                {
                    returnValue = NodeSlotEnum.S1;
                }
            }
        }

        return returnValue;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        CheckCameraAnglesLogicNode copy = ScriptableObject.CreateInstance<CheckCameraAnglesLogicNode>();
        // Outgoing lists are shared with the copy; the angles are copied from the fields as
        // already clamped.
        copy._slotOut1 = this.SlotOut1;
        copy._slotOut2 = this.SlotOut2;
        copy.GameControllingFlags = this.GameControllingFlags;
        copy.Direction = this.Direction;
        copy._minAngle = this.MinAngle;
        copy._maxAngle = this.MaxAngle;

        return copy;
    }
}
