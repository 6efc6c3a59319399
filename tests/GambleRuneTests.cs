using System.Linq;
using DormeBex;
using HDDefine;
using Xunit;

public class GambleRuneTests
{
    static ShopPopup OpenShopGambleTab(Game game)
    {
        game.GM.ClickShop();
        ShopPopup shop = PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup);
        shop.ClickGamble();
        return shop;
    }

    static string LastBehavior(Game game)
    {
        return game.Server.ReceivedAt("/profiles/action").Last(r => r.Method == "GET").QueryValue("behavior");
    }

    [Fact]
    public void ArtifactGambleOneAndTenWithTheirRepeatsPayStonesGrantWeaponsAndTellTheServer()
    {
        using (Game game = new Game())
        {
            ShopPopup shop = OpenShopGambleTab(game);
            game.DM.sCash.Value = 100000;
            game.DM.sItemInventoryValue.Value = 10;
            int items = game.DM.vItemList.Count;

            shop.ClickGamble2();
            Assert.True(game.RunUntil(() => game.DM.vItemList.Count == items + 1, 10f), "the single gamble granted nothing");
            Assert.Equal(100000 - game.DM.GambleBestCost.Value, game.DM.sCash.Value);
            Assert.Equal("Gamble3", LastBehavior(game));

            // The result popup reveals the weapon and offers one more at the discount.
            ArtifactGamblePopup single = PopupManager.instance.GetPopup<ArtifactGamblePopup>(PopupType.GamblePopup);
            game.Run(1f);
            single.ClickTouchButton();
            game.Run(1f);
            Assert.True(single.MoreBuyButton.activeSelf);
            int cash = game.DM.sCash.Value;
            single.ClickMoreButton();
            Assert.True(game.RunUntil(() => game.DM.vItemList.Count == items + 2, 10f), "the repeat gamble granted nothing");
            Assert.Equal(cash - UnityEngine.Mathf.RoundToInt(game.DM.GambleBestCost.Value * game.DM.BestGambleDiscount.Value), game.DM.sCash.Value);
            Assert.Equal("Gamble3More", LastBehavior(game));

            cash = game.DM.sCash.Value;
            shop.ClickGamble3();
            Assert.True(game.RunUntil(() => game.DM.vItemList.Count == items + 12, 10f), "the ten gamble granted nothing");
            Assert.Equal(cash - game.DM.GambleBestX10Cost.Value, game.DM.sCash.Value);
            cash = game.DM.sCash.Value;
            Assert.Equal("GambleX10", LastBehavior(game));

            // The package popup shows the ten; opening them all offers ten more at the discount.
            ArtifactGamblePackagePopup package = PopupManager.instance.GetPopup<ArtifactGamblePackagePopup>(PopupType.GamblePackagePopup);
            game.Run(1f);
            // Closing one opened box's item info lights no frame on a box still shut.
            int shut = Enumerable.Range(1, 9).First(i => game.DM.mGamble10UOList[i].stat.sGrade.Value > 4);
            package.mAGOs[0].ClickTouchButton();
            game.Run(1f);
            package.mAGOs[0].ClickItemInfo();
            game.Run(1f);
            PopupManager.instance.GetPopup<CombinationResultPopup>(PopupType.CombinationResultPopup).ClickClose();
            game.Run(1f);
            Assert.False(package.mAGOs[shut].SSRectEffect[0].gameObject.activeSelf);
            package.ClickOkButton();
            Assert.Equal(10, package.CompleteCount);
            Assert.True(package.MoreBuyButton.activeSelf);
            package.ClickMoreBuyButton();
            Assert.True(game.RunUntil(() => game.DM.vItemList.Count == items + 22, 10f), "the package repeat granted nothing");
            Assert.Equal(cash - UnityEngine.Mathf.RoundToInt(game.DM.GambleBestX10Cost.Value * game.DM.BestGambleDiscount.Value), game.DM.sCash.Value);
            Assert.Equal("GambleX10More", LastBehavior(game));
            string thrown = game.Thrown();
            Assert.True(thrown == "", thrown);
        }
    }

    [Fact]
    public void RunesAreDrawnListedCombinedAndEquippedIntoTheWeaponSlot()
    {
        using (Game game = new Game())
        {
            DataManager dm = game.DM;
            dm.sCash.Value = 1000;
            dm.sGold.Value = 100000;
            int runes = dm.vRuneItemList.Count;

            // Gamble: the normal draw is local, the best one is confirmed by the server.
            ShopPopup shop = OpenShopGambleTab(game);
            shop.ClickRuneGamble1();
            Assert.Equal(runes + 1, dm.vRuneItemList.Count);
            Assert.Equal(1000 - dm.sRuneGambleNormalCost.Value, dm.sCash.Value);
            shop.ClickRuneGamble2();
            Assert.True(game.RunUntil(() => dm.vRuneItemList.Count == runes + 2, 10f), "the best rune draw granted nothing");
            Assert.Equal(1000 - dm.sRuneGambleNormalCost.Value - dm.sRuneGambleBestCost.Value, dm.sCash.Value);
            Assert.Equal("Rune2", LastBehavior(game));

            // Inventory lists them, with two runes of the first level more.
            HDStruct.RuneItem basic = dm.BuyRuneItem(0);
            dm.AddRuneItem(basic);
            dm.AddRuneItem(dm.BuyRuneItem(0));
            game.GM.clickRuneInventory();
            RuneInventoryPopup inventory = PopupManager.instance.GetPopup<RuneInventoryPopup>(PopupType.RuneInventoryPopup);
            Assert.Equal(dm.vRuneInventoryItemList[0].nUniqueIndex, inventory.vCellList[0].RuneObjects[0].mRuneIndex);

            // Combine two runes of the same level from the info popup.
            int at = dm.vRuneInventoryItemList.IndexOf(basic);
            inventory.vCellList[at / 5].RuneObjects[at % 5].ClickItem();
            RuneInfoPopup info = PopupManager.instance.GetPopup<RuneInfoPopup>(PopupType.RuneInfoPopup);
            Assert.Same(basic, info.mRuneItem);
            info.ClickMix();
            RuneCombinationPopup mix = PopupManager.instance.GetPopup<RuneCombinationPopup>(PopupType.RuneCombinationPopup);
            mix.vCellList[0].RuneObjects[0].ClickItem();
            long gold = dm.sGold.Value;
            int count = dm.vRuneItemList.Count;
            mix.ClickMix();
            Assert.Equal(gold - dm.mRuneData.GetData(basic.nRuneIndex).nMixCost.Value, dm.sGold.Value);
            Assert.Equal(count - 1, dm.vRuneItemList.Count);
            Assert.DoesNotContain(basic, dm.vRuneItemList);
            Assert.Equal(1, dm.vRuneItemList.Last().nRuneReinforce.Value);
            Assert.True(dm.vRuneItemList.Last().bUpgradeFlag);

            // Equip a rune into the fighting weapon's slot, then take it out again.
            int weaponIndex = game.Dungeon.mDungeonData.mUseEquipIndex[0];
            UniversalObject weapon = dm.GetInventoryItem(weaponIndex);
            RuneUsePopup use = PopupManager.instance.CreatePopup<RuneUsePopup>(PopupType.RuneUsePopup);
            use.Setting(weaponIndex);
            use.vCellList[0].RuneObjects[0].ClickItem();
            HDStruct.RuneItem rune = PopupManager.instance.GetPopup<RuneInfoPopup>(PopupType.RuneInfoPopup).mRuneItem;
            PopupManager.instance.GetPopup<RuneInfoPopup>(PopupType.RuneInfoPopup).ClickUse();
            gold = dm.sGold.Value;
            PopupManager.instance.GetPopup<RuneEquipPopup>(PopupType.RuneEquipPopup).ClickEquip();
            Assert.Equal(gold - dm.mRuneData.GetData(rune.eRuneType, rune.nRuneReinforce.Value).nUseCost, dm.sGold.Value);
            Assert.Same(rune, weapon.vRuneSlot.Single());
            Assert.DoesNotContain(rune, dm.vRuneInventoryItemList);

            use.ClickUnUseButton();
            Assert.Empty(weapon.vRuneSlot);
            Assert.Contains(rune, dm.vRuneInventoryItemList);
            string thrown = game.Thrown();
            Assert.True(thrown == "", thrown);
        }
    }

    [Fact]
    public void GamblesWithoutEnoughStonesAreRefusedAndTheTenDrawNeedsRoomForTen()
    {
        using (Game game = new Game())
        {
            DataManager dm = game.DM;
            ShopPopup shop = OpenShopGambleTab(game);
            dm.sCash.Value = 20;
            int items = dm.vItemList.Count;
            int runes = dm.vRuneItemList.Count;
            int asked = game.Server.ReceivedAt("/profiles/action").Count;

            shop.ClickGamble1();
            shop.ClickGamble2();
            shop.ClickGamble3();
            shop.ClickRuneGamble1();
            shop.ClickRuneGamble2();
            game.Run(1f);
            Assert.Equal(20, dm.sCash.Value);
            Assert.Equal(items, dm.vItemList.Count);
            Assert.Equal(runes, dm.vRuneItemList.Count);
            Assert.Equal(asked, game.Server.ReceivedAt("/profiles/action").Count);
            Assert.NotNull(PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup));

            // With room for fewer than ten, the ten-draw offers more room and spends nothing.
            PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
            dm.sCash.Value = 10000;
            while (dm.vInventoryItemList.Count < Common.DefaultInventoryCount * 5 - 9)
                dm.BuyItem(ItemGambleType.Normal, Grade.Star1);
            items = dm.vItemList.Count;
            shop.ClickGamble3();
            game.Run(1f);
            Assert.Equal(10000, dm.sCash.Value);
            Assert.Equal(items, dm.vItemList.Count);
            Assert.Equal(asked, game.Server.ReceivedAt("/profiles/action").Count);
            Assert.NotNull(PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup));
            string thrown = game.Thrown();
            Assert.True(thrown == "", thrown);
        }
    }

    [Fact]
    public void RuneEquipWithoutGoldAndLockedRunesAreRefusedAndSellingPaysGold()
    {
        using (Game game = new Game())
        {
            DataManager dm = game.DM;
            dm.sGold.Value = 0;
            HDStruct.RuneItem rune = dm.BuyRuneItem(0);
            dm.AddRuneItem(rune);
            dm.AddRuneItem(dm.BuyRuneItem(0));
            int weaponIndex = game.Dungeon.mDungeonData.mUseEquipIndex[0];
            UniversalObject weapon = dm.GetInventoryItem(weaponIndex);

            // Equipping costs gold; without it the rune stays in the inventory.
            PopupManager.instance.CreatePopup<RuneUsePopup>(PopupType.RuneUsePopup).Setting(weaponIndex);
            RuneInfoPopup info = PopupManager.instance.CreatePopup<RuneInfoPopup>(PopupType.RuneInfoPopup);
            info.Setting(rune.nUniqueIndex, true);
            info.ClickUse();
            PopupManager.instance.GetPopup<RuneEquipPopup>(PopupType.RuneEquipPopup).ClickEquip();
            Assert.Empty(weapon.vRuneSlot);
            Assert.Contains(rune, dm.vRuneInventoryItemList);
            Assert.Equal(0, dm.sGold.Value);
            PopupManager.instance.GetPopup<RuneEquipPopup>(PopupType.RuneEquipPopup).ClosePopup();

            // Combining costs gold too.
            info.ClickMix();
            RuneCombinationPopup mix = PopupManager.instance.GetPopup<RuneCombinationPopup>(PopupType.RuneCombinationPopup);
            mix.vCellList[0].RuneObjects[0].ClickItem();
            Assert.Equal(string.Format(Common.numberFormat, dm.mRuneData.GetData(rune.nRuneIndex).nMixCost.Value), mix.NeedGoldLabel.text);
            mix.ClickMix();
            Assert.Equal(2, dm.vRuneItemList.Count);
            mix.ClickClosePopup();
            game.Run(1f);

            // A locked rune is neither combined nor sold.
            info = PopupManager.instance.CreatePopup<RuneInfoPopup>(PopupType.RuneInfoPopup);
            info.Setting(rune.nUniqueIndex, false);
            info.ClickLock();
            info.ClickMix();
            info.ClickSell();
            Assert.Null(PopupManager.instance.GetPopup<RuneCombinationPopup>(PopupType.RuneCombinationPopup));
            Assert.Null(PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup));

            // Unlocked, the sale asks first and pays the sheet's price.
            info.ClickLock();
            info.ClickSell();
            PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).ClickYesButton();
            Assert.Equal(dm.mRuneData.GetData(rune.nRuneIndex).nSellCost.Value, dm.sGold.Value);
            Assert.DoesNotContain(rune, dm.vRuneItemList);
            string thrown = game.Thrown();
            Assert.True(thrown == "", thrown);
        }
    }

    [Fact]
    public void CombiningRunesOfLevelSixOrMoreWaitsForTheServer()
    {
        using (Game game = new Game())
        {
            DataManager dm = game.DM;
            dm.sGold.Value = 100000;
            HDStruct.RuneItem basic = dm.BuyRuneItem(5);
            dm.AddRuneItem(basic);
            dm.AddRuneItem(dm.BuyRuneItem(5));

            RuneInfoPopup info = PopupManager.instance.CreatePopup<RuneInfoPopup>(PopupType.RuneInfoPopup);
            info.Setting(basic.nUniqueIndex, false);
            info.ClickMix();
            RuneCombinationPopup mix = PopupManager.instance.GetPopup<RuneCombinationPopup>(PopupType.RuneCombinationPopup);
            mix.vCellList[0].RuneObjects[0].ClickItem();
            mix.ClickMix();
            Assert.Equal(2, dm.vRuneItemList.Count);
            Assert.Equal(100000, dm.sGold.Value);

            Assert.True(game.RunUntil(() => dm.vRuneItemList.Count == 1, 10f), "the server-confirmed combination did not finish");
            Assert.Equal("RuneMix", LastBehavior(game));
            Assert.Equal(100000 - dm.mRuneData.GetData(basic.nRuneIndex).nMixCost.Value, dm.sGold.Value);
            Assert.Equal(6, dm.vRuneItemList.Single().nRuneReinforce.Value);
            string thrown = game.Thrown();
            Assert.True(thrown == "", thrown);
        }
    }
}
