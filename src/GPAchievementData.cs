using System.Collections.Generic;

/// <summary>
/// Loads the "GPAchievement" sheet: the platform achievements with their store codes. The list is
/// live: bCompleteFlag is set on its entries and saved with the game.
/// </summary>
public class GPAchievementData : HDDataFile
{
    private List<HDStruct.GPAchievementInfo> mData;

    public GPAchievementData() : base("GPAchievement")
    {
        mData = new List<HDStruct.GPAchievementInfo>();
    }

    public List<HDStruct.GPAchievementInfo> GetData()
    {
        return mData;
    }

    protected override void readRow()
    {
        HDStruct.GPAchievementInfo data = new HDStruct.GPAchievementInfo();
        data.nIndex = getInt();
        data.eType = (HDDefine.AchievementType)getInt();
        data.strCode = getString();
        data.striOSCode = getString();
        data.nRewardCondition = getInt();
        data.bCompleteFlag = false;
        mData.Add(data);
    }
}
