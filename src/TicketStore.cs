/*
 * Stores ticket store rows keyed by the leading id column, which is kept only as the dictionary
 * key and not on the record.
 */
using System.Collections.Generic;

public class TicketStore : HDDataFile
{
    private Dictionary<int, HDStruct.ItemStoreData> mData;

    public TicketStore() : base("TicketStore")
    {
        mData = new Dictionary<int, HDStruct.ItemStoreData>();
    }

    public HDStruct.ItemStoreData GetData(int idx)
    {
        return mData[idx];
    }

    /// <summary>
    /// Looks up keys 0 through Count-1 in turn and returns the first entry whose nProductType
    /// matches, else the entry at key 0. A key missing from that range throws KeyNotFoundException.
    /// </summary>
    public HDStruct.ItemStoreData GetDataToProduct(int ProductType)
    {
		for(int i = 0; i < mData.Count; i++)
		{
			if(mData[i].nProductType == ProductType)
				return mData[i];
		}
		return mData[0];
    }

    public int GetCount()
    {
        return mData.Count;
    }

    protected override void readRow()
    {
        HDStruct.ItemStoreData data = new HDStruct.ItemStoreData();
        int id = getInt();
        data.nProductType = getInt();
        data.strTitle = getString();
        data.strComment = getString();
        data.nPaymentType = getInt();
        data.nCost = getInt();
        data.nGiveValue = getInt();

        mData.Add(id, data);
    }
}
