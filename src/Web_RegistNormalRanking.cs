/*
 * Sends a dungeon score to /dungeon on the ranking server. Unlike the other ranking requests,
 * Request writes the locale, the score and the five info entries wi1 to wi5 as constants instead
 * of reading them from the player's data. Only the device id, the action count and the app check
 * code are live values. Receive returns on failure and otherwise reads nothing, and the callback
 * is never invoked.
 */
using LitJson;
using System.Text;
using HDDefine;
using LanviRex;
using HDStruct;

public class Web_RegistNormalRanking : NetworkBase
{
    NetworkCallBack callback;
	/// <summary>
	/// nScore and mNickName are public, but Request reads neither of them.
	/// </summary>
	public int nScore;
    public string mNickName;

	public Web_RegistNormalRanking(NetworkCallBack del)
    {
        callback = del;
    }

    public override string GetURL()
    {
        // URL -------------------------------------
        return Common.rURL + "/dungeon";
    }

    public override string Request()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();

        writer.WritePropertyName("uuid");
        writer.Write(DataManager.instance.UniqueID);

		writer.WritePropertyName("locale");
		writer.Write("KR");

        writer.WritePropertyName("score");
        writer.Write(10); // 스토리 소탕 횟수 주기 이부분은 서버에서 체크하는 부분이라서 일단은 큰값을 줌

        writer.WritePropertyName("info");
        writer.WriteObjectStart();

        writer.WritePropertyName("wi1");
        writer.Write(0);

        writer.WritePropertyName("wi2"); 
        writer.Write(1);

        writer.WritePropertyName("wi3"); 
        writer.Write(2);

        writer.WritePropertyName("wi4"); 
        writer.Write(3);

        writer.WritePropertyName("wi5");
        writer.Write(4);

        writer.WriteObjectEnd();

        writer.WritePropertyName("action_count");
        writer.Write(DataManager.instance.sActionCount.Value);

        writer.WritePropertyName("code");
        writer.Write(Model.HDAppCheck.GetCode());

        writer.WriteObjectEnd();

        return sb.ToString();
    }

    public override void Receive(int nResultCode, string strResult, string strError)
    {
        if (nResultCode == -1)
        {
            return;
        }
    }
}
