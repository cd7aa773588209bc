// Stand-in for the Unity engine (not Unity's code): TextMesh Pro's text components (TMP_Text, TextMeshProUGUI for UI, TextMeshPro in the world): text, font and material (kept, not drawn).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        string _text = string.Empty;
        TMP_FontAsset _font;
        Material _fontSharedMaterial;

        public virtual string text { get { return _text; } set { _text = value ?? string.Empty; } }
        public TMP_FontAsset font { get { return _font; } set { _font = value; } }
        public virtual Material fontSharedMaterial { get { return _fontSharedMaterial; } set { _fontSharedMaterial = value; } }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
