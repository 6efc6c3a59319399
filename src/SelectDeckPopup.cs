using UnityEngine;
using DormeBex;
using HDDefine;
using HDSound;
using HDTextLanguage;

/// <summary>
/// Picks the deck a special dungeon (gold, weekly, treasure, world, dragon raid) is entered with:
/// five heroes (jobs) and five weapons of DataManager.vDeckStorage[deck]. A hero slot opens
/// SelectJobPopup and a weapon slot SelectItemPopup (they write the slot DM.mSelectHeroOrder /
/// mSelectItemOrder and call Refresh). ClickStart pays the dungeon's ticket and moves the view
/// into the dungeon.
/// </summary>
public class SelectDeckPopup : PopupBase
{
    public HDLabel TitleLabel;
    public HDLabel TicketLabel;
    public UISprite[] HeroSprites;
    public InventoryObject[] ItemObjects;
    public HDButton CloseButton;

    private DataManager DM;
    public DeckType mDeckType = DeckType.None;
    public DungeonType mDungeonType = DungeonType.None;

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
    }

    protected override void LateUpdatePopup()
    {
    }

    /// <summary>
    /// deck is the deck to edit and enter with; dType the dungeon it enters. The floor or stage
    /// was stored by the caller before (mWeeklySelectFloor, mTreasureSelectFloor,
    /// mWorldMapNowStageIndex).
    /// </summary>
    public void Setting(DeckType deck, DungeonType dType)
    {
        if (DM == null)
        {
            DM = DataManager.instance;
        }
        mDeckType = deck;
        mDungeonType = dType;
        DM.mDeckType = deck;

        string title = TextManager.instance.GetText(dType.ToString() + "TitleText");
        if (dType == DungeonType.FireDungeon || dType == DungeonType.WaterDungeon || dType == DungeonType.ThunderDungeon
            || dType == DungeonType.EarthDungeon || dType == DungeonType.DarkDungeon || dType == DungeonType.LightDungeon
            || dType == DungeonType.NoneDungeon)
        {
            title = string.Format("{0} {1}", title, DM.mWeeklySelectFloor);
        }
        else if (dType == DungeonType.TreasureDungeon)
        {
            title = string.Format("{0} {1}", title, DM.mTreasureSelectFloor);
        }
        else if (dType == DungeonType.WorldDungeon)
        {
            title = string.Format("{0}-{1}", DM.mWorldMapNowWorldIndex + 1, DM.mWorldMapNowStageIndex + 1);
        }
        TitleLabel.ForceText(title);

        Refresh();
    }

    /// <summary>
    /// Redraws the deck's heroes and weapons and the ticket count.
    /// </summary>
    public void Refresh()
    {
        if (mDeckType == DeckType.None)
        {
            return;
        }
        HDStruct.Deck deck = DM.vDeckStorage[mDeckType];

        for (int i = 0; i < HeroSprites.Length && i < deck.HeroIndexs.Length; i++)
        {
            // Job 0 or -1 is an empty seat, shown with the seat's default portrait ("1" to "5").
            int job = deck.HeroIndexs[i];
            if (job <= 0 || job >= DM.vHeroJobList.Count)
            {
                HeroSprites[i].spriteName = (i + 1).ToString();
            }
            else
            {
                HeroSprites[i].spriteName = DM.GetRankHeroJobSpriteName(job, DM.vHeroJobList[job].nReinforce);
            }
        }

        for (int i = 0; i < ItemObjects.Length && i < deck.ItemIndexs.Length; i++)
        {
            if (deck.ItemIndexs[i] != -1 && DM.GetInventoryItem(deck.ItemIndexs[i]) != null)
            {
                ItemObjects[i].ItemSetting(deck.ItemIndexs[i]);
            }
            else
            {
                // A weapon sold or combined away leaves the slot empty.
                deck.ItemIndexs[i] = -1;
                ItemObjects[i].Empty();
            }
        }

        if (TicketLabel != null)
        {
            if (mDungeonType == DungeonType.DragonRaid)
            {
                TicketLabel.ForceText("-");
            }
            else
            {
                TicketLabel.ForceText(string.Format("{0} / {1}", GetTicketCount(), GetNeedTicket()));
            }
        }
    }

    /// <summary>
    /// Which ticket a dungeon uses: gold dungeon its own, the weekly dungeons the special
    /// ticket, treasure and world their own. The dragon raid takes none.
    /// </summary>
    static SelectDungeonType GetSelectDungeonType(DungeonType dType)
    {
        switch (dType)
        {
            case DungeonType.GoldDungeon:
                return SelectDungeonType.GoldDungeon;
            case DungeonType.TreasureDungeon:
                return SelectDungeonType.TreasureDungeon;
            case DungeonType.WorldDungeon:
                return SelectDungeonType.WorldDungeon;
            case DungeonType.DragonRaid:
                return SelectDungeonType.NormalDungeon;
            default:
                return SelectDungeonType.SpecialDungeon;
        }
    }

    int GetTicketCount()
    {
        switch (GetSelectDungeonType(mDungeonType))
        {
            case SelectDungeonType.GoldDungeon:
                return DM.mGoldDungeonTicket.Value;
            case SelectDungeonType.TreasureDungeon:
                return DM.mTreasureDungeonTicket.Value;
            case SelectDungeonType.WorldDungeon:
                return DM.mWorldDungeonTicket.Value;
            case SelectDungeonType.SpecialDungeon:
                return DM.mSpecialTicket.Value;
        }
        return 0;
    }

    /// <summary>
    /// One ticket a run; a world stage costs what its sheet row says (nNeedTicket).
    /// </summary>
    int GetNeedTicket()
    {
        if (mDungeonType == DungeonType.DragonRaid)
        {
            return 0;
        }
        if (mDungeonType == DungeonType.WorldDungeon)
        {
            if (DM.mWorldMapData.isHave(DM.mDifficultyType, DM.mWorldMapNowWorldIndex))
            {
                return DM.mWorldMapData.GetStageData(DM.mDifficultyType, DM.mWorldMapNowWorldIndex, DM.mWorldMapNowStageIndex).nNeedTicket;
            }
        }
        return 1;
    }

    void SelectHero(int order)
    {
        DM.mDeckType = mDeckType;
        DM.mSelectHeroOrder = order;
        SelectJobPopup popup = PopupManager.instance.CreatePopup<SelectJobPopup>(PopupType.SelectJobPopup);
        popup.Setting();
    }

    void SelectItem(int order)
    {
        DM.mDeckType = mDeckType;
        DM.mSelectItemOrder = order;
        SelectItemPopup popup = PopupManager.instance.CreatePopup<SelectItemPopup>(PopupType.SelectItemPopup);
        popup.Setting(LimitGradeType.None);
    }

    public void ClickHero1() { SelectHero(0); }
    public void ClickHero2() { SelectHero(1); }
    public void ClickHero3() { SelectHero(2); }
    public void ClickHero4() { SelectHero(3); }
    public void ClickHero5() { SelectHero(4); }

    public void ClickItem1() { SelectItem(0); }
    public void ClickItem2() { SelectItem(1); }
    public void ClickItem3() { SelectItem(2); }
    public void ClickItem4() { SelectItem(3); }
    public void ClickItem5() { SelectItem(4); }

    /// <summary>
    /// Enters the dungeon: refused with a toast when the deck holds no weapon, the raid is already
    /// cleared today, or the tickets do not cover the cost (nothing is paid then). Otherwise the
    /// tickets are paid and the view slides into the dungeon, which starts at its first monster.
    /// </summary>
    public void ClickStart()
    {
        if (mDeckType == DeckType.None)
        {
            return;
        }

        HDStruct.Deck deck = DM.vDeckStorage[mDeckType];
        bool hasWeapon = false;
        for (int i = 0; i < deck.ItemIndexs.Length; i++)
        {
            if (deck.ItemIndexs[i] != -1 && DM.GetInventoryItem(deck.ItemIndexs[i]) != null)
            {
                hasWeapon = true;
            }
        }
        if (!hasWeapon)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("DeckItemEmptyText"), false);
            return;
        }

        if (mDungeonType == DungeonType.DragonRaid)
        {
            if (DM.mDragonRaidClearFlag[(int)DM.mDifficultyType])
            {
                PopupManager.instance.CreateToast(TextManager.instance.GetText("DragonRaidClearText"), false);
                return;
            }
            DM.mDragonTodayPlayCount[(int)DM.mDifficultyType]++;
        }
        else
        {
            int need = GetNeedTicket();
            if (GetTicketCount() < need)
            {
                PopupManager.instance.CreateToast(TextManager.instance.GetText("TicketLackText"), false);
                return;
            }
            DM.UseTicket(need, GetSelectDungeonType(mDungeonType));
            DM.TicketRefreshFlag = true;
        }

        DM.mDeckType = mDeckType;
        // The view to come back to: the world map for world stages and the raid, else the
        // dungeon on screen now.
        if (mDungeonType != DungeonType.WorldDungeon && mDungeonType != DungeonType.DragonRaid)
        {
            if (DM.mNowViewDungeon < DungeonType.GoldDungeon)
            {
                DM.mBackupDungeonType = DM.mNowViewDungeon;
            }
            else
            {
                DM.mBackupDungeonType = DungeonType.NormalDungeon1;
            }
        }
        DM.SaveDataFile();

        PopupManager.instance.CloseAllPopup();
        HDSceneManager.instance.loadingWallSetting(0);
        HDSceneManager.instance.ChangeView(LoadingSpecialDungeon, LoadFinishedSpecialDungeon);
    }

    /// <summary>
    /// Runs while the loading panels cover the screen: the shared special dungeon object starts
    /// the run and the view moves to it.
    /// </summary>
    void LoadingSpecialDungeon()
    {
        PopupManager.instance.CloseAllPopup();
        // Leaving the world map: its bottom bar goes too (TeleportDungeon hides the rest).
        if (DM.mWorldMapView)
        {
            DM.GM.mWorldmapBottomUI.SetActive(false);
        }
        DM.JoinSpecialDungeon(mDungeonType);
        DM.TeleportDungeon(mDungeonType);
        SoundManager.instance.PlayBGM(eSound.SpecialDungeonBGM, 1f);
    }

    void LoadFinishedSpecialDungeon()
    {
        DM.TouchBlock(false, false);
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
