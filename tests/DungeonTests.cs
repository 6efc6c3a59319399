using DormeBex;
using HDDefine;
using Xunit;

public class DungeonTests
{
    // A new five-star weapon goes into the first slot of a special dungeon's deck.
    static int PutStrongWeaponInDeck(Game game, DeckType deck)
    {
        // The bought weapon's index is returned so tests can look it up in the inventory
        // afterwards.
        return game.DM.vDeckStorage[deck].ItemIndexs[0] = game.DM.BuyItemSelectGrade(Grade.Star5);
    }

    /// <summary>
    /// True only if the result popup opened within the given seconds of game time.
    /// </summary>
    static bool RunUntilResult(Game game, float seconds)
    {
        return game.RunUntil(() => PopupManager.instance.IsOpened(PopupType.SpecialDungeonResultPopup), seconds);
    }

    static T Popup<T>(PopupType type)
    {
        return PopupManager.instance.GetPopup<T>(type);
    }

    [Fact]
    public void WeeklyFloorEnteredWithATicketIsFoughtAndClearedForStones()
    {
        using (Game game = new Game())
        {
            int weapon = PutStrongWeaponInDeck(game, DeckType.Week_Fire);
            // Three tickets, so the one paid on entry shows as 2.
            game.DM.mSpecialTicket.Value = 3;
            int stones = game.DM.vAttributeStone[AttributeType.Fire].Value;

            game.GM.ClickDungeonTab();
            DungeonPopup list = Popup<DungeonPopup>(PopupType.DungeonPopup);
            list.ClickWeeklyFire();
            // Before any clear, only the first floor is open.
            Assert.True(list.vCommonCells[0].gameObject.activeSelf);
            Assert.False(list.vCommonCells[1].gameObject.activeSelf);
            list.vCommonCells[0].ClickJoinDungeon();
            Popup<SelectDeckPopup>(PopupType.SelectDeckPopup).ClickStart();
            Assert.Equal(2, game.DM.mSpecialTicket.Value);

            // 70 seconds only bounds a run that never ends; the run ends on its own when the floor
            // is cleared or its clock runs out.
            Assert.True(RunUntilResult(game, 70f), "the run did not end");
            Assert.Equal(DungeonType.FireDungeon, game.DM.mNowViewDungeon);
            SpecialDungeonResultPopup result = Popup<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup);
            Assert.True(result.mSuccess);
            Assert.True(game.DM.vWeeklyDungeonInfo[DungeonType.FireDungeon][0].bClearFlag);
            // NormalDungeon1 keeps fighting meanwhile and may add stones of its own.
            Assert.True(game.DM.vAttributeStone[AttributeType.Fire].Value >= stones + result.mStone);
            Assert.True(result.mStone >= 5);
            Assert.Equal(1, game.DM.vDailyMissionInfoList[11].nCompleteCount);   // row 11: one special dungeon run

            result.ClickOk();
            // The return to NormalDungeon1 happens over frames after the result closes.
            game.Run(3f);
            Assert.Equal(DungeonType.NormalDungeon1, game.DM.mNowViewDungeon);
            // The next floor is open now.
            game.GM.ClickDungeonTab();
            Popup<DungeonPopup>(PopupType.DungeonPopup).ClickWeeklyFire();
            Assert.True(Popup<DungeonPopup>(PopupType.DungeonPopup).vCommonCells[1].gameObject.activeSelf);
            // The deck's weapon was not equipped by the run: it stays in the inventory.
            PopupManager.instance.CloseAllPopup();
            game.GM.ClickInventoryTab();
            Assert.Contains(game.DM.GetInventoryItem(weapon), game.DM.vInventoryItemList);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void EntryWithoutWeaponOrTicketIsRefusedAndATimedOutRunClearsNothing()
    {
        using (Game game = new Game())
        {
            // One ticket, so a refused entry shows as an unchanged count.
            game.DM.mSpecialTicket.Value = 1;
            game.GM.ClickDungeonTab();
            DungeonPopup list = Popup<DungeonPopup>(PopupType.DungeonPopup);
            list.ClickWeeklyWater();
            list.vCommonCells[0].ClickJoinDungeon();
            SelectDeckPopup deck = Popup<SelectDeckPopup>(PopupType.SelectDeckPopup);
            // An empty deck.
            deck.ClickStart();
            Assert.Equal(1, game.DM.mSpecialTicket.Value);
            Assert.Equal(DungeonType.NormalDungeon1, game.DM.mNowViewDungeon);

            // No ticket.
            game.DM.vDeckStorage[DeckType.Week_Water].ItemIndexs[0] = game.Dungeon.mDungeonData.mUseEquipIndex[0];
            game.DM.mSpecialTicket.Value = 0;
            // With a weapon in the deck and no ticket, only the ticket can refuse this start.
            deck.ClickStart();
            // Frames in which a wrongly accepted entry would have switched the dungeon.
            game.Run(3f);
            Assert.Equal(0, game.DM.mSpecialTicket.Value);
            Assert.Equal(DungeonType.NormalDungeon1, game.DM.mNowViewDungeon);

            // The first weapon is too weak to clear the floor within the clock.
            game.DM.mSpecialTicket.Value = 1;
            deck.ClickStart();
            // The ticket is paid on entry, before the outcome is known, and a lost run does not
            // refund it.
            Assert.Equal(0, game.DM.mSpecialTicket.Value);
            Assert.True(RunUntilResult(game, 70f), "the run did not end");
            SpecialDungeonResultPopup result = Popup<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup);
            Assert.False(result.mSuccess);
            Assert.False(game.DM.vWeeklyDungeonInfo[DungeonType.WaterDungeon][0].bClearFlag);
            result.ClickOk();
            game.Run(3f);
            Assert.Equal(DungeonType.NormalDungeon1, game.DM.mNowViewDungeon);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void TreasureFloorClearedPaysGoldAndAWeapon()
    {
        using (Game game = new Game())
        {
            PutStrongWeaponInDeck(game, DeckType.Treasure);
            game.DM.mTreasureDungeonTicket.Value = 1;
            // Counted before the run: the reward adds exactly one item.
            int items = game.DM.vItemList.Count;

            game.GM.ClickDungeonTab();
            DungeonPopup list = Popup<DungeonPopup>(PopupType.DungeonPopup);
            list.ClickTabTreasure();
            list.vCommonCells[0].ClickJoinDungeon();
            Popup<SelectDeckPopup>(PopupType.SelectDeckPopup).ClickStart();
            Assert.Equal(0, game.DM.mTreasureDungeonTicket.Value);

            Assert.True(RunUntilResult(game, 70f), "the run did not end");
            Assert.Equal(DungeonType.TreasureDungeon, game.DM.mNowViewDungeon);
            SpecialDungeonResultPopup result = Popup<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup);
            Assert.True(result.mSuccess);
            Assert.True(game.DM.vTreasureDungeonInfo[0].bClearFlag);
            Assert.True(result.mGold >= 1000);
            Assert.Equal(items + 1, game.DM.vItemList.Count);
            // The reward weapon is the newest item, of grade 3 to 5.
            Assert.InRange(game.DM.vItemList[game.DM.vItemList.Count - 1].stat.sGrade.Value, 3, 5);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void WorldStageClearedGivesStarsAndReturnsToTheWorldMap()
    {
        using (Game game = new Game())
        {
            PutStrongWeaponInDeck(game, DeckType.World);
            game.DM.mWorldDungeonTicket.Value = 2;
            int runes = game.DM.vRuneItemList.Count;

            game.GM.ClickDungeonTab();
            Popup<DungeonPopup>(PopupType.DungeonPopup).ClickWorldMap();
            // The world map opens over frames, so mWorldMapView is read only after they run.
            game.Run(3f);
            Assert.True(game.DM.mWorldMapView);
            game.GM.ClickWorld1();
            WorldSelectPopup worlds = Popup<WorldSelectPopup>(PopupType.WorldSelectPopup);
            // The first world's first stage is the one read back as
            // vWorldDungeonInfo[Normal][0][0].
            worlds.vWorldSelectCellList[0].ClickGo();
            Popup<SelectDeckPopup>(PopupType.SelectDeckPopup).ClickStart();
            Assert.Equal(1, game.DM.mWorldDungeonTicket.Value);

            Assert.True(RunUntilResult(game, 70f), "the run did not end");
            Assert.Equal(DungeonType.WorldDungeon, game.DM.mNowViewDungeon);
            SpecialDungeonResultPopup result = Popup<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup);
            Assert.True(result.mSuccess);
            Assert.InRange(result.mStar, 1, 3);
            Assert.True(game.DM.vWorldDungeonInfo[WorldMapDifficultyType.Normal][0][0].bClearFlag);
            Assert.Equal(result.mStar, game.DM.vWorldDungeonInfo[WorldMapDifficultyType.Normal][0][0].nStar);
            Assert.True(result.mGold >= 500);
            // Every stage draws one rune from its list.
            Assert.Equal(runes + 1, game.DM.vRuneItemList.Count);

            result.ClickOk();
            game.Run(3f);
            Assert.True(game.DM.mWorldMapView);
            Assert.True(PopupManager.instance.IsOpened(PopupType.WorldSelectPopup));
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void WorldStarRewardIsTakenOnce()
    {
        using (Game game = new Game())
        {
            // Stages are marked cleared by hand: seven stages at three stars each make 21 stars.
            for (int i = 0; i < 7; i++)
            {
                game.DM.vWorldDungeonInfo[WorldMapDifficultyType.Normal][0][i].bClearFlag = true;
                game.DM.vWorldDungeonInfo[WorldMapDifficultyType.Normal][0][i].nStar = 3;
            }
            game.GM.JoinWorldMap();
            game.Run(3f);
            game.GM.ClickWorld1();
            WorldSelectPopup worlds = Popup<WorldSelectPopup>(PopupType.WorldSelectPopup);
            long cash = game.DM.sCash.Value;
            // 21 stars: the first reward (100 magic stones) but not the second.
            worlds.ClickReward1();
            // The second reward must give nothing at 21 stars, so the whole gain of 100 comes from
            // the first.
            worlds.ClickReward2();
            Assert.Equal(cash + 100, game.DM.sCash.Value);
            // Taking the first reward again adds nothing once bGetRewardFlag1 is set.
            worlds.ClickReward1();
            Assert.Equal(cash + 100, game.DM.sCash.Value);
            Assert.True(game.DM.vWorldDungeonRewardInfo[WorldMapDifficultyType.Normal][0].bGetRewardFlag1);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void DragonKeepsItsDamageBetweenFightsAndOnceSlainGivesARuneAndClosesForTheDay()
    {
        using (Game game = new Game())
        {
            // A seven-star weapon hurts the dragon, but at full health it cannot slay it within
            // the clock.
            game.DM.vDeckStorage[DeckType.DragonRaid].ItemIndexs[0] = game.DM.BuyItemSelectGrade(Grade.Star7);
            // The dragon's skill is fixed so the fight does not depend on the day's draw.
            game.DM.mTodayDragonSkillType[(int)WorldMapDifficultyType.Normal] = DragonSkillType.DexUp;
            long fullHp = game.DM.sDragonsMaxHp[(int)WorldMapDifficultyType.Normal].Value;
            // The first fight starts from full health, so the damage dealt is fullHp minus what is
            // left.
            game.DM.sDragonsNowHp[(int)WorldMapDifficultyType.Normal].Value = fullHp;
            int runes = game.DM.vRuneItemList.Count;
            game.GM.JoinWorldMap();
            game.Run(3f);
            // The raid opens at 30 stars.
            Assert.True(game.GM.mDragonRaidCloseObject.activeSelf);
            Assert.False(game.GM.mDragonRaidOpenObject.activeSelf);
            // Ten stages at three stars each make the 30 stars the raid needs.
            for (int i = 0; i < 10; i++)
                game.DM.vWorldDungeonInfo[WorldMapDifficultyType.Normal][0][i].nStar = 3;
            // Choosing the difficulty again makes the map read the stars before the objects are
            // checked.
            game.GM.ClickWorldDifficultyNormal();
            Assert.False(game.GM.mDragonRaidCloseObject.activeSelf);
            Assert.True(game.GM.mDragonRaidOpenObject.activeSelf);
            game.GM.ClickDragonRaid();
            Popup<SelectDeckPopup>(PopupType.SelectDeckPopup).ClickStart();

            // The clock runs out long before a full-health dragon falls.
            Assert.True(RunUntilResult(game, 70f), "the fight did not end");
            SpecialDungeonResultPopup result = Popup<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup);
            Assert.False(result.mSuccess);
            long hp = game.DM.sDragonsNowHp[(int)WorldMapDifficultyType.Normal].Value;
            // Damage is kept: at least 1 HP was lost and at least 1 HP remains.
            Assert.InRange(hp, 1, fullHp - 1);
            result.ClickOk();
            game.Run(3f);

            // Back on the world map the deck is offered again; this time the dragon is nearly slain.
            game.DM.sDragonsNowHp[(int)WorldMapDifficultyType.Normal].Value = 1000;
            // With 1000 HP left, the same deck slays the dragon within the clock.
            Popup<SelectDeckPopup>(PopupType.SelectDeckPopup).ClickStart();
            Assert.True(RunUntilResult(game, 70f), "the fight did not end");
            result = Popup<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup);
            Assert.True(result.mSuccess);
            Assert.True(game.DM.mDragonRaidClearFlag[(int)WorldMapDifficultyType.Normal]);
            Assert.Equal(runes + 1, game.DM.vRuneItemList.Count);

            result.ClickOk();
            game.Run(3f);
            // Slain today: the deck is not offered again and a third entry is refused.
            Assert.False(PopupManager.instance.IsOpened(PopupType.SelectDeckPopup));
            game.GM.ClickDragonRaid();
            // A third entry is refused: the view stays on the world map.
            Popup<SelectDeckPopup>(PopupType.SelectDeckPopup).ClickStart();
            game.Run(3f);
            Assert.True(game.DM.mWorldMapView);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void BoughtBuffRunsOnTheChosenDungeonAddsUpAndEnds()
    {
        using (Game game = new Game())
        {
            // Worked numbers: each purchase costs 20, so 100 becomes 80 and then 60.
            game.DM.sCash.Value = 100;
            // As the shop's gold boost (30 minutes for 20 magic stones) opens it.
            PopupManager.instance.CreatePopup<BuffSelectPopup>(PopupType.BuffSelectPopup).Setting(BuffType.GoldAcc, 30 * 60, PaymentType.MagicStone, 20);
            Popup<BuffSelectPopup>(PopupType.BuffSelectPopup).clickDungeon1();
            HDStruct.BuffData buff = game.DM.vBuffData[DungeonType.NormalDungeon1][BuffType.GoldAcc];
            Assert.True(buff.bUseFlag);
            Assert.Equal(80, game.DM.sCash.Value);
            Assert.False(game.DM.vBuffData[DungeonType.NormalDungeon2][BuffType.GoldAcc].bUseFlag);

            // Three seconds of frames take 2 to 4 seconds off the 1800 the range allows.
            game.Run(3f);
            Assert.InRange(buff.longTime, 30 * 60 - 4, 30 * 60 - 2);

            // A second purchase adds its time to what is left.
            PopupManager.instance.CreatePopup<BuffSelectPopup>(PopupType.BuffSelectPopup).Setting(BuffType.GoldAcc, 30 * 60, PaymentType.MagicStone, 20);
            Popup<BuffSelectPopup>(PopupType.BuffSelectPopup).clickDungeon1();
            // The new 1800 seconds are added to what was left, so the total is near 3600 and not
            // reset to 1800.
            Assert.InRange(buff.longTime, 60 * 60 - 4, 60 * 60 - 2);
            Assert.Equal(60, game.DM.sCash.Value);

            // With one second left, two seconds of frames end the buff and clear bUseFlag.
            buff.longTime = 1;
            game.Run(2f);
            Assert.False(buff.bUseFlag);
            Assert.Equal("", game.Thrown());
        }
    }
}
