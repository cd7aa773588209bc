// Stand-in for the Unity engine (not Unity's code): Material: its shader, render queue, keywords and the values of its properties, kept by property id (names go through Shader.PropertyToID).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Shader _shader;
        int _renderQueue = -1;
        Dictionary<int, object> _values = new Dictionary<int, object>();
        HashSet<string> _keywords = new HashSet<string>();

        public Material(Shader shader) { _shader = shader; }

        /// <summary>A copy of the material: shader, name, render queue, keywords and every property value.</summary>
        public Material(Material source)
        {
            _shader = source._shader;
            _renderQueue = source._renderQueue;
            _values = new Dictionary<int, object>(source._values);
            _keywords = new HashSet<string>(source._keywords);
            name = source.name;
        }

        public Shader shader { get { return _shader; } set { _shader = value; } }
        /// <summary>-1 until set: the shader's own queue (Geometry, 2000).</summary>
        public int renderQueue { get { return _renderQueue < 0 ? 2000 : _renderQueue; } set { _renderQueue = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>True when the material holds a value for the property (shader code is not read, so a material has the properties that were given values).</summary>
        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int nameID) { return _values.ContainsKey(nameID); }

        public void EnableKeyword(string keyword) { _keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { _keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return _keywords.Contains(keyword); }

        T Get<T>(int id) { return _values.TryGetValue(id, out object v) && v is T t ? t : default; }

        public void SetFloat(string name, float value) { _values[Shader.PropertyToID(name)] = value; }
        public void SetFloat(int nameID, float value) { _values[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int nameID) { return _values.TryGetValue(nameID, out object v) && v is int i ? i : Get<float>(nameID); }

        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }

        public void SetColor(string name, Color value) { _values[Shader.PropertyToID(name)] = value; }
        public void SetColor(int nameID, Color value) { _values[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int nameID) { return _values.TryGetValue(nameID, out object v) && v is Vector4 q ? new Color(q.x, q.y, q.z, q.w) : Get<Color>(nameID); }

        public void SetVector(string name, Vector4 value) { _values[Shader.PropertyToID(name)] = value; }
        public void SetVector(int nameID, Vector4 value) { _values[nameID] = value; }
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }
        public Vector4 GetVector(int nameID) { return _values.TryGetValue(nameID, out object v) && v is Color c ? new Vector4(c.r, c.g, c.b, c.a) : Get<Vector4>(nameID); }

        public void SetTexture(string name, Texture value) { _values[Shader.PropertyToID(name)] = value; }
        public void SetTexture(int nameID, Texture value) { _values[nameID] = value; }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int nameID) { return Get<Texture>(nameID); }
    }
}
