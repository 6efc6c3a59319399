using UnityEngine;
using HDDefine;
using HDStruct;
using HDTextLanguage;

/// <summary>
/// One dungeon of a ranked player in RankingInfoPopup: the dungeon's name, the floor reached, the
/// party level, the rank, and the five weapons and heroes of the party. Null data shows the
/// dungeon as not played.
/// </summary>
public class RankingInfoCell : MonoBehaviour
{
    public HDLabel TitleLabel;
    public HDLabel FloorLabel;
    public HDLabel PartyLevelLabel;
    public HDLabel RankingLabel;
    public GameObject NoneObject;
    public RankingWeaponObject[] WeaponObjects;
    public HDLabel[] HeroLevelLabels;

    public DungeonType mDungeonType;
    public RankingData mData;

    public void Setting(DungeonType dType, RankingData data)
    {
        mDungeonType = dType;
        mData = data;

        TitleLabel.ForceText(TextManager.instance.GetText(GetTitleKey(dType)));

        // Unplayed dungeons are stored with floor 0 or job index -1 in every seat.
        bool played = data != null && data.nFloor != null && data.nFloor.Value > 0;
        if (NoneObject != null)
        {
            NoneObject.SetActive(!played);
        }

        if (!played)
        {
            FloorLabel.ForceText("-");
            PartyLevelLabel.ForceText("-");
            if (RankingLabel != null)
            {
                RankingLabel.ForceText("-");
            }
            for (int i = 0; i < WeaponObjects.Length; i++)
            {
                WeaponObjects[i].None();
            }
            for (int i = 0; i < HeroLevelLabels.Length; i++)
            {
                HeroLevelLabels[i].gameObject.SetActive(false);
            }
            return;
        }

        FloorLabel.ForceText(string.Format(Common.numberFormat, data.nFloor.Value));
        PartyLevelLabel.ForceText(string.Format("Lv.{0}", data.nPartyLevel.Value));
        if (RankingLabel != null)
        {
            RankingLabel.ForceText(data.nNowRanking > 0 ? data.nNowRanking.ToString() : "-");
        }

        for (int i = 0; i < WeaponObjects.Length; i++)
        {
            UniversalObject uo = (data.vUOs != null && data.vUOs.Length > i) ? data.vUOs[i] : null;
            if (uo != null && uo.ItemInfoIndex != -1 && DataManager.instance.mWeaponData.IsExistWeapon(uo.ItemInfoIndex))
            {
                WeaponObjects[i].ObjectInit(uo.ItemInfoIndex, uo);
            }
            else
            {
                WeaponObjects[i].None();
            }
        }

        // Deck-based dungeons store level -1 (no hero level); unplayed seats 0.
        for (int i = 0; i < HeroLevelLabels.Length; i++)
        {
            HeroInfo hero = (data.vHeroInfo != null && data.vHeroInfo.Length > i) ? data.vHeroInfo[i] : null;
            if (hero != null && hero.nLevel > 0)
            {
                HeroLevelLabels[i].gameObject.SetActive(true);
                HeroLevelLabels[i].ForceText(string.Format("Lv.{0}", hero.nLevel));
            }
            else
            {
                HeroLevelLabels[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The item dungeons use ItemDungeonTitleText, ItemDungeonTitleText2 and 3; every other
    /// dungeon its type name plus "TitleText", e.g. "FireDungeonTitleText".
    /// </summary>
    string GetTitleKey(DungeonType dType)
    {
        switch (dType)
        {
            case DungeonType.NormalDungeon1:
                return "ItemDungeonTitleText";
            case DungeonType.NormalDungeon2:
                return "ItemDungeonTitleText2";
            case DungeonType.NormalDungeon3:
                return "ItemDungeonTitleText3";
            default:
                return dType.ToString() + "TitleText";
        }
    }
}
