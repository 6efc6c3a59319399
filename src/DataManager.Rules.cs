using HDDefine;
using HDStruct;
using HDTextLanguage;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using DormeBex;

/// <summary>
/// The game's rules kept by DataManager: currencies, tickets, achievements, guide and daily
/// missions, buffs, hero jobs, building abilities, gamble draws, world map progress and the save
/// file's encryption.
/// </summary>
public partial class DataManager : MonoBehaviour
{
    // Number of achievement rewards taken so far; saved with the game.
    public SecValueInt32 GetAchievementCount = new SecValueInt32();

    // Attack multiplier while the AttUp buff runs, like the gold and exp buffs (x2).
    private const float BuffAttUpRate = 2.0f;

    // Save file: PlayerPrefs key holding the Base64 of the encrypted save, and the key of the
    // copy of the previous good save.
    private const string SaveDataKey = "SaveData";
    private const string SaveDataBackupKey = "SaveDataBackup";
    // A backup copy is taken every this many saves.
    private const int SaveBackupInterval = 10;
    private const int SaveKeyIterations = 1000;

    #region 재화
    public void addGold(long value)
    {
        sGold.Value += value;
        RefreshGoldUI();
    }

    /// <summary>
    /// Callers check sGold first, so this only takes the amount off.
    /// </summary>
    public void useGold(long value)
    {
        sGold.Value -= value;
        RefreshGoldUI();
    }

    public void addCash(int value)
    {
        sCash.Value += value;
        // Running total of stones ever gained, sent to the server with each action.
        sGetTotalMagicStone.Value += value;
        RefreshMagicStoneUI();
    }

    /// <summary>
    /// Callers check sCash first, so this only takes the amount off.
    /// </summary>
    public void useCash(int value)
    {
        sCash.Value -= value;
        sUseTotalMagicStone.Value += value;
        RefreshMagicStoneUI();
    }

    public void addMagicPowderPoint(int value)
    {
        sMagicPowderPoint.Value += value;
    }

    public void useMagicPowderPoint(int value)
    {
        sMagicPowderPoint.Value -= value;
    }

    public void addRebirthPoint(int value)
    {
        sRebirthPoint.Value += value;
    }

    public void useRebirthPoint(int value)
    {
        sRebirthPoint.Value -= value;
    }

    /// <summary>
    /// Village points never pass VillagePointMax. Reaching more points may open new hero jobs.
    /// </summary>
    public void addVillagePoint(int value)
    {
        sVillagePoint.Value += value;
        if (Common.VillagePointMax <= sVillagePoint.Value)
        {
            sVillagePoint.Value = Common.VillagePointMax;
        }
        if (OpenHeroRefresh() && GM != null)
        {
            TownMenuNotiOn(TotalBuildingType.HeroHouse);
        }
    }

    /// <summary>
    /// Normal and Best tickets have their own counters; Define1 to Define6 use sGambleDefines.
    /// </summary>
    public void addGambleTicket(ItemGambleType gType, int value)
    {
        switch (gType)
        {
            case ItemGambleType.Normal:
                sGambleNormal.Value += value;
                break;
            case ItemGambleType.Best:
                sGambleBest.Value += value;
                break;
            case ItemGambleType.Define1:
            case ItemGambleType.Define2:
            case ItemGambleType.Define3:
            case ItemGambleType.Define4:
            case ItemGambleType.Define5:
            case ItemGambleType.Define6:
                sGambleDefines[(int)gType - (int)ItemGambleType.Define1].Value += value;
                break;
        }
    }

    public void useGambleTicket(ItemGambleType gType, int value)
    {
        addGambleTicket(gType, -value);
    }

    public void RefreshGoldUI()
    {
        if (GM == null)
            return;
        string text = string.Format(Common.numberFormat, sGold.Value);
        if (GM.GoldLabel != null)
            GM.GoldLabel.ForceText(text);
        if (GM.InventoryGoldLabel != null)
            GM.InventoryGoldLabel.text = text;
        if (GM.WorldMapGoldLabel != null)
            GM.WorldMapGoldLabel.text = text;
    }

    public void RefreshMagicStoneUI()
    {
        if (GM == null)
            return;
        string text = string.Format(Common.numberFormat, sCash.Value);
        if (GM.CashLabel != null)
            GM.CashLabel.ForceText(text);
        if (GM.InventoryMagicStoneLabel != null)
            GM.InventoryMagicStoneLabel.text = text;
        if (GM.WorldMapMagicStoneLabel != null)
            GM.WorldMapMagicStoneLabel.text = text;
    }
    #endregion

    #region 업적, 가이드, 일일미션
    /// <summary>
    /// Adds to the achievement's running count.
    /// </summary>
    public void AddAchievementCount(AchievementType type, int count)
    {
        if (vAchievementList == null || !vAchievementList.ContainsKey(type))
            return;
        vAchievementList[type].nNowCompleteCount += count;
        GPAchievementCheck(type);
        AchievementNewRefresh();
    }

    /// <summary>
    /// Sets the count to a reached value (a level, a reinforce step) when it is higher than the
    /// count so far.
    /// </summary>
    public void AddAchievementCountDirect(AchievementType type, int value)
    {
        if (vAchievementList == null || !vAchievementList.ContainsKey(type))
            return;
        if (vAchievementList[type].nNowCompleteCount < value)
        {
            vAchievementList[type].nNowCompleteCount = value;
        }
        GPAchievementCheck(type);
        AchievementNewRefresh();
    }

    /// <summary>
    /// Pays the current step's reward and moves the achievement to its next step. The caller has
    /// checked that the condition is met.
    /// </summary>
    public void GetAchievementReward(AchievementType type)
    {
        AchievementInfo info = vAchievementList[type];
        if (info.nOrder >= mAchievementData.GetAchievementCount(type))
            return;

        AchievementLocalData data = mAchievementData.GetData(type, info.nOrder);
        GiveReward(data.eRewardType, data.nRewardValue);

        info.nOrder++;
        GetAchievementCount.Value++;
        AddGuideCount(GuideMissionType.AchievementGet, 0);
        AchievementNewRefresh();
        SaveDataFile();
    }

    /// <summary>
    /// True when any achievement has a reward that can be taken now.
    /// </summary>
    public bool GetPossibleAchievReward()
    {
        if (vAchievementList == null || mAchievementData == null)
            return false;
        foreach (KeyValuePair<AchievementType, AchievementInfo> pair in vAchievementList)
        {
            if (pair.Value.nOrder < mAchievementData.GetAchievementCount(pair.Key)
                && pair.Value.nNowCompleteCount >= mAchievementData.GetData(pair.Key, pair.Value.nOrder).nRewardCondition)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Platform achievements of the type are marked done once the count reaches their condition.
    /// </summary>
    void GPAchievementCheck(AchievementType type)
    {
        List<GPAchievementInfo> list = mGPAchivementData.GetData();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].eType == type && !list[i].bCompleteFlag && vAchievementList[type].nNowCompleteCount >= list[i].nRewardCondition)
            {
                list[i].bCompleteFlag = true;
            }
        }
    }

    void AchievementNewRefresh()
    {
        if (GM != null && GM.AchievementNewSprite != null)
            GM.AchievementNewSprite.SetActive(GetPossibleAchievReward());
    }

    /// <summary>
    /// Counts toward the current guide mission when it is of this type. A value of 0 adds one; any
    /// other value is a reached total (a level, an upgrade count) and replaces the count when
    /// higher.
    /// </summary>
    public void AddGuideCount(GuideMissionType type, int value = 0)
    {
        if (mGuideMissionData == null || sGuideMissionOrder.Value >= mGuideMissionData.GetCount())
            return;
        GuideData data = mGuideMissionData.GetData(sGuideMissionOrder.Value);
        if (data.eMissionType != type)
            return;

        if (value == 0)
            sGuideMissionNowValue.Value++;
        else if (sGuideMissionNowValue.Value < value)
            sGuideMissionNowValue.Value = value;

        GuideMissionRefresh();
    }

    /// <summary>
    /// Pays the current guide mission's reward once its condition is met and moves to the next
    /// mission.
    /// </summary>
    public void GetGuideReward()
    {
        if (sGuideMissionOrder.Value >= mGuideMissionData.GetCount())
            return;
        GuideData data = mGuideMissionData.GetData(sGuideMissionOrder.Value);
        if (sGuideMissionNowValue.Value < data.nRewardCondition)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_ConditionLack"), false);
            return;
        }

        GiveReward(data.eRewardType, data.nRewardValue);
        sGuideMissionOrder.Value++;
        sGuideMissionNowValue.Value = 0;
        GuideMissionStartValue();
        GuideMissionRefresh();
        SaveDataFile();
    }

    /// <summary>
    /// Missions counting a level start from the level already reached.
    /// </summary>
    void GuideMissionStartValue()
    {
        if (sGuideMissionOrder.Value >= mGuideMissionData.GetCount())
            return;
        GuideData data = mGuideMissionData.GetData(sGuideMissionOrder.Value);
        int level = 0;
        switch (data.eMissionType)
        {
            case GuideMissionType.HeroHouseLv: level = vVillageDataList[BuildingType.HeroHouse].mLevel + 1; break;
            case GuideMissionType.AttributeHouseLv: level = vVillageDataList[BuildingType.AttributeLab].mLevel + 1; break;
            case GuideMissionType.RebirthHouseLv: level = vVillageDataList[BuildingType.RebirthLab].mLevel + 1; break;
            case GuideMissionType.ForgeHouseLv: level = vVillageDataList[BuildingType.ForgeHouse].mLevel + 1; break;
            case GuideMissionType.SpiritHouseLv: level = vVillageDataList[BuildingType.SpiritHouse].mLevel + 1; break;
            case GuideMissionType.MarketLv: level = vVillageDataList[BuildingType.Market].mLevel + 1; break;
            case GuideMissionType.LengedForgeLv: level = vVillageDataList[BuildingType.LegendLab].mLevel + 1; break;
        }
        if (sGuideMissionNowValue.Value < level)
            sGuideMissionNowValue.Value = level;
    }

    /// <summary>
    /// Shows the current guide mission on GameMain's guide panel; the panel hides once every
    /// mission is done.
    /// </summary>
    public void GuideMissionRefresh()
    {
        if (GM == null || mGuideMissionData == null)
            return;
        if (sGuideMissionOrder.Value >= mGuideMissionData.GetCount())
        {
            GM.GuideUIObject.SetActive(false);
            return;
        }

        GuideData data = mGuideMissionData.GetData(sGuideMissionOrder.Value);
        bool complete = data.nRewardCondition <= sGuideMissionNowValue.Value;

        GM.GuideTitleLabel.ForceText(string.Format("{0} / {1}", Mathf.Min(sGuideMissionNowValue.Value, data.nRewardCondition), data.nRewardCondition));
        GM.GuideCommentLabel.ForceText(string.Format(TextManager.instance.GetText(data.strGuideComment), data.nRewardCondition));
        GM.GuideRewardValue.ForceText(string.Format(Common.numberFormat, data.nRewardValue));
        // Sprite 0 is gold, sprite 1 magic stone.
        for (int i = 0; i < GM.GuideRewardSprites.Length; i++)
        {
            bool show = (i == 0 && data.eRewardType == RewardType.Gold) || (i == 1 && data.eRewardType == RewardType.Cash);
            GM.GuideRewardSprites[i].SetActive(show);
        }

        Color color = complete ? new Color(1f, 1f, 1f) : new Color(0.3f, 0.3f, 0.3f);
        GM.GuideGetButtonSprite.color = color;
        GM.GuideGetButton.defaultColor = color;
        GM.GuideGetButton.hover = color;
        GM.GuideGetButton.pressed = color;
        GM.GuideNewSprite.SetActive(complete && GM.GuideMissionHideFlag);
    }

    /// <summary>
    /// Goods rewards of achievements and guide missions: gold, magic stone, rebirth points,
    /// powder, attribute stones and gamble tickets.
    /// </summary>
    void GiveReward(RewardType type, int value)
    {
        switch (type)
        {
            case RewardType.Gold:
                addGold(value);
                break;
            case RewardType.Cash:
                addCash(value);
                break;
            case RewardType.RebirthPoint:
                addRebirthPoint(value);
                break;
            case RewardType.MagicStonePowder:
                addMagicPowderPoint(value);
                break;
            case RewardType.FireAttributeStone:
            case RewardType.WaterAttributeStone:
            case RewardType.ThunderAttributeStone:
            case RewardType.EarthAttributeStone:
            case RewardType.DarkAttributeStone:
            case RewardType.LightAttributeStone:
            case RewardType.NeutralAttributeStone:
                // The seven stones follow AttributeType's order.
                addAttributeGoods(AttributeGoodsType.Stone, (AttributeType)(type - RewardType.FireAttributeStone), value);
                break;
            case RewardType.NormalGambleTicket:
                addGambleTicket(ItemGambleType.Normal, value);
                break;
            case RewardType.BestGambleTicket:
                addGambleTicket(ItemGambleType.Best, value);
                break;
            case RewardType.Define1Ticket:
            case RewardType.Define2Ticket:
            case RewardType.Define3Ticket:
            case RewardType.Define4Ticket:
            case RewardType.Define5Ticket:
            case RewardType.Define6Ticket:
                addGambleTicket((ItemGambleType)((int)ItemGambleType.Define1 + (type - RewardType.Define1Ticket)), value);
                break;
            case RewardType.AttributeAll:
                for (int i = 0; i < (int)AttributeType.Max; i++)
                {
                    addAttributeGoods(AttributeGoodsType.Stone, (AttributeType)i, value);
                }
                break;
        }
    }

    // Daily missions: row 0 checks stage progress (it opens with a rebirth of the day), rows 1 to
    // 14 count actions, row 15 counts missions claimed. Type, condition, reward type, reward.
    static readonly object[,] DailyMissionTable = new object[,]
    {
        { DailyMissionType.NormalDungeon, 1, RewardType.Cash, 10 },
        { DailyMissionType.Attend, 1, RewardType.Gold, 10000 },
        { DailyMissionType.MonsterKill, 100, RewardType.Gold, 20000 },
        { DailyMissionType.MonsterKill, 500, RewardType.Cash, 5 },
        { DailyMissionType.BossMonsterKill, 5, RewardType.Gold, 20000 },
        { DailyMissionType.BossMonsterKill, 20, RewardType.NormalGambleTicket, 1 },
        { DailyMissionType.Reinfroce, 3, RewardType.Gold, 30000 },
        { DailyMissionType.Reinfroce, 10, RewardType.Cash, 5 },
        { DailyMissionType.Sell, 10, RewardType.Gold, 20000 },
        { DailyMissionType.Disassamble, 10, RewardType.AttributeAll, 10 },
        { DailyMissionType.Rebirth, 1, RewardType.Cash, 10 },
        { DailyMissionType.SpecialDungeon, 1, RewardType.Gold, 30000 },
        { DailyMissionType.SpecialDungeon, 3, RewardType.NormalGambleTicket, 1 },
        { DailyMissionType.Mix, 3, RewardType.Gold, 30000 },
        { DailyMissionType.Mix, 10, RewardType.BestGambleTicket, 1 },
        { DailyMissionType.MissionCount, 10, RewardType.Cash, 20 },
    };

    /// <summary>
    /// Builds the mission rows when missing and starts a new day: counts and claims are cleared.
    /// </summary>
    public void DailyMissionInit()
    {
        if (vDailyMissionInfoList == null)
            vDailyMissionInfoList = new List<DailyMissionInfo>();

        int rows = DailyMissionTable.GetLength(0);
        for (int i = 0; i < rows; i++)
        {
            if (vDailyMissionInfoList.Count <= i)
                vDailyMissionInfoList.Add(new DailyMissionInfo());
            DailyMissionInfo info = vDailyMissionInfoList[i];
            info.nIndex = i;
            info.eMissionType = (DailyMissionType)DailyMissionTable[i, 0];
            info.nConditionCount = (int)DailyMissionTable[i, 1];
            info.eRewardType = (RewardType)DailyMissionTable[i, 2];
            info.nRewardCount = (int)DailyMissionTable[i, 3];
            info.strTitleCode = "DailyMissionTitle" + i + "Text";
            info.strCommentCode = "DailyMissionComment" + i + "Text";
            info.nCompleteCount = 0;
            info.bGetFlag = false;
        }

        mDailyMissionClearCount = 0;
        mDialyMissionTotalGetRewardFlag = false;
        mDailyMissionStageUpFlag = false;
        DailyMissionRefreshFlag = true;
    }

    /// <summary>
    /// Counts toward every unclaimed mission of this type. A mission reaching its condition adds
    /// to today's completed count.
    /// </summary>
    public void addDailyMission(DailyMissionType type, int count = 1)
    {
        if (vDailyMissionInfoList == null)
            return;
        for (int i = 0; i < vDailyMissionInfoList.Count; i++)
        {
            DailyMissionInfo info = vDailyMissionInfoList[i];
            if (info.bGetFlag)
                continue;

            bool wasComplete = info.nCompleteCount >= info.nConditionCount;
            if (info.eMissionType == type)
            {
                info.nCompleteCount += count;
            }
            else if (info.eMissionType == DailyMissionType.NormalDungeon && mDailyMissionStageUpFlag)
            {
                info.nCompleteCount = info.nConditionCount;
            }
            if (!wasComplete && info.nCompleteCount >= info.nConditionCount)
            {
                mDailyMissionClearCount++;
            }
        }
        DailyMissionRefreshFlag = true;
    }
    #endregion

    #region 건물
    /// <summary>
    /// Adds experience to a building; it never passes the amount that the next level needs.
    /// </summary>
    public void BuidingExpUp(BuildingType type, double exp)
    {
        if (vVillageDataList == null || !vVillageDataList.ContainsKey(type))
            return;
        VillageInfo info = vVillageDataList[type];
        info.mNowExp += (long)exp;
        if (info.mExp > 0 && info.mNowExp > info.mExp)
            info.mNowExp = info.mExp;
        if (GM != null)
            TownMenuNotiRefresh((TotalBuildingType)type, false);
    }

    /// <summary>
    /// A building ability's value is its level times the per-level ability of the table, in
    /// percent (5 for 5%); callers scale it.
    /// </summary>
    public float GetBuildingAbilityValue(VillageAbilityType type)
    {
        if (vVillageAbilityDataList == null || !vVillageAbilityDataList.ContainsKey(type))
            return 0f;
        return vVillageAbilityDataList[type].mLevel * (float)mVillageAbilityData.GetData(type).mLevelPerAbility;
    }

    /// <summary>
    /// Total of the ability levels bought in one building; the hero house has heroes in place of
    /// abilities, so its count is the total of the hero levels.
    /// </summary>
    public int GetBuildingAbilityUpgradeCount(BuildingType type)
    {
        int count = 0;
        if (type == BuildingType.HeroHouse)
        {
            for (int i = 0; i < vHeroList.Count; i++)
            {
                count += vHeroList[i].nLevel;
            }
            return count;
        }
        List<VillageAbilityInfoData> list = mVillageAbilityData.GetData(type);
        for (int i = 0; i < list.Count; i++)
        {
            count += vVillageAbilityDataList[list[i].mVillageAbilityType].mLevel;
        }
        return count;
    }
    #endregion

    #region 버프
    /// <summary>
    /// Adds seconds to a dungeon's buff and switches it on.
    /// </summary>
    public void BuyBuff(DungeonType dType, BuffType bType, int sec)
    {
        BuffData buff = vBuffData[dType][bType];
        if (buff.bUseFlag == false)
        {
            buff.longTime = 0;
            buff.fTime = 0f;
        }
        buff.longTime += sec;
        buff.bUseFlag = buff.longTime > 0;

        if (bType == BuffType.AttUp && mDungeonObjectList != null && mDungeonObjectList.ContainsKey(dType))
        {
            mDungeonObjectList[dType].DungeonEquipInfoRefresh(false, false, false);
        }
    }

    /// <summary>
    /// After loading, every buff with seconds left runs again.
    /// </summary>
    public void BuffInitialize()
    {
        foreach (KeyValuePair<DungeonType, Dictionary<BuffType, BuffData>> dungeon in vBuffData)
        {
            foreach (KeyValuePair<BuffType, BuffData> buff in dungeon.Value)
            {
                buff.Value.fTime = 0f;
                buff.Value.bUseFlag = buff.Value.longTime > 0;
                if (buff.Value.longTime < 0)
                    buff.Value.longTime = 0;
            }
        }
    }

    /// <summary>
    /// Attack multiplier of the dungeon's AttUp buff: BuffAttUpRate while it runs, else 1.
    /// </summary>
    public float BuffActiveAccValue(DungeonType dType)
    {
        if (vBuffData != null && vBuffData.ContainsKey(dType) && vBuffData[dType][BuffType.AttUp].bUseFlag)
            return BuffAttUpRate;
        return 1f;
    }
    #endregion

    #region 직업
    /// <summary>
    /// Fills each job's abilities and reinforce cost from the job table at its reinforce level,
    /// and records which hero holds it.
    /// </summary>
    public void JobInitialize()
    {
        for (int i = 0; i < vHeroJobList.Count; i++)
        {
            HeroJobInfo job = vHeroJobList[i];
            HeroJobLocalData data = mHeroJobData.GetData(i);
            job.nIndex = i;
            job.eAbility1Type = data.mAbility1Type;
            job.eAbility2Type = data.mAbility2Type;
            job.fAbility1Value = data.mAbility1Value + data.mAbility1Acc * job.nReinforce;
            job.fAbility2Value = data.mAbility2Value + data.mAbility2Acc * job.nReinforce;
            job.nReinforceCost = data.mReinforceCost + data.mReinforceCostAcc * job.nReinforce;
            job.bIsUse = job.nUseHeroIndex != -1;
        }
        // Job 0 is "no job": always open and never held.
        if (vHeroJobList.Count > 0)
        {
            vHeroJobList[0].bIsOpened = true;
            vHeroJobList[0].nUseHeroIndex = -1;
            vHeroJobList[0].bIsUse = false;
        }
        for (int i = 0; i < vHeroList.Count; i++)
        {
            vHeroList[i].nIndex = i;
            int job = vHeroList[i].nUseJobIndex;
            vHeroList[i].nReinforce = (job > 0 && job < vHeroJobList.Count) ? vHeroJobList[job].nReinforce : 0;
        }
    }

    /// <summary>
    /// A hero's attack bonus grows in a straight line with its level.
    /// </summary>
    public void HeroAbilityRefresh()
    {
        for (int i = 0; i < vHeroList.Count; i++)
        {
            vHeroList[i].nAttackValue = mVillageHeroData.GetData(i).nAttackValue * vHeroList[i].nLevel;
        }
    }

    /// <summary>
    /// Job ability of the given type, in percent. In the normal dungeons index is the hero
    /// (dungeon * 5 + slot) and the hero's job counts; in the deck dungeons index is the job.
    /// </summary>
    public float GetJobAbilityValue(int index, HeroJobAbilityType type, DungeonType dType)
    {
        int job = index;
        if (dType < DungeonType.GoldDungeon)
        {
            if (index < 0 || index >= vHeroList.Count)
                return 0f;
            job = vHeroList[index].nUseJobIndex;
        }
        if (job <= 0 || job >= vHeroJobList.Count)
            return 0f;

        HeroJobInfo info = vHeroJobList[job];
        float value = 0f;
        if (info.eAbility1Type == type)
            value += info.fAbility1Value;
        if (info.eAbility2Type == type)
            value += info.fAbility2Value;
        return value;
    }

    /// <summary>
    /// Value shown on job cells: ability 0 or 1 of the job at its reinforce level plus plus.
    /// </summary>
    public float GetUIJobAbilityValue(int jobIndex, int abilityOrder, int plus = 0)
    {
        HeroJobLocalData data = mHeroJobData.GetData(jobIndex);
        int reinforce = vHeroJobList[jobIndex].nReinforce + plus;
        if (abilityOrder == 0)
            return data.mAbility1Value + data.mAbility1Acc * reinforce;
        return data.mAbility2Value + data.mAbility2Acc * reinforce;
    }

    /// <summary>
    /// Jobs opened so far, not counting job 0 (no job).
    /// </summary>
    public int GetOpenHeroJobCount()
    {
        int count = 0;
        for (int i = 1; i < vHeroJobList.Count; i++)
        {
            if (vHeroJobList[i].bIsOpened)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Sprite of a hero (dungeon * 5 + slot): the plain hero while it has no job, else its job's
    /// sprite. Regular jobs (below 24) have a sprite per reinforce level from 21, unique jobs
    /// one sprite from 116.
    /// </summary>
    public string GetHeroJobSpriteName(int heroIndex, int plusReinforce)
    {
        int job = vHeroList[heroIndex].nUseJobIndex;
        if (job <= 0)
            return (heroIndex + 1).ToString();
        return GetRankHeroJobSpriteName(job, vHeroJobList[job].nReinforce + plusReinforce);
    }

    public string GetHeroJobGradeSpriteName(int heroIndex, int plusReinforce)
    {
        int job = vHeroList[heroIndex].nUseJobIndex;
        if (job <= 0)
            return "star1";
        int reinforce = Mathf.Clamp(vHeroJobList[job].nReinforce + plusReinforce, 0, 4);
        return "star" + (reinforce + 1);
    }

    /// <summary>
    /// Sprite of a job at a reinforce level, as shown in the ranking party.
    /// </summary>
    public string GetRankHeroJobSpriteName(int jobIndex, int reinforce)
    {
        HeroJobLocalData data = mHeroJobData.GetData(jobIndex);
        if (jobIndex >= 24)
            return (116 + data.nHeroSpriteIndex).ToString();
        reinforce = Mathf.Clamp(reinforce, 0, 4);
        return (21 + (data.nHeroSpriteIndex - 1) * 5 + reinforce).ToString();
    }
    #endregion

    #region 뽑기
    /// <summary>
    /// Draws a slot of an odds table: slot i wins with weight[i] / total.
    /// </summary>
    public int GetLottery(int[] weights)
    {
        return DrawWeightedIndex(ToFloatList(weights));
    }

    public int GetLottery(float[] weights)
    {
        return DrawWeightedIndex(weights);
    }

    /// <summary>
    /// Draws a slot of a gamble odds table (grade or rune tier by position).
    /// </summary>
    public int GetGambleIndex(int[] percents)
    {
        return DrawWeightedIndex(ToFloatList(percents));
    }

    public int GetGambleIndex(float[] percents)
    {
        return DrawWeightedIndex(percents);
    }

    /// <summary>
    /// Draws a weapon tier (0 based) for a grade from the tier weights. Tiers that have no
    /// weapon of that grade are left out, so the caller's weapon list is never empty.
    /// </summary>
    public int GetGambleRandomTier(Grade grade, int[] tierWeights)
    {
        bool[] exists = new bool[tierWeights.Length];
        for (int i = 0; i < mWeaponData.GetCount(); i++)
        {
            WeaponInfo info = mWeaponData.GetWeaponInfo(i);
            if (info.mGrade == grade && info.mTier >= 0 && info.mTier < exists.Length)
                exists[info.mTier] = true;
        }

        float[] weights = ToFloatList(tierWeights);
        bool any = false;
        for (int i = 0; i < weights.Length; i++)
        {
            if (!exists[i])
                weights[i] = 0f;
            if (weights[i] > 0f)
                any = true;
        }
        if (any)
            return DrawWeightedIndex(weights);
        // None of the weighted tiers exists for this grade: the lowest tier that does.
        for (int i = 0; i < exists.Length; i++)
        {
            if (exists[i])
                return i;
        }
        return 0;
    }

    static float[] ToFloatList(int[] values)
    {
        float[] result = new float[values.Length];
        for (int i = 0; i < values.Length; i++)
            result[i] = values[i];
        return result;
    }

    /// <summary>
    /// Weighted draw; with no positive weight the first slot is returned.
    /// </summary>
    static int DrawWeightedIndex(IList<float> weights)
    {
        float total = 0f;
        for (int i = 0; i < weights.Count; i++)
        {
            if (weights[i] > 0f)
                total += weights[i];
        }
        if (total <= 0f)
            return 0;

        float pick = UnityEngine.Random.Range(0f, total);
        float sum = 0f;
        for (int i = 0; i < weights.Count; i++)
        {
            if (weights[i] <= 0f)
                continue;
            sum += weights[i];
            if (pick < sum)
                return i;
        }
        // pick can equal total: the last slot with weight wins.
        for (int i = weights.Count - 1; i >= 0; i--)
        {
            if (weights[i] > 0f)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// Boss drop odds of 1, 2 and 3 star weapons for a floor, in percent. Deeper floors (and the
    /// later normal dungeons, which count 100 floors deeper each) drop better grades.
    /// </summary>
    public int[] GetItemDropPercentFromFloor(DungeonType dType, int floor)
    {
        int depth = floor;
        if (dType >= DungeonType.NormalDungeon1 && dType < DungeonType.GoldDungeon)
            depth += (int)dType * 100;

        int star3 = Mathf.Clamp(depth / 50, 0, 20);
        int star2 = Mathf.Clamp(10 + depth / 20, 10, 40);
        int star1 = 100 - star2 - star3;
        return new int[] { star1, star2, star3 };
    }
    #endregion

    #region 월드맵
    bool HasWorldStage(WorldMapDifficultyType dType, int world, int stage)
    {
        return vWorldDungeonInfo != null && vWorldDungeonInfo.ContainsKey(dType)
            && vWorldDungeonInfo[dType].ContainsKey(world)
            && stage >= 0 && stage < vWorldDungeonInfo[dType][world].Count;
    }

    /// <summary>
    /// Whether a stage is cleared. Stage -1 stands for "before the first stage": the first world
    /// is always open, a later world opens with the last stage of the world before it.
    /// </summary>
    public bool GetClearStageFlag(WorldMapDifficultyType dType, int world, int stage)
    {
        if (stage < 0)
        {
            if (world <= 0)
                return true;
            if (vWorldDungeonInfo == null || !vWorldDungeonInfo.ContainsKey(dType) || !vWorldDungeonInfo[dType].ContainsKey(world - 1))
                return false;
            int last = vWorldDungeonInfo[dType][world - 1].Count - 1;
            return GetClearStageFlag(dType, world - 1, last);
        }
        if (!HasWorldStage(dType, world, stage))
            return false;
        return vWorldDungeonInfo[dType][world][stage].bClearFlag;
    }

    public int GetClearStarCount(WorldMapDifficultyType dType, int world, int stage)
    {
        if (!HasWorldStage(dType, world, stage))
            return 0;
        return vWorldDungeonInfo[dType][world][stage].nStar;
    }

    /// <summary>
    /// The frontier world: the first world not fully cleared (the last world once all are).
    /// Worlds up to it are open.
    /// </summary>
    public int GetClearWorldIndex(WorldMapDifficultyType dType)
    {
        if (vWorldDungeonInfo == null || !vWorldDungeonInfo.ContainsKey(dType))
            return 0;
        int count = vWorldDungeonInfo[dType].Count;
        for (int w = 0; w < count; w++)
        {
            if (!vWorldDungeonInfo[dType].ContainsKey(w))
                return w;
            List<WorldDungeonClearInfo> stages = vWorldDungeonInfo[dType][w];
            for (int s = 0; s < stages.Count; s++)
            {
                if (!stages[s].bClearFlag)
                    return w;
            }
        }
        return Mathf.Max(0, count - 1);
    }

    /// <summary>
    /// Share of the world's stages cleared, 0 to 1.
    /// </summary>
    public float GetWorldClearPercent(WorldMapDifficultyType dType, int world)
    {
        if (vWorldDungeonInfo == null || !vWorldDungeonInfo.ContainsKey(dType) || !vWorldDungeonInfo[dType].ContainsKey(world))
            return 0f;
        List<WorldDungeonClearInfo> stages = vWorldDungeonInfo[dType][world];
        if (stages.Count == 0)
            return 0f;
        int clear = 0;
        for (int s = 0; s < stages.Count; s++)
        {
            if (stages[s].bClearFlag)
                clear++;
        }
        return (float)clear / stages.Count;
    }

    bool IsDifficultyAllClear(WorldMapDifficultyType dType)
    {
        if (vWorldDungeonInfo == null || !vWorldDungeonInfo.ContainsKey(dType) || vWorldDungeonInfo[dType].Count == 0)
            return false;
        foreach (KeyValuePair<int, List<WorldDungeonClearInfo>> world in vWorldDungeonInfo[dType])
        {
            for (int s = 0; s < world.Value.Count; s++)
            {
                if (!world.Value[s].bClearFlag)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The highest open difficulty: Hard opens when all of Normal is cleared, Hell with all of
    /// Hard.
    /// </summary>
    public WorldMapDifficultyType GetNowDifficulty()
    {
        WorldMapDifficultyType result = WorldMapDifficultyType.Normal;
        for (int d = 0; d < (int)WorldMapDifficultyType.Max - 1; d++)
        {
            if (!IsDifficultyAllClear((WorldMapDifficultyType)d))
                break;
            result = (WorldMapDifficultyType)(d + 1);
        }
        return result;
    }

    /// <summary>
    /// Recounts the stars won in each difficulty.
    /// </summary>
    public void WorldTotalClearStarCountRefresh()
    {
        for (int d = 0; d < sWorldTotalStarCount.Length; d++)
        {
            int stars = 0;
            if (vWorldDungeonInfo != null && vWorldDungeonInfo.ContainsKey((WorldMapDifficultyType)d))
            {
                foreach (KeyValuePair<int, List<WorldDungeonClearInfo>> world in vWorldDungeonInfo[(WorldMapDifficultyType)d])
                {
                    for (int s = 0; s < world.Value.Count; s++)
                    {
                        stars += world.Value[s].nStar;
                    }
                }
            }
            sWorldTotalStarCount[d].Value = stars;
        }
    }
    #endregion

    #region 던전
    /// <summary>
    /// A new day's dragons: per difficulty a skill, a dragon of that skill's monster range with
    /// full HP, attributes, the rune reward and no clear yet.
    /// </summary>
    public void DragonRaidReset()
    {
        for (int i = 0; i < 3; i++)
        {
            mDragonTodayPlayCount[i] = 0;
            DragonSkillType skill = (DragonSkillType)UnityEngine.Random.Range(1, (int)DragonSkillType.Max);
            mTodayDragonSkillType[i] = skill;

            DragonRaidMonData raid = mDragonRaidData.GetData((WorldMapDifficultyType)i, skill);
            int monster = UnityEngine.Random.Range(raid.MonsterIndex.Min, raid.MonsterIndex.Max + 1);
            mTodayDragonMonsterIndex[i] = monster;
            MonsterInfoData info = mMonsterData.GetData(monster);
            long hp = info.Hp + (long)raid.nMonsterLevel * info.HpLevelPerAcc;
            sDragonsMaxHp[i].Value = hp;
            sDragonsNowHp[i].Value = hp;

            mTodayDragonAttributeType[i] = (AttributeType)UnityEngine.Random.Range(0, (int)AttributeType.Max);
            mDragonInvincibilityType[i] = (AttributeType)UnityEngine.Random.Range(0, (int)AttributeType.Max);

            RuneType rune = (RuneType)UnityEngine.Random.Range(0, (int)RuneType.Max);
            mDragonRaidRuneType[i] = rune;
            // Harder raids give a higher rune reinforce step.
            mDragonRaidRewardIndex[i] = Mathf.Clamp(i, 0, Mathf.Max(0, mRuneData.GetReinforceCount(rune) - 1));
            mDragonRaidClearFlag[i] = false;
        }
        mDragonRaidDate = HDTime.Time;
        SaveDataFile();
    }

    /// <summary>
    /// In the ticket dungeons (GoldDungeon and up) the level is the monster reached inside the
    /// current run. No run goes on across a restart, so each starts again from its first monster;
    /// the best level keeps the record, never below the level.
    /// </summary>
    public void SpecialDungeonLevelSync()
    {
        for (int i = (int)DungeonType.GoldDungeon; i < (int)DungeonType.Max; i++)
        {
            DungeonType dType = (DungeonType)i;
            if (vDungeonDataList == null || !vDungeonDataList.ContainsKey(dType))
                continue;
            DungeonData data = vDungeonDataList[dType];
            if (data.sDungeonBestLevel.Value < data.sDungeonLevel.Value)
                data.sDungeonBestLevel.Value = data.sDungeonLevel.Value;
            data.sDungeonLevel.Value = 1;
        }
    }

    /// <summary>
    /// Shakes the objects around their base positions by up to power units each frame for
    /// duration seconds, then puts them back.
    /// </summary>
    public IEnumerator ObjectShakes(Transform[] objects, Vector3[] basePositions, float duration, int power)
    {
        float time = 0f;
        while (time < duration)
        {
            for (int i = 0; i < objects.Length && i < basePositions.Length; i++)
            {
                if (objects[i] == null)
                    continue;
                objects[i].localPosition = basePositions[i] + new Vector3(UnityEngine.Random.Range(-power, power + 1), UnityEngine.Random.Range(-power, power + 1), 0f);
            }
            time += Time.deltaTime;
            yield return null;
        }
        for (int i = 0; i < objects.Length && i < basePositions.Length; i++)
        {
            if (objects[i] != null)
                objects[i].localPosition = basePositions[i];
        }
    }
    #endregion

    #region 인벤토리
    /// <summary>
    /// Whether an item is placed in the deck being edited (mDeckType); the deck's item picker
    /// marks these.
    /// </summary>
    public bool isUsedInvenItem(int uniqueIndex)
    {
        if (vDeckStorage == null || !vDeckStorage.ContainsKey(mDeckType))
            return false;
        int[] items = vDeckStorage[mDeckType].ItemIndexs;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == uniqueIndex)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Repairs copied items: a unique index held by two items keeps only the first, an item
    /// equipped in two slots keeps only the first slot, equipped flags follow the dungeon slots,
    /// the next unique index is past every index in use, and the inventory list is rebuilt from
    /// the items not in use.
    /// </summary>
    public void ItemCopyCheck()
    {
        HashSet<int> seen = new HashSet<int>();
        int maxIndex = -1;
        for (int i = 0; i < vItemList.Count; i++)
        {
            if (!seen.Add(vItemList[i].UniversalIndex))
            {
                vItemList.RemoveAt(i);
                i--;
                continue;
            }
            maxIndex = Mathf.Max(maxIndex, vItemList[i].UniversalIndex);
        }
        if (mUniqueItemIndex <= maxIndex)
            mUniqueItemIndex = maxIndex + 1;

        HashSet<int> equipped = new HashSet<int>();
        if (vDungeonDataList != null)
        {
            // Only the normal dungeons equip weapons; a special dungeon's slots hold its deck for a run.
            for (int d = 0; d < vDungeonDataList.Count && d < (int)DungeonType.GoldDungeon; d++)
            {
                if (!vDungeonDataList.ContainsKey((DungeonType)d))
                    continue;
                int[] slots = vDungeonDataList[(DungeonType)d].mUseEquipIndex;
                for (int s = 0; s < slots.Length; s++)
                {
                    if (slots[s] == -1)
                        continue;
                    if (GetInventoryItem(slots[s]) == null || !equipped.Add(slots[s]))
                        slots[s] = -1;
                }
            }
        }
        for (int i = 0; i < vItemList.Count; i++)
        {
            vItemList[i].stat.mUseFlag = equipped.Contains(vItemList[i].UniversalIndex);
        }

        vInventoryItemList.Clear();
        for (int i = 0; i < vItemList.Count; i++)
        {
            if (!vItemList[i].stat.mUseFlag)
                vInventoryItemList.Add(vItemList[i]);
        }
    }

    /// <summary>
    /// Whether a challenge package condition of this type and value is already held.
    /// </summary>
    public bool isExistChallengeProduct(PackageConditionType type, int conditionValue)
    {
        if (vPackageConditionList == null)
            return false;
        for (int i = 0; i < vPackageConditionList.Count; i++)
        {
            if (vPackageConditionList[i].eConditionType == type && vPackageConditionList[i].nConditionValue == conditionValue)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Sets up the pooled effect objects used in battle and in town.
    /// </summary>
    public void StorageInitialize()
    {
        Transform parent = GM.EffectPool;
        SetupStorage(ref mDamageEffectStoreage, parent, 20);
        SetupStorage(ref mCriticalDamageEffectStoreage, parent, 10);
        SetupStorage(ref mTextEffectStoreage, parent, 10);
        SetupStorage(ref mDoubleAttackEffectStoreage, parent, 5);
        SetupStorage(ref mTripleAttackEffectStoreage, parent, 5);
        SetupStorage(ref mMoveDamageEffectStorage, parent, 20);
        SetupStorage(ref mTownUpEffectStorage, parent, 5);
    }

    /// <summary>
    /// The pool's prefab is Prefab/Object/ named after the pooled class.
    /// </summary>
    static void SetupStorage<T>(ref HDStorageObject<T> storage, Transform parent, int count) where T : Component
    {
        if (storage == null)
            storage = new HDStorageObject<T>();
        storage.Initialize("Prefab/Object/" + typeof(T).Name, parent, count);
    }
    #endregion

    #region 초기화
    // The data sheets are read once per run.
    private bool mSheetLoadFlag = false;

    /// <summary>
    /// Sets up a new game's state before the save is read: the data sheets, the lists sized by
    /// them, and the version-added state of DataManager.8 (decks, special dungeon progress,
    /// rankings, dragons, daily missions). ReadDataFile then overwrites whatever the save holds.
    /// </summary>
    public void LocalDataInitialize()
    {
        if (PlayerPrefs.HasKey("LanguageSave"))
        {
            m_eCountryCode = (HDCountryCode)PlayerPrefs.GetInt("LanguageSave");
        }
        TextManager.instance.TextInitialize();

        if (mSheetLoadFlag == false)
        {
            mSheetLoadFlag = true;
            mWeaponData.LoadAll();
            mWeaponeLevelData.LoadAll();
            mSkillData.LoadAll();
            mRuneData.LoadAll();
            mMonsterData.LoadAll();
            mDungeonMonsterData.LoadAll();
            mTreasureDungeonData.LoadAll();
            mWeeklyDungeonData.LoadAll();
            mWorldMapData.LoadAll();
            mWorldMonsterData.LoadAll();
            mWorldRewardData.LoadAll();
            mDragonRaidData.LoadAll();
            mVillageData.LoadAll();
            mVillageAbilityData.LoadAll();
            mVillageHeroData.LoadAll();
            mHeroJobData.LoadAll();
            mAchievementData.LoadAll();
            mGPAchivementData.LoadAll();
            mGuideMissionData.LoadAll();
            mDailyRewardData.LoadAll();
            mLegendForgeData.LoadAll();
            mItemStoreData.LoadAll();
            mMagicStoneStoreData.LoadAll();
            mPackageStoreData.LoadAll();
            mTicketStore.LoadAll();
        }

        SheetStateInitialize();

        // Version-added values (DataManager.8).
        sRuneInventoryValue = new SecValueInt32();
        sDailyHammer4 = new SecValueInt32();
        sDailyHammer5 = new SecValueInt32();
        sDailyHammer6 = new SecValueInt32();
        sGetTotalMagicStone = new SecValueInt64();
        sUseTotalMagicStone = new SecValueInt64();
        sBuyTotalMagicStone = new SecValueInt64();
        sReinforceHammer3 = new SecValueInt32();
        sReinforceHammer4 = new SecValueInt32();
        sReinforceHammer5 = new SecValueInt32();
        sReinforceHammer6 = new SecValueInt32();
        sNormalRuneGamble = new SecValueInt32();
        sBestRuneGamble = new SecValueInt32();
        mGoldDungeonTicket = new SecValueInt32();
        mTreasureDungeonTicket = new SecValueInt32();
        mWorldDungeonTicket = new SecValueInt32();
        ItemManageGoldSwordFlag = new SecValueInt32();
        ItemManageAttributeFlag = new SecValueInt32();
        ItemManageGoldSword2Flag = new SecValueInt32();
        ItemManageGoldSword3Flag = new SecValueInt32();
        ItemManageAttribute2Flag = new SecValueInt32();
        ItemManageAttribute3Flag = new SecValueInt32();
        ItemManageStar1Flag = new SecValueInt32();
        ItemManageStar2Flag = new SecValueInt32();
        ItemManageStar3Flag = new SecValueInt32();
        ItemManageRemainingLongTime = new SecValueInt64();

        vRuneItemList = new List<RuneItem>();
        vItemList.Clear();
        vInventoryItemList.Clear();
        vRuneInventoryItemList.Clear();
        vRuneCoolTimeList.Clear();

        vDeckStorage = new Dictionary<DeckType, Deck>();
        for (int i = 0; i < (int)DeckType.Max; i++)
        {
            vDeckStorage.Add((DeckType)i, new Deck());
        }

        // Weekly dungeons are DungeonType 6 to 12, one clear entry per floor of the sheet.
        vWeeklyDungeonInfo = new Dictionary<DungeonType, List<DungeonClearInfo>>();
        for (int i = 0; i < 7; i++)
        {
            DungeonType dType = (DungeonType)(i + 6);
            List<DungeonClearInfo> floors = new List<DungeonClearInfo>();
            int floorCount = mWeeklyDungeonData.isHave(dType) ? mWeeklyDungeonData.GetFloorCount(dType) : 0;
            for (int f = 0; f < floorCount; f++)
            {
                DungeonClearInfo info = new DungeonClearInfo();
                info.eDungeonType = dType;
                floors.Add(info);
            }
            vWeeklyDungeonInfo.Add(dType, floors);
        }

        vTreasureDungeonInfo = new List<DungeonClearInfo>();
        for (int f = 0; f < mTreasureDungeonData.GetFloorCount(); f++)
        {
            DungeonClearInfo info = new DungeonClearInfo();
            info.eDungeonType = DungeonType.TreasureDungeon;
            vTreasureDungeonInfo.Add(info);
        }

        vWorldDungeonInfo = new Dictionary<WorldMapDifficultyType, Dictionary<int, List<WorldDungeonClearInfo>>>();
        for (int d = 0; d < mWorldMapData.GetDifficultyCount(); d++)
        {
            WorldMapDifficultyType dType = (WorldMapDifficultyType)d;
            Dictionary<int, List<WorldDungeonClearInfo>> worlds = new Dictionary<int, List<WorldDungeonClearInfo>>();
            for (int w = 0; w < mWorldMapData.GetWorldCount(dType); w++)
            {
                List<WorldDungeonClearInfo> stages = new List<WorldDungeonClearInfo>();
                for (int st = 0; st < mWorldMapData.GetStageCount(dType, w); st++)
                {
                    WorldDungeonClearInfo info = new WorldDungeonClearInfo();
                    info.eDifficulty = dType;
                    info.nWorld = w;
                    info.nStage = st;
                    stages.Add(info);
                }
                worlds.Add(w, stages);
            }
            vWorldDungeonInfo.Add(dType, worlds);
        }

        // Rankings of the 16 dungeon types, none sent yet.
        vRankingList = new Dictionary<DungeonType, RankingData>();
        for (int i = 0; i < 16; i++)
        {
            RankingData data = new RankingData();
            data.nFloor = new SecValueInt32(-1);
            data.nPartyLevel = new SecValueInt32(-1);
            data.nPrevRanking = -1;
            data.nNowRanking = -1;
            data.vHeroInfo = new HeroInfo[5];
            data.vUOs = new UniversalObject[5];
            for (int j = 0; j < 5; j++)
            {
                data.vHeroInfo[j] = new HeroInfo();
                data.vHeroInfo[j].nUseJobIndex = -1;
                data.vHeroInfo[j].nLevel = -1;
                data.vHeroInfo[j].nReinforce = -1;
                data.vUOs[j] = new UniversalObject();
                data.vUOs[j].ItemInfoIndex = -1;
                data.vUOs[j].UniversalIndex = -1;
            }
            vRankingList.Add((DungeonType)i, data);
        }

        mDragonTodayPlayCount = new int[3];
        mTodayDragonAttributeType = new AttributeType[3];
        mTodayDragonSkillType = new DragonSkillType[3];
        mTodayDragonMonsterIndex = new int[3];
        mDragonInvincibilityType = new AttributeType[3];
        sDragonsMaxHp = new SecValueInt64[3];
        sDragonsNowHp = new SecValueInt64[3];
        for (int i = 0; i < 3; i++)
        {
            sDragonsMaxHp[i] = new SecValueInt64();
            sDragonsNowHp[i] = new SecValueInt64();
        }
        mDragonRaidRewardIndex = new int[3];
        mDragonRaidRuneType = new RuneType[3];
        mDragonRaidClearFlag = new bool[3];

        // New-game values of everything above, the daily missions among them.
        VersionUpInitailize();

        LoadDataFileCompleteFlag = false;
    }
    #endregion

    #region 기타 규칙
    /// <summary>
    /// Stores a weapon drawn earlier without storing (BuyNetworkItem) once the server confirms the
    /// draw: it takes the next unique index and counts for its weapon group. Returns the index.
    /// </summary>
    public int AddGambleItem(UniversalObject uo)
    {
        uo.UniversalIndex = mUniqueItemIndex;
        mUniqueItemIndex++;
        AddItem(uo);
        vWeaponUseInfo[mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mGroup].nGetCount++;
        return uo.UniversalIndex;
    }

    /// <summary>
    /// Weapons of a grade in the whole item list.
    /// </summary>
    public int GetWeaponCountFormGrade(Grade grade)
    {
        int count = 0;
        for (int i = 0; i < vItemList.Count; i++)
        {
            if (vItemList[i].stat.sGrade.Value == (int)grade + 1)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Raises a building ability one level; values, costs and dungeons follow.
    /// </summary>
    public void BuildingAbilityLevelUp(VillageAbilityType type)
    {
        vVillageAbilityDataList[type].mLevel++;
        BuildAbilityRefresh();
        SaveDataFile();
    }

    /// <summary>
    /// Starts building the next level: the gathered (or bought, with cash) experience is spent
    /// and the construction timer runs; BuidComplete raises the level when it ends.
    /// </summary>
    public void BuildingLevelUp(BuildingType type, bool cash)
    {
        VillageInfo info = vVillageDataList[type];
        info.mNowExp = 0;
        info.BuildingFlag = true;
        info.mBuildNowTime = info.mBuildTime;
        mBuildingConstructionFlag = true;
        if (GM != null)
        {
            GM.ConstructionParents[(int)type].SetActive(true);
            TownMenuNotiRefresh((TotalBuildingType)type, false);
        }
        SaveDataFile();
    }

    /// <summary>
    /// The job held by a hero (job 0 when it has none).
    /// </summary>
    public HeroJobInfo GetHeroJobInfo(int heroIndex)
    {
        int job = vHeroList[heroIndex].nUseJobIndex;
        if (job < 0 || job >= vHeroJobList.Count)
            job = 0;
        return vHeroJobList[job];
    }

    /// <summary>
    /// Gives a job to a hero. The hero's old job is freed, and a hero holding the job before goes
    /// back to no job.
    /// </summary>
    public void UseHeroJob(int heroIndex, int jobIndex)
    {
        HeroInfo hero = vHeroList[heroIndex];
        if (hero.nUseJobIndex > 0 && hero.nUseJobIndex < vHeroJobList.Count)
        {
            vHeroJobList[hero.nUseJobIndex].nUseHeroIndex = -1;
        }
        HeroJobInfo job = vHeroJobList[jobIndex];
        if (jobIndex > 0 && job.nUseHeroIndex >= 0 && job.nUseHeroIndex < vHeroList.Count && job.nUseHeroIndex != heroIndex)
        {
            vHeroList[job.nUseHeroIndex].nUseJobIndex = 0;
        }
        hero.nUseJobIndex = jobIndex;
        job.nUseHeroIndex = jobIndex > 0 ? heroIndex : -1;
        JobAbilityRefresh(jobIndex, true);
        SaveDataFile();
    }

    /// <summary>
    /// Recomputes job abilities after a job changed: every job with allFlag, else only jobIndex.
    /// </summary>
    public void JobAbilityRefresh(int jobIndex, bool allFlag)
    {
        if (allFlag)
        {
            JobInitialize();
            return;
        }
        HeroJobInfo job = vHeroJobList[jobIndex];
        HeroJobLocalData data = mHeroJobData.GetData(jobIndex);
        job.fAbility1Value = data.mAbility1Value + data.mAbility1Acc * job.nReinforce;
        job.fAbility2Value = data.mAbility2Value + data.mAbility2Acc * job.nReinforce;
        job.nReinforceCost = data.mReinforceCost + data.mReinforceCostAcc * job.nReinforce;
        if (job.nUseHeroIndex >= 0 && job.nUseHeroIndex < vHeroList.Count)
            vHeroList[job.nUseHeroIndex].nReinforce = job.nReinforce;
    }

    /// <summary>
    /// Value a package shows for a job's ability: the job fully reinforced.
    /// </summary>
    public float GetPackageUIJobAbilityValue(int jobIndex, int abilityOrder)
    {
        HeroJobLocalData data = mHeroJobData.GetData(jobIndex);
        int reinforce = Common.HeroJobMaxReinforce - 1;
        if (abilityOrder == 0)
            return data.mAbility1Value + data.mAbility1Acc * reinforce;
        return data.mAbility2Value + data.mAbility2Acc * reinforce;
    }

    /// <summary>
    /// Rebirth: the five normal dungeons start again from floor 1 (best floors stay) and restart
    /// their monsters. The caller pays the rebirth points afterwards.
    /// </summary>
    public void Rebirth()
    {
        for (int i = 0; i < 5; i++)
        {
            DungeonType dType = (DungeonType)i;
            vDungeonDataList[dType].sDungeonLevel.Value = 1;
            if (mDungeonObjectList.ContainsKey(dType))
            {
                mDungeonObjectList[dType].DungeonReset();
            }
        }
        SaveDataFile();
    }

    /// <summary>
    /// After a rebirth the records of the normal dungeons are checked and sent.
    /// </summary>
    public void RebirthNewRecord()
    {
        SendNewRecords(5);
        SaveDataFile();
    }

    /// <summary>
    /// Checks every dungeon's best floor against its ranking record and sends the new records and
    /// the total.
    /// </summary>
    public void TotalNewRecord()
    {
        SendNewRecords(16);
    }

    /// <summary>
    /// A dungeon whose best floor passed its recorded floor gets the new floor and party, and is
    /// sent to the ranking; the total ranking follows when any record changed. Nothing is sent
    /// before the account is registered.
    /// </summary>
    void SendNewRecords(int dungeonCount)
    {
        if (string.IsNullOrEmpty(UniqueID) || vRankingList == null)
            return;

        SendRankinDataSetting();
        bool changed = false;
        for (int i = 0; i < dungeonCount; i++)
        {
            DungeonType dType = (DungeonType)i;
            if (!vRankingList.ContainsKey(dType) || !vDungeonDataList.ContainsKey(dType))
                continue;
            DungeonData data = vDungeonDataList[dType];
            if (!data.mUnlockFlag)
                continue;
            RankingData record = vRankingList[dType];
            if (data.sDungeonBestLevel.Value > record.nFloor.Value)
            {
                record.nFloor.Value = data.sDungeonBestLevel.Value;
                record.nPartyLevel.Value = data.mPartyLevel.Value;
                Web_RegistRanking request = new Web_RegistRanking(null);
                request.Setting(dType);
                LanviRex.NetworkManager.instance.Web_Request(request, false);
                changed = true;
            }
        }
        if (changed || vTotalRankingScore.Max < 0)
        {
            LanviRex.NetworkManager.instance.Web_Request(new Web_RegistTotalRanking(null), false);
        }
    }

    /// <summary>
    /// Reports a paid draw of a top-grade weapon to the log channel.
    /// </summary>
    public void sendGetSuperItem(string nickName, string gambleType, int weaponIndex, string weaponName, int usingCost)
    {
        mSlack.PushGetItem(Model.Slack.Channel.Log, nickName, gambleType, weaponIndex, weaponName, usingCost);
    }

    /// <summary>
    /// Sends a support message with the player's address and the current save attached.
    /// </summary>
    public void sendVOC(string email, string message)
    {
        Model.Slack slack = new Model.Slack();
        slack.addParam("Email", email);
        byte[] save = PlayerPrefs.HasKey(SaveDataKey) ? Convert.FromBase64String(PlayerPrefs.GetString(SaveDataKey)) : new byte[0];
        slack.PushVoc(Model.Slack.Channel.VOC, message, save);
        PopupManager.instance.CreateToast(TextManager.instance.GetText("VocSendCompleteText"), false);
    }

    /// <summary>
    /// Without the kind of check the sell popup asks: whether selling all of this grade would
    /// sell a unique (grown or high grade) weapon.
    /// </summary>
    public bool GetIsUniqueItem(int itemIndex)
    {
        return GetIsUniqueItem(itemIndex, true);
    }

    /// <summary>
    /// Applies a newly chosen language (m_eCountryCode, already stored by the language popup):
    /// every label on screen takes the language's font, and keyed labels their text again.
    /// </summary>
    public void ChangeLanguage()
    {
        TextManager.instance.TextInitialize();
        HDLabel[] labels = FindObjectsOfType<HDLabel>();
        for (int i = 0; i < labels.Length; i++)
        {
            UILabel label = labels[i].GetUILabel();
            if (label != null)
                TextManager.instance.SetFont(label);
            if (!string.IsNullOrEmpty(labels[i].TextKeyValue) && !labels[i].TextKeyValue.Equals("null"))
                labels[i].SetText();
        }
        GuideMissionRefresh();
    }

    // Seconds a cloud save or load may take before the wait is given up.
    private const float CloudWaitTime = 15f;
    // Raised while a cloud request waits for its answer.
    private bool mCloudWaitFlag = false;

    /// <summary>
    /// Arms the cloud save timeout: without an answer in time the touch block is released.
    /// </summary>
    public void savingTimeoutProcess()
    {
        mCloudWaitFlag = true;
        StartCoroutine(CloudTimeout("CloudSaveFailText"));
    }

    public void loadingTimeoutProcess()
    {
        mCloudWaitFlag = true;
        StartCoroutine(CloudTimeout("CloudLoadFailText"));
    }

    IEnumerator CloudTimeout(string failTextKey)
    {
        yield return new WaitForSeconds(CloudWaitTime);
        if (mCloudWaitFlag)
        {
            mCloudWaitFlag = false;
            TouchBlock(false);
            PopupManager.instance.CreateToast(TextManager.instance.GetText(failTextKey), false);
        }
    }
    #endregion

    #region 저장 파일
    static byte[] SaveKeyBytes()
    {
        return Rfc2898DeriveBytes.Pbkdf2(strDataPassword, saltBytes, SaveKeyIterations, HashAlgorithmName.SHA1, 48);
    }

    static Aes CreateSaveAes()
    {
        byte[] keyIv = SaveKeyBytes();
        Aes aes = Aes.Create();
        aes.Key = SubBytes(keyIv, 0, 32);
        aes.IV = SubBytes(keyIv, 32, 16);
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        return aes;
    }

    /// <summary>
    /// Encrypts the save and stores it Base64 under "SaveData". The plain data is preceded by its
    /// SHA-256, so a damaged file is found when read. Every SaveBackupInterval saves the stored
    /// file is first copied to the backup key, which DecryptFile falls back to. With backupOnly
    /// the data goes to the backup key only.
    /// </summary>
    public void EncryptFile(byte[] data, bool backupOnly)
    {
        byte[] plain;
        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(data);
            plain = new byte[hash.Length + data.Length];
            Array.Copy(hash, 0, plain, 0, hash.Length);
            Array.Copy(data, 0, plain, hash.Length, data.Length);
        }

        byte[] encrypted;
        using (Aes aes = CreateSaveAes())
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            encrypted = encryptor.TransformFinalBlock(plain, 0, plain.Length);
        }

        string text = Convert.ToBase64String(encrypted);
        if (backupOnly)
        {
            PlayerPrefs.SetString(SaveDataBackupKey, text);
        }
        else
        {
            if (SaveBackupDataCount % SaveBackupInterval == 0 && PlayerPrefs.HasKey(SaveDataKey))
            {
                PlayerPrefs.SetString(SaveDataBackupKey, PlayerPrefs.GetString(SaveDataKey));
            }
            PlayerPrefs.SetString(SaveDataKey, text);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reverses EncryptFile on the Base64-decoded bytes. When they do not decrypt or their hash
    /// does not match, the backup save is read instead and m_bBackupFileLoadFlag is raised;
    /// without a usable backup it throws, which ReadDataFile catches.
    /// </summary>
    public byte[] DecryptFile(byte[] data)
    {
        byte[] result = TryDecryptSave(data);
        if (result != null)
            return result;

        if (m_bBackupFileLoadFlag == false && PlayerPrefs.HasKey(SaveDataBackupKey))
        {
            m_bBackupFileLoadFlag = true;
            result = TryDecryptSave(Convert.FromBase64String(PlayerPrefs.GetString(SaveDataBackupKey)));
            if (result != null)
                return result;
        }
        throw new CryptographicException("save data is damaged");
    }

    /// <summary>
    /// The plain save, or null when the bytes are not a save.
    /// </summary>
    static byte[] TryDecryptSave(byte[] data)
    {
        if (data == null || data.Length == 0)
            return null;
        byte[] plain;
        try
        {
            using (Aes aes = CreateSaveAes())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                plain = decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
        catch (CryptographicException)
        {
            return null;
        }

        const int hashLength = 32;
        if (plain.Length < hashLength)
            return null;
        byte[] body = SubBytes(plain, hashLength, plain.Length - hashLength);
        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(body);
            for (int i = 0; i < hashLength; i++)
            {
                if (hash[i] != plain[i])
                    return null;
            }
        }
        return body;
    }

    static byte[] SubBytes(byte[] source, int start, int length)
    {
        byte[] result = new byte[length];
        Array.Copy(source, start, result, 0, length);
        return result;
    }

    /// <summary>
    /// Answer of a cloud save: releases the touch block and tells the user.
    /// </summary>
    public void CloudSaveDataCallback(bool success)
    {
        mCloudWaitFlag = false;
        TouchBlock(false);
        PopupManager.instance.CreateToast(TextManager.instance.GetText(success ? "CloudSaveSuccessText" : "CloudSaveFailText"), false);
    }

    /// <summary>
    /// Answer of a cloud load: a valid downloaded save replaces the local one (the local one is
    /// kept as the backup) and the game closes, to read it when started again.
    /// </summary>
    public void CloudLoadDataCallback(bool success, byte[] data)
    {
        mCloudWaitFlag = false;
        TouchBlock(false);
        if (!success || TryDecryptSave(data) == null)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("CloudLoadFailText"), false);
            return;
        }

        if (PlayerPrefs.HasKey(SaveDataKey))
            PlayerPrefs.SetString(SaveDataBackupKey, PlayerPrefs.GetString(SaveDataKey));
        PlayerPrefs.SetString(SaveDataKey, Convert.ToBase64String(data));
        PlayerPrefs.Save();

        // Nothing may save the old state over the loaded one; the next start reads it.
        NotSaveFlag = true;
        SelectPopup popup = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
        popup.Setting(TextManager.instance.GetText("CloudLoadSuccessTitleText"), TextManager.instance.GetText("CloudLoadRestartText"), true, CloudLoadRestart, null, false);
    }

    /// <summary>
    /// The game closes after a cloud load; started again it reads the loaded save.
    /// </summary>
    void CloudLoadRestart()
    {
        Application.Quit();
    }
    #endregion
}
