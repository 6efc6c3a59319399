using System.Collections.Generic;
using LitJson;

namespace HDModel
{
    /// <summary>
    /// Read-only view of a parsed JSON object (over LitJson): typed getters by key, nested objects
    /// as HDJson and arrays as BetterList.
    /// </summary>
    public class HDJson
    {
        readonly JsonData m_data;

        public HDJson(JsonData data)
        {
            m_data = data;
        }

        public JsonData Data { get { return m_data; } }

        /// <summary>
        /// Parses the text; text that is not JSON gives an empty object, so HasKey answers false.
        /// </summary>
        public static HDJson ParseJson(string text)
        {
            JsonData data = null;
            if (!string.IsNullOrEmpty(text))
            {
                try
                {
                    data = JsonMapper.ToObject(text);
                }
                catch (JsonException)
                {
                    data = null;
                }
            }
            if (data == null)
            {
                data = new JsonData();
                data.SetJsonType(JsonType.Object);
            }
            return new HDJson(data);
        }

        public bool HasKey(string key)
        {
            return m_data.IsObject && m_data.ContainsKey(key);
        }

        JsonData Get(string key)
        {
            if (!HasKey(key))
                throw new KeyNotFoundException(key);
            return m_data[key];
        }

        public int GetInt32(string key)
        {
            return (int)GetInt64(key);
        }

        public long GetInt64(string key)
        {
            JsonData v = Get(key);
            if (v.IsInt) return (int)v;
            if (v.IsLong) return (long)v;
            if (v.IsDouble) return (long)(double)v;
            if (v.IsBoolean) return (bool)v ? 1 : 0;
            if (v.IsString) return long.Parse((string)v, System.Globalization.CultureInfo.InvariantCulture);
            throw new System.FormatException(key);
        }

        public string GetString(string key)
        {
            JsonData v = Get(key);
            if (v == null) return null;
            if (v.IsString) return (string)v;
            return v.ToJson();
        }

        /// <summary>
        /// The array under the key: objects come back as HDJson, other values as their plain value.
        /// </summary>
        public BetterList<object> GetList(string key)
        {
            JsonData v = Get(key);
            BetterList<object> list = new BetterList<object>();
            if (v == null || !v.IsArray)
                return list;
            for (int i = 0; i < v.Count; i++)
            {
                list.Add(ToValue(v[i]));
            }
            return list;
        }

        static object ToValue(JsonData v)
        {
            if (v == null) return null;
            if (v.IsObject || v.IsArray) return new HDJson(v);
            if (v.IsString) return (string)v;
            if (v.IsInt) return (int)v;
            if (v.IsLong) return (long)v;
            if (v.IsDouble) return (double)v;
            if (v.IsBoolean) return (bool)v;
            return null;
        }

        public override string ToString()
        {
            return m_data.ToJson();
        }
    }
}
