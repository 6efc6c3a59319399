/*
 * Groups dungeon monster rows by floor, each floor a list in read order. The order field carries a
 * running count between readRow calls and sets each row's nOrder. It is reset only when a floor is
 * first seen, so rows of one floor must be contiguous. A floor that comes back later continues
 * from the count of the floor before it.
 */
using System.Collections.Generic;

public class TreasureDungeonData : HDDataFile
{
    private Dictionary<int, List<HDStruct.TreasureDungeonMonData>> mData;

    int order;

    public TreasureDungeonData() : base("TreasureDungeon")
    {
        mData = new Dictionary<int, List<HDStruct.TreasureDungeonMonData>>();
    }

    public List<HDStruct.TreasureDungeonMonData> GetData(int floor)
    {
        return mData[floor];
    }

    public bool isHave(int floor)
    {
        return mData.ContainsKey(floor);
    }

    /// <summary>
    /// Falls back to floor 0 at the same idx when the floor is missing or idx is past its end; that
    /// second access throws if floor 0 is absent or too short.
    /// </summary>
    public HDStruct.TreasureDungeonMonData GetMonsterInfo(int floor, int idx)
    {
        if (mData.ContainsKey(floor) && mData[floor].Count > idx)
            return mData[floor][idx];
        return mData[0][idx];
    }

    public int GetFloorCount()
    {
        return mData.Count;
    }

    public int GetMonsterCount(int floor)
    {
        return mData[floor].Count;
    }

    protected override void readRow()
    {
        HDStruct.TreasureDungeonMonData data = new HDStruct.TreasureDungeonMonData();
        data.nIndex = getInt();
        data.mDungeonType = (HDDefine.DungeonType)getInt();
        data.nFloor = getInt();
        // Set from the running counter first, then overwritten with 0 below when this row opens a
        // new floor.
        data.nOrder = order;
        data.MonsterIndex.Min = getInt();
        data.MonsterIndex.Max = getInt();
        data.nMonsterLevel = getInt();
        data.bisBoss = (getInt() == 1) ? true : false;
        data.nLimitTime = getInt();
        data.nRewardStar3Percent = getInt();
        data.nRewardStar4Percent = getInt();
        data.nRewardStar5Percent = getInt();
        data.nRewardGold = getInt();
        data.nMinDPS = getInt();
        data.nMidDPS = getInt();
        data.nMaxDPS = getInt();
        data.nInability = getInt();

        // A new floor restarts the count, so floors 1,1,1,2 give nOrder 0,1,2,0.
        if(!mData.ContainsKey(data.nFloor))
        {
            data.nOrder = 0;
            order = 0;
            List<HDStruct.TreasureDungeonMonData> list = new List<HDStruct.TreasureDungeonMonData>();
            list.Add(data);
            mData.Add(data.nFloor, list);
            order++;
        }
        else
        {
            mData[data.nFloor].Add(data);
            order++;
        }
    }
}
