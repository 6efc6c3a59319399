/*
 * Displays one village ability upgrade row and buys its next level with rebirth points. Setting
 * caches the ability definition, its building's data and the current ability state, then fills the
 * labels. ClickBuy checks the tutorial shortcut, the level cap, the building level and the
 * balance, in that order. It then levels the ability through DataManager, records guide progress
 * for the building and calls Refresh. Refresh redraws the labels that change and updates the town
 * menu notices for the building.
 */
using UnityEngine;

public class TownNormalCell : MonoBehaviour
{
    //제목
    public HDLabel TitleLabel;
    //레벨
    public HDLabel LevelLabel;
    //설명
    public HDLabel CommentLabel;
    //능력치
    public HDLabel AbilityLabel;
    //비용
    public HDLabel CostLabel;
    //구매 버튼
    public HDLabel BuyButtonLabel;
    public UISprite BuyButtonSprite;
    public UIButton BuyButton;

    /// <summary>
    /// Row definition: text keys, building type, ability type and level cap.
    /// </summary>
    private HDStruct.VillageAbilityInfoData mVAID;
    /// <summary>
    /// Current level, value, cost and ability type of this ability, looked up by ability type in
    /// Setting.
    /// </summary>
    private HDStruct.VillageAbilityInfo mAbilityInfo;
    /// <summary>
    /// Building data used only for its title in the building-level message.
    /// </summary>
    private HDStruct.VillageInfoData mVillageData;

    

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Must be called before ClickBuy or Refresh, which read the three cached fields.
    /// </summary>
    public void Setting(HDStruct.VillageAbilityInfoData VAID)
    {
        mVAID = VAID;
        mVillageData = DataManager.instance.mVillageData.GetData(mVAID.mBuildingType);
        mAbilityInfo = DataManager.instance.vVillageAbilityDataList[mVAID.mVillageAbilityType];
        TitleLabel.text = HDTextLanguage.TextManager.instance.GetText(mVAID.mTitle);
        CommentLabel.text = HDTextLanguage.TextManager.instance.GetText(mVAID.mComment);
        AbilityLabel.text = string.Format(HDTextLanguage.TextManager.instance.GetText(mVAID.mAbilityComment), mAbilityInfo.mValue);
        // A level of 0 hides the level label; level 3 shows Lv.3.
        if (mAbilityInfo.mLevel > 0)
        {
            LevelLabel.gameObject.SetActive(true);
            LevelLabel.text = string.Format("Lv.{0}", mAbilityInfo.mLevel);
        }
        else
        {
            LevelLabel.gameObject.SetActive(false);
        }
        CostLabel.text = string.Format(Common.numberFormat, mAbilityInfo.mCost);

        // The button text follows the same precedence ClickBuy enforces: the cap is tested first,
        // then whether the building's level is below the ability level. With the building at level
        // 3 and the ability at level 4, the label asks for the building instead of offering a
        // purchase.
        if (mVAID.mLevelLimit == mAbilityInfo.mLevel)
        {
            BuyButtonLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_MaxLevel"));
        }
        else if (DataManager.instance.vVillageDataList[mVAID.mBuildingType].mLevel < mAbilityInfo.mLevel)
        {
            BuyButtonLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("BuildingLevelLessText"), HDTextLanguage.TextManager.instance.GetText(mVillageData.mTitle)));
        }
        else
        {
            BuyButtonLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Buy"));
        }
    }

    private void Refresh()
    {
        // Unlike Setting, the level label is shown here without checking for level 0.
        LevelLabel.gameObject.SetActive(true);
        LevelLabel.text = string.Format("Lv.{0}", mAbilityInfo.mLevel);
        AbilityLabel.text = string.Format(HDTextLanguage.TextManager.instance.GetText(mVAID.mAbilityComment), mAbilityInfo.mValue);
        CostLabel.text = string.Format(Common.numberFormat, mAbilityInfo.mCost);

        if (mVAID.mLevelLimit == mAbilityInfo.mLevel)
        {
            BuyButtonLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_MaxLevel"));
        }
        else if (DataManager.instance.vVillageDataList[mVAID.mBuildingType].mLevel < mAbilityInfo.mLevel)
        {
            BuyButtonLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("BuildingLevelLessText"), HDTextLanguage.TextManager.instance.GetText(mVillageData.mTitle)));
        }
        else
        {
            BuyButtonLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Buy"));
        }

        // Lets the town menu recompute its notices for this building after the change.
        DataManager.instance.TownMenuNotiRefresh((HDDefine.TotalBuildingType)mVAID.mBuildingType);
    }

    public void ClickBuy()
    {
        // During the town tutorial, while Star1WeaponAttUp is below level 2, buying on any row
        // levels its ability without spending points and without the cap or building checks, then
        // ends the tutorial.
        if (DataManager.instance.mTutorialTownCompleteFlag == false && DataManager.instance.vVillageAbilityDataList[HDDefine.VillageAbilityType.Star1WeaponAttUp].mLevel < 2)
        {
            DataManager.instance.BuildingAbilityLevelUp(mAbilityInfo.mAbilityType);
			Refresh();
			TutorialManager.instance.endTutorial();
            return;
        }

        // Same order of checks as the button label in Setting; each failure only shows a toast and
        // changes nothing.
        if (mVAID.mLevelLimit == mAbilityInfo.mLevel)
        {
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("LevelMaxMentText"));
            return;
        }
        else if (DataManager.instance.vVillageDataList[mVAID.mBuildingType].mLevel < mAbilityInfo.mLevel)
        {
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("AbilityUpBuildingLevelLessText"));
            return;
        }

        // A balance equal to the cost is enough, and the points are taken before the level-up
        // call.
        if (mAbilityInfo.mCost <= DataManager.instance.sRebirthPoint.Value)
        {
            //구매비용 차감
            DataManager.instance.useRebirthPoint(mAbilityInfo.mCost);
            //구매하기~
            DataManager.instance.BuildingAbilityLevelUp(mAbilityInfo.mAbilityType);

            // Reports the building's total ability upgrade count to the matching guide mission;
            // building types outside these cases record no guide progress.
            switch (mVAID.mBuildingType)
            {
                case HDDefine.BuildingType.HeroHouse:
                    DataManager.instance.AddGuideCount(HDDefine.GuideMissionType.HeroHouseUpgrade, DataManager.instance.GetBuildingAbilityUpgradeCount(mVAID.mBuildingType));
                    break;
                case HDDefine.BuildingType.AttributeLab:
                    DataManager.instance.AddGuideCount(HDDefine.GuideMissionType.AttributeHouseUpgrade, DataManager.instance.GetBuildingAbilityUpgradeCount(mVAID.mBuildingType));
                    break;
                case HDDefine.BuildingType.RebirthLab:
                    DataManager.instance.AddGuideCount(HDDefine.GuideMissionType.RebirthHouseUpgrade, DataManager.instance.GetBuildingAbilityUpgradeCount(mVAID.mBuildingType));
                    break;
                case HDDefine.BuildingType.ForgeHouse:
                    DataManager.instance.AddGuideCount(HDDefine.GuideMissionType.ForgeHouseUpgrade, DataManager.instance.GetBuildingAbilityUpgradeCount(mVAID.mBuildingType));
                    break;
                case HDDefine.BuildingType.SpiritHouse:
                    DataManager.instance.AddGuideCount(HDDefine.GuideMissionType.SpiritHouseUpgrade, DataManager.instance.GetBuildingAbilityUpgradeCount(mVAID.mBuildingType));
                    break;
                case HDDefine.BuildingType.Market:
                    DataManager.instance.AddGuideCount(HDDefine.GuideMissionType.MarketUpgrade, DataManager.instance.GetBuildingAbilityUpgradeCount(mVAID.mBuildingType));
                    break;
                case HDDefine.BuildingType.LegendLab:
                    DataManager.instance.AddGuideCount(HDDefine.GuideMissionType.LengedForgeUpgrade, DataManager.instance.GetBuildingAbilityUpgradeCount(mVAID.mBuildingType));
                    break;
            }





            // Redraws after the upgrade so the level, value, cost and button text follow the new
            // state.
            Refresh();
        }
        else
        {
            //재화 부족
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Common_RebirthPointLack"));
        }
    }
}
