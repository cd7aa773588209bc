// Stand-in for the Unity engine (not Unity's code): Text, the legacy UI text element.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string _text = string.Empty;

        public virtual string text { get { return _text; } set { _text = value ?? string.Empty; } }
    }
}
