/*
 * Popup for redeeming a coupon code: the yes button blocks input and sends the label's text as a
 * Web_Coupon request. Nothing in this class handles the reply or closes the popup after sending.
 */
using System.Text;
using LitJson;
using UnityEngine;

public class CouponPopup : DormeBex.PopupBase
{
	public delegate void ButtonDelegate();

	public ButtonDelegate mYesDelegate;

	public HDLabel CouponTextLabel;

	private StringBuilder sb;

	public HDButton CloseButton;

	protected override void InitializePopup()
	{
		m_MeObject = base.gameObject;
		m_TweenPosition = base.GetComponentInChildren<TweenPosition>();
		m_TweenRotation = base.GetComponentInChildren<TweenRotation>();
		m_TweenScale = base.GetComponentInChildren<TweenScale>();
		m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel = base.GetComponent<UIPanel>();
		BackgroundObject = base.transform.Find("BackgroundPanel").gameObject;
		SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);
		if (CloseButton != null)
		{
			CloseButton.NoButtonFlag = true;
		}
	}

	protected override void StartPopup()
	{
	}

	protected override void EnablePopup()
	{
	}

	protected override void DisablePopup()
	{
	}

	protected override void UpdatePopup()
	{
	}

	protected override void LateUpdatePopup()
	{
	}

	public void Setting()
	{
	}

	/// <summary>
	/// Sends the typed code with mTodayRewardFlag cleared. This class never unblocks input itself,
	/// so something else must release the touch block after the request.
	/// </summary>
	public void ClickYesButton()
	{
		DataManager.instance.TouchBlock(true, true);
		Web_Coupon web_Coupon = new Web_Coupon(null);
		web_Coupon.mTodayRewardFlag = false;
		web_Coupon.couponText = CouponTextLabel.text;
		LanviRex.NetworkManager.instance.Web_Request(web_Coupon, false);
	}

	private void DeleteMethod()
	{
		ClosePopup();
	}
}
