// Stand-in for the Unity engine (not Unity's code): RuntimeAnimatorController, the controller an Animator runs; here it holds its clips, its default state and its transitions on bool parameters (the host builds it).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        AnimationClip[] m_AnimationClips = new AnimationClip[0];
        internal string DefaultState;
        internal readonly List<(int from, string to, int parameter, bool value)> Transitions = new List<(int, string, int, bool)>();

        protected RuntimeAnimatorController() { }

        internal RuntimeAnimatorController(string name, AnimationClip[] clips)
        {
            this.name = name;
            m_AnimationClips = clips ?? new AnimationClip[0];
        }

        public AnimationClip[] animationClips { get { return (AnimationClip[])m_AnimationClips.Clone(); } }
    }
}
