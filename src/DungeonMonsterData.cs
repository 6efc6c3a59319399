using System.Collections.Generic;

/// <summary>
/// Loads the "Dungeon" sheet: one row per floor of each dungeon type, in floor order, giving the
/// monster index range, level, boss flag, boss time limit and attribute stone drop of that floor.
/// </summary>
public class DungeonMonsterData : HDDataFile
{
    private Dictionary<HDDefine.DungeonType, List<HDStruct.DungeonMonsterInfoData>> mData;

    public DungeonMonsterData() : base("Dungeon")
    {
        mData = new Dictionary<HDDefine.DungeonType, List<HDStruct.DungeonMonsterInfoData>>();
    }

    /// <summary>
    /// Number of floors of the dungeon type, 0 when it has none.
    /// </summary>
    public int GetCount(HDDefine.DungeonType dType)
    {
        if (!mData.ContainsKey(dType))
            return 0;
        return mData[dType].Count;
    }

    /// <summary>
    /// order is the floor minus one (a position in the type's list).
    /// </summary>
    public HDStruct.DungeonMonsterInfoData GetMonsterInfo(HDDefine.DungeonType dType, int order)
    {
        return mData[dType][order];
    }

    protected override void readRow()
    {
        HDStruct.DungeonMonsterInfoData data = new HDStruct.DungeonMonsterInfoData();
        data.Index = getInt();
        data.mDungeonType = (HDDefine.DungeonType)getInt();
        data.MonsterIndex.Min = getInt();
        data.MonsterIndex.Max = getInt();
        data.MonsterLevel = getInt();
        data.isBoss = getInt() == 1;
        data.LimitTime = getInt();
        data.AttributeStone.Min = getInt();
        data.AttributeStone.Max = getInt();

        if (!mData.ContainsKey(data.mDungeonType))
            mData.Add(data.mDungeonType, new List<HDStruct.DungeonMonsterInfoData>());
        data.Order = mData[data.mDungeonType].Count;
        mData[data.mDungeonType].Add(data);
    }
}
