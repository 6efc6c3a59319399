using UnityEngine;
using DormeBex;
using HDDefine;
using HDSound;
using HDTextLanguage;

/// <summary>
/// Forge page of one legend weapon (entry Index of the forge list and of the LegendForge sheet):
/// the weapon, its three open conditions with the player's progress, and the cost. ClickForge makes
/// the weapon when it is open (the first entry always is; the others need all three conditions) and
/// the gold (nCost) and the attribute stones of its element (nNeedAttributeStone) are there.
/// </summary>
public class LegendForgeItemPopup : PopupBase
{
    public LegendForgeObject mForgeObject;
    public HDLabel NameLabel;
    public HDLabel[] ConditionLabels;
    public GameObject[] ConditionCompleteObjects;
    public HDLabel NeedGoldLabel;
    public HDLabel NeedStoneLabel;
    public GameObject ForgeButtonObject;
    public GameObject LockObject;
    public HDButton CloseButton;

    private DataManager DM;
    /// <summary>
    /// Stays -1 until Setting runs, and ClickForge does nothing while the index is out of range.
    /// </summary>
    private int mIndex = -1;
    private HDStruct.LegendForgeData mForgeData;
    private HDStruct.WeaponInfo mWeaponInfo;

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

    public void Setting(int Index)
    {
        if (DM == null)
        {
            DM = DataManager.instance;
        }
        // mIndex is stored before the range check, so an invalid Index leaves the page unfilled
        // and makes ClickForge return at once.
        mIndex = Index;
        if (Index < 0 || Index >= DM.mLegendForgeInfoList.Count)
        {
            return;
        }
        // The same Index is used for the LegendForge sheet and for mLegendForgeInfoList, so both
        // must hold their entries in the same order.
        mForgeData = DM.mLegendForgeData.GetData(Index);
        mWeaponInfo = DM.mWeaponData.GetWeaponInfo(DM.mLegendForgeInfoList[Index].nWeaponIndex);

        if (mForgeObject != null)
        {
            mForgeObject.ObjectInit(Index);
        }
        NameLabel.ForceText(TextManager.instance.GetText(mWeaponInfo.mName));

        // At most three conditions are shown, even if there are more labels.
        for (int i = 0; i < ConditionLabels.Length && i < 3; i++)
        {
            LegendForgeOpenType openType;
            int target;
            int value;
            GetCondition(i, out openType, out target, out value);
            int have = DM.GetLegendForgeItemNow(target, openType);
            // A target that is not a known weapon is shown as its number.
            string targetName = DM.mWeaponData.IsExistWeapon(target) ? TextManager.instance.GetText(DM.mWeaponData.GetWeaponInfo(target).mName) : target.ToString();
            string key = openType == LegendForgeOpenType.Reinforce ? "LegendForgeConditionReinforceText" : "LegendForgeConditionGetText";
            // e.g. "<weapon> 2/3": the player's count (or reinforce) against the one needed.
            ConditionLabels[i].ForceText(string.Format("{0} {1}/{2}", string.Format(TextManager.instance.GetText(key), targetName), Mathf.Min(have, value), value));
            // A condition is marked complete only if it has a matching object, and only once have
            // reaches value.
            if (ConditionCompleteObjects.Length > i)
            {
                ConditionCompleteObjects[i].SetActive(have >= value);
            }
        }

        NeedGoldLabel.ForceText(string.Format(Common.numberFormat, mForgeData.nCost.Value));
        NeedStoneLabel.ForceText(string.Format(Common.numberFormat, mForgeData.nNeedAttributeStone));

        // The lock and the forge button are never shown together.
        bool open = IsOpen();
        if (LockObject != null)
        {
            LockObject.SetActive(!open);
        }
        if (ForgeButtonObject != null)
        {
            ForgeButtonObject.SetActive(open);
        }
    }

    /// <summary>
    /// Any i other than 1 or 2 gives condition 1.
    /// </summary>
    void GetCondition(int i, out LegendForgeOpenType openType, out int target, out int value)
    {
        switch (i)
        {
            case 1:
                openType = mForgeData.eOpenType2;
                target = mForgeData.nTarget2;
                value = mForgeData.nConditionValue2;
                break;
            case 2:
                openType = mForgeData.eOpenType3;
                target = mForgeData.nTarget3;
                value = mForgeData.nConditionValue3;
                break;
            default:
                openType = mForgeData.eOpenType1;
                target = mForgeData.nTarget1;
                value = mForgeData.nConditionValue1;
                break;
        }
    }

    /// <summary>
    /// Same rule as LegendForgeObject's lock: entry 0 is always open, the others need each
    /// condition's count or reinforce to reach its value.
    /// </summary>
    public bool IsOpen()
    {
        // Entry 0 opens without any condition.
        if (mIndex == 0)
        {
            return true;
        }
        for (int i = 0; i < 3; i++)
        {
            LegendForgeOpenType openType;
            int target;
            int value;
            GetCondition(i, out openType, out target, out value);
            // A condition of any other open type keeps the entry locked.
            if (openType != LegendForgeOpenType.GetCount && openType != LegendForgeOpenType.Reinforce)
            {
                return false;
            }
            if (DM.GetLegendForgeItemNow(target, openType) < value)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Refused with a toast (nothing paid) when locked, short of gold or stones, or the inventory
    /// is full; otherwise pays and stores the weapon.
    /// </summary>
    public void ClickForge()
    {
        if (mIndex < 0 || mIndex >= DM.mLegendForgeInfoList.Count)
        {
            return;
        }
        // Every check comes before any payment, so a refusal costs nothing. The inventory check
        // shows no toast here.
        if (!IsOpen())
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_ConditionLack"), false);
            return;
        }
        if (DM.sGold.Value < mForgeData.nCost.Value)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_GoldLack"), false);
            return;
        }
        if (DM.getAttributeGoods(AttributeGoodsType.Stone, mWeaponInfo.mAttributeType) < mForgeData.nNeedAttributeStone)
        {
            PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_AttributeStoneLack"), false);
            return;
        }
        if (DM.isInventoryFullAndAdvice(1))
        {
            return;
        }

        // Gold and stones are paid first, then the weapon is added. The save follows, so all three
        // are stored together.
        DM.useGold(mForgeData.nCost.Value);
        DM.useAttributeGoods(AttributeGoodsType.Stone, mWeaponInfo.mAttributeType, mForgeData.nNeedAttributeStone);
        int newIndex = DM.BuyItemSelect(mWeaponInfo.mIndex);
        DM.AddAchievementCount(AchievementType.ItemGet, 1);
        SoundManager.instance.SoundPlay(eSound.LegendItemGet, 1f);
        DM.SaveDataFile();

        if (DM.GM != null)
        {
            DM.GM.InventoryRefresh();
        }
        // The forge list is refreshed so that its lock marks match the new counts.
        LegendForgePopup forgePopup = PopupManager.instance.GetPopup<LegendForgePopup>(PopupType.LegendForgePopup);
        if (forgePopup != null)
        {
            forgePopup.Refresh();
        }

        // The name comes from the new inventory entry. If that entry is not found, the toast gets
        // an empty name.
        ClosePopup();
        UniversalObject uo = DM.GetInventoryItem(newIndex);
        PopupManager.instance.CreateToast(string.Format(TextManager.instance.GetText("LegendForgeCompleteText"), uo != null ? TextManager.instance.GetText(uo.UniversalName) : string.Empty), false);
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
