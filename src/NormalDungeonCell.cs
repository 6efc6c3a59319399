/*
 * Draws one dungeon entry: its lock conditions, level info, five hero portraits and five equipment
 * slots. Setting casts the index to DungeonType and reads that dungeon's DungeonObject from
 * DataManager. It then shows either the unlocked layout, with equipped items and grade stars, or
 * the locked layout with placeholder sprites. starSetting and legendStarSetting build grade sprite
 * names in a shared StringBuilder.
 */
using UnityEngine;
using System.Text;

public class NormalDungeonCell : MonoBehaviour {
	public UISprite[] HeroSprites;
	public UISprite[] HeroGradeSprites;
	public UISprite[] AttributeSprites;
	public UISprite[] ItemSprites;
	public UISprite[] ItemBackgroundSprites;
	public UISprite[] GradeSprites;
	public GameObject[] ItemLockObject;

	public HDLabel TitleLabel;
	public HDLabel GoButtonLabel;
	public HDLabel DungeonInfoLabel;
	public GameObject LockSprite;
	public HDLabel LockLabel;
	/// <summary>
	/// Builder for the lock-condition text; it is cleared before each build.
	/// </summary>
	StringBuilder LockSB = new StringBuilder();
	DungeonObject mDO;
	int mIndex;
	StringBuilder stringBuilder;
	/// <summary>
	/// Set on the first Setting call so the lock text is built only once; a later call with another
	/// index keeps the first text.
	/// </summary>
	bool mInitFlag = false;
	public void EnableInit() {

	}
	public void Setting(int DungeonIndex) {
		if(!mInitFlag) {
			mInitFlag = true;
			// Index 0 gets no lock text, and other indices get text only for the four types below.
			if(DungeonIndex > 0) {
				switch((HDDefine.DungeonType)DungeonIndex) {
				// Each type lists one more open condition than the type before it: NormalDungeon2
				// one, NormalDungeon3 two, RebirthDungeon three and MagicDungeon four. Each
				// condition comes from a column of Common.DungeonOpenCondition for this index, and
				// a closing line follows.
				case HDDefine.DungeonType.NormalDungeon2:
					LockSB.Remove(0, LockSB.Length);
					LockSB.Append (string.Format (HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"), Common.DungeonOpenCondition[DungeonIndex, 0].ToString()));
					LockSB.Append ("\n");
					LockSB.Append (HDTextLanguage.TextManager.instance.GetText("DungeonOpenText2"));
					LockLabel.ForceText (LockSB.ToString());
					break;
				case HDDefine.DungeonType.NormalDungeon3:
					LockSB.Remove(0, LockSB.Length);
					LockSB.Append ( string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"), Common.DungeonOpenCondition[DungeonIndex, 0].ToString()));
					LockSB.Append ("\n");
					LockSB.Append ( string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText2"), Common.DungeonOpenCondition[DungeonIndex, 1].ToString()));
					LockSB.Append ("\n");
					LockSB.Append (HDTextLanguage.TextManager.instance.GetText("DungeonOpenText2"));
					LockLabel.ForceText (LockSB.ToString());
					break;
				case HDDefine.DungeonType.RebirthDungeon:
					LockSB.Remove(0, LockSB.Length);
					LockSB.Append ( string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"), Common.DungeonOpenCondition[DungeonIndex, 0].ToString()));
					LockSB.Append ("\n");
					LockSB.Append ( string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText2"), Common.DungeonOpenCondition[DungeonIndex, 1].ToString()));
					LockSB.Append ("\n");
					LockSB.Append ( string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText3"), Common.DungeonOpenCondition[DungeonIndex, 2].ToString()));
					LockSB.Append ("\n");
					LockSB.Append (HDTextLanguage.TextManager.instance.GetText("DungeonOpenText2"));
					LockLabel.ForceText (LockSB.ToString());
					break;
				case HDDefine.DungeonType.MagicDungeon:
					LockSB.Remove(0, LockSB.Length);
					LockSB.Append ( string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"), Common.DungeonOpenCondition[DungeonIndex, 0].ToString()));
					LockSB.Append ("\n");
					LockSB.Append ( string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText2"), Common.DungeonOpenCondition[DungeonIndex, 1].ToString()));
					LockSB.Append ("\n");
					LockSB.Append ( string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText3"), Common.DungeonOpenCondition[DungeonIndex, 2].ToString()));
					LockSB.Append ("\n");
					LockSB.Append ( string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"), HDTextLanguage.TextManager.instance.GetText("RebirthDungeonTitleText"), Common.DungeonOpenCondition[DungeonIndex, 3].ToString()));
					LockSB.Append ("\n");
					LockSB.Append (HDTextLanguage.TextManager.instance.GetText("DungeonOpenText2"));
					LockLabel.ForceText (LockSB.ToString());
					break;
				}
			}
		}
		mIndex = DungeonIndex;
		// The integer index must equal the DungeonType value used as the list key.
		mDO = DataManager.instance.mDungeonObjectList[(HDDefine.DungeonType)mIndex];
		// The lock overlay shows exactly when the dungeon is not unlocked.
		LockSprite.SetActive (!mDO.mDungeonData.mUnlockFlag);
		if(mDO.mDungeonData.mUnlockFlag) {
			DungeonInfoLabel.gameObject.SetActive (true);
			DungeonInfoLabel.SetText (new string[] {"" + mDO.mDungeonData.sDungeonLevel.Value, "" + mDO.mDungeonData.mPartyLevel.Value});
			for(int i = 0 ; i < 5 ; i ++) {
					// Heroes come five per dungeon, so slot i of dungeon 2 asks for hero 10 + i.
					HeroSprites[i].spriteName = DataManager.instance.GetHeroJobSpriteName(i + DungeonIndex * 5, 0);
					HeroGradeSprites[i].spriteName = DataManager.instance.GetHeroJobGradeSpriteName(i + DungeonIndex * 5, 0);

					// Slots whose equip flag is not open show the lock object.
					ItemLockObject[i].SetActive(!mDO.mDungeonData.mOpenEquipFlag[i]);
					// A value of -1 marks a slot with no item; the else branch hides the item,
					// attribute and grade sprites.
					if(mDO.mDungeonData.mUseEquipIndex[i] != -1){
						ItemSprites[i].gameObject.SetActive (true);
						ItemSprites[i].spriteName = mDO.mDungeonEquipObjects[i].mUO.SpriteName;
						Util.PerfectRectSetting(GradeSprites[i], ItemSprites[i], 0.05f);
						AttributeSprites[i].gameObject.SetActive (true);
							AttributeSprites[i].spriteName = mDO.mDungeonEquipObjects[i].AttributeSprite.spriteName;
						GradeSprites[i].gameObject.SetActive (true);
						if(mDO.mDungeonEquipObjects[i].mUO.stat.mLegendFlag) {
							legendStarSetting (i, mDO.mDungeonEquipObjects[i].mUO.stat.sGrade.Value);
						}
						else
							starSetting(i, mDO.mDungeonEquipObjects[i].mUO.stat.sGrade.Value);

						if(mDO.mDungeonEquipObjects[i].mUO.stat.mLegendFlag) {
							// Legend items above level 30 (31 and up) use the transcend
							// background, and legendStarSetting uses the same threshold for the
							// star sprite.
							if(mDO.mDungeonEquipObjects[i].mUO.stat.sLevel.Value > 30)
								ItemBackgroundSprites[i].spriteName = "ui_transcend1";
							else 
								ItemBackgroundSprites[i].spriteName = "ItemBackground";
						}
						else
							ItemBackgroundSprites[i].spriteName = "ItemBackground";
					}
					else {
						ItemSprites[i].gameObject.SetActive(false);
						ItemBackgroundSprites[i].spriteName = "ItemBackground";
						AttributeSprites[i].gameObject.SetActive(false);
						GradeSprites[i].gameObject.SetActive(false);
					}
			}
		}
		else {
			for(int i = 0 ; i < 5 ; i ++) {
				// Locked dungeons use a number string as the sprite name, one higher than the
				// unlocked index, so dungeon 1 slot 0 shows "6".
				HeroSprites[i].spriteName = (i + 1 + DungeonIndex * 5).ToString();
				HeroGradeSprites[i].spriteName = "star1";
				ItemSprites[i].gameObject.SetActive(false);
				ItemBackgroundSprites[i].spriteName = "ItemBackground";
				AttributeSprites[i].gameObject.SetActive(false);
				GradeSprites[i].gameObject.SetActive(false);
				DungeonInfoLabel.gameObject.SetActive(false);
				ItemLockObject[i].SetActive(true);
			}
		}
	}
	void starSetting(int order, int Index) {
		if(stringBuilder == null)
			stringBuilder = new StringBuilder();
		// Clears the shared builder before reuse; for example, grade 3 gives "star3".
		stringBuilder.Remove(0, stringBuilder.Length);
		stringBuilder.Append("star");
		stringBuilder.Append(Index);
		GradeSprites[order].spriteName = stringBuilder.ToString();
	}
	void legendStarSetting(int order, int Index) {
		if(stringBuilder == null)
			stringBuilder = new StringBuilder();
		// Level 31 and above gives "ui_transcend" plus the grade; any lower level gives
		// "ui_legend_star" plus the grade.
		if(mDO.mDungeonEquipObjects[order].mUO.stat.sLevel.Value > 30) {
			stringBuilder.Remove(0, stringBuilder.Length);
			stringBuilder.Append("ui_transcend");
			stringBuilder.Append(Index);
			GradeSprites[order].spriteName = stringBuilder.ToString();
		}
		else {
			stringBuilder.Remove(0, stringBuilder.Length);
			stringBuilder.Append("ui_legend_star");
			stringBuilder.Append(Index);
			GradeSprites[order].spriteName = stringBuilder.ToString();
		}
	}
	void Start () {
	
	}
	
	void Update () {
	
	}
}
