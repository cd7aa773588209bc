/*
 * Finds a StageControl by ID and passes it, with horizontal and vertical override values, to the
 * InventoryManager singleton's OverridePreviousMainStageControll. The output is a success or
 * failure branch. It returns S1 when that call was made, and S2 when the ID is unset or does not
 * resolve to a StageControl. All the work happens in NodeExecutionFinish.
 */
using System.Collections.Generic;
using UnityEngine;

public class OverrideItemPreviousMainStageControlLogicNode : BaseGUILogicNode
{
    [SerializeField]
    private ObjectID _stageControlID;
    /// <summary>
    /// The horizontal and vertical values are passed to the inventory manager unchanged; this node
    /// gives them no range or meaning of its own.
    /// </summary>
    [SerializeField]
    private float _horizontalOverride;
    [SerializeField]
    private float _verticalOverride;

    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    [SerializeField]
    private List<LogicTransition> _slotOut2 = new List<LogicTransition>();

    public OverrideItemPreviousMainStageControlLogicNode() : base()
    {

    }

    public ObjectID StageControlID
    {
        get
        {
            return _stageControlID;
        }

        set
        {
            _stageControlID = value;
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

    public float VerticalOverride
    {
        get
        {
            return _verticalOverride;
        }

        set
        {
            _verticalOverride = value;
        }
    }

    public float HorizontalOverride
    {
        get
        {
            return _horizontalOverride;
        }

        set
        {
            _horizontalOverride = value;
        }
    }

    public override string GetHelpString()
    {
        return "Description: Override previous stage ked vychadzam z itemu." + "\n\n" +
               "Params: ID Stage." + "\n\n" +

               "In: Iba I1" + "\n\n" +

               "Out: 01-Prechod sa Podaril, O2-Prechod sa nepodaril" + "\n\n" +

               "Duration: 0." + "\n\n";
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        base.NodeExecutionFinish();

        // An unset ID fails early, without querying the components manager.
        if (StageControlID == null)
        {
            return NodeSlotEnum.S2;
        }

        // The as cast yields null both when nothing is registered and when the registered
        // component is not a StageControl, so both cases go to S2.
        StageControl control = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(StageControlID) as StageControl;

        if (control == null)
        {
            return NodeSlotEnum.S2;
        }

        MonoSingleton<InventoryManager>.Instance.OverridePreviousMainStageControll(control, _horizontalOverride, _verticalOverride);

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        OverrideItemPreviousMainStageControlLogicNode copy = ScriptableObject.CreateInstance<OverrideItemPreviousMainStageControlLogicNode>();
        // Both transition lists are shared with the copy, not duplicated.
        copy._slotOut1 = this.SlotOut1;
        copy._slotOut2 = this.SlotOut2;
        copy._stageControlID = this._stageControlID;
        // Unlike the other fields, the two overrides go through the property setters, which only
        // assign the value.
        copy.HorizontalOverride = this._horizontalOverride;
        copy.VerticalOverride = this._verticalOverride;

        copy.GameControllingFlags = GameControllingFlags;

        return copy;
    }
}
