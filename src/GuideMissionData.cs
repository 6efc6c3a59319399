using System.Collections.Generic;

/// <summary>
/// Loads the "GuideMission" sheet: the guide missions in the order they are given.
/// </summary>
public class GuideMissionData : HDDataFile
{
    private List<HDStruct.GuideData> mData;

    public GuideMissionData() : base("GuideMission")
    {
        mData = new List<HDStruct.GuideData>();
    }

    public HDStruct.GuideData GetData(int order)
    {
        return mData[order];
    }

    public int GetCount()
    {
        return mData.Count;
    }

    protected override void readRow()
    {
        HDStruct.GuideData data = new HDStruct.GuideData();
        // The index column is not kept.
        getInt();
        data.eMissionType = (HDDefine.GuideMissionType)getInt();
        data.nRewardCondition = getInt();
        data.eRewardType = (HDDefine.RewardType)getInt();
        data.nRewardValue = getInt();
        data.strGuideComment = getString();
        mData.Add(data);
    }
}
