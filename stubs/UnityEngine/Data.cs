// Stand-in for Unity: data from files. PlayerPrefs persist to a JSON file under
// Application.persistentDataPath; Resources read the project's Resources folders, copied beside the
// build; JsonUtility serializes fields as Unity does, through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// PlayerPrefs keep one map for each value type, but a key lives in only one of them, because
    /// each Set removes the key from the others. Reads load the JSON file once, on first access,
    /// and nothing reaches the disk until Save. JsonUtility runs Newtonsoft.Json with a resolver
    /// over fields. Resources gives placeholders for art and one cached GameObject for each prefab
    /// path.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }

        static Store store;

        public static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        static void Remove(string key)
        {
            Data.ints.Remove(key); Data.floats.Remove(key); Data.strings.Remove(key);
        }

        public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; }
        public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Remove(key); }
        public static void DeleteAll() { store = new Store(); }
        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented)); }

        /// <summary>Forgets what is in memory; the next read loads the file again (a new run).</summary>
        public static void Reload() { store = null; }
    }

    public static class JsonUtility
    {
        // Public fields and [SerializeField] private ones, as Unity serializes them; enums as ints;
        // types without a parameterless constructor are created without one.
        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly)
                            members.Add(f);
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                {
                    c.OverrideCreator = null;
                    c.CreatorParameters.Clear();
                    c.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                }
                else
                {
                    c.DefaultCreatorNonPublic = true;
                }
                return c;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type) { return JsonConvert.DeserializeObject(json, type, settings); }
    }

    public class TextAsset : Object
    {
        string content = "";
        public TextAsset() { }
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    /// <summary>Art is not in the build: a texture is a blank placeholder named after its asset.</summary>
    public class Texture : Object { }
    public class Texture2D : Texture { }

    /// <summary>A blank placeholder sprite (one world unit square), named after its asset.</summary>
    public sealed class Sprite : Object
    {
        public Texture2D texture;

        internal static Sprite Placeholder(string name)
        {
            return new Sprite { name = name, texture = new Texture2D { name = name } };
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Where the Resources data is copied beside the build.</summary>
        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string FindFile(string path)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Path.GetFileName(path);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == file && !f.EndsWith(".cs") && !f.EndsWith(".meta"));
        }

        static string AssetName(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

        /// <summary>
        /// An untyped Load gives a TextAsset whenever a file matches and a prefab otherwise, where
        /// Unity returns the asset as whatever type it was imported as.
        /// </summary>
        public static Object Load(string path)
        {
            return FindFile(path) != null ? Load(path, typeof(TextAsset)) : Load(path, typeof(GameObject));
        }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(TextAsset))
            {
                string file = FindFile(path);
                return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = AssetName(path) };
            }
            // A sprite or texture comes back for any path, even one with no asset behind it, where
            // Unity returns null for a missing asset.
            if (type == typeof(Sprite)) return Sprite.Placeholder(AssetName(path));
            if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D { name = AssetName(path) };
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                // A missing prefab path still yields an empty GameObject, built once and cached,
                // with PrefabBuilder adding its components, where Unity's Load returns null.
                if (!prefabs.TryGetValue(path, out GameObject prefab))
                {
                    prefab = new GameObject(AssetName(path), null, true);
                    prefabs[path] = prefab;
                    Engine.PrefabBuilder?.Invoke(path, prefab);
                }
                return prefab;
            }
            return null;
        }

        internal static void Reset() { prefabs.Clear(); }
    }
}
