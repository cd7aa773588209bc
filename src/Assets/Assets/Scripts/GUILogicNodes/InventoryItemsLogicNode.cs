/*
 * Logic-graph node that performs one inventory operation, chosen by _operation, against the
 * InventoryManager singleton and routes to output S1 on success or S2 on failure.
 * NodeExecutionStart runs the operation and stores the chosen slot in resultSlot, and
 * NodeExecutionFinish returns it. For AddItem, SwapItem and SwapRemoveItem the node also disables
 * the current EventSystem. NodeExecutionUpdate then subscribes to click and right-click input, and
 * any such click sets breakDurationCondition, which drops NodeDuration from 999999 to 0. For those
 * three operations NodeExecutionFinish unsubscribes the handlers, and it re-enables any stored
 * EventSystem.
 */
using System.Collections.Generic;
using UnityEngine;

public class InventoryItemsLogicNode : BaseGUILogicNode
{
    #region EDITOR_CONST_V
    [SerializeField]
    private InventoryItemsOperationEnum _operation;
    [SerializeField]
    private InventoryObject _inventoryItem;
    [SerializeField]
    private InventoryObject _secondInventoryItem;
    [SerializeField]
    private InventoryObject _thirdInventoryItem;
    [SerializeField]
    private bool _showItemDoNotChangeCameraData;

    #endregion
    /// <summary>
    /// Set by a click or right click; while it is false, the three waiting operations report a
    /// duration of 999999.
    /// </summary>
    private bool breakDurationCondition;
    /// <summary>
    /// Guards against subscribing the input handlers more than once per run.
    /// </summary>
    private bool eventRegistered;
    /// <summary>
    /// Seconds summed from deltaTime since initValues last reset it; compared with maxWaitingTime.
    /// </summary>
    private float totalTime;


    #region EDITOR_CONST_P
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();
    [SerializeField]
    private List<LogicTransition> _slotOut2 = new List<LogicTransition>();
    [SerializeField]
    private bool _showItemPanel = true;
    /// <summary>
    /// EventSystem that initValues disabled; NodeExecutionFinish re-enables it and clears this
    /// reference.
    /// </summary>
    private UnityEngine.EventSystems.EventSystem StoredEventSystem;
    #endregion


    #region PROPERTIES
    public bool ShowItemDoNotChangeCameraData
    {
        get { return _showItemDoNotChangeCameraData; }
        set { _showItemDoNotChangeCameraData = value; }
    }

    public InventoryObject InventoryItem
    {
        get { return _inventoryItem; }
        set { _inventoryItem = value; }
    }
    public InventoryObject SecondInventoryItem
    {
        get { return _secondInventoryItem; }
        set { _secondInventoryItem = value; }
    }
    public InventoryObject ThirdInventoryItem
    {
        get { return _thirdInventoryItem; }
        set { _thirdInventoryItem = value; }
    }

    public InventoryItemsOperationEnum Operation
    {
        get { return _operation; }
        set { _operation = value; }
    }

    public override bool SlotIn1
    {
        get { return true; }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }
    public override List<LogicTransition> SlotOut2
    {
        get { return _slotOut2; }
    }

    public bool ShowItemPanel
    {
        get { return _showItemPanel; }
        set { _showItemPanel = value; }
    }

    public override float NodeDuration
    {
        get
        {
            switch (this.Operation)
            {
                case InventoryItemsOperationEnum.AddItem:
                case InventoryItemsOperationEnum.SwapItem:
                case InventoryItemsOperationEnum.SwapRemoveItem:
                    // During the persistence load phase the node reports 0 instead of waiting for
                    // a click.
                    if (this.breakDurationCondition || MonoSingleton<PersistenceManager>.Instance.InLoadPhase)
                    {
                        return 0;
                    }
                    else
                    {
                        return 999999;
                    }
                // All other operations report 0.
                default:
                    return 0;
            }
        }
    }

    #endregion

    #region HELPER_ATTRIBUTES_NOT_SERIALIZED
    //nafixface tip je lahko aby ked sa logic inicializuje z nejakeho dovodu aby node nebehla v while result ... je routing na start
    NodeSlotEnum resultSlot = NodeSlotEnum.S2;
    #endregion

    #region BASE_METHODS
    public override string GetHelpString()
    {
        return
        "Description: Operacie pre inventory itemy Add,Remove; Swap - Vymeni item ktory je prave v inventari za iny z dostupnych itemov. Show Item Ukaze item, StopShow , prestane ukazovat item" +
        "\n\n" +
        "Params: Operation." +
        "\n\n" +
        "In: Iba I1" +
        "\n\n" +
        "Out: O-1 Success , O-2 Fail, Note: Stop Show Item vzdy vrate O-1" +
        "\n\n" +
        "Duration: 0" +
        "\n\n"
         ;
    }

    /// <summary>
    /// Seconds after which the input handlers are subscribed even when the panel is not open or the
    /// operation is not a waiting one.
    /// </summary>
    float maxWaitingTime = 5.0f;

    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
    {
        base.NodeExecutionStart(timeStart, signalINFlags, logic);
        // Reset on each run so a previous run's success cannot carry over; an operation with no
        // case below routes to S2.
        resultSlot = NodeSlotEnum.S2;
        switch (this.Operation)
        {
            case InventoryItemsOperationEnum.AddItem:
                // Clears the wait state and disables the current EventSystem before the item is
                // added.
                initValues();

                if (MonoSingleton<InventoryManager>.Instance.AddToInventory(this.InventoryItem,
                    this.ShowItemPanel,true) == true)
                {
                    resultSlot = NodeSlotEnum.S1;
                }
                else
                {
                    resultSlot = NodeSlotEnum.S2;
                }
                break;
            case InventoryItemsOperationEnum.RemoveItem:
                if (MonoSingleton<InventoryManager>.Instance.RemoveFromInventory(this.InventoryItem) == true)
                {
                    resultSlot = NodeSlotEnum.S1;
                }
                else
                {
                    resultSlot = NodeSlotEnum.S2;
                }
                break;
            case InventoryItemsOperationEnum.SwapItem:
                initValues();

                bool swapResult =
                    MonoSingleton<InventoryManager>.Instance.SwapCurrentItemForAnotherItem(
                    this.InventoryItem, this.SecondInventoryItem, this.ShowItemPanel,false);
                // The new item name is set from the second item whatever the swap returned.
                MonoSingleton<InventoryManager>.Instance.SetNewInventoryItemName(this.SecondInventoryItem.LocalizationKey);

                if (swapResult == true)
                {
                    resultSlot = NodeSlotEnum.S1;
                }
                else
                {
                    resultSlot = NodeSlotEnum.S2;
                }
                break;

            case InventoryItemsOperationEnum.SwapRemoveItem:
                initValues();

                // Both the swap and the removal of the third item always run before the check, and
                // S1 needs both to succeed; for example, a swap that returns true with a removal
                // that returns false routes to S2.
                bool swapResult2 = MonoSingleton<InventoryManager>.Instance.SwapCurrentItemForAnotherItem(
                    this.InventoryItem, this.SecondInventoryItem,this.ShowItemPanel, false);
                MonoSingleton<InventoryManager>.Instance.SetNewInventoryItemName(this.SecondInventoryItem.LocalizationKey);

                bool removeFirstResult = 
                    MonoSingleton<InventoryManager>.Instance.RemoveFromInventory(this.ThirdInventoryItem);

                if(swapResult2 && removeFirstResult)
                {
                    resultSlot = NodeSlotEnum.S1;
                }
                else
                {
                    resultSlot = NodeSlotEnum.S2;
                }
                break;
            case InventoryItemsOperationEnum.Show:

                if (MonoSingleton<InventoryManager>.Instance.ShowItem(this.InventoryItem,
                    this.ShowItemDoNotChangeCameraData) == true)
                {
                    resultSlot = NodeSlotEnum.S1;
                }
                else
                {
                    resultSlot = NodeSlotEnum.S2;
                }
                break;
            case InventoryItemsOperationEnum.StopShow:
                // StopShow has no failure path and always routes to S1, as do the back-panel and
                // refresh operations below.
                MonoSingleton<InventoryManager>.Instance.StopShowItem();
                resultSlot = NodeSlotEnum.S1;
                break;
            case InventoryItemsOperationEnum.ActivateBackPanel:
                MonoSingleton<InventoryManager>.Instance.ActivateBackPanel();
                resultSlot = NodeSlotEnum.S1;
                break;
            case InventoryItemsOperationEnum.DeactivateBackPanel:
                MonoSingleton<InventoryManager>.Instance.DeActivateBackPanel();
                resultSlot = NodeSlotEnum.S1;
                break;
            case InventoryItemsOperationEnum.RefreshInventoryUI:
                MonoSingleton<InventoryManager>.Instance.RefreshInventoryUI();
                resultSlot = NodeSlotEnum.S1;
                break;
        }
    }


    public override void NodeExecutionUpdate(float deltaTime)
    {
        base.NodeExecutionUpdate(deltaTime);
        totalTime += deltaTime;
        // Because && binds tighter than ||, this reads: (panel open and a waiting operation) or
        // (totalTime past maxWaitingTime), each only while not yet registered. Example: with the
        // panel closed and 0.5 s frames, totalTime is exactly 5.0 after 10 updates, which is not
        // greater than 5.0, so the handlers are subscribed on the 11th update at 5.5, for any
        // operation.
        if (
            (MonoSingleton<InventoryManager>.Instance.panelInOpenedState()
            //osetrenie, ak je panel zavrety, nema zmysel clenit eventy hraca pre click down 
            )
            &&
            (
            (this.Operation == InventoryItemsOperationEnum.AddItem ||
            this.Operation == InventoryItemsOperationEnum.SwapItem ||
            this.Operation == InventoryItemsOperationEnum.SwapRemoveItem)
            &&
            (
                this.eventRegistered == false
            )
            )
            ||
            ((this.totalTime > this.maxWaitingTime)
            &&
            (
                this.eventRegistered == false
            )
            ))
        {
            MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown += new InputManagerAdvanced.InputEvent(Instance_ClickedDown);
            MonoSingleton<InputManagerAdvanced>.Instance.RightClicked += new InputManagerAdvanced.InputFlagsOnlyEvent(Instance_RightClicked);
            this.eventRegistered = true;

        }
    }

    /// <summary>
    /// Resets the per-run wait state; it is called only by the three waiting operations, whose
    /// handlers NodeExecutionFinish removes.
    /// </summary>
    private void initValues()
    {
        this.breakDurationCondition = false;
        this.eventRegistered = false;
        this.totalTime = 0;

        StoredEventSystem = UnityEngine.EventSystems.EventSystem.current;
        if (StoredEventSystem != null)
        {
            StoredEventSystem.enabled = false;
        }

    }

    private void Instance_RightClicked(InputManagerAdvanced.ZoneFlagsWrap zoneFlags)
    {
        this.breakExecutionNode();
    }

    private void Instance_ClickedDown(InputInfoAdvanced info)
    {
        this.breakExecutionNode();
    }

    /// <summary>
    /// Shared by both input handlers: lets NodeDuration drop to 0 and hides the inventory text.
    /// </summary>
    private void breakExecutionNode()
    {
        this.breakDurationCondition = true;
        MonoSingleton<InventoryManager>.Instance.hideText();
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        switch (this.Operation)
        {
            case InventoryItemsOperationEnum.AddItem:
            case InventoryItemsOperationEnum.SwapItem:
            case InventoryItemsOperationEnum.SwapRemoveItem:
                // A new delegate for the same method and instance compares equal, so this removes
                // the handler added in NodeExecutionUpdate; removing one that was never added has
                // no effect.
                MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown -= new InputManagerAdvanced.InputEvent(Instance_ClickedDown);
                MonoSingleton<InputManagerAdvanced>.Instance.RightClicked -= new InputManagerAdvanced.InputFlagsOnlyEvent(Instance_RightClicked);
                this.eventRegistered = false;
                this.breakDurationCondition = false;
                break;
            default:
                break;
        }

        base.NodeExecutionFinish();


        // Only initValues sets StoredEventSystem, so operations that skip it, or runs with no
        // current EventSystem, do nothing here.
        if (StoredEventSystem != null)
        {
            StoredEventSystem.enabled = true;
            StoredEventSystem = null;
        }

        // Fixed in NodeExecutionStart; the click wait does not change the result.
        return resultSlot;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        // Copies only the editor settings, so the copy's runtime wait state starts fresh. The
        // output transition lists are assigned by reference, so the copy and the original share
        // the same List objects.
        InventoryItemsLogicNode copyOfThis = ScriptableObject.CreateInstance<InventoryItemsLogicNode>();
        copyOfThis._slotOut1 = this.SlotOut1;
        copyOfThis._slotOut2 = this.SlotOut2;
        copyOfThis._operation = this.Operation;
        copyOfThis._inventoryItem = this.InventoryItem;
        copyOfThis._secondInventoryItem = this.SecondInventoryItem;
        copyOfThis._thirdInventoryItem = this.ThirdInventoryItem;
        copyOfThis._showItemDoNotChangeCameraData = ShowItemDoNotChangeCameraData;
        copyOfThis._showItemPanel = this.ShowItemPanel;
        copyOfThis.GameControllingFlags = GameControllingFlags;
        return copyOfThis;
    }
    #endregion
}
