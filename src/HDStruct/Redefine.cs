/*
 * Plain data holders for game records: hero jobs, runes, drop rates, monsters, dungeon and dragon
 * raid monsters, store items, achievements, guides and legend forge entries, plus a size and a
 * min/max pair. They carry no logic. Fields use HDDefine enums where a column has a fixed set of
 * values and raw ints elsewhere. Most are structs, so assigning one copies its fields;
 * DungeonMonsterInfoData, ItemStoreData and MagicStoneStoreData are classes, shared by reference.
 */
using HDDefine;
using LanviRex;
using HDSound;
using System;

/// <summary>
/// 개발 편의성을 위해 정의된 구조체
/// </summary>
namespace HDStruct
{    
    public struct HDSize
    {
        public float Width;
        public float Height;
    }
    
    /// <summary>
    /// Two abilities, each a type, value, Acc and comment field, plus a reinforce cost with its own
    /// Acc; mOpenType is a JobOpenType, VillageScore or MagicStone.
    /// </summary>
    public struct HeroJobLocalData
    {
        public int mIndex;
        public string mJobName;
        public HeroJobAbilityType mAbility1Type;
        public float mAbility1Value;
        public float mAbility1Acc;
        public string mAbility1Comment;
        public HeroJobAbilityType mAbility2Type;
        public float mAbility2Value;
        public float mAbility2Acc;
        public string mAbility2Comment;
        public int mReinforceCost;
        public int mReinforceCostAcc;
        public JobOpenType mOpenType;
        public int mOpenCost;
        public int mNeedVillageCost;
        public int nHeroSpriteIndex;
    }
    public struct RuneInfoData
    {
        public int nIndex;
        public RuneType eRuneType;
        public int nRuneReinforce;
        public int nUseCost;
        /// <summary>
        /// Sell cost, mix cost, ability value and complete time are SecValue types, while index,
        /// rune type, reinforce and use cost are plain fields.
        /// </summary>
        public SecValueInt32 nSellCost;
        public SecValueInt32 nMixCost;
        public SecValueFloat sRuneAbilityValue;
        public SecValueInt32 sRuneCompleteTime;
    }


    public struct DungeonDropPer
    {
        public int nFloor;
        public int n1Star;
        public int n2Star;
        public int n3Star;
    }
    
    public struct MonsterInfoData
    {
        public int MonsterIndex;
        public string MonsterName;
        public string PrefabName;
        public string PrefabSkinName;
        /// <summary>
        /// Hp is a long while every other stat is an int; each stat has a LevelPerAcc partner
        /// field.
        /// </summary>
        public long Hp;
        public int HpLevelPerAcc;
        public int Def;
        public int DefLevelPerAcc;
        public int Dex;
        public int DexLevelPerAcc;
        public bool isHealer;
        public int Heal;
        public int HealLevelPerAcc;
        public int HealSec;
        public int Exp;
        public int ExpLevelPerAcc;
        public int Gold;
        public int GoldLevelPerAcc;

        public AttributeType attributeType;
    }

    public struct MiniMax
    {
        public int Min;
        public int Max;
    }

    /// <summary>
    /// A class, unlike the structs around it: every reference to one instance sees changes made
    /// through any other, and an unset variable of this type is null.
    /// </summary>
    public class DungeonMonsterInfoData
    {
        public int Index;
        public DungeonType mDungeonType;
        public int Order;
        public MiniMax MonsterIndex;
        public int MonsterLevel;
        public bool isBoss;
        public int LimitTime;
        public MiniMax AttributeStone;
    }

   
    public class ItemStoreData
    {
        /// <summary>
        /// Kept as plain ints, so a number that ProductType or ShopPaymentType doesn't name still
        /// fits and casts to an unnamed value.
        /// </summary>
        public int nProductType;        
        public string strTitle;
        public string strComment;
        public int nPaymentType;
        public int nCost;
        public int nGiveValue;
    }

    public class MagicStoneStoreData
    {
        public int nIndex;
        public string strTitle;
        public string strComment;
        public int nGiveType;
        public int nGivedDay;
        public int nGiveValue;
    }
        
    public struct PackageStoreData
    {
        /// <summary>
        /// The beginner packages use 0 to 3 here, the numbers StorePackageType names.
        /// </summary>
        public int nPackageNumber;
        public int nInNumber;
        public int nProductType;
        public string strTitle;
        public string strComment;
        public int nMissionType;
        public int nMissionCondition;
        public int nGiveType;
        public int nGiveValue;
    }

    public struct GambleStoreData
    {       
        public string strTitle;
        public string strComment;
        public int nGiveType;
        public int nGiveValue;
    }

    public struct AchievementLocalData
    {
        public RewardType eRewardType;
        public int nAchievementOrder;        
        public int nRewardValue;            
        public string strTitle;
        public string strComment;                
        public int nRewardCondition;
    }

    public struct GuideData
    {
        public GuideMissionType eMissionType;
        public RewardType eRewardType;
        public int nRewardValue;        
        public string strGuideComment;
        public int nRewardCondition;
    }

    public struct LegendForgeData
    {
        public int nIndex;
        public int nWeaponIndex;
        public LegendForgeOpenType eOpenType1;
        public int nTarget1;
        public int nConditionValue1;


        public LegendForgeOpenType eOpenType2;
        public int nTarget2;
        public int nConditionValue2;

        public LegendForgeOpenType eOpenType3;
        public int nTarget3;
        public int nConditionValue3;

        public SecValueInt32 nCost;
        public int nNeedAttributeStone;

        /// <summary>
        /// Copying a LegendForgeData copies this array reference, not the array, so both copies
        /// read and change the same elements.
        /// </summary>
        public int[] vTranscendExp;
    }

    /// <summary>
    /// Same shape as DungeonMonsterInfoData with a difficulty and a dragon skill added and no
    /// AttributeStone, but a struct, so assignment copies it.
    /// </summary>
    public struct DragonRaidMonData
    {
        public int nIndex;
        public int nOrder;
        public WorldMapDifficultyType eDifficulty;
        public DragonSkillType eDragonSkillType;  
        public MiniMax MonsterIndex;
        public int nMonsterLevel;
        public bool bisBoss;
        public int nLimitTime;
    }
}
