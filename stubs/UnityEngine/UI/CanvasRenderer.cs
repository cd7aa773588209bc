// Stand-in for the Unity engine (not Unity's code): CanvasRenderer, the mesh and material a UI element hands to the renderer (kept, not drawn).
using System;

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        [NonSerialized] Mesh _mesh;
        [NonSerialized] Material _material;
        [NonSerialized] Texture _texture;

        public void SetMesh(Mesh mesh) { _mesh = mesh; }
        public void SetMaterial(Material material, Texture texture) { _material = material; _texture = texture; }
        public Material GetMaterial() { return _material; }
        public void Clear() { _mesh = null; }
    }
}
