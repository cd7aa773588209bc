// Stand-in for the Unity engine (not Unity's code): Shader: property ids (the same name always gives the same id) and the global keywords, values and LOD. Shaders are not compiled: each is a name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
        static readonly List<string> Names = new List<string>();
        static readonly Dictionary<string, Shader> Found = new Dictionary<string, Shader>();
        static readonly HashSet<string> GlobalKeywords = new HashSet<string>();
        static readonly Dictionary<int, float> GlobalFloats = new Dictionary<int, float>();

        public int maximumLOD { get; set; } = -1;
        /// <summary>True: there is no GPU to refuse a shader, and no shader code is run.</summary>
        public bool isSupported { get { return true; } }

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        /// <summary>The shader of that name; every name is found, as no shader code is compiled here.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (!Found.TryGetValue(name, out Shader shader) || shader == null) Found[name] = shader = new Shader { name = name };
            return shader;
        }

        public static int PropertyToID(string name)
        {
            name = name ?? "";
            if (!Ids.TryGetValue(name, out int id))
            {
                id = Names.Count;
                Ids[name] = id;
                Names.Add(name);
            }
            return id;
        }

        internal static string IDToName(int id) { return id >= 0 && id < Names.Count ? Names[id] : null; }

        public static void EnableKeyword(string keyword) { GlobalKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { GlobalKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return GlobalKeywords.Contains(keyword); }

        public static void SetGlobalFloat(string name, float value) { GlobalFloats[PropertyToID(name)] = value; }
        public static float GetGlobalFloat(string name) { return GlobalFloats.TryGetValue(PropertyToID(name), out float v) ? v : 0f; }

        internal static void ResetState()
        {
            GlobalKeywords.Clear();
            GlobalFloats.Clear();
            globalMaximumLOD = int.MaxValue;
        }
    }
}
