// Stand-in for the Unity engine (not Unity's code): Graphic and MaskableGraphic, the base of the drawn UI elements: their colour and rectangle (kept, not drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        Color _color = Color.white;

        public virtual Color color { get { return _color; } set { _color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
