/*
 * Shows a short get-item popup for an inventory weapon and holds helpers that sell or disassemble
 * an item. PlayGetItem sets the weapon sprite, activates the object and restarts its tweens, and
 * Update hides it again two seconds later. sellProcess and DisassembleProcess each grant their
 * reward through DataManager, bump the achievement, guide and daily-mission counters, delete the
 * item and show a toast.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class GetItemObject : MonoBehaviour 
{
	public TweenScale mBackgroundTS;
	public TweenPosition mBackgroundTP;
    public TweenRotation WeaponSpriteTR;
    public TweenAlpha mEnjoyLabelTA;
    public TweenColor mWeaponSpriteTC;
    
    public UISprite BasicRect;
    public UISprite WeaponSprite;
    public HDLabel mEnjoyLabel;
    private DataManager DM;

    private StringBuilder DisassembleSB;

    /// <summary>
    /// Seconds since the last PlayGetItem; reset there and compared with 2 in Update.
    /// </summary>
    private float completeTime;

    void Awake()
    {
        DM = DataManager.instance;
    }

	void Start () 
	{
	}

    void Update()
    {
        completeTime += Time.deltaTime;
        if(completeTime >= 2)
        {
            // Deactivating also stops Update, so the timer stays where it is until PlayGetItem
            // resets it.
            gameObject.SetActive(false);
        }
        
    }

    private void sellProcess( UniversalObject uo)
    {
        int totalCash = uo.stat.sSellCost.Value;
        // The attribute bonus is found by adding the item's attribute value to
        // FireAttributeSellCostUp, so the village ability enum must list the attribute sell
        // bonuses in AttributeType order. The grade bonus works the same way: grade 1 maps to
        // Star1SellCostUp and each higher grade to the next entry.
        float abilityCash = DM.GetBuildingAbilityValue((HDDefine.VillageAbilityType)((int)HDDefine.VillageAbilityType.FireAttributeSellCostUp + (int)uo.stat.mAttributeType));
        abilityCash *= 100f;
        abilityCash += DM.GetBuildingAbilityValue(((HDDefine.VillageAbilityType)((int)HDDefine.VillageAbilityType.Star1SellCostUp + (uo.stat.sGrade.Value - 1)))) * 100f;

        uo.SkillAbilityRefresh();
        if (uo.vSkillAbilityValue[HDDefine.SkillType.Passive_SellCostUp].mSingle != 0 || uo.vSkillAbilityValue[HDDefine.SkillType.Passive_SellCostUp].mMulti != 0)
        {
            abilityCash += uo.vSkillAbilityValue[HDDefine.SkillType.Passive_SellCostUp].mSingle + uo.vSkillAbilityValue[HDDefine.SkillType.Passive_SellCostUp].mMulti;
        }

        // abilityCash is applied as hundredths of a percent. A base of 1000 with abilityCash 250
        // adds ceil(1000 × 0.0001 × 250) = 25, for a total of 1025. Rounding up means any positive
        // bonus adds at least 1 gold.
        totalCash += Mathf.CeilToInt(totalCash * 0.0001f * abilityCash);
        DM.addGold(totalCash);
        // The sell count is kept per weapon group, which is looked up from the item's info index.
        DM.vWeaponUseInfo[DataManager.instance.mWeaponData.GetWeaponInfo(uo.ItemInfoIndex).mGroup].nSellCount++;
        DM.DeleteItem(uo.UniversalIndex);
        DM.BuidingExpUp(HDDefine.BuildingType.Market, Common.WeaponSellPerExp * totalCash);
        DM.AddAchievementCount(HDDefine.AchievementType.ItemSell, 1);
        DM.AddGuideCount(HDDefine.GuideMissionType.ItemSell, 0);
        DM.addDailyMission(HDDefine.DailyMissionType.Sell, 1);
        DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoSellNotiText"), totalCash), false);
    }

    private void DisassembleProcess(int index, HDDefine.AttributeType aType, int count)
    {
        DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, aType, count);
        DM.AddAchievementCount(HDDefine.AchievementType.ItemDisassamble, 1);
        DM.AddGuideCount(HDDefine.GuideMissionType.ItemDisassamble, 0);
        DM.addDailyMission(HDDefine.DailyMissionType.Disassamble, 1);
        DM.DeleteItem(index);
        if(DisassembleSB == null)
        {
            DisassembleSB = new StringBuilder();
        }

        // The builder is reused across calls and cleared here so that earlier notice text doesn't
        // carry over.
        DisassembleSB.Remove(0, DisassembleSB.Length);
        // Each case fills the same notice template with the count and the localized stone name for
        // the attribute; an attribute outside these cases leaves the toast empty.
        switch (aType)
        {
            case HDDefine.AttributeType.Fire:
                DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("FireAttStoneText"), count)); ;
                break;
            case HDDefine.AttributeType.Water:
                DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("WaterAttStoneText"), count)); ;
                break;
            case HDDefine.AttributeType.Thunder:
                DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("ThunderAttStoneText"), count)); ;
                break;
            case HDDefine.AttributeType.Earth:
                DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("EarthAttStoneText"), count)); ;
                break;
            case HDDefine.AttributeType.Dark:
                DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("DarkAttStoneText"), count)); ;
                break;
            case HDDefine.AttributeType.Light:
                DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("LightAttStoneText"), count)); ;
                break;
            case HDDefine.AttributeType.Neutral:
                DisassembleSB.Append(string.Format(HDTextLanguage.TextManager.instance.GetText("ItemManageAutoDisassambleNotiText"), HDTextLanguage.TextManager.instance.GetText("NeutralAttStoneText"), count)); ;
                break;
        }
        DormeBex.PopupManager.instance.CreateToast(DisassembleSB.ToString(), false);
    }

    public void PlayGetItem(int WeaponIndex)
    {
        UniversalObject weaponObject = DataManager.instance.GetInventoryItem(WeaponIndex);
        // Awake runs only when the object is first activated, so a call on a still-inactive object
        // needs DataManager fetched here.
        if(DM == null)
        {
            DM = DataManager.instance;
        }

        WeaponSprite.spriteName = weaponObject.SpriteName;
        Util.PerfectRectSetting(BasicRect, WeaponSprite, 0.1f);
        gameObject.SetActive(true);

        // Each tween is played forward and reset to its start, so a repeat call replays the whole
        // animation from the beginning.
        mBackgroundTS.Play(true);
        mBackgroundTS.ResetToBeginning();
        mBackgroundTP.Play(true);
        mBackgroundTP.ResetToBeginning();
        WeaponSpriteTR.Play(true);
        WeaponSpriteTR.ResetToBeginning();
        mEnjoyLabelTA.Play(true);
        mEnjoyLabelTA.ResetToBeginning();

        mWeaponSpriteTC.Play(true);
        mWeaponSpriteTC.ResetToBeginning();
        
        // Restarts the two-second auto-hide countdown checked in Update.
        completeTime = 0;
    }
}
