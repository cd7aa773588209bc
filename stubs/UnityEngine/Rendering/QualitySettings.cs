// Stand-in for the Unity engine (not Unity's code): the quality levels of the project (src/ProjectSettings/QualitySettings.asset) and the current one.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class QualitySettings
    {
        static string[] Levels { get { return ProjectSettings.QualityNames.ToArray(); } }
        static int _level = ProjectSettings.DefaultQuality;

        public static string[] names { get { return Levels; } }

        public static int GetQualityLevel() { return _level; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { _level = Math.Clamp(index, 0, Levels.Length - 1); }

        internal static void ResetState() { _level = ProjectSettings.DefaultQuality; }
    }
}
