// Stand-in for the Unity engine (not Unity's code): AudioSource, which plays its clip for the clip's length at its pitch (in real time, as audio ignores the time scale) and reports that state; nothing is heard.
using System;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [NonSerialized] bool _playing, _paused;
        [NonSerialized] float _time;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying { get { return _playing && !_paused; } }

        public float time
        {
            get { return _time; }
            set { _time = Mathf.Clamp(value, 0f, clip != null ? clip.length : 0f); }
        }

        /// <summary>Plays the clip from its beginning (nothing without a clip).</summary>
        public void Play()
        {
            if (clip == null) return;
            _playing = true;
            _paused = false;
            _time = 0f;
        }

        public void Stop()
        {
            _playing = _paused = false;
            _time = 0f;
        }

        public void Pause() { if (_playing) _paused = true; }
        public void UnPause() { _paused = false; }

        internal override void EngineTick()
        {
            if (!isPlaying) return;
            if (clip == null) { Stop(); return; }
            _time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
            if (_time < clip.length) return;
            if (loop && clip.length > 0f) _time %= clip.length;
            else Stop();
        }

        void OnEnable() { if (playOnAwake) Play(); }

        void OnDisable() { Stop(); }
    }
}
