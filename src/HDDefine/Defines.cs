/*
 * Enumerations used across the game for scenes, popups, dungeons, skills, items, runes, buildings,
 * rewards, store products, ads and countries, all in one namespace. Most members get implicit
 * numbers in listed order. Some put None at -1 so the first real member is 0, and many end with a
 * Max equal to the number of members from 0 up to it. Many enums repeat another's order
 * (AttributeType, Grade, DungeonType, building order), so a value often maps across types by a
 * fixed offset. Inserting a member mid-list renumbers every later implicit member.
 */
using LanviRex;
using HDSound;
using System;
using System.Text;

/// <summary>
/// 게임에서 사용되는 상수들의 집합(이넘체)
/// </summary>
namespace HDDefine
{    
    /// <summary>
    /// 게임에서 사용되는 씬의 종류
    /// </summary>
    public enum SceneType
    {
        /// <summary>
        /// None takes -1, so Title is 0 and Game 1; Max is then 2, the number of real scenes.
        /// </summary>
        None = -1,
        Title,  //  타이틀 씬(초기 실행시 첫화면)
        Game,  //  게임 씬(게임 시작후 보여지는 화면)
        Max,
    }
    /// <summary>
    /// Numbers are explicit and rise in listed order, from None (0) through the two fades to
    /// Complete (4), so a later state compares greater than an earlier one; Max is 5.
    /// </summary>
    public enum LoadingState
    {
        None = 0,
        LoadScreenFadeIn = 1,
        Loading = 2,
        LoadScreenFadeOut = 3,
        Complete = 4,
        Max = 5
    }
    public enum PopupStyle
    {
        Ok, //버튼 1개
        OKCancle  //버튼 2개  -    중앙 기준 왼쪽이 cancle, 오른쪽이 ok
    }
    public enum PopupAddType //스택 구조를 가진다.
    {
        Overlap, // 최상단 팝업 전면에 다른 팝업을 보여줄때 (예외 Expose팝업과 전체화면 팝업의 경우). 2개 중첩
        Push,  // 화면상에 기존 팝업(혹은 팝업들)을 남겨두고 뒤에 다른 팝업 추가시킬때. Back키로 한단계씩 닫힘
        PrevDelete, // 화면상에 기존 팝업(혹은 팝업들)을 닫고 추가시킬때. Back키로 바로 이전 스테이트로 이동
        MAX
    }
    public enum PopupAnimationType
    {
        UpDown,
        Scale1,
        Scale2,
        Left,
        Right,
        DownUp,
        Toast,
        MAX
    }
    /// <summary>
    /// Listed from 0 with no explicit values, so TextPopup is 69 and Max 70, the number of popup
    /// kinds; a new kind placed just before Max keeps Max equal to the count, while one placed
    /// mid-list renumbers every popup after it.
    /// </summary>
    public enum PopupType 
    {        
        InventoryItemPopup,
        CombinationPopup,
        ReinforcePopup,
        UnconditionalPopup,
        LevelUpPopup,
        RepairPopup,
        SellPopup,
        SelectPopup,
        DisassemblePopup, //분해
        CombinationResultPopup,
        AbilityChangePopup,
        SkillUpPopup,
        BuyPopup,
        DungeonPopup,
        SpecialDungeonResultPopup,
        TownCommonPopup,
        HeroLevelUpPopup,
        JobChangePopup,
        JobReinforcePopup,
        RebirthHousePopup,
        AchievementPopup,
        OfflineRewardPopup,
        LegendForgePopup,
        LegendForgeItemPopup,
        CollectPopup,
        ShopPopup,
        GamblePopup,
        GamblePackagePopup,
        TodayRewardPopup,
        PreferencePopup,
        CouponPopup,
        VocPopup,
        BuffSelectPopup,
        RankingPopup,
        RankingInfoPopup,
        NicknameChangePopup,
        UnMacroPopup,
        RankingItemInfoPopup,
        BannerPopup,
        ExitPopup,
        ReviewPopup,
        MagicStoneShopPopup,
        ChallengeGetPopup,
        DailyGetPopup,
        LanguagePopup,
        AllRepairPopup,
        SelectDeckPopup,
        SelectJobPopup,
        SelectItemPopup,
        JuniorAttendPopup,
        NormalAttendPopup,
        DailyMissionPopup,
        ItemManagePopup,
        ItemManageTimeBuyPopup,
        WorldSelectPopup,
        RuneInventoryPopup,
        RuneInfoPopup,
        RuneCombinationPopup,
        RuneUsePopup,
        RuneEquipPopup,
        RuneGamblePopup,
        DailyHammerGetPopup,
        EventBannerPopup,
        MoneyStorePopup,
        TranscendPopup,
        OfferwallPopup,
        FreeFactoryPopup,
        EventPopup,
        FreeHammerFactoryPopup,
        TextPopup, 
        Max,
    }
    /// <summary>
    /// Star1 to Star7 are 0 to 6, so a one-based star count n is Grade n - 1 (three stars is Star3
    /// = 2). EPIC reuses 5, so a switch cannot list both EPIC and Star6 as case labels, and turning
    /// 5 into text may give either name.
    /// </summary>
    public enum Grade
    {
        Star1,
        Star2,
        Star3,
        Star4,
        Star5,
        Star6,
        Star7,
        /// <summary>
        /// The epic grade (WeaponGrade.WE) under its letter name; the same value as Star6.
        /// </summary>
        EPIC = Star6
    }
    public enum DungeonState
    {
        None,
        Lock,        
        Playing,
        Waiting,
        MonsterDeadCeremony
    }
    /// <summary>
    /// Fire is fixed at 0 and the rest follow, ending at Neutral = 6 and Max = 7. DeckType,
    /// DungeonType, skill, rune, reward and village entries list elements in this order, so an
    /// element often maps to them by a constant offset; the notes there say where the order breaks.
    /// </summary>
    public enum AttributeType
    {
        Fire = 0,
        Water,
        Thunder,
        Earth,
        Dark,
        Light,
        Neutral,
        Max
    }
    public enum MonsterDeadAnimationState
    {
        None,
        ItemEffect,
        DieEffect,
        Disappear
    }
    public enum AttributeGoodsType
    {
        Stone,
        Powder,
        Max
    }
    public enum EquipmentType
    {
        Weapon,
        Shield,
        Shoes,
        Helmet,
        Neclace,
        Earring
    }
  
    public enum InventoryType
    {
        Weapon,
        Rune,
        Item
    }
    /// <summary>
    /// None is -1, NormalDungeon1 0 through DragonRaid 15, Max 16. FireDungeon to LightDungeon (6
    /// to 11) are AttributeType plus 6 in the same order; NoneDungeon (12) is a separate member
    /// from None (-1).
    /// </summary>
    public enum DungeonType
    {
        None = -1,
        NormalDungeon1,
        NormalDungeon2,
        NormalDungeon3,
        RebirthDungeon,
        MagicDungeon,
        GoldDungeon,
        FireDungeon,
        WaterDungeon,
        ThunderDungeon,
        EarthDungeon,
        DarkDungeon,
        LightDungeon,
        NoneDungeon,
        TreasureDungeon,
        WorldDungeon,
        DragonRaid,
        Max
    }
    /// <summary>
    /// None is 0, so Attend to NormalDungeon are 1 to 10, MissionCount is 11 and Max 12.
    /// </summary>
    public enum DailyMissionType
    {
        None,
        Attend,
        MonsterKill,
        BossMonsterKill,
        Reinfroce,
        Sell,
        Disassamble,
        Rebirth,
        SpecialDungeon,
        Mix,
        NormalDungeon,
        MissionCount,
        Max
    }
    public enum UniversalType
    {
        Character,
        Equipment,
        Item
    }
    public enum EffectType
    {
        SwordSlash1,
        SwordSlash2,
        SwordSlash3,
        SwordSlash4,
        Max
    }
    public enum EffectState
    {
        None,
        Play,
        Max
    }
    public enum SkillTargetType
    {
        Single,
        Multi,
        Max
    }
    public enum SkillPurposeType
    {
        Buff,
        DeBuff,
        OneShot,                
        Max
    }
    public enum SkillUseState
    {
        None,
        Use,
        Using,
        Effect,
        Waiting,
        Ready
    }
    public enum ItemManageUseType {
        NotUse,
        Sell,
        Diassamble
    }

    public enum SkillUseType {
        Active,
        Passive,
        Max
    }

    /// <summary>
    /// None is -1 and the passives run from Passive_AttUp = 0 to Passive_MonsterHealDown = 23; the
    /// numbers 47 to 99 carry no name.
    /// </summary>
    public enum SkillType
    {
        None = -1,
        Passive_AttUp,
        Passive_AttMaxUp,
        Passive_AttSpeedUp,
        Passive_CriticalPerUp,
        Passive_CriticalUp,
        Passive_SellCostUp,
        Passive_ExpUp,
        Passive_PartyExpUp,
        Passive_GoldUp,
        Passive_AttributeFireAttUp,
        Passive_AttributeWaterAttUp,
        Passive_AttributeThunderAttUp,
        Passive_AttributeEarthAttUp,
        Passive_AttributeDarkAttUp,
        Passive_AttributeLightAttUp,
        Passive_AttributeNeutralAttUp,
        Passive_CooltimeDown,
        Passive_DoubleAttack,
        Passive_TripleAttack,
        Passive_BossMonAttDamageUp,
        Passive_NormalMonAttDamageUp,
        Passive_MonsterDefDown,
        Passive_MonsterDexDown,
        Passive_MonsterHealDown,

        /// <summary>
        /// Actives continue unbroken from 24 to 46. There is no Active_SellCostUp, so the gap to
        /// the matching passive is 24 for the first five (Active_AttUp 24 against Passive_AttUp 0)
        /// and 23 from ExpUp on (Active_ExpUp 29 against Passive_ExpUp 6).
        /// </summary>
        Active_AttUp,
        Active_AttMaxUp,
        Active_AttSpeedUp,
        Active_CriticalPerUp,
        Active_CriticalUp,
        Active_ExpUp,
        Active_PartyExpUp,
        Active_GoldUp,
        Active_AttributeFireAttUp,
        Active_AttributeWaterAttUp,
        Active_AttributeThunderAttUp,
        Active_AttributeEarthAttUp,
        Active_AttributeDarkAttUp,
        Active_AttributeLightAttUp,
        Active_AttributeNeutralAttUp,
        Active_CooltimeDown,
        Active_DoubleAttack,
        Active_TripleAttack,
        Active_BossMonAttDamageUp,
        Active_NormalMonAttDamageUp,
        Active_MonsterDefDown,
        Active_MonsterDexDown,
        Active_MonsterHealDown,

        /// <summary>
        /// Jumps to 100: the five groups of three take 100 to 114, so Active_MonsterAttSpecial2_1
        /// is 103 and Active_CriticalMulti1_1 is 112.
        /// </summary>
        Active_MonsterAttSpecial1_1 = 100,
        Active_MonsterAttSpecial1_2,
        Active_MonsterAttSpecial1_3,

        Active_MonsterAttSpecial2_1,
        Active_MonsterAttSpecial2_2,
        Active_MonsterAttSpecial2_3,

        Active_MonsterAttSpecial3_1,
        Active_MonsterAttSpecial3_2,
        Active_MonsterAttSpecial3_3,

        Active_CriticalAttack1_1,
        Active_CriticalAttack1_2,
        Active_CriticalAttack1_3,

        Active_CriticalMulti1_1,
        Active_CriticalMulti1_2,
        Active_CriticalMulti1_3,
                
        /// <summary>
        /// Max is 115, one past the last special, not the number of members.
        /// </summary>
        Max
    }        
        
    /// <summary>
    /// None is -1 and Gold 0, so Week_Fire to Week_Neutral (1 to 7) are AttributeType plus 1:
    /// Week_Water is 2 for Water 1. Treasure, World and DragonRaid take 8 to 10 and Max is 11.
    /// </summary>
    public enum DeckType
    {
        None = -1,
        Gold,
        Week_Fire,
        Week_Water,
        Week_Thunder,
        Week_Earth,
        Week_Dark,
        Week_Light,
        Week_Neutral,
        Treasure,
        World,
        DragonRaid,
        Max
    }
    public enum SelectDungeonType
    {
        NormalDungeon,
        GoldDungeon,
        SpecialDungeon,
        TreasureDungeon,
        WorldDungeon
    }
    public enum WorldMapDifficultyType
    {
        Normal,
        Hard,
        Hell,
        Max
    }
    public enum WorldMonsterTouchType
    {
        None = -1,
        LeftTop,
        RightTop,
        LeftBottom,
        RightBottom,
        Max
    }
    public enum DragonSkillType
    {
        None,
        DexUp,
        DefUp,
        HpUp,
        DoubleTriple,
        ImpossibleAttack,
        ImpossibleSkill,
        AttributeInvincibility,
        Max
    } 
    public enum ItemGambleType
    {
        Normal,
        Best,
        BossDrop,
        Gamble1,
        Gamble2,
        Gamble3,
        Mix,
        GambleBonus,
        Define1,
        Define2,
        Define3,
        Define4,
        Define5,
        Define6,
        Tutorial,
        Legend,
    }
    public enum TimeType
    {
        None,
        NTP,
        Local
    }
    public enum HeroJobAbilityType
    {
        AttackUp,
        AttackSpeedUp,
        CriticalPercentUp,
        BossDamageUp,
        /// <summary>
        /// FireWeaponAttackUp to LightWeaponAttackUp (4 to 9) follow AttributeType order at
        /// AttributeType plus 4, with no Neutral entry; Max is 26.
        /// </summary>
        FireWeaponAttackUp,
        WaterWeaponAttackUp,
        ThunderWeaponAttackUp,
        EarthWeaponAttackUp,
        DarkWeaponAttackUp,
        LightWeaponAttackUp,
        CriticalUp,
        MonsterDefDecrease,
        BossDefDecrease,
        AttackSpeedFixed,
        SkillCooltimeDecrease,
        GoldUp,
        MaxAttackUp,
        ExpUp,
        PartyExpUp,
        DexIgnore,
        DurabilityIgnore,
        WeeklyDungeonAttackUp,
        TreasureDungeonAttackUp,
        GoldDungeonAttackUp,
        WorldDungeonAttackUp,
        WorldDungeonRuneGetPerUp,
        Max
    }
    /// <summary>
    /// RebirthReinforce is 0, and Star1WeaponAttUp to Star7WeaponAttUp are 1 to 7, one above the
    /// Grade of the same star (Star4 is 3, Star4WeaponAttUp is 4).
    /// </summary>
    public enum VillageAbilityType
    {
        RebirthReinforce,
        Star1WeaponAttUp,
        Star2WeaponAttUp,
        Star3WeaponAttUp,
        Star4WeaponAttUp,
        Star5WeaponAttUp,
        Star6WeaponAttUp,
        Star7WeaponAttUp,
        /// <summary>
        /// The dungeon entries 8 to 14 list Light (12) before Dark (13), the reverse of
        /// AttributeType, so only Fire to Earth and Neutral sit at AttributeType plus 8.
        /// </summary>
        FireDungeonUp,
        WaterDungeonUp,
        ThunderDungeonUp,
        EarthDungeonUp,
        LightDungeonUp,
        DarkDungeonUp,
        NeurtalDungeonUp,
        /// <summary>
        /// The gold entries 15 to 19 list the dungeons as DungeonType does (NormalDungeon1 to
        /// MagicDungeon, 0 to 4), so each is DungeonType plus 15.
        /// </summary>
        Normal1DungeonGoldUp,
        Normal2DungeonGoldUp,
        Normal3DungeonGoldUp,
        RebirthDungeonGoldUp,
        MagicDungeonGoldUp,
        /// <summary>
        /// FireAttributeUp to NeutralAttributeUp (20 to 26) keep AttributeType order, at
        /// AttributeType plus 20.
        /// </summary>
        FireAttributeUp,
        WaterAttributeUp,
        ThunderAttributeUp,
        EarthAttributeUp,
        DarkAttributeUp,
        LightAttributeUp,
        NeutralAttributeUp,

        /// <summary>
        /// Party exp (27 to 31) and weapon exp (32 to 36) list MagicDungeon before RebirthDungeon,
        /// the reverse of DungeonType, so the last two break the offset: MagicDungeonPartyExpUp is
        /// 30 while DungeonType.MagicDungeon is 4.
        /// </summary>
        NormalDungeon1PartyExpUp,
        NormalDungeon2PartyExpUp,
        NormalDungeon3PartyExpUp,
        MagicDungeonPartyExpUp,
        RebirthDungeonPartyExpUp,

        NormalDungeon1WeaponExpUp,
        NormalDungeon2WeaponExpUp,
        NormalDungeon3WeaponExpUp,
        MagicDungeonWeaponExpUp,
        RebirthDungeonWeaponExpUp,

        /// <summary>
        /// Attribute sell entries are 37 to 43 in AttributeType order (AttributeType plus 37); the
        /// star sell entries follow at 44 to 50, Grade plus 44.
        /// </summary>
        FireAttributeSellCostUp,
        WaterAttributeSellCostUp,
        ThunderAttributeSellCostUp,
        EarthAttributeSellCostUp,
        DarkAttributeSellCostUp,
        LightAttributeSellCostUp,
        NeutralAttributeSellCostUp,

        Star1SellCostUp,
        Star2SellCostUp,
        Star3SellCostUp,
        Star4SellCostUp,
        Star5SellCostUp,
        Star6SellCostUp,
        Star7SellCostUp,

        /// <summary>
        /// RebirthReinforce2 to RebirthReinforce5 are 51 to 54, far from RebirthReinforce at 0; Max
        /// is 55.
        /// </summary>
        RebirthReinforce2,
        RebirthReinforce3,
        RebirthReinforce4,
        RebirthReinforce5,
        Max
    }
    public enum RuneType
    {
        Triangle,
        Rectangle,
        Pentagon,
        Hexagon,
        Circle,
        Star,
        Max
    }

    public enum RuneGetAbilityType
    {
        AttackUp,
        CriticalUp,
        AttackMaxUp,
        Max
    }

    /// <summary>
    /// Groups follow RuneType order, and each Rectangle, Hexagon and Star group is in AttributeType
    /// order: Triangle 0 to 3, Rectangle 4 to 10, Pentagon 11 to 14, Hexagon 15 to 21, Circle 22 to
    /// 25, Star 26 to 32, Max 33. So Rectangle_WaterAttackUp is 5, Water 1 plus 4.
    /// </summary>
    public enum RuneAbilityType
    {
        Triangle_4AttackUp,
        Triangle_5AttackUp,
        Triangle_6AttackUp,
        Triangle_7AttackUp,

        Rectangle_FireAttackUp,
        Rectangle_WaterAttackUp,
        Rectangle_ThunderAttackUp,
        Rectangle_EarthAttackUp,
        Rectangle_DarkAttackUp,
        Rectangle_LightAttackUp,
        Rectangle_NeurtalAttackUp,

        Pentagon_4CriticalUp,
        Pentagon_5CriticalUp,
        Pentagon_6CriticalUp,
        Pentagon_7CriticalUp,

        Hexagon_FireCriticalUp,
        Hexagon_WaterCriticalUp,
        Hexagon_ThunderCriticalUp,
        Hexagon_EarthCriticalUp,
        Hexagon_DarkCriticalUp,
        Hexagon_LightCriticalUp,
        Hexagon_NeurtalCriticalUp,

        Circle_4MaxAttackUp,
        Circle_5MaxAttackUp,
        Circle_6MaxAttackUp,
        Circle_7MaxAttackUp,

        Star_FireMaxAttackUp,
        Star_WaterMaxAttackUp,
        Star_ThunderMaxAttackUp,
        Star_EarthMaxAttackUp,
        Star_DarkMaxAttackUp,
        Star_LightMaxAttackUp,
        Star_NeurtalMaxAttackUp,
        Max
    }
    /// <summary>
    /// None is 0, so Grade1 to Grade6 are 1 to 6, one above Grade.Star1 to Grade.Star6 (Star3 is 2,
    /// Grade3 is 3), and Legend is 7.
    /// </summary>
    public enum LimitGradeType
    {
        None = 0,
        Grade1,
        Grade2,
        Grade3,
        Grade4,
        Grade5,
        Grade6,
        Legend,
    }
    public enum LegendForgeOpenType
    {
        GetCount,
        Reinforce,
        Max
    }
    public enum FreeFactoryType
    {
        None = 0,
        MagicStone,
        Gamble,
        Gold,
        Ticket,
        Max
    }
    public enum BuffType
    {
        AutoGetBox,
        GoldAcc,
        PartyExpAcc,
        AutoSkill,
        AttUp,
        GameSpeed,
        Max
    }

    public enum TImeUseState
    {
        None,
        NetAndLocal,
        NetOnly,
        LocalOnly
    }

    public enum SocialType
    {
        GooglePlay,
        GameCenter,
        Facebook,
        Kakao
    }

    public enum VerificationState
    {
        None,
        UserToken,
        RegistUUID,
        RegistGuidePopupWait,
        SignTry,
        Signing,
        SignGuidePopupWait
    }

    public enum ChallengePackageState
    {
        Got,
        Now,
        Will
    }

    public enum NotiState
    {
        None,
        Scale,
        Moving,
        End
    }
    public enum NotiPositionType
    {
        Gamble,
        Combination,
        Reinforce,
        BuyLegendWeapon,
        Notice,
        Max
    }

    public enum DPSAnimationType
    {
        None,
        Ready,
        ActiveDown,
        Active,
        Numbering,
        DeActive
    }

    /// <summary>
    /// None is 0, so the three networks are 1 to 3 and Max, 4, counts None as well.
    /// </summary>
    public enum AdsType
    {
        None,
        Admob,
        UnityAds,
        Facebook,
        Max
    }


    public enum SortType
    {
        Level,
        Grade,
        Reinforce,
        Attribute,
        Max
    }

    public enum JobOpenType
    {
        VillageScore,
        MagicStone
    }

    public enum UseRankingScroll
    {
        Normal,
        Special
    }

    public enum BuildingType
    {
        RebirthLab,
        LegendLab,
        AttributeLab,
        SpiritHouse,
        ForgeHouse,
        Market,
        HeroHouse,
        Max
    }

    public enum PackageConditionType
    {
        NormalDungeon1,
        NormalDungeon2,
        NormalDungeon3
    }

    public enum GuideMissionType 
    {
        MonsterKill,
        BossMonsterKill,
        UseSkill,
        ItemReinforce,
        ItemCombination,
        ItemLevelUp,
        ItemDisassamble,
        ItemSell,
        ItemRepair,
        HeroHouseUpgrade,
        AttributeHouseUpgrade,
        RebirthHouseUpgrade,
        ForgeHouseUpgrade,
        SpiritHouseUpgrade,
        MarketUpgrade,
        LengedForgeUpgrade,
        Rebirth,
        AchievementGet,
        StageClear,
        ItemGamble,
        /// <summary>
        /// The Lv entries (20 to 26) repeat the building order of the Upgrade entries (9 to 15), so
        /// each Lv value is its Upgrade value plus 11: HeroHouseUpgrade is 9, HeroHouseLv 20.
        /// </summary>
        HeroHouseLv,
        AttributeHouseLv,
        RebirthHouseLv,
        ForgeHouseLv,
        SpiritHouseLv,
        MarketLv,
        LengedForgeLv,
        Max
    }

    /// <summary>
    /// The first seven members have BuildingType's names at the same numbers (0 to 6), so a
    /// BuildingType casts here unchanged; BuildingType.Max, 7, lands on LegendForgeHouse. All is 9
    /// and Max 10.
    /// </summary>
    public enum TotalBuildingType
    {
        RebirthLab,
        LegendLab,
        AttributeLab,
        SpiritHouse,
        ForgeHouse,
        Market,
        HeroHouse,
        LegendForgeHouse,
        RebirthHouse,
        All,
        Max
    }

    public enum BannerType
    {
        Hero,
        TapTown,
        Assassin,
        Zombie,
        SwordKnight,
        Farming,        
        EvolutionHero,
        BrickBreaker,
        Assassin2,

        Max
    }

    public enum HDCountryCode
    {
        None = -1,
        KR,
        US,
        JP,
        TW,
        CN,
        MAX
    }

    /// <summary>
    /// MagicStone is 0 and Gold 1 here, the reverse of PaymentType (Gold 0, MagicStone 1), so a
    /// value cannot pass between the two by number.
    /// </summary>
    public enum GiftType
    {
        MagicStone,
        Gold,
        AttributeStone
    }

    public enum PaymentType
    {
        Gold,
        MagicStone,
        MagicPowder
    }

    public enum StoreTab
    {
        MagicStone,
        Gamble,
        Item,
        Ticket,
        Package
    }

    /// <summary>
    /// Listed from 0 with no gaps, so GoldBuff is 2, SpecialDungeonTicket 16, Hammer5 24 and Hero4
    /// 32; ProductType uses several of these numbers, so inserting a member here moves them out of
    /// step.
    /// </summary>
    public enum PackageProductType
    {
        MagicStone,
        Gold,
        GoldBuff,
        PartyExpBuff,
        AutoSkillBuff,
        AutoGetBuff,
        AttUpBuff,
        GameSpeedBuff,
        Gamble1,
        Gamble2,
        Define1,
        Define2,
        Define3,
        Define4,
        Define5,
        Define6,
        SpecialDungeonTicket,
        RepairKit,
        Rune10,
        BestRune,
        Hammer6,
        GoldDungeonTicket,
        TreasureDungeonTicket,
        WorldDungeonTicket,
        Hammer5,
        DailyHammer4,
        DailyHammer5,
        DailyHammer6,
        HeroMaster,
        Hero1,
        Hero2,
        Hero3,
        Hero4
    }

    /// <summary>
    /// Attribute stones sit at 4 to 10, AttributeType plus 4. No Max member ends this list.
    /// </summary>
    public enum RewardType
    {
        Gold,
        Cash,
        RebirthPoint,
        MagicStonePowder,
        FireAttributeStone,
        WaterAttributeStone,
        ThunderAttributeStone,
        EarthAttributeStone,
        DarkAttributeStone,
        LightAttributeStone,
        NeutralAttributeStone,
        AutoGetBuff,
        /// <summary>
        /// Buffs come in five tiers of four (Gold, PartyExp, AutoSkill, SpeedUp) from 12: tier n
        /// starts at 12 + 4 × (n - 1), so GoldBuff3 is 20, PartyExpBuff3 21, and SpeedUpBuff5 ends
        /// at 31.
        /// </summary>
        GoldBuff1,
        PartyExpBuff1,
        AutoSkillBuff1,
        SpeedUpBuff1,
        GoldBuff2,
        PartyExpBuff2,
        AutoSkillBuff2,
        SpeedUpBuff2,
        GoldBuff3,
        PartyExpBuff3,
        AutoSkillBuff3,
        SpeedUpBuff3,
        GoldBuff4,
        PartyExpBuff4,
        AutoSkillBuff4,
        SpeedUpBuff4,
        GoldBuff5,
        PartyExpBuff5,
        AutoSkillBuff5,
        SpeedUpBuff5,
        /// <summary>
        /// Tickets follow: NormalGambleTicket 32, Define1Ticket to Define6Ticket 35 to 40, Hammer1
        /// to Hammer6 42 to 47, and BestRune last at 53.
        /// </summary>
        NormalGambleTicket,
        BestGambleTicket,
        DungeonTicket,
        Define1Ticket,
        Define2Ticket,
        Define3Ticket,
        Define4Ticket,
        Define5Ticket,
        Define6Ticket,
        AttributeAll,
        Hammer1,
        Hammer2,
        Hammer3,
        Hammer4,
        Hammer5,
        Hammer6,
        GoldDungeonTicket,
        WeeklyDungeonTicket,
        TreasureDungeonTicket,
        WorldDungeonTicket,
        NormalRune,
        BestRune
    }
    
    /// <summary>
    /// Numbered apart from RewardType despite shared names: FireAttributeStone is 3 here and 4
    /// there, GoldBuff 10 here against GoldBuff1 12, RebirthPoint 34 here and 2 there. A value
    /// moving between the two has to be matched by name.
    /// </summary>
    public enum MonthEventRewardType
    {
        Gold,
        MagicStone,
        MagicPowder,
        FireAttributeStone,
        WaterAttributeStone,
        ThunderAttributeStone,
        EarthAttributeStone,
        DarkAttributeStone,
        LightAttributeStone,
        NeutralAttributeStone,
        GoldBuff,
        PartyExpBuff,
        AutoSkillBuff,
        SpeedUpBuff,
        NormalGambleTicket,
        BestGambleTicket,
        GoldDungeonTicket,
        WeeklyDungeonTicket,
        TreasureDungeonTicket,
        WorldDungeonTicket,
        Define1Ticket,
        Define2Ticket,
        Define3Ticket,
        Define4Ticket,
        Define5Ticket,
        Define6Ticket,
        Hammer1,
        Hammer2,
        Hammer3,
        Hammer4,
        Hammer5,
        Hammer6,
        NormalRuneTicket,
        BestRuneTicket,
        RebirthPoint,
        AttackUpBuff
    }

    /// <summary>
    /// The achievement rows in AchievementData's order: a cell's row index is cast to this, and the
    /// save writes one entry per value from 0. Max counts them.
    /// </summary>
    public enum AchievementType
    {
        MonsterKill,
        ItemGet,
        ItemReinforce,
        ItemCombination,
        ItemDisassamble,
        ItemSell,
        Rebirth,
        RuneGet,
        RuneReinforce,
        Max
    }

    /// <summary>
    /// State of one ad wrapper: loading, ready to show, playing, and how the last play ended.
    /// </summary>
    public enum AdsResultType
    {
        None,
        Loading,
        LoadingFailed,
        Ready,
        Play,
        Playing,
        Success,
        Failed
    }

    /// <summary>
    /// Product type of a ticket store row (nProductType). The values match PackageProductType's
    /// numbers for the same goods; TicketBuff, which has no counterpart there, follows them.
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// Gold (1) and 8 to 15 are absent; a raw nProductType of 1 still casts but has no name, so
        /// its text form is just the number. WeaponDungeonTicket, 22, has the number of
        /// PackageProductType.TreasureDungeonTicket.
        /// </summary>
        Gem = 0,
        GoldBuff = 2,
        ExpBuff = 3,
        AutoBuff = 4,
        DropBuff = 5,
        AttackBuff = 6,
        SpeedBuff = 7,
        SpecialDungeon = 16,
        GoldDungeonTicket = 21,
        WeaponDungeonTicket = 22,
        WorldDungeonTicket = 23,
        TicketBuff = 24
    }

    /// <summary>
    /// Payment type of a ticket store row (nPaymentType), with PaymentType's numbers: Gem is the
    /// magic stone and Music the magic powder.
    /// </summary>
    public enum ShopPaymentType
    {
        Gold = 0,
        Gem = 1,
        Music = 2
    }

    /// <summary>
    /// Weapon grades. The letter names (common to mythic) follow Grade's zero-based order, so a
    /// Grade casts to them; WeaponGrade1 to WeaponGrade9 are the one-based grade numbers that
    /// HDStatus.sGrade holds.
    /// </summary>
    public enum WeaponGrade
    {
        /// <summary>
        /// WC to WM are 0 to 6, so Grade.Star3 (2) casts to WR.
        /// </summary>
        WC = 0,
        WU,
        WR,
        WS,
        WL,
        WE,
        WM,
        /// <summary>
        /// Restarting at 1 gives WU to WM a second name each (WeaponGrade1 is WU, WeaponGrade6 is
        /// WM); only WeaponGrade7 to WeaponGrade9 stand alone. A one-based grade and a letter
        /// differ by one: grade 3 is Grade.Star3 = 2 = WR, while the value 3 read here is WS. Since
        /// names share values, turning such a value into text may give either name.
        /// </summary>
        WeaponGrade1 = 1,
        WeaponGrade2,
        WeaponGrade3,
        WeaponGrade4,
        WeaponGrade5,
        WeaponGrade6,
        WeaponGrade7,
        WeaponGrade8,
        WeaponGrade9
    }

    /// <summary>
    /// Reinforce state of a hero job; Non (0) is a job not yet opened.
    /// </summary>
    public enum HeroJobState
    {
        /// <summary>
        /// Only 0 is named; any other number cast to this type stays unnamed.
        /// </summary>
        Non = 0
    }

    /// <summary>
    /// The package numbers of the beginner packages in the package store sheet. Hero packages
    /// follow from 4.
    /// </summary>
    public enum StorePackageType
    {
        Beginner1 = 0,
        Beginner2,
        Beginner3,
        Beginner4
    }

    /// <summary>
    /// Product type of a package store row (nProductType).
    /// </summary>
    public enum StoreProductType
    {
        Normal = 0,
        Hero
    }

    /// <summary>
    /// Kind of a message sent through the chat module.
    /// </summary>
    public enum ModuleType
    {
        ModuleChat = 0
    }
}
