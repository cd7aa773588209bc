// Stand-in for the Unity engine (not Unity's code): TMP_FontAsset, a TextMesh Pro font (an asset known by its name).
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }
}
