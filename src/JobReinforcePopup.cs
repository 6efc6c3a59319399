/*
 * Shows one hero job's current and next reinforce level side by side and performs the upgrade.
 * Setting loads the job's static table row and its runtime entry by the same index, then Refresh
 * fills in names, sprites, ability text and the magic-stone cost from those two records.
 * ClickReinforce spends the cost that the last Refresh stored and raises the reinforce level. It
 * recalculates dungeon stats when the job is assigned, then either redraws or shows a max-level
 * dialog. Every close path goes through DeleteMethod, which refreshes the underlying
 * JobChangePopup before closing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using HDSound;


public class JobReinforcePopup : DormeBex.PopupBase
{
    public HDLabel TitleLabel;
    public HDLabel BeforeNameLabel;
    public HDLabel BeforeAbilityLabel;
    public UISprite BeforeJobSprite;
    public UISprite BeforeHeroGradeSprite;
    public HDLabel AfterNameLabel;
    public HDLabel AfterAbilityLabel;
    public UISprite AfterJobSprite;
    public UISprite AfterHeroGradeSprite;

    public HDLabel MagicStoneLabel;

    /// <summary>
    /// Runtime state of the job; its nReinforce drives every before/after value and is incremented
    /// by ClickReinforce.
    /// </summary>
    private HDStruct.HeroJobInfo mHeroJobInfo;

    /// <summary>
    /// Static table row of the job, with base values, per-level increments, text keys and sprite
    /// index.
    /// </summary>
    private HDStruct.HeroJobLocalData mHeroJobLocalData;
    /// <summary>
    /// Created once in Setting and cleared before each label is built, so Refresh reuses one
    /// buffer.
    /// </summary>
    private StringBuilder sb = null;

    /// <summary>
    /// Cached by Refresh and read by ClickReinforce, so Refresh must have run for the current level
    /// before a click is handled.
    /// </summary>
    private int mReinforceCost = 0;

    public HDButton CloseButton;

    public JobReinforcePopup() { }
    protected override void InitializePopup()
    {
        // Binds the base class's tween, panel and background references; a missing BackgroundPanel
        // child makes Find return null and the .gameObject access throw.
        m_MeObject = this.gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();

        m_Panel = GetComponent<UIPanel>();

        BackgroundObject = this.transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        // DeleteMethod is the single close routine, also handed to the base class as its delete
        // delegate.
        DeleteDelegate = new CloseDelegate(DeleteMethod);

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

    public void Setting(int index)
    {
        if (sb == null)
            sb = new System.Text.StringBuilder();

        // Both records are looked up by the same index, so the job table and vHeroJobList must be
        // in the same order.
        mHeroJobLocalData = DataManager.instance.mHeroJobData.GetData(index);
        mHeroJobInfo = DataManager.instance.vHeroJobList[index];

        Refresh();
    }

    /// <summary>
    /// Value = base + (nReinforce + level) * increment; level 0 gives the current value and level 1
    /// gives the next. Example: base 10, increment 2, nReinforce 1 gives 12 now and 14 after.
    /// </summary>
    private float AbilityValue(int order,int level = 0)
    {
        if (order == 0)
            return mHeroJobLocalData.mAbility1Value + ((mHeroJobInfo.nReinforce + level) * mHeroJobLocalData.mAbility1Acc);
        else
            return mHeroJobLocalData.mAbility2Value + ((mHeroJobInfo.nReinforce + level) * mHeroJobLocalData.mAbility2Acc);
    }

    private void Refresh()
    {
        TitleLabel.text = string.Format(HDTextLanguage.TextManager.instance.GetText("JobReinforcePopupTitleText"), HDTextLanguage.TextManager.instance.GetText(mHeroJobLocalData.mJobName));
        BeforeNameLabel.text = HDTextLanguage.TextManager.instance.GetText(mHeroJobLocalData.mJobName);
        AfterNameLabel.text = HDTextLanguage.TextManager.instance.GetText(mHeroJobLocalData.mJobName);

        // Sprite names are numbers derived from the job's sprite index and level. Example:
        // nHeroSpriteIndex 2, nReinforce 1 gives 21 + 5 + 1 = "27" before and "28" after.
        BeforeJobSprite.spriteName = (21 + ((mHeroJobLocalData.nHeroSpriteIndex - 1) * 5) + mHeroJobInfo.nReinforce).ToString();
        BeforeHeroGradeSprite.spriteName = getStar(mHeroJobInfo.nReinforce);
        AfterJobSprite.spriteName = (21 + ((mHeroJobLocalData.nHeroSpriteIndex - 1) * 5) + mHeroJobInfo.nReinforce + 1).ToString();
        // At nReinforce 4 the next level is 5, which getStar maps back to "star1".
        AfterHeroGradeSprite.spriteName = getStar(mHeroJobInfo.nReinforce + 1);

        // Clears the shared builder so the before text does not carry over from a previous
        // Refresh.
        sb.Remove(0, sb.Length);
        sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mHeroJobLocalData.mAbility1Comment), AbilityValue(0,0)));
        sb.Append("\n");
        sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mHeroJobLocalData.mAbility2Comment), AbilityValue(1,0)));
        BeforeAbilityLabel.text = sb.ToString();
         
        // Cleared again so the after label holds only the next-level lines.
        sb.Remove(0, sb.Length);
        sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mHeroJobLocalData.mAbility1Comment), AbilityValue(0, 1)));
        sb.Append("\n");
        sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mHeroJobLocalData.mAbility2Comment), AbilityValue(1, 1)));
        AfterAbilityLabel.text = sb.ToString();

        // Cost grows linearly with the current level. Example: base 100, increment 50, nReinforce
        // 2 gives 200.
        mReinforceCost = mHeroJobLocalData.mReinforceCost + (mHeroJobInfo.nReinforce * mHeroJobLocalData.mReinforceCostAcc);
        MagicStoneLabel.text = string.Format(Common.numberFormat, mReinforceCost);
    }

    /// <summary>
    /// Maps 0–4 to "star1"–"star5"; any other value, negative or higher, falls back to "star1".
    /// </summary>
    private string getStar(int index)
    {
        switch (index)
        {
            case 0:
                return "star1";
            case 1:
                return "star2";
            case 2:
                return "star3";
            case 3:
                return "star4";
            case 4:
                return "star5";
        }

        return "star1";
   }


    // 직업 강화버튼
    public void ClickReinforce()
    {
        // Already at the cap, the button just closes the popup instead of charging.
        if (mHeroJobInfo.nReinforce < Common.HeroJobMaxReinforce)
        {
            // 강화
            if (DataManager.instance.sCash.Value >= mReinforceCost)
            {
                 // Deducts the amount cached by the last Refresh, which matches the level being
                 // upgraded from.
                 DataManager.instance.useCash(mReinforceCost);
                mHeroJobInfo.nReinforce++;

                // A value of -1 skips the dungeon recalculation and only refreshes job abilities.
                if (mHeroJobInfo.nUseHeroIndex != -1)
                {
                    // Five slots per dungeon type. Example: nUseHeroIndex 7 gives 7 / 5 = 1, the
                    // DungeonType with value 1.
                    HDDefine.DungeonType type = (HDDefine.DungeonType)(mHeroJobInfo.nUseHeroIndex / 5);

                    // DPS is read before and after the ability and equipment refresh so that
                    // ShowDPSChange can display the difference.
                    long before = DataManager.instance.mDungeonObjectList[type].mLongDPS;
                    DataManager.instance.JobAbilityRefresh(0, true);

                    DataManager.instance.mDungeonObjectList[type].DungeonEquipInfoRefresh(false, false, false);
                    long after = DataManager.instance.mDungeonObjectList[type].mLongDPS;
                    DataManager.instance.GM.ShowDPSChange((int)before, (int)after, type, 0);

                    SoundManager.instance.SoundPlay(eSound.JobReinforce, 1.0f);
                    // JobInitialize runs only on the assigned branch, after the DPS change has
                    // been shown.
                    DataManager.instance.JobInitialize();
                }
                else
                {
                    DataManager.instance.JobAbilityRefresh(0, true);
                }

                // Below the cap the popup stays open with the next level's values; reaching the
                // cap shows a dialog whose confirm calls CompleteReinforce.
                if (mHeroJobInfo.nReinforce < Common.HeroJobMaxReinforce)
                    Refresh();
                else
                {
                    // 축하 다이얼로그
                    DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup).
                        Setting(HDTextLanguage.TextManager.instance.GetText("Common_Congratulation"),
                                HDTextLanguage.TextManager.instance.GetText("ReinforceMaxMentText"), true, CompleteReinforce);
                }
            }
            else
            {
                //마석부족 다이얼로그
                DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup)
                    .Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")), false, DataManager.instance.MagicStoneLackGotoShop);
            }
        }
        else
        {
            DeleteMethod();
        }
    }

    // 강화 완료
    private void CompleteReinforce()
    {
        // Closes the congratulation dialog first, then this popup through the shared close
        // routine.
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
        DeleteMethod();
    }

    // 닫기 버튼
    public void ClickClosePopup()
    {
        DeleteMethod();
    }

    /// <summary>
    /// Expects a JobChangePopup to be open, because the lookup result is used directly to redraw it
    /// with the new level before this popup closes.
    /// </summary>
    private void DeleteMethod()
    {
        JobChangePopup popup = DormeBex.PopupManager.instance.GetPopup<JobChangePopup>(HDDefine.PopupType.JobChangePopup);
        popup.Refresh();

        ClosePopup();
    }


}
