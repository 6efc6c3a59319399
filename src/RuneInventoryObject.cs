using System;
using System.Text;
using UnityEngine;
using HDDefine;

/// <summary>
/// Shows one rune slot bound by unique index to DataManager's rune list; mRuneIndex stays -1 while
/// the slot is empty, and the click handler ignores the slot then. The cell that fills it sets the
/// mode: in the inventory a tap opens the rune info, in the use list the info with equipping
/// allowed, in the combination list the popup's ClickSelectObject.
/// </summary>
public class RuneInventoryObject : MonoBehaviour
{
    public enum RuneObjectMode
    {
        Inventory,
        Mix,
        Use,
    }

    public int mRuneIndex = -1;
    public HDStruct.RuneItem mRuneObject;
    public RuneObjectMode mMode = RuneObjectMode.Inventory;

    public UIWidget RuneRectBasic;
    public UISprite RuneSprite;
    public HDLabel ReinforceLabel;
    public GameObject LockObject;
    public GameObject UsingObject;
    public GameObject UpgradeObject;
    public HDLabel UpgradeTimeLabel;
    public GameObject SelectRectSprite;

    private DataManager DM;
    private StringBuilder stringBuilder;

    void Awake()
    {
        DM = DataManager.instance;
        stringBuilder = new StringBuilder();
    }

    /// <summary>
    /// Binds the slot to a rune's unique index and draws it, or clears it when no rune has it.
    /// </summary>
    public void InvtoryInit(int Index)
    {
        ItemSetting(Index, false);
    }

    /// <summary>
    /// Same as InvtoryInit; isSelect also lights the selection rect.
    /// </summary>
    public void ItemSetting(int Index, bool isSelect = false)
    {
        if (DM == null)
        {
            DM = DataManager.instance;
        }

        HDStruct.RuneItem rune = DM.GetRuneInventoryItem(Index);
        if (rune != null)
        {
            mRuneIndex = Index;
            Setting(rune);
            SelectItemRect(isSelect);
        }
        else
        {
            Empty();
        }
    }

    void Setting(HDStruct.RuneItem rune)
    {
        mRuneObject = rune;

        if (stringBuilder == null)
        {
            stringBuilder = new StringBuilder();
        }

        if (RuneSprite != null)
        {
            RuneSprite.gameObject.SetActive(true);
            RuneSprite.spriteName = DM.GetRuneSpriteName(rune.eRuneType, rune.nRuneReinforce.Value);
            RuneSpriteSize(rune.eRuneType);
        }

        // The stored reinforce value is 0-based; the label shows it plus one, e.g. 0 reads "+1".
        if (ReinforceLabel != null)
        {
            ReinforceLabel.gameObject.SetActive(true);
            stringBuilder.Remove(0, stringBuilder.Length);
            stringBuilder.Append("+");
            stringBuilder.Append(rune.nRuneReinforce.Value + 1);
            ReinforceLabel.ForceText(stringBuilder.ToString());
        }

        if (LockObject != null)
        {
            LockObject.SetActive(rune.bLockFlag);
        }

        if (UsingObject != null)
        {
            UsingObject.SetActive(rune.bUseFlag);
        }

        // A rune still upgrading shows its remaining time, e.g. 75 seconds reads "00:01:15".
        if (UpgradeObject != null)
        {
            UpgradeObject.SetActive(rune.bUpgradeFlag);
        }
        if (UpgradeTimeLabel != null)
        {
            UpgradeTimeLabel.gameObject.SetActive(rune.bUpgradeFlag);
            if (rune.bUpgradeFlag)
            {
                TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, rune.UpgradeCoolTime));
                UpgradeTimeLabel.ForceText(string.Format("{0:D2}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds));
            }
        }
    }

    /// <summary>
    /// Fits the rune picture into RuneRectBasic minus a per-shape margin (Rectangle 0.2, others
    /// 0.1), as InventoryObject does.
    /// </summary>
    void RuneSpriteSize(RuneType type)
    {
        if (RuneRectBasic == null)
        {
            return;
        }

        RuneSprite.MakePixelPerfect();
        float margin = 0.1f;
        if (type == RuneType.Rectangle)
        {
            margin = 0.2f;
        }
        if (RuneSprite.width == 0)
        {
            return;
        }
        float ratio = (float)RuneRectBasic.width / (float)RuneSprite.width - margin;
        RuneSprite.width = (int)((float)RuneSprite.width * ratio);
        RuneSprite.height = (int)((float)RuneSprite.height * ratio);
    }

    /// <summary>
    /// Clears every part of the slot and resets mRuneIndex to -1.
    /// </summary>
    public void Empty()
    {
        mRuneIndex = -1;
        mRuneObject = null;

        if (RuneSprite != null)
        {
            RuneSprite.gameObject.SetActive(false);
        }
        if (ReinforceLabel != null)
        {
            ReinforceLabel.gameObject.SetActive(false);
        }
        if (LockObject != null)
        {
            LockObject.SetActive(false);
        }
        if (UsingObject != null)
        {
            UsingObject.SetActive(false);
        }
        if (UpgradeObject != null)
        {
            UpgradeObject.SetActive(false);
        }
        if (UpgradeTimeLabel != null)
        {
            UpgradeTimeLabel.gameObject.SetActive(false);
        }
        SelectItemRect(false);
    }

    public void SelectItemRect(bool flag)
    {
        if (SelectRectSprite != null)
        {
            SelectRectSprite.SetActive(flag);
        }
    }

    /// <summary>
    /// Tap on the slot. An empty slot does nothing. In the combination list the rune goes to the
    /// combination popup; elsewhere the rune info opens, with equipping allowed only from the use
    /// list and only for a rune that is not upgrading.
    /// </summary>
    public void ClickItem()
    {
        if (mRuneIndex == -1)
        {
            return;
        }

        switch (mMode)
        {
            case RuneObjectMode.Mix:
                {
                    RuneCombinationPopup popup = DormeBex.PopupManager.instance.GetPopup<RuneCombinationPopup>(PopupType.RuneCombinationPopup);
                    if (popup != null)
                    {
                        popup.ClickSelectObject(this);
                    }
                }
                break;
            case RuneObjectMode.Use:
                {
                    RuneInfoPopup popup = DormeBex.PopupManager.instance.CreatePopup<RuneInfoPopup>(PopupType.RuneInfoPopup);
                    popup.Setting(mRuneIndex, !mRuneObject.bUpgradeFlag);
                }
                break;
            default:
                {
                    RuneInfoPopup popup = DormeBex.PopupManager.instance.CreatePopup<RuneInfoPopup>(PopupType.RuneInfoPopup);
                    popup.Setting(mRuneIndex, false);
                }
                break;
        }
    }
}
