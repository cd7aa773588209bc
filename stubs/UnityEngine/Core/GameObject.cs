// Stand-in for the Unity engine (not Unity's code): GameObject, the holder of components, with its active state, layer and tag.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> ComponentList = new List<Component>();
        [NonSerialized] bool _activeSelf = true;
        [NonSerialized] internal Scene OwnScene;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            OwnScene = SceneManager.GetActiveScene();
            bool rect = components.Contains(typeof(RectTransform));
            AttachComponent(rect ? new RectTransform() : new Transform());
            Runtime.Register(this);
            foreach (Type t in components)
                if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform { get { return (Transform)ComponentList[0]; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any number is accepted here, while Unity accepts only layers 0 to 31 and reports other
        /// values as an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted here, while Unity reports a tag that is not defined as an error.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool isStatic { get; set; }
        public Scene scene { get { return transform.root.gameObject.OwnScene; } }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject._activeSelf) return false;
                return !_destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            Runtime.ActiveChanged(this, was);
        }

        internal void SetActiveSilently(bool value) { _activeSelf = value; }

        /// <summary>
        /// This compares the strings without checking the tag, where Unity reports an undefined tag
        /// as an error.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        internal void MoveToScene(Scene scene) { OwnScene = scene; }

        // ---- components ----

        internal void AttachComponent(Component c)
        {
            c.AttachTo(this);
            if (c is Transform && ComponentList.Count > 0 && ComponentList[0] is Transform old)
            {
                ((Transform)c).TakeOver(old);
                ComponentList[0] = c;
                old._destroyed = true;
            }
            else ComponentList.Add(c);
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (componentType == typeof(Transform)) return transform;
            if (componentType == typeof(RectTransform) && transform is RectTransform) return transform;
            var c = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(c);
            Runtime.ComponentAdded(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return ComponentList.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return ComponentList.FirstOrDefault(c => c.GetType().Name == type && !c._destroyed); }

        public Component[] GetComponents(Type type) { return ComponentList.Where(c => type.IsInstanceOfType(c) && !c._destroyed).ToArray(); }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return GetComponentsInChildren(type, includeInactive).FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            CollectInChildren(transform, type, includeInactive, found);
            return found.ToArray();
        }

        static void CollectInChildren(Transform t, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.GetComponents(type));
            foreach (Transform child in t.Children.ToList()) CollectInChildren(child, type, includeInactive, found);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public Component GetComponentInParent(Type type) { return GetComponentsInParent(type).FirstOrDefault(); }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        public Component[] GetComponentsInParent(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents(type));
            return found.ToArray();
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return GetComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public void SendMessage(string methodName, object value = null) { foreach (Component c in ComponentList.ToList()) if (c is MonoBehaviour) Runtime.CallMessage(c, methodName, value == null ? Array.Empty<object>() : new[] { value }); }

        // ---- search ----

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split('/');
                foreach (GameObject root in Runtime.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Runtime.SceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            Runtime.CheckTag(tag);
            return Runtime.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
    }
}
