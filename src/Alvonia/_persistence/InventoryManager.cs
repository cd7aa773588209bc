/*
 * Keeps the player's inventory: a serialized catalogue of allowed items, the list the player
 * holds, and the two ways an item is used. AddToInventory, RemoveFromInventory and
 * SwapCurrentItemForAnotherItem change the held list and raise InventoryChanged so listeners can
 * redraw. ShowItem spawns the item's prefab, switches the game view and moves the stage manager
 * onto the item's own stage; StopShowItem destroys the instance and returns to the stage
 * remembered in PreviousMainGameStageControl, at the remembered angles. HandlingItem_Show starts a
 * drag-style use that Update checks each frame with a raycast, and HandlingItem_StopShow ends it.
 * CanShowAndUseItem fades a greyscale value on a shared UI material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventoryManager : AnimatorUIManager<InventoryManager>
{

#region PUBLIC Variables

	//signals
    public delegate void InventoryManagerEvent();
    /// <summary>
    /// Raised after every add and remove attempt, after a swap attempt whose arguments pass the
    /// checks, and when RefreshInventoryUI is called.
    /// </summary>
    public event InventoryManagerEvent    InventoryChanged;
    public event InventoryManagerEvent    InventoryStartShowItem;
    public event InventoryManagerEvent    InventoryStopShowItem;
    public event InventoryManagerEvent    InventoryActivateBackPanel;
    public event InventoryManagerEvent    InventoryDeActivateBackPanel;

    public delegate void InventoryManagerNewItemNameEvent(LocalisationKey newItemName);
    public event InventoryManagerNewItemNameEvent InventoryNewItemName;

	//asset
    [SerializeField]
    public LocalisationKey LocalisationKeyForNewItem;
    [SerializeField]
    public LocalisationKey LocalisationKeyForCompletedItem;

	//z UI kde sa dava Item-Obrazok Itemu
    [Header("Z Game UI Kde sa dava ItemObrazok Itemu")]
    public UnityEngine.UI.Image imageUI;
         

    [SerializeField]
    [Header("Greyscale effect on Inventory")]
    public Material UIWithGreyScale;

    /// <summary>
    /// Greyness currently written to the material. Both fade coroutines read it as their start
    /// value, so a fade that replaces a half-finished one goes on from where that one stopped.
    /// </summary>
    float CurrentGreyness = 0;


    public string 
    ShowItemAudioItem = "ui_inv_click_S",
    StopShowItemAudioItem = "ui_inv_leave_S";
    [SerializeField]
    public string 
    Take_AudioItem = "ui_item_take_S", 
    Combine_AudioItem  = "ui_item_combine_S";

    /// <summary>
    /// Length in seconds of one greyness fade. The Range attribute keeps it at 1 or more in the
    /// Inspector, so the fades never divide by zero.
    /// </summary>
    [Range(1, 5)]
    [SerializeField]
    public float GreynessTime = 2;
    /// <summary>
    /// Shader property ID for "_Greyness". It is filled in Init, so Init has to run before any fade
    /// or material write.
    /// </summary>
    int GreynessProperty;

    public float waitingTime = 2;



#endregion

#region PRIVATE Variables

    /// <summary>
    /// List of all Inventory Objects
    /// </summary>
    [SerializeField]
    List<InventoryObject> _availableItems = new List<InventoryObject>();

    /// <summary>
    /// List of InventoryObjects user has in inventory.
    /// </summary>
    List<InventoryObject> _currentItems = new List<InventoryObject>();

    /// <summary>
    /// Item the player is currently showing
    /// </summary>
    InventoryObject _currentlyHandling,
    _currentlyShowing;

    /// <summary>
    /// Scene instance spawned by ShowItem. It is destroyed and cleared in StopShowItem.
    /// </summary>
    Transform _instanceOfShowingObject;

    bool _canShowAndUseItem = true;

    /// <summary>
    /// Camera angles passed back to the stage manager when StopShowItem returns to the main stage.
    /// </summary>
    float _angleHorizontal, _angleVertical;

    /// <summary>
    /// Main-game stage to return to after showing an item. It is set only from a stage that is not
    /// an inventory-item stage, so moving from one shown item to another keeps the original stage.
    /// </summary>
    StageControl _previousMainGameStageControl;

#endregion

#region PUBLIC Properties
    
    public bool CanShowAndUseItem
    {
        get
        {
            return _canShowAndUseItem;
        }

        set
        {

            // Only a real change starts a fade. Setting the same value again leaves any fade that
            // is running alone.
            if (_canShowAndUseItem != value)
            {
                if (value)
                {                    
                    // Both fades are stopped by name before the new one starts, so two coroutines
                    // never write the material in opposite directions at the same time.
                    StopCoroutine("SetGreynessToOneRoutine");
                    StopCoroutine("SetGreynessToZeroRoutine");
                    StartCoroutine("SetGreynessToZeroRoutine");
                }
                else
                {
                    if (MonoSingleton<StageManager>.Instance.CurrentStageControl != null)
                    {
                        //portal is now inventory view and should not grey out length item (this fix errro not showing items fo max length)
                        if (MonoSingleton<StageManager>.Instance.CurrentStageControl.ControledStage.DoNotGreyOutItems)
                        {
                            _canShowAndUseItem = value;
                            return;
                        }
                    }
                  
                        StopCoroutine("SetGreynessToOneRoutine");
                        StopCoroutine("SetGreynessToZeroRoutine");
                        StartCoroutine("SetGreynessToOneRoutine");                                                                        
                   
                }             
            }

            _canShowAndUseItem = value;
        }
    }

    //ovverride nested story  main stage cotrollers
    StageControl PreviousMainGameStageControl
    {
        get
        {
            return _previousMainGameStageControl;           
        } 

        set
        {
            _previousMainGameStageControl = value;
           
        }
    }

    float AngleVertical
    {
        get
        {
            return _angleVertical;
        }

        set
        {
            _angleVertical = value;
        }
    }

    float AngleHorizontal
    {
        get
        {
            return _angleHorizontal;
        }

        set
        {
            _angleHorizontal = value;
        }
    }

    /// <summary>
    /// List of all Inventory Objects
    /// </summary>
    public List<InventoryObject> AvailableItems
    {
        get
        {
            return _availableItems;
        }

        // A null list is ignored, so AvailableItems never becomes null through this setter.
        private set
        {
            if (value == null)
            {
                return;
            }

            _availableItems = value;
        }
    }

    /// <summary>
    /// List of InventoryObjects user has in inventory.
    /// </summary>
    public List<InventoryObject> CurrentItems
    {
        get
        {
            return _currentItems;
        }

        // A null list is ignored, so CurrentItems never becomes null through this setter.
        private set
        {
            if (value == null)
            {
                return;
            }

            _currentItems = value;
        }
    }
    
    /// <summary>
    /// Item the player is currently showing
    /// </summary>
    public InventoryObject CurrentlyShowing
    {
        get
        {
            return _currentlyShowing;
        }

        private set
        {
            _currentlyShowing = value;
        }
    }

    public Transform InstanceOfShowingObject
    {
        get
        {
            return _instanceOfShowingObject;
        }

        private set
        {
            _instanceOfShowingObject = value;
        }
    }
    
    
    /// <summary>
    /// Item the player is currently showing
    /// </summary>
    public InventoryObject CurrentlyHandling
    {
        get
        {
            return _currentlyHandling;
        }

        private set
        {
            _currentlyHandling = value;
        }
    }


#endregion

#region PUBLIC Functions

    public override void Init()
    {
        base.Init();

        // The ID is looked up once here, and the material is reset to full colour at start-up.
        GreynessProperty = Shader.PropertyToID("_Greyness");
        UIWithGreyScale.SetFloat(GreynessProperty, 0);

        // Seeds each catalogue item's starting view angles from the camera constraint of the stage
        // on its prefab. A null at any link of that chain leaves that item's angles unchanged.
        for (int i = 0; i < AvailableItems.Count; i++)
        {
            if (AvailableItems[i] != null)
            {
                if (AvailableItems[i].ObjectPrefab != null)
                {
                    if (AvailableItems[i].ObjectPrefab.GetComponent<StageControl>() != null)
                    {
                        if (AvailableItems[i].ObjectPrefab.GetComponent<StageControl>().ControledStage != null)
                        {
                            if (AvailableItems[i].ObjectPrefab.GetComponent<StageControl>().ControledStage.CameraConstraint != null)
                            {
                                AvailableItems[i].TempDefaultVerticalAngle = AvailableItems[i].ObjectPrefab.GetComponent<StageControl>().ControledStage.CameraConstraint.VerticalDefault;
                                AvailableItems[i].TempDefaultHorizontalAngle = AvailableItems[i].ObjectPrefab.GetComponent<StageControl>().ControledStage.CameraConstraint.HorizontalDefault;
                            }
                        }
                    }
                }
            }
        };
    }

    public override void Start()
    {

        base.Start();
        // The y scale is the screen aspect ratio. For example, 1920 by 1080 gives 1920 / 1080 ≈
        // 1.78.
        transform.position = new Vector3(.5f, .5f, 0);
        transform.localScale = new Vector3(1, (float)Screen.width / (float)Screen.height, 1);
    }

    public override void Update()
    {
        base.Update();

        // Polls every frame, but the check returns at once unless an item is being handled.
        CheckCorrectUse();
    }

    /// <summary>
    /// signal to set name in UI
    /// </summary>
    public void SetNewInventoryItemName(LocalisationKey localizationKey)
    {
        if (InventoryNewItemName != null)
        {
            InventoryNewItemName(localizationKey);
        }
    }

    /// <summary>
    /// Lets other code choose the stage and angles that StopShowItem will return to. Note the
    /// parameter order is horizontal first, then vertical.
    /// </summary>
    public void OverridePreviousMainStageControll(StageControl sc, float hor, float ver)
    {
        PreviousMainGameStageControl = sc;
        AngleVertical = ver;
        AngleHorizontal = hor;

    }

    //zhasie svetlo akItem zacina akcia
    IEnumerator SetGreynessToOneRoutine()
    {
        // Fades from the current greyness to 1 over GreynessTime. For example, starting at 0.4
        // with a 2 s time, after 1 s phase = 0.5 and greyness = 0.7.
        float greynessStart = CurrentGreyness;
        float elapsedTime = 0;
        while (elapsedTime < GreynessTime)
        {
            elapsedTime += Time.deltaTime;
            float phase = elapsedTime / GreynessTime;
            CurrentGreyness = Mathf.Lerp(greynessStart, 1, phase);
            UIWithGreyScale.SetFloat(GreynessProperty, CurrentGreyness);
            yield return 0;
        }
        // Mathf.Lerp clamps phase, but the last frame may stop short of exactly 1, so the end
        // value is written explicitly.
        CurrentGreyness = 1;
        UIWithGreyScale.SetFloat(GreynessProperty, CurrentGreyness);
    }


    //rozsvieti sa svetlo ak item skonci na UI (inventore)
    IEnumerator SetGreynessToZeroRoutine()
    {
        // Mirror of SetGreynessToOneRoutine, fading toward 0. For example, starting at 1 with a 2
        // s time, after 0.5 s phase = 0.25 and greyness = 0.75.
        float greynessStart = CurrentGreyness;
        float elapsedTime = 0;
        while (elapsedTime < GreynessTime)
        {
            elapsedTime += Time.deltaTime;
            float phase = elapsedTime / GreynessTime;
            CurrentGreyness = Mathf.Lerp(greynessStart, 0, phase);
            UIWithGreyScale.SetFloat(GreynessProperty, CurrentGreyness);
            yield return 0;
        }
        CurrentGreyness = 0;
        UIWithGreyScale.SetFloat(GreynessProperty, CurrentGreyness);
    }

    /// <summary>
    /// This signals that Inventory has changed.
    /// </summary>
    public void RefreshInventoryUI()
    {
        if (InventoryChanged != null)
        {
            InventoryChanged();
        }
    }

    //ItemInInventory , ukazeSa Text,ukazeSaItem
    /// <summary>
    /// Add InventoryObject to UI
    /// Returns False if obVjetc is Null <para />
    /// Returns False if it is already on list  <para />
    /// Returns False if it isn't between AvailableItems<para />
    /// Returns True if item is added.
    /// </summary>
    public bool AddToInventory(InventoryObject invObject, bool showPanel, bool newItem)
    {
        // The checks run in this order: null, already held, then not in the catalogue. Any failure
        // returns before the list or the UI changes.
        if (invObject == null)
        {
            return false;
        }

        if (CurrentItems.Contains(invObject))
        {
            return false;
        }

        if (AvailableItems.Contains(invObject) == false)
        {
            return false;
        }

        CurrentItems.Add(invObject);

        // The pickup sound and the panel are skipped while the persistence manager is loading, so
        // restoring a save adds items silently.
        if (showPanel && MonoSingleton<PersistenceManager>.Instance.InLoadPhase == false)
        {
            MonoSingleton<AudioManager>.Instance.PlayAudioSound(Take_AudioItem);
        }

        showInventoryPanel(invObject, newItem, showPanel);

        if (InventoryChanged != null)
        {
            //inventory changed
            InventoryChanged();
        }

        return true;
    }

    /// <summary>
    /// Remove InventoryObject from UI
    /// Returns False if obVjetc is Null <para />
    /// Returns False if it is not on List <para />
    /// Returns True if item is removed.
    /// </summary>
    public bool RemoveFromInventory(InventoryObject invObject)
    {
        if (invObject == null)
        {
            return false;
        }

        // InventoryChanged is raised even when the item was not held and Remove returns false.
        bool result = CurrentItems.Remove(invObject);

        if (InventoryChanged != null)
        {
            //inventory changed
            InventoryChanged();
        }

        return result;
    }
    
    //ItemInInventory , ukazeSa Text,ukazeSaItem
    /// <summary>
    /// Swaps one Inventory object for another in UI
    /// Returns False  if specified item is not in UI<para />
    /// Returns False  specified new item is not in AvailableItems<para />
    /// Returns True if item is swapped.
    /// </summary>
    public bool SwapCurrentItemForAnotherItem(InventoryObject what, InventoryObject forThisNewOne, bool showPanel, bool newItem)
    {
        if (what == null)
        {
            return false;
        }

        if (forThisNewOne == null)
        {
            return false;
        }

        // Only the replacement item is checked against the catalogue. The item being replaced only
        // has to be present in CurrentItems.
        if (AvailableItems.Contains(forThisNewOne) == false)
        {
            return false;
        }

        // The first slot holding the item is overwritten in place, so the item order stays the
        // same.
        for (int i = 0; i < CurrentItems.Count; i++)
        {
            if (CurrentItems[i] == what)
            {
                // The combine sound and the panel follow the same loading-phase rule as
                // AddToInventory.
                CurrentItems[i] = forThisNewOne;

                if (showPanel && MonoSingleton<PersistenceManager>.Instance.InLoadPhase == false)
                {
                    MonoSingleton<AudioManager>.Instance.PlayAudioSound(Combine_AudioItem);
                }

                showInventoryPanel(forThisNewOne, newItem, showPanel);

                if (InventoryChanged != null)
                {
                    //inventory changed
                    InventoryChanged();
                }

                return true;
            }
        }

        // Reached when the item to replace is not held. Listeners are still notified, and the
        // method returns false.
        if (InventoryChanged != null)
        {
            //inventory changed
            InventoryChanged();
        }

        return false;
    }

    /// <summary>
    /// Stop showing item
    /// </summary>
    public void StopShowItem()
    {
        // Does nothing while the stage manager refuses transitions, so the shown item stays up.
        if (MonoSingleton<StageManager>.Instance.CanTransitionStage == false)
        {
            return;
        }

        if (CurrentlyShowing == null)
        {
            return;
        }

        // Stores the camera's current angles on the item, so the next ShowItem of the same item
        // opens at the view the player left it at.
        CurrentlyShowing.TempDefaultHorizontalAngle = MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle;
        CurrentlyShowing.TempDefaultVerticalAngle = MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle;

        if (InstanceOfShowingObject != null)
        {
            Destroy(InstanceOfShowingObject.gameObject);
            InstanceOfShowingObject = null;
        }

        CurrentlyShowing = null;

        //change game view manager
        MonoSingleton<GameViewManager>.Instance.ChangeGameView(InGameViewEnum.GamePlayView);

        // Returns to the remembered main stage at the stored angles, then clears the reference so
        // a later show records a fresh one.
        MonoSingleton<StageManager>.Instance.SetNewStage(PreviousMainGameStageControl, true,true, AngleHorizontal, AngleVertical);
        PreviousMainGameStageControl = null;

        if (InventoryStopShowItem != null)
        {
            InventoryStopShowItem();
        }

        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.TurnCameraForInventoryBcksOff();
        }

        MonoSingleton<AudioManager>.Instance.PlayAudioSound(StopShowItemAudioItem);
    }

    /// <summary>
    /// Show specified Item
    /// 
    /// Returns false if item is null<para/>
    /// Returns false if item is not already in inventory.<para/>
    /// Returns true if item is showing.
    /// </summary>
    public bool ShowItem(InventoryObject item, bool DoNotChangeCameraData)
    {
        // Refused while greyed out or while an object is being manipulated. Showing the item that
        // is already shown counts as success and spawns nothing new.
        if (CanShowAndUseItem == false)
        {
            return false;
        }

        if (MonoSingleton<InputActionManager>.Instance.InActionObjectManipulation)
        {
            return false; 
        }

        if (item == null)
        {
            return false;
        }

        if (item == CurrentlyShowing)
        {
            return true;
        }

        if (CurrentItems.Contains(item) == false)
        {
            return false;
        }

        // Any item already shown is closed first, which also returns the stage manager to the main
        // stage before the new item takes over.
        if (InstanceOfShowingObject != null || CurrentlyShowing != null)
        {
            StopShowItem();
        }

        //change game view manager
        MonoSingleton<GameViewManager>.Instance.ChangeGameView(InGameViewEnum.InventoryView);

        CurrentlyShowing = item;
        // Spawns the item's prefab at the camera source position with the item's start rotation.
        InstanceOfShowingObject = Instantiate<Transform>(CurrentlyShowing.ObjectPrefab, MonoSingleton<CameraManager>.Instance.CameraManSource.transform.position, Quaternion.Euler(item.StartRotation));

        if (InstanceOfShowingObject == null)
        {
            StopShowItem();
            return false;
        }

        // The item's stage is looked up by InitStageControlID through the components manager, not
        // read from the spawned instance.
        StageControl sc = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(CurrentlyShowing.InitStageControlID) as StageControl;

        if (sc == null)
        {
            return false;
        }

        //ovverride json with current stage if mu current stagees int CameraData != inventoryItem
        if (MonoSingleton<StageManager>.Instance.CurrentStageControl != null)
        {
            // Angles are captured only from a normal game stage. When moving from one inventory
            // item to another, the angles of the original main stage are kept.
            if (MonoSingleton<StageManager>.Instance.CurrentStageControl.IsInventoryItemStage == false)
            {
                AngleHorizontal = MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle;
                AngleVertical = MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle;
            }
        }
        
        

        //store cameraData
        float oldV = 0, oldH = 0, oldDist = 0;
        // When set, the camera distance and angles are saved now and written back after
        // SetNewStage, which would otherwise apply the item's default angles.
        if (DoNotChangeCameraData)
        {
            oldDist = MonoSingleton<CameraManager>.Instance.CameraData.Distance;
            oldV = MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle;
            oldH = MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle;
        }

        if (InventoryStartShowItem != null)
        {
            InventoryStartShowItem();
        }

        //pachent current stage control
        if (MonoSingleton<StageManager>.Instance.CurrentStageControl != null)
        {
            if (MonoSingleton<StageManager>.Instance.CurrentStageControl.IsInventoryItemStage == false)
            {
                PreviousMainGameStageControl = MonoSingleton<StageManager>.Instance.CurrentStageControl;
            }
        }


        //signal sys_itemInstanceCreated
        CustomSignalEventData data = new CustomSignalEventData();
        // The item's stage logic is told its instance exists before the stage manager switches to
        // that stage.
        data.CustomSignal = "sys_itemInstanceCreated";
        sc.LogicHandler.NewEvent(data);
        
        MonoSingleton<StageManager>.Instance.SetNewStage(sc, true, true, item.TempDefaultHorizontalAngle, item.TempDefaultVerticalAngle);

        if (DoNotChangeCameraData && MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            MonoSingleton<CameraManager>.Instance.CameraData.Distance = oldDist;
            MonoSingleton<CameraManager>.Instance.CameraData.HorizontalAngle = oldH;
            MonoSingleton<CameraManager>.Instance.CameraData.VerticalAngle = oldV;
            // Applies the restored camera values at once instead of transitioning toward them.
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.InstantTransition();
        }

        if (MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera != null)
        {
            MonoSingleton<CameraManager>.Instance.CurrentPrimaryCamera.TurnCameraForInventoryBckOn();
        }

        MonoSingleton<AudioManager>.Instance.PlayAudioSound(ShowItemAudioItem);

        return true;
    }

    /// <summary>
    /// returns false if already handling
    /// </summary>
    public bool HandlingItem_Show(InventoryObject invObject)
    {
        if (CanShowAndUseItem == false)
        {
            return false;
        }

        if (MonoSingleton<InputActionManager>.Instance.InActionObjectManipulation)
        {
            return false; 
        }

        if (invObject == null)
        {
            return false;
        }

        // Refused during multi-touch and while another item is being handled, so only one item is
        // in hand at a time.
        if (MonoSingleton<InputManagerAdvanced>.Instance.TouchCount > 1)
        {
            return false;
        }

        if (CurrentlyHandling != null)
        {
            return false;
        }
               

        CurrentlyHandling = invObject;
        MonoSingleton<ItemInHandManager>.Instance.HandlingItem_Show(CurrentlyHandling.SlotTexture, false);
        return true;
    }

    public void HandlingItem_CorrectUse()
    {
        MonoSingleton<ItemInHandManager>.Instance.HandlingItem_CorrectUse();
    }

    public void HandlingItem_InCorrectUse()
    {
        MonoSingleton<ItemInHandManager>.Instance.HandlingItem_InCorrectUse();
    }

    

    public bool HandlingItem_StopShow(bool checkCorrectPosition)
    {
        // Success needs both the hand manager's correct-use flag, set by CheckCorrectUse, and the
        // caller's confirmation.
        bool success = MonoSingleton<ItemInHandManager>.Instance.HandlingItemCorrectUse && checkCorrectPosition;

        if (success)
        {
            if (CurrentlyHandling != null)
            {
                // On success the item's CorrectUseCustomSignalValue is sent to the logic handler
                // found by CorrectUseLogicHandlerID. A missing component or handler silently skips
                // the signal, but success is still returned.
                IdentifiableComponent sc = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(CurrentlyHandling.CorrectUseLogicHandlerID);

                if (sc != null)
                {
                    LogicHandler lh = sc.GetComponent<LogicHandler>();

                    if (lh != null)
                    {
                        CustomSignalEventData data = new CustomSignalEventData();
                        data.CustomSignal = CurrentlyHandling.CorrectUseCustomSignalValue;
                        lh.NewEvent(data);
                    }
                }
            }            
        }

        // The handled item is cleared and the hand display hidden whether or not the use
        // succeeded.
        CurrentlyHandling = null;
        MonoSingleton<ItemInHandManager>.Instance.HandlingItem_StopShow();
        return success;
    }


   
    /// <summary>
    /// Signal to close Backpanel
    /// </summary>
    public void DeActivateBackPanel()
    {
        if (InventoryDeActivateBackPanel != null)
        {
            InventoryDeActivateBackPanel();
        }
    }

    /// <summary>
    /// Signal to show Backpanel
    /// </summary>
    public void ActivateBackPanel()
    {
        if (InventoryActivateBackPanel != null)
        {
            InventoryActivateBackPanel();
        }
    }

#endregion

#region PRIVATE Functions
    void CheckCorrectUse()
    {
        if (CurrentlyHandling == null)
        {
            return;
        }

        // Casts up to 50 units from the main camera through the first input position.
        Vector3 screenInputPos = MonoSingleton<InputManagerAdvanced>.Instance.GetPositionOfFirstInputInfo();      

        Ray r = Camera.main.ScreenPointToRay(screenInputPos);
        RaycastHit hit;

        // The mask includes BlockingColliders, so a blocker in front of an item place is hit first
        // and counts as incorrect use. For example, a wall between the camera and the correct
        // place has no InvItemPlace, so the wrong-use branch runs.
        if (Physics.Raycast(r, out hit, 50, ((1 << LayerMask.NameToLayer("InvItemPlace")) | (1 << LayerMask.NameToLayer("BlockingColliders")))))
        { 
            InvItemPlace v = hit.collider.GetComponent<InvItemPlace>();
            if (v != null)
            {
                // Correct only when the place expects exactly the item being handled. A different
                // place, no place, or no hit are all incorrect.
                if (v.ItemToPlace == CurrentlyHandling)
                {
                    HandlingItem_CorrectUse();
                }
                else
                {
                    HandlingItem_InCorrectUse();
                }
            }
            else
            {
                HandlingItem_InCorrectUse();
            }

        }
        else
        {
             HandlingItem_InCorrectUse();
        }
    }

    void showInventoryPanel(InventoryObject invObject, bool newItem, bool showPanel = true)
    {
        // Same gate as the callers' sound: nothing is shown without showPanel or while loading.
        if (showPanel && MonoSingleton<PersistenceManager>.Instance.InLoadPhase == false)
        {
            if (invObject.SlotTexture != null)
            {
                imageUI.sprite = invObject.SlotTexture;
            }

            if (invObject.LocalizationKey != null)
            {
                showText(invObject.LocalizationKey);
            }                        

            // The first UI text gets a "new item" or "completed item" heading, and showText puts
            // the item name in the panel.
            if (newItem)
            {
                changeTextKey(UITexts[0], LocalisationKeyForNewItem);
            }
            else
            {
                changeTextKey(UITexts[0], LocalisationKeyForCompletedItem);
            }           
        }
    }

    public override void showText(LocalisationKey item)
    {
        // An empty key leaves the panel as it is.
        if (string.IsNullOrEmpty(item.LocalKey))
        {
            return;
        }

        // Cancels a pending delayed close, so a panel reopened for a new item is not shut by the
        // earlier timer.
        this.StopCoroutine("DelayedClose");

        if (this.panelInClosedState())
        {
            changeTextKey(item);
            OpenAnimationPanel(true);
        }
        else
        {
            changeTextKey(item);
            OpenAnimationPanel(true);
        }
    }

    IEnumerator DelayedClose(float time)
    {
        yield return new WaitForSeconds(time);
        DelayedClosePanel(false, true);
    }

    public override void hideText()
    {
        //nie je zobrazeny filter pouzity
        if (this.panelIsActive() == false)
        {
            return;
        }

        if (this.panelInOpenedState())
        {
            this.StopCoroutine("DelayedClose");
            DelayedClosePanel(false, true);
        }
    }

#endregion
}
