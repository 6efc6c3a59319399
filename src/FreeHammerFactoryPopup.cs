/*
 * Runs a popup where the player fills a five-step charge meter one step at a time, with a timed
 * wait between steps, and claims a random reward hammer once all five steps are filled. Setting
 * reads the counters and wait time kept in DataManager and sets the labels, the button tint and
 * whether the charge or the get button shows. UpdatePopup then redraws the countdown each frame.
 * ClickGetItem either adds a step or claims the reward, moves the wait time forward, calls Setting
 * and saves. InitializePopup has to run before Setting, because Setting reads the DM field that
 * InitializePopup assigns.
 */
using UnityEngine;
using HDModel;
using DormeBex;
using HDSound;

public class FreeHammerFactoryPopup : PopupBase
{
    public HDLabel ChargePercentLabel;
    public HDLabel RemainTimeLabel;
    public HDLabel TodayCountLabel;
    public UISprite FrontSprite;

    public UIButton buttonObject;
    public UISprite ButtonSprite;

    public GameObject ChargButtonObject;
    public GameObject GetButtonObject;

    public HDLabel ButtonLabel;

    /// <summary>
    /// Midnight at the start of tomorrow by HDTime.Time; it is set only in Setting and read by
    /// UpdatePopup for the countdown shown when today's count is zero.
    /// </summary>
    System.DateTime NextDay;
    /// <summary>
    /// Seconds part of the last countdown written to RemainTimeLabel, so UpdatePopup rewrites the
    /// label only when that value changes; -1 marks that the ready text is already showing.
    /// </summary>
    int SecondBackup;

    DataManager DM;

    public HDButton CloseButton;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;

        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();

        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        DM = DataManager.instance;

        // DeleteMethod is handed to the base class as its delete callback, and it only closes the
        // popup.
        DeleteDelegate = DeleteMethod;
        OpenAfterDelegate = OpenCeremony;

        if(CloseButton != null)
        {
            CloseButton.NoButtonFlag = true;
        }
    }


    protected override void StartPopup()
    {
    }

    //최신화
    public void Setting()
    {
        //다음날 계산
        NextDay = new System.DateTime(HDTime.Time.AddDays(1).Year, HDTime.Time.AddDays(1).Month, HDTime.Time.AddDays(1).Day);
        // A zero today count means no charges are left, so the label counts down to NextDay in
        // hours, minutes and seconds and the button is greyed.
        if (DataManager.instance.sFreeHammerADTodayCount.Value == 0)
        {
            System.TimeSpan TS = NextDay - HDTime.Time;
            RemainTimeLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward10Text"), TS.Hours, TS.Minutes, TS.Seconds));
            SecondBackup = TS.Seconds;

            ButtonSprite.color = HDModel.HDUtil.hexToColor("777777");
            buttonObject.defaultColor = ButtonSprite.color;
            buttonObject.hover = ButtonSprite.color;
            buttonObject.pressed = ButtonSprite.color;

            ChargButtonObject.SetActive(true);
            GetButtonObject.SetActive(false);
        }
        else
        {
            // Remaining wait until FreeHammerADWaitDate; zero or negative means a step can be
            // taken now, which shows the ready text and a white button.
            System.TimeSpan TS = System.TimeSpan.FromSeconds((DataManager.instance.FreeHammerADWaitDate - HDTime.Time).TotalSeconds);
            if (TS.TotalSeconds <= 0.0d)
            {
                RemainTimeLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("FactoryReward11Text"));

                ButtonSprite.color = HDModel.HDUtil.hexToColor("FFFFFF");
                buttonObject.defaultColor = ButtonSprite.color;
                buttonObject.hover = ButtonSprite.color;
                buttonObject.pressed = ButtonSprite.color;

                ChargButtonObject.SetActive(true);
                GetButtonObject.SetActive(false);
            }
            else
            {
                // Still waiting, so the button is grey and the label shows minutes and seconds;
                // SecondBackup is seeded here so UpdatePopup does not redraw the same second.
                RemainTimeLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward4Text"), TS.Minutes, TS.Seconds));
                SecondBackup = TS.Seconds;

                ButtonSprite.color = HDModel.HDUtil.hexToColor("777777");
                buttonObject.defaultColor = ButtonSprite.color;
                buttonObject.hover = ButtonSprite.color;
                buttonObject.pressed = ButtonSprite.color;

                ChargButtonObject.SetActive(true);
                GetButtonObject.SetActive(false);
            }
        }

        // At five or more finished steps the get button replaces the charge button, whichever time
        // branch ran above.
        if(DM.sFreeHammerADFinishCount.Value >= 5)
        {
            ChargButtonObject.SetActive(false);
            GetButtonObject.SetActive(true);
        }

        // The meter fill is finished steps out of five; for example, 2 gives 0.4, and the percent
        // label shows (int)(0.4 * 100) = 40.
        FrontSprite.fillAmount = (DM.sFreeHammerADFinishCount.Value / 5f);
        ChargePercentLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FreeHammerFactory_ChargePerText"), (int)(FrontSprite.fillAmount * 100)));
        TodayCountLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FreeHammerFactory_TodayText"), DataManager.instance.sFreeHammerADTodayCount.Value));
    }

    protected override void EnablePopup()
    {
        
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup()
    {
        // Runs every frame and follows Setting's time branches, but it changes the label only when
        // the seconds value differs from SecondBackup, and it never switches the charge and get
        // buttons.
        if (DataManager.instance.sFreeHammerADTodayCount.Value == 0)
        {
            System.TimeSpan TS = NextDay - HDTime.Time;
            if (SecondBackup != TS.Seconds)
            {
                SecondBackup = TS.Seconds;
                RemainTimeLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward10Text"), TS.Hours, TS.Minutes, TS.Seconds));
            }
        }
        else
        {
            System.TimeSpan TS = System.TimeSpan.FromSeconds((DataManager.instance.FreeHammerADWaitDate - HDTime.Time).TotalSeconds);
            // The check against -1, which no countdown second takes, makes the ready state apply
            // once: after it runs, SecondBackup holds -1 and the branch is skipped until a wait
            // starts again.
            if (TS.TotalSeconds <= 0.0d && SecondBackup != -1)
            {
                RemainTimeLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("FactoryReward11Text"));
                SecondBackup = -1;

                ButtonSprite.color = HDModel.HDUtil.hexToColor("FFFFFF");
                buttonObject.defaultColor = ButtonSprite.color;
                buttonObject.hover = ButtonSprite.color;
                buttonObject.pressed = ButtonSprite.color;
            }
            else if(TS.TotalSeconds > 0.0d && SecondBackup != TS.Seconds)
            {
                RemainTimeLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("FactoryReward4Text"), TS.Minutes, TS.Seconds));
                SecondBackup = TS.Seconds;
            }
        }
    }

    protected override void LateUpdatePopup()
    {
    }

    /// <summary>
    /// Public close entry, routed through DeleteMethod like the base delete callback.
    /// </summary>
    public void CloseGamblePopup()
    {
        DeleteMethod();
    }

    void DeleteMethod()
    {
        ClosePopup();
    }

    void OpenCeremony()
    {
    }

    public void ClickGetItem()
    {
        //보상 받기
        if (DM.sFreeHammerADFinishCount.Value == 5)
        {
            DM.sFreeHammerADFinishCount.Value = 0;
            DataManager.instance.sFreeHammerADTodayCount.Value--;
            //돌려서 보상아이템 지급
            int[] _lottery = new int[3] { 90 /*10강*/, 9 /*15강*/, 1 /*20강*/ };
            switch (DM.GetLottery(_lottery))
            {
                case 0:
                    PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("FreeHammerFactory_GetRewardText"), string.Format(HDTextLanguage.TextManager.instance.GetText("FreeHammerFactory_ItemText"), 3)));
                    DM.sReinforceHammer3.Value++;
                    break;
                case 1:
                    PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("FreeHammerFactory_GetRewardText"), string.Format(HDTextLanguage.TextManager.instance.GetText("FreeHammerFactory_ItemText"), 4)));
                    DM.sReinforceHammer4.Value++;
                    break;
                case 2:
                    PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("FreeHammerFactory_GetRewardText"), string.Format(HDTextLanguage.TextManager.instance.GetText("FreeHammerFactory_ItemText"), 5)));
                    DM.sReinforceHammer5.Value++;
                    break;
            }

            // The wait date moves forward before Setting so the refreshed label shows the new
            // countdown, and the save comes after both changes.
            DataManager.instance.FreeHammerADWaitDate = HDTime.Time.AddSeconds(Common.FreeHammerADRemainTime);
            Setting();
            DM.SaveDataFile();
        }
        else
        {
            // The charge path adds a step only when today's count isn't zero and the previous wait
            // has run out; otherwise the tap changes no data.
            System.TimeSpan TS = System.TimeSpan.FromSeconds((DataManager.instance.FreeHammerADWaitDate - HDTime.Time).TotalSeconds);
            if (DataManager.instance.sFreeHammerADTodayCount.Value != 0 && TS.TotalSeconds <= 0.0f)
            {
                //충전하기
                DM.sFreeHammerADFinishCount.Value++;
                
                DataManager.instance.FreeHammerADWaitDate = HDTime.Time.AddSeconds(Common.FreeHammerADRemainTime);
                Setting();
                DM.SaveDataFile();
            }
        }

        // Runs after either path, including a tap that changed nothing, so the button always ends
        // up grey here.
        ButtonSprite.color = HDModel.HDUtil.hexToColor("777777");
        buttonObject.defaultColor = ButtonSprite.color;
        buttonObject.hover = ButtonSprite.color;
        buttonObject.pressed = ButtonSprite.color;
    }

}
