// Stands in for the Unity engine (UnityEngine.Resources and the asset types it gives). Text assets
// are read from <app folder>/Resources/<path>.txt (.bytes, .json); a prefab is a template
// GameObject carrying the MonoBehaviour named by the path's last segment, when such a class exists;
// other assets (sprites, fonts, sounds …) are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();
        static readonly List<KeyValuePair<string, Type>> s_assetTypes = new List<KeyValuePair<string, Type>>();
        static readonly Dictionary<string, Action<GameObject>> s_prefabBuilds = new Dictionary<string, Action<GameObject>>();
        static readonly string[] s_textExtensions = { ".txt", ".bytes", ".json" };

        // What an untyped Load(path) gives for paths that start with the prefix (e.g. "Spine/" ->
        // SkeletonDataAsset); without a rule it is a text asset when its file exists, else a prefab.
        public static void SetAssetType(string pathPrefix, Type type)
        {
            s_assetTypes.Insert(0, new KeyValuePair<string, Type>(pathPrefix, type));
        }

        // What a prefab holds besides the script its name gives (children the code finds by name …):
        // build runs on the template before its placeholders are filled. Kept across EngineLoop.Reset.
        public static void RegisterPrefab(string path, Action<GameObject> build) { s_prefabBuilds[path] = build; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            if (type == typeof(Object)) type = UntypedAssetType(path);
            if (s_cache.TryGetValue((path, type), out Object cached) && !Object.IsNull(cached)) return cached;
            Object asset;
            if (type == typeof(TextAsset)) asset = LoadText(path);
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) asset = LoadPrefab(path, type);
            else asset = Blank(type, LastSegment(path));
            if (asset != null) s_cache[(path, type)] = asset;
            return asset;
        }

        // A folder of sprites (or other assets): DefaultArrayLength blanks; text files when T is TextAsset.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            foreach (Object o in LoadAll(path, typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string dir = Path.Combine(Root, path);
                List<Object> texts = new List<Object>();
                if (Directory.Exists(dir))
                    foreach (string file in Directory.GetFiles(dir))
                        if (Array.IndexOf(s_textExtensions, Path.GetExtension(file)) >= 0)
                            texts.Add(Load(path.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(file), typeof(TextAsset)));
                if (type == typeof(TextAsset) || texts.Count > 0) return texts.ToArray();
                type = typeof(Sprite);
            }
            Object[] all = new Object[PlaceholderSettings.DefaultArrayLength];
            for (int i = 0; i < all.Length; i++) all[i] = Load(path + "_" + i, type);
            return all;
        }

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string LastSegment(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

        static Type UntypedAssetType(string path)
        {
            foreach (KeyValuePair<string, Type> rule in s_assetTypes)
                if (path.StartsWith(rule.Key, StringComparison.Ordinal)) return rule.Value;
            if (s_prefabBuilds.ContainsKey(path)) return typeof(GameObject);
            return TextFile(path) != null ? typeof(TextAsset) : typeof(GameObject);
        }

        static string TextFile(string path)
        {
            foreach (string ext in s_textExtensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (File.Exists(file)) return file;
            }
            return null;
        }

        static TextAsset LoadText(string path)
        {
            string file = TextFile(path);
            if (file == null) return null;
            return new TextAsset(File.ReadAllBytes(file)) { name = LastSegment(path) };
        }

        // An inactive template: in no scene, no lifecycle; Instantiate makes the live copies.
        static Object LoadPrefab(string path, Type type)
        {
            string name = LastSegment(path);
            Engine.s_templateDepth++;
            try
            {
                GameObject go = new GameObject(name);
                Type script = FindBehaviourType(name);
                if (script != null) go.AddComponent(script);
                if (s_prefabBuilds.TryGetValue(path, out Action<GameObject> build)) build(go);
                Placeholders.FillTree(go);
                if (type == typeof(GameObject)) return go;
                return go.GetComponent(type);
            }
            finally { Engine.s_templateDepth--; }
        }

        static readonly Dictionary<string, Type> s_behaviourTypes = new Dictionary<string, Type>();

        static Type FindBehaviourType(string name)
        {
            if (s_behaviourTypes.TryGetValue(name, out Type found)) return found;
            foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                foreach (Type t in types)
                    if (t != null && t.Name == name && !t.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(t)) { found = t; break; }
                if (found != null) break;
            }
            s_behaviourTypes[name] = found;
            return found;
        }

        static Object Blank(Type type, string name)
        {
            if (type.IsAbstract) return null;
            Object o = (Object)Serialization.New(type);
            o.name = name;
            return o;
        }

        internal static void Clear() { s_cache.Clear(); }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public byte[] bytes { get { return m_bytes; } }

        // UTF-8, a leading byte-order mark dropped.
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }

        public override string ToString() { return text; }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Material : Object { }

    public class Font : Object
    {
        // Raised when a dynamic font's texture is rebuilt; a blank font's never is.
        public static event Action<Font> textureRebuilt;

        readonly HashSet<char> m_characters = new HashSet<char>();

        // Records the characters as present in the font's texture.
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal)
        {
            if (characters != null) m_characters.UnionWith(characters);
        }

        internal static void ClearEvents() { textureRebuilt = null; }
    }
}
