/*
 * Shows a general yes/no dialog with an optional title and a message, in either a single-button or
 * a two-button layout. Callers supply the texts and callbacks through Setting, and can optionally
 * rename the buttons through ButtonTextSetting. The yes button only invokes its callback. The no
 * button invokes its callback, and only when no callback is set does it close the dialog itself.
 */
using UnityEngine;
using HDTextLanguage;

public class ReviewPopup : DormeBex.PopupBase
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
	public HDButton CloseButton;

	System.Text.StringBuilder sb;
	
	protected override void InitializePopup()
	{
		m_MeObject = this.gameObject;
		m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
		m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
		m_TweenScale = this.GetComponentInChildren<TweenScale>();
		m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel = this.GetComponent<UIPanel>();
		BackgroundObject = transform.Find("BackgroundPanel").gameObject;
		SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);
		if(CloseButton != null)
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
	
	/// <summary>
	/// Takes text keys, not display text. An empty or null key keeps that button's current label.
	/// The yes text goes to both layouts' labels, so it shows whichever layout Setting picks.
	/// </summary>
	public void ButtonTextSetting(string yes, string no)
	{
		if(!string.IsNullOrEmpty(yes))
		{
			OkayMultiLabel.ForceText(TextManager.instance.GetText(yes));
			OkaySingleButtonLabel.ForceText(TextManager.instance.GetText(yes));
		}
		if(!string.IsNullOrEmpty(no))
		{
			NoButtonLabel.ForceText(TextManager.instance.GetText(no));
		}
	}
	
	/// <summary>
	/// An empty title hides the title label. Single shows only SingleOkay; false shows the
	/// MultiOkay and MultiCancel pair.
	/// </summary>
	public void Setting(string Title, string Comment, bool Single = true, ButtonDelegate yes = null, ButtonDelegate no = null)
	{
		if(string.IsNullOrEmpty(Title))
		{
			SelectTitleLabel.gameObject.SetActive(false);
		}
		else
		{
			SelectTitleLabel.gameObject.SetActive(true);
			SelectTitleLabel.text = Title;
		}
		SelectCommentLabel.text = Comment;
		mYesDelegate = yes;
		mNoDelegate = no;
		MultiOkay.SetActive(!Single);
		MultiCancel.SetActive(!Single);
		SingleOkay.SetActive(Single);
	}
	
	/// <summary>
	/// Does not close the dialog, so closing is left to the yes callback.
	/// </summary>
	public void ClickYesButton()
	{
		if(mYesDelegate != null)
			mYesDelegate();
	}
	
	public void ClickNoButton()
	{
		DeleteMethod();
	}

	/// <summary>
	/// A non-null no callback replaces the default close, so that callback must close the dialog if
	/// it should go away.
	/// </summary>
	void DeleteMethod()
	{
		if(mNoDelegate != null)
		{
			mNoDelegate();
		}
		else
		{
			ClosePopup();
		}
	}
}
