/*
 * Builds per-dungeon ranking snapshots, town quick-menu badges, a queue of broadcast notices, a
 * searchable list of ranked players and per-weapon legend forge counters, all as fields of the
 * shared DataManager. The snapshot pass reads live hero, deck, equipment and inventory data and
 * writes hero and item values into vRankingList. The badge methods set a sprite name and the
 * active state of GM.TownQuickMenuNotiObjects entries, indexed by the building type's integer
 * value. StartNoti appends to vNotiPoolList and calls NotiStart only when nothing is playing and
 * the queue has just become non-empty; NotiStart shows the head entry without removing it. The
 * ranker and legend forge helpers do linear scans over vRankPool and mLegendForgeInfoList.
 */
using System.Collections;
using System.Collections.Generic;
using HDDefine;
using HDStruct;
using UnityEngine;

public partial class DataManager : MonoBehaviour
{
    /// <summary>
    /// Refreshes every hero slot and item slot in vRankingList from current game state; the body
    /// only writes vRankingList entries. Normal-style dungeons copy the hero list and the equipped
    /// objects directly. Every other handled dungeon first checks a clear or progress condition: if
    /// it fails, the slot is blanked; if it passes, the slot is filled from that dungeon's saved
    /// deck. nLevel marks the source: the real level for normal dungeons, 0 for a blanked slot and
    /// -1 for a deck-based slot.
    /// </summary>
    public void SendRankinDataSetting()
    {
        // The switch sits inside the slot loop, so the case is re-chosen for each of the five
        // slots. Any dungeon type below Max that has no case here keeps whatever vRankingList
        // already held.
        for (int i = 0; i < (int)DungeonType.Max; i++)
            for (int j = 0; j < 5; j++)
                switch ((DungeonType) i)
                {
                    // vHeroList is a flat list with five heroes per dungeon, read at i * 5 + j.
                    // For a dungeon whose enum value is 2, slot 4 reads index 2 * 5 + 4 = 14.
                    // vHeroList must therefore reach index (largest value in this group) * 5 + 4.
                    case DungeonType.NormalDungeon1:
                    case DungeonType.NormalDungeon2:
                    case DungeonType.NormalDungeon3:
                    case DungeonType.RebirthDungeon:
                    case DungeonType.MagicDungeon:
                        vRankingList[(DungeonType) i].vHeroInfo[j].nUseJobIndex = vHeroList[i * 5 + j].nUseJobIndex;
                        vRankingList[(DungeonType) i].vHeroInfo[j].nLevel = vHeroList[i * 5 + j].nLevel;
                        // The job index doubles as an index into vHeroJobList. When it is not
                        // below Count, nReinforce is set to 0 rather than read past the end.
                        if (vHeroJobList.Count > vHeroList[i * 5 + j].nUseJobIndex)
                            vRankingList[(DungeonType) i].vHeroInfo[j].nReinforce =
                                vHeroJobList[vHeroList[i * 5 + j].nUseJobIndex].nReinforce;
                        else
                            vRankingList[(DungeonType) i].vHeroInfo[j].nReinforce = 0;
                        // Normal dungeons take the item from the live equipped object of this
                        // dungeon slot, not from the inventory. A null object means the slot is
                        // empty.
                        var UO = mDungeonObjectList[(DungeonType) i].mDungeonEquipObjects[j].mUO;
                        if (UO == null)
                        {
                            // An empty item slot is written as UniversalIndex and ItemInfoIndex
                            // both -1 with all seven stats at 0. Every branch below writes this
                            // same pattern for a missing item.
                            vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = -1;
                            vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = -1;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = 0;
                        }
                        else
                        {
                            // Both item indexes and the seven stat values are copied one field at
                            // a time from the equipped object.
                            vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = UO.ItemInfoIndex;
                            vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = UO.UniversalIndex;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = UO.stat.sMinAtt.Value;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = UO.stat.sMaxAtt.Value;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = UO.stat.sAttSpeed.Value;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value =
                                UO.stat.sCriticalPercent.Value;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value =
                                UO.stat.sCriticalDamage.Value;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value =
                                UO.stat.sReinforcement.Value;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = UO.stat.sLevel.Value;
                        }

                        break;
                    // The gold dungeon counts as not yet played when both its best level and its
                    // current level equal 1. In that case the hero and item are blanked.
                    // nReinforce is not written in that branch, so it keeps its previous value.
                    case DungeonType.GoldDungeon:
                        if (vDungeonDataList[(DungeonType) i].sDungeonBestLevel.Value == 1 &&
                            vDungeonDataList[(DungeonType) i].sDungeonLevel.Value == 1)
                        {
                            vRankingList[(DungeonType) i].vHeroInfo[j].nUseJobIndex = -1;
                            vRankingList[(DungeonType) i].vHeroInfo[j].nLevel = 0;

                            vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = -1;
                            vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = -1;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = 0;
                        }
                        else
                        {
                            // The hero comes from the gold deck: HeroIndexs[j] is stored as the
                            // job index and also used directly to index vHeroJobList for the
                            // reinforce value, so it must be within that list's range.
                            vRankingList[(DungeonType) i].vHeroInfo[j].nUseJobIndex = vDeckStorage[DeckType.Gold].HeroIndexs[j];
                            // -1 marks a deck-based hero with no level taken from vHeroList. This
                            // is unlike the normal dungeons, which copy the real level.
                            vRankingList[(DungeonType) i].vHeroInfo[j].nLevel = -1;
                            vRankingList[(DungeonType) i].vHeroInfo[j].nReinforce =
                                vHeroJobList[vDeckStorage[DeckType.Gold].HeroIndexs[j]].nReinforce;

                            // The deck stores an inventory index per slot. GetInventoryItem turns
                            // it into an item, and a null result is written as an empty slot.
                            var inItem = GetInventoryItem(vDeckStorage[DeckType.Gold].ItemIndexs[j]);
                            if (inItem == null)
                            {
                                vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = -1;
                                vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = -1;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = 0;
                            }
                            else
                            {
                                vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = inItem.UniversalIndex;
                                vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = inItem.ItemInfoIndex;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = inItem.stat.sMinAtt.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = inItem.stat.sMaxAtt.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = inItem.stat.sAttSpeed.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value =
                                    inItem.stat.sCriticalPercent.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value =
                                    inItem.stat.sCriticalDamage.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value =
                                    inItem.stat.sReinforcement.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = inItem.stat.sLevel.Value;
                            }
                        }

                        break;
                    // The treasure dungeon is gated on the clear flag of the first entry in
                    // vTreasureDungeonInfo only. Until that entry is cleared, every slot is
                    // blanked.
                    case DungeonType.TreasureDungeon:
                        if (vTreasureDungeonInfo[0].bClearFlag == false)
                        {
                            vRankingList[(DungeonType) i].vHeroInfo[j].nUseJobIndex = -1;
                            vRankingList[(DungeonType) i].vHeroInfo[j].nLevel = 0;

                            vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = -1;
                            vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = -1;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = 0;
                        }
                        else
                        {
                            // The cleared path mirrors the gold case but reads the treasure deck
                            // for hero indexes and inventory indexes.
                            vRankingList[(DungeonType) i].vHeroInfo[j].nUseJobIndex = vDeckStorage[DeckType.Treasure].HeroIndexs[j];
                            vRankingList[(DungeonType) i].vHeroInfo[j].nLevel = -1;
                            vRankingList[(DungeonType) i].vHeroInfo[j].nReinforce =
                                vHeroJobList[vDeckStorage[DeckType.Treasure].HeroIndexs[j]].nReinforce;

                            var inItem = GetInventoryItem(vDeckStorage[DeckType.Treasure].ItemIndexs[j]);
                            if (inItem == null)
                            {
                                vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = -1;
                                vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = -1;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = 0;
                            }
                            else
                            {
                                vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = inItem.UniversalIndex;
                                vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = inItem.ItemInfoIndex;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = inItem.stat.sMinAtt.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = inItem.stat.sMaxAtt.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = inItem.stat.sAttSpeed.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value =
                                    inItem.stat.sCriticalPercent.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value =
                                    inItem.stat.sCriticalDamage.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value =
                                    inItem.stat.sReinforcement.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = inItem.stat.sLevel.Value;
                            }
                        }

                        break;
                    // The world dungeon is gated on whether the Normal-difficulty stage at map 0,
                    // stage 0 is cleared. After that, slots are filled from the world deck.
                    case DungeonType.WorldDungeon:
                        // fistrLevel Clear
                        if (GetClearStageFlag(WorldMapDifficultyType.Normal, 0, 0) == false)
                        {
                            vRankingList[(DungeonType) i].vHeroInfo[j].nUseJobIndex = -1;
                            vRankingList[(DungeonType) i].vHeroInfo[j].nLevel = 0;

                            vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = -1;
                            vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = -1;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = 0;
                        }
                        else
                        {
                            vRankingList[(DungeonType) i].vHeroInfo[j].nUseJobIndex = vDeckStorage[DeckType.World].HeroIndexs[j];
                            vRankingList[(DungeonType) i].vHeroInfo[j].nLevel = -1;
                            vRankingList[(DungeonType) i].vHeroInfo[j].nReinforce =
                                vHeroJobList[vDeckStorage[DeckType.World].HeroIndexs[j]].nReinforce;

                            var inItem = GetInventoryItem(vDeckStorage[DeckType.World].ItemIndexs[j]);
                            if (inItem == null)
                            {
                                vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = -1;
                                vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = -1;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = 0;
                            }
                            else
                            {
                                vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = inItem.UniversalIndex;
                                vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = inItem.ItemInfoIndex;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = inItem.stat.sMinAtt.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = inItem.stat.sMaxAtt.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = inItem.stat.sAttSpeed.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value =
                                    inItem.stat.sCriticalPercent.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value =
                                    inItem.stat.sCriticalDamage.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value =
                                    inItem.stat.sReinforcement.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = inItem.stat.sLevel.Value;
                            }
                        }

                        break;
                    case DungeonType.FireDungeon:
                    case DungeonType.WaterDungeon:
                    case DungeonType.ThunderDungeon:
                    case DungeonType.EarthDungeon:
                    case DungeonType.DarkDungeon:
                    case DungeonType.LightDungeon:
                    // The weekly element dungeons share one code path. The clear flag of entry 0
                    // in that dungeon's vWeeklyDungeonInfo list decides between blanking and
                    // copying the deck.
                    case DungeonType.NoneDungeon:
                        // 클리어 하지 않았을때
                        if (vWeeklyDungeonInfo[(DungeonType) i][0].bClearFlag == false)
                        {
                            vRankingList[(DungeonType) i].vHeroInfo[j].nUseJobIndex = -1;
                            vRankingList[(DungeonType) i].vHeroInfo[j].nLevel = 0;

                            vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = -1;
                            vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = -1;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value = 0;
                            vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = 0;
                        }
                        else
                        {
                            // The deck is found by offsetting Week_Fire by the dungeon's distance
                            // from FireDungeon. For example, a dungeon one value after FireDungeon
                            // uses Week_Fire + 1. This only works while the weekly DeckType
                            // values, including the one reached from NoneDungeon, keep the same
                            // order and spacing as these DungeonType values.
                            vRankingList[(DungeonType) i].vHeroInfo[j].nUseJobIndex =
                                vDeckStorage[DeckType.Week_Fire + (i - (int)DungeonType.FireDungeon)].HeroIndexs[j];
                            vRankingList[(DungeonType) i].vHeroInfo[j].nLevel = -1;
                            // The same deck hero index picks the vHeroJobList entry for the
                            // reinforce value, so it must be a valid index there.
                            vRankingList[(DungeonType) i].vHeroInfo[j].nReinforce =
                                vHeroJobList[vDeckStorage[DeckType.Week_Fire + (i - (int)DungeonType.FireDungeon)].HeroIndexs[j]].nReinforce;
                            var inItem = GetInventoryItem(vDeckStorage[DeckType.Week_Fire + (i - (int)DungeonType.FireDungeon)].ItemIndexs[j]);
                            if (inItem == null)
                            {
                                vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = -1;
                                vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = -1;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value = 0;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = 0;
                            }
                            else
                            {
                                vRankingList[(DungeonType) i].vUOs[j].UniversalIndex = inItem.UniversalIndex;
                                vRankingList[(DungeonType) i].vUOs[j].ItemInfoIndex = inItem.ItemInfoIndex;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMinAtt.Value = inItem.stat.sMinAtt.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sMaxAtt.Value = inItem.stat.sMaxAtt.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sAttSpeed.Value = inItem.stat.sAttSpeed.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalPercent.Value =
                                    inItem.stat.sCriticalPercent.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sCriticalDamage.Value =
                                    inItem.stat.sCriticalDamage.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sReinforcement.Value =
                                    inItem.stat.sReinforcement.Value;
                                vRankingList[(DungeonType) i].vUOs[j].stat.sLevel.Value = inItem.stat.sLevel.Value;
                            }
                        }

                        break;
                }
    }

    /// <summary>
    /// Returns true as soon as one village ability of this building type can be upgraded now; an
    /// empty list gives false. An ability qualifies when three things hold: its cost fits within
    /// the rebirth points, its current level differs from the level limit in the static data, and
    /// the building's level is at least the ability's current level.
    /// </summary>
    private bool UpgradePossibleAbility(BuildingType bType)
    {
        // Gets the static ability definitions for the building. Each definition's type then picks
        // the player's current ability state from the instance's list.
        var type_ability_list = mVillageAbilityData.GetData(bType);
        for (var i = 0; i < type_ability_list.Count; i++)
        {
            var other_ability = instance.vVillageAbilityDataList[type_ability_list[i].mVillageAbilityType];
            // For example, cost 50 with 60 rebirth points, limit 10, current level 3 and building
            // level 5 returns true. With 40 points the check moves on to the next ability.
            if (other_ability.mCost <= instance.sRebirthPoint.Value)
                if (type_ability_list[i].mLevelLimit != other_ability.mLevel &&
                    vVillageDataList[bType].mLevel >= other_ability.mLevel)
                    return true;
        }

        return false;
    }

    /// <summary>
    /// Opens every closed hero job whose required village cost is met by sVillagePoint. It returns
    /// true if at least one job was opened, so the caller knows the list changed.
    /// </summary>
    private bool OpenHeroRefresh() // 국력 높상 새로운 직업이 켜있다면 refresh signal 출력 ui 챙겨
    {
        // The loop does not stop at the first match, so all qualifying jobs open in a single call.
        // Jobs at index 24 and above are never opened here. mHeroJobData.GetData(i) is still
        // called for them before the index test.
        var tof = false;
        for (var i = 0; i < vHeroJobList.Count; i++)
            if (!vHeroJobList[i].bIsOpened)
                if (sVillagePoint.Value >= mHeroJobData.GetData(i).mNeedVillageCost && i < 24)
                {
                    tof = true;
                    // This changes saved job state, not just the return value. A second call right
                    // after returns false because those jobs are already open.
                    vHeroJobList[i].bIsOpened = true;
                }

        return tof;
    }

    /// <summary>
    /// Hides the badge and then re-evaluates it, so the badge ends up shown again if the refresh
    /// conditions still hold. Types that the refresh switch does nothing for, such as RebirthHouse,
    /// stay hidden.
    /// </summary>
    public void TownMenuNotiOff(TotalBuildingType refreshType)
    {
        GM.TownQuickMenuNotiObjects[(int) refreshType].gameObject.SetActive(false);
        TownMenuNotiRefresh(refreshType);
    }

    /// <summary>
    /// Only HeroHouse and RebirthHouse get a badge here, both with the same sprite. Any other type
    /// leaves the badges as they are.
    /// </summary>
    public void TownMenuNotiOn(TotalBuildingType type)
    {
        switch (type)
        {
            case TotalBuildingType.HeroHouse:
                GM.TownQuickMenuNotiObjects[(int) type].spriteName = "ui_dungeon_19";
                GM.TownQuickMenuNotiObjects[(int) type].gameObject.SetActive(true);
                break;
            case TotalBuildingType.RebirthHouse:
                GM.TownQuickMenuNotiObjects[(int) type].spriteName = "ui_dungeon_19";
                GM.TownQuickMenuNotiObjects[(int) type].gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// GM.MainTabNotiCheck runs first for every type, including the types whose case below does
    /// nothing.
    /// </summary>
    public void TownMenuNotiRefresh(TotalBuildingType refreshType, bool first = false,
        bool offflag = false)
    {
        GM.MainTabNotiCheck();
        switch (refreshType)
        {
            // These buildings cast TotalBuildingType to BuildingType to index vVillageDataList,
            // which relies on the two enums sharing numeric values for these members. A building
            // still under construction (mBuildNowTime not 0) always hides its badge. Otherwise the
            // badge shows when the collected exp has reached the target, or when BuildingFlag is
            // set.
            case TotalBuildingType.RebirthLab:
            case TotalBuildingType.LegendLab:
            case TotalBuildingType.AttributeLab:
            case TotalBuildingType.SpiritHouse:
            case TotalBuildingType.ForgeHouse:
            case TotalBuildingType.Market:
                if (vVillageDataList[(BuildingType) refreshType].mBuildNowTime == 0)
                {
                    if (vVillageDataList[(BuildingType) refreshType].mNowExp >=
                        vVillageDataList[(BuildingType) refreshType].mExp ||
                        vVillageDataList[(BuildingType) refreshType].BuildingFlag)
                    {
                        GM.TownQuickMenuNotiObjects[(int) refreshType].spriteName = "ui_dungeon_21";
                        GM.TownQuickMenuNotiObjects[(int) refreshType].gameObject.SetActive(true);
                    }
                    else
                    {
                        GM.TownQuickMenuNotiObjects[(int) refreshType].gameObject.SetActive(false);
                    }
                }
                else
                {
                    GM.TownQuickMenuNotiObjects[(int) refreshType].gameObject.SetActive(false);
                }

                break;
            // The hero house first runs the same building check. It then runs a hero check that
            // can switch the badge to a different sprite.
            case TotalBuildingType.HeroHouse:
                if (vVillageDataList[(BuildingType) refreshType].mBuildNowTime == 0)
                {
                    if (vVillageDataList[(BuildingType) refreshType].mNowExp >=
                        vVillageDataList[(BuildingType) refreshType].mExp ||
                        vVillageDataList[(BuildingType) refreshType].BuildingFlag)
                    {
                        GM.TownQuickMenuNotiObjects[(int) refreshType].spriteName = "ui_dungeon_21";
                        GM.TownQuickMenuNotiObjects[(int) refreshType].gameObject.SetActive(true);
                    }
                    else
                    {
                        GM.TownQuickMenuNotiObjects[(int) refreshType].gameObject.SetActive(false);
                    }
                }
                else
                {
                    GM.TownQuickMenuNotiObjects[(int) refreshType].gameObject.SetActive(false);
                }

                // Counts opened jobs that have no hero assigned (nUseHeroIndex == -1). The count
                // starts at job 1, so job 0 never counts.
                var nothavehero = 0;
                for (var i = 1; i < vHeroJobList.Count; i++)
                    if (vHeroJobList[i].bIsOpened)
                        if (vHeroJobList[i].nUseHeroIndex == -1)
                            nothavehero += 1;
                // Counts open equip slots in the first five dungeons whose hero still has job
                // index 0. The same i * 5 + j layout of vHeroList is used as in the ranking pass.
                var nothaveequip = 0;
                for (var i = 0; i < 5; i++)
                for (var j = 0; j < 5; j++)
                    if (vDungeonDataList[(DungeonType) i].mOpenEquipFlag[j]) //전장가능
                        if (vHeroList[i * 5 + j].nUseJobIndex == 0) //현재 무직
                            nothaveequip += 1;
                // Both counts must be positive; for example, two unassigned jobs and one jobless
                // open slot give the "ui_dungeon_22" badge. This overrides the sprite set above
                // and can show the badge even while the building is under construction. If either
                // count is 0, the earlier result stands.
                if (nothaveequip > 0 && nothavehero > 0)
                {
                    GM.TownQuickMenuNotiObjects[(int) refreshType].spriteName = "ui_dungeon_22";
                    GM.TownQuickMenuNotiObjects[(int) refreshType].gameObject.SetActive(true);
                }

                break;
            case TotalBuildingType.RebirthHouse:
                break;
            case TotalBuildingType.LegendForgeHouse:
                break;
            case TotalBuildingType.All:
                break;
        }
    }

    /// <summary>
    /// Shows the first queued notice and restarts the display state at Scale with play time 0. The
    /// entry is not removed here, and an empty queue leaves the state unchanged.
    /// </summary>
    public void NotiStart()
    {
        if (vNotiPoolList.Count == 0)
            return;
        mNotiState = NotiState.Scale;
        mNotiPlayTime = 0;
        GM.mNotiObject.SetActive(true);
        // Only the head entry is read. For Notice entries, strNickName holds the whole message
        // text rather than a nickname.
        var NickName = vNotiPoolList[0].strNickName;
        var type = vNotiPoolList[0].eNotiType;
        var weaponIndex = vNotiPoolList[0].nWeaponIndex;
        switch (type)
        {
            case NotiPositionType.Gamble:
                var gambleW = mWeaponData.GetWeaponInfo(weaponIndex);
                // The localized template is filled with the nickname, the number 6 and the
                // localized weapon name. The combination case below uses the same arguments.
                GM.mNotiLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("AllUserNotiGambleText"),
                    NickName, 6, HDTextLanguage.TextManager.instance.GetText(gambleW.mName)));
                break;
            case NotiPositionType.Combination:
                var combineW = mWeaponData.GetWeaponInfo(weaponIndex);
                GM.mNotiLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("AllUserNotiMixText"), NickName, 6,
                    HDTextLanguage.TextManager.instance.GetText(combineW.mName)));
                break;
            // A Reinforce notice sets no text, so the label keeps whatever text it showed last
            // while the object is made active.
            case NotiPositionType.Reinforce:
                break;
            case NotiPositionType.BuyLegendWeapon:
                var legendW = mWeaponData.GetWeaponInfo(weaponIndex);
                // Here the number argument comes from the weapon's grade: grade value 0 is shown
                // as 1, and grade value 4 as 5.
                GM.mNotiLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("AllUserLegendBuyText"), NickName,
                    (int) legendW.mGrade + 1, HDTextLanguage.TextManager.instance.GetText(legendW.mName)));
                break;
            case NotiPositionType.Notice:
                GM.mNotiLabel.ForceText(NickName);
                break;
        }
    }
    /// <summary>
    /// Queues a notice. Notice entries are always accepted. Every other type is accepted only while
    /// the queue holds fewer than 11 entries, so with 10 queued one more fits, and with 11 it is
    /// dropped. Notices can still push the count above 11.
    /// </summary>
    public void StartNoti(string NickName, NotiPositionType type, int weaponIndex)
    {
        if (type == NotiPositionType.Notice)
        {
            var item = new NotiPoolObject();
            item.strNickName = NickName;
            item.eNotiType = type;
            item.nWeaponIndex = weaponIndex;
            vNotiPoolList.Add(item);
        }
        else if (type != NotiPositionType.Notice && vNotiPoolList.Count < 11)
        {
            var item = new NotiPoolObject();
            item.strNickName = NickName;
            item.eNotiType = type;
            item.nWeaponIndex = weaponIndex;
            vNotiPoolList.Add(item);
        }

        // Display starts only when nothing is playing and this call made the queue hold exactly
        // one entry. If entries were already waiting, or a dropped notice left the count
        // unchanged, no new display is started here.
        if (mNotiState == NotiState.None && vNotiPoolList.Count == 1)
            NotiStart();
    }
    /// <summary>
    /// Coroutine that adds each frame's deltaTime to notiTime until it reaches 8 seconds. It then
    /// hides the notice object and zeroes the counter for the next run.
    /// </summary>
    IEnumerator WaitTime()
    {
        while (true)
        {
            // notiTime is a field, not a local, so its value is what remains at the start of each
            // run.
            notiTime += Time.deltaTime;
            if (notiTime >= 8.0f)
                break;
            yield return null;
        }
        GM.mNotiObject.SetActive(false);
        notiTime = 0;
    }
    /// <summary>
    /// Linear search by exact string match on strUUID. With duplicate entries, the first match
    /// decides.
    /// </summary>
    public bool isDataRanker(string UUID)
    {
        for (int i = 0; i < vRankPool.Count; i++)
        {
            if (vRankPool[i].strUUID.Equals(UUID))
                return true;
        }
        return false;
    }
    /// <summary>
    /// Same search as isDataRanker, but returns the first matching entry, or null when none
    /// matches.
    /// </summary>
    public RankerPool GetRanker(string UUID)
    {
        for (int i = 0; i < vRankPool.Count; i++)
        {
            if (vRankPool[i].strUUID.Equals(UUID))
                return vRankPool[i];
        }
        return null;
    }
    /// <summary>
    /// Empties the whole ranker list. Later lookups return false or null until rankers are added
    /// again.
    /// </summary>
    public void CleanRanker()
    {
        vRankPool.Clear();
    }
    /// <summary>
    /// Appends without checking for an existing entry with the same UUID, so duplicates are
    /// possible and the lookups above return the first one.
    /// </summary>
    public void addRanker(RankerPool rankerData)
    {
        vRankPool.Add(rankerData);
    }
    /// <summary>
    /// List.Remove deletes at most the first entry that compares equal and does nothing when none
    /// does.
    /// </summary>
    public void removeRanker(RankerPool rankerData)
    {
        vRankPool.Remove(rankerData);
    }
    /// <summary>
    /// Returns the get count or reinforce level of the first entry with this weapon index. The
    /// result is 0 when no entry matches, or when the type is neither GetCount nor Reinforce; in
    /// that second case the loop keeps scanning and then falls through.
    /// </summary>
    public int GetLegendForgeItemNow(int weaponIndex, LegendForgeOpenType type)
    {
        foreach (var item in mLegendForgeInfoList)
        {
            if (item.nWeaponIndex == weaponIndex)
            {
                switch (type)
                {
                    case LegendForgeOpenType.GetCount:
                        return item.nGetCount;
                    case LegendForgeOpenType.Reinforce:
                        return item.nReinforce;
                }
            }
        }

        return 0;
    }
    /// <summary>
    /// Adds one to the get count of every entry with this weapon index, not only the first one.
    /// With duplicates, GetLegendForgeItemNow still reads just the first entry.
    /// </summary>
    public void LegendItemGet(int weaponIndex)
    {
        foreach (var item in mLegendForgeInfoList)
        {
            if (item.nWeaponIndex == weaponIndex)
            {
                item.nGetCount += 1;
            }
        }
    }
    /// <summary>
    /// Adds one to the reinforce level of every matching entry. A weapon index with no entry is
    /// ignored without adding one.
    /// </summary>
    public void LegendItemReinforce(int weaponIndex)
    {
        foreach (var item in mLegendForgeInfoList)
        {
            if (item.nWeaponIndex == weaponIndex)
            {
                item.nReinforce += 1;
            }
        }
    }
}
