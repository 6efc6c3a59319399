/*
 * Shows one hero's current job, its two ability lines and the gold and cash counts, plus a
 * scrolling job list drawn by a fixed pool of JobCell objects that are reused as the list scrolls.
 * Setting picks the hero from a dungeon type and order, sizes the cells to the screen, resets the
 * pool and calls Refresh, which redraws the header and refreshes each cell for the same hero.
 * UpdatePopup moves cells from one end of the pool to the other as the scroll offset crosses cell
 * boundaries. LateUpdatePopup redraws the currency labels only when their values change and only
 * while this popup is on top. Closing refreshes TownCommonPopup first.
 */
using DormeBex;
using System.Text;
using UnityEngine;

public class JobChangePopup : PopupBase
{
    DataManager DM = null;

    // 재화
    public HDLabel GoldLabel = null;
    public HDLabel MagicStoneLabel = null;

    public HDLabel HeroNameLabel = null;
    public HDLabel JobNameLabel = null;

    public HDLabel AbilityLabel = null;

    public UISprite HeroGradeSprite = null;

    public GameObject ReinforceObject = null;

    public UISprite JobSprite = null;
    public UIScrollView mNormalScrollview = null;
    public UIPanel mNormalPanel = null;
    public UIGrid mNormalGrid = null;

    /// <summary>
    /// Set in Setting; UpdatePopup divides by its height, so Setting must run before scrolling
    /// starts.
    /// </summary>
    Vector2 mNormalCellSize = Vector2.zero;

    public Transform JobTrans = null;
    public UIPanel JobPanel = null;
    public UIScrollView JobScrollView = null;
    public UIGrid JobGrid = null;

    /// <summary>
    /// The recycling uses "% 6" and shifts by six cell heights, so it assumes six cells.
    /// </summary>
    public JobCell[] vJobCellList = null;

    /// <summary>
    /// Set in Setting to the job count minus 4; it is the upper limit JobCellIndex may reach.
    /// </summary>
    int sItemInventoryValue = 2;

    int InvenCellPlusMinus = 0;
    /// <summary>
    /// How far the cell window has slid; it starts at 2 and moves between 2 and
    /// sItemInventoryValue.
    /// </summary>
    int JobCellIndex = 2;

    StringBuilder stringBuilder = null;

    // 현재 select된 영웅의 전체 인덱스 
    int mHeroIndex = 0;

    /// <summary>
    /// Last values drawn, so LateUpdatePopup rebuilds a label only after its value changes.
    /// </summary>
    long mBackupGold = 0;
    long mBackupCash = 0;

    public HDButton CloseButton;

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


        // Assigns DeleteMethod to the inherited DeleteDelegate, the same routine ClickClosePopup
        // runs.
        DeleteDelegate = DeleteMethod;

        if (CloseButton != null)
            CloseButton.NoButtonFlag = true;
    }

    protected override void StartPopup()
    {
    }

    protected override void EnablePopup()
    {
        // The list panel sits one depth above the popup, with the same sorting order and a render
        // queue starting 10 higher, so the list draws over the popup.
        mNormalPanel.depth = m_Panel.depth + 1;
        mNormalPanel.sortingOrder = m_Panel.sortingOrder;
        mNormalPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup()
    {
        // 셀 부모의 포지션이 하나의 셀 사이즈보다 클 경우
        if (JobTrans.localPosition.y > JobCellIndex * mNormalCellSize.y && sItemInventoryValue > JobCellIndex)
        {
            InvenCellPlusMinus = Mathf.CeilToInt((JobTrans.localPosition.y - (JobCellIndex * mNormalCellSize.y)) / mNormalCellSize.y);

            for (int i = 0; i < InvenCellPlusMinus; i++)
            {
                // Stops once the window reaches the last entry, even if the loop count was larger.
                if (sItemInventoryValue == JobCellIndex)
                    break;

                JobCell cell = vJobCellList[(JobCellIndex - 2) % 6];
                cell.CellTrans.localPosition = new Vector3(cell.CellTrans.localPosition.x, cell.CellTrans.localPosition.y - (mNormalCellSize.y * 6f), cell.CellTrans.localPosition.z);
                JobCellIndex++;
                cell.Setting(JobCellIndex + 3, mHeroIndex);
            }

            // Bounds are recomputed after cells move, so the scroll view's extent matches their
            // new positions.
            JobScrollView.UpdateBounds();
            JobScrollView.DisableSpring();
        }
        else if (JobCellIndex > 2)
        {
            // The reverse of the case above: at index 3 the threshold is 410, and y = 300 gives
            // one step, so cell (3+3)%6 = 0 moves back up, the index returns to 2, and the cell
            // shows entry 0 again.
            if (JobTrans.localPosition.y < (JobCellIndex - 1) * mNormalCellSize.y)
            {
                InvenCellPlusMinus = Mathf.CeilToInt((((JobCellIndex - 1) * mNormalCellSize.y) - JobTrans.localPosition.y) / mNormalCellSize.y);

                for (int i = 0; i < InvenCellPlusMinus; i++)
                {
                    if (JobCellIndex == 2)
                        break;

                    JobCell cell = vJobCellList[(JobCellIndex + 3) % 6];
                    cell.CellTrans.localPosition = new Vector3(cell.CellTrans.localPosition.x, cell.CellTrans.localPosition.y + (mNormalCellSize.y * 6f), cell.CellTrans.localPosition.z);
                    JobCellIndex--;
                    cell.Setting(JobCellIndex - 2, mHeroIndex);
                }

                JobScrollView.UpdateBounds();
                JobScrollView.DisableSpring();
            }
        }
    }

    protected override void LateUpdatePopup()
    {
        // Skips the checks while another popup is above this one.
        if (PopupManager.instance.GetTopDepthPopupType() == ePopupType)
        {
            if (mBackupGold != DataManager.instance.sVillagePoint.Value)
            {
                GoldLabel.text = string.Format(Common.numberFormat, DataManager.instance.sVillagePoint.Value);
                mBackupGold = DataManager.instance.sVillagePoint.Value;
            }

            if (mBackupCash != DataManager.instance.sCash.Value)
            {
                MagicStoneLabel.text = string.Format(Common.numberFormat, DataManager.instance.sCash.Value);
                mBackupCash = DataManager.instance.sCash.Value;
            }
        }
    }

    public void Setting(HDDefine.DungeonType dType, int nOrder)
    {
        // Five heroes per dungeon type: type 2, order 3 gives index 13.
        mHeroIndex = (int)dType * 5 + nOrder;

        // Layout is designed for a width of 720: a background 720 wide gives a ratio of 1, but a
        // 540-wide screen narrower than the background gives 0.75, making cells 513 by 153.75.
        float ratio = (float)MainBackgroundSprite.width / 720f;
        if (DataManager.instance.ScreenSize.x < MainBackgroundSprite.width)
            ratio = DataManager.instance.ScreenSize.x / 720f;

        mNormalCellSize = new Vector2(684f * ratio, 205f * ratio);

        mNormalGrid.cellWidth = mNormalCellSize.x;
        mNormalGrid.cellHeight = mNormalCellSize.y;

        for (int i = 0; i < vJobCellList.Length; i++)
        {
            vJobCellList[i].GetComponent<UIWidget>().width = (int)mNormalCellSize.x;
        }

        mNormalGrid.Reposition();
        mNormalScrollview.ResetPosition();
        // The last value JobCellIndex may reach; UpdatePopup stops moving cells there.
        sItemInventoryValue = DataManager.instance.mHeroJobData.GetCount() - 4;

        // Resets the window to the top and gives cell i entry i, matching the list position reset
        // above.
        JobCellIndex = 2;

        for (int i = 0; i < vJobCellList.Length; i++)
            vJobCellList[i].Setting(i, mHeroIndex);

        Refresh();
    }

    public void Refresh()
    {
        HDStruct.HeroInfo info = DataManager.instance.vHeroList[mHeroIndex];
        HDStruct.HeroJobLocalData jobData = DataManager.instance.mHeroJobData.GetData(info.nUseJobIndex);

        HeroNameLabel.text = HDTextLanguage.TextManager.instance.GetText(DataManager.instance.mVillageHeroData.GetData(mHeroIndex).strHeroName);
        JobNameLabel.text = HDTextLanguage.TextManager.instance.GetText(DataManager.instance.mHeroJobData.GetData(DataManager.instance.vHeroList[mHeroIndex].nUseJobIndex).mJobName);

        GoldLabel.text = string.Format(Common.numberFormat, DataManager.instance.sVillagePoint.Value);
        MagicStoneLabel.text = string.Format(Common.numberFormat, DataManager.instance.sCash.Value);

        if (stringBuilder == null)
            stringBuilder = new StringBuilder();

        // Job index 0 means no job is set: it shows the empty text and hides reinforcement.
        if (DataManager.instance.vHeroList[mHeroIndex].nUseJobIndex != 0)
        {
            stringBuilder.Remove(0, stringBuilder.Length);
            // Each ability line fills its localized template with GetUIJobAbilityValue for ability
            // slot 0 or 1.
            stringBuilder.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(jobData.mAbility1Comment), DataManager.instance.GetUIJobAbilityValue(DataManager.instance.vHeroList[mHeroIndex].nUseJobIndex, 0, 0)));
            stringBuilder.Append("\n");
            stringBuilder.Append(string.Format(HDTextLanguage.TextManager.instance.GetText(jobData.mAbility2Comment), DataManager.instance.GetUIJobAbilityValue(DataManager.instance.vHeroList[mHeroIndex].nUseJobIndex, 1, 0)));

            AbilityLabel.text = stringBuilder.ToString();

            // Only job indices 1 to 23 show the reinforce button.
            if (DataManager.instance.vHeroList[mHeroIndex].nUseJobIndex < 24)
                ReinforceObject.SetActive(true);
            else
                ReinforceObject.SetActive(false);
        }
        else
        {
            AbilityLabel.text = HDTextLanguage.TextManager.instance.GetText("JobAbilityEmptyText");
            ReinforceObject.SetActive(false);
        }

        for (int i = 0; i < vJobCellList.Length; i++)
        {
            vJobCellList[i].Refresh(mHeroIndex);
        }

        JobSprite.spriteName = DataManager.instance.GetHeroJobSpriteName(mHeroIndex, 0);
        HeroGradeSprite.spriteName = DataManager.instance.GetHeroJobGradeSpriteName(mHeroIndex, 0);
    }

    public void ClickReinforce()
    {
        // 선택된 직업의 정보를 가져옵니다.
        HDStruct.HeroJobInfo info = DataManager.instance.GetHeroJobInfo(mHeroIndex);

        // Below the maximum reinforcement level it opens JobReinforcePopup for the job's nIndex;
        // at the maximum it only shows a toast.
        if (info.nReinforce < Common.HeroJobMaxReinforce)
        {
            // 강화팝업창으로 이동
            JobReinforcePopup popup = DormeBex.PopupManager.instance.CreatePopup<JobReinforcePopup>(HDDefine.PopupType.JobReinforcePopup);
            popup.Setting(info.nIndex);
        }
        else
        {
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("JobMaxLevelText"), false);
        }
    }

    public void ClickClosePopup()
    {
        DeleteMethod();
    }

    void DeleteMethod()
    {
        // The result is used without a null check, so TownCommonPopup must be open when this popup
        // closes.
        TownCommonPopup popup = DormeBex.PopupManager.instance.GetPopup<TownCommonPopup>(HDDefine.PopupType.TownCommonPopup);
        popup.Refresh();

        ClosePopup();
    }
}
