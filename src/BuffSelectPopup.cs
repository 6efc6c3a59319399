/*
 * Shows, for one buff type, the remaining buff time in each of five dungeons and lets the player
 * buy that buff for one of them. Setting stores the buff type, duration, payment type and cost,
 * then fills one time label per dungeon through timeSetting. Each clickDungeon handler passes its
 * dungeon to SelectProcess, which grants the buff, pays with the stored payment type, saves and
 * closes the popup. Setting has to run before any click, since SelectProcess reads only the stored
 * fields.
 */
using UnityEngine;

public class BuffSelectPopup : DormeBex.PopupBase
{
    public HDLabel[] mTitleLabels;
    public HDLabel[] mTimeLabels;
    public HDButton CloseButton;
    
    DataManager DM;

    System.Text.StringBuilder sb;

    HDDefine.BuffType mBuffType;
    int secTime;
    HDDefine.PaymentType mPaymentType;
    int mCost;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        // BackgroundPanel must exist as a direct child, or Find returns null and reading
        // gameObject throws.
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        DM = DataManager.instance;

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

    public void Setting(HDDefine.BuffType bType, int sec, HDDefine.PaymentType pType, int Cost)
    {
        mBuffType = bType;
        secTime = sec;
        mPaymentType = pType;
        mCost = Cost;

        timeSetting(bType, HDDefine.DungeonType.NormalDungeon1);
        timeSetting(bType, HDDefine.DungeonType.NormalDungeon2);
        timeSetting(bType, HDDefine.DungeonType.NormalDungeon3);
        timeSetting(bType, HDDefine.DungeonType.RebirthDungeon);
        timeSetting(bType, HDDefine.DungeonType.MagicDungeon);
    }

    /// <summary>
    /// Writes one dungeon's title and time into mTimeLabels[(int)dType], so the label array has to
    /// be ordered by DungeonType's integer values and be long enough for the largest of the five
    /// dungeons used in Setting.
    /// </summary>
    void timeSetting(HDDefine.BuffType bType, HDDefine.DungeonType dType)
    {
        // A buff type without a case keeps the empty title, so its label shows only the time.
        string wTitle = string.Empty;
        switch (bType)
        {
            case HDDefine.BuffType.GoldAcc:
                {//골드증가
                    wTitle = HDTextLanguage.TextManager.instance.GetText("BuffSelectPopup_Text1");
                    break;
                };
            case HDDefine.BuffType.PartyExpAcc:
                {//파티 경험치 증가
                    wTitle = HDTextLanguage.TextManager.instance.GetText("BuffSelectPopup_Text2");
                    break;
                };
            case HDDefine.BuffType.GameSpeed:
                {//게임속도 증가 시간
                    wTitle = HDTextLanguage.TextManager.instance.GetText("BuffSelectPopup_Text5");
                    break;
                };
            case HDDefine.BuffType.AutoSkill:
                {//오토 스킬 시전 시간
                    wTitle = HDTextLanguage.TextManager.instance.GetText("BuffSelectPopup_Text3");
                    break;
                };
            case HDDefine.BuffType.AttUp:
                {//공격력 증가 시간
                    wTitle = HDTextLanguage.TextManager.instance.GetText("BuffSelectPopup_Text4");
                    break;
                };
        }
        // vBuffData is keyed by dungeon and then by buff type; a buff whose flag is off shows zero
        // minutes and zero seconds.
        if (DM.vBuffData[dType][bType].bUseFlag)
        {
            // longTime is read as seconds: 3725 becomes 1 hour, 2 minutes, 5 seconds and takes the
            // HourTimeFormat branch, while 125 becomes 2 minutes, 5 seconds and takes TimeFormat.
            System.TimeSpan ts = System.TimeSpan.FromSeconds(DM.vBuffData[dType][bType].longTime);
            
            // TotalHours is cast to int in the hour branch, so a span of more than a day prints
            // its whole hour count, not just the hour part.
            if (ts.Hours != 0) 
                mTimeLabels[(int)dType].SetText(new string[] { wTitle, string.Format(Common.HourTimeFormat, (int)ts.TotalHours, ts.Minutes, ts.Seconds) });
            else
                mTimeLabels[(int)dType].SetText(new string[] { wTitle, string.Format(Common.TimeFormat, ts.Minutes, ts.Seconds) });
        }
        else
        {
            mTimeLabels[(int)dType].SetText(new string[] { wTitle, string.Format(Common.TimeFormat, 0, 0) });
        }
    }

    public void clickDungeon1()
    {
        SelectProcess(HDDefine.DungeonType.NormalDungeon1);
    }

    public void clickDungeon2()
    {
        SelectProcess(HDDefine.DungeonType.NormalDungeon2);
    }

    public void clickDungeon3()
    {
        SelectProcess(HDDefine.DungeonType.NormalDungeon3);
    }

    public void clickDungeon4()
    {
        SelectProcess(HDDefine.DungeonType.RebirthDungeon);
    }

    public void clickDungeon5()
    {
        SelectProcess(HDDefine.DungeonType.MagicDungeon);
    }


    void SelectProcess(HDDefine.DungeonType index)
    {
        // The buff goes to the dungeon that was clicked, with the duration given to Setting.
        DM.BuyBuff(index, mBuffType, secTime);
        
        // Every payment type other than MagicStone goes through useMagicPowderPoint, with the same
        // cost.
        if (mPaymentType == HDDefine.PaymentType.MagicStone)
            DataManager.instance.useCash(mCost);
        else
            DataManager.instance.useMagicPowderPoint(mCost);

        // Saved after both the grant and the payment, so one save holds them together.
        DM.SaveDataFile();
        ClosePopup();
    }

    /// <summary>
    /// Closes without buying anything.
    /// </summary>
    void DeleteMethod()
    {
        ClosePopup();
    }
}
