/*
 * Shows a confirmation popup for raising one hero's level, with attack before and after and the
 * gold cost, and applies the upgrade when the player confirms. Setting must be called first,
 * because it stores the dungeon type, hero data and price that ClickYesButton uses. On success,
 * ClickYesButton spends the gold, raises the level, refreshes hero and dungeon stats and the town
 * popup, and then closes the popup.
 */
using UnityEngine;
using HDDefine;
using HDModel;
using DormeBex;
using HDTextLanguage;
using HDSound;

public class HeroLevelUpPopup : PopupBase
{
    public HDLabel TitleLabel;
    public HDLabel CommentLabel;
    public HDLabel AbilityLabel;
    public HDLabel ButtonLabel;

    public HDLabel GoldCountLabel;
    public HDLabel AttackBeforeLabel;
    public HDLabel AttackAfterLabel;

    private System.Text.StringBuilder sb;
    private int gold;
    private DungeonType mDungeonType;
    private HDStruct.VillageHeroInfo mVHI;
    private HDStruct.HeroInfo mHeroInfo;

	private DataManager DM;

	public HDButton CloseButton;

    //Initialize는 팝업 오브젝트가 처음 생성되었을 때 한번만 호출됩니다.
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

		DM = DataManager.instance;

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

    public void Setting(DungeonType type, int order)
    {
        mDungeonType = type;
        mVHI = DataManager.instance.mVillageHeroData.GetData(type, order);

        // Heroes sit five per dungeon type in vHeroList, so type value 2 with order 3 reads index
        // 2 * 5 + 3 = 13.
        mHeroInfo = DataManager.instance.vHeroList[((int)type * 5)+order];

        CommentLabel.SetText(TextManager.instance.GetText(mVHI.strHeroName));

        // Attack grows linearly with level: before is the base value times the current level, and
        // after is the base value times the next level.
        AttackBeforeLabel.text = string.Format(Common.numberFormat, mVHI.nAttackValue * mHeroInfo.nLevel);
        AttackAfterLabel.text = string.Format(Common.numberFormat, mVHI.nAttackValue * (mHeroInfo.nLevel + 1));

        //소모하는 금액
        gold = mVHI.nCost + (mHeroInfo.nLevel) * mVHI.nCostAcc;
        // The price grows with level as nCost plus level times nCostAcc; for nCost 100, nCostAcc
        // 50 and level 4, it is 100 + 4 * 50 = 300.
        GoldCountLabel.text = string.Format(Common.numberFormat, gold);
    }

	public void ClickYesButton()
	{
		// The gold check uses the price saved by the last Setting call; on a shortfall only a
		// toast is shown and nothing changes.
		if(gold <= DataManager.instance.sGold.Value)
        {
            DataManager.instance.useGold(gold);
            mHeroInfo.nLevel += 1;

            DataManager.instance.AddGuideCount(GuideMissionType.HeroHouseUpgrade, DataManager.instance.GetBuildingAbilityUpgradeCount(BuildingType.HeroHouse));
            DataManager.instance.HeroAbilityRefresh();

            // World dungeon heroes are counted against NormalDungeon1 for the DPS refresh, and
            // mDungeonType keeps that value until Setting is called again.
            if (mDungeonType == DungeonType.WorldDungeon)
            {
                mDungeonType = DungeonType.NormalDungeon1;
            }

            // DPS is read before and after DungeonEquipInfoRefresh so that ShowDPSChange can show
            // the difference; both values are passed as int.
            long _beforeLong = DM.mDungeonObjectList[mDungeonType].mLongDPS;
            DM.mDungeonObjectList[mDungeonType].DungeonEquipInfoRefresh(false, false, false);
            long _afterLong = DM.mDungeonObjectList[mDungeonType].mLongDPS;

            DM.GM.PartyDPSLabel.text = DM.mDungeonObjectList[mDungeonType].mDPSLabel.text;
            DM.GM.ShowDPSChange((int)_beforeLong, (int)_afterLong, mDungeonType);

            PopupManager.instance.GetPopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup).Refresh();

            ClosePopup();

            HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.HeroHouseLevelUp);
            
        }
        else
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_GoldLack"));
        }
	}

    void DeleteMethod()
    {
        ClosePopup();
    }
}
