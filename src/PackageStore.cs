/*
 * Groups package rows by nPackageNumber, each group a list in read order, so one package can hold
 * several entries. GetCount counts packages, not rows. GetOriginalData returns the dictionary
 * itself, so a caller's changes show up in later lookups.
 */
using System.Collections.Generic;

public class PackageStore : HDDataFile
{
    private Dictionary<int, List<HDStruct.PackageStoreData>> mData;

    public PackageStore() : base("PackageStore")
    {
        mData = new Dictionary<int, List<HDStruct.PackageStoreData>>();
    }

    public List<HDStruct.PackageStoreData> GetData(int idx)
    {
        return mData[idx];
    }

    public int GetCount()
    {
        return mData.Count;
    }

    public Dictionary<int, List<HDStruct.PackageStoreData>> GetOriginalData()
    {
        return mData;
    }

    protected override void readRow()
    {
        HDStruct.PackageStoreData data = new HDStruct.PackageStoreData();
        // The leading column is skipped; the package number comes next.
        getInt();
        data.nPackageNumber = getInt();
        data.nInNumber = getInt();
        data.nProductType = getInt();
        data.strTitle = getString();
        data.strComment = getString();
        data.nMissionType = getInt();
        data.nMissionCondition = getInt();
        data.nGiveType = getInt();
        data.nGiveValue = getInt();
        // The first row of a package creates its list; later rows with the same number append to
        // it.
        if (mData.ContainsKey(data.nPackageNumber))
        {
            mData[data.nPackageNumber].Add(data);
        }
        else
        {
            List<HDStruct.PackageStoreData> list = new List<HDStruct.PackageStoreData>();
            list.Add(data);
            mData.Add(data.nPackageNumber, list);
        }
    }
}
