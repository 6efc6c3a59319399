/*
 * Reward popup that shows a title and the received item text. On close it hides the game manager's
 * offline button, credits mSec as gold and closes itself. The OK button reaches DeleteMethod
 * through the base class's DeleteDelegate, and CloseOfflineRewardPopup calls it directly, so both
 * paths do the same cleanup.
 */
using UnityEngine;
using HDTextLanguage;
using HDDefine;

public class TodayRewardPopup : DormeBex.PopupBase
{
    public HDLabel TitleLabel ;
    public HDLabel GetLabel ;
    private int mSec = 0;

	public HDButton CloseButton;

	protected override void InitializePopup()
	{
		m_MeObject = this.gameObject;
		m_TweenPosition    = this.GetComponentInChildren<TweenPosition>();
		m_TweenRotation    = this.GetComponentInChildren<TweenRotation>();
		m_TweenScale       = this.GetComponentInChildren<TweenScale>();
		m_TweenAlpha       = MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha   = BackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel            = GetComponent<UIPanel>();

		BackgroundObject = this.transform.Find("BackgroundPanel").gameObject;
		SetAppearAnimationType(PopupAnimationType.Scale2);

		// Routes the base close delegate to DeleteMethod, so any close that goes through
		// DeleteDelegate also hides the offline button and credits gold.
		DeleteDelegate  = new DormeBex.PopupBase.CloseDelegate( DeleteMethod );

		if(CloseButton != null)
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

	/// <summary>
	/// Coupon rewards get the Common_Coupon title text and all others the daily reward title;
	/// getItem is shown exactly as passed.
	/// </summary>
	public void Setting(string getItem, bool coupon = false)
	{
		if(coupon)
		{
			TitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Coupon"));
		}
		else
		{
			TitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("TodayRewardTitleText"));
		}
		GetLabel.ForceText(getItem);
	}
	public void ClickOkay()
	{
		DeleteDelegate();
	}
	
	public void CloseOfflineRewardPopup()
	{
		DeleteMethod();
	}

	/// <summary>
	/// Hides the offline button before crediting gold and closing, so the button can't be pressed
	/// again while the popup animates away.
	/// </summary>
	private void DeleteMethod()
	{
		DataManager.instance.GM.OfflineButtonObject.SetActive( false );
		DataManager.instance.addGold((int)mSec);
		ClosePopup();
	}


}
