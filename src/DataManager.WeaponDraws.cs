/*
 * Creates new weapon items by choosing a weapon table entry, rolling its stats within that entry's
 * ranges, and setting starting level, experience, reinforcement and skill slots. The BuyNetwork
 * methods only build and return the object. BuyItem, BuyItemSelect and BuyItemSelectGrade also
 * stamp the item with the shared mUniqueItemIndex counter, add it through AddItem and raise the
 * per-group get count in vWeaponUseInfo. Grade comes from GetGambleIndex over a percent table or
 * from a passed grade, and tier from GetGambleRandomTier; on the random paths a uniform pick from
 * mWeaponData.GetItem is redrawn until a flag is set. Each path that builds an item fills seven
 * empty skill slots and then calls SkillGamble and InitAbility, in that order.
 */
using System;
using System.Text;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public partial class DataManager : MonoBehaviour
{
    /// <summary>
    /// Builds the weapon for the single table entry named by Index, with no random pick and no flag
    /// check, and returns it unregistered. No UniversalIndex is set, AddItem is not called and
    /// mUniqueItemIndex does not change. LegendItemGet is called with the entry's index before the
    /// object is created.
    /// </summary>
    public UniversalObject BuyNetworkLegendItem(int Index)
    {
        HDStruct.WeaponInfo info = mWeaponData.GetWeaponInfo(Index);
        // The level row is the one for the entry's own grade at level 1, and its mExp becomes the
        // new item's experience cap further down.
        HDStruct.WeaponLevelInfo levelinfo = mWeaponeLevelData.GetWeaponInfo(info.mGrade, 1);

        LegendItemGet(info.mIndex);

        UniversalObject newObject = new UniversalObject();

        newObject.ItemInfoIndex = info.mIndex;
        newObject.SpriteName = info.mSpriteName;
        newObject.UniversalName = info.mName;
        // The stored grade is one-based: an enum ordinal of 2 becomes sGrade 3, and the per-grade
        // tables below are then read at sGrade - 1, which is index 2 again.
        newObject.stat.sGrade.Value = (int)info.mGrade + 1;
        newObject.stat.sTier.Value = info.mTier;
        newObject.stat.sMinAtt.Value =
            UnityEngine.Random.Range(info.mAtt.Min, info.mAtt.Max);
        // The maximum is rolled from the already rolled minimum, cast to int, up to the table
        // maximum, not from the table minimum. For a table range of 10 to 20 and a rolled minimum
        // of 15, the maximum is drawn from 15 to 20.
        newObject.stat.sMaxAtt.Value = 
            UnityEngine.Random.Range((int)newObject.stat.sMinAtt.Value, info.mAtt.Max);
        newObject.stat.sAttSpeed.Value 
            = UnityEngine.Random.Range(info.mAttSpeed.Min,info.mAttSpeed.Max);
        newObject.stat.sCriticalDamage.Value = UnityEngine.Random.Range(info.mCritical.Min, info.mCritical.Max);
        newObject.stat.sCriticalPercent.Value = UnityEngine.Random.Range(info.mCriticalPercent.Min, info.mCriticalPercent.Max);
        // The chained assignment gives current and maximum durability the same single roll, so the
        // item starts at full durability.
        newObject.stat.sDurabilityMax.Value
            = newObject.stat.sDurability.Value
             = UnityEngine.Random.Range(info.mDurability.Min, info.mDurability.Max);
        newObject.stat.sLevel.Value = 1;
        // MaxLevel, MaxReinforceValue and ReinforceAbilityValue are indexed by grade. sGrade - 1
        // has to stay inside each array, so a grade past an array's end throws here.
        newObject.stat.sMaxLevel.Value = Common.MaxLevel[newObject.stat.sGrade.Value - 1];
        newObject.stat.sExp.Value = 0;
        newObject.stat.sExpMax.Value = levelinfo.mExp;
        newObject.stat.sReinforcement.Value = 0;
        newObject.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[newObject.stat.sGrade.Value - 1];
        newObject.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[newObject.stat.sGrade.Value - 1];
        newObject.stat.mAttributeType = info.mAttributeType;
        newObject.stat.sSellCost.Value = info.mSellCost;
        newObject.stat.sAttributeStoneMin.Value = info.mAttributeStone.Min;
        newObject.stat.sAttributeStoneMax.Value = info.mAttributeStone.Max;
        newObject.stat.mLegendFlag = info.mLegendFlag;

        // Seven empty SkillItem slots are appended before SkillGamble runs. On this path
        // SkillGamble receives index 0 together with the object itself, because the item has no
        // UniversalIndex yet.
        for (int i = 0; i < 7; ++i)
        {
            newObject.vSkill.Add(new HDStruct.SkillItem());
        }

        SkillGamble(0,newObject);

        // InitAbility comes after the skill roll here, as on every other building path in this
        // file.
        newObject.InitAbility();

        

        return newObject;
    }

    /// <summary>
    /// Returns a freshly rolled weapon without adding it to the inventory. Gamble types with no
    /// case here, such as BossDrop and Tutorial, return null. MixGrade is read only by the Mix,
    /// Define5, Define6 and GambleBonus cases; the percent-based cases ignore it.
    /// </summary>
    public UniversalObject BuyNetworkItem(HDDefine.ItemGambleType itemGambleType, HDDefine.Grade MixGrade = HDDefine.Grade.Star1)
    {
        switch (itemGambleType)
        {
            case HDDefine.ItemGambleType.Gamble1:
                {
                    // GetGambleIndex returns an index into the given percent table, and that index
                    // is cast straight to a Grade. The table's order therefore has to follow the
                    // order of the Grade enum.
                    HDDefine.Grade grade =
                        (HDDefine.Grade)GetGambleIndex(Common.Gamble1Per);
                    return BuyNetworkItemCommonProcess(itemGambleType, grade);
                }
            case HDDefine.ItemGambleType.Gamble2:
                {
                    HDDefine.Grade grade =
                        (HDDefine.Grade)GetGambleIndex(Common.Gamble2Per);
                    return BuyNetworkItemCommonProcess(itemGambleType, grade);
                }
            case HDDefine.ItemGambleType.Gamble3:
                {
                    HDDefine.Grade grade =
                        (HDDefine.Grade)GetGambleIndex(Common.Gamble3Per);
                    return BuyNetworkItemCommonProcess(itemGambleType, grade);
                }
            case HDDefine.ItemGambleType.Normal:
                {
                    HDDefine.Grade grade =
                        (HDDefine.Grade)GetGambleIndex(Common.NormalGamblePer);
                    return BuyNetworkItemCommonProcess(itemGambleType, grade);
                }
            case HDDefine.ItemGambleType.Best:
                {
                    HDDefine.Grade grade =
                        (HDDefine.Grade)GetGambleIndex(Common.BestGamblePer);
                    return BuyNetworkItemCommonProcess(itemGambleType, grade);
                }
            // Mix skips the percent roll and passes the caller's MixGrade to the common builder as
            // the grade.
            case HDDefine.ItemGambleType.Mix:
                {
                    return BuyNetworkItemCommonProcess(
                        itemGambleType, MixGrade);
                }
            case HDDefine.ItemGambleType.Define5:
            case HDDefine.ItemGambleType.Define6:
                {
                    // Define5 and Define6 share this branch. They draw a tier for MixGrade from
                    // the free reward tier table and take the weapon list for that grade and tier.
                    int Tier = GetGambleRandomTier(MixGrade, Common.FreeGambleRewardTier);
                    List<HDStruct.WeaponInfo> vWeapon = mWeaponData.GetItem(MixGrade, Tier);
                    // With int arguments Random.Range excludes its upper bound, so nRandom lies in
                    // 0 to Count - 1. An empty list still fails at the indexer on the next line.
                    int nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
                    HDStruct.WeaponInfo MixWeaponInfo = vWeapon[nRandom];

                    // Picks are redrawn until the entry has mMixFlag set. The list must hold at
                    // least one such entry, or this loop never ends.
                    while (MixWeaponInfo.mMixFlag == false)
                    {
                        nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
                        MixWeaponInfo = vWeapon[nRandom];
                    }

                    // On this branch the level row and, below, sGrade come from the picked entry's
                    // own mGrade, not from MixGrade as in the GambleBonus branch.
                    HDStruct.WeaponLevelInfo MixlevelInfo
                        = mWeaponeLevelData.GetWeaponInfo(MixWeaponInfo.mGrade, 1);
                    UniversalObject mixitem = new UniversalObject();

                    mixitem.ItemInfoIndex = MixWeaponInfo.mIndex;
                    mixitem.SpriteName = MixWeaponInfo.mSpriteName;
                    mixitem.UniversalName = MixWeaponInfo.mName;
                    mixitem.stat.sGrade.Value = (int)MixWeaponInfo.mGrade + 1;
                    mixitem.stat.sTier.Value = MixWeaponInfo.mTier;
                    mixitem.stat.sMinAtt.Value =
                        UnityEngine.Random.Range(MixWeaponInfo.mAtt.Min, MixWeaponInfo.mAtt.Max);
                    mixitem.stat.sMaxAtt.Value =
                        UnityEngine.Random.Range((int)mixitem.stat.sMinAtt.Value, MixWeaponInfo.mAtt.Max);
                    mixitem.stat.sAttSpeed.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mAttSpeed.Min, MixWeaponInfo.mAttSpeed.Max);
                    mixitem.stat.sCriticalDamage.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mCritical.Min, MixWeaponInfo.mCritical.Max);
                    mixitem.stat.sCriticalPercent.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mCriticalPercent.Min, MixWeaponInfo.mCriticalPercent.Max);
                    mixitem.stat.sDurabilityMax.Value
                        = mixitem.stat.sDurability.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mDurability.Min, MixWeaponInfo.mDurability.Max);
                    mixitem.stat.sLevel.Value = 1;
                    mixitem.stat.sMaxLevel.Value = Common.MaxLevel[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.sExp.Value = 0;
                    mixitem.stat.sExpMax.Value = MixlevelInfo.mExp;
                    mixitem.stat.sReinforcement.Value = 0;
                    mixitem.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.mAttributeType = MixWeaponInfo.mAttributeType;
                    mixitem.stat.sSellCost.Value = MixWeaponInfo.mSellCost;
                    mixitem.stat.sAttributeStoneMin.Value = MixWeaponInfo.mAttributeStone.Min;
                    mixitem.stat.sAttributeStoneMax.Value = MixWeaponInfo.mAttributeStone.Max;
                    mixitem.stat.mLegendFlag = MixWeaponInfo.mLegendFlag;
                    for (int i = 0; i < 7; ++i)
                    {
                        mixitem.vSkill.Add(new HDStruct.SkillItem());
                    }

                    // Skill and ability setup matches the legend path: SkillGamble gets index 0
                    // and the object, and then InitAbility runs.
                    SkillGamble(0, mixitem);

                    mixitem.InitAbility();

                    return mixitem;
                }
            // GambleBonus repeats the Define5/Define6 pick and flag reroll, but it takes the level
            // row and the stored grade from MixGrade instead of from the chosen entry.
            case HDDefine.ItemGambleType.GambleBonus:
                {
                    int Tier = GetGambleRandomTier(MixGrade, Common.FreeGambleRewardTier);
                    List<HDStruct.WeaponInfo> vWeapon = mWeaponData.GetItem(MixGrade, Tier);
                    int nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
                    HDStruct.WeaponInfo MixWeaponInfo = vWeapon[nRandom];

                    while (MixWeaponInfo.mMixFlag == false)
                    {
                        nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
                        MixWeaponInfo = vWeapon[nRandom];
                    }

                    HDStruct.WeaponLevelInfo MixlevelInfo
                        = mWeaponeLevelData.GetWeaponInfo(MixGrade, 1);
                    UniversalObject mixitem = new UniversalObject();

                    mixitem.ItemInfoIndex = MixWeaponInfo.mIndex;
                    mixitem.SpriteName = MixWeaponInfo.mSpriteName;
                    mixitem.UniversalName = MixWeaponInfo.mName;
                    // MixGrade + 1 is stored even though tier, stats and flags all come from
                    // MixWeaponInfo.
                    mixitem.stat.sGrade.Value = (int)MixGrade + 1;
                    mixitem.stat.sTier.Value = MixWeaponInfo.mTier;
                    mixitem.stat.sMinAtt.Value =
                        UnityEngine.Random.Range(MixWeaponInfo.mAtt.Min, MixWeaponInfo.mAtt.Max);
                    mixitem.stat.sMaxAtt.Value =
                        UnityEngine.Random.Range((int)mixitem.stat.sMinAtt.Value, MixWeaponInfo.mAtt.Max);
                    mixitem.stat.sAttSpeed.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mAttSpeed.Min, MixWeaponInfo.mAttSpeed.Max);
                    mixitem.stat.sCriticalDamage.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mCritical.Min, MixWeaponInfo.mCritical.Max);
                    mixitem.stat.sCriticalPercent.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mCriticalPercent.Min, MixWeaponInfo.mCriticalPercent.Max);
                    mixitem.stat.sDurabilityMax.Value
                        = mixitem.stat.sDurability.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mDurability.Min, MixWeaponInfo.mDurability.Max);
                    mixitem.stat.sLevel.Value = 1;
                    mixitem.stat.sMaxLevel.Value = Common.MaxLevel[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.sExp.Value = 0;
                    mixitem.stat.sExpMax.Value = MixlevelInfo.mExp;
                    mixitem.stat.sReinforcement.Value = 0;
                    mixitem.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.mAttributeType = MixWeaponInfo.mAttributeType;
                    mixitem.stat.sSellCost.Value = MixWeaponInfo.mSellCost;
                    mixitem.stat.sAttributeStoneMin.Value = MixWeaponInfo.mAttributeStone.Min;
                    mixitem.stat.sAttributeStoneMax.Value = MixWeaponInfo.mAttributeStone.Max;
                    mixitem.stat.mLegendFlag = MixWeaponInfo.mLegendFlag;
                    for (int i = 0; i < 7; ++i)
                    {
                        mixitem.vSkill.Add(new HDStruct.SkillItem());
                    }
                    // The object is returned without being added, so the caller decides what to do
                    // with it.
                    SkillGamble(0, mixitem);
                    mixitem.InitAbility();
                    return mixitem;
                }

            // Any type without a case falls here and yields null, so callers must check the result
            // before using it.
            default:
                return null;
        }
    }

    /// <summary>
    /// Shared builder for the percent-graded network gambles and for Mix. It chooses a tier table
    /// by gamble type, picks an entry with mGambleFlag set from the list for that grade and tier,
    /// and rolls an unregistered item. The level row and the stored grade come from the grade
    /// argument, not from the entry.
    /// </summary>
    UniversalObject BuyNetworkItemCommonProcess(HDDefine.ItemGambleType gType, HDDefine.Grade grade)
    {
        int Tier = 0;
        // Normal, Best and Gamble3 draw their tier from BestGambleTier. The other callers,
        // Gamble1, Gamble2 and Mix, fall to the default and use FreeGambleRewardTier.
        switch (gType)
        {
            case HDDefine.ItemGambleType.Normal:
            case HDDefine.ItemGambleType.Best:
            case HDDefine.ItemGambleType.Gamble3:
                Tier = GetGambleRandomTier(grade, Common.BestGambleTier); break;
            default: Tier = GetGambleRandomTier(grade, Common.FreeGambleRewardTier); break;
        }
        List<HDStruct.WeaponInfo> vWeapon = mWeaponData.GetItem(grade, Tier);
        // Random.Range with ints excludes Count, so the index is valid whenever the list is not
        // empty.
        int nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
        HDStruct.WeaponInfo info = vWeapon[nRandom];

        // This reroll tests mGambleFlag, not the mMixFlag used by the other random branches. At
        // least one entry in the list must have it set, or the loop never ends.
        while(info.mGambleFlag == false)
        {
            nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
            info = vWeapon[nRandom];
        }

        HDStruct.WeaponLevelInfo levelinfo
            = mWeaponeLevelData.GetWeaponInfo(grade, 1);
        UniversalObject newObject = new UniversalObject();

        newObject.ItemInfoIndex = info.mIndex;
        newObject.SpriteName = info.mSpriteName;
        newObject.UniversalName = info.mName;
        // The grade is taken from the argument, so for Mix it is exactly the MixGrade the caller
        // passed in.
        newObject.stat.sGrade.Value = (int)grade + 1;
        newObject.stat.sTier.Value = info.mTier;
        newObject.stat.sMinAtt.Value =
            UnityEngine.Random.Range(info.mAtt.Min, info.mAtt.Max);
        newObject.stat.sMaxAtt.Value =
            UnityEngine.Random.Range((int)newObject.stat.sMinAtt.Value, info.mAtt.Max);
        newObject.stat.sAttSpeed.Value
            = UnityEngine.Random.Range(info.mAttSpeed.Min, info.mAttSpeed.Max);
        newObject.stat.sCriticalDamage.Value
            = UnityEngine.Random.Range(info.mCritical.Min, info.mCritical.Max);
        newObject.stat.sCriticalPercent.Value
            = UnityEngine.Random.Range(info.mCriticalPercent.Min, info.mCriticalPercent.Max);
        newObject.stat.sDurabilityMax.Value
            = newObject.stat.sDurability.Value
            = UnityEngine.Random.Range(info.mDurability.Min, info.mDurability.Max);
        newObject.stat.sLevel.Value = 1;
        newObject.stat.sMaxLevel.Value = Common.MaxLevel[newObject.stat.sGrade.Value - 1];
        newObject.stat.sExp.Value = 0;
        newObject.stat.sExpMax.Value = levelinfo.mExp;
        newObject.stat.sReinforcement.Value = 0;
        newObject.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[newObject.stat.sGrade.Value - 1];
        newObject.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[newObject.stat.sGrade.Value - 1];
        newObject.stat.mAttributeType = info.mAttributeType;
        newObject.stat.sSellCost.Value = info.mSellCost;
        newObject.stat.sAttributeStoneMin.Value = info.mAttributeStone.Min;
        newObject.stat.sAttributeStoneMax.Value = info.mAttributeStone.Max;
        newObject.stat.mLegendFlag = info.mLegendFlag;

        // The same seven empty slots as the other paths, filled by SkillGamble with index 0 and
        // this object.
        for (int i = 0; i < 7; ++i)
        {
            newObject.vSkill.Add(new HDStruct.SkillItem());
        }

        SkillGamble(0, newObject);

        newObject.InitAbility();

        return newObject;
    }

    /// <summary>
    /// Local counterpart of BuyNetworkItem. It builds the weapon, registers it through AddItem and
    /// returns its new UniversalIndex, or -1 when nothing is built. BossDrop, and any type without
    /// a case here such as Define5 and Define6, leave newindex at -1.
    /// </summary>
    public int BuyItem(HDDefine.ItemGambleType itemGambleType, HDDefine.Grade MixGrade = HDDefine.Grade.Star1)
    {
        int newindex = -1;

        switch (itemGambleType)
        {
            case HDDefine.ItemGambleType.Gamble1:
                {
                    // The percent-based types pick a grade here and hand off to
                    // BuyGambleCommonProcess. Its return value becomes this method's result.
                    HDDefine.Grade grade =
                        (HDDefine.Grade)GetGambleIndex(Common.Gamble1Per);
                    newindex = BuyGambleCommonProcess(itemGambleType, grade);
                    break;
                }
            case HDDefine.ItemGambleType.Gamble2:
                {
                    HDDefine.Grade grade =
                        (HDDefine.Grade)GetGambleIndex(Common.Gamble2Per);
                    newindex = BuyGambleCommonProcess(itemGambleType, grade);
                    break;
                }
            case HDDefine.ItemGambleType.Gamble3:
                {
                    HDDefine.Grade grade =
                        (HDDefine.Grade)GetGambleIndex(Common.Gamble3Per);
                    newindex = BuyGambleCommonProcess(itemGambleType, grade);
                    break;
                }
            case HDDefine.ItemGambleType.Normal:
                {
                    HDDefine.Grade grade =
                        (HDDefine.Grade)GetGambleIndex(Common.NormalGamblePer);
                    newindex = BuyGambleCommonProcess(itemGambleType, grade);
                    break;
                }
            case HDDefine.ItemGambleType.Best:
                {
                    HDDefine.Grade grade =
                        (HDDefine.Grade)GetGambleIndex(Common.BestGamblePer);
                    newindex = BuyGambleCommonProcess(itemGambleType, grade);
                    break;
                }
            case HDDefine.ItemGambleType.GambleBonus:
                {
                    // Tier and weapon list follow the same rule as the network GambleBonus branch:
                    // the free reward tier table for MixGrade.
                    int Tier = GetGambleRandomTier(MixGrade, Common.FreeGambleRewardTier);
                    List<HDStruct.WeaponInfo> vWeapon = mWeaponData.GetItem(MixGrade, Tier);
                    int nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
                    HDStruct.WeaponInfo MixWeaponInfo = vWeapon[nRandom];

                    // Both the Star6 test and the index it announces use this first pick, made
                    // before the mMixFlag reroll below. The notice goes out only when HDChat
                    // reports that chatting is possible.
                    if (MixWeaponInfo.mGrade == HDDefine.Grade.Star6)
                    {
                        if (HDChat.HDChat.instance.CanChat())
                        {
                            // The notice is a JSON object with name, type and index fields written
                            // with LitJson. Type is 0 on this branch and 1 on the Mix and Tutorial
                            // branches.
                            StringBuilder sb = new StringBuilder();
                            JsonWriter writer = new JsonWriter(sb);

                            writer.WriteObjectStart();

                            writer.WritePropertyName("name");
                            writer.Write(mNickName);

                            writer.WritePropertyName("type");
                            writer.Write(0);

                            writer.WritePropertyName("index");
                            writer.Write(MixWeaponInfo.mIndex);
                            
                            writer.WriteObjectEnd();

                            HDChat.HDChat.instance.Send(sb.ToString(), false, string.Empty);
                        }
                    }

                    // Redrawn until mMixFlag is set. As elsewhere, the list needs at least one
                    // flagged entry for this loop to end.
                    while (MixWeaponInfo.mMixFlag == false)
                    {
                        nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
                        MixWeaponInfo = vWeapon[nRandom];
                    }

                    // The level row is read for MixGrade, matching the stored grade below, not for
                    // the entry's own grade.
                    HDStruct.WeaponLevelInfo MixlevelInfo
                        = mWeaponeLevelData.GetWeaponInfo(
                            MixGrade, 1);
                    UniversalObject mixitem = new UniversalObject();

                    mixitem.ItemInfoIndex = MixWeaponInfo.mIndex;
                    // The item takes the current counter value, which is also kept as the return
                    // value; the counter advances further down. With mUniqueItemIndex at 41, the
                    // item and the result are both 41 and the counter ends at 42.
                    mixitem.UniversalIndex = newindex = mUniqueItemIndex;
                    mixitem.SpriteName = MixWeaponInfo.mSpriteName;

                    mixitem.UniversalName = MixWeaponInfo.mName;
                    mixitem.stat.sGrade.Value = (int)MixGrade + 1;
                    mixitem.stat.sTier.Value = MixWeaponInfo.mTier;
                    mixitem.stat.sMinAtt.Value =
                        UnityEngine.Random.Range(MixWeaponInfo.mAtt.Min, MixWeaponInfo.mAtt.Max);
                    mixitem.stat.sMaxAtt.Value =
                        UnityEngine.Random.Range((int)mixitem.stat.sMinAtt.Value, MixWeaponInfo.mAtt.Max);
                    mixitem.stat.sAttSpeed.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mAttSpeed.Min, MixWeaponInfo.mAttSpeed.Max);
                    mixitem.stat.sCriticalDamage.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mCritical.Min, MixWeaponInfo.mCritical.Max);
                    mixitem.stat.sCriticalPercent.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mCriticalPercent.Min, MixWeaponInfo.mCriticalPercent.Max);
                    mixitem.stat.sDurabilityMax.Value
                        = mixitem.stat.sDurability.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mDurability.Min, MixWeaponInfo.mDurability.Max);
                    mixitem.stat.sLevel.Value = 1;
                    mixitem.stat.sMaxLevel.Value = Common.MaxLevel[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.sExp.Value = 0;
                    mixitem.stat.sExpMax.Value = MixlevelInfo.mExp;
                    mixitem.stat.sReinforcement.Value = 0;
                    mixitem.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.mAttributeType = MixWeaponInfo.mAttributeType;
                    mixitem.stat.sSellCost.Value = MixWeaponInfo.mSellCost;
                    mixitem.stat.sAttributeStoneMin.Value = MixWeaponInfo.mAttributeStone.Min;
                    mixitem.stat.sAttributeStoneMax.Value = MixWeaponInfo.mAttributeStone.Max;
                    mixitem.stat.mLegendFlag = MixWeaponInfo.mLegendFlag;
                    for (int i = 0; i < 7; ++i)
                    {
                        mixitem.vSkill.Add(new HDStruct.SkillItem());
                    }
                    // AddItem runs before SkillGamble, and SkillGamble is handed only newindex
                    // with a null object. The item has to be added under that index before the
                    // skill roll.
                    mUniqueItemIndex++;
                    AddItem(mixitem);
                    SkillGamble(newindex, null);
                    mixitem.InitAbility();
                    // The get count of the entry's group rises by one for each item built locally.
                    // mGroup must be a valid index into vWeaponUseInfo. The network methods leave
                    // this count unchanged.
                    vWeaponUseInfo[MixWeaponInfo.mGroup].nGetCount++;
                    break;
                }
            // Mix is built the same way as GambleBonus here. The two differ only in the chat
            // notice type, which is 1 on this branch.
            case HDDefine.ItemGambleType.Mix:
                {
                    int Tier = GetGambleRandomTier(MixGrade, Common.FreeGambleRewardTier);
                    List<HDStruct.WeaponInfo> vWeapon = mWeaponData.GetItem(MixGrade, Tier);
                    int nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
                    HDStruct.WeaponInfo MixWeaponInfo = vWeapon[nRandom];

                    if (MixWeaponInfo.mGrade == HDDefine.Grade.Star6)
                    {
                        if (HDChat.HDChat.instance.CanChat())
                        {
                            StringBuilder sb = new StringBuilder();
                            JsonWriter writer = new JsonWriter(sb);

                            writer.WriteObjectStart();

                            writer.WritePropertyName("name");
                            writer.Write(mNickName);

                            writer.WritePropertyName("type");
                            writer.Write(1);

                            writer.WritePropertyName("index");
                            writer.Write(MixWeaponInfo.mIndex);

                            writer.WriteObjectEnd();

                            HDChat.HDChat.instance.Send(sb.ToString(), false, string.Empty);
                        }
                    }

                    while (MixWeaponInfo.mMixFlag == false)
                    {
                        nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
                        MixWeaponInfo = vWeapon[nRandom];
                    }

                    HDStruct.WeaponLevelInfo MixlevelInfo
                        = mWeaponeLevelData.GetWeaponInfo(
                            MixGrade, 1);
                    UniversalObject mixitem = new UniversalObject();

                    mixitem.ItemInfoIndex = MixWeaponInfo.mIndex;
                    // The index handling matches GambleBonus: the item takes the current counter,
                    // the counter is incremented before AddItem, and newindex is returned.
                    mixitem.UniversalIndex = newindex = mUniqueItemIndex;
                    mixitem.SpriteName = MixWeaponInfo.mSpriteName;
                    mixitem.UniversalName = MixWeaponInfo.mName;
                    mixitem.stat.sGrade.Value = (int)MixGrade + 1;
                    mixitem.stat.sTier.Value = MixWeaponInfo.mTier;
                    mixitem.stat.sMinAtt.Value =
                        UnityEngine.Random.Range(MixWeaponInfo.mAtt.Min, MixWeaponInfo.mAtt.Max);
                    mixitem.stat.sMaxAtt.Value =
                        UnityEngine.Random.Range((int)mixitem.stat.sMinAtt.Value, MixWeaponInfo.mAtt.Max);
                    mixitem.stat.sAttSpeed.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mAttSpeed.Min, MixWeaponInfo.mAttSpeed.Max);
                    mixitem.stat.sCriticalDamage.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mCritical.Min, MixWeaponInfo.mCritical.Max);
                    mixitem.stat.sCriticalPercent.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mCriticalPercent.Min, MixWeaponInfo.mCriticalPercent.Max);
                    mixitem.stat.sDurabilityMax.Value
                        = mixitem.stat.sDurability.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mDurability.Min, MixWeaponInfo.mDurability.Max);
                    mixitem.stat.sLevel.Value = 1;
                    mixitem.stat.sMaxLevel.Value = Common.MaxLevel[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.sExp.Value = 0;
                    mixitem.stat.sExpMax.Value = MixlevelInfo.mExp;
                    mixitem.stat.sReinforcement.Value = 0;
                    mixitem.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.mAttributeType = MixWeaponInfo.mAttributeType;
                    mixitem.stat.sSellCost.Value = MixWeaponInfo.mSellCost;
                    mixitem.stat.sAttributeStoneMin.Value = MixWeaponInfo.mAttributeStone.Min;
                    mixitem.stat.sAttributeStoneMax.Value = MixWeaponInfo.mAttributeStone.Max;
                    mixitem.stat.mLegendFlag = MixWeaponInfo.mLegendFlag;
                    for (int i = 0; i < 7; ++i)
                    {
                        mixitem.vSkill.Add(new HDStruct.SkillItem());
                    }

                    // Same order as GambleBonus: advance the counter, add the item, roll skills by
                    // index, then initialise abilities.
                    mUniqueItemIndex++;
                    AddItem(mixitem);
                    SkillGamble(newindex, null);
                    mixitem.InitAbility();
                    vWeaponUseInfo[MixWeaponInfo.mGroup].nGetCount++;
                    break;
                }

            // BossDrop builds nothing here, and BuyItem returns -1 for it.
            case HDDefine.ItemGambleType.BossDrop:
                break;

            // Tutorial follows the Mix flow, including the type 1 chat notice and the mMixFlag
            // reroll, but it writes fixed attack and speed values instead of rolling them.
            case HDDefine.ItemGambleType.Tutorial:
                {
                    int Tier = GetGambleRandomTier(MixGrade, Common.FreeGambleRewardTier);
                    List<HDStruct.WeaponInfo> vWeapon = mWeaponData.GetItem(MixGrade, Tier);
                    int nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
                    HDStruct.WeaponInfo MixWeaponInfo = vWeapon[nRandom];

                    if (MixWeaponInfo.mGrade == HDDefine.Grade.Star6)
                    {
                        if (HDChat.HDChat.instance.CanChat())
                        {
                            StringBuilder sb = new StringBuilder();
                            JsonWriter writer = new JsonWriter(sb);

                            writer.WriteObjectStart();

                            writer.WritePropertyName("name");
                            writer.Write(mNickName);

                            writer.WritePropertyName("type");
                            writer.Write(1);

                            writer.WritePropertyName("index");
                            writer.Write(MixWeaponInfo.mIndex);

                            writer.WriteObjectEnd();

                            HDChat.HDChat.instance.Send(sb.ToString(), false, string.Empty);
                        }
                    }

                    while(MixWeaponInfo.mMixFlag == false)
                    {
                        nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
                        MixWeaponInfo = vWeapon[nRandom];
                    }

                    HDStruct.WeaponLevelInfo MixlevelInfo
                        = mWeaponeLevelData.GetWeaponInfo(
                            MixGrade, 1);
                    UniversalObject mixitem = new UniversalObject();

                    mixitem.ItemInfoIndex = MixWeaponInfo.mIndex;
                    mixitem.UniversalIndex = newindex = mUniqueItemIndex;
                    mixitem.SpriteName = MixWeaponInfo.mSpriteName;
                    mixitem.UniversalName = MixWeaponInfo.mName;
                    mixitem.stat.sGrade.Value = (int)MixGrade + 1;
                    mixitem.stat.sTier.Value = MixWeaponInfo.mTier;
                    // Minimum attack, maximum attack and attack speed are constants on this
                    // branch. Critical damage, critical chance, durability and the other stats
                    // still come from the entry as on the other branches.
                    mixitem.stat.sMinAtt.Value = 211;
                    mixitem.stat.sMaxAtt.Value = 212;
                    mixitem.stat.sAttSpeed.Value
                        = 1.817f;
                    mixitem.stat.sCriticalDamage.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mCritical.Min, MixWeaponInfo.mCritical.Max);
                    mixitem.stat.sCriticalPercent.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mCriticalPercent.Min, MixWeaponInfo.mCriticalPercent.Max);
                    mixitem.stat.sDurabilityMax.Value
                        = mixitem.stat.sDurability.Value
                        = UnityEngine.Random.Range(MixWeaponInfo.mDurability.Min, MixWeaponInfo.mDurability.Max);
                    mixitem.stat.sLevel.Value = 1;
                    mixitem.stat.sMaxLevel.Value = Common.MaxLevel[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.sExp.Value = 0;
                    mixitem.stat.sExpMax.Value = MixlevelInfo.mExp;
                    mixitem.stat.sReinforcement.Value = 0;
                    mixitem.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[mixitem.stat.sGrade.Value - 1];
                    mixitem.stat.mAttributeType = MixWeaponInfo.mAttributeType;
                    mixitem.stat.sSellCost.Value = MixWeaponInfo.mSellCost;
                    mixitem.stat.sAttributeStoneMin.Value = MixWeaponInfo.mAttributeStone.Min;
                    mixitem.stat.sAttributeStoneMax.Value = MixWeaponInfo.mAttributeStone.Max;
                    mixitem.stat.mLegendFlag = MixWeaponInfo.mLegendFlag;
                    for (int i = 0; i < 7; ++i)
                    {
                        mixitem.vSkill.Add(new HDStruct.SkillItem());
                    }

                    mUniqueItemIndex++;
                    AddItem(mixitem);
                    SkillGamble(newindex, null);
                    mixitem.InitAbility();
                    // The usage count is raised for the finally chosen entry's group, not for the
                    // first pick that the Star6 test examined.
                    vWeaponUseInfo[MixWeaponInfo.mGroup].nGetCount++;
                    break;
                }
        }

        
        // Holds -1 unless a branch built an item or BuyGambleCommonProcess returned an index.
        return newindex;
    }

    /// <summary>
    /// Local counterpart of BuyNetworkLegendItem. It builds the weapon for table entry Index with
    /// no random pick or flag check, reports it to LegendItemGet, registers it and returns its
    /// UniversalIndex. The level row and the stored grade come from the entry itself.
    /// </summary>
    public int BuyItemSelect(int Index)
    {
        int newindex = -1;
        HDStruct.WeaponInfo info = mWeaponData.GetWeaponInfo(Index);
        HDStruct.WeaponLevelInfo levelinfo
                        = mWeaponeLevelData.GetWeaponInfo(info.mGrade, 1);

        LegendItemGet(info.mIndex);

        UniversalObject newObject = new UniversalObject();

        newObject.ItemInfoIndex = info.mIndex;
        // The item is stamped with the current counter value, and the counter is incremented just
        // before AddItem.
        newObject.UniversalIndex = newindex = mUniqueItemIndex;
        newObject.SpriteName = info.mSpriteName;

        newObject.UniversalName = info.mName;
        newObject.stat.sGrade.Value = (int)info.mGrade + 1;
        newObject.stat.sTier.Value = info.mTier;
        newObject.stat.sMinAtt.Value =
            UnityEngine.Random.Range(info.mAtt.Min, info.mAtt.Max);
        newObject.stat.sMaxAtt.Value =
            UnityEngine.Random.Range((int)newObject.stat.sMinAtt.Value, info.mAtt.Max);
        newObject.stat.sAttSpeed.Value
            = UnityEngine.Random.Range(info.mAttSpeed.Min, info.mAttSpeed.Max);
        newObject.stat.sCriticalDamage.Value
            = UnityEngine.Random.Range(info.mCritical.Min, info.mCritical.Max);
        newObject.stat.sCriticalPercent.Value
            = UnityEngine.Random.Range(info.mCriticalPercent.Min, info.mCriticalPercent.Max);
        newObject.stat.sDurabilityMax.Value
            = newObject.stat.sDurability.Value
            = UnityEngine.Random.Range(info.mDurability.Min, info.mDurability.Max);
        newObject.stat.sLevel.Value = 1;
        newObject.stat.sMaxLevel.Value = Common.MaxLevel[newObject.stat.sGrade.Value - 1];
        newObject.stat.sExp.Value = 0;
        newObject.stat.sExpMax.Value = levelinfo.mExp;
        newObject.stat.sReinforcement.Value = 0;
        newObject.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[newObject.stat.sGrade.Value - 1];
        newObject.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[newObject.stat.sGrade.Value - 1];
        newObject.stat.mAttributeType = info.mAttributeType;
        newObject.stat.sSellCost.Value = info.mSellCost;
        newObject.stat.sAttributeStoneMin.Value = info.mAttributeStone.Min;
        newObject.stat.sAttributeStoneMax.Value = info.mAttributeStone.Max;
        newObject.stat.mLegendFlag = info.mLegendFlag;
        for (int i = 0; i < 7; ++i)
        {
            newObject.vSkill.Add(new HDStruct.SkillItem());
        }

        // The order matches BuyItem: counter, AddItem, then SkillGamble by index with a null
        // object, then InitAbility.
        mUniqueItemIndex++;
        AddItem(newObject);
        SkillGamble(newindex, null);
        newObject.InitAbility();
        // The get count of this entry's group rises as on the gamble paths, so selected and
        // gambled weapons add to the same per-group count.
        vWeaponUseInfo[info.mGroup].nGetCount++;
        return newindex;
    }

    /// <summary>
    /// Builds and registers a random weapon of the given grade, using the free reward tier table
    /// and the mMixFlag reroll, and returns its UniversalIndex. Unlike the Mix branch of BuyItem,
    /// it sends no chat notice and takes the level row and the stored grade from the picked entry.
    /// </summary>
    public int BuyItemSelectGrade(HDDefine.Grade grade)
    {
        int newindex = -1;
        int Tier = GetGambleRandomTier(grade, Common.FreeGambleRewardTier);
        List<HDStruct.WeaponInfo> vWeapon = mWeaponData.GetItem(grade, Tier);
        // Random.Range with ints excludes Count, so an empty list for this grade and tier fails at
        // the indexer on the next line.
        int nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
        HDStruct.WeaponInfo info = vWeapon[nRandom];

        // Redrawn until an entry with mMixFlag set comes up. Without any flagged entry in the
        // list, this loop never ends.
        while (info.mMixFlag == false)
        {
            nRandom = UnityEngine.Random.Range(0, vWeapon.Count);
            info = vWeapon[nRandom];
        }

        // Looked up by the chosen entry's mGrade, which for a list fetched by grade is expected to
        // equal the grade argument.
        HDStruct.WeaponLevelInfo levelinfo
            = mWeaponeLevelData.GetWeaponInfo(
                info.mGrade, 1);
        UniversalObject newObject = new UniversalObject();

        newObject.ItemInfoIndex = info.mIndex;
        newObject.UniversalIndex = newindex = mUniqueItemIndex;
        newObject.SpriteName = info.mSpriteName;
        newObject.UniversalName = info.mName;
        newObject.stat.sGrade.Value = (int)info.mGrade + 1;
        newObject.stat.sTier.Value = info.mTier;
        newObject.stat.sMinAtt.Value =
            UnityEngine.Random.Range(info.mAtt.Min, info.mAtt.Max);
        newObject.stat.sMaxAtt.Value =
            UnityEngine.Random.Range((int)newObject.stat.sMinAtt.Value, info.mAtt.Max);
        newObject.stat.sAttSpeed.Value
            = UnityEngine.Random.Range(info.mAttSpeed.Min, info.mAttSpeed.Max);
        newObject.stat.sCriticalDamage.Value
            = UnityEngine.Random.Range(info.mCritical.Min, info.mCritical.Max);
        newObject.stat.sCriticalPercent.Value
            = UnityEngine.Random.Range(info.mCriticalPercent.Min, info.mCriticalPercent.Max);
        newObject.stat.sDurabilityMax.Value
            = newObject.stat.sDurability.Value
            = UnityEngine.Random.Range(info.mDurability.Min, info.mDurability.Max);
        newObject.stat.sLevel.Value = 1;
        newObject.stat.sMaxLevel.Value = Common.MaxLevel[newObject.stat.sGrade.Value - 1];
        newObject.stat.sExp.Value = 0;
        newObject.stat.sExpMax.Value = levelinfo.mExp;
        newObject.stat.sReinforcement.Value = 0;
        newObject.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[newObject.stat.sGrade.Value - 1];
        newObject.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[newObject.stat.sGrade.Value - 1];
        newObject.stat.mAttributeType = info.mAttributeType;
        newObject.stat.sSellCost.Value = info.mSellCost;
        newObject.stat.sAttributeStoneMin.Value = info.mAttributeStone.Min;
        newObject.stat.sAttributeStoneMax.Value = info.mAttributeStone.Max;
        newObject.stat.mLegendFlag = info.mLegendFlag;
        for (int i = 0; i < 7; ++i)
        {
            newObject.vSkill.Add(new HDStruct.SkillItem());
        }

        // The counter advances before AddItem, and SkillGamble then receives only the index of the
        // item just added.
        mUniqueItemIndex++;
        AddItem(newObject);
        SkillGamble(newindex, null);
        newObject.InitAbility();
        // The per-group count is updated last, after the item is fully built and registered.
        vWeaponUseInfo[info.mGroup].nGetCount++;
        return newindex;
    }
}
