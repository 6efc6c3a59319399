using UnityEngine;
using DormeBex;
using HDDefine;
using HDSound;
using HDTextLanguage;

/// <summary>
/// Result of a special dungeon run (gold, weekly, treasure, world, dragon raid), opened by the
/// shared special DungeonObject when the run ends. Setting grants the rewards once: the gold and
/// stones gathered during the run always; on a clear (DM.mSpecialDungeonMissionFailed false) also
/// the clear reward: a weekly floor its attribute stones, a treasure floor its gold and a weapon of
/// 3 to 5 stars, a world stage its gold, a rune and its stars, the dragon raid its rune; the floor
/// or stage is recorded as cleared. ClickOk leaves the dungeon back to where the player came from.
/// </summary>
public class SpecialDungeonResultPopup : PopupBase
{
    public HDLabel TitleLabel;
    public GameObject SuccessObject;
    public GameObject FailedObject;
    public HDLabel GoldLabel;
    public HDLabel StoneLabel;
    public HDLabel RewardLabel;
    public UISprite[] StarSprites;
    public HDButton CloseButton;

    private DataManager DM;
    public DungeonType mDungeonType = DungeonType.None;
    public bool mSuccess;
    public int mGold;
    public int mStone;
    public int mStar;
    private bool mExitFlag;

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
        SetAppearAnimationType(PopupAnimationType.Scale2);

        DM = DataManager.instance;
        DeleteDelegate = ClickOk;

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

    /// <summary>
    /// Reads the run from the shared special dungeon object and grants its rewards.
    /// </summary>
    public void Setting()
    {
        if (DM == null)
        {
            DM = DataManager.instance;
        }
        mExitFlag = false;
        DM.mIsDungeonResultFlag = true;

        DungeonObject dungeon = DM.mDungeonObjectList.ContainsKey(DungeonType.GoldDungeon) ? DM.mDungeonObjectList[DungeonType.GoldDungeon] : null;
        mDungeonType = dungeon != null ? dungeon.mDungeonType : DM.mNowViewDungeon;
        mSuccess = !DM.mSpecialDungeonMissionFailed;
        mGold = dungeon != null ? dungeon.SpecialDungeonGold : 0;
        mStone = dungeon != null ? dungeon.SpecialDungeonStone : 0;
        mStar = 0;
        string reward = string.Empty;

        // Gathered during the run: kept whether or not the run was cleared.
        if (mGold > 0)
        {
            DM.addGold(mGold);
        }
        if (mStone > 0)
        {
            DM.addAttributeGoods(AttributeGoodsType.Stone, GetDungeonAttribute(mDungeonType), mStone);
        }
        // The dragon keeps the damage it took for the next fight of the day.
        if (mDungeonType == DungeonType.DragonRaid && dungeon != null)
        {
            DM.sDragonsNowHp[(int)DM.mDifficultyType].Value = dungeon.mMonsterData.HP;
        }

        if (mSuccess)
        {
            switch (mDungeonType)
            {
                case DungeonType.FireDungeon:
                case DungeonType.WaterDungeon:
                case DungeonType.ThunderDungeon:
                case DungeonType.EarthDungeon:
                case DungeonType.DarkDungeon:
                case DungeonType.LightDungeon:
                case DungeonType.NoneDungeon:
                    reward = WeeklyClear();
                    break;
                case DungeonType.TreasureDungeon:
                    reward = TreasureClear();
                    break;
                case DungeonType.WorldDungeon:
                    reward = WorldClear(dungeon);
                    break;
                case DungeonType.DragonRaid:
                    reward = DragonRaidClear();
                    break;
            }
            DM.SpecialDungeonLevelSync();
            SoundManager.instance.SoundPlay(eSound.ReinforceComplete, 1f);
        }
        else
        {
            SoundManager.instance.SoundPlay(eSound.ReinforceFailed, 1f);
        }

        SuccessObject.SetActive(mSuccess);
        FailedObject.SetActive(!mSuccess);
        TitleLabel.ForceText(TextManager.instance.GetText(mSuccess ? "SpecialDungeonSuccessText" : "SpecialDungeonFailedText"));
        GoldLabel.ForceText(string.Format(Common.numberFormat, mGold));
        StoneLabel.ForceText(string.Format(Common.numberFormat, mStone));
        RewardLabel.ForceText(reward);
        for (int i = 0; i < StarSprites.Length; i++)
        {
            StarSprites[i].gameObject.SetActive(mDungeonType == DungeonType.WorldDungeon);
            StarSprites[i].spriteName = mStar > i ? "ui_worldmap_16" : "ui_worldmap_17";
        }

        DM.SaveDataFile();
    }

    /// <summary>
    /// Each weekly dungeon gives stones of its own element; the others neutral ones.
    /// </summary>
    static AttributeType GetDungeonAttribute(DungeonType dType)
    {
        switch (dType)
        {
            case DungeonType.FireDungeon:
                return AttributeType.Fire;
            case DungeonType.WaterDungeon:
                return AttributeType.Water;
            case DungeonType.ThunderDungeon:
                return AttributeType.Thunder;
            case DungeonType.EarthDungeon:
                return AttributeType.Earth;
            case DungeonType.DarkDungeon:
                return AttributeType.Dark;
            case DungeonType.LightDungeon:
                return AttributeType.Light;
            default:
                return AttributeType.Neutral;
        }
    }

    string WeeklyClear()
    {
        int floor = DM.mWeeklySelectFloor - 1;
        if (DM.vWeeklyDungeonInfo != null && DM.vWeeklyDungeonInfo.ContainsKey(mDungeonType)
            && floor >= 0 && floor < DM.vWeeklyDungeonInfo[mDungeonType].Count)
        {
            DM.vWeeklyDungeonInfo[mDungeonType][floor].bClearFlag = true;
            DM.vWeeklyDungeonInfo[mDungeonType][floor].nFloor = floor + 1;
        }

        // The floor's clear reward, drawn from its stone range (both ends included).
        HDStruct.MiniMax range = DM.mWeeklyDungeonData.GetRewardCount(mDungeonType, floor);
        int stone = UnityEngine.Random.Range(range.Min, range.Max + 1);
        if (stone > 0)
        {
            DM.addAttributeGoods(AttributeGoodsType.Stone, GetDungeonAttribute(mDungeonType), stone);
            mStone += stone;
        }
        return string.Empty;
    }

    string TreasureClear()
    {
        int floor = DM.mTreasureSelectFloor - 1;
        if (DM.vTreasureDungeonInfo != null && floor >= 0 && floor < DM.vTreasureDungeonInfo.Count)
        {
            DM.vTreasureDungeonInfo[floor].bClearFlag = true;
            DM.vTreasureDungeonInfo[floor].nFloor = floor + 1;
        }

        if (!DM.mTreasureDungeonData.isHave(floor))
        {
            return string.Empty;
        }

        // The floor's last row holds its reward: gold and a weapon whose grade is drawn from the
        // 3, 4 and 5 star percents.
        HDStruct.TreasureDungeonMonData data = DM.mTreasureDungeonData.GetMonsterInfo(floor, DM.mTreasureDungeonData.GetMonsterCount(floor) - 1);
        if (data.nRewardGold > 0)
        {
            DM.addGold(data.nRewardGold);
            mGold += data.nRewardGold;
        }

        int total = data.nRewardStar3Percent + data.nRewardStar4Percent + data.nRewardStar5Percent;
        if (total <= 0 || DM.isInventoryFull(0))
        {
            return string.Empty;
        }
        int roll = UnityEngine.Random.Range(0, total);
        Grade grade = Grade.Star3;
        if (roll >= data.nRewardStar3Percent + data.nRewardStar4Percent)
        {
            grade = Grade.Star5;
        }
        else if (roll >= data.nRewardStar3Percent)
        {
            grade = Grade.Star4;
        }
        int index = DM.BuyItemSelectGrade(grade);
        UniversalObject uo = DM.GetInventoryItem(index);
        DM.AddAchievementCount(AchievementType.ItemGet, 1);
        if (DM.GM != null)
        {
            DM.GM.InventoryRefresh();
        }
        return uo != null ? TextManager.instance.GetText(uo.UniversalName) : string.Empty;
    }

    /// <summary>
    /// Stars from the time left: one for the clear, one more with a third of the clock left and
    /// one more with two thirds. The stage keeps its best star count.
    /// </summary>
    string WorldClear(DungeonObject dungeon)
    {
        float left = dungeon != null ? dungeon.SpecialDungeonEndTime : 0f;
        mStar = 1;
        if (left >= Common.SpecialDungeonEndTime / 3f)
        {
            mStar++;
        }
        if (left >= Common.SpecialDungeonEndTime * 2f / 3f)
        {
            mStar++;
        }

        WorldMapDifficultyType dType = DM.mDifficultyType;
        int world = DM.mWorldMapNowWorldIndex;
        int stage = DM.mWorldMapNowStageIndex;
        if (DM.vWorldDungeonInfo != null && DM.vWorldDungeonInfo.ContainsKey(dType) && DM.vWorldDungeonInfo[dType].ContainsKey(world)
            && stage >= 0 && stage < DM.vWorldDungeonInfo[dType][world].Count)
        {
            HDStruct.WorldDungeonClearInfo info = DM.vWorldDungeonInfo[dType][world][stage];
            info.bClearFlag = true;
            if (info.nStar < mStar)
            {
                info.nStar = mStar;
            }
        }
        DM.WorldTotalClearStarCountRefresh();

        if (!DM.mWorldMapData.isHave(dType, world))
        {
            return string.Empty;
        }
        HDStruct.WorldMapInfoData stageData = DM.mWorldMapData.GetStageData(dType, world, stage);
        if (stageData.nGold.Min != null && stageData.nGold.Max != null)
        {
            int gold = UnityEngine.Random.Range(stageData.nGold.Min.Value, stageData.nGold.Max.Value + 1);
            if (gold > 0)
            {
                DM.addGold(gold);
                mGold += gold;
            }
        }

        // A rune drawn from the stage's list by its weights; a full rune inventory gets none.
        if (stageData.vRuneIndexList != null && stageData.vRunePerList != null && stageData.vRuneIndexList.Length > 0
            && !DM.isRuneInventoryFull(1))
        {
            int total = stageData.nTotalRunePer;
            if (total <= 0)
            {
                for (int i = 0; i < stageData.vRunePerList.Length; i++)
                {
                    total += stageData.vRunePerList[i];
                }
            }
            int roll = UnityEngine.Random.Range(0, Mathf.Max(1, total));
            for (int i = 0; i < stageData.vRuneIndexList.Length && i < stageData.vRunePerList.Length; i++)
            {
                if (roll < stageData.vRunePerList[i])
                {
                    HDStruct.RuneItem rune = DM.BuyRuneItem(stageData.vRuneIndexList[i]);
                    DM.AddRuneItem(rune);
                    DM.AddAchievementCount(AchievementType.RuneGet, 1);
                    return string.Format("+{0}", rune.nRuneReinforce.Value + 1);
                }
                roll -= stageData.vRunePerList[i];
            }
        }
        return string.Empty;
    }

    string DragonRaidClear()
    {
        DM.mDragonRaidClearFlag[(int)DM.mDifficultyType] = true;
        if (DM.isRuneInventoryFull(1))
        {
            return string.Empty;
        }
        HDStruct.RuneItem rune = DM.DragonRaidBuyRuneItem();
        DM.AddRuneItem(rune);
        DM.AddAchievementCount(AchievementType.RuneGet, 1);
        return string.Format("+{0}", rune.nRuneReinforce.Value + 1);
    }

    /// <summary>
    /// Leaves the dungeon: world stages and the raid go back to the world map (which reopens the
    /// stage list or the raid deck), the others to the dungeon that was on screen before.
    /// </summary>
    public void ClickOk()
    {
        if (mExitFlag)
        {
            return;
        }
        mExitFlag = true;
        ClosePopup();

        switch (mDungeonType)
        {
            case DungeonType.WorldDungeon:
                DM.GM.ComebackWorldMap = true;
                RestoreDungeonUI();
                DM.mIsDungeonResultFlag = false;
                DM.GM.JoinWorldMap();
                break;
            case DungeonType.DragonRaid:
                DM.GM.ComebackDragonRaid = true;
                RestoreDungeonUI();
                DM.mIsDungeonResultFlag = false;
                DM.GM.JoinWorldMap();
                break;
            default:
                HDSceneManager.instance.loadingWallSetting(0);
                HDSceneManager.instance.ChangeView(LoadingBackDungeon, LoadFinishedBackDungeon);
                break;
        }
    }

    /// <summary>
    /// Undoes what DataManager.JoinSpecialDungeon hid for the run.
    /// </summary>
    void RestoreDungeonUI()
    {
        DM.GM.GuideUIObject.SetActive(true);
        DM.GM.MenuWidget.gameObject.SetActive(true);
        DM.GM.MenuArrowWidget.gameObject.SetActive(true);
        DM.GM.AssistUIObject.SetActive(true);
        DM.GM.SpecialDungeonBottomBlock.SetActive(false);
    }

    void LoadingBackDungeon()
    {
        RestoreDungeonUI();
        DM.TeleportDungeon(DM.mBackupDungeonType);
        SoundManager.instance.PlayBGM(eSound.DungeonBGM, 1f);
    }

    void LoadFinishedBackDungeon()
    {
        DM.mIsDungeonResultFlag = false;
    }
}
