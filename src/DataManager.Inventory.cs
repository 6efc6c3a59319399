/*
 * Keeps the player's weapon inventory and creates new weapons and runes. vItemList holds every
 * owned weapon, and vInventoryItemList holds only the unused ones (mUseFlag false);
 * SynchronizationItem rebuilds the second list from the first. Weapons come from gamble purchases
 * or boss drops: a grade and tier are rolled, an eligible WeaponInfo is picked at random, stats
 * are filled in, mUniqueItemIndex is consumed and skills are rolled. A boss drop can be sold or
 * disassembled at once under the ItemManage rules, which apply only while
 * ItemManageRemainingLongTime is positive. Runes are built from rune data with a random or
 * difficulty-chosen type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HDDefine;
using HDStruct;
using LitJson;
using UnityEngine;

public partial class DataManager : MonoBehaviour
{
	/// <summary>
	/// Stores the chosen item and shows the select button on each equip slot that is opened by flag
	/// or whose unlock level is at most the best level reached in the viewed dungeon. Buttons on
	/// locked slots are left as they are, not hidden. The open-flag and open-level arrays must have
	/// at least as many entries as GM.UseInventObjects.
	/// </summary>
	public void UseInventoryItem(int Index)
	{
		mSelectInventoryItemIndex = Index;
		for (int i = 0; i < GM.UseInventObjects.Length; i++)
		{
			if (vDungeonDataList[mNowViewDungeon].mOpenEquipFlag[i] || vDungeonDataList[mNowViewDungeon].mOpenEquipLevel[i] <= vDungeonDataList[mNowViewDungeon].sDungeonBestLevel.Value)
			{
				GM.UseInventObjects[i].SelectButtonActive(true);
			}
		}
	}

	/// <summary>
	/// Hides every slot's select button; -1 marks that no inventory item is selected.
	/// </summary>
	public void OffInventoryArrow()
	{
		for (int i = 0; i < GM.UseInventObjects.Length; i++)
		{
			GM.UseInventObjects[i].SelectButtonActive(false);
		}
		mSelectInventoryItemIndex = -1;
	}

	/// <summary>
	/// Uses the same unlock rule as UseInventoryItem, but also hides locked slots and leaves the
	/// selected index unchanged.
	/// </summary>
	public void InventoryArrowRefresh()
	{
		for (int i = 0; i < GM.UseInventObjects.Length; i++)
		{
			if (vDungeonDataList[mNowViewDungeon].mOpenEquipFlag[i] || vDungeonDataList[mNowViewDungeon].mOpenEquipLevel[i] <= vDungeonDataList[mNowViewDungeon].sDungeonBestLevel.Value)
			{
				GM.UseInventObjects[i].SelectButtonActive(true);
			}
			else
			{
				GM.UseInventObjects[i].SelectButtonActive(false);
			}
		}
	}

	/// <summary>
	/// The new item goes into both lists, so it is listed as unused until it is equipped.
	/// </summary>
	public void AddItem(UniversalObject UO)
	{
		vItemList.Add(UO);
		vInventoryItemList.Add(vItemList[vItemList.Count - 1]);
	}

	/// <summary>
	/// Rebuilds the unused list from scratch in vItemList order, so equipped items drop out and
	/// unequipped ones return, and then asks GM to re-sort the view.
	/// </summary>
	public void SynchronizationItem()
	{
		vInventoryItemList.Clear();
		for (int i = 0; i < vItemList.Count; i++)
		{
			if (!vItemList[i].stat.mUseFlag)
			{
				vInventoryItemList.Add(vItemList[i]);
			}
		}
		GM.IneventorySortRefresh();
	}

	/// <summary>
	/// Trades places in vItemList between the items whose UniversalIndex is item1 and item2. The
	/// object for item2 is fetched first because the first loop overwrites its slot. That slot then
	/// receives the item1 object, which is marked unused. vInventoryItemList is not updated here.
	/// </summary>
	public void ChangeItem(int item1, int item2)
	{
		UniversalObject inventoryItem = instance.GetInventoryItem(item2);
		int slot2 = -1;
		for (int i = 0; i < vItemList.Count; i++)
		{
			if (vItemList[i].UniversalIndex == item2)
			{
				vItemList[i] = instance.GetInventoryItem(item1);
				slot2 = i;
				vItemList[i].stat.mUseFlag = false;
				break;
			}
		}
		// The slot just filled now also holds UniversalIndex item1, so it is skipped; this lets
		// the saved item2 object land in item1's old slot.
		for (int j = 0; j < vItemList.Count; j++)
		{
			if (vItemList[j].UniversalIndex == item1 && j != slot2)
			{
				vItemList[j] = inventoryItem;
				break;
			}
		}
	}

	/// <summary>
	/// Clears the use flag on the first item with this UniversalIndex and appends it at the end of
	/// the unused list without re-sorting; no match does nothing.
	/// </summary>
	public void DisUseItem(int index)
	{
		for (int i = 0; i < vItemList.Count; i++)
		{
			if (vItemList[i].UniversalIndex == index)
			{
				vItemList[i].stat.mUseFlag = false;
				vInventoryItemList.Add(vItemList[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Forge experience uses the reinforcement level before the increment, so the first
	/// reinforcement (level 0) gives no experience, and going from 3 to 4 gives
	/// WeaponReinforcePerExp * 3. Attack is refreshed after the increment so it reflects the new
	/// level.
	/// </summary>
	public void ReinforceItem(int index)
	{
		UniversalObject inventoryItem = GetInventoryItem(index);
		BuidingExpUp(BuildingType.ForgeHouse, Common.WeaponReinforcePerExp * inventoryItem.stat.sReinforcement.Value);
		inventoryItem.stat.sReinforcement.Value++;
		vWeaponUseInfo[instance.mWeaponData.GetWeaponInfo(inventoryItem.ItemInfoIndex).mGroup].nReinforceCount++;
		inventoryItem.AttackRefresh();
	}

	/// <summary>
	/// Creates a gambled weapon of the given grade, adds it to the inventory and returns its unique
	/// index. Best gambles roll the tier from Common.BestGambleTier; every other type uses
	/// Common.FreeGambleRewardTier.
	/// </summary>
	private int BuyGambleCommonProcess(ItemGambleType gType, Grade grade)
	{
		int result = -1;
		int gambleTier = 0;
		if (gType == ItemGambleType.Best)
		{
			gambleTier = GetGambleRandomTier(grade, Common.BestGambleTier);
		}
		else
		{
			gambleTier = GetGambleRandomTier(grade, Common.FreeGambleRewardTier);
		}
		List<WeaponInfo> item = mWeaponData.GetItem(grade, gambleTier);
		int index = UnityEngine.Random.Range(0, item.Count);
		WeaponInfo weaponInfo = item[index];
		// Rerolls until the weapon has mGambleFlag set; the loop has no other exit, so the grade
		// and tier list must contain at least one such weapon.
		while (!weaponInfo.mGambleFlag)
		{
			int index2 = UnityEngine.Random.Range(0, item.Count);
			weaponInfo = item[index2];
		}
		// A six-star result is announced over chat as a JSON object {"name": nickname, "type": 0,
		// "index": weapon index}, but only when chat is available.
		if (weaponInfo.mGrade == Grade.Star6 && HDChat.HDChat.instance.CanChat())
		{
			StringBuilder stringBuilder = new StringBuilder();
			JsonWriter jsonWriter = new JsonWriter(stringBuilder);
			jsonWriter.WriteObjectStart();
			jsonWriter.WritePropertyName("name");
			jsonWriter.Write(mNickName);
			jsonWriter.WritePropertyName("type");
			jsonWriter.Write(0);
			jsonWriter.WritePropertyName("index");
			jsonWriter.Write(weaponInfo.mIndex);
			jsonWriter.WriteObjectEnd();
			HDChat.HDChat.instance.Send(stringBuilder.ToString(), false, string.Empty);
		}
		// The level-1 entry for this grade supplies the experience needed for the first level-up.
		WeaponLevelInfo weaponInfo2 = mWeaponeLevelData.GetWeaponInfo(grade, 1);
		UniversalObject universalObject = new UniversalObject();
		universalObject.ItemInfoIndex = weaponInfo.mIndex;
		// result captures the current counter value; the counter is advanced later, so the next
		// weapon gets the next number.
		universalObject.UniversalIndex = (result = mUniqueItemIndex);
		universalObject.SpriteName = weaponInfo.mSpriteName;
		universalObject.UniversalName = weaponInfo.mName;
		// Grade is stored one-based (enum value + 1), and the Common tables below are indexed with
		// sGrade - 1. A grade with enum value 0 is stored as 1 and reads entry 0 of MaxLevel,
		// MaxReinforceValue and ReinforceAbilityValue.
		universalObject.stat.sGrade.Value = (int)(grade + 1);
		universalObject.stat.sTier.Value = weaponInfo.mTier;
		universalObject.stat.sMinAtt.Value = UnityEngine.Random.Range(weaponInfo.mAtt.Min, weaponInfo.mAtt.Max);
		// The maximum attack is rolled from the already rolled minimum (truncated to int) up to
		// the weapon's maximum, so the two values are tied together.
		universalObject.stat.sMaxAtt.Value = UnityEngine.Random.Range((int)universalObject.stat.sMinAtt.Value, weaponInfo.mAtt.Max);
		universalObject.stat.sAttSpeed.Value = UnityEngine.Random.Range(weaponInfo.mAttSpeed.Min, weaponInfo.mAttSpeed.Max);
		universalObject.stat.sCriticalDamage.Value = UnityEngine.Random.Range(weaponInfo.mCritical.Min, weaponInfo.mCritical.Max);
		universalObject.stat.sCriticalPercent.Value = UnityEngine.Random.Range(weaponInfo.mCriticalPercent.Min, weaponInfo.mCriticalPercent.Max);
		universalObject.stat.sDurability.Value = UnityEngine.Random.Range(weaponInfo.mDurability.Min, weaponInfo.mDurability.Max);
		// A new weapon starts at full durability.
		universalObject.stat.sDurabilityMax.Value = universalObject.stat.sDurability.Value;
		universalObject.stat.sLevel.Value = 1;
		universalObject.stat.sMaxLevel.Value = Common.MaxLevel[universalObject.stat.sGrade.Value - 1];
		universalObject.stat.sExp.Value = 0;
		universalObject.stat.sExpMax.Value = weaponInfo2.mExp;
		universalObject.stat.sReinforcement.Value = 0;
		universalObject.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[universalObject.stat.sGrade.Value - 1];
		universalObject.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[universalObject.stat.sGrade.Value - 1];
		universalObject.stat.mAttributeType = weaponInfo.mAttributeType;
		universalObject.stat.sSellCost.Value = weaponInfo.mSellCost;
		universalObject.stat.sAttributeStoneMin.Value = weaponInfo.mAttributeStone.Min;
		universalObject.stat.sAttributeStoneMax.Value = weaponInfo.mAttributeStone.Max;
		universalObject.stat.mLegendFlag = weaponInfo.mLegendFlag;
		// Seven empty skill slots are created before SkillGamble fills them.
		for (int i = 0; i < 7; i++)
		{
			universalObject.vSkill.Add(new SkillItem());
		}
		// Here the item is already in vItemList when SkillGamble gets only its index.
		// BossDropItem, whose item is not yet added, passes the object instead.
		mUniqueItemIndex++;
		AddItem(universalObject);
		SkillGamble(result, null);
		universalObject.InitAbility();
		vWeaponUseInfo[weaponInfo.mGroup].nGetCount++;
		return result;
	}

	/// <summary>
	/// Builds a weapon for a boss kill. The grade is chosen from the floor's drop percentages, and
	/// the tier from the free-reward tier table. Weapons are rerolled until mDropFlag is set, so at
	/// least one weapon in the list must have that flag. The unique index and nGetCount are used up
	/// even when the item is later thrown away because the inventory is full.
	/// </summary>
	public void BossDropItem(DungeonType dType, int DungeonFloor, GetItemObject getItemObject)
	{
		int result = -1;
		Grade grade = (Grade)GetGambleIndex(GetItemDropPercentFromFloor(dType, DungeonFloor));
		int gambleTier = GetGambleRandomTier(grade, Common.FreeGambleRewardTier);
		List<WeaponInfo> item = mWeaponData.GetItem(grade, gambleTier);
		int index = UnityEngine.Random.Range(0, item.Count);
		WeaponInfo weaponInfo = item[index];
		while (!weaponInfo.mDropFlag)
		{
			int index2 = UnityEngine.Random.Range(0, item.Count);
			weaponInfo = item[index2];
		}
		WeaponLevelInfo weaponInfo2 = mWeaponeLevelData.GetWeaponInfo(grade, 1);
		UniversalObject universalObject = new UniversalObject();
		universalObject.ItemInfoIndex = weaponInfo.mIndex;
		universalObject.UniversalIndex = (result = mUniqueItemIndex);
		universalObject.SpriteName = weaponInfo.mSpriteName;
		universalObject.UniversalName = weaponInfo.mName;
		universalObject.stat.sGrade.Value = (int)(grade + 1);
		universalObject.stat.sTier.Value = weaponInfo.mTier;
		universalObject.stat.sMinAtt.Value = UnityEngine.Random.Range(weaponInfo.mAtt.Min, weaponInfo.mAtt.Max);
		universalObject.stat.sMaxAtt.Value = UnityEngine.Random.Range((int)universalObject.stat.sMinAtt.Value, weaponInfo.mAtt.Max);
		universalObject.stat.sAttSpeed.Value = UnityEngine.Random.Range(weaponInfo.mAttSpeed.Min, weaponInfo.mAttSpeed.Max);
		universalObject.stat.sCriticalDamage.Value = UnityEngine.Random.Range(weaponInfo.mCritical.Min, weaponInfo.mCritical.Max);
		universalObject.stat.sCriticalPercent.Value = UnityEngine.Random.Range(weaponInfo.mCriticalPercent.Min, weaponInfo.mCriticalPercent.Max);
		universalObject.stat.sDurability.Value = UnityEngine.Random.Range(weaponInfo.mDurability.Min, weaponInfo.mDurability.Max);
		universalObject.stat.sDurabilityMax.Value = universalObject.stat.sDurability.Value;
		universalObject.stat.sLevel.Value = 1;
		universalObject.stat.sMaxLevel.Value = Common.MaxLevel[universalObject.stat.sGrade.Value - 1];
		universalObject.stat.sExp.Value = 0;
		universalObject.stat.sExpMax.Value = weaponInfo2.mExp;
		universalObject.stat.sReinforcement.Value = 0;
		universalObject.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[universalObject.stat.sGrade.Value - 1];
		universalObject.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[universalObject.stat.sGrade.Value - 1];
		universalObject.stat.mAttributeType = weaponInfo.mAttributeType;
		universalObject.stat.sSellCost.Value = weaponInfo.mSellCost;
		universalObject.stat.sAttributeStoneMin.Value = weaponInfo.mAttributeStone.Min;
		universalObject.stat.sAttributeStoneMax.Value = weaponInfo.mAttributeStone.Max;
		universalObject.stat.mLegendFlag = weaponInfo.mLegendFlag;
		for (int i = 0; i < 7; i++)
		{
			universalObject.vSkill.Add(new SkillItem());
		}
		mUniqueItemIndex++;
		SkillGamble(result, universalObject);
		universalObject.InitAbility();
		vWeaponUseInfo[weaponInfo.mGroup].nGetCount++;
		// Together these branches cover all eight combinations of full, auto-use and
		// auto-processable. If the auto rules can handle the item it is processed, even when the
		// inventory is full. Otherwise a full inventory shows a toast and the item is lost, and a
		// non-full one receives the item.
		if ((isInventoryFull(0) && isItemAutoUse() && !isPossibleAutoSellDisassamble(universalObject)) || (isInventoryFull(0) && !isItemAutoUse()))
		{
			DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("InventoryIsFullText"), false);
		}
		else if (!isInventoryFull(0) && isItemAutoUse() && !isPossibleAutoSellDisassamble(universalObject))
		{
			AddItem(universalObject);
			// The pickup effect is told the new unique index.
			getItemObject.PlayGetItem(result);
			AddAchievementCount(AchievementType.ItemGet, 1);
		}
		else if ((isInventoryFull(0) && isItemAutoUse() && isPossibleAutoSellDisassamble(universalObject)) || (!isInventoryFull(0) && isItemAutoUse() && isPossibleAutoSellDisassamble(universalObject)))
		{
			// The auto-processed item is never added to vItemList; it only yields gold or stones.
			ItemAutoProcess(universalObject);
			AddAchievementCount(AchievementType.ItemGet, 1);
		}
		else if (!isInventoryFull(0) && !isItemAutoUse())
		{
			AddItem(universalObject);
			getItemObject.PlayGetItem(result);
			AddAchievementCount(AchievementType.ItemGet, 1);
		}
	}

	/// <summary>
	/// Returns true exactly for the items ItemAutoProcess would sell or disassemble, checking the
	/// same rules in the same order. The gold-sword flags cover sellable, non-disassemblable
	/// weapons of grades 1 to 3. The attribute flags cover disassemblable, non-sellable ones. The
	/// star flags cover weapons that are both. Grades above 3 are never handled.
	/// </summary>
	public bool isPossibleAutoSellDisassamble(UniversalObject uo)
	{
		if (isItemAutoUse())
		{
			if (ItemManageGoldSwordFlag.Value == 1 && uo.stat.sGrade.Value == 1)
			{
				if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && !mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
				{
					return true;
				}
			}
			if (ItemManageGoldSword2Flag.Value == 1 && uo.stat.sGrade.Value == 2)
			{
				if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && !mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
				{
					return true;
				}
			}
			if (ItemManageGoldSword3Flag.Value == 1 && uo.stat.sGrade.Value == 3)
			{
				if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && !mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
				{
					return true;
				}
			}
			if (ItemManageAttributeFlag.Value == 1 && uo.stat.sGrade.Value == 1)
			{
				if (!mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
				{
					return true;
				}
			}
			if (ItemManageAttribute2Flag.Value == 1 && uo.stat.sGrade.Value == 2)
			{
				if (!mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
				{
					return true;
				}
			}
			if (ItemManageAttribute3Flag.Value == 1 && uo.stat.sGrade.Value == 3)
			{
				if (!mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
				{
					return true;
				}
			}
			// Star flag values 1 and 2 test the same condition here; only ItemAutoProcess tells
			// them apart (1 sells, 2 disassembles). Any other value falls through to a false
			// result.
			if (uo.stat.sGrade.Value == 1)
			{
				switch (ItemManageStar1Flag.Value)
				{
				case 1:
					if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
					{
						return true;
					}
					return false;
				case 2:
					if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
					{
						return true;
					}
					return false;
				}
			}
			if (uo.stat.sGrade.Value == 2)
			{
				switch (ItemManageStar2Flag.Value)
				{
				case 1:
					if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
					{
						return true;
					}
					return false;
				case 2:
					if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
					{
						return true;
					}
					return false;
				}
			}
			if (uo.stat.sGrade.Value == 3)
			{
				switch (ItemManageStar3Flag.Value)
				{
				case 1:
					if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
					{
						return true;
					}
					return false;
				case 2:
					if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
					{
						return true;
					}
					return false;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Pays the weapon's sell price plus bonuses and records the sale. The item is not removed from
	/// any list here.
	/// </summary>
	private void sellProcess(UniversalObject uo)
	{
		int gold = uo.stat.sSellCost.Value;
		// The building bonuses are found by offsetting from FireAttributeSellCostUp by the
		// attribute's enum value and from Star1SellCostUp by grade - 1. Those enum members must be
		// contiguous in matching order. Building values are scaled by 100 and skill values are
		// added unscaled.
		float sellBonus = GetBuildingAbilityValue((VillageAbilityType)((int)VillageAbilityType.FireAttributeSellCostUp + (int)uo.stat.mAttributeType)) * 100f;
		sellBonus += GetBuildingAbilityValue((VillageAbilityType)((int)VillageAbilityType.Star1SellCostUp + (uo.stat.sGrade.Value - 1))) * 100f;
		// Skill abilities are refreshed before the passive sell bonus is read, so the value is
		// current.
		uo.SkillAbilityRefresh();
		if (uo.vSkillAbilityValue[SkillType.Passive_SellCostUp].mSingle != 0f || uo.vSkillAbilityValue[SkillType.Passive_SellCostUp].mMulti != 0f)
		{
			sellBonus += uo.vSkillAbilityValue[SkillType.Passive_SellCostUp].mSingle + uo.vSkillAbilityValue[SkillType.Passive_SellCostUp].mMulti;
		}
		// The bonus scales the base cost by sellBonus * 0.0001, rounded up. For example, a cost
		// of 1000 with sellBonus = 50 gives ceil(5.0) = 5, for 1005 gold. Any positive bonus
		// adds at least 1.
		gold += Mathf.CeilToInt((float)gold * 0.0001f * sellBonus);
		addGold(gold);
		vWeaponUseInfo[instance.mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mGroup].nSellCount++;
		// Market experience is based on the final gold, bonus included.
		BuidingExpUp(BuildingType.Market, Common.WeaponSellPerExp * gold);
		AddAchievementCount(AchievementType.ItemSell, 1);
		AddGuideCount(GuideMissionType.ItemSell, 0);
		addDailyMission(DailyMissionType.Sell, 1);
		DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoSellNotiText"), gold), false);
	}

	/// <summary>
	/// Grants attribute stones and shows a toast. The shared DisassembleSB is created on first use
	/// and cleared on each call, so the toast holds only this message. An attribute without a case
	/// appends nothing.
	/// </summary>
	private void DisassembleProcess(AttributeType aType, int count)
	{
		addAttributeGoods(AttributeGoodsType.Stone, aType, count);
		AddAchievementCount(AchievementType.ItemDisassamble, 1);
		AddGuideCount(GuideMissionType.ItemDisassamble, 0);
		addDailyMission(DailyMissionType.Disassamble, 1);
		if (DisassembleSB == null)
		{
			DisassembleSB = new StringBuilder();
		}
		DisassembleSB.Remove(0, DisassembleSB.Length);
		switch (aType)
		{
		case AttributeType.Fire:
			DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("FireAttStoneText"), count));
			break;
		case AttributeType.Earth:
			DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("EarthAttStoneText"), count));
			break;
		case AttributeType.Thunder:
			DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("ThunderAttStoneText"), count));
			break;
		case AttributeType.Water:
			DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("WaterAttStoneText"), count));
			break;
		case AttributeType.Neutral:
			DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("NeutralAttStoneText"), count));
			break;
		case AttributeType.Light:
			DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("LightAttStoneText"), count));
			break;
		case AttributeType.Dark:
			DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("DarkAttStoneText"), count));
			break;
		}
		DormeBex.PopupManager.instance.CreateToast(DisassembleSB.ToString(), false);
	}

	/// <summary>
	/// True only while the managed time remains and at least one rule is on. The gold and attribute
	/// flags count only when equal to 1, while any nonzero star flag counts.
	/// </summary>
	public bool isItemAutoUse()
	{
		if (ItemManageRemainingLongTime.Value > 0L)
		{
			if (ItemManageGoldSwordFlag.Value == 1 || ItemManageGoldSword2Flag.Value == 1 || ItemManageGoldSword3Flag.Value == 1 || ItemManageAttributeFlag.Value == 1 || ItemManageAttribute2Flag.Value == 1 || ItemManageAttribute3Flag.Value == 1 || ItemManageStar1Flag.Value != 0 || ItemManageStar2Flag.Value != 0 || ItemManageStar3Flag.Value != 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Applies the first matching rule, in the same order isPossibleAutoSellDisassamble checks
	/// them. After any sale or disassembly, the unused list is rebuilt and the inventory view
	/// refreshed.
	/// </summary>
	public void ItemAutoProcess(UniversalObject uo)
	{
		if (!isItemAutoUse())
		{
			return;
		}
		if (ItemManageGoldSwordFlag.Value == 1 && uo.stat.sGrade.Value == 1 && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && !mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
		{
			sellProcess(uo);
			SynchronizationItem();
			GM.InventoryRefresh();
		}
		else if (ItemManageGoldSword2Flag.Value == 1 && uo.stat.sGrade.Value == 2 && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && !mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
		{
			sellProcess(uo);
			SynchronizationItem();
			GM.InventoryRefresh();
		}
		else if (ItemManageGoldSword3Flag.Value == 1 && uo.stat.sGrade.Value == 3 && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && !mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
		{
			sellProcess(uo);
			SynchronizationItem();
			GM.InventoryRefresh();
		}
		else if (ItemManageAttributeFlag.Value == 1 && uo.stat.sGrade.Value == 1 && !mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
		{
			// The + 1 makes the stone maximum reachable with the integer Random.Range: min 2 and
			// max 4 give 2, 3 or 4 stones.
			int count = UnityEngine.Random.Range(uo.stat.sAttributeStoneMin.Value, uo.stat.sAttributeStoneMax.Value + 1);
			DisassembleProcess(uo.stat.mAttributeType, count);
			SynchronizationItem();
			GM.InventoryRefresh();
		}
		else if (ItemManageAttribute2Flag.Value == 1 && uo.stat.sGrade.Value == 2 && !mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
		{
			int count = UnityEngine.Random.Range(uo.stat.sAttributeStoneMin.Value, uo.stat.sAttributeStoneMax.Value + 1);
			DisassembleProcess(uo.stat.mAttributeType, count);
			SynchronizationItem();
			GM.InventoryRefresh();
		}
		else if (ItemManageAttribute3Flag.Value == 1 && uo.stat.sGrade.Value == 3 && !mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
		{
			int count = UnityEngine.Random.Range(uo.stat.sAttributeStoneMin.Value, uo.stat.sAttributeStoneMax.Value + 1);
			DisassembleProcess(uo.stat.mAttributeType, count);
			SynchronizationItem();
			GM.InventoryRefresh();
		}
		else if (uo.stat.sGrade.Value == 1)
		{
			switch (ItemManageStar1Flag.Value)
			{
			case 1:
				if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
				{
					sellProcess(uo);
					SynchronizationItem();
					GM.InventoryRefresh();
				}
				break;
			case 2:
				if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
				{
					int count = UnityEngine.Random.Range(uo.stat.sAttributeStoneMin.Value, uo.stat.sAttributeStoneMax.Value + 1);
					DisassembleProcess(uo.stat.mAttributeType, count);
					SynchronizationItem();
					GM.InventoryRefresh();
				}
				break;
			}
		}
		else if (uo.stat.sGrade.Value == 2)
		{
			switch (ItemManageStar2Flag.Value)
			{
			case 1:
				if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
				{
					sellProcess(uo);
					SynchronizationItem();
					GM.InventoryRefresh();
				}
				break;
			case 2:
				if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
				{
					int count = UnityEngine.Random.Range(uo.stat.sAttributeStoneMin.Value, uo.stat.sAttributeStoneMax.Value + 1);
					DisassembleProcess(uo.stat.mAttributeType, count);
					SynchronizationItem();
					GM.InventoryRefresh();
				}
				break;
			}
		}
		else
		{
			// Grades other than 1 to 3 are left untouched.
			if (uo.stat.sGrade.Value != 3)
			{
				return;
			}
			switch (ItemManageStar3Flag.Value)
			{
			case 1:
				if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
				{
					sellProcess(uo);
					SynchronizationItem();
					GM.InventoryRefresh();
				}
				break;
			case 2:
				if (mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mSellFlag && mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mDisassembleFlag)
				{
					int count = UnityEngine.Random.Range(uo.stat.sAttributeStoneMin.Value, uo.stat.sAttributeStoneMax.Value + 1);
					DisassembleProcess(uo.stat.mAttributeType, count);
					SynchronizationItem();
					GM.InventoryRefresh();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Creates a rune of a random type, one of six, using the data entry at Index for that type.
	/// When isNetwork is true, the unique-rune counter is left unchanged and nUniqueIndex is not
	/// set here.
	/// </summary>
	public RuneItem BuyRuneItem(int Index, bool isNetwork = false)
	{
		RuneType type = (RuneType)UnityEngine.Random.Range(0, 6);
		RuneInfoData runeInfoData = mRuneData.GetData(type, Index);
		RuneItem runeItem = new RuneItem();
		runeItem.nRuneIndex = runeInfoData.nIndex;
		runeItem.eRuneType = type;
		runeItem.eRuneAbilityType = GetRuneAbilityType(type);
		// Fresh Sec wrappers are created so the rune does not share value holders with the rune
		// data.
		runeItem.nRuneReinforce = new SecValueInt32();
		runeItem.nRuneReinforce.Value = runeInfoData.nRuneReinforce;
		runeItem.sRuneAbilityValue = new SecValueFloat();
		runeItem.sRuneAbilityValue.Value = runeInfoData.sRuneAbilityValue.Value;
		runeItem.bUpgradeFlag = false;
		runeItem.bUseFlag = false;
		runeItem.bLockFlag = false;
		runeItem.UpgradeCoolTime = 0L;
		runeItem.UpgradeFloatCoolTime = 0f;
		if (!isNetwork)
		{
			runeItem.nUniqueIndex = mUniqueRuneItemIndex;
			mUniqueRuneItemIndex++;
		}
		return runeItem;
	}

	/// <summary>
	/// Type and data index come from per-difficulty arrays indexed by mDifficultyType, and a unique
	/// index is always assigned.
	/// </summary>
	public RuneItem DragonRaidBuyRuneItem()
	{
		RuneType type = mDragonRaidRuneType[(int)mDifficultyType];
		RuneInfoData runeInfoData = mRuneData.GetData(type, mDragonRaidRewardIndex[(int)mDifficultyType]);
		RuneItem runeItem = new RuneItem();
		runeItem.nRuneIndex = runeInfoData.nIndex;
		runeItem.eRuneType = type;
		runeItem.eRuneAbilityType = GetRuneAbilityType(type);
		runeItem.nRuneReinforce = new SecValueInt32();
		runeItem.nRuneReinforce.Value = runeInfoData.nRuneReinforce;
		runeItem.sRuneAbilityValue = new SecValueFloat();
		runeItem.sRuneAbilityValue.Value = runeInfoData.sRuneAbilityValue.Value;
		runeItem.bUpgradeFlag = false;
		runeItem.bUseFlag = false;
		runeItem.bLockFlag = false;
		runeItem.UpgradeCoolTime = 0L;
		runeItem.UpgradeFloatCoolTime = 0f;
		runeItem.nUniqueIndex = mUniqueRuneItemIndex;
		mUniqueRuneItemIndex++;
		return runeItem;
	}

	/// <summary>
	/// Each rune type owns a block of 4 or 7 ability types, and a random offset is added to the
	/// first member of the block. For example, Hexagon with offset 2 gives Hexagon_FireCriticalUp +
	/// 2. Triangle uses the raw offset as the enum value (0 to 3). An unlisted type falls back to
	/// Triangle_4AttackUp.
	/// </summary>
	public RuneAbilityType GetRuneAbilityType(RuneType rType)
	{
		switch (rType)
		{
		case RuneType.Triangle:
		{
			int offset = UnityEngine.Random.Range(0, 4);
			return (RuneAbilityType)offset;
		}
		case RuneType.Rectangle:
		{
			int offset = UnityEngine.Random.Range(0, 7);
			return RuneAbilityType.Rectangle_FireAttackUp + offset;
		}
		case RuneType.Pentagon:
		{
			int offset = UnityEngine.Random.Range(0, 4);
			return RuneAbilityType.Pentagon_4CriticalUp + offset;
		}
		case RuneType.Hexagon:
		{
			int offset = UnityEngine.Random.Range(0, 7);
			return RuneAbilityType.Hexagon_FireCriticalUp + offset;
		}
		case RuneType.Circle:
		{
			int offset = UnityEngine.Random.Range(0, 4);
			return RuneAbilityType.Circle_4MaxAttackUp + offset;
		}
		case RuneType.Star:
		{
			int offset = UnityEngine.Random.Range(0, 7);
			return RuneAbilityType.Star_FireMaxAttackUp + offset;
		}
		default:
			return RuneAbilityType.Triangle_4AttackUp;
		}
	}
}
