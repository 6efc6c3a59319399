/*
 * Serializes the in-memory game state into one binary buffer and hands it to EncryptFile.
 * SaveDataFile writes every field with a BinaryWriter into a MemoryStream, in a fixed order and
 * with fixed types. Some lists get a count prefix, while others rely on sizes built into the
 * loops, so any reader must consume the fields in exactly this sequence. The shared
 * m_bNowSavingFlag blocks a second save while one is running, and LoadDataFileCompleteFlag keeps a
 * save from running before data has been loaded. NotSaveFlag suppresses saving entirely.
 */
using UnityEngine;
using System;
using System.IO;
using HDDefine;

public partial class DataManager : MonoBehaviour
{
	//============================================================================================================
	//
	// 메모리로 로딩된 정보를 파일로 저장하는 코드
	//

	public void SaveDataFile()
	{
		// Returns without writing while another save is in progress or before loading has
		// completed, so a save cannot overwrite the file with state that is partly built.
		if(m_bNowSavingFlag || LoadDataFileCompleteFlag == false)
			return;

		if(NotSaveFlag)
			return;

		// Set before any writing starts, so a call that arrives during this save returns at the
		// first check; the finally block clears it again.
		m_bNowSavingFlag = true;

		try
		{
		using (var mem = new MemoryStream())
		{
			using (var bw = new BinaryWriter(mem))
			{
				// Each optional string is stored as a presence bool followed by the string only
				// when present, so null and "" both come out as a single false.
				bw.Write((string.IsNullOrEmpty(UniqueID) == false));

				if(string.IsNullOrEmpty(UniqueID) == false)
					bw.Write(UniqueID);

				bw.Write((string.IsNullOrEmpty(mServerConfirmToken) == false));

				if(string.IsNullOrEmpty(mServerConfirmToken) == false)
					bw.Write(mServerConfirmToken);

				// Most fields below are wrapper types, and only their Value is written; the
				// wrapper itself is not stored.
				bw.Write(sActionCount.Value);
				bw.Write(sAbusingCount.Value);
				bw.Write(FirstFlag);

				bw.Write(sGold.Value);
				bw.Write(sCash.Value);
				bw.Write(sRebirthPoint.Value);

				bw.Write(sVillagePoint.Value);
				bw.Write(sMagicPowderPoint.Value);

				bw.Write(mSpecialTicket.Value);
				// Fractional values are stored as int thousandths and truncated toward zero, e.g.
				// 12.3456 becomes 12345; the value must stay below about 2,147,483 for the product
				// to fit in an int.
				bw.Write((int)(SpecialTicketTime * 1000));

				bw.Write(sTotalPlayLongTime.Value);
				bw.Write(mMagicDungeonRewardGetTime.Value);
				bw.Write(sItemInventoryValue.Value);
				bw.Write(sGuideMissionOrder.Value);
				bw.Write(sGuideMissionNowValue.Value);
				bw.Write(mUniqueItemIndex);
				bw.Write(DeckBackUp);

				bw.Write(sMagicStoneDaily30.Value);
				bw.Write(sMagicStoneDaily150.Value);

				bw.Write(sGambleNormal.Value);
				bw.Write(sGambleBest.Value);

				// No count precedes these entries, so the reader must already know the array
				// length; changing sGambleDefines.Length shifts every later field.
				for(int i=0; i<sGambleDefines.Length; i++)
				{
					bw.Write(sGambleDefines[i].Value);
				}

				bw.Write(sAutoRepairTicket.Value);
				bw.Write(sRefundGold.Value);
				bw.Write(sRefundMagicStone.Value);
				bw.Write(sRefundMagicPowder.Value);

				// DateTime values are stored as their Ticks (a long), which keeps full precision.
				bw.Write(mLastDateMagicStoneDaily30.Ticks);
				bw.Write(mLastDateMagicStoneDaily150.Ticks);

				bw.Write(sGiftMagicStoneTimeBackup.Value);
				bw.Write(sMacroCheckCount.Value);

				// Like sGambleDefines, this array is written without a length prefix.
				for(int i=0; i<sGradeTierBackup.Length; i++)
				{
					bw.Write(sGradeTierBackup[i].Value);
				}

				bw.Write(mBGMFlag);
				bw.Write(mSoundFlag);
	            bw.Write(mNotiFlag);
				// Stores the current HDTime.Time alongside the state.
				bw.Write(HDTime.Time.Ticks);

				// Item block: count, then per item its indices, its dungeon type as int, its
				// stats, and a nested count-prefixed skill list; rune slots and transcend exp for
				// the same items are written much later in this same item order.
				bw.Write(vItemList.Count);
				for(int oi=0; oi<vItemList.Count; oi++)
				{
					bw.Write(vItemList[oi].ItemInfoIndex);
					bw.Write(vItemList[oi].UniversalIndex);
					bw.Write((int)vItemList[oi].eDungeonType);

					bw.Write(vItemList[oi].stat.sMinAtt.Value);
					bw.Write(vItemList[oi].stat.sMaxAtt.Value);
					// Attack speed and critical percent use the same ×1000 int scaling as the
					// ticket times, e.g. 1.25 is stored as 1250.
					bw.Write((int)(vItemList[oi].stat.sAttSpeed.Value * 1000));
					bw.Write(vItemList[oi].stat.sCriticalDamage.Value);
					bw.Write((int)(vItemList[oi].stat.sCriticalPercent.Value * 1000));
					bw.Write(vItemList[oi].stat.sDurability.Value);
					bw.Write(vItemList[oi].stat.sDurabilityMax.Value);
					bw.Write(vItemList[oi].stat.sGrade.Value);
					bw.Write(vItemList[oi].stat.sReinforcement.Value);
					bw.Write(vItemList[oi].stat.sReinforceSuccessAccPercent.Value);
					bw.Write(vItemList[oi].stat.sLevel.Value);
					bw.Write(vItemList[oi].stat.sExp.Value);
					bw.Write((int)vItemList[oi].stat.mAttributeType);
					bw.Write(vItemList[oi].stat.mLock);
					bw.Write(vItemList[oi].stat.mUseFlag);

					bw.Write(vItemList[oi].vSkill.Count);
					for(int vs=0; vs<vItemList[oi].vSkill.Count; vs++)
					{
						bw.Write(vItemList[oi].vSkill[vs].nSkillIndex);
						bw.Write(vItemList[oi].vSkill[vs].mLevel);
						// Skill ability is likewise scaled by 1000 and truncated, e.g. 0.3337f
						// becomes 333.
						bw.Write((int)(vItemList[oi].vSkill[vs].mAbility * 1000f));
					}
				}

				// Entries are fetched by casting the loop index to DungeonType, so keys 0 through
				// Count-1 must all exist; the dungeon type is still written explicitly for each
				// entry.
				bw.Write(vDungeonDataList.Count);
				for(int i=0; i<vDungeonDataList.Count; i++)
				{
					bw.Write((int)vDungeonDataList[(DungeonType)i].mDungeonType);
					bw.Write(vDungeonDataList[(DungeonType)i].sDungeonLevel.Value);
					bw.Write(vDungeonDataList[(DungeonType)i].sDungeonBestLevel.Value);
					bw.Write(vDungeonDataList[(DungeonType)i].mMonsterIndex);

					// Exactly five equip indices and five open flags per dungeon, with no count
					// written for either.
					for(int di=0; di<5; di++)
					{
						bw.Write(vDungeonDataList[(DungeonType)i].mUseEquipIndex[di]);
					}
					for(int oe=0; oe<5; oe++)
					{
						bw.Write(vDungeonDataList[(DungeonType)i].mOpenEquipFlag[oe]);
					}

					bw.Write(vDungeonDataList[(DungeonType)i].mPartyLevel.Value);
					bw.Write(vDungeonDataList[(DungeonType)i].mPartyExp);
					bw.Write(vDungeonDataList[(DungeonType)i].mPartyMaxExp);
					bw.Write(vDungeonDataList[(DungeonType)i].mUnlockFlag);
					// Play time is truncated to an int with no scaling, so any fraction is lost.
					bw.Write((int)vDungeonDataList[(DungeonType)i].mPlayTime);
				}
				
				// The literal 7 is the only count for the two arrays that follow; both stones and
				// powder are written for attribute types 0 through 6.
				bw.Write(7);
				for(int r=0; r<7; r++)
				{
					bw.Write(vAttributeStone[(AttributeType)r].Value);
				}
				for(int r=0; r<7; r++)
				{
					bw.Write(vAttributePowder[(AttributeType)r].Value);
				}
				// Town structures write a level and an image index per slot, up to
				// Common.TownUpgradeStructureCount.
				bw.Write(Common.TownUpgradeStructureCount);
				for(int r=0; r<Common.TownUpgradeStructureCount; r++)
				{
					bw.Write(TownStructureLevel[r]);
					bw.Write(TownStructureLevelImageIndex[r]);
				}
				bw.Write(vVillageAbilityDataList.Count);
				for(int v=0; v<vVillageAbilityDataList.Count; v++)
				{
					bw.Write(vVillageAbilityDataList[(VillageAbilityType)v].mLevel);	
				}
				bw.Write(vVillageDataList.Count);
				for(int c=0; c<vVillageDataList.Count; c++)
				{
					// Experience and build time are truncated to int here; mNowExp is written
					// again near the end at its own type.
					bw.Write((int)vVillageDataList[(BuildingType)c].mNowExp);
					bw.Write((int)vVillageDataList[(BuildingType)c].mBuildNowTime);
					bw.Write(vVillageDataList[(BuildingType)c].mLevel);
					bw.Write(vVillageDataList[(BuildingType)c].BuildingFlag);
				}
				bw.Write(vHeroList.Count);
				for(int h=0; h<vHeroList.Count; h++)
				{
					bw.Write(vHeroList[h].nLevel);
					bw.Write(vHeroList[h].nUseJobIndex);
				}
				bw.Write(vHeroJobList.Count);
				for(int j=0; j<vHeroJobList.Count; j++)
				{
					bw.Write(vHeroJobList[j].bIsOpened);
					bw.Write(vHeroJobList[j].nReinforce);
					bw.Write(vHeroJobList[j].nUseHeroIndex);
				}
				bw.Write(OpenWeaponSlotState.Length);
				for(int w=0; w<OpenWeaponSlotState.Length; w++)
				{
					bw.Write(OpenWeaponSlotState[w]);
				}

				bw.Write(vAchievementList.Count);
				for(int a=0; a<vAchievementList.Count; a++)
				{
					bw.Write(vAchievementList[(AchievementType)a].nOrder);
					bw.Write(vAchievementList[(AchievementType)a].nNowCompleteCount);
				}

				bw.Write(mLegendForgeInfoList.Count);
				for(int l=0; l<mLegendForgeInfoList.Count; l++)
				{
					bw.Write(mLegendForgeInfoList[l].nGetCount);
					bw.Write(mLegendForgeInfoList[l].nReinforce);
				}

				bw.Write(vWeaponUseInfo.Count);
				for(int w=0; w<vWeaponUseInfo.Count; w++)
				{
					bw.Write(vWeaponUseInfo[w].nGetCount);
					bw.Write(vWeaponUseInfo[w].nSellCount);
					bw.Write(vWeaponUseInfo[w].nReinforceCount);
				}

				bw.Write(vMagicStoneBuyCountList.Count);
				for(int r=0; r<vMagicStoneBuyCountList.Count; r++)
				{
					bw.Write(vMagicStoneBuyCountList[r]);
				}

				// Buff timers for dungeon types 0–4 × buff types 0–5, 30 values with no count,
				// truncated to int; the same 30 entries are written again later as longTime in the
				// same order.
				for(int i=0; i<5; i++)
				{
					for(int b=0; b<6; b++)
					{
						bw.Write((int)vBuffData[(DungeonType)i][(BuffType)b].fTime);
					}
				}

				// Rankings for dungeon types 0 through 12, written without a count; each has
				// floor, party level, previous and current rank, then five party slots of item and
				// hero data.
				for(int i=0; i<13; i++)
				{
					bw.Write(vRankingList[(DungeonType)i].nFloor.Value);
					bw.Write(vRankingList[(DungeonType)i].nPartyLevel.Value);
					bw.Write(vRankingList[(DungeonType)i].nPrevRanking);
					bw.Write(vRankingList[(DungeonType)i].nNowRanking);
					for(int r=0; r<5; r++)
					{
						bw.Write(vRankingList[(DungeonType)i].vUOs[r].ItemInfoIndex);
						bw.Write(vRankingList[(DungeonType)i].vUOs[r].UniversalIndex);
						bw.Write(vRankingList[(DungeonType)i].vHeroInfo[r].nUseJobIndex);
						bw.Write(vRankingList[(DungeonType)i].vHeroInfo[r].nLevel);
						bw.Write(vRankingList[(DungeonType)i].vHeroInfo[r].nReinforce);
					}
				}
				bw.Write(vTotalRankingScore.Min);
				bw.Write(vTotalRankingScore.Max);

				bw.Write(vSentdInfo.Count);
				for(int r=0; r<vSentdInfo.Count; r++)
				{
					bw.Write(vSentdInfo[(DungeonType)r]);
				}

				bw.Write(vPackageBuyInfo.Count);
				for(int pb=0; pb<vPackageBuyInfo.Count; pb++)
				{
					bw.Write(vPackageBuyInfo[pb]);
				}

				bw.Write(vPackageConditionList.Count);
				for(int pl=0; pl<vPackageConditionList.Count; pl++)
				{
					bw.Write((int)vPackageConditionList[pl].eConditionType);
					bw.Write(vPackageConditionList[pl].nConditionValue);
					bw.Write((int)vPackageConditionList[pl].eRewardType);
					bw.Write(vPackageConditionList[pl].nRewardCount);
				}

				bw.Write(mReviewFlag);
				bw.Write(mTutorialMainProgressIndex);
				bw.Write(mTutorialCompleteFlag);
				bw.Write(mTutorialTownCompleteFlag);
				bw.Write(mTutorialJobCompleteFlag);

				// GetData() is called on every pass, so its count is re-read each time; it must
				// not change while the loop runs.
				bw.Write(mGPAchivementData.GetData().Count);
				for (int ga = 0; ga < mGPAchivementData.GetData().Count; ga++)
				{
					bw.Write(mGPAchivementData.GetData()[ga].bCompleteFlag);
				}

				bw.Write(vPackageHeroBuyBackupList.Count);
				for(int hb=0; hb<vPackageHeroBuyBackupList.Count; hb++)
				{
					bw.Write(vPackageHeroBuyBackupList[hb]);
				}

				bw.Write(sGetTotalMagicStone.Value);
				bw.Write(sUseTotalMagicStone.Value);
				bw.Write(InfiniteAutoRepairFlag);

				bw.Write(mJuniorRewardCompleteFlag);
				bw.Write(mJuniorRewardGetCount);
				bw.Write(mJuniorRewardLastGotDate.Ticks);

				bw.Write(mAttend7RewardGetCount);
				bw.Write(mAttend7RewardLastGotDate.Ticks);

				bw.Write(mDailyMissionClearCount);
				bw.Write(mDailyMissionTotalClearCount);
				bw.Write(mDialyMissionTotalGetRewardFlag);				
				bw.Write(mDailyMissionDate.Ticks);
				bw.Write(mDailyMissionStageUpFlag);

				bw.Write(vDailyMissionInfoList.Count);
				for(int r=0; r<vDailyMissionInfoList.Count; r++)
				{
					bw.Write(vDailyMissionInfoList[r].nCompleteCount);
					bw.Write(vDailyMissionInfoList[r].bGetFlag);
				}

				bw.Write(sBuyTotalMagicStone.Value);
				bw.Write(ItemManageGoldSwordFlag.Value);
				bw.Write(ItemManageAttributeFlag.Value);
				bw.Write(ItemManageStar1Flag.Value);
				bw.Write(ItemManageStar2Flag.Value);
				bw.Write(ItemManageStar3Flag.Value);
				bw.Write(ItemManageRemainingLongTime.Value);
				bw.Write(FirstUpdateEquipManageFreeFlag);
				bw.Write(FirstUpdateTicketFreeFlag);

				bw.Write(mGoldDungeonTicket.Value);
				bw.Write((int)(GoldTicketTime * 1000));
				bw.Write(mTreasureDungeonTicket.Value);
				bw.Write((int)(TreasureTicketTime * 1000));

				bw.Write(vDeckStorage.Count);
				for(int d=0; d<vDeckStorage.Count; d++)
				{
					for(int dc=0; dc<5; dc++)
					{
						bw.Write(vDeckStorage[(DeckType)d].HeroIndexs[dc]);
						bw.Write(vDeckStorage[(DeckType)d].ItemIndexs[dc]);
					}
				}

				// The count written here is vWeeklyDungeonInfo.Count, but the loop always writes
				// seven groups, for keys 6 through 12 (w=0 gives 6, w=6 gives 12), each prefixed
				// by its own entry count.
				bw.Write(vWeeklyDungeonInfo.Count);
				for(int w=0; w<7; w++)
				{
					bw.Write(vWeeklyDungeonInfo[(DungeonType)w + 6].Count);

					for(int wc=0; wc<vWeeklyDungeonInfo[(DungeonType)w + 6].Count; wc++)
					{
						bw.Write(vWeeklyDungeonInfo[(DungeonType)w + 6][wc].bClearFlag);
						bw.Write(vWeeklyDungeonInfo[(DungeonType)w + 6][wc].nFloor);
					}
				}

				bw.Write(vTreasureDungeonInfo.Count);
				for(int r=0; r<vTreasureDungeonInfo.Count; r++)
				{
					bw.Write(vTreasureDungeonInfo[r].bClearFlag);
					bw.Write(vTreasureDungeonInfo[r].nFloor);
				}

				bw.Write(sReinforceHammer3.Value);
				bw.Write(sReinforceHammer4.Value);
				bw.Write(sReinforceHammer5.Value);
				bw.Write(sReinforceHammer6.Value);

				// Writes 3 as the count, then rankings for dungeon types 13–15 in the same layout
				// as the block for types 0–12.
				bw.Write(16 - 13);

				for(int i=13; i<16; i++)
				{
					bw.Write(vRankingList[(DungeonType)i].nFloor.Value);
					bw.Write(vRankingList[(DungeonType)i].nPartyLevel.Value);
					bw.Write(vRankingList[(DungeonType)i].nPrevRanking);
					bw.Write(vRankingList[(DungeonType)i].nNowRanking);
					for(int r=0; r<5; r++)
					{
						bw.Write(vRankingList[(DungeonType)i].vUOs[r].ItemInfoIndex);
						bw.Write(vRankingList[(DungeonType)i].vUOs[r].UniversalIndex);
						bw.Write(vRankingList[(DungeonType)i].vHeroInfo[r].nUseJobIndex);
						bw.Write(vRankingList[(DungeonType)i].vHeroInfo[r].nLevel);
						bw.Write(vRankingList[(DungeonType)i].vHeroInfo[r].nReinforce);
					}
				}

				bw.Write(Update16FirstFreeFlag);
				bw.Write(mUniqueRuneItemIndex);
				bw.Write(sRuneInventoryValue.Value);

				bw.Write(ItemManageGoldSword2Flag.Value);
				bw.Write(ItemManageGoldSword3Flag.Value);
				bw.Write(ItemManageAttribute2Flag.Value);
				bw.Write(ItemManageAttribute3Flag.Value);

				bw.Write(mWorldDungeonTicket.Value);
				bw.Write((int)(WorldTicketTime * 1000));

				bw.Write(sNormalRuneGamble.Value);
				bw.Write(sBestRuneGamble.Value);

				// The leading count comes from mWorldMapData.GetDifficultyCount(), while the loop
				// runs over vWorldDungeonInfo.Count; below it are three nested levels (difficulty,
				// group, entry), each inner level count-prefixed.
				bw.Write(mWorldMapData.GetDifficultyCount());

				for (int i = 0; i < vWorldDungeonInfo.Count; i++)
				{
					bw.Write(vWorldDungeonInfo[(WorldMapDifficultyType)i].Count);

					for (int wc = 0; wc < vWorldDungeonInfo[(WorldMapDifficultyType)i].Count; wc++)
					{
						bw.Write(vWorldDungeonInfo[(WorldMapDifficultyType)i][wc].Count);

						for (int wc2 = 0; wc2 < vWorldDungeonInfo[(WorldMapDifficultyType)i][wc].Count; wc2++)
						{
							bw.Write(vWorldDungeonInfo[(WorldMapDifficultyType)i][wc][wc2].bClearFlag);
							bw.Write(vWorldDungeonInfo[(WorldMapDifficultyType)i][wc][wc2].nStar);
						}
					}
				}


				// Rune inventory: count, then per rune its indices, its ability type as int, its
				// upgrade cooldown and three flags.
				bw.Write(vRuneItemList.Count);
				for(int ri=0; ri<vRuneItemList.Count; ri++)
				{
					bw.Write(vRuneItemList[ri].nRuneIndex);
					bw.Write(vRuneItemList[ri].nUniqueIndex);
					bw.Write(vRuneItemList[ri].nUseItemIndex);
					bw.Write((int)vRuneItemList[ri].eRuneAbilityType);
					bw.Write(vRuneItemList[ri].UpgradeCoolTime);
					bw.Write(vRuneItemList[ri].bUpgradeFlag);
					bw.Write(vRuneItemList[ri].bUseFlag);
					bw.Write(vRuneItemList[ri].bLockFlag);
				}

				// Rune slots per item, count-prefixed at both levels, following the same item
				// order as the first item block so the reader can pair them by position.
				bw.Write(vItemList.Count);
				for(int ri=0; ri<vItemList.Count; ri++)
				{
					bw.Write(vItemList[ri].vRuneSlot.Count);
					for(int ii=0; ii<vItemList[ri].vRuneSlot.Count; ii++)
					{
						bw.Write(vItemList[ri].vRuneSlot[ii].nRuneIndex);
						bw.Write(vItemList[ri].vRuneSlot[ii].nUniqueIndex);
						bw.Write((int)vItemList[ri].vRuneSlot[ii].eRuneAbilityType);
						bw.Write(vItemList[ri].vRuneSlot[ii].bLockFlag);
					}
				}

				// World dungeon reward flags per difficulty, with three flags per entry, each
				// level count-prefixed.
				bw.Write(vWorldDungeonRewardInfo.Count);

				for(int wc=0; wc<vWorldDungeonRewardInfo.Count; wc++)
				{
					bw.Write(vWorldDungeonRewardInfo[(WorldMapDifficultyType)wc].Count);

					for(int wcc=0; wcc<vWorldDungeonRewardInfo[(WorldMapDifficultyType)wc].Count; wcc++)
					{
						bw.Write(vWorldDungeonRewardInfo[(WorldMapDifficultyType)wc][wcc].bGetRewardFlag1);
						bw.Write(vWorldDungeonRewardInfo[(WorldMapDifficultyType)wc][wcc].bGetRewardFlag2);
						bw.Write(vWorldDungeonRewardInfo[(WorldMapDifficultyType)wc][wcc].bGetRewardFlag3);
					}
				}

				bw.Write(mDragonRaidDate.Ticks);

				// The literal 3 is the dragon count; each dragon writes ten fields, with its enums
				// stored as int.
				bw.Write(3);
				for(int sd=0; sd<3; sd++)
				{
					bw.Write(mDragonTodayPlayCount[sd]);
					bw.Write(mTodayDragonMonsterIndex[sd]);
					bw.Write(sDragonsNowHp[sd].Value);
					bw.Write(sDragonsMaxHp[sd].Value);
					bw.Write((int)mTodayDragonAttributeType[sd]);
					bw.Write((int)mTodayDragonSkillType[sd]);
					bw.Write(mDragonRaidRewardIndex[sd]);
					bw.Write((int)mDragonRaidRuneType[sd]);
					bw.Write(mDragonRaidClearFlag[sd]);
					bw.Write((int)mDragonInvincibilityType[sd]);
				}

				// Common.Version is stored partway through the stream, after the dragon block, not
				// at its start.
				bw.Write(Common.Version);

				// Writes mNowExp again at its own type, so it is not truncated as it was in the
				// earlier building block.
				bw.Write(vVillageDataList.Count);
				for(int v=0; v<vVillageDataList.Count; v++)
				{
					bw.Write(vVillageDataList[(BuildingType)v].mNowExp);
				}

				// Same 5×6 buff order as the earlier fTime block, now writing longTime.
				for(int i=0; i<5; i++)
				{
					for(int b=0; b<6; b++)
					{
						bw.Write(vBuffData[(DungeonType)i][(BuffType)b].longTime);
					}
				}

				bw.Write(sDailyHammer4.Value);
				bw.Write(sDailyHammer5.Value);
				bw.Write(sDailyHammer6.Value);

				bw.Write(mLastDatesDailyHammer4.Ticks);
				bw.Write(mLastDatesDailyHammer5.Ticks);
				bw.Write(mLastDatesDailyHammer6.Ticks);

				// One transcend exp value per item with no count, relying on the item count and
				// order written earlier.
				for(int vls=0; vls<vItemList.Count; vls++)
				{
					bw.Write(vItemList[vls].stat.sTranscendExp.Value);
				}

				bw.Write(FreeMagicStoneDate.Ticks);
				bw.Write(sFreeMagicStoneFactoryTodayCount.Value);
				bw.Write(FreeMagicStoneFactoryWaitDate.Ticks);

				bw.Write(FreeGambleDate.Ticks);
				bw.Write(sFreeGambleFactoryTodayCount.Value);
				bw.Write(FreeGambleFactoryWaitDate.Ticks);

				bw.Write(mAttend28RewardGetCount);
				bw.Write(mAttend28RewardLastGotDate.Ticks);

				bw.Write(GetAchievementCount.Value);

				// Each ad reward type writes a date, a today-count and a wait date, and the hammer
				// reward also adds a finish count.
				bw.Write(FreeMagicVideoADDate.Ticks);
				bw.Write(sFreeMagicVideoADTodayCount.Value);
				bw.Write(FreeMagicVideoADWaitDate.Ticks);

				bw.Write(FreeGoldADDate.Ticks);
				bw.Write(sFreeGoldADTodayCount.Value);
				bw.Write(FreeGoldADWaitDate.Ticks);

				bw.Write(FreeHammerADDate.Ticks);
				bw.Write(sFreeHammerADTodayCount.Value);
				bw.Write(sFreeHammerADFinishCount.Value);
				bw.Write(FreeHammerADWaitDate.Ticks);

				bw.Write(FreeTicketADDate.Ticks);
				bw.Write(sFreeTicketADTodayCount.Value);
				bw.Write(FreeTicketADWaitDate.Ticks);

				bw.Write(SpecialPackageDate.Ticks);

				bw.Write(bannerAdCount);
				bw.Write(GetADCash);
				bw.Write(VideoADCount);

				bw.Write(spCount.Value);
				bw.Write(ijCount.Value);
				bw.Write(pcCount.Value);

				byte[] outBuf = new byte[mem.Length];
				// ToArray copies every byte written to the stream, whatever the stream's current
				// position.
				outBuf = mem.ToArray();

				// The whole serialized buffer goes to EncryptFile in one call.
				EncryptFile(outBuf, false);

				// Counts only saves that reached this point without throwing.
				SaveBackupDataCount++;
				m_bNowSavingFlag = false;
			}
		}

		}
		finally
		{
		// Clears the flag again after the using blocks; this runs even if something above threw, so
		// an exception does not leave the flag set or block later saves.
		m_bNowSavingFlag = false;
		}
	}
}
