/*
 * Shows a disassembly dialog for one inventory item and turns the item into attribute stones.
 * Setting(UniqueIndex) loads the item into mUO and shows its stone range. ClickSPOkay does a free
 * disassembly, ClickMagicStoneOkay a paid one that doubles the roll, and ClickAllDisassemble
 * toggles a mode that hands the whole item group to DataManager instead. Every finishing path goes
 * through DeleteMethod, which refreshes the inventory views and closes all popups. DeleteMethod is
 * also installed as the popup's DeleteDelegate.
 */
using HDSound;
using UnityEngine;

public class DisassemblePopup : DormeBex.PopupBase
{
	public HDLabel DisassembleTitleLabel;

	public HDLabel DisassembleMinLabel;

	public HDLabel DisassembleMaxLabel;

	public HDLabel MagicStoneCountLabel;

	public HDLabel DisassembleAllCheckLabel;

	public UISprite LeftAttributeSprite;

	public UISprite RightAttributeSprite;

	public UISprite CheckSprite;

	public HDButton CloseButton;

	private UniversalObject mUO;

	private bool AllCheck;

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
		// The paid cost label is set once here, not in Setting.
		MagicStoneCountLabel.text = Common.Disassemble2XCost.ToString();
		base.DeleteDelegate = DeleteMethod;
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
	}

	protected override void DisablePopup()
	{
	}

	protected override void UpdatePopup()
	{
	}

	protected override void LateUpdatePopup()
	{
	}

	public void Setting(int UniqueIndex)
	{
		mUO = DataManager.instance.GetInventoryItem(UniqueIndex);
		DisassembleTitleLabel.SetText(HDTextLanguage.TextManager.instance.GetText(mUO.UniversalName));
		DisassembleMinLabel.text = string.Format(Common.numberFormat, mUO.stat.sAttributeStoneMin.Value);
		DisassembleMaxLabel.text = string.Format(Common.numberFormat, mUO.stat.sAttributeStoneMax.Value);
		// Sprite names are 1-based, so attribute type 0 maps to ui_attributestone1; both sprites
		// show the same stone.
		RightAttributeSprite.spriteName = LeftAttributeSprite.spriteName = "ui_attributestone" + ((int)mUO.stat.mAttributeType + 1);
		// All mode is cleared each time Setting runs, so the dialog starts in single-item mode.
		AllCheck = false;
		CheckSprite.gameObject.SetActive(AllCheck);
	}

	public void ClickSPOkay()
	{
		// Random.Range with ints excludes the upper bound, so the +1 makes the max inclusive: a
		// range of 3 to 5 yields 3, 4 or 5.
		int stones = Random.Range(mUO.stat.sAttributeStoneMin.Value, mUO.stat.sAttributeStoneMax.Value + 1);
		if (AllCheck)
		{
			// Group disassembly of an item that counts as unique first asks for confirmation;
			// DisassembleNotiCallback then makes the same group call.
			if (DataManager.instance.GetIsUniqueItem(mUO.UniversalIndex, false))
			{
				SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
				selectPopup.Setting(HDTextLanguage.TextManager.instance.GetText("UniqueItemDisassembleNotiTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("HighQualityWeaponNotiText"), HDTextLanguage.TextManager.instance.GetText("DisassemblePopupButtonText")), false, DisassembleNotiCallback, null, true);
			}
			else
			{
				DataManager.instance.DissassembleAllItem(mUO.UniversalIndex, 1);
				DeleteMethod();
			}
		}
		else
		{
			SoundManager.instance.SoundPlay(eSound.Disassamble, 1f);
			DataManager.instance.DissassembleItem(mUO.UniversalIndex, mUO.stat.mAttributeType, stones);
			DeleteMethod();
		}
	}

	private void DisassembleNotiCallback()
	{
		DataManager.instance.DissassembleAllItem(mUO.UniversalIndex, 1);
		DeleteMethod();
	}

	/// <summary>
	/// Performs the paid double disassembly: it rolls the range, doubles the stones, spends
	/// Disassemble2XCost and saves.
	/// </summary>
	private void DisassembleOneNotiCallback()
	{
		int stones = Random.Range(mUO.stat.sAttributeStoneMin.Value, mUO.stat.sAttributeStoneMax.Value + 1);
		SoundManager.instance.SoundPlay(eSound.Disassamble, 1f);
		DataManager.instance.DissassembleItem(mUO.UniversalIndex, mUO.stat.mAttributeType, stones * 2);
		DataManager.instance.useCash(Common.Disassemble2XCost);
		DataManager.instance.SaveDataFile();
		DeleteMethod();
	}

	public void ClickMagicStoneOkay()
	{
		int stones = Random.Range(mUO.stat.sAttributeStoneMin.Value, mUO.stat.sAttributeStoneMax.Value + 1);
		if (AllCheck)
		{
			// The paid option refuses group mode. After the toast, ClickAllDisassemble flips
			// AllCheck back to false, so the next press works on one item.
			DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("DisassemblePopupAllImpossibleText"), false);
			ClickAllDisassemble();
		}
		else if (Common.Disassemble2XCost <= DataManager.instance.sCash.Value)
		{
			SoundManager.instance.SoundPlay(eSound.Disassamble, 1f);
			// Stones are doubled before the cash is spent and the data saved, so a roll of 4 gives
			// 8.
			DataManager.instance.DissassembleItem(mUO.UniversalIndex, mUO.stat.mAttributeType, stones * 2);
			DataManager.instance.useCash(Common.Disassemble2XCost);
			DataManager.instance.SaveDataFile();
			DeleteMethod();
		}
		else
		{
			SelectPopup selectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
			selectPopup.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")), false, DataManager.instance.MagicStoneLackGotoShop, null, true);
		}
	}

	private void DeleteMethod()
	{
		// Inventory views are refreshed before CloseAllPopup.
		DataManager.instance.GM.InventoryUseEquipRefresh();
		DataManager.instance.GM.InventoryRefresh();
		DormeBex.PopupManager.instance.CloseAllPopup();
	}

	public void ClickAllDisassemble()
	{
		AllCheck = !AllCheck;
		CheckSprite.gameObject.SetActive(AllCheck);
	}
}
