using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class HDPostParameter
{
    private StringBuilder m_sb;
    private JsonWriter m_json;

    public string PostData;

    public HDPostParameter()
    {
        m_sb = new StringBuilder();
        m_json = new JsonWriter(m_sb);
        m_json.WriteObjectStart();

        // 공통 항목  
        addValue("app", "stealerg");
        addValue("os", "and");
        addValue("AppVersion", Application.version);
        addValue("uuid", DataManager.instance.UniqueID);
    }

    public void addValue(string key, string value)
    {
        m_json.WritePropertyName(key);
        m_json.Write(value);
    }

    public void addValue(string key, int value)
    {
        m_json.WritePropertyName(key);
        m_json.Write(value);
    }

    private string finish()
    {
        m_json.WriteObjectEnd();
        return m_sb.ToString();
    }

    /// <summary>
    /// Call this once, after all addValue calls. finish writes the closing brace, so a property
    /// added afterwards lands outside the object.
    /// </summary>
    public WWW MakeRequest(string URL)
    {
        PostData = finish();

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        UTF8Encoding encoding = new UTF8Encoding();
        return new WWW(URL, encoding.GetBytes(PostData), headers);

    }
}
