/*
 * Loads dungeon monster rows from the "WorldDungeon" table into an index of difficulty, then
 * world, then stage number, then a list of monster rows in arrival order. The base class calls
 * readRow once per row, and it reads columns in a fixed order. Most queries take explicit keys.
 * GetMonsterInfo and GetMonsterCount instead use the difficulty, world and stage currently held by
 * DataManager.instance, so those must point at an existing entry before either is called.
 */
using System.Collections.Generic;
using UnityEngine;
using HDStruct;
using HDDefine;

public class WorldMonsterData : HDDataFile
{
    /// <summary>
    /// Unlike the world-map index, stages here are keyed by nStage itself, so stage arguments are
    /// stage numbers rather than list positions.
    /// </summary>
    private Dictionary<WorldMapDifficultyType, Dictionary<int, Dictionary<int, List<WorldDungeonMonData>>>> mData;

    public WorldMonsterData() : base("WorldDungeon")
    {
        mData = new Dictionary<WorldMapDifficultyType, Dictionary<int, Dictionary<int, List<WorldDungeonMonData>>>>();
    }

    public List<WorldDungeonMonData> GetData(WorldMapDifficultyType dType, int world, int stage)
    {
        return mData[dType][world][stage];
    }

    public WorldDungeonMonData GetMonsterInfo(int idx)
    {
        // idx is a zero-based position among the current stage's rows in file order; nOrder plays
        // no part in the ordering.
        return mData[DataManager.instance.mDifficultyType][DataManager.instance.mWorldMapNowWorldIndex][DataManager.instance.mWorldMapNowStageIndex][idx];
    }

    public bool isHave(WorldMapDifficultyType dType, int world)
    {
        return mData[dType].ContainsKey(world);
    }

    public int GetStageCount(WorldMapDifficultyType dType, int world)
    {
        // Counts the distinct stage numbers seen for that world.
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

    public int GetMonsterCount()
    {
        return mData[DataManager.instance.mDifficultyType][DataManager.instance.mWorldMapNowWorldIndex][DataManager.instance.mWorldMapNowStageIndex].Count;
    }

    public AttributeType GetBossAttributeType(WorldMapDifficultyType dType, int world, int stage)
    {
        // The attribute comes from the first row stored for the stage, looked up in the monster
        // table by MonsterIndex.Min; bisBoss is not consulted.
        WorldDungeonMonData WDMD = mData[dType][world][stage][0];

        return DataManager.instance.mMonsterData.GetData(WDMD.MonsterIndex.Min).attributeType;
    }

    protected override void readRow()
    {
        WorldDungeonMonData data;

        data = new WorldDungeonMonData();

        data.nIndex = getInt();
        data.eDifficulty = (WorldMapDifficultyType)getInt();
        data.nWorld = getInt();
        data.nStage = getInt();
        data.nOrder = getInt();

        data.MonsterIndex.Min = getInt();
        data.MonsterIndex.Max = getInt();

        data.nMonsterLevel = getInt();

        // Only the value 1 sets the flag; any other number, such as 0 or 2, reads as false.
        data.bisBoss = getInt() == 1;

        data.nLimitTime = getInt();

        data.nMinDPS = getInt();
        data.nMidDPS = getInt();
        data.nMaxDPS = getInt();

        // Each branch builds whichever levels are missing for this row and seeds the new list with
        // it, and the last branch appends to an existing stage list.
        if (!mData.ContainsKey(data.eDifficulty))
        {
            Dictionary<int, Dictionary<int, List<WorldDungeonMonData>>> tempWW = new Dictionary<int, Dictionary<int, List<WorldDungeonMonData>>>();
            List<WorldDungeonMonData> tempWDMD = new List<WorldDungeonMonData>();
            tempWDMD.Add(data);
            Dictionary<int, List<WorldDungeonMonData>> tempW = new Dictionary<int, List<WorldDungeonMonData>>();
            tempW.Add(data.nStage, tempWDMD);
            tempWW.Add(data.nWorld, tempW);
            mData.Add(data.eDifficulty, tempWW);
        }
        else if (!mData[data.eDifficulty].ContainsKey(data.nWorld))
        {
            List<WorldDungeonMonData> tempWDMD = new List<WorldDungeonMonData>();
            tempWDMD.Add(data);
            Dictionary<int, List<WorldDungeonMonData>> tempW = new Dictionary<int, List<WorldDungeonMonData>>();
            tempW.Add(data.nStage, tempWDMD);
            mData[data.eDifficulty].Add(data.nWorld, tempW);
        }
        else if (!mData[data.eDifficulty][data.nWorld].ContainsKey(data.nStage))
        {
            List<WorldDungeonMonData> tempWDMD = new List<WorldDungeonMonData>();
            tempWDMD.Add(data);
            mData[data.eDifficulty][data.nWorld].Add(data.nStage, tempWDMD);
        }
        else
        {
            mData[data.eDifficulty][data.nWorld][data.nStage].Add(data);
        }
    }

}
