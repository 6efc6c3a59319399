using System.Collections.Generic;

/// <summary>
/// Loads the "Achievement" sheet: the steps of each achievement type, in step order.
/// </summary>
public class AchievementData : HDDataFile
{
    private Dictionary<HDDefine.AchievementType, List<HDStruct.AchievementLocalData>> mData;

    public AchievementData() : base("Achievement")
    {
        mData = new Dictionary<HDDefine.AchievementType, List<HDStruct.AchievementLocalData>>();
    }

    /// <summary>
    /// order is the step position within the type.
    /// </summary>
    public HDStruct.AchievementLocalData GetData(HDDefine.AchievementType type, int order)
    {
        return mData[type][order];
    }

    /// <summary>
    /// Number of steps of the type, 0 when it has none.
    /// </summary>
    public int GetAchievementCount(HDDefine.AchievementType type)
    {
        if (!mData.ContainsKey(type))
            return 0;
        return mData[type].Count;
    }

    /// <summary>
    /// Number of achievement types loaded.
    /// </summary>
    public int GetCount()
    {
        return mData.Count;
    }

    protected override void readRow()
    {
        HDStruct.AchievementLocalData data = new HDStruct.AchievementLocalData();
        // The index column is not kept.
        getInt();
        HDDefine.AchievementType type = (HDDefine.AchievementType)getInt();
        data.nAchievementOrder = getInt();
        data.eRewardType = (HDDefine.RewardType)getInt();
        data.nRewardValue = getInt();
        data.strTitle = getString();
        data.strComment = getString();
        data.nRewardCondition = getInt();

        if (!mData.ContainsKey(type))
            mData.Add(type, new List<HDStruct.AchievementLocalData>());
        mData[type].Add(data);
    }
}
