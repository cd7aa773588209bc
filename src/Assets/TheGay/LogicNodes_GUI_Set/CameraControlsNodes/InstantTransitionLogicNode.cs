/*
 * Asks the primary camera for an instant transition when the node finishes, skipping the call when
 * no primary camera exists, and always continues on S1.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantTransitionLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    public InstantTransitionLogicNode()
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

    public override string GetHelpString()
    {
        string ret =
            "Description: Instant camera transition." +
            "\n\nParams: N/A." +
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
            // The call carries no parameters, so what the transition does is left wholly to the
            // camera.
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.InstantTransition();
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        InstantTransitionLogicNode copy = ScriptableObject.CreateInstance<InstantTransitionLogicNode>();
        // Only the transition list, which the copy shares with this node, and the game flags need
        // copying, because the node holds no other settings.
        copy._slotOut1 = this.SlotOut1;
        copy.GameControllingFlags = this.GameControllingFlags;

        return copy;
    }
}
