// Stand-in for the Unity engine (not Unity's code): namespaces that scripts import with nothing more used from them than one type each (a namespace exists for another assembly only through a type in it).
namespace UnityEngine.Assertions
{
    public static class Assert { }
}

namespace UnityEngine.PlayerLoop
{
    public struct Initialization { }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}
