// Stand-in for the Unity engine (not Unity's code): ParticleSystem, its play state and running time (no particles are simulated or drawn). A system that does not loop stops by itself after its duration.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }

            public float duration { get { return _system.m_Duration; } set { _system.m_Duration = value; } }
            public bool loop { get { return _system.m_Looping; } set { _system.m_Looping = value; } }
        }

        float m_Duration = 5f;
        bool m_Looping = true;
        [NonSerialized] bool _playing, _paused;
        [NonSerialized] float _time;

        public MainModule main { get { return new MainModule(this); } }
        public bool isPlaying { get { return _playing && !_paused; } }
        public bool isPaused { get { return _paused; } }

        ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }; }

        /// <summary>Starts a stopped system from its beginning, resumes a paused one.</summary>
        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (!ps._playing) ps._time = 0f;
                ps._playing = true;
                ps._paused = false;
            }
        }

        public void Stop(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) { ps._playing = ps._paused = false; ps._time = 0f; }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) if (ps._playing) ps._paused = true;
        }

        /// <summary>Removes the particles alive: there are none kept here, so the play state stays as it is.</summary>
        public void Clear(bool withChildren = true) { }

        /// <summary>Fast-forwards by t seconds (from the beginning when restart) and leaves the system paused.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                if (restart || !ps._playing) ps._time = 0f;
                ps._playing = ps._paused = true;
                ps.Advance(t);
            }
        }

        void Advance(float dt)
        {
            _time += dt;
            if (_time < m_Duration) return;
            if (m_Looping) _time = m_Duration > 0f ? _time % m_Duration : 0f;
            else { _playing = _paused = false; _time = 0f; }
        }

        internal override void EngineTick() { if (isPlaying) Advance(Time.deltaTime); }

        // Plays on awake, as a new system does in Unity.
        void OnEnable() { Play(false); }

        void OnDisable() { Stop(false); }
    }
}
