/*
 * Shows the rune inventory as a recycled scrolling list with gold and cash labels, sorts the
 * shared rune list, and lets the player put a rune into a deck slot or buy more slots with cash.
 * Setting resets the sort, works out how many rows can scroll in, and lays out the cell pool.
 * UpdatePopup reruns Setting when DataManager raises RuneRefreshFlag. It redraws the currency
 * labels only while this popup is topmost, and moves cells between the ends of the list as the
 * scroll crosses row boundaries. Sorting reorders DM.vRuneInventoryItemList in place and then
 * refreshes every cell.
 */
using UnityEngine;

public class RuneInventoryPopup : DormeBex.PopupBase
{
	//상단 인벤토리, 레벨 정렬 관련
	public UISprite[]	InventorySortButtonsSprite;
	public UIButton[]	InventorySortButtons;

	public HDButton		CloseButton;
	public UILabel		GoldLabel;
	public UILabel		CashLabel;

	/// <summary>
	/// These start at -1 so that the first UpdatePopup writes the labels for any non-negative
	/// amount.
	/// </summary>
	private long		mInventoryGold		= -1;
	private int			mInventoryCash		= -1;

	/// <summary>
	/// ClickGradeSort toggles LevelSortFlag and ClickTypeSort toggles GradeSortFlag, so each click
	/// reverses the direction of that sort.
	/// </summary>
	private bool		LevelSortFlag		= false;
	private bool		GradeSortFlag		= false;

	private int			SelectIndex			= -1;

	public Transform	mScrollTrans;
	public UIPanel		mScrollPanel;
	public UIScrollView	mScrollView;
	public UIGrid		mScrollGrid;
	public RuneInvenCell[] vCellList;
	/// <summary>
	/// mCellNowIndex counts the rows scrolled past the top. mListMaxValue is how many rows beyond
	/// the cell pool can be scrolled in, so mCellNowIndex stays between 0 and mListMaxValue.
	/// </summary>
	private int		mCellNowIndex		= 0;
	private int		mScrollRevision     = 0;
	private Vector2 mCellSize			= Vector2.zero;
	private int		mListMaxValue		= 0;

	private DataManager			DM;

	public HDDefine.SortType	mInventorySortType;

	protected override void InitializePopup()
	{
		m_MeObject		= gameObject;
		m_TweenPosition	= GetComponentInChildren<TweenPosition>();
		m_TweenRotation	= GetComponentInChildren<TweenRotation>();
		m_TweenScale	= GetComponentInChildren<TweenScale>();
		m_TweenAlpha	= MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha= BackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel			= GetComponent<UIPanel>();

		BackgroundObject	= transform.Find("BackgroundPanel").gameObject;
		SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

		DM				= DataManager.instance;

		DeleteDelegate	= new CloseDelegate(DeleteMethod);

		if(CloseButton != null)
		{
			CloseButton.NoButtonFlag = true;
		}
	}

	protected override void StartPopup()
	{
	}

	protected override void EnablePopup()
	{
		// The scroll panel is placed one depth and ten render-queue slots above the popup panel,
		// so its cells draw over the popup background.
		mScrollPanel.depth				= m_Panel.depth + 1;
		mScrollPanel.sortingOrder		= m_Panel.sortingOrder;
		mScrollPanel.startingRenderQueue= m_Panel.startingRenderQueue + 10;
	}

	protected override void DisablePopup()
	{
	}

	protected override void UpdatePopup()
	{
		if(DM.RuneRefreshFlag)
		{
			DM.RuneRefreshFlag = false;

			Setting();
		}

		if(DormeBex.PopupManager.instance.GetTopDepthPopupType() == ePopupType)
		{
			if(mInventoryGold != DM.sGold.Value)
			{
				GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
				mInventoryGold = DM.sGold.Value;
			}

			if(mInventoryCash != DM.sCash.Value)
			{
				CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
				mInventoryCash = DM.sCash.Value;
			}
		}

		// Scrolling down recycles the top cell to below the last one. For example, with a row
		// height of 130, mCellNowIndex 0 and y 300, y is above 260, so ceil(40/130) = 1 cell
		// moves.
		if(mScrollTrans.localPosition.y > (mCellNowIndex + 2) * mCellSize.y && mListMaxValue > mCellNowIndex)
		{
			mScrollRevision = Mathf.CeilToInt((mScrollTrans.localPosition.y - (mCellNowIndex + 2) * mCellSize.y) / mCellSize.y);
			for(int i = 0; i < mScrollRevision; ++i)
			{
				if(mListMaxValue == mCellNowIndex)
				{
					break;
				}

				// In the ring of cells, the topmost one is always at mCellNowIndex modulo the pool
				// length.
				RuneInvenCell vCell = vCellList[mCellNowIndex % vCellList.Length];
				Vector3 nPosition = vCell.CellTrans.localPosition;
				nPosition.y -= mCellSize.y * vCellList.Length;
				vCell.CellTrans.localPosition = nPosition;
				mCellNowIndex++;

				// With 6 cells, moving from index 0 to 1 calls Next(6), the first row that is not
				// yet shown.
				vCell.Next(mCellNowIndex + vCellList.Length - 1);
			}

			// The bounds must be rebuilt after cells move, and the spring is disabled so the view
			// is not pulled back toward the old bounds.
			mScrollView.UpdateBounds();
			mScrollView.DisableSpring();
		}
		else if(mCellNowIndex > 0)
		{
			// The upward threshold of (n+1) rows sits one row below the downward threshold of
			// (n+2) rows, which stops cells from flipping back and forth at a single boundary.
			if(mScrollTrans.localPosition.y < (mCellNowIndex + 1) * mCellSize.y)
			{
				mScrollRevision = Mathf.CeilToInt(((mCellNowIndex + 1) * mCellSize.y - mScrollTrans.localPosition.y) / mCellSize.y);
				for(int i = 0; i < mScrollRevision; ++i)
				{
					if(mCellNowIndex == 0)
					{
						break;
					}

					// The bottom cell of the ring is moved above the top one. For example, with
					// index 1 and 6 cells, cell 0 moves up and then shows row 0 through Prev.
					RuneInvenCell vCell = vCellList[(mCellNowIndex + vCellList.Length - 1) % vCellList.Length];
					Vector3 nPosition = vCell.CellTrans.localPosition;
					nPosition.y += mCellSize.y * vCellList.Length;
					vCell.CellTrans.localPosition = nPosition;
					mCellNowIndex--;

					vCell.Prev(mCellNowIndex);
				}

				mScrollView.UpdateBounds();
				mScrollView.DisableSpring();
			}
		}
	} // Update

	public void Setting()
	{
		// Setting the flag to false before ClickGradeSort makes the toggle land on true, so the
		// list always resets to highest reinforce first.
		LevelSortFlag	= false;
		ClickGradeSort();

		mCellNowIndex	= 0;

		// The total slot count is the purchased slots plus the default count. With 6 cells and 20
		// slots, 14 rows can scroll in; with 6 or fewer slots, no cell is recycled.
		if(vCellList.Length >= (DM.sRuneInventoryValue.Value + Common.DefaultRuneInventoryCount))
		{
			mListMaxValue	= 0;
		}
		else
		{
			mListMaxValue	= (DM.sRuneInventoryValue.Value + Common.DefaultRuneInventoryCount) - vCellList.Length;
		}

		ScrollInitialize();
	}

	private void ScrollInitialize()
	{
		// The cell size scales from a 720-wide reference, using the screen width instead when it
		// is narrower than the background. At a width of 720 the cells are 656 by 130.
		float fScale = (MainBackgroundSprite.width) / 720f;
		if(DM.ScreenSize.x < MainBackgroundSprite.width)
		{
			fScale = DM.ScreenSize.x / 720f;
		}

		mCellSize				= new Vector2(656f * fScale,130f * fScale);
		mScrollGrid.cellWidth	= mCellSize.x;
		mScrollGrid.cellHeight	= mCellSize.y;

		for(int i = 0; i < vCellList.Length; ++i)
		{
			vCellList[i].GetComponent<UIWidget>().width		= (int)mCellSize.x;
			vCellList[i].GetComponent<UIWidget>().height	= (int)mCellSize.y;

			// Cells past the slot count are hidden and are not initialised.
			if(i < (DM.sRuneInventoryValue.Value + Common.DefaultRuneInventoryCount))
			{
				vCellList[i].gameObject.SetActive(true);
				vCellList[i].Init(i);
			}
			else
			{
				vCellList[i].gameObject.SetActive(false);
			}
		} // for i

		// ResetPosition returns the view to the top, which matches mCellNowIndex being reset to 0.
		mScrollGrid.Reposition();
		mScrollView.ResetPosition();
	}
	
	public void SelectItem(GameObject io)
	{
		InventoryObject _IO = io.GetComponent<InventoryObject>();

		// An index of -1 marks an empty cell, and nothing happens for it.
		if(_IO.mObjectIndex == -1)
		{
			return;
		}

		SelectIndex	= _IO.mObjectIndex;

		// Any of the first five deck slots that already hold this item are cleared, so the item
		// ends up only in slot mSelectItemOrder.
		for(int i = 0; i < 5; ++i)
		{
			int		nValue		= DM.vDeckStorage[DM.mDeckType].ItemIndexs[i];

			if(nValue == SelectIndex)
			{
				DM.vDeckStorage[DM.mDeckType].ItemIndexs[i]        = -1;
			}
		}

		DM.vDeckStorage[DM.mDeckType].ItemIndexs[DM.mSelectItemOrder]	= SelectIndex;

		// The deck popup is refreshed only if it is open, and then this popup closes.
		SelectDeckPopup SDP = DormeBex.PopupManager.instance.GetPopup<SelectDeckPopup>(HDDefine.PopupType.SelectDeckPopup);
		if(SDP != null)
		{
			SDP.Refresh();
		}

		ClosePopup();
	}
	
	public void CloseSelectItemPopup()
	{
		DeleteMethod();
	}

	private void DeleteMethod()
	{
		ClosePopup();
	}

	private void InventoryRefresh()
	{
		for(int i = 0; i < vCellList.Length; ++i)
		{
			vCellList[i].Refresh();
		}
	}

	private void sortButtonChangeImage(int index)
	{
		// Only the first two buttons are handled: the one at index gets "ui_inven_4" and the other
		// gets "ui_inven_5".
		for(int i= 0; i < 2; ++i)
		{
			if(i == index)
			{
				InventorySortButtonsSprite[i].spriteName = "ui_inven_4";
				InventorySortButtons[i].normalSprite     = "ui_inven_4";
			}
			else
			{
				InventorySortButtonsSprite[i].spriteName = "ui_inven_5";
				InventorySortButtons[i].normalSprite     = "ui_inven_5";
			}
		}
	}

	public void ClickGradeSort()
	{
		// This sorts by nRuneReinforce first. When the flag is true, reinforce runs descending;
		// when false, ascending. Ties fall back to eRuneType descending in both cases. List.Sort
		// is unstable, so items that are equal on both keys may swap.
		LevelSortFlag = !LevelSortFlag;

		if(LevelSortFlag)
		{
			DM.vRuneInventoryItemList.Sort((u1, u2) =>
			{
				if(u1.nRuneReinforce.Value > u2.nRuneReinforce.Value)
				{
					return -1;
				}
				else if(u1.nRuneReinforce.Value < u2.nRuneReinforce.Value)
				{
					return 1;
				}
				else
				{
					if(u1.eRuneType > u2.eRuneType)
					{
						return -1;
					}
					else if(u1.eRuneType < u2.eRuneType)
					{
						return 1;
					}
				}
				return 0;
			});
		}
		else
		{
			DM.vRuneInventoryItemList.Sort((u1, u2) =>
			{
				if(u1.nRuneReinforce.Value > u2.nRuneReinforce.Value)
				{
					return 1;
				}
				else if(u1.nRuneReinforce.Value < u2.nRuneReinforce.Value)
				{
					return -1;
				}
				else
				{
					if(u1.eRuneType > u2.eRuneType)
					{
						return -1;
					}
					else if(u1.eRuneType < u2.eRuneType)
					{
						return 1;
					}
				}
				return 0;
			});
		}
		InventoryRefresh();
	}

	public void ClickTypeSort()
	{
		// This sorts by eRuneType first, descending when the flag is true and ascending when it is
		// false. Ties fall back to nRuneReinforce descending.
		GradeSortFlag = !GradeSortFlag;

		if(GradeSortFlag)
		{
			DM.vRuneInventoryItemList.Sort((u1, u2) =>
			{
				if(u1.eRuneType > u2.eRuneType)
				{
					return -1;
				}
				else if(u1.eRuneType < u2.eRuneType)
				{
					return 1;
				}
				else
				{
					if(u1.nRuneReinforce.Value > u2.nRuneReinforce.Value)
					{
						return -1;
					}
					else if(u1.nRuneReinforce.Value < u2.nRuneReinforce.Value)
					{
						return 1;
					}
				}
				return 0;
			});
		}
		else
		{
			DM.vRuneInventoryItemList.Sort((u1, u2) =>
			{
				if(u1.eRuneType > u2.eRuneType)
				{
					return 1;
				}
				else if(u1.eRuneType < u2.eRuneType)
				{
					return -1;
				}
				else
				{
					if(u1.nRuneReinforce.Value > u2.nRuneReinforce.Value)
					{
						return -1;
					}
					else if(u1.nRuneReinforce.Value < u2.nRuneReinforce.Value)
					{
						return 1;
					}
				}
				return 0;
			});
		}
		InventoryRefresh();
	}

	public void ClickExtendInventory()
	{
		// The cost is the base cost times (1 + purchases), capped at RuneInventoryMaxCost. With a
		// base of 100 and 2 purchases, the cost is 300.
		if(DM.sRuneInventoryValue.Value <= Common.RuneInventoryPlusMax)
		{
			int _CostValue = Common.RuneBasicCost;
			_CostValue    += _CostValue * DM.sRuneInventoryValue.Value;

			if(Common.RuneInventoryMaxCost <= _CostValue)
			{
				_CostValue = Common.RuneInventoryMaxCost;
			}

			SelectPopup SP	= DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
			SP.Setting(HDTextLanguage.TextManager.instance.GetText("RuneInventoryExtendTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("RuneInventoryExtendCommentText2"), _CostValue), false, RuneInventoryBuyCallback, null, true);
		}
		else
		{
			DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("InventoryIsFullText"), false);
		}
	}

	private void RuneInventoryBuyCallback()
	{
		// The cost is recomputed here with the same formula as ClickExtendInventory, using the
		// current slot count.
		int _CostValue = Common.RuneBasicCost;
		_CostValue    += _CostValue * DM.sRuneInventoryValue.Value;

		if(Common.RuneInventoryMaxCost <= _CostValue)
		{
			_CostValue = Common.RuneInventoryMaxCost;
		}

		if(_CostValue <= DM.sCash.Value)
		{
			DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);

			DataManager.instance.useCash(_CostValue);

			DM.sRuneInventoryValue.Value	= DM.sRuneInventoryValue.Value + 1;

			DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("IneventoryPlusText"), false, HDDefine.PopupAddType.Overlap);
		}
		else
		{
			// When cash is short, the already-open select popup is reused to show the shortage
			// message, and its action goes to the shop.
			SelectPopup SP	= DormeBex.PopupManager.instance.GetPopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
			SP.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText"), new object[0]), false, DM.MagicStoneLackGotoShop, null, true);
		}
		
		// Setting runs in both branches, so the sort and the scroll position reset even when the
		// purchase fails.
		Setting();
	}
}
