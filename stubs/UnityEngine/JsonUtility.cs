// Stand-in for the Unity engine's JsonUtility (UnityEngine), written for this project: hands on to
// Newtonsoft.Json with Unity's rules (public or [SerializeField] fields of serializable types, no
// properties, no dictionaries, enums as numbers, nulls written as empty values).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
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
            protected override List<MemberInfo> GetSerializableMembers(Type type) => Serialization.SerializedFields(type).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.Ignored = false;
                p.ValueProvider = new NullAsEmpty(p.ValueProvider, ((FieldInfo)member).FieldType);
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type type)
            {
                var c = base.CreateObjectContract(type);
                c.DefaultCreator = () => Serialization.Create(type);
                c.DefaultCreatorNonPublic = false;
                return c;
            }
        }

        // Unity never writes null: a null string is "", a null list or array is empty, a null class is a new one.
        class NullAsEmpty : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;
            public NullAsEmpty(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public void SetValue(object target, object value) => inner.SetValue(target, value);
            public object GetValue(object target) => inner.GetValue(target) ?? Empty(type);

            static object Empty(Type t) =>
                t.IsClass && t != typeof(string) && Serialization.ElementType(t) == null && Recursive(t, new HashSet<Type>()) ? null : Serialization.EmptyValue(t);

            // Whether a class contains itself through its serialized class fields (Unity stops such nesting).
            static bool Recursive(Type t, HashSet<Type> seen)
            {
                if (!seen.Add(t)) return true;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var ft = Serialization.ElementType(f.FieldType) ?? f.FieldType;
                    if (ft.IsClass && ft != typeof(string) && Serialization.IsSerializableType(ft) && Recursive(ft, new HashSet<Type>(seen))) return true;
                }
                return false;
            }
        }
    }
}
