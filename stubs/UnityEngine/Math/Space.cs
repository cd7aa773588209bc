// Stand-in for the Unity engine (not Unity's code): the space a transform operation works in.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
