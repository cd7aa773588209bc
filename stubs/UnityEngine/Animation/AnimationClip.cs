// Stand-in for the Unity engine (not Unity's code): AnimationClip, an animation asset of a given length (the host gives it its length: there are no curves here).
namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        float m_Length;

        public AnimationClip() { }

        internal AnimationClip(string name, float length)
        {
            this.name = name;
            m_Length = length;
        }

        public float length { get { return m_Length; } }
    }
}
