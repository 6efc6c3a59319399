/*
 * Feedback form popup. Setting fills the e-mail and message labels with placeholder words.
 * ClickYesButton will not send while either label is empty or still holds its placeholder. Valid
 * input goes to DataManager.sendVOC, and then the popup closes.
 */
using UnityEngine;
using System;
using System.Text;

using HDTextLanguage;
using DormeBex;


public class VocPopup : PopupBase {

	public HDLabel emailLabel;

	public HDLabel messageLabel;

	private StringBuilder sb;

    public HDButton CloseButton;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);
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

    }


	public void Setting()
	{
		// 텍스트 받아 오자..
        emailLabel.ForceText("E-Mail");
        // These exact words are what ClickYesButton treats as "not filled in", so any change here
        // must be matched there.
        messageLabel.ForceText("Message");
	}

	public void ClickYesButton()
	{
		// The e-mail is checked first, so when both fields are unfilled only the e-mail error
		// appears. The error popup is added with the Overlap type and this popup stays open.
		if (emailLabel.text.Equals("E-Mail") || string.IsNullOrEmpty(emailLabel.text))
		{
			PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("VocErrorEmailEmptyText"), false, HDDefine.PopupAddType.Overlap);

			return;
		}
		else if (messageLabel.text.Equals("Message") || string.IsNullOrEmpty(messageLabel.text))
		{
			PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("VocErrorCommentEmptyText"), false, HDDefine.PopupAddType.Overlap);
			
			return;
		}
		else
		{
			// The label text is sent as typed; only the placeholder and emptiness are checked.
			DataManager.instance.sendVOC(emailLabel.text, messageLabel.text);
		}
		
		
		ClosePopup();

	}

	private void DeleteMethod()
	{
		ClosePopup();

	}
}
