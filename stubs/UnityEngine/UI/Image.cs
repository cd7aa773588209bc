// Stand-in for the Unity engine (not Unity's code): Image, a UI element showing a sprite.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        Sprite _sprite;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
    }
}
