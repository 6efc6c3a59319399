// Stands in for the Unity engine's serialized scenes and prefabs, which are not shipped: after a
// scene build, an Instantiate or a prefab load, every serialized reference still null gets a blank
// placeholder of its type (a single reference to one of the game's scripts first resolves to the
// one on the owner's object or above it, else the scene's only one), and null strings, lists and
// [Serializable] fields get what Unity's serializer would give.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class PlaceholderSettings
    {
        // Number of blank elements a null serialized array or List of Unity objects gets.
        public static int DefaultArrayLength = 5;

        // How deep placeholder components nest: one that would sit deeper stays null.
        public static int MaxDepth = 4;

        static readonly Dictionary<(Type, string), int> s_lengths = new Dictionary<(Type, string), int>();

        // The length a null serialized array/List field gets on this class (and its subclasses).
        public static void SetArrayLength(Type owner, string field, int length) { s_lengths[(owner, field)] = length; }

        static readonly Dictionary<Type, Type[]> s_companions = new Dictionary<Type, Type[]>();

        // Components a scene object or prefab with this script (or a subclass) also carries, as
        // its prefab would (e.g. an HDLabel's UILabel): added when placeholders are filled.
        public static void SetCompanions(Type script, params Type[] companions) { s_companions[script] = companions; }

        internal static IEnumerable<Type> CompanionsOf(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (s_companions.TryGetValue(t, out Type[] list))
                    foreach (Type c in list) yield return c;
        }

        internal static int LengthFor(Type owner, string field)
        {
            for (Type t = owner; t != null; t = t.BaseType)
                if (s_lengths.TryGetValue((t, field), out int n)) return n;
            return DefaultArrayLength;
        }
    }

    // What Unity's serializer would keep.
    internal static class Serialization
    {
        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsLiteral && !f.IsInitOnly
                && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        internal static bool IsList(Type t, out Type elem)
        {
            elem = null;
            if (!t.IsGenericType || t.GetGenericTypeDefinition() != typeof(List<>)) return false;
            elem = t.GetGenericArguments()[0];
            return true;
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && t != typeof(string)
                && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t == null) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (IsList(t, out Type elem)) return IsSerializableType(elem);
            return IsSerializableClass(t);
        }

        internal static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    internal static class Placeholders
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // The game's scripts in the live scene, by type (and base types): the one instance, or null
        // when there are several.
        static Dictionary<Type, Component> s_sceneScripts;

        internal static void Fill(IEnumerable<MonoBehaviour> behaviours)
        {
            Queue<MonoBehaviour> queue = new Queue<MonoBehaviour>(new List<MonoBehaviour>(behaviours));
            s_sceneScripts = null;  // indexed on first need
            while (queue.Count > 0)
            {
                MonoBehaviour mb = queue.Dequeue();
                if (mb.m_filled || mb.m_destroyed) continue;
                mb.m_filled = true;
                foreach (Type companion in PlaceholderSettings.CompanionsOf(mb.GetType()))
                {
                    if (mb.m_gameObject.GetComponent(companion) != null) continue;
                    if (mb.m_gameObject.AddComponent(companion) is MonoBehaviour added)
                    {
                        added.m_fillDepth = mb.m_fillDepth;
                        queue.Enqueue(added);
                    }
                }
                FillFields(mb, mb.GetType(), mb, queue, 0);
            }
        }

        static Dictionary<Type, Component> IndexSceneScripts()
        {
            Dictionary<Type, Component> index = new Dictionary<Type, Component>();
            foreach (GameObject go in Engine.s_objects)
                foreach (Component c in go.m_components)
                {
                    if (c.m_destroyed || !IsGameScript(c.GetType())) continue;
                    for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                        index[t] = index.ContainsKey(t) ? null : c;
                }
            return index;
        }

        static bool IsGameScript(Type t) { return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(Object).Assembly; }

        // A single reference to one of the game's scripts is, as in its prefab, most likely the one
        // on the owner's object or above it (a cell's popup), else the scene's only one.
        static Component Existing(Type type, MonoBehaviour owner)
        {
            for (Transform t = owner.m_gameObject.m_transform; t != null; t = t.m_parent)
            {
                Component c = t.m_gameObject.GetComponent(type);
                if (c != null) return c;
            }
            if (Engine.s_templateDepth > 0) return null;  // a prefab refers to nothing in a scene
            if (s_sceneScripts == null) s_sceneScripts = IndexSceneScripts();
            return s_sceneScripts.TryGetValue(type, out Component only) ? only : null;
        }

        // Fills the template of a prefab (Resources.Load) and whatever its placeholders carry.
        internal static void FillTree(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (Component c in go.Collect(typeof(MonoBehaviour), true, true, false)) list.Add((MonoBehaviour)c);
            Fill(list);
        }

        static void FillFields(object target, Type type, MonoBehaviour owner, Queue<MonoBehaviour> queue, int depth)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (!Serialization.IsSerialized(f)) continue;
                    object value = f.GetValue(target);
                    object filled = FillValue(f, value, owner, queue, depth);
                    if (!ReferenceEquals(filled, value)) f.SetValue(target, filled);
                }
            }
        }

        static object FillValue(FieldInfo f, object value, MonoBehaviour owner, Queue<MonoBehaviour> queue, int depth)
        {
            Type ft = f.FieldType;
            if (typeof(Object).IsAssignableFrom(ft))
            {
                if (!Object.IsNull(value as Object)) return value;
                return (IsGameScript(ft) ? Existing(ft, owner) : null) ?? Make(ft, f.Name, owner, queue);
            }
            if (ft == typeof(string)) return value ?? "";
            if (ft.IsArray && ft.GetArrayRank() == 1)
            {
                Type et = ft.GetElementType();
                if (!typeof(Object).IsAssignableFrom(et))
                    return value ?? (Serialization.IsSerializableType(et) ? Array.CreateInstance(et, 0) : null);
                Array arr = (Array)value ?? Array.CreateInstance(et, PlaceholderSettings.LengthFor(owner.GetType(), f.Name));
                for (int i = 0; i < arr.Length; i++)
                    if (Object.IsNull(arr.GetValue(i) as Object)) arr.SetValue(Make(et, f.Name + " " + i, owner, queue), i);
                return arr;
            }
            if (Serialization.IsList(ft, out Type elem))
            {
                if (!typeof(Object).IsAssignableFrom(elem))
                    return value ?? (Serialization.IsSerializableType(elem) ? Activator.CreateInstance(ft) : null);
                IList list = (IList)value;
                if (list == null)
                {
                    list = (IList)Activator.CreateInstance(ft);
                    int n = PlaceholderSettings.LengthFor(owner.GetType(), f.Name);
                    for (int i = 0; i < n; i++) list.Add(null);
                }
                for (int i = 0; i < list.Count; i++)
                    if (Object.IsNull(list[i] as Object)) list[i] = Make(elem, f.Name + " " + i, owner, queue);
                return list;
            }
            if (Serialization.IsSerializableClass(ft) && depth < 7)
            {
                object inner = value ?? Serialization.New(ft);
                FillFields(inner, ft, owner, queue, depth + 1);
                return inner;
            }
            return value;
        }

        // A blank object of the type: a child GameObject (with the component) for scene objects,
        // a bare instance for assets.
        static Object Make(Type type, string name, MonoBehaviour owner, Queue<MonoBehaviour> queue)
        {
            if (type.IsAbstract || type.IsGenericTypeDefinition) return null;
            bool component = typeof(Component).IsAssignableFrom(type) && type != typeof(Transform);
            if (component && owner.m_fillDepth >= PlaceholderSettings.MaxDepth) return null;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name);
                go.m_transform.SetParent(owner.m_gameObject.m_transform, false);
                if (type == typeof(GameObject)) return go;
                if (type == typeof(Transform)) return go.m_transform;
                Component c = go.AddComponent(type);
                if (c is MonoBehaviour mb)
                {
                    mb.m_fillDepth = owner.m_fillDepth + 1;
                    queue.Enqueue(mb);
                }
                return c;
            }
            Object asset = (Object)Serialization.New(type);
            asset.name = name;
            return asset;
        }
    }
}
