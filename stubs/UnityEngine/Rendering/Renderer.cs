// Stand-in for the Unity engine (not Unity's code): Renderer and MeshRenderer: enabled state and material, with Unity's instancing (material gives this renderer's own copy, made on first access; sharedMaterial the shared one). Nothing is drawn.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool _enabled = true;
        Material _material;
        [NonSerialized] Material _instance;

        /// <summary>The emissive colour that DynamicGI.SetEmissive last gave this renderer.</summary>
        internal Color EmissiveGI { get; set; }

        public bool enabled { get { return _enabled; } set { _enabled = value; } }

        public Material sharedMaterial { get { return _material; } set { _material = value; } }

        /// <summary>This renderer's own copy of its material, made on first access (named "... (Instance)"); setting it sets the shared material.</summary>
        public Material material
        {
            get
            {
                if (_material == null || _material == _instance) return _material;
                _instance = new Material(_material) { name = _material.name + " (Instance)" };
                return _material = _instance;
            }
            set { _material = value; }
        }
    }

    public class MeshRenderer : Renderer { }
}
