/*
 * Generic message popup with a title, a comment and either one OK button or OK and Cancel buttons,
 * running callbacks supplied by the caller. Setting fills the labels, stores the delegates and
 * re-arms the buttons, and ClickYesButton and ClickNoButton each act once per Setting.
 */
using UnityEngine;
using System.Text;

public class SelectPopup : DormeBex.PopupBase
{
    public delegate void ButtonDelegate();
    public ButtonDelegate mYesDelegate;
    public ButtonDelegate mNoDelegate;

    public HDLabel SelectTitleLabel;
    public HDLabel SelectCommentLabel;
    public HDLabel OkaySingleButtonLabel;
    public HDLabel OkayMultiLabel;
    public HDLabel NoButtonLabel;

    public GameObject MultiOkay;
    public GameObject MultiCancel;
    public GameObject SingleOkay;

    public UIButton mBackKeyButton;

    private bool YesFlag;
    private bool NoFlag;
    StringBuilder sb;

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
        {
            CloseButton.NoButtonFlag = true;
        }
    }

    protected override void StartPopup()
    {
    }

    /// <summary>
    /// Popup Enable
    /// </summary>
    protected override void EnablePopup()
    {

    }

    /// <summary>
    /// Popup Disable
    /// </summary>
    protected override void DisablePopup()
    {
    }

    /// <summary>
    /// Popup Update
    /// </summary>
    protected override void UpdatePopup()
    {
    }

    /// <summary>
    /// Popup LateUpdate
    /// </summary>
    protected override void LateUpdatePopup()
    {
    }

    /// <summary>
    /// A null or empty Title hides the title label, Single true shows only the single OK button,
    /// and BackKeyUseFlag enables or disables mBackKeyButton.
    /// </summary>
    public void Setting(string Title, string Comment, bool Single = true, ButtonDelegate yes = null, ButtonDelegate no = null, bool BackKeyUseFlag = true)
    {


        // Resets the one-shot guards so a reused popup responds to its buttons again.
        YesFlag = false;
        NoFlag = false;
        if (string.IsNullOrEmpty(Title))
        {
            SelectTitleLabel.gameObject.SetActive(false);

        }
        else {
            SelectTitleLabel.gameObject.SetActive(true);
            SelectTitleLabel.text = Title;
        }
        SelectCommentLabel.text = Comment;

        mYesDelegate = yes;
        mNoDelegate = no;

        mBackKeyButton.enabled = BackKeyUseFlag;
        
        
       
        MultiOkay.SetActive(!Single);
        MultiCancel.SetActive(!Single);
        SingleOkay.SetActive(Single);
		
    }

    /// <summary>
    /// Runs the yes callback at most once; this method does not close the popup, so it stays open
    /// unless the callback closes it.
    /// </summary>
    public void ClickYesButton()
    {
        if (YesFlag)
            return;

        YesFlag = true;

        if (mYesDelegate != null)
        {
            mYesDelegate();
        }
    }

    /// <summary>
    /// Guarded like the yes button, then goes through DeleteMethod.
    /// </summary>
    public void ClickNoButton()
    {
        if (NoFlag)
            return;

        NoFlag = true;
        DeleteMethod();
    }

    /// <summary>
    /// 삭제
    /// </summary>
    private void DeleteMethod()
    {
        // When a no callback is given it runs instead of ClosePopup, so the popup stays open
        // unless that callback closes it; with none, the popup simply closes.
        if (mNoDelegate != null)
        {
            mNoDelegate();
        }
        else
        {
            ClosePopup();
        }
    }
}
