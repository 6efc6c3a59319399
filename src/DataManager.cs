using HDDefine;
using HDStruct;
using HDTextLanguage;
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DormeBex;
using HDSound;

public partial class DataManager : MonoBehaviour {

    #region 인벤토리 관련 함수
    public bool isInventoryFullAndAdvice(int plus = 0) {
        // Capacity is counted in rows of five: (purchased expansions + default count) * 5 slots.
        // With 2 purchased and a default of 4, 30 items fill it, and plus lets a caller ask
        // whether adding that many more items would fill it.
        if (vInventoryItemList.Count + plus >= (sItemInventoryValue.Value + Common.DefaultInventoryCount) * 5) {
            // The <= comparison still offers a purchase when the count equals InventoryPlusMax, so
            // one more expansion can be bought at that value. Above it only the full toast is
            // shown, yet the method still returns true.
            if (sItemInventoryValue.Value <= Common.InventoryPlusMax) {
                ItemStoreData data = mItemStoreData.GetDataToProduct(9);
                // The price grows linearly with expansions already bought: base cost * (1 +
                // count). A base of 100 with 3 bought gives 400, capped below at InventoryMaxCost.
                int data2 = data.nCost + (data.nCost * sItemInventoryValue.Value);
                if (Common.InventoryMaxCost <= data2) {
                    data2 = Common.InventoryMaxCost;
                }
                SelectPopup pop = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
                pop.Setting(TextManager.instance.GetText("InventoryExtendTitleText"), string.Format(TextManager.instance.GetText("InventoryExtendCommentText"), data2), false, InventoryBuyCallback);
                return true;
            } else {
                PopupManager.instance.CreateToast(TextManager.instance.GetText("InventoryIsFullText"), false);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// The price is recomputed here rather than passed from the prompt, so it must use the same
    /// formula and cap as isInventoryFullAndAdvice or the charge will differ from the price shown.
    /// </summary>
    void InventoryBuyCallback() {
        ItemStoreData data = mItemStoreData.GetDataToProduct(9);
        // The full toast is raised before the cash check, so it shows whether or not the purchase
        // goes ahead.
        PopupManager.instance.CreateToast(TextManager.instance.GetText("InventoryIsFullText"), false);
        int data2 = data.nCost + (data.nCost * instance.sItemInventoryValue.Value);

        if (Common.InventoryMaxCost <= data2) {
            data2 = Common.InventoryMaxCost;
        }

        if (data2 <= sCash.Value)    //보유 중인 마법석이 상품 가격보다 같거나 많을 경우
        {
            // The select popup is closed before charging so that the result text popup is not
            // stacked under it.
            PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
            instance.useCash(data2);
            instance.GM.ClickBuyInventory();
            PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("IneventoryPlusText"), false, PopupAddType.Overlap);
        } else {
            // On lack of cash the open select popup is reused and rewired to the shop callback
            // instead of a new one being created, so only one select popup stays on screen.
            SelectPopup pop = PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup);
            pop.Setting(TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(TextManager.instance.GetText("MagicStoneLackCommentText")), false, MagicStoneLackGotoShop);
        }
    }
    /// <summary>
    /// Entry point for buying an expansion voluntarily, when the inventory is not full. It uses the
    /// same price rule and cap as isInventoryFullAndAdvice.
    /// </summary>
    public void InventoryPlus() {
        if (sItemInventoryValue.Value <= Common.InventoryPlusMax) {
            ItemStoreData data = mItemStoreData.GetDataToProduct(9);
            int data2 = data.nCost + (data.nCost * sItemInventoryValue.Value);

            if (Common.InventoryMaxCost <= data2) {
                data2 = Common.InventoryMaxCost;
            }

            SelectPopup pop = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
            pop.Setting(TextManager.instance.GetText("InventoryExtendTitleText"), string.Format(TextManager.instance.GetText("InventoryExtendComment2Text"), data2), false, InventoryPlusCallback);
        } else {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("InventoryIsFullText"), false);
        }
    }
    /// <summary>
    /// Same purchase flow as InventoryBuyCallback, but it also refreshes the inventory view because
    /// the player is looking at it.
    /// </summary>
    void InventoryPlusCallback() {
        ItemStoreData data = mItemStoreData.GetDataToProduct(9);
        int data2 = data.nCost + (data.nCost * sItemInventoryValue.Value);

        if (Common.InventoryMaxCost <= data2) {
            data2 = Common.InventoryMaxCost;
        }

        if (data2 <= sCash.Value)    //보유 중인 마법석이 상품 가격보다 같거나 많을 경우
        {
            PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
            useCash(data2);
            GM.ClickBuyInventory();
            GM.InventoryRefresh();
            PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("IneventoryPlusText"), false, PopupAddType.Overlap);
        } else {
            SelectPopup pop = PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup);
            pop.Setting(TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(TextManager.instance.GetText("MagicStoneLackCommentText")), false, MagicStoneLackGotoShop);
        }

    }

    public bool isRuneInventoryFullAndAdvice(int plus = 0) {
        // Rune storage uses the same five-per-row capacity rule as weapon storage, with its own
        // default count and expansion counter.
        if (vRuneInventoryItemList.Count + plus >= (sRuneInventoryValue.Value + Common.DefaultRuneInventoryCount) * 5) {
            if (sRuneInventoryValue.Value <= Common.RuneInventoryPlusMax) {
                // Rune expansions are priced from a fixed base constant rather than store data:
                // RuneBasicCost * (1 + expansions bought), capped at RuneInventoryMaxCost.
                int data2 = Common.RuneBasicCost;
                data2 += (data2 * sRuneInventoryValue.Value);

                if (Common.RuneInventoryMaxCost <= data2) {
                    data2 = Common.RuneInventoryMaxCost;
                }

                SelectPopup pop = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
                pop.Setting(TextManager.instance.GetText("RuneInventoryExtendTitleText"), string.Format(TextManager.instance.GetText("RuneInventoryExtendCommentText"), data2), false, RuneInventoryBuyCallback);
                return true;
            } else {
                PopupManager.instance.CreateToast(TextManager.instance.GetText("InventoryIsFullText"), false);
                return true;
            }
        }
        return false;
    }
    void RuneInventoryBuyCallback() {
        // The base here is the literal 50, whereas the prompt uses Common.RuneBasicCost. The
        // charge matches the shown price only while the two are equal.
        int data2 = 50;
        data2 += (data2 * sRuneInventoryValue.Value);

        if (Common.RuneInventoryMaxCost <= data2) {
            data2 = Common.RuneInventoryMaxCost;
        }

        if (data2 <= sCash.Value)    //보유 중인 마법석이 상품 가격보다 같거나 많을 경우
        {
            PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
            instance.useCash(data2);
            // Rune expansion is recorded directly on the counter here, while weapon expansion goes
            // through GM.ClickBuyInventory.
            sRuneInventoryValue.Value++;
            PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("IneventoryPlusText"), false, PopupAddType.Overlap);
        } else {
            SelectPopup pop = PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup);
            pop.Setting(TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(TextManager.instance.GetText("MagicStoneLackCommentText")), false, MagicStoneLackGotoShop);
        }
    }

    /// <summary>
    /// If the shop popup is already open it is reinitialised rather than duplicated. Otherwise a
    /// new one is created and set up.
    /// </summary>
    public void MagicStoneLackGotoShop() {
        PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
        MagicStoneShopPopup spop = PopupManager.instance.GetPopup<MagicStoneShopPopup>(PopupType.MagicStoneShopPopup);
        if (spop != null) {
            spop.MagicStoneInitialize();
        } else {
            MagicStoneShopPopup pop = PopupManager.instance.CreatePopup<MagicStoneShopPopup>(PopupType.MagicStoneShopPopup);
            pop.Setting();
        }
    }

    public bool isRuneInventoryFull(int plus = 0) {
        return vRuneInventoryItemList.Count + plus >= (sRuneInventoryValue.Value + Common.DefaultRuneInventoryCount) * 5;
    }

    /// <summary>
    /// Searches the master rune list, which holds equipped runes too, not only the inventory list.
    /// It returns null when no rune has that unique index.
    /// </summary>
    public RuneItem GetRuneInventoryItem(int UniqueIndex)
    {
        for (int loop = 0; loop < vRuneItemList.Count; loop++) {
            if (vRuneItemList[loop].nUniqueIndex == UniqueIndex) {
                return vRuneItemList[loop];
            }
        }

        return null;
    }

    /// <summary>
    /// Equipping a rune (flag true) also takes it out of the inventory list. Clearing the flag does
    /// not put it back, so callers have to resync or re-add it themselves.
    /// </summary>
    public void SetUseRuneInventoryItem(int UniqueIndex,bool flag) {
        for (int loop = 0; loop < vRuneItemList.Count; loop++) {
            if (vRuneItemList[loop].nUniqueIndex == UniqueIndex) {
                vRuneItemList[loop].bUseFlag = flag;
                if(flag == true) {
                    DeleteRuneInventoryItem(UniqueIndex);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Resets the unique index counter, so indices handed out after this may repeat ones stored
    /// elsewhere before the wipe.
    /// </summary>
    public void DeleteAllIRunetem() {
        vRuneInventoryItemList.Clear();
        vRuneItemList.Clear();
        mUniqueRuneItemIndex = 0;
    }

    /// <summary>
    /// The rune is removed from the inventory list before the master list, because the lookup
    /// searches the master list and returns null once the rune has left it.
    /// </summary>
    public void DeleteRuneItem(int index) {
        DeleteRuneInventoryItem(index);
        vRuneItemList.Remove(GetRuneInventoryItem(index));
    }

    public void DeleteRuneInventoryItem(int Index) {
        vRuneInventoryItemList.Remove(GetRuneInventoryItem(Index));
    }

    public int GetRuneSellAllGetGold(int itemIndex, int acc = 1) {
        int allGold = 0;

        for (int loop = 0; loop < vRuneItemList.Count; loop++) {
            // Totals the sell price of every rune in the master list, equipped ones included. The
            // itemIndex and acc parameters are not used.
            allGold += mRuneData.GetData(vRuneItemList[loop].nRuneIndex).nSellCost.Value;
        }
        return allGold;
    }

    public void SellAllRuneItem(int itemIndex, int acc = 1) {
        HDSound.SoundManager.instance.SoundPlay(eSound.Sell, 1.0f);
        int allGetGold = 0;

        // The loop walks backwards so that removing the current entry does not shift the entries
        // still to be visited.
        for (int loop = vRuneItemList.Count - 1; loop >= 0; loop--) {
            int data2 = mRuneData.GetData(vRuneItemList[loop].nRuneIndex).nSellCost.Value;

            addGold(data2);
            allGetGold += data2;
            // As in DeleteRuneItem, the rune is removed from the inventory list first, while it
            // can still be found in the master list.
            DeleteRuneInventoryItem(vRuneItemList[loop].nUniqueIndex);
            vRuneItemList.Remove(vRuneItemList[loop]);
        }
        PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("SellAllGetGoldText"), allGetGold), true, PopupAddType.Overlap);
    }

    /// <summary>
    /// Rebuilds the inventory list from the master list, keeping only runes that are not equipped.
    /// The order follows the master list.
    /// </summary>
    public void SynchronizationRuneItem() {
        vRuneInventoryItemList.Clear();
        for (int i = 0; i < vRuneItemList.Count; i++) {
            if (vRuneItemList[i].bUseFlag == false) {
                vRuneInventoryItemList.Add(vRuneItemList[i]);
            }
        }
    }

    public void ChangeRuneItem(int item1, int item2) {
        RuneItem temp = GetRuneInventoryItem(item2);
        RuneItem temp2 = new RuneItem();
        // temp2 points at the same object as temp, so the new RuneItem allocated just above is
        // discarded.
        temp2 = temp;
        for (int i = 0; i < vRuneItemList.Count; i++) {
            if (vRuneItemList[i].nUniqueIndex == item2) {
                // This writes item1's object into item2's slot. The second loop then finds item1
                // at this slot first and writes item2's object back into it, so item2's original
                // slot is the one most likely left changed.
                vRuneItemList[i] = GetRuneInventoryItem(item1);
                vRuneItemList[i].bUseFlag = false;
                break;
            }
        }

        for (int i = 0; i < vRuneItemList.Count; i++) {
            if (vRuneItemList[i].nUniqueIndex == item1) {
                vRuneItemList[i] = temp2;
                break;
            }
        }
    }

    public void DisUseRuneItem(int index) {
        for (int loop = 0; loop < vRuneItemList.Count; loop++) {
            if (vRuneItemList[loop].nUniqueIndex == index) {
                vRuneItemList[loop].bUseFlag = false;

                // Appending puts the unequipped rune at the end of the inventory list rather than
                // at its master-list position, until SynchronizationRuneItem runs.
                vRuneInventoryItemList.Add(vRuneItemList[loop]);
                break;
            }
        }
    }

    public void AddRuneItem(RuneItem item) {
        vRuneItemList.Add(item);
        // The same object goes into both lists, so flag changes made through either list are seen
        // by the other.
        vRuneInventoryItemList.Add(vRuneItemList[vRuneItemList.Count - 1]);
    }

    /// <summary>
    /// A fused rune copies the source's stats into fresh secure-value wrappers, takes the next
    /// unique index and starts with the full completion time from the rune table.
    /// </summary>
    public int AddRuneMixItem(RuneItem item) {
        RuneItem data = new RuneItem();
        data.nRuneIndex = item.nRuneIndex;
        data.nUniqueIndex = mUniqueRuneItemIndex;
        data.nUseItemIndex = 0;
        data.eRuneType = item.eRuneType;
        data.eRuneAbilityType = item.eRuneAbilityType;
        data.nRuneReinforce = new SecValueInt32();
        data.nRuneReinforce.Value = item.nRuneReinforce.Value;
        data.sRuneAbilityValue = new SecValueFloat();
        data.sRuneAbilityValue.Value = item.sRuneAbilityValue.Value;

        RuneInfoData mixData = mRuneData.GetData(data.nRuneIndex);
        data.UpgradeCoolTime = mixData.sRuneCompleteTime.Value;
        data.UpgradeFloatCoolTime = 0;

        data.bUpgradeFlag = true;
        data.bUseFlag = false;
        data.bLockFlag = false;

        // The countdown is started before the rune is added to the lists. Both steps happen in the
        // same frame, so the coroutine cannot tick in between.
        RuneCoolTimeStart(data);

        mUniqueRuneItemIndex++;

        AddRuneItem(data);

        return data.nUniqueIndex;
    }

    /// <summary>
    /// Runes restored from the network start with no upgrade pending and no countdown.
    /// </summary>
    public int AddRuneNetworkItem(RuneItem item) {
        RuneItem data = new RuneItem();
        data.nRuneIndex = item.nRuneIndex;
        data.nUniqueIndex = mUniqueRuneItemIndex;
        data.nUseItemIndex = 0;
        data.eRuneType = item.eRuneType;
        data.eRuneAbilityType = item.eRuneAbilityType;
        data.nRuneReinforce = new SecValueInt32();
        data.nRuneReinforce.Value = item.nRuneReinforce.Value;
        data.sRuneAbilityValue = new SecValueFloat();
        data.sRuneAbilityValue.Value = item.sRuneAbilityValue.Value;

        data.UpgradeCoolTime = 0;

        data.UpgradeFloatCoolTime = 0;
        data.bUpgradeFlag = false;

        data.bUseFlag = false;
        data.bLockFlag = false;

        mUniqueRuneItemIndex++;

        AddRuneItem(data);

        return data.nUniqueIndex;
    }

    public void RuneSpriteSetting() {
        vRuneNameList.Clear();
        // Covers RuneType values 0 to 5. Sprite names are 1-based, so reinforce level j maps to
        // "_" + (j + 1).
        for (int i = 0; i < 6; i++) {
            List<string> vList = new List<string>();
            for (int j = 0; j < mRuneData.GetReinforceCount((RuneType)i);j++) {
                switch ((RuneType)i) {
                    case RuneType.Triangle:
                        vList.Add("Triangle_" + (j + 1));
                        break;
                    case RuneType.Rectangle:
                        vList.Add("Rectangle_" + (j + 1));
                        break;
                    case RuneType.Pentagon:
                        // The sprite name is spelled "Penetagon", and the lookup depends on it
                        // matching the asset name exactly.
                        vList.Add("Penetagon_" + (j + 1));
                        break;
                    case RuneType.Hexagon:
                        vList.Add("Hexagon_" + (j + 1));
                        break;
                    case RuneType.Circle:
                        vList.Add("Circle_" + (j + 1));
                        break;
                    case RuneType.Star:
                        vList.Add("Star_" + (j + 1));
                        break;
                    default: break;
                }
                
            }
            // Dictionary.Add throws on a duplicate key, which is why the map is cleared at the
            // start.
            vRuneNameList.Add((RuneType)i, vList);
        }
    }
    public string GetRuneSpriteName(RuneType rType, int Index) {
        // Index is the 0-based reinforce level. A value outside the count loaded for that type
        // throws.
        return vRuneNameList[rType][Index];
    }

    public void RuneCoolTimeStart(RuneItem runeObject) {
        // Only one countdown coroutine runs at a time. Later runes join the shared list, and the
        // running coroutine picks them up on its next frame.
        if (RuneCoroutineFlag == false) {
            RuneCoroutineFlag = true;
            vRuneCoolTimeList.Add(runeObject);
            StartCoroutine(RuneCoolTimeProcess());
        } else {
            vRuneCoolTimeList.Add(runeObject);
        }
    }
    /// <summary>
    /// Subtracts elapsed seconds from every pending rune, for example time spent away from the
    /// game. The fractional part is truncated.
    /// </summary>
    public void ComebackRuneCoolTimeSetting(float time) {
        for (int loop = vRuneCoolTimeList.Count - 1; loop >= 0; loop--) {
            vRuneCoolTimeList[loop].UpgradeCoolTime -= (long)(time);
        }
    }

    IEnumerator RuneCoolTimeProcess() {
        while (vRuneCoolTimeList.Count != 0) {
            for (int loop = vRuneCoolTimeList.Count - 1; loop >= 0; loop--) {
                // Fractional frame time builds up until it reaches a whole second. Whole seconds
                // then come off the long countdown and the remainder carries over, so 1.3s takes
                // off 1 and keeps 0.3.
                vRuneCoolTimeList[loop].UpgradeFloatCoolTime += Time.deltaTime;
                if (vRuneCoolTimeList[loop].UpgradeFloatCoolTime >= 1) {
                    vRuneCoolTimeList[loop].UpgradeCoolTime -= (long)vRuneCoolTimeList[loop].UpgradeFloatCoolTime;
                    vRuneCoolTimeList[loop].UpgradeFloatCoolTime -= (int)vRuneCoolTimeList[loop].UpgradeFloatCoolTime;
                }
                if (vRuneCoolTimeList[loop].UpgradeCoolTime <= 0) {
                    vRuneCoolTimeList[loop].bUpgradeFlag = false;
                    vRuneCoolTimeList[loop].UpgradeCoolTime = 0;
                    // Iterating backwards lets a finished rune be removed in the middle of the
                    // loop without skipping the next one.
                    vRuneCoolTimeList.Remove(vRuneCoolTimeList[loop]);
                }
            }

            yield return null;
        }

        // The flag is cleared only once the list is empty, so RuneCoolTimeStart starts a new
        // coroutine for the next rune.
        RuneCoroutineFlag = false;
        yield break;
    }

    public void RuneEquip(int RuneIndex) {
        // mRuneSelectWeaponIndex must point at an existing weapon and RuneIndex at an existing
        // rune, because neither lookup result is checked for null.
        UniversalObject item = GetInventoryItem(mRuneSelectWeaponIndex);
        RuneItem rItem = GetRuneInventoryItem(RuneIndex);
        long dpsData = 0;
        long resultData = 0;

        // DPS is sampled before and after the change only for weapons in use, so the change
        // display compares like with like.
        if (item.stat.mUseFlag == true) {
            dpsData = (item.eDungeonType < DungeonType.Max) ? mDungeonObjectList[item.eDungeonType].mLongDPS : 0;
        }
        // A weapon holds at most one rune, so any existing rune is unequipped first.
        if (item.vRuneSlot.Count > 0) {
            RuneItem UnEquipTemp = GetRuneInventoryItem(item.vRuneSlot[0].nUniqueIndex);
            UnEquipTemp.bUseFlag = false;
            UnEquipTemp.nUseItemIndex = 0;
            item.vRuneSlot.Clear();
        }
        rItem.bUseFlag = true;
        rItem.nUseItemIndex = item.UniversalIndex;
        // Resync puts the old rune back into the inventory list and takes the newly equipped one
        // out.
        SynchronizationRuneItem();
        item.vRuneSlot.Add(rItem);

        if (item.stat.mUseFlag == true) {
            if (item.eDungeonType < DungeonType.Max)
                mDungeonObjectList[item.eDungeonType].DungeonEquipInfoRefresh();
            resultData = (item.eDungeonType < DungeonType.Max) ? mDungeonObjectList[item.eDungeonType].mLongDPS : 0;

            if (dpsData != resultData && item.eDungeonType < DungeonType.Max)
                GM.ShowDPSChange((int)dpsData, (int)resultData, item.eDungeonType);
        }
    }

    public void RuneUnEquip() {
        UniversalObject item = GetInventoryItem(mRuneSelectWeaponIndex);
        // Precondition: the selected weapon must already have a rune in slot 0.
        RuneItem rItem = GetRuneInventoryItem(item.vRuneSlot[0].nUniqueIndex);
        long dpsData = 0;
        long resultData = 0;
        if (item.stat.mUseFlag == true) {
            dpsData = (item.eDungeonType < DungeonType.Max) ? mDungeonObjectList[item.eDungeonType].mLongDPS : 0;
        }
        rItem.bUseFlag = false;
        rItem.nUseItemIndex = 0;
        item.vRuneSlot.Clear();


        if (item.stat.mUseFlag == true) {
            if (item.eDungeonType < DungeonType.Max)
                mDungeonObjectList[item.eDungeonType].DungeonEquipInfoRefresh();
            resultData = (item.eDungeonType < DungeonType.Max) ? mDungeonObjectList[item.eDungeonType].mLongDPS : 0;

            if (dpsData != resultData && item.eDungeonType < DungeonType.Max)
                GM.ShowDPSChange((int)dpsData, (int)resultData, item.eDungeonType);
        }
        // Resync runs after the equip flag is cleared, so the rune reappears in the inventory
        // list.
        SynchronizationRuneItem();
    }


    #endregion

    #region 인벤토리 관련 함수
    /// <summary>
    /// Uses the same five-per-row capacity formula as isInventoryFullAndAdvice, but without showing
    /// any prompt.
    /// </summary>
    public bool isInventoryFull(int plus = 0) {
        return vInventoryItemList.Count + plus >= (sItemInventoryValue.Value + Common.DefaultInventoryCount) * 5;
    }

    public UniversalObject GetInventoryItem(int UniqueIndex) {
        for (int loop = 0; loop < vItemList.Count; loop++) {
            if (vItemList[loop].UniversalIndex == UniqueIndex) {
                return vItemList[loop];
            }
        }

        return null;
    }

    /// <summary>
    /// Equipping a weapon takes it off the inventory list only. Unequipping does not add it back.
    /// </summary>
    public void SetUseInventoryItem(int UniqueIndex, bool flag) {
        for (int loop = 0; loop < vItemList.Count; loop++) {
            if (vItemList[loop].UniversalIndex == UniqueIndex) {
                vItemList[loop].stat.mUseFlag = flag;
                if (flag) {
                    DeleteInventoryItem(UniqueIndex);
                }
                break;
            }
        }
    }

    public void DeleteAllItem() {
        vInventoryItemList.Clear();
        vItemList.Clear();

        // Resetting the counter lets later unique indices restart from 0. Per-group weapon
        // counters are zeroed as well.
        mUniqueItemIndex = 0;

        for (int i = 0; i < vWeaponUseInfo.Count; i++) {
            vWeaponUseInfo[i].nGetCount = 0;
            vWeaponUseInfo[i].nReinforceCount = 0;
            vWeaponUseInfo[i].nSellCount = 0;
        }

        GM.InventoryRefresh();
    }

    public void DeleteItem(int index) {
        // The weapon must be removed from the inventory list first, while the master-list lookup
        // can still find it.
        DeleteInventoryItem(index);

        vItemList.Remove(GetInventoryItem(index));
    }

    public void DeleteInventoryItem(int Index) {
        vInventoryItemList.Remove(GetInventoryItem(Index));
        GM.InventoryRefresh();
    }

    public void DissassembleItem(int itemIndex, AttributeType aType, int value) {
        int getStone = value;

        addAttributeGoods(AttributeGoodsType.Stone, aType, getStone);
        AddAchievementCount(AchievementType.ItemDisassamble, 1);
        AddGuideCount(GuideMissionType.ItemDisassamble, 0);
        addDailyMission(DailyMissionType.Disassamble, 1);
        DeleteItem(itemIndex);


        StringBuilder sb = new StringBuilder();
        switch (aType) {
            case AttributeType.Fire: {
                    sb.Append(string.Format(TextManager.instance.GetText("Coupon_FireAttStoneText"), getStone));
                    sb.Append("\n");
                }
                break;
            case AttributeType.Water: {
                    sb.Append(string.Format(TextManager.instance.GetText("Coupon_WaterAttStoneText"), getStone));
                    sb.Append("\n");
                }
                break;
            case AttributeType.Thunder: {
                    sb.Append(string.Format(TextManager.instance.GetText("Coupon_ThunderAttStoneText"), getStone));
                    sb.Append("\n");
                }
                break;
            case AttributeType.Earth: {
                    sb.Append(string.Format(TextManager.instance.GetText("Coupon_EarthAttStoneText"), getStone));
                    sb.Append("\n");
                }
                break;
            case AttributeType.Dark: {
                    sb.Append(string.Format(TextManager.instance.GetText("Coupon_DarkAttStoneText"), getStone));
                    sb.Append("\n");
                }
                break;
            case AttributeType.Light: {
                    sb.Append(string.Format(TextManager.instance.GetText("Coupon_LightAttStoneText"), getStone));
                    sb.Append("\n");
                }
                break;
            case AttributeType.Neutral: {
                    sb.Append(string.Format(TextManager.instance.GetText("Coupon_NeutralAttStoneText"), getStone));
                    sb.Append("\n");
                }
                break;
            default: { }
                break;
        }

        sb.Append(TextManager.instance.GetText("Common_Got"));
        PopupManager.instance.CreateTextPopup(sb.ToString(), true, PopupAddType.Overlap);
    }

    //분해할 무기가 획득한지 얼마 없어서 레벨도 낮고 강화도 되지 않은 경우, 겹치는 장비가 없을경우 분해버튼 띄어주기
    public bool GetIsUniqueItem(int itemIndex, bool isSell) {
        // Both branches look up itemIndex without a null check, so it must refer to an existing
        // weapon.
        if (isSell) {
            UniversalObject item = GetInventoryItem(itemIndex);
            int grade = item.stat.sGrade.Value;

            for (int loop = vItemList.Count - 1; loop >= 0; loop--) {
                if (vItemList[loop].stat.mUseFlag == false && vItemList[loop].stat.mLock == false && vItemList[loop].stat.sGrade.Value == grade && mWeaponData.GetWeaponInfo(vItemList[loop].ItemInfoIndex).mSellFlag == true) {
                    if (vItemList[loop].stat.sReinforcement.Value >= 1 || vItemList[loop].stat.sLevel.Value > 1 || grade >= (int)Grade.EPIC) {
                        return true;
                    }
                }
            }
        } else {
            UniversalObject item = GetInventoryItem(itemIndex);
            int grade = item.stat.sGrade.Value;

            for (int loop = vItemList.Count - 1; loop >= 0; loop--) {
                if (vItemList[loop].stat.mUseFlag == false && vItemList[loop].stat.mLock == false && vItemList[loop].stat.sGrade.Value == grade && mWeaponData.GetWeaponInfo(vItemList[loop].ItemInfoIndex).mDisassembleFlag == true) {
                    if (vItemList[loop].stat.sReinforcement.Value >= 1 || vItemList[loop].stat.sLevel.Value > 1 || grade >= (int)Grade.EPIC) {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    public void DissassembleAllItem(int itemIndex, int acc = 1) {
        HDSound.SoundManager.instance.SoundPlay(eSound.Disassamble, 1.0f);
        UniversalObject item = GetInventoryItem(itemIndex);

        int grade = item.stat.sGrade.Value;
        int[] testCount = new int[(int)AttributeType.Max];
        for (int loop = vItemList.Count - 1; loop >= 0; loop--) {
            if (vItemList[loop].stat.mUseFlag == false && vItemList[loop].stat.mLock == false && vItemList[loop].stat.sGrade.Value == grade && mWeaponData.GetWeaponInfo(vItemList[loop].ItemInfoIndex).mDisassembleFlag == true) {

                // Random.Range with ints excludes the upper bound, hence the + 1 so that the
                // maximum can be rolled. The result is then scaled by acc.
                int test = UnityEngine.Random.Range(vItemList[loop].stat.sAttributeStoneMin.Value, vItemList[loop].stat.sAttributeStoneMax.Value + 1);
                test *= acc;
                
                addAttributeGoods(AttributeGoodsType.Stone, vItemList[loop].stat.mAttributeType, test);
                AddAchievementCount(AchievementType.ItemDisassamble, 1);
                addDailyMission(DailyMissionType.Disassamble, 1);
                AddGuideCount(GuideMissionType.ItemDisassamble, 0);

                // Totals are kept per attribute so the summary shows one line for each stone type
                // gained.
                testCount[(int)vItemList[loop].stat.mAttributeType] += test;
                DeleteInventoryItem(vItemList[loop].UniversalIndex);
                // Again the weapon is removed from the inventory list first while the lookup can
                // still find it. The backward loop keeps removal safe.
                vItemList.Remove(vItemList[loop]);
            }
        }

        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < (int)AttributeType.Max; i++) {
            if (testCount[i] != 0) {
                switch (i) {
                    case (int)AttributeType.Fire: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_FireAttStoneText"), testCount[i]));
                            sb.Append("\n");
                        }
                        break;
                    case (int)AttributeType.Water: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_WaterAttStoneText"), testCount[i]));
                            sb.Append("\n");
                        }
                        break;
                    case (int)AttributeType.Thunder: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_ThunderAttStoneText"), testCount[i]));
                            sb.Append("\n");
                        }
                        break;
                    case (int)AttributeType.Earth: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_EarthAttStoneText"), testCount[i]));
                            sb.Append("\n");
                        }
                        break;
                    case (int)AttributeType.Dark: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_DarkAttStoneText"), testCount[i]));
                            sb.Append("\n");
                        }
                        break;
                    case (int)AttributeType.Light: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_LightAttStoneText"), testCount[i]));
                            sb.Append("\n");
                        }
                        break;
                    case (int)AttributeType.Neutral: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_NeutralAttStoneText"), testCount[i]));
                            sb.Append("\n");
                        }
                        break;
                    default: { }
                        break;
                }
            }
        }

        sb.Append(TextManager.instance.GetText("Common_Got"));
        PopupManager.instance.CreateTextPopup(sb.ToString(), true, PopupAddType.Overlap);
    }

    //무기 전체 판매시 얻을수 있는 돈
    public int GetSellAllGetGold(int itemIndex, int acc = 1) {
        int allGetGold = 0;
        UniversalObject item = GetInventoryItem(itemIndex);

        int grade = item.stat.sGrade.Value;
        for (int loop = vItemList.Count - 1; loop >= 0; loop--) {
            if (vItemList[loop].stat.mUseFlag == false && vItemList[loop].stat.mLock == false && vItemList[loop].stat.sGrade.Value == grade && mWeaponData.GetWeaponInfo(vItemList[loop].ItemInfoIndex).mSellFlag == true) {
                int getGold = vItemList[loop].stat.sSellCost.Value;
                // Building bonuses are per attribute (offset from Fire) and per grade (offset from
                // Common, grade 1 maps to Common). Both are stored as fractions and scaled here.
                float percent = instance.GetBuildingAbilityValue((VillageAbilityType)(VillageAbilityType.ItemSellCostPercent_Fire + (int)vItemList[loop].stat.mAttributeType)) * 100.0f;
                // This preview truncates the grade bonus to an int while SellAllItem does not, so
                // the preview can fall below the gold actually paid.
                percent += (int)(instance.GetBuildingAbilityValue((VillageAbilityType)(VillageAbilityType.ItemSellCostPercent_Common + (vItemList[loop].stat.sGrade.Value - 1))) * 100.0f);

                vItemList[loop].SkillAbilityRefresh();
                if (vItemList[loop].vSkillAbilityValue[SkillType.Passive_SellCostUp].mSingle != 0 || vItemList[loop].vSkillAbilityValue[SkillType.Passive_SellCostUp].mMulti != 0) {
                    percent += vItemList[loop].vSkillAbilityValue[SkillType.Passive_SellCostUp].mSingle + vItemList[loop].vSkillAbilityValue[SkillType.Passive_SellCostUp].mMulti;
                }
                // percent is scaled so that 0.0001 * percent is the bonus fraction. A cost of 1000
                // with percent 500 adds ceil(50) = 50 gold.
                getGold += Mathf.CeilToInt(getGold * 0.0001f * percent);
                allGetGold += getGold;
            }
        }

        return allGetGold;
    }

    public void SellAllItem(int itemIndex, int acc = 1) {
        UniversalObject item = GetInventoryItem(itemIndex);
        int grade = item.stat.sGrade.Value;
        HDSound.SoundManager.instance.SoundPlay(eSound.Sell, 1.0f);
        int allGetGold = 0;
        for (int loop = vItemList.Count - 1; loop >= 0; loop--) {
            if (vItemList[loop].stat.mUseFlag == false && vItemList[loop].stat.mLock == false && vItemList[loop].stat.sGrade.Value == grade && mWeaponData.GetWeaponInfo(vItemList[loop].ItemInfoIndex).mSellFlag == true) {

                int getGold = vItemList[loop].stat.sSellCost.Value;
                float percent = instance.GetBuildingAbilityValue((VillageAbilityType)(VillageAbilityType.ItemSellCostPercent_Fire + (int)vItemList[loop].stat.mAttributeType)) * 100.0f;
                percent += instance.GetBuildingAbilityValue((VillageAbilityType)(VillageAbilityType.ItemSellCostPercent_Common + (vItemList[loop].stat.sGrade.Value - 1))) * 100.0f;

                vItemList[loop].SkillAbilityRefresh();
                if (vItemList[loop].vSkillAbilityValue[SkillType.Passive_SellCostUp].mSingle != 0 || vItemList[loop].vSkillAbilityValue[SkillType.Passive_SellCostUp].mMulti != 0) {
                    percent += vItemList[loop].vSkillAbilityValue[SkillType.Passive_SellCostUp].mSingle + vItemList[loop].vSkillAbilityValue[SkillType.Passive_SellCostUp].mMulti;
                }
                getGold += Mathf.CeilToInt(getGold * 0.0001f * percent);

                // mGroup indexes vWeaponUseInfo, so every weapon group must have an entry there.
                vWeaponUseInfo[mWeaponData.GetWeaponInfo(vItemList[loop].ItemInfoIndex).mGroup].nSellCount++;
                // Market experience grows with each weapon's boosted sell price, not with the
                // number of weapons sold.
                BuidingExpUp(BuildingType.Market, Common.WeaponSellPerExp * getGold);
                AddAchievementCount(AchievementType.ItemSell, 1);
                AddGuideCount(GuideMissionType.ItemSell, 0);
                addDailyMission(DailyMissionType.Sell, 1);
                addGold(getGold);
                allGetGold += getGold;
                DeleteInventoryItem(vItemList[loop].UniversalIndex);
                vItemList.Remove(vItemList[loop]);
            }
        }
        PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("SellAllGetGoldText"), allGetGold), true, PopupAddType.Overlap);
    }

    public void LevelUpItem(int UniqueIndex) {
        UniversalObject data = GetInventoryItem(UniqueIndex);

        data.stat.sLevel.Value++;
        // Forge experience uses the experience requirement of the level just completed, read
        // before sExpMax is replaced.
        BuidingExpUp(BuildingType.ForgeHouse, data.stat.sExpMax.Value * Common.WeaponLevelUpPerExp);

        // The grade is 1-based while the level table is 0-based by Grade, hence the - 1.
        data.stat.sExpMax.Value = mWeaponeLevelData.GetWeaponInfo((Grade)(data.stat.sGrade.Value - 1), data.stat.sLevel.Value).mExp;

        AddGuideCount(GuideMissionType.ItemLevelUp, 0);
        data.AttackRefresh();
    }

    #endregion
}
