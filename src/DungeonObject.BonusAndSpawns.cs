/*
 * Runs one dungeon's skill slots, buff and bonus timer labels, hit sounds and monster spawns, as
 * part of the partial DungeonObject component. Skill slots move through mSkillUseState: UseSkill
 * turns a Ready slot into Use, and UseWeaponSkillReset puts it back to Waiting with fresh timers.
 * The two spawn methods clamp the dungeon level, draw a monster from that level's table row, fill
 * mMonsterData with level-scaled stats and refresh the shared widgets on DM.GM, some of them only
 * when this dungeon is the one in view. MonsterBackupName, SecBackup and backupSeconds keep state
 * between calls, so label text is only rewritten when its seconds value changes.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

public partial class DungeonObject : MonoBehaviour
{
    #region [ FUNCTION ]
    #region 스킬 사용 UseSkill(int index)
    /// <summary>
    /// 스킬 사용
    /// </summary>
    /// <param name="index">스킬 사용하는 인덱스 번호</param>
    void UseSkill(int index)
    {
        // Dungeon types ordered below GoldDungeon use weapon durability as the gate. GoldDungeon
        // and every type after it in the enum take the else branch, which checks
        // mWeaponInabilityFlag instead. index must be valid for every array read here.
        if (mDungeonType < HDDefine.DungeonType.GoldDungeon)
        {
            // 일반 던젼 상태 체크 
            if ((mDungeonEquipObjects[index].mObjectIndex != -1) && (mDungeonEquipObjects[index].mUO != null) && (mSkillUseState[index] == HDDefine.SkillUseState.Ready) && (mDungeonEquipObjects[index].mUO.stat.sDurability.Value > 0))
            {
                // A slot fires only when something is equipped (mObjectIndex is not -1 and mUO is
                // set), the slot is Ready and durability is above zero. The method only changes
                // the state and runs no skill effect itself.
                mSkillUseState[index] = HDDefine.SkillUseState.Use;
            }
            else if ((mDungeonEquipObjects[index].mObjectIndex != -1) && (mDungeonEquipObjects[index].mUO != null) && (mDungeonEquipObjects[index].mUO.stat.sDurability.Value == 0) && (DM.mNowViewDungeon == mDungeonType))
            {
                // A weapon at exactly zero durability opens the repair popup instead, but only
                // when the player is looking at this dungeon, so dungeons out of view never raise
                // popups. A slot with durability above zero that is not Ready does nothing.
                RepairPopup repairpopup = DormeBex.PopupManager.instance.CreatePopup<RepairPopup>(HDDefine.PopupType.RepairPopup);
                // The popup is given the equipped object's index, not the slot index.
                repairpopup.Setting(mDungeonEquipObjects[index].mObjectIndex);
            }
        }
        else
        {
            // 노멀 & 보스 & 전설 던젼 상태 체크 
            if ((mDungeonEquipObjects[index].mObjectIndex != -1) && (mDungeonEquipObjects[index].mUO != null) && (mSkillUseState[index] == HDDefine.SkillUseState.Ready) && (mWeaponInabilityFlag[index] == false))
            {
                // These dungeon types ignore durability. A slot flagged in mWeaponInabilityFlag
                // cannot fire, and no repair popup is offered.
                mSkillUseState[index] = HDDefine.SkillUseState.Use;
            }
        }
    }
    #endregion

    // 쿨타임이 모두 쌓였을 시 값을 원래대로 바꿔준다.
    public void UseWeaponSkillReset(int i)
    {
        // Restores cooldown and retain time from the first skill (vSkill[0]) of the equipped
        // object, so mUO must be set and hold at least one skill. The slot goes back to Waiting
        // rather than Ready, so UseSkill refuses it until its state is moved to Ready again.
        SkillCoolTime[i] = mDungeonEquipObjects[i].mUO.vSkill[0].mSkillInfo.mCoolTime;
        SkillRetainTime[i] = mDungeonEquipObjects[i].mUO.vSkill[0].mSkillInfo.mRetainTime;
        mSkillUseState[i] = HDDefine.SkillUseState.Waiting;
        // The slot's SpecialCriCount starts again from zero for the next cycle.
        SpecialCriCount[i] = 0;
    }

    /// <summary>
    /// Shows the localized BuffGuideText string in a text popup added with the Overlap mode.
    /// </summary>
    public void CLickBuffGuide()
    {
        DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("BuffGuideText"), false, HDDefine.PopupAddType.Overlap);
    }

    #region 버프 자동상자열기 ClickAutoGiftBox()
    /// <summary>
    /// Toggles the automatic box-opening buff and refreshes its timer label, BuffTimeLabels[0].
    /// </summary>
    public void ClickAutoGiftBox()
    {
        // The flag lives on DM, not on this dungeon, so the toggle is seen by every DungeonObject
        // that reads it.
        DM.mAutoGetFlag = !DM.mAutoGetFlag;

        if (DM.mNowViewDungeon == mDungeonType && DM.mAutoGetFlag == true)
        {
            // Remaining time, in seconds, of this dungeon's AutoGetBox buff entry, converted to a
            // TimeSpan for formatting.
            TimeSpan spanAutoGiftBox = TimeSpan.FromSeconds(DM.vBuffData[mDungeonType][HDDefine.BuffType.AutoGetBox].fTime);

            // backupSeconds[0] caches the last seconds value written, so the label is only
            // rewritten when the seconds component differs from it.
            if (spanAutoGiftBox.Seconds != backupSeconds[0])
            {
                // TotalHours truncated to int folds whole days into the hour field. For example,
                // 90061 s has Hours 1 and TotalHours about 25.02, so it is shown as 25 h, 1 min, 1
                // s. Under an hour, only minutes and seconds are shown; 75 s becomes 1 and 15.
                if (spanAutoGiftBox.Hours != 0)
                    BuffTimeLabels[0].ForceText(string.Format(Common.HourTimeFormat, (int)spanAutoGiftBox.TotalHours, spanAutoGiftBox.Minutes, spanAutoGiftBox.Seconds));
                else
                    BuffTimeLabels[0].ForceText(string.Format(Common.TimeFormat, spanAutoGiftBox.Minutes, spanAutoGiftBox.Seconds));

                backupSeconds[0] = spanAutoGiftBox.Seconds;
            }
        }
        else if (DM.mNowViewDungeon == mDungeonType && DM.mAutoGetFlag == false)
            BuffTimeLabels[0].ForceText("OFF");
    }
    #endregion

    #region 보너스 상자 갱신 BonusButtonRefresh()
    /// <summary>
    /// Shows or hides the bonus box widgets on DM.GM and writes the countdown from bonusTime, which
    /// is in seconds. There are two widget sets, and the ones suffixed 2 are only shown while the
    /// world map is in view.
    /// </summary>
    public void BonusButtonRefresh(float bonusTime)
    {
        // A locked dungeon hides both sets, their title labels and the wait-time label, then
        // returns before any timer text is written.
        if (mDungeonData.mUnlockFlag == false)
        {
            DM.GM.BonusGetObject.SetActive(false);
            DM.GM.BonusGetSprites[0].SetActive(false);
            DM.GM.BonusGetSprites[1].SetActive(false);

            DM.GM.BonusTitleLabel.SetActive(false);
            DM.GM.BonusWaitTimeLabel.gameObject.SetActive(false);

            DM.GM.BonusGetObject2.SetActive(false);
            DM.GM.BonusGetSprites2[0].SetActive(false);
            DM.GM.BonusGetSprites2[1].SetActive(false);

            DM.GM.BonusTitleLabel2.SetActive(false);

            return;
        }

        DM.GM.BonusGetObject.SetActive(true);
        // The second set is only switched on here, never off. When the world map is not in view,
        // this method leaves that set as it was.
        if (DM.mWorldMapView == true)
        {
            DM.GM.BonusGetObject2.SetActive(true);
        }

        // For example, a bonusTime of 75.4 gives Minutes 1 and Seconds 15. Only minutes and
        // seconds reach the label, because the format has two fields.
        TimeSpan spanBonus = TimeSpan.FromSeconds(bonusTime);

        // SecBackup holds the seconds value last written, so the label text changes at most once
        // per distinct seconds value rather than on every call.
        if (spanBonus.Seconds != SecBackup)
        {
            // Zero or negative remaining time is shown as 0 and 0. TimeSpan keeps the sign, so -3
            // s would otherwise give Seconds -3.
            if (spanBonus.Seconds <= 0)
            {
                DM.GM.BonusWaitTimeLabel.ForceText(string.Format(Common.TimeFormat, 0, 0));
                SecBackup = spanBonus.Seconds;
            }
            else
            {
                DM.GM.BonusWaitTimeLabel.ForceText(string.Format(Common.TimeFormat, spanBonus.Minutes, spanBonus.Seconds));
                SecBackup = spanBonus.Seconds;
            }
        }

        // Sprite index 0 is shown for a Gold reward, and any other reward type shows index 1. The
        // same choice is repeated below for the world map set.
        if (DM.mBonusRewardType == HDDefine.RewardType.Gold)
        {
            DM.GM.BonusGetSprites[0].SetActive(true);
            DM.GM.BonusGetSprites[1].SetActive(false);
        }
        else
        {
            DM.GM.BonusGetSprites[0].SetActive(false);
            DM.GM.BonusGetSprites[1].SetActive(true);
        }

        DM.GM.BonusTitleLabel.SetActive(true);
        DM.GM.BonusWaitTimeLabel.gameObject.SetActive(true);

        if (DM.mWorldMapView == true)
        {
            if (DM.mBonusRewardType == HDDefine.RewardType.Gold)
            {
                DM.GM.BonusGetSprites2[0].SetActive(true);
                DM.GM.BonusGetSprites2[1].SetActive(false);
            }
            else
            {
                DM.GM.BonusGetSprites2[0].SetActive(false);
                DM.GM.BonusGetSprites2[1].SetActive(true);
            }

            // The world map title is switched on together with its sprites, so both sets show the
            // same reward icon.
            DM.GM.BonusTitleLabel2.SetActive(true);
        }

    }
    #endregion

    // 해당 던젼에 히트할 때 사운드 출력.
    private void HitSoundPlay()
    {
        // Random.Range with int bounds excludes the upper bound, so the offset is 0 to 6. The
        // sound is therefore one of the seven enum values starting at Hit1, which must stay
        // consecutive.
        HDSound.SoundManager.instance.SoundPlay(Random.Range(0, 7) + HDSound.eSound.Hit1, 1f);
    }

    #region 타운 내 던전 몬스터 변경 NormalMonsterChange()
    // 타운 일반 몬스터 변경 함수
    private void NormalMonsterChange()
    {
        // Clamps the level to the number of table rows for this dungeon type. Levels count from 1
        // and rows from 0, which is why every lookup below uses level - 1.
        if (mDungeonData.sDungeonLevel.Value >= DM.mDungeonMonsterData.GetCount(mDungeonType))
            mDungeonData.sDungeonLevel.Value = DM.mDungeonMonsterData.GetCount(mDungeonType);

        // DaM is this level's row. The monster index is drawn from its inclusive range [Min, Max],
        // and the +1 is what makes Max reachable.
        HDStruct.DungeonMonsterInfoData DaM = DataManager.instance.mDungeonMonsterData.GetMonsterInfo(mDungeonData.mDungeonType, mDungeonData.sDungeonLevel.Value - 1);
        int tMonIndex = Random.Range(DaM.MonsterIndex.Min, DaM.MonsterIndex.Max + 1);
        HDStruct.MonsterInfoData MoD = DataManager.instance.mMonsterData.GetData(tMonIndex);

        // DaM2 supplies the spawn used after a failed boss. At the top level it is the same row as
        // DaM; otherwise it is a random row from the same block of ten.
        HDStruct.DungeonMonsterInfoData DaM2 = null;
        if (mDungeonData.sDungeonLevel.Value >= DM.mDungeonMonsterData.GetCount(mDungeonType))
        {
            DaM2 = DataManager.instance.mDungeonMonsterData.GetMonsterInfo(mDungeonData.mDungeonType, mDungeonData.sDungeonLevel.Value - 1);
        }
        else
        {
            // Example: level 23 gives row 22, which rounds down to 20, plus 0 to 9, so any of rows
            // 20 to 29.
            DaM2 = DataManager.instance.mDungeonMonsterData.GetMonsterInfo(mDungeonData.mDungeonType, (mDungeonData.sDungeonLevel.Value - 1) - ((mDungeonData.sDungeonLevel.Value - 1) % 10) + UnityEngine.Random.Range(0, 10));
        }

        HDStruct.MonsterInfoData MoD2 = DataManager.instance.mMonsterData.GetData(UnityEngine.Random.Range(DaM2.MonsterIndex.Min, (DaM2.MonsterIndex.Max + 1)));

        // The loop is entered only when the first draw repeats MonsterBackupName, the prefab
        // remembered from the previous spawn. It redraws from the same DaM range, and loopCount
        // stops it after at most 11 redraws, so a row holding one prefab cannot loop forever.
        int loopCount = 0;

        while (MonsterBackupName.Equals(MoD.PrefabName) == true)
        {
            if (loopCount > 10)
                break;

            tMonIndex = Random.Range(DaM.MonsterIndex.Min, DaM.MonsterIndex.Max + 1);
            MoD = DataManager.instance.mMonsterData.GetData(tMonIndex);
            MonsterBackupName = MoD.PrefabName;

            ++loopCount;
        }
        // Remembers this spawn's prefab for the next call's comparison.
        MonsterBackupName = MoD.PrefabName;

        // NormalDungeon3 never takes the failed-boss path, because its mBossFailed is cleared on
        // every spawn.
        if (mDungeonData.mDungeonType == HDDefine.DungeonType.NormalDungeon3)
            mBossFailed = false;

        // After a failed boss, the stats come from MoD2 and DaM2, the block-of-ten row drawn
        // above, instead of from this level's row.
        if (mBossFailed == true)
        {
            mMonsterData.MonsterName = HDTextLanguage.TextManager.instance.GetText(MoD2.MonsterName);
            mMonsterData.mRewardType = HDDefine.RewardType.Gold;
            mMonsterData.mRewardValue = MoD2.Gold;
            // Each stat grows as its base value plus the table's MonsterLevel times the per-level
            // gain, computed in float and truncated. For example, Hp 100, MonsterLevel 5 and
            // HpLevelPerAcc 20 give a MaxHP of 200. HP starts full.
            mMonsterData.MaxHP = (MoD2.Hp) + (long)((float)DaM2.MonsterLevel * (float)MoD2.HpLevelPerAcc);
            mMonsterData.HP = mMonsterData.MaxHP;
            mMonsterData.BossMonsterLimitTime = DaM2.LimitTime;

            mMonsterData.Exp = MoD2.Exp;
            // 스테이지 층수에 따라 획득 경험치 증가
            if (MoD2.ExpLevelPerAcc != 0)
            {
                // Integer division counts the whole steps of ExpLevelPerAcc floors, and each step
                // is worth DungeonFloorExp percent. For example, level 25 with ExpLevelPerAcc 10
                // gives 2 steps; if DungeonFloorExp were 5, the bonus would be 10 percent, so Exp
                // 45 gains ceil(4.5) = 5. The != 0 check guards the division.
                int extraExpValue = (mDungeonData.sDungeonLevel.Value / MoD2.ExpLevelPerAcc) * Common.DungeonFloorExp;

                mMonsterData.Exp += Mathf.CeilToInt((mMonsterData.Exp * 0.01f) * extraExpValue);
            }

            // Def and Dex follow the same base-plus-level rule, each truncated to int.
            mMonsterData.Def = MoD2.Def + (int)((float)DaM2.MonsterLevel * (float)MoD2.DefLevelPerAcc);
            mMonsterData.Dex = MoD2.Dex + (int)((float)DaM2.MonsterLevel * (float)MoD2.DexLevelPerAcc);
            mMonsterData.AttributeType = (HDDefine.AttributeType)MoD2.attributeType;
            mMonsterData.AttributeCount = DaM2.AttributeStone;

            mMonsterData.GoldLevelPerAcc = MoD2.GoldLevelPerAcc;

            isHealer = MoD.isHealer;

            // For the dungeon in view, the retry button, labelled Common_Challenge, replaces the
            // boss timer slider.
            if ((DM.mNowViewDungeon == mDungeonData.mDungeonType))
            {
                DM.GM.BossReTryButtonLabel.text = HDTextLanguage.TextManager.instance.GetText("Common_Challenge");
                DM.GM.PublicBossReTryButtonObject.SetActive(true);
                DM.GM.PublicBossTimeSlider.gameObject.SetActive(false);
            }

            if (mDungeonData.mDungeonType == HDDefine.DungeonType.NormalDungeon3)
            {
                DM.GM.PublicBossReTryButtonObject.SetActive(false);
                DM.GM.PublicBossTimeSlider.gameObject.SetActive(true);
            }

            // HealCoolTime restarts at zero for each new monster.
            HealCoolTime = 0f;
        }
        else
        {
            // The regular path uses this level's row DaM and the possibly redrawn MoD, including
            // the healing stats.
            mMonsterData.MonsterName = HDTextLanguage.TextManager.instance.GetText(MoD.MonsterName);
            mMonsterData.mRewardType = HDDefine.RewardType.Gold;
            mMonsterData.mRewardValue = MoD.Gold;
            mMonsterData.MaxHP = (MoD.Hp) + (long)((float)DaM.MonsterLevel * (float)MoD.HpLevelPerAcc);
            mMonsterData.HP = mMonsterData.MaxHP;
            mMonsterData.BossMonsterLimitTime = DaM.LimitTime;

            mMonsterData.Exp = MoD.Exp;
            // 스테이지 층수에 따라 획득 경험치 증가
            if (MoD.ExpLevelPerAcc != 0)
            {
                int extraExpValue = (mDungeonData.sDungeonLevel.Value / MoD.ExpLevelPerAcc) * Common.DungeonFloorExp;

                mMonsterData.Exp += Mathf.CeilToInt((mMonsterData.Exp * 0.01f) * extraExpValue);
            }

            mMonsterData.Def = MoD.Def + (int)((float)DaM.MonsterLevel * (float)MoD.DefLevelPerAcc);
            mMonsterData.Dex = MoD.Dex + (int)((float)DaM.MonsterLevel * (float)MoD.DexLevelPerAcc);
            isHealer = MoD.isHealer;
            // Heal grows with MonsterLevel like the other stats, while HealTime is copied as it
            // is.
            mMonsterData.Heal = MoD.Heal + (int)((float)DaM.MonsterLevel * (float)MoD.HealLevelPerAcc);
            mMonsterData.HealTime = MoD.HealSec;
            mMonsterData.AttributeType = (HDDefine.AttributeType)MoD.attributeType;
            mMonsterData.AttributeCount = DaM.AttributeStone;

            mMonsterData.GoldLevelPerAcc = MoD.GoldLevelPerAcc;

            HealCoolTime = 0f;

            // A boss row sets mBossStageFlag and starts the boss countdown. The start sound plays
            // only for the dungeon in view, and only in town view.
            if (DaM.isBoss == true)
            {
                mBossStageFlag = true;

                if (DM.mNowViewDungeon == mDungeonType && DM.mTownView == true)
                    HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.BossStart, 1f);

                // The remaining time is set to the full limit, so the slider below starts at 1 -
                // limit/limit = 0.
                mBossMonsterLimitTime = mMonsterData.BossMonsterLimitTime;

                if ((DM.mNowViewDungeon == mDungeonType))
                {
                    BossEffect.SetActive(true);
                    DM.GM.StartBossLabelEffect();

                    DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_BossText"));
                    // Shows MAX when the level equals the row count, the highest level the clamp
                    // above allows; otherwise it shows the level number.
                    DM.GM.StageLabel.text = mDungeonData.sDungeonLevel.Value == DM.mDungeonMonsterData.GetCount(mDungeonType) ? "MAX" : mDungeonData.sDungeonLevel.Value.ToString();

                    DM.GM.PublicBossReTryButtonObject.SetActive(false);
                    DM.GM.PublicBossTimeSlider.gameObject.SetActive(true);
                    DM.GM.PublicBossTimeSlider.value = 1f - (mBossMonsterLimitTime / mMonsterData.BossMonsterLimitTime);
                }
            }
            else
            {
                // BossEffect is hidden for every regular spawn, whichever dungeon is in view.
                BossEffect.SetActive(false);
                if ((DM.mNowViewDungeon == mDungeonType))
                {
                    DM.GM.PublicBossReTryButtonObject.SetActive(false);
                    DM.GM.PublicBossTimeSlider.gameObject.SetActive(false);

                    DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Stage"));
                    DM.GM.StageLabel.text = mDungeonData.sDungeonLevel.Value == DM.mDungeonMonsterData.GetCount(mDungeonType) ? "MAX" : mDungeonData.sDungeonLevel.Value.ToString();
                }

                if (mDungeonData.mDungeonType == HDDefine.DungeonType.NormalDungeon3)
                {
                    DM.GM.PublicBossReTryButtonObject.SetActive(false);
                    DM.GM.PublicBossTimeSlider.gameObject.SetActive(true);
                }
            }
        }

        // A fresh monster starts at full HP, so the slider is set to 1. The label groups
        // thousands, so 1234567 is shown as "1,234,567 HP" with the current culture's separator.
        if ((DM.mNowViewDungeon == mDungeonData.mDungeonType))
        {
            DM.GM.PublicHPSlider.value = 1f;
            DM.GM.HpLabel.text = string.Format("{0:#,##0} HP", mMonsterData.HP);
        }

        AttributeSpriteSetting(false, HDDefine.AttributeType.Neutral);

        // GoldDungeon and later types draw the monster on three sprites, all with MoD's art, while
        // other types use the single mMonsterSprite.
        if (mDungeonType >= HDDefine.DungeonType.GoldDungeon)
        {
            for (int i = 0; i < 3; i++)
            {
                // The atlas is looked up by the prefab name, and the sprite inside it by the
                // prefab's skin name.
                mSpecialMonsterSprites[i].atlas = DM.mMonsterAtlas[MoD.PrefabName];
                mSpecialMonsterSprites[i].spriteName = MoD.PrefabSkinName;
                // MakePixelPerfect first restores the sprite's native size. The longer side then
                // gives one ratio against SpecialMonsterSize, and both sides are multiplied by it,
                // so the aspect ratio is kept while the longer side is fitted to the target.
                mSpecialMonsterSprites[i].MakePixelPerfect();

                if (mSpecialMonsterSprites[i].width > mSpecialMonsterSprites[i].height)
                {
                    float NormalMonsterSizeRatio = SpecialMonsterSize.Width / mSpecialMonsterSprites[i].width;
                    mSpecialMonsterSprites[i].width = (int)(mSpecialMonsterSprites[i].width * NormalMonsterSizeRatio);
                    mSpecialMonsterSprites[i].height = (int)(mSpecialMonsterSprites[i].height * NormalMonsterSizeRatio);
                }
                else
                {
                    float NormalMonsterSizeRatio = SpecialMonsterSize.Height / mSpecialMonsterSprites[i].height;
                    mSpecialMonsterSprites[i].width = (int)(mSpecialMonsterSprites[i].width * NormalMonsterSizeRatio);
                    mSpecialMonsterSprites[i].height = (int)(mSpecialMonsterSprites[i].height * NormalMonsterSizeRatio);
                }
            }

            // All three copies are made fully opaque after sizing.
            mSpecialMonsterSprites[0].alpha = 1f;
            mSpecialMonsterSprites[1].alpha = 1f;
            mSpecialMonsterSprites[2].alpha = 1f;
        }
        else
        {
            // A failed-boss spawn shows MoD2's art and hides BossEffect; otherwise MoD's art is
            // used. Both fit to NormalMonsterSize in the same way as the special sprites.
            if (mBossFailed == true)
            {
                BossEffect.SetActive(false);
                mMonsterSprite.atlas = DM.mMonsterAtlas[MoD2.PrefabName];
                mMonsterSprite.spriteName = MoD2.PrefabSkinName;
                mMonsterSprite.MakePixelPerfect();

                if (mMonsterSprite.width > mMonsterSprite.height)
                {
                    float NormalMonsterSizeRatio = NormalMonsterSize.Width / mMonsterSprite.width;
                    mMonsterSprite.width = (int)(mMonsterSprite.width * NormalMonsterSizeRatio);
                    mMonsterSprite.height = (int)(mMonsterSprite.height * NormalMonsterSizeRatio);
                }
                else
                {
                    float NormalMonsterSizeRatio = NormalMonsterSize.Height / mMonsterSprite.height;
                    mMonsterSprite.width = (int)(mMonsterSprite.width * NormalMonsterSizeRatio);
                    mMonsterSprite.height = (int)(mMonsterSprite.height * NormalMonsterSizeRatio);
                }
                mMonsterSprite.alpha = 1f;
            }
            else
            {
                mMonsterSprite.atlas = DM.mMonsterAtlas[MoD.PrefabName];
                mMonsterSprite.spriteName = MoD.PrefabSkinName;
                mMonsterSprite.MakePixelPerfect();

                if (mMonsterSprite.width > mMonsterSprite.height)
                {
                    float NormalMonsterSizeRatio = NormalMonsterSize.Width / mMonsterSprite.width;
                    mMonsterSprite.width = (int)(mMonsterSprite.width * NormalMonsterSizeRatio);
                    mMonsterSprite.height = (int)(mMonsterSprite.height * NormalMonsterSizeRatio);
                }
                else
                {
                    float NormalMonsterSizeRatio = NormalMonsterSize.Height / mMonsterSprite.height;
                    mMonsterSprite.width = (int)(mMonsterSprite.width * NormalMonsterSizeRatio);
                    mMonsterSprite.height = (int)(mMonsterSprite.height * NormalMonsterSizeRatio);
                }
                mMonsterSprite.alpha = 1f;
            }
        }
    }
    #endregion

    #region 타운 내 황금던전 몬스터 변경 GoldMonsterChange()
    // 타운 황금던전 몬스터 변경 함수
    private void GoldMonsterChange()
    {
        // Uses the same clamp, row draws, block-of-ten DaM2 and redraw loop as
        // NormalMonsterChange, with the same worked numbers.
        if (mDungeonData.sDungeonLevel.Value >= DM.mDungeonMonsterData.GetCount(mDungeonType))
            mDungeonData.sDungeonLevel.Value = DM.mDungeonMonsterData.GetCount(mDungeonType);

        HDStruct.DungeonMonsterInfoData DaM = DataManager.instance.mDungeonMonsterData.GetMonsterInfo(mDungeonData.mDungeonType, mDungeonData.sDungeonLevel.Value - 1);
        int tMonIndex = Random.Range(DaM.MonsterIndex.Min, DaM.MonsterIndex.Max + 1);
        HDStruct.MonsterInfoData MoD = DataManager.instance.mMonsterData.GetData(tMonIndex);

        HDStruct.DungeonMonsterInfoData DaM2 = null;
        if (mDungeonData.sDungeonLevel.Value >= DM.mDungeonMonsterData.GetCount(mDungeonType))
        {
            DaM2 = DataManager.instance.mDungeonMonsterData.GetMonsterInfo(mDungeonData.mDungeonType, mDungeonData.sDungeonLevel.Value - 1);
        }
        else
        {
            DaM2 = DataManager.instance.mDungeonMonsterData.GetMonsterInfo(mDungeonData.mDungeonType, (mDungeonData.sDungeonLevel.Value - 1) - ((mDungeonData.sDungeonLevel.Value - 1) % 10) + UnityEngine.Random.Range(0, 10));
        }

        HDStruct.MonsterInfoData MoD2 = DataManager.instance.mMonsterData.GetData(UnityEngine.Random.Range(DaM2.MonsterIndex.Min, (DaM2.MonsterIndex.Max + 1)));

        int loopCount = 0;

        while (MonsterBackupName.Equals(MoD.PrefabName) == true)
        {
            if (loopCount > 10)
                break;

            tMonIndex = Random.Range(DaM.MonsterIndex.Min, DaM.MonsterIndex.Max + 1);
            MoD = DataManager.instance.mMonsterData.GetData(tMonIndex);
            MonsterBackupName = MoD.PrefabName;

            ++loopCount;
        }
        MonsterBackupName = MoD.PrefabName;

        // There is no NormalDungeon3 reset here, so mBossFailed alone picks the branch.
        if (mBossFailed == true)
        {
            mMonsterData.MonsterName = HDTextLanguage.TextManager.instance.GetText(MoD2.MonsterName);
            mMonsterData.mRewardType = HDDefine.RewardType.Gold;
            mMonsterData.mRewardValue = MoD2.Gold;
            mMonsterData.MaxHP = (MoD2.Hp) + (long)((float)DaM2.MonsterLevel * (float)MoD2.HpLevelPerAcc);
            mMonsterData.HP = mMonsterData.MaxHP;
            mMonsterData.BossMonsterLimitTime = DaM2.LimitTime;

            mMonsterData.Exp = MoD2.Exp;
            // 스테이지 층수에 따라 획득 경험치 증가
            if (MoD2.ExpLevelPerAcc != 0)
            {
                int extraExpValue = (mDungeonData.sDungeonLevel.Value / MoD2.ExpLevelPerAcc) * Common.DungeonFloorExp;

                mMonsterData.Exp += Mathf.CeilToInt((mMonsterData.Exp * 0.01f) * extraExpValue);
            }

            mMonsterData.Def = MoD2.Def + (int)((float)DaM2.MonsterLevel * (float)MoD2.DefLevelPerAcc);
            mMonsterData.Dex = MoD2.Dex + (int)((float)DaM2.MonsterLevel * (float)MoD2.DexLevelPerAcc);
            mMonsterData.AttributeType = (HDDefine.AttributeType)MoD2.attributeType;
            mMonsterData.AttributeCount = DaM2.AttributeStone;

            mMonsterData.GoldLevelPerAcc = MoD2.GoldLevelPerAcc;

            isHealer = MoD.isHealer;

            if ((DM.mNowViewDungeon == mDungeonData.mDungeonType))
            {
                // The retry button and hidden timer slider apply only to the dungeon in view, as
                // in the normal version.
                DM.GM.BossReTryButtonLabel.text = HDTextLanguage.TextManager.instance.GetText("Common_Challenge");
                DM.GM.PublicBossReTryButtonObject.SetActive(true);
                DM.GM.PublicBossTimeSlider.gameObject.SetActive(false);
            }

            HealCoolTime = 0f;
        }
        else
        {
            mMonsterData.MonsterName = HDTextLanguage.TextManager.instance.GetText(MoD.MonsterName);
            mMonsterData.mRewardType = HDDefine.RewardType.Gold;
            mMonsterData.mRewardValue = MoD.Gold;
            mMonsterData.MaxHP = (MoD.Hp) + (long)((float)DaM.MonsterLevel * (float)MoD.HpLevelPerAcc);
            mMonsterData.HP = mMonsterData.MaxHP;
            mMonsterData.BossMonsterLimitTime = DaM.LimitTime;
            mMonsterData.Exp = MoD.Exp;
            // 스테이지 층수에 따라 획득 경험치 증가
            if (MoD.ExpLevelPerAcc != 0)
            {
                int extraExpValue = (mDungeonData.sDungeonLevel.Value / MoD.ExpLevelPerAcc) * Common.DungeonFloorExp;

                mMonsterData.Exp += Mathf.CeilToInt((mMonsterData.Exp * 0.01f) * extraExpValue);
            }
            mMonsterData.Def = MoD.Def + (int)((float)DaM.MonsterLevel * (float)MoD.DefLevelPerAcc);
            mMonsterData.Dex = MoD.Dex + (int)((float)DaM.MonsterLevel * (float)MoD.DexLevelPerAcc);
            isHealer = MoD.isHealer;
            mMonsterData.Heal = MoD.Heal + (int)((float)DaM.MonsterLevel * (float)MoD.HealLevelPerAcc);
            mMonsterData.HealTime = MoD.HealSec;
            mMonsterData.AttributeType = (HDDefine.AttributeType)MoD.attributeType;
            mMonsterData.AttributeCount = DaM.AttributeStone;

            mMonsterData.GoldLevelPerAcc = MoD.GoldLevelPerAcc;

            HealCoolTime = 0f;

            // Maps Fire through Light onto ui_attribute_1 to 6 and Neutral onto ui_dungeon_29. Any
            // other value leaves the previous sprite name in place. This runs whichever dungeon is
            // in view.
            switch (mMonsterData.AttributeType)
            {
                case HDDefine.AttributeType.Fire:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_1";
                    break;
                case HDDefine.AttributeType.Water:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_2";
                    break;
                case HDDefine.AttributeType.Thunder:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_3";
                    break;
                case HDDefine.AttributeType.Earth:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_4";
                    break;
                case HDDefine.AttributeType.Dark:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_5";
                    break;
                case HDDefine.AttributeType.Light:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_6";
                    break;
                case HDDefine.AttributeType.Neutral:
                    DM.GM.mMonsterAttributeSprite.spriteName = "ui_dungeon_29";
                    break;
            }

            // Here only the start sound checks the dungeon in view. The effect, stage labels and
            // slider are updated for any gold dungeon that spawns a boss.
            if (DaM.isBoss == true)
            {
                mBossStageFlag = true;

                //■ 오디오 처리
                if (DM.mNowViewDungeon == mDungeonType && DM.mTownView == true)
                    HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.BossStart, 1f);

                mBossMonsterLimitTime = mMonsterData.BossMonsterLimitTime;

                BossEffect.SetActive(true);
                DM.GM.StartBossLabelEffect();

                DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_BossText"));
                DM.GM.StageLabel.text = mDungeonData.sDungeonLevel.Value == DM.mDungeonMonsterData.GetCount(mDungeonType) ? "MAX" : mDungeonData.sDungeonLevel.Value.ToString();

                DM.GM.PublicBossReTryButtonObject.SetActive(false);
                DM.GM.PublicBossTimeSlider.gameObject.SetActive(true);
                // Starts at 0, as in NormalMonsterChange, because the remaining time was just set
                // to the limit.
                DM.GM.PublicBossTimeSlider.value = 1f - (mBossMonsterLimitTime / mMonsterData.BossMonsterLimitTime);
            }
            else
            {
                BossEffect.SetActive(false);

                // Regular spawns hide the retry button and timer slider and show the stage number,
                // but only for the dungeon in view.
                if ((DM.mNowViewDungeon == mDungeonData.mDungeonType))
                {
                    DM.GM.PublicBossReTryButtonObject.SetActive(false);
                    DM.GM.PublicBossTimeSlider.gameObject.SetActive(false);

                    // 스테이지 레이블 출력
                    DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Stage"));
                    DM.GM.StageLabel.text = mDungeonData.sDungeonLevel.Value == DM.mDungeonMonsterData.GetCount(mDungeonType) ? "MAX" : mDungeonData.sDungeonLevel.Value.ToString();
                }
            }
        }

        // The HP slider and label are reset on every spawn, whether or not this dungeon is in
        // view.
        DM.GM.PublicHPSlider.value = 1f;
        DM.GM.HpLabel.text = string.Format("{0:#,##0} HP", mMonsterData.HP);

        // Gold dungeons always use the three special sprites with MoD's art, fitted to
        // SpecialMonsterSize by the longer-side ratio described above.
        for (int i = 0; i < 3; i++)
        {
            mSpecialMonsterSprites[i].atlas = DM.mMonsterAtlas[MoD.PrefabName];
            mSpecialMonsterSprites[i].spriteName = MoD.PrefabSkinName;
            mSpecialMonsterSprites[i].MakePixelPerfect();

            if (mSpecialMonsterSprites[i].width > mSpecialMonsterSprites[i].height)
            {
                float NormalMonsterSizeRatio = SpecialMonsterSize.Width / mSpecialMonsterSprites[i].width;
                mSpecialMonsterSprites[i].width = (int)(mSpecialMonsterSprites[i].width * NormalMonsterSizeRatio);
                mSpecialMonsterSprites[i].height = (int)(mSpecialMonsterSprites[i].height * NormalMonsterSizeRatio);
            }
            else
            {
                float NormalMonsterSizeRatio = SpecialMonsterSize.Height / mSpecialMonsterSprites[i].height;
                mSpecialMonsterSprites[i].width = (int)(mSpecialMonsterSprites[i].width * NormalMonsterSizeRatio);
                mSpecialMonsterSprites[i].height = (int)(mSpecialMonsterSprites[i].height * NormalMonsterSizeRatio);
            }
        }

        mSpecialMonsterSprites[0].alpha = 1f;
        mSpecialMonsterSprites[1].alpha = 1f;
        mSpecialMonsterSprites[2].alpha = 1f;
    }

    #endregion

    #endregion
}
