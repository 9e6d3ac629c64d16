// Stand-in for Unity's Instantiate: copies a whole hierarchy. Serialized fields are copied
// (public or [SerializeField] in game code, all but [NonSerialized] in the engine's own types),
// [Serializable] classes, lists and arrays by value, and references to objects inside the copied
// hierarchy point at the copies. Other fields start fresh.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is Material m) return new Material(m);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (Object.IsNull(source)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject root = Build(source, null, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            root.name = source.name + "(Clone)";
            root.transform.position = position ?? source.transform.position;
            root.transform.rotation = rotation ?? source.transform.rotation;
            World.Changed();
            if (!root.isAsset && root.activeInHierarchy) World.Activated(root);
            return original is Component c ? map[c] : root;
        }

        static GameObject Build(GameObject src, Transform parent, Dictionary<object, Object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            dst.activeSelfField = src.activeSelfField;
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null)
            {
                dst.transform.parentField = parent;
                parent.children.Add(dst.transform);
            }
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var t in src.transform.children.ToArray()) Build(t.gameObject, dst.transform, map, pairs);
            return dst;
        }

        static void CopyFields(object from, object to, Dictionary<object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engine && !Serializable(f.FieldType)) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Copy(object value, Dictionary<object, Object> map)
        {
            switch (value)
            {
                // A null value is kept as null. In Unity, a null field of a [Serializable] class
                // type comes back from the copy as a new default instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var x in list) l.Add(Copy(x, map));
                    return l;
            }
            Type t = value.GetType();
            if (t.IsValueType || !t.IsSerializable || t.Namespace == "UnityEngine") return value;
            // The copy takes the value's runtime type; without [SerializeReference], Unity
            // serializes by the field's declared type, so a derived object would come back as the
            // base class.
            object copy = Activator.CreateInstance(t, true);
            CopyFields(value, copy, map);
            return copy;
        }
    }
}
