/*
 * Shows a repair dialog for one inventory item, read by its unique index, and charges for
 * restoring its durability with either gold or magic stones. Setting loads the item and fills the
 * labels. UpdatePopup recalculates the gold price every five seconds. The two click handlers check
 * the price and the balance before changing any state. The magic stone path goes through a
 * confirmation SelectPopup whose yes callback is MagicStoneRepair. Both repair paths end in
 * DeleteMethod, which refreshes the inventory views before closing.
 */
using UnityEngine;
using HDTextLanguage;
using HDSound;

public class RepairPopup : DormeBex.PopupBase
{
	public HDLabel RepairTitleLabel;
	public HDLabel DurabilityLabel;
	public HDLabel GoldCountLabel;
	public HDLabel MagicStoneCountLabel;
	public HDButton CloseButton;
	/// <summary>
	/// Item being repaired; it stays null until Setting runs, and every other method reads it
	/// without a check, so Setting must be called first.
	/// </summary>
	private UniversalObject mUO = null;
	/// <summary>
	/// Shared builder, cleared before each use, that formats the "current / max" durability text.
	/// </summary>
	System.Text.StringBuilder sb;
	/// <summary>
	/// Gold price that ClickSPOkay charges; it is 0 when the item is already at full durability.
	/// </summary>
	private int GoldCost = 0;
	private float refreshTime = 0f;

	protected override void InitializePopup()
	{
		m_MeObject = this.gameObject;
		m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
		m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
		m_TweenScale = this.GetComponentInChildren<TweenScale>();
		m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel = this.GetComponent<UIPanel>();
		BackgroundObject = transform.Find("BackgroundPanel").gameObject;
		SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

		sb = new System.Text.StringBuilder();
		// Routes the base class's delete path through DeleteMethod, so the inventory views are
		// refreshed however the popup closes.
		DeleteDelegate = DeleteMethod;
		// The magic stone price is a fixed constant, so it is written once here rather than
		// recalculated.
		MagicStoneCountLabel.text = Common.WeaponRepairMagicStoneCost.ToString();
		if(CloseButton != null)
			CloseButton.NoButtonFlag = true;
	}

	protected override void EnablePopup()
	{

	}

	protected override void DisablePopup()
	{

	}

	/// <summary>
	/// Accumulates frame time and recalculates the gold price about every five seconds, so the
	/// price can follow changes to the item's durability. The durability label is not rewritten
	/// here.
	/// </summary>
	protected override void UpdatePopup()
	{
		refreshTime += Time.deltaTime;
		
		if(refreshTime >= 5f)
		{
			if(mUO.stat.sDurability.Value >= mUO.stat.sDurabilityMax.Value)
			{
				GoldCost = 0;
				GoldCountLabel.text = string.Format(Common.numberFormat, 0);
			}
			else
			{
				float durability = 1f - ((float)mUO.stat.sDurability.Value / (float)mUO.stat.sDurabilityMax.Value);
				int unit_price = Mathf.CeilToInt(durability * 10f) * Common.WeaponRepairCost[mUO.stat.sGrade.Value - 1];
				// The label is rewritten only when the price has actually changed.
				if(unit_price != GoldCost)
				{
					GoldCost = unit_price;
					GoldCountLabel.text = string.Format(Common.numberFormat, GoldCost);
				}
			}
			refreshTime = 0f;
		}
	}

	protected override void LateUpdatePopup()
	{
	}

	/// <summary>
	/// The price is ceil(missing fraction × 10) × WeaponRepairCost[grade − 1], so grade 1 uses
	/// index 0. For example, 25/100 durability at grade 2 gives 1 − 0.25 = 0.75, then 7.5, which
	/// rounds up to 8, so the price is 8 × WeaponRepairCost[1].
	/// </summary>
	public void Setting(int UniqueIndex)
	{
		mUO = DataManager.instance.GetInventoryItem(UniqueIndex);
		RepairTitleLabel.SetText(TextManager.instance.GetText(mUO.UniversalName));
		sb.Remove(0, sb.Length);
		sb.Append(mUO.stat.sDurability.Value);
		sb.Append(" / ");
		sb.Append(mUO.stat.sDurabilityMax.Value);
		DurabilityLabel.text = sb.ToString();
		if(mUO.stat.sDurability.Value >= mUO.stat.sDurabilityMax.Value)
		{
			GoldCost = 0;
			GoldCountLabel.text = string.Format(Common.numberFormat, 0);
		}
		else
		{
			float durability = 1f - ((float)mUO.stat.sDurability.Value / (float)mUO.stat.sDurabilityMax.Value);
			GoldCost = Mathf.CeilToInt(durability * 10f) * Common.WeaponRepairCost[mUO.stat.sGrade.Value - 1];
			GoldCountLabel.text = string.Format(Common.numberFormat, GoldCost);
		}
	}

	void Refresh()
	{
		sb.Remove(0, sb.Length);
		sb.Append(mUO.stat.sDurability.Value);
		sb.Append(" / ");
		sb.Append(mUO.stat.sDurabilityMax.Value);
		DurabilityLabel.text = sb.ToString();

		if(mUO.stat.sDurability.Value >= mUO.stat.sDurabilityMax.Value)
		{
			GoldCost = 0;
			GoldCountLabel.text = string.Format(Common.numberFormat, 0);
		}
		else
		{
			float durability = 1f - ((float)mUO.stat.sDurability.Value / (float)mUO.stat.sDurabilityMax.Value);
			GoldCost = Mathf.CeilToInt(durability * 10f) * Common.WeaponRepairCost[mUO.stat.sGrade.Value - 1];
			GoldCountLabel.text = string.Format(Common.numberFormat, GoldCost);
		}
	}

	/// <summary>
	/// Does nothing at full durability. When gold is short it shows only a toast and changes no
	/// state.
	/// </summary>
	public void ClickSPOkay()
	{
		if(mUO.stat.sDurability.Value < mUO.stat.sDurabilityMax.Value)
		{
			if(DataManager.instance.sGold.Value >= GoldCost)
			{
				DataManager.instance.TouchBlock(true);
				// Experience is based on the missing durability, so it must be computed before the
				// next line raises durability to the maximum.
				DataManager.instance.BuidingExpUp(HDDefine.BuildingType.ForgeHouse, Common.WeaponRepairPerExp * (mUO.stat.sDurabilityMax.Value - mUO.stat.sDurability.Value));
				mUO.stat.sDurability.Value = mUO.stat.sDurabilityMax.Value;
				DataManager.instance.useGold(GoldCost);
				DormeBex.PopupManager.instance.CreateToast(TextManager.instance.GetText("RepairCompleteText"));
				DataManager.instance.AddGuideCount(HDDefine.GuideMissionType.ItemRepair, 0);
				// Refresh after the repair shows full durability and a gold price of 0.
				Refresh();
				if(DataManager.instance.mDungeonObjectList.ContainsKey(DataManager.instance.mNowViewDungeon))
				{
					DataManager.instance.mDungeonObjectList[DataManager.instance.mNowViewDungeon].DungeonEquipInfoRefresh(false, false, false);
				}
				
				SoundManager.instance.SoundPlay(eSound.Repair, 1f);
				DataManager.instance.TouchBlock(false);
				CloseRepairPopup();
			}
			else
			{
				DormeBex.PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_GoldLack"));
			}
		}
	}

	/// <summary>
	/// Yes callback of the magic stone confirmation. It first closes that SelectPopup, then repairs
	/// while input is blocked by TouchBlock.
	/// </summary>
	void MagicStoneRepair()
	{
		DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);
		DataManager.instance.TouchBlock(true);
		// Gives the same missing-durability experience as the gold repair plus one extra maximum,
		// matching the durability set to twice the maximum below.
		DataManager.instance.BuidingExpUp(HDDefine.BuildingType.ForgeHouse, Common.WeaponRepairPerExp * (mUO.stat.sDurabilityMax.Value - mUO.stat.sDurability.Value) + mUO.stat.sDurabilityMax.Value);
		mUO.stat.sDurability.Value = mUO.stat.sDurabilityMax.Value * 2;
		DataManager.instance.AddGuideCount(HDDefine.GuideMissionType.ItemRepair, 0);
		DataManager.instance.useCash(Common.WeaponRepairMagicStoneCost);
		DormeBex.PopupManager.instance.CreateToast(TextManager.instance.GetText("RepairCompleteText"));
		if (DataManager.instance.mDungeonObjectList.ContainsKey(DataManager.instance.mNowViewDungeon))
		{
			DataManager.instance.mDungeonObjectList[DataManager.instance.mNowViewDungeon].DungeonEquipInfoRefresh(false, false, false);
		}
		SoundManager.instance.SoundPlay(eSound.Repair, 1f);
		Refresh(); 
		DataManager.instance.TouchBlock(false);
		CloseRepairPopup();
	}

	public void ClickMagicStoneOkay()
	{
		// Only opens a dialog: a confirmation when the balance covers the cost, otherwise a
		// shortage prompt whose yes action goes to the shop. Nothing is spent here.
		if(mUO.stat.sDurability.Value < mUO.stat.sDurabilityMax.Value)
		{
			if(DataManager.instance.sCash.Value >= Common.WeaponRepairMagicStoneCost)
			{
				SelectPopup popup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
				popup.GetComponent<SelectPopup>().Setting(TextManager.instance.GetText("Common_Repair"), string.Format(TextManager.instance.GetText("RepairPopupComment2Text"), Common.WeaponRepairMagicStoneCost), 
				                                          false, MagicStoneRepair, null, true);
			}
			else
			{
				SelectPopup popup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
				popup.Setting(TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(TextManager.instance.GetText("MagicStoneLackCommentText")),
				              false, DataManager.instance.MagicStoneLackGotoShop, null, true);
			}
		}
	}
		
	public void CloseRepairPopup()
	{
		DeleteMethod();
	}

	void DeleteMethod()
	{
		// The inventory item popup is refreshed only if it is open. The GM inventory lists are
		// refreshed every time.
		if(DormeBex.PopupManager.instance.GetPopup<InventoryItemPopup>(HDDefine.PopupType.InventoryItemPopup) != null)
		{
			DormeBex.PopupManager.instance.GetPopup<InventoryItemPopup>(HDDefine.PopupType.InventoryItemPopup).Refresh();
		}
		DataManager.instance.GM.InventoryUseEquipRefresh();
		DataManager.instance.GM.InventoryRefresh();
		ClosePopup();
	}
}
