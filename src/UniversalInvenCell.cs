/*
 * Displays one row of the item inventory grid, five slots per row. EnableInit stores the shared
 * item list and turns every slot on. Init, Setting and Refresh then map slot i of row r to list
 * entry r * 5 + i, and either pass that item's index to the slot or clear it.
 */
using UnityEngine;
using System.Collections.Generic;
using DormeBex;
public class UniversalInvenCell : MonoBehaviour
{
    public InventoryObject[] EquipmentObjects;

    public Transform CellTrans;
	public int mCellIndex;
	private List<UniversalObject> vInventoryItemList;

	/// <summary>
	/// Must run before Init, Setting or Refresh, since all three read the stored list.
	/// </summary>
	public void EnableInit(List<UniversalObject> UniversalList)
	{
		vInventoryItemList = UniversalList;

		for(int i = 0; i < EquipmentObjects.Length; i++)
		{
			EquipmentObjects[i].gameObject.SetActive(true);
		}
	}

	public void Init(int CellIndex)
    {
		mCellIndex = CellIndex;

		for (int i = 0; i < EquipmentObjects.Length; i++)
		{
            //새롭게 만들어진 오브젝트이기 때문에 Setting을 하지 않습니다
			if(vInventoryItemList.Count > CellIndex * 5 + i)
			{
                EquipmentObjects[i].InvtoryInit(vInventoryItemList[CellIndex * 5 + i].UniversalIndex);
				
            }
            else
			{
				EquipmentObjects[i].Empty();
			}
				
		}

    }

    public void Setting(int CellIndex)
    {
        mCellIndex = CellIndex;
        
        for(int i = 0; i < EquipmentObjects.Length; i++)
        {
			if (vInventoryItemList.Count > CellIndex * 5 + i)
			{
                EquipmentObjects[i].InventorySetting(vInventoryItemList[CellIndex * 5 + i].UniversalIndex);
            }
            else
            {
                EquipmentObjects[i].Empty();
            }
        }
    }

    /// <summary>
    /// Reuses the row index stored by the last Init or Setting.
    /// </summary>
    public void Refresh()
    {
        for(int i = 0; i < EquipmentObjects.Length; i++)
        {
			if (vInventoryItemList.Count > mCellIndex * 5 + i)
			{
                EquipmentObjects[i].Refresh(vInventoryItemList[mCellIndex * 5 + i].UniversalIndex);
            }
            else
            {
                EquipmentObjects[i].Empty();
            }

        }
    }

    public void Empty()
    {
        for(int i = 0; i < EquipmentObjects.Length; i++)
        {
            EquipmentObjects[i].Empty();
        }
    }

    public void UnSelect()
    {
        for(int i = 0; i < EquipmentObjects.Length; i++)
        {
            // Hides the selection highlight on every slot of the row.
            EquipmentObjects[i].SelectRectSprite.SetActive(false);
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
