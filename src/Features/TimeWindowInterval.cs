/*
 * Describes an inclusive range of time-window indices together with the signal and receiver used
 * when the current window falls inside it.
 */
using System;
using UnityEngine;

[Serializable]
public class TimeWindowInterval
{
    [SerializeField] private int _minValue;
    [SerializeField] private int _maxValue;
    [SerializeField] private ObjectID _sinalLogicReciever;
    [SerializeField] private string _windowSignal = string.Empty;

    public int MaxValue
	{
        get { return _maxValue; }
        // Each setter clamps against the other bound, and min is also floored at 0; with min 2,
        // setting max to 1 stores 2. Serialized values bypass these clamps.
        set { _maxValue = Mathf.Max(_minValue,value); }
    }
    public int MinValue
	{
        get { return _minValue; }
        set { _minValue = Mathf.Max(0, Mathf.Min(_maxValue, value)); }
    }

    public string WindowSignal
	{
        get { return _windowSignal; }
        set
        {
            if (String.IsNullOrEmpty(value))
                return;

            _windowSignal = value;
        }
    }
    public ObjectID SinalLogicReciever
	{
        get { return _sinalLogicReciever; }
        set { _sinalLogicReciever = value; }
    }

    public bool IsInInterval(int val)
	{
        // The range includes both ends: with min 2 and max 4, windows 2, 3 and 4 are inside.
        if (val < _minValue)
            return false;
        if (val > _maxValue)
            return false;
        return true;
    }
}
