using UnityEngine;
using DormeBex;
using HDDefine;
using HDSound;
using HDTextLanguage;

/// <summary>
/// Raises one skill of a weapon by a level. Setting shows the weapon's skills (SkillCell) and
/// selects the first; ClickSkill1..7 choose another. A level costs gold (mUpgradeCost plus
/// mUpgradeCostAcc per level already gained) and attribute stones of the weapon's element
/// (mAttributeStoneCost plus mAttributeStoneCostAcc per level). A skill at its sheet maximum, an
/// empty slot or a slot still locked by reinforcement cannot be raised.
/// </summary>
public class SkillUpPopup : PopupBase
{
    public SkillCell[] vSkillCell;
    public GameObject[] SelectObjects;
    public HDLabel NeedGoldLabel;
    public HDLabel NeedStoneLabel;
    public HDLabel GoldLabel;
    public HDLabel StoneLabel;
    public HDLabel SkillUpButtonLabel;
    public HDButton CloseButton;

    private DataManager DM;
    private UniversalObject mUO;
    private int mObjectIndex = -1;
    private int mSelectSkill = 0;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;
        SetAppearAnimationType(PopupAnimationType.Scale2);

        DM = DataManager.instance;
        DeleteDelegate = DeleteMethod;

        if (CloseButton != null)
        {
            CloseButton.NoButtonFlag = true;
        }
    }

    protected override void StartPopup()
    {
    }

    protected override void EnablePopup()
    {
    }

    protected override void DisablePopup()
    {
    }

    protected override void UpdatePopup()
    {
    }

    protected override void LateUpdatePopup()
    {
    }

    /// <summary>
    /// ItemIndex is the weapon's inventory (unique) index.
    /// </summary>
    public void Setting(int ItemIndex)
    {
        if (DM == null)
        {
            DM = DataManager.instance;
        }
        mObjectIndex = ItemIndex;
        mUO = DM.GetInventoryItem(ItemIndex);
        mSelectSkill = 0;
        Refresh();
    }

    public void Refresh()
    {
        if (mUO == null)
        {
            return;
        }

        for (int i = 0; i < vSkillCell.Length; i++)
        {
            if (i < mUO.vSkill.Count && mUO.vSkill[i].nSkillIndex != -1)
            {
                vSkillCell[i].gameObject.SetActive(true);
                vSkillCell[i].Setting(mObjectIndex, i);
            }
            else
            {
                vSkillCell[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < SelectObjects.Length; i++)
        {
            SelectObjects[i].SetActive(i == mSelectSkill);
        }

        GoldLabel.ForceText(string.Format(Common.numberFormat, DM.sGold.Value));
        StoneLabel.ForceText(string.Format(Common.numberFormat, DM.getAttributeGoods(AttributeGoodsType.Stone, mUO.stat.mAttributeType)));

        if (IsMaxLevel(mSelectSkill) || !IsSkillOpen(mSelectSkill))
        {
            NeedGoldLabel.ForceText("-");
            NeedStoneLabel.ForceText("-");
        }
        else
        {
            NeedGoldLabel.ForceText(string.Format(Common.numberFormat, GetGoldCost(mSelectSkill)));
            NeedStoneLabel.ForceText(string.Format(Common.numberFormat, GetStoneCost(mSelectSkill)));
        }
    }

    /// <summary>
    /// Slot 0 is always open; slot i≥1 needs a skill and reinforcement i+1 (as the battle counts).
    /// </summary>
    bool IsSkillOpen(int slot)
    {
        if (slot < 0 || slot >= mUO.vSkill.Count || mUO.vSkill[slot].nSkillIndex == -1)
        {
            return false;
        }
        return slot == 0 || mUO.stat.sReinforcement.Value >= 2 + (slot - 1);
    }

    bool IsMaxLevel(int slot)
    {
        if (slot < 0 || slot >= mUO.vSkill.Count)
        {
            return true;
        }
        return mUO.vSkill[slot].mLevel >= mUO.vSkill[slot].mSkillInfo.mMaxLevel;
    }

    /// <summary>
    /// Cost of the next level, e.g. base 1000 and 500 per level at level 3 gives 2000.
    /// </summary>
    long GetGoldCost(int slot)
    {
        HDStruct.SkillItem skill = mUO.vSkill[slot];
        return (long)skill.mSkillInfo.mUpgradeCost + (long)skill.mSkillInfo.mUpgradeCostAcc * (skill.mLevel - 1);
    }

    int GetStoneCost(int slot)
    {
        HDStruct.SkillItem skill = mUO.vSkill[slot];
        return skill.mSkillInfo.mAttributeStoneCost + skill.mSkillInfo.mAttributeStoneCostAcc * (skill.mLevel - 1);
    }

    void SelectSkill(int slot)
    {
        mSelectSkill = slot;
        Refresh();
    }

    public void ClickSkill1() { SelectSkill(0); }
    public void ClickSkill2() { SelectSkill(1); }
    public void ClickSkill3() { SelectSkill(2); }
    public void ClickSkill4() { SelectSkill(3); }
    public void ClickSkill5() { SelectSkill(4); }
    public void ClickSkill6() { SelectSkill(5); }
    public void ClickSkill7() { SelectSkill(6); }

    /// <summary>
    /// Pays gold and stones and raises the selected skill by one level; refused with a toast when
    /// the skill is locked, at its maximum, or a cost is not covered (nothing is paid then).
    /// </summary>
    public void ClickSkillUp()
    {
        if (mUO == null)
        {
            return;
        }
        if (!IsSkillOpen(mSelectSkill))
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_ConditionLack"), false);
            return;
        }
        if (IsMaxLevel(mSelectSkill))
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("SkillMaxLevelText"), false);
            return;
        }

        long gold = GetGoldCost(mSelectSkill);
        int stone = GetStoneCost(mSelectSkill);
        if (DM.sGold.Value < gold)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_GoldLack"), false);
            return;
        }
        if (DM.getAttributeGoods(AttributeGoodsType.Stone, mUO.stat.mAttributeType) < stone)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_AttributeStoneLack"), false);
            return;
        }

        DM.useGold(gold);
        DM.useAttributeGoods(AttributeGoodsType.Stone, mUO.stat.mAttributeType, stone);
        mUO.vSkill[mSelectSkill].mLevel++;
        mUO.SkillAbilityRefresh();

        // A weapon in use changes its dungeon's DPS at once.
        if (mUO.stat.mUseFlag && mUO.eDungeonType < DungeonType.Max && DM.mDungeonObjectList.ContainsKey(mUO.eDungeonType))
        {
            DM.mDungeonObjectList[mUO.eDungeonType].DungeonEquipInfoRefresh(false, false, false);
        }

        SoundManager.instance.SoundPlay(eSound.ReinforceSuccess, 1f);
        DM.SaveDataFile();
        Refresh();

        InventoryItemPopup itemPopup = PopupManager.instance.GetPopup<InventoryItemPopup>(PopupType.InventoryItemPopup);
        if (itemPopup != null)
        {
            itemPopup.Refresh();
        }
    }

    public void ClickClose()
    {
        ClosePopup();
    }

    private void DeleteMethod()
    {
        ClosePopup();
    }
}
