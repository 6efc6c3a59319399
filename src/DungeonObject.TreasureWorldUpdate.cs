/*
 * Advances a special dungeon by one tick in one of two modes, treasure or world. Each mode is a
 * state machine over mDungeonState, which it shares with the rest of DungeonObject. In Playing,
 * the heroes attack, the monster may heal, and the timers count down. The run ends in Waiting with
 * a SpecialDungeonResultPopup when the run timer or the boss timer runs out. After a kill sets
 * MonsterDeadCeremony, rewards and mission counts are applied once and a timed death animation
 * plays; at 0.95 s the dungeon level rises and either the next monster is loaded or, past the last
 * monster, a success popup opens. Treasure mode also collects gold and stones and seals hero
 * weapons at HP thresholds, while world mode cycles touch targets during boss stages.
 */
using System;
using UnityEngine;

public partial class DungeonObject : MonoBehaviour
{
    // 보물던전 던전 업데이트
    void TreasureDungeonUpdate()
    {
        // The None and Waiting cases do nothing, so once a result popup has set Waiting this
        // dungeon stays idle until other code changes mDungeonState.
        switch ( mDungeonState )
        {
            // 아직 파티가 모험 중이지 않다.
            case HDDefine.DungeonState.None:
                break;

            // 던전 대기상태 - 사용하려면 던전에 들어가서 던전을 설정해야 한다.
            case HDDefine.DungeonState.Waiting:
                break;

            // 몬스터 보상 애니메이션 상태 (문제는 없음)
            case HDDefine.DungeonState.MonsterDeadCeremony:
                // Skills and the death cooldown keep ticking during the ceremony, so buffs and
                // cooldowns do not pause between monsters.
                SkillUpdate();

                CommonNormalMonsterDeadCoolTimePlus();

                DeadWaitTime += mCommonDeltaTime;
                // The run timer keeps draining while the death animation plays, so the ceremony
                // time counts against the run.
                SpecialDungeonEndTime -= mCommonDeltaTime;
                // The label is rewritten only when the truncated second changes. Going from 10.02
                // to 9.98 turns 10 into 9 and sets the text once, not on every frame.
                if ( ( int )SpecialDungeonEndTime != SpecialDungeonEndNowTime )
                {
                    SpecialDungeonEndNowTime = ( int )SpecialDungeonEndTime;
                    DM.GM.DungeonTimeLabel.SetText( SpecialDungeonEndNowTime.ToString() );
                }
                // DeadProcessingFlag limits this block to the first ceremony frame of a kill.
                // Without it, gold, stones and mission counts would be added on every frame until
                // 0.95 s.
                if ( DeadProcessingFlag == false )
                {
                    DeadProcessingFlag = true;

                    // 스킬용 변수
                    float partyExpUp = mSkillBuffPartyExpUp;
                    // Both totals start from the dungeon-wide skill buffs and then grow with each
                    // filled slot below. goldUp feeds the gold formula further down.
                    float goldUp = mSkillBuffGoldUp;

                    // 아직 보물던전에서는 '파티 경험치 증가'에 대한 고려를 하지 않아도 된다.

                    // 영웅들의 패시브 스킬
                    for ( int i = 0; i < mDungeonEquipObjects.Length; i++ )
                    {
                        // A slot counts only when it has a unit object and an mObjectIndex other
                        // than -1. The same test guards every per-slot lookup in the heal code
                        // below.
                        if ( mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1 )
                        {
                            partyExpUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_PartyExpUp].mSingle;
                            goldUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_GoldUp].mSingle;

                            // Active-skill bonuses count only while that slot's skill is in the
                            // Using state at the moment of the kill.
                            if ( mSkillUseState[i] == HDDefine.SkillUseState.Using )
                            {
                                partyExpUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Active_PartyExpUp].mSingle;
                                goldUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Active_GoldUp].mSingle;
                            }
                            // Job ability values for the hero at this deck position are multiplied
                            // by 100 before they are added. Index i links the deck position to the
                            // equipment slot.
                            goldUp += DM.GetJobAbilityValue( DM.vDeckStorage[DM.mDeckType].HeroIndexs[i],
                                HDDefine.HeroJobAbilityType.GoldUp, mDungeonType ) * 100.0f;
                            partyExpUp += ( int )( DM.GetJobAbilityValue( DM.vDeckStorage[DM.mDeckType].HeroIndexs[i],
                                HDDefine.HeroJobAbilityType.PartyExpUp, mDungeonType ) * 100.0f );
                        }
                    }

                    // The damage-per-second and party displays are refreshed once per kill, inside
                    // the one-shot block.
                    DPSRefresh();
                    PartyInfoRefresh();

                    // 몬스터의 경험치, 골드, 다이아 보상 적용
                    if ( mMonsterData.mRewardType == HDDefine.RewardType.Gold )
                    {
                        // Only gold-type monsters pay gold. The base is the monster's reward value
                        // cast to int.
                        int gold = ( int )mMonsterData.mRewardValue;
                        // The floor bonus scales with the dungeon level divided by
                        // GoldLevelPerAcc, times Common.DungeonFloorGold. A zero GoldLevelPerAcc
                        // skips the bonus, which also avoids dividing by zero.
                        if ( mMonsterData.GoldLevelPerAcc != 0 )
                        {
                            goldUp += mDungeonData.sDungeonLevel.Value / mMonsterData.GoldLevelPerAcc * Common.DungeonFloorGold;
                        }
                        // goldUp is in 0.01% units. With a reward of 1000 and goldUp of
                        // 2500, the bonus is 1000 * 0.25 = 250, for 1250 in total. CeilToInt
                        // rounds up, so any positive bonus adds at least 1.
                        gold += Mathf.CeilToInt( gold * 0.0001f * goldUp );

                        // Gold builds up in SpecialDungeonGold over the whole run. This method
                        // does not hand it out per kill.
                        SpecialDungeonGold += gold;
                    }

                    // The int overload of Random.Range excludes its max, so the +1 lets Max be
                    // drawn: Min 0 and Max 2 give 0, 1 or 2 stones. Stones are rolled for every
                    // monster, whatever its reward type.
                    int dia = UnityEngine.Random.Range( mMonsterData.AttributeCount.Min, mMonsterData.AttributeCount.Max + 1 );
                    if ( dia != 0 )
                        SpecialDungeonStone += dia;

                    // 몬스터를 잡았다.
                    if ( mBossStageFlag == false )
                    {
                        // The guide, daily and achievement kill counts rise only for non-boss
                        // monsters. Boss kills are counted separately when the ceremony ends.
                        DM.AddGuideCount( HDDefine.GuideMissionType.MonsterKill, 0 );

                        // 일일임무: 몬스터 킬
                        DM.addDailyMission( HDDefine.DailyMissionType.MonsterKill, 1 );

                        // 업적 달성 ( 몬스터 토벌 )
                        DM.AddAchievementCount( HDDefine.AchievementType.MonsterKill, 1 );

                    }
                }

                // The animation starts at 0.6 s, and DeadRewardFlag keeps it from replaying after
                // it finishes. Each frame moves at most one state, so the four states take at
                // least four frames, however much time has passed.
                if ( DeadRewardFlag == false && DeadWaitTime >= 0.6f )
                {
                    switch ( mMonDeadAniState )
                    {
                        case HDDefine.MonsterDeadAnimationState.None:
                            // Entering DieEffect turns on the death particle and plays it once.
                            mMonDeadAniState = HDDefine.MonsterDeadAnimationState.DieEffect;
                            mDieParticle.gameObject.SetActive( true );
                            mDieParticle.Play();
                            break;
                        case HDDefine.MonsterDeadAnimationState.DieEffect:
                            // debrisProgress reaches 1 at 0.63 s (0.6 + 0.03), which is also when
                            // the fade below begins.
                            float debrisProgress = ( DeadWaitTime - 0.6f ) / 0.03f;
                            if ( debrisProgress >= 1.0f )
                            {
                                mMonDeadAniState = HDDefine.MonsterDeadAnimationState.ItemEffect;
                            }
                            break;
                        case HDDefine.MonsterDeadAnimationState.ItemEffect:
                            // fadeProgress goes from 0 at 0.63 s to 1 at 0.78 s. The sprites are then
                            // forced to exactly 0, so the last step does not leave a small alpha
                            // behind.
                            float fadeProgress = ( DeadWaitTime - 0.63f ) / 0.15f;

                            // All three monster sprites share one alpha. At 0.705 s fadeProgress
                            // is 0.5, so alpha is 0.5.
                            mSpecialMonsterSprites[0].alpha = 1.0f - fadeProgress;
                            mSpecialMonsterSprites[1].alpha = 1.0f - fadeProgress;
                            mSpecialMonsterSprites[2].alpha = 1.0f - fadeProgress;

                            if ( fadeProgress >= 1.0f )
                            {
                                mMonDeadAniState = HDDefine.MonsterDeadAnimationState.Disappear;

                                mSpecialMonsterSprites[0].alpha = 0.0f;
                                mSpecialMonsterSprites[1].alpha = 0.0f;
                                mSpecialMonsterSprites[2].alpha = 0.0f;
                            }
                            break;
                        case HDDefine.MonsterDeadAnimationState.Disappear:
                            // Disappear marks the animation done and returns the state to None, so
                            // the next kill starts again from the first stage.
                            DeadRewardFlag = true;
                            mMonDeadAniState = HDDefine.MonsterDeadAnimationState.None;
                            break;
                    }
                }

                // 보상 획득 끝
                if ( DeadWaitTime >= 0.95f )
                {
                    // At 0.95 s the ceremony ends. Playing is set first, and the completion checks
                    // below may overwrite it with Waiting.
                    mDungeonState = HDDefine.DungeonState.Playing;

                    if ( mBossFailed == false || ( mBossFailed == false && mBossStageFlag == true ) ) // 보스를 잡고 오거나, 보스를 실패해서 오는 경우 이 작업을 하지 않음, 보스에 머무는 시간에서 한번 +1 을 했기 때문
                        mDungeonData.sDungeonLevel.Value++;

                    // 보스를 잡으면
                    if ( mBossStageFlag == true )
                    {
                        // In NormalDungeon3 the boss flag survives a boss kill, so the next
                        // monster stays under the boss timer. Every other dungeon type clears the
                        // flag.
                        if ( mDungeonType != HDDefine.DungeonType.NormalDungeon3 )
                            mBossStageFlag = false;
                        // After a boss, the background goes back to the dungeon's map sprite from
                        // MapManager.
                        BackgroundSpriteObject.sprite2D = MapManager.instance.GetMapSprite( mDungeonType );

                        // Boss kills go to the guide and daily counts only; no achievement is
                        // counted here.
                        DM.AddGuideCount( HDDefine.GuideMissionType.BossMonsterKill, 0 );

                        // 일일임무 : 보스 토벌
                        DM.addDailyMission( HDDefine.DailyMissionType.BossMonsterKill, 1 );
                    }

                    // 보물던전 공략성공
                    if ( mDungeonData.sDungeonLevel.Value > DM.mTreasureDungeonData.GetMonsterCount( (DM.mTreasureSelectFloor - 1) ) )
                    {
                        // 던전 몬스터를 다 처치완료 했으니 정상으로 보물던전을 완료한 상황으로 변경
                        DM.mSpecialDungeonMissionFailed = false;

                        // Success means the level, after this kill's increment, is past the
                        // selected floor's monster count. GetMonsterCount takes
                        // mTreasureSelectFloor - 1, so floors are numbered from 1 and looked up
                        // from 0. Waiting then stops all further updates in this method.
                        mDungeonState = HDDefine.DungeonState.Waiting;      // 보물던전이니까

                        // 보물던전 결과 팝업 생성
                        SpecialDungeonResultPopup popup = DormeBex.PopupManager.instance.CreatePopup<SpecialDungeonResultPopup>( HDDefine.PopupType.SpecialDungeonResultPopup );
                        popup.Setting();
                    }
                    else
                    { // 다음 몬스터로
                        // MonsterChange loads the next monster. The HP-decrease state is then
                        // cleared so the new monster's bar starts without a leftover drain.
                        MonsterChange();

                        bHpDecreasingFlag = false;
                        fHPDecreasingGapPercent = 0.0f;
                        // The shared bar in DM.GM is touched only when this dungeon is the one on
                        // screen, because that bar belongs to whichever dungeon is shown.
                        if ( DM.mNowViewDungeon == mDungeonData.mDungeonType ) // 현재의 던전이라면
                            DM.GM.PublicBackupHpBar.localScale = Vector3.one;           // 하얀 HP 바 스케일도 1로 초기화

                        DungeonEquipInfoRefresh( true, false, false );
                        // DeadWaitTime goes back to 0 so the next ceremony times its 0.6 s and
                        // 0.95 s steps from the new kill.
                        DeadWaitTime = 0;
                    }
                }
                break;

            // 몬스터 맥이는 평범상태
            case HDDefine.DungeonState.Playing:

                // Playing runs in this order: skills tick, seals expire, the heal and shock timers
                // advance, each unsealed hero attacks, and then the boss time, HP thresholds and
                // run time are checked.
                SkillUpdate();

                // Five slots are fixed here. A sealed slot counts its seal time down with Unity's
                // frame delta.
                for ( int i = 0; i < 5; i++ )
                {
                    if ( mWeaponInabilityFlag[i] == true )
                    {
                        mWeaponInabilityTime[i] -= Time.deltaTime;
                        if ( mWeaponInabilityTime[i] <= 0.0f )
                        {
                            // When a seal ends, its overlay is hidden and SkillEffectCheck runs so
                            // the slot's skill effects are checked again.
                            mDungeonEquipObjects[i].InabilityObject.SetActive( false );
                            mWeaponInabilityFlag[i] = false;
                            SkillEffectCheck();
                        }
                    }
                }

                // This is the same once-per-second label refresh as in the ceremony; the zero
                // check for this timer comes last in the case.
                SpecialDungeonEndTime -= mCommonDeltaTime;
                if ( ( int )SpecialDungeonEndTime != SpecialDungeonEndNowTime )
                {
                    SpecialDungeonEndNowTime = ( int )SpecialDungeonEndTime;
                    DM.GM.DungeonTimeLabel.SetText( SpecialDungeonEndNowTime.ToString() );
                }

                // 힐러가 있다면
                if ( isHealer == true )
                {
                    // HealCoolTime grows only during Playing. When it reaches the monster's
                    // HealTime, the monster heals once and the counter resets, so a HealTime of 5
                    // heals every 5 s of Playing time.
                    HealCoolTime += mCommonDeltaTime;

                    if ( mMonsterData.HealTime <= HealCoolTime )
                    {
                        skillValue = mMonsterData.Heal;
                        // The heal reduction starts from the debuff total and adds the passive
                        // heal-down of each filled slot, plus the active one while that slot's
                        // skill is Using.
                        skillValueAcc = mSkillDeBuffMonsterHealDown;
                        for ( int i = 0; i < 5; i++ )
                        {
                            if ( mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1 )
                            {
                                skillValueAcc += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_MonsterHealDown].mSingle;

                                if ( mSkillUseState[i] == HDDefine.SkillUseState.Using )
                                {
                                    skillValueAcc += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Active_MonsterHealDown].mSingle;
                                }
                            }
                        }

                        // The reduction is in 0.01% units. A heal of 1000 with skillValueAcc 3000
                        // loses round(1000 * 0.3) = 300, so the monster heals 700.
                        skillValue -= Mathf.RoundToInt( skillValue * 0.0001f * skillValueAcc ); // 몬스터 회복 감소

                        mMonsterData.HP += skillValue;

                        // 체력회복시 Hp 보다 많아지는 경우 방지
                        if ( mMonsterData.HP >= mMonsterData.MaxHP )
                        {
                            mMonsterData.HP = mMonsterData.MaxHP;
                        }

                        // The timer resets only after a heal, so leftover time past HealTime is
                        // dropped.
                        HealCoolTime = 0.0f;

                        // 힐 이펙트
                        mHealParticle.gameObject.SetActive( true );
                        mHealParticle.Play();
                    }
                }

                // 겨울정령 스킬
                if ( mMonsterShockFlag == true )
                {
                    // The shock counts mMonsterShockTime down and clears the flag at zero,
                    // clamping the time to 0 rather than leaving it negative.
                    mMonsterShockTime -= mCommonDeltaTime;
                    if ( mMonsterShockTime <= 0.0f )
                    {
                        mMonsterShockTime = 0.0f;
                        mMonsterShockFlag = false;
                    }
                }

                for ( int i = 0; i < 5; i++ )               // 5명 파티중
                {
                    // A sealed slot skips its attack entirely until its seal runs out.
                    if ( mWeaponInabilityFlag[i] == false )
                        CommonNormalAttack( i );           // 해당 파티 영웅 공격
                }

                // 보스 몬스터 제한시간 깎기
                if ( mBossStageFlag == true )
                {
                    // The boss limit time drains only while mBossStageFlag is set.
                    mBossMonsterLimitTime -= mCommonDeltaTime;

                    // 시간 초과
                    if ( mBossMonsterLimitTime <= 0.0f )
                    {
                        // 던전 몬스터를 다 처치완료 못했으니 실패한 상황으로 변경
                        DM.mSpecialDungeonMissionFailed = true;

                        mDungeonState = HDDefine.DungeonState.Waiting;      // 보물던전이니까
                        // 보물던전 결과 팝업 생성
                        SpecialDungeonResultPopup popup = DormeBex.PopupManager.instance.CreatePopup<SpecialDungeonResultPopup>( HDDefine.PopupType.SpecialDungeonResultPopup );
                        popup.Setting();

                        // Returning at once keeps the run-time check at the end of this case from
                        // opening a second result popup in the same frame.
                        return;
                    }
                    else
                    {
                        // The slider shows the fraction of boss time left: 15 s of 60 gives 0.25.
                        if ( DM.mNowViewDungeon == mDungeonData.mDungeonType ) // 현재 던전이라면
                            DM.GM.PublicBossTimeSlider.value = ( mBossMonsterLimitTime / mMonsterData.BossMonsterLimitTime );
                    }
                }

                // There are two HP thresholds in Common.TreasureDungeonHPPercent, and each fires
                // once while its mInabilityUsedFlag entry stays set. Index 1 is checked first and
                // the branches exclude each other, so if one frame crosses both, entry 0 fires on
                // a later frame. The float casts keep the ratio from being integer-divided: 300 of
                // 1000 gives 0.3.
                if ( mInabilityUsedFlag[1] == false && ( ( float )mMonsterData.HP / ( float )mMonsterData.MaxHP ) <= Common.TreasureDungeonHPPercent[1] )
                {
                    mInabilityUsedFlag[1] = true;

                    // 사용 가능한 스킬을 보유한 무기가 있는지 파악하여 랜덤으로 무기스킬 비활성화
                    randomList.Clear();

                    // randomList gets every slot with an equipped object, whether or not that slot
                    // is already sealed.
                    for ( int i = 0; i < 5; i++ )
                    {
                        if ( mDungeonEquipObjects[i].mObjectIndex != -1 )
                        {
                            randomList.Add( i );
                        }
                    }

                    // 층에 '스킬 사용가능 개수' 만큼 무기에 대한 스킬봉인 실시
                    for ( int i = 0; i < DM.mTreasureDungeonData.GetMonsterInfo( DM.mTreasureSelectFloor - 1, 0 ).nInability; i++ )
                    {
                        // There are nInability attempts, taken from the floor's first monster
                        // info. Each roll is 0 to 99 and succeeds below
                        // TreasureDungeonMonsterSkillPer, so a value of 30 gives a 30% chance per
                        // attempt.
                        int generateSkillchance = UnityEngine.Random.Range( 0, 100 );

                        // 사용 가능한 몬스터 스킬 확률 보다 낮은 겨우
                        if ( generateSkillchance < Common.TreasureDungeonMonsterSkillPer )
                        {
                            // 해당 무기 효과 일시 정지
                            int index = UnityEngine.Random.Range( 0, randomList.Count );

                            // Several attempts can draw the same slot; a repeat only sets its
                            // timer back to TreasureDungeonSkillTime.
                            mWeaponInabilityFlag[randomList[index]] = true;
                            mWeaponInabilityTime[randomList[index]] = Common.TreasureDungeonSkillTime;

                            mDungeonEquipObjects[randomList[index]].InabilityObject.SetActive( true );
                            // A sealed slot shows its seal overlay and hides its skill-ready
                            // effect.
                            mDungeonEquipObjects[randomList[index]].mSkillUsePossibleEffect.SetActive( false );
                        }
                    }
                }
                else if ( mInabilityUsedFlag[0] == false && ( ( float )mMonsterData.HP / ( float )mMonsterData.MaxHP ) <= Common.TreasureDungeonHPPercent[0] )
                {
                    // Entry 0 repeats the same sealing steps: collect filled slots, then roll
                    // nInability attempts.
                    mInabilityUsedFlag[0] = true;

                    // 사용 가능한 스킬을 보유한 무기가 있는지 파악하여 랜덤으로 무기스킬 비활성화
                    randomList.Clear();
                    // The list is rebuilt here as well, so it reflects the slots at the moment
                    // this threshold fires.
                    for ( int i = 0; i < 5; i++ )
                    {
                        if ( mDungeonEquipObjects[i].mObjectIndex != -1 )
                        {
                            randomList.Add( i );
                        }
                    }

                    // 층에 '스킬 사용가능 개수' 만큼 무기에 대한 스킬봉인 실시
                    for ( int i = 0; i < DM.mTreasureDungeonData.GetMonsterInfo( DM.mTreasureSelectFloor - 1, 0 ).nInability; i++ )
                    {
                        int generateSkillchance = UnityEngine.Random.Range( 0, 100 );

                        // 사용 가능한 몬스터 스킬 확률 보다 낮은 겨우
                        if ( generateSkillchance < Common.TreasureDungeonMonsterSkillPer )
                        {
                            // 해당 무기 효과 일시 정지
                            int index = UnityEngine.Random.Range( 0, randomList.Count );

                            mWeaponInabilityFlag[randomList[index]] = true;
                            mWeaponInabilityTime[randomList[index]] = Common.TreasureDungeonSkillTime;

                            mDungeonEquipObjects[randomList[index]].InabilityObject.SetActive( true );
                            mDungeonEquipObjects[randomList[index]].mSkillUsePossibleEffect.SetActive( false );
                        }
                    }
                }

                // 시간 초과
                if ( SpecialDungeonEndTime <= 0.0f )
                {
                    // 던전 몬스터를 다 처치완료 못했으니 실패한 상황으로 변경
                    DM.mSpecialDungeonMissionFailed = true;

                    // Running out of total time fails the run even outside boss stages. This is
                    // the last step of the case, so no return is needed.
                    mDungeonState = HDDefine.DungeonState.Waiting;      // 보물던전이니까
                    // 보물던전 결과 팝업 생성
                    SpecialDungeonResultPopup popup = DormeBex.PopupManager.instance.CreatePopup<SpecialDungeonResultPopup>( HDDefine.PopupType.SpecialDungeonResultPopup );
                    popup.Setting();
                }
                break;
        }
    }

    // 월드 던전 업데이트
    void WorldDungeonUpdate()
    {
        // This is the same state machine as the treasure update, without gold, stones or weapon
        // seals. Completion is checked against DM.mWorldMonsterData's monster count, with no floor
        // index.
        switch ( mDungeonState )
        {
            // 아직 파티가 모험 중이지 않다.
            case HDDefine.DungeonState.None:
                break;

            // 던전 대기상태 - 사용하려면 던전에 들어가서 던전을 설정해야 한다.
            case HDDefine.DungeonState.Waiting:
                break;

            // 몬스터 보상 애니메이션 상태 (문제는 없음)
            case HDDefine.DungeonState.MonsterDeadCeremony:
                // As in treasure mode, skills, cooldowns and the run timer keep running through
                // the ceremony.
                SkillUpdate();

                CommonNormalMonsterDeadCoolTimePlus();

                DeadWaitTime += mCommonDeltaTime;
                SpecialDungeonEndTime -= mCommonDeltaTime;
                if ( ( int )SpecialDungeonEndTime != SpecialDungeonEndNowTime )
                {
                    SpecialDungeonEndNowTime = ( int )SpecialDungeonEndTime;
                    DM.GM.DungeonTimeLabel.SetText( SpecialDungeonEndNowTime.ToString() );
                }

                // The one-shot block here only refreshes displays and counts the kill; no rewards
                // are added in this mode.
                if ( DeadProcessingFlag == false )
                {
                    DeadProcessingFlag = true;

                    DPSRefresh();
                    PartyInfoRefresh();

                    // 몬스터를 잡았다.
                    if ( mBossStageFlag == false )
                    {
                        DM.AddGuideCount( HDDefine.GuideMissionType.MonsterKill, 0 );

                        // 일일임무: 몬스터 킬
                        DM.addDailyMission( HDDefine.DailyMissionType.MonsterKill, 1 );

                        // 업적 달성 ( 몬스터 토벌 )
                        DM.AddAchievementCount( HDDefine.AchievementType.MonsterKill, 1 );

                    }
                }

                // 월드 보물만 팡팡 터지는 이펙트
                if ( DeadRewardFlag == false && DeadWaitTime >= 0.6f )
                {
                    // The animation uses the same stages and timings as the treasure case:
                    // particle at 0.6 s, fade from 0.63 s to 0.78 s, then done.
                    switch ( mMonDeadAniState )
                    {
                        case HDDefine.MonsterDeadAnimationState.None:
                            mMonDeadAniState = HDDefine.MonsterDeadAnimationState.DieEffect;
                            mDieParticle.gameObject.SetActive( true );
                            mDieParticle.Play();
                            break;
                        case HDDefine.MonsterDeadAnimationState.DieEffect:
                            float debrisProgress = ( DeadWaitTime - 0.6f ) / 0.03f;
                            if ( debrisProgress >= 1.0f )
                            {
                                mMonDeadAniState = HDDefine.MonsterDeadAnimationState.ItemEffect;
                            }
                            break;
                        case HDDefine.MonsterDeadAnimationState.ItemEffect:
                            float fadeProgress = ( DeadWaitTime - 0.63f ) / 0.15f;

                            mSpecialMonsterSprites[0].alpha = 1.0f - fadeProgress;
                            mSpecialMonsterSprites[1].alpha = 1.0f - fadeProgress;
                            mSpecialMonsterSprites[2].alpha = 1.0f - fadeProgress;

                            if ( fadeProgress >= 1.0f )
                            {
                                mMonDeadAniState = HDDefine.MonsterDeadAnimationState.Disappear;

                                mSpecialMonsterSprites[0].alpha = 0.0f;
                                mSpecialMonsterSprites[1].alpha = 0.0f;
                                mSpecialMonsterSprites[2].alpha = 0.0f;
                            }
                            break;
                        case HDDefine.MonsterDeadAnimationState.Disappear:
                            // Resetting to None lets the next kill replay the full sequence.
                            DeadRewardFlag = true;
                            mMonDeadAniState = HDDefine.MonsterDeadAnimationState.None;
                            break;
                    }
                }

                // 보상 획득 끝
                if ( DeadWaitTime >= 0.95f )
                {
                    // At 0.95 s Playing resumes, then the level, boss and completion checks
                    // follow, as in treasure mode.
                    mDungeonState = HDDefine.DungeonState.Playing;

                    if ( mBossFailed == false || ( mBossFailed == false && mBossStageFlag == true ) ) // 보스를 잡고 오거나, 보스를 실패해서 오는 경우 이 작업을 하지 않음, 보스에 머무는 시간에서 한번 +1 을 했기 때문
                        mDungeonData.sDungeonLevel.Value++;

                    // 보스를 잡으면
                    if ( mBossStageFlag == true )
                    {
                        // NormalDungeon3 keeps the boss flag here too, so the boss timer and touch
                        // targets carry on.
                        if ( mDungeonType != HDDefine.DungeonType.NormalDungeon3 )
                            mBossStageFlag = false;
                        BackgroundSpriteObject.sprite2D = MapManager.instance.GetMapSprite( mDungeonType );

                        DM.AddGuideCount( HDDefine.GuideMissionType.BossMonsterKill, 0 );

                        // 일일임무 : 보스 토벌
                        DM.addDailyMission( HDDefine.DailyMissionType.BossMonsterKill, 1 );
                    }

                    // 월드던전 공략성공
                    if ( mDungeonData.sDungeonLevel.Value > DM.mWorldMonsterData.GetMonsterCount() )
                    {
                        // 던전 몬스터를 다 처치완료 했으니 정상으로 월드던전을 완료한 상황으로 변경
                        DM.mSpecialDungeonMissionFailed = false;

                        // Success once the level passes the world monster count; Waiting then
                        // stops this method's updates.
                        mDungeonState = HDDefine.DungeonState.Waiting;      // 월드던전이니까

                        // 월드던전 결과 팝업 생성
                        SpecialDungeonResultPopup popup = DormeBex.PopupManager.instance.CreatePopup<SpecialDungeonResultPopup>( HDDefine.PopupType.SpecialDungeonResultPopup );
                        popup.Setting();
                    }
                    else
                    { // 다음 몬스터로
                        // The next monster loads with a fresh HP bar state, just as in treasure
                        // mode.
                        MonsterChange();

                        bHpDecreasingFlag = false;
                        fHPDecreasingGapPercent = 0.0f;
                        if ( DM.mNowViewDungeon == mDungeonData.mDungeonType ) // 현재의 던전이라면
                            DM.GM.PublicBackupHpBar.localScale = Vector3.one;           // 하얀 HP 바 스케일도 1로 초기화

                        DungeonEquipInfoRefresh( true, false, false );
                        // Resetting DeadWaitTime times the next ceremony from its own kill.
                        DeadWaitTime = 0;
                    }
                }
                break;

            // 몬스터 맥이는 평범상태
            case HDDefine.DungeonState.Playing:
                // World mode has no weapon seals, so nothing is counted down before the timers.
                SkillUpdate();

                SpecialDungeonEndTime -= mCommonDeltaTime;
                if ( ( int )SpecialDungeonEndTime != SpecialDungeonEndNowTime )
                {
                    SpecialDungeonEndNowTime = ( int )SpecialDungeonEndTime;
                    DM.GM.DungeonTimeLabel.SetText( SpecialDungeonEndNowTime.ToString() );
                }

                // 힐러가 있다면
                if ( isHealer == true )
                {
                    // The heal cooldown and heal-down sum work as in treasure mode.
                    HealCoolTime += mCommonDeltaTime;

                    if ( mMonsterData.HealTime <= HealCoolTime )
                    {
                        skillValue = mMonsterData.Heal;
                        skillValueAcc = mSkillDeBuffMonsterHealDown;

                        for ( int i = 0; i < 5; i++ )
                        {
                            if ( mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1 )
                            {
                                skillValueAcc += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_MonsterHealDown].mSingle;

                                if ( mSkillUseState[i] == HDDefine.SkillUseState.Using )
                                {
                                    skillValueAcc += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Active_MonsterHealDown].mSingle;
                                }
                            }
                        }

                        // With a heal of 500 and skillValueAcc 2000, round(500 * 0.2) = 100 is
                        // removed, so the monster heals 400.
                        skillValue -= Mathf.RoundToInt( skillValue * 0.0001f * skillValueAcc ); // 몬스터 회복 감소

                        mMonsterData.HP += skillValue;

                        // 체력회복시 Hp 보다 많아지는 경우 방지
                        if ( mMonsterData.HP >= mMonsterData.MaxHP )
                        {
                            mMonsterData.HP = mMonsterData.MaxHP;
                        }

                        HealCoolTime = 0.0f;

                        // 힐 이펙트
                        mHealParticle.gameObject.SetActive( true );
                        mHealParticle.Play();
                    }
                }

                // 겨울정령 스킬
                if ( mMonsterShockFlag == true )
                {
                    mMonsterShockTime -= mCommonDeltaTime;
                    if ( mMonsterShockTime <= 0.0f )
                    {
                        mMonsterShockTime = 0.0f;
                        mMonsterShockFlag = false;
                    }
                }

                for ( int i = 0; i < 5; i++ )               // 5명 파티중
                {
                    // All five slots attack every frame here, since no slot can be sealed.
                    CommonNormalAttack( i );           // 해당 파티 영웅 공격
                }

                // 보스 몬스터 제한시간 깎기
                if ( mBossStageFlag == true )
                {
                    // The boss timer drains only on boss stages, and the touch targets below run
                    // inside the same block.
                    mBossMonsterLimitTime -= mCommonDeltaTime;

                    // 시간 초과
                    if ( mBossMonsterLimitTime <= 0.0f )
                    {
                        // 던전 몬스터를 다 처치완료 못했으니 실패한 상황으로 변경
                        DM.mSpecialDungeonMissionFailed = true;

                        mDungeonState = HDDefine.DungeonState.Waiting;      // 월드던전이니까
                        // 월드던전 결과 팝업 생성
                        SpecialDungeonResultPopup popup = DormeBex.PopupManager.instance.CreatePopup<SpecialDungeonResultPopup>( HDDefine.PopupType.SpecialDungeonResultPopup );
                        popup.Setting();

                        // Returning here keeps the run-time check below from opening a second
                        // popup in the same frame.
                        return;
                    }
                    else
                    {
                        if ( DM.mNowViewDungeon == mDungeonData.mDungeonType ) // 현재 던전이라면
                            DM.GM.PublicBossTimeSlider.value = ( mBossMonsterLimitTime / mMonsterData.BossMonsterLimitTime );
                    }

                    // 보물 공격 타이머
                    mWorldTouchWaitTime -= mCommonDeltaTime;

                    // The touch timer lives inside the boss block, so treasure targets appear only
                    // during boss stages.
                    if ( mWorldTouchWaitTime <= 0.0f )
                    { // 보물이 나타나는 타이밍
                        // The wait restarts at Common.WorldDungeonTouchRandomTime each time a
                        // target appears.
                        mWorldTouchWaitTime = Common.WorldDungeonTouchRandomTime;

                        // The previous target is kept in mWorldTouchUserIndex, and the roll
                        // repeats until it differs. Range(0, 4) gives 0 to 3, one per touch
                        // sprite, so each new target is one of the other three.
                        mWorldTouchUserIndex = mWorldTouchIndex;

                        while ( mWorldTouchIndex == mWorldTouchUserIndex )// 다른 보물이 나오도록
                        {
                            mWorldTouchIndex = ( HDDefine.WorldMonsterTouchType )UnityEngine.Random.Range( 0, 4 );
                        }

                        for ( int i = 0; i < 4; i++ )
                        {
                            // All four sprites are hidden first, so only the new target is visible
                            // afterwards.
                            WorldTouchSprites[i].gameObject.SetActive( false );
                        }

                        WorldTouchSprites[( int )mWorldTouchIndex].gameObject.SetActive( true );

                        // Only the chosen target's particle is played.
                        WorldTouchParticles[( int )mWorldTouchIndex].Play();

                        // 포지션 리셋
                        WorldTouchPos = Vector2.zero;
                    }
                }

                // 시간 초과
                if ( SpecialDungeonEndTime <= 0.0f )
                {
                    // 던전 몬스터를 다 처치완료 못했으니 실패한 상황으로 변경
                    DM.mSpecialDungeonMissionFailed = true;

                    // Running out of total time fails the world run as well; this is the last step
                    // of the case.
                    mDungeonState = HDDefine.DungeonState.Waiting;      // 월드던전이니까
                    // 월드던전 결과 팝업 생성
                    SpecialDungeonResultPopup popup = DormeBex.PopupManager.instance.CreatePopup<SpecialDungeonResultPopup>( HDDefine.PopupType.SpecialDungeonResultPopup );
                    popup.Setting();
                }
                break;
        }
    }
}
