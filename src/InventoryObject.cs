/*
 * Shows one inventory slot of an item grid from an inventory index. The item is fetched from
 * DataManager; Setting then fills the slot's widgets from it, or Empty hides them and resets the
 * index to -1. Setting keeps the item in mUO, which the star, rune, transcend and selection
 * methods read afterwards, so those work only once an item has been shown. The click handlers open
 * the item popup for the slot's stored index. A shared StringBuilder is reused to build sprite
 * names and label texts, and level 30 is the threshold where the level label becomes Max and, for
 * legend items above it, takes on the transcend look.
 */
using System;
using System.Collections.Generic;
using System.Text;
using HDDefine;
using UnityEngine;
using HDTextLanguage;

public class InventoryObject: MonoBehaviour
{
    /// <summary>
    /// Inventory index shown in this slot; -1 means empty, and ClickItem and SelectUseInvent check
    /// for it before opening the popup.
    /// </summary>
    public int mObjectIndex = -1;

    public GameObject StarParent;
    public UISprite StarSprite;

    public HDLabel LevelLabel;
    public UISprite AttributeSprite;

    public UISlider DurabilitySlider;
    public HDLabel DurabilityLabel;

    public UISprite UniversalSprite;
    public UISprite UniversalBackground;
    public UIButton mUBackgroundButton;

    public HDLabel ReinforcementLabel;

    public GameObject[] SelectButtons;

    /// <summary>
    /// Item last passed to Setting. Empty does not clear it, so SelectItem and TranscendSetting
    /// still reach the previous item after a slot is emptied.
    /// </summary>
    UniversalObject mUO;

    public GameObject LockObject;


    public UIWidget UniversalRectBasic;

    public GameObject SelectRectSprite;

    public GameObject UsingObject;

    public UILabel DPSLabel;

    public UIWidget RuneRectBasic;
    public UISprite RuneSprite;


    private DataManager DM;

    /// <summary>
    /// Remove(0, Length) clears it before each use, so text from an earlier step never leaks into
    /// the next string built.
    /// </summary>
    private StringBuilder stringBuilder;

    void Awake()
    {
        DM = DataManager.instance;

        if (stringBuilder == null)
        {
            stringBuilder = new StringBuilder();
        }


        // These assignments overwrite any inspector value with the sprite and button on this same
        // GameObject, so the slot's own background is what the level rules in Setting recolor.
        UniversalBackground = GetComponent<UISprite>();
        mUBackgroundButton = GetComponent<UIButton>();
    }

    /// <summary>
    /// Points the slot at an inventory index and shows that item or empties the slot; after Empty
    /// the stored index is -1 even though Index was assigned first.
    /// </summary>
    public void InvtoryInit(int Index)
    {
        mObjectIndex = Index;
        UniversalObject UO = DataManager.instance.GetInventoryItem(Index);

        if (UO != null)
        {
            Setting(UO);
        } else
        {
            Empty();
        }

    }


    public void InventorySetting(int Index)
    {
        mObjectIndex = Index;
        UniversalObject UO = DataManager.instance.GetInventoryItem(Index);

        if (UO != null)
        {
            // Unlike the other setters, stamps the item with the dungeon currently being viewed
            // before showing it.
            UO.eDungeonType = DataManager.instance.mNowViewDungeon;
            Setting(UO);

        }
        else
        {
            Empty();
        }
    }

    /// <summary>
    /// Only changes the item's use flag; the UsingObject marker follows it the next time Setting
    /// runs, for example through Refresh.
    /// </summary>
    public void ItemUseSetting(bool isUse = false)
    {
        UniversalObject UO = DataManager.instance.GetInventoryItem(mObjectIndex);

        if (UO != null)
        {
            if (isUse)
            {
                UO.stat.mUseFlag = true;
            } else
            {
                UO.stat.mUseFlag = false;
            }

        }
    }

    public void ItemSetting(int Index, bool isUse = false)
    {
        mObjectIndex = Index;
        UniversalObject UO = DataManager.instance.GetInventoryItem(Index);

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
    /// With the default -1 it redraws the index already stored; any other value first moves the
    /// slot to that index.
    /// </summary>
    public void Refresh(int index = -1)
    {

        if (index == -1)
        {
            UniversalObject UO = DataManager.instance.GetInventoryItem(mObjectIndex);

            if (UO != null)
            {
                Setting(UO);
            }
            else
            {
                Empty();
            }
        }
        else
        {
            mObjectIndex = index;
            UniversalObject UO = DataManager.instance.GetInventoryItem(index);

            if (UO != null)
            {
                Setting(UO);
            }
            else
            {
                Empty();
            }
        }
    }

    /// <summary>
    /// Builds the sprite name from the grade, so grade 3 gives star3. The null check covers a call
    /// made before Awake has run.
    /// </summary>
    void starSetting(int Index)
    {

        if (stringBuilder == null)
        {
            stringBuilder = new StringBuilder();
        }

        stringBuilder.Remove(0, stringBuilder.Length);
        stringBuilder.Append("star");
        stringBuilder.Append(Index);
        StarSprite.spriteName = stringBuilder.ToString();
    }

    /// <summary>
    /// Legend items above level 30 use the transcend star set, and those at 30 or below use the
    /// legend star set, each suffixed with the grade: grade 4 at level 31 gives ui_transcend4.
    /// Reads mUO, so it must follow the assignment in Setting.
    /// </summary>
    void legendStarSetting(int Index)
    {

        if (stringBuilder == null)
        {
            stringBuilder = new StringBuilder();
        }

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
    /// Fills the widgets in a fixed order that later steps rely on. The durability text uses the
    /// stringBuilder created by Awake or, at the latest, by the star step, and the LV. text written
    /// here is overwritten for level 30 and up.
    /// </summary>
    void Setting(UniversalObject UO)
    {
        mUO = UO;

        // The sprite name must be set before the sizing calls below and EquipSpriteSetting, which
        // works from this sprite's size.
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
        // Fraction of durability left: 30 of 60 gives 0.5 on the slider and the label 30/60.
        DurabilitySlider.value = (float)mUO.stat.sDurability.Value / (float)mUO.stat.sDurabilityMax.Value;
        stringBuilder.Remove(0, stringBuilder.Length);
        stringBuilder.Append(mUO.stat.sDurability.Value);
        stringBuilder.Append("/");
        stringBuilder.Append(mUO.stat.sDurabilityMax.Value);
        DurabilityLabel.text = stringBuilder.ToString();

        if (LevelLabel != null)
        {
            LevelLabel.gameObject.SetActive(true);
            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append("LV.");
            stringBuilder.Append(mUO.stat.sLevel.Value);
            LevelLabel.text = stringBuilder.ToString();
        }

        if (UsingObject != null)
        {
            UsingObject.SetActive(mUO.stat.mUseFlag);
        }

        AttributeSprite.gameObject.SetActive(true);
        switch (mUO.stat.mAttributeType)
        {
            case AttributeType.Fire:
                AttributeSprite.spriteName = "ui_main_25";
                break;
            case AttributeType.Water:
                AttributeSprite.spriteName = "ui_main_27";
                break;
            case AttributeType.Thunder:
                AttributeSprite.spriteName = "ui_main_28";
                break;
            case AttributeType.Earth:
                AttributeSprite.spriteName = "ui_main_26";
                break;
            case AttributeType.Light:
                AttributeSprite.spriteName = "ui_main_36";
                break;
            case AttributeType.Dark:
                AttributeSprite.spriteName = "ui_main_29";
                break;
            case AttributeType.Neutral:
                AttributeSprite.spriteName = "ui_main_47";
                break;
        }


        // Zero reinforcement hides the label. At the maximum the value is wrapped in an NGUI color
        // tag, so 10 of 10 shows [FF5555]+10[-], while 5 of 10 shows plain +5.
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

        EquipSpriteSetting();

        if (DPSLabel != null)
        {
            DPSLabel.gameObject.SetActive(true);
            DPSLabel.text = string.Format(Common.numberFormat, UO.stat.sDPS.Value);
        }

        // The rune frame shows only when the item has at least one rune and RuneSprite is
        // assigned; RuneSpriteSetting then draws the first rune.
        if (mUO.vRuneSlot.Count >0)
        {
            if (RuneSprite != null)
            {
                RuneRectBasic.gameObject.SetActive(true);
                RuneSpriteSetting();
            }
        }
        else
        {
            if (RuneRectBasic != null)
            {
                RuneRectBasic.gameObject.SetActive(false);
            }
        }


        // Below level 30 the LV. text stays and the plain background is used, and at 30 the label
        // reads Max. A legend item above 30 shows the excess, so level 35 gives Max+5, and
        // switches the background and button sprite to the transcend look. Both backgrounds are
        // reassigned in every branch so a reused slot does not keep an earlier item's background.
        if (mUO.stat.sLevel.Value >= 30)
        {
            if (mUO.stat.mLegendFlag)
            {
                if (mUO.stat.sLevel.Value > 30)
                {
                    if (LevelLabel != null)
                    {
                        LevelLabel.text = string.Format("Max+{0}",(mUO.stat.sLevel.Value - 30));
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
            } else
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

        // Restores the highlight from the item's own flag, which SelectItem toggles.
        if (SelectRectSprite != null)
        {
            SelectRectSprite.SetActive(mUO.mSelectItem);
        }

    }


    /// <summary>
    /// Hides the per-item widgets and resets both backgrounds to the plain sprite; setting
    /// mObjectIndex to -1 disables the click handlers for this slot.
    /// </summary>
    public void Empty()
    {
        UniversalSprite.gameObject.SetActive(false);
        DurabilitySlider.gameObject.SetActive(false);
        if (LevelLabel != null)
        {
            LevelLabel.gameObject.SetActive(false);
        }

        if (UsingObject != null)
        {
            UsingObject.SetActive(false);
        }

        if (UniversalBackground != null)
        {
            UniversalBackground.spriteName = "ItemBackground";
        }

        if (mUBackgroundButton != null)
        {
			mUBackgroundButton.normalSprite = "ItemBackground";
        }

        ReinforcementLabel.gameObject.SetActive(false);

        AttributeSprite.gameObject.SetActive(false);
        StarParent.SetActive(false);

        mObjectIndex = -1;

        if (DPSLabel != null)
        {
            DPSLabel.gameObject.SetActive(false);
        }

        if (RuneRectBasic != null)
        {
            RuneRectBasic.gameObject.SetActive(false);
        }

        if (SelectRectSprite != null)
        {
            SelectRectSprite.SetActive(false);
        }
    }

    /// <summary>
    /// Scales the item sprite from its native size to just under the frame width and keeps its
    /// aspect. A frame of 100 and a native width of 80 give 100/80 − 0.1 = 1.15, so the sprite
    /// becomes 92 wide with the height scaled by the same factor. Does nothing without
    /// UniversalRectBasic.
    /// </summary>
    void EquipSpriteSetting()
    {
        if (UniversalRectBasic != null)
        {
            UniversalSprite.MakePixelPerfect();
            float ratio = (float)UniversalRectBasic.width/(float)UniversalSprite.width - 0.1f;
            UniversalSprite.width = (int)((float)UniversalSprite.width * ratio);
            UniversalSprite.height = (int)((float)UniversalSprite.height * ratio);
        }
    }

    /// <summary>
    /// Forces the transcend background and star sprite for the current item whatever its level; it
    /// needs a prior Setting because it reads mUO's grade.
    /// </summary>
    public void TranscendSetting()
    {
        if (UniversalBackground != null)
        {
            UniversalBackground.spriteName = "ui_transcend1";
        }


        if (stringBuilder == null)
        {
            stringBuilder = new StringBuilder();
        }
        stringBuilder.Remove(0, stringBuilder.Length);
        stringBuilder.Append("ui_transcend");
        stringBuilder.Append(mUO.stat.sGrade.Value);
        StarSprite.spriteName = stringBuilder.ToString();

    }

    void Start()
    {

    }

    /// <summary>
    /// DM is fetched again if Awake has not run yet. The margin subtracted from the fit ratio is
    /// 0.2 for rectangle runes and 0.1 otherwise, so a 50-wide frame and a 40-wide native sprite
    /// give 1.25 − 0.2 = 1.05 (42 wide) for a rectangle and 1.15 (46 wide) for the others.
    /// </summary>
    void RuneSpriteSetting()
    {
        if (DM == null)
        {
            DM = DataManager.instance;
        }

        RuneSprite.spriteName = DM.GetRuneSpriteName(mUO.vRuneSlot[0].eRuneType, mUO.vRuneSlot[0].nRuneReinforce.Value);
        RuneSprite.MakePixelPerfect();


        float ratio = 0.1f;
        switch (mUO.vRuneSlot[0].eRuneType)
        {
            case RuneType.Rectangle:
                ratio = 0.2f;
                break;
            case RuneType.Pentagon:
                ratio = 0.1f;
                break;
            case RuneType.Hexagon:
                ratio = 0.1f;
                break;
            default:
                ratio = 0.1f;
                break;
        }
        
        ratio = (float)RuneRectBasic.width / (float)RuneSprite.width - ratio;
        RuneSprite.width = (int)((float)RuneSprite.width * ratio);
        RuneSprite.height = (int)((float)RuneSprite.height * ratio);
    }


    /// <summary>
    /// Opens the item popup for this slot's index and is skipped for an empty slot. While the
    /// tutorial is incomplete, clicking an item also ends it.
    /// </summary>
    public void ClickItem()
    {
        if (mObjectIndex != -1)
        {
            InventoryItemPopup popup = DormeBex.PopupManager.instance.CreatePopup<InventoryItemPopup>(PopupType.InventoryItemPopup);

            popup.Setting(mObjectIndex);

			if (!DM.mTutorialCompleteFlag)
			{
                TutorialManager.instance.endTutorial();
			}
        }
    }


    /// <summary>
    /// ClickSelectUseInven1 to ClickSelectUseInven5 call SelectUseInvent with 0 to 4.
    /// </summary>
    public void ClickSelectUseInven1()
    {
        SelectUseInvent(0);
    }

    public void ClickSelectUseInven2()
    {
        SelectUseInvent(1);
    }

    public void ClickSelectUseInven3()
    {
        SelectUseInvent(2);
    }

    public void ClickSelectUseInven4()
    {
        SelectUseInvent(3);
    }

    public void ClickSelectUseInven5()
    {
        SelectUseInvent(4);
    }


    /// <summary>
    /// The chosen use index is stored in DataManager even for an empty slot; the popup opens only
    /// when the slot holds an item.
    /// </summary>
    public void SelectUseInvent(int index)
    {
        DM.mUseItemIndex = index;

        if (mObjectIndex != -1)
        {
            InventoryItemPopup popup = DormeBex.PopupManager.instance.CreatePopup<InventoryItemPopup>(PopupType.InventoryItemPopup);


            popup.Setting(mObjectIndex);
        }
    }


    /// <summary>
    /// Toggles every select button when the first entry is assigned, and none otherwise.
    /// </summary>
    public void SelectButtonActive(bool flag)
    {
        if (SelectButtons[0] != null)
        {
            for (int i = 0; i < SelectButtons.Length; i++)
            {
                SelectButtons[i].SetActive(flag);
            }
        }
    }

    /// <summary>
    /// Flips the selection flag on the item data, not just the highlight, so Setting restores it
    /// when the slot is redrawn.
    /// </summary>
    public void SelectItem()
    {
        mUO.mSelectItem = !mUO.mSelectItem;
        SelectRectSprite.SetActive(mUO.mSelectItem);
    }

}
