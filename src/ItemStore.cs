using System.Collections.Generic;

/// <summary>
/// Loads the "ItemStore" sheet (the shop's item goods), keyed by the first column; same columns as
/// TicketStore.
/// </summary>
public class ItemStore : HDDataFile
{
    private Dictionary<int, HDStruct.ItemStoreData> mData;

    public ItemStore() : base("ItemStore")
    {
        mData = new Dictionary<int, HDStruct.ItemStoreData>();
    }

    public HDStruct.ItemStoreData GetData(int idx)
    {
        return mData[idx];
    }

    /// <summary>
    /// The first row of that product type, or id 0 when none matches.
    /// </summary>
    public HDStruct.ItemStoreData GetDataToProduct(int ProductType)
    {
        foreach (KeyValuePair<int, HDStruct.ItemStoreData> pair in mData)
        {
            if (pair.Value.nProductType == ProductType)
                return pair.Value;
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
