// Stand-in for the Unity engine (not Unity's code): AudioListener, the ears of the scene (nothing is heard here).
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour { }
}
