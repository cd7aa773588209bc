/*
 * Logic node that shows an achievement panel, waits for a click while UI event handling is turned
 * off, and then unlocks the achievement and emits S1. NodeExecutionStart resets the node's state,
 * disables the current EventSystem and asks the achievement manager to show the panel.
 * NodeExecutionUpdate subscribes to click events once the panel reports it is open, or after a
 * timeout. A click sets a flag that makes NodeDuration drop to 0. NodeExecutionFinish removes the
 * handlers, re-enables the stored EventSystem and unlocks the achievement.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine.EventSystems;

public class UnlockAchievementLogicNode : BaseGUILogicNode
{
    //EXPORTED ATTRIBUTE
    //initializer
    [SerializeField]
    private AchievementIDHolder _achievementInfoHolder;

    //set default values
    private bool breakDurationCondition = false;
    /// <summary>
    /// Guards the subscription in NodeExecutionUpdate, so the click handlers are attached at most
    /// once per run.
    /// </summary>
    private bool eventRegistered = false;
    private float totalTime = 0;
    /// <summary>
    /// Fallback timeout in seconds: the click handlers are attached after this long even if the
    /// panel never reports that it has opened.
    /// </summary>
    private float maxWaitingTime = 5f;

    /// <summary>
    /// The EventSystem that was disabled at start. It is kept so that exactly this one is
    /// re-enabled at finish.
    /// </summary>
    private EventSystem StoredEventSystem;

    [SerializeField]
    private bool showPanelUI = true;
    public bool ShowPanelUI
    {
        get
        {
            return showPanelUI;
        }
        set
        {
            showPanelUI = value;
        }
    }

    //SLOT IN SECTION
    [SerializeField]
    private List<LogicTransition> _slotOut1 = new List<LogicTransition>();


    //GET-SET SECTION
    public override bool SlotIn1
    {
        get
        {
            return true;
        }
    }

    public override List<LogicTransition> SlotOut1
    {
        get { return _slotOut1; }
    }

    public AchievementIDHolder AchievementInfoHolder
    {
        get { return _achievementInfoHolder; }
        set { _achievementInfoHolder = value; }
    }

    public override float NodeDuration
    {
        get
        {
            // The duration is 0 once a click has broken the wait, during the persistence load
            // phase, or when no panel is shown. Otherwise it is 999999, so the node's end depends
            // on a click.
            return (breakDurationCondition || MonoSingleton<PersistenceManager>.Instance.InLoadPhase || !showPanelUI)  ? 0 : 999999;
        }
    }

    //-----------------------------------------------------------------------------------------
    public override string GetHelpString()
    {
        return "Otevre achievement podle zadaneho ID achivementu.\n\n" +
           "Params: Operation.\n\n" +
           "In: Iba I1\n\n" +
           "Out: O-1\n\n" +
           "Duration: 0\n\n";
    }

    public override void NodeExecutionStart(float timeStart, NodeSlotEnum signalINFlags, LogicHandler logic)
    {
        base.NodeExecutionStart(timeStart, signalINFlags, logic);
        // Runs before the panel is shown, so the flags and timer are reset and UI events are
        // already off when the panel appears.
        initValues();
        MonoSingleton<AchievementManager>.Instance.showInventoryPanel(_achievementInfoHolder, showPanelUI);
    }

    public override void NodeExecutionUpdate(float deltaTime)
    {
        base.NodeExecutionUpdate(deltaTime);
        totalTime += deltaTime;
        // Example: if the panel never reports open, totalTime passes 5 after about five seconds of
        // updates, and the handlers are attached then. eventRegistered stops this from repeating
        // on later frames.
        if ((MonoSingleton<AchievementManager>.Instance.panelInOpenedState() && !eventRegistered) || (totalTime > maxWaitingTime && !eventRegistered))
        {
            MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown += Instance_ClickedDown;
            MonoSingleton<InputManagerAdvanced>.Instance.RightClicked += Instance_RightClicked;
            eventRegistered = true;
        }
    }

    private void initValues()
    {
        breakDurationCondition = false;
        eventRegistered = false;
        totalTime = 0f;

        // EventSystem.current can be null, in which case nothing is disabled and nothing is
        // restored later.
        StoredEventSystem = EventSystem.current;
        if(StoredEventSystem != null)
        {
            StoredEventSystem.enabled = false;
        }
    }

    private void Instance_RightClicked(InputManagerAdvanced.ZoneFlagsWrap zoneFlags)
    {
        // Either a right click or a click-down ends the wait in the same way.
        breakExecutionNode();
    }

    private void Instance_ClickedDown(InputInfoAdvanced info)
    {
        breakExecutionNode();
    }

    private void breakExecutionNode()
    {
        breakDurationCondition = true;
        // Sets the flag first, so NodeDuration reads 0 from now on, then asks the manager to hide
        // its text.
        MonoSingleton<AchievementManager>.Instance.hideText();
    }

    public override NodeSlotEnum NodeExecutionFinish()
    {
        // Removing a handler that was never added is a no-op for C# events, so this is done even
        // if the timeout and the panel never triggered the subscription.
        MonoSingleton<InputManagerAdvanced>.Instance.ClickedDown -= Instance_ClickedDown;
        MonoSingleton<InputManagerAdvanced>.Instance.RightClicked -= Instance_RightClicked;
        eventRegistered = false;
        breakDurationCondition = false;

        base.NodeExecutionFinish();

        // Re-enables only the EventSystem captured at start and then clears the reference.
        if (StoredEventSystem != null)
        {
            StoredEventSystem.enabled = true;
            StoredEventSystem = null;
        }

        // A missing holder skips the unlock, but the node still emits S1. The 100 is the progress
        // value passed with the ID.
        if (AchievementInfoHolder != null)
        {
            MonoSingleton<AchievementManager>.Instance.UnlockAchievement(AchievementInfoHolder.AchievementID, 100d);
        }

        return NodeSlotEnum.S1;
    }

    public override BaseLogicNode MakeCopyOfLogicNode()
    {
        UnlockAchievementLogicNode nodeToReturn = ScriptableObject.CreateInstance<UnlockAchievementLogicNode>();
        // The copy shares the transition list object with the original. It also copies the panel
        // flag and GameControllingFlags.
        nodeToReturn._slotOut1 = this.SlotOut1;
        nodeToReturn._achievementInfoHolder = this.AchievementInfoHolder;
        nodeToReturn.showPanelUI = this.ShowPanelUI;
        nodeToReturn.GameControllingFlags = GameControllingFlags;
        return nodeToReturn;
    }
}
