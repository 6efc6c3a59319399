using System.Linq;
using DormeBex;
using HDDefine;
using Xunit;

public class InventoryTests
{
    static bool Toasted(string textKey)
    {
        return PopupManager.instance.ToastPopups.Storage.Any(t => t.gameObject.activeSelf && t.TextLabel.text == HDTextLanguage.TextManager.instance.GetText(textKey));
    }

    // Taps the weapon in the open inventory's grid, which opens its item popup.
    static InventoryItemPopup TapInInventory(Game game, int weapon)
    {
        game.GM.vInventoryCell.SelectMany(c => c.EquipmentObjects).First(o => o.mObjectIndex == weapon).ClickItem();
        return PopupManager.instance.GetPopup<InventoryItemPopup>(PopupType.InventoryItemPopup);
    }

    [Fact]
    public void WeaponsMoveBetweenInventoryAndDungeonSlotsAndSortAndLock()
    {
        using (Game game = new Game())
        {
            int[] slots = game.Dungeon.mDungeonData.mUseEquipIndex;
            int low = game.DM.BuyItemSelect(30);                      // grade 3
            int high = game.DM.BuyItemSelect(45);                     // grade 4
            game.Dungeon.mDungeonData.mOpenEquipFlag[1] = true;
            game.GM.ClickInventoryTab();

            game.GM.ClickGradeSort();                                  // highest grade first, then the other way
            Assert.Equal(high, game.DM.vInventoryItemList.First().UniversalIndex);
            Assert.Equal(high, game.GM.vInventoryCell[0].EquipmentObjects[0].mObjectIndex);
            game.GM.ClickGradeSort();
            Assert.Equal(high, game.DM.vInventoryItemList.Last().UniversalIndex);

            // Equip into the second slot: the weapon leaves the inventory for the slot.
            TapInInventory(game, high).ClickUse();
            game.GM.ClickSelectUseInven2();
            game.Run(0.5f);
            Assert.Equal(high, slots[1]);
            Assert.DoesNotContain(game.DM.vInventoryItemList, u => u.UniversalIndex == high);
            Assert.Same(game.DM.GetInventoryItem(high), game.Dungeon.mDungeonEquipObjects[1].mUO);

            // Equipping another into the same slot sends the first one back.
            TapInInventory(game, low).ClickUse();
            game.GM.ClickSelectUseInven2();
            Assert.Equal(low, slots[1]);
            Assert.Contains(game.DM.vInventoryItemList, u => u.UniversalIndex == high);
            Assert.False(game.DM.GetInventoryItem(high).stat.mUseFlag);
            Assert.True(game.DM.GetInventoryItem(low).stat.mUseFlag);

            // Unequip from the slot.
            game.Run(0.5f);
            game.GM.UseInventObjects[1].ClickSelectUseInven2();
            PopupManager.instance.GetPopup<InventoryItemPopup>(PopupType.InventoryItemPopup).ClickUse();
            Assert.Equal(-1, slots[1]);
            Assert.Contains(game.DM.vInventoryItemList, u => u.UniversalIndex == low);
            Assert.False(game.DM.GetInventoryItem(low).stat.mUseFlag);

            // A locked weapon can't be sold.
            game.Run(0.5f);
            InventoryItemPopup popup = TapInInventory(game, low);
            popup.ClickLock();
            Assert.True(game.DM.GetInventoryItem(low).stat.mLock);
            popup.ClickSell();
            Assert.True(Toasted("ItemLockMentText"));
            Assert.False(PopupManager.instance.IsOpened(PopupType.SellPopup));
            popup.ClickLock();
            Assert.False(game.DM.GetInventoryItem(low).stat.mLock);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void FullInventoryAsksToBuyRoomAndBuyingAddsARow()
    {
        using (Game game = new Game())
        {
            while (!game.DM.isInventoryFull())
                game.DM.BuyItemSelect(0);
            int rows = game.DM.sItemInventoryValue.Value;
            int rowCost = game.DM.mItemStoreData.GetDataToProduct(9).nCost;   // each row bought raises the price by one more
            int price = rowCost * (rows + 1);
            game.DM.sCash.Value = 0;

            // The tab sorts by level, highest first; the bought weapons are all level 1, so higher DPS goes first.
            game.GM.ClickInventoryTab();
            var keys = game.DM.vInventoryItemList.Select(u => (u.stat.sLevel.Value, u.stat.sDPS.Value)).ToList();
            Assert.Equal(keys.OrderByDescending(k => k.Item1).ThenByDescending(k => k.Item2), keys);

            // The equipped weapon can't come back into a full inventory.
            game.GM.UseInventObjects[0].ClickSelectUseInven1();
            PopupManager.instance.GetPopup<InventoryItemPopup>(PopupType.InventoryItemPopup).ClickUse();
            Assert.True(Toasted("InventoryIsFullText"));
            Assert.NotEqual(-1, game.Dungeon.mDungeonData.mUseEquipIndex[0]);
            PopupManager.instance.GetPopup<InventoryItemPopup>(PopupType.InventoryItemPopup).ClickClosePopup();
            game.Run(1f);

            // A gamble in the shop asks to buy room first; without magic stones the shop is offered.
            game.GM.ClickShop();
            ShopPopup shop = PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup);
            shop.ClickGamble1();
            SelectPopup ask = PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup);
            Assert.Equal(HDTextLanguage.TextManager.instance.GetText("InventoryExtendTitleText"), ask.SelectTitleLabel.text);
            ask.ClickYesButton();
            Assert.Equal(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), ask.SelectTitleLabel.text);
            Assert.Equal(rows, game.DM.sItemInventoryValue.Value);
            ask.ClickNoButton();
            game.Run(1f);

            game.DM.sCash.Value = price;
            shop.ClickGamble1();
            PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).ClickYesButton();
            Assert.Equal(rows + 1, game.DM.sItemInventoryValue.Value);
            Assert.Equal(0, game.DM.sCash.Value);
            Assert.False(game.DM.isInventoryFull());
            game.Run(1f);

            // The inventory's own expand button buys the next row at the next price.
            game.DM.sCash.Value = rowCost * (rows + 2);
            game.GM.PlusInventory();
            PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).ClickYesButton();
            Assert.Equal(rows + 2, game.DM.sItemInventoryValue.Value);
            Assert.Equal(0, game.DM.sCash.Value);
            Assert.Equal(string.Format(Common.InvenUseFormat, game.DM.vInventoryItemList.Count, (rows + 2 + Common.DefaultInventoryCount) * 5), game.GM.InventoryUseLabel.text);
            Assert.Equal("", game.Thrown());
        }
    }
}
