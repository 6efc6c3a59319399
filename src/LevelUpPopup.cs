/*
 * Shows the level-up screen for one inventory item and lets the player pay for the next level with
 * either attribute stones or magic stones. Setting loads the item and its level-table row, and
 * fills the level, cost and DPS-preview labels. After a paid level-up, Refresh redraws the same
 * labels. Once the item hits its max level, Refresh opens a congratulation popup instead, and
 * mMaxFlag blocks further purchases. If the item is equipped, the current dungeon's party DPS is
 * also recomputed. Closing refreshes the inventory views before the popup itself closes.
 */
using UnityEngine;
using DormeBex;
using HDSound;
using HDDefine;
using HDStruct;
using HDTextLanguage;

public class LevelUpPopup : PopupBase
{
    public HDLabel LevelUpTitleLabel;
    public HDLabel NowLevelLabel;
    public HDLabel NextLevelLabel;
    public HDLabel SPLabel;        //장비 레벨업 SP
    public HDLabel MagicStoneLabel;
    public HDLabel LeftDPSLabel;
    public HDLabel RightDPSLabel;
    public UISprite PowederSprite;

    /// <summary>
    /// The item being levelled, set by Setting. Refresh and both click handlers read it.
    /// </summary>
    private UniversalObject mUO;
    /// <summary>
    /// Level-table row for the item's grade and current level. It supplies both costs checked by
    /// the click handlers, and it is reloaded after every level-up.
    /// </summary>
    private WeaponLevelInfo mWLI;
    /// <summary>
    /// Set when a purchase brings the level to the max level. Both click handlers return at once
    /// while it is true.
    /// </summary>
    private bool mMaxFlag;          // 최대 레벨 여부

    private DataManager DM;
    public HDButton CloseButton;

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

        // Closing through the base popup's delete path therefore also refreshes the inventory
        // views.
        DeleteDelegate = DeleteMethod;

        DM = DataManager.instance;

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

    protected override void UpdatePopup()
    {
    }

    protected override void LateUpdatePopup() { }

    /// <summary>
    /// Must be called before either click handler, because they depend on mUO and mWLI. The same
    /// label and preview logic is repeated in Refresh's non-max branch.
    /// </summary>
    public void Setting(int UniqueIndex)
    {
        mUO = DataManager.instance.GetInventoryItem(UniqueIndex);
        LevelUpTitleLabel.SetText(TextManager.instance.GetText(mUO.UniversalName));

        NowLevelLabel.text = mUO.stat.sLevel.Value.ToString();
        NextLevelLabel.text = (mUO.stat.sLevel.Value + 1).ToString();

        // The grade is stored 1-based, so it is shifted down by one to index the level table. The
        // same offset is used for ReinforceAbilityValue below.
        mWLI = DataManager.instance.mWeaponeLevelData.GetWeaponInfo((Grade)(mUO.stat.sGrade.Value - 1), mUO.stat.sLevel.Value);

        SPLabel.text = string.Format(Common.numberFormat, mWLI.mNeedGold);
        MagicStoneLabel.text = string.Format(Common.numberFormat, mWLI.mNeedCash);

        PowederSprite.spriteName = "ui_attributestone" + ((int)mUO.stat.mAttributeType + 1).ToString();

        LeftDPSLabel.text = mUO.stat.sDPS.Value.ToString();
        float ability = 0f;

        // The preview bonus is the next level's table ability plus a per-grade reinforcement value
        // times the reinforcement count. It is read as a percentage. Example: 10 + 2×5 = 20, so
        // calc = 0.2. Min attack 100 becomes 120 and max 200 becomes 240. At attack speed 1.5 the
        // DPS is (120+240)×0.5/1.5 = 120.
        ability += DataManager.instance.mWeaponeLevelData.GetWeaponInfo((Grade)(mUO.stat.sGrade.Value - 1), mUO.stat.sLevel.Value + 1).mAbility;
        ability += Common.ReinforceAbilityValue[mUO.stat.sGrade.Value - 1] * mUO.stat.sReinforcement.Value;

        float calc = ability * 0.01f;

        long calcMinAtt = mUO.stat.sMinAtt.Value + (long)(((float)mUO.stat.sMinAtt.Value * calc));
        long calcMaxAtt = mUO.stat.sMaxAtt.Value + (long)(((float)mUO.stat.sMaxAtt.Value * calc));
        long calcDPS = (long)((calcMinAtt + calcMaxAtt) * 0.5f / mUO.stat.sAttSpeed.Value);

        // The gain is wrapped in colour markup, so the increase draws in green after the new DPS.
        RightDPSLabel.text = string.Format("{0} ([00FF00]+{1}[-])", calcDPS, calcDPS - mUO.stat.sDPS.Value);

        mMaxFlag = false;
    }

    /// <summary>
    /// Runs after the level has already been raised. Reaching sMaxLevel shows the max-level popup,
    /// whose confirm runs CompleteLevelUp. Otherwise the costs and preview are rebuilt from the new
    /// level.
    /// </summary>
    void Refresh()
    {
        if (mUO.stat.sLevel.Value >= mUO.stat.sMaxLevel.Value)
        {
            SelectPopup sp = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);

            sp.Setting(TextManager.instance.GetText("Common_Congratulation")
                , TextManager.instance.GetText("LevelMaxMentText"), true, CompleteLevelUp, null, false);
        }
        else
        {
            mWLI = DataManager.instance.mWeaponeLevelData.GetWeaponInfo((Grade)(mUO.stat.sGrade.Value - 1), mUO.stat.sLevel.Value);
            SPLabel.text = string.Format(Common.numberFormat, mWLI.mNeedGold);
            MagicStoneLabel.text = string.Format(Common.numberFormat, mWLI.mNeedCash);

            NowLevelLabel.text = mUO.stat.sLevel.Value.ToString();
            NextLevelLabel.text = (mUO.stat.sLevel.Value + 1).ToString();
            LeftDPSLabel.text = mUO.stat.sDPS.Value.ToString();

            float ability = 0f;

            ability += DataManager.instance.mWeaponeLevelData.GetWeaponInfo((Grade)(mUO.stat.sGrade.Value - 1), mUO.stat.sLevel.Value + 1).mAbility;
            ability += Common.ReinforceAbilityValue[mUO.stat.sGrade.Value - 1] * mUO.stat.sReinforcement.Value;

            float calc = ability * 0.01f;

            long calcMinAtt = mUO.stat.sMinAtt.Value + (long)(((float)mUO.stat.sMinAtt.Value * calc));
            long calcMaxAtt = mUO.stat.sMaxAtt.Value + (long)(((float)mUO.stat.sMaxAtt.Value * calc));
            long calcDPS = (long)((calcMinAtt + calcMaxAtt) * 0.5f / mUO.stat.sAttSpeed.Value);

            RightDPSLabel.text = string.Format("{0} ([00FF00]+{1}[-])", calcDPS, calcDPS - mUO.stat.sDPS.Value);
        }
    }

    /// <summary>
    /// Pays with the item's own attribute type of stone, in the amount mWLI.mNeedGold (the value
    /// shown on SPLabel). If the player has too few stones, a toast is shown instead.
    /// </summary>
    public void ClickSPOkay()
    {
        if (mMaxFlag == true) return;

        if (mWLI.mNeedGold <= DataManager.instance.getAttributeGoods(AttributeGoodsType.Stone, mUO.stat.mAttributeType))
        {
            DataManager.instance.useAttributeGoods(AttributeGoodsType.Stone, mUO.stat.mAttributeType, mWLI.mNeedGold);
            DataManager.instance.LevelUpItem(mUO.UniversalIndex);
            SoundManager.instance.SoundPlay(eSound.LevelupPopupLevelUp, 1f);

            // Refresh must follow LevelUpItem so that it sees the new level. The max-level check
            // comes after it, so the final purchase still shows the congratulation popup.
            Refresh();

            if (mUO.stat.sLevel.Value == mUO.stat.sMaxLevel.Value)
                mMaxFlag = true;

            if (mUO.stat.mUseFlag == true)
            {
                // The world dungeon is swapped for NormalDungeon1 and stored back into DM, so the
                // DPS update targets a normal dungeon.
                if (DM.mNowViewDungeon == DungeonType.WorldDungeon)
                    DM.mNowViewDungeon = DungeonType.NormalDungeon1;

                // Read before DungeonEquipInfoRefresh, so afterDPS holds the old party DPS and
                // nowDPS holds the new one. ShowDPSChange gets both.
                long afterDPS = DM.mDungeonObjectList[DM.mNowViewDungeon].mLongDPS;

                DM.mDungeonObjectList[DM.mNowViewDungeon].DungeonEquipInfoRefresh(false, false, false);
                long nowDPS = DM.mDungeonObjectList[DM.mNowViewDungeon].mLongDPS;

                DM.GM.PartyDPSLabel.text = DM.mDungeonObjectList[DM.mNowViewDungeon].mDPSLabel.text;

                DM.GM.ShowDPSChange((int)afterDPS, (int)nowDPS, DM.mNowViewDungeon, 0f);
            }

            if (DM.mTutorialCompleteFlag == false)
                TutorialManager.instance.endTutorial();
        }
        else
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_AttributeStoneLack"), false);
        }
    }

    /// <summary>
    /// Same flow as ClickSPOkay, but it spends cash in the amount mNeedCash. The sound plays after
    /// the dungeon update. A shortfall opens a popup whose action is MagicStoneLackGotoShop.
    /// </summary>
    public void ClickMagicStoneOkay()
    {
        if (mMaxFlag == true) return;

        if (mWLI.mNeedCash <= DataManager.instance.sCash.Value)
        {
            DataManager.instance.useCash(mWLI.mNeedCash);
            DataManager.instance.LevelUpItem(mUO.UniversalIndex);

            Refresh();

            if (mUO.stat.sLevel.Value == mUO.stat.sMaxLevel.Value)
                mMaxFlag = true;

            if (mUO.stat.mUseFlag == true)
            {
                if (DM.mNowViewDungeon == DungeonType.WorldDungeon)
                    DM.mNowViewDungeon = DungeonType.NormalDungeon1;

                long afterDPS = DM.mDungeonObjectList[DM.mNowViewDungeon].mLongDPS;

                DM.mDungeonObjectList[DM.mNowViewDungeon].DungeonEquipInfoRefresh(false, false, false);
                long nowDPS = DM.mDungeonObjectList[DM.mNowViewDungeon].mLongDPS;

                DM.GM.PartyDPSLabel.text = DM.mDungeonObjectList[DM.mNowViewDungeon].mDPSLabel.text;

                DM.GM.ShowDPSChange((int)afterDPS, (int)nowDPS, DM.mNowViewDungeon, 0f);
            }

            if (DM.mTutorialCompleteFlag == false)
                TutorialManager.instance.endTutorial();

            SoundManager.instance.SoundPlay(eSound.LevelupPopupLevelUp, 1f);
        }
        else
        {
            SelectPopup sp = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);

            sp.Setting(TextManager.instance.GetText("MagicStoneLackTitleText")
                , string.Format(TextManager.instance.GetText("MagicStoneLackCommentText")), false, DataManager.instance.MagicStoneLackGotoShop, null, true);
        }
    }

    public void CloseLevelUpPopup()
    {
        DeleteMethod();
    }

    /// <summary>
    /// Runs from the close button and through DeleteDelegate. It refreshes the open inventory item
    /// popup and both inventory lists before ClosePopup.
    /// </summary>
    void DeleteMethod()
    {
        PopupManager.instance.GetPopup<InventoryItemPopup>(PopupType.InventoryItemPopup).Refresh();
        DataManager.instance.GM.InventoryUseEquipRefresh();
        DataManager.instance.GM.InventoryRefresh();

        ClosePopup();
    }

    /// <summary>
    /// Confirm action of the max-level popup. It closes that select popup first and then this one.
    /// </summary>
    void CompleteLevelUp()
    {
        if (DM.mTutorialCompleteFlag == false)
            TutorialManager.instance.endTutorial();

        PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
        CloseLevelUpPopup();
    }
}
