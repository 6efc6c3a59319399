using System.Linq;
using DormeBex;
using HDDefine;
using Xunit;

/// <summary>
/// Item auto-management — time bought, rules chosen, dropped weapons sold or broken down
/// by them while the time lasts.
/// </summary>
public class ItemManageTests
{
    /// <summary>
    /// This counts a handled drop once, whether it was sold or broken down.
    /// </summary>
    static int Handled(Game game)
    {
        return game.DM.vAchievementList[AchievementType.ItemSell].nNowCompleteCount
            + game.DM.vAchievementList[AchievementType.ItemDisassamble].nNowCompleteCount;
    }

    [Fact]
    public void BoughtTimeLetsChosenRulesSellOrBreakDownDrops()
    {
        using (Game game = new Game())
        {
            // With zero time, a short run turns auto-management off.
            game.DM.ItemManageRemainingLongTime.Value = 0;
            game.Run(0.1f);
            Assert.False(game.DM.ItemManageUseFlag);
            // This is exactly the price, so the purchase leaves 0.
            game.DM.sMagicPowderPoint.Value = Common.ItemManageTimeBuyMagicPowder;

            game.GM.ClickAutoDisassamble();
            ItemManagePopup manage = PopupManager.instance.GetPopup<ItemManagePopup>(PopupType.ItemManagePopup);
            // No time yet: a rule cannot be chosen.
            manage.ClickSellUse1();
            Assert.Equal(0, game.DM.ItemManageStar1Flag.Value);

            manage.ClickBuyTime();
            ItemManageTimeBuyPopup buy = PopupManager.instance.GetPopup<ItemManageTimeBuyPopup>(PopupType.ItemManageTimeBuyPopup);
            buy.ClickBuyItemFromMagicPowder();
            PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).ClickYesButton();
            Assert.Equal(0, game.DM.sMagicPowderPoint.Value);
            Assert.Equal(Common.ItemManageTime1, game.DM.ItemManageRemainingLongTime.Value);
            Assert.True(game.DM.ItemManageUseFlag);

            // Magic stones buy more on top; too few of them offer the shop instead.
            game.DM.sCash.Value = Common.ItemManageTimeBuyMagicStone - 1;
            buy.ClickBuyItemFromMagicStone();
            Assert.Equal("MagicStoneLackTitleText", PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).SelectTitleLabel.text);
            PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
            game.DM.sCash.Value = Common.ItemManageTimeBuyMagicStone;
            buy.ClickBuyItemFromMagicStone();
            PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).ClickYesButton();
            Assert.Equal(0, game.DM.sCash.Value);
            // Bought times add up.
            long time = Common.ItemManageTime1 + Common.ItemManageTime2;
            Assert.Equal(time, game.DM.ItemManageRemainingLongTime.Value);

            // A flag value of 1 sells and 2 breaks down, as EachRuleTakesOnlyItsKindOfWeapon
            // shows.
            manage.ClickSellUse1();
            manage.ClickDisassambleUse2();
            manage.ClickGoldSwordSell1();
            manage.ClickGoldSwordSell2();
            manage.ClickAttributeDisassamble1();
            manage.ClickAttributeDisassamble2();
            Assert.Equal(1, game.DM.ItemManageStar1Flag.Value);
            Assert.Equal(2, game.DM.ItemManageStar2Flag.Value);

            // Floor 1 drops only one- and two-star weapons, so each is handled and none is kept.
            int items = game.DM.vItemList.Count, handled = Handled(game);
            // Ten drops are made and every one must be handled.
            for (int i = 0; i < 10; i++)
                game.DM.BossDropItem(DungeonType.NormalDungeon1, 1, game.Dungeon.mGetItemObject);
            Assert.Equal(items, game.DM.vItemList.Count);
            Assert.Equal(handled + 10, Handled(game));

            // The time runs down while rules are on.
            game.Run(2.1f);
            // Remaining time counts down by whole seconds, so 2.1 seconds can take off two or
            // three depending on tick alignment.
            Assert.InRange(game.DM.ItemManageRemainingLongTime.Value, time - 3, time - 2);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void WhenTheTimeRunsOutRulesAreClearedAndDropsAreKept()
    {
        using (Game game = new Game())
        {
            // Two seconds left and a three-second run must reach zero, turn the flag off and clear
            // the rules.
            game.DM.ItemManageUseFlag = true;
            game.DM.ItemManageRemainingLongTime.Value = 2;
            game.DM.ItemManageStar1Flag.Value = 1;
            game.Run(3f);
            Assert.False(game.DM.ItemManageUseFlag);
            Assert.Equal(0, game.DM.ItemManageRemainingLongTime.Value);
            Assert.Equal(0, game.DM.ItemManageStar1Flag.Value);

            // The two- and three-star special rules use up time as well.
            game.DM.ItemManageUseFlag = true;
            game.DM.ItemManageRemainingLongTime.Value = 2;
            game.DM.ItemManageGoldSword2Flag.Value = 1;
            game.DM.ItemManageAttribute2Flag.Value = 1;
            game.Run(3f);
            Assert.False(game.DM.ItemManageUseFlag);
            Assert.False(game.DM.isItemAutoUse());
            int items = game.DM.vItemList.Count, handled = Handled(game);
            // With the rules cleared, the drop is kept and not handled.
            game.DM.BossDropItem(DungeonType.NormalDungeon1, 1, game.Dungeon.mGetItemObject);
            Assert.Equal(items + 1, game.DM.vItemList.Count);
            Assert.Equal(handled, Handled(game));
        }
    }

    [Fact]
    public void EachRuleTakesOnlyItsKindOfWeapon()
    {
        using (Game game = new Game())
        {
            game.DM.ItemManageUseFlag = true;
            game.DM.ItemManageRemainingLongTime.Value = 100;
            // The gold and attribute rules are off, and the one-star rule is set to break down.
            game.DM.ItemManageGoldSwordFlag.Value = 0;
            game.DM.ItemManageAttributeFlag.Value = 0;
            game.DM.ItemManageStar1Flag.Value = 2;
            // Sheet rows 0, 1, 2: a one-star weapon (sell and break down), gold sword (sell only),
            // attribute sword (break down only).
            UniversalObject weapon = Drop(game, 0), gold = Drop(game, 1), attribute = Drop(game, 2);
            Assert.True(game.DM.isPossibleAutoSellDisassamble(weapon));
            Assert.False(game.DM.isPossibleAutoSellDisassamble(gold));
            Assert.False(game.DM.isPossibleAutoSellDisassamble(attribute));

            long money = game.DM.sGold.Value;
            int stones = game.DM.getAttributeGoods(AttributeGoodsType.Stone, weapon.stat.mAttributeType);
            // Breaking down pays attribute stones within the weapon's min and max range and no
            // gold.
            game.DM.ItemAutoProcess(weapon);
            Assert.Equal(money, game.DM.sGold.Value);
            Assert.InRange(game.DM.getAttributeGoods(AttributeGoodsType.Stone, weapon.stat.mAttributeType) - stones, weapon.stat.sAttributeStoneMin.Value, weapon.stat.sAttributeStoneMax.Value);

            game.DM.ItemManageGoldSwordFlag.Value = 1;
            Assert.True(game.DM.isPossibleAutoSellDisassamble(gold));
            game.DM.ItemAutoProcess(gold);
            // The gold is checked to be at least the sell price, not exactly equal to it.
            Assert.True(game.DM.sGold.Value >= money + gold.stat.sSellCost.Value, "the gold sword was not sold");
            Assert.Equal("", game.Thrown());
        }
    }

    /// <summary>
    /// This builds a weapon and overwrites its sheet fields so that the rule checks see the given
    /// sheet row.
    /// </summary>
    static UniversalObject Drop(Game game, int sheetRow)
    {
        UniversalObject uo = game.DM.BuyNetworkItem(ItemGambleType.Mix, Grade.Star1);
        HDStruct.WeaponInfo info = game.DM.mWeaponData.GetWeaponInfo(sheetRow);
        uo.ItemInfoIndex = info.mIndex;
        uo.stat.mAttributeType = info.mAttributeType;
        uo.stat.sSellCost.Value = info.mSellCost;
        return uo;
    }
}
