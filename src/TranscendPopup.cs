/*
 * A Unity popup that feeds materials into one base item to raise its transcend level, which is
 * stored as sLevel above 30. Setting picks the base item and builds a filtered material list from
 * the data manager's inventory. It lays the list out in six recycled scroll cells, sorts it, and
 * shows previews of exp, gold and DPS. SelectItem toggles materials, and ExpCalculate and
 * MaxLabelCalculate rebuild the previews from the mSelectItem flags on the shared item objects.
 * ClickTranscend charges the gold, adds the material exp, raises the level against a cumulative
 * threshold table and deletes the materials. It then either shows a completion popup or runs
 * Setting again.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HDDefine;
using DormeBex;
using HDSound;
using HDTextLanguage;
using LitJson;
using UnityEngine;

public class TranscendPopup : PopupBase
{
	/// <summary>
	/// Animation phases held in aniState. Setting and DeleteMethod reset it to None, and a zero
	/// result in ReinforceCallback moves it to Result.
	/// </summary>
	private enum ReinforeAniState
	{
		None = 0,
		Start = 1,
		Result = 2,
		End = 3
	}

	public InventoryObject BasicObject;

	public InventoryObject MixObject;

	public HDLabel GoldLabel;

	public HDLabel CashLabel;

	public HDLabel AbilityUpPercentLabel;

	public HDLabel DPSTitleLabel;

	public HDLabel LeftDPSLabel;

	public HDLabel RightDPSLabel;

	public HDLabel MaterialLabel;

	public UISprite ItemSprite;

	public UISprite ItemSpriteBackground;

	public HDLabel NeedGoldLabel;

	public HDLabel ReinforceButtonLabel;

	public HDLabel SortLevelButtonLabel;

	public HDLabel SortGradeButtonLabel;

	public HDLabel SortReinforceButtonLabel;

	public HDLabel SortAttributeButtonLabel;

	public HDLabel Level1ButtonLabel;

	public ParticleLabelScript FailedEffect;

	public ParticleLabelScript SuccessEffect;

	public ParticleSystem WriteEffect;

	public HDRectEffect[] RectEffect;

	public Transform InventoryTrans;

	public UIPanel InventoryPanel;

	public UIScrollView InventoryScrollView;

	public UIGrid InventoryGrid;

	/// <summary>
	/// Pool of recycled row cells. Setting and the refresh loops index 0 through 5, and UpdatePopup
	/// picks cells modulo 6, so at least six entries are needed.
	/// </summary>
	public UniversalInvenCell[] vInventoryCell;

	/// <summary>
	/// Filtered material candidates. It holds the same objects as DM.vInventoryItemList, so the
	/// mSelectItem flags set on either list are read through this one. It is handed to the cells in
	/// InventoryInitialize.
	/// </summary>
	private List<UniversalObject> vInventoryItemList;

	public UISprite[] InventorySortButtonsSprite;

	public UIButton[] InventorySortButtons;

	public HDButton CloseButton;

	public HDLabel mMaxLabel;

	public UISlider mMaxExpSlider;

	public UISlider mNowExpSlider;

	public HDLabel mMaxExpLabel;

	public ParticleSystem[] mTranscendUpParticles;

	public ParticleSystem mTranscendCompleteParticle;

	/// <summary>
	/// Gold cost of the current selection. ExpCalculate sets it and ClickTranscend checks and
	/// charges it.
	/// </summary>
	public long mNeedGold;

	private bool LevelSortFlag;

	private bool GradeSortFlag;

	private bool ReinforceFlag;

	private bool AttributeFlag;

	/// <summary>
	/// Scroll row counter that UpdatePopup keeps between 2 and sItemInventoryValue. Setting resets
	/// it to 2.
	/// </summary>
	private int InventoryCellIndex = 2;

	private int InvenCellPlusMinus;

	private Vector2 InventoryCellSize;

	private DataManager DM;

	/// <summary>
	/// UniversalIndex of the base item, passed to GetInventoryItem and to Setting again after a
	/// transcend.
	/// </summary>
	private int BasicIndex = -1;

	private int SelectIndex = -1;

	private StringBuilder stringBuilder;

	private UniversalObject mBasicUO;

	private UniversalObject mSelectUO;

	public bool UnconditionalSuccessFlag;

	private int SuccessPercent;

	private int needGold;

	/// <summary>
	/// Tiers the current selection would add, as counted by MaxLabelCalculate. SelectItem uses it
	/// to refuse new picks once the cap is reached.
	/// </summary>
	private int mBackupMaxValue;

	private float WaitTime;

	private ReinforeAniState aniState;

	/// <summary>
	/// Upper bound for InventoryCellIndex while scrolling, computed in Setting from the number of
	/// materials.
	/// </summary>
	private int sItemInventoryValue = 2;

	/// <summary>
	/// Last displayed gold value, kept so LateUpdatePopup reformats GoldLabel only when DM.sGold
	/// changes. mInventoryCash does the same for cash.
	/// </summary>
	private long mInventoryGold;

	private long mInventoryCash;

	public SortType mInventorySortType;

	private int vocCount;

	/// <summary>
	/// Caches the tweens, the panel and the background, then creates DM, the material list and the
	/// StringBuilder that Setting relies on. So this must run before Setting.
	/// </summary>
	protected override void InitializePopup()
	{
		m_MeObject = base.gameObject;
		m_TweenPosition = GetComponentInChildren<TweenPosition>();
		m_TweenRotation = GetComponentInChildren<TweenRotation>();
		m_TweenScale = GetComponentInChildren<TweenScale>();
		m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel = GetComponent<UIPanel>();
		BackgroundObject = base.transform.Find("BackgroundPanel").gameObject;
		SetAppearAnimationType(PopupAnimationType.Scale2);
		DM = DataManager.instance;
		vInventoryItemList = new List<UniversalObject>();
		stringBuilder = new StringBuilder();
		DeleteDelegate = DeleteMethod;
		if (CloseButton != null)
		{
			CloseButton.NoButtonFlag = true;
		}
	}

	protected override void StartPopup()
	{
	}

	/// <summary>
	/// Keeps the inventory panel one depth and ten render-queue slots above the popup panel, so the
	/// scroll cells draw over the popup.
	/// </summary>
	protected override void EnablePopup()
	{
		InventoryPanel.depth = m_Panel.depth + 1;
		InventoryPanel.sortingOrder = m_Panel.sortingOrder;
		InventoryPanel.startingRenderQueue = m_Panel.startingRenderQueue + 10;
	}

	protected override void DisablePopup()
	{
	}

	/// <summary>
	/// Recycles the six cells as the list scrolls. Scrolling past InventoryCellIndex rows moves the
	/// top cell down six cell heights and re-inits it. Scrolling back moves it up again. Example
	/// with cell height 165 at index 2: y 400 is above 330, so ceil(70/165) = 1 cell.
	/// vInventoryCell[0] drops 990, the index becomes 3, and the cell is re-initialised with 3 +
	/// DefaultInventoryCount - 1.
	/// </summary>
	protected override void UpdatePopup()
	{
		if (InventoryTrans.localPosition.y > (float)InventoryCellIndex * InventoryCellSize.y && sItemInventoryValue > InventoryCellIndex)
		{
			// The number of rows passed in one frame. The loop still stops once InventoryCellIndex
			// reaches sItemInventoryValue.
			InvenCellPlusMinus = Mathf.CeilToInt((InventoryTrans.localPosition.y - (float)InventoryCellIndex * InventoryCellSize.y) / InventoryCellSize.y);
			for (int i = 0; i < InvenCellPlusMinus; i++)
			{
				if (sItemInventoryValue == InventoryCellIndex)
				{
					break;
				}
				UniversalInvenCell universalInvenCell = vInventoryCell[(InventoryCellIndex - 2) % 6];
				Vector3 localPosition = universalInvenCell.CellTrans.localPosition;
				localPosition.y -= InventoryCellSize.y * 6f;
				universalInvenCell.CellTrans.localPosition = localPosition;
				InventoryCellIndex++;
				universalInvenCell.Init(InventoryCellIndex + Common.DefaultInventoryCount - 1);
			}
			// Bounds are recomputed after the cells move, and the spring is disabled so the view
			// does not snap back toward the old bounds.
			InventoryScrollView.UpdateBounds();
			InventoryScrollView.DisableSpring();
		}
		else
		{
			// No recycling at row 2, and none until y falls below (index - 1) rows. Example: at
			// index 3 with height 165, recycling starts once y drops under 330.
			if (InventoryCellIndex <= 2 || !((float)(InventoryCellIndex - 1) * InventoryCellSize.y > InventoryTrans.localPosition.y))
			{
				return;
			}
			InvenCellPlusMinus = Mathf.CeilToInt(((float)(InventoryCellIndex - 1) * InventoryCellSize.y - InventoryTrans.localPosition.y) / InventoryCellSize.y);
			for (int j = 0; j < InvenCellPlusMinus; j++)
			{
				if (InventoryCellIndex == 2)
				{
					break;
				}
				// (InventoryCellIndex + 3) % 6 is the cell that was moved down when the index last
				// rose. Example: from index 3 it picks cell 0, which is the cell the step from 2
				// to 3 moved.
				UniversalInvenCell universalInvenCell2 = vInventoryCell[(InventoryCellIndex + 3) % 6];
				Vector3 localPosition2 = universalInvenCell2.CellTrans.localPosition;
				localPosition2.y += InventoryCellSize.y * 6f;
				universalInvenCell2.CellTrans.localPosition = localPosition2;
				InventoryCellIndex--;
				universalInvenCell2.Init(InventoryCellIndex - 2);
			}
			InventoryScrollView.UpdateBounds();
			InventoryScrollView.DisableSpring();
		}
	}

	/// <summary>
	/// Ends an unfinished tutorial, closes any select popup and then closes this popup through
	/// DeleteMethod.
	/// </summary>
	private void CompleteReinforce()
	{
		if (!DM.mTutorialCompleteFlag)
		{
			TutorialManager.instance.endTutorial();
		}
		PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
		CloseTranscendPopup();
	}

	protected override void LateUpdatePopup()
	{
		// Currency labels update only while this popup is on top.
		if (PopupManager.instance.GetTopDepthPopupType() == ePopupType)
		{
			if (mInventoryGold != DM.sGold.Value)
			{
				GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
				mInventoryGold = DM.sGold.Value;
			}
			if (mInventoryCash != DM.sCash.Value)
			{
				CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
				mInventoryCash = DM.sCash.Value;
			}
		}
	}

	/// <summary>
	/// Main entry point. It resets the preview state, rebuilds the material list for the item at
	/// SelectItemIndex, lays out the cells, sorts and fills every preview. With sortFlag false the
	/// previous sort type is kept, and Particle hides the level-up and completion particles.
	/// </summary>
	public void Setting(int SelectItemIndex, bool sortFlag = true, bool Particle = false)
	{
		aniState = ReinforeAniState.None;
		WaitTime = 0f;
		mBackupMaxValue = 0;
		BasicIndex = SelectItemIndex;
		vInventoryItemList.Clear();
		mBasicUO = DM.GetInventoryItem(BasicIndex);
		BasicObject.ItemSetting(BasicIndex, false);
		mInventoryGold = DM.sGold.Value;
		mInventoryCash = DM.sCash.Value;
		GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
		CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
		for (int i = 0; i < DM.vInventoryItemList.Count; i++)
		{
			// Clears every item's selection flag, so picks from an earlier session do not count in
			// the exp sums.
			DM.vInventoryItemList[i].mSelectItem = false;
			// Candidates must be at max reinforcement, unlocked, of grade above 3, and not the
			// base item itself.
			if (DM.vInventoryItemList[i].stat.sReinforcement.Value == DM.vInventoryItemList[i].stat.sMaxReinforcement.Value && !DM.vInventoryItemList[i].stat.mLock && DM.vInventoryItemList[i].UniversalIndex != BasicIndex && DM.vInventoryItemList[i].stat.sGrade.Value > 3)
			{
				vInventoryItemList.Add(DM.vInventoryItemList[i]);
			}
		}
		if (vInventoryItemList.Count == 0)
		{
			// An empty list still gets laid out, so the popup shows no rows after the toast.
			PopupManager.instance.CreateToast(TextManager.instance.GetText("TranscendEmptyText"), false);
		}
		if (Particle)
		{
			mTranscendUpParticles[0].gameObject.SetActive(false);
			mTranscendUpParticles[1].gameObject.SetActive(false);
			mTranscendCompleteParticle.gameObject.SetActive(false);
		}
		for (int j = 0; j < 6; j++)
		{
			vInventoryCell[j].UnSelect();
		}
		MixObject.ItemSetting(BasicIndex, false);
		stringBuilder.Remove(0, stringBuilder.Length);
		stringBuilder.Append("+");
		stringBuilder.Append(mBasicUO.stat.sReinforcement.Value);
		BasicObject.ReinforcementLabel.text = stringBuilder.ToString();
		BasicObject.ReinforcementLabel.gameObject.SetActive(true);
		LeftDPSLabel.text = mBasicUO.stat.sDPS.Value.ToString();
		MixObject.ReinforcementLabel.text = BasicObject.ReinforcementLabel.text;
		MixObject.ReinforcementLabel.gameObject.SetActive(true);
		MixObject.TranscendSetting();
		// Preview of the DPS after one tier, shown with its gain in green.
		long dPS = mBasicUO.GetDPS(1);
		RightDPSLabel.text = string.Format("{0} ([00FF00]+{1}[-])", dPS, dPS - mBasicUO.stat.sDPS.Value);
		SelectIndex = -1;
		// Shows the base item's reinforcement in red when it sits at its maximum, and clears the
		// percent label.
		if (mBasicUO.stat.sMaxReinforcement.Value == mBasicUO.stat.sReinforcement.Value)
		{
			stringBuilder.Remove(0, stringBuilder.Length);
			stringBuilder.Append("[FF0000]+");
			stringBuilder.Append(mBasicUO.stat.sReinforcement.Value);
			stringBuilder.Append("[-]");
			BasicObject.ReinforcementLabel.text = stringBuilder.ToString();
			MixObject.ReinforcementLabel.text = stringBuilder.ToString();
			AbilityUpPercentLabel.text = string.Empty;
		}
		SelectIndex = -1;
		mSelectUO = null;
		// Each extra 5 items past 30 adds one scroll row to sItemInventoryValue. Example: 37 items
		// gives 2 + ceil(7/5) = 4. At 30 items or fewer it is 2.
		sItemInventoryValue = 2;
		if (vInventoryItemList.Count > 30)
		{
			sItemInventoryValue += Mathf.CeilToInt(((float)vInventoryItemList.Count - 30f) / 5f);
		}
		InventoryCellIndex = 2;
		InventoryInitialize();
		if (sortFlag)
		{
			LevelSortFlag = false;
			GradeSortFlag = false;
			ReinforceFlag = false;
			AttributeFlag = false;
			// Clearing the flags first makes ClickGradeSort flip GradeSortFlag to true, which
			// sorts by grade descending.
			ClickGradeSort();
		}
		else
		{
			IneventorySortRefresh();
		}
		// vTranscendExp is indexed by sLevel - 30, so the base level must be at least 30 and below
		// 30 plus the table length. Example: level 32 reads index 2. ExpCalculate below rewrites
		// both labels.
		long expNeeded = DM.mLegendForgeData.GetDataFromNo(mBasicUO.ItemInfoIndex).vTranscendExp[mBasicUO.stat.sLevel.Value - 30] - mBasicUO.stat.sTranscendExp.Value;
		mMaxExpLabel.ForceText(string.Format(TextManager.instance.GetText("TranscendNeedExpText"), expNeeded));
		mMaxLabel.ForceText(string.Format("Max+{0}", mBasicUO.stat.sLevel.Value - 30));
		ExpCalculate();
	}

	/// <summary>
	/// Each branch flips its flag before calling the Click method, which flips it back. This
	/// re-applies the current sort in the same direction.
	/// </summary>
	public void IneventorySortRefresh()
	{
		switch (mInventorySortType)
		{
		case SortType.Level:
			LevelSortFlag = !LevelSortFlag;
			ClickLevelSort();
			break;
		case SortType.Grade:
			GradeSortFlag = !GradeSortFlag;
			ClickGradeSort();
			break;
		case SortType.Reinforce:
			ReinforceFlag = !ReinforceFlag;
			ClickReinforceSort();
			break;
		case SortType.Attribute:
			AttributeFlag = !AttributeFlag;
			ClickAttributeSort();
			break;
		}
	}

	/// <summary>
	/// Sizes the cells from a 720-wide reference. The background width is used unless the screen is
	/// narrower. Example: a background 1080 wide on a 900 screen gives scale 1.25 and cells of 825
	/// by 206.25, which the widgets truncate to 825 by 206.
	/// </summary>
	private void InventoryInitialize()
	{
		float scale = (float)MainBackgroundSprite.width / 720f;
		if (DM.ScreenSize.x < (float)MainBackgroundSprite.width)
		{
			scale = DM.ScreenSize.x / 720f;
		}
		InventoryCellSize = new Vector2(660f * scale, 165f * scale);
		InventoryGrid.cellWidth = InventoryCellSize.x;
		InventoryGrid.cellHeight = InventoryCellSize.y;
		for (int i = 0; i < vInventoryCell.Length; i++)
		{
			vInventoryCell[i].GetComponent<UIWidget>().width = (int)InventoryCellSize.x;
			vInventoryCell[i].GetComponent<UIWidget>().height = (int)InventoryCellSize.y;
			// Cells at positions below DM.sItemInventoryValue + 4 are enabled with the material
			// list, and the rest are hidden.
			if (DM.sItemInventoryValue.Value + 4 > i)
			{
				vInventoryCell[i].EnableInit(vInventoryItemList);
			}
			else
			{
				vInventoryCell[i].gameObject.SetActive(false);
			}
		}
		InventoryGrid.Reposition();
		InventoryScrollView.ResetPosition();
		// After the grid repositions, the first six cells are bound to rows 0 to 5 when they are
		// enabled.
		for (int j = 0; j < 6; j++)
		{
			if (DM.sItemInventoryValue.Value + 4 > j)
			{
				vInventoryCell[j].Init(j);
			}
		}
		UnconditionalSuccessFlag = false;
		InventoryScrollView.enabled = true;
	}

	/// <summary>
	/// Toggles the clicked cell as a material. A new pick is refused when the base level plus the
	/// previewed tiers already reaches 30 + TranscendMaxLevel, but deselecting is always allowed.
	/// Example with a cap of 9: at level 37 with 2 previewed tiers, 39 is reached, so no more picks
	/// are taken.
	/// </summary>
	public void SelectItem(InventoryObject io)
	{
		SelectIndex = io.mObjectIndex;
		if (SelectIndex == -1)
		{
			return;
		}
		if (!io.SelectRectSprite.activeSelf && mBackupMaxValue + mBasicUO.stat.sLevel.Value >= 30 + Common.TranscendMaxLevel)
		{
			return;
		}
		mSelectUO = DM.GetInventoryItem(SelectIndex);
		io.SelectRectSprite.SetActive(!io.SelectRectSprite.activeSelf);
		io.SelectItem();
		ExpCalculate();
	}

	/// <summary>
	/// Sums the transcend exp of the selected materials and shows the exp still needed for the next
	/// tier. It prices the materials as a share of that tier's threshold. Example: mTranscendGold
	/// 1000, material exp 150 and a threshold of 600 give 1000 * 150 / 600 = 250 gold.
	/// </summary>
	private void ExpCalculate()
	{
		long totalExp = 0L;
		long materialExp = 0L;
		for (int i = 0; i < vInventoryItemList.Count; i++)
		{
			if (vInventoryItemList[i].mSelectItem)
			{
				totalExp += DM.mWeaponData.GetWeaponInfo(vInventoryItemList[i].ItemInfoIndex).mTranscendExp;
			}
		}
		materialExp = totalExp;
		totalExp += mBasicUO.stat.sTranscendExp.Value;
		// nextTierExp is the cumulative threshold for the next tier and also the divisor of the
		// gold ratio below, so a zero entry would divide by zero.
		long nextTierExp = DM.mLegendForgeData.GetDataFromNo(mBasicUO.ItemInfoIndex).vTranscendExp[mBasicUO.stat.sLevel.Value - 30];
		long expNeeded = nextTierExp - totalExp;
		// Clamped at zero when the selection already passes the next threshold.
		if (expNeeded < 0)
		{
			expNeeded = 0L;
		}
		mMaxExpLabel.ForceText(string.Format(TextManager.instance.GetText("TranscendNeedExpText"), expNeeded));
		// MaxLabelCalculate may overwrite mMaxExpLabel again with its own per-branch value.
		MaxLabelCalculate();
		// The gold table is read at grade - 1 and level + 1. The float result truncates toward
		// zero when cast to long.
		mNeedGold = (long)((float)DM.mWeaponeLevelData.GetWeaponInfo((Grade)(mBasicUO.stat.sGrade.Value - 1), mBasicUO.stat.sLevel.Value + 1).mTranscendGold * (float)materialExp / (float)nextTierExp);
		NeedGoldLabel.ForceText(string.Format(Common.numberFormat, mNeedGold));
	}

	/// <summary>
	/// Counts the tiers that the stored exp plus the selected exp would clear, then fills the level
	/// label, the two sliders, the DPS preview and the needed-exp text. It has three cases: the cap
	/// is reached, at least one tier is gained, or no tier is gained.
	/// </summary>
	private void MaxLabelCalculate()
	{
		int tiersGained = 0;
		int startTier = mBasicUO.stat.sLevel.Value - 30;
		long totalExp = 0L;
		long nextTierExp = 0L;
		for (int i = 0; i < vInventoryItemList.Count; i++)
		{
			if (vInventoryItemList[i].mSelectItem)
			{
				totalExp += DM.mWeaponData.GetWeaponInfo(vInventoryItemList[i].ItemInfoIndex).mTranscendExp;
			}
		}
		totalExp += mBasicUO.stat.sTranscendExp.Value;
		UnityEngine.Debug.Log("exp : " + totalExp);
		// Thresholds are cumulative and the table holds Common.TranscendMaxLevel tiers (9, indices
		// 0-8), so the loop stops at the first one not reached. Example: level 31 starts at index
		// 1; with exp 500 and thresholds 300, 600 it counts one tier.
		for (int j = startTier; j < Common.TranscendMaxLevel; j++)
		{
			nextTierExp = DM.mLegendForgeData.GetDataFromNo(mBasicUO.ItemInfoIndex).vTranscendExp[j];
			if (nextTierExp <= totalExp)
			{
				tiersGained++;
				continue;
			}
			break;
		}
		UnityEngine.Debug.Log("NeedExp : " + nextTierExp);
		mMaxLabel.ForceText(string.Format("Max+{0}", mBasicUO.stat.sLevel.Value - 30 + tiersGained));
		// Saved for SelectItem's cap check.
		mBackupMaxValue = tiersGained;
		// Cap reached: the now-slider is full, the level reads the maximum, and the needed exp
		// shows 0.
		if (startTier + tiersGained >= Common.TranscendMaxLevel)
		{
			mNowExpSlider.value = 1f;
			MixObject.LevelLabel.ForceText(string.Format("Max+{0}", Common.TranscendMaxLevel));
			long dPS = mBasicUO.GetDPS(tiersGained);
			RightDPSLabel.text = string.Format("{0} ([00FF00]+{1}[-])", dPS, dPS - mBasicUO.stat.sDPS.Value);
			mMaxExpLabel.ForceText(string.Format(TextManager.instance.GetText("TranscendNeedExpText"), 0));
		}
		else if (tiersGained > 0)
		{
			// Index sLevel + tiersGained - 31 is the threshold of the last tier cleared, the lower
			// bound of the partial bar. Example: level 30 with tiersGained 1 reads index 0.
			long tierStartExp = DM.mLegendForgeData.GetDataFromNo(mBasicUO.ItemInfoIndex).vTranscendExp[mBasicUO.stat.sLevel.Value + tiersGained - 31];
			mMaxExpSlider.value = 0f;
			mNowExpSlider.value = (float)(totalExp - tierStartExp) / (float)(nextTierExp - tierStartExp);
			long dPS2 = mBasicUO.GetDPS(tiersGained);
			RightDPSLabel.text = string.Format("{0} ([00FF00]+{1}[-])", dPS2, dPS2 - mBasicUO.stat.sDPS.Value);
			MixObject.LevelLabel.ForceText(string.Format("Max+{0}", mBasicUO.stat.sLevel.Value + tiersGained - 30));
			mMaxExpLabel.ForceText(string.Format(TextManager.instance.GetText("TranscendNeedExpText"), nextTierExp - totalExp));
		}
		else
		{
			long tierStartExp = 0L;
			// At level 30 there is no earlier threshold, so the bar starts from 0.
			if (mBasicUO.stat.sLevel.Value - 30 == 0)
			{
				tierStartExp = 0L;
			}
			else
			{
				tierStartExp = DM.mLegendForgeData.GetDataFromNo(mBasicUO.ItemInfoIndex).vTranscendExp[mBasicUO.stat.sLevel.Value + tiersGained - 31];
			}
			mMaxExpSlider.value = (float)(mBasicUO.stat.sTranscendExp.Value - tierStartExp) / (float)(nextTierExp - tierStartExp);
			mNowExpSlider.value = (float)(totalExp - tierStartExp) / (float)(nextTierExp - tierStartExp);
			MixObject.LevelLabel.ForceText(string.Format("Max+{0}", mBasicUO.stat.sLevel.Value + tiersGained - 29));
			long dPS3 = mBasicUO.GetDPS(1);
			RightDPSLabel.text = string.Format("{0} ([00FF00]+{1}[-])", dPS3, dPS3 - mBasicUO.stat.sDPS.Value);
		}
	}

	public void CloseTranscendPopup()
	{
		DeleteMethod();
	}

	/// <summary>
	/// Resets the animation state, refreshes an open InventoryItemPopup and the game manager's
	/// inventory, then closes the popup.
	/// </summary>
	private void DeleteMethod()
	{
		aniState = ReinforeAniState.None;
		WaitTime = 0f;
		InventoryItemPopup popup = PopupManager.instance.GetPopup<InventoryItemPopup>(PopupType.InventoryItemPopup);
		if (popup != null)
		{
			popup.Refresh();
		}
		DataManager.instance.GM.InventoryUseEquipRefresh();
		DataManager.instance.GM.InventoryRefresh();
		ClosePopup();
	}

	/// <summary>
	/// Redraws the six pooled cells after a sort. It uses the same enable test as
	/// InventoryInitialize.
	/// </summary>
	private void InventoryRefresh()
	{
		for (int i = 0; i < 6; i++)
		{
			if (DM.sItemInventoryValue.Value + 4 > i)
			{
				vInventoryCell[i].Refresh();
			}
		}
	}

	/// <summary>
	/// Buttons are indexed 0 for level, 1 for grade, 2 for reinforcement and 3 for attribute. The
	/// active one gets ui_inven_4 and the others get ui_inven_5.
	/// </summary>
	private void sortButtonChangeImage(int index)
	{
		for (int i = 0; i < 4; i++)
		{
			if (i == index)
			{
				InventorySortButtonsSprite[i].spriteName = "ui_inven_4";
				InventorySortButtons[i].normalSprite = "ui_inven_4";
			}
			else
			{
				InventorySortButtonsSprite[i].spriteName = "ui_inven_5";
				InventorySortButtons[i].normalSprite = "ui_inven_5";
			}
		}
	}

	/// <summary>
	/// Each click flips the direction. True means descending by level.
	/// </summary>
	public void ClickLevelSort()
	{
		LevelSortFlag = !LevelSortFlag;
		if (LevelSortFlag)
		{
			// Every comparator breaks ties by DPS descending.
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				if (u1.stat.sLevel.Value > u2.stat.sLevel.Value)
				{
					return -1;
				}
				if (u1.stat.sLevel.Value < u2.stat.sLevel.Value)
				{
					return 1;
				}
				if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
				{
					return -1;
				}
				if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
				{
					return 1;
				}
				return 0;
			});
		}
		else
		{
			// The level order is ascending here, but ties are still broken by DPS descending.
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				if (u1.stat.sLevel.Value > u2.stat.sLevel.Value)
				{
					return 1;
				}
				if (u1.stat.sLevel.Value < u2.stat.sLevel.Value)
				{
					return -1;
				}
				if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
				{
					return -1;
				}
				if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
				{
					return 1;
				}
				return 0;
			});
		}
		mInventorySortType = SortType.Level;
		InventoryRefresh();
		sortButtonChangeImage(0);
	}

	public void ClickGradeSort()
	{
		GradeSortFlag = !GradeSortFlag;
		if (GradeSortFlag)
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				if (u1.stat.sGrade.Value > u2.stat.sGrade.Value)
				{
					return -1;
				}
				if (u1.stat.sGrade.Value < u2.stat.sGrade.Value)
				{
					return 1;
				}
				if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
				{
					return -1;
				}
				if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
				{
					return 1;
				}
				return 0;
			});
		}
		else
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				if (u1.stat.sGrade.Value > u2.stat.sGrade.Value)
				{
					return 1;
				}
				if (u1.stat.sGrade.Value < u2.stat.sGrade.Value)
				{
					return -1;
				}
				if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
				{
					return -1;
				}
				if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
				{
					return 1;
				}
				return 0;
			});
		}
		mInventorySortType = SortType.Grade;
		InventoryRefresh();
		sortButtonChangeImage(1);
	}

	public void ClickReinforceSort()
	{
		ReinforceFlag = !ReinforceFlag;
		if (ReinforceFlag)
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				if (u1.stat.sReinforcement.Value > u2.stat.sReinforcement.Value)
				{
					return -1;
				}
				if (u1.stat.sReinforcement.Value < u2.stat.sReinforcement.Value)
				{
					return 1;
				}
				if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
				{
					return -1;
				}
				if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
				{
					return 1;
				}
				return 0;
			});
		}
		else
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				if (u1.stat.sReinforcement.Value > u2.stat.sReinforcement.Value)
				{
					return 1;
				}
				if (u1.stat.sReinforcement.Value < u2.stat.sReinforcement.Value)
				{
					return -1;
				}
				if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
				{
					return -1;
				}
				if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
				{
					return 1;
				}
				return 0;
			});
		}
		mInventorySortType = SortType.Reinforce;
		InventoryRefresh();
		sortButtonChangeImage(2);
	}

	/// <summary>
	/// Orders by the numeric value of the attribute enum, in the direction set by AttributeFlag.
	/// </summary>
	public void ClickAttributeSort()
	{
		AttributeFlag = !AttributeFlag;
		if (AttributeFlag)
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				if ((int)u1.stat.mAttributeType > (int)u2.stat.mAttributeType)
				{
					return -1;
				}
				if ((int)u1.stat.mAttributeType < (int)u2.stat.mAttributeType)
				{
					return 1;
				}
				if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
				{
					return -1;
				}
				if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
				{
					return 1;
				}
				return 0;
			});
		}
		else
		{
			vInventoryItemList.Sort(delegate(UniversalObject u1, UniversalObject u2)
			{
				if ((int)u1.stat.mAttributeType > (int)u2.stat.mAttributeType)
				{
					return 1;
				}
				if ((int)u1.stat.mAttributeType < (int)u2.stat.mAttributeType)
				{
					return -1;
				}
				if (u1.stat.sDPS.Value > u2.stat.sDPS.Value)
				{
					return -1;
				}
				if (u1.stat.sDPS.Value < u2.stat.sDPS.Value)
				{
					return 1;
				}
				return 0;
			});
		}
		mInventorySortType = SortType.Attribute;
		InventoryRefresh();
		sortButtonChangeImage(3);
	}

	public void PlusInventory()
	{
		DataManager.instance.InventoryPlus();
	}

	/// <summary>
	/// Releases the touch block, then acts on the server's result code. 0 records the action count,
	/// spends needGold, replays the effect and saves. -10 marks the user blocked and -2 counts an
	/// abuse and saves. -1 and -4 show error popups. Any other code shows nothing, and int.Parse
	/// throws if a field is not an integer.
	/// </summary>
	private void ReinforceCallback(LanviRex.LanviRexCode netCode, string strResult)
	{
		DataManager.instance.TouchBlock(false, false);
		DataManager.instance.mStoreBuyingFlag = false;
		switch (netCode)
		{
		case LanviRex.LanviRexCode.NetworkSuccess:
		{
			JsonData jsonData = JsonMapper.ToObject(strResult);
			switch (int.Parse(jsonData["result"].ToString()))
			{
			case 0:
				DataManager.instance.IsAbusingUser = false;
				DataManager.instance.sActionCount.Value = int.Parse(jsonData["action_count"].ToString());
				DataManager.instance.useGold(needGold);
				// Touch is blocked again for the success effect. Nothing in this class releases it
				// afterwards.
				DataManager.instance.TouchBlock(true, false);
				WriteEffect.gameObject.SetActive(true);
				WriteEffect.Stop();
				WriteEffect.Play();
				SoundManager.instance.SoundPlay(eSound.ReinforceMaterial, 1f);
				RectEffect[0].gameObject.SetActive(false);
				RectEffect[1].gameObject.SetActive(false);
				WaitTime = 0f;
				aniState = ReinforeAniState.Result;
				DataManager.instance.SaveDataFile();
				break;
			case -10:
			{
				DataManager.instance.IsAbusingUser = true;
				SelectPopup popup3 = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
				popup3.Setting(TextManager.instance.GetText("BlockTitleText"), TextManager.instance.GetText("BlockCommentText"), true, BlockYes, null, false);
				break;
			}
			case -1:
			{
				SelectPopup popup2 = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
				popup2.Setting(TextManager.instance.GetText("NetworkErrorTitleText"), TextManager.instance.GetText("NetworkErrorCommentText"), true, ErrorCallback, null, false);
				break;
			}
			case -2:
			{
				DataManager.instance.sAbusingCount.Value++;
				new global::Model.Slack().PushAbusing(global::Model.Slack.Channel.Abusing);
				DataManager.instance.sActionCount.Value = int.Parse(jsonData["action_count"].ToString());
				DataManager.instance.SaveDataFile();
				SelectPopup popup4 = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
				popup4.Setting(TextManager.instance.GetText("AbusingTitleText"), TextManager.instance.GetText("AbusingCommentText"), true, AbusingCheckYes, null, true);
				break;
			}
			case -4:
				PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("SignTokenErrorText"), false, PopupAddType.Overlap);
				break;
			}
			break;
		}
		case LanviRex.LanviRexCode.NetworkPoor:
		case LanviRex.LanviRexCode.NotReachable:
			PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("Common_NetworkError"), false, PopupAddType.Overlap);
			break;
		}
	}

	/// <summary>
	/// Opens the contact popup only on the first confirm. vocCount is never reset here, so later
	/// blocks in the same popup instance open nothing.
	/// </summary>
	private void BlockYes()
	{
		if (vocCount == 0)
		{
			PopupManager.instance.CreatePopup<VocPopup>(PopupType.VocPopup);
			vocCount++;
		}
	}

	private void AbusingCheckYes()
	{
		PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
	}

	private void ErrorCallback()
	{
		PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
	}

	/// <summary>
	/// Applies the transcend locally. It charges mNeedGold from the last ExpCalculate and adds the
	/// material exp to the base item. It raises sLevel once for each cumulative threshold now
	/// reached, then deletes the selected materials from the data manager. With nothing selected
	/// the charge and the exp are both 0, and only a refresh happens.
	/// </summary>
	public void ClickTranscend()
	{
		if (mNeedGold <= DM.sGold.Value)
		{
			DM.sGold.Value -= mNeedGold;
			int tiersGained = 0;
			int startTier = mBasicUO.stat.sLevel.Value - 30;
			long materialExp = 0L;
			long tierExp = 0L;
			for (int i = 0; i < vInventoryItemList.Count; i++)
			{
				if (vInventoryItemList[i].mSelectItem)
				{
					materialExp += DM.mWeaponData.GetWeaponInfo(vInventoryItemList[i].ItemInfoIndex).mTranscendExp;
				}
			}
			// Material exp is narrowed to int before it is stored.
			mBasicUO.stat.sTranscendExp.Value += (int)materialExp;
			// The same threshold walk as MaxLabelCalculate, but against the stored exp, which now
			// includes the materials.
			for (int j = startTier; j < Common.TranscendMaxLevel; j++)
			{
				tierExp = DM.mLegendForgeData.GetDataFromNo(mBasicUO.ItemInfoIndex).vTranscendExp[j];
				if (tierExp <= mBasicUO.stat.sTranscendExp.Value)
				{
					tiersGained++;
					continue;
				}
				break;
			}
			mBasicUO.stat.sLevel.Value += tiersGained;
			if (tiersGained > 0)
			{
				mTranscendUpParticles[0].gameObject.SetActive(true);
				mTranscendUpParticles[1].gameObject.SetActive(true);
				mTranscendUpParticles[0].Play();
				mTranscendUpParticles[1].Play();
			}
			mBasicUO.AttackRefresh();
			for (int k = 0; k < vInventoryItemList.Count; k++)
			{
				if (vInventoryItemList[k].mSelectItem)
				{
					// The items are deleted by UniversalIndex while this list still holds them.
					// Setting below rebuilds the list from the data manager.
					DM.DeleteItem(vInventoryItemList[k].UniversalIndex);
				}
			}
			// At the cap, the congratulation popup's confirm closes everything through
			// CompleteTranscendUp. Otherwise Setting reloads the base item with default sorting,
			// which is grade descending.
			if (mBasicUO.stat.sLevel.Value >= 30 + Common.TranscendMaxLevel)
			{
				SelectPopup popup = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
				popup.Setting(TextManager.instance.GetText("Common_Congratulation"), TextManager.instance.GetText("TranscendCompleteText"), true, CompleteTranscendUp, null, false);
				mTranscendCompleteParticle.gameObject.SetActive(true);
				mTranscendCompleteParticle.Play();
			}
			else
			{
				Setting(BasicIndex);
			}
		}
		else
		{
			PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_GoldLack"), false);
		}
	}

	/// <summary>
	/// Confirm handler for the completion popup. It closes that popup and then this one.
	/// </summary>
	private void CompleteTranscendUp()
	{
		PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
		CloseTranscendPopup();
	}
}
