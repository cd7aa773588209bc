// Stand-in for the Unity engine (not Unity's code): RuntimeAnimatorController, the controller an Animator runs; here it only holds its clips (the host builds it).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        AnimationClip[] m_AnimationClips = new AnimationClip[0];

        protected RuntimeAnimatorController() { }

        internal RuntimeAnimatorController(string name, AnimationClip[] clips)
        {
            this.name = name;
            m_AnimationClips = clips ?? new AnimationClip[0];
        }

        public AnimationClip[] animationClips { get { return (AnimationClip[])m_AnimationClips.Clone(); } }
    }
}
