/*
 * Builds and refreshes a scrolling list of six free-reward rows, each driven by its own daily
 * counter and wait time held in DataManager. Setting sizes the rows to the background, resets the
 * per-row state and writes every row's text and indicator once. UpdatePopup then rewrites a row
 * only when its state or displayed second changes, using FactoryBackup and the GetPossible flags
 * as the last-drawn state. The click handlers open a reward popup for each row, or, for the last
 * row, play an ad whose result callback pays the reward and calls Setting again.
 */
using System;
using UnityEngine;

public class OfferwallPopup : DormeBex.PopupBase
{
    /// <summary>
    /// Indicator per row, same index as the labels; it is switched on only when the row still has
    /// uses left today and its wait has run out.
    /// </summary>
    public GameObject[] ButtonNotiSprites;

    /// <summary>
    /// Indexed 0 to 5 directly by Setting and UpdatePopup, so it must hold at least six labels in
    /// row order: magic stone, gamble, gold, hammer, ticket, magic video.
    /// </summary>
    public HDLabel[] ButtonCommentLabels;

    /// <summary>
    /// Every entry is resized and activated by Setting, however many there are.
    /// </summary>
    public UIWidget[] ButtonWidgets;

    public UIGrid mGrid;

    public UIScrollView mScrollView;

    public HDButton CloseButton;

    /// <summary>
    /// One flag per row, set once that row's "no uses left" text has been written, so UpdatePopup
    /// writes it a single time instead of every frame.
    /// </summary>
    bool GetPossible1Flag, GetPossible2Flag, GetPossible3Flag, GetPossible4Flag, GetPossible5Flag, GetPossible6Flag;

    int FreeAdsMagicStoneBackup;
    /// <summary>
    /// Last drawn TimeSpan.Seconds component per row; UpdatePopup compares against it so the label
    /// is rebuilt only when the shown second changes, at most about once per second.
    /// </summary>
    int[] FactoryBackup = new int[6];

    /// <summary>
    /// Wires the base popup's tween, panel and background references from this object's children,
    /// and routes the base delete path to DeleteMethod so every close ends in ClosePopup.
    /// </summary>
    protected override void InitializePopup()
    {
        m_MeObject = gameObject;

        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();

        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();

        m_Panel = GetComponent<UIPanel>();

        // Needs a child named BackgroundPanel; if Find returns null, reading gameObject throws.
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        if (CloseButton != null)
        {
            CloseButton.NoButtonFlag = true;
        }

        DeleteDelegate = DeleteMethod;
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

    /// <summary>
    /// Runs per frame and updates the six rows in turn with the same three-way check as Setting: no
    /// uses left, ready to claim, or counting down.
    /// </summary>
    protected override void UpdatePopup()
    {

        // A non-zero count means uses remain today, so the row shows either the ready text or the
        // countdown.
        if (DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value != 0)
        {
            // Wait date minus now; zero or negative means the wait is over.
            TimeSpan tempS = TimeSpan.FromSeconds((DataManager.instance.FreeMagicStoneFactoryWaitDate - HDTime.Time).TotalSeconds);

            if (tempS.TotalSeconds <= 0)
            {
                // After the wait is over, Seconds is zero or negative and keeps changing, so the
                // ready text and indicator are reapplied when that component changes.
                if (FactoryBackup[0] != tempS.Seconds)
                {
                    ButtonCommentLabels[0].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward2Text"), Common.FreeMagicStoneFactoryDailyMaxCount));
                    ButtonNotiSprites[0].SetActive(true);

                    FactoryBackup[0] = tempS.Seconds;
                }
            }
            else
            {
                if (FactoryBackup[0] != tempS.Seconds)
                {
                    FactoryBackup[0] = tempS.Seconds;
                    // Minutes and Seconds are TimeSpan components, not totals: 90 seconds left
                    // passes 1 and 30 to the text after the daily max count.
                    ButtonCommentLabels[0].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward1Text"), Common.FreeMagicStoneFactoryDailyMaxCount, tempS.Minutes, tempS.Seconds));
                    ButtonNotiSprites[0].SetActive(false);
                }
            }
        }
        else
        {
            // The count hit zero, which can happen mid-session after a use; the flag keeps this
            // one-time write from repeating.
            if (!GetPossible1Flag)
            {
                GetPossible1Flag = true;
                ButtonCommentLabels[0].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward3Text"), Common.FreeMagicStoneFactoryDailyMaxCount));
                ButtonNotiSprites[0].SetActive(false);
            }
        }

        // Rows 1 to 5 repeat row 0's logic, each with its own counter, wait date, daily max
        // constant, label, indicator and FactoryBackup slot.
        if (DataManager.instance.sFreeGambleFactoryTodayCount.Value != 0)
        {
            TimeSpan tempS = TimeSpan.FromSeconds((DataManager.instance.FreeGambleFactoryWaitDate - HDTime.Time).TotalSeconds);

            if (tempS.TotalSeconds <= 0)
            {
                if (FactoryBackup[1] != tempS.Seconds)
                {
                    ButtonCommentLabels[1].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward2Text"), Common.FreeGambleFactoryDailyMaxCount));
                    ButtonNotiSprites[1].SetActive(true);

                    FactoryBackup[1] = tempS.Seconds;
                }
            }
            else
            {
                if (FactoryBackup[1] != tempS.Seconds)
                {
                    FactoryBackup[1] = tempS.Seconds;
                    ButtonCommentLabels[1].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward1Text"), Common.FreeGambleFactoryDailyMaxCount, tempS.Minutes, tempS.Seconds));
                    ButtonNotiSprites[1].SetActive(false);
                }
            }
        }
        else
        {
            if (!GetPossible2Flag)
            {
                GetPossible2Flag = true;
                ButtonCommentLabels[1].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward3Text"), Common.FreeGambleFactoryDailyMaxCount));
                ButtonNotiSprites[1].SetActive(false);
            }
        }

        if (DataManager.instance.sFreeGoldADTodayCount.Value != 0)
        {
            TimeSpan tempS = TimeSpan.FromSeconds((DataManager.instance.FreeGoldADWaitDate - HDTime.Time).TotalSeconds);

            if (tempS.TotalSeconds <= 0)
            {
                if (FactoryBackup[2] != tempS.Seconds)
                {
                    ButtonCommentLabels[2].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward2Text"), Common.FreeGoldADDailyMaxCount));
                    ButtonNotiSprites[2].SetActive(true);

                    FactoryBackup[2] = tempS.Seconds;
                }
            }
            else
            {
                if (FactoryBackup[2] != tempS.Seconds)
                {
                    FactoryBackup[2] = tempS.Seconds;
                    ButtonCommentLabels[2].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward1Text"), Common.FreeGoldADDailyMaxCount, tempS.Minutes, tempS.Seconds));
                    ButtonNotiSprites[2].SetActive(false);
                }
            }
        }
        else
        {
            if (!GetPossible3Flag)
            {
                GetPossible3Flag = true;
                ButtonCommentLabels[2].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward3Text"), Common.FreeGoldADDailyMaxCount));
                ButtonNotiSprites[2].SetActive(false);
            }
        }

        if (DataManager.instance.sFreeHammerADTodayCount.Value != 0)
        {
            TimeSpan tempS = TimeSpan.FromSeconds((DataManager.instance.FreeHammerADWaitDate - HDTime.Time).TotalSeconds);

            if (tempS.TotalSeconds <= 0)
            {
                if (FactoryBackup[3] != tempS.Seconds)
                {
                    ButtonCommentLabels[3].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward2Text"), Common.FreeHammerADDailyMaxCount));
                    ButtonNotiSprites[3].SetActive(true);

                    FactoryBackup[3] = tempS.Seconds;
                }
            }
            else
            {
                if (FactoryBackup[3] != tempS.Seconds)
                {
                    FactoryBackup[3] = tempS.Seconds;
                    ButtonCommentLabels[3].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward1Text"), Common.FreeHammerADDailyMaxCount, tempS.Minutes, tempS.Seconds));
                    ButtonNotiSprites[3].SetActive(false);
                }
            }
        }
        else
        {
            if (!GetPossible4Flag)
            {
                GetPossible4Flag = true;
                ButtonCommentLabels[3].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward3Text"), Common.FreeHammerADDailyMaxCount));
                ButtonNotiSprites[3].SetActive(false);
            }
        }

        if (DataManager.instance.sFreeTicketADTodayCount.Value != 0)
        {
            TimeSpan tempS = TimeSpan.FromSeconds((DataManager.instance.FreeTicketADWaitDate - HDTime.Time).TotalSeconds);

            if (tempS.TotalSeconds <= 0)
            {
                if (FactoryBackup[4] != tempS.Seconds)
                {
                    ButtonCommentLabels[4].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward2Text"), Common.FreeTicketADDailyMaxCount));
                    ButtonNotiSprites[4].SetActive(true);

                    FactoryBackup[4] = tempS.Seconds;
                }
            }
            else
            {
                if (FactoryBackup[4] != tempS.Seconds)
                {
                    FactoryBackup[4] = tempS.Seconds;
                    ButtonCommentLabels[4].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward1Text"), Common.FreeTicketADDailyMaxCount, tempS.Minutes, tempS.Seconds));
                    ButtonNotiSprites[4].SetActive(false);
                }
            }
        }
        else
        {
            if (!GetPossible5Flag)
            {
                GetPossible5Flag = true;
                ButtonCommentLabels[4].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward3Text"), Common.FreeTicketADDailyMaxCount));
                ButtonNotiSprites[4].SetActive(false);
            }
        }

        // Row 5 reads the same counter and wait date that ClickOfferwall6 checks and
        // OnAdsShowResultCallBack updates.
        if (DataManager.instance.sFreeMagicVideoADTodayCount.Value != 0)
        {
            TimeSpan tempS = TimeSpan.FromSeconds((DataManager.instance.FreeMagicVideoADWaitDate - HDTime.Time).TotalSeconds);

            if (tempS.TotalSeconds <= 0)
            {
                if (FactoryBackup[5] != tempS.Seconds)
                {
                    ButtonCommentLabels[5].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward2Text"), Common.FreeMagicStoneVideoADDailyMaxCount));
                    ButtonNotiSprites[5].SetActive(true);

                    FactoryBackup[5] = tempS.Seconds;
                }
            }
            else
            {
                if (FactoryBackup[5] != tempS.Seconds)
                {
                    FactoryBackup[5] = tempS.Seconds;
                    ButtonCommentLabels[5].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward1Text"), Common.FreeMagicStoneVideoADDailyMaxCount, tempS.Minutes, tempS.Seconds));
                    ButtonNotiSprites[5].SetActive(false);
                }
            }
        }
        else
        {
            if (!GetPossible6Flag)
            {
                GetPossible6Flag = true;
                ButtonCommentLabels[5].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward3Text"), Common.FreeMagicStoneVideoADDailyMaxCount));
                ButtonNotiSprites[5].SetActive(false);
            }
        }
    }

    protected override void LateUpdatePopup()
    {

    }

    /// <summary>
    /// Must be called after the popup is created and again after the state changes; it lays out the
    /// rows and then draws each row's current state directly instead of waiting for UpdatePopup.
    /// </summary>
    public void Setting()
    {
        // Clears every flag so a row with no uses left gets its text written again; rows found at
        // zero below set their flag back to true.
        GetPossible1Flag = GetPossible2Flag = GetPossible3Flag = GetPossible4Flag = GetPossible5Flag = GetPossible6Flag = false;

        // Scales the 552x102 row size by the background width relative to 610; a width of 700
        // gives a factor of about 1.1475 and cells of about 633.4 by 117.0.
        float tempF = (MainBackgroundSprite.width / 610f);
        Vector2 tempV2 = new Vector2(552 * tempF, 102 * tempF);
        mGrid.cellWidth = tempV2.x;
        mGrid.cellHeight = tempV2.y;
        for (int i = 0; i < ButtonWidgets.Length; i++)
        {
            // The int cast truncates, so the widgets become 633 by 117 while the grid cells keep
            // the fractional size.
            ButtonWidgets[i].width = (int)tempV2.x;
            ButtonWidgets[i].height = (int)tempV2.y;
            ButtonWidgets[i].FixedUpdateAnchors();
            ButtonWidgets[i].gameObject.SetActive(true);
        }
        // Repositions only after every widget is resized and active so the grid uses the new cell
        // size, then moves the scroll view back to its start.
        mGrid.Reposition();
        mScrollView.ResetPosition();

        FactoryBackup[0] = 0;
        // Computed before the branch so the closing FactoryBackup store can use it for all three
        // cases.
        TimeSpan tempTimeSpan1 = TimeSpan.FromSeconds((DataManager.instance.FreeMagicStoneFactoryWaitDate - HDTime.Time).TotalSeconds);
        // The same three states as UpdatePopup: zero count gives the "none left" text and sets the
        // flag, an elapsed wait gives the ready text with the indicator on, otherwise a minutes
        // and seconds countdown.
        if (DataManager.instance.sFreeMagicStoneFactoryTodayCount.Value == 0)
        {
            ButtonCommentLabels[0].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward3Text"), Common.FreeMagicStoneFactoryDailyMaxCount));
            GetPossible1Flag = true;
            ButtonNotiSprites[0].SetActive(false);
        }
        else
        {
            if (tempTimeSpan1.TotalSeconds <= 0)
            {
                ButtonCommentLabels[0].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward2Text"), Common.FreeMagicStoneFactoryDailyMaxCount));
                ButtonNotiSprites[0].SetActive(true);
            }
            else
            {
                ButtonCommentLabels[0].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward1Text"), Common.FreeMagicStoneFactoryDailyMaxCount, tempTimeSpan1.Minutes, tempTimeSpan1.Seconds));
                ButtonNotiSprites[0].SetActive(false);
            }
        }
        // Seeds the slot with the second just drawn, so UpdatePopup leaves the label alone until
        // that second changes.
        FactoryBackup[0] = tempTimeSpan1.Seconds;

        FactoryBackup[1] = 0;
        // Rows 1 to 5 follow the same steps with their own counter, wait date, daily max and slot.
        TimeSpan tempTimeSpan2 = TimeSpan.FromSeconds((DataManager.instance.FreeGambleFactoryWaitDate - HDTime.Time).TotalSeconds);
        if (DataManager.instance.sFreeGambleFactoryTodayCount.Value == 0)
        {
            ButtonCommentLabels[1].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward3Text"), Common.FreeGambleFactoryDailyMaxCount));
            GetPossible2Flag = true;
            ButtonNotiSprites[1].SetActive(false);
        }
        else
        {
            if (tempTimeSpan2.TotalSeconds <= 0)
            {
                ButtonCommentLabels[1].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward2Text"), Common.FreeGambleFactoryDailyMaxCount));
                ButtonNotiSprites[1].SetActive(true);
            }
            else
            {
                ButtonCommentLabels[1].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward1Text"), Common.FreeGambleFactoryDailyMaxCount, tempTimeSpan2.Minutes, tempTimeSpan2.Seconds));
                ButtonNotiSprites[1].SetActive(false);
            }
        }
        FactoryBackup[1] = tempTimeSpan2.Seconds;

        FactoryBackup[2] = 0;
        TimeSpan tempTimeSpan3 = TimeSpan.FromSeconds((DataManager.instance.FreeGoldADWaitDate - HDTime.Time).TotalSeconds);
        if (DataManager.instance.sFreeGoldADTodayCount.Value == 0)
        {
            ButtonCommentLabels[2].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward3Text"), Common.FreeGoldADDailyMaxCount));
            GetPossible3Flag = true;
            ButtonNotiSprites[2].SetActive(false);
        }
        else
        {
            if (tempTimeSpan3.TotalSeconds <= 0)
            {
                ButtonCommentLabels[2].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward2Text"), Common.FreeGoldADDailyMaxCount));
                ButtonNotiSprites[2].SetActive(true);
            }
            else
            {
                ButtonCommentLabels[2].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward1Text"), Common.FreeGoldADDailyMaxCount, tempTimeSpan3.Minutes, tempTimeSpan3.Seconds));
                ButtonNotiSprites[2].SetActive(false);
            }
        }
        FactoryBackup[2] = tempTimeSpan3.Seconds;

        FactoryBackup[3] = 0;
        TimeSpan tempTimeSpan4 = TimeSpan.FromSeconds((DataManager.instance.FreeHammerADWaitDate - HDTime.Time).TotalSeconds);
        if (DataManager.instance.sFreeHammerADTodayCount.Value == 0)
        {
            ButtonCommentLabels[3].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward3Text"), Common.FreeHammerADDailyMaxCount));
            GetPossible4Flag = true;
            ButtonNotiSprites[3].SetActive(false);
        }
        else
        {
            if (tempTimeSpan4.TotalSeconds <= 0)
            {
                ButtonCommentLabels[3].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward2Text"), Common.FreeHammerADDailyMaxCount));
                ButtonNotiSprites[3].SetActive(true);
            }
            else
            {
                ButtonCommentLabels[3].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward1Text"), Common.FreeHammerADDailyMaxCount, tempTimeSpan4.Minutes, tempTimeSpan4.Seconds));
                ButtonNotiSprites[3].SetActive(false);
            }
        }
        FactoryBackup[3] = tempTimeSpan4.Seconds;

        FactoryBackup[4] = 0;
        TimeSpan tempTimeSpan5 = TimeSpan.FromSeconds((DataManager.instance.FreeTicketADWaitDate - HDTime.Time).TotalSeconds);
        if (DataManager.instance.sFreeTicketADTodayCount.Value == 0)
        {
            ButtonCommentLabels[4].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward3Text"), Common.FreeTicketADDailyMaxCount));
            GetPossible5Flag = true;
            ButtonNotiSprites[4].SetActive(false);
        }
        else
        {
            if (tempTimeSpan5.TotalSeconds <= 0)
            {
                ButtonCommentLabels[4].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward2Text"), Common.FreeTicketADDailyMaxCount));
                ButtonNotiSprites[4].SetActive(true);
            }
            else
            {
                ButtonCommentLabels[4].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward1Text"), Common.FreeTicketADDailyMaxCount, tempTimeSpan5.Minutes, tempTimeSpan5.Seconds));
                ButtonNotiSprites[4].SetActive(false);
            }
        }
        FactoryBackup[4] = tempTimeSpan5.Seconds;

        FactoryBackup[5] = 0;
        TimeSpan tempTimeSpan6 = TimeSpan.FromSeconds((DataManager.instance.FreeMagicVideoADWaitDate - HDTime.Time).TotalSeconds);
        if (DataManager.instance.sFreeMagicVideoADTodayCount.Value == 0)
        {
            ButtonCommentLabels[5].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward3Text"), Common.FreeMagicStoneVideoADDailyMaxCount));
            GetPossible6Flag = true;
            ButtonNotiSprites[5].SetActive(false);
        }
        else
        {
            if (tempTimeSpan6.TotalSeconds <= 0)
            {
                ButtonCommentLabels[5].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward2Text"), Common.FreeMagicStoneVideoADDailyMaxCount));
                ButtonNotiSprites[5].SetActive(true);
            }
            else
            {
                ButtonCommentLabels[5].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward1Text"), Common.FreeMagicStoneVideoADDailyMaxCount, tempTimeSpan6.Minutes, tempTimeSpan6.Seconds));
                ButtonNotiSprites[5].SetActive(false);
            }
        }
        FactoryBackup[5] = tempTimeSpan6.Seconds;
    }

    /// <summary>
    /// Closes the popup through the same path the base delete delegate uses.
    /// </summary>
    public void CloseGamblePopup()
    {
        DeleteMethod();
    }

    void DeleteMethod()
    {
        ClosePopup();
    }

    /// <summary>
    /// Opens the magic stone reward popup, then shows an interstitial ad one second later; rows 2,
    /// 3 and 5 do the same with the gamble, gold and ticket types.
    /// </summary>
    public void ClickOfferwall1()
    {
        var sb = DormeBex.PopupManager.instance.CreatePopup<FreeFactoryPopup>(HDDefine.PopupType.FreeFactoryPopup);
        sb.Setting(HDDefine.FreeFactoryType.MagicStone);

        Util.instance.WaitAfterCallback(1f, callbackBanner);
    }

    public void ClickOfferwall2()
    {
        var sb = DormeBex.PopupManager.instance.CreatePopup<FreeFactoryPopup>(HDDefine.PopupType.FreeFactoryPopup);
        sb.Setting(HDDefine.FreeFactoryType.Gamble);

        Util.instance.WaitAfterCallback(1f, callbackBanner);
    }

    public void ClickOfferwall3()
    {
        var sb = DormeBex.PopupManager.instance.CreatePopup<FreeFactoryPopup>(HDDefine.PopupType.FreeFactoryPopup);
        sb.Setting(HDDefine.FreeFactoryType.Gold);

        Util.instance.WaitAfterCallback(1f, callbackBanner);
    }

    /// <summary>
    /// The hammer row uses its own popup type, and its Setting takes no type argument.
    /// </summary>
    public void ClickOfferwall4()
    {
        var sb = DormeBex.PopupManager.instance.CreatePopup<FreeHammerFactoryPopup>(HDDefine.PopupType.FreeHammerFactoryPopup);
        sb.Setting();

        Util.instance.WaitAfterCallback(1f, callbackBanner);
    }

    public void ClickOfferwall5()
    {
        var sb = DormeBex.PopupManager.instance.CreatePopup<FreeFactoryPopup>(HDDefine.PopupType.FreeFactoryPopup);
        sb.Setting(HDDefine.FreeFactoryType.Ticket);

        Util.instance.WaitAfterCallback(1f, callbackBanner);
    }

    void callbackBanner()
    {
        AdsManager.Instance.InterstitialShow();
    }

    /// <summary>
    /// Offers the video ad only when uses remain and the wait has run out; otherwise the click does
    /// nothing.
    /// </summary>
    public void ClickOfferwall6()
    {
        TimeSpan tempS3 = TimeSpan.FromSeconds((DataManager.instance.FreeMagicVideoADWaitDate - HDTime.Time).TotalSeconds);

        if (DataManager.instance.sFreeMagicVideoADTodayCount.Value > 0)
        {
            if (tempS3.TotalSeconds <= 0)
            {
                SelectPopup sp = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                // A yes answer runs BonusYes, a no answer runs BonusNo, which closes this select
                // popup.
                sp.Setting(HDTextLanguage.TextManager.instance.GetText("BonusGetText"), HDTextLanguage.TextManager.instance.GetText("LittleADMagicStoneRewardText"), false, BonusYes, BonusNo, true);
            }
        }
    }

    public void ClickOfferwall7()
    {
        Model.HDOfferwall.ShowTapjoy();
    }

    /// <summary>
    /// Starts the ad and stamps the real start time that OnAdsShowResultCallBack measures against.
    /// </summary>
    void BonusYes()
    {
        AdsManager.Instance.ShowAd(OnAdsShowResultCallBack);
        DataManager.instance.mAdPlayTime = Time.realtimeSinceStartup;
    }

    void BonusNo()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
    }

    /// <summary>
    /// Pays the row 5 reward only for a finished ad that ran at least 5 seconds of real time after
    /// BonusYes.
    /// </summary>
    void OnAdsShowResultCallBack(bool finished)
    {
        // Example: a result that comes 3 seconds after the start is counted as not finished, so no
        // reward is paid, even if the ad reports it finished.
        if (Time.realtimeSinceStartup - DataManager.instance.mAdPlayTime < 5f)
        {
            finished = false;
        }

        if (finished == true)
        {
            // Guards the decrement so the counter cannot go below zero if the result arrives after
            // the last use is spent.
            if (DataManager.instance.sFreeMagicVideoADTodayCount.Value != 0)
            {
                DataManager.instance.sFreeMagicVideoADTodayCount.Value--;
                DataManager.instance.VideoADCount += 1;
                DataManager.instance.addCash(Common.FreeMagicStoneVideoADRewardValue);
                DataManager.instance.GetADCash += Common.FreeMagicStoneVideoADRewardValue;
                // Starts the next wait from now, so row 5 shows a countdown once Setting runs.
                DataManager.instance.FreeMagicVideoADWaitDate = HDTime.Time.AddSeconds(Common.FreeMagicStoneVideoADRemainTime);

                // Saves right after the counter, cash and wait date change, before any popup work.
                DataManager.instance.SaveDataFile();

                DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
                DormeBex.PopupManager.instance.CreateTextPopup(string.Format(HDTextLanguage.TextManager.instance.GetText("GetMagicStoneText"), Common.FreeMagicStoneVideoADRewardValue), false, HDDefine.PopupAddType.Overlap);

                // Redraws every row at once so row 5 drops its indicator without waiting for
                // UpdatePopup.
                Setting();
            }
        }
    }
}
