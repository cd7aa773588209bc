// Stand-in for the Unity engine (not Unity's code): the scene's baked lighting data (lightmaps and light probes), kept; nothing is lit. DynamicGI keeps the emissive colour given to each renderer (nothing is lit).
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class LightmapData
    {
        public Texture2D lightmapLight { get; set; }
    }

    public sealed class LightProbes : Object
    {
        SphericalHarmonicsL2[] _probes;

        internal LightProbes(int count) { _probes = new SphericalHarmonicsL2[count]; }

        public int count { get { return _probes.Length; } }
        public SphericalHarmonicsL2[] bakedProbes { get { return (SphericalHarmonicsL2[])_probes.Clone(); } set { _probes = (SphericalHarmonicsL2[])(value ?? new SphericalHarmonicsL2[0]).Clone(); } }
    }

    public static class LightmapSettings
    {
        static LightmapData[] _lightmaps = new LightmapData[0];

        public static LightmapData[] lightmaps { get { return (LightmapData[])_lightmaps.Clone(); } set { _lightmaps = (LightmapData[])(value ?? new LightmapData[0]).Clone(); } }
        /// <summary>The scene's probes: none unless the host's scene sets some.</summary>
        public static LightProbes lightProbes { get; set; } = new LightProbes(0);

        internal static void ResetState() { _lightmaps = new LightmapData[0]; lightProbes = new LightProbes(0); }
    }

    public static class DynamicGI
    {
        public static void SetEmissive(Renderer renderer, Color color) { if (renderer != null) renderer.EmissiveGI = color; }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>Spherical harmonics of a light probe: 3 colour channels by 9 coefficients, a value (a write copies).</summary>
    public struct SphericalHarmonicsL2
    {
        float[] _c;

        public float this[int rgb, int coefficient]
        {
            // Before the first write, this stub returns 0 for any index, even one outside 0..26.
            // Unity throws for an index out of range.
            get { return _c == null ? 0f : _c[rgb * 9 + coefficient]; }
            set { _c = _c == null ? new float[27] : (float[])_c.Clone(); _c[rgb * 9 + coefficient] = value; }
        }

        public void Clear() { _c = new float[27]; }
    }
}
