// Stand-in for the Unity engine (not Unity's code): SystemInfo: this machine's own processor, memory, operating system and name as .NET (and Linux's /proc and /sys) give them; the graphics values say that there is no GPU (the Null device).
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine.Rendering;

namespace UnityEngine
{
    /// <summary>
    /// Machine values come from .NET and, on Linux, /proc/cpuinfo and the DMI files under /sys,
    /// falling back to n/a, the process architecture or 0 when missing or unreadable; every
    /// graphics value is a fixed Null-device answer, unlike Unity, which reports the real GPU.
    /// </summary>
    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    public static class SystemInfo
    {
        public const string unsupportedIdentifier = "n/a";

        static string CpuInfo(string key)
        {
            try
            {
                string line = File.Exists("/proc/cpuinfo") ? File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith(key)) : null;
                return line?.Substring(line.IndexOf(':') + 1).Trim();
            }
            catch (IOException) { return null; }
        }

        static string Dmi(string file)
        {
            try { string path = "/sys/devices/virtual/dmi/id/" + file; return File.Exists(path) ? File.ReadAllText(path).Trim() : null; }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { return null; }
        }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return Dmi("product_name") ?? unsupportedIdentifier; } }
        /// <summary>
        /// Fixed at Desktop on any machine, whereas Unity reports the actual kind of device.
        /// </summary>
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string processorType { get { return CpuInfo("model name") ?? RuntimeInformation.ProcessArchitecture.ToString(); } }
        /// <summary>MHz, 0 where the system does not say.</summary>
        public static int processorFrequency { get { return double.TryParse(CpuInfo("cpu MHz"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double mhz) ? (int)mhz : 0; } }
        /// <summary>MB.</summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }

        // no GPU: Unity's Null graphics device
        public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return ""; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0"; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static bool graphicsMultiThreaded { get { return false; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int maxTextureSize { get { return 0; } }
        public static bool supportsComputeShaders { get { return false; } }
        /// <summary>True: Unity made it obsolete and always true.</summary>
        public static bool supportsImageEffects { get { return true; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsRenderTextures { get { return false; } }
        public static bool supportsShadows { get { return false; } }
    }
}
