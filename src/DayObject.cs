/*
 * Drives one cell of a 28-day attendance reward grid: it shows the day number, the reward icon,
 * the amount and a short description, and grants the reward when the player claims it. Refresh
 * takes the cell's zero-based slot index and fills the texts from the daily reward data held by
 * DataManager. It then picks one of three visual states from the shared claim count and last-claim
 * date. ClickGetButton advances that shared progress, grants the slot's reward through ProductGet,
 * redraws the cell and saves. This class updates a cell only through Refresh, so other cells
 * reflect a claim only when their own Refresh runs.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds inspector-assigned references for both the claimed look and the upcoming look of a cell.
/// Refresh switches between them by activating and deactivating objects; it never creates or
/// destroys any.
/// </summary>
public class DayObject : MonoBehaviour
{
    /// <summary>
    /// Shown only in the claimed state, for slots below the claim count.
    /// </summary>
    public GameObject GotObject;
    /// <summary>
    /// Background active only in the claimed state. NowAndNextDayBackSprite is used for the
    /// claimable and upcoming states.
    /// </summary>
    public GameObject PrevDayBackSprite;
    public GameObject NowAndNextDayBackSprite;
    /// <summary>
    /// Every entry receives the same day text, so any number of labels can be assigned.
    /// </summary>
    public HDLabel[] DayLabels;
    /// <summary>
    /// Icon for upcoming days. ProductSpriteSetting sets its name and copies it to
    /// PrevAndNowSprite, which is used for the claimable and claimed states.
    /// </summary>
    public UISprite NextProductSprite;
    public UISprite PrevAndNowSprite;
    /// <summary>
    /// Refresh addresses index 0 for upcoming days and index 1 for the claimable day, so this array
    /// needs at least two entries. Every entry gets the same amount text.
    /// </summary>
    public HDLabel[] ProductCountLabels;
    public GameObject GetButton;
    public GameObject GotButton;
    /// <summary>
    /// Sized against NextProductSprite by Util.PerfectRectSetting in Refresh. PrevProductWidget is
    /// paired the same way with PrevAndNowSprite.
    /// </summary>
    public UIWidget NextProductWidget;
    public UIWidget PrevProductWidget;
    /// <summary>
    /// Short reward description filled by ProductSpriteSetting. It is emptied for plain currencies
    /// and stones.
    /// </summary>
    public HDLabel ItemLabel;

    /// <summary>
    /// Cached in Awake and assigned again in Refresh.
    /// </summary>
    private DataManager DM;
    /// <summary>
    /// Zero-based slot index into mDailyRewardData, set by Refresh. ProductGet and
    /// ProductSpriteSetting read their reward data through this field rather than through a
    /// parameter.
    /// </summary>
    private int mIndex;

    /// <summary>
    /// Guard against a second claim while ClickGetButton is running. Refresh clears it at its end.
    /// </summary>
    public bool ClickGetFlag = false;

    void Awake()
    {
        DM = DataManager.instance;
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
    /// 28 Day Reward Data로 새로고침
    /// </summary>
    public void Refresh(int index)
    {
        // Stored first because ProductSpriteSetting, called further down, reads mIndex instead of
        // the argument.
        mIndex = index;
        // Assigned again here so Refresh does not depend on Awake having already run on this
        // object.
        DM = DataManager.instance;

        for (int i = 0; i < DayLabels.Length; i++)
        {
            // The slot index is zero-based, so index 0 shows day 1 and index 27 shows day 28. The
            // number is inserted into the localized format text.
            DayLabels[i].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("Common_DayText"), mIndex + 1));
        }

        // The amount text depends on the reward type. Buffs show a converted number, and
        // everything else shows the stored value.
        switch ((HDDefine.MonthEventRewardType)DM.mDailyRewardData.GetData(index).ProductType.Value)
        {
            case HDDefine.MonthEventRewardType.GoldBuff:
            case HDDefine.MonthEventRewardType.PartyExpBuff:
            case HDDefine.MonthEventRewardType.AutoSkillBuff:
            case HDDefine.MonthEventRewardType.SpeedUpBuff:
                {
                    // For the four buff types, the stored value is divided by 60 before it goes
                    // into the minute format text. For example, a stored 1800 is shown as 30.
                    for (int i = 0; i < ProductCountLabels.Length; i++)
                    {
                        ProductCountLabels[i].ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("Common_Minute"), DM.mDailyRewardData.GetData(index).ProductValue.Value / 60));
                    }
                }
                break;
            default:
                {
                    // All other reward types, including any type not listed in the switch, show
                    // the stored value unchanged.
                    for (int i = 0; i < ProductCountLabels.Length; i++)
                    {
                        ProductCountLabels[i].ForceText(DM.mDailyRewardData.GetData(index).ProductValue.Value.ToString());
                    }
                }
                break;
        }

        // Sprite names must be set before the two sizing calls below, because those calls work on
        // the same sprites.
        ProductSpriteSetting();
        Util.PerfectRectSetting(NextProductWidget, NextProductSprite, 0.1f);
        Util.PerfectRectSetting(PrevProductWidget, PrevAndNowSprite, 0.1f);

        // 현재 날짜에 보상 가능한 날이라면
        DateTime LastDate = new DateTime(DM.mAttend28RewardLastGotDate.Year, DM.mAttend28RewardLastGotDate.Month, DM.mAttend28RewardLastGotDate.Day);
        DateTime TodayDate = new DateTime(HDTime.Time.Year, HDTime.Time.Month, HDTime.Time.Day);
        // A slot is claimable only when the stored day is today or earlier and exactly this many
        // slots have been claimed. ClickGetButton stores the claim time plus one day. So after a
        // claim at 23:50 on day D, LastDate is D+1, and the next slot stays locked until 00:00 on
        // D+1.
        if (LastDate.Ticks <= TodayDate.Ticks && DM.mAttend28RewardGetCount == index)
        {
            GetButton.SetActive(true);
            GotButton.SetActive(false);
            GotObject.SetActive(false);
            PrevDayBackSprite.SetActive(false);
            NowAndNextDayBackSprite.SetActive(true);

            NextProductSprite.gameObject.SetActive(false);
            PrevAndNowSprite.gameObject.SetActive(true);
            // Claimable state: the lit background and current icon are shown, and the amount
            // appears in label index 1.
            ProductCountLabels[0].gameObject.SetActive(false);
            ProductCountLabels[1].gameObject.SetActive(true);
        }
        else
        {
            // 이전이라면
            if (DM.mAttend28RewardGetCount > index)
            {
                GetButton.SetActive(false);
                GotButton.SetActive(true);
                GotObject.SetActive(true);
                PrevDayBackSprite.SetActive(true);
                NowAndNextDayBackSprite.SetActive(false);

                NextProductSprite.gameObject.SetActive(false);
                PrevAndNowSprite.gameObject.SetActive(true);
                ProductCountLabels[0].gameObject.SetActive(false);
                ProductCountLabels[1].gameObject.SetActive(false);


            }
            // 이후
            else
            {
                GetButton.SetActive(false);
                GotButton.SetActive(false);
                GotObject.SetActive(false);
                PrevDayBackSprite.SetActive(false);
                NowAndNextDayBackSprite.SetActive(true);

                PrevAndNowSprite.gameObject.SetActive(false);
                NextProductSprite.gameObject.SetActive(true);
                // Upcoming state shows the amount in label index 0, next to NextProductSprite.
                ProductCountLabels[0].gameObject.SetActive(true);
                ProductCountLabels[1].gameObject.SetActive(false);
            }
        }

        // ClickGetButton's own Refresh call clears the flag right after a claim. Repeat claims are
        // then prevented by the count: the slot now shows the claimed state with GetButton hidden.
        ClickGetFlag = false;
    }

    /// <summary>
    /// 보상 수령
    /// </summary>
    public void ClickGetButton()
    {
        // A repeat click is ignored while the flag is set.
        if (ClickGetFlag == true)
            return;

        ClickGetFlag = true;

        // The claim moment plus one day is stored. Refresh compares only its date part against
        // today, which holds the next slot back until the following calendar day.
        DM.mAttend28RewardLastGotDate = HDTime.Time.AddDays(1);
        // Progress is advanced before Refresh so this cell redraws in the claimed state (count
        // greater than index).
        DM.mAttend28RewardGetCount++;
        // ProductGet reads mIndex, not the claim count, so the reward granted is the one for this
        // cell's own slot.
        ProductGet();
        Refresh(mIndex);
        // Saved after the grant and the progress update, so the written data holds both the new
        // reward and the advanced count and date.
        DM.SaveDataFile();
        // A localized confirmation toast is shown once the claim has been processed.
        DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Attend28ItemGetText"), false);
    }

    /// <summary>
    /// 보상 획득 
    /// </summary>
    private void ProductGet()
    {
        // Each case adds the slot's ProductValue to the matching resource on DataManager. Gold
        // passes the value as read, and the other branches cast it to int first.
        switch ((HDDefine.MonthEventRewardType)DM.mDailyRewardData.GetData(mIndex).ProductType.Value)
        {
            // Gold
            case HDDefine.MonthEventRewardType.Gold:
                DM.addGold(DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                break;
            // Magic Stone
            case HDDefine.MonthEventRewardType.MagicStone:
                DM.addCash((int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                break;
            // Rebirth Point
            case HDDefine.MonthEventRewardType.RebirthPoint:
                DM.addRebirthPoint((int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                break;
            // Magic Powder
            case HDDefine.MonthEventRewardType.MagicPowder:
                DM.addMagicPowderPoint((int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                break;
            // Fire Attribute Stone
            case HDDefine.MonthEventRewardType.FireAttributeStone:
                // All seven attribute stone cases make the same call with the Stone goods type,
                // differing only in the attribute argument.
                DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Fire, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                break;
            case HDDefine.MonthEventRewardType.WaterAttributeStone:
                DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Water, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                break;
            case HDDefine.MonthEventRewardType.ThunderAttributeStone:
                DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Thunder, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                break;
            case HDDefine.MonthEventRewardType.EarthAttributeStone:
                DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Earth, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                break;
            case HDDefine.MonthEventRewardType.DarkAttributeStone:
                DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Dark, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                break;
            case HDDefine.MonthEventRewardType.LightAttributeStone:
                DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Light, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                break;
            case HDDefine.MonthEventRewardType.NeutralAttributeStone:
                DM.addAttributeGoods(HDDefine.AttributeGoodsType.Stone, HDDefine.AttributeType.Neutral, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                break;
            case HDDefine.MonthEventRewardType.GoldBuff:
                {
                    // Buff rewards are applied once for each DungeonType value from 0 through 4,
                    // with the same value each time.
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((HDDefine.DungeonType)i, HDDefine.BuffType.GoldAcc, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                    }
                }
                break;
            case HDDefine.MonthEventRewardType.PartyExpBuff:
                {
                    // Same pattern as the gold buff, applying the party experience buff to dungeon
                    // types 0 through 4.
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((HDDefine.DungeonType)i, HDDefine.BuffType.PartyExpAcc, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                    }
                }
                break;
            case HDDefine.MonthEventRewardType.AutoSkillBuff:
                {
                    // Same pattern, applying the auto skill buff to dungeon types 0 through 4.
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((HDDefine.DungeonType)i, HDDefine.BuffType.AutoSkill, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                    }
                }
                break;
            case HDDefine.MonthEventRewardType.SpeedUpBuff:
                {
                    // Same pattern, applying the game speed buff to dungeon types 0 through 4.
                    for (int i = 0; i < 5; i++)
                    {
                        DataManager.instance.BuyBuff((HDDefine.DungeonType)i, HDDefine.BuffType.GameSpeed, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                    }
                }
                break;
            case HDDefine.MonthEventRewardType.NormalGambleTicket:
                {
                    // Gamble tickets go through addGambleTicket with the gamble type first and the
                    // amount second.
                    DataManager.instance.addGambleTicket(HDDefine.ItemGambleType.Normal, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                }
                break;
            case HDDefine.MonthEventRewardType.BestGambleTicket:
                {
                    DataManager.instance.addGambleTicket(HDDefine.ItemGambleType.Best, (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value);
                }
                break;
            // Define1 through Define6 tickets map to sGambleDefines indexes 0 through 5, so that
            // array needs at least six entries. The amount is added directly to the Value of the
            // entry.
            case HDDefine.MonthEventRewardType.Define1Ticket: DataManager.instance.sGambleDefines[0].Value += (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value; break;
            case HDDefine.MonthEventRewardType.Define2Ticket: DataManager.instance.sGambleDefines[1].Value += (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value; break;
            case HDDefine.MonthEventRewardType.Define3Ticket: DataManager.instance.sGambleDefines[2].Value += (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value; break;
            case HDDefine.MonthEventRewardType.Define4Ticket: DataManager.instance.sGambleDefines[3].Value += (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value; break;
            case HDDefine.MonthEventRewardType.Define5Ticket: DataManager.instance.sGambleDefines[4].Value += (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value; break;
            case HDDefine.MonthEventRewardType.Define6Ticket: DataManager.instance.sGambleDefines[5].Value += (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value; break;
            // Dungeon tickets pass the amount first and the dungeon type second. Weekly dungeon
            // tickets map to SpecialDungeon.
            case HDDefine.MonthEventRewardType.GoldDungeonTicket: DataManager.instance.AddTicket((int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value, HDDefine.SelectDungeonType.GoldDungeon); break;
            case HDDefine.MonthEventRewardType.WeeklyDungeonTicket: DataManager.instance.AddTicket((int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value, HDDefine.SelectDungeonType.SpecialDungeon); break;
            case HDDefine.MonthEventRewardType.TreasureDungeonTicket: DataManager.instance.AddTicket((int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value, HDDefine.SelectDungeonType.TreasureDungeon); break;
            case HDDefine.MonthEventRewardType.WorldDungeonTicket: DataManager.instance.AddTicket((int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value, HDDefine.SelectDungeonType.WorldDungeon); break;
            case HDDefine.MonthEventRewardType.Hammer1: break;
            case HDDefine.MonthEventRewardType.Hammer2: break;
            // Hammer3 through Hammer6 add directly to their matching counter fields on
            // DataManager.
            case HDDefine.MonthEventRewardType.Hammer3: DataManager.instance.sReinforceHammer3.Value += (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value; break;
            case HDDefine.MonthEventRewardType.Hammer4: DataManager.instance.sReinforceHammer4.Value += (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value; break;
            case HDDefine.MonthEventRewardType.Hammer5: DataManager.instance.sReinforceHammer5.Value += (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value; break;
            case HDDefine.MonthEventRewardType.Hammer6: DataManager.instance.sReinforceHammer6.Value += (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value; break;
            // Rune tickets add directly to the normal and best rune gamble counters.
            case HDDefine.MonthEventRewardType.NormalRuneTicket: DataManager.instance.sNormalRuneGamble.Value += (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value; break;
            case HDDefine.MonthEventRewardType.BestRuneTicket: DataManager.instance.sBestRuneGamble.Value += (int)DM.mDailyRewardData.GetData(mIndex).ProductValue.Value; break;

        }

        // The notification check on GM is skipped when GM is null, so the grant itself does not
        // need GM.
        if (DataManager.instance.GM != null)
            DataManager.instance.GM.MainTabNotiCheck();

    }

    /// <summary>
    /// 아이템 스프라이트 및 간략 설명 셋팅
    /// </summary>
    private void ProductSpriteSetting()
    {
        // Sets the upcoming icon and the short label by reward type. Plain currencies and stones
        // empty the label, while buffs and tickets show localized text. There is no default case,
        // so an unlisted type keeps the sprite name and label left by an earlier Refresh.
        switch ((HDDefine.MonthEventRewardType)DM.mDailyRewardData.GetData(mIndex).ProductType.Value)
        {
            // Gold
            case HDDefine.MonthEventRewardType.Gold:
                NextProductSprite.spriteName = "ui_store_23";
                ItemLabel.ForceText(string.Empty);
                break;
            // Magic Stone
            case HDDefine.MonthEventRewardType.MagicStone:
                NextProductSprite.spriteName = "ui_magicstone_6";
                ItemLabel.ForceText(string.Empty);
                break;
            // Rebirth Point
            case HDDefine.MonthEventRewardType.RebirthPoint:
                NextProductSprite.spriteName = "ui_inven_10";
                ItemLabel.ForceText(string.Empty);
                break;
            // Magic Powder
            case HDDefine.MonthEventRewardType.MagicPowder:
                NextProductSprite.spriteName = "ui_store_26";
                ItemLabel.ForceText(string.Empty);
                break;
            // Fire Attribute Stone
            case HDDefine.MonthEventRewardType.FireAttributeStone:
                NextProductSprite.spriteName = "ui_attributestone1";
                ItemLabel.ForceText(string.Empty);
                break;
            case HDDefine.MonthEventRewardType.WaterAttributeStone:
                NextProductSprite.spriteName = "ui_attributestone2";
                ItemLabel.ForceText(string.Empty);
                break;
            case HDDefine.MonthEventRewardType.ThunderAttributeStone:
                NextProductSprite.spriteName = "ui_attributestone3";
                ItemLabel.ForceText(string.Empty);
                break;
            case HDDefine.MonthEventRewardType.EarthAttributeStone:
                NextProductSprite.spriteName = "ui_attributestone4";
                ItemLabel.ForceText(string.Empty);
                break;
            case HDDefine.MonthEventRewardType.DarkAttributeStone:
                NextProductSprite.spriteName = "ui_attributestone5";
                ItemLabel.ForceText(string.Empty);
                break;
            case HDDefine.MonthEventRewardType.LightAttributeStone:
                NextProductSprite.spriteName = "ui_attributestone6";
                ItemLabel.ForceText(string.Empty);
                break;
            case HDDefine.MonthEventRewardType.NeutralAttributeStone:
                NextProductSprite.spriteName = "ui_attributestone7";
                ItemLabel.ForceText(string.Empty);
                break;
            // Buff descriptions use BuffSelectPopup texts 1, 2, 3 and 5 for gold, party
            // experience, auto skill and speed.
            case HDDefine.MonthEventRewardType.GoldBuff:
                {
                    NextProductSprite.spriteName = "ui_store_28";
                    ItemLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("BuffSelectPopup_Text1"));
                    break;
                }
            case HDDefine.MonthEventRewardType.PartyExpBuff:
                {
                    NextProductSprite.spriteName = "ui_store_29";
                    ItemLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("BuffSelectPopup_Text2"));
                    break;
                }
            case HDDefine.MonthEventRewardType.AutoSkillBuff:
                {
                    NextProductSprite.spriteName = "ui_store_31";
                    ItemLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("BuffSelectPopup_Text3"));
                    break;
                }
            case HDDefine.MonthEventRewardType.SpeedUpBuff:
                {
                    NextProductSprite.spriteName = "ui_store_32";
                    ItemLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("BuffSelectPopup_Text5"));
                    break;
                }
            case HDDefine.MonthEventRewardType.NormalGambleTicket:
                {
                    NextProductSprite.spriteName = "ui_store_5";
                    ItemLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("NormalGambleTicketText"));
                    break;
                }
            case HDDefine.MonthEventRewardType.BestGambleTicket:
                {
                    NextProductSprite.spriteName = "ui_store_6";
                    ItemLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("BestGambleTicketText"));
                    break;
                }
            // All six define tickets share one sprite and one format text, with only the number 1
            // to 6 passed in.
            case HDDefine.MonthEventRewardType.Define1Ticket:
                {
                    NextProductSprite.spriteName = "ui_store_7";
                    ItemLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DefineTicketCommonText"), 1));
                    break;
                }
            case HDDefine.MonthEventRewardType.Define2Ticket:
                {
                    NextProductSprite.spriteName = "ui_store_7";
                    ItemLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DefineTicketCommonText"), 2));
                    break;
                }
            case HDDefine.MonthEventRewardType.Define3Ticket:
                {
                    NextProductSprite.spriteName = "ui_store_7";
                    ItemLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DefineTicketCommonText"), 3));
                    break;
                }
            case HDDefine.MonthEventRewardType.Define4Ticket:
                {
                    NextProductSprite.spriteName = "ui_store_7";
                    ItemLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DefineTicketCommonText"), 4));
                    break;
                }
            case HDDefine.MonthEventRewardType.Define5Ticket:
                {
                    NextProductSprite.spriteName = "ui_store_7";
                    ItemLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DefineTicketCommonText"), 5));
                    break;
                }
            case HDDefine.MonthEventRewardType.Define6Ticket:
                {
                    NextProductSprite.spriteName = "ui_store_7";
                    ItemLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("DefineTicketCommonText"), 6));
                    break;
                }
            // Each dungeon ticket has its own sprite and its own ItemStore description text.
            case HDDefine.MonthEventRewardType.GoldDungeonTicket:
                {
                    NextProductSprite.spriteName = "ui_store_52";
                    ItemLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("ItemStore_Text35"));
                    break;
                }
            case HDDefine.MonthEventRewardType.WeeklyDungeonTicket:
                {
                    NextProductSprite.spriteName = "ui_store_19";
                    ItemLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("ItemStore_Text29"));
                    break;
                }
            case HDDefine.MonthEventRewardType.TreasureDungeonTicket:
                {
                    NextProductSprite.spriteName = "ui_store_17";
                    ItemLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("ItemStore_Text39"));
                    break;
                }
            case HDDefine.MonthEventRewardType.WorldDungeonTicket:
                {
                    NextProductSprite.spriteName = "ui_store_60";
                    ItemLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("ItemStore_Text43"));
                    break;
                }
            // Hammer tickets also share one format text with the number 1 to 6 passed in, but each
            // tier has its own sprite.
            case HDDefine.MonthEventRewardType.Hammer1:
                {
                    NextProductSprite.spriteName = "ui_legendforge_10";
                    ItemLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("HammerTicketCommonText"), 1));
                    break;
                }
            case HDDefine.MonthEventRewardType.Hammer2:
                {
                    NextProductSprite.spriteName = "ui_legendforge_11";
                    ItemLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("HammerTicketCommonText"), 2));
                    break;
                }
            case HDDefine.MonthEventRewardType.Hammer3:
                {
                    NextProductSprite.spriteName = "ui_legendforge_12";
                    ItemLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("HammerTicketCommonText"), 3));
                    break;
                }
            case HDDefine.MonthEventRewardType.Hammer4:
                {
                    NextProductSprite.spriteName = "ui_legendforge_13";
                    ItemLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("HammerTicketCommonText"), 4));
                    break;
                }
            case HDDefine.MonthEventRewardType.Hammer5:
                {
                    NextProductSprite.spriteName = "ui_legendforge_14";
                    ItemLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("HammerTicketCommonText"), 5));
                    break;
                }
            case HDDefine.MonthEventRewardType.Hammer6:
                {
                    NextProductSprite.spriteName = "ui_legendforge_15";
                    ItemLabel.ForceText(string.Format(HDTextLanguage.TextManager.instance.GetText("HammerTicketCommonText"), 6));
                    break;
                }
            // Rune tickets use the rune gamble cell titles as their description.
            case HDDefine.MonthEventRewardType.NormalRuneTicket:
                {
                    NextProductSprite.spriteName = "ui_store_63"; 
                    ItemLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("RuneGambleCellTitle1"));
                    break;
                }
            case HDDefine.MonthEventRewardType.BestRuneTicket:
                {
                    NextProductSprite.spriteName = "ui_store_64";
                    ItemLabel.ForceText(HDTextLanguage.TextManager.instance.GetText("RuneGambleCellTitle2"));
                    break;
                }
        }

        // 이전 날짜용도 스프라이트 설정
        PrevAndNowSprite.spriteName = NextProductSprite.spriteName;
    }
}
