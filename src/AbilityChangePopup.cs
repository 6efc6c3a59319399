/*
 * Confirmation popup for an ability change. Setting fills the title, comment and cost labels,
 * stores an optional yes callback and re-arms the click guard. The yes button then runs that
 * callback at most once and closes the popup.
 */
using UnityEngine;
using System.Text;
using DormeBex;


public class AbilityChangePopup : PopupBase
{
	private StringBuilder sb;

	/// <summary>
	/// Set by the first handled yes click and cleared only by Setting, so repeated clicks cannot
	/// run the yes callback twice for one showing.
	/// </summary>
	private bool ClickFlag;

	public delegate void ButtonDelegate();
	public ButtonDelegate mYesDelegate;
	
	public HDLabel AbilityChangeTitleLabel;
	public HDLabel AbilityChangeCommentLabel;
	public HDLabel BuyButtonLabel;
	public HDLabel MagicStoneLabel;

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
		BackgroundObject = transform.Find( "BackgroundPanel" ).gameObject;
		SetAppearAnimationType( HDDefine.PopupAnimationType.Scale2 );
		
		if( CloseButton != null )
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
	
	protected override void UpdatePopup ()
	{
	}
	
	protected override void LateUpdatePopup()
	{
	}

	/// <summary>
	/// Cost is shown with Common.numberFormat; passing no yes callback makes confirming simply
	/// close the popup.
	/// </summary>
	public void Setting( int lockIndex, string Title, string Comment, int Cost, ButtonDelegate yes = null )
	{
		AbilityChangeTitleLabel.text = Title;

		AbilityChangeCommentLabel.text = Comment;

		mYesDelegate = yes;

		MagicStoneLabel.text = string.Format( Common.numberFormat, Cost );

		ClickFlag = false;
	}
	
	public void ClickYesButton()
	{
		// A second click after the first is ignored here, before the callback or ClosePopup can
		// run again.
		if( ClickFlag == true )	return;

		ClickFlag = true;
		
		if( mYesDelegate != null )
			mYesDelegate();
		
		ClosePopup();
	}
	
	private void DeleteMethod()
	{
		ClosePopup();
	}
	
}
