using UnityEngine;
using DormeBex;
using HDDefine;

/// <summary>
/// Today's event: the 28-day attendance page. Each DayObject shows one day's reward; the one
/// claimable today carries the get button (DayObject.ClickGetButton grants it).
/// </summary>
public class EventPopup : PopupBase
{
    public DayObject[] vDayObjects;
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
    /// Draws every day tile; day n (0-based) reads row n of the daily reward sheet.
    /// </summary>
    public void Setting()
    {
        for (int i = 0; i < vDayObjects.Length; i++)
        {
            vDayObjects[i].Refresh(i);
        }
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
