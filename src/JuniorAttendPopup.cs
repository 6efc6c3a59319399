/*
 * Runs a three-step attendance reward track in which steps are claimed in order, at most one per
 * calendar day. DataManager holds the shared state: mJuniorRewardGetCount, the number of steps
 * claimed, and mJuniorRewardLastGotDate, the time of the last claim. Setting and Refresh turn that
 * state into button sprites, enabled flags and claimed marks. LateUpdatePopup counts down to the
 * midnight after the last claim and calls Refresh once it has passed. The three click handlers
 * funnel into GetProcess, which grants the step's reward, advances the count, saves and redraws.
 */
using UnityEngine;
using System.Text;

public class JuniorAttendPopup : DormeBex.PopupBase
{
    public HDLabel mCoolTimeLabel;

    /// <summary>
    /// The marks, labels, sprites and buttons are parallel arrays indexed 0–2 by reward step, so
    /// each needs at least three entries.
    /// </summary>
    public GameObject[] GetMarkObjects;
    public HDLabel[] RewardTitleLabels;
    public HDLabel[] RewardCommentLabels;

    public UISprite[] GetButtonSprites;

    public UIButton[] GetButtons;

    private DataManager DM;

    private StringBuilder stringBuilder;

    public HDButton CloseButton;

    public JuniorAttendPopup() { }
    protected override void InitializePopup()
    {
        m_MeObject = this.gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();

        m_Panel = GetComponent<UIPanel>();

        BackgroundObject = this.transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        DM = DataManager.instance;

        if (CloseButton != null)
            CloseButton.NoButtonFlag = true;

    }

    /// <summary>
    /// Seconds component last written to the countdown label; the label is only rewritten when it
    /// changes, once per second. Starting at 0, a first frame whose seconds value is 0 waits for
    /// the next second.
    /// </summary>
    int secBackup;
    /// <summary>
    /// Midnight at the start of the day after the last claim, rebuilt from year, month and day to
    /// drop the time of day.
    /// </summary>
    System.DateTime NextDay;

    protected override void StartPopup()
    {

        // Steps are numbered 1–3 on screen but stored at indexes 0–2.
        for (int i = 1; i < 4; i++)
        {
            RewardTitleLabels[i - 1].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardTitleText"),i));
        }

        // The comment labels match the rewards that GetProcess grants: gold, magic stones, then
        // the gamble reward.
        RewardCommentLabels[0].ForceText(string.Format(Common.numberFormat, Common.Junior1RewardValue) + HDTextLanguage.TextManager.instance.GetText("Common_Gold"));
        RewardCommentLabels[1].ForceText(HDTextLanguage.TextManager.instance.GetText("Common_MagicStone") + " " + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), Common.Junior2RewardValue));
        RewardCommentLabels[2].ForceText(HDTextLanguage.TextManager.instance.GetText("GambleCellTitle1"));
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

        // Recomputed every frame because the last-claim date changes whenever a reward is taken.
        System.DateTime dummy = DM.mJuniorRewardLastGotDate.AddDays(1);
        NextDay = new System.DateTime(dummy.Year, dummy.Month, dummy.Day);

        // Time left until NextDay. Example: last claim at 14:30 on day D with current time 23:00
        // on D leaves 1 hour.
        System.TimeSpan nt = System.TimeSpan.FromSeconds((NextDay - HDTime.Time).TotalSeconds);

        if (nt.Seconds != secBackup)
        {
            // The countdown only runs between steps; with nothing claimed, or all three claimed,
            // the label keeps the value set by Setting or GetProcess.
            if (DM.mJuniorRewardGetCount > 0 &&  DM.mJuniorRewardGetCount < 3)
            {
                // Once midnight has passed the timer shows zero and Refresh enables the next
                // step's button; while it stays negative this repeats each second.
                if (nt.TotalSeconds < 0)
                {
                    mCoolTimeLabel.ForceText(string.Format(Common.TimeFormat, 0, 0));
                    Refresh();
                }
                else if (nt.Hours != 0)
                {
                    // TotalHours is used so that a span of a day or more still shows its full hour
                    // count rather than wrapping at 24.
                    mCoolTimeLabel.ForceText(string.Format(Common.HourTimeFormat, (int)nt.TotalHours, nt.Minutes, nt.Seconds));
                }
                else
                    mCoolTimeLabel.ForceText(string.Format(Common.TimeFormat, nt.Minutes, nt.Seconds));

                secBackup = nt.Seconds;
            }
        }
    }

    public void Setting()
    {
        // The update loop leaves the label alone when no step is claimed, so it is zeroed here.
        if (DM.mJuniorRewardGetCount == 0)
        {
            mCoolTimeLabel.ForceText(string.Format(Common.TimeFormat, 0, 0));
        }

        Refresh();
    }

    public void Refresh()
    {

        System.DateTime dummy = DM.mJuniorRewardLastGotDate.AddDays(1);
        NextDay = new System.DateTime(dummy.Year, dummy.Month, dummy.Day);

        // Reduces to "month differs or day differs". The same month and day in a different year
        // counts as unchanged, and a claim earlier today counts as unchanged.
        bool dateChanged = ((DM.mJuniorRewardLastGotDate.Month == HDTime.Time.Month && DM.mJuniorRewardLastGotDate.Day != HDTime.Time.Day)
        || ((DM.mJuniorRewardLastGotDate.Month != HDTime.Time.Month) && (DM.mJuniorRewardLastGotDate.Day == HDTime.Time.Day))
        || ((DM.mJuniorRewardLastGotDate.Month != HDTime.Time.Month) && (DM.mJuniorRewardLastGotDate.Day != HDTime.Time.Day)));

        // The claimed count picks the one button that may become claimable; all other buttons are
        // disabled, and a mark is shown for each step already claimed.
        switch (DM.mJuniorRewardGetCount)
        {
            case 0:


                if (dateChanged)
                {
                    // The claimable sprite and an enabled button are set together; the disabled
                    // case below uses the other sprite.
                    GetButtonSprites[0].spriteName = "ui_store_9";
                    GetButtons[0].normalSprite = "ui_store_9";
                    GetButtons[0].enabled = true;
                }
                else
                {
                    GetButtonSprites[0].spriteName = "ui_inven_5";
                    GetButtons[0].normalSprite = "ui_inven_5";
                    GetButtons[0].enabled = false;
                }

                GetButtonSprites[1].spriteName = "ui_inven_5";
                GetButtons[1].normalSprite = "ui_inven_5";
                GetButtons[1].enabled = false;

                GetButtonSprites[2].spriteName = "ui_inven_5";
                GetButtons[2].normalSprite = "ui_inven_5";
                GetButtons[2].enabled = false;

                GetMarkObjects[0].SetActive(false);
                GetMarkObjects[1].SetActive(false);
                GetMarkObjects[2].SetActive(false);
                break;

            case 1:


                if (dateChanged)
                {
                    GetButtonSprites[1].spriteName = "ui_store_9";
                    GetButtons[1].normalSprite = "ui_store_9";
                    GetButtons[1].enabled = true;
                }
                else
                {
                    GetButtonSprites[1].spriteName = "ui_inven_5";
                    GetButtons[1].normalSprite = "ui_inven_5";
                    GetButtons[1].enabled = false;
                }

                GetButtonSprites[0].spriteName = "ui_inven_5";
                GetButtons[0].normalSprite = "ui_inven_5";
                GetButtons[0].enabled = false;

                GetButtonSprites[2].spriteName = "ui_inven_5";
                GetButtons[2].normalSprite = "ui_inven_5";
                GetButtons[2].enabled = false;

                GetMarkObjects[0].SetActive(true);
                GetMarkObjects[1].SetActive(false);
                GetMarkObjects[2].SetActive(false);
                break;

            case 2:

                if (dateChanged)
                {
                    GetButtonSprites[2].spriteName = "ui_store_9";
                    GetButtons[2].normalSprite = "ui_store_9";
                    GetButtons[2].enabled = true;
                }
                else
                {
                    GetButtonSprites[2].spriteName = "ui_inven_5";
                    GetButtons[2].normalSprite = "ui_inven_5";
                    GetButtons[2].enabled = false;
                }

                GetButtonSprites[0].spriteName = "ui_inven_5";
                GetButtons[0].normalSprite = "ui_inven_5";
                GetButtons[0].enabled = false;

                GetButtonSprites[1].spriteName = "ui_inven_5";
                GetButtons[1].normalSprite = "ui_inven_5";
                GetButtons[1].enabled = false;

                GetMarkObjects[0].SetActive(true);
                GetMarkObjects[1].SetActive(true);
                GetMarkObjects[2].SetActive(false);
                break;

            // Three or more claims: everything is disabled and all marks are shown.
            default:

                GetButtonSprites[0].spriteName = "ui_inven_5";
                GetButtons[0].normalSprite = "ui_inven_5";
                GetButtons[0].enabled = false;

                GetButtonSprites[1].spriteName = "ui_inven_5";
                GetButtons[1].normalSprite = "ui_inven_5";
                GetButtons[1].enabled = false;

                GetButtonSprites[2].spriteName = "ui_inven_5";
                GetButtons[2].normalSprite = "ui_inven_5";
                GetButtons[2].enabled = false;

                GetMarkObjects[0].SetActive(true);
                GetMarkObjects[1].SetActive(true);
                GetMarkObjects[2].SetActive(true);

                break;
        }

    }

    public void ClickGet1()
    {
        GetProcess(0);
    }

    public void ClickGet2()
    {
        GetProcess(1);
    }

    public void ClickGet3()
    {
        GetProcess(2);
    }

    /// <summary>
    /// Shared claim routine; a step is granted only if the day has changed and it is the next
    /// unclaimed one, so repeated or out-of-order taps do nothing but redraw.
    /// </summary>
    private void GetProcess(int index)
    {

        System.DateTime dummy = DM.mJuniorRewardLastGotDate.AddDays(1);
        NextDay = new System.DateTime(dummy.Year, dummy.Month, dummy.Day);

        bool dateChanged = ((DM.mJuniorRewardLastGotDate.Month == HDTime.Time.Month && DM.mJuniorRewardLastGotDate.Day != HDTime.Time.Day)
        || ((DM.mJuniorRewardLastGotDate.Month != HDTime.Time.Month) && (DM.mJuniorRewardLastGotDate.Day == HDTime.Time.Day))
        || ((DM.mJuniorRewardLastGotDate.Month != HDTime.Time.Month) && (DM.mJuniorRewardLastGotDate.Day != HDTime.Time.Day)));

        switch (index)
        {
            case 0:
                if (dateChanged)
                {
                    if (DM.mJuniorRewardGetCount == 0)
                    {
                        DM.sGold.Value += Common.Junior1RewardValue;
                        // Stamping the claim time makes dateChanged false for the rest of today,
                        // which locks the next step until midnight.
                        DM.mJuniorRewardLastGotDate = HDTime.Time;
                        DM.mJuniorRewardGetCount++;
                        GetMarkObjects[0].SetActive(true);

                        // Saved right after changing the reward state, before the UI refresh and
                        // the toast.
                        DM.SaveDataFile();
                        DM.RefreshGoldUI();
                        DM.RefreshMagicStoneUI();

                        DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardGetText"), string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardTitleText"), 1), string.Format(Common.numberFormat, Common.Junior1RewardValue) + HDTextLanguage.TextManager.instance.GetText("Common_Gold")));
                    }
                }
                break;

            case 1:
                if (dateChanged)
                {
                    if(DM.mJuniorRewardGetCount == 1)
                    {
                        // Step 2 pays magic stones through addCash, so only the magic-stone
                        // display is refreshed.
                        DM.addCash( Common.Junior2RewardValue );
                        DM.mJuniorRewardLastGotDate = HDTime.Time;
                        DM.mJuniorRewardGetCount++;
                        GetMarkObjects[1].SetActive(true);
                        
                        DM.SaveDataFile();
                        DM.RefreshMagicStoneUI();

                        DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardGetText"), string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardTitleText"), 2), HDTextLanguage.TextManager.instance.GetText("Common_MagicStone") + " " + string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Count"), Common.Junior2RewardValue)));
                    }
                }

                break;

            case 2:
                if (dateChanged)
                {
                    if (DM.mJuniorRewardGetCount == 2)
                    {
                        // 무료백뽑기 구현
                        DM.sGambleBest.Value++;
                        // Step 3 adds one to sGambleBest, then marks the whole track complete.
                        DM.mJuniorRewardLastGotDate = HDTime.Time;
                        DM.mJuniorRewardGetCount++;
                        DM.mJuniorRewardCompleteFlag = true;
                        GetMarkObjects[2].SetActive(true);

                        DM.SaveDataFile();

                        // Hides the main screen's entry point, since no steps remain.
                        DM.GM.JuniorAttendObject.SetActive(false);
                        
                        DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardGetText"), string.Format(HDTextLanguage.TextManager.instance.GetText("AttendRewardTitleText"), 3), HDTextLanguage.TextManager.instance.GetText("GambleCellTitle1")));
                        // Zeroed here because the update loop no longer writes the label once the
                        // count reaches 3.
                        mCoolTimeLabel.ForceText( string.Format(Common.TimeFormat, 0, 0));
                    }
                }

                break;
        }

        // Runs whether or not anything was granted, so the buttons always reflect the current
        // state.
        Refresh();
    }
}
