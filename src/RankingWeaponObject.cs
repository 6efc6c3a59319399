using System.Text;
using UnityEngine;
using HDStruct;

/// <summary>
/// One weapon slot of a ranked player's party: picture, grade stars, level and reinforcement,
/// drawn from the weapon sheet and the player's item values. A tap opens its details in
/// RankingItemInfoPopup; None shows an empty or unknown slot.
/// </summary>
public class RankingWeaponObject : MonoBehaviour
{
    public UISprite UniversalSprite;
    public UISprite UniversalBackground;
    public UIWidget UniversalRectBasic;
    public GameObject StarParent;
    public UISprite StarSprite;
    public HDLabel LevelLabel;
    public HDLabel ReinforcementLabel;
    public GameObject NoneObject;

    public int mItemInfoIndex = -1;
    private UniversalObject mUO;
    private StringBuilder stringBuilder;

    /// <summary>
    /// Shows the weapon with sheet index ItemInfoIndex using the ranked player's values in uo.
    /// </summary>
    public void ObjectInit(int ItemInfoIndex, UniversalObject uo)
    {
        if (stringBuilder == null)
        {
            stringBuilder = new StringBuilder();
        }

        mItemInfoIndex = ItemInfoIndex;
        mUO = uo;
        WeaponInfo info = DataManager.instance.mWeaponData.GetWeaponInfo(ItemInfoIndex);

        if (NoneObject != null)
        {
            NoneObject.SetActive(false);
        }

        UniversalSprite.gameObject.SetActive(true);
        UniversalSprite.spriteName = info.mSpriteName;
        if (UniversalRectBasic != null)
        {
            UniversalSprite.MakePixelPerfect();
            if (UniversalSprite.width != 0)
            {
                float ratio = (float)UniversalRectBasic.width / (float)UniversalSprite.width - 0.1f;
                UniversalSprite.width = (int)((float)UniversalSprite.width * ratio);
                UniversalSprite.height = (int)((float)UniversalSprite.height * ratio);
            }
        }

        // Grades are 0-based in the sheet and 1-based in the star sprites, e.g. grade 2 shows
        // "star3"; legend weapons use the legend stars.
        StarParent.SetActive(true);
        stringBuilder.Remove(0, stringBuilder.Length);
        stringBuilder.Append(info.mLegendFlag ? "ui_legend_star" : "star");
        stringBuilder.Append((int)info.mGrade + 1);
        StarSprite.spriteName = stringBuilder.ToString();

        // Level 30 is the cap; above it the overflow shows, e.g. 33 reads "Max+3".
        LevelLabel.gameObject.SetActive(true);
        if (uo.stat.sLevel.Value > 30)
        {
            LevelLabel.ForceText(string.Format("Max+{0}", uo.stat.sLevel.Value - 30));
        }
        else if (uo.stat.sLevel.Value == 30)
        {
            LevelLabel.ForceText("Max");
        }
        else
        {
            LevelLabel.ForceText(string.Format("LV.{0}", uo.stat.sLevel.Value));
        }

        if (uo.stat.sReinforcement.Value == 0)
        {
            ReinforcementLabel.gameObject.SetActive(false);
        }
        else
        {
            ReinforcementLabel.gameObject.SetActive(true);
            ReinforcementLabel.ForceText(string.Format("+{0}", uo.stat.sReinforcement.Value));
        }

        if (UniversalBackground != null)
        {
            UniversalBackground.spriteName = uo.stat.sLevel.Value > 30 && info.mLegendFlag ? "ui_transcend1" : "ItemBackground";
        }
    }

    /// <summary>
    /// Empty slot, or a weapon this client's sheet does not know.
    /// </summary>
    public void None()
    {
        mItemInfoIndex = -1;
        mUO = null;
        UniversalSprite.gameObject.SetActive(false);
        StarParent.SetActive(false);
        LevelLabel.gameObject.SetActive(false);
        ReinforcementLabel.gameObject.SetActive(false);
        if (UniversalBackground != null)
        {
            UniversalBackground.spriteName = "ItemBackground";
        }
        if (NoneObject != null)
        {
            NoneObject.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the details of the weapon shown; an empty slot does nothing.
    /// </summary>
    public void ClickItem()
    {
        if (mUO == null || mItemInfoIndex == -1)
        {
            return;
        }
        RankingItemInfoPopup popup = DormeBex.PopupManager.instance.CreatePopup<RankingItemInfoPopup>(HDDefine.PopupType.RankingItemInfoPopup);
        popup.Setting(mUO);
    }
}
