/*
 * Writes temporary default camera angles onto an inventory object and then always continues on S1.
 * Direction picks which angle is written: horizontal, vertical or both. CustomValue picks the
 * source, either the angles stored on this node or the camera manager's current CameraData angles
 * at the moment the node finishes. Nothing is written when there is no primary camera or no target
 * object, and the node still leaves on S1 in that case.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefaultAngleOptionsLogicNode : BaseGUILogicNode
{
    public enum DirectionOption
    {
        Horizontal, Vertical, Both
    }

    [SerializeField]
    private DirectionOption _directionOption;

    /// <summary>
    /// This is the target whose TempDefault angles get overwritten; when it is null the node does
    /// nothing beyond passing on S1.
    /// </summary>
    [SerializeField]
    private InventoryObject _objectToChange;

    /// <summary>
    /// When true, the stored HorizontalAngle and VerticalAngle are written; when false, the stored
    /// angles are ignored and the live camera angles are copied instead.
    /// </summary>
    [SerializeField]
    private bool _customValue;

    [SerializeField]
    private float _horizontalAngle;

    [SerializeField]
    private float _verticalAngle;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    public DefaultAngleOptionsLogicNode()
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

    public InventoryObject ObjectToChange
    {
        get
        {
            return this._objectToChange;
        }
        set
        {
            this._objectToChange = value;
        }
    }

    public bool CustomValue
    {
        get
        {
            return this._customValue;
        }
        set
        {
            this._customValue = value;
        }
    }

    public float HorizontalAngle
    {
        get
        {
            return this._horizontalAngle;
        }
        set
        {
            // Clamped to 0 through 359.9999 when set through this property, and
            // MakeCopyOfLogicNode also goes through these setters.
            this._horizontalAngle = Mathf.Clamp(value, 0f, 359.9999f);
        }
    }

    public float VerticalAngle
    {
        get
        {
            return this._verticalAngle;
        }
        set
        {
            this._verticalAngle = Mathf.Clamp(value, 0f, 359.9999f);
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

        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null && this.ObjectToChange != null)
        {
            if (this.Direction == DirectionOption.Horizontal)
            {
                // For example, Horizontal with CustomValue false while the camera's horizontal
                // angle is 120 writes 120, and with CustomValue true and HorizontalAngle 45 it
                // writes 45. The vertical default stays untouched in this branch.
                this.ObjectToChange.TempDefaultHorizontalAngle = 
                    this.CustomValue ? this.HorizontalAngle : MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle;
            }
            else if (this.Direction == DirectionOption.Vertical)
            {
                this.ObjectToChange.TempDefaultVerticalAngle =
                    this.CustomValue ? this.VerticalAngle : MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle;
            }
            else if (this.Direction == DirectionOption.Both)
            {
                // Both applies the same source choice to each axis, so a custom node writes both
                // stored angles and a non-custom one snapshots both live angles.
                this.ObjectToChange.TempDefaultHorizontalAngle = 
                    this.CustomValue ? this.HorizontalAngle : MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle;
                this.ObjectToChange.TempDefaultVerticalAngle = 
                    this.CustomValue ? this.VerticalAngle : MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle;
            }
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        DefaultAngleOptionsLogicNode copy = ScriptableObject.CreateInstance<DefaultAngleOptionsLogicNode>();
        copy._slotOut1 = this.SlotOut1;
        copy.GameControllingFlags = this.GameControllingFlags;
        copy.Direction = this.Direction;
        // ObjectToChange is passed by reference, so the copy changes the same inventory object.
        copy.ObjectToChange = this.ObjectToChange;
        copy.HorizontalAngle = this.HorizontalAngle;
        copy.VerticalAngle = this.VerticalAngle;
        copy.CustomValue = this.CustomValue;

        return copy;
    }
}
