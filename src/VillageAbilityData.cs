/*
 * Indexes village ability rows two ways: a per-building-type list in read order, and a dictionary
 * from ability type to its single row. The GetData overloads choose the view by argument type. A
 * BuildingType with or without a position uses the lists, and a VillageAbilityType uses the
 * dictionary.
 */
using System.Collections.Generic;

public class VillageAbilityData : HDDataFile
{
    private Dictionary<HDDefine.BuildingType, List<HDStruct.VillageAbilityInfoData>> mData;
    private Dictionary<HDDefine.VillageAbilityType, HDStruct.VillageAbilityInfoData> mAbilityData;

    public VillageAbilityData() : base("VillageAbility")
    {
        mData = new Dictionary<HDDefine.BuildingType, List<HDStruct.VillageAbilityInfoData>>();
        mAbilityData = new Dictionary<HDDefine.VillageAbilityType, HDStruct.VillageAbilityInfoData>();
    }

    /// <summary>
    /// index is the row's position among rows of that building type, not mIndex or mGroupIndex.
    /// </summary>
    public HDStruct.VillageAbilityInfoData GetData(HDDefine.BuildingType idx, int index)
    {
        return mData[idx][index];
    }

    public HDStruct.VillageAbilityInfoData GetData(HDDefine.VillageAbilityType type)
    {
        return mAbilityData[type];
    }

    public List<HDStruct.VillageAbilityInfoData> GetData(HDDefine.BuildingType type)
    {
        return mData[type];
    }

    protected override void readRow()
    {
        HDStruct.VillageAbilityInfoData data = new HDStruct.VillageAbilityInfoData();
        data.mIndex = getInt();
        data.mBuildingType = (HDDefine.BuildingType)getInt();
        data.mGroupIndex = getInt();
        data.mTitle = getString();
        data.mComment = getString();
        data.mAbilityComment = getString();
        data.mVillageAbilityType = (HDDefine.VillageAbilityType)getInt();
        data.mLevelPerAbility = getInt();
        data.mCost = getInt();
        data.mLevelPerCost = getInt();
        data.mLevelLimit = getInt();

        if(!mData.ContainsKey(data.mBuildingType))
        {
            List<HDStruct.VillageAbilityInfoData> list = new List<HDStruct.VillageAbilityInfoData>();
            list.Add(data);
            mData.Add(data.mBuildingType, list);
        }
        else
        {
            mData[data.mBuildingType].Add(data);
        }
        // Each ability type may appear in one row only. A second row with the same type throws
        // here, after that row has already been added to its building list.
        mAbilityData.Add(data.mVillageAbilityType, data);
    }
}
