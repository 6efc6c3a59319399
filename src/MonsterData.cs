/*
 * Builds a dictionary of monster records keyed by MonsterIndex, filled by readRow and read back by
 * GetData, which throws KeyNotFoundException for an unknown index.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterData : HDDataFile
{
    private Dictionary<int, HDStruct.MonsterInfoData> mData;

    public MonsterData() : base("Monster")
    {
        mData = new Dictionary<int, HDStruct.MonsterInfoData>();
    }

    public HDStruct.MonsterInfoData GetData(int idx)
    {
        return mData[idx];
    }

    protected override void readRow()
    {
        HDStruct.MonsterInfoData data = new HDStruct.MonsterInfoData();
        // The first column is read and dropped so that the following reads line up with
        // MonsterIndex.
        getInt();
        data.MonsterIndex = getInt();
        data.MonsterName = getString();
        data.PrefabName = getString();
        data.PrefabSkinName = getString();
        data.Hp = getInt();
        data.HpLevelPerAcc = getInt();
        data.Def = getInt();
        data.DefLevelPerAcc = getInt();
        data.Dex = getInt();
        data.DexLevelPerAcc = getInt();
        // Only the value 1 marks a healer; 0 or any other number gives false.
        data.isHealer = (getInt() == 1) ? true : false;
        data.Heal = getInt();
        data.HealLevelPerAcc = getInt();
        data.HealSec = getInt();
        data.Exp = getInt();
        data.ExpLevelPerAcc = getInt();
        data.Gold = getInt();
        data.GoldLevelPerAcc = getInt();
        data.attributeType = (HDDefine.AttributeType)getInt();

        mData.Add(data.MonsterIndex, data);
    }
}
