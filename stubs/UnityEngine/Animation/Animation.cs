// Stand-in for the Unity engine (not Unity's code): the legacy Animation component, which plays its named clips once, each for its length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour
    {
        List<string> m_Names = new List<string>();
        List<AnimationClip> m_Clips = new List<AnimationClip>();
        [NonSerialized] string _playing;
        [NonSerialized] float _time, _length;

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;

        public bool isPlaying { get { return _playing != null; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            int i = m_Names.IndexOf(newName);
            if (i >= 0) { m_Names.RemoveAt(i); m_Clips.RemoveAt(i); }
            m_Names.Add(newName);
            m_Clips.Add(clip);
        }

        AnimationClip Find(string name)
        {
            int i = m_Names.IndexOf(name);
            if (i >= 0) return m_Clips[i];
            return clip != null && clip.name == name ? clip : null;
        }

        /// <summary>Stops any other clip; the named one starts from its beginning unless it is already playing.</summary>
        public bool Play(string animation)
        {
            AnimationClip found = Find(animation);
            if (found == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            if (_playing != animation) _time = 0f;
            _playing = animation;
            _length = found.length;
            return true;
        }

        public void Stop()
        {
            _playing = null;
            _time = 0f;
        }

        internal override void EngineTick()
        {
            if (_playing == null) return;
            _time += Time.deltaTime;
            // Here the clip stops once its length has passed, whatever its wrap mode; in Unity a
            // looping clip keeps playing.
            if (_time >= _length) Stop();
        }

        void OnEnable() { if (playAutomatically && clip != null && _playing == null) Play(clip.name); }

        void OnDisable() { Stop(); }
    }
}
