// Stand-in for the Unity engine (not Unity's code): the engine's player loop: life-cycle messages, coroutines, Invoke, deferred Destroy and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Runtime
    {
        static readonly List<GameObject> Objects = new List<GameObject>();
        static readonly List<Object> Assets = new List<Object>();
        static readonly List<Component> Components = new List<Component>();
        static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float time)> PendingDestroys = new List<(Object, float)>();
        static readonly List<Invocation> Invocations = new List<Invocation>();
        static readonly Dictionary<(Type, string, int), MethodInfo> MessageCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<AsyncOperation> SceneLoads = new List<AsyncOperation>();

        sealed class Invocation { public MonoBehaviour Owner; public string Method; public float Time; public float Repeat; }

        internal static IEnumerable<GameObject> SceneObjects() { return Objects.Where(o => !o._destroyed).ToList(); }
        internal static IEnumerable<Object> LiveAssets() { return Assets.Where(o => !o._destroyed).ToList(); }

        internal static void Register(GameObject go) { Objects.Add(go); }
        internal static void RegisterAsset(Object asset) { Assets.Add(asset); }

        internal static void CheckTag(string tag)
        {
            if (!ProjectSettings.Tags.Contains(tag)) throw new UnityException("Tag: " + tag + " is not defined.");
        }

        // ---- messages ----

        internal static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (MessageCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            MessageCache[key] = found;
            return found;
        }

        internal static object CallMessage(Object target, string name, params object[] args)
        {
            MethodInfo m = FindMessage(target.GetType(), name, args.Length);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartCoroutine(mb, routine, name);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // ---- life cycle ----

        internal static void ComponentAdded(Component c)
        {
            Components.Add(c);
            if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c.Awoken)
            {
                c.Awoken = true;
                CallMessage(c, "Awake");
            }
            if (!c._destroyed && (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy) CallMessage(c, "OnEnable");
        }

        static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.Children.ToList())
                foreach (GameObject g in Subtree(child.gameObject)) yield return g;
        }

        /// <summary>Set while Instantiate builds a copy: its objects get no messages until all its fields are in place.</summary>
        internal static bool Silent;

        internal static void ActivateClone(GameObject root)
        {
            List<GameObject> all = Subtree(root).ToList();
            foreach (GameObject g in all) Components.AddRange(g.ComponentList.Skip(1));
            foreach (GameObject g in all)
                if (g.activeInHierarchy)
                    foreach (Component c in g.ComponentList.Skip(1).ToList()) Wake(c);
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (Silent) return;
            bool isActive = go.activeInHierarchy;
            if (isActive == wasActive) return;
            foreach (GameObject g in Subtree(go).ToList())
            {
                if (g.activeInHierarchy != isActive) continue;
                foreach (Component c in g.ComponentList.ToList())
                {
                    if (isActive) Wake(c);
                    else
                    {
                        if (!(c is Behaviour b) || b.enabled) CallMessage(c, "OnDisable");
                        if (c is MonoBehaviour mb) StopCoroutines(mb, co => true);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (Silent) return;
            if (!b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else CallMessage(b, "OnDisable");
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay) { PendingDestroys.Add((obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.Children.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.ComponentList.AsEnumerable().Reverse().ToList()) DestroyComponent(c, active);
                go.transform.parent?.Children.Remove(go.transform);
                go._destroyed = true;
                Objects.Remove(go);
            }
            else if (obj is Component c)
            {
                // In this stub, a Transform passed here takes its whole GameObject with it. Unity
                // logs an error instead and leaves the Transform in place, since a Transform can't
                // be destroyed on its own.
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.ComponentList.Remove(c);
            }
            else
            {
                obj._destroyed = true;
                Assets.Remove(obj);
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (active && (!(c is Behaviour b) || b.enabled)) CallMessage(c, "OnDisable");
            if (c.Awoken) CallMessage(c, "OnDestroy");
            if (c is MonoBehaviour mb) { StopCoroutines(mb, co => true); CancelInvoke(mb, null); }
            c._destroyed = true;
            Components.Remove(c);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            co.Stack.Push(routine);
            Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine co in Coroutines.Where(c => c.Owner == (object)owner && which(c)).ToList())
            {
                co.Done = true;
                Coroutines.Remove(co);
            }
        }

        static void Advance(Coroutine co)
        {
            co.WaitingOn = null;
            while (co.Stack.Count > 0)
            {
                IEnumerator top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; co.Stack.Clear(); break; }
                if (co.Done) return;
                if (!more) { co.Stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { co.Stack.Push(nested); continue; }
                co.WaitingOn = current;
                co.ResumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds w) co.ResumeTime = Time.time + w.Seconds;
                if (current is WaitForSecondsRealtime r) co.ResumeTime = Time.realtimeSinceStartup + r.Seconds;
                return;
            }
            co.Done = true;
            Coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.WaitingOn;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is WaitForSeconds) return Time.time >= co.ResumeTime;
            if (w is WaitForSecondsRealtime) return Time.realtimeSinceStartup >= co.ResumeTime;
            if (w is Coroutine other) return other.Done;
            if (w is AsyncOperation op) return op.isDone;
            return Time.frameCount >= co.ResumeFrame;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in Coroutines.ToList())
            {
                if (co.Done || !Coroutines.Contains(co)) continue;
                if (co.Owner._destroyed || !co.Owner.gameObject.activeInHierarchy) { co.Done = true; Coroutines.Remove(co); continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            Invocations.Add(new Invocation { Owner = owner, Method = method, Time = Time.time + delay, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            Invocations.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method) { return Invocations.Any(i => i.Owner == (object)owner && i.Method == method); }

        static void RunInvocations()
        {
            foreach (Invocation inv in Invocations.Where(i => Time.time >= i.Time).ToList())
            {
                if (inv.Repeat > 0) inv.Time += inv.Repeat; else Invocations.Remove(inv);
                if (!inv.Owner._destroyed) CallMessage(inv.Owner, inv.Method);
            }
        }

        // ---- the frame ----

        static bool IsRunning(Component c) { return !c._destroyed && c.Awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled); }

        static IEnumerable<Component> Running() { return Components.Where(IsRunning).ToList(); }

        /// <summary>Calls a message on every started component, skipping one that an earlier call in this pass stopped.</summary>
        static void Each(string message)
        {
            foreach (Component c in Running())
                if (c.Started && IsRunning(c)) CallMessage(c, message);
        }

        internal static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            Input.BeginFrame();
            foreach (Component c in Running())
            {
                if (c.Started || c._destroyed) continue;
                c.Started = true;
                CallMessage(c, "Start");
            }
            // In this stub, FixedUpdate runs exactly once per frame whatever deltaTime and
            // Time.fixedDeltaTime are, and Time.deltaTime inside it stays the frame's step. Unity
            // runs it zero or more times per frame to keep a fixed step, and reports
            // fixedDeltaTime as deltaTime during it.
            Each("FixedUpdate");
            Each("Update");
            ResumeCoroutines(false);
            RunInvocations();
            foreach (Component c in Running()) c.EngineTick();
            Each("LateUpdate");
            ResumeCoroutines(true);
            foreach (var d in PendingDestroys.Where(d => Time.time >= d.time).ToList())
            {
                PendingDestroys.Remove(d);
                DestroyNow(d.obj);
            }
            SceneManager.ProcessLoads();
        }

        /// <summary>Unloads what a scene change unloads: every object that is not under DontDestroyOnLoad.</summary>
        internal static void UnloadSceneObjects()
        {
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && g.scene != Scene.DontDestroyOnLoadScene).ToList())
                DestroyNow(go);
        }

        /// <summary>Ends the run: every object, asset, coroutine and pending call is dropped (the host's reset between runs).</summary>
        internal static void Clear()
        {
            foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            foreach (Object a in LiveAssets()) DestroyNow(a);
            Objects.Clear(); Components.Clear(); Coroutines.Clear(); PendingDestroys.Clear(); Invocations.Clear(); SceneLoads.Clear();
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
