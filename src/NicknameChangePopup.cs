/*
 * Lets the player rename their account. Setting shows the current nickname, and ClickYesButton
 * rejects an unchanged name before sending Web_SetNickName. Input is blocked while the request is
 * in flight. The callback lifts the block, then either closes the popup with a success toast or
 * puts the old nickname back.
 */
using UnityEngine;
using System;
using DormeBex;
using HDSound;
using HDTextLanguage;
using HDDefine;

public class NicknameChangePopup : PopupBase
{
    public HDLabel NameLabel;
    System.Text.StringBuilder sb;
    public HDButton CloseButton;
    /// <summary>
    /// The nickname before the request. NetworkCallBack restores it on failure.
    /// </summary>
    string m_PrevNickName;

    protected override void InitializePopup()
    {
        m_MeObject = this.gameObject;
        m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
        m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
        m_TweenScale = this.GetComponentInChildren<TweenScale>();
        m_TweenAlpha = this.MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = this.BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = this.GetComponent<UIPanel>();
        BackgroundObject = this.transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(PopupAnimationType.Scale2);

        if (CloseButton != null)
            CloseButton.NoButtonFlag = true;
    }

    protected override void StartPopup() { }

    protected override void EnablePopup()
    {
        
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup() { }

    protected override void LateUpdatePopup() { }

    public void Setting()
    {
        NameLabel.ForceText(DataManager.instance.mNickName);
    }

    public void ClickYesButton()
    {
        // An empty stored nickname skips this check, so any entered text is then sent.
        if(!string.IsNullOrEmpty(DataManager.instance.mNickName) && DataManager.instance.mNickName.Equals(NameLabel.text))
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("NicknameChangePopup_SameText"), false);
            return;
        }
        
        // The stored nickname is set before the request, which presumably carries it. It is
        // restored if the request fails.
        m_PrevNickName = DataManager.instance.mNickName;
        DataManager.instance.mNickName = NameLabel.text;

        // Blocks touches until NetworkCallBack releases them, so the button cannot resend while a
        // request is pending.
        DataManager.instance.TouchBlock(true, true);

        Web_SetNickName SendPacket = new Web_SetNickName(NetworkCallBack);
        LanviRex.NetworkManager.instance.Web_Request(SendPacket, false);
    }

    /// <summary>
    /// The touch block is lifted on both outcomes. On failure the popup stays open with the
    /// previous nickname restored.
    /// </summary>
    void NetworkCallBack(bool bResult)
    {
        DataManager.instance.TouchBlock(false, false);

        if (bResult)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("NicknameChangePopup_CompleteText"), false);

            DeleteMethod();
        }
        else
        {
            DataManager.instance.mNickName = m_PrevNickName;
        }
    }

    void DeleteMethod()
    {
        ClosePopup();
    }
}
