/*
 * Keeps each rune row in two views: a per-type list in read order for lookup by type and reinforce
 * position, and a flat list for lookup by load position. Both are filled in the same readRow call,
 * so they hold the same rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class RuneData : HDDataFile
{
    private Dictionary<HDDefine.RuneType, List<HDStruct.RuneInfoData>> mData;
    private List<HDStruct.RuneInfoData> mDataForIndex;
    public RuneData() : base("Rune")
    {
        mData = new Dictionary<HDDefine.RuneType, List<HDStruct.RuneInfoData>>();
        mDataForIndex = new List<HDStruct.RuneInfoData>();
    }

    /// <summary>
    /// reinforce is a zero-based position among the rows of that type in read order, not the
    /// nRuneReinforce column, so rows must be listed in reinforce order for the two to match.
    /// </summary>
    public HDStruct.RuneInfoData GetData(HDDefine.RuneType dType, int reinforce)
    {
        return mData[dType][reinforce];
    }

    /// <summary>
    /// index is the row's zero-based position in the whole table, not its nIndex column.
    /// </summary>
    public HDStruct.RuneInfoData GetData(int index)
    {
        return mDataForIndex[index];
    }

    /// <summary>
    /// Throws KeyNotFoundException for a rune type with no rows.
    /// </summary>
    public int GetReinforceCount(HDDefine.RuneType dType)
    {
        return mData[dType].Count;
    }

    protected override void readRow()
    {
        HDStruct.RuneInfoData data = new HDStruct.RuneInfoData();
        data.nIndex = getInt();

        data.eRuneType = (HDDefine.RuneType)getInt();
        data.nRuneReinforce = getInt();
        data.nUseCost = getInt();
        data.nSellCost = new SecValueInt32();
        data.nSellCost.Value = getInt();
        data.nMixCost = new SecValueInt32();
        data.nMixCost.Value = getInt();
        data.sRuneAbilityValue = new SecValueFloat();
        data.sRuneAbilityValue.Value = getFloat();
        data.sRuneCompleteTime = new SecValueInt32();
        data.sRuneCompleteTime.Value = getInt();

        if (!mData.ContainsKey(data.eRuneType))
        {
            List<HDStruct.RuneInfoData> list = new List<HDStruct.RuneInfoData>();
            list.Add(data);
            mData.Add(data.eRuneType, list);
        }
        else
        {
            mData[data.eRuneType].Add(data);
        }
        mDataForIndex.Add(data);
    }
}
