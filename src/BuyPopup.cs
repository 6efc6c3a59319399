/*
 * Confirmation popup for a purchase priced in magic stones, compared against sCash. Setting fills
 * the title, comment and price, stores an optional callback and re-arms the click guard. On Yes,
 * if sCash covers the price, it is passed to useCash, the callback runs and the popup closes;
 * otherwise a SelectPopup opens that leads to the shop.
 */
using UnityEngine;

public class BuyPopup : DormeBex.PopupBase
{
    public delegate void ButtonDelegate();
    public ButtonDelegate mYesDelegate;

    public HDLabel BuyTitleLabel;
    public HDLabel BuyCommentLabel;
    public HDLabel BuyButtonLabel;
	
    public HDLabel MagicStoneLabel;

	System.Text.StringBuilder sb;

	int gold;
	
	bool mClickFlag;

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

    public void Setting(string Title, string Comment, int Money, ButtonDelegate yes = null)
    {
        BuyTitleLabel.text = Title;
        BuyCommentLabel.text = Comment;
		mYesDelegate = yes;
		gold = Money;
		
        MagicStoneLabel.text = string.Format(Common.numberFormat, Money);

		// Re-arms ClickYesButton; a popup shown again without calling Setting keeps ignoring taps.
		mClickFlag = false;
    }

    public void ClickYesButton()
    {
        // Blocks a second tap, such as a double tap, from paying twice before the popup has
        // finished closing.
        if(mClickFlag)  return;
        mClickFlag = true;
        
        //조건 확인
        if(gold <= DataManager.instance.sCash.Value)    //마석 충분
        {
            // A price equal to the balance passes, e.g. 100 against 100. The cost is passed to
            // useCash before mYesDelegate runs.
            DataManager.instance.useCash(gold);

            if(mYesDelegate != null)    mYesDelegate();
            ClosePopup();
        }
        else    //마석 부족
        {
            // The guard stays set on this path, so this popup ignores further Yes taps until
            // Setting runs again.
            SelectPopup wSelectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            wSelectPopup.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"),
                string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")),
                false, DataManager.instance.MagicStoneLackGotoShop, null, true);    //yes버튼 상전 이동으로 가기
        }
    }

    void DeleteMethod()
    {
        ClosePopup();
    }
}
