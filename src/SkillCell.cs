using UnityEngine;
using HDTextLanguage;

/// <summary>
/// One skill row of a weapon: icon, name, level and effect text. Slot 0 always applies; slot i≥1
/// applies only from reinforcement i+1 (as UniversalObject.SkillAbilityRefresh counts it), so
/// below that the row shows as locked with the reinforcement it needs.
/// </summary>
public class SkillCell : MonoBehaviour
{
    public UISprite SkillSprite;
    public HDLabel NameLabel;
    public HDLabel LevelLabel;
    public HDLabel CommentLabel;
    public GameObject LockObject;
    public HDLabel LockLabel;

    public int mItemIndex = -1;
    public int mSkillSlot = -1;

    /// <summary>
    /// Draws skill slot SkillSlot of the inventory item ItemIndex.
    /// </summary>
    public void Setting(int ItemIndex, int SkillSlot)
    {
        mItemIndex = ItemIndex;
        mSkillSlot = SkillSlot;

        UniversalObject UO = DataManager.instance.GetInventoryItem(ItemIndex);
        if (UO == null || UO.vSkill.Count <= SkillSlot)
        {
            return;
        }
        HDStruct.SkillItem skill = UO.vSkill[SkillSlot];
        HDStruct.SkillInfo info = skill.mSkillInfo;

        if (SkillSprite != null)
        {
            SkillSprite.spriteName = info.mImageName;
        }

        NameLabel.ForceText(TextManager.instance.GetText(info.mName));

        // Level 1 is the base; the cap comes from the sheet, e.g. "Lv.3/10".
        LevelLabel.ForceText(string.Format("Lv.{0}/{1}", skill.mLevel, info.mMaxLevel));

        // Same value the battle uses: a whole percent, rounded up. Level 3 with 0.05 per level
        // and base 0.1 gives 20.
        int value = Mathf.CeilToInt(((skill.mLevel - 1) * info.mLevelPerAcc + skill.mAbility) * 100);
        CommentLabel.ForceText(string.Format(TextManager.instance.GetText(info.mComment), value));

        bool locked = SkillSlot != 0 && UO.stat.sReinforcement.Value < 2 + (SkillSlot - 1);
        if (LockObject != null)
        {
            LockObject.SetActive(locked);
        }
        if (LockLabel != null)
        {
            LockLabel.gameObject.SetActive(locked);
            LockLabel.ForceText(string.Format("+{0}", SkillSlot + 1));
        }
    }
}
