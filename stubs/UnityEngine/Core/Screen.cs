// Stand-in for the Unity engine (not Unity's code): the screen's size and orientation, set by the host.
namespace UnityEngine
{
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        const int DefaultWidth = 1920, DefaultHeight = 1080;

        public static int width { get; private set; } = DefaultWidth;
        public static int height { get; private set; } = DefaultHeight;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        /// <summary>
        /// The new size takes effect at once in this stub. Unity applies a resolution switch only
        /// when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { SetSize(width, height); fullScreen = fullscreen; }
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }

        internal static void SetSize(int w, int h) { width = w; height = h; }

        internal static void Reset() { SetSize(DefaultWidth, DefaultHeight); fullScreen = true; orientation = ScreenOrientation.LandscapeLeft; }
    }
}
