/*
 * Scrubs an animator state to a pose chosen by the time handle. Awake freezes the animator with
 * speed 0. On each time-handle change, after the base renderer refresh, the state is played on
 * layer 0 at a normalized time of TransformCurve evaluated at the handle position.
 */
using System;
using UnityEngine;

public class TimeShiftObjectAnimated : TimeShiftObjectBase
{
    [SerializeField] private Animator _timeShifObjectAnimator;
    [SerializeField] private string _stateName = "anim";
    [SerializeField] private AnimationCurve _transformCurve = AnimationCurve.Linear(0,0, 1f,1f);

    public Animator TimeShifObjectAnimator
	{
        get { return _timeShifObjectAnimator; }
        set { _timeShifObjectAnimator = value; }
    }
    public string StateName
	{
        get { return _stateName; }
        set
        {
            // Null or empty names are ignored, keeping the previous state name.
            if (String.IsNullOrEmpty(value))
                return;

            _stateName = value;
        }
    }
    public AnimationCurve TransformCurve
	{
        get { return _transformCurve; }
        set { _transformCurve = value; }
    }

    public override void Awake()
    {
        base.Awake();

        if (TimeShifObjectAnimator != null)
            TimeShifObjectAnimator.speed = 0f;
    }

    protected override void Instance_TimeHandleChanged(int newTimeWindow, float timeHandlePosition)
    {
        base.Instance_TimeHandleChanged(newTimeWindow, timeHandlePosition);
        if (TimeShifObjectAnimator != null)
        {
            // With the default linear curve, a handle at 0.25 shows the pose a quarter of the way
            // through the clip.
            TimeShifObjectAnimator.Play(StateName,0, TransformCurve.Evaluate(timeHandlePosition));
        }
    }
}
