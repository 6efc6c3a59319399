/*
 * Confirmation popup for a reinforcement paid with DataManager cash. Setting stores the grade and
 * percent, shows twice the percent and reads the cost for that grade from
 * Common.WeaponReinforceBlessCost. ClickOkay compares the player's cash with that cost. If there
 * is enough, it hands off to ReinforcePopup.ClickUnConditinal and closes. If not, it opens a
 * shortage dialog that leads to the shop.
 */
using UnityEngine;
using HDTextLanguage;
using DormeBex;


public class UnconditionalPopup : PopupBase {

	public HDLabel UnconditionPercentLabel;
	public HDLabel MagicStoneLabel;
    public ReinforcePopup mReinforcePopup;

    private int mSuccessPercent;
    private int mGrade;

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

        // Starting label text. Setting replaces it with the cost for one specific grade.
        MagicStoneLabel.text = string.Format(Common.numberFormat, Common.WeaponReinforceBlessCost);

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

    /// <summary>
    /// grade is 1-based: grade 3 with percent 15 shows 30 and reads cost index 2. A grade below 1
    /// would give a negative index.
    /// </summary>
    public void Setting(int grade,int percent)
    {
        mSuccessPercent = percent;
        UnconditionPercentLabel.SetText(new string[] { (mSuccessPercent * 2).ToString() });
        mGrade = grade - 1;
        MagicStoneLabel.ForceText(string.Format(Common.numberFormat, Common.WeaponReinforceBlessCost[mGrade]));
    }

    public void ClickOkay()
    {
        // Clicks are ignored while mCloseFlag is set.
        if (mCloseFlag == true)
            return;

        // This method only checks the balance; it takes no cash itself.
        if (DataManager.instance.sCash.Value >= Common.WeaponReinforceBlessCost[mGrade])
        {

            if (mReinforcePopup != null)
            {
                mReinforcePopup.ClickUnConditinal();

            }
            ClosePopup();
        }
        else
        {          
            // Not enough cash: a SelectPopup offers MagicStoneLackGotoShop as its action, and this
            // popup stays open.
            SelectPopup popup = PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            popup.Setting(TextManager.instance.GetText("MagicStoneLackTitleText"),
                            string.Format(TextManager.instance.GetText("MagicStoneLackCommentText")), false
                            , DataManager.instance.MagicStoneLackGotoShop, null, true);

            return;
        }

    }

}
