/*
 * Registers the device with the sign endpoint on NetworkManager's default URL. The request sends
 * app and platform tags, the app version and the push token, plus the device id and country when
 * they are known. Receive sets the join flag on every path except result 1, and adopts and saves a
 * server-issued uuid when it differs from the stored one. It also starts HDLog once an id exists
 * and records a prior purchase. The callback receives true only for result 0.
 */
using LitJson;
using System;
using System.Text;
using HDDefine;
using LanviRex;
using UnityEngine;

public class Web_RegistPushToken : NetworkBase
{
    NetworkCallBack callback;
    public int nScore;

    public Web_RegistPushToken(NetworkCallBack del)
    {
        callback = del;
    }

    public override string GetURL()
    {
        // URL -------------------------------------
        return NetworkManager.instance.DefaultURL + "sign/sign";
    }

    public override string Request()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();

        writer.WritePropertyName("app");
        writer.Write("stealerg");

        writer.WritePropertyName("os");
        writer.Write("and");

        writer.WritePropertyName("AppVersion");
        writer.Write(Common.Version);

            // The uuid key is written only when DataManager already has an id, but its value comes
            // from Util.GetUniqueID rather than from that field.
            if (!String.IsNullOrEmpty(DataManager.instance.UniqueID))
            {
                writer.WritePropertyName("uuid");
                writer.Write(Util.instance.GetUniqueID());
			}

        writer.WritePropertyName("token");
        // The token key is always present; a missing token is sent as an empty string.
        if (String.IsNullOrEmpty(DataManager.instance.mToken))
        {
            
            writer.Write(string.Empty);
        }
        else
        {
            writer.Write(DataManager.instance.mToken);
        }

		if (!String.IsNullOrEmpty(DataManager.instance.mCountryCode))
		{
			writer.WritePropertyName("country");
			writer.Write(DataManager.instance.mCountryCode);
		}

        writer.WriteObjectEnd();

        Debug.Log("TelviNo Token Try : " + sb.ToString());
        return sb.ToString();
    }

    public override void Receive(int nResultCode, string strResult, string strError)
    {
       Debug.Log("TelviNo Token Try Receive : " + strResult);
        if (nResultCode == -1)
        {
			DataManager.instance.mServerJoinFlag = true;
			callback(false);
            return;
        }

        JsonData jsonData = JsonMapper.ToObject(strResult);

        int Result = int.Parse(jsonData["result"].ToString());
        // Result 1 leaves mServerJoinFlag untouched and reports false; any other non-zero result
        // sets the join flag and also reports false.
        if (Result == 1)
        {
        }
        else if (Result == 0)
        {
            DataManager.instance.mServerJoinFlag = true;
            if (jsonData.Keys.Contains("uuid"))
            {
                // The server's uuid replaces the stored one when there is none or it differs, and
                // the data file is saved only in that case.
                if (string.IsNullOrEmpty(DataManager.instance.UniqueID) || !DataManager.instance.UniqueID.Equals(jsonData["uuid"].ToString()))
                {
                    DataManager.instance.UniqueID = jsonData["uuid"].ToString();
                    DataManager.instance.SaveDataFile();
                }
            }

            if (!string.IsNullOrEmpty(DataManager.instance.UniqueID))
            {
                // Runs only once a device id is known, whether it was stored earlier or just
                // received.
                HDLog.Init();
            }

            if (jsonData.Keys.Contains("purchased"))
            {
                // A purchased value greater than 0 sets mPurchaseFlag; zero or a missing key
                // leaves the flag as it was.
                if (int.Parse(jsonData["purchased"].ToString()) > 0)
                {
                    DataManager.instance.mPurchaseFlag = true;
                }
            }
		}
        else
        {
            DataManager.instance.mServerJoinFlag = true;
        }
        if (Result == 0)
            callback(true);
        else
            callback(false);
    }
}
