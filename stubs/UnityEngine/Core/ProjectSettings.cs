// Stand-in for the Unity engine (not Unity's code): reads the project's settings that ship with src/ProjectSettings (tags and layers, the build's scene list).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    internal static class ProjectSettings
    {
        static readonly string[] BuiltInTags = { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };

        static List<string> _tags, _layers, _scenes, _qualityNames;
        static int _defaultQuality;

        internal static List<string> Tags { get { Load(); return _tags; } }
        /// <summary>The 32 layer names by index ("" where unnamed).</summary>
        internal static List<string> Layers { get { Load(); return _layers; } }
        /// <summary>The enabled scenes of the build, by build index, as scene paths.</summary>
        internal static List<string> Scenes { get { Load(); return _scenes; } }
        /// <summary>The quality levels' names, and the level the player starts with.</summary>
        internal static List<string> QualityNames { get { Load(); return _qualityNames; } }
        internal static int DefaultQuality { get { Load(); return _defaultQuality; } }

        static void Load()
        {
            if (_tags != null) return;
            string dir = Path.Combine(AppContext.BaseDirectory, "ProjectSettings");
            _tags = BuiltInTags.Concat(ListUnder(Path.Combine(dir, "TagManager.asset"), "tags:")).ToList();
            _layers = ListUnder(Path.Combine(dir, "TagManager.asset"), "layers:");
            while (_layers.Count < 32) _layers.Add("");
            _scenes = new List<string>();
            string[] build = ReadLines(Path.Combine(dir, "EditorBuildSettings.asset"));
            for (int i = 0; i + 1 < build.Length; i++)
                if (build[i].Trim() == "- enabled: 1" && build[i + 1].Trim().StartsWith("path:"))
                    _scenes.Add(build[i + 1].Trim().Substring(5).Trim());
            string[] quality = ReadLines(Path.Combine(dir, "QualitySettings.asset"));
            _qualityNames = quality.Select(l => l.Trim()).Where(l => l.StartsWith("name:")).Select(l => l.Substring(5).Trim()).ToList();
            string current = quality.Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("m_CurrentQuality:"));
            _defaultQuality = current == null ? 0 : int.Parse(current.Substring(17).Trim());
        }

        static string[] ReadLines(string file) { return File.Exists(file) ? File.ReadAllLines(file) : new string[0]; }

        /// <summary>The "- item" lines that follow a key in a Unity settings file.</summary>
        static List<string> ListUnder(string file, string key)
        {
            var items = new List<string>();
            bool inside = false;
            foreach (string line in ReadLines(file))
            {
                string t = line.Trim();
                if (t == key) { inside = true; continue; }
                if (!inside) continue;
                if (!t.StartsWith("-")) break;
                items.Add(t.Substring(1).Trim());
            }
            return items;
        }
    }
}
