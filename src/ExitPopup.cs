using UnityEngine;
using DormeBex;
using HDDefine;

/// <summary>
/// Asks whether to quit the game (opened by the Android back key when nothing else is open). Yes
/// saves and quits; No closes the popup.
/// </summary>
public class ExitPopup : PopupBase
{
    public HDLabel TitleLabel;
    public HDLabel CommentLabel;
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
    /// The game is saved first, so nothing since the last autosave is lost.
    /// </summary>
    public void ClickExit()
    {
        DataManager.instance.SaveDataFile();
        Application.Quit();
    }

    public void ClickCancel()
    {
        ClosePopup();
    }

    private void DeleteMethod()
    {
        ClosePopup();
    }
}
