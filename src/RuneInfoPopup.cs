/*
 * Shows the details of one rune from the player's inventory: its name and level, its ability text,
 * its lock state and whether it may be equipped, plus gold and cash counters that stay current.
 * Setting caches the inventory entry and its table row, and ClickLock, ClickMix, ClickSell and
 * ClickUse then all read those cached values. Setting uses DM, which InitializePopup assigns, so
 * it must run after the popup has been initialized. Selling goes through a confirmation
 * SelectPopup whose callback pays out the sell cost, deletes the rune, saves, refreshes an open
 * RuneUsePopup and closes this popup.
 */
using UnityEngine;
using HDStruct;
using HDDefine;
using HDTextLanguage;

public class RuneInfoPopup : DormeBex.PopupBase
{
    public UISprite[] InventorySortButtonsSprite;
    public UIButton[] InventorySortButtons;
    public HDButton CloseButton;

    public UILabel GoldLabel;
    public UILabel CashLabel;

    /// <summary>
    /// Slot view for the rune, initialized in Setting with the same inventory index that was used
    /// to look up mRuneItem.
    /// </summary>
    public RuneInventoryObject mRuneInvenObject;
    /// <summary>
    /// The inventory entry on display, assigned in Setting; every Click handler reads it, so none
    /// of them may run before Setting has been called.
    /// </summary>
    public RuneItem mRuneItem;
    /// <summary>
    /// Table row found through the rune's nRuneIndex; its nSellCost supplies both the amount shown
    /// in the sell prompt and the gold paid out in SellCallback.
    /// </summary>
    private RuneInfoData mRuneInfoData;
    public HDLabel mRuneNameLabel;
    public HDLabel mRuneAbilityLabel;
    public UISprite mRuneLockSprite;
    public GameObject mUseLockObject;

    /// <summary>
    /// Cached DataManager singleton, assigned in InitializePopup and used for inventory lookup,
    /// currency and saving.
    /// </summary>
    DataManager DM;

    /// <summary>
    /// Set from Setting's usePossible argument; while false, ClickUse does nothing and
    /// mUseLockObject stays visible.
    /// </summary>
    bool RuneUsePossibleFlag;

    /// <summary>
    /// Last gold and cash values written to the labels. Both start at 0, so while a balance stays 0
    /// UpdatePopup never writes that label.
    /// </summary>
    long mInventoryGold;
    int mInventoryCash;

    /// <summary>
    /// Collects the tween components, the panel and the background object that the base popup
    /// animates. transform.Find needs a child named "BackgroundPanel"; without one, reading
    /// .gameObject throws a NullReferenceException.
    /// </summary>
    protected override void InitializePopup()
    {
        m_MeObject = this.gameObject;

        m_TweenPosition = this.GetComponentInChildren<TweenPosition>();
        m_TweenRotation = this.GetComponentInChildren<TweenRotation>();
        m_TweenScale = this.GetComponentInChildren<TweenScale>();

        m_TweenAlpha = MainBackgroundSprite.GetComponent<TweenAlpha>();
        m_BackTweenAlpha = BackgroundSprite.GetComponent<TweenAlpha>();
        m_Panel = this.GetComponent<UIPanel>();

        BackgroundObject = this.transform.Find("BackgroundPanel").gameObject;

        SetAppearAnimationType(HDDefine.PopupAnimationType.Scale2);

        DM = DataManager.instance;

        // Routes the base class's delete path to DeleteMethod, which simply closes this popup.
        DeleteDelegate = DeleteMethod;

        if ( CloseButton != null )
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

    /// <summary>
    /// Runs only while this popup has the top depth, so popups stacked above it stop these label
    /// updates. Each label is reformatted only when its value has changed. For example, with gold
    /// at 1500 and a cached 1200, GoldLabel is formatted with Common.numberFormat and the cache
    /// becomes 1500; on the next frame the values match and nothing is written.
    /// </summary>
    protected override void UpdatePopup()
    {
        if ( DormeBex.PopupManager.instance.GetTopDepthPopupType() == ePopupType )
        {
            if( mInventoryGold != DM.sGold.Value )
            {
                GoldLabel.text = string.Format(Common.numberFormat, DM.sGold.Value);
                mInventoryGold = DM.sGold.Value;
            }

            if (mInventoryCash != DM.sCash.Value)
            {
                CashLabel.text = string.Format(Common.numberFormat, DM.sCash.Value);
                mInventoryCash = DM.sCash.Value;
            }
        }
    }

    /// <summary>
    /// ItemIndex is an inventory position, not the rune's nUniqueIndex, which is what the Click
    /// handlers pass on to other popups. This method fills the lock sprite, the name, the ability
    /// text and the use lock from the cached item.
    /// </summary>
    public void Setting(int ItemIndex, bool usePossible = false)
    {
        // Both lookups must succeed. A null item or table row would make the field reads below
        // throw.
        mRuneItem = DM.GetRuneInventoryItem (ItemIndex);
        mRuneInfoData = DM.mRuneData.GetData (mRuneItem.nRuneIndex);

        mRuneInvenObject.InvtoryInit(ItemIndex);

        // Uses the same flag-to-sprite mapping as ClickLock, so the icon matches the lock state
        // whether it comes from opening the popup or from a toggle.
        if (mRuneItem.bLockFlag)
        {
            mRuneLockSprite.spriteName = "ui_legendforge_2";
        }
        else
        {
            mRuneLockSprite.spriteName = "ui_legendforge_3";
        }

        // The name is formatted with nRuneReinforce + 1, so a stored reinforce of 0 appears as 1.
        // A rune type with no case here leaves the label holding its previous text.
        switch (mRuneItem.eRuneType)
        {
            case HDDefine.RuneType.Triangle:
                mRuneNameLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_TriangleText"), mRuneItem.nRuneReinforce.Value + 1));
                break;
            case HDDefine.RuneType.Rectangle:
                mRuneNameLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_RectangleText"), mRuneItem.nRuneReinforce.Value + 1));
                break;
            case HDDefine.RuneType.Pentagon:
                mRuneNameLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_PentagonText"), mRuneItem.nRuneReinforce.Value + 1));
                break;
            case HDDefine.RuneType.Hexagon:
                mRuneNameLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_HexagonText"), mRuneItem.nRuneReinforce.Value + 1));
                break;
            case HDDefine.RuneType.Circle:
                mRuneNameLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_CircleText"), mRuneItem.nRuneReinforce.Value + 1));
                break;
            case HDDefine.RuneType.Star:
                mRuneNameLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_StarText"), mRuneItem.nRuneReinforce.Value + 1));
                break;
        }

        // Must come after mRuneItem is assigned, because the ability text is built entirely from
        // that item.
        RuneAbilityTextSetting();

        // usePossible defaults to false, so callers that omit it get the use lock shown and
        // ClickUse disabled.
        RuneUsePossibleFlag = usePossible;
        mUseLockObject.SetActive(!RuneUsePossibleFlag);
    }

    /// <summary>
    /// Builds the ability text in one of two patterns. Numbered ability types pass a fixed pair of
    /// numbers and the ability value. Element ability types pass a localized element name and the
    /// ability value. An ability type that doesn't match its rune type's cases leaves the label
    /// unchanged.
    /// </summary>
    private void RuneAbilityTextSetting()
    {
        switch (mRuneItem.eRuneType)
        {
            case HDDefine.RuneType.Triangle:
                switch (mRuneItem.eRuneAbilityType)
                {
                    // The 4 and 6 variants share one text and both render with the arguments 4 and
                    // 6. For example, Triangle_6AttackUp with a value of 12 formats
                    // RuneAbility_TriangleText with (4, 6, 12).
                    case HDDefine.RuneAbilityType.Triangle_4AttackUp:
                    case HDDefine.RuneAbilityType.Triangle_6AttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_TriangleText"), 4, 6, mRuneItem.sRuneAbilityValue.Value));
                        break;
                    // The 5 and 7 variants likewise share the arguments 5 and 7, whichever of the
                    // two the item holds.
                    case HDDefine.RuneAbilityType.Triangle_5AttackUp:
                    case HDDefine.RuneAbilityType.Triangle_7AttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_TriangleText"), 5, 7, mRuneItem.sRuneAbilityValue.Value));
                        break;
                }
                break;

            case HDDefine.RuneType.Rectangle:
                switch (mRuneItem.eRuneAbilityType)
                {
                    // The element name is fetched as its own localized string and inserted as
                    // argument {0}, with the ability value as {1}. Each element differs only in
                    // its Common_Attribute key.
                    case HDDefine.RuneAbilityType.Rectangle_FireAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeFire"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Rectangle_WaterAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeWater"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Rectangle_ThunderAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeThunder"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Rectangle_EarthAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeEarth"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Rectangle_LightAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeLight"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Rectangle_DarkAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeDark"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Rectangle_NeurtalAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_RectangleText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeNeurtal"), mRuneItem.sRuneAbilityValue.Value));
                        break;
                }
                break;

            case HDDefine.RuneType.Pentagon:
                switch (mRuneItem.eRuneAbilityType)
                {
                    // Follows the same paired-number scheme as Triangle, but with the Pentagon
                    // text key.
                    case HDDefine.RuneAbilityType.Pentagon_4CriticalUp:
                    case HDDefine.RuneAbilityType.Pentagon_6CriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_PentagonText"), 4, 6, mRuneItem.sRuneAbilityValue.Value));
                        break;
                    case HDDefine.RuneAbilityType.Pentagon_5CriticalUp:
                    case HDDefine.RuneAbilityType.Pentagon_7CriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_PentagonText"), 5, 7, mRuneItem.sRuneAbilityValue.Value));
                        break;
                }
                break;

            case HDDefine.RuneType.Hexagon:
                switch (mRuneItem.eRuneAbilityType)
                {
                    // Follows the same element-name scheme as Rectangle, but with the Hexagon text
                    // key.
                    case HDDefine.RuneAbilityType.Hexagon_FireCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeFire"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Hexagon_WaterCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeWater"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Hexagon_ThunderCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeThunder"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Hexagon_EarthCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeEarth"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Hexagon_LightCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeLight"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Hexagon_DarkCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeDark"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Hexagon_NeurtalCriticalUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_HexagonText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeNeurtal"), mRuneItem.sRuneAbilityValue.Value));
                        break;
                }
                break;

            case HDDefine.RuneType.Circle:
                switch (mRuneItem.eRuneAbilityType)
                {
                    // Follows the same paired-number scheme, with the Circle text key.
                    case HDDefine.RuneAbilityType.Circle_4MaxAttackUp:
                    case HDDefine.RuneAbilityType.Circle_6MaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_CircleText"), 4, 6, mRuneItem.sRuneAbilityValue.Value));
                        break;
                    case HDDefine.RuneAbilityType.Circle_5MaxAttackUp:
                    case HDDefine.RuneAbilityType.Circle_7MaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_CircleText"), 5, 7, mRuneItem.sRuneAbilityValue.Value));
                        break;
                }
                break;

            case HDDefine.RuneType.Star:
                switch (mRuneItem.eRuneAbilityType)
                {
                    // Follows the same element-name scheme, with the Star text key.
                    case HDDefine.RuneAbilityType.Star_FireMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeFire"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Star_WaterMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeWater"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Star_ThunderMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeThunder"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Star_EarthMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeEarth"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Star_LightMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeLight"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Star_DarkMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeDark"), mRuneItem.sRuneAbilityValue.Value));
                        break;

                    case HDDefine.RuneAbilityType.Star_NeurtalMaxAttackUp:
                        mRuneAbilityLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("RuneAbility_StarText"), HDTextLanguage.TextManager.instance.GetText("Common_AttributeNeurtal"), mRuneItem.sRuneAbilityValue.Value));
                        break;
                }
                break;
        }

    }

    private void DeleteMethod()
    {
        ClosePopup();
    }

    /// <summary>
    /// Flips bLockFlag on the cached item and swaps the sprite to match. Nothing is saved here. The
    /// new flag takes effect at once in the lock checks of ClickMix and ClickSell.
    /// </summary>
    public void ClickLock()
    {
        mRuneItem.bLockFlag = !mRuneItem.bLockFlag;

        if (mRuneItem.bLockFlag)
        {
            mRuneLockSprite.spriteName = "ui_legendforge_2";
        }
        else
        {
            mRuneLockSprite.spriteName = "ui_legendforge_3";
        }
    }

    /// <summary>
    /// Blocks combination with a toast when the rune is locked or already at reinforce 99 or
    /// higher. For example, a reinforce of 99 (shown as level 100) is refused. Otherwise it opens
    /// the combination popup keyed by the rune's nUniqueIndex.
    /// </summary>
    public void ClickMix()
    {
        if( mRuneItem.bLockFlag )
        {
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("RuneLockMentText"));
            return;
        }
        if( mRuneItem.nRuneReinforce.Value >= 99 )
        {
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("RuneMaxLevelText"));
            return;
        }
        RuneCombinationPopup instanceRef = DormeBex.PopupManager.instance.CreatePopup<RuneCombinationPopup>(HDDefine.PopupType.RuneCombinationPopup);
        instanceRef.Setting(mRuneItem.nUniqueIndex);
    }

    /// <summary>
    /// A locked rune only produces a toast. Otherwise the method opens a confirmation SelectPopup
    /// whose message holds the rune name and its sell cost. SellCallback is handed to that popup,
    /// so the sale happens only through it.
    /// </summary>
    public void ClickSell()
    {
        if (mRuneItem.bLockFlag)
        {
            DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("RuneLockMentText"));
            return;
        }
        SelectPopup popup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
        string runeText = string.Empty;
        // Rebuilds the same level-adjusted name that Setting puts on the name label, so the prompt
        // shows the rune exactly as displayed. An unmatched type leaves runeText as an empty
        // string.
        switch (mRuneItem.eRuneType)
        {
            case HDDefine.RuneType.Triangle:
                runeText = string.Format( HDTextLanguage.TextManager.instance.GetText("RuneName_TriangleText"), mRuneItem.nRuneReinforce.Value + 1);
                break;
            case HDDefine.RuneType.Rectangle:
                runeText = string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_RectangleText"), mRuneItem.nRuneReinforce.Value + 1);
                break;
            case HDDefine.RuneType.Pentagon:
                runeText = string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_PentagonText"), mRuneItem.nRuneReinforce.Value + 1);
                break;
            case HDDefine.RuneType.Hexagon:
                runeText = string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_HexagonText"), mRuneItem.nRuneReinforce.Value + 1);
                break;
            case HDDefine.RuneType.Circle:
                runeText = string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_CircleText"), mRuneItem.nRuneReinforce.Value + 1);
                break;
            case HDDefine.RuneType.Star:
                runeText = string.Format(HDTextLanguage.TextManager.instance.GetText("RuneName_StarText"), mRuneItem.nRuneReinforce.Value + 1);
                break;
        }
        popup.Setting(HDTextLanguage.TextManager.instance.GetText("RuneSellTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("RuneSellCommentText"), runeText, mRuneInfoData.nSellCost.Value), false, SellCallback);
    }

    /// <summary>
    /// The select popup is closed first. Gold is then added and the rune deleted by nUniqueIndex
    /// before SaveDataFile, so the payout and the removal are saved together.
    /// </summary>
    private void SellCallback()
    {
        DormeBex.PopupManager.instance.CloseSelectPopup(HDDefine.PopupType.SelectPopup);

        DM.addGold(mRuneInfoData.nSellCost.Value);
        DM.DeleteRuneItem(mRuneItem.nUniqueIndex);

        // Raises DataManager's rune refresh flag after the deletion, before the save.
        DM.RuneRefreshFlag = true;

        DM.SaveDataFile();

        // An open RuneUsePopup is refreshed straight away. If none is open, the refresh is
        // skipped.
        RuneUsePopup usePopup = DormeBex.PopupManager.instance.GetPopup<RuneUsePopup>(HDDefine.PopupType.RuneUsePopup);
        if (usePopup != null)
        {
            usePopup.Refresh();
        }
        // Closes this popup last, since mRuneItem now refers to a rune that has been deleted.
        ClosePopup();
    }

    /// <summary>
    /// Returns without doing anything unless Setting allowed use. Otherwise it opens the equip
    /// popup for this rune's nUniqueIndex.
    /// </summary>
    public void ClickUse()
    {
        if (!RuneUsePossibleFlag)
            return;

        RuneEquipPopup popup = DormeBex.PopupManager.instance.CreatePopup<RuneEquipPopup>(HDDefine.PopupType.RuneEquipPopup);
        popup.Setting(mRuneItem.nUniqueIndex);
    }
}
