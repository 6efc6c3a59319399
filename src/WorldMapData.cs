/*
 * Loads world-map stage rows from the "WorldMap" data table and groups them by difficulty, then by
 * world, into a list of stages kept in the order the rows arrive. The base class calls readRow
 * once per row, and readRow consumes columns strictly in sequence with getInt, so the field order
 * here must match the table's column order. The query methods read the finished index directly and
 * need their keys to be present, since the dictionary indexer throws on a missing difficulty or
 * world.
 */
using System.Collections.Generic;
using UnityEngine;
using HDStruct;
using HDDefine;

public class WorldMapData : HDDataFile
{
    // 다단계로 해야하니 복잡하지만 그래도 정확..
    private Dictionary<WorldMapDifficultyType, Dictionary<int, List<WorldMapInfoData>>> mData;

    public WorldMapData() : base("WorldMap")
    {
        mData = new Dictionary<WorldMapDifficultyType, Dictionary<int, List<WorldMapInfoData>>>();
    }

    public List<WorldMapInfoData> GetData(WorldMapDifficultyType dType, int world)
    {
        return mData[dType][world];
    }

    public WorldMapInfoData GetStageData(WorldMapDifficultyType dType, int world, int stage)
    {
        // stage is a zero-based list position, not a match on nStage; if world 1's rows arrive as
        // stages 1, 2, 3, then stage 0 returns the row with nStage 1.
        return mData[dType][world][stage];
    }

    public bool isHave(WorldMapDifficultyType dType, int world)
    {
        // Only the world key is tested, so the difficulty must already be in the index.
        return mData[dType].ContainsKey(world);
    }

    public int GetStageCount(WorldMapDifficultyType dType, int world)
    {
        return mData[dType][world].Count;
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
        WorldMapInfoData data;

        data = new WorldMapInfoData();

        data.nIndex = getInt();
        data.eDifficulty = (WorldMapDifficultyType)getInt();
        data.nWorld = getInt();
        data.nStage = getInt();

        data.nGold = new sMiniMax(true);
        data.nGold.Min.Value = getInt();
        data.nGold.Max.Value = getInt();

        data.nNeedTicket = getInt();

        data.vRuneIndexList = new int[10];
        data.vRunePerList = new int[10];
        // Index and percent columns alternate, so slot i takes the (2i+1)th and (2i+2)th columns
        // after the ticket column.
        for (int i = 0; i < 10; ++i) // 고정값
        {
            data.vRuneIndexList[i] = getInt();
            data.vRunePerList[i] = getInt();
        }
        data.nTotalRunePer = getInt();

        // A new difficulty creates both levels, a new world under a known difficulty creates its
        // list, and otherwise the row is appended.
        if (!mData.ContainsKey(data.eDifficulty))
        {
            Dictionary<int, List<WorldMapInfoData>> tempWD = new Dictionary<int, List<WorldMapInfoData>>();
            List<WorldMapInfoData> tempWMID = new List<WorldMapInfoData>();
            tempWMID.Add(data);
            tempWD.Add(data.nWorld, tempWMID);
            mData.Add(data.eDifficulty, tempWD);
        }
        else if (!mData[data.eDifficulty].ContainsKey(data.nWorld))
        {
            List<WorldMapInfoData> tempWMID = new List<WorldMapInfoData>();
            tempWMID.Add(data);
            mData[data.eDifficulty].Add(data.nWorld, tempWMID);
        }
        else
        {
            mData[data.eDifficulty][data.nWorld].Add(data);
        }
    }
}
