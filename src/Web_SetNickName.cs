/*
 * Sends the stored nickname to the common profile endpoint /profiles/nick, together with the
 * device id, NativeManager.Logger and three counters from DataManager. The callback is optional.
 * Receive reports false on a transport failure, and otherwise reports whether the result is 0.
 */
using LitJson;
using System;
using System.Text;
using HDDefine;
using LanviRex;

public class Web_SetNickName : NetworkBase
{
    NetworkCallBack callback;
	public int nScore;
    /// <summary>
    /// Neither nScore nor mNickName is read here; Request sends DataManager.mNickName instead.
    /// </summary>
    public string mNickName;

	public Web_SetNickName(NetworkCallBack del)
    {
        callback = del;
    }

    public override string GetURL()
    {
        // URL -------------------------------------
        return Common.commonURL + "/profiles/nick";
    }

    public override string Request()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();

        writer.WritePropertyName("uuid");
        writer.Write(DataManager.instance.UniqueID);

        writer.WritePropertyName("nick");
        writer.Write(DataManager.instance.mNickName);

        writer.WritePropertyName("logger");
        writer.Write(NativeManager.Logger);

        writer.WritePropertyName("ij");
        writer.Write(DataManager.instance.ijCount.Value);
        writer.WritePropertyName("sp");
        writer.Write(DataManager.instance.spCount.Value);
        writer.WritePropertyName("purchase_count");
        writer.Write(DataManager.instance.pcCount.Value);

        writer.WriteObjectEnd();

        return sb.ToString();
    }

    public override void Receive(int nResultCode, string strResult, string strError)
    {
        if (nResultCode == -1)
        {
            // A null callback is allowed, so callers that do not need the outcome can pass none.
            if (callback != null)
            {
                callback(false);
            }
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(strResult);
        if (!jsonData.Keys.Contains("result"))
        {
        }
        else
        {
            int Result = int.Parse(jsonData["result"].ToString());
            if (Result == 0)
            {

            }

            // The callback is skipped entirely when the reply has no "result" key.
            if (callback != null)
            {
                callback(Result == 0);
            }
        }
    }
}
