/*
 * Builds a JSON body with the device's unique ID and an app check code, and sends it to the
 * "/normal" endpoint under Common.rURL. It then parses the reply and calls the stored callback
 * with true only when the reply holds both "result" and "worldranking".
 */
using UnityEngine;
using System.Text;
using LitJson;

public class Web_RegistBossRanking : NetworkBase
{
	LanviRex.NetworkCallBack   callback;

    public int     nScore;
    public string  mNickName;
	
	public Web_RegistBossRanking(LanviRex.NetworkCallBack del)
	{
		callback     = del;
	}
	
	public override string GetURL()
	{
		return Common.rURL + "/normal";
	}
		
	public override string Request()
	{
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();
        {
            writer.WritePropertyName("uuid");
            writer.Write(DataManager.instance.UniqueID);
            writer.WritePropertyName("code");
            writer.Write(Model.HDAppCheck.GetCode());
        }
        writer.WriteObjectEnd();

        return sb.ToString();
    }

    public override void Receive(int nResultCode, string strResult, string strError)
	{
        // A result code of -1 returns before parsing, so the callback is not called.
        if (nResultCode == -1)
        {
          return;
        }

        JsonData data = JsonMapper.ToObject(strResult);

        if (!data.Keys.Contains("result"))
        {
        }
        else
        {
            // If either key is missing, the callback is never invoked.
            if (data.Keys.Contains("worldranking") && callback != null)
            {
                callback(true);
            }
        }
    }
}
