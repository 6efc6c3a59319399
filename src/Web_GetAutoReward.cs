/*
 * Asks the sign/autoreward endpoint for pending reward codes and redeems each one by issuing a
 * separate Web_Coupon request marked as a today reward. Request sends fixed app and os values with
 * the app version and the device unique ID.
 */
using UnityEngine;
using System.Text;
using LitJson;

public class Web_GetAutoReward : NetworkBase
{
	LanviRex.NetworkCallBack   callback;

    public int     nScore;

    public string couponText;

    public Web_GetAutoReward(LanviRex.NetworkCallBack del)
	{
		callback = del;
	}
	
	public override string GetURL()
	{
        return LanviRex.NetworkManager.instance.DefaultURL + "sign/autoreward";
    }
		
	public override string Request()
	{
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);

        writer.WriteObjectStart();
        {
            writer.WritePropertyName("app");
            writer.Write("stealerg");

            writer.WritePropertyName("os");
            writer.Write("and");

            writer.WritePropertyName("AppVersion");
            writer.Write(Common.Version);

            writer.WritePropertyName("uuid");
            writer.Write(Util.instance.GetUniqueID());

        }
        writer.WriteObjectEnd();

        return sb.ToString();
	}
		
	public override void Receive(int nResultCode, string strResult, string strError)
	{
        if (nResultCode == -1)
        {
            // On a -1 result code an overlapping network error popup is shown, and nothing else
            // happens.
            DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"), false, HDDefine.PopupAddType.Overlap);
            return;
        }

        JsonData data = JsonMapper.ToObject(strResult);

        // A reply with no rewards key, or an empty rewards array, does nothing.
        if (data.Keys.Contains("rewards"))
        {
            JsonData js = data["rewards"];

            int getCount = js.Count;

            if (getCount > 0)
            {
                for (int i = 0; i < getCount; i++)
                {
                    string code = js[i].ToString();

                    // Each code gets its own coupon request with a null callback, so any result is
                    // handled inside Web_Coupon.
                    Web_Coupon Web_Coupon = new Web_Coupon(null);

                    Web_Coupon.mTodayRewardFlag = true;
                    Web_Coupon.couponText = code;
                    LanviRex.NetworkManager.instance.Web_Request(Web_Coupon, false);
                }
            }
        }
    }
}
