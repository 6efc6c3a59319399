/*
 * Submits the best floor of one dungeon type to /ranking and feeds the returned rank back into
 * that dungeon's RankingData. Setting must be called before the request is sent. Request reads
 * mDungeonType and caches the matching RankingData in mRankingData, which Receive later updates.
 * The callback is stored but never called.
 */
using LitJson;
using System;
using System.Text;
using HDDefine;
using LanviRex;
using HDStruct;
using UnityEngine;

public class Web_RegistRanking : NetworkBase
{
    NetworkCallBack callback;
	public int nScore;
    public string mNickName;
    public DungeonType mDungeonType;

    RankingData mRankingData;

	public Web_RegistRanking(NetworkCallBack del)
    {
        callback = del;
    }
    public void Setting(DungeonType dType)
    {
        mDungeonType = dType;
    }

    public override string GetURL()
    {
        // URL -------------------------------------
        return Common.rURL + "/ranking";
    }

    public override string Request()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();

        writer.WritePropertyName("type");
        // The type is sent by its enum name, so renaming an enum member changes what the server
        // receives.
        writer.Write(mDungeonType.ToString());

        writer.WritePropertyName("uuid");
        writer.Write(DataManager.instance.UniqueID);

        writer.WritePropertyName("locale");

        if (string.IsNullOrEmpty(DataManager.instance.mCountryCode))
        {
            writer.Write("KR");
        }
        else
        {
            writer.Write(DataManager.instance.mCountryCode);
        }

        // Cached for Receive, which writes the new rank into this same object.
        mRankingData = DataManager.instance.vRankingList[mDungeonType];
        

        writer.WritePropertyName("action_count");
        writer.Write(DataManager.instance.sActionCount.Value);
        writer.WritePropertyName("code");
        writer.Write(Model.HDAppCheck.GetCode());
        writer.WritePropertyName("score");
        writer.Write(mRankingData.nFloor.Value);

        // The current rank is saved as the previous one at send time, so Receive can pass both the
        // old and new ranks to RankingRefresh.
        mRankingData.nPrevRanking = mRankingData.nNowRanking;
        
        writer.WriteObjectEnd();

        Debug.Log("Send Ranking : " + sb.ToString());
        return sb.ToString();
    }

    public override void Receive(int nResultCode, string strResult, string strError)
    {
        Debug.Log("Send Ranking Result : " + strResult);
        if (nResultCode == -1)
        {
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
                if (jsonData.Keys.Contains("ranking"))
                {
                    int iRanking = int.Parse(jsonData["ranking"].ToString());
                    // A rank below 100 sets mRankingInfoRefresh, which Web_RegistInfo clears after
                    // its own send.
                    if (iRanking < 100)
                    {
                        DataManager.instance.mRankingInfoRefresh = true;
                    }

                    // Only the first five dungeon types call RankingRefresh on their
                    // mDungeonObjectList entry; for the other types the rank is only stored.
                    if ((int)mDungeonType < 5)
                    {
                        DataManager.instance.mDungeonObjectList[mDungeonType].RankingRefresh(mRankingData.nPrevRanking, iRanking);
                        mRankingData.nNowRanking = iRanking;
                    }
                    else
                    {
                        mRankingData.nNowRanking = iRanking;
                    }
                }
            }
        }
    }
}
