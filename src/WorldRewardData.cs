/*
 * Loads per-world reward rows from the "WorldReward" table into a map from difficulty to world to
 * a single reward record, filled by readRow as the base class walks the rows. Each record carries
 * three reward slots, each read as a type column followed by a value column.
 */
using System.Collections.Generic;
using UnityEngine;
using HDStruct;
using HDDefine;

public class WorldRewardData : HDDataFile
{
    /// <summary>
    /// Each world holds one record, so a second row with the same difficulty and world makes
    /// Dictionary.Add throw ArgumentException during loading.
    /// </summary>
    private Dictionary<WorldMapDifficultyType, Dictionary<int, WorldMapRewardData>> mData;

    public WorldRewardData() : base("WorldReward")
    {
        mData = new Dictionary<WorldMapDifficultyType, Dictionary<int, WorldMapRewardData>>();
    }

    public WorldMapRewardData GetData(WorldMapDifficultyType dType, int world)
    {
        return mData[dType][world];
    }

    public bool isHave(WorldMapDifficultyType dType, int world)
    {
        // Only the world is checked, so the difficulty key must already exist.
        return mData[dType].ContainsKey(world);
    }

    public int GetDifficultyCount()
    {
        return mData.Count;
    }

    public int GetWorldCount(WorldMapDifficultyType dType)
    {
        return mData[dType].Count;
    }

    protected override void readRow()
    {
        WorldMapRewardData data;

        data = new WorldMapRewardData();

        data.nIndex = getInt();
        data.eDifficulty = (WorldMapDifficultyType)getInt();
        data.nWorld = getInt();

        data.eReward1Type = (RewardType)getInt();
        data.sReward1Value = new SecValueInt32();
        data.sReward1Value.Value = getInt();

        data.eReward2Type = (RewardType)getInt();
        data.sReward2Value = new SecValueInt32();
        data.sReward2Value.Value = getInt();

        data.eReward3Type = (RewardType)getInt();
        data.sReward3Value = new SecValueInt32();
        data.sReward3Value.Value = getInt();

        if (!mData.ContainsKey(data.eDifficulty))
        {
            Dictionary<int, WorldMapRewardData> tempW = new Dictionary<int, WorldMapRewardData>();
            tempW.Add(data.nWorld, data);
            mData.Add(data.eDifficulty, tempW);
        }
        else
        {
            mData[data.eDifficulty].Add(data.nWorld, data);
        }
    }
}
