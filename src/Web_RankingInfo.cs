/*
 * Uploads the player's ranking data for 16 dungeon types and applies the ranks the server returns.
 * Callers fill mSnedingRankingList with a score per dungeon type. Request writes those scores,
 * marks each sent dungeon's current rank as its previous rank, sums every dungeon's floor into
 * TotalRanking, and sends a flat info array describing each dungeon's party. Receive stores the
 * returned ranks in DataManager.vRankingList, refreshes the dungeon objects for the first five
 * types with the old and new rank, and records the total ranking.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class Web_RankingInfo : NetworkBase
{
	LanviRex.NetworkCallBack   callback;

    public int     nScore;
    public string  mNickName;
    private HDStruct.RankingData mRankingData;
    /// <summary>
    /// Request only looks at keys whose enum value is 0 to 15; any other key is never written.
    /// </summary>
    public Dictionary<HDDefine.DungeonType, int> mSnedingRankingList;

    public Web_RankingInfo( LanviRex.NetworkCallBack del)
	{
		callback = del;
        mSnedingRankingList = new Dictionary<HDDefine.DungeonType, int>();

    }
	
	public override string GetURL()
	{
		return Common.rURL + "/ranking2";
    }
		
	public override string Request()
	{
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();
        {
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

            writer.WritePropertyName("action_count");
            writer.Write(DataManager.instance.sActionCount.Value);

            writer.WritePropertyName("appversion");
            writer.Write(Common.Version);

            writer.WritePropertyName("code");
            writer.Write(Model.HDAppCheck.GetCode());

            writer.WritePropertyName("logger");
            writer.Write(NativeManager.Logger);

            //ij
            writer.WritePropertyName("ij");
            writer.Write(DataManager.instance.ijCount.Value);

            //sp
            writer.WritePropertyName("sp");
            writer.Write(DataManager.instance.spCount.Value);

            //purchase_count
            writer.WritePropertyName("purchase_count");
            writer.Write(DataManager.instance.pcCount.Value);

            writer.WritePropertyName("scores");
            writer.WriteObjectStart();
            // Only dungeon types present in the dictionary are written, and each property name is
            // the enum member's name.
            for ( int i = 0; i < 16;  ++i )
            {
                if(mSnedingRankingList.ContainsKey((HDDefine.DungeonType)i))
                {
                    writer.WritePropertyName(((HDDefine.DungeonType)i).ToString());
                    writer.Write(mSnedingRankingList[(HDDefine.DungeonType)i]);
                    mRankingData = DataManager.instance.vRankingList[(HDDefine.DungeonType)i];
                    // The current rank is copied to the previous rank before sending, so Receive
                    // can show the change from this value.
                    mRankingData.nPrevRanking = mRankingData.nNowRanking;
                }
            }

            // TotalRanking is the sum of nFloor over all 16 dungeons, whether or not they were
            // sent: floors of 10 and 5 with the rest 0 give 15. It is written inside the scores
            // object.
            int rank = 0;

            writer.WritePropertyName("TotalRanking");
            for (int i = 0; i < 16; i++)
            {
                mRankingData = DataManager.instance.vRankingList[(HDDefine.DungeonType)i];
                rank += mRankingData.nFloor.Value;
            }

            writer.Write(rank);

            writer.WriteObjectEnd();

            DataManager.instance.SendRankinDataSetting();

            writer.WritePropertyName("info");

            writer.WriteArrayStart();
            {
                // Info layout: the rank network version, then for each dungeon its floor and party
                // level. Five members follow, eleven values each: item index, level, min and max
                // attack, speed and crit times 1000, crit damage, reinforcement, job index, hero
                // reinforce and hero level. That makes 1 + 16 × 57 = 913 values.
                writer.Write(Common.RankNetworkVersion);
                for (int i = 0; i < 16; i++)
                {
                    mRankingData = DataManager.instance.vRankingList[(HDDefine.DungeonType)i];
                    writer.Write(mRankingData.nFloor.Value);
                    writer.Write(mRankingData.nPartyLevel.Value);

                    // Reads five entries from both vUOs and vHeroInfo for every dungeon.
                    for (int j = 0; j < 5; j++)
                    {
                        writer.Write(mRankingData.vUOs[j].ItemInfoIndex);
                        writer.Write(mRankingData.vUOs[j].stat.sLevel.Value);

                        writer.Write(mRankingData.vUOs[j].stat.sMinAtt.Value);
                        writer.Write(mRankingData.vUOs[j].stat.sMaxAtt.Value);
                        writer.Write((int)(mRankingData.vUOs[j].stat.sAttSpeed.Value * 1000.0f));
                        writer.Write((int)(mRankingData.vUOs[j].stat.sCriticalPercent.Value * 1000));
                        writer.Write(mRankingData.vUOs[j].stat.sCriticalDamage.Value);
                        writer.Write(mRankingData.vUOs[j].stat.sReinforcement.Value);

                        writer.Write(mRankingData.vHeroInfo[j].nUseJobIndex);
                        writer.Write(mRankingData.vHeroInfo[j].nReinforce);
                        writer.Write(mRankingData.vHeroInfo[j].nLevel);
                    }
                }
            }
            writer.WriteArrayEnd();

            writer.WritePropertyName("nowcash");
            writer.Write(DataManager.instance.sCash.Value);
   
            writer.WritePropertyName("getcash");
            writer.Write(DataManager.instance.sGetTotalMagicStone.Value);                   

            writer.WritePropertyName("usedcash");
            writer.Write(DataManager.instance.sUseTotalMagicStone.Value);

            writer.WritePropertyName("buycash");
            writer.Write(DataManager.instance.sBuyTotalMagicStone.Value);


        }
        writer.WriteObjectEnd();

        return sb.ToString();
	}
		
	public override void Receive(int nResultCode, string strResult, string strError)
	{
        // A -1 result code is ignored without calling the callback.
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
            int nRet = int.Parse(data["result"].ToString());
            if (nRet == 0)
            {
                if (data.Keys.Contains("rankings"))
                {
                    JsonData js = data["rankings"];

                    for (int i = 0; i < 16; ++i)
                    {
                        // Only dungeon types that appear in the rankings object are updated; the
                        // others keep their previous ranks.
                        if (js.Keys.Contains(((HDDefine.DungeonType)i).ToString()))
                        {
                            int nNowRank = int.Parse(js[((HDDefine.DungeonType)i).ToString()].ToString());
                            // Types 0 to 4 also refresh their dungeon object with the previous and
                            // new rank before the new rank is stored; the other types only store
                            // it.
                            if (i < 5)
                            {
                                mRankingData = DataManager.instance.vRankingList[(HDDefine.DungeonType)i];
                                DataManager.instance.mDungeonObjectList[(HDDefine.DungeonType)i].RankingRefresh(mRankingData.nPrevRanking, nNowRank);
                                mRankingData.nNowRanking = nNowRank;
                            }
                            else
                            {
                                mRankingData = DataManager.instance.vRankingList[(HDDefine.DungeonType)i];
                                mRankingData.nNowRanking = nNowRank;
                            }
                        }
                    }
                    if(js.Keys.Contains("TotalRanking"))
                    {
                        // The total is read from inside the rankings object and stored as the
                        // maximum of vTotalRankingScore.
                        DataManager.instance.vTotalRankingScore.Max = int.Parse(js["TotalRanking"].ToString());
                    }
                }
            }           
        }
    }
}
