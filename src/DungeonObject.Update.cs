using System;
using UnityEngine;
using HDDefine;

public partial class DungeonObject : MonoBehaviour
{
    /// <summary>
    /// Gift boxes that a kill scatters; mGiftOrder cycles through them.
    /// </summary>
    public GiftObject[] mGiftObjects;

    // A gold, party exp or game speed buff doubles its value while it runs.
    private const float BuffGoldRate = 2.0f;
    private const float BuffPartyExpRate = 2.0f;
    private const float BuffGameSpeedRate = 2.0f;
    // Each party level needs this much more exp than the one before.
    private const float PartyMaxExpGrowRate = 1.1f;
    // The white HP bar trails the real HP at this fraction of the bar per second.
    private const float HpDecreasingSpeed = 1.0f;

    // Set while a rebirth runs: the dungeon stands still.
    private bool mPauseFlag;
    // mBossFailed of the monster in its death ceremony, noted when it is slain: a boss retry
    // tapped meanwhile changes mBossFailed for the next monster.
    private bool mDeadBossFailed;

    public void DungeonPause(bool pause)
    {
        mPauseFlag = pause;
    }

    void Update()
    {
        // Returning before mCommonDeltaTime is set keeps everything still, buff clocks and the HP
        // trail included.
        if (mPauseFlag)
            return;
        mCommonDeltaTime = Time.deltaTime;
        // Comparisons with GoldDungeon rely on every special dungeon type being declared after the
        // buffed ones. Only those earlier types have buffs.
        if (mDungeonType < DungeonType.GoldDungeon)
        {
            BuffTimeProcess();
            // Checked after BuffTimeProcess, so a speed buff that ran out this frame no longer
            // doubles it. Doubled, a 0.016 s frame plays as 0.032 s.
            if (DM.vBuffData[mDungeonType][BuffType.GameSpeed].bUseFlag)
                mCommonDeltaTime *= BuffGameSpeedRate;
        }

        switch (mDungeonType)
        {
            case DungeonType.NormalDungeon1:
            case DungeonType.NormalDungeon2:
            case DungeonType.NormalDungeon3:
            case DungeonType.RebirthDungeon:
            case DungeonType.MagicDungeon:
                NormalDungeonUpdate();
                break;
            case DungeonType.TreasureDungeon:
                TreasureDungeonUpdate();
                break;
            case DungeonType.WorldDungeon:
                WorldDungeonUpdate();
                break;
            case DungeonType.DragonRaid:
                DragonRaidUpdate();
                break;
            default:
                SpecialDungeonUpdate();
                break;
        }

        HpDecreasingUpdate();
    }

    /// <summary>
    /// Buff time is kept as whole seconds in longTime with the fraction in fTime, the way play
    /// time is kept. A buff ends when its seconds run out.
    /// </summary>
    private void BuffTimeProcess()
    {
        for (int b = 0; b < (int)BuffType.Max; b++)
        {
            HDStruct.BuffData buff = DM.vBuffData[mDungeonType][(BuffType)b];
            if (!buff.bUseFlag)
                continue;
            // Real time, not mCommonDeltaTime, so the game speed buff does not burn buff time
            // twice as fast.
            buff.fTime += Time.deltaTime;
            if (buff.fTime >= 1f)
            {
                // Only whole seconds leave longTime: fTime 1.3 takes 1 second off and keeps 0.3. A
                // 2.5 s frame takes 2 and keeps 0.5.
                buff.longTime -= (long)buff.fTime;
                buff.fTime -= (int)buff.fTime;
            }
            if (buff.longTime <= 0)
            {
                buff.longTime = 0;
                buff.fTime = 0;
                buff.bUseFlag = false;
                // Once the attack buff is gone, the weapon info is refreshed.
                if ((BuffType)b == BuffType.AttUp)
                    DungeonEquipInfoRefresh(false, false, false);
            }
        }
    }

    // 일반 던전 업데이트
    void NormalDungeonUpdate()
    {
        switch (mDungeonState)
        {
            case DungeonState.MonsterDeadCeremony:
                SkillUpdate();
                CommonNormalMonsterDeadCoolTimePlus();
                DeadWaitTime += mCommonDeltaTime;

                // Pays the kill once, on the first ceremony frame.
                if (DeadProcessingFlag == false)
                {
                    DeadProcessingFlag = true;
                    NormalMonsterReward();
                }

                // The death animation moves at most one state per frame. Die effect from 0.6 s,
                // item effect from 0.63 s, then the sprite fades until 0.78 s.
                if (DeadRewardFlag == false && DeadWaitTime >= 0.6f)
                {
                    switch (mMonDeadAniState)
                    {
                        case MonsterDeadAnimationState.None:
                            mMonDeadAniState = MonsterDeadAnimationState.DieEffect;
                            mDieParticle.gameObject.SetActive(true);
                            mDieParticle.Play();
                            break;
                        case MonsterDeadAnimationState.DieEffect:
                            // 0.03 s after the die effect began, i.e. at 0.63 s.
                            if ((DeadWaitTime - 0.6f) / 0.03f >= 1.0f)
                                mMonDeadAniState = MonsterDeadAnimationState.ItemEffect;
                            break;
                        case MonsterDeadAnimationState.ItemEffect:
                            // Over 0.15 s from 0.63 s: at 0.705 s alpha is 0.5.
                            float fadeProgress = (DeadWaitTime - 0.63f) / 0.15f;
                            mMonsterSprite.alpha = 1.0f - fadeProgress;
                            if (fadeProgress >= 1.0f)
                            {
                                mMonDeadAniState = MonsterDeadAnimationState.Disappear;
                                mMonsterSprite.alpha = 0.0f;
                            }
                            break;
                        case MonsterDeadAnimationState.Disappear:
                            DeadRewardFlag = true;
                            mMonDeadAniState = MonsterDeadAnimationState.None;
                            break;
                    }
                }

                // The next monster comes at 0.95 s, whether or not the animation has finished.
                if (DeadWaitTime >= 0.95f)
                {
                    mDungeonState = DungeonState.Playing;

                    // A failed boss leaves the party farming the floor, so the level stays.
                    if (mDeadBossFailed == false)
                        mDungeonData.sDungeonLevel.Value++;

                    if (mDungeonData.sDungeonLevel.Value > mDungeonData.sDungeonBestLevel.Value)
                        mDungeonData.sDungeonBestLevel.Value = mDungeonData.sDungeonLevel.Value;

                    if (mBossStageFlag == true)
                    {
                        // In NormalDungeon3 the boss stage stays on after a boss dies; in the
                        // others it ends and the map background returns.
                        if (mDungeonType != DungeonType.NormalDungeon3)
                            mBossStageFlag = false;
                        BackgroundSpriteObject.sprite2D = MapManager.instance.GetMapSprite(mDungeonType);
                    }

                    MonsterChange();

                    // The new monster's bar starts full instead of trailing down from the dead
                    // one's HP.
                    bHpDecreasingFlag = false;
                    fHPDecreasingGapPercent = 0.0f;
                    if (DM.mNowViewDungeon == mDungeonData.mDungeonType)
                        DM.GM.PublicBackupHpBar.localScale = Vector3.one;

                    DungeonEquipInfoRefresh(true, false, false);
                    DeadWaitTime = 0;
                }
                break;

            case DungeonState.Playing:
                SkillUpdate();
                mGiftWaitTime += mCommonDeltaTime;

                if (isHealer == true)
                {
                    HealCoolTime += mCommonDeltaTime;
                    // Heal time runs on the sped-up clock. Time beyond HealTime is dropped when
                    // the timer resets.
                    if (mMonsterData.HealTime <= HealCoolTime)
                    {
                        skillValue = mMonsterData.Heal;
                        skillValueAcc = mSkillDeBuffMonsterHealDown;
                        for (int i = 0; i < 5; i++)
                        {
                            if (mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1)
                            {
                                skillValueAcc += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_MonsterHealDown].mSingle;
                                if (mSkillUseState[i] == SkillUseState.Using)
                                    skillValueAcc += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_MonsterHealDown].mSingle;
                            }
                        }
                        // Heal reductions are in 0.01% units: Heal 1000 with 2500 in reductions
                        // heals 1000 - 250 = 750. HP is then capped at MaxHP.
                        skillValue -= Mathf.RoundToInt(skillValue * 0.0001f * skillValueAcc);
                        mMonsterData.HP += skillValue;
                        if (mMonsterData.HP >= mMonsterData.MaxHP)
                            mMonsterData.HP = mMonsterData.MaxHP;
                        HealCoolTime = 0.0f;
                        mHealParticle.gameObject.SetActive(true);
                        mHealParticle.Play();
                    }
                }

                if (mMonsterShockFlag == true)
                {
                    mMonsterShockTime -= mCommonDeltaTime;
                    if (mMonsterShockTime <= 0.0f)
                    {
                        mMonsterShockTime = 0.0f;
                        mMonsterShockFlag = false;
                    }
                }

                for (int i = 0; i < 5; i++)
                    CommonNormalAttack(i);

                // 보스 제한시간: on expiry the boss is given up and the retry button is offered.
                if (mBossStageFlag == true && mDungeonState == DungeonState.Playing)
                {
                    // Skipped when an attack in this frame already killed the boss and started the
                    // ceremony.
                    mBossMonsterLimitTime -= mCommonDeltaTime;
                    if (mBossMonsterLimitTime <= 0.0f)
                    {
                        // The floor level does not change. mBossFailed shows the retry button and
                        // keeps the level on the next kill.
                        mBossFailed = true;
                        if (mDungeonType != DungeonType.NormalDungeon3)
                            mBossStageFlag = false;
                        BossEffect.SetActive(false);
                        MonsterChange();
                    }
                    else if (DM.mNowViewDungeon == mDungeonData.mDungeonType)
                    {
                        // The slider fills as time is spent: with a 30 s limit and 12 s left it
                        // reads 0.6.
                        DM.GM.PublicBossTimeSlider.value = 1f - (mBossMonsterLimitTime / mMonsterData.BossMonsterLimitTime);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Pays out one normal-dungeon kill: gold, attribute stones, party exp, the boss drop, gift
    /// boxes and the kill counters.
    /// </summary>
    private void NormalMonsterReward()
    {
        float partyExpUp = mSkillBuffPartyExpUp;
        float goldUp = mSkillBuffGoldUp;
        for (int i = 0; i < mDungeonEquipObjects.Length; i++)
        {
            if (mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1)
            {
                partyExpUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_PartyExpUp].mSingle;
                goldUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_GoldUp].mSingle;
                if (mSkillUseState[i] == SkillUseState.Using)
                {
                    partyExpUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_PartyExpUp].mSingle;
                    goldUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_GoldUp].mSingle;
                }
                // Job abilities are scaled by 100 into the same 0.01% units. The hero index is the
                // slot plus five per dungeon type: slot 2 of type 1 is 7.
                goldUp += DM.GetJobAbilityValue(i + (int)mDungeonType * 5, HeroJobAbilityType.GoldUp, mDungeonType) * 100.0f;
                partyExpUp += (int)(DM.GetJobAbilityValue(i + (int)mDungeonType * 5, HeroJobAbilityType.PartyExpUp, mDungeonType) * 100.0f);
            }
        }

        // 골드: the bonuses are in 0.01% units, as in the special dungeons.
        long gold = mMonsterData.mRewardValue;
        // Each GoldLevelPerAcc floors add DungeonFloorGold: level 50 with 10 adds 5 times it. A
        // zero value adds no floor bonus.
        if (mMonsterData.GoldLevelPerAcc != 0)
            goldUp += mDungeonData.sDungeonLevel.Value / mMonsterData.GoldLevelPerAcc * Common.DungeonFloorGold;
        // Gold 1000 with 2500 in bonuses gives 1000 + 250 = 1250; the gold buff then doubles that
        // to 2500.
        gold += Mathf.CeilToInt(gold * 0.0001f * goldUp);
        if (DM.vBuffData[mDungeonType][BuffType.GoldAcc].bUseFlag)
            gold = (long)(gold * BuffGoldRate);
        DM.addGold(gold);
        PlayItemGetEffect(GiftType.Gold, mMonsterTrans.localPosition, (int)gold, AttributeType.Fire);

        // Unity's integer Random.Range excludes its maximum, hence the +1 to make Max reachable.
        int stone = UnityEngine.Random.Range(mMonsterData.AttributeCount.Min, mMonsterData.AttributeCount.Max + 1);
        if (stone != 0)
        {
            DM.addAttributeGoodsFromField(AttributeGoodsType.Stone, mMonsterData.AttributeType, stone);
            PlayItemGetEffect(GiftType.AttributeStone, mMonsterTrans.localPosition, stone, mMonsterData.AttributeType);
        }

        // 파티 경험치
        int exp = mMonsterData.Exp + Mathf.CeilToInt(mMonsterData.Exp * 0.0001f * partyExpUp);
        // Exp 200 with 1500 in bonuses gives 200 + 30 = 230, or 460 under the exp buff.
        if (DM.vBuffData[mDungeonType][BuffType.PartyExpAcc].bUseFlag)
            exp = (int)(exp * BuffPartyExpRate);
        mDungeonData.mPartyExp += exp;
        bool levelUp = false;
        // One kill can raise several levels. Each level's requirement grows by 10% rounded up:
        // 1000, 1100, 1210.
        while (mDungeonData.mPartyExp >= mDungeonData.mPartyMaxExp)
        {
            mDungeonData.mPartyExp -= mDungeonData.mPartyMaxExp;
            mDungeonData.mPartyLevel.Value++;
            mDungeonData.mPartyMaxExp = Mathf.CeilToInt(mDungeonData.mPartyMaxExp * PartyMaxExpGrowRate);
            levelUp = true;
        }
        if (levelUp)
            DPSRefresh();
        PartyInfoRefresh();

        // Boss kills skip the monster kill counters and count as boss kills, with the boss drop
        // and, on screen, the clear label.
        if (mBossStageFlag == false)
        {
            DM.AddGuideCount(GuideMissionType.MonsterKill, 0);
            DM.addDailyMission(DailyMissionType.MonsterKill, 1);
            DM.AddAchievementCount(AchievementType.MonsterKill, 1);
        }
        else
        {
            DM.BossDropItem(mDungeonType, mDungeonData.sDungeonLevel.Value, mGetItemObject);
            DM.AddGuideCount(GuideMissionType.BossMonsterKill, 0);
            DM.addDailyMission(DailyMissionType.BossMonsterKill, 1);
            if (DM.mNowViewDungeon == mDungeonType)
                DM.GM.StartBossClearLabelEffect();
        }

        // 선물상자: a new batch once the last one has timed out.
        if (mGiftWaitTime >= Common.GiftWaitTime && mGiftObjects.Length > 0)
        {
            // The gift timer runs only while Playing. The length check also keeps the modulo below
            // from dividing by zero.
            mGiftWaitTime = 0f;
            for (int i = 0; i < Common.GiftBoxN; i++)
            {
                GiftObject gift = mGiftObjects[mGiftOrder];
                // The order wraps around, so a batch larger than the pool reuses boxes within the
                // same batch.
                mGiftOrder = (mGiftOrder + 1) % mGiftObjects.Length;
                gift.mParent = this;
                gift.Init(mDungeonData.sDungeonLevel.Value, gold);
            }
        }
    }

    // 황금, 요일 던전 업데이트: the run ends when the floor's monsters are gone or time runs out.
    void SpecialDungeonUpdate()
    {
        switch (mDungeonState)
        {
            case DungeonState.MonsterDeadCeremony:
                SkillUpdate();
                CommonNormalMonsterDeadCoolTimePlus();
                DeadWaitTime += mCommonDeltaTime;
                // The run clock keeps running while a monster dies.
                SpecialDungeonTimeProcess();

                if (DeadProcessingFlag == false)
                {
                    DeadProcessingFlag = true;
                    float goldUp = mSkillBuffGoldUp;
                    for (int i = 0; i < mDungeonEquipObjects.Length; i++)
                    {
                        if (mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1)
                        {
                            goldUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_GoldUp].mSingle;
                            if (mSkillUseState[i] == SkillUseState.Using)
                                goldUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_GoldUp].mSingle;
                            // Here the job ability is looked up by the deck's hero, not by slot as
                            // in the normal dungeons.
                            goldUp += DM.GetJobAbilityValue(DM.vDeckStorage[DM.mDeckType].HeroIndexs[i], HeroJobAbilityType.GoldUp, mDungeonType) * 100.0f;
                        }
                    }
                    DPSRefresh();

                    // Gold and stones are summed into the run totals instead of being paid out,
                    // and no gold buff applies.
                    if (mMonsterData.mRewardType == RewardType.Gold)
                    {
                        int gold = (int)mMonsterData.mRewardValue;
                        if (mMonsterData.GoldLevelPerAcc != 0)
                            goldUp += mDungeonData.sDungeonLevel.Value / mMonsterData.GoldLevelPerAcc * Common.DungeonFloorGold;
                        gold += Mathf.CeilToInt(gold * 0.0001f * goldUp);
                        SpecialDungeonGold += gold;
                    }
                    int stone = UnityEngine.Random.Range(mMonsterData.AttributeCount.Min, mMonsterData.AttributeCount.Max + 1);
                    if (stone != 0)
                        SpecialDungeonStone += stone;

                    // A boss kill is counted only when its ceremony ends.
                    if (mBossStageFlag == false)
                    {
                        DM.AddGuideCount(GuideMissionType.MonsterKill, 0);
                        DM.addDailyMission(DailyMissionType.MonsterKill, 1);
                        DM.AddAchievementCount(AchievementType.MonsterKill, 1);
                    }
                }

                if (DeadRewardFlag == false && DeadWaitTime >= 0.6f)
                {
                    // The three sprites fade from 0.6 s to 0.8 s.
                    float fadeProgress = (DeadWaitTime - 0.6f) / 0.2f;
                    for (int i = 0; i < 3; i++)
                        mSpecialMonsterSprites[i].alpha = Mathf.Clamp01(1.0f - fadeProgress);
                    if (fadeProgress >= 1.0f)
                        DeadRewardFlag = true;
                }

                if (DeadWaitTime >= 0.95f)
                {
                    mDungeonState = DungeonState.Playing;
                    mDungeonData.sDungeonLevel.Value++;
                    if (mBossStageFlag == true)
                    {
                        mBossStageFlag = false;
                        DM.AddGuideCount(GuideMissionType.BossMonsterKill, 0);
                        DM.addDailyMission(DailyMissionType.BossMonsterKill, 1);
                    }

                    // Levels start at 1, so with 10 monsters the 10th kill makes the level 11 and
                    // the run is won.
                    if (mDungeonData.sDungeonLevel.Value > SpecialDungeonMonsterCount())
                    {
                        DM.mSpecialDungeonMissionFailed = false;
                        SpecialDungeonEnd();
                    }
                    else
                    {
                        MonsterChange();
                        bHpDecreasingFlag = false;
                        fHPDecreasingGapPercent = 0.0f;
                        if (DM.mNowViewDungeon == mDungeonData.mDungeonType)
                            DM.GM.PublicBackupHpBar.localScale = Vector3.one;
                        DungeonEquipInfoRefresh(true, false, false);
                        DeadWaitTime = 0;
                    }
                }
                break;

            case DungeonState.Playing:
                SkillUpdate();
                SpecialDungeonTimeProcess();
                for (int i = 0; i < 5; i++)
                {
                    if (mWeaponInabilityFlag[i] == false)
                        CommonNormalAttack(i);
                }
                if (mBossStageFlag == true && mDungeonState == DungeonState.Playing)
                {
                    mBossMonsterLimitTime -= mCommonDeltaTime;
                    if (mBossMonsterLimitTime <= 0.0f)
                    {
                        DM.mSpecialDungeonMissionFailed = true;
                        SpecialDungeonEnd();
                        // Returns so the end-time check below cannot end the run a second time.
                        return;
                    }
                    if (DM.mNowViewDungeon == mDungeonData.mDungeonType)
                        DM.GM.PublicBossTimeSlider.value = mBossMonsterLimitTime / mMonsterData.BossMonsterLimitTime;
                }
                if (SpecialDungeonEndTime <= 0.0f)
                {
                    DM.mSpecialDungeonMissionFailed = true;
                    SpecialDungeonEnd();
                }
                break;
        }
    }

    private int SpecialDungeonMonsterCount()
    {
        if (mDungeonType == DungeonType.GoldDungeon)
            return DM.mDungeonMonsterData.GetCount(mDungeonType);
        // The selected floor counts from 1, the weekly data from 0.
        return DM.mWeeklyDungeonData.GetMonsterCount(mDungeonType, DM.mWeeklySelectFloor - 1);
    }

    private void SpecialDungeonTimeProcess()
    {
        SpecialDungeonEndTime -= mCommonDeltaTime;
        // The label changes only when the whole second changes: 29.99 and 29.01 both show 29.
        if ((int)SpecialDungeonEndTime != SpecialDungeonEndNowTime)
        {
            SpecialDungeonEndNowTime = (int)SpecialDungeonEndTime;
            DM.GM.DungeonTimeLabel.SetText(SpecialDungeonEndNowTime.ToString());
        }
    }

    private void SpecialDungeonEnd()
    {
        // Waiting leaves the switch in SpecialDungeonUpdate with nothing to do, so the run stops.
        // The daily mission counts won and failed runs alike.
        mDungeonState = DungeonState.Waiting;
        DM.addDailyMission(DailyMissionType.SpecialDungeon, 1);
        SpecialDungeonResultPopup popup = DormeBex.PopupManager.instance.CreatePopup<SpecialDungeonResultPopup>(PopupType.SpecialDungeonResultPopup);
        popup.Setting();
    }

    /// <summary>
    /// Starts a run of a special dungeon on this shared object: level 1, a full clock, no
    /// rewards yet and the first monster.
    /// </summary>
    public void EnterSpecialDungeon(DungeonType type)
    {
        mDungeonType = type;
        mDungeonData = DM.vDungeonDataList[type];
        mDungeonData.sDungeonLevel.Value = 1;
        // The run fights with the weapons of the deck picked in SelectDeckPopup.
        for (int i = 0; i < 5; i++)
            mDungeonData.mUseEquipIndex[i] = DM.vDeckStorage[DM.mDeckType].ItemIndexs[i];

        SpecialDungeonEndTime = Common.SpecialDungeonEndTime;
        SpecialDungeonEndNowTime = (int)SpecialDungeonEndTime;
        SpecialDungeonGold = 0;
        SpecialDungeonStone = 0;
        DM.mSpecialDungeonMissionFailed = false;

        mBossStageFlag = false;
        mBossFailed = false;
        DeadWaitTime = 0;
        DeadProcessingFlag = false;
        DeadRewardFlag = false;
        mMonDeadAniState = MonsterDeadAnimationState.None;
        mTotalDamage = 0;
        mWorldTouchUserIndex = WorldMonsterTouchType.None;
        for (int i = 0; i < 5; i++)
        {
            mDamageScore[i] = 0;
            mWeaponInabilityFlag[i] = false;
            mWeaponInabilityTime[i] = 0;
            mDungeonEquipObjects[i].InabilityObject.SetActive(false);
        }
        for (int i = 0; i < mInabilityUsedFlag.Length; i++)
            mInabilityUsedFlag[i] = false;

        mLockSprite.SetActive(false);
        // The dragon raid shows one monster sprite, the other special dungeons three.
        mMonsterSprite.gameObject.SetActive(type == DungeonType.DragonRaid);
        for (int i = 0; i < 3; i++)
            mSpecialMonsterSprites[i].gameObject.SetActive(type != DungeonType.DragonRaid);
        BackgroundSpriteObject.sprite2D = MapManager.instance.GetMapSprite(mDungeonType);
        DM.GM.DungeonTimeLabel.SetText(SpecialDungeonEndNowTime.ToString());

        // Comes after the level, flags and weapons are reset, so the first monster and the
        // equipment info use the new run. The UI is refreshed last, once the state is Playing.
        MonsterChange();
        DungeonEquipInfoRefresh(false, true, true);
        mDungeonState = DungeonState.Playing;
        CommonUIRefresh();
    }

    public bool isSpecialDungeon()
    {
        // Matches UseSkill: from SpecialDungeon1 on, weapons use no durability.
        return mDungeonType >= DungeonType.GoldDungeon;
    }

    public void PlayItemGetEffect(GiftType gType, Vector3 position, int count, AttributeType aType)
    {
        if (DM.mNowViewDungeon != mDungeonType || mItemGetEffects.Length == 0)
            return;
        mItemGetEffects[mItemGetEffectOrder].PlayEffect(gType, position, count, aType);
        mItemGetEffectOrder = (mItemGetEffectOrder + 1) % mItemGetEffects.Length;
    }

    /// <summary>
    /// While the monster is dead the attack timers keep filling, up to a full swing, so the party
    /// strikes as soon as the next monster shows.
    /// </summary>
    private void CommonNormalMonsterDeadCoolTimePlus()
    {
        for (int i = 0; i < 5; i++)
        {
            if (mDungeonData.mUseEquipIndex[i] != -1 && mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1)
            {
                // Capped at one full swing, so the wait gives no more than one ready attack.
                AttackCoolTime[i] = Mathf.Min(AttackCoolTime[i] + mCommonDeltaTime, AttackSpeedTime[i]);
                mDungeonEquipObjects[i].AttackCoolTimeSlider.value = AttackCoolTime[i] / AttackSpeedTime[i];
            }
        }
    }

    /// <summary>
    /// Each slot's skill goes Waiting (cooling down) → Ready → Use (a tap, or the auto skill
    /// buff) → Using for its retain time → Waiting again.
    /// </summary>
    private void SkillUpdate()
    {
        // The auto skill buff exists only in the buffed dungeons.
        bool autoSkill = mDungeonType < DungeonType.GoldDungeon && DM.vBuffData[mDungeonType][BuffType.AutoSkill].bUseFlag;
        for (int i = 0; i < 5; i++)
        {
            DungeonEquipObject equip = mDungeonEquipObjects[i];
            if (equip.mUO == null || equip.mObjectIndex == -1 || equip.mUO.vSkill.Count == 0)
                continue;
            // Only the weapon's first skill is run.
            HDStruct.SkillInfo info = equip.mUO.vSkill[0].mSkillInfo;

            switch (mSkillUseState[i])
            {
                // With 5000 in reductions the countdown runs 1.5 times as fast: a 30 s cooldown
                // ends after 20 s.
                case SkillUseState.Waiting:
                    // Cooldown reductions are in 0.01% units and speed the countdown.
                    SkillCoolTime[i] -= mCommonDeltaTime * (1f + (mSkillCooltimeDown + mSkillCooltimeSpeedDown) * 0.0001f);
                    equip.mSkillSlider.value = info.mCoolTime > 0 ? 1f - SkillCoolTime[i] / info.mCoolTime : 1f;
                    if (SkillCoolTime[i] <= 0f)
                    {
                        mSkillUseState[i] = SkillUseState.Ready;
                        equip.mUO.mActiveSkillUseState = SkillUseState.Ready;
                        equip.mSkillSlider.value = 1f;
                        SkillEffectCheck();
                    }
                    break;
                case SkillUseState.Ready:
                    if (equip.mUO.mActiveSkillUseState == SkillUseState.Use || autoSkill)
                    {
                        UseSkill(i);
                        // When UseSkill does not move the slot to Use, a tapped request is turned
                        // back to Ready instead of being retried every frame.
                        if (mSkillUseState[i] != SkillUseState.Use)
                            equip.mUO.mActiveSkillUseState = SkillUseState.Ready;
                    }
                    break;
                // Use lasts one frame; the retain time starts here.
                case SkillUseState.Use:
                    mSkillUseState[i] = SkillUseState.Using;
                    equip.mUO.mActiveSkillUseState = SkillUseState.Using;
                    SkillRetainTime[i] = info.mRetainTime;
                    SkillUsingSprites[i].fillAmount = 1f;
                    SkillAbilityPercentRefresh();
                    DPSRefresh();
                    equip.startSkillEffect(info.mSkillType);
                    if (DM.mNowViewDungeon == mDungeonType && !DM.mTownView)
                        DM.GM.UseSkillEffect(equip.mUO.SpriteName, info.mName);
                    switch (info.mSkillType)
                    {
                        case SkillType.Active_MonsterAttSpecial1_1:
                        case SkillType.Active_MonsterAttSpecial1_2:
                        case SkillType.Active_MonsterAttSpecial1_3:
                        case SkillType.Active_MonsterAttSpecial2_1:
                        case SkillType.Active_MonsterAttSpecial2_2:
                        case SkillType.Active_MonsterAttSpecial2_3:
                        case SkillType.Active_MonsterAttSpecial3_1:
                        case SkillType.Active_MonsterAttSpecial3_2:
                        case SkillType.Active_MonsterAttSpecial3_3:
                            // Strikes once as the skill starts, only at a living monster.
                            // Random.Range(0, 100) gives 0 to 99, so a CriticalPercent of 30 crits
                            // 30% of the time.
                            if (mDungeonState == DungeonState.Playing)
                                Attack(i, CriticalPercent[i] > UnityEngine.Random.Range(0, 100), info.mSkillType);
                            break;
                    }
                    SkillEffectCheck();
                    break;
                case SkillUseState.Using:
                    SkillRetainTime[i] -= mCommonDeltaTime;
                    SkillUsingSprites[i].fillAmount = info.mRetainTime > 0 ? Mathf.Max(0f, SkillRetainTime[i] / info.mRetainTime) : 0f;
                    if (SkillRetainTime[i] <= 0f)
                    {
                        UseWeaponSkillReset(i);
                        equip.mUO.mActiveSkillUseState = SkillUseState.Waiting;
                        equip.mSkillSlider.value = 0f;
                        SkillUsingSprites[i].fillAmount = 0f;
                        SkillAbilityPercentRefresh();
                        DPSRefresh();
                        SkillEffectCheck();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Shows the skill-ready effect on each Ready, unsealed weapon of the dungeon on screen.
    /// </summary>
    public void SkillEffectCheck()
    {
        bool view = DM.mNowViewDungeon == mDungeonType && !DM.mTownView && !DM.mWorldMapView;
        for (int i = 0; i < 5; i++)
        {
            bool ready = mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1
                && mSkillUseState[i] == SkillUseState.Ready && !mWeaponInabilityFlag[i];
            mDungeonEquipObjects[i].mSkillUsePossibleEffect.SetActive(view && ready);
        }
        // Remembers whether the effects may be showing, so SkillEffectOff does no work when none
        // are.
        mSkillEffectFlag = view;
    }

    public void SkillEffectOff()
    {
        if (!mSkillEffectFlag)
            return;
        for (int i = 0; i < 5; i++)
            mDungeonEquipObjects[i].mSkillUsePossibleEffect.SetActive(false);
        mSkillEffectFlag = false;
    }

    /// <summary>
    /// Starts the white HP bar's trail from the HP before the hit.
    /// </summary>
    private void HpDecreasing(long prevHp, int damage)
    {
        if (DM.mNowViewDungeon != mDungeonData.mDungeonType || mMonsterData.MaxHP <= 0)
            return;
        // Only the first hit of a chain sets the start; later hits leave the trail where it is.
        // Max HP 1000 and 800 HP before the hit start it at 0.8.
        if (bHpDecreasingFlag == false)
            fHPDecreasingGapPercent = (float)prevHp / mMonsterData.MaxHP;
        bHpDecreasingFlag = true;
    }

    private void HpDecreasingUpdate()
    {
        if (!bHpDecreasingFlag || mMonsterData.MaxHP <= 0)
            return;
        float target = (float)mMonsterData.HP / mMonsterData.MaxHP;
        // The trail never drops below the real HP: from 0.8 to 0.5 it takes 0.3 s on real time,
        // whatever the game speed.
        fHPDecreasingGapPercent = Mathf.Max(target, fHPDecreasingGapPercent - HpDecreasingSpeed * Time.deltaTime);
        if (DM.mNowViewDungeon == mDungeonData.mDungeonType)
            DM.GM.PublicBackupHpBar.localScale = new Vector3(fHPDecreasingGapPercent, 1f, 1f);
        if (fHPDecreasingGapPercent <= target)
            bHpDecreasingFlag = false;
    }

    /// <summary>
    /// Party level, exp and its slider of this dungeon.
    /// </summary>
    private void PartyInfoRefresh()
    {
        mDungeonPartyLevelLabel.ForceText(string.Format(Common.numberFormat, mDungeonData.mPartyLevel.Value));
        mDungeonPartyExpLabel.ForceText(string.Format("{0} / {1}", string.Format(Common.numberFormat, mDungeonData.mPartyExp), string.Format(Common.numberFormat, mDungeonData.mPartyMaxExp)));
        mDungeonPartyExpSlider.value = mDungeonData.mPartyMaxExp > 0 ? (float)mDungeonData.mPartyExp / mDungeonData.mPartyMaxExp : 0f;
    }

    /// <summary>
    /// The rank is shown from the server's answer; an unranked dungeon (0 or less) hides it. A
    /// better rank than before shows green.
    /// </summary>
    public void RankingRefresh(int prevRanking, int nowRanking)
    {
        RankingBackgroundObject.SetActive(nowRanking > 0);
        if (nowRanking <= 0)
        {
            RankingCountLabel.ForceText("-");
            return;
        }
        RankingCountLabel.ForceText(string.Format(Common.numberFormat, nowRanking));
        RankingCountLabel.SetForceColor(prevRanking > 0 && nowRanking < prevRanking ? Color.green : Color.white);
    }

    /// <summary>
    /// Shows how many automatic repairs are left for this dungeon's weapons.
    /// </summary>
    public void RepairRefresh()
    {
        RepairObject.SetActive(DM.InfiniteAutoRepairFlag || DM.sAutoRepairTicket.Value > 0);
        RepairLabel.ForceText(DM.InfiniteAutoRepairFlag ? "MAX" : string.Format(Common.numberFormat, DM.sAutoRepairTicket.Value));
    }

    /// <summary>
    /// Refreshes the shared UI that shows this dungeon: stage, HP, boss state, DPS, party and the
    /// buff times. Only the dungeon on screen writes to it.
    /// </summary>
    public void CommonUIRefresh()
    {
        // The party labels belong to this dungeon, so they are refreshed even when it is off
        // screen.
        PartyInfoRefresh();
        if (DM.mNowViewDungeon != mDungeonType)
            return;

        // Only the first six dungeon types show a stage; the last floor shows MAX.
        bool max = (int)mDungeonType < 6 && mDungeonData.sDungeonLevel.Value == DM.mDungeonMonsterData.GetCount(mDungeonType);
        DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText(mBossStageFlag ? "Common_BossText" : "Common_Stage"));
        if ((int)mDungeonType < 6)
            DM.GM.StageLabel.text = max ? "MAX" : mDungeonData.sDungeonLevel.Value.ToString();

        DM.GM.PublicHPSlider.value = mMonsterData.MaxHP > 0 ? (float)mMonsterData.HP / mMonsterData.MaxHP : 0f;
        DM.GM.HpLabel.text = string.Format("{0:#,##0} HP", mMonsterData.HP);

        DM.GM.PublicBossReTryButtonObject.SetActive(mBossFailed && mDungeonType < DungeonType.GoldDungeon);
        DM.GM.PublicBossTimeSlider.gameObject.SetActive(mBossStageFlag);
        BossEffect.SetActive(mBossStageFlag);
        DM.GM.mBottomDPSLabel.text = string.Format(Common.numberFormat, mLongDPS);

        RepairRefresh();
        if (mDungeonType >= DungeonType.GoldDungeon)
            return;
        // Both arrays bound the loop, and labels may be fewer than buff objects.
        for (int b = 0; b < BuffObjects.Length && b < (int)BuffType.Max; b++)
        {
            HDStruct.BuffData buff = DM.vBuffData[mDungeonType][(BuffType)b];
            BuffObjects[b].SetActive(buff.bUseFlag);
            if (b >= BuffTimeLabels.Length)
                continue;
            if (!buff.bUseFlag)
                continue;
            TimeSpan span = TimeSpan.FromSeconds(buff.longTime);
            // 3725 s shows as 1 h 2 min 5 s; under an hour only minutes and seconds.
            if ((int)span.TotalHours != 0)
                BuffTimeLabels[b].ForceText(string.Format(Common.HourTimeFormat, (int)span.TotalHours, span.Minutes, span.Seconds));
            else
                BuffTimeLabels[b].ForceText(string.Format(Common.TimeFormat, span.Minutes, span.Seconds));
        }
    }
}
