/*
 * Shows the player's items in a recycled, vertically scrolling grid so one can be picked for a
 * slot in the current deck. Setting fills vInventoryItemList from DataManager, sizes and activates
 * the row cells, sorts the list and fills each row. As the content scrolls, UpdatePopup moves rows
 * from one end of the ring to the other, keeping InventoryCellIndex in step with the scroll
 * position. The four Click*Sort methods reorder the shared list, redraw the rows and highlight one
 * sort button. SelectItem writes the chosen item's index into the deck, refreshes an open
 * SelectDeckPopup and closes this popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectItemPopup : DormeBex.PopupBase
{
    public Transform InventoryTrans;
    public UIPanel InventoryPanel;
    public UIScrollView InventoryScrollView;
    public UIGrid InventoryGrid;
    /// <summary>
    /// Row cells used as a ring: the modulo 7 and the seven-row jumps in UpdatePopup treat this as
    /// seven rows, and each row shows five items through EquipmentObjects.
    /// </summary>
    public UniversalInvenCell[] vInventoryCell;
    /// <summary>
    /// Filtered item list shared by Setting, the sorts and the cells, which receive it through
    /// EnableInit; each sort reorders it in place.
    /// </summary>
    private List<UniversalObject> vInventoryItemList;

    public UISprite[] InventorySortButtonsSprite;
    public UIButton[] InventorySortButtons;

    public HDButton CloseButton;

    /// <summary>
    /// Scroll counter for the ring, kept between 2 and sItemInventoryValue; the placed rows cover
    /// row numbers InventoryCellIndex - 2 up to InventoryCellIndex + 4.
    /// </summary>
    private int InventoryCellIndex = 2;
    private int SelectIndex = -1;
    /// <summary>
    /// Direction flag for each sort key; each Click*Sort toggles its flag, with true giving
    /// descending order and false ascending.
    /// </summary>
    private bool LevelSortFlag;
    private bool GradeSortFlag;
    private bool ReinforceFlag;
    private bool AttributeFlag;

    /// <summary>
    /// Upper limit for InventoryCellIndex: 2 plus one step for every five items beyond 35, set in
    /// Setting.
    /// </summary>
    private int sItemInventoryValue = 2;
    private int InvenCellPlusMinus;
    /// <summary>
    /// Scaled cell width and height from InventoryInitialize; y is the row pitch that UpdatePopup
    /// compares the scroll offset against.
    /// </summary>
    private Vector2 InventoryCellSize;

    DataManager DM;

    public HDDefine.SortType mInventorySortType;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        
		m_TweenPosition = GetComponentInChildren<TweenPosition>();
		m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;
        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        DM = DataManager.instance;

        vInventoryItemList = new List<UniversalObject>();

        DeleteDelegate = DeleteMethod;

        if (CloseButton != null)
        {
            CloseButton.NoButtonFlag = true;
        }
    }

    protected override void StartPopup()
    {
    }

    /// <summary>
    /// Popup Enable
    /// </summary>
    protected override void EnablePopup()
    {
        // Puts the clipped inventory panel one depth above the popup panel, with the same sorting
        // order and a render queue ten higher, so the item rows draw over the popup body.
        InventoryPanel.depth = m_Panel.depth + 1;
        InventoryPanel.sortingOrder = m_Panel.sortingOrder;
        InventoryPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
    }

    /// <summary>
    /// Popup Disable
    /// </summary>
    protected override void DisablePopup()
    {
    }

    /// <summary>
    /// Popup Update
    /// </summary>
    protected override void UpdatePopup()
    {
        // 인벤토리 위로 올렸을때
        if ((InventoryTrans.localPosition.y > InventoryCellIndex * InventoryCellSize.y) && (sItemInventoryValue > InventoryCellIndex))
        {
            // Counts the rows the content has moved past the threshold, rounded up; e.g. with a
            // pitch of 165, index 2 and y 400, (400 - 330) / 165 ≈ 0.42 gives 1 row to recycle.
            InvenCellPlusMinus = Mathf.CeilToInt((InventoryTrans.localPosition.y - (InventoryCellIndex * InventoryCellSize.y)) / InventoryCellSize.y);

            for (int i = 0; i < InvenCellPlusMinus; i++)
            {
                // Stops at the last scroll step so the ring never advances past
                // sItemInventoryValue.
                if (sItemInventoryValue == InventoryCellIndex)
                {
                    break;
                }

                // Takes the row at the top of the ring (index - 2) and drops it seven rows lower,
                // where it becomes the new bottom row once the index advances.
                UniversalInvenCell temp = vInventoryCell[(InventoryCellIndex - 2) % 7];

                Vector3 pos = temp.CellTrans.localPosition;
                pos.y -= InventoryCellSize.y * 7;
                temp.CellTrans.localPosition = pos;

                InventoryCellIndex +=1;
                

                // Fills the moved row from the new index offset by Common.DefaultInventoryCount.
                // The five-item loop then shows which items are in use via DM.isUsedInvenItem,
                // skipping empty slots marked -1.
                temp.Init(InventoryCellIndex + Common.DefaultInventoryCount);

                for(int j = 0; j < 5; j++)
                {
                    if(temp.EquipmentObjects[j].mObjectIndex != -1)
                    {
                        temp.EquipmentObjects[j].UsingObject.SetActive(DM.isUsedInvenItem(temp.EquipmentObjects[j].mObjectIndex));
                    }
                }
            }
            // Recomputes the scroll bounds after rows moved and cancels any spring motion started
            // against the old bounds.
            InventoryScrollView.UpdateBounds();
            InventoryScrollView.DisableSpring();

        }
        // 인벤토리 아래로 내렸을때
        else if (InventoryCellIndex > 2)
        {
            // Scrolled back below the row before the current one; the same rounding as above
            // counts the rows to bring back.
            if (InventoryTrans.localPosition.y < (InventoryCellIndex - 1) * InventoryCellSize.y)
            {
                InvenCellPlusMinus = Mathf.CeilToInt((((InventoryCellIndex - 1) * InventoryCellSize.y) - InventoryTrans.localPosition.y) / InventoryCellSize.y);

                for (int i = 0; i < InvenCellPlusMinus; i++)
                {
                    // Index 2 is the top of the list, so no row is moved above it.
                    if (InventoryCellIndex == 2)
                    {
                        break;
                    }

                    // Takes the bottom row of the ring (index + 4) and lifts it seven rows, so
                    // after the index drops by one it sits at row index - 2, which Init then
                    // fills.
                    UniversalInvenCell temp = vInventoryCell[(InventoryCellIndex + 4) % 7];

                    Vector3 pos = temp.CellTrans.localPosition;
                    pos.y += InventoryCellSize.y * 7;
                    temp.CellTrans.localPosition = pos;

                    InventoryCellIndex -= 1;
                   

                    temp.Init(InventoryCellIndex - 2);
                    for (int j = 0; j < 5; j++)
                    {
                        if (temp.EquipmentObjects[j].mObjectIndex != -1)
                        {
                            temp.EquipmentObjects[j].UsingObject.SetActive(DM.isUsedInvenItem(temp.EquipmentObjects[j].mObjectIndex));
                        }
                    }
                }
                InventoryScrollView.UpdateBounds();
                InventoryScrollView.DisableSpring();
            }
        }
    }

    public void Setting(HDDefine.LimitGradeType limit, bool sortFlag = true)
    {
        vInventoryItemList.Clear();
        // In the World deck type only items of grade 5 and up, or legend items, are offered;
        // otherwise every item in DM.vItemList is listed.
        if (DM.mDeckType == HDDefine.DeckType.World)
        {
            for (int i = 0; i < DM.vItemList.Count; i++)
            {
                if (DM.vItemList[i].stat.sGrade.Value >= 5 || DM.vItemList[i].stat.mLegendFlag)
                {
                    vInventoryItemList.Add(DM.vItemList[i]);
                }
            }
        }
        else {
            for (int i = 0; i < DM.vItemList.Count; i++)
            {
                vInventoryItemList.Add(DM.vItemList[i]);
            }
        }

        // e.g. 47 items: 2 + ceil(12 / 5) = 5, so the ring can advance three steps past its start.
        sItemInventoryValue = 2;
        if (vInventoryItemList.Count > 35)
        {
            sItemInventoryValue += Mathf.CeilToInt((vInventoryItemList.Count - 35f) / 5f);
        }

        // The index resets before InventoryInitialize, which also returns the scroll view to its
        // start to match.
        InventoryCellIndex = 2;
        InventoryInitialize();

        // With sortFlag, clearing all flags and then ClickGradeSort's own toggle sorts by grade,
        // highest first; otherwise IneventorySortRefresh reapplies the last sort type and
        // direction.
        if (sortFlag)
        {
			LevelSortFlag  = false;
			GradeSortFlag  = false;
			ReinforceFlag  = false;
			AttributeFlag = false;
            ClickGradeSort();
        }
        else
        {
            IneventorySortRefresh();
        }
        //セルの初期設定
        for (int i = 0; i < vInventoryCell.Length; i++)
        {
            // Only the cells InventoryInitialize activated are filled, each with its own row
            // number.
            if (sItemInventoryValue + invenPlus() > i)
            {
                vInventoryCell[i].Init(i);

                for(int j = 0;j < 5; j++)
                {
                    if(vInventoryCell[i].EquipmentObjects[j].mObjectIndex != -1)
                    {
                        vInventoryCell[i].EquipmentObjects[j].UsingObject.SetActive(DM.isUsedInvenItem(vInventoryCell[i].EquipmentObjects[j].mObjectIndex));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Toggles the current type's flag before calling its Click method, which toggles it back, so
    /// the sort is redone in its existing direction; e.g. GradeSortFlag true stays true and the
    /// list stays grade-descending.
    /// </summary>
    public void IneventorySortRefresh()
    {
        switch (mInventorySortType)
        {
			case HDDefine.SortType.Level:
				LevelSortFlag =   !LevelSortFlag;
				ClickLevelSort();
				break;
			case HDDefine.SortType.Grade:
				GradeSortFlag =   !GradeSortFlag;
				ClickGradeSort();
				break;
			case HDDefine.SortType.Reinforce:
				ReinforceFlag =   !ReinforceFlag;
				ClickReinforceSort();
				break;
			case HDDefine.SortType.Attribute:
				AttributeFlag =   !AttributeFlag;
				ClickAttributeSort();
				break;
        }
    }

    /// <summary>
    /// Extra cells activated beyond sItemInventoryValue: 2 for up to 20 items, 3 plus one per full
    /// five items above 20 up to 35 (30 items gives 5), and 4 above 35. With more than 35 items the
    /// total is at least 7.
    /// </summary>
    private int invenPlus()
    {
        if (vInventoryItemList.Count > 20 && vInventoryItemList.Count <= 35)
        {
            return 3 + (vInventoryItemList.Count - 20) / 5;
        }
        if (vInventoryItemList.Count > 35)
        {
            return 4;
        }
        return 2;
    }

    void InventoryInitialize()
    {
        // Scale factor from a 720-wide layout, using the screen width instead when the screen is
        // narrower than the background; e.g. a 720 background and a 540 screen give 0.75, so cells
        // are 495 by 123.75.
        float ImageWidth = MainBackgroundSprite.width/720.0f;
        if (DM.ScreenSize.x < (float)MainBackgroundSprite.width)
        {
            ImageWidth = DM.ScreenSize.x / 720.0f;
        }
        InventoryCellSize = new Vector2(660 * ImageWidth, 165 * ImageWidth);
        InventoryGrid.cellWidth = InventoryCellSize.x;
        InventoryGrid.cellHeight = InventoryCellSize.y;

        for (int i = 0; i < vInventoryCell.Length; i++)
        {
            // Widget sizes are truncated to whole pixels, while the grid keeps the float pitch.
            vInventoryCell[i].GetComponent<UIWidget>().width = (int)InventoryCellSize.x;
            vInventoryCell[i].GetComponent<UIWidget>().height = (int)InventoryCellSize.y;

            // Active cells receive the shared list; the rest are hidden.
            if (sItemInventoryValue + invenPlus() > i)
            {
                vInventoryCell[i].gameObject.SetActive(true);
                vInventoryCell[i].EnableInit(vInventoryItemList);
            }
            else {
                vInventoryCell[i].gameObject.SetActive(false);
            }
        }
        // Lays out the grid and returns the scroll view to its start, which the reset
        // InventoryCellIndex of 2 depends on.
        InventoryGrid.Reposition();
        InventoryScrollView.ResetPosition();
    }

    /// <summary>
    /// 아이템 선택시
    /// </summary>
    /// <param name="io">Object</param>
    public void SelectItem(GameObject io)
    {
        // Reads the tapped item; an empty slot (-1) is ignored.
        InventoryObject temp = io.GetComponent<InventoryObject>();
        //작으면 None 선택
        if(temp.mObjectIndex == -1)
        {
            return;
        }

        SelectIndex = temp.mObjectIndex;
        // Clears the item from any of the deck's five slots first, so the same item cannot sit in
        // two slots.
        for (int i = 0; i < 5; i++)
        {
            if(DM.vDeckStorage[DM.mDeckType].ItemIndexs[i] == SelectIndex)
            {
                DM.vDeckStorage[DM.mDeckType].ItemIndexs[i] = -1;
            }
        }
        //이어킵기 때문에 객체를 넣기만 한다.
        DM.vDeckStorage[DM.mDeckType].ItemIndexs[DM.mSelectItemOrder] = SelectIndex;

        // Refreshes the deck popup if one is open, then closes this popup.
        SelectDeckPopup res = DormeBex.PopupManager.instance.GetPopup<SelectDeckPopup>(HDDefine.PopupType.SelectDeckPopup);

        if (res != null)
        {
            res.Refresh();
        }
        ClosePopup();
    }

    /// <summary>
    /// 팝업 닫기
    /// </summary>
    public void CloseSelectItemPopup()
    {
        DeleteMethod();
    }

    /// <summary>
    /// 삭제
    /// </summary>
    private void DeleteMethod()
    {
        ClosePopup();
    }

    /// <summary>
    /// Refresh inventory
    /// </summary>
    private void InventoryRefresh()
    {
        // Redraws every active cell after a sort: Refresh, then Init with the row number, then the
        // in-use markers.
        for (int i = 0; i < vInventoryCell.Length; i++)
        {
            //인벤토리 칸수 설정
            if (sItemInventoryValue + invenPlus() > i)
            {
                vInventoryCell[i].Refresh();
                vInventoryCell[i].Init(i);

                for (int j = 0; j < 5; j++)
                {
                    if (vInventoryCell[i].EquipmentObjects[j].mObjectIndex != -1)
                    {
                        vInventoryCell[i].EquipmentObjects[j].UsingObject.SetActive(DM.isUsedInvenItem(vInventoryCell[i].EquipmentObjects[j].mObjectIndex));
                    }
                }
            }
        }
    }

    private void sortButtonChangeImage(int index)
    {
        // Gives button index the selected sprite and the other three the normal one; the Click
        // methods pass 0 for level, 1 for grade, 2 for reinforce and 3 for attribute.
        for (int i = 0; i < 4; i++)
        {
            if (i == index)
            {
                InventorySortButtonsSprite[i].spriteName = "ui_inven_4";
                InventorySortButtons[i].normalSprite = "ui_inven_4";
            }
            else {
                InventorySortButtonsSprite[i].spriteName = "ui_inven_5";
                InventorySortButtons[i].normalSprite = "ui_inven_5";
            }
        }
    }

    public void ClickLevelSort()
    {

        // Each click flips the direction: true puts the highest level first, false the lowest.
        LevelSortFlag = !LevelSortFlag;
        if (LevelSortFlag)
        {
            // Ties on the main key put higher DPS first, in both directions.
            vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if (u1.stat.sLevel.Value > u2.stat.sLevel.Value)
                {
                    return -1;
                }
                if (u1.stat.sLevel.Value < u2.stat.sLevel.Value)
                {
                    return 1;
                }
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                {
                    return 1;
                }
                return 0;
            });
        }
        else {
            vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if (u1.stat.sLevel.Value > u2.stat.sLevel.Value)
                {
                    return 1;
                }
                if (u1.stat.sLevel.Value < u2.stat.sLevel.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                {
                    return 1;
                }
                return 0;
            });
        }

        // Records the type so IneventorySortRefresh can redo this sort, then redraws the rows and
        // highlights button 0.
        mInventorySortType = HDDefine.SortType.Level;
        InventoryRefresh();
        sortButtonChangeImage(0);
    }

    public void ClickGradeSort()
    {
        // Same scheme by grade: true puts the highest grade first, false the lowest, with higher
        // DPS first on ties.
        GradeSortFlag = !GradeSortFlag;
        if (GradeSortFlag)
        {
            vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if (u1.stat.sGrade.Value > u2.stat.sGrade.Value)
                {
                    return -1;
                }
                if (u1.stat.sGrade.Value < u2.stat.sGrade.Value)
                {
                    return 1;
                }
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                {
                    return 1;
                }
                return 0;
            });

        }
        else {
            vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if (u1.stat.sGrade.Value > u2.stat.sGrade.Value)
                {
                    return 1;
                }
                if (u1.stat.sGrade.Value < u2.stat.sGrade.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                {
                    return 1;
                }
                return 0;
            });
        }

        mInventorySortType = HDDefine.SortType.Grade;
        InventoryRefresh();
        sortButtonChangeImage(1);
    }


    public void ClickReinforceSort()
    {
        // Same scheme by reinforcement level, with higher DPS first on ties.
        ReinforceFlag = !ReinforceFlag;
        if (ReinforceFlag)
        {
            vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if (u1.stat.sReinforcement.Value > u2.stat.sReinforcement.Value)
                {
                    return -1;
                }
                if (u1.stat.sReinforcement.Value < u2.stat.sReinforcement.Value)
                {
                    return 1;
                }
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                {
                    return 1;
                }
                return 0;
            });
        }
        else {
            vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {
                if (u1.stat.sReinforcement.Value > u2.stat.sReinforcement.Value)
                {
                    return 1;
                }
                if (u1.stat.sReinforcement.Value < u2.stat.sReinforcement.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                {
                    return 1;
                }
                return 0;
            });
        }

        mInventorySortType = HDDefine.SortType.Reinforce;
        InventoryRefresh();
        sortButtonChangeImage(2);
    }

    public void ClickAttributeSort()
    {
        // Same scheme by mAttributeType, compared directly as an ordered value, with higher DPS
        // first on ties.
        AttributeFlag = !AttributeFlag;
        if (AttributeFlag)
        {
            vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {

                if (u1.stat.mAttributeType > u2.stat.mAttributeType)
                {
                    return -1;
                }
                if (u1.stat.mAttributeType < u2.stat.mAttributeType)
                {
                    return 1;
                }
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                {
                    return 1;
                }
                return 0;
            });
        }
        else {
            vInventoryItemList.Sort((UniversalObject u1, UniversalObject u2) =>
            {

                if (u1.stat.mAttributeType > u2.stat.mAttributeType)
                {
                    return 1;
                }
                if (u1.stat.mAttributeType < u2.stat.mAttributeType)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
                {
                    return -1;
                }
                if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
                {
                    return 1;
                }
                return 0;
            });
        }

        mInventorySortType = HDDefine.SortType.Attribute;
        InventoryRefresh();
        sortButtonChangeImage(3);
    }
}
