// Stand-in for the Unity engine (not Unity's code): the mouse cursor's visibility, kept.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
