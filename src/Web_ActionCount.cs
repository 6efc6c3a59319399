/*
 * Reports the player's action, play-time, currency and purchase counters to the profiles/action
 * endpoint and passes a true or false outcome to the stored callback. Request reads the current
 * DataManager values at call time and writes them as one JSON object. Receive parses the reply's
 * "result" field, where only 0 counts as success.
 */
using System.Text;
using LitJson;

public class Web_ActionCount : NetworkBase
{
    /// <summary>
    /// May be null; each place that reports an outcome checks it before calling.
    /// </summary>
    private LanviRex.NetworkCallBack callback = null;
    public int nScore;

    public Web_ActionCount(LanviRex.NetworkCallBack del)
    {
        this.callback = del;
    }

    public override string GetURL()
    {
        return Common.commonURL + "profiles/action";
    }

    public override string Request()
    {
        StringBuilder sb = new StringBuilder();

        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        writer.WritePropertyName("uuid");
        writer.Write(DataManager.instance.UniqueID);
        writer.WritePropertyName("action_count");
        writer.Write(DataManager.instance.sActionCount.Value);
        writer.WritePropertyName("token");
        writer.Write(DataManager.instance.mServerConfirmToken);
        writer.WritePropertyName("playtime");
        // Play time is narrowed by the int cast before it is written.
        writer.Write((int)DataManager.instance.sTotalPlayLongTime.Value);
        writer.WritePropertyName("nowcash");
        writer.Write(DataManager.instance.sCash.Value);
        writer.WritePropertyName("getcash");
        writer.Write(DataManager.instance.sGetTotalMagicStone.Value);
        writer.WritePropertyName("usedcash");
        writer.Write(DataManager.instance.sUseTotalMagicStone.Value);
        writer.WritePropertyName("buycash");
        writer.Write(DataManager.instance.sBuyTotalMagicStone.Value);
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
        // A result code of -1 counts as failure: the callback gets false and strResult is never
        // parsed.
        if (nResultCode == -1)
        {
            if (this.callback != null)
                this.callback(false);
            return;
        }

        JsonData jsonResult = JsonMapper.ToObject(strResult);

        // Throws if the reply lacks "result" or it is not an integer; every case reports the
        // outcome to the callback.
        switch (int.Parse(jsonResult["result"].ToString()))
        {
            // Only 0 reports true to the callback.
            case 0: //문제없이 넘어가면
                if (this.callback != null)
                    this.callback(true);
                break;
            // These listed codes fall through to default, so they report false exactly like any
            // unlisted code.
            case -1: //token 모름
            case -2: //profile 존재 하지 않음
            case -4: //점수검증값이 이상할 때 리턴
            default:
                if (this.callback != null)
                    this.callback(false);
                break;
        }
    }
}
