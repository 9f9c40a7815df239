// Stand-in for the Unity engine's Object.Instantiate copying (UnityEngine), written for this project:
// clones a GameObject hierarchy with its components, copies field values and points references into
// the cloned hierarchy at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        class ByReference : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) => ReferenceEquals(a, b);
            public int GetHashCode(object o) => RuntimeHelpers.GetHashCode(o);
        }

        internal static T Instantiate<T>(T original) where T : Object
        {
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.go;
            if (srcGo == null)
            {
                var copy = original.CloneAsset();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }

            var map = new Dictionary<object, object>(new ByReference());
            var pairs = new List<(Component from, Component to)>();
            var root = Build(srcGo, map, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            root.name = srcGo.name + "(Clone)";
            root.tr.position = srcGo.tr.position;
            root.tr.rotation = srcGo.tr.rotation;
            if (root.activeInHierarchy) Host.RefreshTree(root);
            return (T)map[original];
        }

        // The new objects and components, without Awake yet.
        static GameObject Build(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.tr.GetType()) { layer = src.layer };
            go.active = src.active;
            map[src] = go;
            map[src.tr] = go.tr;
            go.tr.CopyLocalFrom(src.tr);
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (var child in src.tr.children)
            {
                var nchild = Build(child.go, map, pairs);
                nchild.tr.SetParent(go.tr);
                nchild.tr.CopyLocalFrom(child);
            }
            return go;
        }

        // Fields of the component's own classes (not the engine's bookkeeping); enabled too.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
            // Private fields without SerializeField, and NonSerialized ones, are copied here as
            // well, whereas Unity's Instantiate carries over only the fields it serializes.
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        var v = Copy(f.GetValue(from), map, out bool shared);
                        // A shared value (a dictionary, a plain object...) gives way to one the clone made itself.
                        if (!shared || f.GetValue(to) == null) f.SetValue(to, v);
                    }
        }

        static object Copy(object v, Dictionary<object, object> map) => Copy(v, map, out _);

        static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType)
                if (t == typeof(Events.UnityEvent) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Events.UnityEvent<>)) return true;
            return false;
        }

        // Engine objects map to their clones (or stay); lists, arrays and the project's serializable
        // classes and structs are copied deeply; anything else is shared.
        static object Copy(object v, Dictionary<object, object> map, out bool shared)
        {
            shared = false;
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
            if (IsUnityEvent(t)) return Activator.CreateInstance(t, true); // runtime listeners are not copied
            // A serializable object reached twice through the hierarchy yields one shared copy
            // here, whereas Unity serializes such objects by value, so each field gets a copy of
            // its own.
            if (!t.IsValueType && map.TryGetValue(v, out var done)) return done;
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                map[v] = na;
                if (!t.GetElementType().IsPrimitive)
                    for (int i = 0; i < na.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var item in (IList)v) nl.Add(Copy(item, map));
                return nl;
            }
            bool ours = !t.Assembly.Equals(typeof(object).Assembly) && !(t.Namespace ?? "").StartsWith("System");
            // When the clone leaves a dictionary or a non-serializable class field null, this stub
            // hands it the original's instance, whereas Unity does not serialize these and the
            // clone keeps its own value.
            if (!ours || !(t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false))) { shared = true; return v; }
            var copy = FormatterServices.GetUninitializedObject(t);
            if (!t.IsValueType) map[v] = copy;
            for (var bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
                foreach (var f in bt.GetFields(Fields))
                    f.SetValue(copy, Copy(f.GetValue(v), map));
            return copy;
        }
    }
}
