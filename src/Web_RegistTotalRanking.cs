/*
 * Submits a total ranking score to /ranking under the fixed type TotalRanking; the score is the
 * sum of nFloor over all 16 dungeon types. Receive stores the returned rank in
 * vTotalRankingScore.Max. Request copies Max into Min before each send, so Min holds the
 * previously received rank when the next request goes out. The callback is stored but never
 * called.
 */
using LitJson;
using System;
using System.Text;
using HDDefine;
using LanviRex;
using HDStruct;

public class Web_RegistTotalRanking : NetworkBase
{
    NetworkCallBack callback;
	public int nScore;
    public string mNickName;
    public DungeonType mDungeonType;

    RankingData mRankingData;

	public Web_RegistTotalRanking(NetworkCallBack del)
    {
        callback = del;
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
        writer.Write("TotalRanking");
        writer.WritePropertyName("code");
        writer.Write(Model.HDAppCheck.GetCode());
        writer.WritePropertyName("uuid");
        writer.Write(DataManager.instance.UniqueID);
        
        writer.WritePropertyName("action_count");
        writer.Write(DataManager.instance.sActionCount.Value);

        writer.WritePropertyName("locale");

        if (string.IsNullOrEmpty(DataManager.instance.mCountryCode))
        {
            writer.Write("KR");
        }
        else
        {
            writer.Write(DataManager.instance.mCountryCode);
        }

        int iTotalFloor = 0;

        // Sums DungeonType values 0 to 15; floors of 10 in three types and 0 elsewhere give a
        // score of 30.
        for (int i = 0; i < 16; ++i)
        {
            mRankingData = DataManager.instance.vRankingList[(DungeonType)i];
            iTotalFloor += mRankingData.nFloor.Value;
        }

        // Copied at request time rather than on reply, so after a failed reply Min and Max stay
        // equal.
        DataManager.instance.vTotalRankingScore.Min = DataManager.instance.vTotalRankingScore.Max;

        writer.WritePropertyName("score");
        writer.Write(iTotalFloor);

        writer.WriteObjectEnd();

        return sb.ToString();
    }

    public override void Receive(int nResultCode, string strResult, string strError)
    {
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
                    // Only a reply with result 0 and a ranking key updates Max.
                    DataManager.instance.vTotalRankingScore.Max = iRanking;
                }
            }
        }
    }
}
