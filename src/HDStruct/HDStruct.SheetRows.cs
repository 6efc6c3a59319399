using HDDefine;

/// <summary>
/// Rows of the data sheets read by the HDDataFile subclasses (one struct per sheet row).
/// </summary>
namespace HDStruct
{
    /// <summary>
    /// A float pair of bounds, like MiniMax.
    /// </summary>
    public struct fMiniMax
    {
        public float Min;
        public float Max;
    }

    /// <summary>
    /// Row of the "Weapon" sheet.
    /// </summary>
    public struct WeaponInfo
    {
        public int mIndex;
        public string mName;
        public string mSpriteName;
        public int mGroup;
        public Grade mGrade;
        public int mTier;
        public AttributeType mAttributeType;
        public MiniMax mAtt;
        public fMiniMax mAttSpeed;
        public MiniMax mCriticalPercent;
        public MiniMax mCritical;
        public MiniMax mDurability;
        public MiniMax mAttributeStone;
        public int mSellCost;
        public int[] mSkillsIndex;
        public bool mDropFlag;
        public bool mMixFlag;
        public bool mGambleFlag;
        public bool mDisassembleFlag;
        public bool mSellFlag;
        public bool mLegendFlag;
        public int mTranscendExp;
    }

    /// <summary>
    /// Row of the "Weapon_level" sheet; the grade column only groups the rows.
    /// </summary>
    public struct WeaponLevelInfo
    {
        public int mIndex;
        public int mLevel;
        public int mAbility;
        public int mExp;
        public int mNeedGold;
        public int mNeedCash;
        public int mTranscendGold;
    }

    /// <summary>
    /// Row of the "Skill" sheet. mOrder is the row's position within its grade/tier/use type list.
    /// </summary>
    public struct SkillInfo
    {
        public int mIndex;
        public string mName;
        public string mComment;
        public string mImageName;
        public SkillUseType mUseType;
        public SkillType mSkillType;
        public SkillPurposeType mPurposeType;
        public SkillTargetType mTargetType;
        public int mRetainTime;
        public int mCoolTime;
        public fMiniMax mAbilityPercent;
        public int mMaxLevel;
        public float mLevelPerAcc;
        public int mUpgradeCost;
        public int mUpgradeCostAcc;
        public int mAttributeStoneCost;
        public int mAttributeStoneCostAcc;
        public Grade mSkillGrade;
        public int mSkillTier;
        public int mOrder;
    }

    /// <summary>
    /// Row of the "Village" sheet: one building type's base values and per-level increments.
    /// </summary>
    public struct VillageInfoData
    {
        public int mIndex;
        public BuildingType mBuildingType;
        public string mTitle;
        public string mComment;
        public int mExp;
        public int mLevelPerExp;
        public int mBuildCompleteTime;
        public int mLevelPerBuildCompleteTime;
        public int mLevelLimit;
        public float mExpPerMagicStone;
        public int mMaxExpMagicStone;
    }

    /// <summary>
    /// Row of the "VillageAbility" sheet: one ability of a building.
    /// </summary>
    public struct VillageAbilityInfoData
    {
        public int mIndex;
        public BuildingType mBuildingType;
        public int mGroupIndex;
        public string mTitle;
        public string mComment;
        public string mAbilityComment;
        public VillageAbilityType mVillageAbilityType;
        public int mLevelPerAbility;
        public int mCost;
        public int mLevelPerCost;
        public int mLevelLimit;
    }

    /// <summary>
    /// Row of the "VillageHero" sheet: a party leader of one dungeon type.
    /// </summary>
    public struct VillageHeroInfo
    {
        public int nIndex;
        public DungeonType eDungeonType;
        public int nHeroOrder;
        public string strHeroName;
        public int nAttackValue;
        public int nCost;
        public int nCostAcc;
    }

    /// <summary>
    /// Row of the "TreasureDungeon" sheet: one monster of a floor.
    /// </summary>
    public struct TreasureDungeonMonData
    {
        public int nIndex;
        public DungeonType mDungeonType;
        public int nFloor;
        public int nOrder;
        public MiniMax MonsterIndex;
        public int nMonsterLevel;
        public bool bisBoss;
        public int nLimitTime;
        public int nRewardStar3Percent;
        public int nRewardStar4Percent;
        public int nRewardStar5Percent;
        public int nRewardGold;
        public int nMinDPS;
        public int nMidDPS;
        public int nMaxDPS;
        public int nInability;
    }

    /// <summary>
    /// Row of the "WeekDungeon" sheet: one monster of a weekly dungeon floor.
    /// </summary>
    public struct WeeklyDungeonMonData
    {
        public int nIndex;
        public DungeonType mDungeonType;
        public int nFloor;
        public int nOrder;
        public MiniMax MonsterIndex;
        public int nMonsterLevel;
        public bool bisBoss;
        public int nLimitTime;
        public MiniMax AttributeStone;
        public int nMinDPS;
        public int nMidDPS;
        public int nMaxDPS;
    }

    /// <summary>
    /// Row of the "WorldMap" sheet: one stage of a world.
    /// </summary>
    public struct WorldMapInfoData
    {
        public int nIndex;
        public WorldMapDifficultyType eDifficulty;
        public int nWorld;
        public int nStage;
        public sMiniMax nGold;
        public int nNeedTicket;
        public int[] vRuneIndexList;
        public int[] vRunePerList;
        public int nTotalRunePer;
    }

    /// <summary>
    /// Row of the "WorldReward" sheet: the three clear rewards of a world.
    /// </summary>
    public struct WorldMapRewardData
    {
        public int nIndex;
        public WorldMapDifficultyType eDifficulty;
        public int nWorld;
        public RewardType eReward1Type;
        public SecValueInt32 sReward1Value;
        public RewardType eReward2Type;
        public SecValueInt32 sReward2Value;
        public RewardType eReward3Type;
        public SecValueInt32 sReward3Value;
    }

    /// <summary>
    /// Row of the "WorldDungeon" sheet: one monster of a world stage.
    /// </summary>
    public struct WorldDungeonMonData
    {
        public int nIndex;
        public WorldMapDifficultyType eDifficulty;
        public int nWorld;
        public int nStage;
        public int nOrder;
        public MiniMax MonsterIndex;
        public int nMonsterLevel;
        public bool bisBoss;
        public int nLimitTime;
        public int nMinDPS;
        public int nMidDPS;
        public int nMaxDPS;
    }
}
