/*
 * Groups village hero rows by dungeon type, each list in read order.
 */
using System.Collections.Generic;

public class VillageHeroData : HDDataFile
{
    private Dictionary<HDDefine.DungeonType, List<HDStruct.VillageHeroInfo>> mData;

    public VillageHeroData() : base("VillageHero")
    {
        mData = new Dictionary<HDDefine.DungeonType, List<HDStruct.VillageHeroInfo>>();
    }

    /// <summary>
    /// order is the position in the type's list, not the nHeroOrder column.
    /// </summary>
    public HDStruct.VillageHeroInfo GetData(HDDefine.DungeonType type, int order)
    {
        return mData[type][order];
    }

    public HDStruct.VillageHeroInfo GetData(int index)
    {
        // Treats a flat index as five heroes per dungeon type: index 7 maps to type 1, position 2.
        // This lines up only when each type's list holds five rows in order.
        return mData[(HDDefine.DungeonType)(index / 5)][index % 5];
    }

    protected override void readRow()
    {
        HDStruct.VillageHeroInfo data = new HDStruct.VillageHeroInfo();
        data.nIndex = getInt();
        data.eDungeonType = (HDDefine.DungeonType)getInt();
        data.nHeroOrder = getInt();
        data.strHeroName = getString();
        data.nAttackValue = getInt();
        data.nCost = getInt();
        data.nCostAcc = getInt();

        if(!mData.ContainsKey(data.eDungeonType))
        {
            List<HDStruct.VillageHeroInfo> list = new List<HDStruct.VillageHeroInfo>();
            list.Add(data);
            mData.Add(data.eDungeonType, list);
        }
        else
        {
            mData[data.eDungeonType].Add(data);
        }
    }
}
