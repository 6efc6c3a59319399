/*
 * Groups weapon level rows by grade, each list in read order. The grade is read into a local and
 * not kept on the record.
 */
using System.Collections.Generic;

public class WeaponLevelData : HDDataFile
{
    private Dictionary<HDDefine.Grade, List<HDStruct.WeaponLevelInfo>> mData;

    public WeaponLevelData() : base("Weapon_level")
    {
        mData = new Dictionary<HDDefine.Grade, List<HDStruct.WeaponLevelInfo>>();
    }

    /// <summary>
    /// idx is cast straight to Grade, so GetData(2) and GetData((Grade)2) return the same list.
    /// </summary>
    public List<HDStruct.WeaponLevelInfo> GetData(int idx)
    {
        return mData[(HDDefine.Grade)idx];
    }

    /// <summary>
    /// Turns a one-based level into a list position, so level 1 returns the grade's first row. This
    /// matches mLevel only when each grade's rows start at level 1 and run without gaps.
    /// </summary>
    public HDStruct.WeaponLevelInfo GetWeaponInfo(HDDefine.Grade grade, int level)
    {
        return mData[grade][level - 1];
    }

    public List<HDStruct.WeaponLevelInfo> GetData(HDDefine.Grade eGrade)
    {
        return mData[eGrade];
    }

    protected override void readRow()
    {
        HDStruct.WeaponLevelInfo data = new HDStruct.WeaponLevelInfo();
        data.mIndex = getInt();
        HDDefine.Grade mGrade = (HDDefine.Grade)getInt();
        data.mLevel = getInt();
        data.mAbility = getInt();
        data.mExp = getInt();
        data.mNeedGold = getInt();
        data.mNeedCash = getInt();
        data.mTranscendGold = getInt();

        if (mData.ContainsKey(mGrade))
        {
            mData[mGrade].Add(data);
        }
        else
        {
            List<HDStruct.WeaponLevelInfo> weaponList = new List<HDStruct.WeaponLevelInfo>();
            weaponList.Add(data);
            mData.Add(mGrade, weaponList);
        }
    }
}
