// Stand-in for the Unity engine's serialization rules (UnityEngine), written for this project: which
// fields Unity saves (used by JsonUtility) and the non-null values it gives them (used by AddComponent,
// as a component built by Unity's serializer never has a null string, list, array or serializable class).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    static class Serialization
    {
        const BindingFlags DeclaredFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 10; // Unity's nesting limit for serializable classes

        internal static bool IsEngineType(Type t) => t.Namespace != null && (t.Namespace == "UnityEngine" || t.Namespace.StartsWith("UnityEngine."));

        // Saved fields, base classes first; the engine's own classes contribute none, except its value types (Vector3...).
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type) => SavedFields(type).Where(f => !IsObjectList(f.FieldType)).ToArray();

        static FieldInfo[] SavedFields(Type type)
        {
            lock (cache)
                if (cache.TryGetValue(type, out var known)) return known;
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !IsEngineType(t); t = t.BaseType)
                chain.Insert(0, t);
            if (chain.Count == 0 && IsEngineType(type) && !typeof(Object).IsAssignableFrom(type)) chain.Add(type);
            var fields = chain.SelectMany(t => t.GetFields(DeclaredFields)).Where(IsSerializedField).ToArray();
            lock (cache) cache[type] = fields;
            return fields;
        }

        static bool IsSerializedField(FieldInfo f) =>
            !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
            && (IsSerializableType(f.FieldType) || IsObjectList(f.FieldType));

        // Lists and arrays of engine objects: Unity saves them as references, which JSON here leaves out.
        static bool IsObjectList(Type t) => ElementType(t) != null && typeof(Object).IsAssignableFrom(ElementType(t));

        // Primitives, strings, enums, [Serializable] classes and structs, and one-level lists/arrays of them.
        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            var elem = ElementType(t);
            if (elem != null) return ElementType(elem) == null && IsSerializableType(elem);
            if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition || typeof(Object).IsAssignableFrom(t)) return false;
            if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static Type ElementType(Type t) =>
            t.IsArray ? (t.GetArrayRank() == 1 ? t.GetElementType() : null)
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        // With its parameterless constructor when it has one, else without any.
        internal static object Create(Type type) =>
            type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : FormatterServices.GetUninitializedObject(type);

        // "" for a string, empty for a list or array, a new (filled) object for a serializable class.
        internal static object EmptyValue(Type t, int depth = 0)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (ElementType(t) != null) return Activator.CreateInstance(t);
            if (!t.IsClass || !IsSerializableType(t) || depth >= MaxDepth) return null;
            var obj = Create(t);
            FillNulls(obj, depth + 1);
            return obj;
        }

        // Gives every saved field that is null its empty value, down through serializable classes.
        internal static void FillNulls(object obj, int depth = 0)
        {
            foreach (var f in SavedFields(obj.GetType()))
            {
                if (f.FieldType.IsValueType) continue;
                var v = f.GetValue(obj);
                if (v == null) f.SetValue(obj, EmptyValue(f.FieldType, depth));
                else if (f.FieldType.IsClass && ElementType(f.FieldType) == null && f.FieldType != typeof(string) && depth < MaxDepth) FillNulls(v, depth + 1);
            }
        }
    }
}
