// Stand-in for the Unity engine's GameObject (UnityEngine), written for this project: components, a Transform, active flags, layer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each object's component list with its Transform first, registers every new object with
    /// Host as a root, and has Host refresh scripts as they are attached or as the object's active
    /// state in the hierarchy changes; adding a Transform subtype swaps it in for the old Transform
    /// in the tree.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool active = true;
        internal bool dontDestroyOnLoad;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, typeof(Transform)) { }

        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            tr = (Transform)Activator.CreateInstance(transformType, true);
            Attach(tr);
            Host.Register(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept here, unlike Unity, which accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) Host.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            if (destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.type != null && GetComponent(req.type) == null) AddComponent(req.type);
            if (typeof(Transform).IsAssignableFrom(type)) return ReplaceTransform(type);
            var c = (Component)Activator.CreateInstance(type, true);
            Serialization.FillNulls(c);
            Attach(c);
            if (c is MonoBehaviour mb) Host.Refresh(mb);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Host.behaviours.Add(mb);
        }

        // A RectTransform takes the place of the plain Transform, keeping its place and values.
        Transform ReplaceTransform(Type type)
        {
            if (type.IsInstanceOfType(tr)) return tr;
            var old = tr;
            var nt = (Transform)Activator.CreateInstance(type, true);
            nt.go = this;
            nt.CopyLocalFrom(old);
            nt.parentTr = old.parentTr;
            var sib = old.Siblings();
            sib[sib.IndexOf(old)] = nt;
            nt.children.AddRange(old.children);
            foreach (var ch in nt.children) ch.parentTr = nt;
            old.children.Clear();
            components[components.IndexOf(old)] = nt;
            old.destroyed = true;
            tr = nt;
            return nt;
        }

        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }

        // Only objects that are active in the hierarchy are searched, as in Unity.
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parentTr)
                if (t.go.activeInHierarchy)
                    foreach (var c in t.go.components) if (c is T found) return found;
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var go in Subtree())
                if (includeInactive || go.activeInHierarchy)
                    foreach (var c in go.components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        // This object and all below it, parents before children.
        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in tr.children.ToArray())
                foreach (var go in child.go.Subtree()) yield return go;
        }
    }
}
