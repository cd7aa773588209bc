// Stand-in for the Unity engine (not Unity's code): the running application: paths, platform, language, log events, URLs.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        static string _persistentDataPath;

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    // This uses one fixed folder under local application data, whereas Unity
                    // builds the path from the company and product names.
                    _persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-standin");
                    Directory.CreateDirectory(_persistentDataPath);
                }
                return _persistentDataPath;
            }
            internal set { _persistentDataPath = value; Directory.CreateDirectory(value); }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        /// <summary>This machine's platform, unless the host runs the game as on another one.</summary>
        public static RuntimePlatform platform { get { return PlatformOverride ?? (OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer); } }
        internal static RuntimePlatform? PlatformOverride;
        /// <summary>
        /// This is always "1.0" here, while Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0"; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                while (!c.IsNeutralCulture && !c.Parent.Equals(CultureInfo.InvariantCulture) && !c.Parent.Equals(c)) c = c.Parent;
                return Enum.TryParse(c.EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// This only records the URL, where Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { Host.OpenedURL = url; }

        public static void Quit() { Host.QuitRequested = true; }

        /// <summary>No advertising service on this machine: there is no identifier to give.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod) { return false; }
    }
}
