/*
 * Maps each building type to its single configuration row, read column by column in a fixed order,
 * with a float experience rate among the int columns.
 */
using System.Collections.Generic;

public class VillageData : HDDataFile
{
	private Dictionary<HDDefine.BuildingType, HDStruct.VillageInfoData> mData;
	
	public VillageData() : base("Village")
	{
		mData = new Dictionary<HDDefine.BuildingType, HDStruct.VillageInfoData>();
	}

	public HDStruct.VillageInfoData GetData(HDDefine.BuildingType idx)
	{
		return mData[idx];
	}

	protected override void readRow ()
	{
		HDStruct.VillageInfoData data = new HDStruct.VillageInfoData ();
		data.mIndex = getInt ();
		data.mBuildingType = (HDDefine.BuildingType)getInt ();
		data.mTitle = getString();
		data.mComment = getString ();
		data.mExp = getInt ();
		data.mLevelPerExp = getInt ();
		data.mBuildCompleteTime = getInt ();
		data.mLevelPerBuildCompleteTime = getInt ();
		data.mLevelLimit = getInt ();
		data.mExpPerMagicStone = getFloat();
        data.mMaxExpMagicStone = getInt();

		// Keyed by building type, so a second row for the same type throws, and GetData throws for
		// a type with no row.
		mData.Add (data.mBuildingType, data);	
	}
}
