// Stand-in for the Unity engine (not Unity's code): a mask of layers, with the project's layer names (ProjectSettings/TagManager.asset).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : ProjectSettings.Layers.IndexOf(layerName); }

        public static string LayerToName(int layer) { return layer < 0 || layer > 31 ? "" : ProjectSettings.Layers[layer]; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            // A null layerNames array throws NullReferenceException here in this stub, while Unity
            // checks the argument first and throws ArgumentNullException.
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
