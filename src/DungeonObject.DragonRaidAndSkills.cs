/*
 * Runs the per-frame state machine of a dragon raid dungeon, plus the skill totals its attacks
 * read. In Playing, weapon slots that are not disabled charge and fire attacks, and the monster
 * may heal. Two countdowns, the raid timer and a boss limit, end the run with a failure popup, and
 * a skill can disable random slots for a while. In MonsterDeadCeremony, a timed particle, fade and
 * reward sequence driven by DeadWaitTime plays, then the level advances and the result popup
 * opens. SkillAbilityPercentRefresh rebuilds the buff and debuff fields from scratch out of each
 * equipped slot's skill values.
 */
using System.Linq;
using UnityEngine;
using HDStruct;
using HDModel;
using DormeBex;
using HDDefine;

public partial class DungeonObject : MonoBehaviour
{
	/// <summary>
	/// Called once per frame. Only MonsterDeadCeremony and Playing do work, and both end paths
	/// leave the dungeon in Waiting behind a result popup.
	/// </summary>
	void DragonRaidUpdate()
	{
		switch (mDungeonState)
		{
			case DungeonState.None:
				break;
			case DungeonState.Waiting:
				break;
			case DungeonState.MonsterDeadCeremony:
				{
					// Skill processing is skipped for the whole ceremony when today's dragon skill
					// for the current difficulty is ImpossibleSkill.
					if (DM.mTodayDragonSkillType[(int)DM.mDifficultyType] != DragonSkillType.ImpossibleSkill)
						SkillUpdate();

					CommonNormalMonsterDeadCoolTimePlus();

					// DeadWaitTime is the clock for every timed step of the ceremony below, while
					// the raid timer keeps running during it.
					DeadWaitTime += mCommonDeltaTime;
					SpecialDungeonEndTime -= mCommonDeltaTime;

					// The label is rewritten only when the whole-second part changes, so 12.9 down
					// to 12.0 all show 12 with one text update. The cast truncates toward zero, so
					// -0.5 also shows 0.
					if ((int)SpecialDungeonEndTime != SpecialDungeonEndNowTime)
					{
						SpecialDungeonEndNowTime = (int)SpecialDungeonEndTime;

						DM.GM.DungeonTimeLabel.SetText(SpecialDungeonEndNowTime.ToString());
					}

					// The flag makes this block run once per ceremony rather than every frame
					// until it is cleared again.
					if (DeadProcessingFlag == false)
					{
						DeadProcessingFlag = true;

						float SkillAdd = mSkillBuffPartyExpUp;
						float SkillGold = mSkillBuffGoldUp;

						for (int i = 0; i < mDungeonEquipObjects.Length; i++)
						{
							if (mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1)
							{
								SkillAdd += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_PartyExpUp].mSingle;
								SkillGold += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_GoldUp].mSingle;

								if (mSkillUseState[i] == SkillUseState.Using)
								{
									SkillAdd += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_PartyExpUp].mSingle;
									SkillGold += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_GoldUp].mSingle;
								}

								{
									SkillGold += DM.GetJobAbilityValue(DM.vDeckStorage[DM.mDeckType].HeroIndexs[i], HeroJobAbilityType.GoldUp, mDungeonType) * 100;
									SkillAdd += (int)(DM.GetJobAbilityValue(DM.vDeckStorage[DM.mDeckType].HeroIndexs[i], HeroJobAbilityType.PartyExpUp, mDungeonType) * 100);
								}
							}
						}

						// DPS and party panels are refreshed once per kill, not once per frame.
						DPSRefresh();
						PartyInfoRefresh();

						// Normal kill counters are skipped on boss stages; boss kills are counted
						// separately when the ceremony ends.
						if (!mBossStageFlag)
						{
							DM.AddGuideCount(GuideMissionType.MonsterKill);
							DM.addDailyMission(DailyMissionType.MonsterKill);
							DM.AddAchievementCount(AchievementType.MonsterKill, 1);
						}
					}

					// Each frame advances at most one animation state, starting once 0.6 seconds
					// have passed since the kill.
					if (DeadRewardFlag == false && DeadWaitTime >= 0.6f)
					{
						switch (mMonDeadAniState)
						{
							case MonsterDeadAnimationState.None:
								// 몬스터 죽을 때 파편 효과입니다.
								mMonDeadAniState = MonsterDeadAnimationState.DieEffect;
								{
									mDieParticle.gameObject.SetActive(true);
									mDieParticle.Play();
								}
								break;
							case MonsterDeadAnimationState.DieEffect:
								// Debris runs for 0.03 seconds. For example, at DeadWaitTime 0.615
								// the progress is 0.5, and from 0.63 the fade step takes over.
								float debrisProgress = (DeadWaitTime - 0.6f) / 0.03f;

								if (debrisProgress >= 1f)
									mMonDeadAniState = MonsterDeadAnimationState.ItemEffect;
								break;
							case MonsterDeadAnimationState.ItemEffect:
								// The sprite fades over 0.15 seconds, from 0.63 to 0.78. For
								// example, at DeadWaitTime 0.705, fadeProgress is 0.5 and alpha is 0.5.
								float fadeProgress = (DeadWaitTime - 0.63f) / 0.15f;

								mMonsterSprite.alpha = 1f - fadeProgress;

								if (fadeProgress >= 1f)
								{
									mMonDeadAniState = MonsterDeadAnimationState.Disappear;
									// Alpha is forced to exactly 0, because fadeProgress usually
									// overshoots 1 on the last frame and would make alpha
									// negative.
									mMonsterSprite.alpha = 0f;
								}
								break;
							// Reaching this state ends the sequence. DeadRewardFlag stops the
							// switch from running again during this ceremony.
							case MonsterDeadAnimationState.Disappear:
								DeadRewardFlag = true;
								mMonDeadAniState = MonsterDeadAnimationState.None;
								break;
						}
					}

					// The ceremony lasts 0.95 seconds in all, which leaves time after the fade
					// finishes at 0.78.
					if (DeadWaitTime >= 0.95f)
					{
						mDungeonState = DungeonState.Playing;
						// 스페셜 던전 결과창 팝업 띄움

						// 드래곤 레이드는 모든 몬스터 격파하면 승리
						// 그냥 다음몬스터인셈
						if (!mBossFailed || !mBossFailed && mBossStageFlag)
							mDungeonData.sDungeonLevel.Value++;

						// Leaving a boss stage restores the dungeon's normal map sprite and counts
						// the boss kill.
						if (mBossStageFlag)
						{
							mBossStageFlag = false;

							BackgroundSpriteObject.sprite2D = MapManager.instance.GetMapSprite(mDungeonType);
							DM.AddGuideCount(GuideMissionType.BossMonsterKill);
							DM.addDailyMission(DailyMissionType.BossMonsterKill);
						}

						// Clearing the failure flag before Setting lets the popup show the result
						// as a success, unlike the two timeout paths below that set it to true.
						DM.mSpecialDungeonMissionFailed = false;
						mDungeonState = DungeonState.Waiting;
						SpecialDungeonResultPopup popup = PopupManager.instance.CreatePopup<SpecialDungeonResultPopup>(HDDefine.PopupType.SpecialDungeonResultPopup);
						popup.Setting();
					}
				}
				break;
			case DungeonState.Playing:
				{
					if (DM.mTodayDragonSkillType[(int)DM.mDifficultyType] != DragonSkillType.ImpossibleSkill)
						SkillUpdate();

					// Counts down each disabled slot. On expiry the slot's marker is hidden, the
					// flag is cleared and SkillEffectCheck runs so the slot's skill effects are
					// rechecked.
					for (int j = 0; j < 5; j++)
					{
						if(mWeaponInabilityFlag[j])
						{
							mWeaponInabilityTime[j] -= Time.deltaTime;
							if(mWeaponInabilityTime[j] <= 0f)
							{
								mDungeonEquipObjects[j].InabilityObject.SetActive(false);
								mWeaponInabilityFlag[j] = false;
								SkillEffectCheck();
							}
						}
					}

					SpecialDungeonEndTime -= mCommonDeltaTime;

					if ((int)SpecialDungeonEndTime != SpecialDungeonEndNowTime)
					{
						SpecialDungeonEndNowTime = (int)SpecialDungeonEndTime;

						DM.GM.DungeonTimeLabel.SetText(SpecialDungeonEndNowTime.ToString());
					}

					if (isHealer)
					{
						HealCoolTime += mCommonDeltaTime;

						// Heals once every HealTime seconds. The cooldown is reset to 0 after each
						// heal, so any overshoot past HealTime is dropped.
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
									{
										skillValueAcc += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_MonsterHealDown].mSingle;
									}
								}
							}

							// The reduction accumulator is scaled so that 10000 means 100%. For
							// example, Heal 1000 with skillValueAcc 2500 gives 1000 * 0.0001 *
							// 2500 = 250, so the monster heals 750.
							skillValue -= Mathf.RoundToInt((skillValue * 0.0001f) * skillValueAcc);

							mMonsterData.HP += skillValue;

							// HP is clamped so a heal never lifts it above MaxHP.
							if (mMonsterData.HP >= mMonsterData.MaxHP)
							{
								mMonsterData.HP = mMonsterData.MaxHP;
							}

							HealCoolTime = 0f;

							mHealParticle.gameObject.SetActive(true);
							mHealParticle.Play();
						}
					}

					// 몬스터 충격 처리
					if (mMonsterShockFlag)
					{
						// The shock lasts until its timer runs out, and the timer is pinned at 0
						// so it never goes negative.
						mMonsterShockTime -= mCommonDeltaTime;

						if (mMonsterShockTime <= 0f)
						{
							mMonsterShockTime = 0f;
							mMonsterShockFlag = false;
						}
					}

					Vector2 changeSize = mMonsterTrans.localScale;

					// Only the height bobs over time. The width keeps whatever localScale already
					// had, and the offset is the repeating value times 0.08 added to
					// DefaultSize.y.
					changeSize.y = DefaultSize.y + HDUtil.RepeatValueCurrentTimeBase(Time.time * 0.5f) * 0.08f;

					mMonsterTrans.localScale = changeSize;

					// Disabled slots skip attacking entirely, so their cooldown does not advance
					// while disabled.
					for (int i = 0; i < 5; i++)
					{
						if(mWeaponInabilityFlag[i])
						{
							continue;
						}
						CommonNormalAttack(i);
					}

					// Outside a boss stage the ratio stays 1, so a disable threshold below 1 can
					// only be reached on a boss stage.
					float bossTimeRatio = 1f;

					if (mBossStageFlag)
					{
						mBossMonsterLimitTime -= mCommonDeltaTime;

						// Running out of boss time fails the run at once. The return skips the
						// disable skill and the raid timer check for this frame.
						if (mBossMonsterLimitTime <= 0f)
						{
							DM.mSpecialDungeonMissionFailed = true;
							mDungeonState = DungeonState.Waiting;

							// 스페셜 던전 중단 패배
							SpecialDungeonResultPopup popup = PopupManager.instance.CreatePopup<SpecialDungeonResultPopup>(HDDefine.PopupType.SpecialDungeonResultPopup);
							popup.Setting();
							return;
						}
						else
						{
							// The shared slider is written only while this dungeon is on screen.
							// The disable thresholds below read this dungeon's own ratio.
							bossTimeRatio = mBossMonsterLimitTime / mMonsterData.BossMonsterLimitTime;
							if(DM.mNowViewDungeon == mDungeonData.mDungeonType)
								DM.GM.PublicBossTimeSlider.value = bossTimeRatio;
						}
					}

					if (DM.mTodayDragonSkillType[(int)DM.mDifficultyType] == DragonSkillType.ImpossibleAttack)
					{
						// The threshold at index 1 is tested first, and the else-if lets at most
						// one threshold fire per frame. If the ratio is already below both, index
						// 1 fires this frame and index 0 the next, and each fires at most once per
						// flag reset.
						if(!mInabilityUsedFlag[1] && bossTimeRatio <= Common.DragonRaidTimePercent[1])
						{
							mInabilityUsedFlag[1] = true;

							// The candidates are the slots with an object index set. They are
							// rebuilt each time so the pick reflects the current equipment.
							randomList.Clear();

							for (int i = 0; i < 5; i++)
							{
								if (mDungeonEquipObjects[i].mObjectIndex != -1)
								{
									randomList.Add(i);
								}
							}

							// Each of the DragonRaidInabilityCount tries succeeds with a
							// DragonRaidMonsterSkillPer percent chance, because the roll runs 0 to
							// 99. The same slot can be picked more than once, which only restarts
							// its timer.
							for (int i = 0; i < Common.DragonRaidInabilityCount; i++)
							{
								int random = Random.Range(0, 100);

								if (random < Common.DragonRaidMonsterSkillPer)
								{
									int random_weapon = Random.Range(0, randomList.Count);

									mWeaponInabilityFlag[randomList[random_weapon]] = true;
									mWeaponInabilityTime[randomList[random_weapon]] = Common.DragonRaidSkillTime;
									mDungeonEquipObjects[randomList[random_weapon]].InabilityObject.SetActive(true);
									// The skill-ready effect is hidden so a disabled slot does not
									// look usable.
									mDungeonEquipObjects[randomList[random_weapon]].mSkillUsePossibleEffect.SetActive(false);
								}
							}
						}
						else if(!mInabilityUsedFlag[0] && bossTimeRatio <= Common.DragonRaidTimePercent[0])
						{
							mInabilityUsedFlag[0] = true;

							randomList.Clear();

							for (int i = 0; i < 5; i++)
							{
								if (mDungeonEquipObjects[i].mObjectIndex != -1)
								{
									randomList.Add(i);
								}
							}

							for (int i = 0; i < Common.DragonRaidInabilityCount; i++)
							{
								int random = Random.Range(0, 100);

								if (random < Common.DragonRaidMonsterSkillPer)
								{
									int random_weapon = Random.Range(0, randomList.Count);

									mWeaponInabilityFlag[randomList[random_weapon]] = true;
									mWeaponInabilityTime[randomList[random_weapon]] = Common.DragonRaidSkillTime;
									mDungeonEquipObjects[randomList[random_weapon]].InabilityObject.SetActive(true);
									mDungeonEquipObjects[randomList[random_weapon]].mSkillUsePossibleEffect.SetActive(false);
								}
							}
						}
					}

					// 드래곤 레이드는 끝나면 맵이 사라지는게 아니라
					// 그냥 보상주고 끄ㅓ나는거임
					if (SpecialDungeonEndTime <= 0f)
					{
						DM.mSpecialDungeonMissionFailed = true;
						mDungeonState = DungeonState.Waiting;

						// 스페셜 던전 중단 패배
						SpecialDungeonResultPopup popup = PopupManager.instance.CreatePopup<SpecialDungeonResultPopup>(HDDefine.PopupType.SpecialDungeonResultPopup);
						popup.Setting();
					}
				}

				break;
		}
	}

	#region Skill_Logic
	/// <summary>
	/// Each call resets every total before summing again, because the loop adds with +=. Without
	/// the reset, repeated refreshes would stack the same bonuses.
	/// </summary>
	public void SkillAbilityPercentRefresh()
	{
		mSkillBuffAttUp = 0;
		mSkillBuffAttMaxUp = 0;
		mSkillBuffAttSpeedUp = 0;
		mSkillBuffCriticalPerUp = 0;
		mSkillBuffCriticalUp = 0;
		mSkillBuffExpUp = 0;
		mSkillBuffPartyExpUp = 0;
		mSkillBuffGoldUp = 0;

		for (int i = 0; i < mSkillBuffAttributeAttUp.Length; i++)
			mSkillBuffAttributeAttUp[i] = 0;

		mSkillDoubleAttack = 0f;
		mSkillTripleAttack = 0f;
		mSkillBossAttDmgUp = 0f;
		mSkillNormalMonAttDmgUp = 0f;

		mSkillDeBuffMonsterDefDown = 0f;
		mSkillDeBuffMonsterDexDown = 0f;
		mSkillDeBuffMonsterHealDown = 0f;

		mSkillCooltimeDown = 0f;
		mSkillCooltimeSpeedDown = 0f;

		// Slots that are empty or have no object are skipped. Passive values from equipped slots
		// always count, and active values count only while that slot's skill is Using.
		for (int i = 0; i < 5; i++)
		{
			if (mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1)
			{
				if(mSkillUseState[i] == SkillUseState.Using)
				{
					mSkillBuffAttUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_AttUp].mMulti;
					mSkillBuffAttMaxUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_AttMaxUp].mMulti;
					mSkillBuffAttSpeedUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_AttSpeedUp].mMulti;
					mSkillBuffCriticalPerUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_CriticalPerUp].mMulti;
					mSkillBuffCriticalUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_CriticalUp].mMulti;
					mSkillBuffExpUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_ExpUp].mMulti;
					mSkillBuffPartyExpUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_PartyExpUp].mMulti;
					mSkillBuffGoldUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_GoldUp].mMulti;

					for (int j = 0; j < mSkillBuffAttributeAttUp.Length; j++)
					{
						// The attribute entries are reached as an offset from the fire entry. This
						// relies on the attribute skill types being consecutive and in the same
						// order as mSkillBuffAttributeAttUp.
						mSkillBuffAttributeAttUp[j] += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_AttributeFireAttUp + j].mMulti;
					}

					// The active cooldown value goes into mSkillCooltimeSpeedDown, while the
					// passive one goes into mSkillCooltimeDown.
					mSkillCooltimeSpeedDown += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_CooltimeDown].mMulti;
					mSkillDoubleAttack += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_DoubleAttack].mMulti;
					mSkillTripleAttack += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_TripleAttack].mMulti;
					mSkillBossAttDmgUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_BossMonAttDamageUp].mMulti;
					mSkillNormalMonAttDmgUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_NormalMonAttDamageUp].mMulti;

					mSkillDeBuffMonsterDefDown += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_MonsterDefDown].mMulti;
					mSkillDeBuffMonsterDexDown += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_MonsterDexDown].mMulti;
					mSkillDeBuffMonsterHealDown += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Active_MonsterHealDown].mMulti;
				}

				mSkillBuffAttUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_AttUp].mMulti;
				mSkillBuffAttMaxUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_AttMaxUp].mMulti;
				mSkillBuffAttSpeedUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_AttSpeedUp].mMulti;
				mSkillBuffCriticalPerUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_CriticalPerUp].mMulti;
				mSkillBuffCriticalUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_CriticalUp].mMulti;
				mSkillBuffExpUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_ExpUp].mMulti;
				mSkillBuffPartyExpUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_PartyExpUp].mMulti;
				mSkillBuffGoldUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_GoldUp].mMulti;

				for(int j = 0; j < mSkillBuffAttributeAttUp.Length; j++)
				{
					mSkillBuffAttributeAttUp[j] += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_AttributeFireAttUp + j].mMulti;
				}

				mSkillCooltimeDown += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_CooltimeDown].mMulti;
				mSkillDoubleAttack += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_DoubleAttack].mMulti;
				mSkillTripleAttack += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_TripleAttack].mMulti;
				mSkillBossAttDmgUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_BossMonAttDamageUp].mMulti;
				mSkillNormalMonAttDmgUp += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_NormalMonAttDamageUp].mMulti;

				mSkillDeBuffMonsterDefDown += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_MonsterDefDown].mMulti;
				mSkillDeBuffMonsterDexDown += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_MonsterDexDown].mMulti;
				mSkillDeBuffMonsterHealDown += mDungeonEquipObjects[i].mUO.vSkillAbilityValue[SkillType.Passive_MonsterHealDown].mMulti;
			}
		}
	}
	#endregion

	/// <summary>
	/// Charges one slot's attack cooldown by the frame time and fires when it reaches
	/// AttackSpeedTime, unless a special attack is pending for that slot.
	/// </summary>
	private void CommonNormalAttack(int i)
	{
		// 장착되어있는 무기가 있는데, 무기가 장착되어 있을 경우
		if ((mDungeonData.mUseEquipIndex[i] != -1 && mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1 && mDungeonEquipObjects[i].mUO.stat.sDurability.Value > 0) ||
			(mDungeonData.mUseEquipIndex[i] != -1 && mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1 && (int)mDungeonData.mDungeonType >= (int)HDDefine.DungeonType.GoldDungeon))
		{
			AttackCoolTime[i] += mCommonDeltaTime;
			mDungeonEquipObjects[i].AttackCoolTimeSlider.value = AttackCoolTime[i] / AttackSpeedTime[i];

			if (AttackCoolTime[i] >= AttackSpeedTime[i] && !SpecialAttackFlag[i])
			{
				// The cooldown restarts from 0 rather than carrying the overshoot, so a slow frame
				// never yields two attacks at once.
				AttackCoolTime[i] = 0f;
				mDungeonEquipObjects[i].AttackCoolTimeSlider.value = 0f;

				// A critical hit happens when CriticalPercent is greater than a roll from 0 to 99.
				// A value of 100 or more always crits, and 0 never does.
				Attack(i, (CriticalPercent[i] > UnityEngine.Random.Range(0, 100)), SkillType.None);
			}
		}
		// 장착한 무기가 이미 부셔진 무기일 경우
		else if (mDungeonData.mUseEquipIndex[i] != -1 && mDungeonEquipObjects[i].mUO != null && mDungeonEquipObjects[i].mObjectIndex != -1 && mDungeonEquipObjects[i].mUO.stat.sDurability.Value <= 0)
		{
			AttackCoolTime[i] += mCommonDeltaTime;

			if (AttackCoolTime[i] >= AttackSpeedTime[i] && !SpecialAttackFlag[i])
			{
				AttackCoolTime[i] = 0f;
				mDungeonEquipObjects[i].AttackCoolTimeSlider.value = 0f;

				if (mDungeonType < HDDefine.DungeonType.GoldDungeon)
				{
					// The hero list holds five entries per dungeon type. For example, dungeon type
					// 2 and slot 3 read index 13. An attack value of 0 is replaced by 1 so the hit
					// is never zero.
					NormalAttack(i, DM.vHeroList[i + ((int)mDungeonType * 5)].nAttackValue == 0 ? 1 : DM.vHeroList[i + ((int)mDungeonType * 5)].nAttackValue);
				}
				else
				{
					NormalAttack(i, 0);
				}
			}
		}
	}
}
