/*
 * Adds start and stop notifications for the moving object. Each fires its C# event, then uses the
 * same LogicHandler lookup and stage check as the trigger events. If those pass, a shared
 * AnimatorMovementEventData marked StartedMoving or EndedMoving is sent. The static
 * BlockMovingEvents flag silences both, and subclasses check the same flag.
 */
using UnityEngine;

public abstract class ActionAnimatorTriggerMovableBase : ActionAnimatorTriggerBase
{
    // USE ONLY FOR TOOLS, DEBUG OR SCRIPT ONLY EVENTS
    public static bool BlockMovingEvents_USE_INTOOL_ONLY = false;

    /// <summary>
    /// One instance is reused for every movement send, and only ActionAnimator and MovementType are
    /// rewritten before each send.
    /// </summary>
    private AnimatorMovementEventData _movementEventData = new AnimatorMovementEventData();

    public event TriggerAnimatorEvent ObjectStartedMovingEvent;
    public event TriggerAnimatorEvent ObjectTroppedMovingEvent;

    protected AnimatorMovementEventData MovementEventData
    {
        get { return _movementEventData; }
        set
        {
            // Null assignments are ignored, so the data is never null.
            if (value == null) return;
            _movementEventData = value;
        }
    }

    protected virtual void FireEventActionObjectStoppedMoving()
    {
        if (BlockMovingEvents_USE_INTOOL_ONLY) return;
        
        // firing C# event
        if (ObjectTroppedMovingEvent != null) ObjectTroppedMovingEvent(this);

        // firing CompID event
        LogicHandler lh = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(LogicHandlerID) as LogicHandler;
        if (lh == null) return;
        if (!LogicHandlerIDInCurrentStage()) return;
        MovementEventData.ActionAnimator = this;
        MovementEventData.MovementType = AnimatorMovementTypeEnum.EndedMoving;
        lh.NewEvent(MovementEventData);
    }

    protected virtual void FireEventActionObjectStartedMoving()
    {
        if (BlockMovingEvents_USE_INTOOL_ONLY) return;

        // firing C# event
        if (ObjectStartedMovingEvent != null) ObjectStartedMovingEvent(this);

        // firing CompID event
        LogicHandler lh = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(LogicHandlerID) as LogicHandler;
        if (lh == null) return;
        if (!LogicHandlerIDInCurrentStage()) return;
        MovementEventData.ActionAnimator = this;
        MovementEventData.MovementType = AnimatorMovementTypeEnum.StartedMoving;
        lh.NewEvent(MovementEventData);
    }
}
