/*
 * Declares plain data holders for the game: two min/max pairs built on the SecValue wrapper types,
 * and classes for weapons, monsters, dungeons, skills, villages, hero jobs, achievements, buffs,
 * rankings, store conditions, notices, daily missions and world dungeon progress. Apart from the
 * two struct constructors and the array initializers in DungeonData and Deck, the types declare
 * fields only. Any rules on their values are therefore kept by the code that fills them.
 */
using System.Collections.Generic;
using HDDefine;

namespace HDStruct{
    /// <summary>
    /// Pair of SecValueInt32 bounds. The bool argument is not read. Any call of this constructor
    /// sets Min and Max to newly constructed values, while default(sMiniMax) leaves both at their
    /// type's default.
    /// </summary>
    public struct sMiniMax{


        public sMiniMax(bool init)
        {
            Min = new SecValueInt32();
            Max = new SecValueInt32();

        }
        public SecValueInt32 Min;
        public SecValueInt32 Max;
    }

    /// <summary>
    /// Same shape as sMiniMax but with SecValueInt64 bounds; isMax is not read.
    /// </summary>
    public struct lMiniMax
    {
        public lMiniMax(bool isMax)
        {
            Min = new SecValueInt64();
            Max = new SecValueInt64();
        }
        public SecValueInt64 Min;
        public SecValueInt64 Max;
    }



    /// <summary>
    /// One weapon's stats. RuneSlot has no initializer, so it stays null until assigned.
    /// </summary>
    public class WeaponData
    {
        public int nWeaponIndex;
        public MiniMax Damage;
        public float fAttackSpeed;
        public float fCriticalHitDamage;
        public float fCriticalHitDamageIncreased;
        public  RuneData[] RuneSlot;
        public int nDurability;
        public Grade eGrade;
        public int IntensifyLevel;
        public bool IntensifyFailedFlag;
    }

    public class RuneData
    {
        public int nRuneIndex;
    }

    public class MonsterInfo
    {
        public long HP;
        public long MaxHP;
        public RewardType mRewardType;
        public long mRewardValue;
        public int Def;
        public int Dex;
        public int Heal;
        public int HealTime;
        public int Exp;
        public Grade MonsterGrade;
        public int BossMonsterLimitTime;              // 해당 시간 초과 시 맵 초기화.
        public string MonsterName;                   // 현재 스테이지에서 등장하는 몬스터 이름
        public AttributeType AttributeType;
        public MiniMax AttributeCount;

        public int GoldLevelPerAcc;
        public int nMinDPS;
        public int nMidDPS;
        public int nMaxDPS;
    }



    public class DungeonClearInfo
    {
        public int nFloor;
        public DungeonType eDungeonType;
        public bool bClearFlag;
    }

    public class SkillData
    {
    }

    public class SkillSlot
    {
        public int nIndex;
        public SkillType eSkillType;
        public float fNowCoolTime;
        public float fCompleteCoolTime;
    }

    /// <summary>
    /// Per-dungeon state. The three arrays below are allocated separately for each instance with
    /// five slots each, and slot n of mOpenEquipFlag pairs with mOpenEquipLevel[n].
    /// </summary>
    public class DungeonData
    {
        public int mDungeonIndex;                    //던전 번호
        public DungeonType mDungeonType;             //던전 타입
        public string DungeonName;
        public SecValueInt32 sDungeonLevel;                //던전 레벨
        public SecValueInt32 sDungeonBestLevel;            //던전 레벨
        public int mMonsterIndex;                    //몬스터 번호
        public MonsterInfo mMonsterInfo;             //몬스터 정보
        public SecValueInt32 mPartyLevel;                  //파티 레벨
        public int mPartyExp;                        //파티 경험치
        public int mPartyMaxExp;                     //파티 최대 경험치
        public bool mUnlockFlag;                     //잠금해제 상태
        public float mPlayTime;                      //플레이타임

        /// <summary>
        /// Every slot starts at -1; HeroInfo also uses -1 for an unused entry.
        /// </summary>
        public int[] mUseEquipIndex = new int[5] { -1, -1, -1, -1, -1 };  //보유 장비 목록
        /// <summary>
        /// Fixed values 0, 50, 150, 250 and 400; slot 2, for example, holds 150.
        /// </summary>
        public int[] mOpenEquipLevel = new int[5] { 0, 50, 150, 250, 400 };  //오픈파티 조건
        public bool[] mOpenEquipFlag = new bool[5];                    //오픈파티 상태
    }

    public class EquipmentItem
    {
        public EquipmentType eType;
        public int nItemIndex;
    }

    public class SkillItem
    {
        public int nSkillIndex;
        public int mLevel;
        public float mAbility;
        public float mCoolTime;
        public SkillInfo mSkillInfo;
    }

    public class SkillAbilityValue {
        public float mSingle;
        public float mMulti;
    }

    public class VillageAbilityInfo
    {
        public int mIndex;
        public VillageAbilityType mAbilityType;
        public int mLevel;
        public int mValue;
        public int mCost;
    }

    public class VillageInfo
    {
        public int mIndex;              //마을번호
        public BuildingType mBuildingType; //마을 고유번호 
        public long mExp;               //경험치
        public long mNowExp;            //지금 경험치
        public int mLevel;              //레벨
        public float mBuildTime;        //건설 시간
        public float mBuildNowTime;     //현재 진행시간
        public bool BuildingFlag;       //건설중 상태
    }

    /// <summary>
    /// Store code treats nReinforce as 0 to 4. It offers upgrades only below 4 and sets 4 when a
    /// hero package is granted.
    /// </summary>
    public class HeroJobInfo
    {
        public int nIndex;
        public bool bIsUse;
        public bool bIsOpened;
        public int nReinforce;
        public HeroJobAbilityType eAbility1Type;
        public HeroJobAbilityType eAbility2Type;
        public float fAbility1Value;
        public float fAbility2Value;
        public int nReinforceCost;
        public int nUseHeroIndex;
    }

    public class HeroInfo
    {
        public int nIndex;                  //파티장 번호
        public int nLevel;                  //파티장 레벨
        public int nAttackValue;            //각 직업 마다의 어빌리티
        public int nUseJobIndex;            //들어갈 포지션 직업 번호. -1이면 안쓰고 있음
        public int nReinforce;
    }

    public class AchievementInfo
    {
        public int nOrder;        // 어떤 종류의 업적인가 ex) 몬스터를 몇마리 잡아라 > 몬스터 n마리 잡아라 > ~~~~
        public int nNowCompleteCount;       // 업적 목표 카운트 ex) 몬스터 삼마리 잡기 완료횟수 (내가 셈) > 2/3
    }

    public class LegendForgeInfo
    {
        public int nWeaponIndex;                    // 장비 인덱스
        public int nGetCount;                       // 획득 카운트
        public int nReinforce;                      // 제작할 강화 수치
    }

    public class WeaponUseInfo
    {
        /// <summary>
        /// Integer division, so weapon index 57 falls in group 5.
        /// </summary>
        public int nGroupIndex;                       // WeaponIndex / 10
        public int nGetCount;                       // 획득 카운트
        public int nSellCount;                      // 판매 카운트
        public int nReinforceCount;                 // 강화 카운트
    }

    public class BuffData
    {
        public long longTime;                       // 풀었을 때 시간
        public float fTime;                         // 풀었을 때까지 시간
        public bool bUseFlag;                       // 버프 사용여부
    }
    /// <summary>
    /// Floor and party level use SecValueInt32. vHeroInfo and vUOs have no initializer and stay
    /// null until assigned.
    /// </summary>
    public class RankingData
    {
        public SecValueInt32 nFloor;
        public SecValueInt32 nPartyLevel;
        public int nPrevRanking;
        public int nNowRanking;
        public HeroInfo[] vHeroInfo;
        public UniversalObject[] vUOs;      // Dressrom
    }
    public class TopRankingCellData
    {
        public int nRankingCount;
        public string strNickName;
        public int nScore;
        public string strUUID;
    }
    public class RankerPool
    {
        public string strUUID;
        public string strNickName;
        /// <summary>
        /// One RankingData per DungeonType. The dictionary is not created here.
        /// </summary>
        public Dictionary<DungeonType, RankingData> vRankingList;
    }

    public class PackageConditionProduct
    {
        public int nIndex;
        public PackageConditionType eConditionType;
        public int nConditionValue;
        public RewardType eRewardType;
        public int nRewardCount;
    }

    public class NotiPoolObject
    {
        public string strNickName;
        public NotiPositionType eNotiType;
        public int nWeaponIndex;

    }

    public class GPAchievementInfo
    {
        public int nIndex;
        public AchievementType eType;
        public string strCode;
        public string striOSCode;
        public int nRewardCondition;
        public bool bCompleteFlag;
    }

    /// <summary>
    /// Allocates five hero slots and five item slots per instance, each starting at 0.
    /// </summary>
    public class Deck
    {
        public int[] HeroIndexs = new int[5];
        public int[] ItemIndexs = new int[5];
    }

    public class DailyMissionInfo
    {
        public int nIndex;
        public int nCompleteCount;
        public int nConditionCount;
        public DailyMissionType eMissionType;
        public RewardType eRewardType;
        public string strTitleCode;
        public string strCommentCode;
        public int nRewardCount;
        public bool bGetFlag;
    }

    public class WorldDungeonClearInfo
    {
        public WorldMapDifficultyType eDifficulty;
        public int nWorld;
        public int nStage;
        public int nStar;
        public bool bClearFlag;
    }

    public class WorldDungeonRewardInfo
    {
        public WorldMapDifficultyType eDifficulty;
        public int nWorld;
        /// <summary>
        /// Three independent reward flags for one world at one difficulty.
        /// </summary>
        public bool bGetRewardFlag1;
        public bool bGetRewardFlag2;
        public bool bGetRewardFlag3;
    }
}
