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

    #region Game state (fields)
    // The game's state, saved by SaveDataFile (DataManager.6) and read back by ReadDataFile
    // (DataManager.7) in the order written there. Each field starts at a new game's value.

    static DataManager _instance = null;
    /// <summary>
    /// The one DataManager. The first scene reads it before any scene object could hold one, so
    /// it is found or created on first use and kept across scene loads.
    /// </summary>
    public static DataManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (DataManager)FindObjectOfType(typeof(DataManager));
                if (_instance == null)
                {
                    GameObject dataManagerObject = new GameObject("DataManager");
                    DontDestroyOnLoad(dataManagerObject);
                    _instance = dataManagerObject.AddComponent<DataManager>();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
        if (_instance == this)
        {
            // PreferencePopup keeps the music and sound switches in PlayerPrefs (the copies in
            // the save file are skipped when it is read), so they are read back from there.
            mBGMFlag = PlayerPrefs.GetInt("BGM", 1) == 1;
            mSoundFlag = PlayerPrefs.GetInt("Sound", 1) == 1;
        }
        else
        {
            // A second DataManager (one placed in a later scene) gives way to the first.
            Destroy(this);
        }
    }

    public GameMain GM = null;
    public Model.Slack mSlack = new Model.Slack();
    public StringBuilder sb = null;
    public StringBuilder DisassembleSB = null;
    public Vector2 ScreenSize = new Vector2(720f, 1280f);

    // Scene and view
    public SceneType mSceneState = SceneType.Title;
    public DungeonType mNowViewDungeon = DungeonType.NormalDungeon1;
    public DungeonType mBackupDungeonType = DungeonType.NormalDungeon1;
    public DungeonType NewOpenDungeonType = DungeonType.None;
    public bool mTownView = false;
    public bool mWorldMapView = false;
    public bool mTouchBlockFlag = false;
    public bool mRebirthingFlag = false;
    public bool mBackgroundCheck = false;
    public DateTime mBackgroundModeTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public bool mExitFlag = false;
    public bool mIsDungeonResultFlag = false;
    public int mDungeonCount = 0;
    public Dictionary<DungeonType, DungeonObject> mDungeonObjectList = new Dictionary<DungeonType, DungeonObject>();
    public MonsterAtlasTable mMonsterAtlas = new MonsterAtlasTable();
    public Dictionary<string, Spine.Unity.SkeletonDataAsset> vSpineData = new Dictionary<string, Spine.Unity.SkeletonDataAsset>();

    // Account, server and device
    public string UniqueID = string.Empty;
    public string mServerConfirmToken = string.Empty;
    public string mNickName = string.Empty;
    public string mCountryCode = string.Empty;
    public bool mCountryCodeFlag = false;
    public string mToken = string.Empty;
    public bool mGCMInitFlag = false;
    public HDCountryCode m_eCountryCode = HDCountryCode.None;
    public SecValueInt32 sActionCount = new SecValueInt32();
    public SecValueInt32 sAbusingCount = new SecValueInt32();
    public SecValueInt32 sMacroCheckCount = new SecValueInt32();
    public bool IsAbusingUser = false;
    public bool mServerJoinFlag = false;
    public bool mRankingInfoRefresh = false;
    // Feature switches sent by the server at sign-in.
    public bool ServerUseDays3Flag = false;
    public bool ServerUseWeekFlag = false;
    public bool ServerUseDailyFlag = false;
    public bool ServerUseAutoSell = false;
    public bool FirstFlag = false;
    public static int DeckBackUp = 0;

    // Save and load
    public bool LoadDataFileCompleteFlag = false;
    public bool m_bNowSavingFlag = false;
    public bool m_bBackupFileLoadFlag = false;
    public bool NotSaveFlag = false;
    public int SaveBackupDataCount = 0;
    public DateTime mLastSaveDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    // Preferences
    public bool mBGMFlag = true;
    public bool mSoundFlag = true;
    public bool mNotiFlag = true;

    // Goods
    public SecValueInt64 sGold = new SecValueInt64();
    public SecValueInt32 sCash = new SecValueInt32();
    public SecValueInt32 sRebirthPoint = new SecValueInt32();
    public SecValueInt32 sVillagePoint = new SecValueInt32();
    public SecValueInt32 sMagicPowderPoint = new SecValueInt32();
    public SecValueInt32 sAutoRepairTicket = new SecValueInt32();
    public SecValueInt32 sRefundGold = new SecValueInt32();
    public SecValueInt32 sRefundMagicStone = new SecValueInt32();
    public SecValueInt32 sRefundMagicPowder = new SecValueInt32();
    public Dictionary<AttributeType, SecValueInt32> vAttributeStone = NewAttributeGoods();
    public Dictionary<AttributeType, SecValueInt32> vAttributePowder = NewAttributeGoods();

    // Gamble tickets and prices
    public SecValueInt32 sGambleNormal = new SecValueInt32();
    public SecValueInt32 sGambleBest = new SecValueInt32();
    // One ticket count per ItemGambleType.Define1 to Define6.
    public SecValueInt32[] sGambleDefines = NewSecInt32Array(6);
    // Shop prices: the shop's labels show Common.GambleCost in the same order (normal, best, ten).
    public SecValueInt32 GambleNormalCost = new SecValueInt32(Common.GambleCost[0]);
    public SecValueInt32 GambleBestCost = new SecValueInt32(Common.GambleCost[1]);
    public SecValueInt32 GambleBestX10Cost = new SecValueInt32(Common.GambleCost[2]);
    // The item powder draw (magic powder) and the rune draws (magic stones) have no price in
    // Common; these follow the other draws.
    public SecValueInt32 GamblePowderCost = new SecValueInt32(10);
    public SecValueInt32 sRuneGambleNormalCost = new SecValueInt32(30);
    public SecValueInt32 sRuneGambleBestCost = new SecValueInt32(100);
    // Price factor of the "buy again" offers after a draw (0.8 charges 80%).
    public SecValueFloat NormalGambleDiscount = new SecValueFloat(0.8f);
    public SecValueFloat BestGambleDiscount = new SecValueFloat(0.8f);
    public List<UniversalObject> mGamble10UOList = new List<UniversalObject>();
    // Kept in the save only; one value per Grade.
    public SecValueInt32[] sGradeTierBackup = NewSecInt32Array((int)Grade.Star7 + 1);

    // Dungeon tickets: seconds to the next ticket and whether one is charging. The gold, treasure
    // and world ticket counts are in DataManager.8.
    public SecValueInt32 mSpecialTicket = new SecValueInt32(Common.SpecialTicketMax);
    public float SpecialTicketTime = Common.SpecialTicketCreateTime;
    public bool SpecialTicketChargeFlag = false;
    public float GoldTicketTime = Common.GoldTicketCreateTime;
    public bool GoldTicketChargeFlag = false;
    public float TreasureTicketTime = Common.TreasureTicketCreateTime;
    public bool TreasureTicketChargeFlag = false;
    public float WorldTicketTime = Common.WorldTicketCreateTime;
    public bool WorldTicketChargeFlag = false;
    public bool TicketRefreshFlag = false;
    public bool Update16FirstFreeFlag = false;

    // Play time and daily goods
    public SecValueInt64 sTotalPlayLongTime = new SecValueInt64();
    public float mTotalPlayTime = 0f;
    public SecValueInt64 mMagicDungeonRewardGetTime = new SecValueInt64();
    public SecValueInt64 sGiftMagicStoneTimeBackup = new SecValueInt64();
    public SecValueInt32 sMagicStoneDaily30 = new SecValueInt32();
    public SecValueInt32 sMagicStoneDaily150 = new SecValueInt32();
    public DateTime mLastDateMagicStoneDaily30 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public DateTime mLastDateMagicStoneDaily150 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    // Inventory
    public List<UniversalObject> vItemList = new List<UniversalObject>();
    public List<UniversalObject> vInventoryItemList = new List<UniversalObject>();
    public SecValueInt32 sItemInventoryValue = new SecValueInt32();
    public int mUniqueItemIndex = 0;
    public int mSelectInventoryItemIndex = -1;
    public int mUseItemIndex = 0;
    public bool ItemManageUseFlag = false;
    public float ItemManageRemainingTime = 0f;
    // Locks of the ability change: flags 0-3 are the four stats, 4-10 the seven skill slots.
    public bool[] vAbilityResetFlag = new bool[11];
    public bool mMixCompleteFlag = false;

    // Runes
    public List<HDStruct.RuneItem> vRuneInventoryItemList = new List<HDStruct.RuneItem>();
    public List<HDStruct.RuneItem> vRuneCoolTimeList = new List<HDStruct.RuneItem>();
    public Dictionary<RuneType, List<string>> vRuneNameList = new Dictionary<RuneType, List<string>>();
    public int mRuneSelectWeaponIndex = -1;
    public bool RuneCoroutineFlag = false;
    public bool RuneRefreshFlag = false;

    // Dungeons
    public Dictionary<DungeonType, DungeonData> vDungeonDataList = NewDungeonDataList();
    // Extra weapon slots opened for dungeon types 0-4, at index type * 5 + slot.
    public bool[] OpenWeaponSlotState = new bool[Common.DungeonCreateMaxValue * 5];
    public Dictionary<DungeonType, Dictionary<BuffType, BuffData>> vBuffData = NewBuffData();
    // Runs played per dungeon type (limits on entries).
    public Dictionary<DungeonType, int> vSentdInfo = NewSentInfo();
    public bool mAutoGetFlag = false;
    public RewardType mBonusRewardType = RewardType.Gold;
    public bool mSpecialDungeonMissionFailed = false;
    public int mTreasureSelectFloor = 1;
    public int mWeeklySelectFloor = 1;
    public DeckType mDeckType = DeckType.Gold;
    public int mSelectHeroOrder = 0;
    public int mSelectItemOrder = 0;
    public WorldMapDifficultyType mDifficultyType = WorldMapDifficultyType.Normal;
    public int mWorldMapNowWorldIndex = 0;
    public int mWorldMapNowStageIndex = 0;
    public Dictionary<WorldMapDifficultyType, List<WorldDungeonRewardInfo>> vWorldDungeonRewardInfo = new Dictionary<WorldMapDifficultyType, List<WorldDungeonRewardInfo>>();
    // Stars collected per world map difficulty.
    public SecValueInt32[] sWorldTotalStarCount = NewSecInt32Array((int)WorldMapDifficultyType.Max);

    // Town
    public Dictionary<BuildingType, VillageInfo> vVillageDataList = NewVillageDataList();
    public Dictionary<VillageAbilityType, VillageAbilityInfo> vVillageAbilityDataList = NewVillageAbilityDataList();
    public int[] TownStructureLevel = new int[Common.TownUpgradeStructureCount];
    public int[] TownStructureLevelImageIndex = new int[Common.TownUpgradeStructureCount];
    public int mLevelUpStructureIndex = 0;
    public bool mBuildingConstructionFlag = false;

    // Heroes and jobs: five heroes for each of the first five dungeon types.
    public List<HeroInfo> vHeroList = NewHeroList();
    public List<HeroJobInfo> vHeroJobList = new List<HeroJobInfo>();

    // Missions, achievements, collection
    public Dictionary<AchievementType, AchievementInfo> vAchievementList = NewAchievementList();
    public SecValueInt32 sGuideMissionOrder = new SecValueInt32();
    public SecValueInt32 sGuideMissionNowValue = new SecValueInt32();
    public List<DailyMissionInfo> vDailyMissionInfoList = new List<DailyMissionInfo>();
    public DateTime mDailyMissionDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public bool DailyMissionRefreshFlag = false;
    public List<LegendForgeInfo> mLegendForgeInfoList = new List<LegendForgeInfo>();
    // Indexed by weapon group (WeaponInfo.mGroup).
    public List<WeaponUseInfo> vWeaponUseInfo = new List<WeaponUseInfo>();

    // Attendance and rewards
    public DateTime mJuniorRewardLastGotDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public DateTime mAttend7RewardLastGotDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public int mAttend28RewardGetCount = 0;
    public DateTime mAttend28RewardLastGotDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public bool mTodayRewardFlag = false;
    public bool mCouponPopupTodayRewardUseFlag = false;

    // Free factories and ads: the day of the last reset, today's remaining count, and the time
    // from which the next one may be taken.
    public DateTime FreeMagicStoneDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public SecValueInt32 sFreeMagicStoneFactoryTodayCount = new SecValueInt32(Common.FreeMagicStoneFactoryDailyMaxCount);
    public DateTime FreeMagicStoneFactoryWaitDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public DateTime FreeGambleDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public SecValueInt32 sFreeGambleFactoryTodayCount = new SecValueInt32(Common.FreeGambleFactoryDailyMaxCount);
    public DateTime FreeGambleFactoryWaitDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public DateTime FreeMagicVideoADDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public SecValueInt32 sFreeMagicVideoADTodayCount = new SecValueInt32(Common.FreeMagicStoneVideoADDailyMaxCount);
    public DateTime FreeMagicVideoADWaitDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public DateTime FreeGoldADDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public SecValueInt32 sFreeGoldADTodayCount = new SecValueInt32(Common.FreeGoldADDailyMaxCount);
    public DateTime FreeGoldADWaitDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public DateTime FreeHammerADDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public SecValueInt32 sFreeHammerADTodayCount = new SecValueInt32(Common.FreeHammerADDailyMaxCount);
    public SecValueInt32 sFreeHammerADFinishCount = new SecValueInt32();
    public DateTime FreeHammerADWaitDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public DateTime FreeTicketADDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public SecValueInt32 sFreeTicketADTodayCount = new SecValueInt32(Common.FreeTicketADDailyMaxCount);
    public DateTime FreeTicketADWaitDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public DateTime SpecialPackageDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    public int bannerAdCount = 0;
    public int GetADCash = 0;
    public int VideoADCount = 0;
    public float mAdPlayTime = 0f;
    public bool mAdPlayFlag = false;

    // Shop and packages
    // Buy count of each magic stone product; products 0 and 1 show only until bought once.
    public Dictionary<int, int> vMagicStoneBuyCountList = new Dictionary<int, int>() { { 0, 0 }, { 1, 0 } };
    // Bought flag of each package, keyed by package number.
    public Dictionary<int, bool> vPackageBuyInfo = new Dictionary<int, bool>();
    public List<PackageConditionProduct> vPackageConditionList = new List<PackageConditionProduct>();
    public List<int> vPackageHeroBuyBackupList = new List<int>();
    // Counters of the special, hunting-dog and patriot package conditions.
    public SecValueInt32 spCount = new SecValueInt32();
    public SecValueInt32 ijCount = new SecValueInt32();
    public SecValueInt32 pcCount = new SecValueInt32();
    public bool mStoreBuyingFlag = false;
    public bool mPurchaseFlag = false;
    public bool misPurchasing = false;

    // Rankings
    // Total ranking: Max is the player's rank, Min the rank last sent; -1 when unknown.
    public MiniMax vTotalRankingScore = new MiniMax() { Min = -1, Max = -1 };
    public List<RankerPool> vRankPool = new List<RankerPool>();
    // Ticks of the last ranking refresh, per DungeonType (DungeonType.Max is the total ranking).
    public long[] vRankingRefreshLimitTime = new long[(int)DungeonType.Max + 1];

    // Notices of rare items
    public List<NotiPoolObject> vNotiPoolList = new List<NotiPoolObject>();
    public NotiState mNotiState = NotiState.None;
    public float mNotiPlayTime = 0f;
    public float notiTime = 0f;

    // Tutorial and review
    public bool mReviewFlag = false;
    public int mTutorialMainProgressIndex = 0;
    public bool mTutorialCompleteFlag = false;
    public bool mTutorialTownCompleteFlag = false;
    public bool mTutorialJobCompleteFlag = false;

    // Effect pools, set up by StorageInitialize.
    public HDStorageObject<NormalDamageEffect> mDamageEffectStoreage = new HDStorageObject<NormalDamageEffect>();
    public HDStorageObject<NormalDamageEffect> mCriticalDamageEffectStoreage = new HDStorageObject<NormalDamageEffect>();
    public HDStorageObject<NormalDamageEffect> mTextEffectStoreage = new HDStorageObject<NormalDamageEffect>();
    public HDStorageObject<EffectScript> mDoubleAttackEffectStoreage = new HDStorageObject<EffectScript>();
    public HDStorageObject<EffectScript> mTripleAttackEffectStoreage = new HDStorageObject<EffectScript>();
    public HDStorageObject<MoveDamageEffect> mMoveDamageEffectStorage = new HDStorageObject<MoveDamageEffect>();
    public HDStorageObject<ParticleLabelScript> mTownUpEffectStorage = new HDStorageObject<ParticleLabelScript>();

    // Data sheets (read by LoadAll).
    public Weapon mWeaponData = new Weapon();
    public WeaponLevelData mWeaponeLevelData = new WeaponLevelData();
    public SkillData mSkillData = new SkillData();
    public RuneData mRuneData = new RuneData();
    public MonsterData mMonsterData = new MonsterData();
    public DungeonMonsterData mDungeonMonsterData = new DungeonMonsterData();
    public TreasureDungeonData mTreasureDungeonData = new TreasureDungeonData();
    public WeeklyDungeonData mWeeklyDungeonData = new WeeklyDungeonData();
    public WorldMapData mWorldMapData = new WorldMapData();
    public WorldMonsterData mWorldMonsterData = new WorldMonsterData();
    public WorldRewardData mWorldRewardData = new WorldRewardData();
    public DragonRaidData mDragonRaidData = new DragonRaidData();
    public VillageData mVillageData = new VillageData();
    public VillageAbilityData mVillageAbilityData = new VillageAbilityData();
    public VillageHeroData mVillageHeroData = new VillageHeroData();
    public HeroJobData mHeroJobData = new HeroJobData();
    public AchievementData mAchievementData = new AchievementData();
    public GPAchievementData mGPAchivementData = new GPAchievementData();
    public GuideMissionData mGuideMissionData = new GuideMissionData();
    public DailyRewardData mDailyRewardData = new DailyRewardData();
    public LegendWeaponData mLegendForgeData = new LegendWeaponData();
    public ItemStore mItemStoreData = new ItemStore();
    public MagicStoneStore mMagicStoneStoreData = new MagicStoneStore();
    public PackageStore mPackageStoreData = new PackageStore();
    public TicketStore mTicketStore = new TicketStore();

    /// <summary>
    /// Sizes the state lists that follow the data sheets, to a new game's values. The sheets must
    /// be loaded first, and this must run before ReadDataFile, which reads into these lists by
    /// position (an empty job list would leave the saved jobs unread and shift the rest of the
    /// file). Each list is rebuilt, so running it again does not add entries twice.
    /// </summary>
    public void SheetStateInitialize()
    {
        // Jobs: job 0 ("no job") is open; the others are closed, held by no hero, and start at the
        // reinforcement that ReadDataFile gives jobs missing from a save (4 from index 24 on).
        vHeroJobList = new List<HeroJobInfo>();
        for (int i = 0; i < mHeroJobData.GetCount(); i++)
        {
            HeroJobInfo job = new HeroJobInfo();
            job.nIndex = i;
            job.bIsOpened = (i == 0);
            job.nReinforce = (i < 24) ? 0 : 4;
            job.nUseHeroIndex = -1;
            vHeroJobList.Add(job);
        }

        // One entry per legend forge row, in sheet order.
        mLegendForgeInfoList = new List<LegendForgeInfo>();
        for (int i = 0; i < mLegendForgeData.GetCount(); i++)
        {
            LegendForgeInfo info = new LegendForgeInfo();
            info.nWeaponIndex = mLegendForgeData.GetData(i).nWeaponIndex;
            mLegendForgeInfoList.Add(info);
        }

        // One entry per weapon group, indexed by WeaponInfo.mGroup.
        int groupCount = 0;
        for (int i = 0; i < mWeaponData.GetCount(); i++)
        {
            groupCount = Mathf.Max(groupCount, mWeaponData.GetWeaponInfo(i).mGroup + 1);
        }
        vWeaponUseInfo = new List<WeaponUseInfo>();
        for (int i = 0; i < groupCount; i++)
        {
            WeaponUseInfo info = new WeaponUseInfo();
            info.nGroupIndex = i;
            vWeaponUseInfo.Add(info);
        }

        // Reward flags of every world, per difficulty of the world map sheet.
        vWorldDungeonRewardInfo = new Dictionary<WorldMapDifficultyType, List<WorldDungeonRewardInfo>>();
        for (int d = 0; d < mWorldMapData.GetDifficultyCount(); d++)
        {
            List<WorldDungeonRewardInfo> worlds = new List<WorldDungeonRewardInfo>();
            for (int w = 0; w < mWorldMapData.GetWorldCount((WorldMapDifficultyType)d); w++)
            {
                WorldDungeonRewardInfo info = new WorldDungeonRewardInfo();
                info.eDifficulty = (WorldMapDifficultyType)d;
                info.nWorld = w;
                worlds.Add(info);
            }
            vWorldDungeonRewardInfo.Add((WorldMapDifficultyType)d, worlds);
        }

        // Nothing bought yet: one flag per package number. SaveDataFile walks the keys 0 to
        // Count - 1, so every number up to the highest gets a flag.
        int packageCount = 0;
        foreach (KeyValuePair<int, List<PackageStoreData>> package in mPackageStoreData.GetOriginalData())
        {
            packageCount = Mathf.Max(packageCount, package.Key + 1);
        }
        vPackageBuyInfo = new Dictionary<int, bool>();
        for (int i = 0; i < packageCount; i++)
        {
            vPackageBuyInfo.Add(i, false);
        }
    }

    /// <summary>
    /// Monster atlases by the monster sheet's PrefabName. The dungeons index it with any monster's
    /// name, so an atlas not held yet is loaded from Resources/Atlas/Monster/&lt;name&gt; on first
    /// use and kept.
    /// </summary>
    public class MonsterAtlasTable : Dictionary<string, UIAtlas>
    {
        public new UIAtlas this[string prefabName]
        {
            get
            {
                UIAtlas atlas;
                if (!TryGetValue(prefabName, out atlas))
                {
                    atlas = Resources.Load<UIAtlas>("Atlas/Monster/" + prefabName);
                    base[prefabName] = atlas;
                }
                return atlas;
            }
            set { base[prefabName] = value; }
        }
    }

    static SecValueInt32[] NewSecInt32Array(int count)
    {
        SecValueInt32[] values = new SecValueInt32[count];
        for (int i = 0; i < count; i++)
        {
            values[i] = new SecValueInt32();
        }
        return values;
    }

    static Dictionary<AttributeType, SecValueInt32> NewAttributeGoods()
    {
        Dictionary<AttributeType, SecValueInt32> goods = new Dictionary<AttributeType, SecValueInt32>();
        for (int i = 0; i < (int)AttributeType.Max; i++)
        {
            goods.Add((AttributeType)i, new SecValueInt32());
        }
        return goods;
    }

    /// <summary>
    /// One entry per dungeon type, keyed 0 to Max - 1: level 1, nothing equipped, the first slot
    /// open. Normal dungeons 2 to 4 (types 1 to 4) start locked and open through play; the first
    /// one is open, and the ticket dungeons (GoldDungeon and up) are entered by ticket, not
    /// unlocked. The first party level needs 100 exp (DungeonObject grows it from there).
    /// </summary>
    static Dictionary<DungeonType, DungeonData> NewDungeonDataList()
    {
        Dictionary<DungeonType, DungeonData> list = new Dictionary<DungeonType, DungeonData>();
        for (int i = 0; i < (int)DungeonType.Max; i++)
        {
            DungeonData data = new DungeonData();
            data.mDungeonIndex = i;
            data.mDungeonType = (DungeonType)i;
            data.DungeonName = ((DungeonType)i).ToString();
            data.sDungeonLevel = new SecValueInt32(1);
            data.sDungeonBestLevel = new SecValueInt32(1);
            data.mPartyLevel = new SecValueInt32(1);
            data.mMonsterIndex = 0;
            data.mPartyExp = 0;
            data.mPartyMaxExp = 100;
            data.mOpenEquipFlag[0] = true;
            data.mUnlockFlag = (DungeonType)i == DungeonType.NormalDungeon1 || (DungeonType)i >= DungeonType.GoldDungeon;
            list.Add((DungeonType)i, data);
        }
        return list;
    }

    /// <summary>
    /// Buffs of every dungeon type, all inactive. Only types 0 to 4 can be bought and are saved;
    /// the others stay inactive, since the battle code reads the buffs of any dungeon type.
    /// </summary>
    static Dictionary<DungeonType, Dictionary<BuffType, BuffData>> NewBuffData()
    {
        Dictionary<DungeonType, Dictionary<BuffType, BuffData>> buffs = new Dictionary<DungeonType, Dictionary<BuffType, BuffData>>();
        for (int i = 0; i < (int)DungeonType.Max; i++)
        {
            Dictionary<BuffType, BuffData> dungeonBuffs = new Dictionary<BuffType, BuffData>();
            for (int b = 0; b < (int)BuffType.Max; b++)
            {
                dungeonBuffs.Add((BuffType)b, new BuffData());
            }
            buffs.Add((DungeonType)i, dungeonBuffs);
        }
        return buffs;
    }

    static Dictionary<DungeonType, int> NewSentInfo()
    {
        Dictionary<DungeonType, int> sent = new Dictionary<DungeonType, int>();
        for (int i = 0; i < (int)DungeonType.Max; i++)
        {
            sent.Add((DungeonType)i, 0);
        }
        return sent;
    }

    static Dictionary<BuildingType, VillageInfo> NewVillageDataList()
    {
        Dictionary<BuildingType, VillageInfo> list = new Dictionary<BuildingType, VillageInfo>();
        for (int i = 0; i < (int)BuildingType.Max; i++)
        {
            VillageInfo info = new VillageInfo();
            info.mIndex = i;
            info.mBuildingType = (BuildingType)i;
            list.Add((BuildingType)i, info);
        }
        return list;
    }

    static Dictionary<VillageAbilityType, VillageAbilityInfo> NewVillageAbilityDataList()
    {
        Dictionary<VillageAbilityType, VillageAbilityInfo> list = new Dictionary<VillageAbilityType, VillageAbilityInfo>();
        for (int i = 0; i < (int)VillageAbilityType.Max; i++)
        {
            VillageAbilityInfo info = new VillageAbilityInfo();
            info.mIndex = i;
            info.mAbilityType = (VillageAbilityType)i;
            list.Add((VillageAbilityType)i, info);
        }
        return list;
    }

    /// <summary>
    /// Hero i * 5 + j is slot j of dungeon type i, at level 0 with no job (job 0).
    /// </summary>
    static List<HeroInfo> NewHeroList()
    {
        List<HeroInfo> list = new List<HeroInfo>();
        for (int i = 0; i < Common.DungeonCreateMaxValue * 5; i++)
        {
            HeroInfo info = new HeroInfo();
            info.nIndex = i;
            list.Add(info);
        }
        return list;
    }

    static Dictionary<AchievementType, AchievementInfo> NewAchievementList()
    {
        Dictionary<AchievementType, AchievementInfo> list = new Dictionary<AchievementType, AchievementInfo>();
        for (int i = 0; i < (int)AchievementType.Max; i++)
        {
            list.Add((AchievementType)i, new AchievementInfo());
        }
        return list;
    }
    #endregion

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
                float percent = instance.GetBuildingAbilityValue((VillageAbilityType)(VillageAbilityType.FireAttributeSellCostUp + (int)vItemList[loop].stat.mAttributeType)) * 100.0f;
                // This preview truncates the grade bonus to an int while SellAllItem does not, so
                // the preview can fall below the gold actually paid.
                percent += (int)(instance.GetBuildingAbilityValue((VillageAbilityType)(VillageAbilityType.Star1SellCostUp + (vItemList[loop].stat.sGrade.Value - 1))) * 100.0f);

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
                float percent = instance.GetBuildingAbilityValue((VillageAbilityType)(VillageAbilityType.FireAttributeSellCostUp + (int)vItemList[loop].stat.mAttributeType)) * 100.0f;
                percent += instance.GetBuildingAbilityValue((VillageAbilityType)(VillageAbilityType.Star1SellCostUp + (vItemList[loop].stat.sGrade.Value - 1))) * 100.0f;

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
