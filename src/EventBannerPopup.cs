using UnityEngine;
using DormeBex;
using HDDefine;

/// <summary>
/// An event banner. Tapping the banner closes it and opens the event page (EventPopup); the close
/// button only closes it.
/// </summary>
public class EventBannerPopup : PopupBase
{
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
        SetAppearAnimationType(PopupAnimationType.Scale2);

        DeleteDelegate = DeleteMethod;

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

    /// <summary>
    /// The banner closes and the event page opens in its place.
    /// </summary>
    public void ClickBanner()
    {
        ClosePopup();
        EventPopup popup = PopupManager.instance.CreatePopup<EventPopup>(PopupType.EventPopup);
        popup.Setting();
    }

    public void ClickClose()
    {
        ClosePopup();
    }

    private void DeleteMethod()
    {
        ClosePopup();
    }
}
