/*
 * Pairs an inclusive range of time-window indices with an animation phase in [0,1], which is used
 * as the animator's normalized time for that range.
 */
using System;
using UnityEngine;

[Serializable]
public class TimeWindowIntervalDiscreteAnimation
{
    [SerializeField] private int _minValue;
    [SerializeField] private int _maxValue;
    [SerializeField] private float _animationPhase = 0.5f;

    public int MaxValue
	{
        get { return _maxValue; }
        set { _maxValue = Mathf.Max(_minValue,value); }
    }
    public int MinValue
	{
        get { return _minValue; }
        // Clamped to 0 or more and to at most the current max.
        set { _minValue = Mathf.Max(0, Mathf.Min(_maxValue, value)); }
    }
    public float AnimationPhase
	{
        get { return _animationPhase; }
        set { _animationPhase = Mathf.Clamp01(value);  }
    }

    /// <summary>
    /// The range includes both ends, as in the interval without animation.
    /// </summary>
    public bool IsInInterval(int val)
	{
        if (val < _minValue)
            return false;
        if (val > _maxValue)
            return false;
        return true;
    }
}
