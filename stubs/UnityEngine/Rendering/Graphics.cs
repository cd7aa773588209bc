// Stand-in for the Unity engine (not Unity's code): Graphics.Blit. There is no renderer and render textures hold no pixels, so a blit copies nothing.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) { }
    }
}
