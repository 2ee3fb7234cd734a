// Stand-in for Unity's JSON serializer (UnityEngine.JsonUtility), handed on to Newtonsoft.Json with Unity's field rules.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Both directions use one set of Newtonsoft settings: reading replaces existing objects and
    /// collections instead of filling them, ignores unknown members and keeps date-like strings as
    /// text, and writing skips reference loops. The resolver turns each field that passes the field
    /// rules into a member named after the field. It walks base classes first, so a derived field
    /// replaces a base field of the same name, and it stops at engine object types. Classes without
    /// a parameterless constructor are created without running any constructor. JSON errors from
    /// Newtonsoft come back as ArgumentException.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var serializer = JsonSerializer.Create(settings);
            using var text = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using var writer = new JsonTextWriter(text) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 };
            serializer.Serialize(writer, obj, obj.GetType());
            return text.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrWhiteSpace(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            try { return JsonConvert.DeserializeObject(json, type, settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrWhiteSpace(json)) return;
            try { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        // Unity's rules: fields only (public, or non-public with [SerializeField]); no [NonSerialized], static, readonly,
        // properties, dictionaries or engine objects; nested values only of [Serializable] types and Unity structs.
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            private static readonly Assembly engine = typeof(Object).Assembly;

            protected override JsonContract CreateContract(Type objectType)
            {
                if (IsComposite(objectType) || typeof(Object).IsAssignableFrom(objectType)) return CreateObjectContract(objectType);
                return base.CreateContract(objectType);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    contract.DefaultCreatorNonPublic = false;
                }
                return contract;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(ValueType) && (t.Assembly != engine || !typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
                    chain.Insert(0, t);
                var result = new List<JsonProperty>();
                foreach (var t in chain)
                {
                    foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!IsSerializedField(field)) continue;
                        var property = CreateProperty(field, MemberSerialization.Fields);
                        property.PropertyName = field.Name;
                        property.Readable = true;
                        property.Writable = true;
                        property.Ignored = false;
                        result.RemoveAll(p => p.PropertyName == field.Name);
                        result.Add(property);
                    }
                }
                return result;
            }

            private static bool IsSerializedField(FieldInfo field)
            {
                if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false)) return false;
                if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) return false;
                return IsSerializableType(field.FieldType, true);
            }

            private static bool IsSerializableType(Type type, bool allowCollection)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return type != typeof(IntPtr) && type != typeof(UIntPtr);
                if (allowCollection && type.IsArray && type.GetArrayRank() == 1) return IsSerializableType(type.GetElementType(), false);
                if (allowCollection && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(type.GetGenericArguments()[0], false);
                return IsComposite(type);
            }

            private static bool IsComposite(Type type)
            {
                if (type.IsPrimitive || type.IsEnum || type.IsArray || type.IsInterface || type.IsAbstract || type.IsPointer || type.ContainsGenericParameters) return false;
                if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)) return false;
                if (type.Assembly == engine) return type.IsValueType;
                if (type.Assembly == typeof(object).Assembly || (type.Namespace ?? "").StartsWith("System")) return false;
                return type.IsDefined(typeof(SerializableAttribute), false);
            }
        }
    }
}
