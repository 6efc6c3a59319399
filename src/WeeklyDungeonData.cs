/*
 * Nests weekly dungeon monster rows by dungeon type, then by floor, each floor a list in read
 * order. The order field carries a position counter between readRow calls. It is reset to 0 when a
 * row opens a new type or floor, so nOrder is the row's position within its floor while a floor's
 * rows are contiguous.
 */
using System.Collections.Generic;

public class WeeklyDungeonData : HDDataFile
{
    private Dictionary<HDDefine.DungeonType, Dictionary<int, List<HDStruct.WeeklyDungeonMonData>>> mData;

    int order;

    public WeeklyDungeonData() : base("WeekDungeon")
    {
        mData = new Dictionary<HDDefine.DungeonType, Dictionary<int, List<HDStruct.WeeklyDungeonMonData>>>();
    }

    public List<HDStruct.WeeklyDungeonMonData> GetData(HDDefine.DungeonType dType, int floor)
    {
        return mData[dType][floor];
    }

    public bool isHave(HDDefine.DungeonType dType)
    {
        return mData.ContainsKey(dType);
    }

    /// <summary>
    /// Falls back to FireDungeon at the same floor and idx when the type is missing or idx is too
    /// large. When the type exists, the Count check reads mData[dType][floor] directly, so that
    /// floor must exist.
    /// </summary>
    public HDStruct.WeeklyDungeonMonData GetMonsterInfo(HDDefine.DungeonType dType, int floor, int idx)
    {
        if (mData.ContainsKey(dType) && mData[dType][floor].Count > idx)
            return mData[dType][floor][idx];
        return mData[HDDefine.DungeonType.FireDungeon][floor][idx];
    }

    /// <summary>
    /// Returns the AttributeStone range of the floor's last row, or 0 to 0 when the type lacks that
    /// floor. Throws if the type itself has no rows.
    /// </summary>
    public HDStruct.MiniMax GetRewardCount(HDDefine.DungeonType dType, int floor)
    {
        HDStruct.MiniMax m;
        m.Min = 0;
        m.Max = 0;
        if (mData[dType].ContainsKey(floor))
            return mData[dType][floor][mData[dType][floor].Count - 1].AttributeStone;
        return m;
    }

    public int GetCount()
    {
        return mData.Count;
    }

    public int GetFloorCount(HDDefine.DungeonType dType)
    {
        return mData[dType].Count;
    }

    public int GetMonsterCount(HDDefine.DungeonType dType, int floor)
    {
        return mData[dType][floor].Count;
    }

    protected override void readRow()
    {
        HDStruct.WeeklyDungeonMonData data = new HDStruct.WeeklyDungeonMonData();
        data.nIndex = getInt();
        data.mDungeonType = (HDDefine.DungeonType)getInt();
        data.nFloor = getInt();
        data.nOrder = order;
        data.MonsterIndex.Min = getInt();
        data.MonsterIndex.Max = getInt();
        data.nMonsterLevel = getInt();
        data.bisBoss = (getInt() == 1) ? true : false;
        data.nLimitTime = getInt();
        data.AttributeStone.Min = getInt();
        data.AttributeStone.Max = getInt();
        data.nMinDPS = getInt();
        data.nMidDPS = getInt();
        data.nMaxDPS = getInt();

        // With floors 1,1,2 under one type the rows get nOrder 0,1,0; a new dungeon type also
        // starts again at 0.
        if(!mData.ContainsKey(data.mDungeonType))
        {
            Dictionary <int, List<HDStruct.WeeklyDungeonMonData>> list = new Dictionary<int, List<HDStruct.WeeklyDungeonMonData>>();
            List <HDStruct.WeeklyDungeonMonData> monList = new List<HDStruct.WeeklyDungeonMonData>();
            order = 0;
            data.nOrder = order;
            monList.Add(data);
            list.Add(data.nFloor, monList);
            mData.Add(data.mDungeonType, list);
            order++;
        }
        else if(!mData[data.mDungeonType].ContainsKey(data.nFloor))
        {
            List<HDStruct.WeeklyDungeonMonData> monList = new List<HDStruct.WeeklyDungeonMonData>();
            order = 0;
            data.nOrder = order;
            monList.Add(data);
            mData[data.mDungeonType].Add(data.nFloor,monList);
            order++;
        }
        else
        {
            mData[data.mDungeonType][data.nFloor].Add(data);
            order++;
        }
    }
}
