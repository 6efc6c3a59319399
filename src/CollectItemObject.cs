/*
 * Draws one slot of the collection popup from the parent CollectPopup's vCollectItemList.
 * ObjectInit and Refresh pick the item by index. If the index falls inside the list, Setting shows
 * the weapon sprite, its star grade and its lock state. If the index is past the end of the list,
 * Empty hides everything and sets mObjectIndex to -1. Star sprite names are built in a reused
 * StringBuilder.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using HDStruct;

public class CollectItemObject : MonoBehaviour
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

    // 방어구 무기 슬롯의 위치와 사이즈에 따라달라지는 것을 수정하기 위한 거
    public UIWidget UniversalRectBasic;
    
    public GameObject SelectRectSprite;

    public CollectPopup mParentPopup;
    
    /// <summary>
    /// Index into the parent's vCollectItemList, set to -1 by Empty.
    /// </summary>
    public int mObjectIndex;

    System.Text.StringBuilder stringBuilder;
    DataManager DM;
    WeaponInfo mWeaponInfo;
    
    void Awake()
    {
        DM = DataManager.instance;
        if (stringBuilder == null)
        {

            stringBuilder = new System.Text.StringBuilder();
        }
    }

    public void ObjectInit(int Index) // 처음 생성할때 넘버링
    {
        mObjectIndex = Index;

        // An index past the end of the list means this slot has no item, so it is emptied instead
        // of indexed.
        if (mParentPopup.vCollectItemList.Count > Index)
        {
            mWeaponInfo = mParentPopup.vCollectItemList[mObjectIndex];
            Setting();
        }
        else
        {
            Empty();
        }
    }

    public void Refresh(int index = -1)
    {
        // An index of -1 means re-read the slot's current index; any other value rebinds the slot
        // to that index first.
        if(index == -1)
        {
            if (mParentPopup.vCollectItemList.Count > mObjectIndex)
            {
                mWeaponInfo = mParentPopup.vCollectItemList[mObjectIndex];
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
            if (mParentPopup.vCollectItemList.Count > index)
            {
                mWeaponInfo = mParentPopup.vCollectItemList[mObjectIndex];
                Setting();
            }
            else
            {
                Empty();
            }
        }        
    }

    void starSetting(int Index)
    {
        // The builder is also created lazily here, so this works even when Setting runs before
        // Awake.
        if (stringBuilder == null)
        {
            stringBuilder = new System.Text.StringBuilder();
        }
        stringBuilder.Remove(0, stringBuilder.Length);
        stringBuilder.Append("star");
        stringBuilder.Append(Index);
        StarSprite.spriteName = stringBuilder.ToString();
    }

    void legendStarSetting(int Index)
    {
        if (stringBuilder == null)
        {
            stringBuilder = new System.Text.StringBuilder();
        }
        stringBuilder.Remove(0, stringBuilder.Length);
        stringBuilder.Append("ui_legend_star");
        stringBuilder.Append(Index);
        StarSprite.spriteName = stringBuilder.ToString();
    }

    void Setting()
    {
        UniversalSprite.gameObject.SetActive(true);
        UniversalSprite.spriteName = mWeaponInfo.mSpriteName;

        Util.PerfectRectSetting(StarSprite, UniversalSprite, 0.05f);
        StarParent.SetActive(true);
        if (mWeaponInfo.mLegendFlag == true)
        {
            // Grades are zero-based, so one is added to pick the star sprite; grade 2 gives star3.
            // Legend items use the separate legend star set.
            legendStarSetting((int)mWeaponInfo.mGrade + 1);
        }
        else
        {
            starSetting((int)mWeaponInfo.mGrade + 1);
        }

        // Group 0 never shows the lock. For any other group the lock shows while that group's
        // nGetCount in DM.vWeaponUseInfo is zero.
        if (mWeaponInfo.mGroup == 0)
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
                LockObject.SetActive(DM.vWeaponUseInfo[mWeaponInfo.mGroup].nGetCount == 0);
            }
        }
        
        EquipSpriteSetting();
    }

    public void Empty()
    {
        // Hides the slot's parts but leaves SelectRectSprite alone. LevelLabel and UseSprite are
        // optional references, so they are null-checked.
        UniversalSprite.gameObject.SetActive(false);

        DurabilitySlider.gameObject.SetActive(false);
        if (LevelLabel != null)
        {
            LevelLabel.gameObject.SetActive(false);
        }
        if (UseSprite != null)
        {
            UseSprite.SetActive(false);
        }
        ReinforcementLabel.gameObject.SetActive(false);        
        AttributeSprite.gameObject.SetActive(false);

        StarParent.SetActive(false);

        mObjectIndex = -1;
    }

    void EquipSpriteSetting()
    {
        if (UniversalRectBasic != null)
        {
            UniversalSprite.MakePixelPerfect();
            // 0.9 .. 0.1은 방어구가 1슬롯 사각형보다 더 큰값을 가져서 강제 수정하는 값이다 이미지가 더 늘어날  수록 줄여주는 값도 같이 늘어나야함
            float Ratio = (float)UniversalRectBasic.width / (float)UniversalSprite.width - 0.1f;

            // Width and height are scaled by the same ratio, so the aspect ratio is kept. For
            // example, a reference width of 100 and a native width of 125 give 0.8 - 0.1 = 0.7, so
            // the width becomes (int)87.5 = 87.
            UniversalSprite.width = (int)(UniversalSprite.width * Ratio);
            UniversalSprite.height = (int)(UniversalSprite.height * Ratio);
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
