/*
 * Drives one equipment slot in the dungeon UI, which shows a weapon from the inventory and reacts
 * to its use. InventorySetting or Refresh looks up the item by index and either fills the slot
 * through Setting or hides everything through Empty. Setting caches the item in mUO, and the later
 * calls UseDurability, ClickItem and RuneSpriteSetting read from that cached item. UseDurability
 * wears the weapon down and auto-repairs it when infinite repair or a ticket allows. Awake must
 * run before any other call, because it creates the DataManager reference and the shared
 * StringBuilder.
 */
using UnityEngine;

public class DungeonEquipObject : MonoBehaviour {
    public GameObject   StarParent;         //아이템 레벨 표기를 위한 별 지정

    public UISprite StarSprite;             // 별 스프라이트 지정 (1-5)
    public HDLabel   LevelLabel;             //레벨 표시를 위한 라벨
    public UISlider  DurabilitySlider;      // 내구도을 위한 슬라이더
    public HDLabel DurabilityLabel;
    public UISlider  AttackCoolTimeSlider;  // 쿨타임을 위한 슬라이더

    public GameObject AttackCoolTimeObject;

    public UISprite UniversalSprite;        // 유니버셜 스프라이트
    public GameObject UseSprite;            // 현재 착용중인 무기를 표시
    public UISprite UniversalBackground;
    public UIButton mUBackgroundButton;

    public HDLabel ReinforcementLabel;      //강화 레벨을 표시하기 위한 라벨
    public GameObject[] SelectButtons;

    public UniversalObject mUO;

     public GameObject LockObject;
     public GameObject InabilityObject;
     public HDLabel LockLabel;
    public TweenRotation mTR;

    public UISprite AttributeSprite;

    public DungeonObject mParentObject;
    public GameObject    mSkillUsePossibleEffect;
    public ParticleSystem mSkillUsePossibleEffectPS;

    public UISlider mSkillSlider;
    public ParticleSystem mLevelUpParticle;
    public TweenPosition mLevelUpTP;
    public TweenAlpha mLevelUpTA;

    public TweenPosition mSlotOpenTP;
    public TweenAlpha mSlotOpenTA;

    public ParticleSystem mAttUpParticle;
    public ParticleSystem mAttSpeedUpParticle;
    public ParticleSystem mCriticalUpParticle;
    public ParticleSystem mAttMaxUpParticle;

    public GameObject       mRepairObject;
    public UIWidget         RuneRectBasic;
    public UISprite         RuneSprite;

    /// <summary>
    /// Inventory index of the item shown; Empty sets it to -1, and ClickItem treats -1 as an empty
    /// slot.
    /// </summary>
    public int              mObjectIndex;
    private DataManager             DM;
    /// <summary>
    /// One buffer reused by every label and sprite-name string, so each use clears it first with
    /// Remove(0, Length).
    /// </summary>
    System.Text.StringBuilder       stringBuilder;
    /// <summary>
    /// Flipped on every UseDurability call so that only every second call actually reduces
    /// durability.
    /// </summary>
    private bool Durabilityflag;

	void Awake () {
        DM = DataManager.instance;
        stringBuilder = new System.Text.StringBuilder();
    }

    /// <summary>
    /// Behaves the same as Refresh: it stores the index, then fills the slot, or clears it if the
    /// inventory has no item there.
    /// </summary>
    public void InventorySetting(int Index,bool isUse = false)
    {
        mObjectIndex = Index;
        // Inventory에서 받아온오브젝트의 Sprite로 변경
        UniversalObject UO = DM.GetInventoryItem(Index);
        if (UO != null)
        {
            Setting(UO);
        }
        else
        {
            Empty();
        }
    }

    public void Refresh(int index)
    {
        mObjectIndex = index;
        // Inventory에서 받아온오브젝트의 Sprite로 변경
        UniversalObject UO = DM.GetInventoryItem(index);
        if (UO != null)
        {
            Setting(UO);
        }
        else
        {
            Empty();
        }
    }


    /// <summary>
    /// Builds the star sprite name from the grade, for example grade 4 gives "star4".
    /// </summary>
    void starSetting(int Index)
    {
        stringBuilder.Remove(0,stringBuilder.Length);
        stringBuilder.Append("star");
        stringBuilder.Append(Index);
        StarSprite.spriteName = stringBuilder.ToString();
    }
    /// <summary>
    /// Legendary items past level 30 get the transcend sprite family; for example, grade 3 at level
    /// 35 gives "ui_transcend3", and at level 30 it gives "ui_legend_star3".
    /// </summary>
    void legendStarSetting(int Index)
    {
        if (mUO.stat.sLevel.Value > 30)
        {
            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append("ui_transcend");
            stringBuilder.Append(Index);
            StarSprite.spriteName = stringBuilder.ToString();
        }
        else
        {
            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append("ui_legend_star");
            stringBuilder.Append(Index);
            StarSprite.spriteName = stringBuilder.ToString();
        }

    }
    /// <summary>
    /// Shows every visible part of the slot from one item and keeps that item in mUO for later
    /// durability, click and rune handling.
    /// </summary>
    void Setting(UniversalObject UO)
    {
        mUO = UO;
        UniversalSprite.gameObject.SetActive(true);
        UniversalSprite.spriteName = mUO.SpriteName;

        Util.PerfectRectSetting(StarSprite, UniversalSprite, 0.05f);

        StarParent.SetActive(true);
        if (mUO.stat.mLegendFlag)
        {
            legendStarSetting(mUO.stat.sGrade.Value);
        }
        else
        {
            starSetting(mUO.stat.sGrade.Value);
        }
        DurabilitySlider.gameObject.SetActive(true);
        AttackCoolTimeSlider.gameObject.SetActive(true);
        // 보상상자는 내구도를 가지고있지않아야한다
        if (mParentObject != null && (int)mParentObject.mDungeonType >= (int)HDDefine.DungeonType.GoldDungeon)
        {
            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append(mUO.stat.sDurabilityMax.Value);
            stringBuilder.Append("/");
            stringBuilder.Append(mUO.stat.sDurabilityMax.Value);
            DurabilityLabel.text = stringBuilder.ToString();
            DurabilitySlider.value = 1.0f;
            mRepairObject.SetActive(false);
        }
        else
        {
            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append(mUO.stat.sDurability.Value);
            stringBuilder.Append("/");
            stringBuilder.Append(mUO.stat.sDurabilityMax.Value);
            DurabilityLabel.text = stringBuilder.ToString();
            DurabilitySlider.value = (float)mUO.stat.sDurability.Value / (float)mUO.stat.sDurabilityMax.Value;
            // The repair marker appears only when durability is exactly zero.
            mRepairObject.SetActive(mUO.stat.sDurability.Value == 0);
        }

        LevelLabel.gameObject.SetActive(true);
        // For level 30 and above, this text is replaced further down by "Max" or "Max+n".
        LevelLabel.text = "LV." + mUO.stat.sLevel.Value;

        AttributeSprite.gameObject.SetActive(true);
        // Each attribute sets both the badge sprite and the start colour of the skill-ready
        // particle, so the glow matches the element. An attribute not listed here keeps the
        // previous sprite and colour.
        switch (mUO.stat.mAttributeType)
        {
            case HDDefine.AttributeType.Fire:
                AttributeSprite.spriteName = "ui_main_25";
                mSkillUsePossibleEffectPS.startColor = HDModel.HDUtil.hexToColor("e2251d");
            break;
            case HDDefine.AttributeType.Water:
                AttributeSprite.spriteName = "ui_main_27";
                mSkillUsePossibleEffectPS.startColor = HDModel.HDUtil.hexToColor("004ece");
            break;
            case HDDefine.AttributeType.Thunder:
                AttributeSprite.spriteName = "ui_main_28";
                mSkillUsePossibleEffectPS.startColor = HDModel.HDUtil.hexToColor("ffdb1e");
            break;
            case HDDefine.AttributeType.Earth:
                AttributeSprite.spriteName = "ui_main_26";
                mSkillUsePossibleEffectPS.startColor = HDModel.HDUtil.hexToColor("1eac06");
            break;
            case HDDefine.AttributeType.Light:
                AttributeSprite.spriteName = "ui_main_36";
                mSkillUsePossibleEffectPS.startColor = HDModel.HDUtil.hexToColor("cff8f6");
            break;
            case HDDefine.AttributeType.Dark:
                AttributeSprite.spriteName = "ui_main_29";
                mSkillUsePossibleEffectPS.startColor = HDModel.HDUtil.hexToColor("7900bc");
            break;
            case HDDefine.AttributeType.Neutral:
                AttributeSprite.spriteName = "ui_main_47";
                mSkillUsePossibleEffectPS.startColor = HDModel.HDUtil.hexToColor("a6a4a4");
            break;
        }

        // A reinforcement of zero hides the label. At the item's maximum, the value is wrapped in
        // a colour tag, for example "[FF5555]+10[-]".
        if (mUO.stat.sReinforcement.Value == 0)
        {
            ReinforcementLabel.gameObject.SetActive(false);
        }
        else
        {
            ReinforcementLabel.gameObject.SetActive(true);
            if (mUO.stat.sReinforcement.Value == mUO.stat.sMaxReinforcement.Value)
            {
                stringBuilder.Remove(0, stringBuilder.Length);
                stringBuilder.Append("[FF5555]+");
                stringBuilder.Append(mUO.stat.sReinforcement.Value);
                stringBuilder.Append("[-]");
                ReinforcementLabel.text = stringBuilder.ToString();
            }
            else
            {
                stringBuilder.Remove(0, stringBuilder.Length);
                stringBuilder.Append("+");
                stringBuilder.Append(mUO.stat.sReinforcement.Value);
                ReinforcementLabel.text = stringBuilder.ToString();
            }
        }
        // Only the first rune slot is ever shown. The rune area is touched only when a RuneSprite
        // is assigned.
        if (mUO.vRuneSlot.Count > 0)
        {
            if (RuneSprite != null)
            {
                			RuneRectBasic.gameObject.SetActive(true);
                RuneSpriteSetting();
            }
        }
        else
        {
            if (RuneSprite != null)
            {
                RuneRectBasic.gameObject.SetActive(false);
            }
        }


        // Legendary items above 30 show how far they are past the cap, for example level 34 gives
        // "Max+4", and they switch both the background and the button's normal sprite to the
        // transcend sprite. All other cases reset both to "ItemBackground", so a reused slot does
        // not keep an earlier item's look.
        if (mUO.stat.sLevel.Value >= 30)
        {
            
            if (mUO.stat.mLegendFlag)
            {
                if (mUO.stat.sLevel.Value > 30)
                {
                    if (LevelLabel != null)
                    {
                        LevelLabel.text = string.Format("Max+{0}", mUO.stat.sLevel.Value - 30);
                    }
                    if (UniversalBackground != null)
                    {
                        UniversalBackground.spriteName = "ui_transcend1";
                    }
                    if (mUBackgroundButton != null)
                    {
                        mUBackgroundButton.normalSprite = "ui_transcend1";
                    }
                }
                else
                {
                    if (LevelLabel != null)
                    {
                        LevelLabel.text = "Max";
                    }
                    if (UniversalBackground != null)
                    {
                        UniversalBackground.spriteName = "ItemBackground";
                    }
                    if (mUBackgroundButton != null)
                    {
                        mUBackgroundButton.normalSprite = "ItemBackground";
                    }
                }
            }
            else
            {
                if (LevelLabel != null)
                {
                    LevelLabel.text = "Max";
                }
                if (UniversalBackground != null)
                {
                    UniversalBackground.spriteName = "ItemBackground";
                }
                if (mUBackgroundButton != null)
                {
                    mUBackgroundButton.normalSprite = "ItemBackground";
                }
            }
        }
        else
        {
            
            if (UniversalBackground != null)
            {
                UniversalBackground.spriteName = "ItemBackground";
            }
            if (mUBackgroundButton != null)
            {
                mUBackgroundButton.normalSprite = "ItemBackground";
            }
        }
    }

    /// <summary>
    /// Hides every part of the slot and marks it empty with index -1. mUO still holds the last
    /// item, so callers rely on mObjectIndex rather than mUO to detect emptiness.
    /// </summary>
    public void Empty()
    {
        UniversalSprite.gameObject.SetActive(false);
        DurabilitySlider.gameObject.SetActive(false);
        LevelLabel.gameObject.SetActive(false);
        if (UseSprite != null)
        {
            UseSprite.SetActive(false);
        }
        ReinforcementLabel.gameObject.SetActive(false);
        StarParent.SetActive(false);
        AttributeSprite.gameObject.SetActive(false);
        AttackCoolTimeSlider.gameObject.SetActive(false);
        mRepairObject.SetActive(false);
        mSkillUsePossibleEffect.SetActive(false);
        mObjectIndex = -1;
        if (RuneRectBasic != null)
        {
            RuneRectBasic.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Because of the flag toggle, the first call only flips it and returns, the second applies the
    /// damage, and so on. Damage is subtracted before any repair check, so durability can drop
    /// below zero for a moment.
    /// </summary>
    public void UseDurability(int value)
    {
        Durabilityflag = !Durabilityflag;
        if (Durabilityflag)
        {
            return;
        }

        mUO.stat.sDurability.Value -= value; 
        
        // Infinite auto-repair is checked before tickets, so no ticket is used while it is on.
        if (mUO.stat.sDurability.Value <= 0 && DM.InfiniteAutoRepairFlag)
        {
            if (DM.mDungeonObjectList.ContainsKey(DM.mNowViewDungeon))
            {
                DM.mDungeonObjectList[DM.mNowViewDungeon].CommonUIRefresh();
            }
            // Forge experience scales with the missing durability. It is computed before
            // durability is restored, so a negative value counts too; for example, max 100 and
            // durability -1 give WeaponRepairPerExp × 101.
            DM.BuidingExpUp(HDDefine.BuildingType.ForgeHouse, (Common.WeaponRepairPerExp*(mUO.stat.sDurabilityMax.Value - mUO.stat.sDurability.Value)));

            mUO.stat.sDurability.Value = mUO.stat.sDurabilityMax.Value;
            DM.AddGuideCount(HDDefine.GuideMissionType.ItemRepair,0);
            
            mRepairObject.SetActive(false);
        }
        else if (mUO.stat.sDurability.Value <= 0 && DM.sAutoRepairTicket.Value > 0)
        {
			// One ticket is used per repair. The toast below shows the count left after this
			// decrement.
			DM.sAutoRepairTicket.Value -= 1;
            if (DM.mDungeonObjectList.ContainsKey(DM.mNowViewDungeon))
            {
                DM.mDungeonObjectList[DM.mNowViewDungeon].CommonUIRefresh();
            }

            DM.BuidingExpUp(HDDefine.BuildingType.ForgeHouse, (Common.WeaponRepairPerExp*(mUO.stat.sDurabilityMax.Value - mUO.stat.sDurability.Value)));

            mUO.stat.sDurability.Value = mUO.stat.sDurabilityMax.Value;
			DM.AddGuideCount(HDDefine.GuideMissionType.ItemRepair,0);

            DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("AutoRepairUseText"), DM.sAutoRepairTicket.Value));
			mRepairObject.SetActive(false);
        }
        else if (mUO.stat.sDurability.Value <= 0)
        {
            mUO.stat.sDurability.Value = 0;
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("WeaponIsBreakText"));
            mRepairObject.SetActive(true);
        }
        else
        {
            mRepairObject.SetActive(false);
        }

        // The label and slider are refreshed only in dungeon types below GoldDungeon, so the
        // full-durability display set by Setting stays in the others. With no parent, nothing is
        // refreshed here.
        if (mParentObject != null && (int)mParentObject.mDungeonType < (int)HDDefine.DungeonType.GoldDungeon)
        {
            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append(mUO.stat.sDurability.Value);
            stringBuilder.Append("/");
            stringBuilder.Append(mUO.stat.sDurabilityMax.Value);
            DurabilityLabel.text = stringBuilder.ToString();
            DurabilitySlider.value = (float)mUO.stat.sDurability.Value / (float)mUO.stat.sDurabilityMax.Value;
        }

    }

    /// <summary>
    /// Plays the level-up particle and the position and alpha tweens. Resetting right after
    /// Play(true) makes the tween restart from its start on each call, instead of carrying on from
    /// where it stopped.
    /// </summary>
    public void LevelUpEffect(){
        mLevelUpParticle.gameObject.SetActive(true);
        mLevelUpParticle.Play();

        mLevelUpTP.gameObject.SetActive(true);
        mLevelUpTP.Play(true);
        mLevelUpTP.ResetToBeginning();

        mLevelUpTA.Play(true);
        mLevelUpTA.ResetToBeginning();
    }

    /// <summary>
    /// Uses the same particle as the level-up effect but its own slot-open tweens.
    /// </summary>
    public void SlotOpenEffect()
    {
        mLevelUpParticle.gameObject.SetActive(true);
        mLevelUpParticle.Play();

        mSlotOpenTP.gameObject.SetActive(true);
        mSlotOpenTP.Play(true);
        mSlotOpenTP.ResetToBeginning();

        mSlotOpenTA.Play(true);
        mSlotOpenTA.ResetToBeginning();
    }

    /// <summary>
    /// A tap fires the active skill when the item's skill is Ready, durability is positive and the
    /// inability overlay is hidden. Otherwise, in dungeon types below GoldDungeon, a tap on a
    /// weapon at exactly zero durability opens the repair popup for this inventory index.
    /// </summary>
    public void ClickItem()
    {
        if (mObjectIndex != -1 && mUO != null && mUO.mActiveSkillUseState == HDDefine.SkillUseState.Ready && mUO.stat.sDurability.Value > 0
            && InabilityObject.activeSelf == false)
        {
            mUO.mActiveSkillUseState = HDDefine.SkillUseState.Use;
        }
        else if (mObjectIndex != -1 && mUO != null && mParentObject != null && (int)mParentObject.mDungeonType < (int)HDDefine.DungeonType.GoldDungeon && mUO.stat.sDurability.Value == 0)
        {
            RepairPopup Popup = DormeBex.PopupManager.instance.CreatePopup<RepairPopup>(HDDefine.PopupType.RepairPopup);
            Popup.Setting(mObjectIndex);
        }
    }

    /// <summary>
    /// Only the first entry is checked for null before every entry is set to the flag.
    /// </summary>
    public void SelectButtonActive(bool flag)
    {
        if (SelectButtons[0] != null)
        {
            for (int a = 0; a < SelectButtons.Length; a++)
            {
                SelectButtons[a].SetActive(flag);
            }
        }        
    }

    /// <summary>
    /// All the attack-up skill types, including every attribute variant, share one particle. Skill
    /// types not listed here show no effect.
    /// </summary>
    public void startSkillEffect(HDDefine.SkillType sType)
    {
        switch(sType)
        {
            case HDDefine.SkillType.Active_AttMaxUp:
                mAttMaxUpParticle.gameObject.SetActive(true);
                mAttMaxUpParticle.Play();
            break;
            case HDDefine.SkillType.Active_AttUp:
            case HDDefine.SkillType.Active_AttributeFireAttUp:
            case HDDefine.SkillType.Active_AttributeWaterAttUp:
            case HDDefine.SkillType.Active_AttributeThunderAttUp:
            case HDDefine.SkillType.Active_AttributeEarthAttUp:
            case HDDefine.SkillType.Active_AttributeDarkAttUp:
            case HDDefine.SkillType.Active_AttributeLightAttUp:
            case HDDefine.SkillType.Active_AttributeNeutralAttUp:
                mAttUpParticle.gameObject.SetActive(true);
                mAttUpParticle.Play();
            break;
            case HDDefine.SkillType.Active_AttSpeedUp:
                mAttSpeedUpParticle.gameObject.SetActive(true);
                mAttSpeedUpParticle.Play();
            break;
            case HDDefine.SkillType.Active_CriticalUp:
                mCriticalUpParticle.gameObject.SetActive(true);
                mCriticalUpParticle.Play();
            break;
        }
    }
    /// <summary>
    /// Sets the sprite for the first rune's type and reinforcement, sets it to native size, then
    /// scales it to fit the rune area minus a margin that depends on the rune type.
    /// </summary>
    void RuneSpriteSetting()
    {
        RuneSprite.spriteName = DM.GetRuneSpriteName(mUO.vRuneSlot[0].eRuneType, mUO.vRuneSlot[0].nRuneReinforce.Value);
        RuneSprite.MakePixelPerfect();
        float SizeDiff = .1f;
        switch(mUO.vRuneSlot[0].eRuneType)
        {
            case HDDefine.RuneType.Rectangle:
                SizeDiff = 0.2f;
                break;
            case HDDefine.RuneType.Pentagon:
                SizeDiff = 0.12f;
                break;
            case HDDefine.RuneType.Hexagon:
                SizeDiff = 0.12f;
                break;
            case HDDefine.RuneType.Triangle:
            default:
                SizeDiff = 0.12f;
                break;
        }
        // For example, an area width of 50, a sprite width of 40 and a Rectangle rune (0.2) give a
        // scale of 1.25 - 0.2 = 1.05, so the width becomes 42. The int casts truncate, and height
        // uses the same factor, which keeps the aspect ratio.
        float _size = ((float)RuneRectBasic.width / (float)RuneSprite.width) - SizeDiff;
        RuneSprite.width = (int)((float)RuneSprite.width * _size);
        RuneSprite.height = (int)((float)RuneSprite.height * _size);
    }
}
