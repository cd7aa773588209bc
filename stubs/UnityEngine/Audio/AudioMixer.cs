// Stand-in for the Unity engine (not Unity's code): AudioMixer with the parameters it exposes, its groups and snapshots (the host builds it; nothing is mixed).
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _exposed = new Dictionary<string, float>();
        internal AudioMixerSnapshot CurrentSnapshot;

        internal AudioMixer(string name, IDictionary<string, float> exposedParameters)
        {
            this.name = name;
            if (exposedParameters != null) foreach (var p in exposedParameters) _exposed[p.Key] = p.Value;
        }

        /// <summary>Sets an exposed parameter; false when the mixer exposes no parameter of that name.</summary>
        public bool SetFloat(string name, float value)
        {
            if (name == null || !_exposed.ContainsKey(name)) return false;
            _exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            value = 0f;
            return name != null && _exposed.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        internal readonly AudioMixer Mixer;

        internal AudioMixerGroup(AudioMixer mixer, string name) { Mixer = mixer; this.name = name; }
    }

    public class AudioMixerSnapshot : Object
    {
        readonly AudioMixer _mixer;

        internal AudioMixerSnapshot(AudioMixer mixer, string name) { _mixer = mixer; this.name = name; }

        /// <summary>Makes this the mixer's current snapshot (at once: nothing is faded here).</summary>
        public void TransitionTo(float timeToReach) { _mixer.CurrentSnapshot = this; }
    }
}
