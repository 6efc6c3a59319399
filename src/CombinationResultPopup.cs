/*
 * Shows one inventory item's stats and skills and lets the player pay cash to reroll the parts
 * that are not locked. Setting loads the item by inventory index and clears every lock. The lock
 * buttons toggle flags in DataManager.vAbilityResetFlag and update the displayed price. Confirming
 * in AbilityChangePopup calls resetAbility, which rolls a copy of the item into mChangeUO.
 * ChangeCallback then applies that copy, either at once or only after the server accepts a
 * ResetAbility action, depending on the gamble type. Refresh redraws the labels after each applied
 * reroll, and LateUpdatePopup keeps the gold and cash labels current.
 */
using System;
using UnityEngine;

public class CombinationResultPopup : DormeBex.PopupBase
{
	/// <summary>
	/// Inventory index of the shown item, kept so Refresh can reload it after a reroll.
	/// </summary>
	private int mObjectIndex;

	/// <summary>
	/// The item currently shown; ChangeCallback writes rerolled stats into this object and then
	/// saves.
	/// </summary>
	private UniversalObject mUO;

	private DataManager DM;

	public HDLabel mNameLabel;

	public HDLabel mLevelLabel;

	public UILabel mDPSValueLabel;

	public HDLabel mDPSAttackTitleLabel;

	public HDLabel mAttackTitleLabel;

	public HDLabel mAttackValueLabel;

	public HDLabel mAttackSpeedTitleLabel;

	public HDLabel mAttackSpeedValueLabel;

	public HDLabel mCriticalPercentTitleLabel;

	public HDLabel mCriticalPercentValueLabel;

	public HDLabel mCriticalTitleLabel;

	public HDLabel mCriticalValueLabel;

	public HDLabel mMSCountLabel;

	public HDLabel mChangeAbilityButtonLabel;

	public HDLabel mGetTitleLabel;

	public UISlider mExpSlider;

	public UIPanel mSkillScrollView;

	public HDLabel mGoldLabel;

	public HDLabel mJewelLabel;

	public InventoryObject mInventoryObject;

	public UIScrollView SkillScrollView;

	public UIGrid SkillGrid;

	public SkillCell[] vSkillCell;

	/// <summary>
	/// Skill cell size, scaled from a 720-wide layout to the screen width.
	/// </summary>
	private Vector2 SkillCellSize;

	public UISprite[] LockSprite;

	public MaxViewButtonScript mMaxViewButton;

	/// <summary>
	/// Number of lock flags currently set. changeLock keeps it in step and Setting resets it to
	/// zero, so it matches the flags as long as every toggle goes through changeLock.
	/// </summary>
	public int SelectCount;

	/// <summary>
	/// Price of the pending reroll. resetAbility fixes it before any server call, and
	/// ChangeCallback charges it once the change is applied.
	/// </summary>
	private int cost;

	public bool mGamble;

	/// <summary>
	/// Last gold and cash values written to the labels, so LateUpdatePopup reformats only when the
	/// balance changes.
	/// </summary>
	private long mInventoryGold;

	private long mInventoryCash;

	private HDDefine.ItemGambleType mItemGambleType;

	/// <summary>
	/// Rerolled copy of mUO built by resetAbility; its values reach mUO only through
	/// ChangeCallback.
	/// </summary>
	private UniversalObject mChangeUO;

	public int mLegendIndex;

	public HDButton CloseButton;

	/// <summary>
	/// Counts VocPopup openings so BlockYes opens it at most once per popup instance.
	/// </summary>
	private int vocCount;

	protected override void InitializePopup()
	{
		m_MeObject = base.gameObject;
		m_TweenPosition = base.GetComponentInChildren<TweenPosition>();
		m_TweenRotation = base.GetComponentInChildren<TweenRotation>();
		m_TweenScale = base.GetComponentInChildren<TweenScale>();
		m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel = base.GetComponent<UIPanel>();
		BackgroundObject = base.transform.Find("BackgroundPanel").gameObject;
		SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);
		DM = DataManager.instance;
		// Closing through the base popup's delete path runs DeleteMethod, so tutorial cleanup and
		// the Mix/Tutorial close-all rule apply there too.
		DeleteDelegate = DeleteMethod;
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
		// Keeps the skill scroll panel one depth above the popup and its render queue ten past it,
		// so the skill cells draw over the popup's own widgets.
		mSkillScrollView.depth = m_Panel.depth + 1;
		mSkillScrollView.sortingOrder = m_Panel.sortingOrder;
		mSkillScrollView.startingRenderQueue = m_Panel.startingRenderQueue + 10;
	}

	protected override void DisablePopup()
	{
	}

	protected override void UpdatePopup()
	{
	}

	protected override void LateUpdatePopup()
	{
		// Only updates while this popup is the topmost one.
		if (!(DormeBex.PopupManager.instance.GetTopDepthPopupType() != base.ePopupType))
		{
			if (mInventoryGold != DM.sGold.Value)
			{
				mGoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
				mInventoryGold = DM.sGold.Value;
			}
			if (mInventoryCash != DM.sCash.Value)
			{
				mJewelLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
				mInventoryCash = DM.sCash.Value;
			}
		}
	}

	/// <summary>
	/// Fills the popup for the item at Index and remembers the gamble type, which later decides
	/// whether a reroll needs server approval and how closing behaves. Unlike Refresh it also
	/// clears every lock flag and SelectCount, so each opening starts with nothing locked.
	/// </summary>
	public void Setting(int Index, HDDefine.ItemGambleType wType)
	{
		mMaxViewButton.mCombiPopup = this;
		cost = 0;
		mObjectIndex = Index;
		mUO = DM.GetInventoryItem(mObjectIndex);
		mItemGambleType = wType;
		mInventoryObject.ItemSetting(Index, false);
		mNameLabel.text = HDTextLanguage.TextManager.instance.GetText(mUO.UniversalName);
		// Grade is one-based, so grade 1 maps to case 0. Grades outside 1 to 7 leave the label
		// colour unchanged.
		switch (mUO.stat.sGrade.Value - 1)
		{
		case 0:
			mNameLabel.SetColor("FFFFFF");
			break;
		case 1:
			mNameLabel.SetColor("1e8c35");
			break;
		case 2:
			mNameLabel.SetColor("1d3afc");
			break;
		case 3:
			mNameLabel.SetColor("#9c20fd");
			break;
		case 4:
			mNameLabel.SetColor("d41011");
			break;
		case 5:
			mNameLabel.SetColor("ffd21d");
			break;
		case 6:
			mNameLabel.SetColor("f1a43e");
			break;
		}
		// Level shown as current/max, e.g. "Lv.12/30".
		mLevelLabel.text = $"Lv.{mUO.stat.sLevel.Value}/{mUO.stat.sMaxLevel.Value}";
		mExpSlider.value = (float)mUO.stat.sExp.Value / (float)mUO.stat.sExpMax.Value;
		mDPSValueLabel.text = string.Format(Common.numberFormat, mUO.stat.sDPS.Value);
		mAttackValueLabel.text = $"{mUO.mFixAttack.Min.Value}~{mUO.mFixAttack.Max.Value}";
		mAttackSpeedValueLabel.text = string.Format(Common.DPSFormat, mUO.stat.sAttSpeed.Value);
		mCriticalPercentValueLabel.text = string.Format(Common.PercentFormat, mUO.stat.sCriticalPercent.Value);
		mCriticalValueLabel.text = $"+{mUO.stat.sCriticalDamage.Value}%";
		// Layout is authored for a 720-wide screen; on a 1080-wide screen scale is 1.5 and each
		// cell becomes 990 by 135.
		float scale = DM.ScreenSize.x / 720f;
		SkillCellSize = new Vector2(660f * scale, 90f * scale);
		SkillGrid.cellWidth = SkillCellSize.x;
		SkillGrid.cellHeight = SkillCellSize.y;
		// One cell per skill slot; a slot whose nSkillIndex is -1 is empty and its cell stays
		// hidden. mUO.vSkill must have at least as many entries as vSkillCell.
		for (int i = 0; i < vSkillCell.Length; i++)
		{
			vSkillCell[i].GetComponent<UIWidget>().width = (int)SkillCellSize.x;
			vSkillCell[i].GetComponent<UIWidget>().height = (int)SkillCellSize.y;
			vSkillCell[i].gameObject.SetActive(value: false);
			if (mUO.vSkill[i].nSkillIndex != -1)
			{
				vSkillCell[i].gameObject.SetActive(value: true);
				vSkillCell[i].Setting(mUO.UniversalIndex, i);
			}
			else
			{
				vSkillCell[i].gameObject.SetActive(value: false);
			}
		}
		// Grid and scroll view are reset after toggling cells so the visible cells pack together
		// from the top.
		SkillGrid.Reposition();
		SkillScrollView.ResetPosition();
		// Lock flags live on DataManager, so they are cleared here for the new item; LockSprite
		// needs an entry for every flag.
		for (int j = 0; j < DM.vAbilityResetFlag.Length; j++)
		{
			DM.vAbilityResetFlag[j] = false;
			LockSprite[j].spriteName = "ui_legendforge_3";
		}
		SelectCount = 0;
		mGoldLabel.text = string.Format(Common.numberFormat, DataManager.instance.sGold.Value);
		mJewelLabel.text = string.Format(Common.numberFormat, DataManager.instance.sCash.Value);
		// Price = ChangeAbilityCost[grade-1] + locks × AbilityLockCost[grade-1], so with zero
		// locks it is just the base cost. For example, if the grade's base were 100 and its lock
		// cost 50, two locks would show 200.
		mMSCountLabel.text = string.Format(Common.numberFormat, Common.ChangeAbilityCost[mUO.stat.sGrade.Value - 1] + SelectCount * Common.AbilityLockCost[mUO.stat.sGrade.Value - 1]);
		mGetTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText(mUO.UniversalName));
		mGamble = false;
	}

	/// <summary>
	/// Redraws everything from the stored inventory index after a reroll, using the same steps as
	/// Setting. It keeps the lock flags and SelectCount, so locks carry over to the next reroll.
	/// </summary>
	public void Refresh()
	{
		cost = 0;
		mUO = DM.GetInventoryItem(mObjectIndex);
		mInventoryObject.ItemSetting(mObjectIndex, false);
		mNameLabel.text = HDTextLanguage.TextManager.instance.GetText(mUO.UniversalName);
		switch (mUO.stat.sGrade.Value - 1)
		{
		case 0:
			mNameLabel.SetColor("FFFFFF");
			break;
		case 1:
			mNameLabel.SetColor("1e8c35");
			break;
		case 2:
			mNameLabel.SetColor("1d3afc");
			break;
		case 3:
			mNameLabel.SetColor("#9c20fd");
			break;
		case 4:
			mNameLabel.SetColor("d41011");
			break;
		case 5:
			mNameLabel.SetColor("ffd21d");
			break;
		case 6:
			mNameLabel.SetColor("f1a43e");
			break;
		}
		mLevelLabel.text = $"Lv.{mUO.stat.sLevel.Value}/{mUO.stat.sMaxLevel.Value}";
		mExpSlider.value = (float)mUO.stat.sExp.Value / (float)mUO.stat.sExpMax.Value;
		mDPSValueLabel.text = string.Format(Common.numberFormat, mUO.stat.sDPS.Value);
		mAttackValueLabel.text = $"{mUO.mFixAttack.Min.Value}~{mUO.mFixAttack.Max.Value}";
		mAttackSpeedValueLabel.text = string.Format(Common.DPSFormat, mUO.stat.sAttSpeed.Value);
		mCriticalPercentValueLabel.text = string.Format(Common.PercentFormat, mUO.stat.sCriticalPercent.Value);
		mCriticalValueLabel.text = $"+{mUO.stat.sCriticalDamage.Value}%";
		float scale = DM.ScreenSize.x / 720f;
		SkillCellSize = new Vector2(660f * scale, 90f * scale);
		SkillGrid.cellWidth = SkillCellSize.x;
		SkillGrid.cellHeight = SkillCellSize.y;
		for (int i = 0; i < vSkillCell.Length; i++)
		{
			vSkillCell[i].GetComponent<UIWidget>().width = (int)SkillCellSize.x;
			vSkillCell[i].GetComponent<UIWidget>().height = (int)SkillCellSize.y;
			vSkillCell[i].gameObject.SetActive(value: false);
			if (mUO.vSkill[i].nSkillIndex != -1)
			{
				vSkillCell[i].gameObject.SetActive(value: true);
				vSkillCell[i].Setting(mUO.UniversalIndex, i);
			}
			else
			{
				vSkillCell[i].gameObject.SetActive(value: false);
			}
		}
		SkillGrid.Reposition();
		SkillScrollView.ResetPosition();
		mGoldLabel.text = string.Format(Common.numberFormat, DataManager.instance.sGold.Value);
		mJewelLabel.text = string.Format(Common.numberFormat, DataManager.instance.sCash.Value);
		mMSCountLabel.text = string.Format(Common.numberFormat, Common.ChangeAbilityCost[mUO.stat.sGrade.Value - 1] + SelectCount * Common.AbilityLockCost[mUO.stat.sGrade.Value - 1]);
		mGetTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText(mUO.UniversalName));
		mGamble = false;
	}

	/// <summary>
	/// Compares the current price with the cash balance. If affordable it opens the confirm popup
	/// with resetAbility as its confirm action; otherwise it offers to go to the magic stone shop.
	/// No cash is charged here.
	/// </summary>
	public void ClickAbilityReset()
	{
		if (Common.ChangeAbilityCost[mUO.stat.sGrade.Value - 1] + SelectCount * Common.AbilityLockCost[mUO.stat.sGrade.Value - 1] <= DataManager.instance.sCash.Value)
		{
			AbilityChangePopup popup = DormeBex.PopupManager.instance.CreatePopup<AbilityChangePopup>(HDDefine.PopupType.AbilityChangePopup);
			popup.Setting(SelectCount, HDTextLanguage.TextManager.instance.GetText("AbilityChangeTitleText"), HDTextLanguage.TextManager.instance.GetText("AbilityChangeCommentText"), Common.ChangeAbilityCost[mUO.stat.sGrade.Value - 1] + SelectCount * Common.AbilityLockCost[mUO.stat.sGrade.Value - 1], resetAbility);
			if (!DM.mTutorialCompleteFlag)
			{
				TutorialManager.instance.endTutorial();
			}
		}
		else
		{
			SelectPopup popup2 = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
			popup2.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")), false, MagicStoneLackGotoShop, null, true);
		}
	}

	/// <summary>
	/// Reinitialises the shop popup if one is already open instead of creating a second.
	/// </summary>
	private void MagicStoneLackGotoShop()
	{
		DormeBex.PopupManager.instance.CloseSelectPopup();
		if (DormeBex.PopupManager.instance.GetPopup<MagicStoneShopPopup>(HDDefine.PopupType.MagicStoneShopPopup) != null)
		{
			DormeBex.PopupManager.instance.GetPopup<MagicStoneShopPopup>(HDDefine.PopupType.MagicStoneShopPopup).MagicStoneInitialize();
			return;
		}
		MagicStoneShopPopup popup = DormeBex.PopupManager.instance.CreatePopup<MagicStoneShopPopup>(HDDefine.PopupType.MagicStoneShopPopup);
		popup.Setting();
	}

	/// <summary>
	/// Applies the reroll without a server round trip: charges cost, copies each unlocked stat from
	/// mChangeUO into mUO, redraws and saves. Flags 0–3 guard attack, attack speed, critical chance
	/// and critical damage; flag i+4 guards skill slot i.
	/// </summary>
	private void ChangeCallback()
	{
		HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.AbilityReset);
		DataManager.instance.useCash(cost);
		if (!DataManager.instance.vAbilityResetFlag[0])
		{
			mUO.stat.sMinAtt.Value = mChangeUO.stat.sMinAtt.Value;
			mUO.stat.sMaxAtt.Value = mChangeUO.stat.sMaxAtt.Value;
			// AttackRefresh runs after the attack values change so the derived attack figures
			// shown by Refresh match.
			mUO.AttackRefresh();
		}
		if (!DataManager.instance.vAbilityResetFlag[1])
		{
			mUO.stat.sAttSpeed.Value = mChangeUO.stat.sAttSpeed.Value;
			mUO.AttackRefresh();
		}
		if (!DataManager.instance.vAbilityResetFlag[2])
		{
			mUO.stat.sCriticalPercent.Value = mChangeUO.stat.sCriticalPercent.Value;
		}
		if (!DataManager.instance.vAbilityResetFlag[3])
		{
			mUO.stat.sCriticalDamage.Value = mChangeUO.stat.sCriticalDamage.Value;
		}
		// Seven skill slots; empty slots (nSkillIndex -1) are never filled by a reroll.
		for (int i = 0; i < 7; i++)
		{
			if (mUO.vSkill[i].nSkillIndex != -1 && !DataManager.instance.vAbilityResetFlag[i + 4])
			{
				// In the Tutorial gamble type the first slot gets skill data 1470 with a fresh
				// ability roll inside that skill's range instead of the rolled one.
				if (mItemGambleType == HDDefine.ItemGambleType.Tutorial && i == 0)
				{
					mUO.vSkill[i].mSkillInfo = DM.mSkillData.GetSkillData(1470);
					mUO.vSkill[i].mAbility = UnityEngine.Random.Range(mUO.vSkill[i].mSkillInfo.mAbilityPercent.Min, mUO.vSkill[i].mSkillInfo.mAbilityPercent.Max);
					mUO.vSkill[i].nSkillIndex = mUO.vSkill[i].mSkillInfo.mOrder;
				}
				else
				{
					mUO.vSkill[i].mSkillInfo = mChangeUO.vSkill[i].mSkillInfo;
					mUO.vSkill[i].mAbility = mChangeUO.vSkill[i].mAbility;
					mUO.vSkill[i].nSkillIndex = mChangeUO.vSkill[i].nSkillIndex;
				}
			}
		}
		Refresh();
		if (!DM.mTutorialCompleteFlag)
		{
			TutorialManager.instance.endTutorial();
		}
		// Saving last stores the charged cash and the changed item together.
		DataManager.instance.SaveDataFile();
	}

	/// <summary>
	/// Handles the server reply to the ResetAbility action. Input was blocked before the request,
	/// so it is unblocked first on every path. Only result 0 charges cash and applies mChangeUO; on
	/// any other result or network failure the item and balance stay as they were.
	/// </summary>
	private void ChangeCallback(LanviRex.LanviRexCode netCode, string strResult)
	{
		DataManager.instance.TouchBlock(false, false);
		switch (netCode)
		{
		case LanviRex.LanviRexCode.NetworkSuccess:
		{
			LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(strResult);
			// Result values other than those listed show nothing.
			switch (int.Parse(jsonData["result"].ToString()))
			{
			case 0:
			{
				DataManager.instance.IsAbusingUser = false;
				// Stores the server's action_count so the next request sends the updated counter.
				DataManager.instance.sActionCount.Value = int.Parse(jsonData["action_count"].ToString());
				HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.AbilityReset);
				DataManager.instance.useCash(cost);
				if (!DataManager.instance.vAbilityResetFlag[0])
				{
					mUO.stat.sMinAtt.Value = mChangeUO.stat.sMinAtt.Value;
					mUO.stat.sMaxAtt.Value = mChangeUO.stat.sMaxAtt.Value;
					mUO.AttackRefresh();
				}
				if (!DataManager.instance.vAbilityResetFlag[1])
				{
					mUO.stat.sAttSpeed.Value = mChangeUO.stat.sAttSpeed.Value;
					mUO.AttackRefresh();
				}
				if (!DataManager.instance.vAbilityResetFlag[2])
				{
					mUO.stat.sCriticalPercent.Value = mChangeUO.stat.sCriticalPercent.Value;
				}
				if (!DataManager.instance.vAbilityResetFlag[3])
				{
					mUO.stat.sCriticalDamage.Value = mChangeUO.stat.sCriticalDamage.Value;
				}
				for (int i = 0; i < 7; i++)
				{
					if (mUO.vSkill[i].nSkillIndex != -1 && !DataManager.instance.vAbilityResetFlag[i + 4])
					{
						if (mItemGambleType == HDDefine.ItemGambleType.Tutorial)
						{
							mUO.vSkill[i].mSkillInfo = DM.mSkillData.GetSkillData(1470);
							mUO.vSkill[i].mAbility = UnityEngine.Random.Range(mUO.vSkill[i].mSkillInfo.mAbilityPercent.Min, mUO.vSkill[i].mSkillInfo.mAbilityPercent.Max);
							mUO.vSkill[i].nSkillIndex = mUO.vSkill[i].mSkillInfo.mOrder;
						}
						else
						{
							mUO.vSkill[i].mSkillInfo = mChangeUO.vSkill[i].mSkillInfo;
							mUO.vSkill[i].mAbility = mChangeUO.vSkill[i].mAbility;
							mUO.vSkill[i].nSkillIndex = mChangeUO.vSkill[i].nSkillIndex;
						}
					}
				}
				Refresh();
				if (!DM.mTutorialCompleteFlag)
				{
					TutorialManager.instance.endTutorial();
				}
				DataManager.instance.SaveDataFile();
				break;
			}
			// -10 marks the user as blocked and shows a block notice whose confirm opens VocPopup.
			case -10:
			{
				DataManager.instance.IsAbusingUser = true;
				SelectPopup popup3 = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
				popup3.Setting(HDTextLanguage.TextManager.instance.GetText("BlockTitleText"), HDTextLanguage.TextManager.instance.GetText("BlockCommentText"), true, BlockYes, null, false);
				break;
			}
			case -1:
			{
				SelectPopup popup3 = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
				popup3.Setting(HDTextLanguage.TextManager.instance.GetText("NetworkErrorTitleText"), HDTextLanguage.TextManager.instance.GetText("NetworkErrorCommentText"), true, ErrorCallback, null, false);
				break;
			}
			// -2 counts an abuse event and pushes a report on the Abusing channel. It then takes
			// the server's action_count and saves before showing the warning; the reroll is not
			// applied.
			case -2:
			{
				DataManager.instance.sAbusingCount.Value++;
				Model.Slack slack = new Model.Slack();
				slack.PushAbusing(Model.Slack.Channel.Abusing);
				DataManager.instance.sActionCount.Value = int.Parse(jsonData["action_count"].ToString());
				DataManager.instance.SaveDataFile();
				SelectPopup popup3 = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
				popup3.Setting(HDTextLanguage.TextManager.instance.GetText("AbusingTitleText"), HDTextLanguage.TextManager.instance.GetText("AbusingCommentText"), true, AbusingCheckYes, null, true);
				break;
			}
			// -4 reports a sign token error.
			case -4:
				DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("SignTokenErrorText"), false, HDDefine.PopupAddType.Overlap);
				break;
			}
			break;
		}
		// Connection failures show a generic network error; the reroll is dropped and must be
		// requested again.
		case LanviRex.LanviRexCode.NetworkPoor:
		case LanviRex.LanviRexCode.NotReachable:
			DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("Common_NetworkError"), false, HDDefine.PopupAddType.Overlap);
			break;
		}
	}

	/// <summary>
	/// Rolls a new version of the item and routes it to ChangeCallback. Cost is fixed here from the
	/// lock count, the item is copied into mChangeUO, and each unlocked stat is redrawn from the
	/// weapon's table ranges.
	/// </summary>
	private void resetAbility()
	{
		cost = Common.ChangeAbilityCost[mUO.stat.sGrade.Value - 1] + SelectCount * Common.AbilityLockCost[mUO.stat.sGrade.Value - 1];
		mChangeUO = new UniversalObject(mUO);
		HDStruct.WeaponInfo weaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(mChangeUO.ItemInfoIndex);
		if (!DataManager.instance.vAbilityResetFlag[0])
		{
			mChangeUO.stat.sMinAtt.Value = UnityEngine.Random.Range(weaponInfo.mAtt.Min, weaponInfo.mAtt.Max);
			// Max attack is rolled from the new minimum up to the weapon's max, so it does not
			// fall below the minimum.
			mChangeUO.stat.sMaxAtt.Value = UnityEngine.Random.Range((int)mChangeUO.stat.sMinAtt.Value, weaponInfo.mAtt.Max);
			mChangeUO.AttackRefresh();
		}
		if (!DataManager.instance.vAbilityResetFlag[1])
		{
			mChangeUO.stat.sAttSpeed.Value = UnityEngine.Random.Range(weaponInfo.mAttSpeed.Min, weaponInfo.mAttSpeed.Max);
			mChangeUO.AttackRefresh();
		}
		if (!DataManager.instance.vAbilityResetFlag[2])
		{
			mChangeUO.stat.sCriticalPercent.Value = UnityEngine.Random.Range(weaponInfo.mCriticalPercent.Min, weaponInfo.mCriticalPercent.Max);
		}
		if (!DataManager.instance.vAbilityResetFlag[3])
		{
			mChangeUO.stat.sCriticalDamage.Value = UnityEngine.Random.Range(weaponInfo.mCritical.Min, weaponInfo.mCritical.Max);
		}
		// Skill rerolls go through DataManager.SkillSelectGamble on the copy, one call per
		// non-empty unlocked slot.
		for (int i = 0; i < 7; i++)
		{
			if (mChangeUO.vSkill[i].nSkillIndex != -1 && !DataManager.instance.vAbilityResetFlag[i + 4])
			{
				DataManager.instance.SkillSelectGamble(mChangeUO, i);
			}
		}
		// Lower gamble types apply the reroll locally. Best, Gamble3, Define5, Define6 and Legend
		// first send a ResetAbility action to the server and apply only in the network callback.
		switch (mItemGambleType)
		{
		case HDDefine.ItemGambleType.Normal:
		case HDDefine.ItemGambleType.Gamble1:
		case HDDefine.ItemGambleType.Gamble2:
		case HDDefine.ItemGambleType.Define1:
		case HDDefine.ItemGambleType.Define2:
		case HDDefine.ItemGambleType.Define3:
		case HDDefine.ItemGambleType.Define4:
		case HDDefine.ItemGambleType.Tutorial:
			ChangeCallback();
			break;
		case HDDefine.ItemGambleType.Best:
		case HDDefine.ItemGambleType.Gamble3:
		case HDDefine.ItemGambleType.Define5:
		case HDDefine.ItemGambleType.Define6:
		case HDDefine.ItemGambleType.Legend:
		{
			// Input stays blocked until the network ChangeCallback releases it.
			DataManager.instance.TouchBlock(true, true);
			// The query carries the user's id, action counter, token and cash totals with
			// behavior=ResetAbility.
			string url2 = Common.commonURL + "profiles/action" + "?uuid=" + DataManager.instance.UniqueID + "&action_count=" + DataManager.instance.sActionCount.Value + "&token=" + DataManager.instance.mServerConfirmToken + "&playtime=" + DataManager.instance.sTotalPlayLongTime.Value + "&nowcash=" + DataManager.instance.sCash.Value + "&getcash=" + DataManager.instance.sGetTotalMagicStone.Value + "&usedcash=" + DataManager.instance.sUseTotalMagicStone.Value + "&buycash=" + DataManager.instance.sBuyTotalMagicStone.Value + "&code=" + Model.HDAppCheck.GetCode() + "&appversion=" + Common.Version + "&behavior=" + "ResetAbility" + "&usecash=" + 1 + "&logger=" + NativeManager.Logger + "&ij=" + DataManager.instance.ijCount.Value + "&sp=" + DataManager.instance.spCount.Value + "&purchase_count=" + DataManager.instance.pcCount.Value;
			LanviRex.NetworkManager.instance.DirectWeb_Request(url2, ChangeCallback);
			break;
		}
		// For Mix items only grades 5 and 6 go through the server; all other grades apply locally.
		case HDDefine.ItemGambleType.Mix:
			switch (mChangeUO.stat.sGrade.Value)
			{
			default:
				ChangeCallback();
				break;
			case 5:
			case 6:
			{
				DataManager.instance.TouchBlock(true, true);
				string url = Common.commonURL + "profiles/action" + "?uuid=" + DataManager.instance.UniqueID + "&action_count=" + DataManager.instance.sActionCount.Value + "&token=" + DataManager.instance.mServerConfirmToken + "&playtime=" + DataManager.instance.sTotalPlayLongTime.Value + "&nowcash=" + DataManager.instance.sCash.Value + "&getcash=" + DataManager.instance.sGetTotalMagicStone.Value + "&usedcash=" + DataManager.instance.sUseTotalMagicStone.Value + "&buycash=" + DataManager.instance.sBuyTotalMagicStone.Value + "&code=" + Model.HDAppCheck.GetCode() + "&appversion=" + Common.Version + "&behavior=" + "ResetAbility" + "&usecash=" + 1 + "&logger=" + NativeManager.Logger + "&ij=" + DataManager.instance.ijCount.Value + "&sp=" + DataManager.instance.spCount.Value + "&purchase_count=" + DataManager.instance.pcCount.Value;
				LanviRex.NetworkManager.instance.DirectWeb_Request(url, ChangeCallback);
				break;
			}
			}
			break;
		}
	}

	private void GotoStore()
	{
	}

	public void ClickClose()
	{
		DeleteMethod();
	}

	/// <summary>
	/// Ends the tutorial if it is still running. Mix and Tutorial popups close every popup at once;
	/// other types close only this one.
	/// </summary>
	private void DeleteMethod()
	{
		if (!DM.mTutorialCompleteFlag)
		{
			TutorialManager.instance.endTutorial();
		}
		if (mItemGambleType != HDDefine.ItemGambleType.Mix && mItemGambleType != HDDefine.ItemGambleType.Tutorial)
		{
			ClosePopup();
		}
		else
		{
			DormeBex.PopupManager.instance.CloseAllPopup();
		}
	}

	/// <summary>
	/// Toggles one lock flag (0–3 stats, 4–10 skill slots 0–6), swaps its sprite, adjusts
	/// SelectCount and redraws the price. Example: locking attack and one skill from nothing gives
	/// SelectCount 2.
	/// </summary>
	public void changeLock(int index)
	{
		DataManager.instance.vAbilityResetFlag[index] = !DataManager.instance.vAbilityResetFlag[index];
		if (DataManager.instance.vAbilityResetFlag[index])
		{
			LockSprite[index].spriteName = "ui_legendforge_2";
			SelectCount++;
		}
		else
		{
			LockSprite[index].spriteName = "ui_legendforge_3";
			SelectCount--;
		}
		mMSCountLabel.text = string.Format(Common.numberFormat, Common.ChangeAbilityCost[mUO.stat.sGrade.Value - 1] + SelectCount * Common.AbilityLockCost[mUO.stat.sGrade.Value - 1]);
	}

	public void ClickAttackLock()
	{
		changeLock(0);
	}

	public void ClickAttSpeedLock()
	{
		changeLock(1);
	}

	public void ClickCriPerLock()
	{
		changeLock(2);
	}

	public void ClickCriLock()
	{
		changeLock(3);
	}

	public void ClickSkillLock1()
	{
		changeLock(4);
	}

	public void ClickSkillLock2()
	{
		changeLock(5);
	}

	public void ClickSkillLock3()
	{
		changeLock(6);
	}

	public void ClickSkillLock4()
	{
		changeLock(7);
	}

	public void ClickSkillLock5()
	{
		changeLock(8);
	}

	public void ClickSkillLock6()
	{
		changeLock(9);
	}

	public void ClickSkillLock7()
	{
		changeLock(10);
	}

	/// <summary>
	/// Switches the stat labels between the weapon's best possible values and the item's actual
	/// ones. Best attack is the table max plus a bonus percent from level data and reinforcement.
	/// </summary>
	public void MaxView(bool isMax)
	{
		if (isMax)
		{
			HDStruct.WeaponInfo weaponInfo = DM.mWeaponData.GetWeaponInfo(mUO.ItemInfoIndex);
			float bonusRatio = 0f;
			bonusRatio += (float)DataManager.instance.mWeaponeLevelData.GetWeaponInfo((HDDefine.Grade)(mUO.stat.sGrade.Value - 1), mUO.stat.sLevel.Value).mAbility;
			// E.g. level ability 20 plus ReinforceAbilityValue 2.5 × reinforcement 4 gives 30,
			// scaled to 0.30; with a table max of 100 both ends become 130.
			bonusRatio += Common.ReinforceAbilityValue[mUO.stat.sGrade.Value - 1] * (float)mUO.stat.sReinforcement.Value;
			bonusRatio *= 0.01f;
			HDStruct.lMiniMax lMiniMax = new HDStruct.lMiniMax(isMax: true);
			lMiniMax.Min.Value = weaponInfo.mAtt.Max + (long)((float)weaponInfo.mAtt.Max * bonusRatio);
			lMiniMax.Max.Value = weaponInfo.mAtt.Max + (long)((float)weaponInfo.mAtt.Max * bonusRatio);
			// DPS is the attack midpoint over the fastest (minimum) attack speed: 130 over a speed
			// of 0.5 shows 260.
			mDPSValueLabel.text = string.Format(Common.numberFormat, (float)(lMiniMax.Min.Value + lMiniMax.Max.Value) * 0.5f / (float)weaponInfo.mAttSpeed.Min);
			mAttackValueLabel.text = $"{lMiniMax.Min.Value}~{lMiniMax.Max.Value}";
			mAttackSpeedValueLabel.text = string.Format(Common.DPSFormat, weaponInfo.mAttSpeed.Min);
			mCriticalPercentValueLabel.text = string.Format(Common.PercentFormat, weaponInfo.mCriticalPercent.Max);
			mCriticalValueLabel.text = $"+{weaponInfo.mCritical.Max}%";
		}
		else
		{
			// Outside max view, restores the same labels Setting draws from mUO.
			mDPSValueLabel.text = string.Format(Common.numberFormat, mUO.stat.sDPS.Value);
			mAttackValueLabel.text = $"{mUO.mFixAttack.Min.Value}~{mUO.mFixAttack.Max.Value}";
			mAttackSpeedValueLabel.text = string.Format(Common.DPSFormat, mUO.stat.sAttSpeed.Value);
			mCriticalPercentValueLabel.text = string.Format(Common.PercentFormat, mUO.stat.sCriticalPercent.Value);
			mCriticalValueLabel.text = $"+{mUO.stat.sCriticalDamage.Value}%";
		}
	}

	/// <summary>
	/// Only the first confirm of the block notice opens VocPopup; later confirms do nothing.
	/// </summary>
	private void BlockYes()
	{
		if (vocCount == 0)
		{
			DormeBex.PopupManager.instance.CreatePopup<VocPopup>(HDDefine.PopupType.VocPopup);
			vocCount++;
		}
	}

	private void AbusingCheckYes()
	{
		DormeBex.PopupManager.instance.CloseSelectPopup();
	}

	private void ErrorCallback()
	{
		DormeBex.PopupManager.instance.CloseSelectPopup();
	}
}
