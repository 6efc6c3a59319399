using System.Linq;
using DormeBex;
using HDDefine;
using Xunit;

/// <summary>
/// Selling and disassembling weapons; combining them, the result's ability change and
/// raising a skill.
/// </summary>
public class SellCombineTests
{
    static int NewWeapon(Game game, Grade grade, bool maxed = false)
    {
        int index = game.DM.BuyItem(ItemGambleType.GambleBonus, grade);
        UniversalObject uo = game.DM.GetInventoryItem(index);
        if (maxed)
        {
            uo.stat.sLevel.Value = uo.stat.sMaxLevel.Value;
            uo.stat.sReinforcement.Value = uo.stat.sMaxReinforcement.Value;
        }
        return index;
    }

    [Fact]
    public void SellingAWeaponRemovesItAndPaysItsPriceOrTwiceThatForMagicStones()
    {
        using (Game game = new Game())
        {
            int item = NewWeapon(game, Grade.Star1);
            long gold = game.DM.sGold.Value;
            SellPopup sell = PopupManager.instance.CreatePopup<SellPopup>(PopupType.SellPopup);
            sell.Setting(item);
            string price = sell.GoldCountLabel.text;
            Assert.True(game.DM.GetInventoryItem(item).stat.sSellCost.Value > 0);

            sell.ClickSPOkay();

            Assert.Null(game.DM.GetInventoryItem(item));
            Assert.DoesNotContain(game.DM.vInventoryItemList, u => u.UniversalIndex == item);
            Assert.Equal(price, string.Format(Common.numberFormat, game.DM.sGold.Value - gold));
            Assert.Equal(1, game.DM.vAchievementList[AchievementType.ItemSell].nNowCompleteCount);

            // Double gold for magic stones; too few of them offer the shop and sell nothing.
            item = NewWeapon(game, Grade.Star1);
            game.DM.sCash.Value = Common.SellWeapon2XCost - 1;
            gold = game.DM.sGold.Value;
            sell = PopupManager.instance.CreatePopup<SellPopup>(PopupType.SellPopup);
            sell.Setting(item);
            sell.ClickMagicStoneOkay();
            Assert.True(PopupManager.instance.IsOpened(PopupType.SelectPopup));
            Assert.NotNull(game.DM.GetInventoryItem(item));
            Assert.Equal(gold, game.DM.sGold.Value);
            PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);

            game.DM.sCash.Value = Common.SellWeapon2XCost;
            long single = long.Parse(sell.GoldCountLabel.text.Replace(",", ""));
            sell.ClickMagicStoneOkay();
            Assert.Null(game.DM.GetInventoryItem(item));
            Assert.Equal(0, game.DM.sCash.Value);
            Assert.Equal(gold + 2 * single, game.DM.sGold.Value);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void DisassemblingAWeaponGivesStonesOfItsAttributeOrTwiceThatForMagicStones()
    {
        using (Game game = new Game())
        {
            int item = NewWeapon(game, Grade.Star1);
            UniversalObject uo = game.DM.GetInventoryItem(item);
            int stones = game.DM.getAttributeGoods(AttributeGoodsType.Stone, uo.stat.mAttributeType);
            DisassemblePopup disassemble = PopupManager.instance.CreatePopup<DisassemblePopup>(PopupType.DisassemblePopup);
            disassemble.Setting(item);

            disassemble.ClickSPOkay();

            Assert.Null(game.DM.GetInventoryItem(item));
            int gained = game.DM.getAttributeGoods(AttributeGoodsType.Stone, uo.stat.mAttributeType) - stones;
            Assert.InRange(gained, uo.stat.sAttributeStoneMin.Value, uo.stat.sAttributeStoneMax.Value);
            Assert.Equal(1, game.DM.vAchievementList[AchievementType.ItemDisassamble].nNowCompleteCount);

            // Double stones for magic stones.
            item = NewWeapon(game, Grade.Star1);
            uo = game.DM.GetInventoryItem(item);
            stones = game.DM.getAttributeGoods(AttributeGoodsType.Stone, uo.stat.mAttributeType);
            game.DM.sCash.Value = Common.Disassemble2XCost;
            disassemble = PopupManager.instance.CreatePopup<DisassemblePopup>(PopupType.DisassemblePopup);
            disassemble.Setting(item);
            disassemble.ClickMagicStoneOkay();
            Assert.Null(game.DM.GetInventoryItem(item));
            Assert.Equal(0, game.DM.sCash.Value);
            gained = game.DM.getAttributeGoods(AttributeGoodsType.Stone, uo.stat.mAttributeType) - stones;
            Assert.InRange(gained, 2 * uo.stat.sAttributeStoneMin.Value, 2 * uo.stat.sAttributeStoneMax.Value);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void SellAllAndDisassembleAllTakeOnlyFreeWeaponsOfTheGradeAfterConfirmingValuedOnes()
    {
        using (Game game = new Game())
        {
            int first = NewWeapon(game, Grade.Star1);
            int levelled = NewWeapon(game, Grade.Star1);
            game.DM.GetInventoryItem(levelled).stat.sLevel.Value = 2;
            int locked = NewWeapon(game, Grade.Star1);
            game.DM.GetInventoryItem(locked).stat.mLock = true;
            int otherGrade = NewWeapon(game, Grade.Star2);
            long gold = game.DM.sGold.Value;

            SellPopup sell = PopupManager.instance.CreatePopup<SellPopup>(PopupType.SellPopup);
            sell.Setting(first);
            sell.ClickAllSell();
            string total = sell.GoldCountLabel.text;
            sell.ClickSPOkay();
            // A levelled weapon among them asks first.
            SelectPopup confirm = PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup);
            Assert.NotNull(confirm);
            Assert.NotNull(game.DM.GetInventoryItem(first));
            confirm.ClickYesButton();

            Assert.Null(game.DM.GetInventoryItem(first));
            Assert.Null(game.DM.GetInventoryItem(levelled));
            Assert.NotNull(game.DM.GetInventoryItem(locked));
            Assert.NotNull(game.DM.GetInventoryItem(otherGrade));
            Assert.Equal(total, string.Format(Common.numberFormat, game.DM.sGold.Value - gold));

            int a = NewWeapon(game, Grade.Star2);
            int b = NewWeapon(game, Grade.Star2);
            int stones = game.DM.vAttributeStone.Values.Sum(s => s.Value);
            DisassemblePopup disassemble = PopupManager.instance.CreatePopup<DisassemblePopup>(PopupType.DisassemblePopup);
            disassemble.Setting(a);
            disassemble.ClickAllDisassemble();
            disassemble.ClickSPOkay();
            Assert.Null(game.DM.GetInventoryItem(a));
            Assert.Null(game.DM.GetInventoryItem(b));
            Assert.Null(game.DM.GetInventoryItem(otherGrade));
            Assert.NotNull(game.DM.GetInventoryItem(locked));
            Assert.True(game.DM.vAttributeStone.Values.Sum(s => s.Value) >= stones + 3 * 2);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void CombiningTwoMaxedWeaponsMakesOneOfTheNextGradeWhoseAbilitiesCanBeChanged()
    {
        using (Game game = new Game())
        {
            int basic = NewWeapon(game, Grade.Star1, true);
            int material = NewWeapon(game, Grade.Star1, true);
            game.DM.sGold.Value = Common.CombinationCost[0] + 10;
            CombinationPopup mix = PopupManager.instance.CreatePopup<CombinationPopup>(PopupType.CombinationPopup);
            // Reopened with a short list after a long one, scrolling down recycles no row.
            int[] extra = Enumerable.Range(0, 35).Select(i => NewWeapon(game, Grade.Star1, true)).ToArray();
            mix.Setting(basic);
            foreach (int i in extra)
                game.DM.GetInventoryItem(i).stat.mLock = true;
            mix.Setting(basic);
            Assert.False(game.ScrollRecyclesFirstRow(mix.InventoryTrans, mix.vInventoryCell));
            InventoryObject cell = mix.vInventoryCell.SelectMany(c => c.EquipmentObjects).First(o => o.mObjectIndex == material);
            mix.SelectItem(cell.gameObject);
            int made = game.DM.mUniqueItemIndex;

            mix.ClickMix();

            Assert.Equal(10, game.DM.sGold.Value);
            Assert.Null(game.DM.GetInventoryItem(basic));
            Assert.Null(game.DM.GetInventoryItem(material));
            UniversalObject result = game.DM.GetInventoryItem(made);
            Assert.Equal(2, result.stat.sGrade.Value);
            Assert.Contains(result, game.DM.vInventoryItemList);
            Assert.True(game.RunUntil(() => PopupManager.instance.IsOpened(PopupType.CombinationResultPopup), 5f), "no result shown");
            CombinationResultPopup shown = PopupManager.instance.GetPopup<CombinationResultPopup>(PopupType.CombinationResultPopup);

            // Too few magic stones: the shop is offered instead of the change.
            game.DM.sCash.Value = 0;
            shown.ClickAbilityReset();
            Assert.False(PopupManager.instance.IsOpened(PopupType.AbilityChangePopup));
            PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);

            // Attack locked: it keeps its value and the lock adds to the price.
            long minAtt = result.stat.sMinAtt.Value, maxAtt = result.stat.sMaxAtt.Value;
            float speed = result.stat.sAttSpeed.Value, critical = result.stat.sCriticalDamage.Value;
            shown.ClickAttackLock();
            int cost = Common.ChangeAbilityCost[1] + Common.AbilityLockCost[1];
            game.DM.sCash.Value = cost + 1;
            shown.ClickAbilityReset();
            PopupManager.instance.GetPopup<AbilityChangePopup>(PopupType.AbilityChangePopup).ClickYesButton();

            Assert.Equal(1, game.DM.sCash.Value);
            Assert.Equal(minAtt, result.stat.sMinAtt.Value);
            Assert.Equal(maxAtt, result.stat.sMaxAtt.Value);
            Assert.True(speed != result.stat.sAttSpeed.Value || critical != result.stat.sCriticalDamage.Value, "nothing was rerolled");
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void CombiningHighGradesAsksTheServerFirst()
    {
        using (Game game = new Game())
        {
            int basic = NewWeapon(game, Grade.Star4, true);
            int material = NewWeapon(game, Grade.Star4, true);
            long cost = Common.CombinationCost[3];
            game.DM.sGold.Value = cost - 1;
            CombinationPopup mix = PopupManager.instance.CreatePopup<CombinationPopup>(PopupType.CombinationPopup);
            mix.Setting(basic);
            mix.SelectItem(mix.vInventoryCell.SelectMany(c => c.EquipmentObjects).First(o => o.mObjectIndex == material).gameObject);

            // Not enough gold: refused, nothing asked.
            mix.ClickMix();
            Assert.NotNull(game.DM.GetInventoryItem(basic));
            Assert.DoesNotContain(game.Server.ReceivedAt("/profiles/action"), r => r.QueryValues["behavior"] == "Mix");

            game.DM.sGold.Value = cost * 2;
            mix.ClickMix();
            Assert.NotNull(game.DM.GetInventoryItem(basic));
            Assert.True(game.RunUntil(() => game.DM.GetInventoryItem(basic) == null, 10f), "the server's answer did not combine");

            Assert.Single(game.Server.ReceivedAt("/profiles/action"), r => r.QueryValues["behavior"] == "Mix");
            Assert.Null(game.DM.GetInventoryItem(material));
            Assert.Contains(game.DM.vItemList, u => u.stat.sGrade.Value == 5);
            Assert.True(game.DM.sGold.Value < cost * 3 / 2, "the combination was not paid");

            // A five-star result's ability change is confirmed by the server too.
            Assert.True(game.RunUntil(() => PopupManager.instance.IsOpened(PopupType.CombinationResultPopup), 5f), "no result shown");
            game.DM.sCash.Value = Common.ChangeAbilityCost[4];
            PopupManager.instance.GetPopup<CombinationResultPopup>(PopupType.CombinationResultPopup).ClickAbilityReset();
            PopupManager.instance.GetPopup<AbilityChangePopup>(PopupType.AbilityChangePopup).ClickYesButton();
            Assert.Equal(Common.ChangeAbilityCost[4], game.DM.sCash.Value);
            Assert.True(game.RunUntil(() => game.DM.sCash.Value == 0, 10f), "the server's answer did not change the abilities");
            Assert.Single(game.Server.ReceivedAt("/profiles/action"), r => r.QueryValues["behavior"] == "ResetAbility");
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void SkillUpPaysGoldAndStonesAndIsRefusedWithoutThem()
    {
        using (Game game = new Game())
        {
            int item = NewWeapon(game, Grade.Star2);
            UniversalObject uo = game.DM.GetInventoryItem(item);
            AttributeType attribute = uo.stat.mAttributeType;
            game.DM.sGold.Value = 100000;
            SkillUpPopup popup = PopupManager.instance.CreatePopup<SkillUpPopup>(PopupType.SkillUpPopup);
            popup.Setting(item);
            int level = uo.vSkill[0].mLevel;

            // No stones: refused, nothing paid.
            popup.ClickSkillUp();
            Assert.Equal(level, uo.vSkill[0].mLevel);
            Assert.Equal(100000, game.DM.sGold.Value);

            game.DM.addAttributeGoods(AttributeGoodsType.Stone, attribute, 100);
            long gold = long.Parse(popup.NeedGoldLabel.text.Replace(",", ""));
            int stones = int.Parse(popup.NeedStoneLabel.text.Replace(",", ""));
            popup.ClickSkillUp();
            Assert.Equal(level + 1, uo.vSkill[0].mLevel);
            Assert.Equal(100000 - gold, game.DM.sGold.Value);
            Assert.Equal(100 - stones, game.DM.getAttributeGoods(AttributeGoodsType.Stone, attribute));

            // The second slot opens only with reinforcement.
            int second = uo.vSkill[1].mLevel;
            popup.ClickSkill2();
            popup.ClickSkillUp();
            Assert.Equal(second, uo.vSkill[1].mLevel);
            Assert.Equal(100000 - gold, game.DM.sGold.Value);
            Assert.Equal("", game.Thrown());
        }
    }
}
