/*
 * Renders one job entry in the deck job picker and assigns it to a deck slot. Setting fills the
 * title, ability text, icon and stars for a job index. For indices above 0 it also marks the entry
 * as used when the active deck already holds that index. ClickUse removes the index from every
 * slot of the active deck, writes it into the slot chosen in DataManager.mSelectHeroOrder,
 * refreshes the deck popup and closes the picker.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using LitJson;
using HDStruct;

public class JobSelectCell : MonoBehaviour
{
    public HDLabel mTitleLabel;
    public HDLabel mAbilityLabel;
    public GameObject mUseButtonObject;
    public UISprite StarSprite;
    public UISprite JobSprite;

    public GameObject UsingObject;

    DataManager DM;

    public Transform CellTrans;

    HDStruct.HeroJobLocalData mJobLocalData;
    HDStruct.HeroJobInfo mJobInfo;
    HDStruct.HeroInfo mHeroInfo;

    StringBuilder sb;

    /// <summary>
    /// The job index this cell shows, which is also the value compared against and written into the
    /// deck's HeroIndexs slots.
    /// </summary>
    int mCellIndex;

    /// <summary>
    /// Set by the first ClickUse and cleared only by Setting, so further clicks are ignored until
    /// the cell is set up again.
    /// </summary>
    bool buttonflag = false;

    public void Setting(int index)
    {
        if(DM == null)
        {
            DM = DataManager.instance;
        }

        buttonflag = false;

        if (sb == null)
        {
            sb = new StringBuilder();
        }

        mCellIndex = index;

        mJobLocalData = DataManager.instance.mHeroJobData.GetData(index);
        mJobInfo = DataManager.instance.vHeroJobList[index];


        mTitleLabel.text = HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mJobName);

        if (mCellIndex == 0)
        {
            // 무직

            mAbilityLabel.text = HDTextLanguage.TextManager.instance.GetText("JobAbilityEmptyText");
            // Job 0 always uses sprite "1" and leaves UsingObject as it was.
            JobSprite.spriteName = "1";

            mUseButtonObject.SetActive(true);

        }

        else if(mCellIndex < 24)
        {
            // 첫24개

            mUseButtonObject.SetActive(true);

            sb.Remove(0, sb.Length);

            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mAbility1Comment), DataManager.instance.GetUIJobAbilityValue(mJobLocalData.mIndex, 0)));
            sb.Append("\n");
            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mAbility2Comment), DataManager.instance.GetUIJobAbilityValue(mJobLocalData.mIndex, 1)));

            mAbilityLabel.text = sb.ToString();
            // nHeroSpriteIndex 2 at reinforce 3 gives 21 + 5 + 3 = 29, the same numbering the job
            // list uses.
            JobSprite.spriteName = (21 + (mJobLocalData.nHeroSpriteIndex - 1) * 5 + mJobInfo.nReinforce).ToString();

            // Scans the five slots of the active deck. A slot that does not match hides the
            // marker, and a match shows it and stops the loop, so the marker ends visible exactly
            // when some slot holds this index.
            for(int i=0; i<5; i++)
            {
                if(DM.vDeckStorage[DM.mDeckType].HeroIndexs[i] == mCellIndex)
                {
                    UsingObject.SetActive(true);
                    break;
                }
                else
                    UsingObject.SetActive(false);
            }
        }

        else
        {
            // 고유직

            mUseButtonObject.SetActive(true);

            sb.Remove(0, sb.Length);

            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mAbility1Comment), DataManager.instance.GetUIJobAbilityValue(mJobLocalData.mIndex, 0)));
            sb.Append("\n");
            sb.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(mJobLocalData.mAbility2Comment), DataManager.instance.GetUIJobAbilityValue(mJobLocalData.mIndex, 1)));

            mAbilityLabel.text = sb.ToString();
            JobSprite.spriteName = (116 + mJobLocalData.nHeroSpriteIndex).ToString();
            
            for (int i = 0; i < 5; i++)
            {
                if (DM.vDeckStorage[DM.mDeckType].HeroIndexs[i] == mCellIndex)
                {
                    UsingObject.SetActive(true);
                    break;
                }
                else
                    UsingObject.SetActive(false);
            }
        }

        StarSprite.spriteName = getStar(mJobInfo.nReinforce);
    }

    public void Refresh(int heroIndex)
    {
        
    }

    /// <summary>
    /// Reinforce levels 0 to 4 select star1 to star5. Any other value falls back to star1.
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
        if (buttonflag)
            return;

        buttonflag = true;
        if (DM == null)
        {
            DM = DataManager.instance;
        }
        // Clearing every slot that holds this index first leaves it in exactly one slot
        // afterwards. With slots 3, 0, 7, 0, 0, cell 7 and mSelectHeroOrder 4, the deck becomes 3,
        // 0, 0, 0, 7.
        for (int i=0; i<5; i++)
        {
            if (DM.vDeckStorage[DM.mDeckType].HeroIndexs[i] == mCellIndex)
            {
                DM.vDeckStorage[DM.mDeckType].HeroIndexs[i] = 0;
            }
        }

        DM.vDeckStorage[DM.mDeckType].HeroIndexs[DM.mSelectHeroOrder] = mCellIndex;

        // Both popups are looked up rather than created, and each step is skipped when the lookup
        // returns null.
        SelectDeckPopup dtPopup = DormeBex.PopupManager.instance.GetPopup<SelectDeckPopup>(HDDefine.PopupType.SelectDeckPopup);
        if(dtPopup != null)
        {
            dtPopup.Refresh();
        }

        SelectJobPopup sjPopup = DormeBex.PopupManager.instance.GetPopup<SelectJobPopup>(HDDefine.PopupType.SelectJobPopup);
        if(sjPopup != null)
        {
            sjPopup.ClickClosePopup();
        }
    }

}
