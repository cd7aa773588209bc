/*
 * Adds two kinds of trigger events to the animator, immediate and ordinary. Each is raised as a C#
 * event first. Then, if the LogicHandler found by LogicHandlerID exists and passes the stage
 * check, a shared AnimatorTriggerEventData marked with the trigger type is sent to it.
 * InitActionAnimation clears the ordinary-trigger flag, and it is set again only when an ordinary
 * trigger reaches the logic handler. The static block flag suppresses both kinds.
 */
using UnityEngine;

public abstract class ActionAnimatorTriggerBase : ActionAnimatorBase
{
    // USE ONLY FOR TOOLS, DEBUG OR SCRIPT ONLY EVENTS
    public static bool BlockTriggerEvents_USE_INTOOL_ONLY = false;

    [SerializeField]
    private ObjectID _logicHandlerID;
    [SerializeField]
    private bool _ignoreCurrentStageCheck = false;

    private bool _ordinaryTriggerSent;
    /// <summary>
    /// The same instance is passed on every send; its fields are overwritten just before each
    /// NewEvent.
    /// </summary>
    private AnimatorTriggerEventData _triggerEventData = new AnimatorTriggerEventData();

    public event TriggerAnimatorEvent ImmediateTriggerEvent;
    public event TriggerAnimatorEvent OrdinaryTriggerEvent;
    public delegate void TriggerAnimatorEvent(ActionAnimatorTriggerBase animatorLinerar);

    public bool OrdinaryTriggerSent
    {
        get { return _ordinaryTriggerSent; }
        private set { _ordinaryTriggerSent = value; }
    }

    public ObjectID LogicHandlerID
    {
        get { return _logicHandlerID; }
        set { _logicHandlerID = value; }
    }

    /// <summary>
    /// _script_animator_is_in_current_stage_, true, if it action has no necessary to be in place.
    /// </summary>
    public bool IgnoreCurrentStageCheck
    {
        get { return _ignoreCurrentStageCheck; }
        set { _ignoreCurrentStageCheck = value; }
    }

    AnimatorTriggerEventData TriggerEventData
    {
        get { return _triggerEventData; }
        set
        {
            // Null assignments are ignored, so the event data is never null.
            if (value == null) return;
            _triggerEventData = value;
        }
    }

    public virtual bool LogicHandlerIDInCurrentStage()
    {
        // Checks run in order: the ignore flag passes at once, a missing current stage fails,
        // otherwise the stage's logic-handler ID must equal LogicHandlerID.
        if (IgnoreCurrentStageCheck) return true;

        StageControl current_stage = MonoSingleton<StageManager>.Instance.CurrentStageControl;
        if (current_stage == null) return false;

        return current_stage.LogicHandler.CompID.ID.Equals(LogicHandlerID.ID);
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        base.InitActionAnimation(firstPointOnInputPlane, from);
        OrdinaryTriggerSent = false;
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        base.FinishingActionAnimation(from);
    }

    protected virtual void FireEventImmediateTriggerEvent()
    {
        if (BlockTriggerEvents_USE_INTOOL_ONLY) return;

        // firing C# event
        if (ImmediateTriggerEvent != null) ImmediateTriggerEvent(this);

        // firing CompID event
        LogicHandler lh = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(LogicHandlerID) as LogicHandler;
        if (lh == null) return;
        if (!LogicHandlerIDInCurrentStage()) return;
        TriggerEventData.ActionAnimator = this;
        TriggerEventData.TriggerType = AnimatorTriggerTypeEnum.ImmediateTrigger;
        lh.NewEvent(TriggerEventData);
    }

    protected virtual void FireEventOrdinaryTriggerEvent()
    {
        if (BlockTriggerEvents_USE_INTOOL_ONLY) return;

        // Once an ordinary trigger has reached the logic handler during this drag, later calls do
        // nothing until the next InitActionAnimation.
        if (_ordinaryTriggerSent) return;

        // firing C# event
        if (OrdinaryTriggerEvent != null) OrdinaryTriggerEvent(this);

        // firing CompID event
        LogicHandler lh = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(LogicHandlerID) as LogicHandler;
        if (lh == null) return;
        if (!LogicHandlerIDInCurrentStage()) return;
        TriggerEventData.ActionAnimator = this;
        TriggerEventData.TriggerType = AnimatorTriggerTypeEnum.OrdinaryTrigger;
        // The flag is set only on the path that reaches the logic handler. If the lookup or stage
        // check fails, the C# event can fire again on the next call.
        _ordinaryTriggerSent = true;
        lh.NewEvent(TriggerEventData);
    }
}
