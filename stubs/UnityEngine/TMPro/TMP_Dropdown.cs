// Stand-in for the Unity engine (not Unity's code): TMP_Dropdown, a list of options with the chosen one shown in its caption; a change of choice calls onValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Keeps a list of option texts and a chosen index; setting value clamps it to the list (0 when
    /// the list is empty), writes that option's text to captionText if one is set, and calls
    /// onValueChanged when the index changes.
    /// </summary>
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            string _text;

            public OptionData() { }
            public OptionData(string text) { _text = text; }

            public string text { get { return _text; } set { _text = value; } }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        TMP_Text _captionText;
        List<OptionData> _options = new List<OptionData>();
        int _value;
        DropdownEvent _onValueChanged = new DropdownEvent();

        public TMP_Text captionText { get { return _captionText; } set { _captionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get { return _options; } set { _options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get { return _onValueChanged; } set { _onValueChanged = value; } }

        public int value
        {
            get { return _value; }
            set
            {
                int v = Math.Clamp(value, 0, Math.Max(0, _options.Count - 1));
                if (_value == v) return;
                _value = v;
                RefreshShownValue();
                _onValueChanged.Invoke(v);
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (string o in options) _options.Add(new OptionData(o));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            _options.Clear();
            _value = 0;
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (_captionText == null) return;
            _captionText.text = _value < _options.Count ? _options[_value].text : string.Empty;
        }
    }
}
