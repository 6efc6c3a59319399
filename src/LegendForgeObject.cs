/*
 * Displays one legend forge slot: the weapon icon, grade stars, attribute icon and a lock overlay
 * driven by the slot's unlock conditions. ObjectInit and Refresh load the forge data and weapon
 * for a slot index and call Setting. They fall back to Empty when the index is past the end of
 * DataManager.mLegendForgeInfoList. Empty sets the slot index to -1, which Refresh without an
 * argument and ClickItem both treat as no item. ClickItem opens the inventory item popup for the
 * current slot index.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class LegendForgeObject : MonoBehaviour
{
    public GameObject StarParent;

    public UISprite StarSprite;
    public HDLabel LevelLabel;
    public UISprite AttributeSprite;
    public UISlider DurabilitySlider;
    public HDLabel DurabilityLabel;
    public UISprite UniversalSprite;
    public GameObject UseSprite;
    public UISprite UniversalBackground;
    public HDLabel ReinforcementLabel;
    public GameObject[] SelectButtons;
    public GameObject LockObject;

    public UIWidget UniversalRectBasic;
    public GameObject SelectRectSprite;

    public UILabel NumberLabel;

    private StringBuilder stringBuilder;

    /// <summary>
    /// Both are loaded per slot index. Refresh without an argument reloads only the weapon and
    /// keeps the cached forge data.
    /// </summary>
    private HDStruct.WeaponInfo mWeaponInfo;
    private HDStruct.LegendForgeData mLegendForgeData;

    public int mObjectIndex;

    /// <summary>
    /// The star helpers reuse this builder, and they still create it themselves if it is missing.
    /// </summary>
    private void Awake()
    {
        if (stringBuilder == null)
        {
            stringBuilder = new StringBuilder();
        }
    }

    /// <summary>
    /// An index past the list count clears the slot, so a grid can hold more objects than entries.
    /// A valid index also shows a one-based number, so index 0 reads No.1.
    /// </summary>
    public void ObjectInit(int Index)
    {
        mObjectIndex = Index;
        if (DataManager.instance.mLegendForgeInfoList.Count > (Index))
        {
            mLegendForgeData = DataManager.instance.mLegendForgeData.GetData(Index);
            mWeaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(DataManager.instance.mLegendForgeInfoList[mObjectIndex].nWeaponIndex);
            Setting();

            if (NumberLabel != null)
            {
                NumberLabel.gameObject.SetActive(true);
                NumberLabel.text = string.Format("No.{0}", Index + 1);
            }
        }
        else
        {
            Empty();
        }
    }

    /// <summary>
    /// With the default -1, the current index is kept and only the weapon is reloaded, or the slot
    /// is emptied if the index is no longer valid. Any other index behaves like ObjectInit but
    /// leaves NumberLabel untouched.
    /// </summary>
    public void Refresh(int index = -1)
    {
        if (index == -1)
        {
            if (mObjectIndex >= 0 && DataManager.instance.mLegendForgeInfoList.Count > mObjectIndex)
            {
                
                mWeaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(DataManager.instance.mLegendForgeInfoList[mObjectIndex].nWeaponIndex);
                Setting();
            }
            else
            {
                Empty();
            }
        }
        else
        {
            mObjectIndex = index;
            if (DataManager.instance.mLegendForgeInfoList.Count > index)
            {
                mLegendForgeData = DataManager.instance.mLegendForgeData.GetData(index);
                mWeaponInfo = DataManager.instance.mWeaponData.GetWeaponInfo(DataManager.instance.mLegendForgeInfoList[mObjectIndex].nWeaponIndex);
                Setting();
            }
            else
            {
                Empty();
            }
        }
    }

    /// <summary>
    /// Builds the star name from a one-based count, so Setting turns grade 0 into star1. Legend
    /// weapons use the ui_legend_star series instead.
    /// </summary>
    private void starSetting(int Index)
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

    private void legendStarSetting(int Index)
    {
        if (stringBuilder == null)
        {
            stringBuilder = new StringBuilder();
        }
        stringBuilder.Remove(0, stringBuilder.Length);
        stringBuilder.Append("ui_legend_star");
        stringBuilder.Append(Index);
        StarSprite.spriteName = stringBuilder.ToString();
    }

    /// <summary>
    /// Index 0 to 2 picks one of the three open conditions stored on the forge data. A GetCount or
    /// Reinforce condition passes when GetLegendForgeItemNow for its target reaches the condition
    /// value; for example, a current value of 3 against a required 3 passes. Every other open type
    /// fails.
    /// </summary>
    private bool ConditionCheck(int index)
    {
        var openType = HDDefine.LegendForgeOpenType.GetCount;
        int value = 0;
        int target = 0;

        switch (index)
        {
            case 0:
                openType = mLegendForgeData.eOpenType1;
                value = mLegendForgeData.nConditionValue1;
                target = mLegendForgeData.nTarget1;
                break;
            case 1:
                openType = mLegendForgeData.eOpenType2;
                value = mLegendForgeData.nConditionValue2;
                target = mLegendForgeData.nTarget2;
                break;
            case 2:
                openType = mLegendForgeData.eOpenType3;
                value = mLegendForgeData.nConditionValue3;
                target = mLegendForgeData.nTarget3;
                break;
        }

        switch (openType)
        {
            case HDDefine.LegendForgeOpenType.GetCount:
                {
                    int haveValue = DataManager.instance.GetLegendForgeItemNow(target, openType);
                    if (haveValue >= value)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            case HDDefine.LegendForgeOpenType.Reinforce:
                {
                    int haveValue = DataManager.instance.GetLegendForgeItemNow(target, openType);
                    if (haveValue >= value)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
        }

        return false;
    }

    private void Setting()
    {
        UniversalSprite.gameObject.SetActive(true);

        UniversalSprite.spriteName = mWeaponInfo.mSpriteName;
        Util.PerfectRectSetting(StarSprite, UniversalSprite, 0.05f);
        StarParent.SetActive(true);

        if (mWeaponInfo.mLegendFlag)
        {
            legendStarSetting((int)mWeaponInfo.mGrade + 1);
        }
        else
            starSetting((int)mWeaponInfo.mGrade + 1);

        // Slot 0 is never locked. Every later slot unlocks only when all three conditions pass,
        // and the chain stops at the first one that fails.
        if (mObjectIndex == 0)
        {
            if (LockObject != null)
            {
                LockObject.SetActive(false);
            }
        }
        else
        {
            if(ConditionCheck(0) && ConditionCheck(1) && ConditionCheck(2))
            {
                if (LockObject != null)
                {
                    LockObject.SetActive(false);
                }
            }
            else
            {
                if (LockObject != null)
                {
                    LockObject.SetActive(true);
                }
            }
        }

        AttributeSprite.gameObject.SetActive(true);

        // Attribute types not listed here leave the previous sprite name on the reused
        // AttributeSprite.
        switch (mWeaponInfo.mAttributeType)
        {
            case HDDefine.AttributeType.Fire:
                AttributeSprite.spriteName = "ui_main_25";
                break;
            case HDDefine.AttributeType.Water:
                AttributeSprite.spriteName = "ui_main_27";
                break;
            case HDDefine.AttributeType.Thunder:
                AttributeSprite.spriteName = "ui_main_28";
                break;
            case HDDefine.AttributeType.Earth:
                AttributeSprite.spriteName = "ui_main_26";
                break;
            case HDDefine.AttributeType.Light:
                AttributeSprite.spriteName = "ui_main_36";
                break;
            case HDDefine.AttributeType.Dark:
                AttributeSprite.spriteName = "ui_main_29";
                break;
            case HDDefine.AttributeType.Neutral:
                AttributeSprite.spriteName = "ui_main_47";
                break;
        }

        EquipSpriteSetting();
    }

    /// <summary>
    /// Hides the visible parts and sets mObjectIndex to -1. LockObject and the selection frame are
    /// left as they were.
    /// </summary>
    public void Empty()
    {
        UniversalSprite.gameObject.SetActive(false);
        DurabilitySlider.gameObject.SetActive(false);
        if(LevelLabel != null)
            LevelLabel.gameObject.SetActive(false);
        if (UseSprite != null)
            UseSprite.SetActive(false);
        if (NumberLabel != null)
            NumberLabel.gameObject.SetActive(false);

        ReinforcementLabel.gameObject.SetActive(false);

        AttributeSprite.gameObject.SetActive(false);

        StarParent.SetActive(false);

        mObjectIndex = -1;
    }

    /// <summary>
    /// Runs only when a reference widget is assigned. The icon is first set to its native size,
    /// then scaled to the reference width ratio minus 0.1. For example, a 200-wide icon in a
    /// 100-wide frame gets scale 0.5 - 0.1 = 0.4 and ends 80 wide, with its height scaled the same
    /// way.
    /// </summary>
    private void EquipSpriteSetting()
    {
        if(UniversalRectBasic != null)
        {
            UniversalSprite.MakePixelPerfect();

            float scale = ((float)UniversalRectBasic.width / (float)UniversalSprite.width) - 0.1f;

            UniversalSprite.width = (int)(UniversalSprite.width * scale);
            UniversalSprite.height = (int)(UniversalSprite.height * scale);
        }

    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Does nothing on an empty slot. Otherwise the slot index itself is handed to the inventory
    /// popup.
    /// </summary>
    public void ClickItem()
    {
        if(mObjectIndex != -1)
        {
            InventoryItemPopup itemPopup = DormeBex.PopupManager.instance.CreatePopup<InventoryItemPopup>(HDDefine.PopupType.InventoryItemPopup);
            itemPopup.Setting(mObjectIndex);
        }
    }
}
