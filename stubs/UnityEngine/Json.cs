// Stand-in for the Unity engine: JsonUtility with Unity's field rules (on Newtonsoft.Json) and
// PlayerPrefs kept in a JSON file
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Public and [SerializeField] fields only (no properties, no [NonSerialized]), names as
        // declared, Newtonsoft attributes ignored.
        sealed class UnityFields : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var list = new List<JsonProperty>();
                var seen = new HashSet<string>();
                for (var k = type; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour) && k != typeof(MonoBehaviour) && k != typeof(ScriptableObject); k = k.BaseType)
                    foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))) continue;
                        if (f.IsInitOnly && !f.DeclaringType.IsValueType) continue;
                        if (!Supported(f.FieldType)) continue;
                        var name = f.Name; int i = name.IndexOf('>'); if (name.StartsWith("<") && i > 0) name = name.Substring(1, i - 1);
                        if (!seen.Add(name)) continue;
                        var p = base.CreateProperty(f, memberSerialization);
                        p.PropertyName = name; p.Readable = p.Writable = true; p.Ignored = false; p.Converter = null;
                        p.NullValueHandling = null; p.DefaultValueHandling = null; p.Required = Required.Default;
                        list.Add(p);
                    }
                return list;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                c.OverrideCreator = null;
                if (!objectType.IsAbstract && !objectType.IsInterface) c.DefaultCreator = () => Placeholders.New(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    c.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    c.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return c;
            }
            static bool Supported(Type t)
            {
                if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
                return Element(t);
            }
            static bool Element(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || (t.IsValueType && !t.IsGenericType && t.Namespace?.StartsWith("System") != true)
                || Placeholders.IsSerializableClass(t) || (t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true);
        }

        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFields(), ObjectCreationHandling = ObjectCreationHandling.Replace, MissingMemberHandling = MissingMemberHandling.Ignore,
            DateParseHandling = DateParseHandling.None, ReferenceLoopHandling = ReferenceLoopHandling.Ignore, TypeNameHandling = TypeNameHandling.None,
        };
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            object o;
            try { o = JsonConvert.DeserializeObject(json, type, s_settings) ?? Placeholders.New(type); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            if (!type.IsValueType) Placeholders.Normalize(o);
            return o;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            try { JsonConvert.PopulateObject(json, objectToOverwrite, s_settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
            Placeholders.Normalize(objectToOverwrite);
        }
    }

    /// <summary>
    /// PlayerPrefs in PlayerPrefs.json under Application.persistentDataPath, written on each
    /// change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string s_file;
        static Dictionary<string, object> Values { get { if (s_values == null) Reload(); return s_values; } }

        internal static void Reload()
        {
            s_file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            s_values = new Dictionary<string, object>();
            if (!File.Exists(s_file)) return;
            try
            {
                foreach (var kv in JObject.Parse(File.ReadAllText(s_file)))
                    switch (kv.Value.Type)
                    {
                        case JTokenType.Integer: s_values[kv.Key] = (int)(long)kv.Value; break;
                        case JTokenType.Float: s_values[kv.Key] = (float)(double)kv.Value; break;
                        case JTokenType.String: s_values[kv.Key] = (string)kv.Value; break;
                    }
            }
            catch (Exception e) { Debug.LogWarning($"PlayerPrefs: could not read {s_file}: {e.Message}"); }
        }
        static void Write()
        {
            var o = new JObject();
            foreach (var kv in s_values) o[kv.Key] = kv.Value switch { int i => new JValue(i), float f => new JValue(f), _ => new JValue((string)kv.Value) };
            Directory.CreateDirectory(Path.GetDirectoryName(s_file));
            File.WriteAllText(s_file, o.ToString());
        }
        /// <summary>
        /// Each SetInt or SetString rewrites the whole JSON file at once, and so does a DeleteKey
        /// that removes a key, whereas Unity's PlayerPrefs keeps changes in memory until Save is
        /// called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Write(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
        public static void Save() { if (s_values != null) Write(); }
    }
}
