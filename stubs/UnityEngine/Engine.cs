// Stands in for the Unity engine: its inner bookkeeping (live objects, the lifecycle by reflection,
// deferred Awake while a scene or copy is built, Destroy, Instantiate's deep copy, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static int s_templateDepth;
        internal static int s_deferDepth;
        static List<MonoBehaviour> s_pending = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();

        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // ---- lifecycle -------------------------------------------------------------------------

        internal static void Added(MonoBehaviour mb)
        {
            if (mb.m_gameObject.m_template) return;
            s_behaviours.Add(mb);
            if (s_deferDepth > 0)
            {
                mb.m_pending = true;
                s_pending.Add(mb);
            }
            else Refresh(mb);
        }

        // Brings one behaviour's Awake/OnEnable/OnDisable in line with its active and enabled state.
        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.m_destroyed || mb.m_pending || mb.m_gameObject == null || mb.m_gameObject.m_template) return;
            if (mb.m_gameObject.activeInHierarchy)
            {
                if (!mb.m_awoken)
                {
                    mb.m_awoken = true;
                    Call(mb, "Awake");
                    if (mb.m_destroyed || !mb.m_gameObject.activeInHierarchy) return;
                }
                if (mb.m_enabled && !mb.m_onEnableCalled)
                {
                    mb.m_onEnableCalled = true;
                    Call(mb, "OnEnable");
                }
                else if (!mb.m_enabled && mb.m_onEnableCalled)
                {
                    mb.m_onEnableCalled = false;
                    Call(mb, "OnDisable");
                }
            }
            else if (mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void ActivationChanged(GameObject go)
        {
            bool active = go.activeInHierarchy;
            foreach (MonoBehaviour mb in Behaviours(go))
            {
                if (!active) StopCoroutines(mb);
                Refresh(mb);
            }
        }

        static List<MonoBehaviour> Behaviours(GameObject go)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            CollectBehaviours(go, list);
            return list;
        }

        static void CollectBehaviours(GameObject go, List<MonoBehaviour> list)
        {
            foreach (Component c in go.m_components)
                if (c is MonoBehaviour mb && !mb.m_destroyed) list.Add(mb);
            foreach (Transform child in go.m_transform.m_children) CollectBehaviours(child.m_gameObject, list);
        }

        internal static void BeginDefer() { s_deferDepth++; }

        // When the outermost build or copy ends: fill placeholders, then Awake/OnEnable for all of it.
        internal static void EndDefer()
        {
            if (s_deferDepth > 1) { s_deferDepth--; return; }
            try { Placeholders.Fill(s_pending); }
            catch (Exception e) { ReportException(e); }
            finally { s_deferDepth = 0; }
            List<MonoBehaviour> list = s_pending;
            s_pending = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in list) mb.m_pending = false;
            foreach (MonoBehaviour mb in list) Refresh(mb);
        }

        internal static void RunStarts()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_behaviours.ToArray())
                {
                    if (mb.m_destroyed || mb.m_started || !mb.m_awoken || mb.m_pending || !mb.isActiveAndEnabled) continue;
                    mb.m_started = true;
                    any = true;
                    if (Call(mb, "Start") is IEnumerator routine && mb.m_gameObject.activeInHierarchy)
                        StartCoroutine(mb, routine);
                }
                if (!any) break;
            }
        }

        internal static void RunUpdates(string method)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_started && mb.isActiveAndEnabled) Call(mb, method);
        }

        // OnApplicationPause / OnApplicationQuit go to the behaviours of active objects.
        internal static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_awoken && mb.m_gameObject.activeInHierarchy) Call(mb, method, args);
        }

        // ---- reflection calls ------------------------------------------------------------------

        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
                if (found != null) break;
            }
            s_methods[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args?.Length ?? 0);
            if (m == null) return null;
            try { return m.Invoke(mb, args != null && args.Length > 0 ? args : null); }
            catch (TargetInvocationException e) { ReportException(e.InnerException ?? e); }
            catch (Exception e) { ReportException(e); }
            return null;
        }

        internal static void ReportException(Exception e)
        {
            EngineLoop.Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- destroy ---------------------------------------------------------------------------

        internal static void QueueDestroy(Object obj, float t)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, t <= 0f ? double.NegativeInfinity : Time.s_time + t));
        }

        internal static void ProcessDestroyQueue()
        {
            List<Object> due = new List<Object>();
            for (int i = s_destroyQueue.Count - 1; i >= 0; i--)
            {
                if (s_destroyQueue[i].Value > Time.s_time) continue;
                due.Insert(0, s_destroyQueue[i].Key);
                s_destroyQueue.RemoveAt(i);
            }
            foreach (Object o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    go.m_transform.m_parent?.m_children.Remove(go.m_transform);
                    DestroyTree(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                    c.m_destroyed = true;
                    c.m_gameObject?.m_components.Remove(c);
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
            foreach (Transform child in go.m_transform.m_children.ToArray()) DestroyTree(child.m_gameObject);
            foreach (Component c in go.m_components) c.m_destroyed = true;
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        static void DestroyBehaviour(MonoBehaviour mb)
        {
            if (mb.m_destroyed) return;
            if (mb.m_onEnableCalled)
            {
                mb.m_onEnableCalled = false;
                Call(mb, "OnDisable");
            }
            StopCoroutines(mb);
            if (mb.m_awoken) Call(mb, "OnDestroy");
            mb.m_destroyed = true;
        }

        // Destroys every live object (EngineLoop.Reset) or the scene's roots (scene load).
        internal static void DestroyRoots(bool keepDontDestroyOnLoad)
        {
            foreach (GameObject go in s_objects.ToArray())
                if (!go.m_destroyed && go.m_transform.m_parent == null && !(keepDontDestroyOnLoad && go.m_dontDestroy))
                    DestroyNow(go);
        }

        internal static void Clear()
        {
            s_objects.Clear();
            s_behaviours.Clear();
            s_pending.Clear();
            s_destroyQueue.Clear();
            s_coroutines.Clear();
            s_deferDepth = 0;
            s_templateDepth = 0;
        }

        internal static void Compact()
        {
            s_behaviours.RemoveAll(mb => mb.m_destroyed);
            s_coroutines.RemoveAll(c => c.done);
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool firstOnly)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.m_destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; if (firstOnly) yield break; continue; }
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c.m_destroyed || !type.IsInstanceOfType(c)) continue;
                    yield return c;
                    if (firstOnly) yield break;
                }
            }
        }

        // ---- Instantiate -----------------------------------------------------------------------

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = asset;
                CopyFields(original, asset, map);
                asset.name = original.name + "(Clone)";
                return asset;
            }
            BeginDefer();
            try
            {
                GameObject copy = CloneTree(source, map, null);
                foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
                    if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
                copy.name = source.name + "(Clone)";
                if (position != null) copy.m_transform.position = position.Value;
                if (rotation != null) copy.m_transform.rotation = rotation.Value;
            }
            finally { EndDefer(); }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, Transform parentCopy)
        {
            GameObject go = new GameObject(src.name);
            go.m_activeSelf = src.m_activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.m_transform] = go.m_transform;
            Transform t = go.m_transform, st = src.m_transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (parentCopy != null)
            {
                t.m_parent = parentCopy;
                parentCopy.m_children.Add(t);
            }
            foreach (Component c in src.m_components.ToArray())
            {
                if (c is Transform || c.m_destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
                go.Attach(copy);
                map[c] = copy;
                if (copy is MonoBehaviour mb)
                {
                    mb.m_filled = ((MonoBehaviour)c).m_filled;
                    mb.m_fillDepth = ((MonoBehaviour)c).m_fillDepth;
                    Added(mb);
                }
            }
            foreach (Transform child in st.m_children.ToArray()) CloneTree(child.m_gameObject, map, t);
            return go;
        }

        // Copies what Unity would serialize (for the stand-ins' own classes: all their state),
        // references into the copied hierarchy pointing at the copies.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsLiteral || f.IsInitOnly || (!stub && !Serialization.IsSerialized(f))) continue;
                    if (CopyValue(f.FieldType, f.GetValue(src), map, depth, out object value)) f.SetValue(dst, value);
                }
            }
        }

        static bool CopyValue(Type type, object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null) return Serialization.IsSerializableType(type);
            if (v is Object o)
            {
                if (map.TryGetValue(o, out Object mapped)) result = mapped;
                return true;
            }
            Type vt = v.GetType();
            if (vt.IsPrimitive || vt.IsEnum || v is string || vt.IsValueType) return true;
            // A value nested this deep is not copied, so the field keeps what the new instance was
            // constructed with. Unity's serializer allows nesting to a depth of 10.
            if (depth >= 7) return false;
            if (v is Array arr && arr.Rank == 1 && Serialization.IsSerializableType(vt.GetElementType()))
            {
                Array copy = Array.CreateInstance(vt.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++)
                {
                    CopyValue(vt.GetElementType(), arr.GetValue(i), map, depth + 1, out object e);
                    copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            if (Serialization.IsList(vt, out Type elem) && Serialization.IsSerializableType(elem))
            {
                IList copy = (IList)Activator.CreateInstance(vt);
                foreach (object item in (IList)v)
                {
                    CopyValue(elem, item, map, depth + 1, out object e);
                    copy.Add(e);
                }
                result = copy;
                return true;
            }
            if (Serialization.IsSerializableClass(vt))
            {
                object copy = Serialization.New(vt);
                CopyFields(v, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        // ---- coroutines ------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    // A coroutine waiting on this one goes on in the same frame.
                    foreach (Coroutine waiter in s_coroutines.ToArray())
                        if (!waiter.done && waiter.wait == co && !Object.IsNull(waiter.owner)) Advance(waiter);
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { co.Stop(); ReportException(e); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds ws) co.waitUntil = Time.s_time + ws.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForEndOfFrame _: return false;
                case WaitForSeconds _: return Time.s_time >= co.waitUntil;
                case Coroutine child: return child.done;
                case WWW www: return www.isDone;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > co.waitFrame;
            }
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.done) continue;
                if (Object.IsNull(co.owner)) { co.Stop(); continue; }
                bool ready = endOfFrame ? co.wait is WaitForEndOfFrame : Ready(co);
                if (ready) Advance(co);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines)
                if (co.owner == (object)owner && !co.done) co.Stop();
        }
    }
}
