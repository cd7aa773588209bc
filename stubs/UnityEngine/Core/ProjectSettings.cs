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

        static List<string> _tags, _layers, _scenes;

        internal static List<string> Tags { get { Load(); return _tags; } }
        /// <summary>The 32 layer names by index ("" where unnamed).</summary>
        internal static List<string> Layers { get { Load(); return _layers; } }
        /// <summary>The enabled scenes of the build, by build index, as scene paths.</summary>
        internal static List<string> Scenes { get { Load(); return _scenes; } }

        static void Load()
        {
            if (_tags != null) return;
            string dir = Path.Combine(AppContext.BaseDirectory, "ProjectSettings");
            _tags = BuiltInTags.Concat(ListUnder(Path.Combine(dir, "TagManager.asset"), "tags:")).ToList();
            _layers = ListUnder(Path.Combine(dir, "TagManager.asset"), "layers:");
            while (_layers.Count < 32) _layers.Add("");
            _scenes = new List<string>();
            string[] build = File.Exists(Path.Combine(dir, "EditorBuildSettings.asset")) ? File.ReadAllLines(Path.Combine(dir, "EditorBuildSettings.asset")) : new string[0];
            for (int i = 0; i + 1 < build.Length; i++)
                if (build[i].Trim() == "- enabled: 1" && build[i + 1].Trim().StartsWith("path:"))
                    _scenes.Add(build[i + 1].Trim().Substring(5).Trim());
        }

        /// <summary>The "- item" lines that follow a key in a Unity settings file.</summary>
        static List<string> ListUnder(string file, string key)
        {
            var items = new List<string>();
            if (!File.Exists(file)) return items;
            bool inside = false;
            foreach (string line in File.ReadAllLines(file))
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
