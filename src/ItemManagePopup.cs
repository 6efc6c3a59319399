/*
 * Shows and edits the automatic item-management settings stored in DataManager: three on/off
 * toggles for special gold swords, three for special attributes, and a three-way choice (0, 1 or
 * 2) for each of the one-, two- and three-star normal item groups, plus a countdown of the
 * remaining usage time. Each click handler writes its new value straight into DataManager and then
 * calls Refresh, which redraws every sprite and the time label from that data. LateUpdatePopup
 * keeps the countdown current and calls Refresh once more after ItemManageUseFlag turns false.
 * Edits are ignored while the feature is not in use. ClickBuyTime opens ItemManageTimeBuyPopup,
 * which refreshes this popup after a purchase.
 */
using DormeBex;
using LitJson;
using System;
using System.Text;
using UnityEngine;

public class ItemManagePopup : PopupBase
{
    /// <summary>
    /// Entry i mirrors the i-th gold-sword flag; Refresh writes indices 0 to 2, so the array needs
    /// at least three sprites.
    /// </summary>
    public UISprite[] SpeicalGoldSwordSprite;
    public UISprite[] SpecialAttributeSprite;

    /// <summary>
    /// Each star array holds three option sprites; Refresh gives the selected name only to the one
    /// whose index equals the stored choice.
    /// </summary>
    public UISprite[] NormalStar1SelectSprites;
    public UISprite[] NormalStar2SelectSprites;
    public UISprite[] NormalStar3SelectSprites;

    public HDLabel RemainingTimeLabel = null;

    /// <summary>
    /// Cached in InitializePopup; Refresh and every click handler dereference it, so they depend on
    /// InitializePopup having run.
    /// </summary>
    DataManager DM = null;
    /// <summary>
    /// Created lazily and reused for every label string; each use clears it with Remove before
    /// appending.
    /// </summary>
    StringBuilder stringBuilder = null;

    public HDButton CloseButton;

    // 남은시간 Backup
    int secBackup = 0;

    // 적용상태 갱신용 Flag
    bool refreshFlag = false;

    /// <summary>
    /// Gathers the tween and panel references the base popup uses and looks up the child
    /// "BackgroundPanel"; if that child is missing, Find returns null and reading .gameObject
    /// throws.
    /// </summary>
    protected override void InitializePopup()
    {
        m_MeObject = this.gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);


        DM = DataManager.instance;

        if (CloseButton != null)
            CloseButton.NoButtonFlag = true;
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

    /// <summary>
    /// Rebuilds the countdown only while the feature is in use, and afterwards triggers one extra
    /// Refresh when the use flag has dropped to false.
    /// </summary>
    protected override void LateUpdatePopup()
    {
        // 아이템 관리 사용중인 경우
        if (DM.ItemManageUseFlag == true)
        {
            // 남은 시간이 0보다 큰경우
            if (DM.ItemManageRemainingLongTime.Value > 0)
            {
                TimeSpan span = TimeSpan.FromSeconds(DataManager.instance.ItemManageRemainingLongTime.Value);

                // Only the seconds field is compared, so the label is rebuilt only when it
                // changes: 3725 s reads 1:02:05, and at 3724 s Seconds becomes 4 and the label is
                // redrawn.
                if (span.Seconds != secBackup)
                {

                    if (stringBuilder == null)
                        stringBuilder = new StringBuilder();

                    // TotalHours is used instead of Hours, so days fold into the hour field: 90000
                    // s gives 25, 0, 0, while 725 s has zero whole hours and uses the minute
                    // format with 12 and 5.
                    if ((int)span.TotalHours != 0)
                    {

                        stringBuilder.Remove(0, stringBuilder.Length);
                        stringBuilder.Append(HDTextLanguage.TextManager.instance.GetText("WaitTimeText"));
                        stringBuilder.Append("  ");
                        stringBuilder.Append(string.Format(Common.HourTimeFormat, (int)span.TotalHours, span.Minutes, span.Seconds));
                        RemainingTimeLabel.ForceText(stringBuilder.ToString());
                        secBackup = span.Seconds;
                    }
                    else
                    {
                        stringBuilder.Remove(0, stringBuilder.Length);
                        stringBuilder.Append(HDTextLanguage.TextManager.instance.GetText("WaitTimeText"));
                        stringBuilder.Append("  ");
                        stringBuilder.Append(string.Format(Common.TimeFormat, span.Minutes, span.Seconds));
                        RemainingTimeLabel.ForceText(stringBuilder.ToString());
                        secBackup = span.Seconds;
                    }
                }
            }
            // 남은 시간이 0이하인 경우
            else
            {
                // While the flag is still true but the time has reached zero, this branch runs
                // Refresh on every call until the flag is cleared somewhere else.
                Refresh();
            }

            // Records that the in-use branch ran, so the else branch below knows a single redraw
            // is owed once the flag turns false.
            refreshFlag = true;
        }
        else if (DM.ItemManageUseFlag == false && refreshFlag)
        {
            // Cleared before Refresh so the redraw happens only once per change from in use to not
            // in use.
            refreshFlag = false;
            Refresh();
        }
    }


    /// <summary>
    /// Entry point after the popup is created; it only redraws the current state.
    /// </summary>
    public void Setting()
    {
        Refresh();
    }

    /// <summary>
    /// Redraws all toggle sprites, star choices and the time label from DataManager; it changes no
    /// data except secBackup and refreshFlag.
    /// </summary>
    public void Refresh()
    {
        if (stringBuilder == null)
            stringBuilder = new StringBuilder();

        // Flags are ints: only the value 1 gets the first sprite name, and any other value gets
        // the second.
        SpeicalGoldSwordSprite[0].spriteName = DM.ItemManageGoldSwordFlag.Value == 1 ? "ui_main_75" : "ui_main_74";
        SpeicalGoldSwordSprite[1].spriteName = DM.ItemManageGoldSword2Flag.Value == 1 ? "ui_main_75" : "ui_main_74";
        SpeicalGoldSwordSprite[2].spriteName = DM.ItemManageGoldSword3Flag.Value == 1 ? "ui_main_75" : "ui_main_74";

        SpecialAttributeSprite[0].spriteName = DM.ItemManageAttributeFlag.Value == 1 ? "ui_main_75" : "ui_main_74";
        SpecialAttributeSprite[1].spriteName = DM.ItemManageAttribute2Flag.Value == 1 ? "ui_main_75" : "ui_main_74";
        SpecialAttributeSprite[2].spriteName = DM.ItemManageAttribute3Flag.Value == 1 ? "ui_main_75" : "ui_main_74";

        // The stored star value is an option index; a value outside 0 to 2 leaves all three
        // sprites unselected.
        for (int i = 0; i < 3; i++)
        {
            NormalStar1SelectSprites[i].spriteName = i == DM.ItemManageStar1Flag.Value ? "ui_main_75" : "ui_main_74";
        }

        for (int i = 0; i < 3; i++)
        {
            NormalStar2SelectSprites[i].spriteName = i == DM.ItemManageStar2Flag.Value ? "ui_main_75" : "ui_main_74";
        }

        for (int i = 0; i < 3; i++)
        {
            NormalStar3SelectSprites[i].spriteName = i == DM.ItemManageStar3Flag.Value ? "ui_main_75" : "ui_main_74";
        }


        // 처음 시간 셋팅
        if (DM.ItemManageUseFlag == false)
        {
            RemainingTimeLabel.ForceText("00:00");
            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append(HDTextLanguage.TextManager.instance.GetText("WaitTimeText"));
            stringBuilder.Append("  ");
            // When the feature is not in use, the label shows the wait text with zero minutes and
            // zero seconds.
            stringBuilder.Append(string.Format(Common.TimeFormat, 0, 0));
            RemainingTimeLabel.ForceText(stringBuilder.ToString());
        }
        else
        {
            // Uses the same hour or minute choice as LateUpdatePopup and seeds secBackup, so the
            // next late update does not redraw the same second again.
            TimeSpan span = TimeSpan.FromSeconds(DataManager.instance.ItemManageRemainingLongTime.Value);

            if ((int)span.TotalHours != 0)
            {

                stringBuilder.Remove(0, stringBuilder.Length);
                stringBuilder.Append(HDTextLanguage.TextManager.instance.GetText("WaitTimeText"));
                stringBuilder.Append("  ");
                stringBuilder.Append(string.Format(Common.HourTimeFormat, (int)span.TotalHours, span.Minutes, span.Seconds));
                RemainingTimeLabel.ForceText(stringBuilder.ToString());
                secBackup = span.Seconds;
            }
            else
            {
                stringBuilder.Remove(0, stringBuilder.Length);
                stringBuilder.Append(HDTextLanguage.TextManager.instance.GetText("WaitTimeText"));
                stringBuilder.Append("  ");
                stringBuilder.Append(string.Format(Common.TimeFormat, span.Minutes, span.Seconds));
                RemainingTimeLabel.ForceText(stringBuilder.ToString());
                secBackup = span.Seconds;
            }
        }

        // Clearing the flag means a Refresh done while not in use is not repeated by
        // LateUpdatePopup.
        refreshFlag = false;
    }


    // 스페셜 금검
    public void ClickGoldSwordSell1()
    {
        // Each public button handler only passes its slot index 0, 1 or 2 to the shared private
        // handler.
        ClickGoldSwordSell(0);
    }

    public void ClickGoldSwordSell2()
    {
        ClickGoldSwordSell(1);
    }

    public void ClickGoldSwordSell3()
    {
        ClickGoldSwordSell(2);
    }

    // 스페셜 속성
    public void ClickAttributeDisassamble1()
    {
        ClickAttributeDisassamble(0);
    }

    public void ClickAttributeDisassamble2()
    {
        ClickAttributeDisassamble(1);
    }

    public void ClickAttributeDisassamble3()
    {
        ClickAttributeDisassamble(2);
    }



    // 스페셜
    private void ClickGoldSwordSell(int i)
    {
        // Changes are refused while the item-management time is not active.
        if (DM.ItemManageUseFlag == false)
            return;

        switch (i)
        {
            case 0:
                // Flips 0 to 1 and any other value to 0; an index outside 0 to 2 changes nothing
                // but still refreshes.
                DM.ItemManageGoldSwordFlag.Value = (DM.ItemManageGoldSwordFlag.Value == 0) ? 1 : 0;
                break;
            case 1:
                DM.ItemManageGoldSword2Flag.Value = (DM.ItemManageGoldSword2Flag.Value == 0) ? 1 : 0;
                break;
            case 2:
                DM.ItemManageGoldSword3Flag.Value = (DM.ItemManageGoldSword3Flag.Value == 0) ? 1 : 0;
                break;
        }

        Refresh();
    }

    // 스페셜 속성
    private void ClickAttributeDisassamble(int i)
    {
        if (DM.ItemManageUseFlag == false)
            return;

        switch (i)
        {
            case 0:
                // Same toggle rule as the gold-sword flags, applied to the attribute flags.
                DM.ItemManageAttributeFlag.Value = (DM.ItemManageAttributeFlag.Value == 0) ? 1 : 0;
                break;
            case 1:
                DM.ItemManageAttribute2Flag.Value = (DM.ItemManageAttribute2Flag.Value == 0) ? 1 : 0;
                break;
            case 2:
                DM.ItemManageAttribute3Flag.Value = (DM.ItemManageAttribute3Flag.Value == 0) ? 1 : 0;
                break;
        }

        Refresh();
    }





#region 일반 별1개



    /// <summary>
    /// NotUse, SellUse and DisassambleUse map to the option indices 0, 1 and 2 that Refresh
    /// compares against.
    /// </summary>
    public void ClickNotUse1()
    {
        Star1(0);
    }

    public void ClickSellUse1()
    {
        Star1(1);
    }

    public void ClickDisassambleUse1()
    {
        Star1(2);
    }

    private void Star1(int index)
    {
        if (DM.ItemManageUseFlag == false)
            return;

        // Stores the option index as given; Refresh then marks the matching sprite as selected.
        DM.ItemManageStar1Flag.Value = index;
        Refresh();
    }

    #endregion




    #region 일반 별2개



    /// <summary>
    /// Same 0/1/2 mapping as the one-star group, stored in ItemManageStar2Flag.
    /// </summary>
    public void ClickNotUse2()
    {
        Star2(0);
    }

    public void ClickSellUse2()
    {
        Star2(1);
    }

    public void ClickDisassambleUse2()
    {
        Star2(2);
    }

    private void Star2(int index)
    {
        if (DM.ItemManageUseFlag == false)
            return;

        DM.ItemManageStar2Flag.Value = index;
        Refresh();
    }

    #endregion


    #region 일반 별3개


    /// <summary>
    /// Same 0/1/2 mapping, stored in ItemManageStar3Flag.
    /// </summary>
    public void ClickNotUse3()
    {
        Star3(0);
    }

    public void ClickSellUse3()
    {
        Star3(1);
    }

    public void ClickDisassambleUse3()
    {
        Star3(2);
    }

    private void Star3(int index)
    {
        if (DM.ItemManageUseFlag == false)
            return;

        DM.ItemManageStar3Flag.Value = index;
        Refresh();
    }
    #endregion


    #region 시간충전하기

    /// <summary>
    /// The buy popup needs Setting to fill its labels; after a purchase it looks this popup up and
    /// calls Refresh.
    /// </summary>
    public void ClickBuyTime()
    {
        ItemManageTimeBuyPopup popup = DormeBex.PopupManager.instance.CreatePopup<ItemManageTimeBuyPopup>(HDDefine.PopupType.ItemManageTimeBuyPopup);
        popup.Setting();
    }


    #endregion

}
