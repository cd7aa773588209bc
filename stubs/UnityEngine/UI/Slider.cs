// Stand-in for the Unity engine (not Unity's code): Slider, a value kept between its minimum and maximum; a change calls onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Keeps a value clamped between minValue and maxValue in either order; changing a bound
    /// re-clamps the value and may call onValueChanged.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        float _minValue = 0f;
        float _maxValue = 1f;
        float _value;
        SliderEvent _onValueChanged = new SliderEvent();

        public float minValue { get { return _minValue; } set { if (_minValue == value) return; _minValue = value; Set(_value); } }
        public float maxValue { get { return _maxValue; } set { if (_maxValue == value) return; _maxValue = value; Set(_value); } }
        public virtual float value { get { return _value; } set { Set(value); } }
        public SliderEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, Math.Min(_minValue, _maxValue), Math.Max(_minValue, _maxValue));
            if (_value == v) return;
            _value = v;
            _onValueChanged.Invoke(v);
        }
    }
}
