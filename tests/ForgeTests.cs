using System.Linq;
using DormeBex;
using HDDefine;
using Xunit;

public class ForgeTests
{
    static bool Toasted(string textKey)
    {
        return PopupManager.instance.ToastPopups.Storage.Any(t => t.gameObject.activeSelf && t.TextLabel.text == HDTextLanguage.TextManager.instance.GetText(textKey));
    }

    // Opens the weapon's item popup from its inventory slot and the reinforce popup from there, as the player does.
    static ReinforcePopup OpenReinforce(Game game, int weapon)
    {
        InventoryItemPopup item = PopupManager.instance.CreatePopup<InventoryItemPopup>(PopupType.InventoryItemPopup);
        item.Setting(weapon);
        item.ClickReinforcement();
        return PopupManager.instance.GetPopup<ReinforcePopup>(PopupType.ReinforcePopup);
    }

    static UnityEngine.GameObject Material(ReinforcePopup popup, int weapon)
    {
        return popup.vInventoryCell.SelectMany(c => c.EquipmentObjects).First(o => o.mObjectIndex == weapon).gameObject;
    }

    [Fact]
    public void ReinforceWithMaterialRaisesLevelAndStatsAndPaysGold()
    {
        using (Game game = new Game())
        {
            int weapon = game.DM.BuyItemSelect(30);                   // grade 3
            int material = game.DM.BuyItemSelect(33);                 // grade 3
            UniversalObject uo = game.DM.GetInventoryItem(weapon);
            uo.stat.sReinforceSuccessAccPercent.Value = 50;           // + 50 % for a material of the same grade: sure to succeed
            long dps = uo.stat.sDPS.Value;
            int cost = Common.WeaponReinforceCost[2, 0];
            game.DM.sGold.Value = cost + 1;

            // Reopened with a short list after a long one, scrolling down recycles no row.
            int[] extra = Enumerable.Range(0, 35).Select(i => game.DM.BuyItemSelect(0)).ToArray();
            ReinforcePopup popup = OpenReinforce(game, weapon);
            Assert.NotNull(popup);
            foreach (int i in extra)
                game.DM.GetInventoryItem(i).stat.mLock = true;
            popup.Setting(weapon);
            Assert.False(game.ScrollRecyclesFirstRow(popup.InventoryTrans, popup.vInventoryCell));
            popup.SelectItem(Material(popup, material));
            popup.ClickReinforce();
            Assert.Equal(1, game.DM.sGold.Value);
            Assert.True(game.RunUntil(() => uo.stat.sReinforcement.Value == 1, 3f), "the reinforce did not succeed");
            Assert.True(uo.stat.sDPS.Value > dps);
            Assert.Equal(0, uo.stat.sReinforceSuccessAccPercent.Value);
            Assert.Equal("+1", popup.BasicObject.ReinforcementLabel.text);
            Assert.Null(game.DM.GetInventoryItem(material));
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void ReinforceRefusedWithoutGoldAndFailureKeepsLevelButUsesMaterial()
    {
        using (Game game = new Game())
        {
            int weapon = game.DM.BuyItemSelect(45);                   // grade 4
            UniversalObject uo = game.DM.GetInventoryItem(weapon);
            int cost = Common.WeaponReinforceCost[3, 0];
            game.DM.sGold.Value = cost - 1;

            int[] materials = Enumerable.Range(0, 4).Select(i => game.DM.BuyItemSelect(0)).ToArray();  // grade 1: 5 % to succeed
            ReinforcePopup popup = OpenReinforce(game, weapon);
            popup.SelectItem(Material(popup, materials[0]));
            popup.ClickReinforce();
            Assert.True(Toasted("Common_GoldLack"));
            Assert.Equal(cost - 1, game.DM.sGold.Value);
            game.Run(2f);
            Assert.NotNull(game.DM.GetInventoryItem(materials[0]));

            // A failure uses the material and the gold and adds to the success bonus. A rare
            // success (5 %) calls for another try, so up to four are made.
            game.DM.sGold.Value = 1000000;
            bool failed = false;
            foreach (int material in materials)
            {
                int level = uo.stat.sReinforcement.Value;
                int acc = uo.stat.sReinforceSuccessAccPercent.Value;
                long gold = game.DM.sGold.Value;
                popup.SelectItem(Material(popup, material));
                popup.ClickReinforce();
                Assert.Equal(gold - Common.WeaponReinforceCost[3, level], game.DM.sGold.Value);
                Assert.True(game.RunUntil(() => game.DM.GetInventoryItem(material) == null, 3f), "the material was not used");
                if (uo.stat.sReinforcement.Value == level)
                {
                    Assert.Equal(acc + Common.ReinforceFailedExp[3], uo.stat.sReinforceSuccessAccPercent.Value);
                    failed = true;
                    break;
                }
            }
            Assert.True(failed);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void HighGradeReinforceIsConfirmedByServerAndUnconditionalPaysStones()
    {
        using (Game game = new Game())
        {
            int weapon = game.DM.BuyItemSelect(50);                   // grade 5: the server confirms
            int material = game.DM.BuyItemSelect(45);                 // grade 4: 30 %, doubled to 60 %
            int tooLow = game.DM.BuyItemSelect(0);                    // grade 1: too far below to be used
            UniversalObject uo = game.DM.GetInventoryItem(weapon);
            uo.stat.sReinforceSuccessAccPercent.Value = 40;
            int cost = Common.WeaponReinforceCost[4, 0];
            int stones = Common.WeaponReinforceBlessCost[4];
            game.DM.sGold.Value = cost;
            game.DM.sCash.Value = stones;
            int actions = game.DM.sActionCount.Value;

            ReinforcePopup popup = OpenReinforce(game, weapon);
            popup.SelectItem(Material(popup, tooLow));
            Assert.True(Toasted("ImpossibleReinforceItemText"));
            popup.SelectItem(Material(popup, material));

            // A server that refuses (here: no user id) shows an error and takes nothing.
            string uuid = game.DM.UniqueID;
            game.DM.UniqueID = "";
            popup.ClickReinforce();
            Assert.True(game.RunUntil(() => PopupManager.instance.IsOpened(PopupType.SelectPopup), 10f), "no error was shown");
            SelectPopup error = PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup);
            Assert.Equal(HDTextLanguage.TextManager.instance.GetText("NetworkErrorTitleText"), error.SelectTitleLabel.text);
            Assert.True(game.DM.sGold.Value >= cost);                 // battle income only adds
            error.ClickYesButton();
            Assert.True(game.RunUntil(() => !PopupManager.instance.IsOpened(PopupType.SelectPopup), 3f));
            Assert.Equal(0, uo.stat.sReinforcement.Value);
            Assert.NotNull(game.DM.GetInventoryItem(material));
            game.DM.UniqueID = uuid;

            popup.ClickReinforcePercentUp();
            UnconditionalPopup unconditional = PopupManager.instance.GetPopup<UnconditionalPopup>(PopupType.UnconditionalPopup);
            Assert.NotNull(unconditional);
            unconditional.ClickOkay();
            Assert.True(popup.UnconditionalSuccessFlag);

            game.DM.sGold.Value = cost;
            popup.ClickReinforce();
            Assert.Equal(cost, game.DM.sGold.Value);                  // paid only once the server agrees
            long gold = cost;
            for (int frame = 0; frame < 300 && game.DM.sActionCount.Value == actions; frame++)
            {
                gold = game.DM.sGold.Value;
                GameHost.Step();
            }
            Assert.Equal(gold - cost, game.DM.sGold.Value);
            var sent = game.Server.ReceivedAt("/profiles/action").Last();
            Assert.Equal("Reinforce", sent.QueryValue("behavior"));
            Assert.Equal(actions.ToString(), sent.QueryValue("action_count"));
            Assert.Equal(actions + 1, game.DM.sActionCount.Value);
            Assert.True(game.RunUntil(() => uo.stat.sReinforcement.Value == 1, 5f), "the reinforce did not succeed");
            Assert.Equal(0, game.DM.sCash.Value);
            Assert.Null(game.DM.GetInventoryItem(material));
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void LevelUpPaysAttributeStonesOrMagicStones()
    {
        using (Game game = new Game())
        {
            int weapon = game.DM.BuyItemSelect(30);
            UniversalObject uo = game.DM.GetInventoryItem(weapon);
            AttributeType attribute = uo.stat.mAttributeType;
            HDStruct.WeaponLevelInfo level1 = game.DM.mWeaponeLevelData.GetWeaponInfo(Grade.Star3, 1);
            HDStruct.WeaponLevelInfo level2 = game.DM.mWeaponeLevelData.GetWeaponInfo(Grade.Star3, 2);
            game.DM.vAttributeStone[attribute].Value = level1.mNeedGold;
            game.DM.sCash.Value = level2.mNeedCash;

            InventoryItemPopup item = PopupManager.instance.CreatePopup<InventoryItemPopup>(PopupType.InventoryItemPopup);
            item.Setting(weapon);
            item.ClickLevelUp();
            LevelUpPopup popup = PopupManager.instance.GetPopup<LevelUpPopup>(PopupType.LevelUpPopup);
            popup.ClickSPOkay();
            Assert.Equal(2, uo.stat.sLevel.Value);
            Assert.Equal(0, game.DM.vAttributeStone[attribute].Value);
            Assert.Equal("2", popup.NowLevelLabel.text);

            popup.ClickSPOkay();                                       // no stones left
            Assert.Equal(2, uo.stat.sLevel.Value);
            Assert.True(Toasted("Common_AttributeStoneLack"));
            // The next level up costs the next level's stones.
            game.DM.vAttributeStone[attribute].Value = level2.mNeedGold;
            popup.ClickSPOkay();
            Assert.Equal(3, uo.stat.sLevel.Value);
            Assert.Equal(0, game.DM.vAttributeStone[attribute].Value);

            popup.ClickMagicStoneOkay();
            Assert.Equal(4, uo.stat.sLevel.Value);
            Assert.Equal(0, game.DM.sCash.Value);

            popup.ClickMagicStoneOkay();                               // no magic stones: the shop is offered
            Assert.Equal(4, uo.stat.sLevel.Value);
            Assert.True(PopupManager.instance.IsOpened(PopupType.SelectPopup));
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void TranscendTurnsMaterialsIntoExpAndTiersForGold()
    {
        using (Game game = new Game())
        {
            int weapon = game.DM.BuyItemSelect(65);                   // a legend weapon at its top level
            UniversalObject uo = game.DM.GetInventoryItem(weapon);
            uo.stat.sLevel.Value = 30;
            uo.AttackRefresh();
            long dps = uo.stat.sDPS.Value;
            int material = game.DM.BuyItemSelect(45);                 // grade 4, fully reinforced
            UniversalObject mat = game.DM.GetInventoryItem(material);
            mat.stat.sReinforcement.Value = mat.stat.sMaxReinforcement.Value;
            int material2 = game.DM.BuyItemSelect(45);
            game.DM.GetInventoryItem(material2).stat.sReinforcement.Value = mat.stat.sMaxReinforcement.Value;
            int exp = game.DM.mWeaponData.GetWeaponInfo(45).mTranscendExp;

            InventoryItemPopup item = PopupManager.instance.CreatePopup<InventoryItemPopup>(PopupType.InventoryItemPopup);
            item.Setting(weapon);
            item.ClickTranscend();
            TranscendPopup popup = PopupManager.instance.GetPopup<TranscendPopup>(PopupType.TranscendPopup);
            // Reopened with a short list after a long one, scrolling down recycles no row.
            int[] extra = Enumerable.Range(0, 35).Select(i => game.DM.BuyItemSelect(45)).ToArray();
            foreach (int i in extra)
                game.DM.GetInventoryItem(i).stat.sReinforcement.Value = mat.stat.sMaxReinforcement.Value;
            popup.Setting(weapon);
            foreach (int i in extra)
                game.DM.GetInventoryItem(i).stat.mLock = true;
            popup.Setting(weapon);
            Assert.False(game.ScrollRecyclesFirstRow(popup.InventoryTrans, popup.vInventoryCell));
            popup.SelectItem(popup.vInventoryCell.SelectMany(c => c.EquipmentObjects).First(o => o.mObjectIndex == material));
            long cost = popup.mNeedGold;
            Assert.True(cost > 0);

            game.DM.sGold.Value = cost - 1;
            popup.ClickTranscend();
            Assert.True(Toasted("Common_GoldLack"));
            Assert.Equal(0, uo.stat.sTranscendExp.Value);
            Assert.NotNull(game.DM.GetInventoryItem(material));

            game.DM.sGold.Value = cost;
            popup.ClickTranscend();
            Assert.Equal(0, game.DM.sGold.Value);
            Assert.Equal(exp, uo.stat.sTranscendExp.Value);
            int[] tiers = game.DM.mLegendForgeData.GetDataFromNo(65).vTranscendExp.Take(9).ToArray();
            Assert.Equal(30 + tiers.Count(t => t <= exp), uo.stat.sLevel.Value);
            Assert.True(uo.stat.sDPS.Value > dps);
            Assert.Null(game.DM.GetInventoryItem(material));

            // A material that reaches the top tier completes the transcend at Max+9; past it the
            // item popup refuses and charges nothing.
            uo.stat.sTranscendExp.Value = tiers[8] - exp;
            popup.SelectItem(popup.vInventoryCell.SelectMany(c => c.EquipmentObjects).First(o => o.mObjectIndex == material2));
            game.DM.sGold.Value = popup.mNeedGold;
            popup.ClickTranscend();
            Assert.Equal(30 + 9, uo.stat.sLevel.Value);
            Assert.True(PopupManager.instance.IsOpened(PopupType.SelectPopup));
            game.DM.sGold.Value = 1000000;
            item.ClickTranscend();
            Assert.True(Toasted("TranscendMaxLevelText"));
            Assert.Equal(1000000, game.DM.sGold.Value);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void RepairOfABrokenWeaponRestoresDurabilityForGoldOrMagicStones()
    {
        using (Game game = new Game())
        {
            DungeonEquipObject slot = game.Dungeon.mDungeonEquipObjects[0];
            UniversalObject uo = slot.mUO;
            uo.stat.sDurability.Value = 0;
            int cost = 10 * Common.WeaponRepairCost[uo.stat.sGrade.Value - 1];
            game.DM.sGold.Value = cost - 1;

            slot.ClickItem();                                          // a broken weapon's slot offers repair
            RepairPopup popup = PopupManager.instance.GetPopup<RepairPopup>(PopupType.RepairPopup);
            Assert.NotNull(popup);
            popup.ClickSPOkay();
            Assert.True(Toasted("Common_GoldLack"));
            Assert.Equal(0, uo.stat.sDurability.Value);

            game.DM.sGold.Value = cost;
            popup.ClickSPOkay();
            Assert.Equal(uo.stat.sDurabilityMax.Value, uo.stat.sDurability.Value);
            Assert.Equal(0, game.DM.sGold.Value);
            Assert.True(game.RunUntil(() => !PopupManager.instance.IsOpened(PopupType.RepairPopup), 3f));

            // Magic stones repair to twice the maximum, after a confirmation.
            uo.stat.sDurability.Value = 0;
            game.DM.sCash.Value = Common.WeaponRepairMagicStoneCost;
            slot.ClickItem();
            popup = PopupManager.instance.GetPopup<RepairPopup>(PopupType.RepairPopup);
            popup.ClickMagicStoneOkay();
            PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).ClickYesButton();
            Assert.Equal(uo.stat.sDurabilityMax.Value * 2, uo.stat.sDurability.Value);
            Assert.Equal(0, game.DM.sCash.Value);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void RepairAllRestoresEveryEquippedWeaponForOneGoldSum()
    {
        using (Game game = new Game())
        {
            int second = game.DM.BuyItemSelect(30);
            game.Dungeon.mDungeonData.mOpenEquipFlag[1] = true;
            game.DM.UseInventoryItem(second);
            game.GM.ClickSelectUseInven2();
            game.Run(0.5f);
            UniversalObject[] equipped = { game.Dungeon.mDungeonEquipObjects[0].mUO, game.Dungeon.mDungeonEquipObjects[1].mUO };
            Assert.Equal(second, equipped[1].UniversalIndex);
            int cost = 0;
            foreach (UniversalObject uo in equipped)
            {
                uo.stat.sDurabilityMax.Value = 100;
                uo.stat.sDurability.Value = 50;                       // half worn: five tenths to pay
                cost += 5 * Common.WeaponRepairCost[uo.stat.sGrade.Value - 1];
            }

            game.DM.sGold.Value = cost - 1;
            AllRepairPopup popup = PopupManager.instance.CreatePopup<AllRepairPopup>(PopupType.AllRepairPopup);
            popup.Setting();
            Assert.Equal(string.Format(Common.numberFormat, cost), popup.MagicStoneLabel.text);
            popup.ClickYesButton();
            Assert.True(Toasted("Common_GoldLack"));
            Assert.All(equipped, uo => Assert.Equal(50, uo.stat.sDurability.Value));

            popup.Setting();
            game.DM.sGold.Value = cost;
            popup.ClickYesButton();
            Assert.All(equipped, uo => Assert.Equal(100, uo.stat.sDurability.Value));
            Assert.Equal(0, game.DM.sGold.Value);
            Assert.Equal("", game.Thrown());
        }
    }
}
