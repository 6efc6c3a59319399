using System.Collections.Generic;

/// <summary>
/// Loads the "DragonRaid" sheet: the raid dragon of each difficulty and dragon skill.
/// </summary>
public class DragonRaidData : HDDataFile
{
    private Dictionary<HDDefine.WorldMapDifficultyType, Dictionary<HDDefine.DragonSkillType, HDStruct.DragonRaidMonData>> mData;

    public DragonRaidData() : base("DragonRaid")
    {
        mData = new Dictionary<HDDefine.WorldMapDifficultyType, Dictionary<HDDefine.DragonSkillType, HDStruct.DragonRaidMonData>>();
    }

    public HDStruct.DragonRaidMonData GetData(HDDefine.WorldMapDifficultyType dType, HDDefine.DragonSkillType skillType)
    {
        // Throws KeyNotFoundException when the sheet had no row for this difficulty and skill.
        return mData[dType][skillType];
    }

    protected override void readRow()
    {
        HDStruct.DragonRaidMonData data = new HDStruct.DragonRaidMonData();
        data.nIndex = getInt();
        data.eDifficulty = (HDDefine.WorldMapDifficultyType)getInt();
        data.eDragonSkillType = (HDDefine.DragonSkillType)getInt();
        data.MonsterIndex.Min = getInt();
        data.MonsterIndex.Max = getInt();
        data.nMonsterLevel = getInt();
        data.bisBoss = getInt() == 1;
        data.nLimitTime = getInt();

        if (!mData.ContainsKey(data.eDifficulty))
            mData.Add(data.eDifficulty, new Dictionary<HDDefine.DragonSkillType, HDStruct.DragonRaidMonData>());
        // nOrder is the row's position within its difficulty, in sheet order, so it is taken
        // before the Add: the first row read for a difficulty gets 0.
        data.nOrder = mData[data.eDifficulty].Count;
        // Dictionary.Add throws on a second row with the same difficulty and dragon skill.
        mData[data.eDifficulty].Add(data.eDragonSkillType, data);
    }
}
