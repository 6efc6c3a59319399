/*
 * Fills one row of a daily mission list from the entry at a given index in DataManager's
 * vDailyMissionInfoList, and grants that mission's reward when its button is pressed. Setting
 * reads the entry, writes the title, comment and progress text, picks the reward icon and sets the
 * button to claimed, claimable or not reached. ClickGetButton uses the entry, DataManager
 * reference and text buffer that Setting stores, so Setting must run at least once before a click.
 * After a claim it saves, refreshes the currency displays and calls Refresh, which reruns Setting
 * for the stored index.
 */
using UnityEngine;
using HDTextLanguage;
using System;
using DormeBex;
using System.Text;

public class DailyMissionCell : MonoBehaviour {

    public Transform CellTrans;    

    public GameObject GetRewardMarkObject;

    public UISprite ProductSprite;

    public HDLabel TitleLabel;

    public HDLabel CommentLabel;

    public HDLabel ConditionLabel;

    public UISprite ProductBack;

    public UISprite GetButtonSprite;

    public UIButton GetButton;

    public GameObject LockObject;

    private DateTime mGetDateTime;

    /// <summary>
    /// Entry read by the latest Setting call; ClickGetButton checks its counts and reward fields
    /// and sets its bGetFlag.
    /// </summary>
    private HDStruct.DailyMissionInfo mMissionInfo;

    /// <summary>
    /// List position passed to Setting; Refresh reuses it, and ClickGetButton compares it with 15.
    /// </summary>
    public int mIndex;

    private DataManager DM;

    /// <summary>
    /// Shared buffer for reward toast text, created lazily in Setting and cleared before each use.
    /// </summary>
    private StringBuilder sb;

    public void Setting(int Index)
    {
        if (sb == null)
        {
            sb = new StringBuilder();
        }

        if(DM == null)
        {
            DM = DataManager.instance;
        }

        mIndex = Index;

        // Index must be a valid position in vDailyMissionInfoList.
        mMissionInfo = DM.vDailyMissionInfoList[Index];

        // 첫 째줄은 스테이지 체크 미션이기 때문에 Condition 없음
        if (Index == 0)
        {
            TitleLabel.ForceText(TextManager.instance.GetText(mMissionInfo.strTitleCode));

            ConditionLabel.ForceText(string.Empty);
        }
        else
        {
            // For other rows the title text is a format string that takes the required count, and
            // the condition label shows progress in NGUI color markup, e.g. 3 done of 5 needed
            // gives "(3/5)".
            TitleLabel.ForceText(string.Format(TextManager.instance.GetText(mMissionInfo.strTitleCode), mMissionInfo.nConditionCount));

            ConditionLabel.ForceText(string.Format("[0087c7]({0}/{1})[-]", mMissionInfo.nCompleteCount, mMissionInfo.nConditionCount));
        }

        CommentLabel.ForceText(string.Format(TextManager.instance.GetText(mMissionInfo.strCommentCode), mMissionInfo.nRewardCount));

        // Reward types not listed here leave the sprite name from the previous call or the prefab
        // unchanged.
        switch(mMissionInfo.eRewardType)
        {
            case HDDefine.RewardType.Cash:
                ProductSprite.spriteName = "ui_magicstone_2";
                break;

            case HDDefine.RewardType.Gold:
                ProductSprite.spriteName = "ui_store_22";
                break;

            case HDDefine.RewardType.NormalGambleTicket:
                ProductSprite.spriteName = "ui_store_5";
                break;

            case HDDefine.RewardType.BestGambleTicket:
                ProductSprite.spriteName = "ui_store_6";
                break;

            case HDDefine.RewardType.AttributeAll:
                ProductSprite.spriteName = "ui_attributestone1";
                break;
        }

        ProductSprite.MakePixelPerfect();

        Util.PerfectRectSetting(ProductBack, ProductSprite, 0.3f);

        // Three button states: already claimed (disabled, mark shown), reached (enabled, mark
        // hidden), or not reached (disabled, mark hidden). Completion uses <=, so with a condition
        // of 5, a complete count of 5 or more makes the reward claimable.
        if(mMissionInfo.bGetFlag)
        {
            GetButtonSprite.spriteName = "ui_inven_5";
            GetButton.normalSprite = "ui_inven_5";
            GetButton.enabled = false;
            GetRewardMarkObject.SetActive(true);
        }
        else
        {
            if(mMissionInfo.nConditionCount <= mMissionInfo.nCompleteCount)
            {
                GetButtonSprite.spriteName = "ui_store_9";
                GetButton.normalSprite = "ui_store_9";
                GetButton.enabled = true;
                GetRewardMarkObject.SetActive(false);
            }
            else
            {
                GetButtonSprite.spriteName = "ui_inven_5";
                GetButton.normalSprite = "ui_inven_5";
                GetButton.enabled = false;
                GetRewardMarkObject.SetActive(false);
            }
        }

        // The lock overlay shows only for NormalDungeon missions while DataManager's stage-up flag
        // is still false.
        LockObject.SetActive(mMissionInfo.eMissionType == HDDefine.DailyMissionType.NormalDungeon && DM.mDailyMissionStageUpFlag == false);
    }

    public void Refresh()
    {
        if (DM == null)
        {
            DM = DataManager.instance;
        }
        Setting(mIndex);
    }

    /// <summary>
    /// Grants the reward only when it is unclaimed and the complete count has reached the condition
    /// count.
    /// </summary>
    public void ClickGetButton()
    {
        if (mMissionInfo.bGetFlag == false)
        {
            if( mMissionInfo.nConditionCount <= mMissionInfo.nCompleteCount)
            {
                // The row at index 15 also adds one to DataManager's total daily clear count when
                // claimed.
                if(mIndex == 15)
                {
                    DM.mDailyMissionTotalClearCount++;
                }
                
                switch(mMissionInfo.eRewardType)
                {
                    case HDDefine.RewardType.Cash:
                        DM.addCash(mMissionInfo.nRewardCount);

                        // Each toast is the formatted reward text followed by the Common_Got text,
                        // built in the shared buffer after clearing it.
                        sb.Remove(0, sb.Length);
                        sb.Append(string.Format(TextManager.instance.GetText("RewardCashText"), mMissionInfo.nRewardCount));
                        sb.Append(TextManager.instance.GetText("Common_Got"));
                        PopupManager.instance.CreateToast(sb.ToString(), false);
                        break;

                    case HDDefine.RewardType.Gold:
                        DM.addGold(mMissionInfo.nRewardCount);

                        sb.Remove(0, sb.Length);
                        sb.Append(string.Format(TextManager.instance.GetText("RewardGoldText"), mMissionInfo.nRewardCount));
                        sb.Append(TextManager.instance.GetText("Common_Got"));
                        PopupManager.instance.CreateToast(sb.ToString(), false);
                        break;

                    case HDDefine.RewardType.NormalGambleTicket:
                        DM.sGambleNormal.Value += mMissionInfo.nRewardCount;

                        sb.Remove(0, sb.Length);
                        sb.Append(string.Format(TextManager.instance.GetText("RewardNormalTicketText"), mMissionInfo.nRewardCount));
                        sb.Append(TextManager.instance.GetText("Common_Got"));
                        PopupManager.instance.CreateToast(sb.ToString(), false);
                        break;

                    case HDDefine.RewardType.BestGambleTicket:
                        DM.sGambleBest.Value += mMissionInfo.nRewardCount;
                        
                        sb.Remove(0, sb.Length);
                        sb.Append(string.Format(TextManager.instance.GetText("RewardBestTicketText"), mMissionInfo.nRewardCount));
                        sb.Append(TextManager.instance.GetText("Common_Got"));
                        PopupManager.instance.CreateToast(sb.ToString(), false);
                        break;

                    case HDDefine.RewardType.AttributeAll:
                        // Adds nRewardCount stones for each AttributeType value 0 through 6, cast
                        // from the loop counter.
                        for(int i = 0; i < 7; ++i)
                        {
                            DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, (HDDefine.AttributeType)i, mMissionInfo.nRewardCount);
                        }

                        sb.Remove(0, sb.Length);
                        sb.Append(string.Format(TextManager.instance.GetText("RewardAttributeAllText"), mMissionInfo.nRewardCount));
                        sb.Append(TextManager.instance.GetText("Common_Got"));
                        PopupManager.instance.CreateToast(sb.ToString(), false);
                        break;
                }

                // Marking the entry claimed and counting one step toward the MissionCount mission
                // happen before the save, so both are written along with the reward.
                mMissionInfo.bGetFlag = true;
                DM.addDailyMission(HDDefine.DailyMissionType.MissionCount, 1);

                GetRewardMarkObject.SetActive(true);

                DM.SaveDataFile();
            }
        }

        // These refreshes and Refresh run on every click, including clicks that grant nothing.
        DM.RefreshGoldUI();
        DM.RefreshMagicStoneUI();

        Refresh();
    }
}
