// Stand-in for the Unity engine (not Unity's code): Instantiate's copy of an object. Serialized fields are copied (lists, arrays and serializable classes deeply), and references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldSpace, (Vector3 position, Quaternion rotation)? placement)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                var assetMap = new Dictionary<object, object> { [original] = copy };
                CopyFields(original, copy, assetMap);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject) Runtime.RegisterAsset(copy);
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            Runtime.Silent = true;
            GameObject clone = CreateShell(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            Transform t = clone.transform;
            Transform src = source.transform;
            if (placement.HasValue)
            {
                t.SetParent(parent, false);
                t.position = placement.Value.position;
                t.rotation = placement.Value.rotation;
                t.localScale = src.localScale;
            }
            else
            {
                t.localPosition = src.localPosition; t.localRotation = src.localRotation; t.localScale = src.localScale;
                if (parent != null)
                {
                    if (worldSpace) { t.position = src.position; t.rotation = src.rotation; }
                    t.SetParent(parent, worldSpace);
                }
            }
            Runtime.Silent = false;
            Runtime.ActivateClone(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        /// <summary>The copy's objects and components, not yet woken: the engine wakes them once all fields are in place.</summary>
        static GameObject CreateShell(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { layer = source.layer, tag = source.tag };
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            CopyFields(source.transform, go.transform, map);
            foreach (Component c in source.ComponentList.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.Children)
            {
                GameObject childCopy = CreateShell(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
                Transform ct = childCopy.transform;
                ct.localPosition = child.localPosition; ct.localRotation = child.localRotation; ct.localScale = child.localScale;
            }
            return go;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                object value = CopyValue(f.GetValue(from), map);
                if (value != NotSerialized) f.SetValue(to, value);
            }
        }

        /// <summary>A value of a type that Unity does not serialize: the copy keeps what its own constructor gave it.</summary>
        static readonly object NotSerialized = new object();

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type type = value.GetType();
            // Any struct is copied as it is here, while Unity keeps only primitive, enum, engine
            // and [Serializable] struct fields.
            if (type.IsPrimitive || type.IsEnum || type.IsValueType || value is string) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"))
            {
                // Two fields that share one instance keep sharing its copy here, whereas Unity's
                // serializer, without SerializeReference, gives each field its own copy.
                if (map.TryGetValue(value, out object done)) return done;
                object copy = Activator.CreateInstance(type, true);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return NotSerialized;
        }
    }
}
