/*
 * Branch node that compares the stage held by StageManager's current stage control with
 * CheckedStage. It routes to S1 on a match and to S2 otherwise. The comparison runs in
 * NodeExecutionFinish, so it sees the stage state at the moment the node finishes.
 */
using System.Collections.Generic;
using UnityEngine;

public class QueryCurrentStageLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private Stage _checkedStage;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    [SerializeField]
    private List<LogicTransition> _slotOut2 = new List<LogicTransition>();

    public QueryCurrentStageLogicNode() : base()
    {

    }

    public Stage CheckedStage
    {
        get
        {
            return _checkedStage;
        }

        set
        {
            _checkedStage = value;
        }
    }

    public override bool SlotIn1
    {
        get
        {
            return true;
        }
    }

    public override List<LogicTransition> SlotOut1
    {
        get
        {
            return _slotOut1;
        }
    }

    public override List<LogicTransition> SlotOut2
    {
        get
        {
            return _slotOut2;
        }
    }

    public override string GetHelpString()
    {
        return "Description: Pozrie sa do current stage v manazeri." + "\n\n" +
               "Params: Stage ktoruy chem kontrolovat." + "\n\n" +

               "In: Iba I1" + "\n\n" +

               "Out: O1 Sme v checkced stage 02 inak" + "\n\n" +

               "Duration: 0." + "\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // A missing current control or a missing controlled stage both count as no match. A null
        // CheckedStage therefore never leads to S1.
        if (MonoSingleton<StageManager>.Instance.CurrentStageControl == null)
        {
            return NodeSlotEnum.S2;    
        }

        if (MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage == null)
        {
            return NodeSlotEnum.S2;
        }

        // Example: if the current control governs the same Stage that is assigned to CheckedStage,
        // control is true and the node takes S1.
        bool control = MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage == CheckedStage;

        if (control) return NodeSlotEnum.S1;

        return NodeSlotEnum.S2;

    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        QueryCurrentStageLogicNode copy = ScriptableObject.CreateInstance<QueryCurrentStageLogicNode>();
        copy._slotOut1 = this.SlotOut1;
        // Both transition lists are shared with the copy by reference.
        copy._slotOut2 = this._slotOut2;
        copy._checkedStage = CheckedStage;

        copy.GameControllingFlags = GameControllingFlags;

        return copy;
    }
}
