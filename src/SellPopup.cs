/*
 * Lets the player sell one inventory item, either for gold or, at a fixed cost in cash, for double
 * gold, and can switch to a sell-all mode. Setting loads the item by its unique index and computes
 * the bonus-adjusted price. The click handlers act on that item and price, so Setting must run
 * before any click. ClickAllSell flips between the single-item and sell-all modes and rewrites the
 * price label each time. Every completed sale ends in DeleteMethod, which refreshes the inventory
 * views and closes all popups.
 */
using UnityEngine;

public class SellPopup : DormeBex.PopupBase {
	public HDLabel SellTitleLabel;
	public HDLabel GoldCountLabel;
	public HDLabel MagicStoneCountLabel;
    public HDLabel DisassembleAllCheckLabel;
	public UISprite CheckSprite;
	/// <summary>
	/// The item loaded by Setting; every click handler reads it.
	/// </summary>
	UniversalObject mUO;
    /// <summary>
    /// True while in sell-all mode; Setting resets it to false and only ClickAllSell flips it.
    /// </summary>
    bool AllCheck = false;
    int mUniqueIndex;
    /// <summary>
    /// Bonus-adjusted price of the single item; sell-all mode shows a different total on the label
    /// but leaves this value unchanged.
    /// </summary>
    int gold;
    public HDButton CloseButton;
	#region Initialize

	#region Override
	protected override void InitializePopup() {
        m_MeObject = gameObject;
		m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
		m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
		m_TweenScale = this.GetComponentInChildren<TweenScale>();
		m_TweenAlpha = this.MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha = this.BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
		BackgroundObject = transform.Find ("BackgroundPanel").gameObject;

		SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        // The stone cost does not depend on the item, so it is written once at initialization.
        MagicStoneCountLabel.text = Common.SellWeapon2XCost.ToString ();
		// Closing through the delegate runs the same inventory refresh as a completed sale.
		DeleteDelegate = new CloseDelegate(DeleteMethod);
        if (CloseButton != null)
            CloseButton.NoButtonFlag = true;
	}

	protected override void StartPopup() {
	}

	protected override void EnablePopup() {
	}

	protected override void DisablePopup() {
	}

	protected override void UpdatePopup() {
	}

	protected override void LateUpdatePopup() {
	}
	#endregion

	#endregion
	
	#region Public
	public void Setting(int UniqueIndex) {
        mUniqueIndex = UniqueIndex;
        mUO = DataManager.instance.GetInventoryItem (UniqueIndex);

		SellTitleLabel.SetText (HDTextLanguage.TextManager.instance.GetText (mUO.UniversalName));
        gold = mUO.stat.sSellCost.Value;
        // The ability is chosen by offset: an attribute type with value 2 picks the enum member
        // two places after FireAttributeSellCostUp, so those members must stay consecutive in
        // attribute order.
        float sellBonus = DataManager.instance.GetBuildingAbilityValue((HDDefine.VillageAbilityType)((int)HDDefine.VillageAbilityType.FireAttributeSellCostUp + ((int)mUO.stat.mAttributeType)))*100f;
        // Grade 1 maps to Star1SellCostUp itself and grade 3 to two places after it.
        sellBonus += DataManager.instance.GetBuildingAbilityValue((HDDefine.VillageAbilityType)((int)HDDefine.VillageAbilityType.Star1SellCostUp + (mUO.stat.sGrade.Value - 1)))*100f;

        // Refreshed before reading vSkillAbilityValue so the passive sell bonus matches the item's
        // current skills.
        mUO.SkillAbilityRefresh();
        // Skill values are added as they are, single plus multi, while the building values are
        // multiplied by 100.
        if (mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_SellCostUp].mSingle!=0 || mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_SellCostUp].mMulti != 0)
        {
            sellBonus += mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_SellCostUp].mSingle + mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_SellCostUp].mMulti;
        }
        // sellBonus is in hundredths of a percent once the building values are scaled by 100, so
        // 0.0001 turns it into a fraction. For example, a 0.05 building bonus gives 5 here, and a
        // 1000 base price becomes 1000 + ceil(1000 * 0.0001 * 5) = 1001. Rounding up means any
        // positive bonus adds at least one gold.
        gold += Mathf.CeilToInt (gold * 0.0001f * sellBonus);

        GoldCountLabel.text = string.Format(Common.numberFormat, gold);

        // Each Setting call starts in single-item mode with the check mark hidden.
        AllCheck = false;
        CheckSprite.gameObject.SetActive (AllCheck);
    }
    /// <summary>
    /// Runs only after the player confirms selling all copies of a unique item.
    /// </summary>
    void DisassembleNotiCallback() {
        DataManager.instance.SellAllItem(mUO.UniversalIndex, 1);
        DeleteMethod();
    }
    #endregion

    #region Click
	/// <summary>
	/// In sell-all mode, a unique item first asks for confirmation, and any other item is sold at
	/// once. In single mode the item is sold for gold.
	/// </summary>
	public void ClickSPOkay() {
        if (AllCheck)
        {
            if (DataManager.instance.GetIsUniqueItem(mUO.UniversalIndex))
            {
                SelectPopup spPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                spPopup.Setting(HDTextLanguage.TextManager.instance.GetText("UniqueItemSellNotiTitleText"),
                    string.Format(HDTextLanguage.TextManager.instance.GetText("HighQualityWeaponNotiText"), HDTextLanguage.TextManager.instance.GetText("Common_Sell")), false, DisassembleNotiCallback);
            }
            else
            {
                DataManager.instance.SellAllItem(mUO.UniversalIndex,1);
                DeleteMethod();
            }
        }
        else
        {
            HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.Sell);
            DataManager.instance.addGold(gold);
            // The sell count is tracked per weapon group, found from the item's info index.
            DataManager.instance.vWeaponUseInfo[DataManager.instance.mWeaponData.GetWeaponInfo(mUO.ItemInfoIndex).mGroup].nSellCount++;
            DataManager.instance.DeleteItem(mUO.UniversalIndex);
            // Market experience grows in proportion to the gold earned.
            DataManager.instance.BuidingExpUp(HDDefine.BuildingType.Market, Common.WeaponSellPerExp * gold);
            DataManager.instance.AddAchievementCount(HDDefine.AchievementType.ItemSell,1);
            DataManager.instance.AddGuideCount(HDDefine.GuideMissionType.ItemSell);
            DataManager.instance.addDailyMission(HDDefine.DailyMissionType.Sell, 1);
            DormeBex.PopupManager.instance.CreateTextPopup(string.Format(HDTextLanguage.TextManager.instance.GetText("SellAllGetGoldText"), gold));
            DeleteMethod();
        }
		
    }
	/// <summary>
	/// Double-gold selling is not offered in sell-all mode.
	/// </summary>
	public void ClickMagicStoneOkay() {
        if (AllCheck)
        {
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("SellPopupAllImpossibleText"));
            // Because AllCheck is true here, this toggle turns it off and restores the single-item
            // price label.
            ClickAllSell();
            return;
        }

        // The check uses <=, so a balance exactly equal to the cost is enough.
        if (Common.SellWeapon2XCost <= DataManager.instance.sCash.Value)
        {
			DataManager.instance.useCash (Common.SellWeapon2XCost);
			// Gold is doubled here and in the market experience below, but the sale counts once
			// for achievements and missions.
			DataManager.instance.addGold (gold * 2);
			DataManager.instance.vWeaponUseInfo[DataManager.instance.mWeaponData.GetWeaponInfo(mUO.ItemInfoIndex).mGroup].nSellCount++;
			DataManager.instance.DeleteItem (mUO.UniversalIndex);
			DataManager.instance.BuidingExpUp(HDDefine.BuildingType.Market, Common.WeaponSellPerExp * gold * 2);
			DataManager.instance.AddAchievementCount(HDDefine.AchievementType.ItemSell,1);
			DataManager.instance.AddGuideCount (HDDefine.GuideMissionType.ItemSell);
            DataManager.instance.addDailyMission(HDDefine.DailyMissionType.Sell, 1);
            HDSound.SoundManager.instance.SoundPlay(HDSound.eSound.Sell);
            DeleteMethod();
			return;
		}

        // Without enough cash nothing is sold; this popup stays open and the player is offered a
        // route to the shop.
        SelectPopup spPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
        spPopup.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")), false, DataManager.instance.MagicStoneLackGotoShop, null, true);
    }
	/// <summary>
	/// Refreshes the equipped-item and inventory views before closing every popup, this one
	/// included.
	/// </summary>
	void DeleteMethod() {
		DataManager.instance.GM.InventoryUseEquipRefresh ();
        DataManager.instance.GM.InventoryRefresh();
        DormeBex.PopupManager.instance.CloseAllPopup();
	}

    public void ClickAllSell()
    {
        AllCheck = !AllCheck;
        CheckSprite.gameObject.SetActive(AllCheck);
        if (AllCheck)
        {
            // The sell-all total comes from DataManager, keyed by the unique index kept by
            // Setting.
            GoldCountLabel.text = string.Format(Common.numberFormat, DataManager.instance.GetSellAllGetGold(mUniqueIndex));
        }
        else
        {
            // Repeats the price calculation in Setting, so a change to one must be made to both.
            gold = mUO.stat.sSellCost.Value;
            float sellBonus = DataManager.instance.GetBuildingAbilityValue((HDDefine.VillageAbilityType)((int)HDDefine.VillageAbilityType.FireAttributeSellCostUp + ((int)mUO.stat.mAttributeType))) * 100f;
            sellBonus += DataManager.instance.GetBuildingAbilityValue((HDDefine.VillageAbilityType)((int)HDDefine.VillageAbilityType.Star1SellCostUp + (mUO.stat.sGrade.Value - 1))) * 100f;

            mUO.SkillAbilityRefresh();
            if (mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_SellCostUp].mSingle != 0 || mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_SellCostUp].mMulti != 0)
            {
                sellBonus += mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_SellCostUp].mSingle + mUO.vSkillAbilityValue[HDDefine.SkillType.Passive_SellCostUp].mMulti;
            }
            gold += Mathf.CeilToInt(gold * 0.0001f * sellBonus);

            GoldCountLabel.text = string.Format(Common.numberFormat, gold);
        }
    }
    #endregion
}
