using HDDefine;
using HDStruct;
using HDTextLanguage;
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using System.Linq;
using DormeBex;
using HDSound;

public partial class DataManager : MonoBehaviour {

    #region Game state (fields)
    // The game's state, saved by SaveDataFile (DataManager.Save) and read back by ReadDataFile
    // (DataManager.Load) in the order written there. Each field starts at a new game's value.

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
    // and world ticket counts are in DataManager.VersionData.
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
                int expandCost = data.nCost + (data.nCost * sItemInventoryValue.Value);
                if (Common.InventoryMaxCost <= expandCost) {
                    expandCost = Common.InventoryMaxCost;
                }
                SelectPopup pop = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
                pop.Setting(TextManager.instance.GetText("InventoryExtendTitleText"), string.Format(TextManager.instance.GetText("InventoryExtendCommentText"), expandCost), false, InventoryBuyCallback);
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
        int expandCost = data.nCost + (data.nCost * instance.sItemInventoryValue.Value);

        if (Common.InventoryMaxCost <= expandCost) {
            expandCost = Common.InventoryMaxCost;
        }

        if (expandCost <= sCash.Value)    //보유 중인 마법석이 상품 가격보다 같거나 많을 경우
        {
            // The select popup is closed before charging so that the result text popup is not
            // stacked under it.
            PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
            instance.useCash(expandCost);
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
            int expandCost = data.nCost + (data.nCost * sItemInventoryValue.Value);

            if (Common.InventoryMaxCost <= expandCost) {
                expandCost = Common.InventoryMaxCost;
            }

            SelectPopup pop = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
            pop.Setting(TextManager.instance.GetText("InventoryExtendTitleText"), string.Format(TextManager.instance.GetText("InventoryExtendComment2Text"), expandCost), false, InventoryPlusCallback);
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
        int expandCost = data.nCost + (data.nCost * sItemInventoryValue.Value);

        if (Common.InventoryMaxCost <= expandCost) {
            expandCost = Common.InventoryMaxCost;
        }

        if (expandCost <= sCash.Value)    //보유 중인 마법석이 상품 가격보다 같거나 많을 경우
        {
            PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
            useCash(expandCost);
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
                int runeExpandCost = Common.RuneBasicCost;
                runeExpandCost += (runeExpandCost * sRuneInventoryValue.Value);

                if (Common.RuneInventoryMaxCost <= runeExpandCost) {
                    runeExpandCost = Common.RuneInventoryMaxCost;
                }

                SelectPopup pop = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
                pop.Setting(TextManager.instance.GetText("RuneInventoryExtendTitleText"), string.Format(TextManager.instance.GetText("RuneInventoryExtendCommentText"), runeExpandCost), false, RuneInventoryBuyCallback);
                return true;
            } else {
                PopupManager.instance.CreateToast(TextManager.instance.GetText("InventoryIsFullText"), false);
                return true;
            }
        }
        return false;
    }
    void RuneInventoryBuyCallback() {
        // The price is recomputed from the same base and cap as the prompt in
        // isRuneInventoryFullAndAdvice, so the charge matches the price shown.
        int runeExpandCost = Common.RuneBasicCost;
        runeExpandCost += (runeExpandCost * sRuneInventoryValue.Value);

        if (Common.RuneInventoryMaxCost <= runeExpandCost) {
            runeExpandCost = Common.RuneInventoryMaxCost;
        }

        if (runeExpandCost <= sCash.Value)    //보유 중인 마법석이 상품 가격보다 같거나 많을 경우
        {
            PopupManager.instance.CloseSelectPopup(PopupType.SelectPopup);
            instance.useCash(runeExpandCost);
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
        MagicStoneShopPopup stoneShopPopup = PopupManager.instance.GetPopup<MagicStoneShopPopup>(PopupType.MagicStoneShopPopup);
        if (stoneShopPopup != null) {
            stoneShopPopup.MagicStoneInitialize();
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
            if (vRuneItemList[loop].bUseFlag || vRuneItemList[loop].bLockFlag) {
                continue;
            }
            int sellCost = mRuneData.GetData(vRuneItemList[loop].nRuneIndex).nSellCost.Value;

            addGold(sellCost);
            allGetGold += sellCost;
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
        RuneItem inventoryRune = GetRuneInventoryItem(item2);
        int changedSlot = -1;
        for (int i = 0; i < vRuneItemList.Count; i++) {
            if (vRuneItemList[i].nUniqueIndex == item2) {
                // This writes item1's object into item2's slot. The second loop skips this slot
                // and writes item2's object into item1's original slot.
                vRuneItemList[i] = GetRuneInventoryItem(item1);
                vRuneItemList[i].bUseFlag = false;
                changedSlot = i;
                break;
            }
        }

        for (int i = 0; i < vRuneItemList.Count; i++) {
            if (i != changedSlot && vRuneItemList[i].nUniqueIndex == item1) {
                vRuneItemList[i] = inventoryRune;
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
        int[] stonesByAttribute = new int[(int)AttributeType.Max];
        for (int loop = vItemList.Count - 1; loop >= 0; loop--) {
            if (vItemList[loop].stat.mUseFlag == false && vItemList[loop].stat.mLock == false && vItemList[loop].stat.sGrade.Value == grade && mWeaponData.GetWeaponInfo(vItemList[loop].ItemInfoIndex).mDisassembleFlag == true) {

                // Random.Range with ints excludes the upper bound, hence the + 1 so that the
                // maximum can be rolled. The result is then scaled by acc.
                int stones = UnityEngine.Random.Range(vItemList[loop].stat.sAttributeStoneMin.Value, vItemList[loop].stat.sAttributeStoneMax.Value + 1);
                stones *= acc;
                
                addAttributeGoods(AttributeGoodsType.Stone, vItemList[loop].stat.mAttributeType, stones);
                AddAchievementCount(AchievementType.ItemDisassamble, 1);
                addDailyMission(DailyMissionType.Disassamble, 1);
                AddGuideCount(GuideMissionType.ItemDisassamble, 0);

                // Totals are kept per attribute so the summary shows one line for each stone type
                // gained.
                stonesByAttribute[(int)vItemList[loop].stat.mAttributeType] += stones;
                DeleteInventoryItem(vItemList[loop].UniversalIndex);
                // Again the weapon is removed from the inventory list first while the lookup can
                // still find it. The backward loop keeps removal safe.
                vItemList.Remove(vItemList[loop]);
            }
        }

        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < (int)AttributeType.Max; i++) {
            if (stonesByAttribute[i] != 0) {
                switch (i) {
                    case (int)AttributeType.Fire: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_FireAttStoneText"), stonesByAttribute[i]));
                            sb.Append("\n");
                        }
                        break;
                    case (int)AttributeType.Water: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_WaterAttStoneText"), stonesByAttribute[i]));
                            sb.Append("\n");
                        }
                        break;
                    case (int)AttributeType.Thunder: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_ThunderAttStoneText"), stonesByAttribute[i]));
                            sb.Append("\n");
                        }
                        break;
                    case (int)AttributeType.Earth: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_EarthAttStoneText"), stonesByAttribute[i]));
                            sb.Append("\n");
                        }
                        break;
                    case (int)AttributeType.Dark: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_DarkAttStoneText"), stonesByAttribute[i]));
                            sb.Append("\n");
                        }
                        break;
                    case (int)AttributeType.Light: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_LightAttStoneText"), stonesByAttribute[i]));
                            sb.Append("\n");
                        }
                        break;
                    case (int)AttributeType.Neutral: {
                            sb.Append(string.Format(TextManager.instance.GetText("Coupon_NeutralAttStoneText"), stonesByAttribute[i]));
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
                float percent = instance.GetBuildingAbilityValue(VillageAbilityType.FireAttributeSellCostUp + (int)vItemList[loop].stat.mAttributeType) * 100.0f;
                // This preview truncates the grade bonus to an int while SellAllItem does not, so
                // the preview can fall below the gold actually paid.
                percent += (int)(instance.GetBuildingAbilityValue(VillageAbilityType.Star1SellCostUp + (vItemList[loop].stat.sGrade.Value - 1)) * 100.0f);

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
                float percent = instance.GetBuildingAbilityValue(VillageAbilityType.FireAttributeSellCostUp + (int)vItemList[loop].stat.mAttributeType) * 100.0f;
                percent += instance.GetBuildingAbilityValue(VillageAbilityType.Star1SellCostUp + (vItemList[loop].stat.sGrade.Value - 1)) * 100.0f;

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

    #region Game rules: currencies, tickets, achievements, missions, buffs, jobs, buildings, gambles, world map, save encryption
    // Number of achievement rewards taken so far; saved with the game.
    public SecValueInt32 GetAchievementCount = new SecValueInt32();

    // Attack multiplier while the AttUp buff runs, like the gold and exp buffs (x2).
    private const float BuffAttUpRate = 2.0f;

    // Save file: PlayerPrefs key holding the Base64 of the encrypted save, and the key of the
    // copy of the previous good save.
    private const string SaveDataKey = "SaveData";
    private const string SaveDataBackupKey = "SaveDataBackup";
    // A backup copy is taken every this many saves.
    private const int SaveBackupInterval = 10;
    private const int SaveKeyIterations = 1000;

    #region 재화
    public void addGold(long value)
    {
        sGold.Value += value;
        RefreshGoldUI();
    }

    /// <summary>
    /// Callers check sGold first, so this only takes the amount off.
    /// </summary>
    public void useGold(long value)
    {
        sGold.Value -= value;
        RefreshGoldUI();
    }

    public void addCash(int value)
    {
        sCash.Value += value;
        // Running total of stones ever gained, sent to the server with each action.
        sGetTotalMagicStone.Value += value;
        RefreshMagicStoneUI();
    }

    /// <summary>
    /// Callers check sCash first, so this only takes the amount off.
    /// </summary>
    public void useCash(int value)
    {
        sCash.Value -= value;
        sUseTotalMagicStone.Value += value;
        RefreshMagicStoneUI();
    }

    public void addMagicPowderPoint(int value)
    {
        sMagicPowderPoint.Value += value;
    }

    public void useMagicPowderPoint(int value)
    {
        sMagicPowderPoint.Value -= value;
    }

    public void addRebirthPoint(int value)
    {
        sRebirthPoint.Value += value;
    }

    public void useRebirthPoint(int value)
    {
        sRebirthPoint.Value -= value;
    }

    /// <summary>
    /// Village points never pass VillagePointMax. Reaching more points may open new hero jobs.
    /// </summary>
    public void addVillagePoint(int value)
    {
        sVillagePoint.Value += value;
        if (Common.VillagePointMax <= sVillagePoint.Value)
        {
            sVillagePoint.Value = Common.VillagePointMax;
        }
        if (OpenHeroRefresh() && GM != null)
        {
            TownMenuNotiOn(TotalBuildingType.HeroHouse);
        }
    }

    /// <summary>
    /// Normal and Best tickets have their own counters; Define1 to Define6 use sGambleDefines.
    /// </summary>
    public void addGambleTicket(ItemGambleType gType, int value)
    {
        switch (gType)
        {
            case ItemGambleType.Normal:
                sGambleNormal.Value += value;
                break;
            case ItemGambleType.Best:
                sGambleBest.Value += value;
                break;
            case ItemGambleType.Define1:
            case ItemGambleType.Define2:
            case ItemGambleType.Define3:
            case ItemGambleType.Define4:
            case ItemGambleType.Define5:
            case ItemGambleType.Define6:
                sGambleDefines[(int)gType - (int)ItemGambleType.Define1].Value += value;
                break;
        }
    }

    public void useGambleTicket(ItemGambleType gType, int value)
    {
        addGambleTicket(gType, -value);
    }

    public void RefreshGoldUI()
    {
        if (GM == null)
            return;
        string text = string.Format(Common.numberFormat, sGold.Value);
        if (GM.GoldLabel != null)
            GM.GoldLabel.ForceText(text);
        if (GM.InventoryGoldLabel != null)
            GM.InventoryGoldLabel.text = text;
        if (GM.WorldMapGoldLabel != null)
            GM.WorldMapGoldLabel.text = text;
    }

    public void RefreshMagicStoneUI()
    {
        if (GM == null)
            return;
        string text = string.Format(Common.numberFormat, sCash.Value);
        if (GM.CashLabel != null)
            GM.CashLabel.ForceText(text);
        if (GM.InventoryMagicStoneLabel != null)
            GM.InventoryMagicStoneLabel.text = text;
        if (GM.WorldMapMagicStoneLabel != null)
            GM.WorldMapMagicStoneLabel.text = text;
    }
    #endregion

    #region 업적, 가이드, 일일미션
    /// <summary>
    /// Adds to the achievement's running count.
    /// </summary>
    public void AddAchievementCount(AchievementType type, int count)
    {
        if (vAchievementList == null || !vAchievementList.ContainsKey(type))
            return;
        vAchievementList[type].nNowCompleteCount += count;
        GPAchievementCheck(type);
        AchievementNewRefresh();
    }

    /// <summary>
    /// Sets the count to a reached value (a level, a reinforce step) when it is higher than the
    /// count so far.
    /// </summary>
    public void AddAchievementCountDirect(AchievementType type, int value)
    {
        if (vAchievementList == null || !vAchievementList.ContainsKey(type))
            return;
        if (vAchievementList[type].nNowCompleteCount < value)
        {
            vAchievementList[type].nNowCompleteCount = value;
        }
        GPAchievementCheck(type);
        AchievementNewRefresh();
    }

    /// <summary>
    /// Pays the current step's reward and moves the achievement to its next step. The caller has
    /// checked that the condition is met.
    /// </summary>
    public void GetAchievementReward(AchievementType type)
    {
        AchievementInfo info = vAchievementList[type];
        if (info.nOrder >= mAchievementData.GetAchievementCount(type))
            return;

        AchievementLocalData data = mAchievementData.GetData(type, info.nOrder);
        GiveReward(data.eRewardType, data.nRewardValue);

        info.nOrder++;
        GetAchievementCount.Value++;
        AddGuideCount(GuideMissionType.AchievementGet, 0);
        AchievementNewRefresh();
        SaveDataFile();
    }

    /// <summary>
    /// True when any achievement has a reward that can be taken now.
    /// </summary>
    public bool GetPossibleAchievReward()
    {
        if (vAchievementList == null || mAchievementData == null)
            return false;
        foreach (KeyValuePair<AchievementType, AchievementInfo> pair in vAchievementList)
        {
            if (pair.Value.nOrder < mAchievementData.GetAchievementCount(pair.Key)
                && pair.Value.nNowCompleteCount >= mAchievementData.GetData(pair.Key, pair.Value.nOrder).nRewardCondition)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Platform achievements of the type are marked done once the count reaches their condition.
    /// </summary>
    void GPAchievementCheck(AchievementType type)
    {
        List<GPAchievementInfo> list = mGPAchivementData.GetData();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].eType == type && !list[i].bCompleteFlag && vAchievementList[type].nNowCompleteCount >= list[i].nRewardCondition)
            {
                list[i].bCompleteFlag = true;
            }
        }
    }

    void AchievementNewRefresh()
    {
        if (GM != null && GM.AchievementNewSprite != null)
            GM.AchievementNewSprite.SetActive(GetPossibleAchievReward());
    }

    /// <summary>
    /// Counts toward the current guide mission when it is of this type. A value of 0 adds one; any
    /// other value is a reached total (a level, an upgrade count) and replaces the count when
    /// higher.
    /// </summary>
    public void AddGuideCount(GuideMissionType type, int value = 0)
    {
        if (mGuideMissionData == null || sGuideMissionOrder.Value >= mGuideMissionData.GetCount())
            return;
        GuideData data = mGuideMissionData.GetData(sGuideMissionOrder.Value);
        if (data.eMissionType != type)
            return;

        if (value == 0)
            sGuideMissionNowValue.Value++;
        else if (sGuideMissionNowValue.Value < value)
            sGuideMissionNowValue.Value = value;

        GuideMissionRefresh();
    }

    /// <summary>
    /// Pays the current guide mission's reward once its condition is met and moves to the next
    /// mission.
    /// </summary>
    public void GetGuideReward()
    {
        if (sGuideMissionOrder.Value >= mGuideMissionData.GetCount())
            return;
        GuideData data = mGuideMissionData.GetData(sGuideMissionOrder.Value);
        if (sGuideMissionNowValue.Value < data.nRewardCondition)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_ConditionLack"), false);
            return;
        }

        GiveReward(data.eRewardType, data.nRewardValue);
        sGuideMissionOrder.Value++;
        sGuideMissionNowValue.Value = 0;
        GuideMissionStartValue();
        GuideMissionRefresh();
        SaveDataFile();
    }

    /// <summary>
    /// Missions counting a level start from the level already reached.
    /// </summary>
    void GuideMissionStartValue()
    {
        if (sGuideMissionOrder.Value >= mGuideMissionData.GetCount())
            return;
        GuideData data = mGuideMissionData.GetData(sGuideMissionOrder.Value);
        int level = 0;
        switch (data.eMissionType)
        {
            case GuideMissionType.HeroHouseLv: level = vVillageDataList[BuildingType.HeroHouse].mLevel + 1; break;
            case GuideMissionType.AttributeHouseLv: level = vVillageDataList[BuildingType.AttributeLab].mLevel + 1; break;
            case GuideMissionType.RebirthHouseLv: level = vVillageDataList[BuildingType.RebirthLab].mLevel + 1; break;
            case GuideMissionType.ForgeHouseLv: level = vVillageDataList[BuildingType.ForgeHouse].mLevel + 1; break;
            case GuideMissionType.SpiritHouseLv: level = vVillageDataList[BuildingType.SpiritHouse].mLevel + 1; break;
            case GuideMissionType.MarketLv: level = vVillageDataList[BuildingType.Market].mLevel + 1; break;
            case GuideMissionType.LengedForgeLv: level = vVillageDataList[BuildingType.LegendLab].mLevel + 1; break;
        }
        if (sGuideMissionNowValue.Value < level)
            sGuideMissionNowValue.Value = level;
    }

    /// <summary>
    /// Shows the current guide mission on GameMain's guide panel; the panel hides once every
    /// mission is done.
    /// </summary>
    public void GuideMissionRefresh()
    {
        if (GM == null || mGuideMissionData == null)
            return;
        if (sGuideMissionOrder.Value >= mGuideMissionData.GetCount())
        {
            GM.GuideUIObject.SetActive(false);
            return;
        }

        GuideData data = mGuideMissionData.GetData(sGuideMissionOrder.Value);
        bool complete = data.nRewardCondition <= sGuideMissionNowValue.Value;

        GM.GuideTitleLabel.ForceText(string.Format("{0} / {1}", Mathf.Min(sGuideMissionNowValue.Value, data.nRewardCondition), data.nRewardCondition));
        GM.GuideCommentLabel.ForceText(string.Format(TextManager.instance.GetText(data.strGuideComment), data.nRewardCondition));
        GM.GuideRewardValue.ForceText(string.Format(Common.numberFormat, data.nRewardValue));
        // Sprite 0 is gold, sprite 1 magic stone.
        for (int i = 0; i < GM.GuideRewardSprites.Length; i++)
        {
            bool show = (i == 0 && data.eRewardType == RewardType.Gold) || (i == 1 && data.eRewardType == RewardType.Cash);
            GM.GuideRewardSprites[i].SetActive(show);
        }

        Color color = complete ? new Color(1f, 1f, 1f) : new Color(0.3f, 0.3f, 0.3f);
        GM.GuideGetButtonSprite.color = color;
        GM.GuideGetButton.defaultColor = color;
        GM.GuideGetButton.hover = color;
        GM.GuideGetButton.pressed = color;
        GM.GuideNewSprite.SetActive(complete && GM.GuideMissionHideFlag);
    }

    /// <summary>
    /// Goods rewards of achievements and guide missions: gold, magic stone, rebirth points,
    /// powder, attribute stones and gamble tickets.
    /// </summary>
    void GiveReward(RewardType type, int value)
    {
        switch (type)
        {
            case RewardType.Gold:
                addGold(value);
                break;
            case RewardType.Cash:
                addCash(value);
                break;
            case RewardType.RebirthPoint:
                addRebirthPoint(value);
                break;
            case RewardType.MagicStonePowder:
                addMagicPowderPoint(value);
                break;
            case RewardType.FireAttributeStone:
            case RewardType.WaterAttributeStone:
            case RewardType.ThunderAttributeStone:
            case RewardType.EarthAttributeStone:
            case RewardType.DarkAttributeStone:
            case RewardType.LightAttributeStone:
            case RewardType.NeutralAttributeStone:
                // The seven stones follow AttributeType's order.
                addAttributeGoods(AttributeGoodsType.Stone, (AttributeType)(type - RewardType.FireAttributeStone), value);
                break;
            case RewardType.NormalGambleTicket:
                addGambleTicket(ItemGambleType.Normal, value);
                break;
            case RewardType.BestGambleTicket:
                addGambleTicket(ItemGambleType.Best, value);
                break;
            case RewardType.Define1Ticket:
            case RewardType.Define2Ticket:
            case RewardType.Define3Ticket:
            case RewardType.Define4Ticket:
            case RewardType.Define5Ticket:
            case RewardType.Define6Ticket:
                addGambleTicket((ItemGambleType)((int)ItemGambleType.Define1 + (type - RewardType.Define1Ticket)), value);
                break;
            case RewardType.AttributeAll:
                for (int i = 0; i < (int)AttributeType.Max; i++)
                {
                    addAttributeGoods(AttributeGoodsType.Stone, (AttributeType)i, value);
                }
                break;
        }
    }

    // Daily missions: row 0 checks stage progress (it opens with a rebirth of the day), rows 1 to
    // 14 count actions, row 15 counts missions claimed. Type, condition, reward type, reward.
    static readonly object[,] DailyMissionTable = new object[,]
    {
        { DailyMissionType.NormalDungeon, 1, RewardType.Cash, 10 },
        { DailyMissionType.Attend, 1, RewardType.Gold, 10000 },
        { DailyMissionType.MonsterKill, 100, RewardType.Gold, 20000 },
        { DailyMissionType.MonsterKill, 500, RewardType.Cash, 5 },
        { DailyMissionType.BossMonsterKill, 5, RewardType.Gold, 20000 },
        { DailyMissionType.BossMonsterKill, 20, RewardType.NormalGambleTicket, 1 },
        { DailyMissionType.Reinfroce, 3, RewardType.Gold, 30000 },
        { DailyMissionType.Reinfroce, 10, RewardType.Cash, 5 },
        { DailyMissionType.Sell, 10, RewardType.Gold, 20000 },
        { DailyMissionType.Disassamble, 10, RewardType.AttributeAll, 10 },
        { DailyMissionType.Rebirth, 1, RewardType.Cash, 10 },
        { DailyMissionType.SpecialDungeon, 1, RewardType.Gold, 30000 },
        { DailyMissionType.SpecialDungeon, 3, RewardType.NormalGambleTicket, 1 },
        { DailyMissionType.Mix, 3, RewardType.Gold, 30000 },
        { DailyMissionType.Mix, 10, RewardType.BestGambleTicket, 1 },
        { DailyMissionType.MissionCount, 10, RewardType.Cash, 20 },
    };

    /// <summary>
    /// Builds the mission rows when missing and starts a new day: counts and claims are cleared.
    /// </summary>
    public void DailyMissionInit()
    {
        if (vDailyMissionInfoList == null)
            vDailyMissionInfoList = new List<DailyMissionInfo>();

        int rows = DailyMissionTable.GetLength(0);
        for (int i = 0; i < rows; i++)
        {
            if (vDailyMissionInfoList.Count <= i)
                vDailyMissionInfoList.Add(new DailyMissionInfo());
            DailyMissionInfo info = vDailyMissionInfoList[i];
            info.nIndex = i;
            info.eMissionType = (DailyMissionType)DailyMissionTable[i, 0];
            info.nConditionCount = (int)DailyMissionTable[i, 1];
            info.eRewardType = (RewardType)DailyMissionTable[i, 2];
            info.nRewardCount = (int)DailyMissionTable[i, 3];
            info.strTitleCode = "DailyMissionTitle" + i + "Text";
            info.strCommentCode = "DailyMissionComment" + i + "Text";
            info.nCompleteCount = 0;
            info.bGetFlag = false;
        }

        mDailyMissionClearCount = 0;
        mDialyMissionTotalGetRewardFlag = false;
        mDailyMissionStageUpFlag = false;
        DailyMissionRefreshFlag = true;
    }

    /// <summary>
    /// Counts toward every unclaimed mission of this type. A mission reaching its condition adds
    /// to today's completed count.
    /// </summary>
    public void addDailyMission(DailyMissionType type, int count = 1)
    {
        if (vDailyMissionInfoList == null)
            return;
        for (int i = 0; i < vDailyMissionInfoList.Count; i++)
        {
            DailyMissionInfo info = vDailyMissionInfoList[i];
            if (info.bGetFlag)
                continue;

            bool wasComplete = info.nCompleteCount >= info.nConditionCount;
            if (info.eMissionType == type)
            {
                info.nCompleteCount += count;
            }
            else if (info.eMissionType == DailyMissionType.NormalDungeon && mDailyMissionStageUpFlag)
            {
                info.nCompleteCount = info.nConditionCount;
            }
            if (!wasComplete && info.nCompleteCount >= info.nConditionCount)
            {
                mDailyMissionClearCount++;
            }
        }
        DailyMissionRefreshFlag = true;
    }
    #endregion

    #region 건물
    /// <summary>
    /// Adds experience to a building; it never passes the amount that the next level needs.
    /// </summary>
    public void BuidingExpUp(BuildingType type, double exp)
    {
        if (vVillageDataList == null || !vVillageDataList.ContainsKey(type))
            return;
        VillageInfo info = vVillageDataList[type];
        info.mNowExp += (long)exp;
        if (info.mExp > 0 && info.mNowExp > info.mExp)
            info.mNowExp = info.mExp;
        if (GM != null)
            TownMenuNotiRefresh((TotalBuildingType)type, false);
    }

    /// <summary>
    /// A building ability's value is its level times the per-level ability of the table, in
    /// percent (5 for 5%); callers scale it.
    /// </summary>
    public float GetBuildingAbilityValue(VillageAbilityType type)
    {
        if (vVillageAbilityDataList == null || !vVillageAbilityDataList.ContainsKey(type))
            return 0f;
        return vVillageAbilityDataList[type].mLevel * (float)mVillageAbilityData.GetData(type).mLevelPerAbility;
    }

    /// <summary>
    /// Total of the ability levels bought in one building; the hero house has heroes in place of
    /// abilities, so its count is the total of the hero levels.
    /// </summary>
    public int GetBuildingAbilityUpgradeCount(BuildingType type)
    {
        int count = 0;
        if (type == BuildingType.HeroHouse)
        {
            for (int i = 0; i < vHeroList.Count; i++)
            {
                count += vHeroList[i].nLevel;
            }
            return count;
        }
        List<VillageAbilityInfoData> list = mVillageAbilityData.GetData(type);
        for (int i = 0; i < list.Count; i++)
        {
            count += vVillageAbilityDataList[list[i].mVillageAbilityType].mLevel;
        }
        return count;
    }
    #endregion

    #region 버프
    /// <summary>
    /// Adds seconds to a dungeon's buff and switches it on.
    /// </summary>
    public void BuyBuff(DungeonType dType, BuffType bType, int sec)
    {
        BuffData buff = vBuffData[dType][bType];
        if (buff.bUseFlag == false)
        {
            buff.longTime = 0;
            buff.fTime = 0f;
        }
        buff.longTime += sec;
        buff.bUseFlag = buff.longTime > 0;

        if (bType == BuffType.AttUp && mDungeonObjectList != null && mDungeonObjectList.ContainsKey(dType))
        {
            mDungeonObjectList[dType].DungeonEquipInfoRefresh(false, false, false);
        }
    }

    /// <summary>
    /// After loading, every buff with seconds left runs again.
    /// </summary>
    public void BuffInitialize()
    {
        foreach (KeyValuePair<DungeonType, Dictionary<BuffType, BuffData>> dungeon in vBuffData)
        {
            foreach (KeyValuePair<BuffType, BuffData> buff in dungeon.Value)
            {
                buff.Value.fTime = 0f;
                buff.Value.bUseFlag = buff.Value.longTime > 0;
                if (buff.Value.longTime < 0)
                    buff.Value.longTime = 0;
            }
        }
    }

    /// <summary>
    /// Attack multiplier of the dungeon's AttUp buff: BuffAttUpRate while it runs, else 1.
    /// </summary>
    public float BuffActiveAccValue(DungeonType dType)
    {
        if (vBuffData != null && vBuffData.ContainsKey(dType) && vBuffData[dType][BuffType.AttUp].bUseFlag)
            return BuffAttUpRate;
        return 1f;
    }
    #endregion

    #region 직업
    /// <summary>
    /// Fills each job's abilities and reinforce cost from the job table at its reinforce level,
    /// and records which hero holds it.
    /// </summary>
    public void JobInitialize()
    {
        for (int i = 0; i < vHeroJobList.Count; i++)
        {
            HeroJobInfo job = vHeroJobList[i];
            HeroJobLocalData data = mHeroJobData.GetData(i);
            job.nIndex = i;
            job.eAbility1Type = data.mAbility1Type;
            job.eAbility2Type = data.mAbility2Type;
            job.fAbility1Value = data.mAbility1Value + data.mAbility1Acc * job.nReinforce;
            job.fAbility2Value = data.mAbility2Value + data.mAbility2Acc * job.nReinforce;
            job.nReinforceCost = data.mReinforceCost + data.mReinforceCostAcc * job.nReinforce;
            job.bIsUse = job.nUseHeroIndex != -1;
        }
        // Job 0 is "no job": always open and never held.
        if (vHeroJobList.Count > 0)
        {
            vHeroJobList[0].bIsOpened = true;
            vHeroJobList[0].nUseHeroIndex = -1;
            vHeroJobList[0].bIsUse = false;
        }
        for (int i = 0; i < vHeroList.Count; i++)
        {
            vHeroList[i].nIndex = i;
            int job = vHeroList[i].nUseJobIndex;
            vHeroList[i].nReinforce = (job > 0 && job < vHeroJobList.Count) ? vHeroJobList[job].nReinforce : 0;
        }
    }

    /// <summary>
    /// A hero's attack bonus grows in a straight line with its level.
    /// </summary>
    public void HeroAbilityRefresh()
    {
        for (int i = 0; i < vHeroList.Count; i++)
        {
            vHeroList[i].nAttackValue = mVillageHeroData.GetData(i).nAttackValue * vHeroList[i].nLevel;
        }
    }

    /// <summary>
    /// Job ability of the given type, in percent. In the normal dungeons index is the hero
    /// (dungeon * 5 + slot) and the hero's job counts; in the deck dungeons index is the job.
    /// </summary>
    public float GetJobAbilityValue(int index, HeroJobAbilityType type, DungeonType dType)
    {
        int job = index;
        if (dType < DungeonType.GoldDungeon)
        {
            if (index < 0 || index >= vHeroList.Count)
                return 0f;
            job = vHeroList[index].nUseJobIndex;
        }
        if (job <= 0 || job >= vHeroJobList.Count)
            return 0f;

        HeroJobInfo info = vHeroJobList[job];
        float value = 0f;
        if (info.eAbility1Type == type)
            value += info.fAbility1Value;
        if (info.eAbility2Type == type)
            value += info.fAbility2Value;
        return value;
    }

    /// <summary>
    /// Value shown on job cells: ability 0 or 1 of the job at its reinforce level plus plus.
    /// </summary>
    public float GetUIJobAbilityValue(int jobIndex, int abilityOrder, int plus = 0)
    {
        HeroJobLocalData data = mHeroJobData.GetData(jobIndex);
        int reinforce = vHeroJobList[jobIndex].nReinforce + plus;
        if (abilityOrder == 0)
            return data.mAbility1Value + data.mAbility1Acc * reinforce;
        return data.mAbility2Value + data.mAbility2Acc * reinforce;
    }

    /// <summary>
    /// Jobs opened so far, not counting job 0 (no job).
    /// </summary>
    public int GetOpenHeroJobCount()
    {
        int count = 0;
        for (int i = 1; i < vHeroJobList.Count; i++)
        {
            if (vHeroJobList[i].bIsOpened)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Sprite of a hero (dungeon * 5 + slot): the plain hero while it has no job, else its job's
    /// sprite. Regular jobs (below 24) have a sprite per reinforce level from 21, unique jobs
    /// one sprite from 116.
    /// </summary>
    public string GetHeroJobSpriteName(int heroIndex, int plusReinforce)
    {
        int job = vHeroList[heroIndex].nUseJobIndex;
        if (job <= 0)
            return (heroIndex + 1).ToString();
        return GetRankHeroJobSpriteName(job, vHeroJobList[job].nReinforce + plusReinforce);
    }

    public string GetHeroJobGradeSpriteName(int heroIndex, int plusReinforce)
    {
        int job = vHeroList[heroIndex].nUseJobIndex;
        if (job <= 0)
            return "star1";
        int reinforce = Mathf.Clamp(vHeroJobList[job].nReinforce + plusReinforce, 0, 4);
        return "star" + (reinforce + 1);
    }

    /// <summary>
    /// Sprite of a job at a reinforce level, as shown in the ranking party.
    /// </summary>
    public string GetRankHeroJobSpriteName(int jobIndex, int reinforce)
    {
        HeroJobLocalData data = mHeroJobData.GetData(jobIndex);
        if (jobIndex >= 24)
            return (116 + data.nHeroSpriteIndex).ToString();
        reinforce = Mathf.Clamp(reinforce, 0, 4);
        return (21 + (data.nHeroSpriteIndex - 1) * 5 + reinforce).ToString();
    }
    #endregion

    #region 뽑기
    /// <summary>
    /// Draws a slot of an odds table: slot i wins with weight[i] / total.
    /// </summary>
    public int GetLottery(int[] weights)
    {
        return DrawWeightedIndex(ToFloatList(weights));
    }

    public int GetLottery(float[] weights)
    {
        return DrawWeightedIndex(weights);
    }

    /// <summary>
    /// Draws a slot of a gamble odds table (grade or rune tier by position).
    /// </summary>
    public int GetGambleIndex(int[] percents)
    {
        return DrawWeightedIndex(ToFloatList(percents));
    }

    public int GetGambleIndex(float[] percents)
    {
        return DrawWeightedIndex(percents);
    }

    /// <summary>
    /// Draws a weapon tier (0 based) for a grade from the tier weights. Tiers that have no
    /// weapon of that grade are left out, so the caller's weapon list is never empty.
    /// </summary>
    public int GetGambleRandomTier(Grade grade, int[] tierWeights)
    {
        bool[] exists = new bool[tierWeights.Length];
        for (int i = 0; i < mWeaponData.GetCount(); i++)
        {
            WeaponInfo info = mWeaponData.GetWeaponInfo(i);
            if (info.mGrade == grade && info.mTier >= 0 && info.mTier < exists.Length)
                exists[info.mTier] = true;
        }

        float[] weights = ToFloatList(tierWeights);
        bool any = false;
        for (int i = 0; i < weights.Length; i++)
        {
            if (!exists[i])
                weights[i] = 0f;
            if (weights[i] > 0f)
                any = true;
        }
        if (any)
            return DrawWeightedIndex(weights);
        // None of the weighted tiers exists for this grade: the lowest tier that does.
        for (int i = 0; i < exists.Length; i++)
        {
            if (exists[i])
                return i;
        }
        return 0;
    }

    static float[] ToFloatList(int[] values)
    {
        float[] result = new float[values.Length];
        for (int i = 0; i < values.Length; i++)
            result[i] = values[i];
        return result;
    }

    /// <summary>
    /// Weighted draw; with no positive weight the first slot is returned.
    /// </summary>
    static int DrawWeightedIndex(IList<float> weights)
    {
        float total = 0f;
        for (int i = 0; i < weights.Count; i++)
        {
            if (weights[i] > 0f)
                total += weights[i];
        }
        if (total <= 0f)
            return 0;

        float pick = UnityEngine.Random.Range(0f, total);
        float sum = 0f;
        for (int i = 0; i < weights.Count; i++)
        {
            if (weights[i] <= 0f)
                continue;
            sum += weights[i];
            if (pick < sum)
                return i;
        }
        // pick can equal total: the last slot with weight wins.
        for (int i = weights.Count - 1; i >= 0; i--)
        {
            if (weights[i] > 0f)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// Boss drop odds of 1, 2 and 3 star weapons for a floor, in percent. Deeper floors (and the
    /// later normal dungeons, which count 100 floors deeper each) drop better grades.
    /// </summary>
    public int[] GetItemDropPercentFromFloor(DungeonType dType, int floor)
    {
        int depth = floor;
        if (dType >= DungeonType.NormalDungeon1 && dType < DungeonType.GoldDungeon)
            depth += (int)dType * 100;

        int star3 = Mathf.Clamp(depth / 50, 0, 20);
        int star2 = Mathf.Clamp(10 + depth / 20, 10, 40);
        int star1 = 100 - star2 - star3;
        return new int[] { star1, star2, star3 };
    }
    #endregion

    #region 월드맵
    bool HasWorldStage(WorldMapDifficultyType dType, int world, int stage)
    {
        return vWorldDungeonInfo != null && vWorldDungeonInfo.ContainsKey(dType)
            && vWorldDungeonInfo[dType].ContainsKey(world)
            && stage >= 0 && stage < vWorldDungeonInfo[dType][world].Count;
    }

    /// <summary>
    /// Whether a stage is cleared. Stage -1 stands for "before the first stage": the first world
    /// is always open, a later world opens with the last stage of the world before it.
    /// </summary>
    public bool GetClearStageFlag(WorldMapDifficultyType dType, int world, int stage)
    {
        if (stage < 0)
        {
            if (world <= 0)
                return true;
            if (vWorldDungeonInfo == null || !vWorldDungeonInfo.ContainsKey(dType) || !vWorldDungeonInfo[dType].ContainsKey(world - 1))
                return false;
            int last = vWorldDungeonInfo[dType][world - 1].Count - 1;
            return GetClearStageFlag(dType, world - 1, last);
        }
        if (!HasWorldStage(dType, world, stage))
            return false;
        return vWorldDungeonInfo[dType][world][stage].bClearFlag;
    }

    public int GetClearStarCount(WorldMapDifficultyType dType, int world, int stage)
    {
        if (!HasWorldStage(dType, world, stage))
            return 0;
        return vWorldDungeonInfo[dType][world][stage].nStar;
    }

    /// <summary>
    /// The frontier world: the first world not fully cleared (the last world once all are).
    /// Worlds up to it are open.
    /// </summary>
    public int GetClearWorldIndex(WorldMapDifficultyType dType)
    {
        if (vWorldDungeonInfo == null || !vWorldDungeonInfo.ContainsKey(dType))
            return 0;
        int count = vWorldDungeonInfo[dType].Count;
        for (int w = 0; w < count; w++)
        {
            if (!vWorldDungeonInfo[dType].ContainsKey(w))
                return w;
            List<WorldDungeonClearInfo> stages = vWorldDungeonInfo[dType][w];
            for (int s = 0; s < stages.Count; s++)
            {
                if (!stages[s].bClearFlag)
                    return w;
            }
        }
        return Mathf.Max(0, count - 1);
    }

    /// <summary>
    /// Share of the world's stages cleared, 0 to 1.
    /// </summary>
    public float GetWorldClearPercent(WorldMapDifficultyType dType, int world)
    {
        if (vWorldDungeonInfo == null || !vWorldDungeonInfo.ContainsKey(dType) || !vWorldDungeonInfo[dType].ContainsKey(world))
            return 0f;
        List<WorldDungeonClearInfo> stages = vWorldDungeonInfo[dType][world];
        if (stages.Count == 0)
            return 0f;
        int clear = 0;
        for (int s = 0; s < stages.Count; s++)
        {
            if (stages[s].bClearFlag)
                clear++;
        }
        return (float)clear / stages.Count;
    }

    bool IsDifficultyAllClear(WorldMapDifficultyType dType)
    {
        if (vWorldDungeonInfo == null || !vWorldDungeonInfo.ContainsKey(dType) || vWorldDungeonInfo[dType].Count == 0)
            return false;
        foreach (KeyValuePair<int, List<WorldDungeonClearInfo>> world in vWorldDungeonInfo[dType])
        {
            for (int s = 0; s < world.Value.Count; s++)
            {
                if (!world.Value[s].bClearFlag)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The highest open difficulty: Hard opens when all of Normal is cleared, Hell with all of
    /// Hard.
    /// </summary>
    public WorldMapDifficultyType GetNowDifficulty()
    {
        WorldMapDifficultyType result = WorldMapDifficultyType.Normal;
        for (int d = 0; d < (int)WorldMapDifficultyType.Max - 1; d++)
        {
            if (!IsDifficultyAllClear((WorldMapDifficultyType)d))
                break;
            result = (WorldMapDifficultyType)(d + 1);
        }
        return result;
    }

    /// <summary>
    /// Recounts the stars won in each difficulty.
    /// </summary>
    public void WorldTotalClearStarCountRefresh()
    {
        for (int d = 0; d < sWorldTotalStarCount.Length; d++)
        {
            int stars = 0;
            if (vWorldDungeonInfo != null && vWorldDungeonInfo.ContainsKey((WorldMapDifficultyType)d))
            {
                foreach (KeyValuePair<int, List<WorldDungeonClearInfo>> world in vWorldDungeonInfo[(WorldMapDifficultyType)d])
                {
                    for (int s = 0; s < world.Value.Count; s++)
                    {
                        stars += world.Value[s].nStar;
                    }
                }
            }
            sWorldTotalStarCount[d].Value = stars;
        }
    }
    #endregion

    #region 던전
    /// <summary>
    /// A new day's dragons: per difficulty a skill, a dragon of that skill's monster range with
    /// full HP, attributes, the rune reward and no clear yet.
    /// </summary>
    public void DragonRaidReset()
    {
        for (int i = 0; i < 3; i++)
        {
            mDragonTodayPlayCount[i] = 0;
            DragonSkillType skill = (DragonSkillType)UnityEngine.Random.Range(1, (int)DragonSkillType.Max);
            mTodayDragonSkillType[i] = skill;

            DragonRaidMonData raid = mDragonRaidData.GetData((WorldMapDifficultyType)i, skill);
            int monster = UnityEngine.Random.Range(raid.MonsterIndex.Min, raid.MonsterIndex.Max + 1);
            mTodayDragonMonsterIndex[i] = monster;
            MonsterInfoData info = mMonsterData.GetData(monster);
            long hp = info.Hp + (long)raid.nMonsterLevel * info.HpLevelPerAcc;
            sDragonsMaxHp[i].Value = hp;
            sDragonsNowHp[i].Value = hp;

            mTodayDragonAttributeType[i] = (AttributeType)UnityEngine.Random.Range(0, (int)AttributeType.Max);
            mDragonInvincibilityType[i] = (AttributeType)UnityEngine.Random.Range(0, (int)AttributeType.Max);

            RuneType rune = (RuneType)UnityEngine.Random.Range(0, (int)RuneType.Max);
            mDragonRaidRuneType[i] = rune;
            // Harder raids give a higher rune reinforce step.
            mDragonRaidRewardIndex[i] = Mathf.Clamp(i, 0, Mathf.Max(0, mRuneData.GetReinforceCount(rune) - 1));
            mDragonRaidClearFlag[i] = false;
        }
        mDragonRaidDate = HDTime.Time;
        SaveDataFile();
    }

    /// <summary>
    /// In the ticket dungeons (GoldDungeon and up) the level is the monster reached inside the
    /// current run. No run goes on across a restart, so each starts again from its first monster;
    /// the best level keeps the record, never below the level.
    /// </summary>
    public void SpecialDungeonLevelSync()
    {
        for (int i = (int)DungeonType.GoldDungeon; i < (int)DungeonType.Max; i++)
        {
            DungeonType dType = (DungeonType)i;
            if (vDungeonDataList == null || !vDungeonDataList.ContainsKey(dType))
                continue;
            DungeonData data = vDungeonDataList[dType];
            if (data.sDungeonBestLevel.Value < data.sDungeonLevel.Value)
                data.sDungeonBestLevel.Value = data.sDungeonLevel.Value;
            data.sDungeonLevel.Value = 1;
        }
    }

    /// <summary>
    /// Shakes the objects around their base positions by up to power units each frame for
    /// duration seconds, then puts them back.
    /// </summary>
    public IEnumerator ObjectShakes(Transform[] objects, Vector3[] basePositions, float duration, int power)
    {
        float time = 0f;
        while (time < duration)
        {
            for (int i = 0; i < objects.Length && i < basePositions.Length; i++)
            {
                if (objects[i] == null)
                    continue;
                objects[i].localPosition = basePositions[i] + new Vector3(UnityEngine.Random.Range(-power, power + 1), UnityEngine.Random.Range(-power, power + 1), 0f);
            }
            time += Time.deltaTime;
            yield return null;
        }
        for (int i = 0; i < objects.Length && i < basePositions.Length; i++)
        {
            if (objects[i] != null)
                objects[i].localPosition = basePositions[i];
        }
    }
    #endregion

    #region 인벤토리
    /// <summary>
    /// Whether an item is placed in the deck being edited (mDeckType); the deck's item picker
    /// marks these.
    /// </summary>
    public bool isUsedInvenItem(int uniqueIndex)
    {
        if (vDeckStorage == null || !vDeckStorage.ContainsKey(mDeckType))
            return false;
        int[] items = vDeckStorage[mDeckType].ItemIndexs;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] == uniqueIndex)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Repairs copied items: a unique index held by two items keeps only the first, an item
    /// equipped in two slots keeps only the first slot, equipped flags follow the dungeon slots,
    /// the next unique index is past every index in use, and the inventory list is rebuilt from
    /// the items not in use.
    /// </summary>
    public void ItemCopyCheck()
    {
        HashSet<int> seen = new HashSet<int>();
        int maxIndex = -1;
        for (int i = 0; i < vItemList.Count; i++)
        {
            if (!seen.Add(vItemList[i].UniversalIndex))
            {
                vItemList.RemoveAt(i);
                i--;
                continue;
            }
            maxIndex = Mathf.Max(maxIndex, vItemList[i].UniversalIndex);
        }
        if (mUniqueItemIndex <= maxIndex)
            mUniqueItemIndex = maxIndex + 1;

        HashSet<int> equipped = new HashSet<int>();
        if (vDungeonDataList != null)
        {
            // Only the normal dungeons equip weapons; a special dungeon's slots hold its deck for a run.
            for (int d = 0; d < vDungeonDataList.Count && d < (int)DungeonType.GoldDungeon; d++)
            {
                if (!vDungeonDataList.ContainsKey((DungeonType)d))
                    continue;
                int[] slots = vDungeonDataList[(DungeonType)d].mUseEquipIndex;
                for (int s = 0; s < slots.Length; s++)
                {
                    if (slots[s] == -1)
                        continue;
                    if (GetInventoryItem(slots[s]) == null || !equipped.Add(slots[s]))
                        slots[s] = -1;
                }
            }
        }
        for (int i = 0; i < vItemList.Count; i++)
        {
            vItemList[i].stat.mUseFlag = equipped.Contains(vItemList[i].UniversalIndex);
        }

        vInventoryItemList.Clear();
        for (int i = 0; i < vItemList.Count; i++)
        {
            if (!vItemList[i].stat.mUseFlag)
                vInventoryItemList.Add(vItemList[i]);
        }
    }

    /// <summary>
    /// Whether a challenge package condition of this type and value is already held.
    /// </summary>
    public bool isExistChallengeProduct(PackageConditionType type, int conditionValue)
    {
        if (vPackageConditionList == null)
            return false;
        for (int i = 0; i < vPackageConditionList.Count; i++)
        {
            if (vPackageConditionList[i].eConditionType == type && vPackageConditionList[i].nConditionValue == conditionValue)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Sets up the pooled effect objects used in battle and in town.
    /// </summary>
    public void StorageInitialize()
    {
        Transform parent = GM.EffectPool;
        SetupStorage(ref mDamageEffectStoreage, parent, 20);
        SetupStorage(ref mCriticalDamageEffectStoreage, parent, 10);
        SetupStorage(ref mTextEffectStoreage, parent, 10);
        SetupStorage(ref mDoubleAttackEffectStoreage, parent, 5);
        SetupStorage(ref mTripleAttackEffectStoreage, parent, 5);
        SetupStorage(ref mMoveDamageEffectStorage, parent, 20);
        SetupStorage(ref mTownUpEffectStorage, parent, 5);
    }

    /// <summary>
    /// The pool's prefab is Prefab/Object/ named after the pooled class.
    /// </summary>
    static void SetupStorage<T>(ref HDStorageObject<T> storage, Transform parent, int count) where T : Component
    {
        if (storage == null)
            storage = new HDStorageObject<T>();
        storage.Initialize("Prefab/Object/" + typeof(T).Name, parent, count);
    }
    #endregion

    #region 초기화
    // The data sheets are read once per run.
    private bool mSheetLoadFlag = false;

    /// <summary>
    /// Sets up a new game's state before the save is read: the data sheets, the lists sized by
    /// them, and the version-added state of DataManager.VersionData (decks, special dungeon progress,
    /// rankings, dragons, daily missions). ReadDataFile then overwrites whatever the save holds.
    /// </summary>
    public void LocalDataInitialize()
    {
        if (PlayerPrefs.HasKey("LanguageSave"))
        {
            m_eCountryCode = (HDCountryCode)PlayerPrefs.GetInt("LanguageSave");
        }
        TextManager.instance.TextInitialize();

        if (mSheetLoadFlag == false)
        {
            mSheetLoadFlag = true;
            mWeaponData.LoadAll();
            mWeaponeLevelData.LoadAll();
            mSkillData.LoadAll();
            mRuneData.LoadAll();
            mMonsterData.LoadAll();
            mDungeonMonsterData.LoadAll();
            mTreasureDungeonData.LoadAll();
            mWeeklyDungeonData.LoadAll();
            mWorldMapData.LoadAll();
            mWorldMonsterData.LoadAll();
            mWorldRewardData.LoadAll();
            mDragonRaidData.LoadAll();
            mVillageData.LoadAll();
            mVillageAbilityData.LoadAll();
            mVillageHeroData.LoadAll();
            mHeroJobData.LoadAll();
            mAchievementData.LoadAll();
            mGPAchivementData.LoadAll();
            mGuideMissionData.LoadAll();
            mDailyRewardData.LoadAll();
            mLegendForgeData.LoadAll();
            mItemStoreData.LoadAll();
            mMagicStoneStoreData.LoadAll();
            mPackageStoreData.LoadAll();
            mTicketStore.LoadAll();
        }

        SheetStateInitialize();

        // Version-added values (DataManager.VersionData).
        sRuneInventoryValue = new SecValueInt32();
        sDailyHammer4 = new SecValueInt32();
        sDailyHammer5 = new SecValueInt32();
        sDailyHammer6 = new SecValueInt32();
        sGetTotalMagicStone = new SecValueInt64();
        sUseTotalMagicStone = new SecValueInt64();
        sBuyTotalMagicStone = new SecValueInt64();
        sReinforceHammer3 = new SecValueInt32();
        sReinforceHammer4 = new SecValueInt32();
        sReinforceHammer5 = new SecValueInt32();
        sReinforceHammer6 = new SecValueInt32();
        sNormalRuneGamble = new SecValueInt32();
        sBestRuneGamble = new SecValueInt32();
        mGoldDungeonTicket = new SecValueInt32();
        mTreasureDungeonTicket = new SecValueInt32();
        mWorldDungeonTicket = new SecValueInt32();
        ItemManageGoldSwordFlag = new SecValueInt32();
        ItemManageAttributeFlag = new SecValueInt32();
        ItemManageGoldSword2Flag = new SecValueInt32();
        ItemManageGoldSword3Flag = new SecValueInt32();
        ItemManageAttribute2Flag = new SecValueInt32();
        ItemManageAttribute3Flag = new SecValueInt32();
        ItemManageStar1Flag = new SecValueInt32();
        ItemManageStar2Flag = new SecValueInt32();
        ItemManageStar3Flag = new SecValueInt32();
        ItemManageRemainingLongTime = new SecValueInt64();

        vRuneItemList = new List<RuneItem>();
        vItemList.Clear();
        vInventoryItemList.Clear();
        vRuneInventoryItemList.Clear();
        vRuneCoolTimeList.Clear();

        vDeckStorage = new Dictionary<DeckType, Deck>();
        for (int i = 0; i < (int)DeckType.Max; i++)
        {
            vDeckStorage.Add((DeckType)i, new Deck());
        }

        // Weekly dungeons are DungeonType 6 to 12, one clear entry per floor of the sheet.
        vWeeklyDungeonInfo = new Dictionary<DungeonType, List<DungeonClearInfo>>();
        for (int i = 0; i < 7; i++)
        {
            DungeonType dType = DungeonType.FireDungeon + i;
            List<DungeonClearInfo> floors = new List<DungeonClearInfo>();
            int floorCount = mWeeklyDungeonData.isHave(dType) ? mWeeklyDungeonData.GetFloorCount(dType) : 0;
            for (int f = 0; f < floorCount; f++)
            {
                DungeonClearInfo info = new DungeonClearInfo();
                info.eDungeonType = dType;
                floors.Add(info);
            }
            vWeeklyDungeonInfo.Add(dType, floors);
        }

        vTreasureDungeonInfo = new List<DungeonClearInfo>();
        for (int f = 0; f < mTreasureDungeonData.GetFloorCount(); f++)
        {
            DungeonClearInfo info = new DungeonClearInfo();
            info.eDungeonType = DungeonType.TreasureDungeon;
            vTreasureDungeonInfo.Add(info);
        }

        vWorldDungeonInfo = new Dictionary<WorldMapDifficultyType, Dictionary<int, List<WorldDungeonClearInfo>>>();
        for (int d = 0; d < mWorldMapData.GetDifficultyCount(); d++)
        {
            WorldMapDifficultyType dType = (WorldMapDifficultyType)d;
            Dictionary<int, List<WorldDungeonClearInfo>> worlds = new Dictionary<int, List<WorldDungeonClearInfo>>();
            for (int w = 0; w < mWorldMapData.GetWorldCount(dType); w++)
            {
                List<WorldDungeonClearInfo> stages = new List<WorldDungeonClearInfo>();
                for (int st = 0; st < mWorldMapData.GetStageCount(dType, w); st++)
                {
                    WorldDungeonClearInfo info = new WorldDungeonClearInfo();
                    info.eDifficulty = dType;
                    info.nWorld = w;
                    info.nStage = st;
                    stages.Add(info);
                }
                worlds.Add(w, stages);
            }
            vWorldDungeonInfo.Add(dType, worlds);
        }

        // Rankings of the 16 dungeon types, none sent yet.
        vRankingList = new Dictionary<DungeonType, RankingData>();
        for (int i = 0; i < (int)DungeonType.Max; i++)
        {
            RankingData data = new RankingData();
            data.nFloor = new SecValueInt32(-1);
            data.nPartyLevel = new SecValueInt32(-1);
            data.nPrevRanking = -1;
            data.nNowRanking = -1;
            data.vHeroInfo = new HeroInfo[5];
            data.vUOs = new UniversalObject[5];
            for (int j = 0; j < 5; j++)
            {
                data.vHeroInfo[j] = new HeroInfo();
                data.vHeroInfo[j].nUseJobIndex = -1;
                data.vHeroInfo[j].nLevel = -1;
                data.vHeroInfo[j].nReinforce = -1;
                data.vUOs[j] = new UniversalObject();
                data.vUOs[j].ItemInfoIndex = -1;
                data.vUOs[j].UniversalIndex = -1;
            }
            vRankingList.Add((DungeonType)i, data);
        }

        mDragonTodayPlayCount = new int[3];
        mTodayDragonAttributeType = new AttributeType[3];
        mTodayDragonSkillType = new DragonSkillType[3];
        mTodayDragonMonsterIndex = new int[3];
        mDragonInvincibilityType = new AttributeType[3];
        sDragonsMaxHp = new SecValueInt64[3];
        sDragonsNowHp = new SecValueInt64[3];
        for (int i = 0; i < 3; i++)
        {
            sDragonsMaxHp[i] = new SecValueInt64();
            sDragonsNowHp[i] = new SecValueInt64();
        }
        mDragonRaidRewardIndex = new int[3];
        mDragonRaidRuneType = new RuneType[3];
        mDragonRaidClearFlag = new bool[3];

        // New-game values of everything above, the daily missions among them.
        VersionUpInitialize();

        LoadDataFileCompleteFlag = false;
    }
    #endregion

    #region 기타 규칙
    /// <summary>
    /// Stores a weapon drawn earlier without storing (BuyNetworkItem) once the server confirms the
    /// draw: it takes the next unique index and counts for its weapon group. Returns the index.
    /// </summary>
    public int AddGambleItem(UniversalObject uo)
    {
        uo.UniversalIndex = mUniqueItemIndex;
        mUniqueItemIndex++;
        AddItem(uo);
        vWeaponUseInfo[mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mGroup].nGetCount++;
        return uo.UniversalIndex;
    }

    /// <summary>
    /// Weapons of a grade in the whole item list.
    /// </summary>
    public int GetWeaponCountFormGrade(Grade grade)
    {
        int count = 0;
        for (int i = 0; i < vItemList.Count; i++)
        {
            if (vItemList[i].stat.sGrade.Value == (int)grade + 1)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Raises a building ability one level; values, costs and dungeons follow.
    /// </summary>
    public void BuildingAbilityLevelUp(VillageAbilityType type)
    {
        vVillageAbilityDataList[type].mLevel++;
        BuildAbilityRefresh();
        SaveDataFile();
    }

    /// <summary>
    /// Starts building the next level: the gathered (or bought, with cash) experience is spent
    /// and the construction timer runs; BuidComplete raises the level when it ends.
    /// </summary>
    public void BuildingLevelUp(BuildingType type, bool cash)
    {
        VillageInfo info = vVillageDataList[type];
        info.mNowExp = 0;
        info.BuildingFlag = true;
        info.mBuildNowTime = info.mBuildTime;
        mBuildingConstructionFlag = true;
        if (GM != null)
        {
            GM.ConstructionParents[(int)type].SetActive(true);
            TownMenuNotiRefresh((TotalBuildingType)type, false);
        }
        SaveDataFile();
    }

    /// <summary>
    /// The job held by a hero (job 0 when it has none).
    /// </summary>
    public HeroJobInfo GetHeroJobInfo(int heroIndex)
    {
        int job = vHeroList[heroIndex].nUseJobIndex;
        if (job < 0 || job >= vHeroJobList.Count)
            job = 0;
        return vHeroJobList[job];
    }

    /// <summary>
    /// Gives a job to a hero. The hero's old job is freed, and a hero holding the job before goes
    /// back to no job.
    /// </summary>
    public void UseHeroJob(int heroIndex, int jobIndex)
    {
        HeroInfo hero = vHeroList[heroIndex];
        if (hero.nUseJobIndex > 0 && hero.nUseJobIndex < vHeroJobList.Count)
        {
            vHeroJobList[hero.nUseJobIndex].nUseHeroIndex = -1;
        }
        HeroJobInfo job = vHeroJobList[jobIndex];
        if (jobIndex > 0 && job.nUseHeroIndex >= 0 && job.nUseHeroIndex < vHeroList.Count && job.nUseHeroIndex != heroIndex)
        {
            vHeroList[job.nUseHeroIndex].nUseJobIndex = 0;
        }
        hero.nUseJobIndex = jobIndex;
        job.nUseHeroIndex = jobIndex > 0 ? heroIndex : -1;
        JobAbilityRefresh(jobIndex, true);
        SaveDataFile();
    }

    /// <summary>
    /// Recomputes job abilities after a job changed: every job with allFlag, else only jobIndex.
    /// </summary>
    public void JobAbilityRefresh(int jobIndex, bool allFlag)
    {
        if (allFlag)
        {
            JobInitialize();
            return;
        }
        HeroJobInfo job = vHeroJobList[jobIndex];
        HeroJobLocalData data = mHeroJobData.GetData(jobIndex);
        job.fAbility1Value = data.mAbility1Value + data.mAbility1Acc * job.nReinforce;
        job.fAbility2Value = data.mAbility2Value + data.mAbility2Acc * job.nReinforce;
        job.nReinforceCost = data.mReinforceCost + data.mReinforceCostAcc * job.nReinforce;
        if (job.nUseHeroIndex >= 0 && job.nUseHeroIndex < vHeroList.Count)
            vHeroList[job.nUseHeroIndex].nReinforce = job.nReinforce;
    }

    /// <summary>
    /// Value a package shows for a job's ability: the job fully reinforced.
    /// </summary>
    public float GetPackageUIJobAbilityValue(int jobIndex, int abilityOrder)
    {
        HeroJobLocalData data = mHeroJobData.GetData(jobIndex);
        int reinforce = Common.HeroJobMaxReinforce - 1;
        if (abilityOrder == 0)
            return data.mAbility1Value + data.mAbility1Acc * reinforce;
        return data.mAbility2Value + data.mAbility2Acc * reinforce;
    }

    /// <summary>
    /// Rebirth: the five normal dungeons start again from floor 1 (best floors stay) and restart
    /// their monsters. The caller pays the rebirth points afterwards.
    /// </summary>
    public void Rebirth()
    {
        for (int i = 0; i < 5; i++)
        {
            DungeonType dType = (DungeonType)i;
            vDungeonDataList[dType].sDungeonLevel.Value = 1;
            if (mDungeonObjectList.ContainsKey(dType))
            {
                mDungeonObjectList[dType].DungeonReset();
            }
        }
        SaveDataFile();
    }

    /// <summary>
    /// After a rebirth the records of the normal dungeons are checked and sent.
    /// </summary>
    public void RebirthNewRecord()
    {
        SendNewRecords(5);
        SaveDataFile();
    }

    /// <summary>
    /// Checks every dungeon's best floor against its ranking record and sends the new records and
    /// the total.
    /// </summary>
    public void TotalNewRecord()
    {
        SendNewRecords(16);
    }

    /// <summary>
    /// A dungeon whose best floor passed its recorded floor gets the new floor and party, and is
    /// sent to the ranking; the total ranking follows when any record changed, and the party info
    /// too when a rank asked for it (its answer clears mRankingInfoRefresh). Nothing is sent
    /// before the account is registered.
    /// </summary>
    void SendNewRecords(int dungeonCount)
    {
        if (string.IsNullOrEmpty(UniqueID) || vRankingList == null)
            return;

        SendRankinDataSetting();
        bool changed = false;
        for (int i = 0; i < dungeonCount; i++)
        {
            DungeonType dType = (DungeonType)i;
            if (!vRankingList.ContainsKey(dType) || !vDungeonDataList.ContainsKey(dType))
                continue;
            DungeonData data = vDungeonDataList[dType];
            if (!data.mUnlockFlag)
                continue;
            RankingData record = vRankingList[dType];
            if (data.sDungeonBestLevel.Value > record.nFloor.Value)
            {
                record.nFloor.Value = data.sDungeonBestLevel.Value;
                record.nPartyLevel.Value = data.mPartyLevel.Value;
                Web_RegistRanking request = new Web_RegistRanking(null);
                request.Setting(dType);
                LanviRex.NetworkManager.instance.Web_Request(request, false);
                changed = true;
            }
        }
        if (changed || vTotalRankingScore.Max < 0)
        {
            LanviRex.NetworkManager.instance.Web_Request(new Web_RegistTotalRanking(null), false);
        }
        if (changed || mRankingInfoRefresh)
        {
            LanviRex.NetworkManager.instance.Web_Request(new Web_RegistInfo(null), false);
        }
    }

    /// <summary>
    /// Reports a paid draw of a top-grade weapon to the log channel.
    /// </summary>
    public void sendGetSuperItem(string nickName, string gambleType, int weaponIndex, string weaponName, int usingCost)
    {
        mSlack.PushGetItem(Model.Slack.Channel.Log, nickName, gambleType, weaponIndex, weaponName, usingCost);
    }

    /// <summary>
    /// Sends a support message with the player's address and the current save attached.
    /// </summary>
    public void sendVOC(string email, string message)
    {
        Model.Slack slack = new Model.Slack();
        slack.addParam("Email", email);
        byte[] save = PlayerPrefs.HasKey(SaveDataKey) ? Convert.FromBase64String(PlayerPrefs.GetString(SaveDataKey)) : new byte[0];
        slack.PushVoc(Model.Slack.Channel.VOC, message, save);
        PopupManager.instance.CreateToast(TextManager.instance.GetText("VocSendCompleteText"), false);
    }

    /// <summary>
    /// Without the kind of check the sell popup asks: whether selling all of this grade would
    /// sell a unique (grown or high grade) weapon.
    /// </summary>
    public bool GetIsUniqueItem(int itemIndex)
    {
        return GetIsUniqueItem(itemIndex, true);
    }

    /// <summary>
    /// Applies a newly chosen language (m_eCountryCode, already stored by the language popup):
    /// every label on screen takes the language's font, and keyed labels their text again.
    /// </summary>
    public void ChangeLanguage()
    {
        TextManager.instance.TextInitialize();
        HDLabel[] labels = FindObjectsOfType<HDLabel>();
        for (int i = 0; i < labels.Length; i++)
        {
            UILabel label = labels[i].GetUILabel();
            if (label != null)
                TextManager.instance.SetFont(label);
            if (!string.IsNullOrEmpty(labels[i].TextKeyValue) && !labels[i].TextKeyValue.Equals("null"))
                labels[i].SetText();
        }
        GuideMissionRefresh();
    }

    // Seconds a cloud save or load may take before the wait is given up.
    private const float CloudWaitTime = 15f;
    // Raised while a cloud request waits for its answer.
    private bool mCloudWaitFlag = false;

    /// <summary>
    /// Arms the cloud save timeout: without an answer in time the touch block is released.
    /// </summary>
    public void savingTimeoutProcess()
    {
        mCloudWaitFlag = true;
        StartCoroutine(CloudTimeout("CloudSaveFailText"));
    }

    public void loadingTimeoutProcess()
    {
        mCloudWaitFlag = true;
        StartCoroutine(CloudTimeout("CloudLoadFailText"));
    }

    IEnumerator CloudTimeout(string failTextKey)
    {
        yield return new WaitForSeconds(CloudWaitTime);
        if (mCloudWaitFlag)
        {
            mCloudWaitFlag = false;
            TouchBlock(false);
            PopupManager.instance.CreateToast(TextManager.instance.GetText(failTextKey), false);
        }
    }
    #endregion

    #region 저장 파일
    static byte[] SaveKeyBytes()
    {
        return Rfc2898DeriveBytes.Pbkdf2(strDataPassword, saltBytes, SaveKeyIterations, HashAlgorithmName.SHA1, 48);
    }

    static Aes CreateSaveAes()
    {
        byte[] keyIv = SaveKeyBytes();
        Aes aes = Aes.Create();
        aes.Key = SubBytes(keyIv, 0, 32);
        aes.IV = SubBytes(keyIv, 32, 16);
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        return aes;
    }

    /// <summary>
    /// Encrypts the save and stores it Base64 under "SaveData". The plain data is preceded by its
    /// SHA-256, so a damaged file is found when read. Every SaveBackupInterval saves the stored
    /// file is first copied to the backup key, which DecryptFile falls back to. With backupOnly
    /// the data goes to the backup key only.
    /// </summary>
    public void EncryptFile(byte[] data, bool backupOnly)
    {
        byte[] plain;
        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(data);
            plain = new byte[hash.Length + data.Length];
            Array.Copy(hash, 0, plain, 0, hash.Length);
            Array.Copy(data, 0, plain, hash.Length, data.Length);
        }

        byte[] encrypted;
        using (Aes aes = CreateSaveAes())
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            encrypted = encryptor.TransformFinalBlock(plain, 0, plain.Length);
        }

        string text = Convert.ToBase64String(encrypted);
        if (backupOnly)
        {
            PlayerPrefs.SetString(SaveDataBackupKey, text);
        }
        else
        {
            if (SaveBackupDataCount % SaveBackupInterval == 0 && PlayerPrefs.HasKey(SaveDataKey))
            {
                PlayerPrefs.SetString(SaveDataBackupKey, PlayerPrefs.GetString(SaveDataKey));
            }
            PlayerPrefs.SetString(SaveDataKey, text);
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reverses EncryptFile on the Base64-decoded bytes. When they do not decrypt or their hash
    /// does not match, the backup save is read instead and m_bBackupFileLoadFlag is raised;
    /// without a usable backup it throws, which ReadDataFile catches.
    /// </summary>
    public byte[] DecryptFile(byte[] data)
    {
        byte[] result = TryDecryptSave(data);
        if (result != null)
            return result;

        if (m_bBackupFileLoadFlag == false && PlayerPrefs.HasKey(SaveDataBackupKey))
        {
            m_bBackupFileLoadFlag = true;
            result = TryDecryptSave(Convert.FromBase64String(PlayerPrefs.GetString(SaveDataBackupKey)));
            if (result != null)
                return result;
        }
        throw new CryptographicException("save data is damaged");
    }

    /// <summary>
    /// The plain save, or null when the bytes are not a save.
    /// </summary>
    static byte[] TryDecryptSave(byte[] data)
    {
        if (data == null || data.Length == 0)
            return null;
        byte[] plain;
        try
        {
            using (Aes aes = CreateSaveAes())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                plain = decryptor.TransformFinalBlock(data, 0, data.Length);
            }
        }
        catch (CryptographicException)
        {
            return null;
        }

        const int hashLength = 32;
        if (plain.Length < hashLength)
            return null;
        byte[] body = SubBytes(plain, hashLength, plain.Length - hashLength);
        using (SHA256 sha = SHA256.Create())
        {
            byte[] hash = sha.ComputeHash(body);
            for (int i = 0; i < hashLength; i++)
            {
                if (hash[i] != plain[i])
                    return null;
            }
        }
        return body;
    }

    static byte[] SubBytes(byte[] source, int start, int length)
    {
        byte[] result = new byte[length];
        Array.Copy(source, start, result, 0, length);
        return result;
    }

    /// <summary>
    /// Answer of a cloud save: releases the touch block and tells the user.
    /// </summary>
    public void CloudSaveDataCallback(bool success)
    {
        mCloudWaitFlag = false;
        TouchBlock(false);
        PopupManager.instance.CreateToast(TextManager.instance.GetText(success ? "CloudSaveSuccessText" : "CloudSaveFailText"), false);
    }

    /// <summary>
    /// Answer of a cloud load: a valid downloaded save replaces the local one (the local one is
    /// kept as the backup) and the game closes, to read it when started again.
    /// </summary>
    public void CloudLoadDataCallback(bool success, byte[] data)
    {
        mCloudWaitFlag = false;
        TouchBlock(false);
        if (!success || TryDecryptSave(data) == null)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("CloudLoadFailText"), false);
            return;
        }

        if (PlayerPrefs.HasKey(SaveDataKey))
            PlayerPrefs.SetString(SaveDataBackupKey, PlayerPrefs.GetString(SaveDataKey));
        PlayerPrefs.SetString(SaveDataKey, Convert.ToBase64String(data));
        PlayerPrefs.Save();

        // Nothing may save the old state over the loaded one; the next start reads it.
        NotSaveFlag = true;
        SelectPopup popup = PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
        popup.Setting(TextManager.instance.GetText("CloudLoadSuccessTitleText"), TextManager.instance.GetText("CloudLoadRestartText"), true, CloudLoadRestart, null, false);
    }

    /// <summary>
    /// The game closes after a cloud load; started again it reads the loaded save.
    /// </summary>
    void CloudLoadRestart()
    {
        Application.Quit();
    }
    #endregion
    #endregion
}
