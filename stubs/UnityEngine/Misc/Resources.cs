// Stand-in for the Unity engine (not Unity's code): Resources, the assets under a project's Resources folders: those the host registers, and text files found in a "Resources" folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly Dictionary<string, List<Object>> Registered = new Dictionary<string, List<Object>>();
        static readonly Dictionary<string, TextAsset> LoadedText = new Dictionary<string, TextAsset>();
        static List<string> _folders;

        static string Key(string path) { return (path ?? "").Replace('\\', '/').Trim('/').ToLowerInvariant(); }

        internal static void Register(string path, Object asset)
        {
            string key = Key(path);
            if (!Registered.TryGetValue(key, out List<Object> list)) Registered[key] = list = new List<Object>();
            list.Add(asset);
        }

        internal static void Clear() { Registered.Clear(); LoadedText.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>The first asset at the path that is of the type (a component on a registered prefab's root counts), else null.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Key(path);
            if (Registered.TryGetValue(key, out List<Object> list))
                foreach (Object asset in list)
                {
                    if (asset == null) continue;
                    if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
                    if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                    {
                        Component c = go.GetComponent(systemTypeInstance);
                        if (c != null) return c;
                    }
                }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return LoadText(key, path);
            return null;
        }

        static TextAsset LoadText(string key, string path)
        {
            if (LoadedText.TryGetValue(key, out TextAsset loaded) && loaded != null) return loaded;
            string relative = (path ?? "").Replace('\\', '/').Trim('/');
            foreach (string folder in Folders())
                foreach (string ext in TextExtensions)
                {
                    string file = Path.Combine(folder, relative + ext);
                    if (!File.Exists(file)) continue;
                    var asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                    LoadedText[key] = asset;
                    return asset;
                }
            return null;
        }

        /// <summary>Every folder named "Resources" under the program's directory (where the project's text files are copied).</summary>
        static List<string> Folders()
        {
            if (_folders == null)
                _folders = Directory.EnumerateDirectories(AppContext.BaseDirectory, "Resources", SearchOption.AllDirectories).OrderBy(d => d, StringComparer.Ordinal).ToList();
            return _folders;
        }

        /// <summary>Frees a loaded asset: a text asset is read again from its file on the next Load; registered assets stay.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string key in LoadedText.Where(p => p.Value == (object)assetToUnload).Select(p => p.Key).ToList()) LoadedText.Remove(key);
        }
    }
}
