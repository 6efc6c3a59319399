/*
 * Shows a popup describing one ranked weapon item. Setting takes a UniversalObject, looks up its
 * weapon record, and fills the name, grade colour, level, attack range, DPS, speed and critical
 * labels. For a known weapon, the min and max attack are raised by a percent bonus from its level
 * and reinforcement. For an unknown index, the raw stats are shown. The computed DPS is written
 * back into the passed object's stats, and Refresh repeats Setting with the last object.
 */
using HDTextLanguage;
using UnityEngine;

public class RankingItemInfoPopup : DormeBex.PopupBase
{
	public HDLabel mNameLabel;

	public HDLabel mLevelLabel;

	public UILabel mDPSValueLabel;

	public HDLabel mDPSAttackTitleLabel;

	public HDLabel mAttackTitleLabel;

	public HDLabel mAttackValueLabel;

	public HDLabel mAttackSpeedTitleLabel;

	public HDLabel mAttackSpeedValueLabel;

	public HDLabel mCriticalPercentTitleLabel;

	public HDLabel mCriticalPercentValueLabel;

	public HDLabel mCriticalTitleLabel;

	public HDLabel mCriticalValueLabel;

	public HDButton CloseButton;

	public UISlider mExpSlider;

	public RankingWeaponObject mWeaponObject;

	private UniversalObject mUO;

	private long mInventoryGold;

	private long mInventoryCash;

	/// <summary>
	/// Attack range after the level and reinforcement bonus; it is overwritten on every Setting
	/// call.
	/// </summary>
	private HDStruct.lMiniMax mFixAttack;

	protected override void InitializePopup()
	{
		m_MeObject = base.gameObject;
		m_TweenPosition = GetComponentInChildren<TweenPosition>();
		m_TweenRotation = GetComponentInChildren<TweenRotation>();
		m_TweenScale = GetComponentInChildren<TweenScale>();
		m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
		m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
		m_Panel = GetComponent<UIPanel>();
		BackgroundObject = base.transform.Find("BackgroundPanel").gameObject;
		SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);
		// Created once here; Setting writes into it, so it must exist before Setting runs.
		mFixAttack = new HDStruct.lMiniMax(true);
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

	public void Setting(UniversalObject uo)
	{
		mUO = uo;
		if (DataManager.instance.mWeaponData.IsExistWeapon(mUO.ItemInfoIndex))
		{
			HDStruct.WeaponInfo weaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(mUO.ItemInfoIndex);
			mWeaponObject.ObjectInit(uo.ItemInfoIndex, mUO);
			mNameLabel.text = TextManager.instance.GetText(weaponInfo.mName);
			// Grades not listed here keep whatever colour the label already had.
			switch ((HDDefine.WeaponGrade)weaponInfo.mGrade)
			{
			case HDDefine.WeaponGrade.WC:
				mNameLabel.SetColor("FFFFFF");
				break;
			case HDDefine.WeaponGrade.WU:
				mNameLabel.SetColor("1e8c35");
				break;
			case HDDefine.WeaponGrade.WR:
				mNameLabel.SetColor("1d3afc");
				break;
			case HDDefine.WeaponGrade.WS:
				mNameLabel.SetColor("#9c20fd");
				break;
			case HDDefine.WeaponGrade.WL:
				mNameLabel.SetColor("d41011");
				break;
			case HDDefine.WeaponGrade.WE:
				mNameLabel.SetColor("ffd21d");
				break;
			case HDDefine.WeaponGrade.WM:
				mNameLabel.SetColor("f1a43e");
				break;
			}
			// Levels above 30 show as overflow past the cap, e.g. level 33 reads Max+3, and the
			// exp bar is hidden.
			if (mUO.stat.sLevel.Value > 30L)
			{
				mLevelLabel.text = string.Format("Max+{0}", mUO.stat.sLevel.Value - 30);
				mExpSlider.gameObject.SetActive(false);
			}
			else
			{
				mLevelLabel.text = $"Lv.{mUO.stat.sLevel.Value}/{30}";
			}
			// The bar is set full in both branches; no experience progress is computed here.
			mExpSlider.value = 1f;
			// The bonus is a percent: level ability plus the grade's per-step reinforce value
			// times the reinforcement count, then scaled by 0.01. For example, ability 10 plus 2
			// per step times 5 steps gives 20, so 0.2.
			float attackBonus = 0f;
			attackBonus += DataManager.instance.mWeaponeLevelData.GetWeaponInfo(weaponInfo.mGrade, mUO.stat.sLevel.Value).mAbility;
			attackBonus += Common.ReinforceAbilityValue[(int)weaponInfo.mGrade] * (float)mUO.stat.sReinforcement.Value;
			attackBonus *= 0.01f;
			// Each bound grows by its bonus share, truncated to a whole number, e.g. 100 with 0.2
			// becomes 120.
			mFixAttack.Min.Value = mUO.stat.sMinAtt.Value + (long)((float)mUO.stat.sMinAtt.Value * attackBonus);
			mFixAttack.Max.Value = mUO.stat.sMaxAtt.Value + (long)((float)mUO.stat.sMaxAtt.Value * attackBonus);
			// DPS is the mean of the two bounds divided by attack speed, and it is stored back on
			// the object, e.g. 120 and 180 at speed 1.5 give 100.
			mUO.stat.sDPS.Value = (long)((float)(mFixAttack.Min.Value + mFixAttack.Max.Value) * 0.5f / mUO.stat.sAttSpeed.Value);
			mDPSValueLabel.text = string.Format(Common.numberFormat, mUO.stat.sDPS.Value);
			mAttackValueLabel.text = $"{mFixAttack.Min.Value}~{mFixAttack.Max.Value}";
			mAttackSpeedValueLabel.text = $"{mUO.stat.sAttSpeed.Value}";
			mCriticalPercentValueLabel.text = string.Format(Common.PercentFormat, mUO.stat.sCriticalPercent.Value);
			mCriticalValueLabel.text = $"+{mUO.stat.sCriticalDamage.Value}%";
		}
		else
		{
			// Unknown weapon index: placeholder name and raw attack with no bonus applied.
			mWeaponObject.None();
			mNameLabel.text = TextManager.instance.GetText("?");
			mNameLabel.SetColor("FFFFFF");
			mLevelLabel.text = $"Lv.{mUO.stat.sLevel.Value}/{30}";
			mExpSlider.value = 1f;
			mFixAttack.Min.Value = mUO.stat.sMinAtt.Value;
			mFixAttack.Max.Value = mUO.stat.sMaxAtt.Value;
			mUO.stat.sDPS.Value = (long)((float)(mFixAttack.Min.Value + mFixAttack.Max.Value) * 0.5f / mUO.stat.sAttSpeed.Value);
			mDPSValueLabel.text = string.Format(Common.numberFormat, mUO.stat.sDPS.Value);
			mAttackValueLabel.text = $"{mFixAttack.Min.Value}~{mFixAttack.Max.Value}";
			mAttackSpeedValueLabel.text = $"{mUO.stat.sAttSpeed.Value}";
			mCriticalPercentValueLabel.text = string.Format(Common.PercentFormat, mUO.stat.sCriticalPercent.Value);
			mCriticalValueLabel.text = $"+{mUO.stat.sCriticalDamage.Value}%";
		}
	}

	public void Refresh()
	{
		// Recomputes from the object last passed to Setting, so a prior Setting call is required.
		Setting(mUO);
	}
}
