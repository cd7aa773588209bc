// Stand-in for the Unity engine (not Unity's code): Canvas, the root of a UI: its render mode, sort order and scale; a screen-space root canvas spans the screen.
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        RenderMode _renderMode = RenderMode.ScreenSpaceOverlay;
        float _scaleFactor = 1f;

        public int sortingOrder { get; set; }
        public bool pixelPerfect { get; set; }
        public RenderMode renderMode { get { return _renderMode; } set { _renderMode = value; Drive(); } }
        public float scaleFactor { get { return _scaleFactor; } set { _scaleFactor = Math.Max(value, 0.0001f); Drive(); } }

        public static void ForceUpdateCanvases()
        {
            foreach (Canvas c in FindObjectsOfType<Canvas>()) c.Drive();
        }

        void OnEnable() { Drive(); }

        internal override void EngineTick() { Drive(); }

        /// <summary>A screen-space root canvas covers the screen: its size is the screen's over the scale factor, and in overlay mode its pivot sits at the screen's centre, one unit a pixel.</summary>
        void Drive()
        {
            if (_renderMode == RenderMode.WorldSpace || !(transform is RectTransform rt)) return;
            if (rt.parent != null && rt.parent.GetComponentInParent<Canvas>() != null) return;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / _scaleFactor, Screen.height / _scaleFactor);
            // In camera mode only the size is set; Unity also places such a canvas in front of its
            // camera.
            if (_renderMode != RenderMode.ScreenSpaceOverlay) return;
            Vector3 scale = new Vector3(_scaleFactor, _scaleFactor, _scaleFactor);
            if (rt.localScale != scale) rt.localScale = scale;
            Vector3 centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            if (rt.position != centre) rt.position = centre;
            if (rt.rotation != Quaternion.identity) rt.rotation = Quaternion.identity;
        }
    }
}
