/*
 * Posts a small identification record (app, os, version, unique ID, cloud access ID and a
 * ClearWave field) to a fixed log endpoint. The reply's content is never read.
 */
using HDStruct;
using System;
using System.Text;
using UnityEngine;

public class Web_Log : NetworkBase
{
    LanviRex.NetworkCallBack callback;

    public int     nScore;
	
	public Web_Log(LanviRex.NetworkCallBack del)
	{
		callback = del;
	}
	
	public override string GetURL()
	{
        return "https://log-api.example/prod/log";
	}
		
	public override string Request()
	{
        StringBuilder sb = new StringBuilder();
        LitJson.JsonWriter writer = new LitJson.JsonWriter(sb);

        writer.WriteObjectStart();
        {
            writer.WritePropertyName("app");
            writer.Write("stealerg");
            writer.WritePropertyName("os");
            writer.Write("and");
            writer.WritePropertyName("AppVersion");
            writer.Write(Common.Version);
            // The uuid field is included only when DataManager's UniqueID is non-empty, but the
            // value written comes from Util.instance.GetUniqueID().
            if (!string.IsNullOrEmpty(DataManager.instance.UniqueID))
            {
                writer.WritePropertyName("uuid");
                writer.Write(Util.instance.GetUniqueID());
            }
            writer.WritePropertyName("CloudID");
            writer.Write(HDModel.CloudSaveManager.GetAccessId());

            writer.WritePropertyName("ClearWave");
            // ClearWave is always sent as 0.
            writer.Write(0);
        }
        writer.WriteObjectEnd();

        return sb.ToString();
	}
		
	public override void Receive(int nResultCode, string strResult, string strError)
	{
        // Receive ends without acting on either outcome.
        if (nResultCode == -1)
        {
          return;
        }

	}
}
