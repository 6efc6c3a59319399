/*
 * Loads weapon rows into three views: all rows by grade, a flat list in load order, and a
 * per-grade list that keeps only the first row of each run of equal mGroup values. prevGroup
 * carries the last group seen between readRow calls, so the reduced list depends on row order.
 */
using System.Collections.Generic;

public class Weapon : HDDataFile
{
    private Dictionary<HDDefine.Grade, List<HDStruct.WeaponInfo>> mData;
    private List<HDStruct.WeaponInfo> mWeaponData;
    private Dictionary<HDDefine.Grade, List<HDStruct.WeaponInfo>> mWeaponGradeData;
    /// <summary>
    /// Starts at -1 and is shared across grades; the first row of a new grade also resets it.
    /// </summary>
    private int prevGroup = -1;
    public Weapon() : base("Weapon")
    {
        mData = new Dictionary<HDDefine.Grade, List<HDStruct.WeaponInfo>>();
        mWeaponData = new List<HDStruct.WeaponInfo>();
        mWeaponGradeData = new Dictionary<HDDefine.Grade, List<HDStruct.WeaponInfo>>();
    }

    public List<HDStruct.WeaponInfo> GetData(int idx)
    {
        return mData[(HDDefine.Grade)idx];
    }

    public List<HDStruct.WeaponInfo> GetWeaponGradeData(HDDefine.Grade idx)
    {
        return mWeaponGradeData[idx];
    }

    /// <summary>
    /// IsExistWeapon and GetExistWeapon both compare idx with the row count only.
    /// </summary>
    public bool IsExistWeapon(int idx)
    {
        return mWeaponData.Count > idx;
    }

    public HDStruct.WeaponInfo GetWeaponInfo(int idx)
    {
        return mWeaponData[idx];
    }

    public int GetCount()
    {
        return mWeaponData.Count;
    }

    public bool GetExistWeapon(int idx)
    {
        return mWeaponData.Count > idx;
    }

    public List<HDStruct.WeaponInfo> GetData(HDDefine.Grade eGrade)
    {
        return mData[eGrade];
    }

    /// <summary>
    /// Builds a new list on each call by scanning the grade's rows for a matching mTier. Returns an
    /// empty list when none match and throws if the grade has no rows.
    /// </summary>
    public List<HDStruct.WeaponInfo> GetItem(HDDefine.Grade eGrade, int nTier)
    {
        List<HDStruct.WeaponInfo> gradeItem = new List<HDStruct.WeaponInfo>();
        for (int i = 0; i < mData[eGrade].Count; i++)
        {
            if (mData[eGrade][i].mTier == nTier)
                gradeItem.Add(mData[eGrade][i]);
        }
        return gradeItem;
    }

    protected override void readRow()
    {
        HDStruct.WeaponInfo data = new HDStruct.WeaponInfo();
        data.mIndex = getInt();
        data.mName = getString();
        data.mSpriteName = getString();
        data.mGroup = getInt();
        data.mGrade = (HDDefine.Grade)getInt();
        data.mTier = getInt();
        data.mAttributeType = (HDDefine.AttributeType)getInt();
        data.mAtt.Min = getInt();
        data.mAtt.Max = getInt();
        data.mAttSpeed.Min = getFloat();
        data.mAttSpeed.Max = getFloat();
        data.mCriticalPercent.Min = getInt();
        data.mCriticalPercent.Max = getInt();
        data.mCritical.Min = getInt();
        data.mCritical.Max = getInt();
        data.mDurability.Min = getInt();
        data.mDurability.Max = getInt();
        data.mAttributeStone.Min = getInt();
        data.mAttributeStone.Max = getInt();
        data.mSellCost = getInt();
        data.mSkillsIndex = new int[7];
        data.mDropFlag = getBoolean();
        data.mMixFlag = getBoolean();
        data.mGambleFlag = getBoolean();
        data.mDisassembleFlag = getBoolean();
        data.mSellFlag = getBoolean();
        data.mLegendFlag = getBoolean();
        data.mTranscendExp = getInt();

        if (mData.ContainsKey(data.mGrade))
        {
            mData[data.mGrade].Add(data);
        }
        else
        {
            List<HDStruct.WeaponInfo> weaponList = new List<HDStruct.WeaponInfo>();
            weaponList.Add(data);
            mData.Add(data.mGrade, weaponList);
        }

        mWeaponData.Add(data);

        // The first row of a grade always starts its reduced list and records its group. Later
        // rows are added only when their mGroup differs from the previous row's, so groups
        // 10,10,11,10 in one grade keep the first 10, the 11 and the last 10.
        if (mWeaponGradeData.ContainsKey(data.mGrade))
        {
            if (prevGroup != data.mGroup)
            {
                prevGroup = data.mGroup;
                mWeaponGradeData[data.mGrade].Add(data);
            }
        }
        else
        {
            List<HDStruct.WeaponInfo> weaponList = new List<HDStruct.WeaponInfo>();
            weaponList.Add(data);
            mWeaponGradeData.Add(data.mGrade, weaponList);
            prevGroup = data.mGroup;
        }
    }
}
