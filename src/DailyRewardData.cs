using System.Collections.Generic;

/// <summary>
/// Loads the "DailyReward" sheet: the attendance reward of each day, by day index from 0.
/// </summary>
public class DailyRewardData : HDDataFile
{
    private List<HDStruct.DailyRewardInfo> mData;

    public DailyRewardData() : base("DailyReward")
    {
        mData = new List<HDStruct.DailyRewardInfo>();
    }

    public HDStruct.DailyRewardInfo GetData(int index)
    {
        return mData[index];
    }

    protected override void readRow()
    {
        HDStruct.DailyRewardInfo data = new HDStruct.DailyRewardInfo();
        // The day column is not kept; rows are in day order.
        getInt();
        data.ProductType.Value = getInt();
        data.ProductValue.Value = getInt();
        mData.Add(data);
    }
}
