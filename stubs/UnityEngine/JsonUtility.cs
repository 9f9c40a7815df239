// Stand-in for the Unity engine's JsonUtility (UnityEngine), written for this project: hands on to
// Newtonsoft.Json with Unity's rules (public or [SerializeField] fields of serializable types, no
// properties, no dictionaries, enums as numbers, nulls written as empty values).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new UnityRules(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                serializer.Serialize(w, obj);
            return sw.ToString();
        }

        public static T FromJson<T>(string json)
        {
            using (var r = new JsonTextReader(new StringReader(json ?? "")))
                return serializer.Deserialize<T>(r);
        }

        class UnityRules : DefaultContractResolver
        {
            const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !Cloner.IsEngineType(t); t = t.BaseType)
                    chain.Insert(0, t);
                // Unity's own value types (Vector3, Color...): their fields.
                if (chain.Count == 0 && Cloner.IsEngineType(type) && !typeof(Object).IsAssignableFrom(type))
                    chain.Add(type);
                return chain.SelectMany(t => t.GetFields(Fields)).Where(IsSerializedField).Cast<MemberInfo>().ToList();
            }

            static bool IsSerializedField(FieldInfo f) =>
                !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);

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

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.Ignored = false;
                p.ValueProvider = new NullAsEmpty(p.ValueProvider, ((FieldInfo)member).FieldType);
                return p;
            }

            // Objects are made with their parameterless constructor when they have one, else without any.
            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                var c = base.CreateObjectContract(type);
                c.DefaultCreator = () => Create(type);
                c.DefaultCreatorNonPublic = false;
                return c;
            }

            internal static object Create(Type type) =>
                type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : FormatterServices.GetUninitializedObject(type);
        }

        // Unity never writes null: a null string is "", a null list or array is empty, a null class is a new one.
        class NullAsEmpty : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;
            public NullAsEmpty(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public void SetValue(object target, object value) => inner.SetValue(target, value);
            public object GetValue(object target) => inner.GetValue(target) ?? Empty(type);

            static object Empty(Type t)
            {
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                if (UnityRules.ElementType(t) != null) return Activator.CreateInstance(t);
                if (t.IsClass && UnityRules.IsSerializableType(t) && !Recursive(t, new HashSet<Type>())) return UnityRules.Create(t);
                return null;
            }

            // Whether a class contains itself through its serialized class fields (Unity stops such nesting).
            static bool Recursive(Type t, HashSet<Type> seen)
            {
                if (!seen.Add(t)) return true;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var ft = UnityRules.ElementType(f.FieldType) ?? f.FieldType;
                    if (ft.IsClass && ft != typeof(string) && UnityRules.IsSerializableType(ft) && Recursive(ft, new HashSet<Type>(seen))) return true;
                }
                return false;
            }
        }
    }
}
