// Stand-in for the Unity engine (not Unity's code): Scrollbar, a position between 0 and 1; a change calls onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }

        float _value;
        ScrollEvent _onValueChanged = new ScrollEvent();

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (_value == v) return;
                _value = v;
                _onValueChanged.Invoke(v);
            }
        }

        public ScrollEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }
    }
}
