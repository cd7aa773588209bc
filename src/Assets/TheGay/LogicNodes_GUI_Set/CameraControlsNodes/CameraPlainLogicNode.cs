/*
 * Applies fixed near and far clipping distances to the current primary camera and always continues
 * on S1. The values are stored on the node and default to 0.01 and 25. They are clamped to zero or
 * above only when set through the properties.
 */
using System.Collections.Generic;
using UnityEngine;

public class CameraPlainLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    [SerializeField]
    private float _nearPlain = 0.01f;

    [SerializeField]
    private float _farPlain = 25.0f;

    public CameraPlainLogicNode()
    {
        
    }

    public float NearPlain
    {
        get
        {
            return this._nearPlain;
        }
        set
        {
            // Negative input becomes 0; for example, setting -0.5 stores 0.
            this._nearPlain = Mathf.Max(0f, value);
        }
    }

    public float FarPlain
    {
        get
        {
            return this._farPlain;
        }
        set
        {
            this._farPlain = Mathf.Max(0f, value);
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
            "Description: Nastaveni far/near clipping plain." +
            "\n\nParams:" +
            "\n->Fair/near float clipping plain" +
            "\n\nIn: Iba I1" +
            "\n\nOut: Vzdy O1" +
            "\n\n";

        return ret;
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // Both planes are written in one step at finish, so the change is instant with no blending
        // over time.
        MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraComponent.nearClipPlane = this.NearPlain;
        MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.CameraComponent.farClipPlane = this.FarPlain;

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        CameraPlainLogicNode copy = ScriptableObject.CreateInstance<CameraPlainLogicNode>();
        copy._slotOut1 = this.SlotOut1;
        // Fields are copied directly, which bypasses the property clamps; the transition list is
        // shared with the copy, not duplicated.
        copy._nearPlain = this.NearPlain;
        copy._farPlain = this.FarPlain;
        copy.GameControllingFlags = this.GameControllingFlags;

        return copy;
    }
}
