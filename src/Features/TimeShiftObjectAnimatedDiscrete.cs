/*
 * Snaps a frozen animator to a fixed pose for each range of time windows. Awake sets the animator
 * speed to 0. On each time-handle change, after the base refresh, the first interval containing
 * the power manager's current time window supplies the normalized time for StateName on layer 0.
 * When no interval matches, the pose is left unchanged, and the handle position itself is not
 * used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeShiftObjectAnimatedDiscrete : TimeShiftObjectBase
{
    [SerializeField] private Animator _timeShifObjectAnimator;
    [SerializeField] private string _stateName = "anim";
    [SerializeField] private List<TimeWindowIntervalDiscreteAnimation> _discreteWindowTransormations = new List<TimeWindowIntervalDiscreteAnimation>();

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
            if (String.IsNullOrEmpty(value))
                return;

            _stateName = value;
        }
    }

    public List<TimeWindowIntervalDiscreteAnimation> DiscreteWindowTransormations
    {
        get { return _discreteWindowTransormations; }
        private set
        {
            // A null list is ignored, keeping the previous one.
            if (value == null)
                return;

            _discreteWindowTransormations = value;
        }
    }

    public override void Awake()
    {
        base.Awake();

        if (TimeShifObjectAnimator != null)
            TimeShifObjectAnimator.speed = 0f;
    }

    private TimeWindowIntervalDiscreteAnimation FindCorrectWindowTranform()
    /// <summary>
    /// Finds window animation transfrom for current time window
    /// </summary>
    /// <returns>Is null if there is no window interval contained in current time window</returns>
    {
        // Intervals are tested in list order and the first match wins when ranges overlap. The
        // window comes from the power manager, not from the handler's newTimeWindow argument.
        for (int i = 0; i< DiscreteWindowTransormations.Count; i++)
        {
            if (DiscreteWindowTransormations[i] == null)
                continue;
            if (DiscreteWindowTransormations[i].IsInInterval(MonoSingleton<PlayerPowersManager>.Instance.CurrentTimeWindow))
            {
                return DiscreteWindowTransormations[i];
            }
        }
        return null;
    }

    protected override void Instance_TimeHandleChanged(int newTimeWindow, float timeHandlePosition)
    {
        base.Instance_TimeHandleChanged(newTimeWindow, timeHandlePosition);

        TimeWindowIntervalDiscreteAnimation checkedInterval = FindCorrectWindowTranform();
        if (checkedInterval != null && TimeShifObjectAnimator != null)
        {
            // Example: intervals [0,1] with phase 0.2 and [2,4] with phase 0.8 give phase 0.8 for
            // window 3 and leave the pose as it was for window 5.
            TimeShifObjectAnimator.Play(StateName, 0, checkedInterval.AnimationPhase);
        }
    }
}
