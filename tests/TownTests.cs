using System.Linq;
using DormeBex;
using HDDefine;
using UnityEngine;
using Xunit;

public class TownTests
{
    /// <summary>
    /// The texts of the toasts showing now.
    /// </summary>
    static string[] Toasts()
    {
        return Object.FindObjectsOfType<ToastPopup>().Where(t => t.gameObject.activeSelf).Select(t => t.TextLabel.text).ToArray();
    }

    [Fact]
    public void BuildingLevelRisesAfterItsConstructionTimer()
    {
        using (Game game = new Game())
        {
            HDStruct.VillageInfo lab = game.DM.vVillageDataList[BuildingType.RebirthLab];
            // Filling the experience lets the level-up start at once.
            lab.mNowExp = lab.mExp;
            game.GM.ClickRebirthLabHouse();
            TownCommonPopup popup = PopupManager.instance.GetPopup<TownCommonPopup>(PopupType.TownCommonPopup);

            popup.ClickBuildingLevelUp();
            Assert.True(lab.BuildingFlag);
            // Starting construction uses up the experience but leaves the level at 0 until it is
            // confirmed.
            Assert.Equal(0, lab.mLevel);
            Assert.Equal(0, lab.mNowExp);
            Assert.True(popup.FastOkayButtonObject.activeSelf);

            // The timer runs in one-second frames.
            for (int i = 0; i < lab.mBuildTime + 5 && !popup.OkayButtonObject.activeSelf; i++)
                GameHost.Step(1f);
            Assert.True(popup.OkayButtonObject.activeSelf, "the timer did not end");
            Assert.Equal(0, lab.mLevel);
            int villagePoint = game.DM.sVillagePoint.Value;
            // The level rises, and village points are paid, only when construction is confirmed.
            popup.ClickConstructionOkay();
            Assert.Equal(1, lab.mLevel);
            Assert.False(lab.BuildingFlag);
            Assert.True(game.DM.sVillagePoint.Value > villagePoint);
            game.Run(2f);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void AbilityBoughtWithRebirthPointsButNotWithoutThemOrAboveTheBuildingLevel()
    {
        using (Game game = new Game())
        {
            HDStruct.VillageAbilityInfo ability = game.DM.vVillageAbilityDataList[VillageAbilityType.RebirthReinforce];
            game.DM.sRebirthPoint.Value = 5;
            game.GM.ClickRebirthLabHouse();
            TownNormalCell cell = PopupManager.instance.GetPopup<TownCommonPopup>(PopupType.TownCommonPopup).vNormalCellList[0];

            // 5 points against a price of 10: refused with a toast, and nothing is spent.
            cell.ClickBuy();
            Assert.Equal(0, ability.mLevel);
            Assert.Equal(5, game.DM.sRebirthPoint.Value);
            Assert.Contains("Common_RebirthPointLack", Toasts());

            // Level 1 costs 10 points; level 2 waits for the building's level 1.
            game.DM.sRebirthPoint.Value = 100;
            cell.ClickBuy();
            Assert.Equal(1, ability.mLevel);
            Assert.Equal(90, game.DM.sRebirthPoint.Value);
            Assert.True(game.DM.GetBuildingAbilityValue(VillageAbilityType.RebirthReinforce) > 0);
            Assert.Equal("Lv.1", cell.LevelLabel.text);
            // The building is still at level 0, so the second level is refused and the points stay
            // at 90.
            cell.ClickBuy();
            Assert.Equal(1, ability.mLevel);
            Assert.Equal(90, game.DM.sRebirthPoint.Value);
            Assert.Contains("AbilityUpBuildingLevelLessText", Toasts());
        }
    }

    [Fact]
    public void MagicStonesBuyMissingExpAndFinishConstruction()
    {
        using (Game game = new Game())
        {
            HDStruct.VillageInfo lab = game.DM.vVillageDataList[BuildingType.RebirthLab];
            // With 40 experience, 60 is missing here. At 0.1 stone each that costs 6 stones,
            // taking 16 down to 10.
            lab.mNowExp = 40;
            game.DM.sCash.Value = 16;
            game.GM.ClickRebirthLabHouse();
            TownCommonPopup popup = PopupManager.instance.GetPopup<TownCommonPopup>(PopupType.TownCommonPopup);

            // 60 missing exp at 0.1 stone each.
            popup.ClickBuildingLevelUp();
            PopupManager.instance.GetPopup<BuyPopup>(PopupType.BuyPopup).ClickYesButton();
            Assert.Equal(10, game.DM.sCash.Value);
            Assert.True(lab.BuildingFlag);

            popup.ClickConstructionFastOkay();
            PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).ClickYesButton();
            // The speed-up costs BuildFastUpgradeCost and finishes the level at once.
            Assert.Equal(10 - Common.BuildFastUpgradeCost, game.DM.sCash.Value);
            Assert.Equal(1, lab.mLevel);
            Assert.False(lab.BuildingFlag);

            // Without the stones the speed-up only points to the shop.
            game.Run(1f);
            // Full experience starts construction without a stone price. Only the speed-up is left
            // short of stones.
            lab.mNowExp = lab.mExp;
            game.GM.ClickRebirthLabHouse();
            popup = PopupManager.instance.GetPopup<TownCommonPopup>(PopupType.TownCommonPopup);
            popup.ClickBuildingLevelUp();
            popup.ClickConstructionFastOkay();
            SelectPopup lack = PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup);
            Assert.Equal("MagicStoneLackTitleText", lack.SelectTitleLabel.text);
            // Declining the shop leaves the construction running at level 1.
            lack.ClickNoButton();
            Assert.True(lab.BuildingFlag);
            Assert.Equal(1, lab.mLevel);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void HeroLevelJobAndReinforceRaiseThePartyDps()
    {
        using (Game game = new Game())
        {
            HDStruct.HeroInfo hero = game.DM.vHeroList[0];
            // A strong hero, so that percent bonuses show in the small party's DPS.
            hero.nLevel = 99;
            // A hero house level of 100 keeps the cap from blocking level 100.
            game.DM.vVillageDataList[BuildingType.HeroHouse].mLevel = 100;
            game.DM.sGold.Value = 6000;
            game.DM.sVillagePoint.Value = 1000;
            game.DM.sCash.Value = 1500;
            game.GM.ClickHeroHouse();
            HeroHouseCell cell = PopupManager.instance.GetPopup<TownCommonPopup>(PopupType.TownCommonPopup).vHeroCellList[0];

            long dps = game.Dungeon.mLongDPS;
            cell.ClickHero1LevelUp();
            PopupManager.instance.GetPopup<HeroLevelUpPopup>(PopupType.HeroLevelUpPopup).ClickYesButton();
            Assert.Equal(100, hero.nLevel);
            // Going from 99 to 100 costs 100 + 99 * 50 = 5050 gold, leaving 950.
            Assert.Equal(6000 - (100 + 99 * 50), game.DM.sGold.Value);
            Assert.True(game.Dungeon.mLongDPS > dps, "hero level: " + dps + " -> " + game.Dungeon.mLongDPS);

            dps = game.Dungeon.mLongDPS;
            cell.ClickHero1ChangeJob();
            JobChangePopup jobs = PopupManager.instance.GetPopup<JobChangePopup>(PopupType.JobChangePopup);
            jobs.vJobCellList[1].ClickUse();
            Assert.Equal(1, hero.nUseJobIndex);
            // The job records that hero index 0 uses it.
            Assert.Equal(0, game.DM.vHeroJobList[1].nUseHeroIndex);
            Assert.True(game.Dungeon.mLongDPS > dps, "job: " + dps + " -> " + game.Dungeon.mLongDPS);

            dps = game.Dungeon.mLongDPS;
            jobs.ClickReinforce();
            PopupManager.instance.GetPopup<JobReinforcePopup>(PopupType.JobReinforcePopup).ClickReinforce();
            Assert.Equal(1, game.DM.vHeroJobList[1].nReinforce);
            // The reinforcement costs 1000 stones: 1500 to 500.
            Assert.Equal(500, game.DM.sCash.Value);
            Assert.True(game.Dungeon.mLongDPS > dps, "reinforce: " + dps + " -> " + game.Dungeon.mLongDPS);
            game.Run(1f);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void HeroLevelCappedByHeroHouseAndPaidInGoldJobsHeldOnceReinforceNeedsStones()
    {
        using (Game game = new Game())
        {
            HDStruct.HeroInfo hero = game.DM.vHeroList[0];
            game.DM.sGold.Value = 50;
            game.DM.sCash.Value = 0;
            game.DM.sVillagePoint.Value = 1000;
            game.GM.ClickHeroHouse();
            HeroHouseCell cell = PopupManager.instance.GetPopup<TownCommonPopup>(PopupType.TownCommonPopup).vHeroCellList[0];

            // At hero house level 0 the level-up popup does not even open.
            cell.ClickHero1LevelUp();
            Assert.False(PopupManager.instance.IsOpened(PopupType.HeroLevelUpPopup));
            Assert.Contains("HeroLevelLackText", Toasts());

            // At house level 1 the popup opens, but 50 gold is too little and nothing is charged.
            game.DM.vVillageDataList[BuildingType.HeroHouse].mLevel = 1;
            cell.ClickHero1LevelUp();
            PopupManager.instance.GetPopup<HeroLevelUpPopup>(PopupType.HeroLevelUpPopup).ClickYesButton();
            Assert.Equal(0, hero.nLevel);
            Assert.Equal(50, game.DM.sGold.Value);
            Assert.Contains("Common_GoldLack", Toasts());

            // A job held by one hero moves to the next hero that takes it.
            cell.ClickHero1ChangeJob();
            PopupManager.instance.GetPopup<JobChangePopup>(PopupType.JobChangePopup).vJobCellList[1].ClickUse();
            PopupManager.instance.GetPopup<JobChangePopup>(PopupType.JobChangePopup).ClickClosePopup();
            game.Run(1f);
            cell.ClickHero2ChangeJob();
            JobChangePopup jobs = PopupManager.instance.GetPopup<JobChangePopup>(PopupType.JobChangePopup);
            jobs.vJobCellList[1].ClickUse();
            Assert.Equal(1, game.DM.vHeroList[1].nUseJobIndex);
            Assert.Equal(0, hero.nUseJobIndex);
            // Job 1 now records the second hero, and the first hero is back on job 0.
            Assert.Equal(1, game.DM.vHeroJobList[1].nUseHeroIndex);

            jobs.ClickReinforce();
            PopupManager.instance.GetPopup<JobReinforcePopup>(PopupType.JobReinforcePopup).ClickReinforce();
            // With 0 stones the reinforcement is refused and the stone shop is offered.
            Assert.Equal(0, game.DM.vHeroJobList[1].nReinforce);
            Assert.Equal("MagicStoneLackTitleText", PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).SelectTitleLabel.text);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void DeckSeatTakesAnOpenedJobAndAJobSitsOnce()
    {
        using (Game game = new Game())
        {
            // Opening job 1 makes the selection list jobs 0 and 1.
            game.DM.vHeroJobList[1].bIsOpened = true;
            SelectDeckPopup deck = PopupManager.instance.CreatePopup<SelectDeckPopup>(PopupType.SelectDeckPopup);
            deck.Setting(DeckType.Gold, DungeonType.GoldDungeon);

            deck.ClickHero1();
            SelectJobPopup select = PopupManager.instance.GetPopup<SelectJobPopup>(PopupType.SelectJobPopup);
            Assert.Equal(new[] { 0, 1 }, select.vCellDataList);
            select.vJobCellList[1].ClickUse();
            Assert.Equal(1, game.DM.vDeckStorage[DeckType.Gold].HeroIndexs[0]);
            Assert.Equal(game.DM.GetRankHeroJobSpriteName(1, 0), deck.HeroSprites[0].spriteName);
            game.Run(1f);
            Assert.False(PopupManager.instance.IsOpened(PopupType.SelectJobPopup));

            deck.ClickHero2();
            PopupManager.instance.GetPopup<SelectJobPopup>(PopupType.SelectJobPopup).vJobCellList[1].ClickUse();
            // A job sits in one seat only. Putting job 1 in the second seat sends the first seat
            // back to job 0.
            Assert.Equal(new[] { 0, 1 }, game.DM.vDeckStorage[DeckType.Gold].HeroIndexs.Take(2));
            Assert.Equal("1", deck.HeroSprites[0].spriteName);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void RebirthResetsTheFloorsAndPaysRebirthPoints()
    {
        using (Game game = new Game())
        {
            HDStruct.DungeonData dungeon = game.Dungeon.mDungeonData;
            dungeon.sDungeonLevel.Value = 150;
            dungeon.sDungeonBestLevel.Value = 150;
            game.GM.ClickRebirthMainHouse();
            RebirthHousePopup popup = PopupManager.instance.GetPopup<RebirthHousePopup>(PopupType.RebirthHousePopup);

            // Floors 1 to 150 of the first dungeon pay ceil(floor / 10) each: 10 * (1 + 2 + ... + 15).
            game.Run(0.1f);
            // The label is read after 0.1 s, once the popup has filled it.
            Assert.Equal("1200", popup.mDungeonRebirthPoints[0].text);
            int shown = int.Parse(popup.mTotalLabel.text.Replace(",", ""));
            popup.ClickRebirth();
            Assert.True(game.RunUntil(() => dungeon.sDungeonLevel.Value == 1, 10f), "no rebirth");
            // The points paid equal the total shown before the rebirth.
            Assert.Equal(shown, game.DM.sRebirthPoint.Value);
            // Rebirth resets the current floor but keeps the best floor.
            Assert.Equal(150, dungeon.sDungeonBestLevel.Value);
            // Rebirth leaves the lab's experience full.
            Assert.Equal(game.DM.vVillageDataList[BuildingType.RebirthLab].mExp, game.DM.vVillageDataList[BuildingType.RebirthLab].mNowExp);
            Assert.Equal(1, game.DM.vAchievementList[AchievementType.Rebirth].nNowCompleteCount);
            Assert.False(game.DM.mRebirthingFlag);
            game.Run(2f);
            // After 2 s the dungeon has climbed at most one floor from 1.
            Assert.True(game.Dungeon.mDungeonData.sDungeonLevel.Value <= 2);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void RebirthRefusedBelowTheMinimumFloorAndTheDoubleOneCostsMagicStones()
    {
        using (Game game = new Game())
        {
            HDStruct.DungeonData dungeon = game.Dungeon.mDungeonData;
            dungeon.sDungeonLevel.Value = Common.RebirthStageMinValue;
            game.DM.sCash.Value = 0;
            game.GM.ClickRebirthMainHouse();
            RebirthHousePopup popup = PopupManager.instance.GetPopup<RebirthHousePopup>(PopupType.RebirthHousePopup);

            // At the minimum floor itself the plain rebirth is refused with a toast.
            popup.ClickRebirth();
            Assert.False(game.DM.mRebirthingFlag);
            Assert.Contains(Toasts(), t => t.StartsWith("RebirthLessStageText"));

            popup.Click2xRebirth();
            Assert.False(game.DM.mRebirthingFlag);
            Assert.Equal("MagicStoneLackTitleText", PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).SelectTitleLabel.text);
            PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).ClickNoButton();

            // Floors 1 to 100 pay 550, doubled.
            game.DM.sCash.Value = Common.RebirthCost + 50;
            popup.Click2xRebirth();
            Assert.True(game.RunUntil(() => dungeon.sDungeonLevel.Value == 1, 10f), "no rebirth");
            Assert.Equal(1100, game.DM.sRebirthPoint.Value);
            Assert.Equal(50, game.DM.sCash.Value);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void ConstructionGoesOnAfterARestart()
    {
        using (Game game = new Game())
        {
            game.DM.vVillageDataList[BuildingType.Market].mNowExp = game.DM.vVillageDataList[BuildingType.Market].mExp;
            game.GM.ClickMarketHouse();
            PopupManager.instance.GetPopup<TownCommonPopup>(PopupType.TownCommonPopup).ClickBuildingLevelUp();
            // The restart happens mid-construction; the timer must carry over.
            game.Restart();

            HDStruct.VillageInfo market = game.DM.vVillageDataList[BuildingType.Market];
            Assert.True(market.BuildingFlag);
            // The remaining time after the restart lies between 1 s and the full build time.
            Assert.InRange(market.mBuildNowTime, 1f, market.mBuildTime);
            // Stepping one second at a time until the remaining time reaches 0, bounded like the
            // timer loop above.
            for (int i = 0; i < market.mBuildTime + 5 && market.mBuildNowTime > 0; i++)
                GameHost.Step(1f);
            game.GM.ClickMarketHouse();
            TownCommonPopup popup = PopupManager.instance.GetPopup<TownCommonPopup>(PopupType.TownCommonPopup);
            Assert.True(popup.OkayButtonObject.activeSelf, "the timer did not end");
            popup.ClickConstructionOkay();
            Assert.Equal(1, market.mLevel);
            Assert.Equal("", game.Thrown());
        }
    }
}
