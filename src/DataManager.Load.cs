/*
 * Restores the whole game state from one encrypted binary save, taken either from the Base64
 * string kept in PlayerPrefs or from a byte array the caller passes in. ReadDataFile decrypts the
 * bytes with DecryptFile and then walks them once with a BinaryReader, assigning DataManager
 * fields in a fixed order. The stream carries no field names, so every read must match the
 * writer's order and width exactly. Some sections store their own element count, while others take
 * their length from arrays or constants already in memory. Later sections depend on earlier ones:
 * runes and transcend experience attach to vItemList by position, and dungeon equip slots are
 * checked after the inventory is read.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public partial class DataManager : MonoBehaviour
{
    /// <summary>
    /// ServerDataFlag picks the source: false reads the PlayerPrefs string and true uses data as
    /// given. Both paths share the same decryption and parsing, so a server copy must have the same
    /// encrypted layout as the local save. The method returns nothing. Success and failure both end
    /// with LoadDataFileCompleteFlag set, so that flag alone does not tell a caller which one
    /// happened.
    /// </summary>
    public void ReadDataFile(bool ServerDataFlag = false, byte[] data = null)
    {
        // A single try covers decoding, decryption and every read. A malformed Base64 string, a
        // DecryptFile failure, a stream that ends early (EndOfStreamException) or an out-of-range
        // table index all jump to the catch. Fields assigned before the failure keep their new
        // values, and later fields keep whatever they held before the call.
        try
        {
            byte[] text;
            // 1. Load encrypted file from Playerprefs.
            if (ServerDataFlag == false)
            {
                // Convert.FromBase64String throws FormatException on malformed text, which the
                // catch handles like any other load failure.
                text = Convert.FromBase64String(PlayerPrefs.GetString("SaveData"));
            }
            else
            {
                // The caller's bytes are used directly, with no Base64 step, so server data must
                // already be the raw encrypted bytes.
                text = data;
            }

            // 2. Decrypt file.
            text = DecryptFile(text);

            // Both the MemoryStream and the BinaryReader are disposed when the using blocks end.
            // BinaryReader reads little-endian fixed-width values: Int32 takes 4 bytes, Int64
            // takes 8 and Boolean takes 1, so the exact type of each read decides where the next
            // field starts.
            using (MemoryStream input = new MemoryStream(text))
            {
                using (BinaryReader binaryReader = new BinaryReader(input))
                {
                    // 3. If in translation flow, have to write down UID.
                    bool hasValue = binaryReader.ReadBoolean();
                    // Optional strings are stored as a Boolean presence flag, followed only when
                    // it is true by a length-prefixed string. When the flag is false, UniqueID
                    // keeps whatever value it held before the load.
                    if (hasValue)
                    {
                        UniqueID = binaryReader.ReadString();
                    }

                    // 4. Retrieving mServerConfirmToken...
                    bool confirmToken = binaryReader.ReadBoolean();
                    if (confirmToken)
                    {
                        this.mServerConfirmToken = binaryReader.ReadString();
                    }
                    // From here the fixed header is read field by field with no counts. Reading an
                    // Int32 where the writer stored an Int64 would shift every later field by four
                    // bytes.
                    sActionCount.Value = binaryReader.ReadInt32();
                    sAbusingCount.Value = binaryReader.ReadInt32();
                    FirstFlag = binaryReader.ReadBoolean();
                    sGold.Value = binaryReader.ReadInt64();
                    sCash.Value = binaryReader.ReadInt32();
                    sRebirthPoint.Value = binaryReader.ReadInt32();
                    sVillagePoint.Value = binaryReader.ReadInt32();
                    sMagicPowderPoint.Value = binaryReader.ReadInt32();
                    mSpecialTicket.Value = binaryReader.ReadInt32();
                    // Timers are stored as integer milliseconds and scaled to seconds here, so a
                    // stored 90500 becomes 90.5f.
                    SpecialTicketTime = binaryReader.ReadInt32() * 0.001f;
                    // Recharging is enabled only while the ticket count is below
                    // Common.SpecialTicketMax; at or above the cap the flag is false.
                    SpecialTicketChargeFlag = mSpecialTicket.Value < Common.SpecialTicketMax;
                    sTotalPlayLongTime.Value = binaryReader.ReadInt64();
                    mMagicDungeonRewardGetTime.Value = binaryReader.ReadInt64();
                    sItemInventoryValue.Value = binaryReader.ReadInt32();
                    sGuideMissionOrder.Value = binaryReader.ReadInt32();
                    sGuideMissionNowValue.Value = binaryReader.ReadInt32();
                    mUniqueItemIndex = binaryReader.ReadInt32();
                    // DeckBackUp is reached through the type name, so it is a static member and
                    // the loaded value is shared rather than held per instance.
                    DataManager.DeckBackUp = binaryReader.ReadInt32();
                    sMagicStoneDaily30.Value = binaryReader.ReadInt32();
                    sMagicStoneDaily150.Value = binaryReader.ReadInt32();
                    sGambleNormal.Value = binaryReader.ReadInt32();
                    // Negative gamble counts are clamped to zero after the read. The raw value has
                    // already been consumed, so the clamp does not affect stream alignment.
                    if (sGambleNormal.Value < 0)
                        sGambleNormal.Value = 0;
                    sGambleBest.Value = binaryReader.ReadInt32();
                    if (sGambleBest.Value < 0)
                        sGambleBest.Value = 0;
                    // No count is stored for sGambleDefines. The loop length comes from the array
                    // already in memory, so its length must equal the number of values the writer
                    // emitted.
                    for (int i = 0; i < sGambleDefines.Length; i++)
                    {
                        sGambleDefines[i].Value = binaryReader.ReadInt32();
                    }
                    sAutoRepairTicket.Value = binaryReader.ReadInt32();
                    sRefundGold.Value = binaryReader.ReadInt32();          //골드 리펀드
                    sRefundMagicStone.Value = binaryReader.ReadInt32();    //마석 리펀드
                    sRefundMagicPowder.Value = binaryReader.ReadInt32();   //마분 리펀드

                    // DateTime values are stored as tick counts. new DateTime(long) throws
                    // ArgumentOutOfRangeException for ticks outside DateTime's range, and that
                    // ends the load through the catch.
                    mLastDateMagicStoneDaily30 = new DateTime(binaryReader.ReadInt64());
                    mLastDateMagicStoneDaily150 = new DateTime(binaryReader.ReadInt64());
                    sGiftMagicStoneTimeBackup.Value = binaryReader.ReadInt64();
                    sMacroCheckCount.Value = binaryReader.ReadInt32();

                    // The same rule as sGambleDefines applies here: the current length of
                    // sGradeTierBackup decides how many Int32 values are consumed.
                    for (int i = 0; i < sGradeTierBackup.Length; i++)
                    {
                        sGradeTierBackup[i].Value = binaryReader.ReadInt32();
                    }
                    // Music and sound are read and discarded to keep the stream position aligned
                    // (PlayerPrefs keeps them); the notification switch is kept from the save.
                    binaryReader.ReadBoolean();

                    binaryReader.ReadBoolean();

                    mNotiFlag = binaryReader.ReadBoolean();

                    mLastSaveDateTime = new DateTime(binaryReader.ReadInt64());

                    //인벤토리 데이터
                    int count = binaryReader.ReadInt32();
                    // The list is cleared first so that it ends up holding only the saved items,
                    // and its size matches the count just read. Each item is fully built before it
                    // is added.
                    vItemList.Clear();
                    for (int i = 0; i < count; ++i)
                    {
                        UniversalObject universalObject = new UniversalObject();
                        universalObject.ItemInfoIndex = binaryReader.ReadInt32();
                        universalObject.UniversalIndex = binaryReader.ReadInt32();

                        // Sprite and display name come from the weapon table entry for
                        // ItemInfoIndex rather than from the save, so changes to the table show up
                        // on existing items.
                        HDStruct.WeaponInfo weaponInfo = mWeaponData.GetWeaponInfo(universalObject.ItemInfoIndex);
                        universalObject.SpriteName = weaponInfo.mSpriteName;
                        universalObject.UniversalName = weaponInfo.mName;


                        universalObject.eDungeonType = (HDDefine.DungeonType)binaryReader.ReadInt32();
                        universalObject.stat.sMinAtt.Value = binaryReader.ReadInt64();
                        universalObject.stat.sMaxAtt.Value = binaryReader.ReadInt64();
                        // Fractional stats are stored as integers times 1000. A stored 1250 gives
                        // an attack speed of 1.25f, and 35000 gives a critical percent of 35f.
                        universalObject.stat.sAttSpeed.Value = binaryReader.ReadInt32() * 0.001f;
                        universalObject.stat.sCriticalDamage.Value = binaryReader.ReadInt32();
                        universalObject.stat.sCriticalPercent.Value = binaryReader.ReadInt32() * 0.001f;

                        universalObject.stat.sDurability.Value = binaryReader.ReadInt32();
                        universalObject.stat.sDurabilityMax.Value = binaryReader.ReadInt32();

                        universalObject.stat.sGrade.Value = binaryReader.ReadInt32();
                        universalObject.stat.sReinforcement.Value = binaryReader.ReadInt32();

                        universalObject.stat.sReinforceSuccessAccPercent.Value = binaryReader.ReadInt32();

                        universalObject.stat.sLevel.Value = binaryReader.ReadInt32();
                        universalObject.stat.sExp.Value = binaryReader.ReadInt32();
                        universalObject.stat.mAttributeType = (HDDefine.AttributeType)binaryReader.ReadInt32();

                        universalObject.stat.mLock = binaryReader.ReadBoolean();
                        universalObject.stat.mUseFlag = binaryReader.ReadBoolean();

                        // Grades are 1-based in the save while these tables are 0-based, hence the
                        // -1; a grade of 0 would index -1 and throw, ending the load. The
                        // accumulated reinforce percent is the grade's per-step table value times
                        // the reinforcement level. For example, a per-step value of 2 at
                        // reinforcement 5 gives 10.
                        universalObject.stat.sMaxReinforcement.Value = Common.MaxReinforceValue[universalObject.stat.sGrade.Value - 1];
                        universalObject.stat.sReinforceAccPercent.Value = Common.ReinforceAbilityValue[universalObject.stat.sGrade.Value - 1] * universalObject.stat.sReinforcement.Value;

                        universalObject.stat.sAttributeStoneMin.Value = weaponInfo.mAttributeStone.Min;
                        universalObject.stat.sAttributeStoneMax.Value = weaponInfo.mAttributeStone.Max;

                        universalObject.stat.sSellCost.Value = weaponInfo.mSellCost;
                        // Max level, experience needed and sell cost are derived from tables
                        // rather than stored. sExpMax is looked up in the level table using grade
                        // minus one as the Grade enum, together with the current level.
                        universalObject.stat.sMaxLevel.Value = Common.MaxLevel[universalObject.stat.sGrade.Value - 1];
                        universalObject.stat.sExpMax.Value = mWeaponeLevelData.GetWeaponInfo((HDDefine.Grade)(universalObject.stat.sGrade.Value - 1), universalObject.stat.sLevel.Value).mExp;

                        universalObject.stat.mLegendFlag = weaponInfo.mLegendFlag;


                        //스킬 무기 기본, 전설, 신화, 서사시, 전설2
                        int skillNum = binaryReader.ReadInt32();
                        // Slot 0 is looked up as the Active skill and every later slot as Passive.
                        // sTier is not read from the stream here, so the lookup uses whatever
                        // value the newly created UniversalObject holds.
                        for (int loop2 = 0; loop2 < skillNum; loop2++)
                        {
                            HDStruct.SkillItem skillItem = new HDStruct.SkillItem();
                            skillItem.nSkillIndex = binaryReader.ReadInt32();
                            skillItem.mLevel = binaryReader.ReadInt32();
                            // Skill ability is stored times 1000, so a stored 2500 becomes 2.5f.
                            skillItem.mAbility = binaryReader.ReadInt32() * 0.001f;

                            // An index of -1 marks an empty slot: its level and ability are still
                            // read, but no skill info is fetched. Every entry is read in full
                            // before the slot test below, so with skillNum 9 the loop consumes 27
                            // Int32 values and keeps only slots 0 to 6.
                            if (skillItem.nSkillIndex != -1)
                            {
                                skillItem.mSkillInfo = mSkillData.GetData((HDDefine.Grade)(universalObject.stat.sGrade.Value - 1), universalObject.stat.sTier.Value, loop2 == 0 ? HDDefine.SkillUseType.Active : HDDefine.SkillUseType.Passive, skillItem.nSkillIndex);
                            }

                            //최신 스킬 데이터에서 신화 무기 스킬 슬롯이 줄면서 배열 인덱스 범위를 충족하지 못해 런타임 장비 역직렬화 단계가 중단되는 구간을 방어했습니다.
                            if (loop2 < 7)
                                universalObject.vSkill.Add(skillItem);
                        }



                        // Rune slots start empty here. Equipped runes are attached later, in the
                        // per-item rune section, using this item's position in vItemList.
                        universalObject.vRuneSlot.Clear();

                        // InitAbility is called once per item, after its stats and skills are
                        // assigned. Runes and transcend experience are added from later sections,
                        // after this call has already run.
                        universalObject.InitAbility();

                        vItemList.Add(universalObject);
                    }

                    //던전
                    count = binaryReader.ReadInt32();
                    for (int i = 0; i < count; ++i)
                    {
                        // The loop index is cast to DungeonType to choose the entry, so save entry
                        // i maps to enum value i. The stored mDungeonType is read separately into
                        // that entry.
                        vDungeonDataList[(HDDefine.DungeonType)i].mDungeonType = (HDDefine.DungeonType)binaryReader.ReadInt32();
                        vDungeonDataList[(HDDefine.DungeonType)i].sDungeonLevel.Value = binaryReader.ReadInt32();
                        vDungeonDataList[(HDDefine.DungeonType)i].sDungeonBestLevel.Value = binaryReader.ReadInt32();
                        vDungeonDataList[(HDDefine.DungeonType)i].mMonsterIndex = binaryReader.ReadInt32();
                        // All five equip indices are read before any open flag, matching a layout
                        // of five indices followed by five flags.
                        for (int j = 0; j < 5; j++)
                        {
                            vDungeonDataList[(HDDefine.DungeonType)i].mUseEquipIndex[j] = binaryReader.ReadInt32();
                        }

                        for (int j = 0; j < 5; j++)
                        {
                            vDungeonDataList[(HDDefine.DungeonType)i].mOpenEquipFlag[j] = binaryReader.ReadBoolean();
                            // A closed slot always ends up as -1, whatever index was stored. An
                            // open slot keeps its index only if GetInventoryItem returns an item
                            // for it; otherwise it is also reset to -1. This check runs after the
                            // inventory section has been loaded.
                            if (vDungeonDataList[(HDDefine.DungeonType)i].mOpenEquipFlag[j] == false)
                            {
                                vDungeonDataList[(HDDefine.DungeonType)i].mUseEquipIndex[j] = -1;
                            }
                            else
                            {
                                var useItem = DataManager.instance.GetInventoryItem(vDungeonDataList[(HDDefine.DungeonType)i].mUseEquipIndex[j]);
                                if (useItem == null)
                                {
                                    vDungeonDataList[(HDDefine.DungeonType)i].mUseEquipIndex[j] = -1;
                                }
                            }
                        }

                        vDungeonDataList[(HDDefine.DungeonType)i].mPartyLevel.Value = binaryReader.ReadInt32();
                        vDungeonDataList[(HDDefine.DungeonType)i].mPartyExp = binaryReader.ReadInt32();
                        vDungeonDataList[(HDDefine.DungeonType)i].mPartyMaxExp = binaryReader.ReadInt32();
                        vDungeonDataList[(HDDefine.DungeonType)i].mUnlockFlag = binaryReader.ReadBoolean();
                        vDungeonDataList[(HDDefine.DungeonType)i].mPlayTime = binaryReader.ReadInt32();
                    }
                    // ItemCopyCheck is called once the inventory and dungeon equip data are both
                    // in place, before any of the remaining sections are read.
                    ItemCopyCheck();

                    //속성석
                    count = binaryReader.ReadInt32();
                    for (int i = 0; i < count; ++i)
                    {
                        vAttributeStone[(HDDefine.AttributeType)i].Value = binaryReader.ReadInt32();
                    }

                    //속성분말
                    for (int i = 0; i < count; ++i)
                    {
                        // Powders reuse the stone count. No separate count is stored, so the
                        // writer must emit as many powder values as stone values.
                        vAttributePowder[(HDDefine.AttributeType)i].Value = binaryReader.ReadInt32();
                    }

                    //건물 스텍쳐
                    count = binaryReader.ReadInt32();
                    for (int loop = 0; loop < count; loop++)
                    {
                        // Each structure entry is a pair of Int32 values, level first and then
                        // image index.
                        TownStructureLevel[loop] = binaryReader.ReadInt32();
                        TownStructureLevelImageIndex[loop] = binaryReader.ReadInt32();
                    }

                    //마을 능력 데이터
                    count = binaryReader.ReadInt32();
                    for (int i = 0; i < count; ++i)
                    {
                        vVillageAbilityDataList[(HDDefine.VillageAbilityType)i].mLevel = binaryReader.ReadInt32();
                    }

                    //마을 건축
                    count = binaryReader.ReadInt32();
                    for (int j = 0; j < count; ++j)
                    {
                        vVillageDataList[(HDDefine.BuildingType)j].mNowExp = binaryReader.ReadInt32();
                        vVillageDataList[(HDDefine.BuildingType)j].mBuildNowTime = binaryReader.ReadInt32();
                        vVillageDataList[(HDDefine.BuildingType)j].mLevel = binaryReader.ReadInt32();
                        vVillageDataList[(HDDefine.BuildingType)j].BuildingFlag = binaryReader.ReadBoolean();
                    }


                    //영웅 데이터
                    count = binaryReader.ReadInt32();
                    for (int i = 0; i < count; ++i)
                    {
                        vHeroList[i].nLevel = binaryReader.ReadInt32();
                        vHeroList[i].nUseJobIndex = binaryReader.ReadInt32();
                    }

                    //영웅 직업
                    int v_OldHeroJob = binaryReader.ReadInt32();

                    // The loop runs over the in-memory job list, not the stored count. Only the
                    // first v_OldHeroJob jobs are read from the stream; the rest get defaults. For
                    // example, with a stored count of 20 and 30 jobs in memory, jobs 0–19 come
                    // from the save. Jobs 20–23 start closed with reinforce 0, jobs 24–29 start
                    // closed with reinforce 4, and all of them have no hero (-1).
                    for (int i = 0; i < vHeroJobList.Count; ++i)
                    {
                        if (i < v_OldHeroJob)
                        {
                            vHeroJobList[i].bIsOpened = binaryReader.ReadBoolean();
                            vHeroJobList[i].nReinforce = binaryReader.ReadInt32();
                            vHeroJobList[i].nUseHeroIndex = binaryReader.ReadInt32();
                        }
                        else
                        {
                            vHeroJobList[i].bIsOpened = false;
                            if (i < 24)
                            {
                                vHeroJobList[i].nReinforce = 0;
                            }
                            else
                            {
                                vHeroJobList[i].nReinforce = 4;
                            }
                            vHeroJobList[i].nUseHeroIndex = -1;
                        }
                    }

                    //INGAME_SYSTEM_WEAPON_02
                    //무기 추가 무기 슬롯 개방
                    count = binaryReader.ReadInt32();
                    // Slot-open flags are written by position into OpenWeaponSlotState, one
                    // Boolean per stored entry.
                    for (int i = 0; i < count; ++i)
                    {
                        OpenWeaponSlotState[i] = binaryReader.ReadBoolean();
                    }
                    //무기 추가 무기 슬롯 개방


                    //업적 로드 데이터 기준으로 정렬해주기
                    count = binaryReader.ReadInt32();
                    for (int i = 0; i < count; ++i)
                    {
                        // The index is cast to AchievementType to choose the entry, so order and
                        // completion count are restored by position.
                        vAchievementList[(HDDefine.AchievementType)i].nOrder = binaryReader.ReadInt32();
                        vAchievementList[(HDDefine.AchievementType)i].nNowCompleteCount = binaryReader.ReadInt32();
                    }
                    //업적 로드 데이터 기준으로 정렬해주기

                    //전설 무기 합성
                    count = binaryReader.ReadInt32();
                    for (int loop = 0; loop < count; loop++)
                    {
                        mLegendForgeInfoList[loop].nGetCount = binaryReader.ReadInt32();
                        mLegendForgeInfoList[loop].nReinforce = binaryReader.ReadInt32();
                    }


                    count = binaryReader.ReadInt32();
                    for (int loop = 0; loop < count; loop++)
                    {
                        // Entries beyond the length of vWeaponUseInfo are still consumed, three
                        // Int32 values each. This keeps later sections aligned when the save lists
                        // more weapons than the current list holds.
                        if (vWeaponUseInfo.Count > loop)
                        {
                            vWeaponUseInfo[loop].nGetCount = binaryReader.ReadInt32();
                            vWeaponUseInfo[loop].nSellCount = binaryReader.ReadInt32();
                            vWeaponUseInfo[loop].nReinforceCount = binaryReader.ReadInt32();
                        }
                        else
                        {
                            binaryReader.ReadInt32();
                            binaryReader.ReadInt32();
                            binaryReader.ReadInt32();
                        }
                    }

                    //마석 구매 해금 횟수
                    count = binaryReader.ReadInt32();
                    for (int i = 0; i < count; ++i)
                    {
                        vMagicStoneBuyCountList[i] = binaryReader.ReadInt32();
                    }

                    //버프
                    for (int i = 0; i < 5; ++i)
                    {
                        // The buff grid is fixed at 5 dungeon types by 6 buff types, with no
                        // stored count. Each Int32 goes into fTime only to be copied into
                        // longTime, and fTime is then reset to 0.
                        for (int j = 0; j < 6; ++j)
                        {
                            vBuffData[(HDDefine.DungeonType)i][(HDDefine.BuffType)j].fTime = binaryReader.ReadInt32();
                            vBuffData[(HDDefine.DungeonType)i][(HDDefine.BuffType)j].longTime = (long)vBuffData[(HDDefine.DungeonType)i][(HDDefine.BuffType)j].fTime;
                            vBuffData[(HDDefine.DungeonType)i][(HDDefine.BuffType)j].fTime = 0.0f;
                        }
                    }

                    //UV20_RANKING_SYSTEM
                    //랭킹 Data Save
                    for (int i = 0; i < 13; ++i)
                    {
                        // The first 13 ranking entries, dungeon types 0 to 12, have a fixed count;
                        // entries from 13 on come from the counted ranking section further down.
                        // Each entry holds five party slots of five Int32 values.
                        vRankingList[(HDDefine.DungeonType)i].nFloor.Value = binaryReader.ReadInt32();
                        vRankingList[(HDDefine.DungeonType)i].nPartyLevel.Value = binaryReader.ReadInt32();
                        vRankingList[(HDDefine.DungeonType)i].nPrevRanking = binaryReader.ReadInt32();
                        vRankingList[(HDDefine.DungeonType)i].nNowRanking = binaryReader.ReadInt32();

                        for (int j = 0; j < 5; ++j)
                        {
                            vRankingList[(HDDefine.DungeonType)i].vUOs[j].ItemInfoIndex = binaryReader.ReadInt32();
                            vRankingList[(HDDefine.DungeonType)i].vUOs[j].UniversalIndex = binaryReader.ReadInt32();

                            vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nUseJobIndex = binaryReader.ReadInt32();
                            vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nLevel = binaryReader.ReadInt32();
                            vRankingList[(HDDefine.DungeonType)i].vHeroInfo[j].nReinforce = binaryReader.ReadInt32();
                        }
                    }

                    vTotalRankingScore.Min = binaryReader.ReadInt32();
                    vTotalRankingScore.Max = binaryReader.ReadInt32();
                    //랭킹 Data Save

                    //던전 진행 횟수 제한 저장
                    int limitCount = binaryReader.ReadInt32();
                    for (int loop = 0; loop < limitCount; loop++)
                    {
                        vSentdInfo[(HDDefine.DungeonType)loop] = binaryReader.ReadInt32();
                    }

                    //Package
                    count = binaryReader.ReadInt32();
                    for (int loop = 0; loop < count; loop++)
                    {
                        vPackageBuyInfo[loop] = binaryReader.ReadBoolean();
                    }

                    // The condition list is rebuilt from scratch. nIndex is the entry's position
                    // in the save, not a stored value.
                    vPackageConditionList.Clear();
                    int conditionCount = binaryReader.ReadInt32();
                    for (int loop = 0; loop < conditionCount; loop++)
                    {
                        HDStruct.PackageConditionProduct conditionProduct = new HDStruct.PackageConditionProduct();
                        conditionProduct.nIndex = loop;
                        conditionProduct.eConditionType = (HDDefine.PackageConditionType)binaryReader.ReadInt32();
                        conditionProduct.nConditionValue = binaryReader.ReadInt32();
                        conditionProduct.eRewardType = (HDDefine.RewardType)binaryReader.ReadInt32();
                        conditionProduct.nRewardCount = binaryReader.ReadInt32();

                        vPackageConditionList.Add(conditionProduct);
                    }

                    //튜토리얼
                    this.mReviewFlag = binaryReader.ReadBoolean();
                    mTutorialMainProgressIndex = binaryReader.ReadInt32();
                    mTutorialCompleteFlag = binaryReader.ReadBoolean();
                    mTutorialTownCompleteFlag = binaryReader.ReadBoolean();
                    mTutorialJobCompleteFlag = binaryReader.ReadBoolean();

                    int tempCount = binaryReader.ReadInt32();
                    for (int j = 0; j < tempCount; ++j)
                    {
                        // Completion flags are written by position into the array returned by
                        // mGPAchivementData.GetData(), for tempCount entries.
                        mGPAchivementData.GetData()[j].bCompleteFlag = binaryReader.ReadBoolean();
                    }

                    //Package Recuit Data
                    vPackageHeroBuyBackupList.Clear();
                    // The hero package list was cleared just above, so afterwards it holds exactly
                    // the stored number of indices.
                    count = binaryReader.ReadInt32();
                    for (int loop = 0; loop < count; loop++)
                    {
                        int index = binaryReader.ReadInt32();
                        vPackageHeroBuyBackupList.Add(index);
                    }

                    //Version Up 07
                    VersionUpInitialize();


                    //UV35_ACHIEVE_ADD
                    sGetTotalMagicStone.Value = binaryReader.ReadInt64();
                    sUseTotalMagicStone.Value = binaryReader.ReadInt64();

                    //UV40_INFINITE_JOB_REINFORCE
                    InfiniteAutoRepairFlag = binaryReader.ReadBoolean();

                    mJuniorRewardCompleteFlag = binaryReader.ReadBoolean();
                    mJuniorRewardGetCount = binaryReader.ReadInt32();
                    mJuniorRewardLastGotDate = new DateTime(binaryReader.ReadInt64());

                    //UV46_ATTEND_7DAY
                    mAttend7RewardGetCount = binaryReader.ReadInt32();
                    mAttend7RewardLastGotDate = new DateTime(binaryReader.ReadInt64());

                    mDailyMissionClearCount = binaryReader.ReadInt32();
                    mDailyMissionTotalClearCount = binaryReader.ReadInt32();
                    mDialyMissionTotalGetRewardFlag = binaryReader.ReadBoolean();

                    mDailyMissionDate = new DateTime(binaryReader.ReadInt64());

                    //UV47_DAILY_MISSION
                    mDailyMissionStageUpFlag = binaryReader.ReadBoolean();

                    count = binaryReader.ReadInt32();

                    for (int i = 0; i < count; ++i)
                    {
                        vDailyMissionInfoList[i].nCompleteCount = binaryReader.ReadInt32();
                        vDailyMissionInfoList[i].bGetFlag = binaryReader.ReadBoolean();
                    }

                    //UV50_SHOP_REFUND
                    sBuyTotalMagicStone.Value = binaryReader.ReadInt64();

                    ItemManageGoldSwordFlag.Value = binaryReader.ReadInt32();
                    ItemManageAttributeFlag.Value = binaryReader.ReadInt32();
                    ItemManageStar1Flag.Value = binaryReader.ReadInt32();
                    ItemManageStar2Flag.Value = binaryReader.ReadInt32();
                    ItemManageStar3Flag.Value = binaryReader.ReadInt32();
                    ItemManageRemainingLongTime.Value = binaryReader.ReadInt64();
                    FirstUpdateEquipManageFreeFlag = binaryReader.ReadBoolean();

                    FirstUpdateTicketFreeFlag = binaryReader.ReadBoolean();

                    mGoldDungeonTicket.Value = binaryReader.ReadInt32();
                    // Gold and treasure ticket timers use integer division, unlike the special
                    // ticket, so a stored 90500 becomes 90 and the fraction is dropped.
                    GoldTicketTime = binaryReader.ReadInt32() / 1000;
                    if (mGoldDungeonTicket.Value < Common.GoldTicketMax)
                        GoldTicketChargeFlag = true;
                    else
                        GoldTicketChargeFlag = false;

                    mTreasureDungeonTicket.Value = binaryReader.ReadInt32();
                    TreasureTicketTime = binaryReader.ReadInt32() / 1000;
                    if (mTreasureDungeonTicket.Value < Common.TreasureTicketMax)
                        TreasureTicketChargeFlag = true;
                    else
                        TreasureTicketChargeFlag = false;

                    // This is a one-time grant, run only while the loaded
                    // FirstUpdateTicketFreeFlag is false. Both ticket kinds are filled to their
                    // maximum, their timers are reset to the create time and recharging is
                    // stopped. The flag is then set to true, so loading a save that holds true
                    // skips this block.
                    if (FirstUpdateTicketFreeFlag == false)
                    {
                        mGoldDungeonTicket.Value = Common.GoldTicketMax;
                        GoldTicketTime = Common.GoldTicketCreateTime;
                        GoldTicketChargeFlag = false;

                        mTreasureDungeonTicket.Value = Common.TreasureTicketMax;
                        TreasureTicketTime = Common.TreasureTicketCreateTime;
                        TreasureTicketChargeFlag = false;
                        FirstUpdateTicketFreeFlag = true;
                    }

                    count = binaryReader.ReadInt32();
                    for (int i = 0; i < count; ++i)
                    {
                        for (int j = 0; j < 5; ++j)
                        {
                            // Deck slots are interleaved: for each of the five slots, a hero index
                            // comes first and then an item index.
                            vDeckStorage[(HDDefine.DeckType)i].HeroIndexs[j] = binaryReader.ReadInt32();
                            vDeckStorage[(HDDefine.DeckType)i].ItemIndexs[j] = binaryReader.ReadInt32();
                        }
                    }

                    int dungeonListCount = binaryReader.ReadInt32();

                    for (int i = 0; i < dungeonListCount; ++i)
                    {
                        int dungeonCountInfoCount = binaryReader.ReadInt32();

                        for (int j = 0; j < dungeonCountInfoCount; ++j)
                        {
                            // Weekly dungeon sections start at DungeonType value 6, so section i
                            // maps to i + 6, and each section carries its own floor count.
                            vWeeklyDungeonInfo[(HDDefine.DungeonType)i + 6][j].bClearFlag = binaryReader.ReadBoolean();
                            vWeeklyDungeonInfo[(HDDefine.DungeonType)i + 6][j].nFloor = binaryReader.ReadInt32();
                        }
                    }

                    int dungeonInfoCount = binaryReader.ReadInt32();

                    for (int i = 0; i < dungeonInfoCount; ++i)
                    {
                        vTreasureDungeonInfo[i].bClearFlag = binaryReader.ReadBoolean();
                        vTreasureDungeonInfo[i].nFloor = binaryReader.ReadInt32();
                    }


                    //ADD_HAMMER
                    sReinforceHammer3.Value = binaryReader.ReadInt32();
                    sReinforceHammer4.Value = binaryReader.ReadInt32();
                    sReinforceHammer5.Value = binaryReader.ReadInt32();
                    sReinforceHammer6.Value = binaryReader.ReadInt32();

                    int rankingInfocount = binaryReader.ReadInt32();

                    for (int i = 0; i < rankingInfocount; ++i)
                    {
                        // Counted ranking entries continue after the fixed 13, so entry i goes to
                        // DungeonType i + 13 with the same five-slot layout.
                        vRankingList[(HDDefine.DungeonType)i + 13].nFloor.Value = binaryReader.ReadInt32();
                        vRankingList[(HDDefine.DungeonType)i + 13].nPartyLevel.Value = binaryReader.ReadInt32();
                        vRankingList[(HDDefine.DungeonType)i + 13].nPrevRanking = binaryReader.ReadInt32();
                        vRankingList[(HDDefine.DungeonType)i + 13].nNowRanking = binaryReader.ReadInt32();

                        for (int j = 0; j < 5; ++j)
                        {
                            vRankingList[(HDDefine.DungeonType)i + 13].vUOs[j].ItemInfoIndex = binaryReader.ReadInt32();
                            vRankingList[(HDDefine.DungeonType)i + 13].vUOs[j].UniversalIndex = binaryReader.ReadInt32();

                            vRankingList[(HDDefine.DungeonType)i + 13].vHeroInfo[j].nUseJobIndex = binaryReader.ReadInt32();
                            vRankingList[(HDDefine.DungeonType)i + 13].vHeroInfo[j].nLevel = binaryReader.ReadInt32();
                            vRankingList[(HDDefine.DungeonType)i + 13].vHeroInfo[j].nReinforce = binaryReader.ReadInt32();
                        }
                    }


                    Update16FirstFreeFlag = binaryReader.ReadBoolean();
                    mUniqueRuneItemIndex = binaryReader.ReadInt32();

                    //RUNE_UPDATE
                    sRuneInventoryValue.Value = binaryReader.ReadInt32();

                    ItemManageGoldSword2Flag.Value = binaryReader.ReadInt32();
                    ItemManageGoldSword3Flag.Value = binaryReader.ReadInt32();
                    ItemManageAttribute2Flag.Value = binaryReader.ReadInt32();
                    ItemManageAttribute3Flag.Value = binaryReader.ReadInt32();

                    mWorldDungeonTicket.Value = binaryReader.ReadInt32();
                    // This uses the same integer millisecond conversion as the gold ticket, so the
                    // fraction of a second is dropped.
                    WorldTicketTime = binaryReader.ReadInt32() / 1000;
                    WorldTicketChargeFlag = mWorldDungeonTicket.Value < Common.WorldTicketMax;

                    sNormalRuneGamble.Value = binaryReader.ReadInt32();
                    sBestRuneGamble.Value = binaryReader.ReadInt32();

                    // This is the same one-time grant as the gold and treasure tickets, but it is
                    // keyed on Update16FirstFreeFlag and covers world dungeon tickets only.
                    if (Update16FirstFreeFlag == false)
                    {
                        mWorldDungeonTicket.Value = Common.WorldTicketMax;
                        WorldTicketTime = Common.WorldTicketCreateTime;
                        WorldTicketChargeFlag = false;

                        Update16FirstFreeFlag = true;
                    }

                    int worldMapCount = binaryReader.ReadInt32();

                    for (int i = 0; i < worldMapCount; ++i)
                    {
                        int mapCount = binaryReader.ReadInt32();

                        for (int j = 0; j < mapCount; ++j)
                        {
                            int dungeonCount = binaryReader.ReadInt32();

                            for (int k = 0; k < dungeonCount; ++k)
                            {
                                // World dungeon progress is three levels deep (difficulty, then
                                // map, then dungeon), and each level is prefixed by its own count.
                                vWorldDungeonInfo[(HDDefine.WorldMapDifficultyType)i][j][k].bClearFlag = binaryReader.ReadBoolean();
                                vWorldDungeonInfo[(HDDefine.WorldMapDifficultyType)i][j][k].nStar = binaryReader.ReadInt32();
                            }
                        }
                    }

                    int runeItemCount = binaryReader.ReadInt32();

                    for (int i = 0; i < runeItemCount; ++i)
                    {
                        HDStruct.RuneItem runeItem = new HDStruct.RuneItem();
                        runeItem.nRuneIndex = binaryReader.ReadInt32();
                        runeItem.nUniqueIndex = binaryReader.ReadInt32();
                        runeItem.nUseItemIndex = binaryReader.ReadInt32();

                        // From the save come the rune index, unique index, owner index, ability
                        // type, cool time and flags. Rune type, base reinforcement and ability
                        // value come from the rune table entry for nRuneIndex and are stored in
                        // fresh SecValue wrappers.
                        HDStruct.RuneInfoData runeInfoData = mRuneData.GetData(runeItem.nRuneIndex);
                        runeItem.eRuneType = runeInfoData.eRuneType;
                        runeItem.eRuneAbilityType = (HDDefine.RuneAbilityType)binaryReader.ReadInt32();
                        runeItem.nRuneReinforce = new SecValueInt32();
                        runeItem.nRuneReinforce.Value = runeInfoData.nRuneReinforce;
                        runeItem.sRuneAbilityValue = new SecValueFloat();
                        runeItem.sRuneAbilityValue.Value = runeInfoData.sRuneAbilityValue.Value;
                        runeItem.UpgradeCoolTime = binaryReader.ReadInt64();
                        // The float cool-time counter always restarts at 0, while the stored Int64
                        // UpgradeCoolTime is kept as read.
                        runeItem.UpgradeFloatCoolTime = 0.0f;
                        runeItem.bUpgradeFlag = binaryReader.ReadBoolean();
                        runeItem.bUseFlag = binaryReader.ReadBoolean();
                        runeItem.bLockFlag = binaryReader.ReadBoolean();
                        vRuneItemList.Add(runeItem);

                        // A rune saved mid-upgrade has its cool-down restarted through
                        // RuneCoolTimeStart, after it has already been added to vRuneItemList.
                        if (runeItem.bUpgradeFlag)
                        {
                            RuneCoolTimeStart(runeItem);
                        }
                    }

                    int vItemCount = binaryReader.ReadInt32();

                    // Equipped-rune groups are matched to items by position: group i belongs to
                    // vItemList[i], whose UniversalIndex becomes each rune's owner. A group count
                    // larger than vItemList.Count makes vItemList[i] throw
                    // ArgumentOutOfRangeException, which ends the load.
                    for (int i = 0; i < vItemCount; ++i)
                    {
                        int runeCount = binaryReader.ReadInt32();

                        for (int j = 0; j < runeCount; ++j)
                        {
                            HDStruct.RuneItem runeItem = new HDStruct.RuneItem();
                            runeItem.nRuneIndex = binaryReader.ReadInt32();
                            runeItem.nUniqueIndex = binaryReader.ReadInt32();
                            runeItem.nUseItemIndex = vItemList[i].UniversalIndex;

                            HDStruct.RuneInfoData runeInfoData = mRuneData.GetData(runeItem.nRuneIndex);
                            runeItem.eRuneType = runeInfoData.eRuneType;
                            runeItem.eRuneAbilityType = (HDDefine.RuneAbilityType)binaryReader.ReadInt32();
                            runeItem.nRuneReinforce = new SecValueInt32();
                            runeItem.nRuneReinforce.Value = runeInfoData.nRuneReinforce;
                            runeItem.sRuneAbilityValue = new SecValueFloat();
                            runeItem.sRuneAbilityValue.Value = runeInfoData.sRuneAbilityValue.Value;
                            runeItem.bLockFlag = binaryReader.ReadBoolean();
                            // Runes in an item's slot are marked in use without reading a flag.
                            // This section stores no cool time or upgrade state for them.
                            runeItem.bUseFlag = true;

                            vItemList[i].vRuneSlot.Add(runeItem);
                        }
                    }

                    int worldMapRewardCount = binaryReader.ReadInt32();

                    for (int i = 0; i < worldMapRewardCount; ++i)
                    {
                        int worldCount = binaryReader.ReadInt32();

                        for (int j = 0; j < worldCount; ++j)
                        {
                            vWorldDungeonRewardInfo[(HDDefine.WorldMapDifficultyType)i][j].bGetRewardFlag1 = binaryReader.ReadBoolean();
                            vWorldDungeonRewardInfo[(HDDefine.WorldMapDifficultyType)i][j].bGetRewardFlag2 = binaryReader.ReadBoolean();
                            vWorldDungeonRewardInfo[(HDDefine.WorldMapDifficultyType)i][j].bGetRewardFlag3 = binaryReader.ReadBoolean();
                        }
                    }

                    mDragonRaidDate = new DateTime(binaryReader.ReadInt64());

                    int dragonCount = binaryReader.ReadInt32();

                    for (int i = 0; i < dragonCount; ++i)
                    {
                        // Dragon raid data is kept in parallel arrays indexed by raid slot i, and
                        // each slot reads ten values in this order.
                        mDragonTodayPlayCount[i] = binaryReader.ReadInt32();
                        mTodayDragonMonsterIndex[i] = binaryReader.ReadInt32();
                        sDragonsNowHp[i].Value = binaryReader.ReadInt64();
                        sDragonsMaxHp[i].Value = binaryReader.ReadInt64();
                        mTodayDragonAttributeType[i] = (HDDefine.AttributeType)binaryReader.ReadInt32();
                        mTodayDragonSkillType[i] = (HDDefine.DragonSkillType)binaryReader.ReadInt32();
                        mDragonRaidRewardIndex[i] = binaryReader.ReadInt32();
                        mDragonRaidRuneType[i] = (HDDefine.RuneType)binaryReader.ReadInt32();
                        mDragonRaidClearFlag[i] = binaryReader.ReadBoolean();
                        mDragonInvincibilityType[i] = (HDDefine.AttributeType)binaryReader.ReadInt32();
                    }


                    // One Int32 is read and discarded here so that the following fields stay
                    // aligned.
                    binaryReader.ReadInt32();

                    int villageCount = binaryReader.ReadInt32();

                    for (int i = 0; i < villageCount; ++i)
                    {
                        // Village experience is read again as Int64 for each counted building,
                        // replacing the Int32 value set in the building section above.
                        vVillageDataList[(HDDefine.BuildingType)i].mNowExp = binaryReader.ReadInt64();
                    }

                    // This is a second pass over the same 5×6 buff grid. It reads Int64 values
                    // directly into longTime and replaces what the first buff section set.
                    for (int i = 0; i < 5; ++i)
                    {
                        for (int j = 0; j < 6; ++j)
                        {
                            vBuffData[(HDDefine.DungeonType)i][(HDDefine.BuffType)j].longTime = binaryReader.ReadInt64();
                        }
                    }

                    //UV62_REINFORCE_MATERIAL_4_5_6
                    sDailyHammer4.Value = binaryReader.ReadInt32();
                    sDailyHammer5.Value = binaryReader.ReadInt32();
                    sDailyHammer6.Value = binaryReader.ReadInt32();

                    mLastDatesDailyHammer4 = new DateTime(binaryReader.ReadInt64());
                    mLastDatesDailyHammer5 = new DateTime(binaryReader.ReadInt64());
                    mLastDatesDailyHammer6 = new DateTime(binaryReader.ReadInt64());

                    // Transcend experience has no stored count. One Int32 is read per inventory
                    // item in vItemList order, so the writer must emit exactly one value per item.
                    for (int i = 0; i < vItemList.Count; ++i)
                    {
                        vItemList[i].stat.sTranscendExp.Value = binaryReader.ReadInt32();
                    }

                    // Each free-reward feature stores a day date, a today count and a wait-until
                    // date, in that order.
                    FreeMagicStoneDate = new DateTime(binaryReader.ReadInt64());
                    sFreeMagicStoneFactoryTodayCount.Value = binaryReader.ReadInt32();
                    FreeMagicStoneFactoryWaitDate = new DateTime(binaryReader.ReadInt64());
                    FreeGambleDate = new DateTime(binaryReader.ReadInt64());
                    sFreeGambleFactoryTodayCount.Value = binaryReader.ReadInt32();
                    FreeGambleFactoryWaitDate = new DateTime(binaryReader.ReadInt64());

                    //출석 28
                    mAttend28RewardGetCount = binaryReader.ReadInt32();
                    mAttend28RewardLastGotDate = new DateTime(binaryReader.ReadInt64());
                    //출석 28

                    //업적 달성 카운트
                    GetAchievementCount.Value = binaryReader.ReadInt32();

                    // The video-ad groups follow the same date, count and wait-date pattern. The
                    // hammer group carries an extra finish count between its today count and its
                    // wait date.
                    FreeMagicVideoADDate = new DateTime(binaryReader.ReadInt64());
                    sFreeMagicVideoADTodayCount.Value = binaryReader.ReadInt32();
                    FreeMagicVideoADWaitDate = new DateTime(binaryReader.ReadInt64());
                    FreeGoldADDate = new DateTime(binaryReader.ReadInt64());
                    sFreeGoldADTodayCount.Value = binaryReader.ReadInt32();
                    FreeGoldADWaitDate = new DateTime(binaryReader.ReadInt64());
                    FreeHammerADDate = new DateTime(binaryReader.ReadInt64());
                    sFreeHammerADTodayCount.Value = binaryReader.ReadInt32();
                    sFreeHammerADFinishCount.Value = binaryReader.ReadInt32();
                    FreeHammerADWaitDate = new DateTime(binaryReader.ReadInt64());

                    FreeTicketADDate = new DateTime(binaryReader.ReadInt64());
                    sFreeTicketADTodayCount.Value = binaryReader.ReadInt32();
                    FreeTicketADWaitDate = new DateTime(binaryReader.ReadInt64());

                    SpecialPackageDate = new DateTime(binaryReader.ReadInt64());
                    bannerAdCount = binaryReader.ReadInt32();
                    GetADCash = binaryReader.ReadInt32();
                    VideoADCount = binaryReader.ReadInt32();


                    //스페셜 패키지 조건
                    spCount.Value = binaryReader.ReadInt32();
                    //스페셜 패키지 조건

                    //사냥개 패키지 조건
                    ijCount.Value = binaryReader.ReadInt32();
                    //사냥개 패키지 조건

                    //패트리어트 패키지 조건
                    pcCount.Value = binaryReader.ReadInt32();
                    //패트리어트 패키지 조건




                    LoadDataFileCompleteFlag = true;

                    // Reaching this point means every section was read, so the completion flag is
                    // set and any pending backup-load flag is cleared. Any bytes left after the
                    // last field are ignored.
                    if (m_bBackupFileLoadFlag == true)
                    {
                        m_bBackupFileLoadFlag = false;
                    }
                }
            }
        }
        catch (Exception e)
        {
            // The completion flag is set on failure as well, so anything waiting on it carries on
            // with the partly loaded state. Only the exception message is logged.
            LoadDataFileCompleteFlag = true;

            Debug.Log("telviNo " + e.Message + " : Create file was fail");
        }
    }
}
