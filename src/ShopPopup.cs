/*
 * Runs a five-tab shop popup (magic stone, gamble, item, ticket and package) built on NGUI
 * widgets, and reads and changes player state through DataManager.instance, which is cached in DM.
 * InitializePopup must run before Setting, because Setting uses DM. Setting sizes each tab's grid
 * from the background width, builds the package list and then picks the starting tab. Each frame,
 * UpdatePopup recycles the fixed pools of item, ticket and package cells as their scroll views
 * move, and LateUpdatePopup refreshes the currency labels. Some purchases resolve locally at once;
 * others pre-roll the reward, lock touch input and send a request, and grant and charge only in
 * the matching callback, which branches on the server's result code.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ShopPopup : DormeBex.PopupBase
{
    public HDLabel GoldLabel;
    public HDLabel CashLabel;
    public UIPanel MagicStonePanel;
    public UIScrollView MagicStoneScrollView;
    public UIGrid MagicStoneGrid;
    /// <summary>
    /// Magic stone offer cells. MagicStoneInitialize shows the first two only while
    /// DM.vMagicStoneBuyCountList holds zero at their index.
    /// </summary>
    public MagicStoneCell[] vMagicStoneCell;
    public UIScrollView GambleScrollView;
    public UIPanel GamblePanel;
    public UIGrid GambleGrid;
    public UIWidget[] vGambleCell;
    public Transform ItemTrans;
    public UIScrollView ItemScrollView;
    public UIPanel ItemPanel;
    public UIGrid ItemGrid;
    /// <summary>
    /// Pool of recycled item cells. UpdatePopup indexes it modulo 8 and moves cells by eight rows,
    /// so it must hold exactly the eight cells the layout expects.
    /// </summary>
    public ItemCell[] vItemCell;
    public Transform TicketTrans;
    public UIScrollView TicketScrollView;
    public UIPanel TicketPanel;
    public UIGrid TicketGrid;
    /// <summary>
    /// Pool of recycled ticket cells, handled the same way as vItemCell: modulo 8, moved eight rows
    /// at a time.
    /// </summary>
    public TicketItemCell[] vTicketCell;
    private Vector2 TicketCellSize;
    /// <summary>
    /// Number of rows the ticket content crossed in the current frame. UpdatePopup recomputes it
    /// and ClickTicket resets it.
    /// </summary>
    private int TicketCellPlusMinus;
    public Transform PackageTrans;
    public UIPanel PackagePanel;
    public UIScrollView PackageScrollView;
    public UIGrid PackageGrid;
    /// <summary>
    /// Pool of recycled package cells. Unlike the item and ticket pools, UpdatePopup indexes it
    /// modulo 6 and moves cells six rows at a time.
    /// </summary>
    public PackageCell[] vPackageCell;
    private Vector2 PackageCellSize;
    private int PackageCellPlusMinus;
    private Vector2 ItemCellSize;
    /// <summary>
    /// Rows the item content crossed this frame. It is the item counterpart of TicketCellPlusMinus.
    /// </summary>
    private int CellPlusMinus;
    public UIToggle Grade1ToggleObject;
    public UIToggle PackageTogleObject;
    public HDLabel mKeepCountLabel;
    /// <summary>
    /// Per-star define gamble controls. The refresh loops index 0 to 5, so each of these arrays
    /// needs at least six entries.
    /// </summary>
    public GameObject[] DefineGambleFreeButton;
    public HDLabel[] DefineGambleStarLabel;
    public HDLabel[] DefineGambleFreeCountLabel;
    public GameObject[] FreeGambleDefineNotiSprites;
    public GameObject NormalGambleBuyButton;
    public GameObject NormalGambleFreeButton;
    public HDLabel NormalGambleFreeCountLabel;
    public GameObject BestGambleBuyButton;
    public GameObject BestGambleFreeButton;
    public HDLabel BestGambleFreeCountLabel;
    /// <summary>
    /// Price labels, filled once in InitializePopup from Common.GambleCost at the same index.
    /// </summary>
    public HDLabel[] GambleItemLabels;
    /// <summary>
    /// Tab toggles. The UpdatePopup switch maps index 0 to MagicStone, 1 to Gamble, 2 to Item and 3
    /// to Package.
    /// </summary>
    public UIToggle[] ShopToggles;
    /// <summary>
    /// Parent that magic stone offers are moved under once bought, which takes them out of
    /// MagicStoneGrid's layout.
    /// </summary>
    public Transform BackupMagicStoneCellParent;
    public GameObject[] GamblePercentButtons;
    public GameObject GambleNotiSprite;
    private Vector2 MagicStoneCellSize;
    private Vector2 GambleCellSize;
    private DataManager DM;
    /// <summary>
    /// Gold value last written to GoldLabel. LateUpdatePopup reformats the label only when DM.sGold
    /// differs from it.
    /// </summary>
    private long mInventoryGold;
    private long mInventoryCash;
    /// <summary>
    /// Active tab. UpdatePopup uses it to choose which pool to recycle and which toggle to keep on.
    /// </summary>
    private HDDefine.StoreTab mStoreTab;
    /// <summary>
    /// Type of the current or last gamble. GambleCallback switches on it to decide which currency
    /// or ticket to consume after the server accepts.
    /// </summary>
    private HDDefine.ItemGambleType mItemGambleType;
    /// <summary>
    /// Package entries shown in the package tab, keyed 0..n-1 in insertion order. PackageInitialize
    /// rebuilds it, and package cells receive an index into it.
    /// </summary>
    public Dictionary<int, List<HDStruct.PackageStoreData>> vPackageDataList;
    public HDButton CloseButton;
    public GameObject Probability1;
    public GameObject Probability2;
    public HDLabel[] mHammerCommentLabels;
    public HDLabel[] mHammerCountLabels;
    public GameObject[] mHammerNotiSprites;
    /// <summary>
    /// Cost captured when a server-checked gamble is requested, so the callback charges and reports
    /// that same amount.
    /// </summary>
    private SecValueInt32 useCost;
    public GameObject[] mRuneBuyButtons;
    public GameObject[] mRuneFreeButtons;
    public HDLabel[] mRuneCountLabels;
    public GameObject[] mRuneNotiSprites;
    /// <summary>
    /// Rune rolled before a best-rune request. It is added to the inventory only if the server
    /// answers with result 0.
    /// </summary>
    private HDStruct.RuneItem mNowRuneObject;
    public GameObject NextDayLabelObject;
    /// <summary>
    /// Item rolled before a single server-checked gamble. GambleCallback adds it on result 0.
    /// </summary>
    private UniversalObject mNowGambleUO;
    /// <summary>
    /// Counts how often the block popup's confirm opened the VOC popup. BlockYes allows only one
    /// per popup instance.
    /// </summary>
    private int vocCount;
    /// <summary>
    /// Scroll anchor for the ticket pool. While it is n, the eight cells show entries n-2 through
    /// n+5. It starts at 2, the top of the list.
    /// </summary>
    private int TicketCellIndex = 2;
    /// <summary>
    /// Scroll anchor for the package pool. While it is n, the six cells show entries n-2 through
    /// n+3.
    /// </summary>
    private int PackageCellIndex = 2;
    /// <summary>
    /// Scroll anchor for the item pool. While it is n, the eight cells show entries n-2 through
    /// n+5.
    /// </summary>
    private int ItemCellIndex = 2;
    /// <summary>
    /// Highest value ItemCellIndex may reach. ClickItem sets it to the item count minus 6, so the
    /// last window ends on the last item: with 20 items the cap is 14 and the window shows items
    /// 12..19.
    /// </summary>
    private int sItemInventoryValue = 2;
    /// <summary>
    /// Cap for PackageCellIndex. ClickPackage sets it to the package count minus 4, so the final
    /// six-cell window ends on the last package.
    /// </summary>
    private int sPackageInventoryValue = 2;
    /// <summary>
    /// Cap for TicketCellIndex. ClickTicket sets it to the ticket count minus 6.
    /// </summary>
    private int sTicketInventoryValue = 2;

    protected override void InitializePopup()
    {
        // Caches the popup's own tweens, panel and background object for the PopupBase animation
        // code.
        m_MeObject = gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;
        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);
        // DM must be assigned here, because every other method reads it.
        DM = DataManager.instance;
        // Assumes Common.GambleCost has at least as many entries as GambleItemLabels.
        for (int i = 0; i < GambleItemLabels.Length; i++)
        {
            GambleItemLabels[i].ForceText(string.Format(Common.numberFormat, Common.GambleCost[i]));
        }
        vPackageDataList = new Dictionary<int, List<HDStruct.PackageStoreData>>();
        if (CloseButton != null)
        {
            CloseButton.NoButtonFlag = true;
        }
        // Routes the base class's close path through DeleteMethod, so main tab badges are
        // rechecked whenever the popup closes.
        DeleteDelegate = new DormeBex.PopupBase.CloseDelegate(DeleteMethod);
        // Created up front because every server-checked gamble writes useCost.Value before sending
        // its request.
        useCost = new SecValueInt32();
    }

    protected override void StartPopup()
    {
    }

    protected override void EnablePopup()
    {
        // Each scroll panel takes depth one above the popup, the same sorting order, and a
        // starting render queue 10 higher, so its clipped content draws over the popup's own
        // widgets.
        MagicStonePanel.depth = m_Panel.depth + 1;
        MagicStonePanel.sortingOrder = m_Panel.sortingOrder;
        MagicStonePanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
        GamblePanel.depth = m_Panel.depth + 1;
        GamblePanel.sortingOrder = m_Panel.sortingOrder;
        GamblePanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
        ItemPanel.depth = m_Panel.depth + 1;
        ItemPanel.sortingOrder = m_Panel.sortingOrder;
        ItemPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
        TicketPanel.depth = m_Panel.depth + 1;
        TicketPanel.sortingOrder = m_Panel.sortingOrder;
        TicketPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
        PackagePanel.depth = m_Panel.depth + 1;
        PackagePanel.sortingOrder = m_Panel.sortingOrder;
        PackagePanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup()
    {
        // Virtual scrolling: a small pool of cells stands in for a long list. When the content
        // passes a row boundary, the cell that scrolled off one edge is moved a whole pool height
        // to the other edge and re-initialised with the next data index, and the anchor index
        // moves by one.
        if (mStoreTab == HDDefine.StoreTab.Item)
        {
            // Scrolls forward when the content has moved past the anchor row and items remain. The
            // trigger is y > n*h, while the backward branch fires only below (n-1)*h; the one-row
            // gap between them keeps a cell from bouncing between the edges.
            if (ItemTrans.localPosition.y > ItemCellIndex * ItemCellSize.y && sItemInventoryValue > ItemCellIndex)
            {
                // Rows to advance in one frame. Example: h = 185, n = 2, y = 600 gives ceil((600 -
                // 370) / 185) = 2 cells to move.
                CellPlusMinus = Mathf.CeilToInt((ItemTrans.localPosition.y - ItemCellIndex * ItemCellSize.y) / ItemCellSize.y);
                for (int i = 0; i < CellPlusMinus; i++)
                {
                    // Stops early once the cap from ClickItem is reached, so a fast fling cannot
                    // run past the last item.
                    if (sItemInventoryValue == ItemCellIndex)
                    {
                        break;
                    }
                    // (n-2) % 8 is the cell currently showing the topmost item n-2. Example: at n
                    // = 2 that is cell 0, which shows item 0.
                    ItemCell cell = vItemCell[(ItemCellIndex - 2) % 8];
                    Vector3 position = cell.CellTrans.localPosition;
                    // Moves the cell down by the pool height of eight rows, which places it
                    // directly below the current bottom cell.
                    position.y = position.y - ItemCellSize.y * 8f;
                    cell.CellTrans.localPosition = position;
                    ItemCellIndex++;
                    // After the increment, n+5 is the new bottom item. From n = 2, cell 0 goes to
                    // n = 3 and shows item 8, following items 0..7.
                    cell.Init(ItemCellIndex + 5);
                }
                ItemScrollView.UpdateBounds();
                ItemScrollView.DisableSpring();
            }
            else if (ItemCellIndex > 2)
            {
                // Scrolls backward once the content is above the row before the anchor.
                if (ItemTrans.localPosition.y < (ItemCellIndex - 1) * ItemCellSize.y)
                {
                    CellPlusMinus = Mathf.CeilToInt(((ItemCellIndex - 1) * ItemCellSize.y - ItemTrans.localPosition.y) / ItemCellSize.y);
                    for (int i = 0; i < CellPlusMinus; i++)
                    {
                        if (ItemCellIndex == 2)
                        {
                            break;
                        }
                        // (n+5) % 8 is the cell showing the bottom item. Example: at n = 3, cell 0
                        // holds item 8 and is moved back to the top.
                        ItemCell cell = vItemCell[(ItemCellIndex + 5) % 8];
                        Vector3 position = cell.CellTrans.localPosition;
                        position.y = position.y + ItemCellSize.y * 8f;
                        cell.CellTrans.localPosition = position;
                        ItemCellIndex--;
                        // After the decrement, n-2 is the new top item. Continuing the example, n
                        // becomes 2 and cell 0 shows item 0 again.
                        cell.Init(ItemCellIndex - 2);
                    }
                    // Recomputes the scroll bounds after cells moved and disables the spring, so
                    // the view doesn't snap back to the old bounds.
                    ItemScrollView.UpdateBounds();
                    ItemScrollView.DisableSpring();
                }
            }
        }
        else if (mStoreTab == HDDefine.StoreTab.Ticket)
        {
            // Same recycling scheme as the item tab, applied to the ticket pool of eight cells.
            if (TicketTrans.localPosition.y > TicketCellIndex * TicketCellSize.y && sTicketInventoryValue > TicketCellIndex)
            {
                TicketCellPlusMinus = Mathf.CeilToInt((TicketTrans.localPosition.y - TicketCellIndex * TicketCellSize.y) / TicketCellSize.y);
                for (int i = 0; i < TicketCellPlusMinus; i++)
                {
                    if (sTicketInventoryValue == TicketCellIndex)
                    {
                        break;
                    }
                    // Takes the cell holding the top ticket (n-2) and sends it eight rows down,
                    // where it shows ticket n+5 after the increment.
                    TicketItemCell cell = vTicketCell[(TicketCellIndex - 2) % 8];
                    Vector3 position = cell.CellTrans.localPosition;
                    position.y = position.y - TicketCellSize.y * 8f;
                    cell.CellTrans.localPosition = position;
                    TicketCellIndex++;
                    cell.Init(TicketCellIndex + 5);
                }
                TicketScrollView.UpdateBounds();
                TicketScrollView.DisableSpring();
            }
            else if (TicketCellIndex > 2)
            {
                if (TicketTrans.localPosition.y < (TicketCellIndex - 1) * TicketCellSize.y)
                {
                    TicketCellPlusMinus = Mathf.CeilToInt(((TicketCellIndex - 1) * TicketCellSize.y - TicketTrans.localPosition.y) / TicketCellSize.y);
                    for (int i = 0; i < TicketCellPlusMinus; i++)
                    {
                        if (TicketCellIndex == 2)
                        {
                            break;
                        }
                        // Takes the cell holding the bottom ticket (n+5) and sends it eight rows
                        // up, where it shows ticket n-2 after the decrement.
                        TicketItemCell cell = vTicketCell[(TicketCellIndex + 5) % 8];
                        Vector3 position = cell.CellTrans.localPosition;
                        position.y = position.y + TicketCellSize.y * 8f;
                        cell.CellTrans.localPosition = position;
                        TicketCellIndex--;
                        cell.Init(TicketCellIndex - 2);
                    }
                    TicketScrollView.UpdateBounds();
                    TicketScrollView.DisableSpring();
                }
            }
        }
        else if (mStoreTab == HDDefine.StoreTab.Package)
        {
            // Package pool variant: six cells, so the window covers entries n-2..n+3, and cells
            // move six rows at a time.
            if (PackageTrans.localPosition.y > PackageCellIndex * PackageCellSize.y && sPackageInventoryValue > PackageCellIndex)
            {
                PackageCellPlusMinus = Mathf.CeilToInt((PackageTrans.localPosition.y - PackageCellIndex * PackageCellSize.y) / PackageCellSize.y);
                for (int i = 0; i < PackageCellPlusMinus; i++)
                {
                    if (sPackageInventoryValue == PackageCellIndex)
                    {
                        break;
                    }
                    // (n-2) % 6 is the cell showing the top package. After the increment it shows
                    // n+3, e.g. from n = 2 cell 0 moves down and shows package 6.
                    PackageCell cell = vPackageCell[(PackageCellIndex - 2) % 6];
                    Vector3 position = cell.CellTrans.localPosition;
                    position.y = position.y - PackageCellSize.y * 6f;
                    cell.CellTrans.localPosition = position;
                    PackageCellIndex++;
                    // Package cells also receive this popup, presumably to read vPackageDataList.
                    cell.Init(PackageCellIndex + 3, this);
                }
                PackageScrollView.UpdateBounds();
                PackageScrollView.DisableSpring();
            }
            else if (PackageCellIndex > 2)
            {
                if (PackageTrans.localPosition.y < (PackageCellIndex - 1) * PackageCellSize.y)
                {
                    PackageCellPlusMinus = Mathf.CeilToInt(((PackageCellIndex - 1) * PackageCellSize.y - PackageTrans.localPosition.y) / PackageCellSize.y);
                    for (int i = 0; i < PackageCellPlusMinus; i++)
                    {
                        if (PackageCellIndex == 2)
                        {
                            break;
                        }
                        // (n+3) % 6 is the cell showing the bottom package. It moves up and shows
                        // n-2 after the decrement.
                        PackageCell cell = vPackageCell[(PackageCellIndex + 3) % 6];
                        Vector3 position = cell.CellTrans.localPosition;
                        position.y = position.y + PackageCellSize.y * 6f;
                        cell.CellTrans.localPosition = position;
                        PackageCellIndex--;
                        cell.Init(PackageCellIndex - 2, this);
                    }
                    PackageScrollView.UpdateBounds();
                    PackageScrollView.DisableSpring();
                }
            }
        }
        // Each frame, turns the active tab's toggle back on if something switched it off. Tabs
        // without a case here, such as Ticket, are left as they are.
        switch (mStoreTab)
        {
            case HDDefine.StoreTab.MagicStone:
                if (!ShopToggles[0].value)
                {
                    ShopToggles[0].Set(true, true);
                }
                break;
            case HDDefine.StoreTab.Gamble:
                if (!ShopToggles[1].value)
                {
                    ShopToggles[1].Set(true, true);
                }
                break;
            case HDDefine.StoreTab.Item:
                if (!ShopToggles[2].value)
                {
                    ShopToggles[2].Set(true, true);
                }
                break;
            case HDDefine.StoreTab.Package:
                if (!ShopToggles[3].value)
                {
                    ShopToggles[3].Set(true, true);
                }
                break;
        }
    }

    protected override void LateUpdatePopup()
    {
        // Updates a label only when the stored value changes, so it is not reformatted every
        // frame.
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

    private void MagicStoneInitialize()
    {
        // Cell sizes are authored for a 720-unit-wide layout. The scale follows the background
        // width unless the screen is narrower, e.g. background 1080 on a 900 screen gives 900/720
        // = 1.25 and cells of 825 by 225.
        float scale = MainBackgroundSprite.width / 720f;
        if (DM.ScreenSize.x < MainBackgroundSprite.width)
        {
            scale = DM.ScreenSize.x / 720f;
        }
        MagicStoneCellSize = new Vector2(660f * scale, 180f * scale);
        MagicStoneGrid.cellWidth = MagicStoneCellSize.x;
        MagicStoneGrid.cellHeight = MagicStoneCellSize.y;
        for (int i = 0; i < vMagicStoneCell.Length; i++)
        {
            // Widget width is truncated to an int, while the grid spacing keeps the float size.
            vMagicStoneCell[i].GetComponent<UIWidget>().width = (int)MagicStoneCellSize.x;
        }
        for (int i = 0; i < vMagicStoneCell.Length; i++)
        {
            // Only the first two offers depend on the buy count list; all later offers always stay
            // visible.
            if (i < 2)
            {
                if (DM.vMagicStoneBuyCountList[i] == 0)
                {
                    vMagicStoneCell[i].gameObject.SetActive(true);
                }
                else
                {
                    // A bought offer is moved out from under the grid before Reposition, so the
                    // remaining offers close the gap.
                    vMagicStoneCell[i].gameObject.transform.parent = BackupMagicStoneCellParent;
                    vMagicStoneCell[i].gameObject.SetActive(false);
                }
            }
            else
            {
                vMagicStoneCell[i].gameObject.SetActive(true);
            }
            // Every cell is set up with its index, including the hidden ones.
            vMagicStoneCell[i].Setting(i);
        }
        // Re-lays the grid after the visibility changes and scrolls back to the top.
        MagicStoneGrid.Reposition();
        MagicStoneScrollView.ResetPosition();
    }

    /// <summary>
    /// Refreshes the gamble tab's buttons, counts and badges without resizing the cells. It is used
    /// after rune gambles; GambleInitialize also sets the cell sizes and hammer comment text.
    /// </summary>
    public void GambleTabRefresh()
    {
        // A positive free normal-gamble count swaps the paid button for the free one and shows the
        // count. At zero, the paid button returns.
        if (DataManager.instance.sGambleNormal.Value > 0)
        {
            NormalGambleBuyButton.SetActive(false);
            NormalGambleFreeButton.SetActive(true);
            NormalGambleFreeCountLabel.SetText(new string[] { DataManager.instance.sGambleNormal.Value.ToString() });
        }
        else
        {
            NormalGambleBuyButton.SetActive(true);
            NormalGambleFreeButton.SetActive(false);
        }
        if (DataManager.instance.sGambleBest.Value > 0)
        {
            BestGambleBuyButton.SetActive(false);
            BestGambleFreeButton.SetActive(true);
            BestGambleFreeCountLabel.SetText(new string[] { DataManager.instance.sGambleBest.Value.ToString() });
        }
        else
        {
            BestGambleBuyButton.SetActive(true);
            BestGambleFreeButton.SetActive(false);
        }
        // Fixed at six define gambles, one per star label 1 to 6. A badge shows wherever a define
        // count is non-zero.
        for (int i = 0; i < 6; i++)
        {
            DefineGambleFreeButton[i].SetActive(true);
            DefineGambleStarLabel[i].SetText(new string[] { (i + 1).ToString() });
            DefineGambleFreeCountLabel[i].SetText(new string[] { DM.sGambleDefines[i].Value.ToString() });
            FreeGambleDefineNotiSprites[i].SetActive(DM.sGambleDefines[i].Value != 0);
        }
        mHammerCountLabels[0].SetText(new string[] { DM.sReinforceHammer3.Value.ToString() });
        mHammerCountLabels[1].SetText(new string[] { DM.sReinforceHammer4.Value.ToString() });
        mHammerCountLabels[2].SetText(new string[] { DM.sReinforceHammer5.Value.ToString() });
        mHammerCountLabels[3].SetText(new string[] { DM.sReinforceHammer6.Value.ToString() });
        mHammerNotiSprites[0].SetActive(DM.sReinforceHammer3.Value != 0);
        mHammerNotiSprites[1].SetActive(DM.sReinforceHammer4.Value != 0);
        mHammerNotiSprites[2].SetActive(DM.sReinforceHammer5.Value != 0);
        mHammerNotiSprites[3].SetActive(DM.sReinforceHammer6.Value != 0);
        // Each rune row shows exactly one of its free and buy buttons, depending on whether its
        // free count is zero.
        mRuneFreeButtons[0].SetActive(DM.sNormalRuneGamble.Value != 0);
        mRuneFreeButtons[1].SetActive(DM.sBestRuneGamble.Value != 0);
        mRuneBuyButtons[0].SetActive(DM.sNormalRuneGamble.Value == 0);
        mRuneBuyButtons[1].SetActive(DM.sBestRuneGamble.Value == 0);
        mRuneCountLabels[0].SetText(new string[] { DM.sNormalRuneGamble.Value.ToString() });
        mRuneCountLabels[1].SetText(new string[] { DM.sBestRuneGamble.Value.ToString() });
        mRuneNotiSprites[0].SetActive(DM.sNormalRuneGamble.Value != 0);
        mRuneNotiSprites[1].SetActive(DM.sBestRuneGamble.Value != 0);
        mKeepCountLabel.SetText(new string[] { DataManager.instance.sMagicPowderPoint.Value.ToString() });
        // The tab badge appears when the six define counts plus the free normal and best counts
        // sum to anything but zero.
        int freeGambleCount = 0;
        for (int i = 0; i < 6; i++)
        {
            freeGambleCount += DM.sGambleDefines[i].Value;
        }
        freeGambleCount += DM.sGambleNormal.Value;
        freeGambleCount += DM.sGambleBest.Value;
        GambleNotiSprite.SetActive(freeGambleCount != 0);
    }

    private void GambleInitialize()
    {
        // Same 720-based scaling as MagicStoneInitialize, with 185-unit-tall gamble rows.
        float scale = MainBackgroundSprite.width / 720f;
        if (DM.ScreenSize.x < MainBackgroundSprite.width)
        {
            scale = DM.ScreenSize.x / 720f;
        }
        GambleCellSize = new Vector2(660f * scale, 185f * scale);
        GambleGrid.cellWidth = GambleCellSize.x;
        GambleGrid.cellHeight = GambleCellSize.y;
        for (int i = 0; i < vGambleCell.Length; i++)
        {
            vGambleCell[i].width = (int)GambleCellSize.x;
        }
        if (DataManager.instance.sGambleNormal.Value > 0)
        {
            NormalGambleBuyButton.SetActive(false);
            NormalGambleFreeButton.SetActive(true);
            NormalGambleFreeCountLabel.SetText(new string[] { DataManager.instance.sGambleNormal.Value.ToString() });
        }
        else
        {
            NormalGambleBuyButton.SetActive(true);
            NormalGambleFreeButton.SetActive(false);
        }
        if (DataManager.instance.sGambleBest.Value > 0)
        {
            BestGambleBuyButton.SetActive(false);
            BestGambleFreeButton.SetActive(true);
            BestGambleFreeCountLabel.SetText(new string[] { DataManager.instance.sGambleBest.Value.ToString() });
        }
        else
        {
            BestGambleBuyButton.SetActive(true);
            BestGambleFreeButton.SetActive(false);
        }
        for (int i = 0; i < 6; i++)
        {
            DefineGambleFreeButton[i].SetActive(true);
            DefineGambleStarLabel[i].SetText(new string[] { (i + 1).ToString() });
            DefineGambleFreeCountLabel[i].SetText(new string[] { DM.sGambleDefines[i].Value.ToString() });
            FreeGambleDefineNotiSprites[i].SetActive(DM.sGambleDefines[i].Value != 0);
        }
        mHammerCountLabels[0].SetText(new string[] { DM.sReinforceHammer3.Value.ToString() });
        mHammerCountLabels[1].SetText(new string[] { DM.sReinforceHammer4.Value.ToString() });
        mHammerCountLabels[2].SetText(new string[] { DM.sReinforceHammer5.Value.ToString() });
        mHammerCountLabels[3].SetText(new string[] { DM.sReinforceHammer6.Value.ToString() });
        mHammerNotiSprites[0].SetActive(DM.sReinforceHammer3.Value != 0);
        mHammerNotiSprites[1].SetActive(DM.sReinforceHammer4.Value != 0);
        mHammerNotiSprites[2].SetActive(DM.sReinforceHammer5.Value != 0);
        mHammerNotiSprites[3].SetActive(DM.sReinforceHammer6.Value != 0);
        // One localized template formatted with the hammer level 3 to 6. Only this method sets the
        // comment labels; GambleTabRefresh does not.
        mHammerCommentLabels[0].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("ShopPopup_ReinforceHammerCommentText"), 3));
        mHammerCommentLabels[1].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("ShopPopup_ReinforceHammerCommentText"), 4));
        mHammerCommentLabels[2].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("ShopPopup_ReinforceHammerCommentText"), 5));
        mHammerCommentLabels[3].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("ShopPopup_ReinforceHammerCommentText"), 6));
        mRuneFreeButtons[0].SetActive(DM.sNormalRuneGamble.Value != 0);
        mRuneFreeButtons[1].SetActive(DM.sBestRuneGamble.Value != 0);
        mRuneBuyButtons[0].SetActive(DM.sNormalRuneGamble.Value == 0);
        mRuneBuyButtons[1].SetActive(DM.sBestRuneGamble.Value == 0);
        mRuneCountLabels[0].SetText(new string[] { DM.sNormalRuneGamble.Value.ToString() });
        mRuneCountLabels[1].SetText(new string[] { DM.sBestRuneGamble.Value.ToString() });
        mRuneNotiSprites[0].SetActive(DM.sNormalRuneGamble.Value != 0);
        mRuneNotiSprites[1].SetActive(DM.sBestRuneGamble.Value != 0);
    }

    /// <summary>
    /// Rebuilds vPackageDataList from the store table plus synthesized hero packages, then sizes
    /// and fills the six pooled package cells.
    /// </summary>
    private void PackageInitialize()
    {
        vPackageDataList.Clear();
        Dictionary<int, List<HDStruct.PackageStoreData>> originalData = DM.mPackageStoreData.GetOriginalData();
        // Looks up originalData by the integers 0..Count-1, so the table's keys must be contiguous
        // from 0. A gap would throw KeyNotFoundException.
        for (int i = 0; i < originalData.Count; i++)
        {
            // Keeps regular products (type 0 of the first entry) not yet bought according to
            // DM.vPackageBuyInfo. Using the running count as the key keeps keys dense after skips.
            if (originalData[i][0].nProductType == 0 && !DM.vPackageBuyInfo[i])
            {
                vPackageDataList.Add(vPackageDataList.Count, originalData[i]);
            }
        }
        // The empty-store label reflects only the store table, checked before hero packages are
        // added, and only while the package tab is active.
        if (mStoreTab == HDDefine.StoreTab.Package)
        {
            NextDayLabelObject.SetActive(vPackageDataList.Count == 0);
        }
        // Starts at job 1, so job index 0 never gets a hero package.
        for (int jobIndex = 1; jobIndex < DM.vHeroJobList.Count; jobIndex++)
        {
            HDStruct.HeroJobInfo jobInfo = DM.vHeroJobList[jobIndex];
            HDStruct.HeroJobLocalData jobLocalData = DM.mHeroJobData.GetData(jobIndex);
            // A job below reinforce 4 gets a reinforce package. An opened job offers its next
            // level, e.g. reinforce 2 gives comment level 3 and give type 31. An unopened job gets
            // level 0 and give type 28.
            if (jobInfo.nReinforce < 4)
            {
                HDStruct.PackageStoreData reinforcePackage = new HDStruct.PackageStoreData();
                reinforcePackage.nPackageNumber = 3 + jobIndex;
                reinforcePackage.nInNumber = 0;
                reinforcePackage.nProductType = 1;
                reinforcePackage.strTitle = "PacakgeStore_HeroTitle";
                reinforcePackage.strComment = jobInfo.bIsOpened ? GetHeroPackageComment(jobInfo.nReinforce + 1, HDTextLanguage.TextManager.instance.GetText(jobLocalData.mJobName)) : GetHeroPackageComment(0, HDTextLanguage.TextManager.instance.GetText(jobLocalData.mJobName));
                reinforcePackage.nMissionType = 0;
                reinforcePackage.nMissionCondition = 0;
                reinforcePackage.nGiveType = jobInfo.bIsOpened ? 28 + jobInfo.nReinforce + 1 : 28;
                reinforcePackage.nGiveValue = jobInfo.nIndex;
                List<HDStruct.PackageStoreData> reinforcePackageList = new List<HDStruct.PackageStoreData>();
                reinforcePackageList.Add(reinforcePackage);
                vPackageDataList.Add(vPackageDataList.Count, reinforcePackageList);
            }
            // Unopened jobs from index 24 up also get an open package. Because bIsOpened is false
            // here, its comment always uses level 0. Such a job with reinforce below 4 appears
            // twice in the list.
            if (jobIndex >= 24 && !jobInfo.bIsOpened)
            {
                HDStruct.PackageStoreData openPackage = new HDStruct.PackageStoreData();
                openPackage.nPackageNumber = 3 + jobIndex;
                openPackage.nInNumber = 0;
                openPackage.nProductType = 1;
                openPackage.strTitle = "PacakgeStore_HeroTitle";
                openPackage.strComment = jobInfo.bIsOpened ? GetHeroPackageComment(jobInfo.nReinforce + 1, HDTextLanguage.TextManager.instance.GetText(jobLocalData.mJobName)) : GetHeroPackageComment(0, HDTextLanguage.TextManager.instance.GetText(jobLocalData.mJobName));
                openPackage.nMissionType = 0;
                openPackage.nMissionCondition = 0;
                openPackage.nGiveType = 28;
                openPackage.nGiveValue = jobInfo.nIndex;
                List<HDStruct.PackageStoreData> openPackageList = new List<HDStruct.PackageStoreData>();
                openPackageList.Add(openPackage);
                vPackageDataList.Add(vPackageDataList.Count, openPackageList);
            }
        }
        // Package rows are 675 by 300 in the 720-unit layout, scaled as in the other tabs.
        float scale = MainBackgroundSprite.width / 720f;
        if (DM.ScreenSize.x < MainBackgroundSprite.width)
        {
            scale = DM.ScreenSize.x / 720f;
        }
        PackageCellSize = new Vector2(675f * scale, 300f * scale);
        PackageGrid.cellWidth = PackageCellSize.x;
        PackageGrid.cellHeight = PackageCellSize.y;
        for (int i = 0; i < vPackageCell.Length; i++)
        {
            vPackageCell[i].GetComponent<UIWidget>().width = (int)PackageCellSize.x;
            // Only the first min(6, count) cells are initialised and shown; the rest are hidden.
            if (vPackageDataList.Count > i)
            {
                vPackageCell[i].Init(i, this);
                vPackageCell[i].gameObject.SetActive(true);
            }
            else
            {
                vPackageCell[i].gameObject.SetActive(false);
            }
        }
        PackageGrid.Reposition();
        PackageScrollView.ResetPosition();
    }

    /// <summary>
    /// Sizes the item rows and initialises all eight pooled cells with indices 0..7, the window for
    /// anchor 2. Callers must reset ItemCellIndex to 2 to match, as ClickItem does.
    /// </summary>
    public void ItemStoreInitialize()
    {
        float scale = MainBackgroundSprite.width / 720f;
        if (DM.ScreenSize.x < MainBackgroundSprite.width)
        {
            scale = DM.ScreenSize.x / 720f;
        }
        ItemCellSize = new Vector2(660f * scale, 185f * scale);
        ItemGrid.cellWidth = ItemCellSize.x;
        ItemGrid.cellHeight = ItemCellSize.y;
        for (int i = 0; i < vItemCell.Length; i++)
        {
            vItemCell[i].GetComponent<UIWidget>().width = (int)ItemCellSize.x;
            vItemCell[i].Init(i);
        }
        ItemGrid.Reposition();
        ItemScrollView.ResetPosition();
    }

    /// <summary>
    /// Ticket counterpart of ItemStoreInitialize: eight cells with indices 0..7, matching
    /// TicketCellIndex 2.
    /// </summary>
    public void TicketStoreInitialize()
    {
        float scale = MainBackgroundSprite.width / 720f;
        if (DM.ScreenSize.x < MainBackgroundSprite.width)
        {
            scale = DM.ScreenSize.x / 720f;
        }
        TicketCellSize = new Vector2(660f * scale, 185f * scale);
        TicketGrid.cellWidth = TicketCellSize.x;
        TicketGrid.cellHeight = TicketCellSize.y;
        for (int i = 0; i < vTicketCell.Length; i++)
        {
            vTicketCell[i].GetComponent<UIWidget>().width = (int)TicketCellSize.x;
            vTicketCell[i].Init(i);
        }
        TicketGrid.Reposition();
        TicketScrollView.ResetPosition();
    }

    /// <summary>
    /// Entry point after the popup is created. It shows the currencies, selects the first or
    /// package toggle, initialises every tab, then sets the starting tab.
    /// </summary>
    public void Setting(bool isPackage = false)
    {
        GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
        CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
        if (!isPackage)
        {
            Grade1ToggleObject.Set(true, true);
        }
        else
        {
            PackageTogleObject.Set(true, true);
        }
        // Hidden up front. PackageInitialize can show it again only once the package tab is
        // active.
        NextDayLabelObject.SetActive(false);
        MagicStoneInitialize();
        GambleInitialize();
        ItemStoreInitialize();
        TicketStoreInitialize();
        PackageInitialize();
        mKeepCountLabel.SetText(new string[] { DataManager.instance.sMagicPowderPoint.Value.ToString() });
        // Starts on the magic stone tab. With isPackage, ClickPackage then switches the tab and
        // rebuilds the package list with the tab set, so the empty label is evaluated.
        mStoreTab = HDDefine.StoreTab.MagicStone;
        if (isPackage)
        {
            ClickPackage();
        }
        int freeGambleCount = 0;
        for (int i = 0; i < 6; i++)
        {
            freeGambleCount += DM.sGambleDefines[i].Value;
        }
        freeGambleCount += DM.sGambleNormal.Value;
        freeGambleCount += DM.sGambleBest.Value;
        GambleNotiSprite.SetActive(freeGambleCount > 0);
        // Both probability objects are shown only when the country code is KR.
        Probability1.SetActive(DataManager.instance.m_eCountryCode == HDDefine.HDCountryCode.KR);
        Probability2.SetActive(DataManager.instance.m_eCountryCode == HDDefine.HDCountryCode.KR);
    }

    public void SetMagicStonePage()
    {
        ShopToggles[0].Set(true, true);
    }

    public void SetItemPage()
    {
        ShopToggles[2].Set(true, true);
    }

    public void ClickMagicStone()
    {
        mStoreTab = HDDefine.StoreTab.MagicStone;
        MagicStoneInitialize();
        mKeepCountLabel.SetText(new string[] { DataManager.instance.sMagicPowderPoint.Value.ToString() });
        NextDayLabelObject.SetActive(false);
    }

    /// <summary>
    /// Re-initialises the gamble tab, then re-lays the grid and scrolls to the top.
    /// </summary>
    public void ClickGamble()
    {
        mStoreTab = HDDefine.StoreTab.Gamble;
        GambleInitialize();
        GambleGrid.Reposition();
        GambleScrollView.ResetPosition();
        mKeepCountLabel.SetText(new string[] { DataManager.instance.sMagicPowderPoint.Value.ToString() });
        NextDayLabelObject.SetActive(false);
    }

    public void ClickItem()
    {
        mStoreTab = HDDefine.StoreTab.Item;
        // Resets the cap and anchor before ItemStoreInitialize refills cells 0..7, so the scroll
        // logic starts consistent with the top of the list.
        sItemInventoryValue = DM.mItemStoreData.GetCount() - 6;
        ItemCellIndex = 2;
        CellPlusMinus = 0;
        ItemStoreInitialize();
        mKeepCountLabel.SetText(new string[] { DataManager.instance.sMagicPowderPoint.Value.ToString() });
        NextDayLabelObject.SetActive(false);
    }

    public void ClickTicket()
    {
        mStoreTab = HDDefine.StoreTab.Ticket;
        // The ticket cap is the ticket store count minus 6, matching the eight-cell window.
        sTicketInventoryValue = DM.mTicketStore.GetCount() - 6;
        TicketCellIndex = 2;
        TicketCellPlusMinus = 0;
        TicketStoreInitialize();
        mKeepCountLabel.SetText(new string[] { DataManager.instance.sMagicPowderPoint.Value.ToString() });
        NextDayLabelObject.SetActive(false);
    }

    public void ClickPackage()
    {
        mStoreTab = HDDefine.StoreTab.Package;
        // The anchor must be reset before PackageInitialize refills cells 0..5.
        PackageCellIndex = 2;
        PackageCellPlusMinus = 0;
        PackageInitialize();
        // Set after PackageInitialize, because that call rebuilds vPackageDataList and this cap
        // depends on its new count.
        sPackageInventoryValue = vPackageDataList.Count - 4;
        mKeepCountLabel.SetText(new string[] { DataManager.instance.sMagicPowderPoint.Value.ToString() });
    }

    private void InventoryRefresh()
    {
    }

    /// <summary>
    /// Opens the legend forge item popup for the LegendForgeObject attached to the clicked object.
    /// </summary>
    public void SelectItem(GameObject io)
    {
        LegendForgeObject forgeObject = io.GetComponent<LegendForgeObject>();
        LegendForgeItemPopup popup = DormeBex.PopupManager.instance.CreatePopup<LegendForgeItemPopup>(HDDefine.PopupType.LegendForgeItemPopup);
        popup.Setting(forgeObject.mObjectIndex);
    }

    /// <summary>
    /// Handles the server reply for single gambles sent by GambleProcess case 1, DefineGamble
    /// indices 4 and 5, and ClickBestGambleFree. Touch lock and the buying flag are cleared first,
    /// whatever the outcome.
    /// </summary>
    private void GambleCallback(LanviRex.LanviRexCode netCode, string strResult)
    {
        DataManager.instance.TouchBlock(false, false);
        DataManager.instance.mStoreBuyingFlag = false;
        switch (netCode)
        {
            case LanviRex.LanviRexCode.NetworkSuccess:
                LitJson.JsonData json = LitJson.JsonMapper.ToObject(strResult);
                // The result code comes from the "result" field as an integer. Codes not listed
                // here only leave the lock cleared.
                switch (int.Parse(json["result"].ToString()))
                {
                    // Accepted: takes the server's action count, adds the pre-rolled item, then
                    // consumes the matching cost for the gamble type.
                    case 0:
                        DataManager.instance.IsAbusingUser = false;
                        DataManager.instance.sActionCount.Value = int.Parse(json["action_count"].ToString());
                        int inventoryIndex = DataManager.instance.AddGambleItem(mNowGambleUO);
                        ArtifactGamblePopup gamblePopup = DormeBex.PopupManager.instance.CreatePopup<ArtifactGamblePopup>(HDDefine.PopupType.GamblePopup);
                        switch (mItemGambleType)
                        {
                            // The best free ticket is consumed only here, after the server
                            // accepted.
                            case HDDefine.ItemGambleType.Best:
                                DataManager.instance.useGambleTicket(HDDefine.ItemGambleType.Best, 1);
                                gamblePopup.Setting(mItemGambleType, inventoryIndex);
                                break;
                            // Paid best gamble: the cash captured in useCost is deducted now, not
                            // when the request was sent.
                            case HDDefine.ItemGambleType.Gamble3:
                                DataManager.instance.useCash(useCost.Value);
                                gamblePopup.Setting(mItemGambleType, inventoryIndex);
                                break;
                            // Define 5 and 6 use up their free count only after acceptance, and
                            // the main tab badges are rechecked if GM exists.
                            case HDDefine.ItemGambleType.Define5:
                                DataManager.instance.sGambleDefines[4].Value--;
                                gamblePopup.Setting(mItemGambleType, inventoryIndex);
                                if (DataManager.instance.GM != null)
                                {
                                    DataManager.instance.GM.MainTabNotiCheck();
                                }
                                break;
                            case HDDefine.ItemGambleType.Define6:
                                DataManager.instance.sGambleDefines[5].Value--;
                                gamblePopup.Setting(mItemGambleType, inventoryIndex);
                                if (DataManager.instance.GM != null)
                                {
                                    DataManager.instance.GM.MainTabNotiCheck();
                                }
                                break;
                        }
                        HDStruct.WeaponInfo weaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(DataManager.instance.GetInventoryItem(inventoryIndex).ItemInfoIndex);
                        // A six-star result is announced in chat as JSON with name, type 0 and
                        // weapon index, then reported through sendGetSuperItem. The reported cost
                        // is useCost for paid Gamble3 and 0 otherwise.
                        if (weaponInfo.mGrade == HDDefine.Grade.Star6)
                        {
                            if (HDChat.HDChat.instance.CanChat())
                            {
                                StringBuilder builder = new StringBuilder();
                                LitJson.JsonWriter writer = new LitJson.JsonWriter(builder);
                                writer.WriteObjectStart();
                                writer.WritePropertyName("name");
                                writer.Write(DataManager.instance.mNickName);
                                writer.WritePropertyName("type");
                                writer.Write(0);
                                writer.WritePropertyName("index");
                                writer.Write(weaponInfo.mIndex);
                                writer.WriteObjectEnd();
                                HDChat.HDChat.instance.Send(builder.ToString(), false, string.Empty);
                            }
                            if (mItemGambleType == HDDefine.ItemGambleType.Gamble3)
                            {
                                DataManager.instance.sendGetSuperItem(DataManager.instance.mNickName, mItemGambleType.ToString(), weaponInfo.mIndex, weaponInfo.mName, useCost.Value);
                            }
                            else
                            {
                                DataManager.instance.sendGetSuperItem(DataManager.instance.mNickName, mItemGambleType.ToString(), weaponInfo.mIndex, weaponInfo.mName, 0);
                            }
                        }
                        DataManager.instance.BuidingExpUp(HDDefine.BuildingType.LegendLab, Common.LegendLabPoint_Gamble3);
                        DataManager.instance.SaveDataFile();
                        break;
                    // Result -10 marks the user as abusing and shows the block popup, whose
                    // confirm opens the VOC popup once.
                    case -10:
                        DataManager.instance.IsAbusingUser = true;
                        SelectPopup blockPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        blockPopup.Setting(HDTextLanguage.TextManager.instance.GetText("BlockTitleText"), HDTextLanguage.TextManager.instance.GetText("BlockCommentText"), true, new SelectPopup.ButtonDelegate(BlockYes), null, false);
                        break;
                    // Result -1 and 1 show the network error popup, which closes itself via
                    // ErrorCallback.
                    case -1:
                    case 1:
                        SelectPopup errorPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        errorPopup.Setting(HDTextLanguage.TextManager.instance.GetText("NetworkErrorTitleText"), HDTextLanguage.TextManager.instance.GetText("NetworkErrorCommentText"), true, new SelectPopup.ButtonDelegate(ErrorCallback), null, false);
                        break;
                    // Result -2 counts an abuse, pushes a report through Model.Slack, stores the
                    // server's action count, saves and shows a warning. No item is granted.
                    case -2:
                        DataManager.instance.sAbusingCount.Value++;
                        Model.Slack slack = new Model.Slack();
                        slack.PushAbusing(Model.Slack.Channel.Abusing);
                        DataManager.instance.sActionCount.Value = int.Parse(json["action_count"].ToString());
                        DataManager.instance.SaveDataFile();
                        SelectPopup abusingPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        abusingPopup.Setting(HDTextLanguage.TextManager.instance.GetText("AbusingTitleText"), HDTextLanguage.TextManager.instance.GetText("AbusingCommentText"), true, new SelectPopup.ButtonDelegate(AbusingCheckYes), null, true);
                        break;
                    case -4:
                        DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("SignTokenErrorText"), false, HDDefine.PopupAddType.Overlap);
                        break;
                }
                break;
            // Transport failures only show a toast, and the pre-rolled item is dropped.
            case LanviRex.LanviRexCode.NetworkPoor:
            case LanviRex.LanviRexCode.NotReachable:
                DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"), false, HDDefine.PopupAddType.Overlap);
                break;
        }
    }

    /// <summary>
    /// Handles the reply for the ten-pull from GambleProcess case 2. On acceptance it charges
    /// useCost once and grants all ten pre-rolled items.
    /// </summary>
    private void Gamble10Callback(LanviRex.LanviRexCode netCode, string strResult)
    {
        DataManager.instance.TouchBlock(false, false);
        DataManager.instance.mStoreBuyingFlag = false;
        switch (netCode)
        {
            case LanviRex.LanviRexCode.NetworkSuccess:
                LitJson.JsonData json = LitJson.JsonMapper.ToObject(strResult);
                switch (int.Parse(json["result"].ToString()))
                {
                    case 0:
                        DataManager.instance.IsAbusingUser = false;
                        DataManager.instance.sActionCount.Value = int.Parse(json["action_count"].ToString());
                        DataManager.instance.useCash(useCost.Value);
                        // Reads exactly ten entries of mGamble10UOList, which GambleProcess case 2
                        // fills with nine Gamble3 rolls and one GambleBonus roll.
                        for (int i = 0; i < 10; i++)
                        {
                            int inventoryIndex = DataManager.instance.AddGambleItem(DataManager.instance.mGamble10UOList[i]);
                            HDStruct.WeaponInfo weaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(DataManager.instance.GetInventoryItem(inventoryIndex).ItemInfoIndex);
                            if (weaponInfo.mGrade == HDDefine.Grade.Star6)
                            {
                                if (HDChat.HDChat.instance.CanChat())
                                {
                                    StringBuilder builder = new StringBuilder();
                                    LitJson.JsonWriter writer = new LitJson.JsonWriter(builder);
                                    writer.WriteObjectStart();
                                    writer.WritePropertyName("name");
                                    writer.Write(DataManager.instance.mNickName);
                                    writer.WritePropertyName("type");
                                    writer.Write(0);
                                    writer.WritePropertyName("index");
                                    writer.Write(weaponInfo.mIndex);
                                    writer.WriteObjectEnd();
                                    HDChat.HDChat.instance.Send(builder.ToString(), false, string.Empty);
                                }
                                // Each six-star pull in the batch is reported separately, each
                                // time with the full ten-pull cost.
                                DataManager.instance.sendGetSuperItem(DataManager.instance.mNickName, "GambleX10", weaponInfo.mIndex, weaponInfo.mName, useCost.Value);
                            }
                        }
                        ArtifactGamblePackagePopup packagePopup = DormeBex.PopupManager.instance.CreatePopup<ArtifactGamblePackagePopup>(HDDefine.PopupType.GamblePackagePopup);
                        packagePopup.Setting();
                        DataManager.instance.BuidingExpUp(HDDefine.BuildingType.LegendLab, Common.LegendLabPoint_Gamble3x10);
                        DataManager.instance.SaveDataFile();
                        break;
                    case -10:
                        DataManager.instance.IsAbusingUser = true;
                        SelectPopup blockPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        blockPopup.Setting(HDTextLanguage.TextManager.instance.GetText("BlockTitleText"), HDTextLanguage.TextManager.instance.GetText("BlockCommentText"), true, new SelectPopup.ButtonDelegate(BlockYes), null, false);
                        break;
                    // Only -1 opens the network error popup here; result 1 has no case in this
                    // callback.
                    case -1:
                        SelectPopup errorPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        errorPopup.Setting(HDTextLanguage.TextManager.instance.GetText("NetworkErrorTitleText"), HDTextLanguage.TextManager.instance.GetText("NetworkErrorCommentText"), true, new SelectPopup.ButtonDelegate(ErrorCallback), null, false);
                        break;
                    case -2:
                        DataManager.instance.sAbusingCount.Value++;
                        Model.Slack slack = new Model.Slack();
                        slack.PushAbusing(Model.Slack.Channel.Abusing);
                        DataManager.instance.sActionCount.Value = int.Parse(json["action_count"].ToString());
                        DataManager.instance.SaveDataFile();
                        SelectPopup abusingPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        abusingPopup.Setting(HDTextLanguage.TextManager.instance.GetText("AbusingTitleText"), HDTextLanguage.TextManager.instance.GetText("AbusingCommentText"), true, new SelectPopup.ButtonDelegate(AbusingCheckYes), null, true);
                        break;
                    case -4:
                        DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("SignTokenErrorText"), false, HDDefine.PopupAddType.Overlap);
                        break;
                }
                break;
            case LanviRex.LanviRexCode.NetworkPoor:
            case LanviRex.LanviRexCode.NotReachable:
                DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"), false, HDDefine.PopupAddType.Overlap);
                break;
        }
    }

    /// <summary>
    /// Shared purchase logic for the four gamble buttons. Cases 0 and 3 resolve locally; cases 1
    /// and 2 pre-roll and wait for the server.
    /// </summary>
    private void GambleProcess(int index)
    {
        switch (index)
        {
            case 0:
                // Aborts before any charge when the inventory check reports full. That call also
                // handles any advice to the user.
                if (DataManager.instance.isInventoryFullAndAdvice(0))
                {
                    return;
                }
                // Normal gamble: charges cash right away and shows the result popup, with no
                // server round trip.
                if (DataManager.instance.sCash.Value >= DM.GambleNormalCost.Value)
                {
                    DataManager.instance.useCash(DM.GambleNormalCost.Value);
                    ArtifactGamblePopup normalPopup = DormeBex.PopupManager.instance.CreatePopup<ArtifactGamblePopup>(HDDefine.PopupType.GamblePopup);
                    normalPopup.Setting(HDDefine.ItemGambleType.Gamble2, 0);
                    DataManager.instance.BuidingExpUp(HDDefine.BuildingType.LegendLab, Common.LegendLabPoint_Gamble2);
                    DataManager.instance.SaveDataFile();
                }
                else
                {
                    SelectPopup lackPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                    lackPopup.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")), false, new SelectPopup.ButtonDelegate(DataManager.instance.MagicStoneLackGotoShop), null, true);
                }
                break;
            case 1:
                if (DataManager.instance.isInventoryFullAndAdvice(0))
                {
                    return;
                }
                if (DataManager.instance.sCash.Value >= DM.GambleBestCost.Value)
                {
                    // Locks touch and sets the buying flag until GambleCallback clears them. Cash
                    // is checked now but deducted only on acceptance.
                    DataManager.instance.TouchBlock(true, true);
                    DataManager.instance.mStoreBuyingFlag = true;
                    // Captures the current price so the callback charges and reports this exact
                    // amount.
                    useCost.Value = DM.GambleBestCost.Value;
                    // The reward is rolled before the request. GambleCallback adds it only on
                    // result 0.
                    mNowGambleUO = DM.BuyNetworkItem(HDDefine.ItemGambleType.Gamble3, HDDefine.Grade.Star1);
                    mItemGambleType = HDDefine.ItemGambleType.Gamble3;
                    // The request carries the player's counters and totals as query parameters,
                    // with behavior naming the action and usecash the price.
                    string bestUrl = string.Format("{0}?uuid={1}&action_count={2}&token={3}&playtime={4}&nowcash={5}&getcash={6}&usedcash={7}&buycash={8}&code={9}&appversion={10}&behavior={11}&usecash={12}&logger={13}&ij={14}&sp={15}&purchase_count={16}", Common.commonURL + "profiles/action", DataManager.instance.UniqueID, DataManager.instance.sActionCount.Value, DataManager.instance.mServerConfirmToken, DataManager.instance.sTotalPlayLongTime.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value, DataManager.instance.sBuyTotalMagicStone.Value, Model.HDAppCheck.GetCode(), Common.Version, "Gamble3", useCost.Value, NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value, DataManager.instance.pcCount.Value);
                    LanviRex.NetworkManager.instance.DirectWeb_Request(bestUrl, new LanviRex.DirectNetworkCallBack(GambleCallback));
                }
                else
                {
                    SelectPopup lackPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                    lackPopup.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")), false, new SelectPopup.ButtonDelegate(DataManager.instance.MagicStoneLackGotoShop), null, true);
                }
                break;
            case 2:
                // The ten-pull passes 9 to the inventory check, where single pulls pass 0.
                if (DataManager.instance.isInventoryFullAndAdvice(9))
                {
                    return;
                }
                if (DataManager.instance.sCash.Value >= DM.GambleBestX10Cost.Value)
                {
                    DataManager.instance.TouchBlock(true, true);
                    useCost.Value = DM.GambleBestX10Cost.Value;
                    DataManager.instance.mStoreBuyingFlag = true;
                    // Cleared before refilling, so the callback sees exactly this batch: nine
                    // Gamble3 rolls from one star plus one GambleBonus roll at six stars.
                    DataManager.instance.mGamble10UOList.Clear();
                    for (int i = 0; i < 9; i++)
                    {
                        DataManager.instance.mGamble10UOList.Add(DM.BuyNetworkItem(HDDefine.ItemGambleType.Gamble3, HDDefine.Grade.Star1));
                    }
                    DataManager.instance.mGamble10UOList.Add(DM.BuyNetworkItem(HDDefine.ItemGambleType.GambleBonus, HDDefine.Grade.Star6));
                    mItemGambleType = HDDefine.ItemGambleType.Gamble3;
                    string tenUrl = string.Format("{0}?uuid={1}&action_count={2}&token={3}&playtime={4}&nowcash={5}&getcash={6}&usedcash={7}&buycash={8}&code={9}&appversion={10}&behavior={11}&usecash={12}&logger={13}&ij={14}&sp={15}&purchase_count={16}", Common.commonURL + "profiles/action", DataManager.instance.UniqueID, DataManager.instance.sActionCount.Value, DataManager.instance.mServerConfirmToken, DataManager.instance.sTotalPlayLongTime.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value, DataManager.instance.sBuyTotalMagicStone.Value, Model.HDAppCheck.GetCode(), Common.Version, "GambleX10", useCost.Value, NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value, DataManager.instance.pcCount.Value);
                    LanviRex.NetworkManager.instance.DirectWeb_Request(tenUrl, new LanviRex.DirectNetworkCallBack(Gamble10Callback));
                }
                else
                {
                    SelectPopup lackPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                    lackPopup.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")), false, new SelectPopup.ButtonDelegate(DataManager.instance.MagicStoneLackGotoShop), null, true);
                }
                break;
            case 3:
                if (DataManager.instance.isInventoryFullAndAdvice(0))
                {
                    return;
                }
                // Powder gamble: spends magic powder locally and updates the powder label at once.
                if (DataManager.instance.sMagicPowderPoint.Value >= DM.GamblePowderCost.Value)
                {
                    DataManager.instance.useMagicPowderPoint(DM.GamblePowderCost.Value);
                    ArtifactGamblePopup powderPopup = DormeBex.PopupManager.instance.CreatePopup<ArtifactGamblePopup>(HDDefine.PopupType.GamblePopup);
                    powderPopup.Setting(HDDefine.ItemGambleType.Gamble1, 0);
                    DataManager.instance.BuidingExpUp(HDDefine.BuildingType.LegendLab, Common.LegendLabPoint_Gamble1);
                    mItemGambleType = HDDefine.ItemGambleType.Gamble1;
                    DataManager.instance.SaveDataFile();
                    mKeepCountLabel.SetText(new string[] { DataManager.instance.sMagicPowderPoint.Value.ToString() });
                }
                else
                {
                    DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Common_MagicPowderLack"), false);
                }
                break;
        }
    }

    public void ClickGamble1()
    {
        GambleProcess(0);
    }

    public void ClickGamble2()
    {
        GambleProcess(1);
    }

    public void ClickGamble3()
    {
        GambleProcess(2);
    }

    public void ClickGamble4()
    {
        GambleProcess(3);
    }

    /// <summary>
    /// Starts a rewarded ad and stamps the start time, which the result callback checks.
    /// </summary>
    public void clickAdView()
    {
        AdsManager.Instance.ShowAd(new AdsManager.AdsResultCallback(OnAdsShowResultCallBack));
        DataManager.instance.mAdPlayTime = Time.realtimeSinceStartup;
    }

    private void OnAdsShowResultCallBack(bool finished)
    {
        // A finish reported less than 2 seconds after the ad started counts as a failure. Example:
        // a finish 1.5 seconds in is logged and treated as unfinished, so no powder is given.
        if (finished && Time.realtimeSinceStartup - DataManager.instance.mAdPlayTime < 2f)
        {
            Debug.Log("TelviNo Ad Abusing");
            finished = false;
        }
        if (finished)
        {
            // A completed ad grants one magic powder point and refreshes the powder label.
            DormeBex.PopupManager.instance.CreateTextPopup(string.Format(HDTextLanguage.TextManager.instance.GetText("GetMagicPowderText"), 1), false, HDDefine.PopupAddType.Overlap);
            DataManager.instance.addMagicPowderPoint(1);
            mKeepCountLabel.SetText(new string[] { DataManager.instance.sMagicPowderPoint.Value.ToString() });
        }
        else
        {
            DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("GetFailedMagicPowderText"), false, HDDefine.PopupAddType.Overlap);
        }
    }

    public void ClickHammer3()
    {
        BuyHammer(0);
    }

    public void ClickHammer4()
    {
        BuyHammer(1);
    }

    public void ClickHammer5()
    {
        BuyHammer(2);
    }

    public void ClickHammer6()
    {
        BuyHammer(3);
    }

    /// <summary>
    /// Spends one stored hammer of level i+3 to obtain item ReinforceItemStartIndex + i + 2; e.g. i
    /// = 0 uses a level 3 hammer for start index + 2. A zero count does nothing.
    /// </summary>
    private void BuyHammer(int i)
    {
        if (DataManager.instance.isInventoryFullAndAdvice(0))
        {
            return;
        }
        switch (i)
        {
            case 0:
                if (DM.sReinforceHammer3.Value > 0)
                {
                    DM.sReinforceHammer3.Value--;
                    DM.BuyItemSelect(Common.ReinforceItemStartIndex + 2);
                    DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("ReinforceHammerToastText"), 3), false);
                    // Re-runs GambleInitialize so the hammer counts and badges match the new
                    // totals.
                    GambleInitialize();
                }
                break;
            case 1:
                if (DM.sReinforceHammer4.Value > 0)
                {
                    DM.sReinforceHammer4.Value--;
                    DM.BuyItemSelect(Common.ReinforceItemStartIndex + 3);
                    DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("ReinforceHammerToastText"), 4), false);
                    GambleInitialize();
                }
                break;
            case 2:
                if (DM.sReinforceHammer5.Value > 0)
                {
                    DM.sReinforceHammer5.Value--;
                    DM.BuyItemSelect(Common.ReinforceItemStartIndex + 4);
                    DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("ReinforceHammerToastText"), 5), false);
                    GambleInitialize();
                }
                break;
            case 3:
                if (DM.sReinforceHammer6.Value > 0)
                {
                    DM.sReinforceHammer6.Value--;
                    DM.BuyItemSelect(Common.ReinforceItemStartIndex + 5);
                    DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("ReinforceHammerToastText"), 6), false);
                    GambleInitialize();
                }
                break;
        }
    }

    public void ClickDefineGamble1()
    {
        DefineGamble(0);
    }

    public void ClickDefineGamble2()
    {
        DefineGamble(1);
    }

    public void ClickDefineGamble3()
    {
        DefineGamble(2);
    }

    public void ClickDefineGamble4()
    {
        DefineGamble(3);
    }

    public void ClickDefineGamble5()
    {
        DefineGamble(4);
    }

    public void ClickDefineGamble6()
    {
        DefineGamble(5);
    }

    /// <summary>
    /// Uses one free define gamble of star index+1. Indices 0..3 resolve locally; 4 and 5 go
    /// through the server and GambleCallback.
    /// </summary>
    private void DefineGamble(int index)
    {
        if (DataManager.instance.isInventoryFullAndAdvice(0))
        {
            return;
        }
        if (DataManager.instance.sGambleDefines[index].Value > 0)
        {
            if (index < 4)
            {
                DataManager.instance.sGambleDefines[index].Value--;
                ArtifactGamblePopup gamblePopup = DormeBex.PopupManager.instance.CreatePopup<ArtifactGamblePopup>(HDDefine.PopupType.GamblePopup);
                // The gamble type is 8 + index, e.g. index 2 gives (ItemGambleType)10. The same
                // value is kept in mItemGambleType.
                gamblePopup.Setting((HDDefine.ItemGambleType)(8 + index), 0);
                mItemGambleType = (HDDefine.ItemGambleType)(8 + index);
                // GM is used without a null check here, unlike in GambleCallback.
                DataManager.instance.GM.MainTabNotiCheck();
                GambleInitialize();
            }
            else
            {
                DataManager.instance.TouchBlock(true, true);
                // Free define gambles report a cost of 1. The define count is decremented in
                // GambleCallback on acceptance, not here.
                useCost.Value = 1;
                // The pre-roll takes the grade (Grade)index, e.g. index 4 gives (Grade)4.
                mNowGambleUO = DM.BuyNetworkItem((HDDefine.ItemGambleType)(8 + index), (HDDefine.Grade)index);
                mItemGambleType = (HDDefine.ItemGambleType)(8 + index);
                string url = string.Format("{0}?uuid={1}&action_count={2}&token={3}&playtime={4}&nowcash={5}&getcash={6}&usedcash={7}&buycash={8}&code={9}&appversion={10}&behavior={11}&usecash={12}&logger={13}&ij={14}&sp={15}&&purchase_count={16}", Common.commonURL + "profiles/action", DataManager.instance.UniqueID, DataManager.instance.sActionCount.Value, DataManager.instance.mServerConfirmToken, DataManager.instance.sTotalPlayLongTime.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value, DataManager.instance.sBuyTotalMagicStone.Value, Model.HDAppCheck.GetCode(), Common.Version, "Define5_6", useCost.Value, NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value, DataManager.instance.pcCount.Value);
                LanviRex.NetworkManager.instance.DirectWeb_Request(url, new LanviRex.DirectNetworkCallBack(GambleCallback));
                DataManager.instance.mStoreBuyingFlag = true;
            }
        }
    }

    public void ClickNormalGambleFree()
    {
        if (DataManager.instance.isInventoryFullAndAdvice(0))
        {
            return;
        }
        // Free normal gamble: uses one ticket locally and shows the result without a server call.
        DataManager.instance.useGambleTicket(HDDefine.ItemGambleType.Normal, 1);
        ArtifactGamblePopup gamblePopup = DormeBex.PopupManager.instance.CreatePopup<ArtifactGamblePopup>(HDDefine.PopupType.GamblePopup);
        gamblePopup.Setting(HDDefine.ItemGambleType.Normal, 0);
        GambleInitialize();
    }

    public void ClickBestGambleFree()
    {
        if (DataManager.instance.isInventoryFullAndAdvice(0))
        {
            return;
        }
        // Free best gamble goes through the server. GambleCallback's Best branch uses the ticket
        // only after acceptance.
        DataManager.instance.TouchBlock(true, true);
        DataManager.instance.mStoreBuyingFlag = true;
        useCost.Value = 1;
        mNowGambleUO = DM.BuyNetworkItem(HDDefine.ItemGambleType.Best, HDDefine.Grade.Star1);
        mItemGambleType = HDDefine.ItemGambleType.Best;
        string url = string.Format("{0}?uuid={1}&action_count={2}&token={3}&playtime={4}&nowcash={5}&getcash={6}&usedcash={7}&buycash={8}&code={9}&appversion={10}&behavior={11}&usecash={12}&logger={13}&ij={14}&sp={15}&purchase_count={16}", Common.commonURL + "profiles/action", DataManager.instance.UniqueID, DataManager.instance.sActionCount.Value, DataManager.instance.mServerConfirmToken, DataManager.instance.sTotalPlayLongTime.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value, DataManager.instance.sBuyTotalMagicStone.Value, Model.HDAppCheck.GetCode(), Common.Version, "BestGambleFree", useCost.Value, NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value, DataManager.instance.pcCount.Value);
        LanviRex.NetworkManager.instance.DirectWeb_Request(url, new LanviRex.DirectNetworkCallBack(GambleCallback));
    }

    /// <summary>
    /// Maps a reinforce level 0..4 to its localized package text, with the job name inserted. Any
    /// other level yields an empty string.
    /// </summary>
    private string GetHeroPackageComment(int reinforce, string name)
    {
        switch (reinforce)
        {
            case 0:
                return string.Format(HDTextLanguage.TextManager.instance.GetText("PacakgeStore_Hero0_5"), name);
            case 1:
                return string.Format(HDTextLanguage.TextManager.instance.GetText("PacakgeStore_Hero1_5"), name);
            case 2:
                return string.Format(HDTextLanguage.TextManager.instance.GetText("PacakgeStore_Hero2_5"), name);
            case 3:
                return string.Format(HDTextLanguage.TextManager.instance.GetText("PacakgeStore_Hero3_5"), name);
            case 4:
                return string.Format(HDTextLanguage.TextManager.instance.GetText("PacakgeStore_Hero4_5"), name);
            default:
                return string.Empty;
        }
    }

    public void ClickGamblePercent()
    {
        Application.OpenURL("http://cafe.example/board/3");
    }

    /// <summary>
    /// Opens the VOC popup on the first confirm only; vocCount stays above zero for the popup's
    /// lifetime.
    /// </summary>
    private void BlockYes()
    {
        if (vocCount == 0)
        {
            DormeBex.PopupManager.instance.CreatePopup<VocPopup>(HDDefine.PopupType.VocPopup);
            vocCount++;
        }
    }

    private void AbusingCheckYes()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }

    public void ClickClosePopup()
    {
        DeleteMethod();
    }

    /// <summary>
    /// Rechecks main tab notifications so badges match purchases made here, then closes the popup.
    /// </summary>
    private void DeleteMethod()
    {
        DataManager.instance.GM.MainTabNotiCheck();
        ClosePopup();
    }

    /// <summary>
    /// Normal rune gamble, fully local: charges cash, rolls a rune from the normal tier, adds it,
    /// and updates achievements and rune sync before showing the result.
    /// </summary>
    public void ClickRuneGamble1()
    {
        if (DM.isRuneInventoryFullAndAdvice(0))
        {
            return;
        }
        if (DataManager.instance.sCash.Value >= DM.sRuneGambleNormalCost.Value)
        {
            DM.useCash(DM.sRuneGambleNormalCost.Value);
            int gambleIndex = DM.GetGambleIndex(Common.NormalRuneTier);
            HDStruct.RuneItem rune = DM.BuyRuneItem(Common.NormalRuneRange + gambleIndex, false);
            DataManager.instance.AddRuneItem(rune);
            // The reinforce achievement receives the rune's reinforce value plus one, e.g. a rune
            // at reinforce 2 reports 3.
            DM.AddAchievementCountDirect(HDDefine.AchievementType.RuneReinforce, rune.nRuneReinforce.Value + 1);
            DM.AddAchievementCount(HDDefine.AchievementType.RuneGet, 1);
            DM.SynchronizationRuneItem();
            RuneGamblePopup runePopup = DormeBex.PopupManager.instance.CreatePopup<RuneGamblePopup>(HDDefine.PopupType.RuneGamblePopup);
            // The second argument picks the result popup's mode: 0 here, 1 for paid best runes, 2
            // for powder and free runes.
            runePopup.Setting(rune.nUniqueIndex, 0);
        }
        else
        {
            SelectPopup lackPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            lackPopup.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")), false, new SelectPopup.ButtonDelegate(DataManager.instance.MagicStoneLackGotoShop), null, true);
        }
    }

    public void ClickRuneGamble2()
    {
        if (DM.isRuneInventoryFullAndAdvice(0))
        {
            return;
        }
        if (DataManager.instance.sCash.Value >= DM.sRuneGambleBestCost.Value)
        {
            // Best rune gamble: checks cash, locks touch, rolls the rune and sends the request.
            // The cash is deducted in RuneGambleCallback.
            DataManager.instance.TouchBlock(true, true);
            // Reports usecash as a literal 1, not the rune price.
            string url = string.Format("{0}?uuid={1}&action_count={2}&token={3}&playtime={4}&nowcash={5}&getcash={6}&usedcash={7}&buycash={8}&code={9}&appversion={10}&behavior={11}&usecash={12}&logger={13}&ij={14}&sp={15}&purchase_count={16}", Common.commonURL + "profiles/action", DataManager.instance.UniqueID, DataManager.instance.sActionCount.Value, DataManager.instance.mServerConfirmToken, DataManager.instance.sTotalPlayLongTime.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value, DataManager.instance.sBuyTotalMagicStone.Value, Model.HDAppCheck.GetCode(), Common.Version, "Rune2", 1, NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value, DataManager.instance.pcCount.Value);
            int gambleIndex = DM.GetGambleIndex(Common.BestRuneTier);
            mNowRuneObject = DM.BuyRuneItem(Common.BestRuneRange + gambleIndex, true);
            LanviRex.NetworkManager.instance.DirectWeb_Request(url, new LanviRex.DirectNetworkCallBack(RuneGambleCallback));
            DataManager.instance.mStoreBuyingFlag = true;
        }
        else
        {
            SelectPopup lackPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            lackPopup.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")), false, new SelectPopup.ButtonDelegate(DataManager.instance.MagicStoneLackGotoShop), null, true);
        }
    }

    public void ClickRuneGamble3()
    {
        if (DM.isRuneInventoryFullAndAdvice(0))
        {
            return;
        }
        // Powder rune gamble costs a fixed 2 magic powder points and resolves locally.
        if (DM.sMagicPowderPoint.Value >= 2)
        {
            DM.useMagicPowderPoint(2);
            int gambleIndex = DM.GetGambleIndex(Common.PowderRuneTier);
            HDStruct.RuneItem rune = DM.BuyRuneItem(Common.PowderRuneRange + gambleIndex, false);
            DataManager.instance.AddRuneItem(rune);
            DM.AddAchievementCountDirect(HDDefine.AchievementType.RuneReinforce, rune.nRuneReinforce.Value + 1);
            DM.AddAchievementCount(HDDefine.AchievementType.RuneGet, 1);
            DM.SynchronizationRuneItem();
            RuneGamblePopup runePopup = DormeBex.PopupManager.instance.CreatePopup<RuneGamblePopup>(HDDefine.PopupType.RuneGamblePopup);
            runePopup.Setting(rune.nUniqueIndex, 2);
        }
        else
        {
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Common_MagicPowderLack"), false);
        }
    }

    public void ClickRuneGamble1Free()
    {
        if (DM.isRuneInventoryFullAndAdvice(0))
        {
            return;
        }
        // Free normal rune: uses one free count, resolves locally, then refreshes the gamble tab
        // so the button and badge update.
        if (DM.sNormalRuneGamble.Value > 0)
        {
            DM.sNormalRuneGamble.Value--;
            int gambleIndex = DM.GetGambleIndex(Common.NormalRuneTier);
            HDStruct.RuneItem rune = DM.BuyRuneItem(Common.NormalRuneRange + gambleIndex, false);
            DataManager.instance.AddRuneItem(rune);
            DM.AddAchievementCountDirect(HDDefine.AchievementType.RuneReinforce, rune.nRuneReinforce.Value + 1);
            DM.AddAchievementCount(HDDefine.AchievementType.RuneGet, 1);
            DM.SynchronizationRuneItem();
            RuneGamblePopup runePopup = DormeBex.PopupManager.instance.CreatePopup<RuneGamblePopup>(HDDefine.PopupType.RuneGamblePopup);
            runePopup.Setting(rune.nUniqueIndex, 2);
            GambleTabRefresh();
        }
    }

    public void ClickRuneGamble2Free()
    {
        if (DM.isRuneInventoryFullAndAdvice(0))
        {
            return;
        }
        // Free best rune goes through the server. The free count is decremented in
        // RuneFreeGambleCallback on acceptance.
        if (DM.sBestRuneGamble.Value > 0)
        {
            DataManager.instance.TouchBlock(true, true);
            string url = string.Format("{0}?uuid={1}&action_count={2}&token={3}&playtime={4}&nowcash={5}&getcash={6}&usedcash={7}&buycash={8}&code={9}&appversion={10}&behavior={11}&usecash={12}&logger={13}&ij={14}&sp={15}&purchase_count={16}", Common.commonURL + "profiles/action", DataManager.instance.UniqueID, DataManager.instance.sActionCount.Value, DataManager.instance.mServerConfirmToken, DataManager.instance.sTotalPlayLongTime.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value, DataManager.instance.sBuyTotalMagicStone.Value, Model.HDAppCheck.GetCode(), Common.Version, "Rune2Free", 1, NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value, DataManager.instance.pcCount.Value);
            int gambleIndex = DM.GetGambleIndex(Common.BestRuneTier);
            mNowRuneObject = DM.BuyRuneItem(Common.BestRuneRange + gambleIndex, true);
            LanviRex.NetworkManager.instance.DirectWeb_Request(url, new LanviRex.DirectNetworkCallBack(RuneFreeGambleCallback));
            DataManager.instance.mStoreBuyingFlag = true;
        }
    }

    /// <summary>
    /// Handles the paid best rune reply. Lock and buying flag are cleared first, whatever the
    /// result.
    /// </summary>
    private void RuneGambleCallback(LanviRex.LanviRexCode netCode, string strResult)
    {
        DataManager.instance.TouchBlock(false, false);
        DataManager.instance.mStoreBuyingFlag = false;
        switch (netCode)
        {
            case LanviRex.LanviRexCode.NetworkSuccess:
                LitJson.JsonData json = LitJson.JsonMapper.ToObject(strResult);
                switch (int.Parse(json["result"].ToString()))
                {
                    case 0:
                        DataManager.instance.IsAbusingUser = false;
                        // On acceptance the action count is incremented locally and sent, not read
                        // from the response as the item gamble callbacks do.
                        DataManager.instance.sActionCount.Value++;
                        LanviRex.NetworkManager.instance.Web_Request(new Web_ActionCount(null), false);
                        // Charges the best rune price as it is at callback time, then adds the
                        // pre-rolled rune and shows it in popup mode 1.
                        DM.useCash(DM.sRuneGambleBestCost.Value);
                        int runeIndex = DataManager.instance.AddRuneNetworkItem(mNowRuneObject);
                        DM.AddAchievementCountDirect(HDDefine.AchievementType.RuneReinforce, mNowRuneObject.nRuneReinforce.Value + 1);
                        DM.AddAchievementCount(HDDefine.AchievementType.RuneGet, 1);
                        RuneGamblePopup runePopup = DormeBex.PopupManager.instance.CreatePopup<RuneGamblePopup>(HDDefine.PopupType.RuneGamblePopup);
                        runePopup.Setting(runeIndex, 1);
                        DM.SynchronizationRuneItem();
                        DataManager.instance.SaveDataFile();
                        break;
                    case -10:
                        DataManager.instance.IsAbusingUser = true;
                        SelectPopup blockPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        blockPopup.Setting(HDTextLanguage.TextManager.instance.GetText("BlockTitleText"), HDTextLanguage.TextManager.instance.GetText("BlockCommentText"), true, new SelectPopup.ButtonDelegate(BlockYes), null, false);
                        break;
                    case -1:
                        SelectPopup errorPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        errorPopup.Setting(HDTextLanguage.TextManager.instance.GetText("NetworkErrorTitleText"), HDTextLanguage.TextManager.instance.GetText("NetworkErrorCommentText"), true, new SelectPopup.ButtonDelegate(ErrorCallback), null, false);
                        break;
                    case -2:
                        DataManager.instance.sAbusingCount.Value++;
                        Model.Slack slack = new Model.Slack();
                        slack.PushAbusing(Model.Slack.Channel.Abusing);
                        DataManager.instance.sActionCount.Value = int.Parse(json["action_count"].ToString());
                        DataManager.instance.SaveDataFile();
                        SelectPopup abusingPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        abusingPopup.Setting(HDTextLanguage.TextManager.instance.GetText("AbusingTitleText"), HDTextLanguage.TextManager.instance.GetText("AbusingCommentText"), true, new SelectPopup.ButtonDelegate(AbusingCheckYes), null, true);
                        break;
                    case -4:
                        DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("SignTokenErrorText"), false, HDDefine.PopupAddType.Overlap);
                        break;
                }
                break;
            case LanviRex.LanviRexCode.NetworkPoor:
            case LanviRex.LanviRexCode.NotReachable:
                DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"), false, HDDefine.PopupAddType.Overlap);
                break;
        }
    }

    /// <summary>
    /// Free best rune reply. It follows the same structure as RuneGambleCallback, but consumes a
    /// free count instead of cash.
    /// </summary>
    private void RuneFreeGambleCallback(LanviRex.LanviRexCode netCode, string strResult)
    {
        DataManager.instance.TouchBlock(false, false);
        DataManager.instance.mStoreBuyingFlag = false;
        switch (netCode)
        {
            case LanviRex.LanviRexCode.NetworkSuccess:
                LitJson.JsonData json = LitJson.JsonMapper.ToObject(strResult);
                switch (int.Parse(json["result"].ToString()))
                {
                    case 0:
                        DataManager.instance.IsAbusingUser = false;
                        DataManager.instance.sActionCount.Value++;
                        LanviRex.NetworkManager.instance.Web_Request(new Web_ActionCount(null), false);
                        // The free best rune count drops only here, after the server accepted.
                        // GambleTabRefresh then updates the button and badge.
                        DM.sBestRuneGamble.Value--;
                        int runeIndex = DataManager.instance.AddRuneNetworkItem(mNowRuneObject);
                        DM.AddAchievementCountDirect(HDDefine.AchievementType.RuneReinforce, mNowRuneObject.nRuneReinforce.Value + 1);
                        DM.AddAchievementCount(HDDefine.AchievementType.RuneGet, 1);
                        RuneGamblePopup runePopup = DormeBex.PopupManager.instance.CreatePopup<RuneGamblePopup>(HDDefine.PopupType.RuneGamblePopup);
                        runePopup.Setting(runeIndex, 2);
                        DM.SynchronizationRuneItem();
                        DataManager.instance.SaveDataFile();
                        GambleTabRefresh();
                        break;
                    case -10:
                        DataManager.instance.IsAbusingUser = true;
                        SelectPopup blockPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        blockPopup.Setting(HDTextLanguage.TextManager.instance.GetText("BlockTitleText"), HDTextLanguage.TextManager.instance.GetText("BlockCommentText"), true, new SelectPopup.ButtonDelegate(BlockYes), null, false);
                        break;
                    case -1:
                        SelectPopup errorPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        errorPopup.Setting(HDTextLanguage.TextManager.instance.GetText("NetworkErrorTitleText"), HDTextLanguage.TextManager.instance.GetText("NetworkErrorCommentText"), true, new SelectPopup.ButtonDelegate(ErrorCallback), null, false);
                        break;
                    case -2:
                        DataManager.instance.sAbusingCount.Value++;
                        Model.Slack slack = new Model.Slack();
                        slack.PushAbusing(Model.Slack.Channel.Abusing);
                        DataManager.instance.sActionCount.Value = int.Parse(json["action_count"].ToString());
                        DataManager.instance.SaveDataFile();
                        SelectPopup abusingPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                        abusingPopup.Setting(HDTextLanguage.TextManager.instance.GetText("AbusingTitleText"), HDTextLanguage.TextManager.instance.GetText("AbusingCommentText"), true, new SelectPopup.ButtonDelegate(AbusingCheckYes), null, true);
                        break;
                    case -4:
                        DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("SignTokenErrorText"), false, HDDefine.PopupAddType.Overlap);
                        break;
                }
                break;
            case LanviRex.LanviRexCode.NetworkPoor:
            case LanviRex.LanviRexCode.NotReachable:
                DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"), false, HDDefine.PopupAddType.Overlap);
                break;
        }
    }

    /// <summary>
    /// Confirm handler for the network error popup; it only closes the select popup.
    /// </summary>
    private void ErrorCallback()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }
}
