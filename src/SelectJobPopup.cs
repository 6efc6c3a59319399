/*
 * Lists the hero jobs that are open, always including job 0, in a recycled scrolling list of job
 * cells. Setting builds vCellDataList of job indices, sizes the grid from the screen and fills the
 * first cells. As the list scrolls, UpdatePopup moves cells between the ends of a six-cell ring,
 * handing each its job index from vCellDataList. Refresh passes mHeroIndex to every cell, and
 * ClickClosePopup closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class SelectJobPopup : DormeBex.PopupBase
{
	DataManager DM;

    public UIScrollView mNormalScrollview;
    public UIPanel mNormalPanel;
    public UIGrid mNormalGrid;
    private Vector2 mNormalCellSize;

	public Transform JobTrans;
	public UIPanel JobPanel;
	public UIScrollView JobScrollView;
	public UIGrid JobGrid;

    /// <summary>
    /// Cells used as a six-row ring by UpdatePopup.
    /// </summary>
    public JobSelectCell[] vJobCellList;

	int InvenCellPlusMinus;
	int sItemInventoryValue = 2;
	/// <summary>
	/// Scroll counter; the placed rows cover list positions JobCellIndex - 2 to JobCellIndex + 3.
	/// </summary>
	int JobCellIndex = 2 ;

    /// <summary>
    /// Indices into DM.vHeroJobList in list order; list position r shows vCellDataList[r].
    /// </summary>
    public List<int> vCellDataList;

    private HDDefine.DeckType mDeckType;

    StringBuilder stringBuilder;

    private int mHeroIndex;
    private HDDefine.DungeonType mType;
    private int mOrder;

    private long mBackupGold;
    private long mBackupCash;

    public HDButton CloseButton;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        
		m_TweenPosition = GetComponentInChildren<TweenPosition>();
		m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;
        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);
        DM = DataManager.instance;

        DeleteDelegate = DeleteMethod;

        if (CloseButton != null)
        {
            CloseButton.NoButtonFlag = true;
        }
        vCellDataList = new List<int>();
    }

    protected override void StartPopup()
    {
    }

    /// <summary>
    /// Popup Enable
    /// </summary>
    protected override void EnablePopup()
    {
        // Keeps the scroll panel one depth above the popup panel, with a render queue ten higher,
        // so the cells draw over it.
        mNormalPanel.depth                  = m_Panel.depth + 1;
        mNormalPanel.sortingOrder           = m_Panel.sortingOrder;
        mNormalPanel.startingRenderQueue    = m_Panel.startingRenderQueue + 10;

    }

    /// <summary>
    /// Popup Disable
    /// </summary>
    protected override void DisablePopup()
    {
    }

    /// <summary>
    /// Popup Update
    /// </summary>
    protected override void UpdatePopup()
    {

		// 인벤토리 위로 올렸을때
		if ( ( JobTrans.localPosition.y > JobCellIndex * mNormalCellSize.y ) && (sItemInventoryValue > JobCellIndex)  )
		{
			InvenCellPlusMinus = Mathf.CeilToInt( ( JobTrans.localPosition.y - ( JobCellIndex * mNormalCellSize.y ) ) / mNormalCellSize.y);

			for( int i = 0; i < InvenCellPlusMinus;i++)
			{
				if( sItemInventoryValue == JobCellIndex )
				{
					break;
				}
                
                // Moves the top row six rows down; after the index advances it is position
                // JobCellIndex + 3. The upper bound of count - 4 keeps that lookup at most count -
                // 1.
                JobSelectCell temp = vJobCellList[( JobCellIndex - 2 ) % 6];
                
				Vector3 pos = temp.CellTrans.localPosition;
				pos.y -= mNormalCellSize.y * 6;
				temp.CellTrans.localPosition = pos;

				JobCellIndex += 1;

                temp.Setting(vCellDataList[JobCellIndex + 3]);
			}
			JobScrollView.UpdateBounds();
			JobScrollView.DisableSpring();
                        
		}
		// 인벤토리 아래로 내렸을때
		else if( JobCellIndex > 2 )
		{
			if( JobTrans.localPosition.y < ( JobCellIndex - 1 ) * mNormalCellSize.y )
			{
				InvenCellPlusMinus = Mathf.CeilToInt( ( ( ( JobCellIndex - 1 ) * mNormalCellSize.y ) - JobTrans.localPosition.y ) / mNormalCellSize.y);
                
				for( int i = 0; i < InvenCellPlusMinus;i++)
				{
					if( JobCellIndex == 2 )
					{
						break;
					}
					// Lifts the bottom row six rows; after the decrement it becomes position
					// JobCellIndex - 2.
					JobSelectCell temp = vJobCellList[( JobCellIndex + 3 ) % 6];
					Vector3 pos = temp.CellTrans.localPosition;
					pos.y += mNormalCellSize.y * 6;
					temp.CellTrans.localPosition = pos;
					
					JobCellIndex -= 1;
                    temp.Setting(vCellDataList[JobCellIndex - 2]);
				}
				JobScrollView.UpdateBounds();
				JobScrollView.DisableSpring();
			}
		}
	}

    /// <summary>
    /// Popup LateUpdate
    /// </summary>
    protected override void LateUpdatePopup()
    {
    }

    public void Setting()
    {
        vCellDataList.Clear();
        for (int i = 0; i < DM.vHeroJobList.Count; i++)
        {
            // Job 0 is listed even when it is not opened.
            if (DM.vHeroJobList[i].bIsOpened || i == 0)
            {
                vCellDataList.Add(i);
            }
        }
        mHeroIndex = 0;

        float ImageWidth = MainBackgroundSprite.width / 720.0f;
        if (DM.ScreenSize.x < (float)MainBackgroundSprite.width)
        {
            ImageWidth = DM.ScreenSize.x / 720.0f;
        }
        // Scale from a 720-wide layout, or from the screen when it is narrower; cells are 684 by
        // 205 at scale 1, and only the widget width is set.
        mNormalCellSize = new Vector2(684 * ImageWidth, 205 * ImageWidth);
        mNormalGrid.cellWidth = mNormalCellSize.x;
        mNormalGrid.cellHeight = mNormalCellSize.y;

        for (int i = 0; i < vJobCellList.Length; i++)
        {
            vJobCellList[i].GetComponent<UIWidget>().width = (int)mNormalCellSize.x;
        }
        mNormalGrid.Reposition();
        mNormalScrollview.ResetPosition();

        // With 10 jobs listed the index can advance from 2 to 6; with 6 or fewer this is at most
        // 2, so no row is recycled.
        sItemInventoryValue = vCellDataList.Count - 4;
        JobCellIndex = 2;
        for (int i = 0; i < vJobCellList.Length; i++)
        {
            // Cells beyond the list length are hidden; the rest show job position i.
            if (vCellDataList.Count > i)
            {
                vJobCellList[i].gameObject.SetActive(true);
                vJobCellList[i].Setting(vCellDataList[i]);
            }
            else {
                vJobCellList[i].gameObject.SetActive(false);
            }
        }
    }

    public void Refresh()
    {
        for (int i = 0; i < vJobCellList.Length; i++)
        {
            // mHeroIndex is 0 after Setting.
            vJobCellList[i].Refresh(mHeroIndex);
        }
    }

    public void ClickClosePopup()
    {
        DeleteMethod();
    }

    /// <summary>
    /// 삭제
    /// </summary>
    private void DeleteMethod()
    {
        ClosePopup();
    }
}
