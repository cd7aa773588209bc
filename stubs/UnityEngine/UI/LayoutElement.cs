// Stand-in for the Unity engine (not Unity's code): LayoutElement, the sizes a UI element asks of its layout group (kept; no layout is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        float _preferredHeight = -1f;

        public virtual float preferredHeight { get { return _preferredHeight; } set { _preferredHeight = value; } }
    }
}
