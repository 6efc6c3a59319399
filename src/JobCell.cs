/*
 * Renders one job row for a given hero and handles that row's buttons. Setting caches the job's
 * table data, its runtime info and the hero's info. Refresh redraws from the cached job data for a
 * hero index, so Setting must run first. Both split jobs into index 0, indices 1 to 23, which can
 * also unlock through village points, and 24 and above, which unlock only through the opened flag.
 * The click handlers change hero and job state through DataManager, show the DPS change for the
 * hero's dungeon and refresh the job change popup.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using LitJson;
using HDStruct;

public class JobCell : MonoBehaviour
{
    public HDLabel mTitleLabel;
    public HDLabel mAbilityLabel;
    public HDLabel mLockTitleLabel;
    public HDLabel mUseTitleLabel;
    public HDLabel mLockCostLabel;
    public GameObject mLockObject;
    public GameObject mSpeicalLockObject;
    public GameObject mUseObject;
    public GameObject mUseButtonObject;
    public GameObject mUnUseButtonObject;
    public GameObject mReinforceObject;
    public UISprite StarSprite;
    public UISprite JobSprite;

    public Transform CellTrans;

    /// <summary>
    /// Set by Setting and read by Refresh and every click handler, so none of them work before
    /// Setting has run.
    /// </summary>
    HDStruct.HeroJobLocalData mJobLocalData;
    HDStruct.HeroJobInfo mJobInfo;
    HDStruct.HeroInfo mHeroInfo;

    /// <summary>
    /// Reused for the two-line ability text; each redraw clears it first.
    /// </summary>
    StringBuilder sb;

    /// <summary>
    /// index selects the job in both job tables, and heroIndex selects the hero in vHeroList. The
    /// job counts as in use when index equals that hero's nUseJobIndex.
    /// </summary>
    public void Setting(int index, int heroIndex)
    {
        if(sb == null)
        {
            sb = new StringBuilder();
        }

        bool UsingFlag = false;

        if(index == DataManager.instance.vHeroList[heroIndex].nUseJobIndex)
        {
            UsingFlag = true;
        }

        mJobLocalData = DataManager.instance.mHeroJobData.GetData(index);
        mJobInfo = DataManager.instance.vHeroJobList[index];
        mHeroInfo = DataManager.instance.vHeroList[heroIndex];

        mTitleLabel.text = HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mJobName);

        mSpeicalLockObject.SetActive(false);

        // Job 0 is always marked opened and never shows the lock, reinforce, other-user or unuse
        // controls. Its icon is the hero's own sprite, so heroIndex 2 gives sprite name "3".
        if(index == 0)
        {
            // 무직

            mAbilityLabel.text = HDTextLanguage.TextManager.instance.GetText("JobAbilityEmptyText");
            mUseButtonObject.SetActive(!UsingFlag);
            mUnUseButtonObject.SetActive(false);
            mReinforceObject.SetActive(false);
            mJobInfo.bIsOpened = true;
            mLockObject.SetActive(false);
            mUseObject.SetActive(false);

            JobSprite.spriteName = (heroIndex + 1).ToString();
            StarSprite.spriteName = getStar(mJobInfo.nReinforce);

        }

        else if(index < 24)
        {
            // 첫24개

            mLockCostLabel.text = string.Format(Common.numberFormat, mJobLocalData.mOpenCost);

            // A job in this range opens by itself once the village points reach mNeedVillageCost,
            // and the opened flag is then set on the job info. Otherwise the lock overlay shows
            // the required points through the JobOpenText format.
            if (mJobInfo.bIsOpened || DataManager.instance.sVillagePoint.Value >= mJobLocalData.mNeedVillageCost) {
                mJobInfo.bIsOpened = true;
                mLockObject.SetActive(false);
            }

            else
            {
                mLockObject.SetActive(true);
                mLockTitleLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("JobOpenText"), mJobLocalData.mNeedVillageCost));
                mLockTitleLabel.gameObject.SetActive(true);
            }

            // When another hero holds this job, nUseHeroIndex is read as dungeon times five plus
            // slot. For example, 7 looks up DungeonType 1, slot 2, and that hero's name is shown.
            if (mJobInfo.bIsOpened && !UsingFlag && mJobInfo.nUseHeroIndex != -1)
            {
                mUseObject.SetActive(true);
                mUseTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText(DataManager.instance.mVillageHeroData.GetData((HDDefine.DungeonType)(mJobInfo.nUseHeroIndex / 5), mJobInfo.nUseHeroIndex % 5).strHeroName));
            }

            else
            {
                mUseObject.SetActive(false);
            }

            mUseButtonObject.SetActive(!UsingFlag);
            mUnUseButtonObject.SetActive(UsingFlag);

            mReinforceObject.SetActive(true);

            sb.Remove(0, sb.Length);

            // Each line formats its localized template with the value GetUIJobAbilityValue returns
            // for ability slot 0 or 1, and a newline joins the two lines.
            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mAbility1Comment), DataManager.instance.GetUIJobAbilityValue(mJobLocalData.mIndex, 0)));
            sb.Append("\n");
            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mAbility2Comment), DataManager.instance.GetUIJobAbilityValue(mJobLocalData.mIndex, 1)));

            mAbilityLabel.text = sb.ToString();
            // Icons here come in blocks of five per hero sprite, offset by the reinforce level.
            // nHeroSpriteIndex 2 at reinforce 3 gives 21 + 5 + 3 = 29.
            JobSprite.spriteName = (21 + (mJobLocalData.nHeroSpriteIndex-1) * 5 + mJobInfo.nReinforce).ToString();
            StarSprite.spriteName = getStar(mJobInfo.nReinforce);
        }

        else
        {
            // 고유직

            mLockCostLabel.text = string.Format(Common.numberFormat, mJobLocalData.mOpenCost);

            // For jobs 24 and up, village points are not checked: only the opened flag removes the
            // lock, the reinforce control stays hidden, and the lock title label is hidden either
            // way.
            mLockObject.SetActive(true);
            mReinforceObject.SetActive(false);
            

            if (mJobInfo.bIsOpened)
            {
                mJobInfo.bIsOpened = true;
                mLockObject.SetActive(false);
            }

            else
            {
                mLockObject.SetActive(true);
                mLockTitleLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("JobOpenText"), mJobLocalData.mNeedVillageCost));
            }

            mLockTitleLabel.gameObject.SetActive(false);

            if (mJobInfo.bIsOpened && !UsingFlag && mJobInfo.nUseHeroIndex != -1)
            {
                mUseObject.SetActive(true);
                mUseTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText(DataManager.instance.mVillageHeroData.GetData((HDDefine.DungeonType)(mJobInfo.nUseHeroIndex / 5), mJobInfo.nUseHeroIndex % 5).strHeroName));
            }

            else
            {
                mUseObject.SetActive(false);
            }

            mUseButtonObject.SetActive(!UsingFlag);
            mUnUseButtonObject.SetActive(UsingFlag);

            sb.Remove(0, sb.Length);

            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mAbility1Comment), DataManager.instance.GetUIJobAbilityValue(mJobLocalData.mIndex, 0)));
            sb.Append("\n");
            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mAbility2Comment), DataManager.instance.GetUIJobAbilityValue(mJobLocalData.mIndex, 1)));

            mAbilityLabel.text = sb.ToString();
            // These icons depend only on the sprite index, not on the reinforce level, so
            // nHeroSpriteIndex 3 gives "119".
            JobSprite.spriteName = (116 + mJobLocalData.nHeroSpriteIndex).ToString();
            StarSprite.spriteName = getStar(mJobInfo.nReinforce);

        }
    }

    /// <summary>
    /// Only the hero info is fetched again here. The job's table row and runtime info stay those
    /// cached by Setting, so a cell cannot switch jobs through Refresh.
    /// </summary>
    public void Refresh(int heroIndex)
    {
        mHeroInfo = DataManager.instance.vHeroList[heroIndex];

        bool UsingFlag = false;

        if (mJobLocalData.mIndex == mHeroInfo.nUseJobIndex)
        {
            UsingFlag = true;
        }

        mSpeicalLockObject.SetActive(false);

        if (mJobLocalData.mIndex == 0)
        {
            // 무직

            mAbilityLabel.text = HDTextLanguage.TextManager.instance.GetText("JobAbilityEmptyText");
            mUseButtonObject.SetActive(!UsingFlag);
            mUnUseButtonObject.SetActive(false);
            mReinforceObject.SetActive(false);
            mJobInfo.bIsOpened = true;
            mLockObject.SetActive(false);
            mUseObject.SetActive(false);

            JobSprite.spriteName = (heroIndex + 1).ToString();
            StarSprite.spriteName = getStar(mJobInfo.nReinforce);
        }

        else if (mJobLocalData.mIndex < 24)
        {
            // 첫24개

            mLockCostLabel.text = string.Format(Common.numberFormat, mJobLocalData.mOpenCost);

            if (mJobInfo.bIsOpened || DataManager.instance.sVillagePoint.Value >= mJobLocalData.mNeedVillageCost)
            {
                mJobInfo.bIsOpened = true;
                mLockObject.SetActive(false);
            }

            else
            {
                mLockObject.SetActive(true);
                mLockTitleLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("JobOpenText"), mJobLocalData.mNeedVillageCost));
            }

            if (mJobInfo.bIsOpened && !UsingFlag && mJobInfo.nUseHeroIndex != -1)
            {
                mUseObject.SetActive(true);
                mUseTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText(DataManager.instance.mVillageHeroData.GetData((HDDefine.DungeonType)(mJobInfo.nUseHeroIndex / 5), mJobInfo.nUseHeroIndex % 5).strHeroName));
            }

            else
            {
                mUseObject.SetActive(false);
            }

            mUseButtonObject.SetActive(!UsingFlag);
            mUnUseButtonObject.SetActive(UsingFlag);

            mReinforceObject.SetActive(true);

            sb.Remove(0, sb.Length);

            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mAbility1Comment), DataManager.instance.GetUIJobAbilityValue(mJobLocalData.mIndex, 0)));
            sb.Append("\n");
            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mAbility2Comment), DataManager.instance.GetUIJobAbilityValue(mJobLocalData.mIndex, 1)));

            mAbilityLabel.text = sb.ToString();
            JobSprite.spriteName = (21 + (mJobLocalData.nHeroSpriteIndex - 1) * 5 + mJobInfo.nReinforce).ToString();
            StarSprite.spriteName = getStar(mJobInfo.nReinforce);
        }

        else
        {
            // 고유직

            mLockCostLabel.text = string.Format(Common.numberFormat, mJobLocalData.mOpenCost);

            mLockObject.SetActive(true);
            mReinforceObject.SetActive(false);

            if (mJobInfo.bIsOpened)
            {
                mJobInfo.bIsOpened = true;
                mLockObject.SetActive(false);
            }

            else
            {
                mLockObject.SetActive(true);
                mLockTitleLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("JobOpenText"), mJobLocalData.mNeedVillageCost));
            }

            mLockTitleLabel.gameObject.SetActive(false);

            if (mJobInfo.bIsOpened && !UsingFlag && mJobInfo.nUseHeroIndex != -1)
            {
                mUseObject.SetActive(true);
                mUseTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText(DataManager.instance.mVillageHeroData.GetData((HDDefine.DungeonType)(mJobInfo.nUseHeroIndex / 5), mJobInfo.nUseHeroIndex % 5).strHeroName));
            }

            else
            {
                mUseObject.SetActive(false);
            }

            mUseButtonObject.SetActive(!UsingFlag);
            mUnUseButtonObject.SetActive(UsingFlag);

            sb.Remove(0, sb.Length);

            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mAbility1Comment), DataManager.instance.GetUIJobAbilityValue(mJobLocalData.mIndex, 0)));
            sb.Append("\n");
            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mAbility2Comment), DataManager.instance.GetUIJobAbilityValue(mJobLocalData.mIndex, 1)));

            mAbilityLabel.text = sb.ToString();
            JobSprite.spriteName = (116 + mJobLocalData.nHeroSpriteIndex).ToString();
            StarSprite.spriteName = getStar(mJobInfo.nReinforce);

        }
    }

    /// <summary>
    /// Maps reinforce levels 0 to 4 to star1 through star5. Any other value falls back to star1.
    /// </summary>
    string getStar(int index)
    {
        switch (index)
        {
            case 0:
                return "star1";
            case 1:
                return "star2";
            case 2:
                return "star3";
            case 3:
                return "star4";
            case 4:
                return "star5";
            default:
                return "star1";

        }

    }

    public void ClickUse()
    {
        // The dungeon comes from the hero index in blocks of five, so hero 12 belongs to
        // DungeonType 2.
        HDDefine.DungeonType dtype = (HDDefine.DungeonType)(mHeroInfo.nIndex / 5);

        // The DPS is read before UseHeroJob and again after AllDungeonInfoRefresh, so the popup
        // compares values from either side of the change.
        long beforeDPS = DataManager.instance.mDungeonObjectList[dtype].mLongDPS;

        DataManager.instance.UseHeroJob(mHeroInfo.nIndex, mJobInfo.nIndex);
        DataManager.instance.AllDungeonInfoRefresh();

        long afterDPS = DataManager.instance.mDungeonObjectList[dtype].mLongDPS;

        DataManager.instance.GM.ShowDPSChange((int)beforeDPS, (int)afterDPS, dtype, 0);

        JobChangePopup jobchange = DormeBex.PopupManager.instance.GetPopup<JobChangePopup>(HDDefine.PopupType.JobChangePopup);
        jobchange.Refresh();
        // Notifications are refreshed for the first seven building type values, with false passed
        // to each.
        for (int i = 0; i < 7; i++)
        {
            DataManager.instance.TownMenuNotiRefresh((HDDefine.TotalBuildingType)i, false);
        }
        // While the job tutorial is still incomplete, equipping a job ends the current tutorial
        // step. JobInitialize runs after every other refresh.
        if(!DataManager.instance.mTutorialJobCompleteFlag)
        {
            TutorialManager.instance.endTutorial();            
        }
        DataManager.instance.JobInitialize();
    }

    public void ClickUnUse()
    {
        HDDefine.DungeonType dtype = (HDDefine.DungeonType)(mHeroInfo.nIndex / 5);

        // Unequipping puts the hero back on job 0 and marks the job as held by no one with -1.
        mHeroInfo.nUseJobIndex = 0;
        mJobInfo.nUseHeroIndex = -1;

        // The before value is read after the links are cleared but before JobAbilityRefresh and
        // AllDungeonInfoRefresh run.
        long beforeDPS = DataManager.instance.mDungeonObjectList[dtype].mLongDPS;

        DataManager.instance.JobAbilityRefresh(0, true);
        DataManager.instance.AllDungeonInfoRefresh();

        long afterDPS = DataManager.instance.mDungeonObjectList[dtype].mLongDPS;

        DataManager.instance.GM.ShowDPSChange((int)beforeDPS, (int)afterDPS, dtype, 0);

        JobChangePopup jobchange = DormeBex.PopupManager.instance.GetPopup<JobChangePopup>(HDDefine.PopupType.JobChangePopup);
        jobchange.Refresh();
        for (int i = 0; i < 7; i++)
        {
            DataManager.instance.TownMenuNotiRefresh((HDDefine.TotalBuildingType)i, false);
        }
        DataManager.instance.JobInitialize();
    }

    public void ClickBuyJob()
    {

    }

    public void ClickLockOpen()
    {
        // The unlock is paid from sCash: the cost is deducted, the job is marked opened and the
        // row is redrawn for the current hero.
        if(mJobLocalData.mOpenCost <= DataManager.instance.sCash.Value)
        {
            DataManager.instance.useCash(mJobLocalData.mOpenCost);

            mJobInfo.bIsOpened = true;
            Refresh(mHeroInfo.nIndex);
            // The first paid unlock completes the job tutorial. If the town tutorial is also
            // complete, the main tutorial progress is set to 65, and the data file is saved in
            // either case.
            if (!DataManager.instance.mTutorialJobCompleteFlag)
            {
                DataManager.instance.mTutorialJobCompleteFlag = true;
                if(DataManager.instance.mTutorialTownCompleteFlag)
                {
                    DataManager.instance.mTutorialMainProgressIndex = 65;
                }
                DataManager.instance.SaveDataFile();
                
            }

        }
        else
        {
            // When the cost exceeds sCash, a select popup built from the MagicStoneLack texts is
            // shown, with MagicStoneLackGotoShop as its callback.
            SelectPopup spopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
            spopup.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")), false,DataManager.instance.MagicStoneLackGotoShop);
        }

    }

    public void ClickReinforce()
    {
        // The reinforce popup opens only below Common.HeroJobMaxReinforce. At the cap, a
        // JobMaxLevelText toast is shown instead.
        if (mJobInfo.nReinforce < Common.HeroJobMaxReinforce)
        {
            JobReinforcePopup jrPopup = DormeBex.PopupManager.instance.CreatePopup<JobReinforcePopup>(HDDefine.PopupType.JobReinforcePopup);
            jrPopup.Setting(mJobInfo.nIndex);
        }

        else
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("JobMaxLevelText"));
    }

}
