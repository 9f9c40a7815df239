// Stand-in for the Unity engine's Component and Behaviour (UnityEngine), written for this project: lookups on the owning GameObject, SendMessage, enabled.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal Component() { }

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        // Only objects that are active in the hierarchy are searched, as in Unity.
        public T[] GetComponentsInParent<T>()
        {
            var list = new List<T>();
            for (var t = transform; t != null; t = t.parentTr)
                if (t.go.activeInHierarchy)
                    foreach (var c in t.go.components) if (c is T found) list.Add(found);
            return list.ToArray();
        }

        // Calls the named method (no arguments) on every script of this object.
        public void SendMessage(string methodName)
        {
            bool received = false;
            foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                var m = Host.FindMethod(mb.GetType(), methodName);
                if (m == null) continue;
                received = true;
                Host.Call(mb, m);
            }
            if (!received) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        internal Behaviour() { }

        // Turning it on or off calls OnEnable/OnDisable while the object is active.
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb) Host.Refresh(mb);
            }
        }
    }
}
