using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One rune row of up to five slots. Row n shows list entries n*5 through n*5+4. Init/Next/Prev/
/// Refresh read DataManager's rune inventory (the rune inventory popup), the Mix forms read the
/// candidate list the combination popup passes, the Use forms read the inventory for the rune use
/// popup. Next and Prev rebind the row when the recycling scroll moves it.
/// </summary>
public class RuneInvenCell : MonoBehaviour
{
    public RuneInventoryObject[] RuneObjects;
    public Transform CellTrans;
    public int mCellIndex;

    void Awake()
    {
        if (CellTrans == null)
        {
            CellTrans = transform;
        }
    }

    void Fill(int CellIndex, List<HDStruct.RuneItem> list, RuneInventoryObject.RuneObjectMode mode)
    {
        mCellIndex = CellIndex;
        for (int i = 0; i < RuneObjects.Length; ++i)
        {
            RuneObjects[i].gameObject.SetActive(true);
            RuneObjects[i].mMode = mode;
            if (list != null && list.Count > CellIndex * 5 + i)
            {
                RuneObjects[i].InvtoryInit(list[CellIndex * 5 + i].nUniqueIndex);
            }
            else
            {
                RuneObjects[i].Empty();
            }
        }
    }

    public void Init(int CellIndex)
    {
        Fill(CellIndex, DataManager.instance.vRuneInventoryItemList, RuneInventoryObject.RuneObjectMode.Inventory);
    }

    public void Next(int CellIndex)
    {
        Init(CellIndex);
    }

    public void Prev(int CellIndex)
    {
        Init(CellIndex);
    }

    public void Refresh()
    {
        Init(mCellIndex);
    }

    public void MixInit(int CellIndex, List<HDStruct.RuneItem> list)
    {
        Fill(CellIndex, list, RuneInventoryObject.RuneObjectMode.Mix);
    }

    public void MixNext(int CellIndex, List<HDStruct.RuneItem> list)
    {
        MixInit(CellIndex, list);
    }

    public void MixPrev(int CellIndex, List<HDStruct.RuneItem> list)
    {
        MixInit(CellIndex, list);
    }

    public void MixRefresh(List<HDStruct.RuneItem> list)
    {
        MixInit(mCellIndex, list);
    }

    public void UseInit(int CellIndex)
    {
        Fill(CellIndex, DataManager.instance.vRuneInventoryItemList, RuneInventoryObject.RuneObjectMode.Use);
    }

    public void UseNext(int CellIndex)
    {
        UseInit(CellIndex);
    }

    public void UsePrev(int CellIndex)
    {
        UseInit(CellIndex);
    }
}
