/*
 * Lays out one row of legend forge objects and gives each the slot index CellIndex * 4 + i, so
 * cell 2 with four objects covers slots 8 to 11. Init and Setting both initialise the row this
 * way. Refresh reloads every object at the stored row index, Empty clears them all and UnSelect
 * hides each selection frame.
 */
using UnityEngine;

public class LegendItemCell : MonoBehaviour
{
    public LegendForgeObject[] LegendObjects;
    public Transform CellTrans;

    public int mCellIndex;

    public void Init(int CellIndex)
    {
        mCellIndex = CellIndex;

        for (int i = 0; i < LegendObjects.Length; i++)
        {
            LegendObjects[i].ObjectInit(CellIndex * 4 + i);
        }
    }

    public void Setting(int CellIndex)
    {
        mCellIndex = CellIndex;

        for (int i = 0; i < LegendObjects.Length; i++)
        {
            LegendObjects[i].ObjectInit(CellIndex * 4 + i);
        }
    }

    public void Refresh()
    {
        for (int i = 0; i < LegendObjects.Length; i++)
        {
            // Passing the index explicitly reloads each object's forge data as well as its weapon.
            LegendObjects[i].Refresh(mCellIndex * 4 + i);
        }
    }

    public void Empty()
    {
        for (int i = 0; i < LegendObjects.Length; i++)
        {
            LegendObjects[i].Empty();
        }
    }

    public void UnSelect()
    {
        for (int i = 0; i < LegendObjects.Length; i++)
        {
            LegendObjects[i].SelectRectSprite.SetActive(false);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
