using UnityEngine;
using DormeBex;
using HDDefine;

/// <summary>
/// The legend forge: every legend weapon of the forge list in rows of four (LegendItemCell), the
/// locked ones marked by their LegendForgeObject. Tapping a weapon (SelectItem) opens its forge
/// page, LegendForgeItemPopup.
/// </summary>
public class LegendForgePopup : PopupBase
{
    public HDLabel GoldLabel;
    public HDLabel CashLabel;

    public UIPanel mScrollPanel;
    public UIScrollView mScrollView;
    public UIGrid mScrollGrid;
    public LegendItemCell[] vLegendItemCell;
    public HDButton CloseButton;

    private Vector2 mCellSize;
    private long mInventoryGold = -1;
    private long mInventoryCash = -1;
    private DataManager DM;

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
        SetAppearAnimationType(PopupAnimationType.Scale2);

        DM = DataManager.instance;
        DeleteDelegate = DeleteMethod;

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
        // The scroll panel is drawn above this popup: one depth higher, the same sorting order,
        // and a render queue 10 higher.
        mScrollPanel.depth = m_Panel.depth + 1;
        mScrollPanel.sortingOrder = m_Panel.sortingOrder;
        mScrollPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup()
    {
    }

    protected override void LateUpdatePopup()
    {
        // The labels follow gold and cash only while this popup is on top. The cached -1 values
        // force the first comparison to rewrite them.
        if (PopupManager.instance.GetTopDepthPopupType() == ePopupType)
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
        if (DM == null)
        {
            DM = DataManager.instance;
        }
        GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
        CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);

        // Cells scale from a 720-wide reference, as the other lists do.
        float scale = MainBackgroundSprite.width / 720f;
        // On a screen narrower than the background, the scale comes from the screen width. For
        // example, a width of 540 gives 0.75, cells of 495 × 123.75, and widgets of 495 × 123
        // after truncation.
        if (DM.ScreenSize.x < MainBackgroundSprite.width)
        {
            scale = DM.ScreenSize.x / 720f;
        }
        mCellSize = new Vector2(660f * scale, 165f * scale);
        mScrollGrid.cellWidth = mCellSize.x;
        mScrollGrid.cellHeight = mCellSize.y;

        // Four weapons a row: 10 forge entries need 3 rows.
        int rows = Mathf.CeilToInt(DM.mLegendForgeInfoList.Count / 4f);
        for (int i = 0; i < vLegendItemCell.Length; i++)
        {
            vLegendItemCell[i].GetComponent<UIWidget>().width = (int)mCellSize.x;
            vLegendItemCell[i].GetComponent<UIWidget>().height = (int)mCellSize.y;
            // Each active cell is set up by its row number. Cells past the needed rows are hidden.
            if (i < rows)
            {
                vLegendItemCell[i].gameObject.SetActive(true);
                vLegendItemCell[i].Init(i);
            }
            else
            {
                vLegendItemCell[i].gameObject.SetActive(false);
            }
        }

        mScrollGrid.Reposition();
        mScrollView.ResetPosition();
    }

    public void Refresh()
    {
        for (int i = 0; i < vLegendItemCell.Length; i++)
        {
            // Only the active rows are refreshed.
            if (vLegendItemCell[i].gameObject.activeSelf)
            {
                vLegendItemCell[i].Refresh();
            }
        }
    }

    public void SelectItem(GameObject io)
    {
        LegendForgeObject forgeObject = io.GetComponent<LegendForgeObject>();
        // Slots without a forge entry (index -1) are ignored.
        if (forgeObject == null || forgeObject.mObjectIndex == -1)
        {
            return;
        }
        LegendForgeItemPopup popup = PopupManager.instance.CreatePopup<LegendForgeItemPopup>(PopupType.LegendForgeItemPopup);
        popup.Setting(forgeObject.mObjectIndex);
    }

    public void ClickClose()
    {
        ClosePopup();
    }

    private void DeleteMethod()
    {
        ClosePopup();
    }
}
