/*
 * Computes and applies one weapon slot's hit on the dungeon monster. Attack builds the damage in
 * stages: a random roll between the weapon's minimum and maximum attack, percentage boosts kept in
 * units of 1/10000, a critical bonus, dungeon-type adjustments, the monster's defense, a
 * durability charge, the monster's dodge roll and a boss or normal-monster bonus. It then passes
 * the result to SpecialAttack for a skill hit, or to NormalAttack for an ordinary hit, which can
 * repeat up to four times with double and triple hits. Both of those apply the dungeon's attack
 * buff and play effects only while this dungeon is on screen. They then call Damage, add the
 * amount to the slot's mDamageScore and refresh the ranking. GetAttributeAccValue supplies the
 * elemental matchup bonus that Attack adds to its boost total.
 */
#region U3D_LIB
using UnityEngine;
#endregion
#region MY_CLASS_LIB
using global::HDDefine;
using global::HDStruct;
using global::HDModel;
using global::HDTextLanguage;
using System;
using System.Linq;
using HDSound;
#endregion

public partial class DungeonObject : MonoBehaviour
{
    /// <summary>
    /// Index is the equipment slot, and it also indexes mSkillUseState, SpecialCriCount,
    /// CriticalValue and mDamageScore. eSpecialType selects a skill hit for the final stage. Any
    /// other value, including None, takes the ordinary path with its double and triple rolls. A
    /// dodged hit returns early with no damage, but durability has already been spent by that
    /// point.
    /// </summary>
    void Attack(int Index, bool isCritical = false, SkillType eSpecialType = SkillType.None)
    {
        MiniMax minmax = new MiniMax();
        // Dungeon types ordered at or after GoldDungeon take the hero id from the current deck.
        // Earlier types use five fixed hero slots per type, so slot 3 of a type whose integer
        // value is 2 gives hero 13. This comparison, like the others against enum members below,
        // relies on the order of DungeonType.
        int herouid = 0;
        if (mDungeonType >= DungeonType.GoldDungeon)
            herouid = DM.vDeckStorage[DM.mDeckType].HeroIndexs[Index];
        else
            herouid = Index + (int)mDungeonType * 5;

        // The weapon's fixed attack range is truncated to int before any bonus is applied.
        minmax.Min = (int)mDungeonEquipObjects[Index].mUO.mFixAttack.Min.Value;
        minmax.Max = (int)mDungeonEquipObjects[Index].mUO.mFixAttack.Max.Value;

        // Only dungeon types ordered before GoldDungeon add the hero's own attack value, and they
        // add it to both ends of the range.
        if (mDungeonType < DungeonType.GoldDungeon)
        {
            minmax.Min += DataManager.instance.vHeroList[herouid].nAttackValue;
            minmax.Max += DataManager.instance.vHeroList[herouid].nAttackValue;
        }

        // Boost totals in this method are in units of 1/10000, so 10000 means +100%. The Active_
        // entry is counted only while the slot's skill is in the Using state.
        float attackMaxUpValue = mSkillBuffAttMaxUp + mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Passive_AttMaxUp].mSingle;
        if (mSkillUseState[Index] == SkillUseState.Using)
            attackMaxUpValue += mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Active_AttMaxUp].mSingle;

        // Job ability values are multiplied by 100 and truncated. This treats them as percent and
        // converts them to the same 1/10000 units.
        attackMaxUpValue += (int)(DM.GetJobAbilityValue(herouid, HeroJobAbilityType.MaxAttackUp, mDungeonType) * 100);
        attackMaxUpValue += GetRuneAbilityValue(RuneGetAbilityType.AttackMaxUp, mDungeonEquipObjects[Index].mUO);

        // Only the upper bound is raised. With Max 1000 and attackMaxUpValue 2500, Max becomes
        // 1000 + round(1000 × 0.25) = 1250, while Min stays unchanged.
        minmax.Max += Mathf.RoundToInt(minmax.Max * (attackMaxUpValue * 0.0001f));

        // Unity's integer Random.Range excludes the upper bound. The roll therefore lies from Min
        // to Max − 1, and it equals Min when the two bounds are equal.
        int damage = UnityEngine.Random.Range(minmax.Min, minmax.Max);

        // A second boost total, in the same 1/10000 units, scales the rolled damage rather than
        // the range.
        float attackUpValue = mSkillBuffAttUp + mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Passive_AttUp].mSingle;
        attackUpValue += GetRuneAbilityValue(RuneGetAbilityType.AttackUp, mDungeonEquipObjects[Index].mUO);
        if (mSkillUseState[Index] == SkillUseState.Using)
            attackUpValue += mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Active_AttUp].mSingle;

        // The elemental entries are found by offsetting from the Fire entries by the weapon
        // attribute's integer value. This relies on SkillType listing the elemental entries in
        // AttributeType order.
        attackUpValue += mSkillBuffAttributeAttUp[(int)mDungeonEquipObjects[Index].mUO.stat.mAttributeType] + mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Passive_AttributeFireAttUp + (int)mDungeonEquipObjects[Index].mUO.stat.mAttributeType].mSingle;
        if (mSkillUseState[Index] == SkillUseState.Using)
            attackUpValue += mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Active_AttributeFireAttUp + (int)mDungeonEquipObjects[Index].mUO.stat.mAttributeType].mSingle;

        attackUpValue += (int)(DM.GetJobAbilityValue(herouid, HeroJobAbilityType.AttackUp, mDungeonType) * 100);
        // Job bonuses per weapon element are looked up only for attribute values 0 to 5, offset
        // from FireWeaponAttackUp in the same way.
        if (mDungeonEquipObjects[Index].mUO.stat.mAttributeType >= 0 && (int)mDungeonEquipObjects[Index].mUO.stat.mAttributeType < 6)
        {
            attackUpValue += (int)(DM.GetJobAbilityValue(herouid, HeroJobAbilityType.FireWeaponAttackUp + (int)mDungeonEquipObjects[Index].mUO.stat.mAttributeType, mDungeonType) * 100);
        }

        // Each dungeon group gets its own job bonus. Dungeon types not listed here add nothing at
        // this step.
        switch (mDungeonType)
        {
            case DungeonType.FireDungeon:
            case DungeonType.WaterDungeon:
            case DungeonType.ThunderDungeon:
            case DungeonType.EarthDungeon:
            case DungeonType.DarkDungeon:
            case DungeonType.LightDungeon:
            case DungeonType.NoneDungeon:
                attackUpValue += (int)(DM.GetJobAbilityValue(herouid, HeroJobAbilityType.WeeklyDungeonAttackUp, mDungeonType) * 100);
                break;
            case DungeonType.GoldDungeon:
                attackUpValue += (int)(DM.GetJobAbilityValue(herouid, HeroJobAbilityType.GoldDungeonAttackUp, mDungeonType) * 100);
                break;
            case DungeonType.TreasureDungeon:
                attackUpValue += (int)(DM.GetJobAbilityValue(herouid, HeroJobAbilityType.TreasureDungeonAttackUp, mDungeonType) * 100);
                break;
            case DungeonType.WorldDungeon:
                attackUpValue += (int)(DM.GetJobAbilityValue(herouid, HeroJobAbilityType.WorldDungeonAttackUp, mDungeonType) * 100);
                break;
        }

        // Village bonuses are looked up twice. By weapon grade, grade 1 maps to Star1WeaponAttUp
        // and each higher grade to the next entry. By weapon element, the offset is taken from
        // FireAttributeUp.
        attackUpValue += DM.GetBuildingAbilityValue(VillageAbilityType.Star1WeaponAttUp + (mDungeonEquipObjects[Index].mUO.stat.sGrade.Value - 1)) * 100;
        attackUpValue += DM.GetBuildingAbilityValue(VillageAbilityType.FireAttributeUp + (int)mDungeonEquipObjects[Index].mUO.stat.mAttributeType) * 100;

        // Party level adds a fixed amount per level, but only for dungeon types ordered before
        // WorldDungeon.
        if (mDungeonType < DungeonType.WorldDungeon)
            attackUpValue += Common.PartyLevelPerAttValue * mDungeonData.mPartyLevel.Value * 100;

        // 5000 means +50% in these units, and it is added only when GetWorldTouchCorrespond
        // returns true.
        attackUpValue += GetWorldTouchCorrespond() ? 5000 : 0;
        // GetAttributeAccValue returns percent, so it is multiplied by 100 to match.
        attackUpValue += GetAttributeAccValue(Index) * 100;

        // Example: damage 1000 with attackUpValue 3000 gives 1000 + round(1000 × 0.3) = 1300.
        damage += Mathf.RoundToInt(damage * (attackUpValue * 0.0001f));

        // A pending forced critical is used up here, one per Attack call, whatever isCritical the
        // caller passed.
        if (SpecialCriCount[Index] > 0)
        {
            SpecialCriCount[Index]--;
            isCritical = true;
        }
        // CriticalValue is a percent added on top of the damage. For example, 1300 with
        // CriticalValue 50 gives 1300 + 650 = 1950.
        if (isCritical)
            damage += Mathf.RoundToInt(damage * CriticalValue[Index] * 0.01f);

        // Weekly, treasure and world dungeons multiply damage by GetDPSPlusPercent, and the cast
        // truncates the result. The remaining types, gold and normal dungeons among them, are left
        // unchanged here, apart from the dragon raid case.
        switch (mDungeonType)
        {
            case DungeonType.FireDungeon:
            case DungeonType.WaterDungeon:
            case DungeonType.ThunderDungeon:
            case DungeonType.EarthDungeon:
            case DungeonType.DarkDungeon:
            case DungeonType.LightDungeon:
            case DungeonType.NoneDungeon:
            case DungeonType.TreasureDungeon:
            case DungeonType.WorldDungeon:
                damage = (int)(damage * GetDPSPlusPercent(Common.WeelyDPSPlus));
                break;
            case DungeonType.DragonRaid:
                // In a dragon raid whose skill for the current difficulty is
                // AttributeInvincibility, a weapon of the immune attribute deals zero damage.
                // Later percentage bonuses cannot raise it again, since they scale zero.
                if (DM.mTodayDragonSkillType[(int)DM.mDifficultyType] == DragonSkillType.AttributeInvincibility
                    && mDungeonEquipObjects[Index].mUO.stat.mAttributeType == DM.mDragonInvincibilityType[(int)DM.mDifficultyType])
                    damage = 0;
                break;
        }

        // Special1 skill hits bypass defense entirely. Every other hit, skill or not, has the
        // monster's defense subtracted.
        switch (eSpecialType)
        {
            case SkillType.Active_MonsterAttSpecial1_1:
            case SkillType.Active_MonsterAttSpecial1_2:
            case SkillType.Active_MonsterAttSpecial1_3:
                break;
            default:
                {
                    //몬스터 일반공격 계산.
                    skillValue = mMonsterData.Def;
                    // skillValue and skillValueAcc are not locals. Both this step and the dodge
                    // step below overwrite them.
                    skillValueAcc = mSkillDeBuffMonsterDefDown;
                    skillValueAcc += mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Passive_MonsterDefDown].mSingle;

                    if (mSkillUseState[Index] == SkillUseState.Using)
                        skillValueAcc += mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Active_MonsterDefDown].mSingle;
                    skillValueAcc += (int)(DM.GetJobAbilityValue(herouid, HeroJobAbilityType.MonsterDefDecrease, mDungeonType) * 100);

                    // Boss stages add the job's boss defense reduction on top of the general one.
                    if (mBossStageFlag)
                        skillValueAcc += (int)(DM.GetJobAbilityValue(herouid, HeroJobAbilityType.BossDefDecrease, mDungeonType) * 100);
                    // Defense is lowered by skillValueAcc in 1/10000 units and then subtracted as
                    // a flat amount. Def 200 with 2500 gives 200 − 50 = 150 taken off the damage,
                    // and the result is floored at 0.
                    skillValue -= Mathf.RoundToInt(skillValue * 0.0001f * skillValueAcc);
                    damage -= skillValue;

                    if (damage < 0)
                        damage = 0;
                }
                break;
        }
        // Durability is spent before the dodge roll, so an attack that misses still costs
        // durability.
        if (isSpecialDungeon() == false)
        {
            //만약 스페셜 던전이 아닌경우 내구도 소모 구간.
            int DurabilityIgnoreAcc = (int)DM.GetJobAbilityValue(herouid, HeroJobAbilityType.DurabilityIgnore, mDungeonType);
            // The roll runs from 0 to 99, and durability is used only when the roll exceeds the
            // ignore value. An ignore value of 30 spares the weapon on rolls 0 to 30, which is 31
            // chances out of 100.
            if (DurabilityIgnoreAcc < UnityEngine.Random.Range(0, 100))
            {
                mDungeonEquipObjects[Index].UseDurability(1);
                // A weapon that reaches 0 durability drops its skill back to Waiting, and its
                // charge slider and ready effect are cleared.
                if (mDungeonEquipObjects[Index].mUO.stat.sDurability.Value == 0)
                {
                    mSkillUseState[Index] = SkillUseState.Waiting;
                    mDungeonEquipObjects[Index].mSkillSlider.value = 0;
					mDungeonEquipObjects[Index].mSkillUsePossibleEffect.SetActive(false);
                }
            }
        }
        // While mMonsterShockFlag is set, the monster cannot dodge.
        if (!mMonsterShockFlag)
        {
            //몬스터 회피 계산.
            skillValue = mMonsterData.Dex;
            skillValueAcc = mSkillDeBuffMonsterDexDown;
            skillValueAcc += mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Passive_MonsterDexDown].mSingle;

            if (mSkillUseState[Index] == SkillUseState.Using)
                skillValueAcc += mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Active_MonsterDexDown].mSingle;

            skillValueAcc += (int)(DM.GetJobAbilityValue(herouid, HeroJobAbilityType.DexIgnore, mDungeonType) * 100);
            // Dex, after the same 1/10000 reduction, works as a percent miss chance: Dex 20 misses
            // on rolls 0 to 19 of 0 to 99.
            skillValue -= Mathf.RoundToInt(skillValue * 0.0001f * skillValueAcc);

            // Critical hits never miss. A miss shows the text and returns, so no damage, score or
            // extra hit follows.
            if (skillValue > UnityEngine.Random.Range(0, 100) && isCritical == false)
            {
				DM.mTextEffectStoreage.GetStorageObject().IMSIEffectPlay(mEffectUIParent, "Miss", "dcdcdc".hexToColor(), true);
				return;
            }
        }

        // Boss and normal stages each apply their own damage-up total in 1/10000 units. This
        // happens after defense, so it scales the reduced damage.
        if (mBossStageFlag)
        {
            //보스던전의 경우 보스스테이지 대미지 적용.
            float BossDamageValue = mSkillBossAttDmgUp + mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Passive_BossMonAttDamageUp].mSingle;

            if (mSkillUseState[Index] == SkillUseState.Using)
                BossDamageValue += mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Active_BossMonAttDamageUp].mSingle;
            // This job value is rounded rather than truncated like the others.
            BossDamageValue += Mathf.RoundToInt(DM.GetJobAbilityValue(herouid, HeroJobAbilityType.BossDamageUp, mDungeonType) * 100);

            // Example: 1000 damage with BossDamageValue 2000 gives 1000 + 200 = 1200.
            damage += Mathf.RoundToInt(damage * 0.0001f * BossDamageValue);
        }
        else
        {
            //보스스테이지가 아닌경우 몬스터 대미지 적용.
            float MonsterDamageValue = mSkillNormalMonAttDmgUp + mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Passive_NormalMonAttDamageUp].mSingle;

            if (mSkillUseState[Index] == SkillUseState.Using)
                MonsterDamageValue += mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Active_NormalMonAttDamageUp].mSingle;
            damage += Mathf.RoundToInt(damage * 0.0001f * MonsterDamageValue);
        }

		//장비 고유스킬로 추가되는 버프대미지 적용.
		switch (eSpecialType)
		{
			case SkillType.Active_MonsterAttSpecial1_1:
			case SkillType.Active_MonsterAttSpecial1_2:
			case SkillType.Active_MonsterAttSpecial1_3:
				{
					// Special1 and Special3 hits scale by the skill's own value in 1/10000 units
					// and round up. A value of 15000 on 1000 damage gives 1500.
					float mSkillAttUpUseValue = mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[eSpecialType].mSingle * 0.0001f;
					SpecialAttack(Index, Mathf.CeilToInt(damage * mSkillAttUpUseValue), isCritical, eSpecialType);
				}
				break;
            // Special2 hits use fixed multipliers: 3, 4.5 and 6 for the three levels.
            case SkillType.Active_MonsterAttSpecial2_1:
                SpecialAttack(Index, damage * 3, isCritical, eSpecialType);
                break;
            case SkillType.Active_MonsterAttSpecial2_2:
                SpecialAttack(Index, Mathf.RoundToInt(damage * 4.5f), isCritical, eSpecialType);
                break;
            case SkillType.Active_MonsterAttSpecial2_3:
                SpecialAttack(Index, damage * 6, isCritical, eSpecialType);
                break;
            case SkillType.Active_MonsterAttSpecial3_1:
            case SkillType.Active_MonsterAttSpecial3_2:
            case SkillType.Active_MonsterAttSpecial3_3:
                {
                    // This follows the same scaling as Special1, but the damage here has already
                    // had defense subtracted.
                    float mSkillAttUpUseValue = mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[eSpecialType].mSingle * 0.0001f;
                    SpecialAttack(Index, Mathf.CeilToInt(damage * mSkillAttUpUseValue), isCritical, eSpecialType);
                }
                break;
            default:
                {
                    // Double and triple chances are in 1/10000 and are compared against a roll
                    // from 0 to 9999. A value of 2500 hits on rolls 0 to 2499.
                    float DoubleAttackValue = mSkillDoubleAttack + mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Passive_DoubleAttack].mSingle;
                    if (mSkillUseState[Index] == SkillUseState.Using)
                        DoubleAttackValue += mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Active_DoubleAttack].mSingle;

                    bool isDouble = false;
                    if (DoubleAttackValue > UnityEngine.Random.Range(0, 10000))
                    {
                        if (mDungeonType == DungeonType.DragonRaid)
                        {
                            // In a dragon raid whose skill for the current difficulty is
                            // DoubleTriple, the extra hit is cancelled.
                            if (DM.mTodayDragonSkillType[(int)DM.mDifficultyType] == DragonSkillType.DoubleTriple)
                                isDouble = false;
                            else
                            {
                                // The extra hit is a full NormalAttack with isDouble set, so it
                                // deals its own damage and adds its own score. The effects and
                                // sound play only when this dungeon is the one on screen.
                                NormalAttack(Index, damage, isCritical, true);

                                if (mDungeonType == DM.mNowViewDungeon)
                                {
                                    DM.mDoubleAttackEffectStoreage.GetStorageObject().EffectPlay(mEffectParent, new Vector2(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(0, 60)));
                                    DM.mTextEffectStoreage.GetStorageObject().IMSIEffectPlay(mEffectUIParent, TextManager.instance.GetText("DoubleAttackText"), "FFFFFF".hexToColor(), false);
                                    SoundManager.instance.SoundPlay(eSound.DoubleAttack);
                                }

                                isDouble = true;
                            }
                        }
                        else
                        {
                            NormalAttack(Index, damage, isCritical, true);

                            if (mDungeonType == DM.mNowViewDungeon)
                            {
                                DM.mDoubleAttackEffectStoreage.GetStorageObject().EffectPlay(mEffectParent, new Vector2(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(0, 60)));
                                DM.mTextEffectStoreage.GetStorageObject().IMSIEffectPlay(mEffectUIParent, TextManager.instance.GetText("DoubleAttackText"), "FFFFFF".hexToColor(), false);
                                SoundManager.instance.SoundPlay(eSound.DoubleAttack);
                            }

                            isDouble = true;
                        }
                    }
                    float TripleAttackValue = mSkillTripleAttack + mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Passive_TripleAttack].mSingle;
                    if (mSkillUseState[Index] == SkillUseState.Using)
                        TripleAttackValue += mDungeonEquipObjects[Index].mUO.vSkillAbilityValue[SkillType.Active_TripleAttack].mSingle;

                    // Triple is rolled independently of double, so both can land. One double, two
                    // triple and the final base hit make up to four NormalAttack calls with the
                    // same damage.
                    if (TripleAttackValue > UnityEngine.Random.Range(0, 10000))
                    {
                        if (mDungeonType == DungeonType.DragonRaid)
                        {
                            // This also sets isDouble to false, but under DoubleTriple the double
                            // branch above never sets it to true.
                            if (DM.mTodayDragonSkillType[(int)DM.mDifficultyType] == DragonSkillType.DoubleTriple)
                                isDouble = false;
                            else
                            {
                                // A triple adds two extra hits, and the base hit below completes
                                // the three.
                                NormalAttack(Index, damage, isCritical, true);
                                NormalAttack(Index, damage, isCritical, true);
                                if (mDungeonType == DM.mNowViewDungeon)
                                {
                                    DM.mTripleAttackEffectStoreage.GetStorageObject().EffectPlay(mEffectParent, new Vector2(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(0, 60)));
                                    DM.mTextEffectStoreage.GetStorageObject().IMSIEffectPlay(mEffectUIParent, TextManager.instance.GetText("TripleAttackText"), "FFFFFF".hexToColor(), false);
                                    SoundManager.instance.SoundPlay(eSound.TripleAttack);
                                }
                                isDouble = true;
                            }
                        }
                        else
                        {
                            NormalAttack(Index, damage, isCritical, true);
                            NormalAttack(Index, damage, isCritical, true);

                            if (mDungeonType == DM.mNowViewDungeon)
                            {
                                DM.mTripleAttackEffectStoreage.GetStorageObject().EffectPlay(mEffectParent, new Vector2(UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(0, 60)));
                                DM.mTextEffectStoreage.GetStorageObject().IMSIEffectPlay(mEffectUIParent, TextManager.instance.GetText("TripleAttackText"), "FFFFFF".hexToColor(), false);
                                SoundManager.instance.SoundPlay(eSound.TripleAttack);
                            }
                            isDouble = true;
                        }
                    }
                    // The base hit always happens. It carries isDouble, so its number uses the
                    // moving text whenever any extra hit fired.
                    NormalAttack(Index, damage, isCritical, isDouble);
                }
                break;
        }
    }

    /// <summary>
    /// Applies one ordinary hit: the dungeon's attack buff, on-screen effects when visible, then
    /// the damage and the slot's score. Attack can call this up to four times for one attack.
    /// </summary>
    void NormalAttack(int Index, int damage, bool isCritical = false, bool isDouble = false)
    {
        // The AttUp buff is checked only for dungeon types before WorldDungeon, and the cast
        // truncates the scaled damage.
        if (mDungeonType < DungeonType.WorldDungeon)
        {
            if (DM.vBuffData[mDungeonType][BuffType.AttUp].bUseFlag)    
                damage = (int)(damage * DM.BuffActiveAccValue(mDungeonType));
        }
        // Visuals play only when this dungeon is the one being viewed and the town view is closed.
        if (DM.mNowViewDungeon == mDungeonData.mDungeonType && !DM.mTownView)
        {
            if (!isCritical)
            {
                Vector2 EffectPos;
                if (mDungeonType == DungeonType.WorldDungeon)
                {
                    // With no world touch user, the effect is spread over the middle 60% of the
                    // touch rect around WorldTouchPos.
                    if (mWorldTouchUserIndex == WorldMonsterTouchType.None)
                    {
                        //더블공격일 경우 우측 터치 버튼에서 퍼질것처럼 하기위해 터치 영역의 TouchPos 를 fix 시킴.
                        EffectPos = new Vector2(UnityEngine.Random.Range(WorldTouchPos.x - (WorldTouchRect.width * 0.3f), WorldTouchPos.x + (WorldTouchRect.width * 0.3f)),
                            UnityEngine.Random.Range(WorldTouchPos.y - (WorldTouchRect.height * 0.3f), WorldTouchPos.y + (WorldTouchRect.height * 0.3f)));
                    }
                    else
                    {
                        //플레이어 오른쪽 상단에 생성되도록 일단 고정
                        EffectPos = new Vector2(UnityEngine.Random.Range(WorldTouchPos.x - 50, WorldTouchPos.x + 50), UnityEngine.Random.Range(WorldTouchPos.y, WorldTouchPos.y + 60));
                    }
                }
                else
                    EffectPos = new Vector2(UnityEngine.Random.Range(WorldTouchPos.x - 50, WorldTouchPos.x + 50), UnityEngine.Random.Range(WorldTouchPos.y, WorldTouchPos.y + 60));

                // Every effect position is shifted 50 units to the left.
                EffectPos.x -= 50;
                // Integer Range excludes 4, so the effect is one of the first four EffectType
                // values.
                int EffectIndex = UnityEngine.Random.Range(0, 4);
                EffectManager.instance.Play((EffectType)EffectIndex, EffectPos, new Vector3(1.5f, 1.5f, 1.5f));
                // The listed dungeons shake and flash the single monster. All other dungeon types
                // apply the same effects to each of the three special monsters.
                switch (mDungeonType)
                {
                    case DungeonType.NormalDungeon1:
                    case DungeonType.NormalDungeon2:
                    case DungeonType.NormalDungeon3:
                    case DungeonType.RebirthDungeon:
                    case DungeonType.MagicDungeon:
                    case DungeonType.DragonRaid:
                        {
                            StartCoroutine(ObjectShake(mMonsterTrans, 0.07f));
                            StartCoroutine(DamageEffect(null));
                        }
                        break;
                    default:
                        {
                            for (int world_Monster = 0; world_Monster < 3; world_Monster++)
                            {
                                StartCoroutine(ObjectShake(mSpecialMonsterTrans[world_Monster], 0.07f));
                                StartCoroutine(DamageEffect(mSpecialMonsterSprites[world_Monster]));
                            }
                        }
                        break;
                }
                // Play(false) followed by ResetToBeginning restarts the slot's tween from its
                // start.
                mDungeonEquipObjects[Index].mTR.Play(false);
                mDungeonEquipObjects[Index].mTR.ResetToBeginning();
                // DoubleIsLeft flips on every visible hit, so moving damage numbers alternate
                // sides.
                DoubleIsLeft = !DoubleIsLeft;
                HitSoundPlay();
                // Non-critical hits shake the screen only when marked isDouble. Critical hits
                // below always shake it.
                if (isDouble == false)
                    DM.mDamageEffectStoreage.GetStorageObject().DamageEffectPlay(mEffectUIParent, damage, false);
                else
                {
                    StartCoroutine(DM.ObjectShakes(ShakeObjects, ShakeObjectsBasicPosition, 0.1f, 20));
                    DM.mMoveDamageEffectStorage.GetStorageObject().Play(mEffectUIParent, damage.ToString(), "FFFFFF".hexToColor(), DoubleIsLeft);
                }
            }
            else
            {
                Vector2 EffectPos;
                if (mDungeonType == DungeonType.WorldDungeon)
                {
                    if (mWorldTouchUserIndex == WorldMonsterTouchType.None)
                    {
                        //더블공격일 경우 우측 터치 버튼에서 퍼질것처럼 하기위해 터치 영역의 TouchPos 를 fix 시킴.
                        EffectPos = new Vector2(UnityEngine.Random.Range(WorldTouchPos.x - (WorldTouchRect.width * 0.3f), WorldTouchPos.x + (WorldTouchRect.width * 0.3f)),
                            UnityEngine.Random.Range(WorldTouchPos.y - (WorldTouchRect.height * 0.3f), WorldTouchPos.y + (WorldTouchRect.height * 0.3f)));
                    }
                    else
                    {
                        //플레이어 머리 상단에 생성되도록 일단 고정
                        EffectPos = new Vector2(UnityEngine.Random.Range(WorldTouchPos.x - 50, WorldTouchPos.x + 50), UnityEngine.Random.Range(WorldTouchPos.y, WorldTouchPos.y + 60));
                    }
                }
                else
                    EffectPos = new Vector2(UnityEngine.Random.Range(WorldTouchPos.x - 50, WorldTouchPos.x + 50), UnityEngine.Random.Range(WorldTouchPos.y, WorldTouchPos.y + 60));

                EffectPos.x -= 50;
                int SlashEffectIndex = UnityEngine.Random.Range(0, 4);
                EffectManager.instance.Play((EffectType)SlashEffectIndex, EffectPos, new Vector3(1.5f, 1.5f, 1.5f));

                switch (mDungeonType)
                {
                    case DungeonType.NormalDungeon1:
                    case DungeonType.NormalDungeon2:
                    case DungeonType.NormalDungeon3:
                    case DungeonType.RebirthDungeon:
                    case DungeonType.MagicDungeon:
                    case DungeonType.DragonRaid:
                        {
                            StartCoroutine(ObjectShake(mMonsterTrans, 0.07f));
                            StartCoroutine(DamageEffect(null));
                        }
                        break;
                    default:
                        {
                            for (int world_Monster = 0; world_Monster < 3; world_Monster++)
                            {
                                StartCoroutine(ObjectShake(mSpecialMonsterTrans[world_Monster], 0.07f));
                                StartCoroutine(DamageEffect(mSpecialMonsterSprites[world_Monster]));
                            }
                        }
                        break;
                }
                mDungeonEquipObjects[Index].mTR.Play(false);
                mDungeonEquipObjects[Index].mTR.ResetToBeginning();
                StartCoroutine(DM.ObjectShakes(ShakeObjects, ShakeObjectsBasicPosition, 0.1f, 20));
                DoubleIsLeft = !DoubleIsLeft;
                HitSoundPlay();
                // Critical hits use the critical damage text unless the hit is marked isDouble, in
                // which case they use the same moving number as other double hits.
                if (isDouble == false)
                    DM.mCriticalDamageEffectStoreage.GetStorageObject().DamageEffectPlay(mEffectUIParent, damage, false);
                else
                {
                    DM.mMoveDamageEffectStorage.GetStorageObject().Play(mEffectUIParent, damage.ToString(), "FFFFFF".hexToColor(), DoubleIsLeft);
                }
            }
        }

        // This runs even when nothing was shown, so an off-screen dungeon still takes damage and
        // gains score.
        Damage(damage);

        // The per-slot damage total grows by the final, buffed amount before the ranking refresh.
        mDamageScore[Index] += damage;
        BottomRankingRefresh();
    }

    /// <summary>
    /// Applies a skill hit in the same way as NormalAttack, with these differences: the monster
    /// shakes for 0.1 instead of 0.07, and the screen shakes on every visible hit. It also plays no
    /// hit sound, does not flip DoubleIsLeft and never uses the moving number.
    /// </summary>
    void SpecialAttack(int Index, int damage, bool isCritical, SkillType eSkillType)
    {
        // The same AttUp buff as in NormalAttack, applied on top of the skill multiplier chosen in
        // Attack.
        if (mDungeonType < DungeonType.WorldDungeon)
        {
            if (DM.vBuffData[mDungeonType][BuffType.AttUp].bUseFlag)   
                damage = (int)(damage * DM.BuffActiveAccValue(mDungeonType));
        }
        if (DM.mNowViewDungeon == mDungeonData.mDungeonType && !DM.mTownView)
        {
            if (!isCritical)
            {
                Vector2 EffectPos;

                if (mDungeonType == DungeonType.WorldDungeon)
                {
                    if (mWorldTouchUserIndex == WorldMonsterTouchType.None)
                    {
                        //더블공격일 경우 우측 터치 버튼에서 퍼질것처럼 하기위해 터치 영역의 TouchPos 를 fix 시킴.
                        EffectPos = new Vector2(UnityEngine.Random.Range(WorldTouchPos.x - (WorldTouchRect.width * 0.3f), WorldTouchPos.x + (WorldTouchRect.width * 0.3f)),
                            UnityEngine.Random.Range(WorldTouchPos.y - (WorldTouchRect.height * 0.3f), WorldTouchPos.y + (WorldTouchRect.height * 0.3f)));
                    }
                    else
                    {
                        //플레이어 머리 상단에 생성되도록 일단 고정
                        EffectPos = new Vector2(UnityEngine.Random.Range(WorldTouchPos.x - 50, WorldTouchPos.x + 50), UnityEngine.Random.Range(WorldTouchPos.y, WorldTouchPos.y + 60));
                    }
                }
                else
                    EffectPos = new Vector2(UnityEngine.Random.Range(WorldTouchPos.x - 50, WorldTouchPos.x + 50), UnityEngine.Random.Range(WorldTouchPos.y, WorldTouchPos.y + 60));

                EffectPos.x -= 50;
                int SlashEffectIndex = UnityEngine.Random.Range(0, 4);
                EffectManager.instance.Play((EffectType)SlashEffectIndex, EffectPos, new Vector3(1.5f, 1.5f, 1.5f));

                switch (mDungeonType)
                {
                    case DungeonType.NormalDungeon1:
                    case DungeonType.NormalDungeon2:
                    case DungeonType.NormalDungeon3:
                    case DungeonType.RebirthDungeon:
                    case DungeonType.MagicDungeon:
                    case DungeonType.DragonRaid:
                        {
                            StartCoroutine(ObjectShake(mMonsterTrans, 0.1f));
                            StartCoroutine(DamageEffect(null));
                        }
                        break;
                    default:
                        {
                            for (int world_Monster = 0; world_Monster < 3; world_Monster++)
                            {
                                StartCoroutine(ObjectShake(mSpecialMonsterTrans[world_Monster], 0.1f));
                                StartCoroutine(DamageEffect(mSpecialMonsterSprites[world_Monster]));
                            }
                        }
                        break;
                }
                mDungeonEquipObjects[Index].mTR.Play(false);
                mDungeonEquipObjects[Index].mTR.ResetToBeginning();

                // Non-critical skill hits use the regular damage text. Critical ones use the
                // critical text.
                DM.mDamageEffectStoreage.GetStorageObject().DamageEffectPlay(mEffectUIParent, damage, false);
            }
            else
            {
                Vector2 EffectPos;
                if (mDungeonType == DungeonType.WorldDungeon)
                {
                    if (mWorldTouchUserIndex == WorldMonsterTouchType.None)
                    {
                        //더블공격일 경우 우측 터치 버튼에서 퍼질것처럼 하기위해 터치 영역의 TouchPos 를 fix 시킴.
                        EffectPos = new Vector2(UnityEngine.Random.Range(WorldTouchPos.x - (WorldTouchRect.width * 0.3f), WorldTouchPos.x + (WorldTouchRect.width * 0.3f)),
                            UnityEngine.Random.Range(WorldTouchPos.y - (WorldTouchRect.height * 0.3f), WorldTouchPos.y + (WorldTouchRect.height * 0.3f)));
                    }
                    else
                    {
                        //플레이어 머리 상단에 생성되도록 일단 고정
                        EffectPos = new Vector2(UnityEngine.Random.Range(WorldTouchPos.x - 50, WorldTouchPos.x + 50), UnityEngine.Random.Range(WorldTouchPos.y, WorldTouchPos.y + 100));
                    }
                }
                else
                    EffectPos = new Vector2(UnityEngine.Random.Range(WorldTouchPos.x - 50, WorldTouchPos.x + 50), UnityEngine.Random.Range(WorldTouchPos.y, WorldTouchPos.y + 60));

                EffectPos.x -= 50;
                int SlashEffectIndex = UnityEngine.Random.Range(0, 4);
                EffectManager.instance.Play((EffectType)SlashEffectIndex, EffectPos, new Vector3(1.5f, 1.5f, 1.5f));

                switch (mDungeonType)
                {
                    case DungeonType.NormalDungeon1:
                    case DungeonType.NormalDungeon2:
                    case DungeonType.NormalDungeon3:
                    case DungeonType.RebirthDungeon:
                    case DungeonType.MagicDungeon:
                    case DungeonType.DragonRaid:
                        {
                            StartCoroutine(ObjectShake(mMonsterTrans, 0.1f));
                            StartCoroutine(DamageEffect(null));
                        }
                        break;
                    default:
                        {
                            for (int world_Monster = 0; world_Monster < 3; world_Monster++)
                            {
                                StartCoroutine(ObjectShake(mSpecialMonsterTrans[world_Monster], 0.1f));
                                StartCoroutine(DamageEffect(mSpecialMonsterSprites[world_Monster]));
                            }
                        }
                        break;
                }
                mDungeonEquipObjects[Index].mTR.Play(false);
                mDungeonEquipObjects[Index].mTR.ResetToBeginning();
                DM.mCriticalDamageEffectStoreage.GetStorageObject().DamageEffectPlay(mEffectUIParent, damage, false);
            }

            // This screen shake is longer and larger than NormalAttack's 0.1/20, and it runs for
            // both critical and non-critical skill hits.
            StartCoroutine(DM.ObjectShakes(ShakeObjects, ShakeObjectsBasicPosition, 0.15f, 30));
        }

        // As in NormalAttack, damage and score apply whether or not anything was shown.
        Damage(damage);

        mDamageScore[Index] += damage;
        BottomRankingRefresh();
    }

    /// <summary>
    /// Returns the elemental bonus, in percent, of the weapon in slot WeaponIndex against the
    /// current monster: AttributeAccValues[0], AttributeAccValues[1], or 0 for no match. Fire,
    /// Water, Thunder and Earth form a cycle. Against a Fire monster, for example, a Water weapon
    /// gets entry 0 and an Earth weapon gets entry 1. Dark and Light get entry 0 only against each
    /// other.
    /// </summary>
    public int GetAttributeAccValue(int WeaponIndex)
    {
        switch (mMonsterData.AttributeType)
        {
            case AttributeType.Fire:
                if (mDungeonEquipObjects[WeaponIndex].mUO.stat.mAttributeType == AttributeType.Water)
                    return Common.AttributeAccValues[0];
                else if (mDungeonEquipObjects[WeaponIndex].mUO.stat.mAttributeType == AttributeType.Earth)
                    return Common.AttributeAccValues[1];
                // A weapon of any other attribute against a Fire monster gets no bonus, the same
                // element included.
                return 0;
            case AttributeType.Water:
                if (mDungeonEquipObjects[WeaponIndex].mUO.stat.mAttributeType == AttributeType.Thunder)
                    return Common.AttributeAccValues[0];
                else if (mDungeonEquipObjects[WeaponIndex].mUO.stat.mAttributeType == AttributeType.Fire)
                    return Common.AttributeAccValues[1];
                return 0;
            case AttributeType.Thunder:
                if (mDungeonEquipObjects[WeaponIndex].mUO.stat.mAttributeType == AttributeType.Earth)
                    return Common.AttributeAccValues[0];
                else if (mDungeonEquipObjects[WeaponIndex].mUO.stat.mAttributeType == AttributeType.Water)
                    return Common.AttributeAccValues[1];
                return 0;
            case AttributeType.Earth:
                if (mDungeonEquipObjects[WeaponIndex].mUO.stat.mAttributeType == AttributeType.Fire)
                    return Common.AttributeAccValues[0];
                else if (mDungeonEquipObjects[WeaponIndex].mUO.stat.mAttributeType == AttributeType.Thunder)
                    return Common.AttributeAccValues[1];
                return 0;
            case AttributeType.Dark:
                if (mDungeonEquipObjects[WeaponIndex].mUO.stat.mAttributeType == AttributeType.Light)
                    return Common.AttributeAccValues[0];
                return 0;
            case AttributeType.Light:
                if (mDungeonEquipObjects[WeaponIndex].mUO.stat.mAttributeType == AttributeType.Dark)
                    return Common.AttributeAccValues[0];
                return 0;
            // Monster attributes outside the six elements give no bonus for any weapon.
            default:
                return 0;
        }
    }

	public void SuperAttack(int index)
	{
	}
}
