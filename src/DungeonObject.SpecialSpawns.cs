/*
 * Sets up the current monster for the weekly, treasure, world and dragon raid dungeon modes, and
 * holds a few combat helpers. The weekly, treasure and world methods follow the same path. Each
 * reads a table row for the current floor or level and picks a random monster index from that
 * row's range, rerolling if it repeats the previous prefab name. It then scales the monster's
 * stats by the row's monster level into mMonsterData and refreshes the attribute icon, boss or
 * stage labels, HP bar and sprites. UI widgets under DM.GM are touched only when
 * DM.mNowViewDungeon matches this dungeon, while state such as MonsterBackupName, mBossStageFlag,
 * mBossMonsterLimitTime and the world touch indices is kept on this object between calls.
 */
using UnityEngine;
using HDDefine;

public partial class DungeonObject : MonoBehaviour {

	/// <summary>
	/// Builds the next weekly-dungeon monster; the row lookup subtracts 1 from both
	/// mWeeklySelectFloor and the dungeon level, so both are held 1-based and the table is indexed
	/// from 0.
	/// </summary>
	void WeeklyMonsterChange() {
		HDStruct.WeeklyDungeonMonData tWeeklyDungeonMonData = 
			DM.mWeeklyDungeonData.GetMonsterInfo(mDungeonType, DM.mWeeklySelectFloor - 1, mDungeonData.sDungeonLevel.Value - 1);
		// UnityEngine.Random.Range with ints excludes its upper bound, so the +1 makes Max
		// inclusive: Min 3 and Max 5 can yield 3, 4 or 5.
		int tMonsterIndex = UnityEngine.Random.Range(tWeeklyDungeonMonData.MonsterIndex.Min, tWeeklyDungeonMonData.MonsterIndex.Max + 1);
		HDStruct.MonsterInfoData tMonsterInfoData = DataManager.instance.mMonsterData.GetData(tMonsterIndex);

		int tRepeat = 0;
		// Entered only when the first pick shares its prefab name with the previous monster; the
		// tRepeat check bounds the rerolls to at most 11, so a range holding a single prefab
		// cannot loop forever.
		while(MonsterBackupName.Equals(tMonsterInfoData.PrefabName)) {

			if(tRepeat > 10) {
				break;
			}

			tMonsterIndex = UnityEngine.Random.Range(tWeeklyDungeonMonData.MonsterIndex.Min, tWeeklyDungeonMonData.MonsterIndex.Max + 1);
			tMonsterInfoData = DataManager.instance.mMonsterData.GetData(tMonsterIndex);
			MonsterBackupName = tMonsterInfoData.PrefabName;
			tRepeat++;
		}

		// Stores this monster's prefab name so the next call compares its pick against it.
		MonsterBackupName = tMonsterInfoData.PrefabName;

		// mBossFailed is reset here only for the NormalDungeon3 type; other types keep their
		// value.
		if(mDungeonData.mDungeonType == DungeonType.NormalDungeon3) {
			mBossFailed = false;
		}
		
		mMonsterData.MonsterName = HDTextLanguage.TextManager.instance.GetText(tMonsterInfoData.MonsterName);
		mMonsterData.mRewardType = RewardType.Gold;
		mMonsterData.mRewardValue = tMonsterInfoData.Gold;
		// Max HP grows linearly with the row's monster level, computed in float and truncated to
		// long: Hp 1000, level 20 and HpLevelPerAcc 50 give 1000 + 1000 = 2000.
		mMonsterData.MaxHP = tMonsterInfoData.Hp + (long)((float)tWeeklyDungeonMonData.nMonsterLevel * (float)tMonsterInfoData.HpLevelPerAcc);
		// A new monster always starts at full HP.
		mMonsterData.HP = mMonsterData.MaxHP;
		mMonsterData.BossMonsterLimitTime = tWeeklyDungeonMonData.nLimitTime;
		mMonsterData.nMinDPS = tWeeklyDungeonMonData.nMinDPS;
		mMonsterData.nMidDPS = tWeeklyDungeonMonData.nMidDPS;
		mMonsterData.nMaxDPS = tWeeklyDungeonMonData.nMaxDPS;
		mMonsterData.Exp = tMonsterInfoData.Exp;
		// The zero check guards the integer division below. With level 25 and ExpLevelPerAcc 10,
		// tLevel is 2. If Common.DungeonFloorExp were 5, the bonus would be 10 percent, so Exp 100
		// becomes 100 + ceil(10) = 110.
		if(tMonsterInfoData.ExpLevelPerAcc != 0) {
			int DropExpValue;
			int tLevel = mDungeonData.sDungeonLevel.Value / tMonsterInfoData.ExpLevelPerAcc;
			DropExpValue = tLevel * Common.DungeonFloorExp;
			mMonsterData.Exp += Mathf.CeilToInt(mMonsterData.Exp * 0.01f * DropExpValue);
		}
		// Def, Dex and Heal use the same base plus level times per-level rate rule, truncated to
		// int.
		mMonsterData.Def = tMonsterInfoData.Def + (int)((float)tWeeklyDungeonMonData.nMonsterLevel * tMonsterInfoData.DefLevelPerAcc);
		mMonsterData.Dex = tMonsterInfoData.Dex + (int)((float)tWeeklyDungeonMonData.nMonsterLevel * tMonsterInfoData.DexLevelPerAcc);
		isHealer = tMonsterInfoData.isHealer;
		mMonsterData.Heal = tMonsterInfoData.Heal + (int)((float)tWeeklyDungeonMonData.nMonsterLevel * tMonsterInfoData.HealLevelPerAcc);
		mMonsterData.HealTime = tMonsterInfoData.HealSec;
		mMonsterData.AttributeType = tMonsterInfoData.attributeType;
		// Only the weekly mode copies a stone count from its row; the other modes set
		// AttributeCount to 0..0.
		mMonsterData.AttributeCount = tWeeklyDungeonMonData.AttributeStone;
		mMonsterData.GoldLevelPerAcc = tMonsterInfoData.GoldLevelPerAcc;
		
		// Restarts the heal timer so a healer monster does not inherit the previous monster's
		// cooldown.
		HealCoolTime = 0.0f;

		// Picks the shared attribute icon; an attribute not listed here leaves the previous sprite
		// name in place.
		switch(mMonsterData.AttributeType) {
		case AttributeType.Fire:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_1";
			break;
		case AttributeType.Water:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_2";
			break;
		case AttributeType.Thunder:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_3";
			break;
		case AttributeType.Earth:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_4";
			break;
		case AttributeType.Dark:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_5";
			break;
		case AttributeType.Light:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_6";
			break;
		case AttributeType.Neutral:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_dungeon_29";
			break;
		}
		
		// A boss row sets mBossStageFlag and starts the time limit; mBossStageFlag is only ever
		// set to true in these methods.
		if(tWeeklyDungeonMonData.bisBoss) {
			mBossStageFlag = true;
			
			// The boss sound needs both this dungeon in view and DM.mTownView set, while the UI
			// block below checks only the view.
			if(DM.mNowViewDungeon == mDungeonType && DM.mTownView) {
				HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.BossStart);	// 보스 시작
			}
			
			// The countdown restarts at the full limit taken from the row.
			mBossMonsterLimitTime = mMonsterData.BossMonsterLimitTime;
			
			if(DM.mNowViewDungeon == mDungeonData.mDungeonType) {
				BossEffect.SetActive(true);
				DM.GM.StartBossLabelEffect();
				DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_BossText"));
				// The label shows floor and level, so floor 3 at level 7 reads "3-7".
				DM.GM.StageLabel.text = string.Format("{0}-{1}", DM.mWeeklySelectFloor, mDungeonData.sDungeonLevel.Value.ToString());
				DM.GM.PublicBossReTryButtonObject.SetActive(false);
				DM.GM.PublicBossTimeSlider.gameObject.SetActive(true);
				// The slider shows elapsed time as 1 minus remaining over limit; with the timer
				// just reset to the full limit, this starts the bar at 0.
				DM.GM.PublicBossTimeSlider.value = 1.0f - (mBossMonsterLimitTime / mMonsterData.BossMonsterLimitTime);
			}
		}
		else {
			// The boss effect is hidden even when the dungeon is not in view, so it never stays on
			// after a boss.
			BossEffect.SetActive(false);
			
			if(DM.mNowViewDungeon == mDungeonData.mDungeonType) {
				DM.GM.PublicBossReTryButtonObject.SetActive(false);
				DM.GM.PublicBossTimeSlider.gameObject.SetActive(false);
				
				DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Stage"));
				DM.GM.StageLabel.text = string.Format("{0}-{1}", DM.mWeeklySelectFloor, mDungeonData.sDungeonLevel.Value.ToString());
			}

			// Runs after the view check, so for NormalDungeon3 the timer slider is turned back on
			// even though the block above hid it.
			if(mDungeonData.mDungeonType == DungeonType.NormalDungeon3) {
				DM.GM.PublicBossReTryButtonObject.SetActive(false);
				DM.GM.PublicBossTimeSlider.gameObject.SetActive(true);
			}
		}

		// Resets the HP bar to full and formats HP with thousands separators, for example 1234567
		// becomes "1,234,567 HP".
		if(DM.mNowViewDungeon == mDungeonData.mDungeonType) {
			DM.GM.PublicHPSlider.value = 1.0f;
			DM.GM.HpLabel.text = string.Format("{0:#,##0} HP", mMonsterData.HP);
		}

		// All three special sprites get the same atlas and skin. MakePixelPerfect resets each to
		// its native size, and the longer side is then scaled to SpecialMonsterSize while keeping
		// the aspect ratio. A 200x100 sprite with Width 150 gets offset 0.75 and becomes 150x75. A
		// square sprite goes to the height branch.
		for(int i=0; i<3; ++i) {
			mSpecialMonsterSprites[i].atlas = DM.mMonsterAtlas[tMonsterInfoData.PrefabName];
			mSpecialMonsterSprites[i].spriteName = tMonsterInfoData.PrefabSkinName;
			mSpecialMonsterSprites[i].MakePixelPerfect();

			if(mSpecialMonsterSprites[i].width > mSpecialMonsterSprites[i].height) {
				float tSizeOffset = SpecialMonsterSize.Width / mSpecialMonsterSprites[i].width;
				mSpecialMonsterSprites[i].width = (int)(mSpecialMonsterSprites[i].width * tSizeOffset);
				mSpecialMonsterSprites[i].height = (int)(mSpecialMonsterSprites[i].height * tSizeOffset);
			}
			else {
				float tSizeOffset = SpecialMonsterSize.Height / mSpecialMonsterSprites[i].height;
				mSpecialMonsterSprites[i].width = (int)(mSpecialMonsterSprites[i].width * tSizeOffset);
				mSpecialMonsterSprites[i].height = (int)(mSpecialMonsterSprites[i].height * tSizeOffset);
			}
		}

		// Restores full opacity on all three sprites.
		mSpecialMonsterSprites[0].alpha = 1.0f;
		mSpecialMonsterSprites[1].alpha = 1.0f;
		mSpecialMonsterSprites[2].alpha = 1.0f;
	}

	/// <summary>
	/// Same flow as WorldMonsterChange's weekly counterpart, but the treasure row is keyed only by
	/// the 1-based treasure floor and dungeon level, with no dungeon type. The stage label shows
	/// just the floor number.
	/// </summary>
	void TreasureMonsterChange() {
		HDStruct.TreasureDungeonMonData tTreasureDungeonMonData = 
			DM.mTreasureDungeonData.GetMonsterInfo(DM.mTreasureSelectFloor - 1, mDungeonData.sDungeonLevel.Value - 1);
		// The upper bound is exclusive here too, so +1 keeps Max inclusive.
		int tMonsterIndex = UnityEngine.Random.Range(tTreasureDungeonMonData.MonsterIndex.Min, tTreasureDungeonMonData.MonsterIndex.Max + 1);
		HDStruct.MonsterInfoData tMonsterInfoData = DataManager.instance.mMonsterData.GetData(tMonsterIndex);

		int tRepeat = 0;
		// Same bounded reroll against the previous prefab name, with at most 11 extra picks.
		while(MonsterBackupName.Equals(tMonsterInfoData.PrefabName)) {

			if(tRepeat > 10) {
				break;
			}

			tMonsterIndex = UnityEngine.Random.Range(tTreasureDungeonMonData.MonsterIndex.Min, tTreasureDungeonMonData.MonsterIndex.Max + 1);
			tMonsterInfoData = DataManager.instance.mMonsterData.GetData(tMonsterIndex);
			MonsterBackupName = tMonsterInfoData.PrefabName;
			tRepeat++;
		}

		MonsterBackupName = tMonsterInfoData.PrefabName;

		if(mDungeonData.mDungeonType == DungeonType.NormalDungeon3) {
			mBossFailed = false;
		}
		
		mMonsterData.MonsterName = HDTextLanguage.TextManager.instance.GetText(tMonsterInfoData.MonsterName);
		mMonsterData.mRewardType = RewardType.Gold;
		mMonsterData.mRewardValue = tMonsterInfoData.Gold;
		mMonsterData.MaxHP = tMonsterInfoData.Hp + (long)((float)tTreasureDungeonMonData.nMonsterLevel * (float)tMonsterInfoData.HpLevelPerAcc);
		mMonsterData.HP = mMonsterData.MaxHP;
		mMonsterData.BossMonsterLimitTime = tTreasureDungeonMonData.nLimitTime;
		mMonsterData.nMinDPS = tTreasureDungeonMonData.nMinDPS;
		mMonsterData.nMidDPS = tTreasureDungeonMonData.nMidDPS;
		mMonsterData.nMaxDPS = tTreasureDungeonMonData.nMaxDPS;
		mMonsterData.Exp = tMonsterInfoData.Exp;
		if(tMonsterInfoData.ExpLevelPerAcc != 0) {
			// Integer division by ExpLevelPerAcc means the bonus steps up only every
			// ExpLevelPerAcc levels.
			int tLevel = mDungeonData.sDungeonLevel.Value / tMonsterInfoData.ExpLevelPerAcc;
			int DropExpValue = tLevel * Common.DungeonFloorExp;
			mMonsterData.Exp += Mathf.CeilToInt(mMonsterData.Exp * 0.01f * DropExpValue);
		}
		mMonsterData.Def = tMonsterInfoData.Def + (int)((float)tTreasureDungeonMonData.nMonsterLevel * tMonsterInfoData.DefLevelPerAcc);
		mMonsterData.Dex = tMonsterInfoData.Dex + (int)((float)tTreasureDungeonMonData.nMonsterLevel * tMonsterInfoData.DexLevelPerAcc);
		isHealer = tMonsterInfoData.isHealer;
		mMonsterData.Heal = tMonsterInfoData.Heal + (int)((float)tTreasureDungeonMonData.nMonsterLevel * tMonsterInfoData.HealLevelPerAcc);
		mMonsterData.HealTime = tMonsterInfoData.HealSec;
		mMonsterData.AttributeType = tMonsterInfoData.attributeType;
		// C# requires every field of this local struct to be assigned before it is copied; both
		// are zero, so treasure monsters carry no attribute count.
		HDStruct.MiniMax tMiniMax;
		tMiniMax.Min = tMiniMax.Max = 0;
		mMonsterData.AttributeCount = tMiniMax;
		mMonsterData.GoldLevelPerAcc = tMonsterInfoData.GoldLevelPerAcc;
		
		HealCoolTime = 0.0f;

		switch(mMonsterData.AttributeType) {
		case AttributeType.Fire:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_1";
			break;
		case AttributeType.Water:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_2";
			break;
		case AttributeType.Thunder:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_3";
			break;
		case AttributeType.Earth:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_4";
			break;
		case AttributeType.Dark:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_5";
			break;
		case AttributeType.Light:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_6";
			break;
		case AttributeType.Neutral:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_dungeon_29";
			break;
		}
		
		// Boss handling matches the weekly mode except for the floor-only label.
		if(tTreasureDungeonMonData.bisBoss) {
			mBossStageFlag = true;
			
			if(DM.mNowViewDungeon == mDungeonType && DM.mTownView) {
				HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.BossStart);	// 보스 시작
			}
			
			mBossMonsterLimitTime = mMonsterData.BossMonsterLimitTime;
			
			if(DM.mNowViewDungeon == mDungeonData.mDungeonType) {
				BossEffect.SetActive(true);
				DM.GM.StartBossLabelEffect();
				DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_BossText"));
				DM.GM.StageLabel.text = DM.mTreasureSelectFloor.ToString();
				DM.GM.PublicBossReTryButtonObject.SetActive(false);
				DM.GM.PublicBossTimeSlider.gameObject.SetActive(true);
				// With the limit just reset, this starts the time bar at 0.
				DM.GM.PublicBossTimeSlider.value = 1.0f - (mBossMonsterLimitTime / mMonsterData.BossMonsterLimitTime);
			}
		}
		else {
			BossEffect.SetActive(false);
			
			if(DM.mNowViewDungeon == mDungeonData.mDungeonType) {
				DM.GM.PublicBossReTryButtonObject.SetActive(false);
				DM.GM.PublicBossTimeSlider.gameObject.SetActive(false);
				
				DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Stage"));
				DM.GM.StageLabel.text = DM.mTreasureSelectFloor.ToString();
			}

			// NormalDungeon3 again re-enables the timer slider after the view block may have
			// hidden it.
			if(mDungeonData.mDungeonType == DungeonType.NormalDungeon3) {
				DM.GM.PublicBossReTryButtonObject.SetActive(false);
				DM.GM.PublicBossTimeSlider.gameObject.SetActive(true);
			}
		}

		if(DM.mNowViewDungeon == mDungeonData.mDungeonType) {
			DM.GM.PublicHPSlider.value = 1.0f;
			DM.GM.HpLabel.text = string.Format("{0:#,##0} HP", mMonsterData.HP);
		}

		// Fits each special sprite into SpecialMonsterSize along its longer side, as in the weekly
		// mode.
		for(int i=0; i<3; ++i) {
			mSpecialMonsterSprites[i].atlas = DM.mMonsterAtlas[tMonsterInfoData.PrefabName];
			mSpecialMonsterSprites[i].spriteName = tMonsterInfoData.PrefabSkinName;
			mSpecialMonsterSprites[i].MakePixelPerfect();

			if(mSpecialMonsterSprites[i].width > mSpecialMonsterSprites[i].height) {
				float tSizeOffset = SpecialMonsterSize.Width / mSpecialMonsterSprites[i].width;
				mSpecialMonsterSprites[i].width = (int)(mSpecialMonsterSprites[i].width * tSizeOffset);
				mSpecialMonsterSprites[i].height = (int)(mSpecialMonsterSprites[i].height * tSizeOffset);
			}
			else {
				float tSizeOffset = SpecialMonsterSize.Height / mSpecialMonsterSprites[i].height;
				mSpecialMonsterSprites[i].width = (int)(mSpecialMonsterSprites[i].width * tSizeOffset);
				mSpecialMonsterSprites[i].height = (int)(mSpecialMonsterSprites[i].height * tSizeOffset);
			}
		}

		mSpecialMonsterSprites[0].alpha = 1.0f;
		mSpecialMonsterSprites[1].alpha = 1.0f;
		mSpecialMonsterSprites[2].alpha = 1.0f;
	}

	/// <summary>
	/// World-mode monster setup. The row is chosen only by the 1-based dungeon level. A boss also
	/// starts a touch challenge using WorldTouchSprites and WorldTouchParticles.
	/// </summary>
	void WorldMonsterChange() {
		HDStruct.WorldDungeonMonData tWorldDungeonMonData = 
			DM.mWorldMonsterData.GetMonsterInfo(mDungeonData.sDungeonLevel.Value - 1);
		int tMonsterIndex = UnityEngine.Random.Range(tWorldDungeonMonData.MonsterIndex.Min, tWorldDungeonMonData.MonsterIndex.Max + 1);
		HDStruct.MonsterInfoData tMonsterInfoData = DataManager.instance.mMonsterData.GetData(tMonsterIndex);

		int tRepeat = 0;
		// Bounded reroll against the previous prefab name.
		while(MonsterBackupName.Equals(tMonsterInfoData.PrefabName)) {

			if(tRepeat > 10) {
				break;
			}

			tMonsterIndex = UnityEngine.Random.Range(tWorldDungeonMonData.MonsterIndex.Min, tWorldDungeonMonData.MonsterIndex.Max + 1);
			tMonsterInfoData = DataManager.instance.mMonsterData.GetData(tMonsterIndex);
			MonsterBackupName = tMonsterInfoData.PrefabName;
			tRepeat++;
		}

		MonsterBackupName = tMonsterInfoData.PrefabName;

		if(mDungeonData.mDungeonType == DungeonType.NormalDungeon3) {
			mBossFailed = false;
		}
		
		mMonsterData.MonsterName = HDTextLanguage.TextManager.instance.GetText(tMonsterInfoData.MonsterName);
		mMonsterData.mRewardType = RewardType.Gold;
		mMonsterData.mRewardValue = tMonsterInfoData.Gold;
		mMonsterData.MaxHP = tMonsterInfoData.Hp + (long)((float)tWorldDungeonMonData.nMonsterLevel * (float)tMonsterInfoData.HpLevelPerAcc);
		mMonsterData.HP = mMonsterData.MaxHP;
		mMonsterData.BossMonsterLimitTime = tWorldDungeonMonData.nLimitTime;
		mMonsterData.nMinDPS = tWorldDungeonMonData.nMinDPS;
		mMonsterData.nMidDPS = tWorldDungeonMonData.nMidDPS;
		mMonsterData.nMaxDPS = tWorldDungeonMonData.nMaxDPS;
		mMonsterData.Exp = tMonsterInfoData.Exp;
		if(tMonsterInfoData.ExpLevelPerAcc != 0) {
			int tLevel = mDungeonData.sDungeonLevel.Value / tMonsterInfoData.ExpLevelPerAcc;
			int DropExpValue = tLevel * Common.DungeonFloorExp;
			mMonsterData.Exp += Mathf.CeilToInt(mMonsterData.Exp * 0.01f * DropExpValue);
		}
		mMonsterData.Def = tMonsterInfoData.Def + (int)((float)tWorldDungeonMonData.nMonsterLevel * tMonsterInfoData.DefLevelPerAcc);
		mMonsterData.Dex = tMonsterInfoData.Dex + (int)((float)tWorldDungeonMonData.nMonsterLevel * tMonsterInfoData.DexLevelPerAcc);
		isHealer = tMonsterInfoData.isHealer;
		mMonsterData.Heal = tMonsterInfoData.Heal + (int)((float)tWorldDungeonMonData.nMonsterLevel * tMonsterInfoData.HealLevelPerAcc);
		mMonsterData.HealTime = tMonsterInfoData.HealSec;
		mMonsterData.AttributeType = tMonsterInfoData.attributeType;
		HDStruct.MiniMax tMiniMax;
		// Chained assignment zeroes both fields so AttributeCount is 0..0.
		tMiniMax.Max = tMiniMax.Min = 0;
		mMonsterData.AttributeCount = tMiniMax;
		mMonsterData.GoldLevelPerAcc = tMonsterInfoData.GoldLevelPerAcc;
		
		HealCoolTime = 0.0f;

		switch(mMonsterData.AttributeType) {
		case AttributeType.Fire:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_1";
			break;
		case AttributeType.Water:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_2";
			break;
		case AttributeType.Thunder:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_3";
			break;
		case AttributeType.Earth:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_4";
			break;
		case AttributeType.Dark:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_5";
			break;
		case AttributeType.Light:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_attribute_6";
			break;
		case AttributeType.Neutral:
			DM.GM.mMonsterAttributeSprite.spriteName = "ui_dungeon_29";
			break;
		}
		
		// The touch challenge is set up before the sound and UI, and only for boss rows.
		if(tWorldDungeonMonData.bisBoss) {
			mBossStageFlag = true;

			// Resets the touch wait time from Common.WorldDungeonTouchRandomTime for this boss.
			mWorldTouchWaitTime = Common.WorldDungeonTouchRandomTime;
			// Copies the old target into mWorldTouchUserIndex, then rerolls from 0 to 3 (the upper
			// bound 4 is excluded) until the new target differs. Two bosses in a row therefore
			// never share a touch target, and the user index starts out unequal to the new target.
			mWorldTouchUserIndex = mWorldTouchIndex;
			while(mWorldTouchIndex == mWorldTouchUserIndex) {
				mWorldTouchIndex = (WorldMonsterTouchType)UnityEngine.Random.Range(0, 4);
			}

			// Hides all four touch markers, then shows and plays the particle only for the chosen
			// index, which is a valid array slot because it is cast from 0 to 3.
			for(int i=0; i<4; ++i) {
				WorldTouchSprites[i].gameObject.SetActive(false);
			}
			WorldTouchSprites[(int)mWorldTouchIndex].gameObject.SetActive(true);
			WorldTouchParticles[(int)mWorldTouchIndex].Play();
			
			if(DM.mNowViewDungeon == mDungeonType && DM.mTownView) {
				HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.BossStart);	// 보스 시작
			}
			
			mBossMonsterLimitTime = mMonsterData.BossMonsterLimitTime;
			
			if(DM.mNowViewDungeon == mDungeonData.mDungeonType) {
				BossEffect.SetActive(true);
				DM.GM.StartBossLabelEffect();
				DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_BossText"));
				// mWorldMapNowStageIndex is 0-based, so stage index 1 at level 4 shows "2-4".
				DM.GM.StageLabel.text = string.Format("{0}-{1}", DM.mWorldMapNowStageIndex + 1, mDungeonData.sDungeonLevel.Value.ToString());
				DM.GM.PublicBossReTryButtonObject.SetActive(false);
				DM.GM.PublicBossTimeSlider.gameObject.SetActive(true);
				DM.GM.PublicBossTimeSlider.value = 1.0f - (mBossMonsterLimitTime / mMonsterData.BossMonsterLimitTime);
			}
		}
		else {
			// Unlike the weekly and treasure modes, the world mode has no NormalDungeon3 case that
			// re-enables the timer.
			BossEffect.SetActive(false);
			
			if(DM.mNowViewDungeon == mDungeonData.mDungeonType) {
				DM.GM.PublicBossReTryButtonObject.SetActive(false);
				DM.GM.PublicBossTimeSlider.gameObject.SetActive(false);
				
				DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Stage"));
				DM.GM.StageLabel.text = string.Format("{0}-{1}", DM.mWorldMapNowStageIndex + 1, mDungeonData.sDungeonLevel.Value.ToString());
			}
		}

		if(DM.mNowViewDungeon == mDungeonData.mDungeonType) {
			DM.GM.PublicHPSlider.value = 1.0f;
			DM.GM.HpLabel.text = string.Format("{0:#,##0} HP", mMonsterData.HP);
		}

		// Same fit-to-SpecialMonsterSize scaling for the three special sprites.
		for(int i=0; i<3; ++i) {
			mSpecialMonsterSprites[i].atlas = DM.mMonsterAtlas[tMonsterInfoData.PrefabName];
			mSpecialMonsterSprites[i].spriteName = tMonsterInfoData.PrefabSkinName;
			mSpecialMonsterSprites[i].MakePixelPerfect();

			if(mSpecialMonsterSprites[i].width > mSpecialMonsterSprites[i].height) {
				float tSizeOffset = SpecialMonsterSize.Width / mSpecialMonsterSprites[i].width;
				mSpecialMonsterSprites[i].width = (int)(mSpecialMonsterSprites[i].width * tSizeOffset);
				mSpecialMonsterSprites[i].height = (int)(mSpecialMonsterSprites[i].height * tSizeOffset);
			}
			else {
				float tSizeOffset = SpecialMonsterSize.Height / mSpecialMonsterSprites[i].height;
				mSpecialMonsterSprites[i].width = (int)(mSpecialMonsterSprites[i].width * tSizeOffset);
				mSpecialMonsterSprites[i].height = (int)(mSpecialMonsterSprites[i].height * tSizeOffset);
			}
		}

		mSpecialMonsterSprites[0].alpha = 1.0f;
		mSpecialMonsterSprites[1].alpha = 1.0f;
		mSpecialMonsterSprites[2].alpha = 1.0f;
	}

	/// <summary>
	/// Sets up the dragon raid boss. The row, skill type, monster index and attribute all come from
	/// per-difficulty arrays indexed by (int)DM.mDifficultyType, so the enum's values must stay
	/// valid indices into those arrays. There is no random pick or reroll.
	/// </summary>
	void DragonRaidMonsterChange() {
		HDStruct.DragonRaidMonData tDragonRaidMonsterData = DM.mDragonRaidData.GetData(DM.mDifficultyType, DM.mTodayDragonSkillType[(int)DM.mDifficultyType]);
		HDStruct.MonsterInfoData tMonsterInfoData = DataManager.instance.mMonsterData.GetData(DM.mTodayDragonMonsterIndex[(int)DM.mDifficultyType]);

		// The backup name is updated so a later random mode can compare against the dragon's
		// prefab.
		MonsterBackupName = tMonsterInfoData.PrefabName;

		mBossFailed = false;
		
		mMonsterData.MonsterName = HDTextLanguage.TextManager.instance.GetText(tMonsterInfoData.MonsterName);
		mMonsterData.mRewardType = RewardType.Gold;
		mMonsterData.mRewardValue = tMonsterInfoData.Gold;
		// HP is read from the stored current value rather than set to MaxHP, so the fight can
		// start below full health.
		mMonsterData.MaxHP = DM.sDragonsMaxHp[(int)DM.mDifficultyType].Value;
		mMonsterData.HP = DM.sDragonsNowHp[(int)DM.mDifficultyType].Value;
		mMonsterData.BossMonsterLimitTime = tDragonRaidMonsterData.nLimitTime;
		mMonsterData.Exp = tMonsterInfoData.Exp;
		if(tMonsterInfoData.ExpLevelPerAcc != 0) {
			// Experience uses the same stepped percent bonus as the other modes, keyed by this
			// dungeon's level.
			int tLevel = mDungeonData.sDungeonLevel.Value / tMonsterInfoData.ExpLevelPerAcc;
			int DropExpValue = tLevel * Common.DungeonFloorExp;
			mMonsterData.Exp += Mathf.CeilToInt(mMonsterData.Exp * 0.01f * DropExpValue);
		}
		mMonsterData.Def = tMonsterInfoData.Def + (int)((float)tDragonRaidMonsterData.nMonsterLevel * tMonsterInfoData.DefLevelPerAcc);
		mMonsterData.Dex = tMonsterInfoData.Dex + (int)((float)tDragonRaidMonsterData.nMonsterLevel * tMonsterInfoData.DexLevelPerAcc);
		isHealer = tMonsterInfoData.isHealer;
		mMonsterData.Heal = tMonsterInfoData.Heal + (int)((float)tDragonRaidMonsterData.nMonsterLevel * tMonsterInfoData.HealLevelPerAcc);
		mMonsterData.HealTime = tMonsterInfoData.HealSec;
		mMonsterData.AttributeType = tMonsterInfoData.attributeType;
		HDStruct.MiniMax tMiniMax;
		tMiniMax.Max = tMiniMax.Min = 0;
		mMonsterData.AttributeCount = tMiniMax;
		mMonsterData.GoldLevelPerAcc = tMonsterInfoData.GoldLevelPerAcc;
		
		HealCoolTime = 0.0f;

		// The raid is always a boss fight, so the flag is set without a row check.
		mBossStageFlag = true;

		// Hides every world touch marker; the raid sets no touch target.
		for(int i=0; i<4; ++i) {
			WorldTouchSprites[i].gameObject.SetActive(false);
		}
		
		if(DM.mNowViewDungeon == mDungeonType && DM.mTownView) {
			HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.BossStart);	// 보스 시작
		}
			
		// Starts the countdown at the row's full limit.
		mBossMonsterLimitTime = mMonsterData.BossMonsterLimitTime;
			
		if(DM.mNowViewDungeon == mDungeonData.mDungeonType) {
			BossEffect.SetActive(true);
			DM.GM.StartBossLabelEffect();
			DM.GM.StageTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_BossText"));
			// The label uses the same 1-based world stage index and level format as the world
			// mode.
			DM.GM.StageLabel.text = string.Format("{0}-{1}", DM.mWorldMapNowStageIndex + 1, mDungeonData.sDungeonLevel.Value.ToString());
			DM.GM.PublicBossReTryButtonObject.SetActive(false);
			DM.GM.PublicBossTimeSlider.gameObject.SetActive(true);
			DM.GM.PublicBossTimeSlider.value = 1.0f - (mBossMonsterLimitTime / mMonsterData.BossMonsterLimitTime);

			DM.GM.PublicHPSlider.value = 1.0f;
			DM.GM.HpLabel.text = string.Format("{0:#,##0} HP", mMonsterData.HP);
		}

		// The raid draws on the single mMonsterSprite from the "Monster9" atlas rather than on the
		// three special sprites. Its sprite name is chosen by today's dragon attribute for the
		// current difficulty.
		mMonsterSprite.atlas = DM.mMonsterAtlas["Monster9"];
		AttributeSpriteSetting(true, AttributeType.Neutral);
		switch(DM.mTodayDragonAttributeType[(int)DM.mDifficultyType]) {
		case AttributeType.Fire:
			mMonsterSprite.spriteName = "monster100_0";
			break;
		case AttributeType.Water:
			mMonsterSprite.spriteName = "monster100_1";
			break;
		case AttributeType.Thunder:
			mMonsterSprite.spriteName = "monster100_2";
			break;
		case AttributeType.Earth:
			mMonsterSprite.spriteName = "monster100_3";
			break;
		case AttributeType.Dark:
			mMonsterSprite.spriteName = "monster100_4";
			break;
		case AttributeType.Light:
			mMonsterSprite.spriteName = "monster100_5";
			break;
		case AttributeType.Neutral:
			mMonsterSprite.spriteName = "monster100_6";
			break;
		}
		// Resets to native size before fitting the longer side to NormalMonsterSize, for example
		// 300x600 with Height 200 becomes 100x200.
		mMonsterSprite.MakePixelPerfect();
		
		if(mMonsterSprite.width > mMonsterSprite.height) {
			float tSizeOffset = NormalMonsterSize.Width / mMonsterSprite.width;
			mMonsterSprite.width = (int)(mMonsterSprite.width * tSizeOffset);
			mMonsterSprite.height = (int)(mMonsterSprite.height * tSizeOffset);
		}
		else {
			float tSizeOffset = NormalMonsterSize.Height / mMonsterSprite.height;
			mMonsterSprite.width = (int)(mMonsterSprite.width * tSizeOffset);
			mMonsterSprite.height = (int)(mMonsterSprite.height * tSizeOffset);
		}

		// Makes the dragon sprite fully opaque.
		mMonsterSprite.alpha = 1.0f;
   	}

	/// <summary>
	/// Chooses one of three percentages by where mLongDPS falls against the monster's DPS bounds;
	/// the array must hold at least three entries. With min 100 and max 500, DPS 50 returns [0],
	/// DPS 100 to 500 returns [1], and DPS 501 returns [2]. nMidDPS is not used.
	/// </summary>
	private float GetDPSPlusPercent(float[] percent) {
		if(mLongDPS < mMonsterData.nMinDPS)	{ return percent[0]; }
		if(mLongDPS > mMonsterData.nMaxDPS)	{ return percent[2]; }

		return percent[1];
	}

	/// <summary>
	/// Reads only the first rune slot and returns its value times 100, so 0.15 gives 15. It returns
	/// 0 when there are no slots or when rune type, ability type and the stats of UO do not match
	/// the requested kind.
	/// </summary>
	public float GetRuneAbilityValue(RuneGetAbilityType rType, UniversalObject UO) {
		if(UO.vRuneSlot.Count > 0) {
			switch(rType) {
			case RuneGetAbilityType.AttackUp:
				switch(UO.vRuneSlot[0].eRuneType) {
				case RuneType.Triangle:
					switch(UO.vRuneSlot[0].eRuneAbilityType) {
					case RuneAbilityType.Triangle_4AttackUp:
					case RuneAbilityType.Triangle_6AttackUp:
						// Either ability of the even pair matches grade 4 or 6, so a 4-grade
						// ability also applies at grade 6.
						if(UO.stat.sGrade.Value == 4 || UO.stat.sGrade.Value == 6) {
							return UO.vRuneSlot[0].sRuneAbilityValue.Value * 100.0f;
						}
						break;
					case RuneAbilityType.Triangle_5AttackUp:
					case RuneAbilityType.Triangle_7AttackUp:
						// Likewise, either ability of the odd pair matches grade 5 or 7.
						if(UO.stat.sGrade.Value == 5 || UO.stat.sGrade.Value == 7) {
							return UO.vRuneSlot[0].sRuneAbilityValue.Value * 100.0f;
						}
						break;
					}
					break;
				case RuneType.Rectangle:
					// Subtracting two values of the same enum gives their integer distance. The
					// rule therefore relies on the Rectangle abilities being declared in the same
					// order as the attribute values, starting from Rectangle_FireAttackUp: an
					// attribute with value 2 needs Rectangle_FireAttackUp + 2.
					if((int)UO.stat.mAttributeType == UO.vRuneSlot[0].eRuneAbilityType - RuneAbilityType.Rectangle_FireAttackUp) {
						return UO.vRuneSlot[0].sRuneAbilityValue.Value * 100.0f;
					}
					break;
				}
				break;
			case RuneGetAbilityType.CriticalUp:
				switch(UO.vRuneSlot[0].eRuneType) {
				case RuneType.Pentagon:
					switch(UO.vRuneSlot[0].eRuneAbilityType) {
					case RuneAbilityType.Pentagon_4CriticalUp:
					case RuneAbilityType.Pentagon_6CriticalUp:
						// Critical runes use the same even-grade pairing as the attack runes.
						if(UO.stat.sGrade.Value == 4 || UO.stat.sGrade.Value == 6) {
							return UO.vRuneSlot[0].sRuneAbilityValue.Value * 100.0f;
						}
						break;
					case RuneAbilityType.Pentagon_5CriticalUp:
					case RuneAbilityType.Pentagon_7CriticalUp:
						// Odd-grade pairing for critical runes, grades 5 or 7.
						if(UO.stat.sGrade.Value == 5 || UO.stat.sGrade.Value == 7) {
							return UO.vRuneSlot[0].sRuneAbilityValue.Value * 100.0f;
						}
						break;
					}
					break;
				case RuneType.Hexagon:
					// Hexagon abilities must follow attribute order from Hexagon_FireCriticalUp,
					// as the Rectangle rule above does.
					if((int)UO.stat.mAttributeType == UO.vRuneSlot[0].eRuneAbilityType - RuneAbilityType.Hexagon_FireCriticalUp) {
						return UO.vRuneSlot[0].sRuneAbilityValue.Value * 100.0f;
					}
					break;
				}
				break;
			case RuneGetAbilityType.AttackMaxUp:
				switch(UO.vRuneSlot[0].eRuneType) {
				case RuneType.Circle:
					switch(UO.vRuneSlot[0].eRuneAbilityType) {
					case RuneAbilityType.Circle_4MaxAttackUp:
					case RuneAbilityType.Circle_6MaxAttackUp:
						if(UO.stat.sGrade.Value == 4 || UO.stat.sGrade.Value == 6) {
							return UO.vRuneSlot[0].sRuneAbilityValue.Value * 100.0f;
						}
						break;
					case RuneAbilityType.Circle_5MaxAttackUp:
					case RuneAbilityType.Circle_7MaxAttackUp:
						// Odd-grade pairing for max-attack runes, grades 5 or 7.
						if(UO.stat.sGrade.Value == 5 || UO.stat.sGrade.Value == 7) {
							return UO.vRuneSlot[0].sRuneAbilityValue.Value * 100.0f;
						}
						break;
					}
					break;
				case RuneType.Star:
					// Star abilities are offset from Star_FireMaxAttackUp by the attribute's
					// integer value.
					if((int)UO.stat.mAttributeType == UO.vRuneSlot[0].eRuneAbilityType - RuneAbilityType.Star_FireMaxAttackUp) {
						return UO.vRuneSlot[0].sRuneAbilityValue.Value * 100.0f;
					}
					break;
				}
				break;
			}
		}

		return 0.0f;
	}

	/// <summary>
	/// Handles a tap on the top-left touch zone. It does nothing outside the world dungeon or
	/// before a boss has set mBossStageFlag.
	/// </summary>
	public void ClickWorldLeftTopTouch() {
		if(mDungeonType != DungeonType.WorldDungeon || mBossStageFlag == false) {
			return;
		}

		// Places the touch position a quarter of the rect's size left and up from its centre: a
		// 400x200 rect gives (-100, 50).
		WorldTouchPos = new Vector2(WorldTouchRect.width * -0.25f, WorldTouchRect.height * 0.25f);

		// Records LeftTop as the user's choice; WorldMonsterChange overwrites this with the old
		// target when the next boss appears.
		mWorldTouchUserIndex = WorldMonsterTouchType.LeftTop;
	}
}
