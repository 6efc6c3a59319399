// Stands in for the Unity engine (UnityEngine.GameObject): the object tree, activation and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_template;      // a prefab asset: in no scene, runs no lifecycle
        internal bool m_dontDestroy;   // root marked by DontDestroyOnLoad

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_template = Engine.s_templateDepth > 0;
            m_transform = new Transform();
            Attach(m_transform);
            if (!m_template) Engine.s_objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
        /// the tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and logs an
        /// error otherwise.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_template || m_destroyed) return false;
                for (Transform t = m_transform; t != null; t = t.m_parent)
                    if (!t.m_gameObject.m_activeSelf) return false;
                return true;
            }
        }


        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this);
        }

        // Finds an active object by name, or by a path "A/B/C" from a root.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string first = name.TrimStart('/');
            int slash = first.IndexOf('/');
            string head = slash < 0 ? first : first.Substring(0, slash);
            foreach (GameObject go in Engine.s_objects.ToArray())
            {
                if (go.m_destroyed || go.name != head || !go.activeInHierarchy) continue;
                if (name.StartsWith("/") && go.m_transform.m_parent != null) continue;
                if (slash < 0) return go;
                Transform t = go.m_transform.Find(first.Substring(slash + 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal void Attach(Component c)
        {
            c.m_gameObject = this;
            m_components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_transform;
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is MonoBehaviour mb) Engine.Added(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return ToArray<T>(Collect(typeof(T), false, true, false)); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<Component> found = Collect(typeof(T), true, includeInactive, true);
            return found.Count > 0 ? (T)(object)found[0] : default(T);
        }

        // Depth-first over this object and (optionally) its children, this object first.
        internal List<Component> Collect(Type type, bool children, bool includeInactive, bool firstOnly)
        {
            List<Component> found = new List<Component>();
            CollectInto(found, type, children, includeInactive, firstOnly);
            return found;
        }

        void CollectInto(List<Component> found, Type type, bool children, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !activeInHierarchy && !m_template) return;
            foreach (Component c in m_components)
            {
                if (c.m_destroyed || !type.IsInstanceOfType(c)) continue;
                found.Add(c);
                if (firstOnly) return;
            }
            if (!children) return;
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.m_gameObject.CollectInto(found, type, true, includeInactive, firstOnly);
                if (firstOnly && found.Count > 0) return;
            }
        }

        static T[] ToArray<T>(List<Component> list)
        {
            T[] result = new T[list.Count];
            for (int i = 0; i < list.Count; i++) result[i] = (T)(object)list[i];
            return result;
        }
    }
}
