// Stand-in for the Unity engine (not Unity's code): InputField, the legacy UI text entry (its text).
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        string _text = string.Empty;

        public string text { get { return _text; } set { _text = value ?? string.Empty; } }
    }
}
