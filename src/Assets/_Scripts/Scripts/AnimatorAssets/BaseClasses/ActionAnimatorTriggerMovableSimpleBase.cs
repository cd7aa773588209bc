/*
 * Shared base for animators that move an object along a phase. It holds serialized phase lists for
 * snaps, immediate triggers and ordinary triggers, the init options, and an abstract CurrentPhase
 * that subclasses supply. It raises movement-delta events, both as a C# event and as a DeltaMoving
 * send to the logic handler, and snap start and end events as C# events only. It also measures the
 * time since the last release. TrueInitAnimator is a hook that runs during InitActionAnimator
 * unless SpecialInit has already run it.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ActionAnimatorTriggerMovableSimpleBase : ActionAnimatorTriggerMovableBase
{
    #region Private Variables
    [SerializeField]
    private List<PhaseInfo> _snaps = new List<PhaseInfo>();
    [SerializeField]
    private AnimatorMovableSimpleData _animatorData_MovableSimple;
    [SerializeField]
    private List<PhaseInfo> _immediateTriggers = new List<PhaseInfo>();
    [SerializeField]
    private List<PhaseInfo> _ordinaryTriggers = new List<PhaseInfo>();
    [SerializeField]
    private bool _initObjectPositionOnStartUp = true;
    [SerializeField]
    private float _initPhase = 0;
    [SerializeField]
    private bool _initSnappingValue = false;
    [SerializeField]
    private bool _initSnapEndEventCalled = false;
    private bool _snapping = false;
    private bool _actionObjectMoving = false;

    /// <summary>
    /// Grows only while no drag is active and is zeroed at each release. For example, three frames
    /// of 0.02 seconds after a release give 0.06. During a drag it keeps the value it had when the
    /// drag began.
    /// </summary>
    private float _elapsedTimeFromFinishing = 0;
    #endregion

    private bool _trueInitDone = false;

    #region Encapsulated Variables With / Without Conditions
    public AnimatorMovableSimpleData AnimatorData_MovableSimple
    {
        get { return _animatorData_MovableSimple; }
        set { _animatorData_MovableSimple = value; }
    }

    public List<PhaseInfo> Snaps
    {
        get { return _snaps; }
        private set { _snaps = value; }
    }

    public List<PhaseInfo> OrdinaryTriggers
    {
        get { return _ordinaryTriggers; }
        private set { _ordinaryTriggers = value; }
    }

    public List<PhaseInfo> ImmediateTriggers
    {
        get { return _immediateTriggers; }
        private set { _immediateTriggers = value; }
    }

    public float ElapsedTimeFromFinishing
    {
        get { return _elapsedTimeFromFinishing; }
        private set { _elapsedTimeFromFinishing = value; }
    }

    public float InitPhase
    {
        get { return _initPhase; }
        // Values set through this property are clamped to 0..1; values set in the inspector go
        // straight into the field.
        set { _initPhase = Mathf.Clamp01(value); }
    }

    public bool InitObjectPositionOnStartUp
    {
        get { return _initObjectPositionOnStartUp; }
        set { _initObjectPositionOnStartUp = value; }
    }

    public bool InitSnapEndEventCalled
    {
        get { return _initSnapEndEventCalled; }
        set { _initSnapEndEventCalled = value; }
    }

    public bool InitSnappingValue
    {
        get { return _initSnappingValue; }
        set { _initSnappingValue = value; }
    }

    public bool Snapping
    {
        get { return _snapping; }
        set { _snapping = value; }
    }

    public bool ActionObjectMoving
    {
        get { return _actionObjectMoving; }
        protected set { _actionObjectMoving = value; }
    }

    protected bool SnapEndEventCalled;

    public abstract float CurrentPhase
    {
        get;
    }
    #endregion

    public delegate void AnimatorMovementEvent(float movementDelta);
    public event AnimatorMovementEvent AnimatorMovementDelta;

    public delegate void SnapAnimatorEvent(ActionAnimatorTriggerMovableSimpleBase animatorLinerar, bool stoppedByUser);
    public event SnapAnimatorEvent AnimatorSnapStart;
    public event SnapAnimatorEvent AnimatorSnapEnd;

    public override void AnimatorUpdate()
    {
        base.AnimatorUpdate();
        // Time is counted only while the input manager has no influence, meaning between a release
        // and the next drag start.
        if (!InInputManagerInfluence) ElapsedTimeFromFinishing += Time.deltaTime;
    }

    public override void InitActionAnimation(Vector3 firstPointOnInputPlane, ActionObject from)
    {
        base.InitActionAnimation(firstPointOnInputPlane, from);
    }

    public override void FinishingActionAnimation(ActionObject from)
    {
        base.FinishingActionAnimation(from);
        // Reset after the base call has ended the influence, so counting starts from zero on the
        // next update.
        ElapsedTimeFromFinishing = 0;
    }

    protected void FireAnimatorMovementDeltaEvent(float movementDelta)
    {   
        if (BlockMovingEvents_USE_INTOOL_ONLY) return;

        // firing C# event
        if (AnimatorMovementDelta != null) AnimatorMovementDelta(movementDelta);

        // firing CompID event
        LogicHandler lh = MonoSingleton<ComponentsManager>.Instance.TryGetIDComponent(LogicHandlerID) as LogicHandler;
        if (lh == null) return;
        if (!LogicHandlerIDInCurrentStage()) return;
        MovementEventData.ActionAnimator = this;
        MovementEventData.MovementType = AnimatorMovementTypeEnum.DeltaMoving;
        lh.NewEvent(MovementEventData);
    }

    protected void FireAnimatorSnapStartEvent()
    {
        if (BlockMovingEvents_USE_INTOOL_ONLY) return;

        // firing C# event
        if (AnimatorSnapStart != null) AnimatorSnapStart(this, false);
    }

    protected void FireAnimatorSnapEndEvent(bool stoppedByUser)
    {
        if (BlockMovingEvents_USE_INTOOL_ONLY) return;

        // firing C# event
        if (AnimatorSnapEnd != null) AnimatorSnapEnd(this, stoppedByUser);
    }

    public override void InitActionAnimator()
    {
        // The base call runs first, so the point fields are set before the hook runs.
        base.InitActionAnimator();
        if (!_trueInitDone) TrueInitAnimator();
    }

    public virtual void TrueInitAnimator()
    {

    }

    public void SpecialInit()
    {
        // The flag is set before the hook runs, so a later InitActionAnimator, such as the one
        // from Start, skips it. Calling SpecialInit again runs the hook again.
        _trueInitDone = true;
        TrueInitAnimator();
    }
}
