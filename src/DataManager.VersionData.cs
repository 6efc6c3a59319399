/*
 * Holds the per-player values that later data versions added to DataManager: counters, flags,
 * ticket counts and nested dungeon, ranking, rune and dragon progress. VersionUpInitialize returns
 * all of them to their starting state. It does not build any collection; it writes into
 * dictionaries, lists and arrays that must already hold the keys and lengths its loops assume.
 * Counters kept in SecValueInt32 and SecValueInt64 are changed through their Value property, not
 * replaced.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class DataManager : MonoBehaviour {

    public SecValueInt32 sRuneInventoryValue;

    #region version 0.3
    public SecValueInt32 sDailyHammer4;
    public SecValueInt32 sDailyHammer5;
    public SecValueInt32 sDailyHammer6;
    public DateTime mLastDatesDailyHammer4;
    public DateTime mLastDatesDailyHammer5;
    public DateTime mLastDatesDailyHammer6;
    #endregion

    #region version 0.2.5 added
    public SecValueInt64 sGetTotalMagicStone;
    public SecValueInt64 sUseTotalMagicStone;
    public SecValueInt64 sBuyTotalMagicStone;
    #endregion
    // version 0.2 added
    public SecValueInt32 sReinforceHammer3;
    public SecValueInt32 sReinforceHammer4;
    public SecValueInt32 sReinforceHammer5;
    public SecValueInt32 sReinforceHammer6;
    public SecValueInt32 sNormalRuneGamble;
    public SecValueInt32 sBestRuneGamble;

    public bool FirstUpdateEquipManageFreeFlag = false;
    public bool FirstUpdateTicketFreeFlag = false;

	public int mUniqueRuneItemIndex;
	/// <summary>
	/// Must be non-null before VersionUpInitialize, which empties it in place with Clear rather
	/// than assigning a new list.
	/// </summary>
	public List<HDStruct.RuneItem> vRuneItemList = null;
	
	// 덱예약 저장소(기본 5덱)
	public Dictionary<HDDefine.DeckType, HDStruct.Deck> vDeckStorage = null;
	// 금화 던전 진행정보(주단위)
	public Dictionary<HDDefine.DungeonType, List<HDStruct.DungeonClearInfo>> vWeeklyDungeonInfo = null;
	// 보물 던전 진행정보
	public List<HDStruct.DungeonClearInfo> vTreasureDungeonInfo = null;
	// 월드던전
	public Dictionary<HDDefine.WorldMapDifficultyType, Dictionary<int, List<HDStruct.WorldDungeonClearInfo>>> vWorldDungeonInfo = null;				// 모든 월드던전정보

	// 금화던전입장권
	public SecValueInt32 mGoldDungeonTicket;
	// 보물던전입장권
	public SecValueInt32 mTreasureDungeonTicket;
	// 월드던전
	public SecValueInt32 mWorldDungeonTicket;

    // 로컬로 받아온 게임 랭킹
    public Dictionary<HDDefine.DungeonType, HDStruct.RankingData> vRankingList = null;

	//주니어 혜택 지급체크(true면 다시 지급 하지 않음)
	public bool mJuniorRewardCompleteFlag = false;

    //주니어혜택 보상을 받은 횟수
    public int mJuniorRewardGetCount = 0;

    //7일 출석혜택 보상을 받은 횟수
    public int mAttend7RewardGetCount = 0;

	//오늘 미션 진행한 횟수 ( 미션만 받았음, 보상은 받지 않았음 )	
	public int mDailyMissionClearCount = 0;
    public int mDailyMissionTotalClearCount = 0;
    public bool mDialyMissionTotalGetRewardFlag = false;
    public bool mDailyMissionStageUpFlag = false;


	//Item관리6종 VariableValue
	public SecValueInt32 ItemManageGoldSwordFlag;
	public SecValueInt32 ItemManageAttributeFlag;
	public SecValueInt32 ItemManageGoldSword2Flag;
	public SecValueInt32 ItemManageGoldSword3Flag;
	public SecValueInt32 ItemManageAttribute2Flag;
	public SecValueInt32 ItemManageAttribute3Flag;
	public SecValueInt32 ItemManageStar1Flag;
	public SecValueInt32 ItemManageStar2Flag;
	public SecValueInt32 ItemManageStar3Flag;

	public SecValueInt64 ItemManageRemainingLongTime;

    // put val
	public int[] mDragonTodayPlayCount;
	/// <summary>
	/// Per-slot dragon data indexed 0 to 2 by the reset; MapManager reads this array by the int
	/// value of mDifficultyType to pick the dragon raid background.
	/// </summary>
	public HDDefine.AttributeType[] mTodayDragonAttributeType;
	public HDDefine.DragonSkillType[] mTodayDragonSkillType;
	public int[] mTodayDragonMonsterIndex;

    public HDDefine.AttributeType[] mDragonInvincibilityType;
    // end

	// 드래곤 토멸전 갱신을 체크하기 위한 변수
	public DateTime mDragonRaidDate;
	// SecValueInt for hp
	public SecValueInt64[] sDragonsMaxHp;
	/// <summary>
	/// Current and max HP are kept per dragon slot, and the reset sets both to 0.
	/// </summary>
	public SecValueInt64[] sDragonsNowHp;
	// 보상 체크
	public int[] mDragonRaidRewardIndex;
	public HDDefine.RuneType[] mDragonRaidRuneType;
	public bool[] mDragonRaidClearFlag;

	/// <summary>
	/// The reset sets this to true, unlike the other flags in this file, which it sets to false.
	/// </summary>
	public bool InfiniteAutoRepairFlag;

	/// <summary>
	/// Private, so only DataManager code calls it. The loops index collections by computed enum or
	/// int keys. A missing key throws KeyNotFoundException and a short array throws
	/// IndexOutOfRangeException partway through, leaving earlier fields reset and later ones
	/// untouched.
	/// </summary>
	private void VersionUpInitialize()
	{
        sGetTotalMagicStone.Value = 0;
        sUseTotalMagicStone.Value = 0;

        InfiniteAutoRepairFlag = true;

        mJuniorRewardCompleteFlag = false;

        mJuniorRewardGetCount = 0;

        mAttend7RewardGetCount = 0;

        mDailyMissionClearCount = 0;

        mDailyMissionTotalClearCount = 0;
        mDialyMissionTotalGetRewardFlag = false;
        mDailyMissionStageUpFlag = false;

        sBuyTotalMagicStone.Value = 0;

		//Item관리6종 VariableValue

		ItemManageGoldSwordFlag.Value = 0;
		ItemManageAttributeFlag.Value = 0;
		ItemManageGoldSword2Flag.Value = 0;
		ItemManageGoldSword3Flag.Value = 0;
		ItemManageAttribute2Flag.Value = 0;
		ItemManageAttribute3Flag.Value = 0;

		ItemManageStar1Flag.Value = 0;
		ItemManageStar2Flag.Value = 0;
		ItemManageStar3Flag.Value = 0;

		ItemManageRemainingLongTime.Value = 0;

		// The dungeon tickets restart full at the Common maxima rather than at zero; the world
		// ticket below follows the same rule.
		mGoldDungeonTicket.Value = Common.GoldTicketMax;
		mTreasureDungeonTicket.Value = Common.TreasureTicketMax;


        FirstUpdateEquipManageFreeFlag = false;
        FirstUpdateTicketFreeFlag = false;


		// 월드던전
		mWorldDungeonTicket.Value = Common.WorldTicketMax;


		DailyMissionInit();

		// 덱 예약 초기화
		for( int i = 0; i < vDeckStorage.Count; i++ )
		{
			// Deck keys are read as DeckType values 0 to Count-1, and exactly five slots per deck
			// are reset, so each HeroIndexs and ItemIndexs needs at least five entries. Heroes go
			// back to 0, items to -1.
			for( int j = 0; j < 5; j++ )
			{
				vDeckStorage[(HDDefine.DeckType)i].HeroIndexs[j] = 0;
				vDeckStorage[(HDDefine.DeckType)i].ItemIndexs[j] = -1;
			}
		}

		// 금화던전 초기화
		for( int i = 0; i < 7; i++ )
		{
			// Adding 6 to i means only DungeonType values 6 to 12 are touched, and each needs a
			// list here. For example, an entry cleared at floor 8 returns to not cleared at floor
			// 0.
			for( int j = 0; j < vWeeklyDungeonInfo[(HDDefine.DungeonType)( i + 6)].Count; j++)
			{
				vWeeklyDungeonInfo[(HDDefine.DungeonType)( i + 6)][j].bClearFlag = false;
				vWeeklyDungeonInfo[(HDDefine.DungeonType)( i + 6)][j].nFloor = 0;
			}
		}

		// 보물던전 초기화
		for( int j = 0; j < vTreasureDungeonInfo.Count; j++)
		{
			vTreasureDungeonInfo[j].bClearFlag = false;
			vTreasureDungeonInfo[j].nFloor = 0;
		}

		//hammer초기화
		sReinforceHammer3.Value = 0;
		sReinforceHammer4.Value = 0;
		sReinforceHammer5.Value = 0;
		sReinforceHammer6.Value = 0;

		// 로컬 랭킹 초기화
		for(int i = 13; i < 16; i++)
		{
			// Only DungeonType values 13, 14 and 15 are reset. Floor, party level and both ranks
			// become -1, and so do the five party slots, so vUOs and vHeroInfo need at least five
			// entries each.
			vRankingList[(HDDefine.DungeonType)i].nFloor.Value = -1;
			vRankingList[(HDDefine.DungeonType)i].nPartyLevel.Value = -1;
			vRankingList[(HDDefine.DungeonType)i].nPrevRanking = -1;
			vRankingList[(HDDefine.DungeonType)i].nNowRanking = -1;
						
			for(int j = 0; j < 5; j++)
			{
				vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = -1;
				vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = -1;			
				vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nUseJobIndex = -1;
				vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nLevel = -1;			
				vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nReinforce = -1;
			}			
		}


		// 월드던전 초기화
		for (int j = 0; j< vWorldDungeonInfo.Count; j++ )
		{			
			// The inner dictionary is read by int keys 0 to Count-1, so world numbers must run
			// without gaps from 0.
			for( int i = 0; i < vWorldDungeonInfo[(HDDefine.WorldMapDifficultyType)j].Count; i++)
			{
				for (int stage = 0; stage < vWorldDungeonInfo[(HDDefine.WorldMapDifficultyType)j][i].Count; stage++) 
				{
					vWorldDungeonInfo[(HDDefine.WorldMapDifficultyType)j][i][stage].bClearFlag = false;
					vWorldDungeonInfo[(HDDefine.WorldMapDifficultyType)j][i][stage].nStar = 0;

					// Besides clearing progress, the loop rewrites each entry's coordinates from
					// its position. An entry found at difficulty key 1, world 2, stage 4 ends up
					// with eDifficulty 1, nWorld 2 and nStage 4, whatever it held before.
					vWorldDungeonInfo[(HDDefine.WorldMapDifficultyType)j][i][stage].eDifficulty = (HDDefine.WorldMapDifficultyType)j;
					vWorldDungeonInfo[(HDDefine.WorldMapDifficultyType)j][i][stage].nWorld = i;
					vWorldDungeonInfo[(HDDefine.WorldMapDifficultyType)j][i][stage].nStage = stage;
				}
			}
		}

		// The unique rune index restarts at 0 in the same step that empties the rune list and
		// zeroes sRuneInventoryValue.
		mUniqueRuneItemIndex = 0;
		vRuneItemList.Clear();

        sRuneInventoryValue.Value = 0;

		sNormalRuneGamble.Value = 0;
		sBestRuneGamble.Value = 0;

        #region dragon
        // Resets three slots in every dragon array, so each array must have at least three
        // elements. Both current and max HP go to 0, attributes go to Fire, and the raid reward
        // state goes back to index 0, Circle rune and not cleared.
        for(int i = 0; i < 3; ++i)
        {
        	mDragonTodayPlayCount[i] = 0;

        	mTodayDragonMonsterIndex[i] = 0;
        	sDragonsNowHp[i].Value = 0;
        	sDragonsMaxHp[i].Value = 0;
        	mTodayDragonAttributeType[i] = HDDefine.AttributeType.Fire;
        	mTodayDragonSkillType[i] = HDDefine.DragonSkillType.None;
			mDragonRaidRewardIndex[i] = 0;
			mDragonRaidRuneType[i] = HDDefine.RuneType.Circle;
			mDragonRaidClearFlag [i] = false;

        	mDragonInvincibilityType[i] = HDDefine.AttributeType.Fire;
        }
        // The raid date returns to the Unix epoch in UTC, earlier than any real current date.
        mDragonRaidDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        #endregion

        //Version 0.3 added
        #region Variable

        sDailyHammer4.Value = 0;
        sDailyHammer5.Value = 0;
        sDailyHammer6.Value = 0;

        // The daily hammer counts go to 0 and their last dates to the Unix epoch in UTC, so any
        // real date compares later than them.
        mLastDatesDailyHammer4 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        mLastDatesDailyHammer5 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        mLastDatesDailyHammer6 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        #endregion


	}

	private static readonly byte[] saltBytes = new byte[] { 0,0,0,0,0,0,0,0 };
	private static readonly string strDataPassword = "<DATA_PASSWORD>";

}
