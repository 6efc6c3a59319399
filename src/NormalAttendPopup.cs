/*
 * Shows the seven-day attendance rewards as a grid of reward cells with a countdown to the next
 * claim. Setting lays out and fills the cells, then resets a full week's count once the day has
 * changed. LateUpdatePopup recomputes the countdown each frame to local midnight after the last
 * claim date. It refreshes the cells and applies the same week reset when that moment has passed.
 * The cells are refreshed through Refresh.
 */
using UnityEngine;
using System;
using DormeBex;
using HDDefine;
using HDSound;
using HDTextLanguage;
using HDStruct;

public class NormalAttendPopup : PopupBase
{
    public HDLabel mCoolTimeLabel;
    
    public MissionRewardCell[] vCellList;
    public UIScrollView mNormalScrollview;
    public UIPanel mNormalPanel;
    public UIGrid mNormalGrid;
    Vector2 mNormalCellSize;

    DataManager DM;
    System.Text.StringBuilder stringBuilder;
    public HDButton CloseButton;
    /// <summary>
    /// Seconds component of the last countdown drawn. It makes the label update once per second
    /// rather than every frame.
    /// </summary>
    int secBackup = 0;

    /// <summary>
    /// Midnight of the day after the last reward was claimed, rebuilt every frame.
    /// </summary>
    public DateTime NextDay;

    protected override void InitializePopup()
    {
        m_MeObject = this.gameObject;
        m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
        m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
        m_TweenScale = this.GetComponentInChildren<TweenScale>();
        m_TweenAlpha = this.MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = this.BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = this.GetComponent<UIPanel>();
        BackgroundObject = this.transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(PopupAnimationType.Scale2);

        DM = DataManager.instance;

        if (CloseButton != null)
            CloseButton.NoButtonFlag = true;
    }

    protected override void StartPopup() { }

    protected override void EnablePopup()
    {
        mNormalPanel.depth = this.m_Panel.depth + 1;
        mNormalPanel.sortingOrder = this.m_Panel.sortingOrder;
        mNormalPanel.startingRenderQueue = this.m_Panel.startingRenderQueue + 10;
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup()
    {
       
    }

    protected override void LateUpdatePopup() {
        
        // Dropping the time of day gives the next midnight. Example: a claim on 3 March at 10:00
        // gives 4 March 00:00. At 22:30:15 on 3 March the span is 1:29:45, which shows in the hour
        // format.
        DateTime NewTime = DM.mAttend7RewardLastGotDate.AddDays(1);
        NextDay = new DateTime(NewTime.Year, NewTime.Month, NewTime.Day);

        TimeSpan span = System.TimeSpan.FromSeconds((NextDay - HDTime.Time).TotalSeconds);

        if(span.Seconds != secBackup)
        {
            // With no rewards claimed yet there is nothing to wait for, so 00:00 is shown.
            if (DM.mAttend7RewardGetCount == 0)
            {
                mCoolTimeLabel.ForceText(string.Format(Common.TimeFormat, 0, 0));
                secBackup = span.Seconds;
            }
            else
            {
                if (span.TotalSeconds < 0)
                {
                    mCoolTimeLabel.ForceText(string.Format(Common.TimeFormat, 0, 0));

                    Refresh();

                    // The three clauses together hold when the month or the day differs from
                    // today's. The year is not compared.
                    if ((DM.mAttend7RewardLastGotDate.Month == HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day != HDTime.Time.Day)
                        || (DM.mAttend7RewardLastGotDate.Month != HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day == HDTime.Time.Day)
                        || (DM.mAttend7RewardLastGotDate.Month != HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day != HDTime.Time.Day))
                    {
                        // A completed week (count 7) is reset to 0 so a new cycle starts, and the
                        // cells are redrawn to show it.
                        if (DM.mAttend7RewardGetCount == 7)
                        {
                            DM.mAttend7RewardGetCount = 0;
                            Refresh();
                        }
                    }
                }
                else
                {
                    // Hours use TotalHours, so a wait longer than a day still shows its full hour
                    // count.
                    if (span.Hours != 0)
                        mCoolTimeLabel.ForceText(string.Format(Common.HourTimeFormat, (int)span.TotalHours, span.Minutes, span.Seconds));
                    else
                        mCoolTimeLabel.ForceText(string.Format(Common.TimeFormat, span.Minutes, span.Seconds));
                }

                secBackup = span.Seconds;
            }
        }
    }

    public void Setting()
    {
        float fRatio = MainBackgroundSprite.width / 720f;

        if (DM.ScreenSize.x < MainBackgroundSprite.width)
            fRatio = DM.ScreenSize.x / 720f;

        // Same 720-based scaling as the other popups, with 642-wide and 180-high cells.
        mNormalCellSize = new Vector2(642 * fRatio, 180 * fRatio);

        mNormalGrid.cellWidth = mNormalCellSize.x;
        mNormalGrid.cellHeight = mNormalCellSize.y;

        for (int i = 0; i < vCellList.Length; i++)
        {
            vCellList[i].GetComponent<UIWidget>().width = (int)mNormalCellSize.x;
            vCellList[i].Setting(i);
        }

        mNormalGrid.Reposition();
        mNormalScrollview.ResetPosition();

        mCoolTimeLabel.ForceText(string.Format(Common.TimeFormat, 0, 0));

        Refresh();

        // Repeats the countdown's day-change reset when the popup opens, so a finished week shows
        // as reset right away.
        if ((DM.mAttend7RewardLastGotDate.Month == HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day != HDTime.Time.Day)
            || (DM.mAttend7RewardLastGotDate.Month != HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day == HDTime.Time.Day)
            || (DM.mAttend7RewardLastGotDate.Month != HDTime.Time.Month && DM.mAttend7RewardLastGotDate.Day != HDTime.Time.Day))
        {
            if (DM.mAttend7RewardGetCount == 7)
            {
                DM.mAttend7RewardGetCount = 0;
                Refresh();
            }
        }
    }

    public void Refresh()
    {
        for (int i = 0; i < vCellList.Length; i++)
        {
            vCellList[i].Refresh();
        }
    }
}
