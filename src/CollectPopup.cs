/*
 * Shows the weapons of one grade in a scrolling list that reuses eight row cells. Setting or a
 * grade button loads the weapon list, resets the scroll counters and calls CollectInitialize,
 * which sizes the grid to the screen and initializes the cells with rows 0 to 7. UpdatePopup then
 * watches the scroll position each frame and moves cells from one end of the list to the other,
 * re-initializing each with its new row. LateUpdatePopup keeps the gold and cash labels current
 * while this popup is on top, and tapping a cell opens a LegendForgeItemPopup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectPopup : DormeBex.PopupBase
{
    public HDLabel GoldLabel;
    public HDLabel CashLabel;

    public Transform CollectPopupTrans;
    public UIPanel CollectPopupPanel;

    public UIScrollView CollectPopupScrollView;

    public UIGrid CollectItemGrid;
    public CollectItemCell[] vCollectItemCell;
    public List<HDStruct.WeaponInfo> vCollectItemList;
    public UIToggle Grade1ToggleObject;

    /// <summary>
    /// Next row boundary to check. It starts at 2 and grows by one for each cell moved from top to
    /// bottom; the cell at (index - 2) % 8 is the one holding the topmost row.
    /// </summary>
    int CollectItemCellIndex = 2;
    int InvenCellPlusMinus;
    /// <summary>
    /// Upper limit for CollectItemCellIndex, computed from the item count in Setting and
    /// GradeButtonProcess.
    /// </summary>
    int sItemInventoryValue = 2;
    Vector2 CollectItemCellSize;

    DataManager DM;

    long mInventoryGold;
    long mInventoryCash;
    
    public HDButton CloseButton;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();//배경전체
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        DM = DataManager.instance;

        if (CloseButton != null)
        {
            CloseButton.NoButtonFlag = true;
        }
    }

    protected override void StartPopup()
    {
    }

    protected override void EnablePopup()
    {
        // The list's panel sits one depth and ten render-queue slots above the popup's own panel,
        // so its clipped content draws over the popup background.
        CollectPopupPanel.depth = m_Panel.depth + 1;
        CollectPopupPanel.sortingOrder = m_Panel.sortingOrder;
        CollectPopupPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup()
    {
        // Scrolling down: once the content has moved past CollectItemCellIndex rows and the limit
        // allows it, top cells are moved to the bottom.
        if (CollectPopupTrans.localPosition.y > CollectItemCellIndex * CollectItemCellSize.y && sItemInventoryValue > CollectItemCellIndex)
        {
            // Number of row boundaries crossed this frame. With row height 165, index 2 and y 700,
            // (700 - 330) / 165 is about 2.24, rounded up to 3 moves, each still stopped by the
            // limit check.
            InvenCellPlusMinus = Mathf.CeilToInt((CollectPopupTrans.localPosition.y - CollectItemCellIndex * CollectItemCellSize.y) / CollectItemCellSize.y);

            for (int i = 0; i < InvenCellPlusMinus; ++i)
            {
                if (sItemInventoryValue == CollectItemCellIndex)
                {
                    break;
                }

                // Traced from the start: index 2 takes cell 0, moves it eight rows down and, with
                // the index now 3, shows row 8 in it.
                var cellObj = vCollectItemCell[(CollectItemCellIndex - 2) % 8];
                var cellPos = cellObj.CellTrans.localPosition;
                cellPos.y -= CollectItemCellSize.y * 8;
                cellObj.CellTrans.localPosition = cellPos;
                CollectItemCellIndex += 1;
                cellObj.Init(CollectItemCellIndex + 5);
            }

            // Bounds are recomputed after cells move, and the spring is stopped so the scroll view
            // does not pull the content back.
            CollectPopupScrollView.UpdateBounds();
            CollectPopupScrollView.DisableSpring();
        }
        else if (CollectItemCellIndex > 2)
        {
            // Scrolling up uses a one-row margin: the content has to drop below index - 1 rows
            // before the bottom cell is brought back.
            if (CollectPopupTrans.localPosition.y < ((CollectItemCellIndex - 1) * CollectItemCellSize.y))
            {
                InvenCellPlusMinus = Mathf.CeilToInt((((CollectItemCellIndex - 1) * CollectItemCellSize.y) - CollectPopupTrans.localPosition.y) / CollectItemCellSize.y);

                for (int i = 0; i < InvenCellPlusMinus; ++i)
                {
                    if (CollectItemCellIndex == 2)
                    {
                        break;
                    }

                    // (index + 5) % 8 is the cell holding the bottom row; from index 3 that is
                    // cell 0, which moves back up and shows row 0 again as the index returns to 2.
                    var cellObj = vCollectItemCell[(CollectItemCellIndex + 5) % 8];
                    var cellPos = cellObj.CellTrans.localPosition;
                    cellPos.y += CollectItemCellSize.y * 8;
                    cellObj.CellTrans.localPosition = cellPos;
                    CollectItemCellIndex -= 1;
                    cellObj.Init(CollectItemCellIndex - 2);
                }

                CollectPopupScrollView.UpdateBounds();
                CollectPopupScrollView.DisableSpring();
            }
        }
    }

    protected override void LateUpdatePopup()
    {
        // Labels refresh only while this popup is topmost and only when a value has changed since
        // the last write, so formatting doesn't run every frame.
        if (DormeBex.PopupManager.instance.GetTopDepthPopupType() == ePopupType)
        {
            if (mInventoryGold != DM.sGold.Value)
            {
                GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
                mInventoryGold = DM.sGold.Value;
            }

            if (mInventoryCash != DM.sCash.Value)
            {
                CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
                mInventoryCash = DM.sCash.Value;
            }
        }
    }

    public void Setting()
    {
        GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
        CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);

        // Setting always opens on the first grade, with its toggle turned on.
        Grade1ToggleObject.Set(true, true);
        vCollectItemList = DM.mWeaponData.GetWeaponGradeData(HDDefine.Grade.Star1);
        // Rows hold five items, so the last row is (Count - 1) / 5; subtracting 5 gives the index
        // at which Init(index + 5) reaches that row. With 50 items, 49 / 5 = 9, the limit is 4,
        // and the last row shown is 9.
        sItemInventoryValue = (vCollectItemList.Count - 1) / 5 - 5;

        CollectItemCellIndex = 2;
        InvenCellPlusMinus = 0;

        CollectInitialize();
    }

    void CollectInitialize()
    {
        // Cell size scales a 720-wide layout to the background width, or to the screen width when
        // the screen is narrower. A 1080-wide background on a 720-wide screen gives factor 1 and
        // cells of 660 by 165.
        float wScreenWidth = MainBackgroundSprite.width / 720f;

        if (DM.ScreenSize.x < MainBackgroundSprite.width)
        {
            wScreenWidth = DM.ScreenSize.x / 720f;
        }

        CollectItemCellSize = new Vector2(660f * wScreenWidth, 165f * wScreenWidth);

        CollectItemGrid.cellWidth = CollectItemCellSize.x;
        CollectItemGrid.cellHeight = CollectItemCellSize.y;

        for (int i = 0; i < vCollectItemCell.Length; ++i)
        {
            // Widgets take the size truncated to int, while the grid keeps the float size.
            vCollectItemCell[i].GetComponent<UIWidget>().width = (int)CollectItemCellSize.x;
            vCollectItemCell[i].GetComponent<UIWidget>().height = (int)CollectItemCellSize.y;
        }

        CollectItemGrid.Reposition();
        // ResetPosition returns the list to its top, which matches the counters reset to 2 and 0
        // just before this call.
        CollectPopupScrollView.ResetPosition();

        // The pool has to hold at least eight cells; the modulo 8 in UpdatePopup depends on this
        // count.
        for (int i = 0; i < 8; ++i)
            vCollectItemCell[i].Init(i);
    }

	void InventoryRefresh()
	{
        for (int i = 0; i < 7; ++i)
        {
            vCollectItemCell[i].Refresh();
        }
	}

    public void SelectItem(GameObject io)
    {
        // The tapped object must carry a LegendForgeObject; its mObjectIndex selects the item the
        // new popup shows.
        var cell = io.GetComponent<LegendForgeObject>();
        LegendForgeItemPopup wLegendForgeItemPopup = DormeBex.PopupManager.instance.CreatePopup<LegendForgeItemPopup>(HDDefine.PopupType.LegendForgeItemPopup);
        wLegendForgeItemPopup.Setting(cell.mObjectIndex);
    }

    void GradeButtonProcess(int index)
    {
        // Button n passes n - 1, cast straight to Grade, so the enum's integer values have to
        // follow the button order.
        vCollectItemList = DataManager.instance.mWeaponData.GetWeaponGradeData((HDDefine.Grade)index);
        sItemInventoryValue = (vCollectItemList.Count - 1) / 5 - 5;

        CollectItemCellIndex = 2;
        InvenCellPlusMinus = 0;

        CollectInitialize();
    }

	public void ClickGradeButton1()
	{
		GradeButtonProcess(0);
	}
	
    public void ClickGradeButton2()
    {
        GradeButtonProcess(1);
    }

    public void ClickGradeButton3()
    {
        GradeButtonProcess(2);
    }

    public void ClickGradeButton4()
    {
        GradeButtonProcess(3);
    }

	public void ClickGradeButton5()
	{
		GradeButtonProcess(4);
	}

    public void ClickGradeButton6()
    {
		GradeButtonProcess(5);
    }

    public void ClickGradeButton7()
    {
        GradeButtonProcess(6);
    }
}
