/*
 * Shows leaderboards for each dungeon type and a total ranking, fetched from the ranking server
 * and drawn into a small pool of recycled scroll cells. Each tab or dungeon click sets
 * mDungeonType. It then either sends a rankers request, when that type's stored timestamp in
 * DM.vRankingRefreshLimitTime is zero or older than Common.RankingRefreshLimitTime minutes, or
 * redraws from the list cached in vRankingDataList. TopRankerNetworkCallback parses the JSON reply
 * into that cache, stamps the time and calls RefreshCellSetting. RefreshCellSetting picks the
 * single or two-level layout, fills the first cells and resets the scroll state. UpdatePopup then
 * moves cells from one end of the pool to the other as the list scrolls, so eleven cells can show
 * any number of rankers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using LitJson;
using DormeBex;
using HDTextLanguage;
using LanviRex;
using HDDefine;
using HDStruct;
using Model;

/**
@brief 랭킹 팝업 클라이언트를 나타냅니다.
*/
public class RankingPopup : PopupBase 
{
    /// <summary>
    /// Holds DataManager.instance, assigned in InitializePopup. Ranking entries, cache timestamps,
    /// the player's UUID and the nickname are all read through it, so no other method may run
    /// before InitializePopup.
    /// </summary>
    DataManager DM;
    /// <summary>
    /// DungeonType.Max stands for the total ranking. Cast to int, the value is also the key into
    /// vRankingDataList and DM.vRankingRefreshLimitTime. TopRankerNetworkCallback stores a reply
    /// under whatever value this holds when the reply arrives.
    /// </summary>
    DungeonType mDungeonType;   //!<    던전 종류를 나타냅니다.
    StringBuilder stringBuilder;  //!< 랭킹 팝업 문자열을 생성하는 오브젝트
    /// <summary>
    /// Set only in Setting: true when the cached list for the requested type has expired, so
    /// Setting sends a request instead of redrawing from the cache.
    /// </summary>
    bool mRankingRefreshFlag;   //!<    시간에 따른 랭킹 갱신 플래그

    /*
     * @brief 스크롤뷰에서 쓰이는 모든 오브젝트들.
     */
    public GameObject NormalMenuParent; //!<    평범한 던전 (일반, 고대 던전) 선택 메뉴 부모 게임 오브젝트
    public GameObject SpecialMenuParent;//!<    특별한 던전 (속성 던전)의 선택 메뉴 부모 게임 오브젝트
    /// <summary>
    /// RefreshCellSetting shows this view for the total, gold, treasure and world rankings, which
    /// all draw with the vNormalRankingCell pool.
    /// </summary>
    public GameObject SingleScrollViewObject;   //!<    하나의 팝업을 나타낼때 사용되는 오브젝트
    /// <summary>
    /// Shown for the normal dungeons and for every type handled by the default case of
    /// RefreshCellSetting; these draw with the vSpecialRankingCell pool under NormalMenuParent or
    /// SpecialMenuParent.
    /// </summary>
    public GameObject MultiScrollViewObject;    //!<    두개의 팝업을 나타낼때 사용되는 오브젝트
    //3개던전 메뉴바
    public UIPanel SpecialMenuPanel;    //!<    속성 던전 선택 메뉴 스크롤 뷰 패널
    public UIScrollView SpecialMenuScrollView;  //!<    속성 던전 선택 스크롤 뷰
    public UIGrid SpecialMenuGrid;  //!<    속성 던전 선택 그리드
    /// <summary>
    /// ClickSpecialRanking sets each button's width to NormalBasicWidget's width before the grid is
    /// laid out again.
    /// </summary>
    public UIWidget[] SpecialMenuButtons;   //!<    속성 던전 선택 버튼들
    public UIToggle SpecialMenuFirstToggle; //!<    속성 던전 하나의 토글
    //일반던전
    public UIWidget NormalBasicWidget;
    public UIPanel NormalScrollPanel;
    public UIScrollView NormalScrollView;
    public UIGrid NormalScrollGrid;
    /// <summary>
    /// Its local y is the scroll offset that UpdatePopup compares with multiples of the cell
    /// height; larger values mean further down the list.
    /// </summary>
    public Transform NormalScrollTrans;
    /// <summary>
    /// UpdatePopup treats this pool as eleven cells (it picks cells modulo 11 and moves them by 11
    /// rows), so the array must hold at least eleven entries for recycling to work.
    /// </summary>
    public RankingCell[] vNormalRankingCell;
    public UIPanel SpecialScrollPanel;
    public UIScrollView SpecialScrollView;
    public UIGrid SpecialScrollGrid;
    public Transform SpecialScrollTrans;
    public RankingCell[] vSpecialRankingCell;
    /// <summary>
    /// Top-edge counter for the normal pool: this value minus 2 is the data row held by the topmost
    /// cell. RefreshCellSetting resets it to 2, which means row 0.
    /// </summary>
    int NormalRankingCellIndex = 2; //!    00 일반 랭킹 스크롤 뷰 의 인덱스 번호

    /// <summary>
    /// Upper bound for NormalRankingCellIndex, set to the list count minus 9, so the last row
    /// filled (index + 8) is the last entry. Example: 30 rankers give 21, and the last fill is row
    /// 29. With fewer than 11 rankers the value is at most 1, so forward recycling never starts.
    /// </summary>
    int mNormalCellMaxValue = 2;
    /// <summary>
    /// Number of rows the scroll has passed this frame; it is the upper bound of the recycle loop
    /// and may be cut short by the range checks inside it.
    /// </summary>
    private int NormalRankingCellPlusMinus;
    /// <summary>
    /// Cell width and height after scaling by the background width; every threshold in UpdatePopup
    /// is a multiple of the y component.
    /// </summary>
    private Vector2 NormalRankingCellSize;
    /// <summary>
    /// These four fields mirror the normal-pool fields above and are used when mUseRankingScroll is
    /// Special.
    /// </summary>
    int SpecialRankingCellIndex = 2;
    int mSpecialCellMaxValue = 2;
    private int SpecialRankingCellPlusMinus;
    private Vector2 SpecialRankingCellSize;


    /// <summary>
    /// Chooses which pool UpdatePopup recycles: Normal drives vNormalRankingCell in the single
    /// view, and Special drives vSpecialRankingCell in the multi view. RefreshCellSetting assigns
    /// it for every type.
    /// </summary>
    private UseRankingScroll mUseRankingScroll;

    //Dungeon 선택 Toggle 배열
    public UIToggle[] RightMenuToggles;
    /// <summary>
    /// Indexed by (int)mDungeonType for the normal dungeons and by (int)mDungeonType - 1 for the
    /// other dungeons. RightMenuToggles above is indexed 0 world, 1 total, 2 normal dungeons, 3
    /// other dungeons, 4 gold and 5 treasure, matching RefreshCellSetting.
    /// </summary>
    public UIToggle[] DungeonToggles;
    /// <summary>
    /// Created in Setting the first time, with one list for each key from 0 to
    /// (int)DungeonType.Max. Each list is cleared before a refetch and sorted by rank after it, so
    /// list index i is the i-th ranker received.
    /// </summary>
    public Dictionary<int,List<TopRankingCellData>> vRankingDataList;

    public HDLabel mMyTitleLabel;   //!<    자신의 닉네임 레이블
    public HDLabel mMyScoreLabel;   //!<    자신의 몇층까지 깻는지 레이블
    /// <summary>
    /// Set by ClickNameChange. LateUpdatePopup clears it once this popup is back on top.
    /// </summary>
    bool ChangeNickNamePopupFlag; //!<    닉네임 변경 팝업 플래그
    /// <summary>
    /// InitializePopup sets NoButtonFlag on it when it is assigned; a missing button is allowed.
    /// </summary>
    public HDButton CloseButton;

    /// <summary>
    /// Caches the tween components and panels that PopupBase animates, selects the Scale2 appear
    /// animation and stores DataManager.instance. A child named BackgroundPanel must exist because
    /// the Find result is used without a check.
    /// </summary>
    protected override void InitializePopup()
    {
        m_MeObject = gameObject;

        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        // The alpha tweens come from the two background sprites, not from the child search used
        // for the other tweens.
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();

        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;
        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        DM = DataManager.instance;
        if(CloseButton != null)
            CloseButton.NoButtonFlag = true;
    }

    protected override void StartPopup()
    {
        
    }

    /// <summary>
    /// Runs on each enable. It puts the three inner scroll panels one depth above the popup's
    /// panel, on the same sorting order and ten render-queue slots later, so their clipped contents
    /// draw over the popup. It reads m_Panel, so InitializePopup must run first.
    /// </summary>
    protected override void EnablePopup()
    {
        SpecialMenuPanel.depth = m_Panel.depth + 1;
        SpecialMenuPanel.sortingOrder = m_Panel.sortingOrder;
        SpecialMenuPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;

        NormalScrollPanel.depth = m_Panel.depth + 1;
        NormalScrollPanel.sortingOrder = m_Panel.sortingOrder;
        NormalScrollPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
        SpecialScrollPanel.depth = m_Panel.depth + 1;
        SpecialScrollPanel.sortingOrder = m_Panel.sortingOrder;
        SpecialScrollPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
    }

    /// <summary>
    /// Hides the special menu strip; ClickSpecialRanking is the only place that turns it back on.
    /// </summary>
    protected override void DisablePopup()
    {
        SpecialMenuPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs every frame and keeps the eleven visible cells in front of the scroll position.
    /// Scrolling down moves the top cell below the bottom one and fills it with the next row.
    /// Scrolling up moves the bottom cell above the top one and fills it with the previous row.
    /// Example with cell height 105: at index 2, cells 0 to 10 show rows 0 to 10, and the first
    /// forward step starts when y passes 210.
    /// </summary>
    protected override void UpdatePopup()
    {
        // Only the pool chosen by the last RefreshCellSetting is recycled; the other keeps its
        // layout.
        if(mUseRankingScroll == UseRankingScroll.Normal)
        {
            // Forward step: the top edge has passed the next row boundary and rows remain below.
            // Example: index 2, height 105, y 300 gives 300 > 210, so one row is recycled if the
            // max value is above 2.
            if (NormalScrollTrans.localPosition.y > NormalRankingCellIndex * NormalRankingCellSize.y && mNormalCellMaxValue > NormalRankingCellIndex)
            {
                // Counts the rows passed, rounded up. Example: y 330 gives ceil((330 - 210) / 105)
                // = ceil(1.14) = 2 recycles in one frame after a fast drag.
                NormalRankingCellPlusMinus =
                    Mathf.CeilToInt((NormalScrollTrans.localPosition.y - NormalRankingCellIndex * NormalRankingCellSize.y) / NormalRankingCellSize.y);

                for (int i = 0; i < NormalRankingCellPlusMinus; i++)
                {
                    // 제일 하위 칸으로 갈 수 없도록
                    if (this.mNormalCellMaxValue == NormalRankingCellIndex)
                        break;

                    // The topmost cell is (index - 2) % 11. It holds row index - 2, which has just
                    // scrolled out of view.
                    RankingCell tempCell;
                    tempCell = vNormalRankingCell[(NormalRankingCellIndex - 2) % 11];

                    // Moves the cell down eleven rows, just below the current bottom cell; with
                    // height 105 that is 1155 units.
                    Vector3 tempV = tempCell.CellTrans.localPosition;
                    tempV.y -= NormalRankingCellSize.y * 11;
                    tempCell.CellTrans.localPosition = tempV;

                    // Incremented before the fill so that index + 8 names the row directly after
                    // the old bottom row. Example: 2 becomes 3, and cell 0 receives row 11.
                    ++NormalRankingCellIndex;

                    // The cell is highlighted when the ranker's UUID equals DM.UniqueID; this
                    // holds because rows up to max + 8 always exist in the list.
                    tempCell.Setting(NormalRankingCellIndex+8, mDungeonType, vRankingDataList[(int)mDungeonType][NormalRankingCellIndex + 8],
                                                    vRankingDataList[(int)mDungeonType][NormalRankingCellIndex + 8].strUUID.Equals(DM.UniqueID));
                }

                // UpdateBounds makes the scroll view see the moved cells. DisableSpring stops it
                // from springing toward the old bounds in the same frame.
                NormalScrollView.UpdateBounds();
                NormalScrollView.DisableSpring();
            }
            else if (NormalRankingCellIndex > 2)
            {
                // The backward threshold is one row lower than the forward one, which gives a
                // one-row dead zone so a scroll resting near a boundary does not swap cells back
                // and forth. Example at index 5, height 105: forward above 525, backward below
                // 420.
                if (NormalScrollTrans.localPosition.y < (NormalRankingCellIndex - 1) * NormalRankingCellSize.y)
                {
                    // Rows to step back, rounded up. Example: index 5, y 300 gives ceil((420 -
                    // 300) / 105) = 2.
                    NormalRankingCellPlusMinus =
                                           Mathf.CeilToInt(((NormalRankingCellIndex - 1) * NormalRankingCellSize.y - NormalScrollTrans.localPosition.y) / NormalRankingCellSize.y);

                    for (int i = 0; i < NormalRankingCellPlusMinus; i++)
                    {
                    // container index가 0이면 그만하라고 하기.
                        if (NormalRankingCellIndex == 2)
                            break;

                        RankingCell tempCell;
                        // The bottom cell is (index + 8) % 11. It holds row index + 8, which has
                        // just left the bottom of the view.
                        tempCell = vNormalRankingCell[(NormalRankingCellIndex + 8) % 11];

                        Vector3 tempV = tempCell.CellTrans.localPosition;
                        // Moves it up eleven rows to sit above the current top cell.
                        tempV.y += NormalRankingCellSize.y * 11;
                        tempCell.CellTrans.localPosition = tempV;

                        // Decremented before the fill so that index - 2 is the row just above the
                        // old top row. Example: 3 becomes 2, and cell 0 gets row 0 back.
                        --NormalRankingCellIndex;

                        tempCell.Setting(NormalRankingCellIndex-2, mDungeonType, vRankingDataList[(int)mDungeonType][NormalRankingCellIndex-2],
                                                        vRankingDataList[(int)mDungeonType][NormalRankingCellIndex - 2].strUUID.Equals(DM.UniqueID));
                    }

                    NormalScrollView.UpdateBounds();
                    NormalScrollView.DisableSpring();
                }
            }
        }
        else
        {
            // The special pool below repeats the normal-pool steps with the Special fields and
            // vSpecialRankingCell; the same thresholds, limits and row arithmetic apply.
            if (SpecialScrollTrans.localPosition.y > SpecialRankingCellIndex * SpecialRankingCellSize.y && mSpecialCellMaxValue > SpecialRankingCellIndex)
            {
                SpecialRankingCellPlusMinus =
                    Mathf.CeilToInt((SpecialScrollTrans.localPosition.y - SpecialRankingCellIndex * SpecialRankingCellSize.y) / SpecialRankingCellSize.y);

                for (int i = 0; i < SpecialRankingCellPlusMinus; i++)
                {
                    // 제일 하위 칸으로 갈 수 없도록.
                    if (this.mSpecialCellMaxValue == SpecialRankingCellIndex)
                        break;

                    RankingCell tempCell;
                    // The top cell holds row index - 2; moving it down eleven rows and
                    // incrementing the index leaves it holding row index + 8.
                    tempCell = vSpecialRankingCell[(SpecialRankingCellIndex - 2) % 11];

                    Vector3 tempV = tempCell.CellTrans.localPosition;
                    tempV.y -= SpecialRankingCellSize.y * 11;
                    tempCell.CellTrans.localPosition = tempV;

                    ++SpecialRankingCellIndex;

                    tempCell.Setting(SpecialRankingCellIndex+8, mDungeonType, vRankingDataList[(int)mDungeonType][SpecialRankingCellIndex + 8],
                                                    vRankingDataList[(int)mDungeonType][SpecialRankingCellIndex + 8].strUUID.Equals(DM.UniqueID));
                }

                // Recomputes the bounds after the cells move and cancels the spring, as in the
                // normal branch.
                SpecialScrollView.UpdateBounds();
                SpecialScrollView.DisableSpring();
            }
            else if (SpecialRankingCellIndex > 2)
            {
                // One-row dead zone as above: backward steps begin only below (index - 1) rows.
                if (SpecialScrollTrans.localPosition.y < (SpecialRankingCellIndex - 1) * SpecialRankingCellSize.y)
                {
                    SpecialRankingCellPlusMinus =
                                           Mathf.CeilToInt(((SpecialRankingCellIndex - 1) * SpecialRankingCellSize.y - SpecialScrollTrans.localPosition.y) / SpecialRankingCellSize.y);

                    for (int i = 0; i < SpecialRankingCellPlusMinus; i++)
                    {
                        // container index가 0이면 그만하라고 하기.
                        if (SpecialRankingCellIndex == 2)
                            break;

                        RankingCell tempCell;
                        // The bottom cell holds row index + 8; it moves up and receives row index
                        // - 2 after the decrement.
                        tempCell = vSpecialRankingCell[(SpecialRankingCellIndex + 8) % 11];

                        Vector3 tempV = tempCell.CellTrans.localPosition;
                        tempV.y += SpecialRankingCellSize.y * 11;
                        tempCell.CellTrans.localPosition = tempV;

                        --SpecialRankingCellIndex;

                        tempCell.Setting(SpecialRankingCellIndex-2, mDungeonType, vRankingDataList[(int)mDungeonType][SpecialRankingCellIndex-2],
                                                        vRankingDataList[(int)mDungeonType][SpecialRankingCellIndex - 2].strUUID.Equals(DM.UniqueID));
                    }

                    SpecialScrollView.UpdateBounds();
                    SpecialScrollView.DisableSpring();
                }
            }
        }
    }

    /// <summary>
    /// Runs after the frame's updates. When a nickname change was started and this popup is the top
    /// one again, the nickname popup has closed, so the title and the cells are redrawn with
    /// DM.mNickName.
    /// </summary>
    protected override void LateUpdatePopup()
    {
        if(ChangeNickNamePopupFlag && PopupManager.instance.GetTopDepthPopupType() == HDDefine.PopupType.RankingPopup)
        {
            ChangeNickNamePopupFlag = false;
            // Reads the rank from DM.vRankingList without checking for -1, unlike Setting.
            mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("MyRankingText"), DM.vRankingList[mDungeonType].nNowRanking, DM.mNickName));
            // Redraws from the cache; no request is sent, so the refresh timer is untouched.
            RefreshCellSetting(mDungeonType);
        }
    }

    public void Refresh()
    {
       
    }

    /// <summary>
    /// Entry point when the popup opens; the default DungeonType.Max opens the total ranking. It
    /// decides between a fresh request and the cache, then either sends the request or calls
    /// RefreshCellSetting directly.
    /// </summary>
    public void Setting( DungeonType type = DungeonType.Max )
    {
        // Scales layout from a 720-unit-wide design to the actual background width. Example: width
        // 1080 gives 1.5, so a cell becomes 855 by 157.5.
        float tempMagic = MainBackgroundSprite.width / 720f;

        mRankingRefreshFlag = false;
        mDungeonType = type;
        // First call: one list is created for each key from 0 to (int)DungeonType.Max inclusive,
        // so the total ranking has a slot too.
        if (vRankingDataList == null)
        {
            vRankingDataList = new Dictionary<int, List<TopRankingCellData>>();
            for (int i = 0; i < (int)DungeonType.Max + 1; ++i)
            {
                vRankingDataList.Add(i, new List<TopRankingCellData>());
            }
            // A timestamp of 0 means the type was never fetched; otherwise the minutes since the
            // stored ticks are compared with the limit. Example: a limit of 10 and a fetch 12
            // minutes ago give true. The new lists are empty, so nothing needs clearing here.
            if (DM.vRankingRefreshLimitTime[(int)type] == 0 || (HDTime.Time - new DateTime(DM.vRankingRefreshLimitTime[(int)type])).TotalMinutes > Common.RankingRefreshLimitTime)
            {
                mRankingRefreshFlag = true;
            }
            else
            {
                mRankingRefreshFlag = false;
            }
        }
        else
        {
            // The cached list must be emptied before a refetch because TopRankerNetworkCallback
            // appends to it; otherwise every ranker would appear twice.
            if (DM.vRankingRefreshLimitTime[(int)type] == 0 || (HDTime.Time - new DateTime(DM.vRankingRefreshLimitTime[(int)type])).TotalMinutes > Common.RankingRefreshLimitTime)
            {
                vRankingDataList[(int)type].Clear();
                mRankingRefreshFlag = true;
            }
            else
            {
                mRankingRefreshFlag = false;
            }
        }
        // Both menus start hidden; RefreshCellSetting turns on the one the type needs once data is
        // ready.
        NormalMenuParent.SetActive(false);
        SpecialMenuParent.SetActive(false);

        // Sizes the normal grid now so its cells match the scaled size before any data arrives.
        NormalRankingCellSize = new Vector2(570f * tempMagic, 105f * tempMagic);
        NormalScrollGrid.cellWidth = NormalRankingCellSize.x;
        NormalScrollGrid.cellHeight = NormalRankingCellSize.y;
        this.mUseRankingScroll = UseRankingScroll.Normal;

        // 현재 ranking이 갱신되지 않았다면.
        if (DM.vRankingList[mDungeonType].nNowRanking == -1)
        {
            // A stored rank of -1 means the player has no rank for this type: NoRankingText shows
            // only the nickname, and the floor is shown as 0.
            mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("NoRankingText"), DM.mNickName));
            mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), 0));
        }
        else
        {
            mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("MyRankingText"), DM.vRankingList[mDungeonType].nNowRanking, DM.mNickName));
            mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), DM.vRankingList[mDungeonType].nFloor.Value));
        }

        if (mRankingRefreshFlag)
        {
            // Blocks touches until the reply; TopRankerNetworkCallback releases the block on every
            // path.
            DM.TouchBlock(true, true);

            // The type argument is the enum, so string.Format writes its name, for example Max
            // when Setting is called with the default. The query also carries the UUID, country
            // code, app version and counters read from DataManager.
            string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                DM.UniqueID, DM.mCountryCode, type, Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                DataManager.instance.pcCount.Value);

            // The request is asynchronous; the list is drawn only when TopRankerNetworkCallback
            // succeeds.
            NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
        }
        else
        {
            // Cache still fresh: redraws from vRankingDataList with no request.
            RefreshCellSetting(mDungeonType);
        }
    }

    /// <summary>
    /// Handles every rankers reply. It appends the parsed rankers to the list for the current
    /// mDungeonType, sorts them by rank, records the fetch time and redraws. Each failure shows a
    /// "Network Error" toast and leaves the list as it was after the clear.
    /// </summary>
    void TopRankerNetworkCallback(LanviRexCode netCode, string resultString)
    {
        // Released first, so every return below also ends the touch block set before the request.
        DM.TouchBlock(false, false);
        
        // Only these two codes count as connection failures; any other code goes on to JSON
        // parsing.
        if (netCode == LanviRexCode.NetworkPoor || netCode == LanviRexCode.NotReachable )
        {
            PopupManager.instance.CreateToast("Network Error", false);
            return;
        }

        JsonData mData = JsonMapper.ToObject(resultString);
        // A reply without a result key is treated as a failure.
        if (!mData.Keys.Contains("result"))
        {
            PopupManager.instance.CreateToast("Network Error", false);
            return;
        }
        // A result of 0 means success; any other number shows the toast.
        int result = int.Parse(mData["result"].ToString());
        if (result == 0)
        {
            // A successful reply without a rankers key changes nothing: no toast, no timestamp, no
            // redraw.
            if (mData.Keys.Contains("rankers"))
            {
                JsonData rankerData = mData["rankers"];
                int dataCount = rankerData.Count;
                for (int i = 0; i < dataCount; ++i)
                {
                    TopRankingCellData topRankingData = new TopRankingCellData();
                    topRankingData.nRankingCount = int.Parse(rankerData[i]["ranking"].ToString());
                    // A null nick value is shown as "empty"; ranking, score and uuid are read
                    // without such a fallback.
                    topRankingData.strNickName = rankerData[i]["nick"] != null ? rankerData[i]["nick"].ToString() : "empty";
                    topRankingData.nScore = int.Parse(rankerData[i]["score"].ToString());
                    topRankingData.strUUID = rankerData[i]["uuid"].ToString();

                    // Stored under mDungeonType as it is when the reply arrives, which the caller
                    // set just before the request.
                    vRankingDataList[(int)mDungeonType].Add(topRankingData);
                }

                // Sorts by ascending ranking so list index matches display order, which the cell
                // fill and the row arithmetic in UpdatePopup depend on.
                vRankingDataList[(int)mDungeonType].Sort(delegate (TopRankingCellData u1, TopRankingCellData u2) { return u1.nRankingCount.CompareTo(u2.nRankingCount); });

                // The timestamp is written only here, after success, so a failed request leaves
                // the type due for a refetch next time.
                DM.vRankingRefreshLimitTime[(int)mDungeonType] = HDTime.Time.Ticks;
                RefreshCellSetting(mDungeonType);
            }
        }
        else
        {
            PopupManager.instance.CreateToast("Network Error", false);
        }
    }

    /// <summary>
    /// Returns the player's 1-based position in the cached list for dType, found by comparing
    /// UUIDs, or 0 when the player is not in it. Example: a match at index 4 returns 5.
    /// </summary>
    int NetworkNowRanking(DungeonType dType)
    {
        for(int i = 0; i < vRankingDataList[(int)dType].Count; ++i)
        {
            if (vRankingDataList[(int)dType][i].strUUID.Equals(DM.UniqueID))
            {
                return i + 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Redraws the labels and the visible cells for dType from the cache. It picks the layout, pool
    /// and menu toggles for the type, fills up to one cell per row and sets the recycling limit for
    /// UpdatePopup.
    /// </summary>
    void RefreshCellSetting(DungeonType dType)
    {
        float tempMagic = MainBackgroundSprite.width / 720f;

        // Both counters go back to 2 because ResetPosition below scrolls to the top and cells are
        // refilled from row 0, matching the UpdatePopup invariant.
        NormalRankingCellIndex = 2;
        SpecialRankingCellIndex = 2;


        // Each case sets the same things: labels, scroll mode, visible view and menus, cell size,
        // cell fill and max value. The cases differ in pool, toggles and how the player's own rank
        // is found.
        switch (dType)
        {
            case DungeonType.NormalDungeon1:
            case DungeonType.NormalDungeon2:
            case DungeonType.NormalDungeon3:
            case DungeonType.RebirthDungeon:
            case DungeonType.MagicDungeon:
                // The player's rank and floor come from DM.vRankingList; -1 means unranked and
                // shows floor 0.
                if (DM.vRankingList[mDungeonType].nNowRanking != -1)
                {
                    mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("MyRankingText"), DM.vRankingList[mDungeonType].nNowRanking, DM.mNickName));
                    mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), DM.vRankingList[mDungeonType].nFloor.Value));
                }
                else
                {
                    mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("NoRankingText"), DM.mNickName));
                    mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), 0));
                }

                // The normal dungeons use the Special pool inside the multi view, under
                // NormalMenuParent.
                this.mUseRankingScroll = UseRankingScroll.Special;
                NormalMenuParent.SetActive(true);
                SpecialMenuParent.SetActive(false);
                RightMenuToggles[2].Set(true, true);
                SingleScrollViewObject.SetActive(false);
                MultiScrollViewObject.SetActive(true);

                // Recomputed with the current background width each time, so the layout follows
                // any size change.
                SpecialRankingCellSize = new Vector2(570f * tempMagic, 105f * tempMagic);
                SpecialScrollGrid.cellWidth = SpecialRankingCellSize.x;
                SpecialScrollGrid.cellHeight = SpecialRankingCellSize.y;
                // Every pool cell is resized and hidden; it is shown and filled only when a list
                // row exists at that index. Example: 5 rankers leave cells 5 to 10 hidden.
                for (int i = 0; i < vSpecialRankingCell.Length; ++i)
                {
                    vSpecialRankingCell[i].GetComponent<UIWidget>().width = (int)SpecialRankingCellSize.x;
                    vSpecialRankingCell[i].GetComponent<UIWidget>().height = (int)SpecialRankingCellSize.y;
                    vSpecialRankingCell[i].gameObject.SetActive(false);

                    if (vRankingDataList[(int)dType].Count > i)
                    {
                        vSpecialRankingCell[i].gameObject.SetActive(true);
                        // The highlight goes to the row at the player's stored rank minus one.
                        // Example: rank 3 highlights cell 2; an unranked -1 gives -2 and
                        // highlights nothing.
                        vSpecialRankingCell[i].Setting(i,
                            mDungeonType,
                            vRankingDataList[(int)dType][i],
                            i == (DM.vRankingList[mDungeonType].nNowRanking - 1));
                    }
                    else
                    {
                        vSpecialRankingCell[i].gameObject.SetActive(false);
                    }
                }
                // Reposition lays out the active cells on the grid; ResetPosition then scrolls to
                // the top so the view matches index 2.
                SpecialScrollGrid.Reposition();
                SpecialScrollView.ResetPosition();

                // Count minus 9 lets forward recycling stop with the last ranker in the bottom
                // cell; see mNormalCellMaxValue.
                this.mSpecialCellMaxValue = vRankingDataList[(int)mDungeonType].Count - 9;
                // Indexed by the type's own value here, while the default case below subtracts
                // one.
                DungeonToggles[(int)mDungeonType].Set(true, true);
                break;
            case DungeonType.Max:
                // The total ranking reads the player's rank from vTotalRankingScore.Max; -1 means
                // unranked.
                if (DataManager.instance.vTotalRankingScore.Max != -1)
                {
                    mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("MyRankingText"), DataManager.instance.vTotalRankingScore.Max, DM.mNickName));
                    // Shows the sum of the player's floors over every type below Max. Example:
                    // floors 10, 20 and 5 give 35.
                    int nFloorSum = 0;
                    for (int i = 0; i < (int)DungeonType.Max; ++i)
                    {
                        nFloorSum += DM.vRankingList[(DungeonType)i].nFloor.Value;
                    }
                    mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), nFloorSum));
                }
                else
                {
                    mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("NoRankingText"), DM.mNickName));
                    mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), 0));
                }
                
                // The total ranking uses the Normal pool in the single view, with both dungeon
                // menus hidden.
                this.mUseRankingScroll = UseRankingScroll.Normal;
                RightMenuToggles[1].Set(true, true);

                
                SingleScrollViewObject.SetActive(true);
                MultiScrollViewObject.SetActive(false);
                NormalMenuParent.SetActive(false);
                SpecialMenuParent.SetActive(false);

                NormalRankingCellSize = new Vector2(570f * tempMagic, 105f * tempMagic);
                NormalScrollGrid.cellWidth = NormalRankingCellSize.x;
                NormalScrollGrid.cellHeight = NormalRankingCellSize.y;
                for (int i = 0; i < vNormalRankingCell.Length; ++i)
                {
                    vNormalRankingCell[i].GetComponent<UIWidget>().width = (int)NormalRankingCellSize.x;
                    vNormalRankingCell[i].GetComponent<UIWidget>().height = (int)NormalRankingCellSize.y;
                    vNormalRankingCell[i].gameObject.SetActive(false);

                    if (vRankingDataList[(int)dType].Count > i)
                    {
                        vNormalRankingCell[i].gameObject.SetActive(true);
                        vNormalRankingCell[i].Setting(i,
                            mDungeonType,
                            vRankingDataList[(int)dType][i],
                            i == (DataManager.instance.vTotalRankingScore.Max - 1));
                    }
                    else
                    {
                        vNormalRankingCell[i].gameObject.SetActive(false);
                    }
                }
                NormalScrollGrid.Reposition();
                NormalScrollView.ResetPosition();
                // Recycling limit for the normal pool, from the total ranking's list.
                this.mNormalCellMaxValue = vRankingDataList[(int)mDungeonType].Count - 9;
                break;
            // Gold, treasure and world each use the single view and Normal pool; they differ only
            // in which RightMenuToggles entry is set.
            case DungeonType.GoldDungeon:
                if (DM.vRankingList[mDungeonType].nNowRanking != -1)
                {
                    mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("MyRankingText"), DM.vRankingList[mDungeonType].nNowRanking, DM.mNickName));
                    mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), DM.vRankingList[mDungeonType].nFloor.Value));
                }
                else
                {
                    mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("NoRankingText"), DM.mNickName));
                    mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), 0));
                }

                this.mUseRankingScroll = UseRankingScroll.Normal;
                // Index 4 is the gold entry of the right menu.
                RightMenuToggles[4].Set(true, true);

                
                SingleScrollViewObject.SetActive(true);
                MultiScrollViewObject.SetActive(false);
                NormalMenuParent.SetActive(false);
                SpecialMenuParent.SetActive(false);

                NormalRankingCellSize = new Vector2(570f * tempMagic, 105f * tempMagic);
                NormalScrollGrid.cellWidth = NormalRankingCellSize.x;
                NormalScrollGrid.cellHeight = NormalRankingCellSize.y;
                for (int i = 0; i < vNormalRankingCell.Length; ++i)
                {
                    vNormalRankingCell[i].GetComponent<UIWidget>().width = (int)NormalRankingCellSize.x;
                    vNormalRankingCell[i].GetComponent<UIWidget>().height = (int)NormalRankingCellSize.y;
                    vNormalRankingCell[i].gameObject.SetActive(false);

                    if (vRankingDataList[(int)dType].Count > i)
                    {
                        vNormalRankingCell[i].gameObject.SetActive(true);
                        vNormalRankingCell[i].Setting(i,
                            mDungeonType,
                            vRankingDataList[(int)dType][i],
                            i == DM.vRankingList[mDungeonType].nNowRanking - 1);
                    }
                    else
                    {
                        vNormalRankingCell[i].gameObject.SetActive(false);
                    }
                }
                NormalScrollGrid.Reposition();
                NormalScrollView.ResetPosition();
                // Max value for the gold list; fewer than 11 rankers keep it at or below 1, so the
                // list never recycles.
                this.mNormalCellMaxValue = vRankingDataList[(int)mDungeonType].Count - 9;
                break;
            case DungeonType.TreasureDungeon:
                if (DM.vRankingList[mDungeonType].nNowRanking != -1)
                {
                    mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("MyRankingText"), DM.vRankingList[mDungeonType].nNowRanking, DM.mNickName));
                    mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), DM.vRankingList[mDungeonType].nFloor.Value));
                }
                else
                {
                    mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("NoRankingText"), DM.mNickName));
                    mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), 0));
                }
                this.mUseRankingScroll = UseRankingScroll.Normal;
                // Index 5 is the treasure entry of the right menu.
                RightMenuToggles[5].Set(true, true);

                
                SingleScrollViewObject.SetActive(true);
                MultiScrollViewObject.SetActive(false);
                NormalMenuParent.SetActive(false);
                SpecialMenuParent.SetActive(false);

                NormalRankingCellSize = new Vector2(570f * tempMagic, 105f * tempMagic);
                NormalScrollGrid.cellWidth = NormalRankingCellSize.x;
                NormalScrollGrid.cellHeight = NormalRankingCellSize.y;
                for (int i = 0; i < vNormalRankingCell.Length; ++i)
                {
                    vNormalRankingCell[i].GetComponent<UIWidget>().width = (int)NormalRankingCellSize.x;
                    vNormalRankingCell[i].GetComponent<UIWidget>().height = (int)NormalRankingCellSize.y;
                    vNormalRankingCell[i].gameObject.SetActive(false);

                    if (vRankingDataList[(int)dType].Count > i)
                    {
                        vNormalRankingCell[i].gameObject.SetActive(true);
                        vNormalRankingCell[i].Setting(i,
                            mDungeonType,
                            vRankingDataList[(int)dType][i],
                            i == DM.vRankingList[mDungeonType].nNowRanking - 1);
                    }
                    else
                    {
                        vNormalRankingCell[i].gameObject.SetActive(false);
                    }
                }
                NormalScrollGrid.Reposition();
                NormalScrollView.ResetPosition();
                this.mNormalCellMaxValue = vRankingDataList[(int)mDungeonType].Count - 9;
                break;
            case DungeonType.WorldDungeon:
                if (DM.vRankingList[mDungeonType].nNowRanking != -1)
                {
                    mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("MyRankingText"), DM.vRankingList[mDungeonType].nNowRanking, DM.mNickName));
                    mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), DM.vRankingList[mDungeonType].nFloor.Value));
                }
                else
                {
                    mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("NoRankingText"), DM.mNickName));
                    mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), 0));
                }
                this.mUseRankingScroll = UseRankingScroll.Normal;
                // Index 0 is the world entry of the right menu.
                RightMenuToggles[0].Set(true, true);

                
                SingleScrollViewObject.SetActive(true);
                MultiScrollViewObject.SetActive(false);
                NormalMenuParent.SetActive(false);
                SpecialMenuParent.SetActive(false);

                NormalRankingCellSize = new Vector2(570f * tempMagic, 105f * tempMagic);
                NormalScrollGrid.cellWidth = NormalRankingCellSize.x;
                NormalScrollGrid.cellHeight = NormalRankingCellSize.y;
                for (int i = 0; i < vNormalRankingCell.Length; ++i)
                {
                    vNormalRankingCell[i].GetComponent<UIWidget>().width = (int)NormalRankingCellSize.x;
                    vNormalRankingCell[i].GetComponent<UIWidget>().height = (int)NormalRankingCellSize.y;
                    vNormalRankingCell[i].gameObject.SetActive(false);

                    if (vRankingDataList[(int)dType].Count > i)
                    {
                        vNormalRankingCell[i].gameObject.SetActive(true);
                        vNormalRankingCell[i].Setting(i,
                            mDungeonType,
                            vRankingDataList[(int)dType][i],
                            i == DM.vRankingList[mDungeonType].nNowRanking - 1);
                    }
                    else
                    {
                        vNormalRankingCell[i].gameObject.SetActive(false);
                    }
                }
                NormalScrollGrid.Reposition();
                NormalScrollView.ResetPosition();
                this.mNormalCellMaxValue = vRankingDataList[(int)mDungeonType].Count - 9;
                break;
            // Every type not named above, drawn in the multi view with the Special pool.
            default:
                if (DM.vRankingList[mDungeonType].nNowRanking != -1)
                {
                    mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("MyRankingText"), DM.vRankingList[mDungeonType].nNowRanking, DM.mNickName));
                    mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), DM.vRankingList[mDungeonType].nFloor.Value));
                }
                else
                {
                    mMyTitleLabel.ForceText(string.Format(TextManager.instance.GetText("NoRankingText"), DM.mNickName));
                    mMyScoreLabel.ForceText(string.Format(TextManager.instance.GetText("RankingPopup_CellFloorText"), 0));
                }

                mUseRankingScroll = UseRankingScroll.Special;

                // The menu depends on enum order: values below GoldDungeon use the normal-dungeon
                // menu and RightMenuToggles[2]; the rest use the special menu and
                // RightMenuToggles[3].
                if ((int)mDungeonType < (int)DungeonType.GoldDungeon)
                {
                    NormalMenuParent.SetActive(true);
                    SpecialMenuParent.SetActive(false);
                    RightMenuToggles[2].Set(true, true);
                }
                else
                {
                    NormalMenuParent.SetActive(false);
                    SpecialMenuParent.SetActive(true);
                    RightMenuToggles[3].Set(true, true);
                }
                SingleScrollViewObject.SetActive(false);
                MultiScrollViewObject.SetActive(true);

                SpecialRankingCellSize = new Vector2(570f * tempMagic, 105f * tempMagic);
                SpecialScrollGrid.cellWidth = SpecialRankingCellSize.x;
                SpecialScrollGrid.cellHeight = SpecialRankingCellSize.y;
                for (int i = 0; i < vSpecialRankingCell.Length; ++i)
                {
                    vSpecialRankingCell[i].GetComponent<UIWidget>().width = (int)SpecialRankingCellSize.x;
                    vSpecialRankingCell[i].GetComponent<UIWidget>().height = (int)SpecialRankingCellSize.y;
                    vSpecialRankingCell[i].gameObject.SetActive(false);

                    if (vRankingDataList[(int)dType].Count > i)
                    {
                        vSpecialRankingCell[i].gameObject.SetActive(true);
                        vSpecialRankingCell[i].Setting(i,
                            mDungeonType,
                            vRankingDataList[(int)dType][i],
                            i == DM.vRankingList[mDungeonType].nNowRanking - 1);
                    }
                    else
                    {
                        vSpecialRankingCell[i].gameObject.SetActive(false);
                    }
                }
                SpecialScrollGrid.Reposition();
                SpecialScrollView.ResetPosition();

                this.mSpecialCellMaxValue = vRankingDataList[(int)mDungeonType].Count - 9;
                // These toggles are indexed by the type value minus one.
                DungeonToggles[(int)mDungeonType - 1].Set(true, true);
                break;
        }
    }

    /// <summary>
    /// Switches to the total ranking: it sets the single view, then fetches with type TotalRanking
    /// when the Max cache has expired, or else redraws from the cache.
    /// </summary>
    public void ClickTotalMenu()
    {
        mDungeonType = DungeonType.Max;
        NormalMenuParent.SetActive(false);
        SpecialMenuParent.SetActive(false);
        MultiScrollViewObject.SetActive(false);
        SingleScrollViewObject.SetActive(true);

        // The same expiry rule as Setting, keyed by DungeonType.Max.
        if (DM.vRankingRefreshLimitTime[(int)DungeonType.Max] == 0 || (HDTime.Time - new DateTime(DM.vRankingRefreshLimitTime[(int)DungeonType.Max])).TotalMinutes > Common.RankingRefreshLimitTime)
        {
            DM.TouchBlock(true, true);
            // Emptied before the request because the callback appends.
            vRankingDataList[(int)DungeonType.Max].Clear();
            string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                DM.UniqueID, DM.mCountryCode, "TotalRanking", Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                DataManager.instance.pcCount.Value);

            NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
        }
        else
        {
            RefreshCellSetting(mDungeonType);
        }
    }

    /// <summary>
    /// Opens the normal-dungeon tab on its first dungeon and fetches or redraws it.
    /// DungeonToggles[0] is set on both paths, after the request or redraw starts.
    /// </summary>
    public void ClickNormalRanking()
    {
        mDungeonType = DungeonType.NormalDungeon1;
        NormalMenuParent.SetActive(true);
        SpecialMenuParent.SetActive(false);
        MultiScrollViewObject.SetActive(true);
        SingleScrollViewObject.SetActive(false);

        // Expiry check keyed by NormalDungeon1, the dungeon this tab opens on.
        if (DM.vRankingRefreshLimitTime[(int)DungeonType.NormalDungeon1] == 0 || (HDTime.Time - new DateTime(DM.vRankingRefreshLimitTime[(int)DungeonType.NormalDungeon1])).TotalMinutes > Common.RankingRefreshLimitTime)
        {
            DM.TouchBlock(true, true);
            vRankingDataList[(int)DungeonType.NormalDungeon1].Clear();
            string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                DM.UniqueID, DM.mCountryCode, DungeonType.NormalDungeon1, Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                DataManager.instance.pcCount.Value);
            NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
        }
        else
        {
            RefreshCellSetting(mDungeonType);
        }
        DungeonToggles[0].Set(true, true);
    }

    /// <summary>
    /// Opens the special tab on FireDungeon. It shows the special menu strip again, lays out its
    /// buttons to match NormalBasicWidget, then fetches or redraws, and finally sets
    /// DungeonToggles[5].
    /// </summary>
    public void ClickSpecialRanking()
    {
        mDungeonType = DungeonType.FireDungeon;
        NormalMenuParent.SetActive(false);
        SpecialMenuParent.SetActive(true);
        MultiScrollViewObject.SetActive(true);
        SingleScrollViewObject.SetActive(false);

        // DisablePopup hides this panel, so it is turned on here each time the tab opens.
        SpecialMenuPanel.gameObject.SetActive(true);
        SpecialMenuFirstToggle.Set(true, true);
        for (int i = 0; i < SpecialMenuButtons.Length; i++)
        {
            this.SpecialMenuButtons[i].width = this.NormalBasicWidget.width;
        }
        // Adds 3 units of spacing between buttons. Example: a reference width of 100 gives grid
        // cells 103 wide.
        this.SpecialMenuGrid.cellWidth = this.NormalBasicWidget.width + 3f;
        this.SpecialMenuGrid.cellHeight = this.NormalBasicWidget.height;
        this.SpecialMenuGrid.Reposition();
        this.SpecialMenuScrollView.ResetPosition();

        // Expiry check and fetch keyed by FireDungeon.
        if (DM.vRankingRefreshLimitTime[(int)DungeonType.FireDungeon] == 0 || (HDTime.Time - new DateTime(DM.vRankingRefreshLimitTime[(int)DungeonType.FireDungeon])).TotalMinutes > Common.RankingRefreshLimitTime)
        {
            DM.TouchBlock(true, true);
            vRankingDataList[(int)DungeonType.FireDungeon].Clear();
            string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                DM.UniqueID, DM.mCountryCode, DungeonType.FireDungeon, Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                DataManager.instance.pcCount.Value);
            NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
        }
        else
        {
            RefreshCellSetting(mDungeonType);
        }
        DungeonToggles[5].Set(true, true);
    }

    /// <summary>
    /// The five normal-dungeon buttons map in order to NormalDungeon1, 2, 3, RebirthDungeon and
    /// MagicDungeon, and share one handler.
    /// </summary>
    public void ClickNormalDungeon1()
    {
        NormalDungeonProcess(HDDefine.DungeonType.NormalDungeon1);
    }

    public void ClickNormalDungeon2()
    {
        NormalDungeonProcess(HDDefine.DungeonType.NormalDungeon2);
    }

    public void ClickNormalDungeon3()
    {
        NormalDungeonProcess(HDDefine.DungeonType.NormalDungeon3);
    }

    public void ClickNormalDungeon4()
    {
        NormalDungeonProcess(HDDefine.DungeonType.RebirthDungeon);
    }

    public void ClickNormalDungeon5()
    {
        NormalDungeonProcess(HDDefine.DungeonType.MagicDungeon);
    }

    /// <summary>
    /// Shows the normal-dungeon layout for type, then sends a request when its cache has expired,
    /// clearing the old list first, or redraws from the cache. It does not set DungeonToggles;
    /// RefreshCellSetting does that when it draws.
    /// </summary>
    void NormalDungeonProcess(HDDefine.DungeonType type)
    {
        mDungeonType = type;
        NormalMenuParent.SetActive(true);
        SpecialMenuParent.SetActive(false);
        MultiScrollViewObject.SetActive(true);
        SingleScrollViewObject.SetActive(false);

        // Same expiry rule as every other entry point: never fetched, or older than the limit.
        if (DM.vRankingRefreshLimitTime[(int)type] == 0 || (HDTime.Time - new DateTime(DM.vRankingRefreshLimitTime[(int)type])).TotalMinutes > Common.RankingRefreshLimitTime)
        {
            DM.TouchBlock(true, true);
            vRankingDataList[(int)type].Clear();
            string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                DM.UniqueID, DM.mCountryCode, type, Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                DataManager.instance.pcCount.Value);

            NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
        }
        else
        {
            RefreshCellSetting(mDungeonType);
        }
    }

    /// <summary>
    /// The eight special buttons map in order to GoldDungeon, then Fire, Water, Thunder, Earth,
    /// Dark, Light and NoneDungeon, and all go through SpecialDungeonProcess.
    /// </summary>
    public void ClickSpecialDungeon1()
    {
        SpecialDungeonProcess(HDDefine.DungeonType.GoldDungeon);
    }

    public void ClickSpecialDungeon2()
    {
        SpecialDungeonProcess(HDDefine.DungeonType.FireDungeon);
    }

    public void ClickSpecialDungeon3()
    {
        SpecialDungeonProcess(HDDefine.DungeonType.WaterDungeon);
    }

    public void ClickSpecialDungeon4()
    {
        SpecialDungeonProcess(HDDefine.DungeonType.ThunderDungeon);
    }


    public void ClickSpecialDungeon5()
    {
        SpecialDungeonProcess(HDDefine.DungeonType.EarthDungeon);
    }

    public void ClickSpecialDungeon6()
    {
        SpecialDungeonProcess(HDDefine.DungeonType.DarkDungeon);
    }

    public void ClickSpecialDungeon7()
    {
        SpecialDungeonProcess(HDDefine.DungeonType.LightDungeon);
    }

    public void ClickSpecialDungeon8()
    {
        SpecialDungeonProcess(HDDefine.DungeonType.NoneDungeon);
    }

    /// <summary>
    /// Like NormalDungeonProcess, but with the special menu shown. After starting the fetch or
    /// redraw it also sets the dungeon toggle at the type value minus one.
    /// </summary>
    void SpecialDungeonProcess(HDDefine.DungeonType type)
    {
        mDungeonType = type;
        NormalMenuParent.SetActive(false);
        SpecialMenuParent.SetActive(true);
        MultiScrollViewObject.SetActive(true);
        SingleScrollViewObject.SetActive(false);

        // Expiry is checked per type, so each dungeon keeps its own refresh timer.
        if (DM.vRankingRefreshLimitTime[(int)type] == 0 || (HDTime.Time - new DateTime(DM.vRankingRefreshLimitTime[(int)type])).TotalMinutes > Common.RankingRefreshLimitTime)
        {
            DM.TouchBlock(true, true);
            vRankingDataList[(int)type].Clear();
            string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                DM.UniqueID, DM.mCountryCode, type, Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                DataManager.instance.pcCount.Value);

            NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
        }
        else
        {
            RefreshCellSetting(mDungeonType);
        }
        DungeonToggles[(int)type - 1].Set(true, true);
    }

    /// <summary>
    /// Opens the nickname change popup and raises the flag that LateUpdatePopup checks, so the
    /// labels and cells are redrawn once that popup closes.
    /// </summary>
    public void ClickNameChange()
    {
        NicknameChangePopup tempPopup = PopupManager.instance.CreatePopup<NicknameChangePopup>(HDDefine.PopupType.NicknameChangePopup);

        tempPopup.Setting();
        ChangeNickNamePopupFlag = true;
        

    }

    /// <summary>
    /// Forced refresh for the current type: it always clears the list and sends a request, skipping
    /// the expiry check. Each case first sets the views and menus for its layout.
    /// </summary>
    public void ClickRefreshRanking()
    {
        switch(this.mDungeonType)
        {
            case HDDefine.DungeonType.NormalDungeon1:
            case HDDefine.DungeonType.NormalDungeon2:
            case HDDefine.DungeonType.NormalDungeon3:
            case HDDefine.DungeonType.RebirthDungeon:
            case HDDefine.DungeonType.MagicDungeon:
                NormalMenuParent.SetActive(true);
                SpecialMenuParent.SetActive(false);
                MultiScrollViewObject.SetActive(true);
                SingleScrollViewObject.SetActive(false);
                // Clears before the request for the same append reason as the other entry points;
                // the touch block is released in the callback.
                vRankingDataList[(int)mDungeonType].Clear();
                DM.TouchBlock(true, true);
                {
                    string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                        DM.UniqueID, DM.mCountryCode, mDungeonType, Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                        DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                        DataManager.instance.pcCount.Value);

                    LanviRex.NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
                }
                break;
            case HDDefine.DungeonType.GoldDungeon:
                NormalMenuParent.SetActive(false);
                SpecialMenuParent.SetActive(false);
                MultiScrollViewObject.SetActive(false);
                SingleScrollViewObject.SetActive(true);
                vRankingDataList[(int)mDungeonType].Clear();
                DM.TouchBlock(true, true);
                {
                    // The gold, treasure and world cases send their type as a literal string; the
                    // normal and default cases format the enum.
                    string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                         DM.UniqueID, DM.mCountryCode, "GoldDungeon", Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                         DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                         DataManager.instance.pcCount.Value);

                    LanviRex.NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
                }
                break;
            case HDDefine.DungeonType.TreasureDungeon:
                NormalMenuParent.SetActive(false);
                SpecialMenuParent.SetActive(false);
                MultiScrollViewObject.SetActive(false);
                SingleScrollViewObject.SetActive(true);
                vRankingDataList[(int)mDungeonType].Clear();
                DM.TouchBlock(true, true);
                {
                    string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                        DM.UniqueID, DM.mCountryCode, "TreasureDungeon", Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                        DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                        DataManager.instance.pcCount.Value);

                    LanviRex.NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
                }
                break;
            case DungeonType.WorldDungeon:
                NormalMenuParent.SetActive(false);
                SpecialMenuParent.SetActive(false);
                MultiScrollViewObject.SetActive(false);
                SingleScrollViewObject.SetActive(true);
                vRankingDataList[(int)mDungeonType].Clear();
                DM.TouchBlock(true, true);
                {
                    string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                        DM.UniqueID, DM.mCountryCode, "WorldDungeon", Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                        DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                        DataManager.instance.pcCount.Value);

                    LanviRex.NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
                }
                break;
            // The default case sets the dungeon toggle right after sending the request, using the
            // type value minus one.
            default:
                NormalMenuParent.SetActive(false);
                SpecialMenuParent.SetActive(true);
                MultiScrollViewObject.SetActive(true);
                SingleScrollViewObject.SetActive(false);
                vRankingDataList[(int)mDungeonType].Clear();
                DM.TouchBlock(true, true);
                {
                    string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                        DM.UniqueID, DM.mCountryCode, mDungeonType, Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                        DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                        DataManager.instance.pcCount.Value);

                    LanviRex.NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
                    DungeonToggles[(int)mDungeonType - 1].Set(true, true);
                }
                break;
            // Written after default, but C# matches cases by value, so Max still reaches this case
            // and is sent as TotalRanking.
            case DungeonType.Max:
                NormalMenuParent.SetActive(false);
                SpecialMenuParent.SetActive(false);
                MultiScrollViewObject.SetActive(false);
                SingleScrollViewObject.SetActive(true);
                vRankingDataList[(int)DungeonType.Max].Clear();
                DM.TouchBlock(true, true);
                {
                    string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                        DM.UniqueID, DM.mCountryCode, "TotalRanking", Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                        DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                        DataManager.instance.pcCount.Value);

                    LanviRex.NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
                }
                break;
        }
    }

    /// <summary>
    /// Switches to the gold ranking in the single view, then fetches it when its cache has expired
    /// or redraws from the cache.
    /// </summary>
    public void ClickGoldRanking()
    {
        mDungeonType = DungeonType.GoldDungeon;
        NormalMenuParent.SetActive(false);
        SpecialMenuParent.SetActive(false);
        MultiScrollViewObject.SetActive(false);
        SingleScrollViewObject.SetActive(true);

        // Gold has its own timer slot, keyed by DungeonType.GoldDungeon.
        if (DM.vRankingRefreshLimitTime[(int)DungeonType.GoldDungeon] == 0 || (HDTime.Time - new DateTime(DM.vRankingRefreshLimitTime[(int)DungeonType.GoldDungeon])).TotalMinutes > Common.RankingRefreshLimitTime)
        {
            DM.TouchBlock(true, true);
            vRankingDataList[(int)DungeonType.GoldDungeon].Clear();
            string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                DM.UniqueID, DM.mCountryCode, "GoldDungeon", Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                DataManager.instance.pcCount.Value);

            NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
        }
        else
        {
            RefreshCellSetting(mDungeonType);
        }
    }

    /// <summary>
    /// Same flow for the treasure ranking, sent as the literal type TreasureDungeon.
    /// </summary>
    public void ClickTreasureRanking()
    {
        mDungeonType = DungeonType.TreasureDungeon;
        NormalMenuParent.SetActive(false);
        SpecialMenuParent.SetActive(false);
        MultiScrollViewObject.SetActive(false);
        SingleScrollViewObject.SetActive(true);

        if (DM.vRankingRefreshLimitTime[(int)DungeonType.TreasureDungeon] == 0 || (HDTime.Time - new DateTime(DM.vRankingRefreshLimitTime[(int)DungeonType.TreasureDungeon])).TotalMinutes > Common.RankingRefreshLimitTime)
        {
            DM.TouchBlock(true, true);
            vRankingDataList[(int)DungeonType.TreasureDungeon].Clear();
            string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                DM.UniqueID, DM.mCountryCode, "TreasureDungeon", Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                DataManager.instance.pcCount.Value);

            NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
        }
        else
        {
            RefreshCellSetting(mDungeonType);
        }
    }

    /// <summary>
    /// Same flow for the world ranking, sent as the literal type WorldDungeon.
    /// </summary>
    public void ClickWorldMapRanking()
    {
        mDungeonType = DungeonType.WorldDungeon;
        NormalMenuParent.SetActive(false);
        SpecialMenuParent.SetActive(false);
        MultiScrollViewObject.SetActive(false);
        SingleScrollViewObject.SetActive(true);

        // The world ranking's expiry is checked under DungeonType.WorldDungeon.
        if (DM.vRankingRefreshLimitTime[(int)DungeonType.WorldDungeon] == 0 || (HDTime.Time - new DateTime(DM.vRankingRefreshLimitTime[(int)DungeonType.WorldDungeon])).TotalMinutes > Common.RankingRefreshLimitTime)
        {
            DM.TouchBlock(true, true);
            vRankingDataList[(int)DungeonType.WorldDungeon].Clear();
            string url = string.Format("{0}?uuid={1}&locale={2}&type={3}&appversion={4}&action_count={5}&nowcash={6}&getcash={7}&usedcash={8}&buycash={9}&code={10}&logger={11}&ij={12}&sp={13}&purchase_count={14}", Common.rURL + "/rankers",
                DM.UniqueID, DM.mCountryCode, "WorldDungeon", Common.Version, DataManager.instance.sActionCount.Value, DataManager.instance.sCash.Value, DataManager.instance.sGetTotalMagicStone.Value, DataManager.instance.sUseTotalMagicStone.Value,
                DataManager.instance.sBuyTotalMagicStone.Value, HDAppCheck.GetCode(), NativeManager.Logger, DataManager.instance.ijCount.Value, DataManager.instance.spCount.Value,
                DataManager.instance.pcCount.Value);

            NetworkManager.instance.DirectWeb_Request(url, TopRankerNetworkCallback);
        }
        else
        {
            RefreshCellSetting(mDungeonType);
        }
    }
}
