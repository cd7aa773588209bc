// Stand-in for the Unity engine (not Unity's code): Animator, its parameters and the state of each layer, whose time advances with the frames.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int _shortNameHash, _fullPathHash;
        internal float _normalizedTime, _length;

        public int shortNameHash { get { return _shortNameHash; } }
        public float normalizedTime { get { return _normalizedTime; } }
        public float length { get { return _length; } }

        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == _shortNameHash || hash == _fullPathHash;
        }
    }

    /// <summary>
    /// There are no controller assets: the host's controller gives a default state, entered when the animator is enabled, and transitions
    /// on bool parameters, taken at once in the frame their condition holds (so IsInTransition is always false). Else a layer is in the
    /// state it was last told to play (none at first). A state lasts as long as the controller's clip of its name (1 second without one).
    /// </summary>
    public sealed class Animator : Behaviour
    {
        sealed class LayerState
        {
            public int ShortHash, FullHash;
            public float NormalizedTime, Length = 1f;
        }

        static readonly Dictionary<int, string> KnownNames = new Dictionary<int, string>();
        static uint[] _crcTable;

        [NonSerialized] readonly Dictionary<int, object> _parameters = new Dictionary<int, object>();
        [NonSerialized] readonly List<LayerState> _layers = new List<LayerState>();

        RuntimeAnimatorController m_Controller;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set
            {
                m_Controller = value;
                if (isActiveAndEnabled) OnEnable();
            }
        }
        public float speed { get; set; } = 1f;

        public static int StringToHash(string name)
        {
            if (_crcTable == null)
            {
                var table = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[i] = c;
                }
                _crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) crc = _crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            int hash = (int)(crc ^ 0xFFFFFFFFu);
            lock (KnownNames) KnownNames[hash] = name ?? "";
            return hash;
        }

        // ---- parameters ----

        public void SetBool(string name, bool value) { _parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { _parameters[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        bool GetBool(int id) { return _parameters.TryGetValue(id, out object v) && v is bool b && b; }

        /// <summary>A trigger stays set until the animator resets (no transition consumes it here).</summary>
        public void SetTrigger(string name) { _parameters[StringToHash(name)] = true; }

        // ---- states ----

        LayerState Layer(int layer)
        {
            if (layer < 0) layer = 0;
            while (_layers.Count <= layer) _layers.Add(new LayerState());
            return _layers[layer];
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int dot = stateName.LastIndexOf('.');
            string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
            string fullPath = dot >= 0 ? stateName : (layer <= 0 ? "Base Layer." : "Layer " + layer + ".") + stateName;
            Enter(Layer(layer), StringToHash(shortName), StringToHash(fullPath), shortName, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string name;
            lock (KnownNames) KnownNames.TryGetValue(stateNameHash, out name);
            if (name != null) { Play(name, layer, normalizedTime); return; }
            Enter(Layer(layer), stateNameHash, stateNameHash, null, normalizedTime);
        }

        void Enter(LayerState state, int shortHash, int fullHash, string shortName, float normalizedTime)
        {
            bool same = state.ShortHash == shortHash;
            state.ShortHash = shortHash;
            state.FullHash = fullHash;
            state.Length = ClipLength(shortName, shortHash);
            if (!float.IsNegativeInfinity(normalizedTime)) state.NormalizedTime = normalizedTime;
            else if (!same) state.NormalizedTime = 0f;
        }

        float ClipLength(string name, int hash)
        {
            AnimationClip[] clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (clips != null)
                foreach (AnimationClip clip in clips)
                    if (clip != null && (clip.name == name || StringToHash(clip.name) == hash) && clip.length > 0f) return clip.length;
            return 1f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState s = Layer(layerIndex);
            return new AnimatorStateInfo { _shortNameHash = s.ShortHash, _fullPathHash = s.FullHash, _normalizedTime = s.NormalizedTime, _length = s.Length };
        }

        public bool IsInTransition(int layerIndex) { return false; }

        internal override void EngineTick()
        {
            if (m_Controller != null && _layers.Count > 0)
                foreach (var t in m_Controller.Transitions)
                    if (t.from == _layers[0].ShortHash && GetBool(t.parameter) == t.value)
                    {
                        Play(t.to, 0);
                        break;
                    }
            foreach (LayerState s in _layers) s.NormalizedTime += Time.deltaTime * speed / s.Length;
        }

        void OnEnable()
        {
            if (m_Controller != null && m_Controller.DefaultState != null) Play(m_Controller.DefaultState, 0);
        }

        // Unity resets an animator when it is disabled: no state played, parameters unset.
        void OnDisable()
        {
            _parameters.Clear();
            _layers.Clear();
        }
    }
}
