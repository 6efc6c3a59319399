/*
 * Town building popup that shows one building's level, experience, description, sprite and
 * construction state along with currency totals. It lets the player level the building up, finish
 * or speed up construction, and close the popup. Setting(type) must run first: it stores the
 * building type and village data that every later method reads, fills either the hero-house cells
 * or the ability cells, and sizes the grid cells to the screen. Refresh re-reads the data for that
 * stored type. LateUpdatePopup polls DataManager every frame for the construction countdown and,
 * only while this popup is on top, for the currency labels.
 */
using UnityEngine;
using System.Collections.Generic;
using HDTextLanguage;
using HDDefine;
using System;
using System.Text;

public class TownCommonPopup : DormeBex.PopupBase 
{
    /// <summary>
    /// Cached in InitializePopup; every other method reads building state through it, so none of
    /// them can run before initialization.
    /// </summary>
    private DataManager DM;

    public HDLabel GoldLabel;
    public HDLabel MagicStoneLabel;

    public HDLabel BuildingLevelLabel;
    public HDLabel BuildingTitleLabel;
    public HDLabel BuildingCommentLabel;
    public HDLabel BuildingExpLabel;
    public HDLabel BuildingLevelUpButtonLabel;
    public UISlider BuildingExpSlider;

    public UIWidget BuildingSpriteRect;
    public UISprite BuildingSprite;

    //중앙의 기본 타운 UI
    public UIScrollView mNormalScrollview;
    public UIPanel mNormalPanel;
    public UIGrid mNormalGrid;
    /// <summary>
    /// Set in Setting from a 684 by 262 base size scaled to the background or screen width.
    /// </summary>
    Vector2 mNormalCellSize;

    //중앙의 히어로 하우스 UI
    public UIScrollView mHeroHouseScrollview;
    public UIPanel mHeroHousePanel;
    public UIGrid mHeroHouseGrid;
    Vector2 mHeroHouseCellSize;

    public UISprite LevelUpButtonSprite;
    public UIButton LevelUPButton;

    /// <summary>
    /// Fixed pool of ability cells; cells past the building's ability count are hidden rather than
    /// created or destroyed.
    /// </summary>
    public TownNormalCell[] vNormalCellList;
    /// <summary>
    /// Index i of this array is passed to each cell as a DungeonType, so the array order must match
    /// that enum.
    /// </summary>
    public HeroHouseCell[] vHeroCellList;

    public GameObject ConstructionObject;
    public UISlider ConstructionSlider;
    public HDLabel ConstructionTimeLabel;
    public HDLabel ConstructionCommentLabel;
    public GameObject OkayButtonObject;
    public GameObject FastOkayButtonObject;

    public GameObject NormalCellParent;
    public GameObject HeroHouseCellParent;

    public GameObject GoldSpriteObject;
    public UISprite GoldSprite;
    public UILabel mFastOkayLabel;

    /// <summary>
    /// Set only by Setting; Refresh, LateUpdatePopup and every click handler act on whatever
    /// building was chosen last.
    /// </summary>
    HDDefine.BuildingType mBuildingType;
    HDStruct.VillageInfoData mVillageData;
    List< HDStruct.VillageAbilityInfoData > vAbilityList = new List<HDStruct.VillageAbilityInfoData>();
    StringBuilder stringBuilder = new StringBuilder();

    /// <summary>
    /// Last values written to the currency labels, so LateUpdatePopup rewrites text only on change.
    /// mBackupGold holds rebirth points for normal buildings and gold for the hero house.
    /// </summary>
    long mBackupGold = 0;
    long mBackupCash = 0;

    public HDButton CloseButton;


    protected override void InitializePopup()
    {
            m_MeObject = this.gameObject;
            m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
            m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
            m_TweenScale = this.GetComponentInChildren<TweenScale>();
            m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
            m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
            m_Panel = GetComponent<UIPanel>();

            BackgroundObject = this.transform.Find("BackgroundPanel").gameObject;
            SetAppearAnimationType(PopupAnimationType.Scale2);
            DM = DataManager.instance;
            // Points the base close path at DeleteMethod, so closes through DeleteDelegate also
            // clear the hero-house notification.
            DeleteDelegate = new DormeBex.PopupBase.CloseDelegate( DeleteMethod );

			if(CloseButton != null)
			{
				CloseButton.NoButtonFlag = true;
			}
        }

        protected override void StartPopup()
        {

        }

        protected override void EnablePopup()
        {
            // Both scroll panels sit one depth above the popup panel and share its sorting order,
            // with a render queue 10 higher, so the cell contents draw over the popup's own
            // widgets.
            mNormalPanel.depth = m_Panel.depth + 1;
            mNormalPanel.sortingOrder = m_Panel.sortingOrder;
            mNormalPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;

            mHeroHousePanel.depth = m_Panel.depth + 1;
            mHeroHousePanel.sortingOrder = m_Panel.sortingOrder;
            mHeroHousePanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
        }

        protected override void DisablePopup()
        {
        }

        protected override void UpdatePopup()
        {
        }

        protected override void LateUpdatePopup()
        {
            if (DM.vVillageDataList[mBuildingType].BuildingFlag)
            {
                // Shows the completed state only while the slider is not 0. Once it is set to 1,
                // this block runs again on every frame for as long as the remaining time stays at
                // or below 0.
                if (DM.vVillageDataList[mBuildingType].mBuildNowTime <= 0)
                {
                    if (ConstructionSlider.value != 0)
                    {
                        OkayButtonObject.SetActive(true);
                        FastOkayButtonObject.SetActive(false);
                        ConstructionTimeLabel.text = TextManager.instance.GetText("StructureCompleteText");
                        ConstructionSlider.value = 1;
                    }
                }
                else if (DM.vVillageDataList[mBuildingType].mBuildNowTime > 0)
                {
                    // For example, 3725 s remaining gives Hours 1 and the hour format with 1, 2,
                    // 5; 125 s gives Hours 0 and the minute format with 2, 5.
                    TimeSpan time = TimeSpan.FromSeconds(DM.vVillageDataList[mBuildingType].mBuildNowTime);

                    if (time.Hours != 0)
                    {
                        ConstructionTimeLabel.text = string.Format(Common.HourTimeFormat, (int)time.TotalHours, time.Minutes, time.Seconds);
                    }
                    else
                    {
                        ConstructionTimeLabel.text = string.Format(Common.TimeFormat, time.Minutes, time.Seconds);
                    }
                    // Fills the bar by the elapsed share of the build time: 1 minus remaining time
                    // over total time.
                    ConstructionSlider.value = 1 - DM.vVillageDataList[mBuildingType].mBuildNowTime / DM.vVillageDataList[mBuildingType].mBuildTime;
                }
            }

            //값이 다를 시만 텍스트 수정
            if (DormeBex.PopupManager.instance.GetTopDepthPopupType() == ePopupType)
            {
                // Normal buildings show rebirth points in the gold slot and the hero house shows
                // gold, matching the icon chosen in Setting.
                if (mBackupGold != DataManager.instance.sRebirthPoint.Value && mBuildingType != HDDefine.BuildingType.HeroHouse)
                {
                    GoldLabel.text = string.Format(Common.numberFormat, DataManager.instance.sRebirthPoint.Value);
                    mBackupGold = DataManager.instance.sRebirthPoint.Value;
                }
                else if (mBackupGold != DataManager.instance.sGold.Value && mBuildingType == HDDefine.BuildingType.HeroHouse)
                {
                    GoldLabel.text = string.Format(Common.numberFormat, DataManager.instance.sGold.Value);
                    mBackupGold = DataManager.instance.sGold.Value;
                }

                if (mBackupCash != DataManager.instance.sCash.Value)
                {
                    MagicStoneLabel.text = string.Format(Common.numberFormat, DataManager.instance.sCash.Value);
                    mBackupCash = DataManager.instance.sCash.Value;
                }
            }
        }

    /// <summary>
    /// Re-reads data for the already stored mBuildingType. Unlike Setting, it does not resize or
    /// reposition the grids, change the currency icon or reset the fast-upgrade price label.
    /// </summary>
    public void Refresh()
    {
        //히어로 하우스 하우스 관련 UI
        if(mBuildingType == HDDefine.BuildingType.HeroHouse)
        {
            NormalCellParent.SetActive(false);
            HeroHouseCellParent.SetActive(true);

            mVillageData = DM.mVillageData.GetData(mBuildingType);

            for (int i = 0; i < vHeroCellList.Length; i++)
            {
                vHeroCellList[i].Refresh();
            }
            GoldLabel.text = string.Format(Common.numberFormat, DataManager.instance.sGold.Value);
        }
        else
        {
            NormalCellParent.SetActive(true);
            HeroHouseCellParent.SetActive(false);

            mVillageData = DM.mVillageData.GetData(mBuildingType);
            vAbilityList = DM.mVillageAbilityData.GetData(mBuildingType);

            for (int i = 0; i < vNormalCellList.Length; i++)
            {
                // Shows one cell per ability and hides the rest; for example, 5 cells and 3
                // abilities shows cells 0 to 2 and hides 3 and 4.
                if (vAbilityList.Count > i)
                {
                    vNormalCellList[i].gameObject.SetActive(true);
                    vNormalCellList[i].Setting(vAbilityList[i]);
                }
                else
                {
                    vNormalCellList[i].gameObject.SetActive(false);
                }
            }
            GoldLabel.text = string.Format(Common.numberFormat, DataManager.instance.sRebirthPoint.Value);

        }
        MagicStoneLabel.text = string.Format(Common.numberFormat, DataManager.instance.sCash.Value);

        BuildingTitleLabel.text = TextManager.instance.GetText(mVillageData.mTitle);
        BuildingCommentLabel.text = TextManager.instance.GetText(mVillageData.mComment);
        // The percentage is capped at 100 for display only; 150 of 100 exp reads
        // "150/100(100.00%)".
        float Per = (float)DM.vVillageDataList[mBuildingType].mNowExp / (float)DM.vVillageDataList[mBuildingType].mExp * 100f;
        BuildingExpLabel.text = string.Format("{0}/{1}({2:#,##0.00}%)",   DM.vVillageDataList[mBuildingType].mNowExp , DM.vVillageDataList[mBuildingType].mExp, Per > 100f ? 100f : Per);
        BuildingLevelLabel.gameObject.SetActive(true);
        // Levels are stored zero-based and shown one-based; the label switches to MAX once the
        // shown level reaches mLevelLimit.
        BuildingLevelLabel.text = string.Format("Lv.{0}", DM.vVillageDataList[mBuildingType].mLevel + 1);

        if (DM.vVillageDataList[mBuildingType].mLevel + 1 >= mVillageData.mLevelLimit)
        {
            BuildingLevelLabel.text = "Lv.MAX";
        }

        // Types not listed here keep whatever sprite name was set before.
        switch (mBuildingType)
        {
            case HDDefine.BuildingType.RebirthLab:    BuildingSprite.spriteName = "ui_quick_9"; break;
            case HDDefine.BuildingType.LegendLab:     BuildingSprite.spriteName = "ui_quick_7"; break;
            case HDDefine.BuildingType.AttributeLab:  BuildingSprite.spriteName = "ui_quick_13"; break;
            case HDDefine.BuildingType.SpiritHouse:   BuildingSprite.spriteName = "ui_quick_11"; break;
            case HDDefine.BuildingType.ForgeHouse:    BuildingSprite.spriteName = "ui_quick_14"; break;
            case HDDefine.BuildingType.Market:      BuildingSprite.spriteName = "ui_quick_8"; break;
            case HDDefine.BuildingType.HeroHouse:     BuildingSprite.spriteName = "ui_quick_12"; break;
        }

        // MakePixelPerfect resets the sprite to its native size, and the longer side is then
        // scaled to the frame. For example, a 400 by 200 sprite in a 200-wide frame gets 200/400 -
        // 0.3 = 0.2, so it becomes 80 by 40. Square sprites keep their native size.
        BuildingSprite.MakePixelPerfect();

        if(BuildingSprite.width > BuildingSprite.height)
        {
            float spriteScale = (float)BuildingSpriteRect.width / (float)BuildingSprite.width - 0.3f;
            BuildingSprite.width     = (int)(BuildingSprite.width * spriteScale);
            BuildingSprite.height    = (int)(BuildingSprite.height * spriteScale);
        }
        else if(BuildingSprite.width < BuildingSprite.height)
        {
            float spriteScale = (float)BuildingSpriteRect.height / (float)BuildingSprite.height - 0.4f;
            BuildingSprite.width = (int)(BuildingSprite.width * spriteScale);
            BuildingSprite.height = (int)(BuildingSprite.height * spriteScale);
        }

        //건설중.
        ConstructionObject.SetActive(DM.vVillageDataList[mBuildingType].BuildingFlag);
        FastOkayButtonObject.SetActive(DM.vVillageDataList[mBuildingType].mBuildNowTime > 0 ? true : false);
        OkayButtonObject.SetActive(!FastOkayButtonObject.activeSelf);
        // Unlike the label percentage, this ratio is not capped.
        BuildingExpSlider.value = (float)DM.vVillageDataList[mBuildingType].mNowExp / (float)DM.vVillageDataList[mBuildingType].mExp;
    }

    /// <summary>
    /// Entry point after the popup is created. It stores the type, fills the matching cell list,
    /// sizes its grid, sets the currency icon and the fast-upgrade price, and then updates the
    /// shared building header the same way Refresh does.
    /// </summary>
    public void Setting(HDDefine.BuildingType type)
    {
        //히어로 하우스 하우스 관련 UI
        if (type == HDDefine.BuildingType.HeroHouse)
        {
            NormalCellParent.SetActive(false);
            HeroHouseCellParent.SetActive(true);

            mBuildingType = type;
            mVillageData = DM.mVillageData.GetData(type);

            // Cells scale from a 720-wide layout, using the screen width when the screen is
            // narrower than the background. For example, a 720 background on a 540 screen gives
            // 0.75, so hero cells are 513 by 324 and normal cells are 513 by 196.5.
            float scale = MainBackgroundSprite.width / 720f;

            if(DataManager.instance.ScreenSize.x < MainBackgroundSprite.width)
            {
                scale = DataManager.instance.ScreenSize.x / 720f;
            }
            mHeroHouseCellSize = new Vector2(684 * scale, 432 * scale);
            mHeroHouseGrid.cellWidth = mHeroHouseCellSize.x;
            mHeroHouseGrid.cellHeight = mHeroHouseCellSize.y;

            for (int i = 0; i < vHeroCellList.Length; i++)
            {
                vHeroCellList[i].GetComponent<UIWidget>().width = (int)mHeroHouseCellSize.x;
                vHeroCellList[i].Setting((HDDefine.DungeonType)i);
            }
            // The grid and scroll view are repositioned after the cell widths change, so the
            // layout uses the new sizes.
            mHeroHouseGrid.Reposition();
            mHeroHouseScrollview.ResetPosition();


            GoldSpriteObject.SetActive(true);
            GoldLabel.text = string.Format(Common.numberFormat, DataManager.instance.sGold.Value);
            GoldSprite.spriteName = "ui_main_5";
            // Shows the speed-up price in magic stones, the same constant that
            // ClickConstructionFastOkay checks against sCash.
            mFastOkayLabel.text = Common.BuildFastUpgradeCost.ToString();

        }
        else
        {
            NormalCellParent.SetActive(true);
            HeroHouseCellParent.SetActive(false);

            mBuildingType = type;
            mVillageData = DM.mVillageData.GetData(type);
            vAbilityList = DM.mVillageAbilityData.GetData(type);
            for (int i = 0; i < vNormalCellList.Length; i ++)
            {
                if (vAbilityList.Count > i)
                {
                    vNormalCellList[i].gameObject.SetActive(true);
                    vNormalCellList[i].Setting(vAbilityList[i]);
                }
                else
                {
                    vNormalCellList[i].gameObject.SetActive(false);
                }
            }

            float scale = MainBackgroundSprite.width / 720f;

            if (DataManager.instance.ScreenSize.x < MainBackgroundSprite.width)
            {
                scale = DataManager.instance.ScreenSize.x / 720f;
            }
            mNormalCellSize = new Vector2(684 * scale, 262 * scale);
            mNormalGrid.cellWidth = mNormalCellSize.x;
            mNormalGrid.cellHeight = mNormalCellSize.y;

            for(int i = 0; i < vNormalCellList.Length; i++)
            {
                vNormalCellList[i].GetComponent<UIWidget>().width = (int)mNormalCellSize.x;
            }
            mNormalGrid.Reposition();
            mNormalScrollview.ResetPosition();

            GoldSpriteObject.SetActive(true);
            GoldLabel.text = string.Format(Common.numberFormat, DataManager.instance.sRebirthPoint.Value);
            GoldSprite.spriteName = "ui_inven_10";

            // While the town tutorial is unfinished, speed-up is shown as free, matching
            // ClickConstructionFastOkay, which skips the cash check in that case.
            if (DM.mTutorialTownCompleteFlag == false)
            {
                mFastOkayLabel.text = "0";
            }
            else
            {
                mFastOkayLabel.text = Common.BuildFastUpgradeCost.ToString();
            }
        }
        MagicStoneLabel.text = string.Format(Common.numberFormat, DataManager.instance.sCash.Value);

        BuildingTitleLabel.text = TextManager.instance.GetText(mVillageData.mTitle);
        BuildingCommentLabel.text = TextManager.instance.GetText(mVillageData.mComment);
        float Per = (float)DM.vVillageDataList[mBuildingType].mNowExp / (float)DM.vVillageDataList[mBuildingType].mExp * 100f;
        BuildingExpLabel.text = string.Format("{0}/{1}({2:#,##0.00}%)", DM.vVillageDataList[type].mNowExp, DM.vVillageDataList[type].mExp, Per > 100f ? 100f : Per);
        BuildingLevelLabel.gameObject.SetActive(true);
        BuildingLevelLabel.text = string.Format("Lv.{0}", DM.vVillageDataList[type].mLevel + 1);

        if (DM.vVillageDataList[mBuildingType].mLevel + 1 >= mVillageData.mLevelLimit)
        {
            BuildingLevelLabel.text = "Lv.MAX";
        }

        switch (type)
        {
            case HDDefine.BuildingType.RebirthLab: BuildingSprite.spriteName = "ui_quick_9"; break;
            case HDDefine.BuildingType.LegendLab: BuildingSprite.spriteName = "ui_quick_7"; break;
            case HDDefine.BuildingType.AttributeLab: BuildingSprite.spriteName = "ui_quick_13"; break;
            case HDDefine.BuildingType.SpiritHouse: BuildingSprite.spriteName = "ui_quick_11"; break;
            case HDDefine.BuildingType.ForgeHouse: BuildingSprite.spriteName = "ui_quick_14"; break;
            case HDDefine.BuildingType.Market: BuildingSprite.spriteName = "ui_quick_8"; break;
            case HDDefine.BuildingType.HeroHouse: BuildingSprite.spriteName = "ui_quick_12"; break;
        }

        BuildingSprite.MakePixelPerfect();

        if (BuildingSprite.width > BuildingSprite.height)
        {
            float spriteScale = (float)BuildingSpriteRect.width / (float)BuildingSprite.width - 0.3f;
            BuildingSprite.width = (int)(BuildingSprite.width * spriteScale);
            BuildingSprite.height = (int)(BuildingSprite.height * spriteScale);
        }
        else if (BuildingSprite.width < BuildingSprite.height)
        {
            float spriteScale = (float)BuildingSpriteRect.height / (float)BuildingSprite.height - 0.4f;
            BuildingSprite.width = (int)(BuildingSprite.width * spriteScale);
            BuildingSprite.height = (int)(BuildingSprite.height * spriteScale);
        }

        //건설중.
        ConstructionObject.SetActive(DM.vVillageDataList[mBuildingType].BuildingFlag);
        FastOkayButtonObject.SetActive(DM.vVillageDataList[mBuildingType].mBuildNowTime > 0 ? true : false);
        OkayButtonObject.SetActive(!FastOkayButtonObject.activeSelf);
        BuildingExpSlider.value = (float)DM.vVillageDataList[type].mNowExp / (float)DM.vVillageDataList[type].mExp;
    }

    /// <summary>
    /// At the level limit, shows an overlapping max-level message. With enough exp, it levels up
    /// without magic stones and switches to the construction view. Otherwise it opens a BuyPopup
    /// whose confirmation calls useCashLevelup.
    /// </summary>
    public void ClickBuildingLevelUp()
    {

        if (DM.vVillageDataList[mBuildingType].mLevel + 1 < mVillageData.mLevelLimit)
        {
            if (DM.vVillageDataList[mBuildingType].mNowExp >= DM.vVillageDataList[mBuildingType].mExp)
            {
                DataManager.instance.BuildingLevelUp(mBuildingType, false);
                ConstructionObject.SetActive(true);
                FastOkayButtonObject.SetActive(DM.vVillageDataList[mBuildingType].mBuildNowTime > 0 ? true : false);
                OkayButtonObject.SetActive(!FastOkayButtonObject.activeSelf);

                // During the town tutorial, sets the main progress index and starts the tutorial
                // again so the next guided step follows the level-up.
                if (!DM.mTutorialTownCompleteFlag)
                {
                    DM.mTutorialMainProgressIndex = 48;
                    TutorialManager.instance.startTutorial(0);
                }
            }
            else
            {
                // In the tutorial, while the Star1WeaponAttUp ability is below level 2, the
                // magic-stone level-up is offered at a cost of 0.
                if (!DM.mTutorialTownCompleteFlag && DM.vVillageAbilityDataList[VillageAbilityType.Star1WeaponAttUp].mLevel < 2 )
                {
                    DM.mTutorialMainProgressIndex = 47;
                    TutorialManager.instance.startTutorial(0);
                    BuyPopup Popup = DormeBex.PopupManager.instance.CreatePopup<BuyPopup>(HDDefine.PopupType.BuyPopup);
                    Popup.Setting(TextManager.instance.GetText("BuildingLevelUpTitleText"), TextManager.instance.GetText("BuildingLevelupCommentText"), 0, useCashLevelup);
                    return;
                }
                else
                {
                    // Cost is the missing exp times mExpPerMagicStone, rounded up and capped at
                    // mMaxExpMagicStone. For example, 150 missing at 0.1 gives 15, and a cap of 10
                    // makes it 10.
                    int requireMagicStone = Mathf.CeilToInt(((float)DM.vVillageDataList[mBuildingType].mExp - (float)DM.vVillageDataList[mBuildingType].mNowExp) * DataManager.instance.mVillageData.GetData(mBuildingType).mExpPerMagicStone);

                    if (requireMagicStone > DataManager.instance.mVillageData.GetData(mBuildingType).mMaxExpMagicStone)
                    {
                        requireMagicStone = DataManager.instance.mVillageData.GetData(mBuildingType).mMaxExpMagicStone;
                    }

                    BuyPopup Popup = DormeBex.PopupManager.instance.CreatePopup<BuyPopup>(HDDefine.PopupType.BuyPopup);
                    Popup.Setting(TextManager.instance.GetText("BuildingLevelUpTitleText"), TextManager.instance.GetText("BuildingLevelupCommentText"), requireMagicStone, useCashLevelup);
                }
            }
        }
        else
        {
            DormeBex.PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("UpgradeMaxLevelText"), false, HDDefine.PopupAddType.Overlap);
        }
    }

    /// <summary>
    /// Callback from the BuyPopup. It levels up through the magic-stone path, shows the
    /// construction view and, in the tutorial, ends the tutorial and keeps the speed-up price at 0.
    /// </summary>
    void useCashLevelup()
    {
        DataManager.instance.BuildingLevelUp(mBuildingType, true);
        ConstructionObject.SetActive(true);
        FastOkayButtonObject.SetActive(DM.vVillageDataList[mBuildingType].mBuildNowTime > 0 ? true : false);
        OkayButtonObject.SetActive(!FastOkayButtonObject.activeSelf);

        if (!DM.mTutorialTownCompleteFlag)
        {
            TutorialManager.instance.endTutorial();
            mFastOkayLabel.text = "0";
        }
        else
        {
            mFastOkayLabel.text = Common.BuildFastUpgradeCost.ToString();
        }
    }

	/// <summary>
	/// Completes construction through the game manager first, then advances the tutorial if it is
	/// active, then closes through DeleteMethod.
	/// </summary>
	public void ClickConstructionOkay()
	{
		DataManager.instance.GM.BuildCompleteProcess( mBuildingType );

        if (!DM.mTutorialTownCompleteFlag)
        {
            DM.mTutorialMainProgressIndex = 49;
            TutorialManager.instance.endTutorial();
        }
		
		DeleteMethod();
	}

    public void ClickConstructionFastOkay()
    {
        // In the tutorial, speed-up runs with no cash check and the popup stays open.
        if (!DM.mTutorialTownCompleteFlag)
        {
            DataManager.instance.GM.FastProcess(mBuildingType);
            TutorialManager.instance.endTutorial();
            return;
        }

        // Outside the tutorial, speed-up needs at least BuildFastUpgradeCost magic stones;
        // otherwise a shortage popup offers to go to the shop.
        if (DM.sCash.Value >= Common.BuildFastUpgradeCost)
        {
            DataManager.instance.GM.FastProcess(mBuildingType);
        }
        else
        {
            SelectPopup Popup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            Popup.Setting(TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(TextManager.instance.GetText("MagicStoneLackCommentText")), false, DataManager.instance.MagicStoneLackGotoShop, null, true);
        }
    }

	public void ClickClosePopup()
	{
		DeleteMethod();
	}
	
	/// <summary>
	/// Every close path ends here: the close button, construction OK and the base DeleteDelegate.
	/// Closing the hero-house popup also turns off its town-menu notification.
	/// </summary>
	private void DeleteMethod()
	{
		if( mBuildingType == HDDefine.BuildingType.HeroHouse )
		{
			DM.TownMenuNotiOff( HDDefine.TotalBuildingType.HeroHouse );
		}
		
		ClosePopup();
	}
}
