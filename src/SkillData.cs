/*
 * Indexes skill rows by grade, tier and use type, with each leaf list in read order, and also
 * keeps a flat list by load position. The constructor creates grade keys 0 to 6 and tier keys 0 to
 * 4 up front. readRow therefore throws KeyNotFoundException for a row whose grade or tier is
 * outside those ranges, while use-type lists are created as rows arrive.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillData : HDDataFile
{
    private Dictionary<HDDefine.Grade, Dictionary<int, Dictionary<HDDefine.SkillUseType, List<HDStruct.SkillInfo>>>> mData;
    private List<HDStruct.SkillInfo> mSkillData;

    public SkillData() : base("Skill")
    {
        mData = new Dictionary<HDDefine.Grade, Dictionary<int, Dictionary<HDDefine.SkillUseType, List<HDStruct.SkillInfo>>>>();
        // Seven grades times five tiers gives 35 empty use-type dictionaries before any row is
        // read.
        for (int i = 0; i < 7; i++)
        {
            mData.Add((HDDefine.Grade)i, new Dictionary<int, Dictionary<HDDefine.SkillUseType, List<HDStruct.SkillInfo>>>());
            for (int j = 0; j < 5; j++)
            {
                mData[(HDDefine.Grade)i].Add(j, new Dictionary<HDDefine.SkillUseType, List<HDStruct.SkillInfo>>());
            }
        }
        mSkillData = new List<HDStruct.SkillInfo>();
    }

    /// <summary>
    /// Throws KeyNotFoundException if no skill of that use type was loaded for the grade and tier.
    /// </summary>
    public List<HDStruct.SkillInfo> GetListData(HDDefine.Grade grade, int tier, HDDefine.SkillUseType useType)
    {
        return mData[grade][tier][useType];
    }

    public HDStruct.SkillInfo GetData(HDDefine.Grade grade, int tier, HDDefine.SkillUseType useType, int order)
    {
        return mData[grade][tier][useType][order];
    }

    /// <summary>
    /// index is the position in load order across all skills, not mIndex.
    /// </summary>
    public HDStruct.SkillInfo GetSkillData(int index)
    {
        return mSkillData[index];
    }

    protected override void readRow()
    {
        HDStruct.SkillInfo data = new HDStruct.SkillInfo();
        data.mIndex = getInt();
        data.mName = getString();
        data.mComment = getString();
        data.mImageName = getString();
        data.mUseType = (HDDefine.SkillUseType)getInt();
        data.mSkillType = (HDDefine.SkillType)getInt();
        data.mPurposeType = (HDDefine.SkillPurposeType)getInt();
        data.mTargetType = (HDDefine.SkillTargetType)getInt();
        data.mRetainTime = getInt();
        data.mCoolTime = getInt();
        data.mAbilityPercent.Min = getFloat();
        data.mAbilityPercent.Max = getFloat();
        data.mMaxLevel = getInt();
        data.mLevelPerAcc = getFloat();
        data.mUpgradeCost = getInt();
        data.mUpgradeCostAcc = getInt();
        data.mAttributeStoneCost = getInt();
        data.mAttributeStoneCostAcc = getInt();
        data.mSkillGrade = (HDDefine.Grade)getInt();
        data.mSkillTier = getInt();
        // mOrder is the skill's position in its leaf list: the first skill of a grade, tier and
        // use type gets 0, the next 1, and so on. This is the order argument that GetData expects.
        if(mData[data.mSkillGrade][data.mSkillTier].ContainsKey(data.mUseType))
        {
            data.mOrder = mData[data.mSkillGrade][data.mSkillTier][data.mUseType].Count;
            mData[data.mSkillGrade][data.mSkillTier][data.mUseType].Add(data);
            mSkillData.Add(data);
        }
        else
        {
            List<HDStruct.SkillInfo> skillList = new List<HDStruct.SkillInfo>();
            data.mOrder = 0;
            skillList.Add(data);
            mData[data.mSkillGrade][data.mSkillTier].Add(data.mUseType, skillList);
            mSkillData.Add(data);
        }
    }
}
