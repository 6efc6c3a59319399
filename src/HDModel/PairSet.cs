using System.Collections.Generic;

namespace HDModel
{
    /// <summary>
    /// One-to-one map that answers both ways: key to value and value to key.
    /// </summary>
    public class PairSet<K, V>
    {
        readonly Dictionary<K, V> m_forward = new Dictionary<K, V>();
        readonly Dictionary<V, K> m_backward = new Dictionary<V, K>();

        public int Count { get { return m_forward.Count; } }

        /// <summary>
        /// Adding a key or a value that is already present replaces its old pair.
        /// </summary>
        public void Add(K key, V value)
        {
            V oldValue;
            if (m_forward.TryGetValue(key, out oldValue))
                m_backward.Remove(oldValue);
            K oldKey;
            if (m_backward.TryGetValue(value, out oldKey))
                m_forward.Remove(oldKey);
            m_forward[key] = value;
            m_backward[value] = key;
        }

        public bool ContainsKey(K key)
        {
            return m_forward.ContainsKey(key);
        }

        public V GetValue(K key)
        {
            return m_forward[key];
        }

        public K GetKey(V value)
        {
            return m_backward[value];
        }

        public bool TryGetValue(K key, out V value)
        {
            return m_forward.TryGetValue(key, out value);
        }

        public IEnumerable<K> Keys { get { return m_forward.Keys; } }
    }
}
