// Stand-in for the Unity engine's Object (UnityEngine), written for this project: name, null-equality of destroyed objects, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        internal Object() { }

        public virtual string name { get => objectName; set => objectName = value; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static implicit operator bool(Object o) => Alive(o);

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null)) return !Alive(b);
            if (ReferenceEquals(b, null)) return !Alive(a);
            return false;
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => $"{name} ({GetType().FullName})";

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Host.QueueDestroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() => Host.FindLive<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() => Host.FindLive<T>().ToArray();

        public static T Instantiate<T>(T original) where T : Object => Cloner.Instantiate(original);

        // Copy of a plain asset (material, texture...); overridden where state needs a deep copy.
        internal virtual Object CloneAsset() => (Object)MemberwiseClone();
    }
}
