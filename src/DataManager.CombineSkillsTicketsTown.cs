/*
 * Handles several game-state routines of the DataManager partial class: item combination, skill
 * rolls for items, attribute goods balances, dungeon tickets and their regeneration timers, the
 * special dungeon object and camera placement, and village building levels and points. Most
 * methods read and write shared fields, such as the ticket counters with their ChargeFlag and Time
 * fields, vVillageDataList, vVillageAbilityDataList and mDungeonObjectList, and then ask GM to
 * refresh the UI. Ticket increases go through AddTicket, which MinusTicketTime also calls when
 * leftover time completes one more ticket. Building completion runs in a fixed order: raise the
 * level, recompute ability and building data from it, then grow the town structures, which adds
 * village points.
 */
using UnityEngine;
using System.Collections.Generic;
using HDTextLanguage;
using Spine.Unity;
using System;
using DormeBex;
using System.Text;
using LitJson;

public partial class DataManager : MonoBehaviour
{
    /// <summary>
    /// Combines two inventory items into one random item of the next grade and returns the
    /// inventory index that BuyItem reports. Only the first item's grade decides the result, and
    /// the second item is only removed. The first item's grade is read into gradeUpItemGrade before
    /// either item is deleted.
    /// </summary>
    public int CombinationProcess(int item1Index, int item2Index)
    {
        UniversalObject item1 = GetInventoryItem(item1Index);
        // The target grade is one above the source. For example, sGrade 3 gives 4, and the cast
        // below passes (Grade)3, which matches the sGrade-minus-one mapping SkillGamble uses for a
        // grade-4 item.
        int gradeUpItemGrade = item1.stat.sGrade.Value + 1;

        // 입력받은 아이템 삭제
        DeleteItem(item1Index);
        // Both source items are removed before the new item is bought.
        DeleteItem(item2Index);

        // 등급 업
        int index = 0;
        // The Mix gamble is used once any one of three progress checks passes: the tutorial is
        // complete, the first normal dungeon's best level is at least 2, or mUniqueItemIndex is
        // above 5. Otherwise the tutorial gamble table is used at the same grade.
        if(mTutorialCompleteFlag || vDungeonDataList[HDDefine.DungeonType.NormalDungeon1].sDungeonBestLevel.Value >= 2 || mUniqueItemIndex > 5)
        {
            index = BuyItem(HDDefine.ItemGambleType.Mix, (HDDefine.Grade)(gradeUpItemGrade - 1));
        }
        else
        {
            index = BuyItem(HDDefine.ItemGambleType.Tutorial, (HDDefine.Grade)(gradeUpItemGrade - 1));
        }

        //장인의 집 경험치
        BuidingExpUp(HDDefine.BuildingType.ForgeHouse, HDConfig.Common.WeaponCombinationPerExp * item1.stat.sGrade.Value);
        // The forge house has just received experience equal to the per-combination amount times
        // the source grade, so a grade-3 source gives three times the configured amount. The
        // guide, daily mission and achievement counters each count one combination.
        AddGuideCount(HDDefine.GuideMissionType.ItemCombination);
        DataManager.instance.addDailyMission(HDDefine.DailyMissionType.Mix, 1);
        AddAchievementCount(HDDefine.AchievementType.ItemCombination, 1);

        // Sync and the inventory refresh run last, so they see the state after both deletions and
        // the purchase.
        SynchronizationItem();
        GM.InventoryRefresh();
        return index;
    }

    /// <summary>
    /// Announces a weapon in chat only when its grade is Star6 and chat reports it can send.
    /// Otherwise nothing is sent.
    /// </summary>
    public void SendNotiMessage(int index)
    {
        HDStruct.WeaponInfo _info = mWeaponData.GetWeaponInfo(index);
        if(_info.mGrade == HDDefine.Grade.Star6 && HDChat.HDChat.instance.CanChat())
        {
            // The payload is a JSON object holding the player's nickname under "name", a "type"
            // fixed at 0 and the weapon's index under "index".
            StringBuilder builder = new StringBuilder();
            JsonWriter w = new JsonWriter(builder);
            w.WriteObjectStart();
            w.WritePropertyName("name");
            w.Write(mNickName);

            w.WritePropertyName("type");
            w.Write(0);
            w.WritePropertyName("index");
            w.Write(_info.mIndex);
            w.WriteObjectEnd();
            HDChat.HDChat.instance.Send(builder.ToString(), false);
        }
    }

    /// <summary>
    /// Sets the global touch-block flag and shows or hides the blocking object to match it. The
    /// indicator background is shown only when blocking with indicatorFlag set, and it is hidden on
    /// every unblock. Blocking without indicatorFlag leaves its current visibility as it is.
    /// </summary>
    public void TouchBlock(bool flag, bool indicatorFlag = false)
    {
        mTouchBlockFlag = flag;
        HDSceneManager.instance.TouchBlockingObject.SetActive(flag);

        if(indicatorFlag && flag)
            HDSceneManager.instance.IndicatorBackground.SetActive(true);

        if(!flag)
            HDSceneManager.instance.IndicatorBackground.SetActive(false);
    }

    /// <summary>
    /// Adds value to the stone balance for the attribute when goodsType is Stone, and to the powder
    /// balance for every other goods type. No sign or bound check is made, so a negative value
    /// lowers the balance. The body is the same as addAttributeGoods.
    /// </summary>
    public void addAttributeGoodsFromField(HDDefine.AttributeGoodsType goodsType, HDDefine.AttributeType aType, int value)
    {
        if (goodsType == HDDefine.AttributeGoodsType.Stone)
        {
            vAttributeStone[aType].Value += value;
        }
        else
        {
            vAttributePowder[aType].Value += value;
        }
    }

    /// <summary>
    /// Same routing as addAttributeGoodsFromField: Stone goes to vAttributeStone and any other
    /// goods type goes to vAttributePowder.
    /// </summary>
    public void addAttributeGoods(HDDefine.AttributeGoodsType goodsType, HDDefine.AttributeType aType, int value)
    {
        if (goodsType == HDDefine.AttributeGoodsType.Stone)
        {
            vAttributeStone[aType].Value += value;
        }
        else
        {
            vAttributePowder[aType].Value += value;
        }
    }

    /// <summary>
    /// Spends value from the chosen balance only if the balance covers it, and then returns true.
    /// Otherwise it returns false and leaves the balance untouched. For example, a balance of 5
    /// allows spending 5 (leaving 0) but refuses 6.
    /// </summary>
    public bool useAttributeGoods(HDDefine.AttributeGoodsType goodsType, HDDefine.AttributeType aType, int value)
    {
        if (goodsType == HDDefine.AttributeGoodsType.Stone)
        {
            if (vAttributeStone[aType].Value >= value)
            {
                vAttributeStone[aType].Value -= value;
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            if (vAttributePowder[aType].Value >= value)
            {
                vAttributePowder[aType].Value -= value;
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Reads the stone balance for Stone and the powder balance for any other goods type.
    /// </summary>
    public int getAttributeGoods(HDDefine.AttributeGoodsType goodsType, HDDefine.AttributeType aType)
    {
        if (goodsType == HDDefine.AttributeGoodsType.Stone)
        {
            return vAttributeStone[aType].Value;
        }
        else
        {
            return vAttributePowder[aType].Value;
        }
    }

    /// <summary>
    /// Returns a Spine skeleton asset by name, loading it from Resources on first request and
    /// caching it in vSpineData. For example, "X" loads "Spine/Monster/X/X_SkeletonData". The load
    /// result is stored as it is, so a name with no matching resource caches null, and later calls
    /// return that null without loading again.
    /// </summary>
    public SkeletonDataAsset GetSkeletonDataAsset(string dataName)
    {
        if (vSpineData.ContainsKey(dataName))
        {
            return vSpineData[dataName];
        }
        else
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Spine/Monster/");
            sb.Append(dataName);
            sb.Append("/");
            sb.Append(dataName);
            sb.Append("_SkeletonData");

            vSpineData.Add(dataName, (SkeletonDataAsset)Resources.Load(sb.ToString()));
            return vSpineData[dataName];
        }
    }

    /// <summary>
    /// Rerolls every skill slot of an item. Slots below the item's grade get a fresh skill at level
    /// 1, and the rest are cleared. Slot 0 draws from the active list and every other slot from the
    /// passive list. When mUO is given it is rolled instead, though the inventory lookup of
    /// itemIndex still runs first.
    /// </summary>
    public void SkillGamble(int itemIndex, UniversalObject mUO = null)
    {
        UniversalObject itemData = GetInventoryItem(itemIndex);

        if (mUO != null)
        {
            // The passed object replaces the inventory item, so every read and write below goes to
            // mUO.
            itemData = mUO;
        }

        int skillTier = 0;

        // The tier is drawn from 0 up to sTier minus one, capped at tier 4, because the integer
        // Random.Range excludes its upper bound. For example, sTier 3 yields 0, 1 or 2, and sTier
        // 7 yields 0 to 4.
        if (itemData.stat.sTier.Value < 5)
        {
            skillTier = UnityEngine.Random.Range(0, itemData.stat.sTier.Value);
        }
        else
        {
            skillTier = UnityEngine.Random.Range(0, 5);
        }

        // Both lists are looked up by grade minus one and the drawn tier. The active list must be
        // non-empty even when only passive slots are filled, because the default pick below reads
        // its element 0.
        List<HDStruct.SkillInfo> mSkillActiveInfo = mSkillData.GetListData((HDDefine.Grade)(itemData.stat.sGrade.Value - 1), skillTier, HDDefine.SkillUseType.Active);
        List<HDStruct.SkillInfo> mSkillPassiveInfo = mSkillData.GetListData((HDDefine.Grade)(itemData.stat.sGrade.Value - 1), skillTier, HDDefine.SkillUseType.Passive);

        for (int i = 0; i < itemData.vSkill.Count; i++)
        {
            // The slot count comes from vSkill, but only the first sGrade slots are filled. A
            // grade-2 item with four slots fills slots 0 and 1.
            if (i < itemData.stat.sGrade.Value)
            {
                // This is a placeholder pick; both branches overwrite it before use.
                HDStruct.SkillInfo skillInfo = mSkillActiveInfo[0];
                if (i == 0)
                {
                    skillInfo = mSkillActiveInfo[UnityEngine.Random.Range(0, mSkillActiveInfo.Count)];
                    HDDefine.SkillType attributeSkill = GetSkillTypeForAttribute(true, itemData.stat.mAttributeType);

                    // 일치하는 속성뎀 스킬이 나올 때까지 
                    bool skillElementFlag = true;
                    // Reroll rule: a drawn skill whose type value lies from 32 to 38, targets
                    // Single and differs from the item's active attribute skill is drawn again, at
                    // most ten times. Any other draw ends the loop at once.
                    int whileCount = 0;
                    while (skillElementFlag)
                    {
                        if ((int)skillInfo.mSkillType >= 32 && (int)skillInfo.mSkillType <= 38
                            && skillInfo.mSkillType != attributeSkill && skillInfo.mTargetType == HDDefine.SkillTargetType.Single && whileCount < 10)
                        {
                            skillInfo = mSkillActiveInfo[UnityEngine.Random.Range(0, mSkillActiveInfo.Count)];
                            whileCount += 1;
                        }
                        else if (whileCount >= 10)
                        {
                            // After the tenth reroll, whatever was drawn last, the list is scanned
                            // and the last entry whose type equals the attribute skill is taken.
                            // If no entry matches, the tenth draw stays.
                            for (int j = 0; j < mSkillActiveInfo.Count; j++)
                            {
                                if (mSkillActiveInfo[j].mSkillType == attributeSkill)
                                {
                                    skillInfo = mSkillActiveInfo[j];
                                }
                            }
                            skillElementFlag = false;

                        }
                        else
                        {
                            skillElementFlag = false;
                        }
                    }
                }
                else
                {
                    // Passive slots follow the same rule with the type range 9 to 15 and the
                    // passive attribute skill.
                    skillInfo = mSkillPassiveInfo[UnityEngine.Random.Range(0, mSkillPassiveInfo.Count)];
                    HDDefine.SkillType attributeSkill = GetSkillTypeForAttribute(false, itemData.stat.mAttributeType);

                    // 일치하는 속성뎀 스킬이 나올 때까지 
                    bool skillElementFlag = true;
                    int whileCount = 0;
                    while (skillElementFlag)
                    {
                        if ((int)skillInfo.mSkillType >= 9 && (int)skillInfo.mSkillType <= 15
                            && skillInfo.mSkillType != attributeSkill && skillInfo.mTargetType == HDDefine.SkillTargetType.Single && whileCount < 10)
                        {
                            skillInfo = mSkillPassiveInfo[UnityEngine.Random.Range(0, mSkillPassiveInfo.Count)];
                            whileCount += 1;
                        }
                        else if (whileCount >= 10)
                        {
                            for (int j = 0; j < mSkillPassiveInfo.Count; j++)
                            {
                                if (mSkillPassiveInfo[j].mSkillType == attributeSkill)
                                {
                                    skillInfo = mSkillPassiveInfo[j];
                                }
                            }
                            skillElementFlag = false;

                        }
                        else
                        {
                            skillElementFlag = false;
                        }
                    }
                }

                // For types 109 to 114, ability is an integer drawn between the rounded min and
                // max, with the max excluded. For example, min 2.4 and max 5.6 give 2 to 5. Other
                // types use the float Range, which can return any value from min to max inclusive.
                if ((int)skillInfo.mSkillType >= 109 && (int)skillInfo.mSkillType <= 114)
                    itemData.vSkill[i].mAbility = UnityEngine.Random.Range(Mathf.RoundToInt(skillInfo.mAbilityPercent.Min), Mathf.RoundToInt(skillInfo.mAbilityPercent.Max));
                else
                    itemData.vSkill[i].mAbility = UnityEngine.Random.Range(skillInfo.mAbilityPercent.Min, skillInfo.mAbilityPercent.Max);

                // The skill's mOrder is stored as the slot's index, together with the full info
                // and a starting level of 1.
                itemData.vSkill[i].nSkillIndex = skillInfo.mOrder;
                itemData.vSkill[i].mSkillInfo = skillInfo;
                itemData.vSkill[i].mLevel = 1;
            }
            else
            {
                // Slots at or above the grade are marked empty with index -1 and zero ability and
                // level.
                itemData.vSkill[i].nSkillIndex = -1;
                itemData.vSkill[i].mAbility = 0;
                itemData.vSkill[i].mLevel = 0;
            }
        }
    }

    /// <summary>
    /// Maps an attribute to its AttributeXAttUp skill type in the active or the passive family. An
    /// attribute outside the seven listed falls back to that family's plain AttUp type.
    /// </summary>
    HDDefine.SkillType GetSkillTypeForAttribute(bool isActive, HDDefine.AttributeType aType)
    {
        if (isActive)
        {
            switch (aType)
            {
                case HDDefine.AttributeType.Fire:
                    return HDDefine.SkillType.Active_AttributeFireAttUp;
                case HDDefine.AttributeType.Water:
                    return HDDefine.SkillType.Active_AttributeWaterAttUp;
                case HDDefine.AttributeType.Thunder:
                    return HDDefine.SkillType.Active_AttributeThunderAttUp;
                case HDDefine.AttributeType.Earth:
                    return HDDefine.SkillType.Active_AttributeEarthAttUp;
                case HDDefine.AttributeType.Dark:
                    return HDDefine.SkillType.Active_AttributeDarkAttUp;
                case HDDefine.AttributeType.Light:
                    return HDDefine.SkillType.Active_AttributeLightAttUp;
                case HDDefine.AttributeType.Neutral:
                    return HDDefine.SkillType.Active_AttributeNeutralAttUp;
            }
            return HDDefine.SkillType.Active_AttUp;
        }
        else
        {
            switch (aType)
            {
                case HDDefine.AttributeType.Fire:
                    return HDDefine.SkillType.Passive_AttributeFireAttUp;
                case HDDefine.AttributeType.Water:
                    return HDDefine.SkillType.Passive_AttributeWaterAttUp;
                case HDDefine.AttributeType.Thunder:
                    return HDDefine.SkillType.Passive_AttributeThunderAttUp;
                case HDDefine.AttributeType.Earth:
                    return HDDefine.SkillType.Passive_AttributeEarthAttUp;
                case HDDefine.AttributeType.Dark:
                    return HDDefine.SkillType.Passive_AttributeDarkAttUp;
                case HDDefine.AttributeType.Light:
                    return HDDefine.SkillType.Passive_AttributeLightAttUp;
                case HDDefine.AttributeType.Neutral:
                    return HDDefine.SkillType.Passive_AttributeNeutralAttUp;
            }
            return HDDefine.SkillType.Passive_AttUp;
        }
    }

    /// <summary>
    /// Rerolls only the slot at skillOrder, using the same tier draw, list lookup, reroll rule and
    /// ability draw as SkillGamble. Order 0 uses the active list and any other order uses the
    /// passive list. Unlike SkillGamble, it does not set the slot's level, so the existing level is
    /// kept.
    /// </summary>
    public void SkillSelectGamble(UniversalObject uo, int skillOrder)
    {
        HDStruct.SkillInfo skillInfo;

        int skillTier = 0;

        if (uo.stat.sTier.Value < 5)
        {
            skillTier = UnityEngine.Random.Range(0, uo.stat.sTier.Value);
        }
        else
        {
            skillTier = UnityEngine.Random.Range(0, 5);
        }

        List<HDStruct.SkillInfo> mSkillActiveInfo = mSkillData.GetListData((HDDefine.Grade)(uo.stat.sGrade.Value - 1), skillTier, HDDefine.SkillUseType.Active);
        List<HDStruct.SkillInfo> mSkillPassiveInfo = mSkillData.GetListData((HDDefine.Grade)(uo.stat.sGrade.Value - 1), skillTier, HDDefine.SkillUseType.Passive);

        // The slot split is the same as in SkillGamble: only order 0 is treated as the active
        // skill.
        if (skillOrder == 0)
        {
            skillInfo = mSkillActiveInfo[UnityEngine.Random.Range(0, mSkillActiveInfo.Count)];
            HDDefine.SkillType attributeSkill = GetSkillTypeForAttribute(true, uo.stat.mAttributeType);

            // 일치하는 속성뎀 스킬이 나올 때까지 
            bool skillElementFlag = true;
            int whileCount = 0;
            while (skillElementFlag)
            {
                if ((int)skillInfo.mSkillType >= 32 && (int)skillInfo.mSkillType <= 38 && skillInfo.mSkillType != attributeSkill && skillInfo.mTargetType == HDDefine.SkillTargetType.Single && whileCount < 10)
                {
                    skillInfo = mSkillActiveInfo[UnityEngine.Random.Range(0, mSkillActiveInfo.Count)];
                    whileCount += 1;
                }
                else if (whileCount >= 10)
                {
                    for (int i = 0; i < mSkillActiveInfo.Count; i++)
                    {
                        if (mSkillActiveInfo[i].mSkillType == attributeSkill)
                        {
                            skillInfo = mSkillActiveInfo[i];
                        }
                    }
                    skillElementFlag = false;
                }
                else
                {
                    skillElementFlag = false;
                }
            }
        }
        else
        {
            skillInfo = mSkillPassiveInfo[UnityEngine.Random.Range(0, mSkillPassiveInfo.Count)];
            HDDefine.SkillType attributeSkill = GetSkillTypeForAttribute(false, uo.stat.mAttributeType);

            // 일치하는 속성뎀 스킬이 나올 때까지 
            bool skillElementFlag = true;
            int whileCount = 0;
            while (skillElementFlag)
            {
                if ((int)skillInfo.mSkillType >= 9 && (int)skillInfo.mSkillType <= 15
                    && skillInfo.mSkillType != attributeSkill && skillInfo.mTargetType == HDDefine.SkillTargetType.Single && whileCount < 10)
                {
                    skillInfo = mSkillPassiveInfo[UnityEngine.Random.Range(0, mSkillPassiveInfo.Count)];
                    whileCount += 1;
                }
                else if (whileCount >= 10)
                {
                    for (int i = 0; i < mSkillPassiveInfo.Count; i++)
                    {
                        if (mSkillPassiveInfo[i].mSkillType == attributeSkill)
                        {
                            skillInfo = mSkillPassiveInfo[i];
                        }
                    }
                    skillElementFlag = false;
                }
                else
                {
                    skillElementFlag = false;
                }
            }
        }

        // The ability draw is the same as in SkillGamble: an integer with the max excluded for
        // types 109 to 114, and a float with the max included otherwise.
        if ((int)skillInfo.mSkillType >= 109 && (int)skillInfo.mSkillType <= 114)
            uo.vSkill[skillOrder].mAbility = UnityEngine.Random.Range(Mathf.RoundToInt(skillInfo.mAbilityPercent.Min), Mathf.RoundToInt(skillInfo.mAbilityPercent.Max));
        else
            uo.vSkill[skillOrder].mAbility = UnityEngine.Random.Range(skillInfo.mAbilityPercent.Min, skillInfo.mAbilityPercent.Max);

        uo.vSkill[skillOrder].nSkillIndex = skillInfo.mOrder;
        uo.vSkill[skillOrder].mSkillInfo = skillInfo;
    }

    // 입장권을 소모해 입장함
    public void UseTicket(int useCount, HDDefine.SelectDungeonType dungeonType)
    {
        // Subtracts useCount as given from the chosen dungeon's tickets and recomputes its charge
        // flag as "count below max". Ticket timers are not touched here. Dungeon types other than
        // the four listed change nothing.
        switch (dungeonType)
        {
            case HDDefine.SelectDungeonType.SpecialDungeon:
                mSpecialTicket.Value -= useCount;
                SpecialTicketChargeFlag = mSpecialTicket.Value < HDConfig.Common.SpecialTicketMax;
                break;

            case HDDefine.SelectDungeonType.GoldDungeon:
                mGoldDungeonTicket.Value -= useCount;
                GoldTicketChargeFlag = mGoldDungeonTicket.Value < HDConfig.Common.GoldTicketMax;
                break;

            case HDDefine.SelectDungeonType.TreasureDungeon:
                mTreasureDungeonTicket.Value -= useCount;
                TreasureTicketChargeFlag = mTreasureDungeonTicket.Value < HDConfig.Common.TreasureTicketMax;
                break;
            case HDDefine.SelectDungeonType.WorldDungeon:
                mWorldDungeonTicket.Value -= useCount;
                WorldTicketChargeFlag = mWorldDungeonTicket.Value < HDConfig.Common.WorldTicketMax;
                break;
        }
    }

    /// <summary>
    /// Adds tickets with no cap, so the count may pass the max. Every add sets TicketRefreshFlag.
    /// Once the count has reached the max, charging stops and that dungeon's timer is reset to a
    /// full create time. Other dungeon types change nothing.
    /// </summary>
    public void AddTicket(int addCount, HDDefine.SelectDungeonType dungeonType)
    {
        switch (dungeonType)
        {
            case HDDefine.SelectDungeonType.SpecialDungeon:
                mSpecialTicket.Value += addCount;
                SpecialTicketChargeFlag = mSpecialTicket.Value < HDConfig.Common.SpecialTicketMax;
                TicketRefreshFlag = true;
                if (!SpecialTicketChargeFlag)
                    SpecialTicketTime = HDConfig.Common.SpecialTicketCreateTime;
                break;

            case HDDefine.SelectDungeonType.GoldDungeon:
                mGoldDungeonTicket.Value += addCount;
                GoldTicketChargeFlag = mGoldDungeonTicket.Value < HDConfig.Common.GoldTicketMax;
                TicketRefreshFlag = true;
                if (!GoldTicketChargeFlag)
                    GoldTicketTime = HDConfig.Common.GoldTicketCreateTime;
                break;

            case HDDefine.SelectDungeonType.TreasureDungeon:
                mTreasureDungeonTicket.Value += addCount;
                TreasureTicketChargeFlag = mTreasureDungeonTicket.Value < HDConfig.Common.TreasureTicketMax;
                TicketRefreshFlag = true;
                if (!TreasureTicketChargeFlag)
                    TreasureTicketTime = HDConfig.Common.TreasureTicketCreateTime;
                break;

            case HDDefine.SelectDungeonType.WorldDungeon:
                mWorldDungeonTicket.Value += addCount;
                WorldTicketChargeFlag = mWorldDungeonTicket.Value < HDConfig.Common.WorldTicketMax;
                TicketRefreshFlag = true;
                if (!WorldTicketChargeFlag)
                    WorldTicketTime = HDConfig.Common.WorldTicketCreateTime;
                break;
        }
    }

    /// <summary>
    /// Turns elapsed time into regenerated tickets. Whole create periods become tickets and the
    /// leftover seconds shorten the running timer. Nothing happens unless at least one full period
    /// has passed, so a time shorter than the create time is dropped.
    /// </summary>
    public void MinusTicketTime(float time, HDDefine.SelectDungeonType dungeonType)
    {
        switch (dungeonType)
        {
            case HDDefine.SelectDungeonType.SpecialDungeon:
                // stp counts whole periods and sts holds the remainder. For example, a create time
                // of 60 and 150 seconds give stp 2 and sts 30.
                int stp = (int)(time / HDConfig.Common.SpecialTicketCreateTime);
                float sts = time % HDConfig.Common.SpecialTicketCreateTime;

                if (stp > 0)
                {
                    // At or above the max, no tickets are added and special-ticket charging is
                    // switched off.
                    if (mSpecialTicket.Value >= HDConfig.Common.SpecialTicketMax)
                    {
                        SpecialTicketChargeFlag = false;
                    }
                    else if (mSpecialTicket.Value + stp >= HDConfig.Common.SpecialTicketMax)
                    {
                        // Reaching the max caps the count exactly at the max and resets the timer
                        // to a full period, discarding the remainder.
                        TicketRefreshFlag = true;
                        SpecialTicketChargeFlag = false;
                        mSpecialTicket.Value = HDConfig.Common.SpecialTicketMax;
                        SpecialTicketTime = HDConfig.Common.SpecialTicketCreateTime;
                    }
                    else
                    {
                        // Still below the max after adding, so the remainder comes off the timer.
                        // For example, with count 1 of max 5 and stp 2, the count becomes 3. A
                        // timer at 40 becomes 10. A timer at 20 completes one more ticket through
                        // AddTicket (count 4) and restarts at 60 minus the 10 seconds left over,
                        // which is 50.
                        mSpecialTicket.Value += stp;
                        if (SpecialTicketTime > sts)
                        {
                            SpecialTicketTime -= sts;
                        }
                        else
                        {
                            sts -= SpecialTicketTime;
                            AddTicket(1, dungeonType);
                            // If that extra ticket reached the max, the timer restarts at a full
                            // period instead of the shortened one.
                            SpecialTicketTime = mSpecialTicket.Value < HDConfig.Common.SpecialTicketMax ? HDConfig.Common.SpecialTicketCreateTime - sts : HDConfig.Common.SpecialTicketCreateTime;
                        }
                    }
                }
                break;

            case HDDefine.SelectDungeonType.GoldDungeon:
                int gtp = (int)(time / HDConfig.Common.GoldTicketCreateTime);
                float gts = time % HDConfig.Common.GoldTicketCreateTime; ;

                if (gtp > 0)
                {
                    // For gold tickets, and likewise treasure and world tickets below, a full
                    // count clears TicketRefreshFlag rather than the charge flag. The other
                    // branches mirror the special-ticket case.
                    if (mGoldDungeonTicket.Value >= HDConfig.Common.GoldTicketMax)
                    {
                        TicketRefreshFlag = false;
                    }
                    else if (mGoldDungeonTicket.Value + gtp >= HDConfig.Common.GoldTicketMax)
                    {
                        TicketRefreshFlag = true;
                        GoldTicketChargeFlag = false;
                        mGoldDungeonTicket.Value = HDConfig.Common.GoldTicketMax;
                        GoldTicketTime = HDConfig.Common.GoldTicketCreateTime;
                    }
                    else
                    {
                        mGoldDungeonTicket.Value += gtp;
                        if (GoldTicketTime > gts)
                        {
                            GoldTicketTime -= gts;
                        }
                        else
                        {
                            gts -= GoldTicketTime;
                            AddTicket(1, dungeonType);
                            GoldTicketTime = mGoldDungeonTicket.Value < HDConfig.Common.GoldTicketMax ? HDConfig.Common.GoldTicketCreateTime - gts : HDConfig.Common.GoldTicketCreateTime;
                        }
                    }
                }
                break;

            case HDDefine.SelectDungeonType.TreasureDungeon:
                int ttp = (int)(time / HDConfig.Common.TreasureTicketCreateTime);
                float tts = time % HDConfig.Common.TreasureTicketCreateTime;

                if (ttp > 0)
                {
                    if (mTreasureDungeonTicket.Value >= HDConfig.Common.TreasureTicketMax)
                    {
                        TicketRefreshFlag = false;
                    }
                    else if (mTreasureDungeonTicket.Value + ttp >= HDConfig.Common.TreasureTicketMax)
                    {
                        TicketRefreshFlag = true;
                        TreasureTicketChargeFlag = false;
                        mTreasureDungeonTicket.Value = HDConfig.Common.TreasureTicketMax;
                        TreasureTicketTime = HDConfig.Common.TreasureTicketCreateTime;
                    }
                    else
                    {
                        mTreasureDungeonTicket.Value += ttp;
                        if (TreasureTicketTime > tts)
                        {
                            TreasureTicketTime -= tts;
                        }
                        else
                        {
                            tts -= TreasureTicketTime;
                            AddTicket(1, dungeonType);
                            TreasureTicketTime = mTreasureDungeonTicket.Value < HDConfig.Common.TreasureTicketMax ? HDConfig.Common.TreasureTicketCreateTime - tts : HDConfig.Common.TreasureTicketCreateTime;
                        }
                    }
                }
                break;

            case HDDefine.SelectDungeonType.WorldDungeon:
                int wtp = (int)(time / HDConfig.Common.WorldTicketCreateTime);
                float wts = time % HDConfig.Common.WorldTicketCreateTime;

                if (wtp > 0)
                {
                    if (mWorldDungeonTicket.Value >= HDConfig.Common.WorldTicketMax)
                    {
                        TicketRefreshFlag = false;
                    }
                    else if (mWorldDungeonTicket.Value + wtp >= HDConfig.Common.WorldTicketMax)
                    {
                        TicketRefreshFlag = true;
                        WorldTicketChargeFlag = false;
                        mWorldDungeonTicket.Value = HDConfig.Common.WorldTicketMax;
                        WorldTicketTime = HDConfig.Common.WorldTicketCreateTime;
                    }
                    else
                    {
                        mWorldDungeonTicket.Value += wtp;
                        if (WorldTicketTime > wts)
                        {
                            WorldTicketTime -= wts;
                        }
                        else
                        {
                            wts -= WorldTicketTime;
                            AddTicket(1, dungeonType);
                            WorldTicketTime = mWorldDungeonTicket.Value < HDConfig.Common.WorldTicketMax ? HDConfig.Common.WorldTicketCreateTime - wts : HDConfig.Common.WorldTicketCreateTime;
                        }
                    }
                }
                break;
        }
    }
    // 특별던전 Object 생성
    DungeonObject SpecialDungeonCreate(HDDefine.DungeonType type)
    {
        // Builds the special dungeon object from the dungeon prefab under the special dungeon
        // parent. It is placed at x = (cell width + 100) times the type value and y = 5000, and
        // its sprite is sized to one grid cell.
        GameObject go = (GameObject)Instantiate(GM.DungeonPrefab);
        go.transform.parent = GM.SpecialDungeonParent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3((GM.uiGrid.cellWidth + 100f) * (int)type, 5000f);
        DungeonObject script = go.GetComponent<DungeonObject>();
        script.mDungeonType = type;
        // The object is initialized with the current dungeon count, which is then incremented so
        // the next dungeon gets the following number.
        script.InitializeDungeon(instance.mDungeonCount);
        mDungeonCount++;
        script.GetComponent<UISprite>().width = (int)GM.uiGrid.cellWidth;
        script.GetComponent<UISprite>().height = (int)GM.uiGrid.cellHeight;
        // The object is registered under the GoldDungeon key whatever type is passed.
        // JoinSpecialDungeon and TeleportDungeon look up the shared object by that key.
        mDungeonObjectList.Add(HDDefine.DungeonType.GoldDungeon, script);
        return script;
    }

    /// <summary>
    /// Hides the guide, menu, menu arrow and assist UI, and shows the special dungeon bottom block.
    /// It then enters the requested special dungeon on one shared object, which is created on the
    /// first call and retyped on later calls. Returns that object.
    /// </summary>
    public DungeonObject JoinSpecialDungeon(HDDefine.DungeonType type)
    {
        GM.GuideUIObject.SetActive(false);
        GM.MenuWidget.gameObject.SetActive(false);
        GM.MenuArrowWidget.gameObject.SetActive(false);
        GM.AssistUIObject.SetActive(false);
        GM.SpecialDungeonBottomBlock.SetActive(true);

        if (!mDungeonObjectList.ContainsKey(HDDefine.DungeonType.GoldDungeon))
        {
            DungeonObject script = SpecialDungeonCreate(type);
            script.EnterSpecialDungeon(type);
            return script;
        }
        else
        {
            // On reuse, the existing object's type is overwritten before entering, so one object
            // serves every special dungeon type.
            DungeonObject script = mDungeonObjectList[HDDefine.DungeonType.GoldDungeon];
            script.mDungeonType = type;
            script.EnterSpecialDungeon(type);
            return script;
        }
    }

    // 입력 받은 값의 던전으로 이동함
    public void TeleportDungeon(HDDefine.DungeonType type)
    {
        //마을, 월드맵 진입했던 플래그값들 초기화
        if (mTownView || mWorldMapView)
        {
            // Leaving the town or world map resets the camera to the origin, clears both view
            // flags and hides all of their UI.
            GM.mCameraTrans.localPosition = new Vector3(0,0);
            mTownView = false;
            mWorldMapView = false;
            GM.mTownBottomUI.SetActive(false);
            GM.mTownTopUI[0].SetActive(false);
            GM.mTownTopUI[1].SetActive(false);
            GM.mTownTopUI[2].SetActive(false);
            GM.TownUIParent.SetActive(false);
            GM.mWorldMapBackground.SetActive(false);
            for (int i = 0; i < GM.mWorldMapUIObjects.Length; i++)
            {
                GM.mWorldMapUIObjects[i].SetActive(false);
            }
        }

        // Types below 5 each have their own dungeon object. Every other type is shown through the
        // shared object stored under the GoldDungeon key.
        if ((int)type < 5)
        {
            // The panel is moved to the negated object position, plus 55 in y, and the clip offset
            // is set to the object position. For example, an object at (600, 0) puts the panel at
            // (-600, 55).
            GM.DungeonPanel.localPosition = new Vector3(-mDungeonObjectList[type].transform.localPosition.x, -mDungeonObjectList[type].transform.localPosition.y + 55f);
            GM.mDungeonScrollPanel.clipOffset = new Vector2(mDungeonObjectList[type].transform.localPosition.x, mDungeonObjectList[type].transform.localPosition.y);
            if (mNowViewDungeon != type)
            {
                mNowViewDungeon = type;
            }
            mDungeonObjectList[type].CommonUIRefresh();
            // Only normal dungeons also refresh their equipment info here.
            mDungeonObjectList[type].DungeonEquipInfoRefresh(false, false, false);
        }
        else
        {
            GM.DungeonPanel.localPosition = new Vector3(-mDungeonObjectList[HDDefine.DungeonType.GoldDungeon].transform.localPosition.x,
                -mDungeonObjectList[HDDefine.DungeonType.GoldDungeon].transform.localPosition.y + 55f);
            GM.mDungeonScrollPanel.clipOffset = new Vector2(mDungeonObjectList[HDDefine.DungeonType.GoldDungeon].transform.localPosition.x,
                mDungeonObjectList[HDDefine.DungeonType.GoldDungeon].transform.localPosition.y);
            if (mNowViewDungeon != type)
            {
                mNowViewDungeon = type;
            }
            mDungeonObjectList[HDDefine.DungeonType.GoldDungeon].CommonUIRefresh();
        }
    }

    // 모든 던전 정보 및 UI 갱신
    public void AllDungeonInfoRefresh()
    {
        // Refreshes equipment info for the first five dungeon types only, skipping any whose data
        // is not unlocked. The shared special object is not included.
        for (int i = 0; i < 5; i++)
        {
            if (mDungeonObjectList[(HDDefine.DungeonType)i].mDungeonData.mUnlockFlag)
            {
                mDungeonObjectList[(HDDefine.DungeonType)i].DungeonEquipInfoRefresh(false, false, false);
            }
        }
    }

    #region 마을 방식 변경중
    #region All switch flow begin
    // 마을 건물 레벨 마을 포인트로 변경
    public void VillagePointInit()
    {
        // Sums the levels of the seven buildings. When the sum is at least 744, village points are
        // set (not added) to (sum - 744) times TownStructureMaxPoint plus 2256800, capped at
        // VillagePointMax. Below 744 the points stay unchanged. For example, a sum of 750 gives
        // six times the max point plus 2256800.
        int level = vVillageDataList[HDDefine.BuildingType.HeroHouse].mLevel;
        level += vVillageDataList[HDDefine.BuildingType.AttributeLab].mLevel;
        level += vVillageDataList[HDDefine.BuildingType.RebirthLab].mLevel;
        level += vVillageDataList[HDDefine.BuildingType.ForgeHouse].mLevel;
        level += vVillageDataList[HDDefine.BuildingType.SpiritHouse].mLevel;
        level += vVillageDataList[HDDefine.BuildingType.Market].mLevel;
        level += vVillageDataList[HDDefine.BuildingType.LegendLab].mLevel;

        if (level >= 744)
        {
            sVillagePoint.Value = (level - 744) * HDConfig.Common.TownStructureMaxPoint + 2256800;
            if (HDConfig.Common.VillagePointMax <= sVillagePoint.Value)
            {
                sVillagePoint.Value = HDConfig.Common.VillagePointMax;
            }
        }
    }
    #endregion

    /// <summary>
    /// Raises one random town structure by one level and awards the village points set for its new
    /// level. When every structure is already at level 12, it instead awards TownStructureMaxPoint
    /// directly, trimmed so points stay within VillagePointMax, and shows a toast.
    /// </summary>
    public void UpgradeTownStructure()
    {
        List<int> canLevelUpStructureIndex = new List<int>();

        // 건물 업그레이드 가능 목록
        for (int i = 0; i < HDConfig.Common.TownUpgradeStructureCount; i++)
        {
            // Level 12 is the ceiling; only structures below it are candidates.
            if (TownStructureLevel[i] < 12)
            {
                canLevelUpStructureIndex.Add(i);
            }
        }

        // After the level-up, mLevelUpStructureIndex is the new level minus one, which indexes
        // TownStructurePoint. For example, a structure reaching level 3 awards
        // TownStructurePoint[2].
        if (canLevelUpStructureIndex.Count > 0)
        {
            // 업그레이드 가능 목록 중에서 하나 선택
            int index = UnityEngine.Random.Range(0, canLevelUpStructureIndex.Count);
            // 레벨 업
            TownStructureLevel[canLevelUpStructureIndex[index]]++;
            // 이미지 번호 랜덤으로 세팅
            TownStructureLevelImageIndex[canLevelUpStructureIndex[index]] = UnityEngine.Random.Range(0, 2);
            // 마을 건물 이미지 변경
            SettingTownStructure(canLevelUpStructureIndex[index]);
            // 마을 드랍에서 쓰는 값
            mLevelUpStructureIndex = TownStructureLevel[canLevelUpStructureIndex[index]] - 1;
            // 마을 레벨 상승
            addVillagePoint(HDConfig.Common.TownStructurePoint[mLevelUpStructureIndex]);
        }
        else
        {
            if (HDConfig.Common.VillagePointMax <= sVillagePoint.Value)
            {
                PopupManager.instance.CreateToast(TextManager.instance.GetText("VillagePointMaxText"));
            }
            else
            {
                int resultPoint = HDConfig.Common.TownStructureMaxPoint;
                // For example, with max 1000, current 990 and max point 50, only 10 is added, and
                // the toast reports 10.
                if (HDConfig.Common.VillagePointMax <= sVillagePoint.Value + resultPoint)
                {
                    resultPoint = HDConfig.Common.VillagePointMax - sVillagePoint.Value;
                }
                addVillagePoint(resultPoint);
                PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("TownScoreUpText"), resultPoint));
            }
        }
    }

    /// <summary>
    /// Updates one town structure's display. Indices past the UI array are ignored, and level 0
    /// hides the structure. With init false (an upgrade), the structure is shown only from level 2,
    /// the camera moves to it and touches are blocked, and the sprite is not changed in that
    /// branch. With init true, the sprite name is rebuilt from the level and image variant.
    /// </summary>
    public void SettingTownStructure(int index, bool init = false)
    {
        if (index < GM.TownUpgradeStructures.Length)
        {
            if (TownStructureLevel[index] == 0)
            {
                GM.TownUpgradeStructures[index].gameObject.SetActive(false);
            }
            else
            {
                if (!init)
                {
                    // 마을 건물 업그레이드 시에만 연출 실행
                    GM.TownUpgradeStructures[index].gameObject.SetActive((TownStructureLevel[index] == 1) ? false : true);
                    GM.CameraMoveStart(index);
                    DataManager.instance.TouchBlock(true);
                }
                else
                {
                    // sb is a shared StringBuilder field, created on first use and emptied before
                    // each reuse.
                    if (sb == null)
                    {
                        sb = new StringBuilder();
                    }
                    sb.Remove(0, sb.Length);

                    GM.TownUpgradeStructures[index].gameObject.SetActive(true);
                    sb.Append("ui_townstructure");
                    // Variant 1 adds a "_1" suffix only up to level 7. Level 5 with variant 1
                    // gives "ui_townstructure5_1", while level 9 gives "ui_townstructure9"
                    // whatever the variant.
                    if (TownStructureLevel[index] <= 7 && TownStructureLevelImageIndex[index] == 1)
                    {
                        sb.Append(TownStructureLevel[index]);
                        sb.Append("_1");
                    }
                    else
                    {
                        sb.Append(TownStructureLevel[index]);
                    }
                    GM.TownUpgradeStructures[index].spriteName = sb.ToString();
                    GM.TownUpgradeStructures[index].MakePixelPerfect();
                    // After snapping to the sprite's native size, both sides are scaled by the
                    // same factor so the width becomes 142 and the aspect ratio is kept. For
                    // example, a native 284 by 200 becomes 142 by 100.
                    float rate = 142f / (float)GM.TownUpgradeStructures[index].width;
                    GM.TownUpgradeStructures[index].width = (int)(GM.TownUpgradeStructures[index].width * rate);
                    GM.TownUpgradeStructures[index].height = (int)(GM.TownUpgradeStructures[index].height * rate);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Sums i times LevelPerCost for i from 0 through the ability's current level, which equals
    /// LevelPerCost times level(level+1)/2. For example, level 3 at 10 per level gives 0+10+20+30 =
    /// 60.
    /// </summary>
    int GetVillageAbilityCost(HDDefine.VillageAbilityType vType, int LevelPerCost)
    {
        int result = 0;
        for (int i = 0; i <= vVillageAbilityDataList[vType].mLevel; i++)
        {
            result += (i * LevelPerCost);
        }
        return result;
    }

    /// <summary>
    /// Recomputes each village ability's value as level times the per-level ability, and its cost
    /// as base cost plus the triangular sum from GetVillageAbilityCost. For levels 0 and 1, the
    /// direct formula gives the same figure. It then refreshes every dungeon object's equipment
    /// info. Both loops cast the index to the enum key, so the keys must run from 0 to Count - 1.
    /// </summary>
    public void BuildAbilityRefresh()
    {
        for (int i = 0; i < vVillageAbilityDataList.Count; i++)
        {
            HDStruct.VillageAbilityInfoData vData = mVillageAbilityData.GetData((HDDefine.VillageAbilityType)i);
            vVillageAbilityDataList[(HDDefine.VillageAbilityType)i].mValue = vVillageAbilityDataList[(HDDefine.VillageAbilityType)i].mLevel * vData.mLevelPerAbility;

            if (vVillageAbilityDataList[(HDDefine.VillageAbilityType)i].mLevel > 1)
            {
                vVillageAbilityDataList[(HDDefine.VillageAbilityType)i].mCost = vData.mCost + GetVillageAbilityCost((HDDefine.VillageAbilityType)i, vData.mLevelPerCost);
            }
            else
            {
                vVillageAbilityDataList[(HDDefine.VillageAbilityType)i].mCost = vData.mCost + vVillageAbilityDataList[(HDDefine.VillageAbilityType)i].mLevel * vData.mLevelPerCost;
            }
        }

        for (int i = 0; i < mDungeonObjectList.Count; i++)
        {
            mDungeonObjectList[(HDDefine.DungeonType)i].DungeonEquipInfoRefresh(false, false, false);
        }
    }

    /// <summary>
    /// Recomputes each building's exp requirement and build time as base plus level times the
    /// per-level amount. For example, base 100 exp plus 20 per level gives 160 at level 3.
    /// </summary>
    public void BuildingInfoRefresh()
    {
        for (int i = 0; i < vVillageDataList.Count; i++)
        {
            HDStruct.VillageInfoData vData = mVillageData.GetData((HDDefine.BuildingType)i);
            vVillageDataList[(HDDefine.BuildingType)i].mExp = vData.mExp + (long)(vVillageDataList[(HDDefine.BuildingType)i].mLevel * vData.mLevelPerExp);
            vVillageDataList[(HDDefine.BuildingType)i].mBuildTime = vData.mBuildCompleteTime + (vVillageDataList[(HDDefine.BuildingType)i].mLevel * vData.mLevelPerBuildCompleteTime);
        }
    }

    // 건설 종료시
    public void BuidComplete(HDDefine.BuildingType type)
    {
        // Construction Off
        GM.ConstructionParents[(int)type].SetActive(false);

        // Data false
        vVillageDataList[type].BuildingFlag = false;

        // With this building's flag already cleared, the scan sets mBuildingConstructionFlag to
        // true if another building is still under construction. If none is, the scan leaves the
        // flag as it was.
        for (int i = 0; i < (int)HDDefine.BuildingType.Max; i++)
        {
            if (vVillageDataList[(HDDefine.BuildingType)i].BuildingFlag)
            {
                mBuildingConstructionFlag = true;
                break;
            }
        }

        // level up
        vVillageDataList[type].mLevel++;

        // 마을 어빌리티, 건물 정보 갱신
        BuildAbilityRefresh();
        // Ability and building data are recomputed after the level increment, so cost, value, exp
        // and build time reflect the new level.
        BuildingInfoRefresh();

        // The build progress timer restarts at zero for the next construction.
        vVillageDataList[type].mBuildNowTime = 0f;

        // Each of the seven guide missions receives its building's level plus one, not only the
        // mission for the building that finished.
        AddGuideCount(HDDefine.GuideMissionType.HeroHouseLv, vVillageDataList[HDDefine.BuildingType.HeroHouse].mLevel + 1);
        AddGuideCount(HDDefine.GuideMissionType.AttributeHouseLv, vVillageDataList[HDDefine.BuildingType.AttributeLab].mLevel + 1);
        AddGuideCount(HDDefine.GuideMissionType.RebirthHouseLv, vVillageDataList[HDDefine.BuildingType.RebirthLab].mLevel + 1);
        AddGuideCount(HDDefine.GuideMissionType.ForgeHouseLv, vVillageDataList[HDDefine.BuildingType.ForgeHouse].mLevel + 1);
        AddGuideCount(HDDefine.GuideMissionType.SpiritHouseLv, vVillageDataList[HDDefine.BuildingType.SpiritHouse].mLevel + 1);
        AddGuideCount(HDDefine.GuideMissionType.MarketLv, vVillageDataList[HDDefine.BuildingType.Market].mLevel + 1);
        AddGuideCount(HDDefine.GuideMissionType.LengedForgeLv, vVillageDataList[HDDefine.BuildingType.LegendLab].mLevel + 1);

        // 마을 성장치
        UpgradeTownStructure();

        // After town structure growth, the town menu notifier for this building is refreshed, with
        // the building type cast to the total building type.
        TownMenuNotiRefresh((HDDefine.TotalBuildingType)type, false);
    }
}
