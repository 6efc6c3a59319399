/*
 * Applies hits to this dungeon's monster, plays the hit flash and shake, and rebuilds the
 * equipment slots, hero portraits and per-slot combat stats. A skill-slot click starts the shake
 * and tint coroutines and then calls Damage right away. Damage lowers HP, enters
 * MonsterDeadCeremony at zero, and updates the shared HP bar only while this dungeon is the one on
 * screen. DungeonEquipInfoRefresh unlocks and fills the five slots; unless only durability
 * changed, it then calls SkillAbilityPercentRefresh and DPSRefresh, which write AttackSpeedTime,
 * CriticalPercent, CriticalValue and mLongDPS. Dungeon types ordered before GoldDungeon use five
 * heroes per dungeon at index type*5+slot, while later types use the current deck's hero indexes.
 */
using System.Collections;
using UnityEngine;

public partial class DungeonObject : MonoBehaviour
{
    /// <summary>
    /// Applies one hit and adds it to mTotalDamage. HP is a long that can go below zero after the
    /// subtraction, so the death branch clamps it back to 0.
    /// </summary>
    private void Damage(int damage)
    {
        // HpDecreasing is given the HP from before this hit, so it has to run before the
        // subtraction below.
        HpDecreasing(this.mMonsterData.HP, damage);
        this.mMonsterData.HP -= damage;
        this.mTotalDamage += damage;
        // Example: HP 50 hit for 80 becomes -30, is clamped to 0, and the monster enters the death
        // ceremony. A hit for 30 instead leaves 20 and takes the else branch.
        if (this.mMonsterData.HP <= 0L)
        {
            this.mMonsterData.HP = 0L;
            // Entering the death state clears both dead flags and backupDisplayGold. It also
            // copies mBossFailed into mDeadBossFailed, so the value at the moment of death is kept
            // even if mBossFailed is changed later.
            this.mDungeonState = HDDefine.DungeonState.MonsterDeadCeremony;
            this.DeadProcessingFlag = false;
            this.DeadRewardFlag = false;
            this.mDeadBossFailed = this.mBossFailed;
            this.backupDisplayGold = 0;
            // 던전오브젝트가 보고있는 던전이랑 데미지 들어온 던전이랑 같으면 체력바 채우기
            if (this.DM.mNowViewDungeon == this.mDungeonData.mDungeonType)
            {
                // The bar and label are set straight to the empty state rather than computing
                // HP/MaxHP, which is already 0 here.
                this.DM.GM.PublicHPSlider.value = 0.0f;
                this.DM.GM.HpLabel.text = "0 HP";
            }
        }
        else
        {
            if (this.DM.mNowViewDungeon == this.mDungeonData.mDungeonType)
            {
                // Both operands are cast to float, because integer division would give 0 for any
                // HP below MaxHP. For example, HP 2500 of MaxHP 10000 gives 0.25 and the label
                // "2,500 HP". The view check keeps dungeons running in the background from
                // overwriting the bar of the one being viewed.
                this.DM.GM.PublicHPSlider.value = (float)this.mMonsterData.HP / (float)this.mMonsterData.MaxHP;
                this.DM.GM.HpLabel.text = string.Format("{0:#,##0} HP", this.mMonsterData.HP);
            }
        }
    }

    private void LateUpdate()
    {
    }

    public void DungeonAdd()
    {
        // Passes the request on to GM.ClickAddCheck only while the dungeon count is below
        // Common.DungeonCreateMaxValue. With a maximum of 3 and 3 dungeons already, the click does
        // nothing.
        if (Common.DungeonCreateMaxValue > DataManager.instance.mDungeonCount)
        {
            DataManager.instance.GM.ClickAddCheck();
        }
    }

    public void MonsterChange()
    {
        // Picks the monster-spawning routine for this dungeon's type. The three normal dungeons,
        // Rebirth and Magic share one routine, and the six elemental dungeons plus NoneDungeon
        // share the weekly one. Gold, Treasure, World and DragonRaid each have their own, and a
        // type not listed does nothing.
        switch (this.mDungeonType)
        {
            case HDDefine.DungeonType.NormalDungeon1:
            case HDDefine.DungeonType.NormalDungeon2:
            case HDDefine.DungeonType.NormalDungeon3:
            case HDDefine.DungeonType.RebirthDungeon:
            case HDDefine.DungeonType.MagicDungeon:
                this.NormalMonsterChange();
                break;
            case HDDefine.DungeonType.GoldDungeon:
                this.GoldMonsterChange();
                break;
            case HDDefine.DungeonType.FireDungeon:
            case HDDefine.DungeonType.WaterDungeon:
            case HDDefine.DungeonType.ThunderDungeon:
            case HDDefine.DungeonType.EarthDungeon:
            case HDDefine.DungeonType.DarkDungeon:
            case HDDefine.DungeonType.LightDungeon:
            case HDDefine.DungeonType.NoneDungeon:
                this.WeeklyMonsterChange();
                break;
            case HDDefine.DungeonType.TreasureDungeon:
                this.TreasureMonsterChange();
                break;
            case HDDefine.DungeonType.WorldDungeon:
                this.WorldMonsterChange();
                break;
            case HDDefine.DungeonType.DragonRaid:
                this.DragonRaidMonsterChange();
                break;
        }
    }

    public void ClickBossChallengeButton()
    {
        // Toggles the boss retry state and respawns through MonsterChange in both branches. The
        // flag is written first, so MonsterChange runs with the new value. When leaving the failed
        // state, the retry button label is set back to the localized "Common_Challenge" text.
        if (this.mBossFailed)
        {
            this.mBossFailed = false;
            this.DM.GM.BossReTryButtonLabel.text = HDTextLanguage.TextManager.instance.GetText("Common_Challenge");
            this.MonsterChange();
        }
        else
        {
            this.mBossFailed = true;
            this.MonsterChange();
        }
    }

    /// <summary>
    /// Tints mMonsterSprite with a short hit flash in two timed phases and always ends on plain
    /// white. Time advances by mCommonDeltaTime each frame, so each loop finishes only once that
    /// accumulated value reaches its limit.
    /// </summary>
    private IEnumerator DamageEffect(UISprite monsterSprite = null)
    {
        switch (this.mDungeonType)
        {
            case HDDefine.DungeonType.NormalDungeon1:
            case HDDefine.DungeonType.NormalDungeon2:
            case HDDefine.DungeonType.NormalDungeon3:
            case HDDefine.DungeonType.RebirthDungeon:
            case HDDefine.DungeonType.MagicDungeon:
            case HDDefine.DungeonType.DragonRaid:
                {
                    var effectTime = 0.0f;
                    var LimitTime = 0.09f;
                    var Percent = 0.0f;
                    var Green = 100f / 255f;
                    // First phase, 0.09 s: green fades from 1 to 100/255 and blue from 1 to 0,
                    // moving white toward orange. At Percent 0.5, green is 1 - (155/255)*0.5,
                    // about 0.70, and blue is 0.5.
                    while (effectTime < LimitTime)
                    {
                        effectTime += this.mCommonDeltaTime;
                        Percent = effectTime / LimitTime;

                        // The last frame can push effectTime past the limit; clamping keeps the
                        // color from overshooting the target.
                        if (Percent >= 1.0f) Percent = 1.0f;

                        this.mMonsterSprite.color = new Color(1.0f, 1f - (1f - Green) * Percent, 1f - 1 * Percent);

                        yield return null;
                    }

                    // The second phase starts from the exact orange endpoint.
                    this.mMonsterSprite.color = new Color(1, Green, 0.0f);

                    effectTime = 0.0f;
                    LimitTime = 0.04f;
                    // Second phase, 0.04 s: green rises from 100/255 back to 1 and blue from 0 to
                    // 1. The color returns to white faster than it left.
                    while (effectTime < LimitTime)
                    {
                        effectTime += this.mCommonDeltaTime;
                        Percent = effectTime / LimitTime;

                        if (Percent >= 1.0f) Percent = 1.0f;

                        this.mMonsterSprite.color = new Color(1.0f, Green + (1f - Green) * Percent, 1f * Percent);

                        yield return null;
                    }
                    break;
                }
            // Uses the same two-phase timing and colors, also applied to mMonsterSprite.
            default:
                {
                    var effectTime = 0.0f;
                    var LimitTime = 0.09f;
                    var Percent = 0.0f;
                    var Green = 100f / 255f;
                    while (effectTime < LimitTime)
                    {
                        effectTime += this.mCommonDeltaTime;
                        Percent = effectTime / LimitTime;

                        if (Percent >= 1.0f) Percent = 1.0f;

                        this.mMonsterSprite.color = new Color(1.0f, 1f - (1f - Green) * Percent, 1f - 1 * Percent);

                        yield return null;
                    }

                    this.mMonsterSprite.color = new Color(1, Green, 0.0f);

                    effectTime = 0.0f;
                    LimitTime = 0.04f;
                    while (effectTime < LimitTime)
                    {
                        effectTime += this.mCommonDeltaTime;
                        Percent = effectTime / LimitTime;

                        if (Percent >= 1.0f) Percent = 1.0f;

                        this.mMonsterSprite.color = new Color(1.0f, Green + (1f - Green) * Percent, 1f * Percent);

                        yield return null;
                    }
                    break;
                }
        }
        // Both branches end here with the sprite reset to untinted white.
        this.mMonsterSprite.color = new Color(1.0f, 1.0f, 1.0f);
    }


    /// <summary>
    /// Tilts a transform by a random angle between -12 and 12 degrees and grows it. Over a second
    /// period of EndTime it rotates back to 0 and shrinks back, so one shake lasts about twice
    /// EndTime (0.2 s for the 0.1 that ClickSkillSlot1 passes).
    /// </summary>
    private IEnumerator ObjectShake(Transform trans, float EndTime)
    {
        switch (this.mDungeonType)
        {
            case HDDefine.DungeonType.NormalDungeon1:
            case HDDefine.DungeonType.NormalDungeon2:
            case HDDefine.DungeonType.NormalDungeon3:
            case HDDefine.DungeonType.RebirthDungeon:
            case HDDefine.DungeonType.MagicDungeon:
            case HDDefine.DungeonType.DragonRaid:
                {
                    var ShakeTime = 0.0f;
                    // This branch drives mMonsterTrans and DefaultSize. RealSizePercent is clamped
                    // to 1 on the field itself, so the clamp persists. The growth is 0.2 times
                    // that value; for example, 0.5 adds 0.1 to x and y.
                    if (this.RealSizePercent > 1.0f) this.RealSizePercent = 1.0f;
                    var SizeUp = new Vector2(0.2f * this.RealSizePercent, 0.2f * this.RealSizePercent);
                    var percent = 0.0f;
                    var degree = UnityEngine.Random.Range(-12f, 12f);

                    while (EndTime > ShakeTime)
                    {
                        percent = (ShakeTime / EndTime);
                        // The full tilt is applied from the first frame, while the scale grows
                        // linearly with percent, which stays below 1 inside the loop.
                        this.mMonsterTrans.localRotation = Quaternion.Euler(0, 0, degree);

                        this.mMonsterTrans.localScale = new Vector3(
                            this.DefaultSize.x + percent * SizeUp.x,
                            this.DefaultSize.y + percent * SizeUp.y, 1);

                        ShakeTime += this.mCommonDeltaTime;
                        yield return null;
                    }

                    // The end scale and angle are set after the loop, because its last frame used
                    // a percent below 1.
                    this.mMonsterTrans.localScale = new Vector3(
                        DefaultSize.x + SizeUp.x,
                        DefaultSize.y + SizeUp.y, 1);
                    this.mMonsterTrans.localRotation = Quaternion.Euler(0, 0, degree);

                    percent = 0.0f;
                    ShakeTime = 0.0f;

                    while (EndTime > ShakeTime)
                    {
                        percent = (ShakeTime / EndTime);

                        // The tilt shrinks linearly: at percent 0.5 a 10-degree tilt is at 5
                        // degrees, and the scale has lost half of SizeUp.
                        var localAddDegree = (percent) * (degree);

                        this.mMonsterTrans.localRotation = Quaternion.Euler(0, 0, degree - localAddDegree);

                        this.mMonsterTrans.localScale = new Vector3(
                            this.DefaultSize.x + SizeUp.x - percent * SizeUp.x,
                            this.DefaultSize.y + SizeUp.y - percent * SizeUp.y,
                            1);

                        ShakeTime += this.mCommonDeltaTime;
                        yield return null;
                    }

                    this.mMonsterTrans.localScale = new Vector3(
                        this.DefaultSize.x,
                        this.DefaultSize.y, 1);
                    this.mMonsterTrans.localRotation = Quaternion.Euler(0, 0, 0);
                    // Ends here so the reset after the switch, which uses
                    // SpecialMonsterDefaultSize, is not applied to the normal monster.
                    yield break;
                }
            default:
                {
                    // Other types drive the given trans with SpecialMonsterDefaultSize and
                    // SpecialMonsterRealSizePercent, which is clamped to 1 the same way. One
                    // coroutine runs per special monster.
                    var ShakeTime = 0.0f;
                    if (this.SpecialMonsterRealSizePercent > 1.0f) this.SpecialMonsterRealSizePercent = 1.0f;
                    Vector2 SizeUp = new Vector2(0.2f * this.SpecialMonsterRealSizePercent, 0.2f * this.SpecialMonsterRealSizePercent);
                    var percent = 0.0f;
                    var degree = UnityEngine.Random.Range(-12f, 12f);

                    while (EndTime > ShakeTime)
                    {
                        percent = (ShakeTime / EndTime);
                        trans.localRotation = Quaternion.Euler(0, 0, degree);

                        trans.localScale = new Vector3(
                            this.SpecialMonsterDefaultSize.x + percent * SizeUp.x,
                            this.SpecialMonsterDefaultSize.y + percent * SizeUp.y, 1);

                        ShakeTime += this.mCommonDeltaTime;
                        yield return null;
                    }

                    trans.localScale = new Vector3(
                        this.SpecialMonsterDefaultSize.x + SizeUp.x,
                        this.SpecialMonsterDefaultSize.y + SizeUp.y, 1);
                    trans.localRotation = Quaternion.Euler(0, 0, degree);

                    percent = 0.0f;
                    ShakeTime = 0.0f;

                    while (EndTime > ShakeTime)
                    {
                        percent = (ShakeTime / EndTime);

                        var localAddDegree = (percent) * (degree);

                        trans.localRotation = Quaternion.Euler(0, 0, degree - localAddDegree);

                        trans.localScale = new Vector3(
                            this.SpecialMonsterDefaultSize.x + SizeUp.x - percent * SizeUp.x,
                            this.SpecialMonsterDefaultSize.y + SizeUp.y - percent * SizeUp.y,
                            1);

                        ShakeTime += this.mCommonDeltaTime;
                        yield return null;
                    }
                    // Leaves the switch to reach the reset below, which returns trans to its
                    // default size and zero rotation.
                    break;
                }
        }

        trans.localScale = new Vector3(
            this.SpecialMonsterDefaultSize.x,
            this.SpecialMonsterDefaultSize.y, 1);
        trans.localRotation = Quaternion.Euler(0, 0, 0);
    }

    public void ClickSkillSlot1()
    {
        // Plays the slot's particle, starts the hit animations and deals damage in the same frame,
        // so HP drops before the animations have advanced.
        this.mSkillParticle1.Play();

        switch (this.mDungeonType)
        {
            case HDDefine.DungeonType.NormalDungeon1:
            case HDDefine.DungeonType.NormalDungeon2:
            case HDDefine.DungeonType.NormalDungeon3:
            case HDDefine.DungeonType.RebirthDungeon:
            case HDDefine.DungeonType.MagicDungeon:
            case HDDefine.DungeonType.DragonRaid:
                this.StartCoroutine(this.ObjectShake(this.mMonsterTrans, 0.1f));
                this.StartCoroutine(this.DamageEffect(null));
                break;
            default:
                // Non-normal types show three special monsters, each with its own shake and flash.
                // This reads indexes 0 to 2 of mSpecialMonsterTrans and mSpecialMonsterSprites, so
                // both need at least three entries.
                for (int i = 0; i < 3; i++)
                {
                    this.StartCoroutine(this.ObjectShake(this.mSpecialMonsterTrans[i], 0.1f));
                    this.StartCoroutine(this.DamageEffect(this.mSpecialMonsterSprites[i]));
                }
                break;
        }

        // The hit equals 30 times mDPS, truncated toward zero to an int; for example, mDPS 1500
        // gives 45000.
        this.Damage((int)(this.mDPS * 30.0f));

    }

    public void ClickLockButton()
    {

    }

    /// <summary>
    /// Rebuilds the five equipment slots, the hero portraits and the stats. DurabilityRefresh true
    /// only updates lock state and durability visibility, skipping inventory setup and stat
    /// recomputation. InitFlag suppresses unlock handling during setup, and FirstUse resets the
    /// skill timers of equipped slots.
    /// </summary>
    public void DungeonEquipInfoRefresh(bool DurabilityRefresh = false, bool InitFlag = false, bool FirstUse = false)
    {
        // A slot is always open for any type at or after GoldDungeon. For earlier types it opens
        // if its OpenWeaponSlotState entry (index type*5+slot) is set, if sDungeonBestLevel has
        // reached that slot's mOpenEquipLevel, or if mOpenEquipFlag is set. For example, open
        // level 30 with best level 25 and no flags stays locked, and its label shows 30.
        for (int i = 0; i < 5; i++)
        {
            // 슬롯 잠금 해제
            if ((this.mDungeonData.mDungeonType < HDDefine.DungeonType.GoldDungeon &&
                 DM.OpenWeaponSlotState[(int)this.mDungeonData.mDungeonType * 5 + i]) ||
                (((this.mDungeonData.mOpenEquipLevel[i] <= this.mDungeonData.sDungeonBestLevel.Value) &&
                 this.mDungeonData.mDungeonType < HDDefine.DungeonType.GoldDungeon) ||
                ((this.mDungeonData.mDungeonType >= HDDefine.DungeonType.GoldDungeon) ||
                 this.mDungeonData.mOpenEquipFlag[i] && this.mDungeonData.mDungeonType < HDDefine.DungeonType.GoldDungeon)))
            {
                // A slot still showing its lock that now qualifies is recorded in
                // OpenWeaponSlotState and plays SlotOpenEffect. Later refreshes find the lock
                // hidden and skip this step, so the effect plays once. With InitFlag, neither the
                // effect nor the recording happens.
                if (this.mDungeonEquipObjects[i].LockObject.activeSelf == true && this.mDungeonData.mDungeonType < HDDefine.DungeonType.GoldDungeon && !InitFlag)
                {
                    DM.OpenWeaponSlotState[(int)this.mDungeonData.mDungeonType * 5 + i] = true;
                    this.mDungeonEquipObjects[i].SlotOpenEffect();
                }

                this.mDungeonEquipObjects[i].LockObject.SetActive(false);

                // An mUseEquipIndex of -1 marks an empty slot.
                if (this.mDungeonData.mUseEquipIndex[i] != -1)
                {
                    this.mDungeonEquipObjects[i].DurabilitySlider.gameObject.SetActive(true);

                    if (DurabilityRefresh == false)
                    {
                        // Equipment data is reloaded only on full refreshes. Skill abilities are
                        // refreshed only when the slot holds an object with a valid index.
                        this.mDungeonEquipObjects[i].InventorySetting(this.mDungeonData.mUseEquipIndex[i], true);

                        if (this.mDungeonEquipObjects[i].mUO != null && this.mDungeonEquipObjects[i].mObjectIndex != -1)
                        {
                            this.mDungeonEquipObjects[i].mUO.SkillAbilityRefresh();
                        }
                    }

                    if (FirstUse == true && this.mDungeonEquipObjects[i].mUO != null)
                    {
                        // Timers come from the first skill, vSkill[0]. The slot starts in Waiting
                        // with its crit counter, gauges and special-attack flag cleared.
                        this.SkillCoolTime[i] = this.mDungeonEquipObjects[i].mUO.vSkill[0].mSkillInfo.mCoolTime;
                        this.SkillRetainTime[i] = this.mDungeonEquipObjects[i].mUO.vSkill[0].mSkillInfo.mRetainTime;
                        this.mSkillUseState[i] = HDDefine.SkillUseState.Waiting;
                        this.SpecialCriCount[i] = 0;
                        this.mDungeonEquipObjects[i].mSkillSlider.value = 0.0f;
                        this.SkillUsingSprites[i].fillAmount = 0.0f;
                        this.SpecialAttackFlag[i] = false;
                    }
                }
                else
                {
                    this.mDungeonEquipObjects[i].mSkillSlider.value = 0.0f;
                    SkillUsingSprites[i].fillAmount = 0.0f;
                    // Empty slots have their gauges zeroed before Empty() clears the slot.
                    this.mDungeonEquipObjects[i].Empty();
                }
            }
            else
            {
                this.mDungeonEquipObjects[i].LockObject.SetActive(true);
                // Locked slots show the localized "WeaponOpenText" format filled in with the
                // required level.
                this.mDungeonEquipObjects[i].LockLabel.text = string.Format(HDTextLanguage.TextManager.instance.GetText("WeaponOpenText"), this.mDungeonData.mOpenEquipLevel[i]);
            }
        }

        if (DurabilityRefresh == false)
        {
            // Stats are recomputed only after all five slots are set, with
            // SkillAbilityPercentRefresh called before DPSRefresh.
            this.SkillAbilityPercentRefresh();
            this.DPSRefresh();
        }

        if (this.mDungeonType < HDDefine.DungeonType.GoldDungeon)
        {
            // Earlier types show the dungeon's own five heroes. For example, type value 2, slot 3
            // reads hero 13 and, with no job, shows sprite "14".
            for (int i = 0; i < this.HeroObjectSprites.Length; i++)
            {
                // An nUseJobIndex of 0 selects the numbered default portrait. Otherwise the job
                // sprite and a star sprite for that job's nReinforce are shown.
                if (this.DM.vHeroList[i + (int)this.mDungeonType * 5].nUseJobIndex == 0)
                {
                    this.HeroObjectSprites[i].spriteName = "" + (i + 1 + (int)this.mDungeonType * 5);
                }
                else
                {
                    var tHero = this.DM.vHeroList[i + 5 * (int)this.mDungeonType];
                    this.HeroObjectSprites[i].spriteName = DM.GetHeroJobSpriteName(tHero.nIndex, 0);
                    HeroObjectGradeSprites[i].spriteName = getStarString(DM.vHeroJobList[DM.vHeroList[tHero.nIndex].nUseJobIndex].nReinforce);
                }
            }
        }
        else
        {
            for (int i = 0; i < this.HeroObjectSprites.Length; i++)
            {
                // Later types show the current deck's heroes. A hero index of 0 or -1 means no
                // hero, so the default sprite numbered by slot is used.
                if (this.DM.vDeckStorage[this.DM.mDeckType].HeroIndexs[i] == 0 || this.DM.vDeckStorage[this.DM.mDeckType].HeroIndexs[i] == -1)
                {
                    this.HeroObjectSprites[i].spriteName = "" + (i + 1);
                }
                else
                {
                    // Here vHeroJobList is indexed directly by the deck's hero index to get
                    // nReinforce, for both the rank sprite and the stars.
                    this.HeroObjectSprites[i].spriteName = DM.GetRankHeroJobSpriteName(this.DM.vDeckStorage[this.DM.mDeckType].HeroIndexs[i], DM.vHeroJobList[this.DM.vDeckStorage[this.DM.mDeckType].HeroIndexs[i]].nReinforce);
                    HeroObjectGradeSprites[i].spriteName = getStarString(DM.vHeroJobList[this.DM.vDeckStorage[this.DM.mDeckType].HeroIndexs[i]].nReinforce);
                }
            }
        }

        SkillEffectCheck();
    }


    private string getStarString(int Index)
    {
        // Maps reinforce levels 0 to 4 to "star1" through "star5"; for example, 2 gives "star3".
        // Any other value gives an empty sprite name.
        switch (Index)
        {
            case 0:
                return "star1";
            case 1:
                return "star2";
            case 2:
                return "star3";
            case 3:
                return "star4";
            case 4:
                return "star5";
            default:
                return string.Empty;
        }
    }
    public void SpecialCriCountReset()
    {
        // Zeros every entry of SpecialCriCount, whatever its length.
        for (int i = 0; i < this.SpecialCriCount.Length; i++)
        {
            this.SpecialCriCount[i] = 0;
        }
    }

    public void WeaponChangeBossTryCheck()
    {
        // Acts only when the boss is in the failed state and this is not a boss stage.
        // ClickBossChallengeButton then takes its failed branch, clearing mBossFailed and
        // respawning.
        if (this.mBossFailed == true && this.mBossStageFlag == false)
        {
            this.ClickBossChallengeButton();
        }
    }


    /// <summary>
    /// For each equipped slot, recomputes the attack interval, critical chance and critical damage.
    /// It adds the slot's average damage per second to a total that is shown in the DPS labels and
    /// stored in mLongDPS. Slots without an object or with index -1 contribute nothing.
    /// </summary>
    private void DPSRefresh()
    {
        var totalDps = 0L;
        for (int i = 0; i < 5; i++)
        {
            if (this.mDungeonEquipObjects[i].mUO != null && this.mDungeonEquipObjects[i].mObjectIndex != -1)
            {
                // 공격속도
                float localAttackSpeedTime = this.mDungeonEquipObjects[i].mUO.stat.sAttSpeed.Value;
                // Each bonus is the sum of the skill buff and the passive skill value. Active
                // skill values are added only while the slot's skill is Using.
                var localAttackSpeedPercent = this.mSkillBuffAttSpeedUp + this.mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_AttSpeedUp].mSingle;

                // 치확
                float localCriticalPercent = this.mDungeonEquipObjects[i].mUO.stat.sCriticalPercent.Value;
                var localCriticalPercentUp = this.mSkillBuffCriticalPerUp + this.mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_CriticalPerUp].mSingle;

                // 치피
                float localCriticalDamage = this.mDungeonEquipObjects[i].mUO.stat.sCriticalDamage.Value;
                var localCriticalDamageUp = this.mSkillBuffCriticalUp + this.mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_CriticalUp].mSingle;

                if (this.mSkillUseState[i] == HDDefine.SkillUseState.Using)
                {
                    localAttackSpeedPercent += this.mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Active_AttSpeedUp].mSingle;
                    localCriticalPercentUp += this.mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Active_CriticalPerUp].mSingle;
                    localCriticalDamageUp += this.mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Active_CriticalUp].mSingle;
                }

                // Earlier types use the dungeon's fixed hero at type*5+slot; later types use the
                // deck hero in that slot.
                var localCharacterVillageIndex = 0;
                if (this.mDungeonType < HDDefine.DungeonType.GoldDungeon)
                {
                    localCharacterVillageIndex = i + (int)this.mDungeonType * 5;
                }
                else
                {
                    localCharacterVillageIndex = this.DM.vDeckStorage[this.DM.mDeckType].HeroIndexs[i];
                }

                // Job ability values are multiplied by 100 before joining the percent sums.
                localAttackSpeedPercent += this.DM.GetJobAbilityValue(localCharacterVillageIndex, HDDefine.HeroJobAbilityType.AttackSpeedUp, this.mDungeonType) * 100;
                localCriticalDamageUp += this.DM.GetJobAbilityValue(localCharacterVillageIndex, HDDefine.HeroJobAbilityType.CriticalUp, this.mDungeonType) * 100;

                // Percents are applied as value*percent*0.0001, so 10000 equals the whole value.
                // For example, a 1.0 s interval with 2000 becomes 0.8 s.
                localAttackSpeedTime -= localAttackSpeedTime * localAttackSpeedPercent * 0.01f * 0.01f;

                var JobAbilityValue = this.DM.GetJobAbilityValue(localCharacterVillageIndex, HDDefine.HeroJobAbilityType.AttackSpeedFixed, this.mDungeonType);
                // A non-zero AttackSpeedFixed replaces the computed interval, discarding every
                // speed bonus.
                if (JobAbilityValue != 0)
                    localAttackSpeedTime = JobAbilityValue;

                this.AttackSpeedTime[i] = localAttackSpeedTime;

                localCriticalPercentUp += this.DM.GetJobAbilityValue(localCharacterVillageIndex, HDDefine.HeroJobAbilityType.CriticalPercentUp, this.mDungeonType) * 100;
                // Example: a base chance of 10 with 2500 becomes 12.5, which is rounded up to 13.
                localCriticalPercent += localCriticalPercent * localCriticalPercentUp * 0.01f * 0.01f;
                this.CriticalPercent[i] = Mathf.CeilToInt(localCriticalPercent);

                // The rune CriticalUp value is added to critical damage only.
                localCriticalDamageUp += this.GetRuneAbilityValue(HDDefine.RuneGetAbilityType.CriticalUp, this.mDungeonEquipObjects[i].mUO);
                localCriticalDamage += localCriticalDamage * localCriticalDamageUp * 0.01f * 0.01f;
                this.CriticalValue[i] = localCriticalDamage;

                // 공격력
                var localAttackValueMin = this.mDungeonEquipObjects[i].mUO.mFixAttack.Min.Value;
                var localAttackValueMax = this.mDungeonEquipObjects[i].mUO.mFixAttack.Max.Value;

                var localAttackPercent = this.mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_AttUp].mSingle;
                localAttackPercent += this.mSkillBuffAttUp;
                if (this.mSkillUseState[i] == HDDefine.SkillUseState.Using)
                {
                    localAttackPercent += this.mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Active_AttUp].mSingle;
                }

                // The max-only percent is kept separate and added just to the maximum below.
                var localAttackMaxPercent = this.mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_AttMaxUp].mSingle;
                localAttackMaxPercent += this.mSkillBuffAttMaxUp;

                if (this.mSkillUseState[i] == HDDefine.SkillUseState.Using)
                {
                    localAttackMaxPercent += this.mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Active_AttMaxUp].mSingle;
                }

                localAttackMaxPercent += this.GetRuneAbilityValue(HDDefine.RuneGetAbilityType.AttackMaxUp, this.mDungeonEquipObjects[i].mUO);

                // 속성사용
                localAttackPercent += this.mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_AttributeFireAttUp + (int)this.mDungeonEquipObjects[i].mUO.stat.mAttributeType].mSingle;
                // The attribute bonus entries are found by offsetting from the Fire entry by the
                // weapon's attribute type. This relies on those entries following the attribute
                // order.
                localAttackPercent += this.mSkillBuffAttributeAttUp[(int)this.mDungeonEquipObjects[i].mUO.stat.mAttributeType];
                if (this.mSkillUseState[i] == HDDefine.SkillUseState.Using)
                {
                    localAttackPercent += this.mDungeonEquipObjects[i].mUO.vSkillAbilityValue[HDDefine.SkillType.Active_AttributeFireAttUp + (int)this.mDungeonEquipObjects[i].mUO.stat.mAttributeType].mSingle;
                }

                // 파티 레벨
                if (this.mDungeonType < HDDefine.DungeonType.GoldDungeon)
                {
                    // The party level bonus and the hero's flat nAttackValue apply only to earlier
                    // types. The flat value is added to both min and max before percents are
                    // applied.
                    localAttackPercent += (Common.PartyLevelPerAttValue * this.mDungeonData.mPartyLevel.Value) * 100;
                    localAttackValueMin += DataManager.instance.vHeroList[localCharacterVillageIndex].nAttackValue;
                    localAttackValueMax += DataManager.instance.vHeroList[localCharacterVillageIndex].nAttackValue;
                }
                // 캐릭터
                localAttackPercent += (int)(this.DM.GetJobAbilityValue(localCharacterVillageIndex, HDDefine.HeroJobAbilityType.AttackUp, this.mDungeonType) * 100);

                // 건물
                localAttackPercent += this.DM.GetBuildingAbilityValue(HDDefine.VillageAbilityType.Star1WeaponAttUp + (this.mDungeonEquipObjects[i].mUO.stat.sGrade.Value - 1)) * 100;
                // The grade building bonus above is read from Star1WeaponAttUp plus grade minus 1,
                // so grade 1 reads Star1. The attribute building bonus is offset from
                // FireAttributeUp the same way.
                localAttackPercent += this.DM.GetBuildingAbilityValue(HDDefine.VillageAbilityType.FireAttributeUp + (int)this.mDungeonEquipObjects[i].mUO.stat.mAttributeType) * 100;

                // Each special dungeon adds its own job bonus, truncated to int after scaling;
                // normal types add none here.
                switch (this.mDungeonType)
                {
                    case HDDefine.DungeonType.FireDungeon:
                    case HDDefine.DungeonType.WaterDungeon:
                    case HDDefine.DungeonType.ThunderDungeon:
                    case HDDefine.DungeonType.EarthDungeon:
                    case HDDefine.DungeonType.DarkDungeon:
                    case HDDefine.DungeonType.LightDungeon:
                    case HDDefine.DungeonType.NoneDungeon:
                        localAttackPercent += (int)(this.DM.GetJobAbilityValue(localCharacterVillageIndex, HDDefine.HeroJobAbilityType.WeeklyDungeonAttackUp, this.mDungeonType) * 100);
                        break;
                    case HDDefine.DungeonType.GoldDungeon:
                        localAttackPercent += (int)(this.DM.GetJobAbilityValue(localCharacterVillageIndex, HDDefine.HeroJobAbilityType.GoldDungeonAttackUp, this.mDungeonType) * 100);
                        break;
                    case HDDefine.DungeonType.TreasureDungeon:
                        localAttackPercent += (int)(this.DM.GetJobAbilityValue(localCharacterVillageIndex, HDDefine.HeroJobAbilityType.TreasureDungeonAttackUp, this.mDungeonType) * 100);
                        break;
                    case HDDefine.DungeonType.WorldDungeon:
                        localAttackPercent += (int)(this.DM.GetJobAbilityValue(localCharacterVillageIndex, HDDefine.HeroJobAbilityType.WorldDungeonAttackUp, this.mDungeonType) * 100);
                        break;
                }

                localAttackPercent += this.GetAttributeAccValue(i) * 100;
                localAttackPercent += this.GetRuneAbilityValue(HDDefine.RuneGetAbilityType.AttackUp, this.mDungeonEquipObjects[i].mUO);

                // Example: min 1000 and max 2000, with attack percent 5000 and max percent 1000,
                // become 1500 and 3200. The long cast truncates.
                localAttackValueMin += (long)(localAttackValueMin * localAttackPercent * 0.01f * 0.01f);
                localAttackValueMax += (long)(localAttackValueMax * (localAttackPercent + localAttackMaxPercent) * 0.01f * 0.01f);

                // 버프
                if (this.mDungeonType < HDDefine.DungeonType.GoldDungeon && this.DM.vBuffData[this.mDungeonType][HDDefine.BuffType.AttUp].bUseFlag == true)
                {
                    // The attack buff multiplies both ends, and only for earlier types while their
                    // AttUp buff is in use.
                    localAttackValueMin = (long)(localAttackValueMin * this.DM.BuffActiveAccValue(this.mDungeonType));
                    localAttackValueMax = (long)(localAttackValueMax * this.DM.BuffActiveAccValue(this.mDungeonType));
                }

                // The slot adds its mean hit divided by its interval: (1500 + 3200) * 0.5 / 0.8 =
                // 2937.5, added as 2937.
                totalDps += (long)((localAttackValueMin + localAttackValueMax) * 0.5f / localAttackSpeedTime);
            }
        }

        this.mDPSLabel.text = string.Format(Common.numberFormat, totalDps);
        // The bottom label is shared by all dungeons, so only the viewed one writes to it.
        if (this.mDungeonType == DM.mNowViewDungeon)
        {
            this.DM.GM.mBottomDPSLabel.text = string.Format(Common.numberFormat, totalDps);
        }
        this.mLongDPS = totalDps;
    }
}
