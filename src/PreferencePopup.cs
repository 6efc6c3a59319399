/*
 * Settings popup that shows gold and cash, BGM, sound and notification switches, the player and
 * cloud IDs and the current language. Its other buttons open sub-popups or start cloud save and
 * load. InitializePopup wires the base tweens and selects Scale2, and Setting must then be called
 * to fill every label and switch from DataManager. LateUpdatePopup keeps the currency labels
 * current while this popup is on top. Each switch handler flips a DataManager flag and redraws its
 * switch with the same sprite-and-object pattern that Setting uses.
 */
using UnityEngine;
using DormeBex;
using HDTextLanguage;
using HDModel;
using HDStruct;
using HDDefine;
using System;
using HDSound;
using HDSocial;

public class PreferencePopup : PopupBase {
  /// <summary>
  /// Caches DataManager.instance; it is assigned in InitializePopup during Awake, so it is ready
  /// before Setting or any click.
  /// </summary>
  DataManager DM;

	public UISprite BGMSwitchSprite;
	public UIButton BGMSwitchButton;
	public GameObject BGMOnSpriteObject;
	public GameObject BGMOffSpriteObject;
	public GameObject BGMOnLabelObject;
	public GameObject BGMOffLabelObject;

	public UISprite SoundSwitchSprite;
	public UIButton SoundSwitchButton;
	public GameObject SoundOnSpriteObject;
	public GameObject SoundOffSpriteObject;
	public GameObject SoundOnLabelObject;
	public GameObject SoundOffLabelObject;

	public UISprite NotiSwitchSprite;
	public UIButton NotiSwitchButton;
	public GameObject NotiOnSpriteObject;
	public GameObject NotiOffSpriteObject;
	public GameObject NotiOnLabelObject;
	public GameObject NotiOffLabelObject;

	public HDLabel UUIDLabel;
  public HDLabel CloudIDLabel;
	public HDLabel GoldLabel;
	public HDLabel MagicStoneLabel;

	public HDLabel LanguageLabel;

	/// <summary>
	/// The last values written to the currency labels, compared each late frame so the labels are
	/// reformatted only when a value changes.
	/// </summary>
	long mInventoryGold;
	long mInventoryCash;
  System.Text.StringBuilder sb;
  

	public HDButton CloseButton;

  protected override void InitializePopup()
  {
    m_MeObject          = gameObject;
    m_TweenPosition     = GetComponentInChildren<TweenPosition>();
    m_TweenRotation     = GetComponentInChildren<TweenRotation>();
    m_TweenScale        = GetComponentInChildren<TweenScale>();
    // MainBackgroundSprite and BackgroundSprite are read during Awake, so both must be assigned in
    // the inspector; a missing BackgroundPanel child makes the Find below throw.
    m_TweenAlpha        = MainBackgroundSprite.GetComponent<TweenAlpha>();
    m_BackTweenAlpha    = BackgroundSprite.GetComponent<TweenAlpha>();
    m_Panel             = GetComponent<UIPanel>();
    BackgroundObject    = transform.Find("BackgroundPanel").gameObject;
    // Replaces the UpDown default that Awake set just before this hook.
    SetAppearAnimationType(PopupAnimationType.Scale2);
    DM = DataManager.instance;

    if (CloseButton != null)
      CloseButton.NoButtonFlag = true;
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
    // 팝업 UI 업데이트

    if (DormeBex.PopupManager.instance.GetTopDepthPopupType() == ePopupType)
    {
      if (mInventoryGold != DM.sGold.Value)
      {
        GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
        mInventoryGold = DM.sGold.Value;
      }

      if (mInventoryCash != DM.sCash.Value)
      {
        MagicStoneLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
        mInventoryCash = DM.sCash.Value;
      }
    }
  }

	public void Setting()
	{
		// Seeding the caches here keeps the next LateUpdatePopup from reformatting the same
		// values.
		GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
		mInventoryGold = DM.sGold.Value;
		MagicStoneLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
		mInventoryCash = DM.sCash.Value;

		// Every switch follows one pattern: a true flag puts ui_option_1 on both the sprite and
		// the button and shows the On objects; false uses ui_option_2 and shows the Off objects.
		if(DM.mBGMFlag)
		{
			BGMSwitchSprite.spriteName = "ui_option_1";
			BGMSwitchButton.normalSprite = "ui_option_1";
			BGMOnSpriteObject.SetActive(true);
			BGMOnLabelObject.SetActive(true);
			BGMOffSpriteObject.SetActive(false);
			BGMOffLabelObject.SetActive(false);
		}
		else
		{
			BGMSwitchSprite.spriteName = "ui_option_2";
			BGMSwitchButton.normalSprite = "ui_option_2";
			BGMOnSpriteObject.SetActive(false);
			BGMOnLabelObject.SetActive(false);
			BGMOffSpriteObject.SetActive(true);
			BGMOffLabelObject.SetActive(true);
		}

		if(DM.mSoundFlag)
		{
			SoundSwitchSprite.spriteName = "ui_option_1";
			SoundSwitchButton.normalSprite = "ui_option_1";
			SoundOnSpriteObject.SetActive(true);
			SoundOnLabelObject.SetActive(true);
			SoundOffSpriteObject.SetActive(false);
			SoundOffLabelObject.SetActive(false);
		}
		else
		{
			SoundSwitchSprite.spriteName = "ui_option_2";
			SoundSwitchButton.normalSprite = "ui_option_2";
			SoundOnSpriteObject.SetActive(false);
			SoundOnLabelObject.SetActive(false);
			SoundOffSpriteObject.SetActive(true);
			SoundOffLabelObject.SetActive(true);
		}

		if(DM.mNotiFlag)
		{
			NotiSwitchSprite.spriteName = "ui_option_1";
			NotiSwitchButton.normalSprite = "ui_option_1";
			NotiOnSpriteObject.SetActive(true);
			NotiOnLabelObject.SetActive(true);
			NotiOffSpriteObject.SetActive(false);
			NotiOffLabelObject.SetActive(false);
		}
		else
		{
			NotiSwitchSprite.spriteName = "ui_option_2";
			NotiSwitchButton.normalSprite = "ui_option_2";
			NotiOnSpriteObject.SetActive(false);
			NotiOnLabelObject.SetActive(false);
			NotiOffSpriteObject.SetActive(true);
			NotiOffLabelObject.SetActive(true);
		}

    UUIDLabel.ForceText("ID : " + DM.UniqueID);
    CloudIDLabel.ForceText("Cloud ID : " + CloudSaveManager.GetAccessId());

    // A country code with no case leaves LanguageLabel as it was.
    switch (DataManager.instance.m_eCountryCode)
		{
			case HDCountryCode.US:
				LanguageLabel.ForceText("English");
				break;
			case HDCountryCode.JP:
				LanguageLabel.ForceText("日本語");
				break;
			case HDCountryCode.KR:
				LanguageLabel.ForceText("한국어");
				break;
			case HDCountryCode.TW:
				LanguageLabel.ForceText("繁體中文");
				break;
			case HDCountryCode.CN:
				LanguageLabel.ForceText("简体中文");
				break;
		}
	}

	// 팝업 삭제 시 호출 (뒤로 가기 버튼 누를 때)
	void	DeleteMethod()
	{
		ClosePopup();
	}

	public	void	ClickBGM()
	{
		// The flag is flipped first, then stored as 1 or 0 under the BGM key and flushed with
		// Save, so the choice is on disk at once.
		DM.mBGMFlag = !DM.mBGMFlag;
		PlayerPrefs.DeleteKey("BGM");
		PlayerPrefs.SetInt("BGM", DM.mBGMFlag ? 1 : 0);
		PlayerPrefs.Save();

		if(DM.mBGMFlag)
		{
			// Turning BGM on always starts DungeonBGM2, whatever track played before; turning it
			// off stops the current track.
			SoundManager.instance.PlayBGM(eSound.DungeonBGM2, 0.25f);
			BGMSwitchSprite.spriteName = "ui_option_1";
			BGMSwitchButton.normalSprite = "ui_option_1";
			BGMOnSpriteObject.SetActive(true);
			BGMOnLabelObject.SetActive(true);
			BGMOffSpriteObject.SetActive(false);
			BGMOffLabelObject.SetActive(false);
		}
		else
		{
			SoundManager.instance.StopBGM();
			BGMSwitchSprite.spriteName = "ui_option_2";
			BGMSwitchButton.normalSprite = "ui_option_2";
			BGMOnSpriteObject.SetActive(false);
			BGMOnLabelObject.SetActive(false);
			BGMOffSpriteObject.SetActive(true);
			BGMOffLabelObject.SetActive(true);
		}
	}

	public	void	ClickSound()
	{
		// Stored like ClickBGM, under the Sound key; nothing is played or stopped here, only the
		// flag and the switch change.
		DM.mSoundFlag = !DM.mSoundFlag;
		PlayerPrefs.DeleteKey("Sound");
		PlayerPrefs.SetInt("Sound", DM.mSoundFlag ? 1 : 0);
		PlayerPrefs.Save();
		if(DM.mSoundFlag)
		{
			SoundSwitchSprite.spriteName = "ui_option_1";
			SoundSwitchButton.normalSprite = "ui_option_1";
			SoundOnSpriteObject.SetActive(true);
			SoundOnLabelObject.SetActive(true);
			SoundOffSpriteObject.SetActive(false);
			SoundOffLabelObject.SetActive(false);
		}
		else
		{
			SoundSwitchSprite.spriteName = "ui_option_2";
			SoundSwitchButton.normalSprite = "ui_option_2";
			SoundOnSpriteObject.SetActive(false);
			SoundOnLabelObject.SetActive(false);
			SoundOffSpriteObject.SetActive(true);
			SoundOffLabelObject.SetActive(true);
		}
	}

	public	void	ClickNoti()
	{
		// Unlike the other two switches, this flag is not written to PlayerPrefs here; turning it
		// off also calls the native cancel-all for local notifications.
		DM.mNotiFlag = !DM.mNotiFlag;
		if(DM.mNotiFlag)
		{
			NotiSwitchSprite.spriteName = "ui_option_1";
			NotiSwitchButton.normalSprite = "ui_option_1";
			NotiOnSpriteObject.SetActive(true);
			NotiOnLabelObject.SetActive(true);
			NotiOffSpriteObject.SetActive(false);
			NotiOffLabelObject.SetActive(false);
		}
		else
		{
			HDNative.LocalNotificationCancelAll();
			NotiSwitchSprite.spriteName = "ui_option_2";
			NotiSwitchButton.normalSprite = "ui_option_2";
			NotiOnSpriteObject.SetActive(false);
			NotiOnLabelObject.SetActive(false);
			NotiOffSpriteObject.SetActive(true);
			NotiOffLabelObject.SetActive(true);
		}
	}

	public	void	ClickLanguage()
	{
		// The new popup is filled right away with Setting; ClickCoupon creates its popup without
		// that call.
		LanguagePopup popup		= DormeBex.PopupManager.instance.CreatePopup<LanguagePopup>(HDDefine.PopupType.LanguagePopup);
		popup.Setting();
	}

	public	void	ClickCoupon()
	{
		CouponPopup popup		= DormeBex.PopupManager.instance.CreatePopup<CouponPopup>(HDDefine.PopupType.CouponPopup);
	}

	public void ClickSaveData()
	{
    // The callback is assigned before the login check, so it is already in place when this tap
    // only starts a login.
    CloudSaveManager.SaveResultCallback = DM.CloudSaveDataCallback;

    // When the player is not logged in, the tap only starts a Google Play login and shows a toast;
    // they must tap again to save.
    if (SocialManager.instance.m_bLoginFlag == false)
    {
      SocialManager.instance.Login(SocialType.GooglePlay);
      PopupManager.instance.CreateToast(TextManager.instance.GetText("LoginPleaseText"));
    }
    else
    {
      // The local save is kept as a Base64 string under SaveData and decoded to bytes for the
      // request; a value that is not valid Base64 makes Convert.FromBase64String throw
      // FormatException.
      if (PlayerPrefs.HasKey("SaveData"))
      {
        // The timeout and the touch block start before the request, so input stays blocked while
        // it runs.
        DataManager.instance.savingTimeoutProcess();
        DataManager.instance.TouchBlock(true, true);

        CloudSaveManager.SaveRequest(Convert.FromBase64String(PlayerPrefs.GetString("SaveData")));
      }
      else
      {
        PopupManager.instance.CreateToast("Data Error");
      }
    }
	}

	public void ClickLoadData()
	{
    CloudSaveManager.LoadResultCallback = DM.CloudLoadDataCallback;

    if (SocialManager.instance.m_bLoginFlag == false)
    {
      SocialManager.instance.Login(SocialType.GooglePlay);
      PopupManager.instance.CreateToast(TextManager.instance.GetText("LoginPleaseText"));
    }
    else
    {
      // Loading needs no local data; only the login is checked before the request is sent.
      DataManager.instance.loadingTimeoutProcess();
      CloudSaveManager.LoadRequest();
      DataManager.instance.TouchBlock(true, true);
    }
  }

	public	void	ClickBugReport()
	{
		VocPopup popup		= DormeBex.PopupManager.instance.CreatePopup<VocPopup>(HDDefine.PopupType.VocPopup);
		popup.Setting();
	}
}
