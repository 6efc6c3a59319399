using System.Collections.Generic;

/// <summary>
/// Loads the "HeroJob" sheet: one row per hero job, looked up by load position.
/// </summary>
public class HeroJobData : HDDataFile
{
    private List<HDStruct.HeroJobLocalData> mData;

    public HeroJobData() : base("HeroJob")
    {
        mData = new List<HDStruct.HeroJobLocalData>();
    }

    public HDStruct.HeroJobLocalData GetData(int index)
    {
        // index is the row's load position, not mIndex. An index outside 0 to GetCount() - 1
        // throws ArgumentOutOfRangeException.
        return mData[index];
    }

    public int GetCount()
    {
        return mData.Count;
    }

    protected override void readRow()
    {
        // The fields are read in a fixed order, so a column added to the sheet needs its read at
        // the same place here.
        HDStruct.HeroJobLocalData data = new HDStruct.HeroJobLocalData();
        data.mIndex = getInt();
        data.mJobName = getString();
        data.mAbility1Type = (HDDefine.HeroJobAbilityType)getInt();
        data.mAbility1Value = getFloat();
        data.mAbility1Acc = getFloat();
        data.mAbility1Comment = getString();
        data.mAbility2Type = (HDDefine.HeroJobAbilityType)getInt();
        data.mAbility2Value = getFloat();
        data.mAbility2Acc = getFloat();
        data.mAbility2Comment = getString();
        data.mReinforceCost = getInt();
        data.mReinforceCostAcc = getInt();
        data.mOpenType = (HDDefine.JobOpenType)getInt();
        data.mOpenCost = getInt();
        data.mNeedVillageCost = getInt();
        data.nHeroSpriteIndex = getInt();
        mData.Add(data);
    }
}
