/*
 * Runs the daily mission window. Setting sizes and fills a six-cell recycling list and resets the
 * scroll state and the final-reward panel. LateUpdatePopup then recycles cells while scrolling,
 * counts down to the next daily reset and redraws on request. Mission data lives in DataManager,
 * which InitializePopup caches in DM. When the countdown passes midnight after mDailyMissionDate,
 * both Setting and LateUpdatePopup re-initialize the missions and record an attendance. Refresh
 * redraws every cell and the final-reward button, and ClickLastMissionReward handles its claim.
 */
using System;
using UnityEngine;

public class DailyMissionPopup : DormeBex.PopupBase
{
	public HDLabel mCoolTimeLabel;

	public DailyMissionCell[] vCellList;

	public Transform NormalTrans;

	public UIScrollView mNormalScrollview;

	public UIPanel mNormalPanel;

	public UIGrid mNormalGrid;

	/// <summary>
	/// Holds the scaled cell size set by Setting. LateUpdatePopup divides by its height, so Setting
	/// must run before the first late update.
	/// </summary>
	private Vector2 mNormalCellSize;

	/// <summary>
	/// This index decides when cells are recycled; it starts at 2 and moves between 2 and
	/// sItemNormalValue.
	/// </summary>
	private int mNormalCellIndex = 2;

	/// <summary>
	/// Number of list entries the six cells are recycled across.
	/// </summary>
	private int sItemNormalValue = 12;

	public GameObject LastGetRewardMarkObject;

	public UISprite LastProductSprite;

	public HDLabel LastTitleLabel;

	public HDLabel LastCommentLabel;

	public HDLabel LastConditionLabel;

	public UISprite LastProductBack;

	public UISprite LastGetButtonSprite;

	private int mNormalCellPlusMinus;

	public UIButton LastGetButton;

	public DateTime NextDay;

	private DataManager DM;

	private System.Text.StringBuilder stringBuilder;

	public HDButton CloseButton;

	/// <summary>
	/// Seconds component of the last countdown shown, so the label is rewritten only when that
	/// second changes.
	/// </summary>
	private int secBackup;

	private DateTime mGetDateTime;

	protected override void InitializePopup()
	{
		base.m_MeObject = base.gameObject;
		base.m_TweenPosition = GetComponentInChildren<TweenPosition>();
		base.m_TweenRotation = GetComponentInChildren<TweenRotation>();
		base.m_TweenScale = GetComponentInChildren<TweenScale>();
		base.m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
		base.m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
		base.m_Panel = GetComponent<UIPanel>();
		base.BackgroundObject = base.transform.Find("BackgroundPanel").gameObject;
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
		// Keeps the scrolling panel drawn above the popup's own panel: one depth higher and ten
		// render-queue slots later.
		mNormalPanel.depth = base.m_Panel.depth + 1;
		mNormalPanel.sortingOrder = base.m_Panel.sortingOrder;
		mNormalPanel.startingRenderQueue = base.m_Panel.startingRenderQueue + 10;
	}

	protected override void DisablePopup()
	{
	}

	protected override void UpdatePopup()
	{
	}

	protected override void LateUpdatePopup()
	{
		// Scrolling down, with cells 180 high: a y of 400 exceeds 2 * 180, so ceil((400 - 360) /
		// 180) = 1 cell is moved.
		if (NormalTrans.localPosition.y > (float)mNormalCellIndex * mNormalCellSize.y && sItemNormalValue > mNormalCellIndex)
		{
			mNormalCellPlusMinus = Mathf.CeilToInt((NormalTrans.localPosition.y - (float)mNormalCellIndex * mNormalCellSize.y) / mNormalCellSize.y);
			for (int i = 0; i < mNormalCellPlusMinus; i++)
			{
				if (sItemNormalValue == mNormalCellIndex)
				{
					break;
				}
				// At index 2 this is cell 0. It jumps six cell heights down to follow the last
				// cell and is rebound after the index advances.
				DailyMissionCell dailyMissionCell = vCellList[(mNormalCellIndex - 2) % 6];
				Vector3 localPosition = dailyMissionCell.CellTrans.localPosition;
				localPosition.y -= mNormalCellSize.y * 6f;
				dailyMissionCell.CellTrans.localPosition = localPosition;
				mNormalCellIndex++;
				dailyMissionCell.Setting(mNormalCellIndex + Common.DefaultInventoryCount - 1);
			}
			mNormalScrollview.UpdateBounds();
			mNormalScrollview.DisableSpring();
		}
		else if (mNormalCellIndex > 2 && NormalTrans.localPosition.y < (float)(mNormalCellIndex - 1) * mNormalCellSize.y)
		{
			// Scrolling back, at index 3: a y of 300 is below (3 - 1) * 180 = 360, so one cell, (3
			// + 3) % 6 = 0, moves back up and the index returns to 2.
			mNormalCellPlusMinus = Mathf.CeilToInt(((float)(mNormalCellIndex - 1) * mNormalCellSize.y - NormalTrans.localPosition.y) / mNormalCellSize.y);
			for (int j = 0; j < mNormalCellPlusMinus; j++)
			{
				if (mNormalCellIndex == 2)
				{
					break;
				}
				DailyMissionCell dailyMissionCell2 = vCellList[(mNormalCellIndex + 3) % 6];
				Vector3 localPosition2 = dailyMissionCell2.CellTrans.localPosition;
				localPosition2.y += mNormalCellSize.y * 6f;
				dailyMissionCell2.CellTrans.localPosition = localPosition2;
				mNormalCellIndex--;
				dailyMissionCell2.Setting(mNormalCellIndex - 2);
			}
			mNormalScrollview.UpdateBounds();
			mNormalScrollview.DisableSpring();
		}
		DateTime date = DM.mDailyMissionDate.AddDays(1.0);
		// Midnight of the day after the last mission date; the countdown runs to this time.
		NextDay = new DateTime(date.Year, date.Month, date.Day);
		TimeSpan timeSpan = TimeSpan.FromSeconds((NextDay - HDTime.Time).TotalSeconds);
		// Work happens once per displayed second, and a negative span means the reset time has
		// already passed.
		if (timeSpan.Seconds != secBackup)
		{
			if (timeSpan.TotalSeconds < 0.0)
			{
				DM.mDailyMissionDate = HDTime.Time;
				DM.DailyMissionInit();
				DM.addDailyMission(HDDefine.DailyMissionType.Attend, 1);
			}
			else if (timeSpan.Hours != 0)
			{
				// TotalHours is truncated to whole hours; spans under an hour use the shorter
				// minute format.
				mCoolTimeLabel.ForceText(string.Format(Common.HourTimeFormat, (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds));
			}
			else
			{
				mCoolTimeLabel.ForceText(string.Format(Common.TimeFormat, timeSpan.Minutes, timeSpan.Seconds));
			}
			secBackup = timeSpan.Seconds;
		}
		// The flag is cleared before redrawing, so each raised flag causes one Refresh.
		if (DM.DailyMissionRefreshFlag)
		{
			DM.DailyMissionRefreshFlag = false;
			Refresh();
		}
	}

	public void Setting()
	{
		// Scale is the background width over 720, or the screen width over 720 when the screen is
		// narrower. A 720 background on a 540 screen gives 0.75 and cells of 481.5 by 135.
		float scale = (float)MainBackgroundSprite.width / 720f;
		if (DM.ScreenSize.x < (float)MainBackgroundSprite.width)
		{
			scale = DM.ScreenSize.x / 720f;
		}
		mNormalCellSize = new Vector2(642f * scale, 180f * scale);
		mNormalGrid.cellWidth = mNormalCellSize.x;
		mNormalGrid.cellHeight = mNormalCellSize.y;
		for (int i = 0; i < vCellList.Length; i++)
		{
			vCellList[i].GetComponent<UIWidget>().width = (int)mNormalCellSize.x;
			// Cells are bound to entries 0 to 5 in order, which matches the index reset to 2
			// below.
			vCellList[i].Setting(i);
		}
		mNormalGrid.Reposition();
		mNormalScrollview.ResetPosition();
		mCoolTimeLabel.ForceText(string.Format(Common.TimeFormat, 0, 0));
		sItemNormalValue = 12;
		mNormalCellIndex = 2;
		DateTime date = DM.mDailyMissionDate.AddDays(1.0);
		NextDay = new DateTime(date.Year, date.Month, date.Day);
		TimeSpan timeSpan = TimeSpan.FromSeconds((NextDay - HDTime.Time).TotalSeconds);
		if (timeSpan.TotalSeconds < 0.0)
		{
			DM.mDailyMissionDate = HDTime.Time;
			DM.DailyMissionInit();
			DM.addDailyMission(HDDefine.DailyMissionType.Attend, 1);
		}
		LastTitleLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DailySpecialMissionTitleText"), Common.DailyMissionLastValue));
		// Only the Define5Ticket reward type gets a comment text here.
		if (Common.DailyMissionLastRewardType == HDDefine.RewardType.Define5Ticket)
		{
			LastCommentLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RewardDefineTicketText"), 5, Common.DailyMissionLastRewardValue));
		}
		Refresh();
	}

	public void Refresh()
	{
		for (int i = 0; i < vCellList.Length; i++)
		{
			vCellList[i].Refresh();
		}
		LastConditionLabel.ForceText(string.Format("[0087c7]({0}/{1})[-]", DM.mDailyMissionTotalClearCount, Common.DailyMissionLastValue));
		// The button has three states. If already claimed, it is grey and disabled with the mark
		// shown. If the clear count has reached DailyMissionLastValue, it uses ui_store_9 and is
		// enabled. Otherwise it is grey and disabled.
		if (DM.mDialyMissionTotalGetRewardFlag)
		{
			LastGetButtonSprite.spriteName = "ui_inven_5";
			LastGetButton.normalSprite = "ui_inven_5";
			LastGetButton.enabled = false;
			LastGetRewardMarkObject.SetActive(true);
		}
		else if (Common.DailyMissionLastValue <= DM.mDailyMissionTotalClearCount)
		{
			LastGetButtonSprite.spriteName = "ui_store_9";
			LastGetButton.normalSprite = "ui_store_9";
			LastGetButton.enabled = true;
			LastGetRewardMarkObject.SetActive(false);
		}
		else
		{
			LastGetButtonSprite.spriteName = "ui_inven_5";
			LastGetButton.normalSprite = "ui_inven_5";
			LastGetButton.enabled = false;
			LastGetRewardMarkObject.SetActive(false);
		}
	}

	public void ClickLastMissionReward()
	{
		// Same condition as the claimable state in Refresh. The flag is set before granting, so
		// later clicks fail this check.
		if (!DM.mDialyMissionTotalGetRewardFlag && Common.DailyMissionLastValue <= DM.mDailyMissionTotalClearCount)
		{
			DM.mDialyMissionTotalGetRewardFlag = true;
			LastGetRewardMarkObject.SetActive(true);
			if (Common.DailyMissionLastRewardType == HDDefine.RewardType.Define5Ticket)
			{
				// A Define5Ticket reward is added to the fifth entry of sGambleDefines.
				DM.sGambleDefines[4].Value += Common.DailyMissionLastRewardValue;
			}
			Refresh();
			if (DataManager.instance.GM != null)
			{
				DataManager.instance.GM.MainTabNotiCheck();
			}
		}
	}
}
