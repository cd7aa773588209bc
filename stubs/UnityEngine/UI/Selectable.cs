// Stand-in for the Unity engine (not Unity's code): Selectable, the base of the UI controls (interactable state and tint colours), and ColorBlock.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        Color _normalColor;

        public Color normalColor { get { return _normalColor; } set { _normalColor = value; } }
    }

    public class Selectable : UIBehaviour
    {
        bool _interactable = true;
        ColorBlock _colors = new ColorBlock { normalColor = Color.white };

        public bool interactable { get { return _interactable; } set { _interactable = value; } }
        public ColorBlock colors { get { return _colors; } set { _colors = value; } }

        public virtual bool IsInteractable() { return _interactable; }
    }
}
