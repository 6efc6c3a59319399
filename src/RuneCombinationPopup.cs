/*
 * Drives a rune-combination screen. The player puts a basic rune and a second rune of the same
 * reinforce level into two slots, pays a gold cost, and gets one rune a level higher in a result
 * slot. Setting, ClickBasicObject, ClickMixObject and Reset fill vInventoryRuneItemList from
 * DataManager's rune inventory, each with its own filter. InventoryInitialize lays that list out
 * in a small pool of row cells, which UpdatePopup recycles during scrolling. ClickMix either
 * finishes the mix at once or, from data reinforce 5 up, sends a server request and finishes in
 * GambleCallback. Both paths set aniState to Result, after which UpdatePopup plays the effect,
 * waits half a second, shows the new rune and calls Reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RuneCombinationPopup : DormeBex.PopupBase
{
    public RuneInventoryObject BasicObject;
    public RuneInventoryObject MixObject;
    public RuneInventoryObject MixResultObject;

    public HDLabel GoldLabel;
    public HDLabel CashLabel;
    public HDLabel ReinforceLabel;
    public HDLabel NeedGoldLabel;
    public HDLabel CombinationButtonLabel;
    public HDLabel SortLevelButtonLabel;
    public HDLabel SortGradeButtonLabel;
    public HDLabel SortReinforceButtonLabel;
    public HDLabel SortAttributeButtonLabel;
    public HDLabel Level1ButtonLabel;
    public UIWidget MixRuneRectBasic;
    public UISprite MixRuneSprite;
    public HDLabel MixOkayButtonLabel;
    public GameObject MixOkayObject;
    public GameObject MixQuestionObject;
    public HDLabel MixIngLabel;
    public GameObject CombinationButtonObject;

    /// <summary>
    /// Index of the rune in the basic slot, into DataManager's rune inventory. -1 means the slot is
    /// empty, and ClickSelectObject uses that to decide whether a tapped rune becomes the basic
    /// rune or the second one.
    /// </summary>
    private int BasicIndex = -1;
    /// <summary>
    /// Index of the second rune in the mix slot. -1 means nothing is chosen, and ClickMix returns
    /// without doing anything in that case.
    /// </summary>
    private int SelectIndex = -1;
    /// <summary>
    /// Inventory index that AddRuneMixItem returns for the new rune. UpdatePopup shows it in the
    /// result slot when the animation ends.
    /// </summary>
    private int MixCompleteIndex = -1;
    private HDStruct.RuneItem BasicRuneItem;
    private HDStruct.RuneItem SelectRuneItem;
    private RuneInventoryObject PrevSelectObject;
    /// <summary>
    /// Cost and reinforce data for the basic rune, loaded in ClickSelectObject when the second rune
    /// is chosen. ClickMix reads the gold cost and level from it, so it must be set before a mix.
    /// </summary>
    private HDStruct.RuneInfoData mRuneInfoData;
    public ParticleSystem mMixParticleSystem;

    private enum CombinationAniState
    { None, Start, Result, End };

    /// <summary>
    /// Reinforce level of the two runes consumed by the last mix. Reset keeps only inventory runes
    /// at this level, so after a mix the list offers more runes at the level just combined.
    /// </summary>
    private int BackupPrevReinforce = -1;

    /// <summary>
    /// Set while ClickMix runs and cleared at its end, so it is already false while a server reply
    /// is still pending.
    /// </summary>
    private bool mClickFlag;

    public Transform mScrollTrans;
    public UIPanel mScrollPanel;
    public UIScrollView mScrollView;             // 스크롤 뷰
    public UIGrid mScrollGrid;
    public RuneInvenCell[] vCellList;

    /// <summary>
    /// Row index shown by the topmost recycled cell. UpdatePopup moves it up or down as cells are
    /// reused.
    /// </summary>
    private int mCellNowIndex;
    /// <summary>
    /// Holds the number of rows to shift in the current frame, recomputed each time UpdatePopup
    /// recycles cells.
    /// </summary>
    private int mScrollRevision;                      // 스크롤 뷰 갱신 플래그(0이상)
    private Vector2 mCellSize;                    // 행 사이즈
    /// <summary>
    /// Highest value mCellNowIndex may reach: the number of rows minus the number of cells. It is
    /// zero or negative when every row already fits in the cell pool, which turns off forward
    /// recycling.
    /// </summary>
    private int mListMaxValue;

    /// <summary>
    /// Runes offered for selection on this screen: a filtered view of DataManager's rune inventory
    /// that the cells read from and the sort methods reorder in place.
    /// </summary>
    private List<HDStruct.RuneItem> vInventoryRuneItemList;

    public UISprite[] InventorySortButtonsSprite;
    public UIButton[] InventorySortButtons;
    private bool LevelSortFlag;
    private bool GradeSortFlag;

    private DataManager DM;

    public Transform[] mMoveParticle;
    public GameObject[] mMoveParticleObject;

    public HDButton CloseButton;

    /// <summary>
    /// Seconds spent so far in the End animation step.
    /// </summary>
    private float WaitTime;

    /// <summary>
    /// Gold last written to GoldLabel. LateUpdatePopup compares it with the live value, so the
    /// label is reformatted only when the amount changes.
    /// </summary>
    private long mInventoryGold;
    private long mInventoryCash;

    /// <summary>
    /// Rune that BuyRuneItem builds for the current mix. On the server path it is created before
    /// the request and added to the inventory only in GambleCallback.
    /// </summary>
    private HDStruct.RuneItem mNowMixRuneObject;

    private HDDefine.Grade BasicGrade;

    private CombinationAniState aniState;

    /// <summary>
    /// Counts how often BlockYes has opened the VocPopup, so it opens once per instance of this
    /// popup.
    /// </summary>
    int vocCount;
    

    #region Ready

    /// <summary>
    /// Caches the tween and panel components for the base popup, picks the Scale2 appearance
    /// animation and routes DeleteDelegate to DeleteMethod.
    /// </summary>
    protected override void InitializePopup()
    {
        m_MeObject = this.gameObject;
        m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
        m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
        m_TweenScale = this.GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = this.GetComponent<UIPanel>();

        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        DM = DataManager.instance;

        vInventoryRuneItemList = new List<HDStruct.RuneItem>();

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
    /// Puts the scroll panel one depth above this popup's panel, with the same sorting order and a
    /// render queue 10 higher, so the scrolled cells draw over the popup's own widgets.
    /// </summary>
    protected override void EnablePopup()
    {
        mScrollPanel.depth = m_Panel.depth + 1;
        mScrollPanel.sortingOrder = m_Panel.sortingOrder;
        mScrollPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
    }

    protected override void DisablePopup()
    {

    }

    /// <summary>
    /// Runs every frame: first recycles row cells as the scroll view moves, then advances the mix
    /// animation.
    /// </summary>
    protected override void UpdatePopup()
    {
        // Forward recycling starts once the content has scrolled two rows past the current top
        // row, and only while more rows remain. Example with 4 cells of height 130 and
        // mCellNowIndex 0: at y 300 the test 300 > 260 passes.
        if (mScrollTrans.localPosition.y > (mCellNowIndex + 2) * mCellSize.y && mListMaxValue > mCellNowIndex)
        {
            // Rows to shift: with y 300 this is ceil((300 - 260) / 130) = 1. A fast fling can give
            // more than one.
            mScrollRevision = Mathf.CeilToInt((mScrollTrans.localPosition.y - ((mCellNowIndex + 2) * mCellSize.y)) / mCellSize.y);

            for (int i = 0; i < mScrollRevision; i++)
            {
                if (mListMaxValue == mCellNowIndex)
                {
                    break;
                }

                RuneInvenCell tempCell = null;
                // The cell showing the row that leaves the top is mCellNowIndex modulo the pool
                // size. It moves down by the height of the whole pool to sit under the last cell.
                tempCell = vCellList[mCellNowIndex % vCellList.Length];
                Vector3 StartPos = tempCell.CellTrans.localPosition;
                StartPos.y -= mCellSize.y * vCellList.Length;
                tempCell.CellTrans.localPosition = StartPos;

                mCellNowIndex++;

                // After the increment the moved cell shows row mCellNowIndex + pool size - 1. In
                // the example it becomes row 4, just after rows 1 to 3 that are still in place.
                tempCell.MixNext(mCellNowIndex + vCellList.Length - 1, vInventoryRuneItemList);
            }

            // Bounds are recomputed because cells moved, and the spring motion is stopped.
            mScrollView.UpdateBounds();
            mScrollView.DisableSpring();
        }
        else if (mCellNowIndex > 0)
        {
            // Backward recycling uses a threshold one row lower than the forward test. A position
            // between the two thresholds triggers neither, so cells do not swap back and forth.
            if (mScrollTrans.localPosition.y < (mCellNowIndex + 1) * mCellSize.y)
            {
                // Example: mCellNowIndex 1, height 130 and y 200 give ceil((260 - 200) / 130) = 1
                // row to shift back.
                mScrollRevision = Mathf.CeilToInt((((mCellNowIndex + 1) * mCellSize.y) - mScrollTrans.localPosition.y) / mCellSize.y);
                for (int i = 0; i < mScrollRevision; i++)
                {
                    if (mCellNowIndex == 0)
                    {
                        break;
                    }
                    RuneInvenCell tempCell = null;
                    // The cell showing the last row, at (mCellNowIndex + pool size - 1) modulo
                    // pool size, moves up by the pool height and is refilled with the row entering
                    // at the top. With 4 cells and mCellNowIndex 1 that is cell 0, going from row
                    // 4 to row 0.
                    tempCell = vCellList[(mCellNowIndex + vCellList.Length - 1) % vCellList.Length];

                    Vector3 StartPos = tempCell.CellTrans.localPosition;
                    StartPos.y += mCellSize.y * vCellList.Length;
                    tempCell.CellTrans.localPosition = StartPos;

                    mCellNowIndex--;

                    tempCell.MixPrev(mCellNowIndex, vInventoryRuneItemList);
                }

                mScrollView.UpdateBounds();
                mScrollView.DisableSpring();
            }
        }

        switch (aniState)
        {
            // ClickMix or GambleCallback sets Result. The particle system is stopped before Play
            // so the effect starts over even if it was still running.
            case CombinationAniState.Result:
                {
                    mMixParticleSystem.gameObject.SetActive(true);
                    mMixParticleSystem.Stop();
                    mMixParticleSystem.Play();
                    aniState = CombinationAniState.End;
                    WaitTime = 0;
                    break;
                }
            // After 0.5 seconds the new rune appears in the result slot, Reset rebuilds the list,
            // and the touch block set when the mix started is lifted.
            case CombinationAniState.End:
                {
                    WaitTime += Time.deltaTime;

                    if (WaitTime >= 0.5f)
                    {
                        MixResultObject.ItemSetting(MixCompleteIndex, false);
                        MixQuestionObject.SetActive(false);
                        Reset();
                        DataManager.instance.TouchBlock(false);
                        aniState = CombinationAniState.None;
                        WaitTime = 0;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Refreshes the gold and cash labels only while this popup is the topmost one, and only when
    /// the live value differs from the cached one.
    /// </summary>
    protected override void LateUpdatePopup()
    {
        if(DormeBex.PopupManager.instance.GetTopDepthPopupType() == ePopupType)
        {
            if (mInventoryGold != DM.sGold.Value)
            {
                GoldLabel.text = String.Format(Common.numberFormat, DM.sGold.Value);

                mInventoryGold = DM.sGold.Value;
            }

            if (mInventoryCash != DM.sCash.Value)
            {
                CashLabel.text = String.Format(Common.numberFormat, DM.sCash.Value);

                mInventoryCash = DM.sCash.Value;
            }
        }
    }

    /// <summary>
    /// Makes the rune at SelectItemIndex the basic rune and clears the mix and result slots. The
    /// list keeps only runes that can be combined with it: not the same rune by unique index, not
    /// upgrade-flagged, not locked, below reinforce 99, and at exactly the basic rune's reinforce
    /// level. It also resets the effects, the sort toggles and the click guard.
    /// </summary>
    public void Setting(int SelectItemIndex)
    {
        DataManager.instance.mMixCompleteFlag = false;
        BasicIndex = SelectItemIndex;
        BasicRuneItem = DM.GetRuneInventoryItem(BasicIndex);
        BasicObject.ItemSetting(BasicIndex, false);
        MixObject.Empty();
        MixResultObject.Empty();
        MixQuestionObject.SetActive(true);
        SelectIndex = -1;
        BackupPrevReinforce = -1;
        NeedGoldLabel.ForceText("0");
        GoldLabel.text = String.Format(Common.numberFormat, DM.sGold.Value);
        CashLabel.text = String.Format(Common.numberFormat, DM.sCash.Value);
        PrevSelectObject = null;

        vInventoryRuneItemList.Clear();

        for (int i = 0; i < DM.vRuneInventoryItemList.Count; i++)
        {
            if (BasicRuneItem.nUniqueIndex != DM.vRuneInventoryItemList[i].nUniqueIndex
                && !DM.vRuneInventoryItemList[i].bUpgradeFlag
    			&& BasicRuneItem.nRuneReinforce.Value == DM.vRuneInventoryItemList[i].nRuneReinforce.Value
                && !DM.vRuneInventoryItemList[i].bLockFlag
                && DM.vRuneInventoryItemList[i].nRuneReinforce.Value < 99)
            {
                vInventoryRuneItemList.Add(DM.vRuneInventoryItemList[i]);
            }
        }

        // The cell layout must be rebuilt after the list is refilled, because the row count and
        // mListMaxValue depend on the list's count.
        InventoryInitialize();

        mMixParticleSystem.gameObject.SetActive(false);
        aniState = CombinationAniState.None;
        WaitTime = 0;
        for (int i = 0; i < mMoveParticleObject.Length; i++)
        {
            mMoveParticleObject[i].SetActive(false);
        }

        LevelSortFlag = false;
        GradeSortFlag = false;
        mClickFlag = false;

    }

    /// <summary>
    /// Sizes the row cells and scroll grid from the popup width, resets scrolling to the top, and
    /// fills as many cells as there are rows while hiding the rest.
    /// </summary>
    private void InventoryInitialize()
    {
        // Scale relative to a 720-wide layout, taken from the background width unless the screen
        // is narrower. Example: a background width of 540 gives a ratio of 0.75 and rows of 492 by
        // 97.5.
        float Ratio = (float)MainBackgroundSprite.width / 720;
        if (DM.ScreenSize.x < MainBackgroundSprite.width)
        {
            Ratio = DM.ScreenSize.x / 720;
        }

        mCellSize = new Vector2((float)656 * Ratio, (float)130 * Ratio);

        mScrollGrid.cellWidth = mCellSize.x;
        mScrollGrid.cellHeight = mCellSize.y;
        mCellNowIndex = 0;
        // The list is counted in rows of five, so 23 runes make ceil(23 / 5) = 5 rows. With 4
        // cells, mListMaxValue is 1, so the top row index can advance once.
        mListMaxValue = Mathf.CeilToInt((float)vInventoryRuneItemList.Count / 5) - vCellList.Length;
        for (int i = 0; i < vCellList.Length; i++)
        {
            vCellList[i].GetComponent<UIWidget>().width = (int)mCellSize.x;
            vCellList[i].GetComponent<UIWidget>().height = (int)mCellSize.y;

            // Cells beyond the number of rows are hidden. With 7 runes there are 2 rows, so in a
            // 4-cell pool cells 2 and 3 are turned off.
            if (i < Mathf.CeilToInt((float)vInventoryRuneItemList.Count / 5))
            {
                vCellList[i].gameObject.SetActive(true);

                vCellList[i].MixInit(i, vInventoryRuneItemList);
            }
            else
            {
                vCellList[i].gameObject.SetActive(false);
            }
        }

        mScrollGrid.Reposition();

        mScrollView.ResetPosition();
    }

    /// <summary>
    /// Reads the index from the tapped object's InventoryObject, shows its selection frame and
    /// places that rune in the mix slot. Nothing else happens for index -1 or while
    /// mMixCompleteFlag is set, though SelectIndex already holds the read value. While the tutorial
    /// is incomplete it also ends the tutorial.
    /// </summary>
    public void SelectItem(GameObject io)
    {
        SelectIndex = io.GetComponent<InventoryObject>().mObjectIndex;

        if (SelectIndex == -1)
        {
            return;
        }
        if (DataManager.instance.mMixCompleteFlag)
        {
            return;
        }

        io.GetComponent<InventoryObject>().SelectRectSprite.SetActive(true);

        MixObject.ItemSetting(SelectIndex, false);

        if (!DM.mTutorialCompleteFlag)
        {
            TutorialManager.instance.endTutorial();
        }
    }

    /// <summary>
    /// Shows the rune being made in the middle slot, with a label for its level and a sprite scaled
    /// to fit MixRuneRectBasic.
    /// </summary>
    private void MixSpriteSetting()
    {
        MixRuneSprite.gameObject.SetActive(true);

        MixQuestionObject.SetActive(false);

        MixIngLabel.gameObject.SetActive(true);

        // The label shows the new rune's reinforce value plus one.
        MixIngLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneIngReinforceText"), (mNowMixRuneObject.nRuneReinforce.Value + 1)));

        MixRuneSprite.spriteName = DM.GetRuneSpriteName(mNowMixRuneObject.eRuneType, mNowMixRuneObject.nRuneReinforce.Value);

        MixRuneSprite.MakePixelPerfect();

        float shapeMargin = 0;

        // Each rune shape gets its own margin, which is subtracted from the fit ratio below.
        // Shapes not listed use 0.9.
        switch (mNowMixRuneObject.eRuneType)
        {
            case HDDefine.RuneType.Rectangle:
                {
                    shapeMargin = 1.1f;
                }
                break;

            case HDDefine.RuneType.Pentagon:
                {
                    shapeMargin = 0.87f;
                }
                break;

            case HDDefine.RuneType.Hexagon:
                {
                    shapeMargin = 0.85f;
                }
                break;

            default:
                {
                    shapeMargin = 0.9f;
                }
                break;

        }

        // Fit ratio after MakePixelPerfect: a 200-wide rect and a 100-wide sprite give 200 / 100 -
        // 0.9 = 1.1 for the default shape. The sprite becomes 110 wide, and its height grows by
        // the same factor.
        float Ratio = (float)MixRuneRectBasic.width / (float)MixRuneSprite.width - shapeMargin;

        MixRuneSprite.width = (int)(MixRuneSprite.width * Ratio);

        MixRuneSprite.height = (int)(MixRuneSprite.height * Ratio);
    }

    /// <summary>
    /// Makes every cell redraw from the reordered list without moving or resizing any cell.
    /// </summary>
    private void InventoryRefresh()
    {
        for (int i = 0; i < vCellList.Length; i++)
        {
            vCellList[i].MixRefresh(vInventoryRuneItemList);
        }
    }

    /// <summary>
    /// Gives the sort button at index the ui_inven_4 sprite and the other of the first two buttons
    /// ui_inven_5, for both the shown sprite and the button's normal state.
    /// </summary>
    private void sortButtonChangeImage(int index)
    {
        for (int i = 0; i < 2; i++)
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
    /// Each call flips LevelSortFlag and sorts the list by reinforce level: descending when the
    /// flag turns true, ascending when it turns false. It then redraws the cells and highlights
    /// button 0. Callers that set LevelSortFlag to false first get the descending order.
    /// </summary>
    public void ClickGradeSort()
    {
        LevelSortFlag = !LevelSortFlag;

        if (LevelSortFlag)
        {
            // Ties on reinforce level put the higher type first.
            vInventoryRuneItemList.Sort(delegate (HDStruct.RuneItem u1, HDStruct.RuneItem u2)
            {

                if (u1.nRuneReinforce.Value > u2.nRuneReinforce.Value)
                {
                    return -1;
                }
                else if (u1.nRuneReinforce.Value < u2.nRuneReinforce.Value)
                {
                    return 1;
                }

                if ((int)u1.eRuneType > (int)u2.eRuneType)
                {
                    return -1;
                }
                else if ((int)u1.eRuneType < (int)u2.eRuneType)
                {
                    return 1;
                }

                return 0;
            });
        }
        else
        {
            // Ascending by reinforce level. Ties still put the higher rune type first, as in the
            // descending branch.
            vInventoryRuneItemList.Sort(delegate (HDStruct.RuneItem u1, HDStruct.RuneItem u2)
            {
                if (u1.nRuneReinforce.Value > u2.nRuneReinforce.Value)
                {
                    return 1;
                }
                else if (u1.nRuneReinforce.Value < u2.nRuneReinforce.Value)
                {
                    return -1;
                }

                if ((int)u1.eRuneType > (int)u2.eRuneType)
                {
                    return -1;
                }
                else if ((int)u1.eRuneType < (int)u2.eRuneType)
                {
                    return 1;
                }

                return 0;
            });
        }

        InventoryRefresh();

        sortButtonChangeImage(0);
    }

    /// <summary>
    /// Each call flips GradeSortFlag and sorts mainly by rune type: descending when the flag turns
    /// true, ascending when it turns false. It then highlights button 1.
    /// </summary>
    public void ClickTypeSort()
    {
        GradeSortFlag = !GradeSortFlag;

        if (GradeSortFlag)
        {
            vInventoryRuneItemList.Sort(delegate (HDStruct.RuneItem u1, HDStruct.RuneItem u2)
            {
                if ((int)u1.eRuneType > (int)u2.eRuneType)
                {
                    return -1;
                }
                else if ((int)u1.eRuneType < (int)u2.eRuneType)
                {
                    return 1;
                }

                // Within one type, higher reinforce comes first in both branches.
                if (u1.nRuneReinforce.Value > u2.nRuneReinforce.Value)
                {
                    return -1;
                }
                else if (u1.nRuneReinforce.Value < u2.nRuneReinforce.Value)
                {
                    return 1;
                }

                return 0;
            });
        }
        else
        {
            vInventoryRuneItemList.Sort(delegate (HDStruct.RuneItem u1, HDStruct.RuneItem u2)
            {
                if ((int)u1.eRuneType > (int)u2.eRuneType)
                {
                    return 1;
                }
                else if ((int)u1.eRuneType < (int)u2.eRuneType)
                {
                    return -1;
                }

                if (u1.nRuneReinforce.Value > u2.nRuneReinforce.Value)
                {
                    return -1;
                }
                else if (u1.nRuneReinforce.Value < u2.nRuneReinforce.Value)
                {
                    return 1;
                }

                return 0;
            });
        }

        InventoryRefresh();

        sortButtonChangeImage(1);
    }

    /// <summary>
    /// Combines the basic and second runes if the player has at least the mix cost in gold;
    /// otherwise it shows a lack-of-gold toast. Data reinforce 5 and above goes through the server,
    /// and lower levels finish here.
    /// </summary>
    public void ClickMix()
    {
        if (mClickFlag)
        {
            return;
        }
        if (SelectIndex == -1)
        {
            return;
        }
        mClickFlag = true;
        if (DataManager.instance.sGold.Value >= mRuneInfoData.nMixCost.Value)
        {
            // Server path: touch is blocked and the new rune one level up is built now. Gold, the
            // old runes and the inventory change only when GambleCallback receives result 0.
            if (mRuneInfoData.nRuneReinforce >= 5)
            {
                DataManager.instance.TouchBlock(true, true);

                // The request reports the player's id, token, action and play-time counters and
                // currency totals, with behavior RuneMix and the reinforce level being combined.
                string uri = String.Format("{0}?uuid={1}&action_count={2}&token={3}&playtime={4}&nowcash={5}&getcash={6}&usedcash={7}&buycash={8}&code={9}&appversion={10}&behavior={11}&usecash={12}&logger={13}&ij={14}&sp={15}&purchase_count={16}"
                , Common.commonURL + "profiles/action", DataManager.instance.UniqueID, DataManager.instance.sActionCount.Value, DataManager.instance.mServerConfirmToken
                , DataManager.instance.sTotalPlayLongTime.Value, DataManager.instance.sCash.Value,
                DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value, DataManager.instance.sBuyTotalMagicStone.Value
                , Model.HDAppCheck.GetCode(), Common.Version, "RuneMix", mRuneInfoData.nRuneReinforce, NativeManager.Logger
                , DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value, DataManager.instance.pcCount.Value);

                mNowMixRuneObject = DM.BuyRuneItem(mRuneInfoData.nRuneReinforce + 1, true);
                BackupPrevReinforce = mRuneInfoData.nRuneReinforce;

                LanviRex.NetworkManager.instance.DirectWeb_Request(uri, GambleCallback);
                DataManager.instance.mStoreBuyingFlag = true;
            }
            else
            {
                // Local path: everything happens at once, and aniState Result lets UpdatePopup
                // play the effect and later call Reset.
                DataManager.instance.TouchBlock(true);

                WaitTime = 0;

                aniState = CombinationAniState.Result;

                HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.Mix);

                // Gold is spent and both source runes are removed before the new rune is added, so
                // the synchronized and saved inventory holds only the result.
                DataManager.instance.useGold(mRuneInfoData.nMixCost.Value);

                DM.DeleteRuneItem(BasicIndex);
                DM.DeleteRuneItem(SelectIndex);

                mNowMixRuneObject = DM.BuyRuneItem(mRuneInfoData.nRuneReinforce + 1, true);
                BackupPrevReinforce = mRuneInfoData.nRuneReinforce;

                int NowIndex = DataManager.instance.AddRuneMixItem(mNowMixRuneObject);

                // The achievement count is the new rune's reinforce value plus one, the same
                // offset used for display.
                DM.AddAchievementCountDirect(HDDefine.AchievementType.RuneReinforce, mNowMixRuneObject.nRuneReinforce.Value + 1);
                MixCompleteIndex = NowIndex;

                DM.SynchronizationRuneItem();

                DataManager.instance.SaveDataFile();
            }

            // Any open RuneInfoPopup is closed on both paths once the gold check has passed.
            RuneInfoPopup mRunePopup = DormeBex.PopupManager.instance.GetPopup<RuneInfoPopup>(HDDefine.PopupType.RuneInfoPopup);

            if (mRunePopup != null)
            {
                mRunePopup.ClosePopup();
            }
        }
        else
        {
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("MixGoldLack"), false);
        }
        // The guard is cleared on every path out of the gold check, including the one still
        // waiting for the server.
        mClickFlag = false;
    }

    /// <summary>
    /// Clears mMixCompleteFlag, which Setting also resets and SelectItem checks.
    /// </summary>
    public void ClickMixComplete()
    {
        DataManager.instance.mMixCompleteFlag = false;    
    }


    #endregion

    public void PlusInventory()
    {
        DataManager.instance.InventoryPlus();
    }

    /// <summary>
    /// Handles the server reply for a high-level mix. Touch and the buying flag are released first
    /// whatever the outcome. Result 0 then finishes the mix with the same steps as the local path
    /// in ClickMix.
    /// </summary>
    void GambleCallback(LanviRex.LanviRexCode netCode, string strResult)
    {
        DataManager.instance.TouchBlock(false);
        DataManager.instance.mStoreBuyingFlag = false;
        switch (netCode)
        {
            case LanviRex.LanviRexCode.NetworkSuccess:
                {
                    LitJson.JsonData response = LitJson.JsonMapper.ToObject(strResult);

                    // The result code decides the outcome. Codes other than 0, -10, -1, -2 and -4
                    // change nothing further.
                    int result = int.Parse(response["result"].ToString());
                    switch (result)
                    {
                        case 0:
                            {
                                DataManager.instance.IsAbusingUser = false;

                                // On success the local action counter is advanced and reported
                                // before the mix is applied.
                                DataManager.instance.sActionCount.Value++;

                                LanviRex.NetworkManager.instance.Web_Request(new Web_ActionCount(null), false);

                                DataManager.instance.useGold(mRuneInfoData.nMixCost.Value);

                                DM.DeleteRuneItem(BasicIndex);
                                DM.DeleteRuneItem(SelectIndex);

                                // Touch is blocked again for the length of the animation, and
                                // UpdatePopup lifts it in the End step.
                                DataManager.instance.TouchBlock(true);

                                WaitTime = 0;

                                aniState = CombinationAniState.Result;

                                HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.Mix);

                                int NowIndex = DataManager.instance.AddRuneMixItem(mNowMixRuneObject);

                                DM.AddAchievementCountDirect(HDDefine.AchievementType.RuneReinforce, mNowMixRuneObject.nRuneReinforce.Value + 1);
                                MixCompleteIndex = NowIndex;

                                DM.SynchronizationRuneItem();

                                DataManager.instance.SaveDataFile();
                            }
                            break;

                        // -10: the player is marked as abusing and a block notice opens. Its
                        // confirm button opens the VocPopup once.
                        case -10:
                            {
                                DataManager.instance.IsAbusingUser = true;

                                SelectPopup mSelectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                                mSelectPopup.Setting(HDTextLanguage.TextManager.instance.GetText("BlockTitleText"), HDTextLanguage.TextManager.instance.GetText("BlockCommentText"), true, BlockYes);
                            }
                            break;

                        case -1:
                            {
                                SelectPopup mSelectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                                mSelectPopup.Setting(HDTextLanguage.TextManager.instance.GetText("NetworkErrorTitleText"), HDTextLanguage.TextManager.instance.GetText("NetworkErrorCommentText"), true, ErrorCallback);
                            }
                            break;

                        // -2: the abuse count is raised and a report goes to the Slack abusing
                        // channel. The local action counter is then replaced by the server's value
                        // and saved before the notice is shown.
                        case -2:
                            {
                                DataManager.instance.sAbusingCount.Value++;

                                Model.Slack mSlack = new Model.Slack();

                                mSlack.PushAbusing(Model.Slack.Channel.Abusing);

                                DataManager.instance.sActionCount.Value = int.Parse(response["action_count"].ToString());

                                DataManager.instance.SaveDataFile();

                                SelectPopup mSelectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                                mSelectPopup.Setting(HDTextLanguage.TextManager.instance.GetText("AbusingTitleText"), HDTextLanguage.TextManager.instance.GetText("AbusingCommentText"), true, AbusingCheckYes, null, true);

                            }
                            break;


                        // -4 shows a sign-token error text, and no mix is applied.
                        case -4:
                            {
                                DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("SignTokenErrorText"),false,HDDefine.PopupAddType.Overlap);    
                            }
                            break;
                    }

                }
                break;

            // Poor or missing connectivity only shows a network error text, and the rune built in
            // ClickMix is not added.
            case LanviRex.LanviRexCode.NetworkPoor:
            case LanviRex.LanviRexCode.NotReachable:
                {
                    DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"), false, HDDefine.PopupAddType.Overlap);
                }
                break;
        }
    }

    void BlockYes()
    {
        if (vocCount == 0)
        {
            DormeBex.PopupManager.instance.CreatePopup<VocPopup>(HDDefine.PopupType.VocPopup);
            vocCount++;
        }
    }
    void AbusingCheckYes()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }

    /// <summary>
    /// Empties all three slots and refills the list with every mixable rune at any level, so a new
    /// basic rune can be picked. LevelSortFlag is cleared first so the following ClickGradeSort
    /// sorts by descending level.
    /// </summary>
    public void ClickBasicObject()
    {
        MixQuestionObject.SetActive(true);
        if (BasicIndex != -1)
        {
            BasicObject.Empty();
            BasicIndex = -1;
        }
        if (SelectIndex != -1)
        {
            MixObject.Empty();
            SelectIndex = -1;
        }
        MixResultObject.Empty();
        MixQuestionObject.SetActive(true);

        vInventoryRuneItemList.Clear();

        for (int i = 0; i < DM.vRuneInventoryItemList.Count; i++)
        {
            if (!DM.vRuneInventoryItemList[i].bUpgradeFlag
            && !DM.vRuneInventoryItemList[i].bLockFlag
                && DM.vRuneInventoryItemList[i].nRuneReinforce.Value < 99)
            {
                vInventoryRuneItemList.Add(DM.vRuneInventoryItemList[i]);
            }
        }

        InventoryInitialize();

        LevelSortFlag = false;
        ClickGradeSort();
    }

    /// <summary>
    /// Empties the mix slot and removes its highlight. If the basic slot is also empty, it reloads
    /// the unfiltered list the same way ClickBasicObject does.
    /// </summary>
    public void ClickMixObject()
    {
        if (SelectIndex != -1)
        {
            MixObject.Empty();
            if (PrevSelectObject != null)
            {
                PrevSelectObject.SelectItemRect(false);
                PrevSelectObject = null;
            }
            SelectIndex = -1;
            MixResultObject.Empty();
            MixQuestionObject.SetActive(true);
        }

        if (BasicIndex == -1)
        {
            MixResultObject.Empty();
            MixQuestionObject.SetActive(true);

            vInventoryRuneItemList.Clear();

            for (int i = 0; i < DM.vRuneInventoryItemList.Count; i++)
            {
                if (!DM.vRuneInventoryItemList[i].bUpgradeFlag
                    && !DM.vRuneInventoryItemList[i].bLockFlag
                    && DM.vRuneInventoryItemList[i].nRuneReinforce.Value < 99)
                {
                    vInventoryRuneItemList.Add(DM.vRuneInventoryItemList[i]);
                }
            }

            InventoryInitialize();

            LevelSortFlag = false;
            ClickGradeSort();
        }
    }

    /// <summary>
    /// Handles a tap on a rune in the list. With no basic rune, the tapped rune becomes the basic
    /// one through Setting. Otherwise it becomes the second rune, the highlight moves to it, and
    /// the cost and resulting level are loaded from the basic rune's data.
    /// </summary>
    public void ClickSelectObject(RuneInventoryObject gameObject)
    {
        MixResultObject.Empty();
        MixQuestionObject.SetActive(true);
        if (gameObject == null)
        {
            return;
        }

        if (BasicIndex == -1)
        {
            Setting(gameObject.mRuneIndex);
        }
        else
        {
            if (gameObject.mRuneIndex != -1)
            {
                MixObject.ItemSetting(gameObject.mRuneIndex, false);
                if (PrevSelectObject != null)
                {
                    PrevSelectObject.SelectItemRect(false);
                    PrevSelectObject = null;
                }
                gameObject.SelectItemRect(true);
                PrevSelectObject = gameObject;
                SelectIndex = gameObject.mRuneIndex;

                mRuneInfoData = DM.mRuneData.GetData(BasicRuneItem.nRuneIndex);

                NeedGoldLabel.ForceText(String.Format(Common.numberFormat, mRuneInfoData.nMixCost.Value));

                // The label shows data reinforce plus two. A basic rune whose data level is 3 is
                // combined into a level 4 rune, displayed as +5.
                ReinforceLabel.ForceText(string.Format("+{0}", mRuneInfoData.nRuneReinforce + 2));
            }
        }
    }

    /// <summary>
    /// Clears both slots and the highlight after a mix. It then lists runes at BackupPrevReinforce,
    /// leaving out the previous basic rune by unique index, sorted by descending level.
    /// </summary>
    void Reset()
    {
        BasicObject.Empty();
        BasicIndex = -1;
        MixObject.Empty();
        SelectIndex = -1;
        if (PrevSelectObject != null)
        {
            PrevSelectObject.SelectItemRect(false);
            PrevSelectObject = null;
        }

        vInventoryRuneItemList.Clear();

        for (int i = 0; i < DM.vRuneInventoryItemList.Count; i++)
        {
            if(BasicRuneItem.nUniqueIndex!= DM.vRuneInventoryItemList[i].nUniqueIndex
                && !DM.vRuneInventoryItemList[i].bUpgradeFlag
                && BackupPrevReinforce==DM.vRuneInventoryItemList[i].nRuneReinforce.Value
                && !DM.vRuneInventoryItemList[i].bLockFlag
                && DM.vRuneInventoryItemList[i].nRuneReinforce.Value < 99)
            {
                vInventoryRuneItemList.Add(DM.vRuneInventoryItemList[i]);
            }
        }

        InventoryInitialize();

        LevelSortFlag = false;
        ClickGradeSort();
    }

    /// <summary>
    /// Refreshes the rune inventory and rune use popups if they are open, then closes this popup.
    /// ClickClosePopup and DeleteDelegate both lead here.
    /// </summary>
    void DeleteMethod()
    {

        RuneInventoryPopup mPopup = DormeBex.PopupManager.instance.GetPopup<RuneInventoryPopup>(HDDefine.PopupType.RuneInventoryPopup);

        if (mPopup != null)
        {
            mPopup.Setting();
        }

        RuneUsePopup PopupRefresh = DormeBex.PopupManager.instance.GetPopup<RuneUsePopup>(HDDefine.PopupType.RuneUsePopup);
        if (PopupRefresh != null)
        {
            PopupRefresh.Refresh();
        }

        ClosePopup();
    }

    public void ClickClosePopup()
    {
        DeleteMethod();
    }

    /// <summary>
    /// Tapping a filled result slot whose rune is not upgrade-flagged makes that rune the new basic
    /// rune when the basic slot is empty. The result slot is then cleared.
    /// </summary>
    public void ClickMixResultObject(RuneInventoryObject gameObject)
    {
        if (gameObject.mRuneIndex != -1)
        {
            if (!gameObject.mRuneObject.bUpgradeFlag)
            {
                if (BasicIndex == -1)
                {
                    Setting(gameObject.mRuneIndex);
                }

                MixQuestionObject.SetActive(true);

                MixResultObject.Empty();
            }
        }
    }

    /// <summary>
    /// Closes the network error popup opened for result -1.
    /// </summary>
    void ErrorCallback()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);

    }

    
}
