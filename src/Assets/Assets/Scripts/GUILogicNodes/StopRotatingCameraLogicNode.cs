/*
 * Logic-graph node with no parameters that stops camera rotation through the InputActionManager
 * singleton when it finishes. It has no failure path and always routes to output S1.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// zastavi rotation
/// </summary>
public class StopRotatingCameraLogicNode : BaseGUILogicNode
{

    #region EDITOR_CONST_P
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();

    #endregion

    #region PROPERTIES

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }

    #endregion

    #region BASE_METHODS
    public override string GetHelpString()
    {
        return
        "Description: Povie v input action manazeri aby sa prestala rotovat camera. Prakticky  hracovy vytrhnem kontrolu aj prave pouziva kameru" +
        "\n\n" +
        "Params: N/A." +
        "\n\n" +
        "In: Iba I1" +
        "\n\n" +
        "Out: Vzdy O1" +
        "\n\n" +
        "Duration: 0" +
        "\n\n"
         ;
    }
    public override NodeSlotEnum NodeExecutionFinish()
    {
        // The base finish runs first, then camera rotation is stopped; nothing is done at
        // execution start.
        base.NodeExecutionFinish();
        MonoSingleton<InputActionManager>.Instance.StopRotatingCamera();
        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        StopRotatingCameraLogicNode copyOfThis = ScriptableObject.CreateInstance<StopRotatingCameraLogicNode>();
        // The transition list is shared by reference with the original, not cloned.
        copyOfThis._slotOut1 = SlotOut1;
        copyOfThis.GameControllingFlags = GameControllingFlags;
        return copyOfThis;
    }


    #endregion
}
