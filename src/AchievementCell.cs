/*
 * Shows one achievement row. Init fixes the achievement type from a list index, and Refresh reads
 * the player's progress for that type from DataManager. From it, Refresh picks the tier to
 * display, fills the title, comment and reward labels, and tints the get button. ClickGetButton
 * checks the same condition again before claiming through DataManager.GetAchievementReward, then
 * refreshes so the row moves on to the next tier, and plays the get effect. mCompleteFlag is set
 * only by Refresh, and tells the click handler that every tier has been claimed.
 */
using UnityEngine;
using HDDefine;
using HDStruct;
using HDTextLanguage;
using DormeBex;
using HDSound;

public class AchievementCell : MonoBehaviour
{
    public HDLabel mTitleLabel;
    public HDLabel mCommentLabel;

    public UISprite mAchievementSprite;

    public GameObject mGoldSprite;
    public GameObject mMagicStoneSprite;

    public UISprite mGetButtonSprite;
    public UIButton mGetButton;

    public HDLabel mGetCountLabel;

    public ParticleSystem mGetEffect;

    public Transform CellTrans;

    AchievementType mType;

    bool mCompleteFlag;
    DataManager DM;


    void Awake()
    {
        DM = DataManager.instance;
    }

    public void Init(int index)
    {
        // The index is cast straight to AchievementType, so cells must be created with indices
        // that are valid members of that enum.
        mType = (AchievementType)index;

        Refresh();
        mGetEffect.gameObject.SetActive(false);
    }

    public void Refresh()
    {
        AchievementLocalData aData;

        // nOrder is the next unclaimed tier. Once it reaches the tier count there is no such
        // entry, so the last tier (nOrder - 1) is shown instead. Example: with 3 tiers and nOrder
        // 3, tier 2 is displayed and the row is marked complete.
        if (DM.vAchievementList[mType].nOrder >= DM.mAchievementData.GetAchievementCount(mType))
        {
            aData = DM.mAchievementData.GetData(mType, DM.vAchievementList[mType].nOrder - 1);
            mCompleteFlag = true;
        }
        else
        {
            aData = DM.mAchievementData.GetData(mType, DM.vAchievementList[mType].nOrder);
            mCompleteFlag = false;
            // The button is bright when the current count meets the tier's condition and dimmed to
            // 0.3 grey otherwise. All three button state colours are set so that hovering or
            // pressing does not change the tint. A completed row keeps whatever colour it already
            // had.
            if (DM.vAchievementList[mType].nNowCompleteCount >= DM.mAchievementData.GetData(mType, DM.vAchievementList[mType].nOrder).nRewardCondition)
            {
                mGetButtonSprite.color = new Color(1f, 1f, 1f);
                mGetButton.defaultColor = mGetButtonSprite.color;
                mGetButton.hover = mGetButtonSprite.color;
                mGetButton.pressed = mGetButtonSprite.color;
            }
            else
            {
                mGetButtonSprite.color = new Color(0.3f, 0.3f, 0.3f);
                mGetButton.defaultColor = mGetButtonSprite.color;
                mGetButton.hover = mGetButtonSprite.color;
                mGetButton.pressed = mGetButtonSprite.color;
            }
        }

        // The localized title is a format string that takes the current count and the tier's
        // required count, for example 7 and 10.
        mTitleLabel.ForceText(string.Format(TextManager.instance.GetText(aData.strTitle), DM.vAchievementList[mType].nNowCompleteCount, aData.nRewardCondition));
        mCommentLabel.ForceText(TextManager.instance.GetText(aData.strComment));
        mGetCountLabel.ForceText(string.Format(Common.numberFormat, aData.nRewardValue));
        // Only Gold and Cash choose an icon; any other reward type leaves both icons as they were.
        switch(aData.eRewardType)
        {
            case RewardType.Gold:
                mGoldSprite.SetActive(true);
                mMagicStoneSprite.SetActive(false);
                break;
            case RewardType.Cash:
                mGoldSprite.SetActive(false);
                mMagicStoneSprite.SetActive(true);
                break;
        }
    }

    public void ClickGetButton()
    {
        // The claim condition is computed again here rather than read from the button tint, which
        // is only visual.
        if(mCompleteFlag)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("AchievementAllCompleteText"), false);
        }
        else
        {
            if (DM.vAchievementList[mType].nNowCompleteCount >= DM.mAchievementData.GetData(mType, DM.vAchievementList[mType].nOrder).nRewardCondition)
            {
                // Refresh must follow the claim so the row reads the advanced nOrder. The effect
                // and sound play only when the claim succeeds.
                DM.GetAchievementReward(mType);
                Refresh();
                mGetEffect.gameObject.SetActive(true);
                mGetEffect.Play();
                SoundManager.instance.SoundPlay(eSound.AchievementGet, 1f);
            }
            else
            {
                PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_ConditionLack"), false);
            }
        }
    }
}
