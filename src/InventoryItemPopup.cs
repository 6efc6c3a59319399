/*
 * Shows one inventory weapon in a popup and sends its buttons on to other popups. Setting(Index)
 * loads the item from DataManager and fills the labels, the skill grid, the rune text and the
 * level or transcend bars. LateUpdatePopup keeps the gold and stone labels current each frame, and
 * it calls Setting again when the item's level no longer matches backupLevel, so changes made by
 * child popups show up here. Each Click handler checks the item's use, lock and sell/disassemble
 * flags, then either shows a toast or opens a child popup with mObjectIndex. Setting must run
 * before the first late update, because that method reads mUO.
 */
using System;
using UnityEngine;
using DormeBex;

public class InventoryItemPopup : PopupBase
{
    /// <summary>
    /// Inventory index passed to Setting; Refresh and every child popup reuse it to refer to the
    /// same item.
    /// </summary>
    int mObjectIndex;
    /// <summary>
    /// Item loaded by Setting from DM.GetInventoryItem; the display code and every click handler
    /// read its stat block.
    /// </summary>
    UniversalObject mUO;

    /// <summary>
    /// DataManager singleton cached in InitializePopup.
    /// </summary>
    DataManager DM;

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
    public HDLabel mMixButtonLabel;
    public HDLabel mReinforcementButtonLabel;
    public HDLabel mSkillReinforcementButtonLabel;
    public HDLabel mLevelUpButtonLabel;
    public HDLabel mRepairButtonLabel;
    public HDLabel mSellButtonLabel;
    public HDLabel mDissassembleButtonLabel;
    public HDLabel mUseButtonLabel;
    public UISlider mExpSlider;
    public UIPanel mSkillScrollView;
    public HDLabel mGoldLabel;
    public HDLabel mJewelLabel;
    public UISprite AttributeSprite;

    /// <summary>
    /// Item icon widget, filled by Setting through ItemSetting(Index, false).
    /// </summary>
    public InventoryObject mInventoryObject;

    public UISprite mLockSprite;
    public UIButton mLockButton;

    public GameObject mLevelUpObject;
    public GameObject mTranscendObject;

    public UIScrollView SkillScrollView;
    public UIGrid SkillGrid;

    /// <summary>
    /// Cell i shows mUO.vSkill[i], so the item needs at least as many skill entries as there are
    /// cells.
    /// </summary>
    public SkillCell[] vSkillCell;

    public UISprite mAttributeImage;

    public HDLabel UseButtonLabel;

    public HDLabel SkillLabel;

    public HDLabel RuneAbilityLabel;

    public GameObject mExpBackground;
    public UISlider mTranscendSlider;

    /// <summary>
    /// Rebuilt on each Setting call from the background width, with 720 units as the base width.
    /// </summary>
    Vector2 SkillCellSize;
    /// <summary>
    /// Last values written to the gold and stone labels, so LateUpdatePopup only rewrites a label
    /// when its value changes.
    /// </summary>
    long mInventoryGold;
    long mInventoryCash;

    /// <summary>
    /// Level shown at the last Setting call; LateUpdatePopup compares it with the live level to
    /// decide when to rebuild the view.
    /// </summary>
    int backupLevel;

    public HDButton CloseButton;

    /// <summary>
    /// Collects the tween components and the panel used by the base popup animation, picks the
    /// Scale2 appear animation, and sets DeleteDelegate so the base close path runs DeleteMethod. A
    /// child named "BackgroundPanel" must exist, or .gameObject throws.
    /// </summary>
    protected override void InitializePopup()
    {
        m_MeObject = this.gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        DM = DataManager.instance;

        // CloseButton is optional; the flag is set only when it is assigned.
        if(CloseButton != null)
        {
            CloseButton.NoButtonFlag = true;
        }

        DeleteDelegate = DeleteMethod;
    }

    protected override void StartPopup()
    {

    }

    protected override void EnablePopup()
    {
        // Puts the skill scroll panel one depth above this popup, with the same sorting order, and
        // starts its render queue 10 higher so the cells draw over the popup. For example, popup
        // depth 5 and queue 3000 give depth 6 and queue 3010.
        mSkillScrollView.depth = m_Panel.depth + 1;
        mSkillScrollView.sortingOrder = m_Panel.sortingOrder;
        mSkillScrollView.startingRenderQueue = m_Panel.startingRenderQueue + 10;
    }

    protected override void DisablePopup()
    {

    }

    protected override void UpdatePopup()
    {
    }

    protected override void LateUpdatePopup()
    {
        // Gold is compared with the cached value, so the label is reformatted only on frames where
        // the amount has changed.
        if (mInventoryGold != DM.sGold.Value)
        {
            mGoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
            mInventoryGold = DM.sGold.Value;
        }

        // A level change made elsewhere, such as by the level-up or transcend popup, rebuilds the
        // whole view, including the Max and transcend state.
        if(backupLevel != mUO.stat.sLevel.Value)
        {
            Setting(mObjectIndex);
        }

        // The stone count depends on the item's attribute type, so it is read with the same
        // attribute that Setting used.
        if (mInventoryCash != DM.getAttributeGoods(HDDefine.AttributeGoodsType.Stone, mUO.stat.mAttributeType))
        {
            mJewelLabel.text = string.Format(Common.numberFormat, DM.getAttributeGoods(HDDefine.AttributeGoodsType.Stone, mUO.stat.mAttributeType));
            mInventoryCash = DM.getAttributeGoods(HDDefine.AttributeGoodsType.Stone, mUO.stat.mAttributeType);
        }
    }

    public void Setting(int Index)
    {
        // Turns off the inventory arrow every time an item is shown.
        DM.OffInventoryArrow();

        mObjectIndex = Index;

        // mUO must be loaded before any line below, because every later step reads it.
        mUO = DM.GetInventoryItem(mObjectIndex);

        // Rune text is set first; it depends only on mUO's rune slots.
        RuneAbilityTextSetting();

        mGoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
        mInventoryGold = DM.sGold.Value;

        mJewelLabel.text = string.Format(Common.numberFormat, DM.getAttributeGoods(HDDefine.AttributeGoodsType.Stone, mUO.stat.mAttributeType));
        mInventoryCash = DM.sCash.Value;

        // The second argument is passed as false for this icon.
        mInventoryObject.ItemSetting(Index, false);

        mNameLabel.text = HDTextLanguage.TextManager.instance.GetText(mUO.UniversalName);

        // The grade is shifted down by one, so grade 1 matches case 0 and grade 7 matches case 6.
        // A grade outside 1..7 leaves the label with whatever color it had before.
        switch (mUO.stat.sGrade.Value - 1)
        {
            case 0:
                mNameLabel.SetColor("FFFFFF");
                break;
            case 1:
                mNameLabel.SetColor("1e8c35");
                break;
            case 2:
                mNameLabel.SetColor("1d3afc");
                break;
            case 3:
                mNameLabel.SetColor("#9c20fd");
                break;
            case 4:
                mNameLabel.SetColor("d41011");
                break;
            case 5:
                mNameLabel.SetColor("ffd21d");
                break;
            case 6:
                mNameLabel.SetColor("f1a43e");
                break;
        }

        // The attribute enum is shifted up by one, so attribute value 0 selects
        // "ui_attributestone1".
        mAttributeImage.spriteName = "ui_attributestone" + ((int)mUO.stat.mAttributeType + 1);

        // This "Lv.current/max" text is replaced later in this method with "Max" or "Max+n" when
        // the level is 30 or more.
        mLevelLabel.text = string.Format("Lv.{0}/{1}", mUO.stat.sLevel.Value, mUO.stat.sMaxLevel.Value);

        // Stored here so LateUpdatePopup does not call Setting again on the next frame.
        backupLevel = mUO.stat.sLevel.Value;

        // Both operands are floats, so an sExpMax of 0 gives infinity or NaN instead of throwing.
        mExpSlider.value = (float)mUO.stat.sExp.Value / (float)mUO.stat.sExpMax.Value;

        mDPSValueLabel.text = string.Format(Common.numberFormat, mUO.stat.sDPS.Value);
        mAttackValueLabel.text = string.Format("{0}~{1}", mUO.mFixAttack.Min.Value, mUO.mFixAttack.Max.Value);
        mAttackSpeedValueLabel.text = string.Format(Common.DPSFormat, mUO.stat.sAttSpeed.Value);
        mCriticalPercentValueLabel.text = string.Format(Common.PercentFormat, mUO.stat.sCriticalPercent.Value);
        mCriticalValueLabel.text = string.Format("+{0}%", mUO.stat.sCriticalDamage.Value);

        if (mUO.stat.mLock)
        {
            mLockSprite.spriteName = "ui_legendforge_2";
            mLockButton.normalSprite = "ui_legendforge_2";
        }
        else
        {
            mLockSprite.spriteName = "ui_legendforge_3";
            mLockButton.normalSprite = "ui_legendforge_3";
        }

        HDStruct.WeaponInfo mWeaponInfo = DM.mWeaponData.GetWeaponInfo(mUO.ItemInfoIndex);

        // Items in the seven indices from ReinforceItemStartIndex through ReinforceItemStartIndex
        // + 6 are reinforce materials. This test comes first, so such an item gets the reinforce
        // text even if its sell and disassemble flags would match a later branch. ClickLevelUp
        // turns away these same three categories.
        if (mWeaponInfo.mIndex >= Common.ReinforceItemStartIndex && mWeaponInfo.mIndex <= Common.ReinforceItemStartIndex + 6)
        {
            SkillLabel.gameObject.SetActive(true);
            SkillLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_ReinforceItem"));
            SkillScrollView.gameObject.SetActive(false);
        }
        else if (mWeaponInfo.mSellFlag == true && mWeaponInfo.mDisassembleFlag == false)
        {
            SkillLabel.gameObject.SetActive(true);
            SkillLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_SellItem"));
            SkillScrollView.gameObject.SetActive(false);
        }
        else if (mWeaponInfo.mSellFlag == false && mWeaponInfo.mDisassembleFlag == true)
        {
            SkillLabel.gameObject.SetActive(true);
            SkillLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_DisassambleItem"));
            SkillScrollView.gameObject.SetActive(false);
        }
        else
        {
            // The skill list is shown only when both flags are equal (both true or both false) and
            // the item is not a reinforce material.
            SkillLabel.gameObject.SetActive(false);
            SkillScrollView.gameObject.SetActive(true);
        }

        // Cells scale with the background width measured against 720 units. The screen width caps
        // the scale when the background is wider than the screen.
        float mScreenScale = MainBackgroundSprite.width / 720f;

        if (DM.ScreenSize.x < MainBackgroundSprite.width)
        {
            mScreenScale = DM.ScreenSize.x / 720f;
        }

        // Cell size is 660x90 at scale 1. For example, a 540-wide screen with a 720-wide
        // background gives scale 0.75, so cells are 495x67.5, and the widgets are truncated to
        // 495x67.
        SkillCellSize = new Vector2(660f * mScreenScale, 90f * mScreenScale);

        // The grid spacing uses the same size as the widgets so cells sit edge to edge.
        SkillGrid.cellWidth = SkillCellSize.x;
        SkillGrid.cellHeight = SkillCellSize.y;

        for (int i = 0; i < vSkillCell.Length; i++)
        {
            vSkillCell[i].GetComponent<UIWidget>().width = (int)SkillCellSize.x;
            vSkillCell[i].GetComponent<UIWidget>().height = (int)SkillCellSize.y;

            // Each cell starts inactive, and only slots with a real skill index switch back on. A
            // value of -1 marks an empty skill slot.
            vSkillCell[i].gameObject.SetActive(false);

            if (mUO.vSkill[i].nSkillIndex != -1)
            {
                vSkillCell[i].gameObject.SetActive(true);
                // The cell gets the item's UniversalIndex and its slot number, not the inventory
                // index.
                vSkillCell[i].Setting(mUO.UniversalIndex, i);
            }
            else
            {
                vSkillCell[i].gameObject.SetActive(false);
            }
        }

        // Reposition runs after the active states are final, so the grid lays out only the active
        // cells; ResetPosition then moves the scroll view back to its start.
        SkillGrid.Reposition();
        SkillScrollView.ResetPosition();

        // An equipped item shows the disarm text on the use button; ClickUse then unequips it
        // instead of equipping it.
        if (mUO.stat.mUseFlag)
        {
            UseButtonLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("Common_Disarm"));
        }
        else
        {
            UseButtonLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("WeaponUseButtonText"));
        }

        //30레벨 Max체크
        if (mUO.stat.sLevel.Value >= 30)
        {
            // Only legend items go past level 30. Each level above 30 is one transcend step, shown
            // as "Max+n"; for example, level 33 shows "Max+3". The level-up group is swapped for
            // the transcend group.
            if (mUO.stat.mLegendFlag)
            {
                if (mUO.stat.sLevel.Value > 30)
                {
                    mLevelLabel.text = string.Format("Max+{0}", mUO.stat.sLevel.Value - 30);
                }
                else
                {
                    mLevelLabel.text = "Max";
                }
                backupLevel = mUO.stat.sLevel.Value;
                mLevelUpObject.SetActive(false);
                mTranscendObject.SetActive(true);
                mExpBackground.SetActive(false);
                mTranscendSlider.gameObject.SetActive(true);

                // At the transcend cap, 30 + Common.TranscendMaxLevel, the slider is set full and
                // then hidden. ClickTranscend uses the same cap.
                if (mUO.stat.sLevel.Value >= 30 + Common.TranscendMaxLevel)
                {
                    mTranscendSlider.value = 1f;
                    mExpBackground.SetActive(false);
                    mTranscendSlider.gameObject.SetActive(false);
                }
                else
                {
                    // sTranscendExp is cumulative, and vTranscendExp holds the total needed for
                    // each step. At level 30 the bar runs from 0 to vTranscendExp[0]; for example,
                    // 250 of 1000 gives 0.25.
                    if(mUO.stat.sLevel.Value == 30)
                    {
                        long First = 0;
                        long Second = (DataManager.instance.mLegendForgeData.GetDataFromNo(mUO.ItemInfoIndex).vTranscendExp[0]);

                        mTranscendSlider.value = 1f * (mUO.stat.sTranscendExp.Value - First) / (Second - First);
                    }
                    else
                    {
                        // Above 30, the bar runs between the previous and the current threshold.
                        // At level 32 that is vTranscendExp[1] to vTranscendExp[2], so the table
                        // needs at least TranscendMaxLevel entries. The arithmetic is in float, so
                        // equal thresholds give infinity or NaN rather than an exception.
                        long First = (DataManager.instance.mLegendForgeData.GetDataFromNo(mUO.ItemInfoIndex).vTranscendExp[mUO.stat.sLevel.Value - 30 - 1]);
                        long Second = (DataManager.instance.mLegendForgeData.GetDataFromNo(mUO.ItemInfoIndex).vTranscendExp[mUO.stat.sLevel.Value - 30]);

                        mTranscendSlider.value = 1f * (mUO.stat.sTranscendExp.Value - First) / (Second - First);
                    }
                }
            }
            else
            {
                // A non-legend item at level 30 or above shows "Max" with no bar, but the level-up
                // group stays visible; ClickLevelUp then shows the max-level toast.
                mLevelLabel.text = "Max";
                backupLevel = mUO.stat.sLevel.Value;
                mLevelUpObject.SetActive(true);
                mTranscendObject.SetActive(false);
                mExpBackground.SetActive(false);
                mTranscendSlider.gameObject.SetActive(false);
            }
        }
        else
        {
            // Below level 30 the normal experience bar is shown and the transcend controls are
            // hidden.
            mLevelUpObject.SetActive(true);
            mTranscendObject.SetActive(false);
            mExpBackground.SetActive(true);
            mTranscendSlider.gameObject.SetActive(false);
        }
    }

    public void Refresh()
    {
        // Rebuilds the view for the same index, so a child popup can call it after changing the
        // item.
        Setting(mObjectIndex);
    }

    public void ClickMix()
    {
        // Equipped and locked items are refused before anything else is checked, each with its own
        // toast.
        if (mUO.stat.mUseFlag)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Common_UsedText"), false);
            return;
        }

        if (mUO.stat.mLock)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("ItemLockMentText"), false);
            return;
        }

        // Combining needs the level at its maximum, reinforcement at its maximum, and a grade
        // below WeaponGrade7. Otherwise the branches below report the first unmet condition,
        // checked in the order level, reinforcement, grade.
        if (mUO.stat.sMaxLevel.Value == mUO.stat.sLevel.Value && mUO.stat.sReinforcement.Value == mUO.stat.sMaxReinforcement.Value && mUO.stat.sGrade.Value < (int)HDDefine.WeaponGrade.WeaponGrade7)
        {
            // An unfinished tutorial is ended before the combination popup opens.
            if(DM.mTutorialCompleteFlag == false)
            {
                TutorialManager.instance.endTutorial();
            }

            CombinationPopup mPopup = PopupManager.instance.CreatePopup<CombinationPopup>(HDDefine.PopupType.CombinationPopup);

            mPopup.Setting(mObjectIndex);
        }
        else if (mUO.stat.sLevel.Value < mUO.stat.sMaxLevel.Value)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("ItemLevelNoMaxText"), false);
            
        }
        else if (mUO.stat.sReinforcement.Value < mUO.stat.sMaxReinforcement.Value)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("ItemReinforceNoMaxText"), false);
        }
        else if (mUO.stat.sGrade.Value >= (int)HDDefine.WeaponGrade.WeaponGrade7)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("ItemReinforceMaxText"), false);
        }
    }

    public void ClickReinforcement()
    {
        // The tutorial is ended before any check here, even when no popup opens.
        if(DM.mTutorialCompleteFlag == false)
        {
            TutorialManager.instance.endTutorial();
        }

        // An sMinAtt of exactly 1 marks items that cannot be reinforced.
        if (mUO.stat.sMinAtt.Value == 1)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("SpecialItemImpossibleReinforceText"), false);
        }
        else
        {
            // Reinforcement opens only below the reinforcement maximum and below WeaponGrade9. An
            // item below the maximum but at WeaponGrade9 or higher matches neither branch, so the
            // click does nothing.
            if (mUO.stat.sReinforcement.Value < mUO.stat.sMaxReinforcement.Value && mUO.stat.sGrade.Value < (int)HDDefine.WeaponGrade.WeaponGrade9)
            {
                ReinforcePopup mPopup = PopupManager.instance.CreatePopup<ReinforcePopup>(HDDefine.PopupType.ReinforcePopup);
                mPopup.Setting(mObjectIndex, true);
            }
            else if (mUO.stat.sReinforcement.Value == mUO.stat.sMaxReinforcement.Value)
            {
                PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("WeaponReinforceMaxText"), false);
            }
        }
    }

    public void ClickSkillUp()
    {
        // Opens the skill-up popup with no checks on the item.
        SkillUpPopup mPopup = PopupManager.instance.CreatePopup<SkillUpPopup>(HDDefine.PopupType.SkillUpPopup);
        mPopup.Setting(mObjectIndex);
    }

    public void ClickRepair()
    {
        // Repair only shows a toast; no popup opens and the item is not changed.
        PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("VipSpecialComment"), false);
    }

    public void ClickLevelUp()
    {
        if (DM.mTutorialCompleteFlag == false)
        {
            TutorialManager.instance.endTutorial();
        }

        HDStruct.WeaponInfo mWeaponInfo = DM.mWeaponData.GetWeaponInfo(mUO.ItemInfoIndex);
        // Sell-only, disassemble-only and reinforce-material items return silently here. These are
        // the same categories for which Setting hides the skill list.
        if ((mWeaponInfo.mSellFlag == true && mWeaponInfo.mDisassembleFlag == false) ||
            (mWeaponInfo.mSellFlag == false && mWeaponInfo.mDisassembleFlag == true) ||
            (mWeaponInfo.mIndex >= Common.ReinforceItemStartIndex && mWeaponInfo.mIndex <= Common.ReinforceItemStartIndex + 6))
        {
            return;
        }
        else
        {
            // Below the maximum level the level-up popup opens. At the maximum a toast is shown
            // instead, and transcending is handled by ClickTranscend.
            if (mUO.stat.sLevel.Value < mUO.stat.sMaxLevel.Value)
            {
                LevelUpPopup mPopup = PopupManager.instance.CreatePopup<LevelUpPopup>(HDDefine.PopupType.LevelUpPopup);
                mPopup.Setting(mObjectIndex);
            }
            else
            {
                PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("ItemLevelMaxText"), false);
            }
        }
    }
    public void ClickSell()
    {
        // Checks run in this order: the weapon table's sell flag, then equipped, then locked. The
        // first one that fails shows its toast and stops.
        if(!DataManager.instance.mWeaponData.GetWeaponInfo(mUO.ItemInfoIndex).mSellFlag)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("AttributeItemImpossibleSellText"), false);
            return;
        }

        if(mUO.stat.mUseFlag)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Common_UsedText"), false);
            return;
        }

        if (mUO.stat.mLock)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("ItemLockMentText"), false);
            return;
        }

        SellPopup mPopup = PopupManager.instance.CreatePopup<SellPopup>(HDDefine.PopupType.SellPopup);
        mPopup.Setting(mObjectIndex);
    }

    public void ClickDissassemble()
    {
        // Same order as ClickSell, but the table's disassemble flag comes first.
        if(!DataManager.instance.mWeaponData.GetWeaponInfo(mUO.ItemInfoIndex).mDisassembleFlag)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("GoldWeaponImpossibleDissembleText"), false);
            return;
        }

        if (mUO.stat.mUseFlag)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Common_UsedText"), false);
            return;
        }

        if (mUO.stat.mLock)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("ItemLockMentText"), false);
            return;
        }

        DisassemblePopup mPopup = PopupManager.instance.CreatePopup<DisassemblePopup>(HDDefine.PopupType.DisassemblePopup);
        mPopup.Setting(mObjectIndex);
    }

    public void ClickUse()
    {
        // Unequipping moves the item back into the inventory, so it is refused when
        // isInventoryFull(0) reports no room.
        if (mUO.stat.mUseFlag)
        {
            if (DM.isInventoryFull(0))
            {
                PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("InventoryIsFullText"), false);
            }
            else
            {
                // DisUseItem gets the equip index still stored in the slot, and only then is the
                // slot set to -1; swapping these two lines would pass -1.
                DM.DisUseItem(DM.vDungeonDataList[DM.mNowViewDungeon].mUseEquipIndex[DM.mUseItemIndex]);
                DM.vDungeonDataList[DM.mNowViewDungeon].mUseEquipIndex[DM.mUseItemIndex] = -1;

                // Both inventory views are refreshed after the slot change, so they no longer show
                // the item as equipped.
                DM.GM.InventoryRefresh();
                DM.GM.InventoryUseEquipRefresh();

                // When the world dungeon is in view, the view switches to the first normal dungeon
                // before the DPS comparison.
                if (DM.mNowViewDungeon == HDDefine.DungeonType.WorldDungeon)
				{
					DM.mNowViewDungeon = HDDefine.DungeonType.NormalDungeon1;
				}
				
				// DPS is read before and after the equipment refresh, so ShowDPSChange can show
				// how much DPS changed; the party label copies the dungeon's updated DPS text.
				long mBackupDPS = DM.mDungeonObjectList[DM.mNowViewDungeon].mLongDPS;
				DM.mDungeonObjectList[DM.mNowViewDungeon].DungeonEquipInfoRefresh(false, false, false);
				long mCurrentDPS = DM.mDungeonObjectList[DM.mNowViewDungeon].mLongDPS;
				DM.GM.PartyDPSLabel.text = DM.mDungeonObjectList[DM.mNowViewDungeon].mDPSLabel.text;
				DM.GM.ShowDPSChange((int)mBackupDPS, (int)mCurrentDPS, DM.mNowViewDungeon, 0f);	

				DM.mDungeonObjectList[DM.mNowViewDungeon].DungeonEquipInfoRefresh(false, false, false);


                // The popup closes after unequipping, so the stale view is never shown.
                ClosePopup();
            }
            
        }
        else
        {
            // Equipping ends an unfinished tutorial, then hands the index to UseInventoryItem and
            // closes.
            if(DM.mTutorialCompleteFlag == false)
            {
                TutorialManager.instance.endTutorial();
            }
            DM.UseInventoryItem(mObjectIndex);
            ClosePopup();
        }
    }

    public void ClickItemDisUse()
    {
        // Same unequip sequence as ClickUse, but without the inventory-full check. An item that is
        // not equipped is ignored.
        if (mUO.stat.mUseFlag)
        {
            DM.DisUseItem(DM.vDungeonDataList[DM.mNowViewDungeon].mUseEquipIndex[DM.mUseItemIndex]);
            DM.vDungeonDataList[DM.mNowViewDungeon].mUseEquipIndex[DM.mUseItemIndex] = -1;

            DM.GM.InventoryRefresh();
            DM.GM.InventoryUseEquipRefresh();

            if (DM.mNowViewDungeon == HDDefine.DungeonType.WorldDungeon)
			{
				DM.mNowViewDungeon = HDDefine.DungeonType.NormalDungeon1;
			}
			
			long mBackupDPS = DM.mDungeonObjectList[DM.mNowViewDungeon].mLongDPS;
			DM.mDungeonObjectList[DM.mNowViewDungeon].DungeonEquipInfoRefresh(false, false, false);
			long mCurrentDPS = DM.mDungeonObjectList[DM.mNowViewDungeon].mLongDPS;
			DM.GM.PartyDPSLabel.text = DM.mDungeonObjectList[DM.mNowViewDungeon].mDPSLabel.text;
			DM.GM.ShowDPSChange((int)mBackupDPS, (int)mCurrentDPS, DM.mNowViewDungeon, 0f);
			
			DM.mDungeonObjectList[DM.mNowViewDungeon].DungeonEquipInfoRefresh(false, false, false);

            ClosePopup();
        }
    }

    public void ClickLock()
    {
        // The lock is stored directly on the item's stat block. ClickMix, ClickSell and
        // ClickDissassemble refuse locked items; use, level-up and reinforcement do not check the
        // lock.
        mUO.stat.mLock = !mUO.stat.mLock;

        // Same sprite pair as Setting uses, so the icon matches the new lock state right away.
        if (mUO.stat.mLock)
        {
            mLockSprite.spriteName = "ui_legendforge_2";
            mLockButton.normalSprite = "ui_legendforge_2";
        }
        else
        {
            mLockSprite.spriteName = "ui_legendforge_3";
            mLockButton.normalSprite = "ui_legendforge_3";
        }
    }

    //룬 선택
    public void ClickRune()
    {
        // Opens the rune popup for this item with no checks.
        RuneUsePopup mPopup = PopupManager.instance.CreatePopup<RuneUsePopup>(HDDefine.PopupType.RuneUsePopup);
        mPopup.Setting(mObjectIndex);
    }

    //무기에 들어간 룬에 대한 수정된 텍스트 보여주기
    void RuneAbilityTextSetting()
    {
        // Only the first rune slot is read. An empty list shows the empty-ability text, and a rune
        // type or ability not matched below leaves the label unchanged.
        if (mUO.vRuneSlot.Count != 0)
        {
            switch (mUO.vRuneSlot[0].eRuneType)
            {
                case HDDefine.RuneType.Triangle:
                    // The 4 and 6 variants share the format values 4 and 6, and the 5 and 7
                    // variants share 5 and 7. The same pairing is used for Pentagon and Circle.
                    switch (mUO.vRuneSlot[0].eRuneAbilityType)
                    {
                        case HDDefine.RuneAbilityType.Triangle_4AttackUp:
                        case HDDefine.RuneAbilityType.Triangle_6AttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_TriangleText"), 4, 6, mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Triangle_5AttackUp:
                        case HDDefine.RuneAbilityType.Triangle_7AttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_TriangleText"), 5, 7, mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                    }
                    break;
                case HDDefine.RuneType.Rectangle:
                    // Each attribute variant passes the localized attribute name together with the
                    // rune's value.
                    switch (mUO.vRuneSlot[0].eRuneAbilityType)
                    {
                        case HDDefine.RuneAbilityType.Rectangle_FireAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeFire"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Rectangle_WaterAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeWater"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Rectangle_ThunderAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeThunder"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Rectangle_EarthAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeEarth"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Rectangle_LightAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeLight"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Rectangle_DarkAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeDark"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Rectangle_NeurtalAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeNeurtal"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                    }
                    break;
                case HDDefine.RuneType.Pentagon:
                    switch (mUO.vRuneSlot[0].eRuneAbilityType)
                    {
                        case HDDefine.RuneAbilityType.Pentagon_4CriticalUp:
                        case HDDefine.RuneAbilityType.Pentagon_6CriticalUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_PentagonText"), 4, 6, mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Pentagon_5CriticalUp:
                        case HDDefine.RuneAbilityType.Pentagon_7CriticalUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_PentagonText"), 5, 7, mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                    }
                    break;
                case HDDefine.RuneType.Hexagon:
                    // Same attribute mapping as Rectangle, but with the hexagon text key.
                    switch (mUO.vRuneSlot[0].eRuneAbilityType)
                    {
                        case HDDefine.RuneAbilityType.Hexagon_FireCriticalUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeFire"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Hexagon_WaterCriticalUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeWater"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Hexagon_ThunderCriticalUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeThunder"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Hexagon_EarthCriticalUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeEarth"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Hexagon_LightCriticalUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeLight"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Hexagon_DarkCriticalUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeDark"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Hexagon_NeurtalCriticalUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeNeurtal"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                    }
                    break;
                case HDDefine.RuneType.Circle:
                    switch (mUO.vRuneSlot[0].eRuneAbilityType)
                    {
                        case HDDefine.RuneAbilityType.Circle_4MaxAttackUp:
                        case HDDefine.RuneAbilityType.Circle_6MaxAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_CircleText"), 4, 6, mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Circle_5MaxAttackUp:
                        case HDDefine.RuneAbilityType.Circle_7MaxAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_CircleText"), 5, 7, mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                    }
                    break;
                case HDDefine.RuneType.Star:
                    // Same attribute mapping again, with the star text key.
                    switch (mUO.vRuneSlot[0].eRuneAbilityType)
                    {
                        case HDDefine.RuneAbilityType.Star_FireMaxAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeFire"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Star_WaterMaxAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeWater"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Star_ThunderMaxAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeThunder"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Star_EarthMaxAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeEarth"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Star_LightMaxAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeLight"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Star_DarkMaxAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeDark"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                        case HDDefine.RuneAbilityType.Star_NeurtalMaxAttackUp:
                            RuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeNeurtal"), mUO.vRuneSlot[0].sRuneAbilityValue.Value));
                            break;
                    }
                    break;
            }
        }
        else
        {
            RuneAbilityLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("JobAbilityEmptyText"));
        }
    }

    public void ClickClosePopup()
    {
        // The close button goes through DeleteMethod, the same method the base close path calls
        // through DeleteDelegate.
        DeleteMethod();
    }

    //우선 인벤토리 업데이트하고, 종료
    void DeleteMethod()
    {
        // The inventory is refreshed before closing, so changes such as a lock toggled here show
        // in the list.
        DM.GM.InventoryRefresh();
        ClosePopup();
    }

    public void ClickTranscend()
    {
        // Uses the same cap as Setting. At 30 + TranscendMaxLevel only a toast is shown; below it
        // the transcend popup opens with two true flags.
        if(mUO.stat.sLevel.Value >= 30 + Common.TranscendMaxLevel)
        {
            PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("TranscendMaxLevelText"), false);
        }
        else
        {
            TranscendPopup mPopup = PopupManager.instance.CreatePopup<TranscendPopup>(HDDefine.PopupType.TranscendPopup);
            mPopup.Setting(mObjectIndex, true, true);
        }
    }
}
