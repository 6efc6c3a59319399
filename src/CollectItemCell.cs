/*
 * Groups one row of CollectItemObject slots in the collection list and maps the row index to item
 * indices. Init and Setting do the same work, and Refresh re-reads the items. Empty clears the
 * slots' contents and UnSelect clears their selection highlight.
 */
using UnityEngine;

public class CollectItemCell : MonoBehaviour
{
    public CollectItemObject[] CollectObjects;
    public Transform CellTrans;


    public int mCellIndex;

    public void Init(int CellIndex)
    {
        mCellIndex = CellIndex;
        for (int i = 0; i < CollectObjects.Length; ++i)
        {
            // The stride is 5 whatever the array length, so row 2, slot 3 maps to item 13.
            CollectObjects[i].ObjectInit((CellIndex * 5) + i);
        }
    }

    public void Setting(int CellIndex)
    {
        mCellIndex = CellIndex;
        for (int i = 0; i < CollectObjects.Length; ++i)
        {
            CollectObjects[i].ObjectInit((CellIndex * 5) + i);
        }
    }

    public void Refresh()
    {
        for (int i = 0; i < CollectObjects.Length; ++i)
        {
            CollectObjects[i].Refresh((mCellIndex * 5) + i);
        }
    }

    public void Empty()
    {
        for (int i = 0; i < CollectObjects.Length; ++i)
        {
            CollectObjects[i].Empty();
        }
    }

    public void UnSelect()
    {
        for (int i = 0; i < CollectObjects.Length; ++i)
        {
            CollectObjects[i].SelectRectSprite.SetActive(false);
        }
    }

    void Start()
    {
    }
    
    void Update()
    {
    }
}
