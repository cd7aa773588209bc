// Stand-in for the Unity engine (not Unity's code): RectTransform, the Transform of a UI element: anchors, pivot, size and the rectangle they give inside the parent's rectangle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        Vector2 _pivot = new Vector2(0.5f, 0.5f);
        Vector2 _sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin { get { return _anchorMin; } set { Change(() => _anchorMin = value, _anchorMin != value); } }
        public Vector2 anchorMax { get { return _anchorMax; } set { Change(() => _anchorMax = value, _anchorMax != value); } }
        public Vector2 pivot { get { return _pivot; } set { Change(() => _pivot = value, _pivot != value); } }
        public Vector2 sizeDelta { get { return _sizeDelta; } set { Change(() => _sizeDelta = value, _sizeDelta != value); } }

        /// <summary>The pivot's place relative to the anchors' reference point in the parent's rectangle.</summary>
        public Vector2 anchoredPosition
        {
            get { Vector2 r = AnchorReference(); return new Vector2(localPosition.x - r.x, localPosition.y - r.y); }
            set { Vector2 r = AnchorReference(); localPosition = new Vector3(value.x + r.x, value.y + r.y, localPosition.z); }
        }

        /// <summary>The rectangle in this transform's own space (the pivot at the origin).</summary>
        public Rect rect
        {
            get
            {
                Vector2 p = ParentSize();
                float w = p.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x;
                float h = p.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y;
                return new Rect(-_pivot.x * w, -_pivot.y * h, w, h);
            }
        }

        Vector2 ParentSize()
        {
            if (parent is RectTransform p) { Rect r = p.rect; return new Vector2(r.width, r.height); }
            return Vector2.zero;
        }

        Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            Rect r = p.rect;
            return new Vector2(r.x + r.width * (_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x),
                               r.y + r.height * (_anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y));
        }

        /// <summary>Applies a change of anchors, pivot or size: this element and the UI elements under it keep their anchored positions, as in Unity.</summary>
        void Change(Action apply, bool changed)
        {
            if (!changed) return;
            var kept = new List<(RectTransform t, Vector2 p)>();
            Collect(this, kept);
            apply();
            foreach (var k in kept) k.t.anchoredPosition = k.p;
        }

        static void Collect(RectTransform t, List<(RectTransform, Vector2)> kept)
        {
            kept.Add((t, t.anchoredPosition));
            foreach (Transform c in t.Children) if (c is RectTransform rc) Collect(rc, kept);
        }
    }
}
