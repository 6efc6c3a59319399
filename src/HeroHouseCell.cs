/*
 * Fills one hero-house row for a dungeon: five heroes with names, job and grade sprites, levels
 * and equipment lock marks, plus the dungeon's own lock text. A dungeon's heroes sit in vHeroList
 * at index dungeonType × 5 + slot. Setting must run before Refresh, because it supplies the
 * dungeon type, DataManager and the shared builder that Refresh uses. The per-slot click handlers
 * forward to HeroLevelUp and ChangeJob, which open the matching popup for this dungeon and slot.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class HeroHouseCell : MonoBehaviour 
{
    public HDLabel[] NameLabels;
    public UISprite[] HeroSprites;
    public GameObject[] LockObjects;
    public HDLabel[] LockLabels;
    public HDLabel[] LevelLabels;
    public UISprite[] HeroGradeSprites;
    
    public HDLabel CellTitleLabel;
    public UISprite CellTitleBackground;
    public GameObject CellLockObject;
    public HDLabel CellLockLabel;
    /// <summary>
    /// Builds the multi-line lock text; it is reused and cleared for each dungeon case.
    /// </summary>
    private StringBuilder LockSB = new StringBuilder();

    private HDDefine.DungeonType mDungeonType;
    /// <summary>
    /// Shared builder for hero name keys, created once in the first Setting call.
    /// </summary>
    private StringBuilder sb;
    private DataManager DM;
    /// <summary>
    /// Set after the first Setting so that the equipment lock level labels are filled only once.
    /// </summary>
    private bool mInitFlag;
	// Use this for initialization
	void Start () 
	{
        
	}
	
	// Update is called once per frame
	void Update () 
	{

	}

    public void Setting(HDDefine.DungeonType type)
    {
        mDungeonType = type;
        DM = DataManager.instance;
        if (sb == null)
        {
            sb = new StringBuilder();
        }
        Refresh();
        // Only the first call fills the equipment lock level labels; later calls keep them, even
        // for another dungeon type. The loop assumes five LockLabels and five mOpenEquipLevel
        // entries.
        if (!mInitFlag)
        {
            // 딱 한번만 꺼낸다.
            for (int i = 0; i < 5; ++i)
            {
                LockLabels[i].SetText(DM.vDungeonDataList[type].mOpenEquipLevel[i].ToString());
            }
        }

        mInitFlag = true;
    }

    //영웅 설정이 바뀌었을때를 체크하기 위해
    public void Refresh()
    {
        for (int i = 0; i < NameLabels.Length; ++i)
        {
            sb.Remove(0, sb.Length);
            sb.Append("HeroName");
            // The name key uses a one-based hero number across all dungeons: dungeon type value 2
            // with slot 3 gives HeroName14.
            sb.Append(i + 1 + 5 * (int)mDungeonType);
            NameLabels[i].ForceText(HDTextLanguage.TextManager.instance.GetText(sb.ToString()));
        }
        for(int i = 0; i < HeroSprites.Length; ++i)
        {
            // Uses the same dungeonType × 5 + slot index as the name key, without the one-based
            // shift, so the slot 3 hero of dungeon 2 is vHeroList[13].
            HDStruct.HeroInfo tempInfo = DataManager.instance.vHeroList[i + 5 * (int)mDungeonType];
            HeroSprites[i].spriteName = DM.GetHeroJobSpriteName(tempInfo.nIndex, 0);
            HeroGradeSprites[i].spriteName = DM.GetHeroJobGradeSpriteName(tempInfo.nIndex, 0);
        }

        // The whole-cell lock cover is shown exactly when the dungeon is still locked.
        CellLockObject.SetActive(!DataManager.instance.vDungeonDataList[mDungeonType].mUnlockFlag);

        // The first dungeon type gets no lock text. For later locked dungeons, each case writes
        // one open-condition line per requirement from Common.DungeonOpenCondition[type, k], then
        // a closing line. NormalDungeon2 lists one condition, NormalDungeon3 two, RebirthDungeon
        // three and MagicDungeon four; other types leave the label as it was.
        if (mDungeonType > 0)
        {
            if (!DataManager.instance.vDungeonDataList[mDungeonType].mUnlockFlag)
            {
                switch (mDungeonType)
                {
                    case HDDefine.DungeonType.NormalDungeon2:
                        LockSB.Remove(0, LockSB.Length);
                        LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"),
                            HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"),
                            Common.DungeonOpenCondition[(int)mDungeonType,
                            0].ToString()
                            ));
                        LockSB.Append("\n");
                        LockSB.Append(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText2"));
                        CellLockLabel.ForceText(LockSB.ToString());
                        break;
                    case HDDefine.DungeonType.NormalDungeon3:
                        LockSB.Remove(0, LockSB.Length);
                        LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"),
                            HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"),
                            Common.DungeonOpenCondition[(int)mDungeonType, 0].ToString()));
                        LockSB.Append("\n");
                        LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"),
                            HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText2"),
                            Common.DungeonOpenCondition[(int)mDungeonType, 1].ToString()));
                        LockSB.Append("\n");
                        LockSB.Append(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText2"));
                        CellLockLabel.ForceText(LockSB.ToString());
                        break;
                    case HDDefine.DungeonType.RebirthDungeon:
                        LockSB.Remove(0, LockSB.Length);
                        LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"),
                            HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"),
                            Common.DungeonOpenCondition[(int)mDungeonType, 0].ToString()));
                        LockSB.Append("\n");
                        LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"),
                            HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText2"),
                            Common.DungeonOpenCondition[(int)mDungeonType, 1].ToString()));
                        LockSB.Append("\n");
                        LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"),
                            HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText3"),
                            Common.DungeonOpenCondition[(int)mDungeonType, 2].ToString()));
                        LockSB.Append("\n");
                        LockSB.Append(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText2"));
                        CellLockLabel.ForceText(LockSB.ToString());
                        break;
                    case HDDefine.DungeonType.MagicDungeon:
                        LockSB.Remove(0, LockSB.Length);
                        LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"),
                            HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText"),
                            Common.DungeonOpenCondition[(int)mDungeonType, 0].ToString()));
                        LockSB.Append("\n");
                        LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"),
                            HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText2"),
                            Common.DungeonOpenCondition[(int)mDungeonType, 1].ToString()));
                        LockSB.Append("\n");
                        LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"),
                            HDTextLanguage.TextManager.instance.GetText("ItemDungeonTitleText3"),
                            Common.DungeonOpenCondition[(int)mDungeonType, 2].ToString()));
                        LockSB.Append("\n");
                        LockSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText1"),
                             HDTextLanguage.TextManager.instance.GetText("RebirthDungeonTitleText"),
                             Common.DungeonOpenCondition[(int)mDungeonType, 3].ToString()));
                        LockSB.Append("\n");
                        LockSB.Append(HDTextLanguage.TextManager.instance.GetText("DungeonOpenText2"));
                        CellLockLabel.ForceText(LockSB.ToString());
                        break;
                }
            }
        }
        
        // A locked dungeon shows every equipment lock.
        if (!DataManager.instance.vDungeonDataList[mDungeonType].mUnlockFlag)
        {
            for (int i = 0; i < 5; ++i)
            {
                LockObjects[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < 5; ++i)
            {
                // The expression reduces to "not flagged open and the required level is above the
                // best level reached". A required level of 30 stays locked at best level 25, and
                // opens at 30 or when mOpenEquipFlag is set.
                LockObjects[i].SetActive(
                    !(DM.vDungeonDataList[mDungeonType].mOpenEquipFlag[i]
                    || !(DM.vDungeonDataList[mDungeonType].mOpenEquipLevel[i] > DM.vDungeonDataList[mDungeonType].sDungeonBestLevel.Value))
                    );
            }
        }

        for (int i = 0; i < LevelLabels.Length; ++i)
        {
            // nLevel is zero-based, so a stored 0 shows as Lv.1.
            LevelLabels[i].text = string.Format("Lv.{0}", (DataManager.instance.vHeroList[(int)mDungeonType * 5 + i].nLevel + 1));
        }
    }

    /// <summary>
    /// Buttons one to five map to slots 0 to 4; the same holds for the ChangeJob handlers.
    /// </summary>
    public void ClickHero1LevelUp()
    {
        HeroLevelUp(0);
    }
    public void ClickHero2LevelUp()
    {
        HeroLevelUp(1);
    }
    public void ClickHero3LevelUp()
    {
        HeroLevelUp(2);
    }
    public void ClickHero4LevelUp()
    {
        HeroLevelUp(3);
    }
    public void ClickHero5LevelUp()
    {
        HeroLevelUp(4);
    }
    private void HeroLevelUp(int index)
    {
        // A hero can level up only while its level is below the HeroHouse building level. With the
        // building at 3, a hero at nLevel 2 opens the popup and one at 3 gets the lack-of-level
        // toast.
        if (DataManager.instance.vVillageDataList[HDDefine.BuildingType.HeroHouse].mLevel > DataManager.instance.vHeroList[(int)mDungeonType * 5 + index].nLevel)
        {
            HeroLevelUpPopup HLUP = DormeBex.PopupManager.instance.CreatePopup<HeroLevelUpPopup>(HDDefine.PopupType.HeroLevelUpPopup);
            // The popup gets the dungeon type and the slot, not the vHeroList index.
            HLUP.Setting(mDungeonType, index);
        }
        else
        {
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("HeroLevelLackText"), false);
        }
    }

    public void ClickHero1ChangeJob()
    {
        ChangeJob(0);
    }
    public void ClickHero2ChangeJob()
    {
        ChangeJob(1);
    }
    public void ClickHero3ChangeJob()
    {
        ChangeJob(2);
    }
    public void ClickHero4ChangeJob()
    {
        ChangeJob(3);
    }
    public void ClickHero5ChangeJob()
    {
        ChangeJob(4);
    }
    private void ChangeJob(int index)
    {
        // Opening the job change while the job tutorial is incomplete ends the tutorial first.
        if (!DM.mTutorialJobCompleteFlag)
        {
            TutorialManager.instance.endTutorial();
        }
        // DungeonIndex*5+index //던전당 영웅이 5명이라서
        // 던전별로 받아둔 히어로 표지판에 맞는 이름과 번호가 셋팅되어있어서 그대로 보내면됨 .
        // 잡팝업으로 이동.
        JobChangePopup JCP = DormeBex.PopupManager.instance.CreatePopup<JobChangePopup>(HDDefine.PopupType.JobChangePopup);
        JCP.Setting(mDungeonType, index);
    }
}
