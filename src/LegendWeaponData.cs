/*
 * Loads rows into a list kept in read order, with lookup by position or by the nWeaponIndex
 * column. readRow takes each column through getInt in a fixed order. It ends with
 * Common.TranscendMaxLevel transcend experience values.
 */
using System.Collections.Generic;
using UnityEngine;

public class LegendWeaponData : HDDataFile
{
	private List<HDStruct.LegendForgeData> mData;

	public LegendWeaponData() : base("LegendForge")
	{
		mData = new List<HDStruct.LegendForgeData>();
	}

	public HDStruct.LegendForgeData GetData(int order)
	{
		return mData[order];
	}

	public int GetCount()
	{
		return mData.Count;
	}

	/// <summary>
	/// Returns the position plus one of the first row whose nWeaponIndex matches, so 0 means no
	/// match; a match in the third row gives 3.
	/// </summary>
	public int GetWeaponNo(int WeaponIndex)
	{
		for(int i = 0; i < mData.Count; i++)
		{
			if(mData[i].nWeaponIndex == WeaponIndex)
				return i + 1;
		}
		return 0;
	}

    /// <summary>
    /// When no row matches, returns the first row instead; on an empty list that index access
    /// throws.
    /// </summary>
    public HDStruct.LegendForgeData GetDataFromNo(int WeaponIndex)
    {
        for (int i = 0; i < mData.Count; i++)
        {
            if (mData[i].nWeaponIndex == WeaponIndex)
                return mData[i];
        }
        return mData[0];
    }
    protected override void readRow()
	{
		HDStruct.LegendForgeData data = new HDStruct.LegendForgeData();
		data.nIndex = getInt();
		data.nWeaponIndex = getInt();
		data.eOpenType1 = (HDDefine.LegendForgeOpenType)getInt();
		data.nTarget1 = getInt();
		data.nConditionValue1 = getInt();
		data.eOpenType2 = (HDDefine.LegendForgeOpenType)getInt();
		data.nTarget2 = getInt();
		data.nConditionValue2 = getInt();
		data.eOpenType3 = (HDDefine.LegendForgeOpenType)getInt();
		data.nTarget3 = getInt();
		data.nConditionValue3 = getInt();
		data.nCost = new SecValueInt32();
		data.nCost.Value = getInt();
		data.nNeedAttributeStone = getInt();
		data.vTranscendExp = new int[Common.TranscendMaxLevel];
		for (int i = 0; i < Common.TranscendMaxLevel; i++)
		{
			data.vTranscendExp[i] = getInt();
		}
		mData.Add(data);
	}
}
