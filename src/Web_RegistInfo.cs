/*
 * Builds and sends the player's ranking profile to the /dinfo endpoint. The request carries the
 * device id, locale, gem totals, action count, an app check code and a flat array of per-dungeon
 * party data. Request calls DataManager.SendRankinDataSetting before reading vRankingList, so that
 * call has to stay ahead of the loop. Receive clears mRankingInfoRefresh for any reply other than
 * a transport failure (-1), and the callback is never used.
 */
using LitJson;
using System;
using System.Text;
using HDDefine;
using LanviRex;
using HDStruct;


public class Web_RegistInfo : NetworkBase
{
	NetworkCallBack callback;
    RankingData mRankingData;

    public Web_RegistInfo(NetworkCallBack del)
    {
        callback = del;
    }

    public override string GetURL()
    {
        // URL -------------------------------------
        return Common.rURL + "/dinfo";
    }

    public override string Request()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();
        writer.WritePropertyName("uuid");
        writer.Write(DataManager.instance.UniqueID);

        writer.WritePropertyName("locale");
        // A null or empty country code falls back to the fixed "KR" locale.
        if (string.IsNullOrEmpty(DataManager.instance.mCountryCode))
        {
            writer.Write("KR");
        }
        else
        {
            writer.Write(DataManager.instance.mCountryCode);
        }

        DataManager.instance.SendRankinDataSetting();

        writer.WritePropertyName("NowGem");
        writer.Write(DataManager.instance.sCash.Value);
        writer.WritePropertyName("ConsumedGem");
        writer.Write(DataManager.instance.sUseTotalMagicStone.Value);
        writer.WritePropertyName("GetGem");
        writer.Write(DataManager.instance.sGetTotalMagicStone.Value);

        writer.WritePropertyName("code");
        writer.Write(Model.HDAppCheck.GetCode());

        writer.WritePropertyName("action_count");
        writer.Write(DataManager.instance.sActionCount.Value);

        writer.WritePropertyName("info");
        writer.WriteArrayStart();
        // The array is positional and has no keys. It holds a version number, then for each of the
        // 16 dungeon types the floor and party level followed by 11 values for each of 5 party
        // slots. That makes 1 + 16 × (2 + 55) = 913 entries.
        writer.Write(Common.RankNetworkVersion);

        // DungeonType values 0 to 15 are cast and looked up, so vRankingList needs an entry for
        // each one. Each entry needs at least 5 units and 5 hero infos.
        for (int i = 0; i < 16; ++i)
        {
            mRankingData = DataManager.instance.vRankingList[(DungeonType)i];
            writer.Write(mRankingData.nFloor.Value);
            writer.Write(mRankingData.nPartyLevel.Value);
            for (int j = 0; j < 5; ++j)
            {
                writer.Write(mRankingData.vUOs[j].ItemInfoIndex);
                writer.Write(mRankingData.vUOs[j].stat.sLevel.Value);
                writer.Write(mRankingData.vUOs[j].stat.sMinAtt.Value);
                writer.Write(mRankingData.vUOs[j].stat.sMaxAtt.Value);
                // Attack speed and critical percent are floats, sent as integers scaled by 1000
                // and truncated; 1.2345 becomes 1234.
                writer.Write((int)(mRankingData.vUOs[j].stat.sAttSpeed.Value * 1000));
                writer.Write((int)(mRankingData.vUOs[j].stat.sCriticalPercent.Value * 1000));
                writer.Write(mRankingData.vUOs[j].stat.sCriticalDamage.Value);
                writer.Write(mRankingData.vUOs[j].stat.sReinforcement.Value);
                writer.Write(mRankingData.vHeroInfo[j].nUseJobIndex);
                writer.Write(mRankingData.vHeroInfo[j].nReinforce);
                writer.Write(mRankingData.vHeroInfo[j].nLevel);
            }
        }

        writer.WriteArrayEnd();
        writer.WriteObjectEnd();
        return sb.ToString();
    }

    public override void Receive(int nResultCode, string strResult, string strError)
    {
        // A value of -1 marks a failed request; the refresh flag is then left unchanged.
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

            }
        }
        // Cleared whatever result the reply holds, including when the result key is missing.
        DataManager.instance.mRankingInfoRefresh = false;
    }
}
