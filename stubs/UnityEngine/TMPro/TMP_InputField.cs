// Stand-in for the Unity engine (not Unity's code): TMP_InputField, TextMesh Pro's text entry (its text).
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        string _text = string.Empty;

        public string text { get { return _text; } set { _text = value ?? string.Empty; } }
    }
}
