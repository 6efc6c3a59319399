using UnityEngine;
using DormeBex;
using HDDefine;
using HDTextLanguage;

/// <summary>
/// The dungeon list. Tabs: the normal dungeons (NormalDungeonCell, "Go" moves the view there),
/// the special dungeons (gold dungeon), the weekly dungeons (one element at a time) and the
/// treasure dungeon (their floors as CommonDungeonCell; a floor opens once the one before it is
/// cleared, and joining it opens SelectDeckPopup), and the world map. The ticket counts are
/// redrawn whenever DataManager raises TicketRefreshFlag.
/// </summary>
public class DungeonPopup : PopupBase
{
    /// <summary>
    /// The order must match the order of TabObjects and TabButtonSprites, because TabChange
    /// compares each array index with the enum value.
    /// </summary>
    public enum DungeonTabType
    {
        Normal,
        Special,
        Weekly,
        Treasure,
    }

    public GameObject[] TabObjects;
    public UISprite[] TabButtonSprites;

    public NormalDungeonCell[] vNormalCells;
    public CommonDungeonCell[] vCommonCells;
    public UIScrollView mCommonScrollView;
    public UIGrid mCommonGrid;

    public HDLabel SpecialTicketLabel;
    public HDLabel GoldTicketLabel;
    public HDLabel TreasureTicketLabel;
    public HDLabel WorldTicketLabel;
    public HDButton CloseButton;

    private DataManager DM;
    public DungeonTabType mTabType = DungeonTabType.Normal;
    public DungeonType mWeeklyType = DungeonType.FireDungeon;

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
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup()
    {
        // Clearing the flag before redrawing makes each raise redraw the labels once.
        if (DM != null && DM.TicketRefreshFlag)
        {
            DM.TicketRefreshFlag = false;
            TicketRefresh();
        }
    }

    protected override void LateUpdatePopup()
    {
    }

    public void Setting()
    {
        if (DM == null)
        {
            DM = DataManager.instance;
        }
        // Setting always opens on the Normal tab, whatever tab was shown before.
        TabChange(DungeonTabType.Normal);
    }

    public void TicketRefresh()
    {
        SpecialTicketLabel.ForceText(string.Format("{0} / {1}", DM.mSpecialTicket.Value, Common.SpecialTicketMax));
        GoldTicketLabel.ForceText(string.Format("{0} / {1}", DM.mGoldDungeonTicket.Value, Common.GoldTicketMax));
        TreasureTicketLabel.ForceText(string.Format("{0} / {1}", DM.mTreasureDungeonTicket.Value, Common.TreasureTicketMax));
        WorldTicketLabel.ForceText(string.Format("{0} / {1}", DM.mWorldDungeonTicket.Value, Common.WorldTicketMax));
    }

    void TabChange(DungeonTabType type)
    {
        mTabType = type;
        for (int i = 0; i < TabObjects.Length; i++)
        {
            // Exactly one tab object is active: the one whose index equals the tab's enum value.
            TabObjects[i].SetActive(i == (int)type);
        }
        for (int i = 0; i < TabButtonSprites.Length; i++)
        {
            // The selected tab's button gets the first sprite and every other button the second.
            TabButtonSprites[i].spriteName = i == (int)type ? "ui_inven_4" : "ui_inven_5";
        }

        switch (type)
        {
            // Special has no case, so its tab is only shown and the tickets redrawn.
            case DungeonTabType.Normal:
                // The five normal dungeons are DungeonType 0 to 4.
                for (int i = 0; i < vNormalCells.Length; i++)
                {
                    // Cells at index 5 and above are always hidden, as is the cell of a dungeon
                    // missing from mDungeonObjectList.
                    if (i < 5 && DM.mDungeonObjectList.ContainsKey((DungeonType)i))
                    {
                        vNormalCells[i].gameObject.SetActive(true);
                        vNormalCells[i].Setting(i);
                    }
                    else
                    {
                        vNormalCells[i].gameObject.SetActive(false);
                    }
                }
                break;
            case DungeonTabType.Weekly:
                FloorListSetting(mWeeklyType);
                break;
            case DungeonTabType.Treasure:
                FloorListSetting(DungeonType.TreasureDungeon);
                break;
        }
        // The ticket labels are redrawn on every tab change, not only when TicketRefreshFlag is
        // raised.
        TicketRefresh();
    }

    /// <summary>
    /// Lists the open floors of a weekly or the treasure dungeon: every cleared floor and the
    /// first one not cleared yet. Floors are numbered from 1 (CommonDungeonCell shows the title
    /// and the number).
    /// </summary>
    void FloorListSetting(DungeonType dType)
    {
        System.Collections.Generic.List<HDStruct.DungeonClearInfo> clearList = null;
        if (dType == DungeonType.TreasureDungeon)
        {
            clearList = DM.vTreasureDungeonInfo;
        }
        else if (DM.vWeeklyDungeonInfo != null && DM.vWeeklyDungeonInfo.ContainsKey(dType))
        {
            clearList = DM.vWeeklyDungeonInfo[dType];
        }

        // With no clear info for this dungeon, open stays 0 and every floor cell is hidden.
        int floorCount = clearList == null ? 0 : clearList.Count;
        int open = 0;
        // Flags [true, true, false, false] stop the loop at i = 2 with open = 3. If every floor is
        // cleared, all of them open (e.g. [true, true] gives 2).
        for (int i = 0; i < floorCount; i++)
        {
            open = i + 1;
            if (!clearList[i].bClearFlag)
            {
                break;
            }
        }

        for (int i = 0; i < vCommonCells.Length; i++)
        {
            // Open floors beyond the number of cells are not shown.
            if (i < open)
            {
                vCommonCells[i].gameObject.SetActive(true);
                vCommonCells[i].Setting(i + 1, dType);
            }
            else
            {
                vCommonCells[i].gameObject.SetActive(false);
            }
        }

        // The grid is laid out again after cells were shown or hidden, and the list scrolls back
        // to its start.
        if (mCommonGrid != null)
        {
            mCommonGrid.Reposition();
        }
        if (mCommonScrollView != null)
        {
            mCommonScrollView.ResetPosition();
        }
    }

    public void ClickTabNormal() { TabChange(DungeonTabType.Normal); }
    public void ClickTabSpecial() { TabChange(DungeonTabType.Special); }
    public void ClickTabWeekly() { TabChange(DungeonTabType.Weekly); }
    public void ClickTabTreasure() { TabChange(DungeonTabType.Treasure); }

    void WeeklyChange(DungeonType dType)
    {
        // The element is kept, so going back to the Weekly tab shows the last one chosen.
        mWeeklyType = dType;
        TabChange(DungeonTabType.Weekly);
    }

    public void ClickWeeklyFire() { WeeklyChange(DungeonType.FireDungeon); }
    public void ClickWeeklyWater() { WeeklyChange(DungeonType.WaterDungeon); }
    public void ClickWeeklyThunder() { WeeklyChange(DungeonType.ThunderDungeon); }
    public void ClickWeeklyEarth() { WeeklyChange(DungeonType.EarthDungeon); }
    public void ClickWeeklyDark() { WeeklyChange(DungeonType.DarkDungeon); }
    public void ClickWeeklyLight() { WeeklyChange(DungeonType.LightDungeon); }
    public void ClickWeeklyNeutral() { WeeklyChange(DungeonType.NoneDungeon); }

    /// <summary>
    /// Moves the view to normal dungeon index; a locked one only shows a toast.
    /// </summary>
    void GoNormalDungeon(int index)
    {
        // Like TabChange, this relies on the normal dungeons being DungeonType 0 to 4.
        DungeonType dType = (DungeonType)index;
        // ContainsKey is checked first, so the indexer only runs for a dungeon that is in the
        // list.
        if (!DM.mDungeonObjectList.ContainsKey(dType) || !DM.mDungeonObjectList[dType].mDungeonData.mUnlockFlag)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("DungeonLockText"), false);
            return;
        }
        // The popup is closed before the view moves.
        ClosePopup();
        DM.TeleportDungeon(dType);
    }

    public void ClickNormalGo1() { GoNormalDungeon(0); }
    public void ClickNormalGo2() { GoNormalDungeon(1); }
    public void ClickNormalGo3() { GoNormalDungeon(2); }
    public void ClickNormalGo4() { GoNormalDungeon(3); }
    public void ClickNormalGo5() { GoNormalDungeon(4); }

    /// <summary>
    /// The gold dungeon has one floor; it is entered with the gold deck.
    /// </summary>
    public void ClickGoldDungeon()
    {
        SelectDeckPopup popup = PopupManager.instance.CreatePopup<SelectDeckPopup>(PopupType.SelectDeckPopup);
        popup.Setting(DeckType.Gold, DungeonType.GoldDungeon);
    }

    public void ClickWorldMap()
    {
        ClosePopup();
        DM.GM.JoinWorldMap();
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
