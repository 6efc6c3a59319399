/*
 * Shows one inventory item's equipped rune (its sprite, reinforce level and ability text) beside a
 * scrolling list of rune inventory cells, and lets the player unequip it. Setting loads the item
 * by inventory index, publishes that index on DataManager, sorts the shared rune list and lays out
 * a fixed pool of cells. UpdatePopup then runs every frame: it re-runs Setting whenever
 * DataManager raises RuneRefreshFlag, refreshes the currency labels, and recycles the cell pool so
 * a short array can page through every rune slot. Closing through DeleteMethod refreshes an open
 * InventoryItemPopup first.
 */
using UnityEngine;
using System;
using HDDefine;
using HDTextLanguage;
using HDStruct;


public class RuneUsePopup : DormeBex.PopupBase
{
    /// <summary>
    /// Indexed in step with InventorySortButtons; both need at least four entries for the sprite
    /// swap below.
    /// </summary>
    public UISprite[] InventorySortButtonsSprite;
    public UIButton[] InventorySortButtons;
    public HDButton CloseButton;
    public UILabel GoldLabel;
    public UILabel CashLabel;
    public InventoryObject mInventoryObject;
    public UIWidget mRuneRect;
    public UISprite mRuneSprite;
    public HDLabel mRuneAbilityLabel;
    public HDLabel mRuneReinforceLabel;
    public GameObject UnUseButtonObject;

    /// <summary>
    /// Inventory index of the item whose rune is shown; Setting stores it, and Refresh,
    /// RefreshInfomation and ClickUnUseButton reuse it.
    /// </summary>
    private int mObjectIndex;
    /// <summary>
    /// Item fetched from DataManager for mObjectIndex; only slot 0 of its vRuneSlot list is ever
    /// read here.
    /// </summary>
    private UniversalObject mUO;

    public Transform mScrollTrans;
    public UIPanel mScrollPanel;
    public UIScrollView mScrollView;
    public UIGrid mScrollGrid;
    /// <summary>
    /// Pool of recycled cells: data row k is shown by cell k % vCellList.Length while k lies in the
    /// visible window starting at mCellNowIndex.
    /// </summary>
    public RuneInvenCell[] vCellList;

    /// <summary>
    /// First data row in the visible window; it stays in the range 0 to mListMaxValue.
    /// </summary>
    private int mCellNowIndex;
    /// <summary>
    /// Number of rows to shift this frame, recomputed before each recycling pass.
    /// </summary>
    private int mScrollRevision;
    /// <summary>
    /// Cell size scaled to the screen by ScrollInitialize; the y component is the row pitch used in
    /// all scroll thresholds.
    /// </summary>
    private Vector2 mCellSize;
    /// <summary>
    /// How far the window can advance: total slots minus pool size, or 0 when the pool covers every
    /// slot.
    /// </summary>
    private int mListMaxValue;

    private DataManager DM;

    public SortType mInventorySortType;

    /// <summary>
    /// Inventory index picked in SelectItem; -1 until a pick is made.
    /// </summary>
    private int SelectIndex = -1;

    protected override void InitializePopup()
	{
		// Caches the tweens, panel and background used by the PopupBase show and hide animations.
		m_MeObject = this.gameObject;

		m_TweenPosition 	= GetComponentInChildren<TweenPosition>();
		m_TweenRotation 	= GetComponentInChildren<TweenRotation>();
		m_TweenScale 		= GetComponentInChildren<TweenScale>();

		m_TweenAlpha 		= MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha	= BackgroundSprite.GetComponent<TweenAlpha>();

		m_Panel				= GetComponent<UIPanel>();

		BackgroundObject    = this.transform.Find("BackgroundPanel").gameObject;

		SetAppearAnimationType (PopupAnimationType.Scale2);

        DM = DataManager.instance;

		// Routes the base class delete path through DeleteMethod so the inventory popup is
		// refreshed before this one closes.
		DeleteDelegate = DeleteMethod;
		if (CloseButton != null) {
			CloseButton.NoButtonFlag = true;
		}
    }

    protected override void StartPopup()
    {

    }
    protected override void EnablePopup()
    {
        // Gives the scroll panel one more depth step and a render queue ten higher than the
        // popup's own panel, with the same sorting order, so the list draws above the popup
        // background.
        this.mScrollPanel.depth = this.m_Panel.depth + 1;
        this.mScrollPanel.sortingOrder = this.m_Panel.sortingOrder;
        this.mScrollPanel.startingRenderQueue = this.m_Panel.startingRenderQueue + 10;
    }
    protected override void DisablePopup()
    {

    }

    /// <summary>
    /// Cached to -1 so the first frame on top always writes the labels; after that a label is
    /// rewritten only when its value changes.
    /// </summary>
    long mInventoryGold = -1;
    int mInventoryCash = -1;

    protected override void UpdatePopup()
	{
        // The flag is cleared before Setting runs, so one raise causes exactly one rebuild.
        if (DM.RuneRefreshFlag)
        {
            DM.RuneRefreshFlag = false;
            Setting(mObjectIndex);
        }

        // Currency labels update only while this popup is the topmost one.
        if (DormeBex.PopupManager.instance.GetTopDepthPopupType() == ePopupType)
        {
            if (mInventoryGold != DM.sGold.Value)
            {
                this.GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
                mInventoryGold = DM.sGold.Value;
            }

            if (mInventoryCash != DM.sCash.Value)
            {
                this.CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
                mInventoryCash = DM.sCash.Value;
            }
        }

        // Forward recycling starts once the content has scrolled more than two rows past the
        // window start, as long as the window can still advance. Example with an 8-cell pool,
        // 130-unit rows and mCellNowIndex 0: y = 300 exceeds 260, so one row is shifted.
        if (this.mScrollTrans.localPosition.y > (mCellNowIndex + 2) * mCellSize.y && this.mListMaxValue > mCellNowIndex)
        {
            // Rows to shift, rounded up: for the example, ceil((300 - 260) / 130) = 1.
            this.mScrollRevision = Mathf.CeilToInt(((this.mScrollTrans.localPosition.y - (mCellNowIndex + 2) * mCellSize.y) / mCellSize.y));
            for (int i = 0; i < this.mScrollRevision; i++)
            {
                // Stops at the last window position even when the computed shift count is larger.
                if (this.mListMaxValue == mCellNowIndex)
                    break;

                // The cell showing the top row of the window is moved one full pool height down,
                // so it becomes the new bottom row.
                RuneInvenCell cell = this.vCellList[this.mCellNowIndex % this.vCellList.Length];
                Vector3 cellPosition = cell.CellTrans.localPosition;
                cellPosition.y -= mCellSize.y * this.vCellList.Length;
                cell.CellTrans.localPosition = cellPosition;

                this.mCellNowIndex += 1;
                // After the increment, mCellNowIndex + Length - 1 is the new bottom data row: in
                // the example, cell 0 moves from row 0 to row 8.
                cell.UseNext(this.mCellNowIndex + this.vCellList.Length - 1);
            }
            // The children have moved, so the scroll view's bounds are recomputed, and the spring
            // is stopped so it does not pull the content back to the old bounds.
            this.mScrollView.UpdateBounds();
            this.mScrollView.DisableSpring();
        }
        else if (this.mCellNowIndex > 0)
        {
            // Backward recycling uses a threshold one row lower than forward recycling. The gap
            // stops the two branches from undoing each other: after the forward example,
            // mCellNowIndex is 1, and y = 300 is not below 260.
            if (this.mScrollTrans.localPosition.y < (mCellNowIndex + 1) * mCellSize.y)
            {
                // Example: mCellNowIndex 3, 130-unit rows and y = 400 give ceil((520 - 400) / 130)
                // = 1 row to shift back.
                this.mScrollRevision = Mathf.CeilToInt((((mCellNowIndex + 1) * mCellSize.y) - this.mScrollTrans.localPosition.y) / mCellSize.y);
                for (int i = 0; i < mScrollRevision; i++)
                {
                    if (this.mCellNowIndex == 0)
                        break;

                    // Picks the cell showing the bottom row, which is row mCellNowIndex + Length -
                    // 1. With 8 cells and mCellNowIndex 3 that is row 10, held by cell (3 + 7) % 8
                    // = 2.
                    RuneInvenCell cell = this.vCellList[(mCellNowIndex + this.vCellList.Length - 1) % this.vCellList.Length];
                    Vector3 cellPosition = cell.CellTrans.localPosition;
                    cellPosition.y += mCellSize.y * this.vCellList.Length;
                    cell.CellTrans.localPosition = cellPosition;

                    this.mCellNowIndex -= 1;
                    // The moved cell now shows the new top row: row 2 in the example.
                    cell.UsePrev(mCellNowIndex);
                }
                this.mScrollView.UpdateBounds();
                this.mScrollView.DisableSpring();
            }
        }
    }

    /// <summary>
    /// Full rebuild for the item at inventory index Index. Refresh, RefreshInfomation and
    /// ClickUnUseButton all lead back to this same sequence.
    /// </summary>
    public void Setting(int Index)
    {       
        mObjectIndex = Index;
        mUO = DM.GetInventoryItem(mObjectIndex);

        
        // Stores the item index on DataManager, so code that reads mRuneSelectWeaponIndex sees the
        // item this popup shows.
        DM.mRuneSelectWeaponIndex = Index;

        this.mRuneSprite.gameObject.SetActive(true);
        SpriteSetting();
        RuneAbilityTextSetting();
        mInventoryObject.ItemSetting(Index, false);

        this.mCellNowIndex = 0;
        // The total slot count is the purchased rune slots plus the default count. Example: 30
        // slots and an 8-cell pool give mListMaxValue = 22.
        if (vCellList.Length >= DM.sRuneInventoryValue.Value + Common.DefaultRuneInventoryCount)
            this.mListMaxValue = 0;
        else
            this.mListMaxValue = (DM.sRuneInventoryValue.Value + Common.DefaultRuneInventoryCount) - vCellList.Length;

        // Sorting runs before ScrollInitialize, so the shared rune list is already in grade order
        // when the cells are initialised.
        ClickGradeSort();

     
        ScrollInitialize();

        // Shows one more than the stored reinforce value: a stored 0 is displayed as "+1". With no
        // rune, the label is cleared.
        mRuneReinforceLabel.gameObject.SetActive(true);
        if (mUO.vRuneSlot.Count > 0)
        {
            mRuneReinforceLabel.ForceText(string.Format("+{0}", mUO.vRuneSlot[0].nRuneReinforce.Value + 1));
        }
        else
        {
            mRuneReinforceLabel.ForceText(string.Empty);
        }
    }

    /// <summary>
    /// Repeats Setting for the current index. Unlike Setting, it leaves the reinforce label as it
    /// is when the item has no rune.
    /// </summary>
    public void Refresh()
    {
      
        mUO = DM.GetInventoryItem(mObjectIndex);


        DM.mRuneSelectWeaponIndex = mObjectIndex;

        this.mRuneSprite.gameObject.SetActive(true);
        SpriteSetting();
        RuneAbilityTextSetting();
        mInventoryObject.ItemSetting(mObjectIndex, false);

        this.mCellNowIndex = 0;
        if (vCellList.Length >= DM.sRuneInventoryValue.Value + Common.DefaultRuneInventoryCount)
            this.mListMaxValue = 0;
        else
            this.mListMaxValue = (DM.sRuneInventoryValue.Value + Common.DefaultRuneInventoryCount) - vCellList.Length;

        ClickGradeSort();

        ScrollInitialize();

        if (mUO.vRuneSlot.Count > 0)
        {
            mRuneReinforceLabel.gameObject.SetActive(true);
            mRuneReinforceLabel.ForceText(string.Format("+{0}", mUO.vRuneSlot[0].nRuneReinforce.Value + 1));
        }
    }

    /// <summary>
    /// Scales the 656 by 130 reference cell by the background width over 720, or by the screen
    /// width over 720 when the screen is narrower. Example: a 540-wide screen with a 720-wide
    /// background gives 0.75, so cells are 492 by 97.5.
    /// </summary>
    void ScrollInitialize()
    {
        float screenScale = MainBackgroundSprite.width / 720.0f;
        if (DM.ScreenSize.x < MainBackgroundSprite.width)
            screenScale = DM.ScreenSize.x / 720.0f;

        this.mCellSize = new Vector2(656.0f * screenScale, 130.0f * screenScale);


        this.mScrollGrid.cellWidth = mCellSize.x;
        this.mScrollGrid.cellHeight = mCellSize.y;
        for (int i = 0; i < this.vCellList.Length; i++)
        {
            // Widget sizes are truncated to whole units (97.5 becomes 97), while mCellSize keeps
            // the fractional value for the scroll maths.
            vCellList[i].GetComponent<UIWidget>().width = (int)mCellSize.x;
            vCellList[i].GetComponent<UIWidget>().height = (int)mCellSize.y;

            // Cells beyond the total slot count are hidden, so a small inventory shows only its
            // own rows.
            if (i < DM.sRuneInventoryValue.Value + Common.DefaultRuneInventoryCount)
            {
                this.vCellList[i].gameObject.SetActive(true);
                this.vCellList[i].UseInit(i);
            }
            else
            {
                this.vCellList[i].gameObject.SetActive(false);

            }
        }

        // Lays the active cells out on the grid first, then returns the scroll view to its start.
        // This matches mCellNowIndex being reset to 0 just before.
        this.mScrollGrid.Reposition();
        this.mScrollView.ResetPosition();
    }

    /// <summary>
    /// Handler for picking an inventory object. A picked object with index -1 is ignored.
    /// </summary>
    public void SelectItem(GameObject io)
    {
        InventoryObject invenObj = io.GetComponent<InventoryObject>();
        if (invenObj.mObjectIndex == -1)
            return;

        SelectIndex = invenObj.mObjectIndex;
        // Clears the picked index from the first five slots of the current deck before writing it
        // into the selected slot, so it cannot appear twice among them.
        for (int i = 0; i < 5; i++)
        {
            if (DM.vDeckStorage[DM.mDeckType].ItemIndexs[i] == SelectIndex)
            {
                DM.vDeckStorage[DM.mDeckType].ItemIndexs[i] = -1;
            }
        }
        DM.vDeckStorage[DM.mDeckType].ItemIndexs[DM.mSelectItemOrder] = SelectIndex;

        // Refreshes the deck popup only if it is open, then closes this popup.
        SelectDeckPopup sdp = DormeBex.PopupManager.instance.GetPopup<SelectDeckPopup>(HDDefine.PopupType.SelectDeckPopup);
        if (sdp != null)
        {
            sdp.Refresh();
        }


        ClosePopup();
    }

    public void CloseSelectItemPopup()
    {
        DeleteMethod();
    }

    /// <summary>
    /// Close path that is also installed as DeleteDelegate; it refreshes the inventory item popup,
    /// if present, before closing.
    /// </summary>
    void DeleteMethod()
    {
       
        InventoryItemPopup iip = DormeBex.PopupManager.instance.GetPopup<InventoryItemPopup>(HDDefine.PopupType.InventoryItemPopup);
        if (iip != null)
        {
            iip.Refresh();
        }

        ClosePopup();
    }

    void InventoryRefresh()
    {
    }

    /// <summary>
    /// Marks the button at index as active with the "ui_inven_4" sprite and sets the other three to
    /// "ui_inven_5", on both the sprite and the button's normal state.
    /// </summary>
    private void sortButtonChangeImage(int index)
    {
        for (int i = 0; i < 4; i++)
        {
            if (i == index)
            {
                InventorySortButtonsSprite[i].spriteName = "ui_inven_4";
                InventorySortButtons[i].normalSprite = "ui_inven_4";             
            }
            else
            {
                InventorySortButtonsSprite[i].spriteName = "ui_inven_5";
                InventorySortButtons[i].normalSprite = "ui_inven_5";
            }
        }
    }

    /// <summary>
    /// Builds the ability text from rune slot 0. The shape picks the text key and the ability type
    /// picks the arguments. For example, a Rectangle rune with Rectangle_FireAttackUp formats
    /// "RuneAbility_RectangleText" with the localised fire name and the ability value.
    /// </summary>
    private void RuneAbilityTextSetting()
    {
        if (mUO.vRuneSlot.Count != 0)
        {
            // An ability type that is not listed under its shape leaves the label's previous text
            // in place.
            switch (mUO.vRuneSlot[0].eRuneType)
            {
                case RuneType.Triangle:
                    switch (mUO.vRuneSlot[0].eRuneAbilityType)
                    {
                        case RuneAbilityType.Triangle_4AttackUp:
                        case RuneAbilityType.Triangle_6AttackUp:
                            // Two ability types share each count text here; both pass the pair 4
                            // and 6 and differ only in the rune's value. The Pentagon and Circle
                            // cases follow the same pattern.
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_TriangleText"), 4, 6, mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Triangle_5AttackUp:
                        case RuneAbilityType.Triangle_7AttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_TriangleText"), 5, 7, mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                    }
                    break;
                case RuneType.Rectangle:
                    switch (mUO.vRuneSlot[0].eRuneAbilityType)
                    {
                        case RuneAbilityType.Rectangle_FireAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"),
                                TextManager.instance.GetText("Common_AttributeFire"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Rectangle_WaterAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeWater"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Rectangle_ThunderAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeThunder"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Rectangle_EarthAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeEarth"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Rectangle_LightAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeLight"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Rectangle_DarkAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeDark"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Rectangle_NeurtalAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_RectangleText"), TextManager.instance.GetText("Common_AttributeNeurtal"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                    }
                    break;
                case RuneType.Pentagon:
                    switch (mUO.vRuneSlot[0].eRuneAbilityType)
                    {
                        case RuneAbilityType.Pentagon_4CriticalUp:
                        case RuneAbilityType.Pentagon_6CriticalUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_PentagonText"), 4, 6, mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Pentagon_5CriticalUp:
                        case RuneAbilityType.Pentagon_7CriticalUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_PentagonText"), 5, 7, mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                    }
                    break;
                case RuneType.Hexagon:
                    switch (mUO.vRuneSlot[0].eRuneAbilityType)
                    {
                        case RuneAbilityType.Hexagon_FireCriticalUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeFire"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Hexagon_WaterCriticalUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeWater"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Hexagon_ThunderCriticalUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeThunder"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Hexagon_EarthCriticalUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeEarth"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Hexagon_LightCriticalUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeLight"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Hexagon_DarkCriticalUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeDark"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Hexagon_NeurtalCriticalUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_HexagonText"), TextManager.instance.GetText("Common_AttributeNeurtal"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                    }
                    break;
                case RuneType.Circle:
                    switch (mUO.vRuneSlot[0].eRuneAbilityType)
                    {
                        case RuneAbilityType.Circle_4MaxAttackUp:
                        case RuneAbilityType.Circle_6MaxAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_CircleText"), 4, 6, mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Circle_5MaxAttackUp:
                        case RuneAbilityType.Circle_7MaxAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_CircleText"), 5, 7, mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                    }
                    break;
                case RuneType.Star:
                    switch (mUO.vRuneSlot[0].eRuneAbilityType)
                    {
                        case RuneAbilityType.Star_FireMaxAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeFire"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Star_WaterMaxAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeWater"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Star_ThunderMaxAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeThunder"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Star_EarthMaxAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeEarth"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Star_LightMaxAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeLight"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Star_DarkMaxAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeDark"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case RuneAbilityType.Star_NeurtalMaxAttackUp:
                            mRuneAbilityLabel.ForceText(string.Format(TextManager.instance.GetText("RuneAbility_StarText"), TextManager.instance.GetText("Common_AttributeNeurtal"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                    }
                    break;
            }
        }
        else
        {
            // With no rune equipped, the label shows the shared empty-ability text.
            mRuneAbilityLabel.ForceText(TextManager.instance.GetText("JobAbilityEmptyText"));
        }
    }

    /// <summary>
    /// Sets the rune image and toggles the unequip button. With no rune, both the sprite and the
    /// button are hidden.
    /// </summary>
    private void SpriteSetting()
    {
        if (mUO.vRuneSlot.Count > 0)
        {
            mRuneSprite.spriteName = DM.GetRuneSpriteName(mUO.vRuneSlot[0].eRuneType, mUO.vRuneSlot[0].nRuneReinforce.Value);
            // Resets the sprite to its native size, so the scaling below always starts from the
            // atlas dimensions.
            mRuneSprite.MakePixelPerfect();

            float spriteScale = 0;
            switch (mUO.vRuneSlot[0].eRuneType)
            {
                case RuneType.Rectangle:
                    spriteScale = 0.6f;
                    break;
                case RuneType.Pentagon:
                    spriteScale = 0.57f;
                    break;
                case RuneType.Hexagon:
                    spriteScale = 0.45f;
                    break;
                default:
                    spriteScale = 0.5f;
                    break;
            }

            // The per-shape value is subtracted from the fit ratio, not multiplied by it. Example:
            // a 200-wide rect, a 100-wide native sprite and a Rectangle rune give 2.0 - 0.6 = 1.4,
            // so the sprite becomes 140 wide.
            float rectScale = ((float)mRuneRect.width / (float)mRuneSprite.width) - spriteScale;
            mRuneSprite.width = (int)(mRuneSprite.width * rectScale);
            mRuneSprite.height = (int)(mRuneSprite.height * rectScale);

            UnUseButtonObject.SetActive(true);
        }
        else
        {
            mRuneSprite.gameObject.SetActive(false);

            UnUseButtonObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unequips the rune through DataManager, then rebuilds the whole popup from the updated item.
    /// </summary>
    public void ClickUnUseButton()
    {
        DM.RuneUnEquip();
        SpriteSetting();
        RuneAbilityTextSetting();
        Setting(mObjectIndex);
    }

    public void RefreshInfomation()
    {
        Setting(mObjectIndex);
    }

    /// <summary>
    /// Sorts the shared rune list in place: higher reinforce first, then the higher RuneType enum
    /// value first. Full ties return 0, and List.Sort is not stable, so tied runes can change their
    /// relative order.
    /// </summary>
    public void ClickGradeSort()
    {
        DM.vRuneInventoryItemList.Sort((HDStruct.RuneItem u1, HDStruct.RuneItem u2) =>
        {
            if (u1.nRuneReinforce.Value > u2.nRuneReinforce.Value)
            {
                return -1;
            }
            else if (u1.nRuneReinforce.Value < u2.nRuneReinforce.Value)
            {
                return 1;
            }
            else
            {
                if (u1.eRuneType > u2.eRuneType)
                {
                    return -1;
                }
                else if (u1.eRuneType < u2.eRuneType)
                {
                    return 1;
                }
            }

            return 0;
        });
    }
}
