// Stand-in for UnityEngine.PlayerPrefs (a JSON file under Application.persistentDataPath) and JsonUtility (Newtonsoft.Json
// over the fields Unity's serializer would take: public or [SerializeField], not [NonSerialized], no properties).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        static Dictionary<string, object> Data
        {
            get
            {
                if (data == null) Reload();
                return data;
            }
        }

        // Host: re-reads the file (EngineHost.Reset calls it).
        public static void Reload()
        {
            data = new Dictionary<string, object>();
            string path = FilePath;
            if (!File.Exists(path))
            {
                return;
            }
            foreach (var p in JObject.Parse(File.ReadAllText(path)).Properties())
            {
                data[p.Name] = p.Value.Type switch
                {
                    JTokenType.Integer => (object)(int)(long)p.Value,
                    JTokenType.Float => (float)(double)p.Value,
                    _ => (string)p.Value,
                };
            }
        }

        public static void Save()
        {
            using var sw = new StringWriter();
            using (var w = new JsonTextWriter(sw) { Formatting = Formatting.Indented })
            {
                w.WriteStartObject();
                foreach (var kv in Data)
                {
                    w.WritePropertyName(kv.Key);
                    if (kv.Value is int i) w.WriteValue(i);
                    else if (kv.Value is float f) w.WriteValue(f);
                    else w.WriteValue((string)kv.Value);
                }
                w.WriteEndObject();
            }
            File.WriteAllText(FilePath, sw.ToString());
        }

        static void Put(string key, object value)
        {
            Data[key] = value;
            // Every Set call and DeleteAll write the whole file at once; Unity keeps changes in
            // memory until Save or application quit.
            Save();
        }

        public static void SetInt(string key, int value) => Put(key, value);
        public static void SetFloat(string key, float value) => Put(key, value);
        public static void SetString(string key, string value) => Put(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object o) && o is int v ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out object o) && o is float v ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out object o) && o is string v ? v : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }
    }

    public static class JsonUtility
    {
        sealed class FieldsOnly : DefaultContractResolver
        {
            // Base-type fields first, as Unity writes them.
            protected override List<MemberInfo> GetSerializableMembers(Type t)
            {
                if (t == null || t == typeof(object)) return new List<MemberInfo>();
                List<MemberInfo> list = GetSerializableMembers(t.BaseType);
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => Cloner.Serialized(f, false) && Cloner.SerializableType(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType)));
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json) && objectToOverwrite != null)
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            }
        }
    }
}
