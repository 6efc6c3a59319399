/*
 * Shows one row of five inventory slots, where row k covers vInventoryItemList entries k × 5 to k
 * × 5 + 4 and slots past the end of the list are emptied. Init, Setting and Refresh fill the slots
 * the same way but call different InventoryObject methods. Refresh reuses the stored mCellIndex,
 * so Init or Setting has to run first.
 */
using UnityEngine;

public class InventoryCell : MonoBehaviour 
{
    public InventoryObject[] EquipmentObjects;
    public Transform CellTrans;
    public int mCellIndex;
    /// <summary>
    /// Reactivates every slot object without changing its contents.
    /// </summary>
    public void EnableInit()
    {
        for (int i = 0; i < EquipmentObjects.Length; ++i)
        {
            EquipmentObjects[i].gameObject.SetActive(true);
        }
    }
	public void Init(int CellIndex) 
	{
        mCellIndex = CellIndex;
        for (int i = 0; i < EquipmentObjects.Length; ++i)
        {
            // With 12 items, row 2 fills slots 0 and 1 from entries 10 and 11 and empties the
            // rest; the stride of 5 assumes five EquipmentObjects.
            if (DataManager.instance.vInventoryItemList.Count > CellIndex * 5 + i)
            {
                EquipmentObjects[i].InvtoryInit(DataManager.instance.vInventoryItemList[CellIndex * 5 + i].UniversalIndex);
            }
            else
            {
                //비운다.
                EquipmentObjects[i].Empty();
            }
        }
        
	}
    public void Setting(int CellIndex)
    {
        mCellIndex = CellIndex;
        for (int i = 0; i < EquipmentObjects.Length; ++i)
        {
            if (DataManager.instance.vInventoryItemList.Count > CellIndex * 5 + i)
            {
                EquipmentObjects[i].InventorySetting(DataManager.instance.vInventoryItemList[CellIndex * 5 + i].UniversalIndex);
            }
            else
            {
                //비운다.
                EquipmentObjects[i].Empty();
            }
        }

    }
    public void Refresh()
    {
        for (int i = 0; i < EquipmentObjects.Length; ++i)
        {
            if (DataManager.instance.vInventoryItemList.Count > mCellIndex * 5 + i)
            {
                EquipmentObjects[i].Refresh(DataManager.instance.vInventoryItemList[mCellIndex * 5 + i].UniversalIndex);
            }
            else
            {
                //비운다.
                EquipmentObjects[i].Empty();
            }
        }
    }
    public void Empty()
    {
        for (int i = 0; i < EquipmentObjects.Length; ++i)
        {
        //비운다.
            EquipmentObjects[i].Empty();
        }
    }

    void Start()
    {

    }
	

	// Update is called once per frame
	void Update () {
	
	}
}
