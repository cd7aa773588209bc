// Stand-in for the Unity engine (not Unity's code): a mesh asset (its geometry is not used: nothing is drawn).
namespace UnityEngine
{
    public sealed class Mesh : Object { }
}
