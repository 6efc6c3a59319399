/*
 * Holds one inventory item's state: status values, skills with per-skill-type bonus totals, fixed
 * attack range, rune slots and a selection flag. The copy constructor builds a separate object
 * from another one. SkillAbilityRefresh recomputes the bonus totals from the skills, and
 * AttackRefresh derives the attack range and stored DPS from grade, level and reinforcement.
 * GetDPS previews DPS at another level without changing anything. addExp applies experience,
 * raising the level and recomputing attack on each level-up.
 */
using System;
using System.Collections.Generic;

public class UniversalObject
{
	//기능이 없는 데이터
	public HDStatus stat;
	public HDDefine.UniversalType uType;
    public HDDefine.DungeonType eDungeonType = HDDefine.DungeonType.None;

    public Dictionary<HDDefine.EquipmentType, UniversalObject> vEquipment;
	public List<HDStruct.SkillItem> vSkill;
	public List<HDStruct.RuneItem> vRuneSlot;
	                

	//idx
	public int UniversalIndex;  // 리스트에서 본인의 index
	public int ItemInfoIndex;   // 테이블 데이터 리스트에서 본인의 index
	public string SpriteName;
	public string UniversalName;

    public Dictionary<HDDefine.SkillType, HDStruct.SkillAbilityValue> vSkillAbilityValue;
	public HDStruct.lMiniMax mFixAttack;

    //스킬관련
    public HDDefine.SkillUseState mActiveSkillUseState;
    public float mSkillCooltime;
    public float mSkillRetainTime;

    //This Universal Object is Select? or Not
    public bool mSelectItem;
    
    public UniversalObject()
	{
		stat = new HDStatus();
		
        vSkill = new List<HDStruct.SkillItem>();
        vSkill.Clear();

        // One zeroed entry per SkillType below Max, keyed 0 to Max - 1; SkillAbilityRefresh relies
        // on this to reset the entries by integer index.
        vSkillAbilityValue = new Dictionary<HDDefine.SkillType, HDStruct.SkillAbilityValue>();
        for(int i = 0; i < (int)HDDefine.SkillType.Max; ++i)
        {
            HDStruct.SkillAbilityValue mValue = new HDStruct.SkillAbilityValue();
            mValue.mSingle = 0;
            mValue.mMulti = 0;
            vSkillAbilityValue.Add((HDDefine.SkillType)i, mValue);
        }

        mFixAttack = new HDStruct.lMiniMax(true);
        vRuneSlot = new List<HDStruct.RuneItem>();
        mSelectItem = false;
	}

	/// <summary>
	/// Copies identity, skills, attack range, skill timers and status values into this object's own
	/// containers. The skill bonus table starts zeroed rather than copied, rune slots start empty
	/// and the selection flag is cleared.
	/// </summary>
	public UniversalObject(UniversalObject uo)
    {
        stat = new HDStatus();

        vSkill = new List<HDStruct.SkillItem>();
        vSkill.Clear();

        vSkillAbilityValue = new Dictionary<HDDefine.SkillType, HDStruct.SkillAbilityValue>();
        for (int i = 0; i < (int)HDDefine.SkillType.Max; ++i)
        {
            HDStruct.SkillAbilityValue mValue = new HDStruct.SkillAbilityValue();
            mValue.mSingle = 0;
            mValue.mMulti = 0;
            vSkillAbilityValue.Add((HDDefine.SkillType)i, mValue);
        }

        mFixAttack = new HDStruct.lMiniMax(true);

        uType = uo.uType;
        UniversalIndex = uo.UniversalIndex;
        ItemInfoIndex = uo.ItemInfoIndex;

        eDungeonType = uo.eDungeonType;

        SpriteName = uo.SpriteName;
        UniversalName = uo.UniversalName;

        // Each skill is rebuilt as a new SkillItem, field by field, instead of sharing the
        // source's list.
        for (int i = 0; i < uo.vSkill.Count; ++i)
        {
            HDStruct.SkillItem Sum = new HDStruct.SkillItem();
            Sum.nSkillIndex = uo.vSkill[i].nSkillIndex;
            Sum.mLevel = uo.vSkill[i].mLevel;
            Sum.mAbility = uo.vSkill[i].mAbility;
            Sum.mCoolTime = uo.vSkill[i].mCoolTime;
            Sum.mSkillInfo = uo.vSkill[i].mSkillInfo;

            vSkill.Add(Sum);
        }

        // Values are assigned into this object's own range, so the source's range is not shared.
        mFixAttack.Min.Value = uo.mFixAttack.Min.Value;
        mFixAttack.Max.Value = uo.mFixAttack.Max.Value;

        mActiveSkillUseState = uo.mActiveSkillUseState;
        mSkillCooltime = uo.mSkillCooltime;
        mSkillRetainTime = uo.mSkillRetainTime;



        stat.sLevel.Value = uo.stat.sLevel.Value;
        stat.sMaxLevel.Value = uo.stat.sMaxLevel.Value;
        stat.sGrade.Value = uo.stat.sGrade.Value;
        //ascension >1.1
        stat.sMaxGrade.Value = uo.stat.sMaxGrade.Value;
        stat.sTier.Value = uo.stat.sTier.Value;
        stat.sReinforcement.Value = uo.stat.sReinforcement.Value;
        stat.sMaxReinforcement.Value = uo.stat.sMaxReinforcement.Value;
        stat.sHp.Value = uo.stat.sHp.Value;
        stat.sMaxHp.Value = uo.stat.sMaxHp.Value;
        stat.sMinAtt.Value = uo.stat.sMinAtt.Value;
        stat.sMaxAtt.Value = uo.stat.sMaxAtt.Value;
        stat.sAttSpeed.Value = uo.stat.sAttSpeed.Value;

        stat.sCriticalDamage.Value = uo.stat.sCriticalDamage.Value;
        stat.sCriticalPercent.Value = uo.stat.sCriticalPercent.Value;
        stat.sDurability.Value = uo.stat.sDurability.Value;
        stat.sDurabilityMax.Value = uo.stat.sDurabilityMax.Value;

        stat.sExp.Value = uo.stat.sExp.Value;
        stat.sExpMax.Value = uo.stat.sExpMax.Value;
        stat.sDef.Value = uo.stat.sDef.Value;
        stat.sDex.Value = uo.stat.sDex.Value;
        stat.sDPS.Value = uo.stat.sDPS.Value;
        //갱신하기 전까지 아래 이값들 갱신안하므로 주의 할 것
        stat.sReinforceSuccessAccPercent.Value = uo.stat.sReinforceSuccessAccPercent.Value;
        stat.sReinforceAccPercent.Value = uo.stat.sReinforceAccPercent.Value;
        stat.sAttributeStoneMin.Value = uo.stat.sAttributeStoneMin.Value;
        stat.sAttributeStoneMax.Value = uo.stat.sAttributeStoneMax.Value;

        stat.sSellCost.Value = uo.stat.sSellCost.Value;

        stat.mAttributeType = uo.stat.mAttributeType;
        stat.mLock = uo.stat.mLock;
        stat.mUseFlag = uo.stat.mUseFlag;
        stat.mLegendFlag = uo.stat.mLegendFlag;
        vRuneSlot = new List<HDStruct.RuneItem>();
        mSelectItem = false;
    }    

public void SkillAbilityRefresh()
    {
        // Resets every entry by casting 0 to Count - 1 to SkillType, which matches the keys the
        // constructors add.
        for (int i = 0; i < vSkillAbilityValue.Count; ++i)
        {
            vSkillAbilityValue[(HDDefine.SkillType)i].mSingle = 0;
            vSkillAbilityValue[(HDDefine.SkillType)i].mMulti = 0;
        }

        for (int i = 0; i < vSkill.Count; ++i)
        {

            // Skill 0 always counts. Skill i counts only when its index is not -1 and
            // reinforcement is at least i + 1, so skill 1 needs 2 and skill 2 needs 3.
            if (i == 0 || (vSkill[i].nSkillIndex != -1 && stat.sReinforcement.Value >= 2 + (i - 1)))
            {
                if (vSkill[i].mSkillInfo.mTargetType == HDDefine.SkillTargetType.Single)
                {
                    // Bonus in whole percent is ceil(((level - 1) * mLevelPerAcc + mAbility) *
                    // 100). Level 3, 0.05 per level and base 0.1 give 0.2, added as 20 to the
                    // single or multi total depending on target type.
                    vSkillAbilityValue[vSkill[i].mSkillInfo.mSkillType].mSingle += UnityEngine.Mathf.CeilToInt(
                        ((vSkill[i].mLevel - 1) * vSkill[i].mSkillInfo.mLevelPerAcc + vSkill[i].mAbility) * 100);
                }
                else
                {
                    vSkillAbilityValue[vSkill[i].mSkillInfo.mSkillType].mMulti += UnityEngine.Mathf.CeilToInt(
                        ((vSkill[i].mLevel - 1) * vSkill[i].mSkillInfo.mLevelPerAcc + vSkill[i].mAbility) * 100);
                }                
            }
        }
    }
    public void InitAbility()
    {
        //공격력
        AttackRefresh();
    }

    public void AttackRefresh()
    {
        // Grade is used as grade - 1 for both the weapon table and Common.ReinforceAbilityValue.
        // The percent bonus is the table ability at the current level plus the reinforcement value
        // times reinforcement. For example, 20 + 5 * 2 = 30 gives 0.3, so attack 100 to 200
        // becomes 130 to 260.
        float mWeaponInfoAbility = 0;
        mWeaponInfoAbility += DataManager.instance.mWeaponeLevelData.GetWeaponInfo((HDDefine.Grade)(stat.sGrade.Value - 1), stat.sLevel.Value).mAbility;
        mWeaponInfoAbility += Common.ReinforceAbilityValue[stat.sGrade.Value - 1] * stat.sReinforcement.Value;
        mWeaponInfoAbility *= 0.01f;
        mFixAttack.Min.Value = this.stat.sMinAtt.Value + (long)(this.stat.sMinAtt.Value * mWeaponInfoAbility);
        mFixAttack.Max.Value = this.stat.sMaxAtt.Value + (long)(this.stat.sMaxAtt.Value * mWeaponInfoAbility);
        // DPS is the midpoint of the range divided by attack speed, truncated. Continuing the
        // example, 195 / 1.5 gives 130.
        stat.sDPS.Value = (long)(((mFixAttack.Min.Value + mFixAttack.Max.Value) * 0.5f) / stat.sAttSpeed.Value);
    }

    /// <summary>
    /// Same arithmetic as AttackRefresh with the level shifted by level, but returned instead of
    /// stored, so the object is not changed. A level of 0 gives the current DPS.
    /// </summary>
    public long GetDPS(int level = 0)
    {
        
        float mWeaponInfoAbility = 0;
        mWeaponInfoAbility += DataManager.instance.mWeaponeLevelData.GetWeaponInfo((HDDefine.Grade)(stat.sGrade.Value - 1), stat.sLevel.Value + level).mAbility;
        //ascension >1.1
        mWeaponInfoAbility += Common.ReinforceAbilityValue[stat.sGrade.Value - 1] * stat.sReinforcement.Value;
        mWeaponInfoAbility *= 0.01f;
        long mMinAtk = this.stat.sMinAtt.Value + (long)(this.stat.sMinAtt.Value * mWeaponInfoAbility);
        long mMaxAtk = this.stat.sMaxAtt.Value + (long)(this.stat.sMaxAtt.Value * mWeaponInfoAbility);

        return (long)(((mMinAtk + mMaxAtk) * 0.5f) / stat.sAttSpeed.Value);
    }



    


    /// <summary>
    /// Returns false without adding anything when already at max level. Otherwise it adds the
    /// experience and levels up while the total covers sExpMax, carrying the remainder. For
    /// example, 80 of 100 plus 150 makes 230, which becomes 130 at the next level and carries on if
    /// 130 reaches the new threshold. Returns whether any level was gained.
    /// </summary>
    public bool addExp(int exp)
    {
        if (stat.sLevel.Value == stat.sMaxLevel.Value)
            return false;

        bool bLevelUp = false;
        stat.sExp.Value += exp;

        while (true)
        {
            // Reaching max level ends the loop, and any leftover experience stays in sExp.
            if (stat.sLevel.Value < stat.sMaxLevel.Value)
            {
                if (stat.sExp.Value >= stat.sExpMax.Value)
                {
                    stat.sExp.Value -= stat.sExpMax.Value;
                    ++stat.sLevel.Value;
                    // The threshold for the new level is read before the next comparison.
                    stat.sExpMax.Value = DataManager.instance.mWeaponeLevelData.GetWeaponInfo(
                    (HDDefine.Grade)(stat.sGrade.Value - 1), stat.sLevel.Value).mExp;
                    bLevelUp = true;

                    // Each level-up also grants ForgeHouse building experience equal to the new
                    // threshold times Common.WeaponLevelUpPerExp.
                    DataManager.instance.BuidingExpUp(HDDefine.BuildingType.ForgeHouse, stat.sExpMax.Value * Common.WeaponLevelUpPerExp);
                    //레벨업하면 공격력을 다시 계산해줍니다.
                    AttackRefresh();
            }
                else
                    return bLevelUp;
            }
            else
                return bLevelUp;
        }
    }
}
