// Stand-in for the Unity engine (not Unity's code): AudioClip, a sound asset of a given length (the host makes it: there is no sample data here).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float m_Length;

        internal AudioClip(string name, float length)
        {
            this.name = name;
            m_Length = length;
        }

        public float length { get { return m_Length; } }
    }
}
