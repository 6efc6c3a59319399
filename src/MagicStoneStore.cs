/*
 * Reads one store record per readRow call, taking int and string columns in a fixed order, and
 * keys it by its nIndex column for GetData.
 */
using System.Collections.Generic;

public class MagicStoneStore : HDDataFile
{
    private Dictionary<int, HDStruct.MagicStoneStoreData> mData;

    public MagicStoneStore() : base("MagicStoneStore")
    {
        mData = new Dictionary<int, HDStruct.MagicStoneStoreData>();
    }

    public HDStruct.MagicStoneStoreData GetData(int idx)
    {
        return mData[idx];
    }

    protected override void readRow()
    {
        HDStruct.MagicStoneStoreData data = new HDStruct.MagicStoneStoreData();
        data.nIndex = getInt();
        data.strTitle = getString();
        data.strComment = getString();
        data.nGiveType = getInt();
        data.nGivedDay = getInt();
        data.nGiveValue = getInt();

        // Dictionary.Add throws on a repeated nIndex, so each index must appear once.
        mData.Add(data.nIndex, data);
    }
}
