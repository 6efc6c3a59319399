/// <summary>
/// The game's fixed numbers and texts: costs, limits, odds tables, timers, display formats and the
/// server addresses. Tables by grade are read at sGrade - 1 (grade 1 at index 0, seven grades);
/// tables by grade gap at base grade minus material grade. HDConfig.Common names the same members.
/// </summary>
public class Common
{
    protected Common()
    {
    }

    #region Server
    /// <summary>
    /// Base of the game server's calls ("sign/", "profiles/action", "gotcha/" …). Only the local
    /// server stand-in is named; the engine stand-in sends every request to its one address anyway.
    /// </summary>
    public const string commonURL = "http://127.0.0.1:8090/";
    /// <summary>
    /// Base of the ranking calls; callers add "/ranking", "/ranking2", "/dungeon", "/dinfo" (and
    /// "normal" without a slash).
    /// </summary>
    public const string rURL = "http://127.0.0.1:8090/rank";
    public const int Version = 100;
    public const string DeviceOS = "and";
    public const int RankNetworkVersion = 2;
    /// <summary>
    /// The gamble kinds as the server's gotcha calls name them: the define tickets 5 and 6, the
    /// best gamble and the grade 5 and 6 combinations.
    /// </summary>
    public static readonly string[] GambleDefineKeyword = new string[] { "Define5", "Define6" };
    public const string GambleBestKeyword = "Best";
    public const string Mix5Keyword = "Mix5";
    public const string Mix6Keyword = "Mix6";
    #endregion

    #region Ads
    public const string MobileAdsInitKey = "ca-app-pub-0000000000000000~0000000000";
    /// <summary>
    /// One interstitial per key; AdsManager rotates through them.
    /// </summary>
    public static readonly string[] InterstitialAdKey = new string[]
    {
        "ca-app-pub-0000000000000000/0000000001",
        "ca-app-pub-0000000000000000/0000000002",
    };
    /// <summary>
    /// Seconds before the gold ad bonus can be watched again.
    /// </summary>
    public const int WaitADTime = 600;
    #endregion

    #region Display formats
    public const string numberFormat = "{0:#,##0}";
    public const string TimeFormat = "{0:00}:{1:00}";
    public const string HourTimeFormat = "{0:00}:{1:00}:{2:00}";
    public const string InvenUseFormat = "{0} / {1}";
    /// <summary>
    /// Attack speed (seconds per attack) with two decimals.
    /// </summary>
    public const string DPSFormat = "{0:0.00}";
    public const string PercentFormat = "{0:0.0}%";
    public const string PercentIntFormat = "{0}%";
    /// <summary>
    /// Party DPS change: the score counting up, then the distance in green (up) or red (down).
    /// </summary>
    public const string DPSUpFormat = "{0:#,##0} [00ff00]▲{1:#,##0}[-]";
    public const string DPSDownFormat = "{0:#,##0} [ff0000]▼{1:#,##0}[-]";
    /// <summary>
    /// Rank, then the places moved.
    /// </summary>
    public const string RankingUpFormat = "{0:#,##0} [00ff00]▲{1}[-]";
    public const string RankingDownFormat = "{0:#,##0} [ff0000]▼{1}[-]";
    #endregion

    #region Inventory
    /// <summary>
    /// Rows of five slots owned before any expansion: 4 rows, 20 weapons.
    /// </summary>
    public const int DefaultInventoryCount = 4;
    /// <summary>
    /// Expansions can be bought while the bought count is at most this (one more at the limit).
    /// </summary>
    public const int InventoryPlusMax = 16;
    /// <summary>
    /// Cap of an expansion's price in magic stones (base cost times one plus the bought count).
    /// </summary>
    public const int InventoryMaxCost = 500;
    public const int DefaultRuneInventoryCount = 4;
    public const int RuneInventoryPlusMax = 16;
    /// <summary>
    /// Base price of a rune row, which RuneInventoryBuyCallback charges.
    /// </summary>
    public const int RuneBasicCost = 50;
    public const int RuneInventoryMaxCost = 500;
    #endregion

    #region Weapons by grade (index sGrade - 1)
    /// <summary>
    /// Level cap per grade (30, as the item popup's "Max" label and the tutorial's max-level
    /// weapon read it). Legend weapons can pass 30 by transcending.
    /// </summary>
    public static readonly int[] MaxLevel = new int[] { 30, 30, 30, 30, 30, 30, 30 };
    /// <summary>
    /// Reinforcement cap per grade; grade 1 tops out at 3, as the tutorial's first weapon (+2,
    /// reinforced once to its cap) and its max weapon (+3) show.
    /// </summary>
    public static readonly int[] MaxReinforceValue = new int[] { 3, 7, 9, 11, 13, 15, 20 };
    /// <summary>
    /// Attack (percent of the level's ability) added per reinforcement level.
    /// </summary>
    public static readonly float[] ReinforceAbilityValue = new float[] { 2f, 3f, 4f, 5f, 6f, 8f, 10f };
    /// <summary>
    /// Gold for a reinforcement, by grade and by the reinforcement level reached so far (0 to
    /// MaxReinforceValue - 1): the grade's base times one plus the level.
    /// </summary>
    public static readonly int[,] WeaponReinforceCost = MakeReinforceCost(new int[] { 100, 300, 1000, 3000, 10000, 30000, 100000 }, 20);
    /// <summary>
    /// Magic stones for a sure reinforcement (the blessing).
    /// </summary>
    public static readonly int[] WeaponReinforceBlessCost = new int[] { 10, 20, 30, 50, 80, 120, 200 };
    /// <summary>
    /// Gold per tenth of durability repaired.
    /// </summary>
    public static readonly int[] WeaponRepairCost = new int[] { 10, 20, 40, 80, 160, 320, 640 };
    /// <summary>
    /// Magic stones for repairing at once instead of paying gold.
    /// </summary>
    public const int WeaponRepairMagicStoneCost = 10;
    /// <summary>
    /// Gold for combining two weapons of the grade into one of the next.
    /// </summary>
    public static readonly int[] CombinationCost = new int[] { 1000, 5000, 20000, 100000, 500000, 2000000, 10000000 };
    /// <summary>
    /// Magic stones for changing a combined weapon's abilities, and for each ability locked.
    /// </summary>
    public static readonly int[] ChangeAbilityCost = new int[] { 10, 20, 30, 50, 80, 120, 200 };
    public static readonly int[] AbilityLockCost = new int[] { 5, 10, 15, 25, 40, 60, 100 };
    /// <summary>
    /// Levels a legend weapon gains by transcending above 30 (the legend sheet has one
    /// transcend-experience column per level).
    /// </summary>
    public const int TranscendMaxLevel = 9;
    /// <summary>
    /// Weapon sheet index of the first reinforce item (the hammers); Start + k is the hammer for
    /// grade k + 1, seven in all.
    /// </summary>
    public const int ReinforceItemStartIndex = 68;
    #endregion

    #region Reinforcement odds (index: base grade - material grade)
    /// <summary>
    /// Success percent by grade gap; 0 means the material is too weak to use. Grade 7 weapons use
    /// the 7Grade tables. A material of the same grade always succeeds (so ReinforcePopup offers no
    /// premium for it, and the tutorial's one reinforce cannot fail).
    /// </summary>
    public static readonly int[] ReinforceSucccessPercent = new int[] { 100, 30, 15, 5, 0, 0, 0 };
    public static readonly int[] ReinforceSuccess7GradePercent = new int[] { 100, 15, 5, 0, 0, 0, 0 };
    /// <summary>
    /// Success percent added to the weapon after a failure, by grade gap.
    /// </summary>
    public static readonly int[] ReinforceFailedExp = new int[] { 10, 6, 3, 1, 0, 0, 0 };
    public static readonly int[] ReinforceFailed7Exp = new int[] { 6, 3, 1, 0, 0, 0, 0 };
    #endregion

    #region Sell, disassemble, repair
    /// <summary>
    /// Magic stones for selling at twice the gold, and for disassembling for twice the goods.
    /// </summary>
    public const int SellWeapon2XCost = 5;
    public const int Disassemble2XCost = 5;
    #endregion

    #region Building experience
    /// <summary>
    /// Town building experience: per grade of a combined weapon (forge), per weapon exp level
    /// (forge), per reinforcement level (forge), per durability repaired (forge), per gold sold
    /// (market), per rebirth point (rebirth lab) and per legend gamble (legend lab).
    /// </summary>
    public const int WeaponCombinationPerExp = 10;
    public const int WeaponLevelUpPerExp = 1;
    public const int WeaponReinforcePerExp = 5;
    public const int WeaponRepairPerExp = 1;
    public const int WeaponSellPerExp = 1;
    public const int RebirthPointPerExp = 10;
    public const int LegendLabPoint_Gamble1 = 10;
    public const int LegendLabPoint_Gamble2 = 30;
    public const int LegendLabPoint_Gamble3 = 100;
    public const int LegendLabPoint_Gamble3x10 = 1000;
    #endregion

    #region Gambles (weights, read by GetGambleIndex / GetLottery / GetGambleRandomTier)
    /// <summary>
    /// Weights of the grades Star1..Star7 (Grade order) per gamble kind.
    /// </summary>
    public static readonly int[] NormalGamblePer = new int[] { 50, 30, 15, 5, 0, 0, 0 };
    public static readonly int[] BestGamblePer = new int[] { 0, 0, 50, 35, 12, 3, 0 };
    public static readonly int[] Gamble1Per = new int[] { 40, 35, 20, 5, 0, 0, 0 };
    public static readonly int[] Gamble2Per = new int[] { 0, 40, 35, 20, 5, 0, 0 };
    public static readonly int[] Gamble3Per = new int[] { 0, 0, 0, 60, 30, 9, 1 };
    /// <summary>
    /// Weights of the weapon tiers 0..4 inside the drawn grade.
    /// </summary>
    public static readonly int[] BestGambleTier = new int[] { 10, 20, 30, 25, 15 };
    public static readonly int[] FreeGambleRewardTier = new int[] { 40, 30, 15, 10, 5 };
    /// <summary>
    /// Price of the four gambles shown in the shop, in its cell order: normal, best and ten best
    /// draws at once (nine draws' price) in magic stones, then the powder draw in magic powder.
    /// </summary>
    public static readonly int[] GambleCost = new int[] { 30, 100, 900, 10 };
    /// <summary>
    /// Rune draws: the drawn slot is added to the range start to give the rune's reinforcement
    /// (0 is a one-star rune).
    /// </summary>
    public static readonly int[] NormalRuneTier = new int[] { 60, 30, 10 };
    public const int NormalRuneRange = 0;
    public static readonly int[] BestRuneTier = new int[] { 50, 30, 15, 5 };
    public const int BestRuneRange = 2;
    public static readonly int[] PowderRuneTier = new int[] { 80, 20 };
    public const int PowderRuneRange = 0;
    #endregion

    #region Free factories and ad rewards
    /// <summary>
    /// Claims per day and seconds between claims of each free factory or ad reward.
    /// FreeFactoryPopup counts magic stone claims down from 20.
    /// </summary>
    public const int FreeMagicStoneFactoryDailyMaxCount = 20;
    public const int FreeMagicStoneFactoryRemainTime = 1800;
    /// <summary>
    /// Magic stones by claim index min(20 - claims left, 5).
    /// </summary>
    public static readonly int[] FreeMagicRewardValue = new int[] { 1, 1, 2, 2, 3, 3 };
    public const int FreeGambleFactoryDailyMaxCount = 5;
    public const int FreeGambleFactoryRemainTime = 3600;
    /// <summary>
    /// Weights of the free gamble results: 0-3 normal tickets, 4-6 best tickets, the count from
    /// FreeGambleRewardValue at the same index.
    /// </summary>
    public static readonly int[] FreeGambleLottery = new int[] { 40, 25, 15, 5, 10, 4, 1 };
    public static readonly int[] FreeGambleRewardValue = new int[] { 1, 2, 3, 5, 1, 2, 3 };
    public const int FreeGoldADDailyMaxCount = 10;
    public const int FreeGoldADRemainTime = 600;
    public const int FreeGoldADRewardValue = 10000;
    public const int FreeTicketADDailyMaxCount = 5;
    public const int FreeTicketADRemainTime = 1800;
    public const int FreeHammerADDailyMaxCount = 5;
    public const int FreeHammerADRemainTime = 1800;
    public const int FreeMagicStoneVideoADDailyMaxCount = 10;
    public const int FreeMagicStoneVideoADRemainTime = 600;
    public const int FreeMagicStoneVideoADRewardValue = 5;
    #endregion

    #region Tickets
    /// <summary>
    /// Most tickets of each dungeon kind held by charging, and seconds to charge one.
    /// </summary>
    public const int SpecialTicketMax = 5;
    public const float SpecialTicketCreateTime = 1800f;
    public const int GoldTicketMax = 3;
    public const float GoldTicketCreateTime = 3600f;
    public const int TreasureTicketMax = 3;
    public const float TreasureTicketCreateTime = 3600f;
    public const int WorldTicketMax = 5;
    public const float WorldTicketCreateTime = 1800f;
    #endregion

    #region Item auto-management
    /// <summary>
    /// Seconds of auto-management bought (shown in minutes) and its prices.
    /// </summary>
    public const int ItemManageTime1 = 1800;
    public const int ItemManageTime2 = 3600;
    public const int ItemManageTime3 = 10800;
    public const int ItemManageTime4 = 86400;
    public const int ItemManageTimeBuyMagicPowder = 10;
    public const int ItemManageTimeBuyMagicStone = 50;
    #endregion

    #region Dungeons
    /// <summary>
    /// Best floors needed to open the first five dungeons: row = dungeon type, column k = the best
    /// floor that dungeon type k must reach (NormalDungeon2 needs NormalDungeon1 at 50,
    /// NormalDungeon3 needs NormalDungeon1 at 100 and NormalDungeon2 at 50 …).
    /// </summary>
    public static readonly int[,] DungeonOpenCondition = new int[,]
    {
        { 0, 0, 0, 0 },
        { 50, 0, 0, 0 },
        { 100, 50, 0, 0 },
        { 150, 100, 50, 0 },
        { 200, 150, 100, 50 },
    };
    /// <summary>
    /// Percent of extra monster experience and gold per ExpLevelPerAcc / GoldLevelPerAcc floors.
    /// </summary>
    public const int DungeonFloorExp = 10;
    public const int DungeonFloorGold = 10;
    /// <summary>
    /// Attack percent per party level (times 100 into the hundredths-of-a-percent total).
    /// </summary>
    public const float PartyLevelPerAttValue = 0.5f;
    /// <summary>
    /// Attack percent against a monster whose attribute the weapon beats ([0]) or is beaten by
    /// ([1]).
    /// </summary>
    public static readonly int[] AttributeAccValues = new int[] { 50, -30 };
    /// <summary>
    /// Weekly dungeon damage multiplier when the party DPS is below, inside or above the
    /// monster's DPS range.
    /// </summary>
    public static readonly float[] WeelyDPSPlus = new float[] { 0.8f, 1f, 1.2f };
    /// <summary>
    /// Most dungeons the game runs at once.
    /// </summary>
    public const int DungeonCreateMaxValue = 5;
    public const float SpecialDungeonEndTime = 60f;
    /// <summary>
    /// Seconds between ranking refreshes in a dungeon, and minutes a ranking list stays cached.
    /// </summary>
    public const float DungeonInfomationRefreshTime = 10f;
    public const int RankingRefreshLimitTime = 5;
    public const float WorldDungeonTouchRandomTime = 5f;
    /// <summary>
    /// Vertical centre of the world map's camera travel in world units (-25810 / 640).
    /// </summary>
    public const float WorldMapBoundaryY = -40.328125f;
    /// <summary>
    /// Treasure dungeon boss: the HP fractions at which it disables weapons ([1] first, then
    /// [0]), the percent chance per weapon and the seconds a weapon stays disabled.
    /// </summary>
    public static readonly float[] TreasureDungeonHPPercent = new float[] { 0.3f, 0.6f };
    public const int TreasureDungeonMonsterSkillPer = 30;
    public const float TreasureDungeonSkillTime = 5f;
    /// <summary>
    /// Dragon raid: the same for the boss time left, and how many weapons it tries to disable;
    /// DragonRaidConditionCount is the world stars needed per difficulty.
    /// </summary>
    public static readonly float[] DragonRaidTimePercent = new float[] { 0.3f, 0.6f };
    public const int DragonRaidInabilityCount = 2;
    public const int DragonRaidMonsterSkillPer = 30;
    public const float DragonRaidSkillTime = 5f;
    public static readonly int[] DragonRaidConditionCount = new int[] { 30, 60, 90 };
    #endregion

    #region Gift boxes
    /// <summary>
    /// Seconds a gift box waits; boxes per drop; per 100 draws how many are gold, attribute stones
    /// and magic stones; the random ranges of each; play seconds between magic stone boxes.
    /// </summary>
    public const float GiftWaitTime = 10f;
    public const int GiftBoxN = 3;
    public static readonly int[] GiftBoxProduct = new int[] { 70, 25, 5 };
    public static readonly int[] GiftBoxGoldN = new int[] { 1, 4 };
    public static readonly int[] GiftBoxAttributeN = new int[] { 1, 4 };
    public static readonly int[] GiftBoxMagicStone = new int[] { 1, 3 };
    public const int GiftMagicStoneLimitTime = 600;
    #endregion

    #region Offline reward
    /// <summary>
    /// Gold per second away, capped.
    /// </summary>
    public const int OfflineGoldSec = 2;
    public const int OfflineGoldMaxReward = 100000;
    #endregion

    #region Rebirth
    /// <summary>
    /// Magic stones to rebirth, the floor of the first dungeon it needs, the per-dungeon divisor of
    /// stage points, the floors at which the RebirthReinforce2..5 bonuses apply, village points per
    /// 10% bonus step, points per grade 7 weapon and the macro check count that gives a reward.
    /// </summary>
    public const int RebirthCost = 100;
    public const int RebirthStageMinValue = 100;
    public static readonly int[] RebirthStagePoint = new int[] { 10, 10, 10, 10, 10 };
    public static readonly int[] RebirthAbilityFloorValue = new int[] { 100, 200, 300, 400 };
    public const int RebirthVillageBonusPoint = 100;
    public const int Rebirth7GradePoint = 100;
    public const int RebirthMacroRewardCount = 3;
    #endregion

    #region Town
    /// <summary>
    /// Magic stones to finish a construction at once.
    /// </summary>
    public const int BuildFastUpgradeCost = 10;
    /// <summary>
    /// Town decorations that level up (to 12; GameMain.TownUpgradeStructures holds one sprite each)
    /// and the village points each level gives; past 12 every upgrade gives TownStructureMaxPoint,
    /// up to VillagePointMax.
    /// </summary>
    public const int TownUpgradeStructureCount = 5;
    public static readonly int[] TownStructurePoint = new int[] { 100, 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100, 1200 };
    public const int TownStructureMaxPoint = 1500;
    public const int VillagePointMax = 9999999;
    /// <summary>
    /// Local notification id, title and text keys of each building (BuildingType order); ids 0 and
    /// 1 are the daily reminders.
    /// </summary>
    public static readonly int[] LocalPushIndex = new int[] { 10, 11, 12, 13, 14, 15, 16 };
    public static readonly string[] LocalPushTitles = new string[]
    {
        "LocalPushBuildTitleText", "LocalPushBuildTitleText", "LocalPushBuildTitleText", "LocalPushBuildTitleText",
        "LocalPushBuildTitleText", "LocalPushBuildTitleText", "LocalPushBuildTitleText",
    };
    public static readonly string[] LocalPushComments = new string[]
    {
        "LocalPushRebirthLabText", "LocalPushLegendLabText", "LocalPushAttributeLabText", "LocalPushSpiritHouseText",
        "LocalPushForgeHouseText", "LocalPushMarketText", "LocalPushHeroHouseText",
    };
    /// <summary>
    /// Highest reinforcement of a hero job.
    /// </summary>
    public const int HeroJobMaxReinforce = 5;
    #endregion

    #region Attendance, daily missions
    /// <summary>
    /// Stage of the first dungeon that opens attendance.
    /// </summary>
    public const int AttendOpenStage = 30;
    /// <summary>
    /// Seven-day attendance: special tickets, normal gamble tickets, gold, best gamble tickets,
    /// magic stones, attribute stones of every kind, best gamble tickets.
    /// </summary>
    public static readonly int[] AttendRewardValue = new int[] { 3, 5, 100000, 1, 100, 50, 3 };
    public const int Junior1RewardValue = 50000;
    public const int Junior2RewardValue = 50;
    /// <summary>
    /// Daily missions to clear for the last reward, and that reward.
    /// </summary>
    public const int DailyMissionLastValue = 10;
    public const HDDefine.RewardType DailyMissionLastRewardType = HDDefine.RewardType.Define5Ticket;
    public const int DailyMissionLastRewardValue = 1;
    #endregion

    #region Tutorial
    /// <summary>
    /// Seconds per letter of the tutorial's talk.
    /// </summary>
    public const float TutorialCommentTextSpeed = 0.03f;
    #endregion

    static int[,] MakeReinforceCost(int[] baseCost, int levels)
    {
        int[,] table = new int[baseCost.Length, levels];
        for (int g = 0; g < baseCost.Length; g++)
        {
            for (int r = 0; r < levels; r++)
            {
                table[g, r] = baseCost[g] * (r + 1);
            }
        }
        return table;
    }
}
