// Stand-in for the Unity engine (not Unity's code): the quality levels of the project and the current one. The names are those the game's QualitySettingsManager looks for (the project's QualitySettings.asset is not in src); the level starts at "PC_Default", the desktop's.
using System;

namespace UnityEngine
{
    public static class QualitySettings
    {
        static readonly string[] Levels = { "FallBack", "Android_Low", "Android_Default", "IOS_Default", "PC_Default" };
        const int DefaultLevel = 4;
        static int _level = DefaultLevel;

        public static string[] names { get { return (string[])Levels.Clone(); } }

        public static int GetQualityLevel() { return _level; }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { _level = Math.Clamp(index, 0, Levels.Length - 1); }

        internal static void ResetState() { _level = DefaultLevel; }
    }
}
