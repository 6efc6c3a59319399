/*
 * Asks the sign/hasautoreward endpoint whether an automatic reward is waiting. It copies the
 * answer into DataManager flags and shows or hides the today-reward button. Request sends fixed
 * app and os strings along with the version and the unique ID, and Receive reads hasReward.
 */
using UnityEngine;
using LanviRex;
using System.Text;
using LitJson;

public class Web_AutoReward : NetworkBase
{
    private NetworkCallBack callback = null;
    public int nScore;
    public string couponText;

    public Web_AutoReward(NetworkCallBack del)
    {
        this.callback = del;
    }

    public override string GetURL()
    {
        return NetworkManager.instance.DefaultURL + "sign/hasautoreward";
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
        writer.WritePropertyName("uuid");
        writer.Write(Util.instance.GetUniqueID());
        writer.WriteObjectEnd();

        return sb.ToString();
    }

    public override void Receive(int nResultCode, string strResult, string strError)
    {
        if (nResultCode == -1)
        {
            // On -1 no flag or button changes, so the earlier reward state stays as it was.
            return;
        }

        JsonData jsonResult = JsonMapper.ToObject(strResult);

        // This throws if hasReward is missing or not an integer. Only 1 means a reward, and any
        // other number clears the flag.
        int result = int.Parse(jsonResult["hasReward"].ToString());

        if (result == 1) //자동으로 받을 리워드가 있다면
        {
            DataManager.instance.mTodayRewardFlag = true;
            DataManager.instance.GM.TodayRewardButtonObject.SetActive(true);
            // The coupon popup flag is set here but left untouched when there is no reward.
            DataManager.instance.mCouponPopupTodayRewardUseFlag = true;
        }
        else
        {
            DataManager.instance.mTodayRewardFlag = false;
            DataManager.instance.GM.TodayRewardButtonObject.SetActive(false);
        }
    }    
}
