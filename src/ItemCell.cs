/*
 * Shows one store offer and carries out its purchase. Init looks up the offer for the cell index
 * in DataManager's store table and keeps it in mItemStoreData. It then draws the title, comment,
 * price and product sprite by payment type (1 paid from sCash, 2 from sMagicPowderPoint) and
 * product type; other payment types leave the widgets as they were. ClickPaymentMagicStone and
 * ClickGuidText read mItemStoreData and mCellIndex, so Init must run first. A purchase either
 * spends the currency and grants the goods directly or, for buffs, opens a BuffSelectPopup that
 * receives the price without anything being spent here.
 */
using System.Text;
using UnityEngine;
using HDDefine;
using HDTextLanguage;
using LanviRex;
using HDStruct;

public class ItemCell : MonoBehaviour
{
    public UISprite mCellBackground;

    public HDLabel mTitleLabel;
    public HDLabel mCommentLabel;
    public HDLabel mValueLabel;
    public HDLabel mPaymentLabel;

    public HDLabel mCostLabel;

    public UISprite mBackSprite;
    public UISprite mProductSprite;

    public GameObject mPaymentButton;
    public GameObject mCostButton;

    public Transform CellTrans;

    private StringBuilder sb;

    /// <summary>
    /// Store table index of this cell. Besides selecting the offer, it picks the gold pack sprite
    /// and, in the powder shop, the reward.
    /// </summary>
    private int mCellIndex;


    /// <summary>
    /// Offer row fetched in Init and read by every click handler.
    /// </summary>
    private ItemStoreData mItemStoreData;

    public GameObject mPowderSprite;
    public GameObject mMagicSprite;

    public GameObject mPercentLabelObject;

    /// <summary>
    /// Records the cell index only; mItemStoreData stays as it was, so Init is still needed before
    /// a purchase.
    /// </summary>
    public void Setting(int index, int heroIndex)
    {
        if (sb == null)
        {
            sb = new StringBuilder();
        }

        mCellIndex = index;
    }


    public void Init(int index)
    {
        if (sb == null)
        {
            sb = new StringBuilder();
        }

        mCellIndex = index;

        // The offer is looked up by the same index the cell stores, so the table order fixes which
        // sprite and rewards this cell gets.
        mItemStoreData = DataManager.instance.mItemStoreData.GetData(index);

        // Title and comment are text keys resolved through TextManager before being shown.
        mTitleLabel.ForceText(TextManager.instance.GetText(mItemStoreData.strTitle));
        mCommentLabel.ForceText(TextManager.instance.GetText(mItemStoreData.strComment));

        switch (mItemStoreData.nPaymentType)
        {
            //cash
            case 1:
                // Offers of this type show the cost button with the magic icon and hide the
                // payment button; the base cost is formatted with Common.numberFormat.
                mCostButton.SetActive(true);
                mPaymentButton.SetActive(false);
                mCostLabel.ForceText(string.Format(Common.numberFormat, mItemStoreData.nCost));

                mPowderSprite.SetActive(false);
                mMagicSprite.SetActive(true);

                switch (mItemStoreData.nProductType)
                {
                    // Gold packs take their sprite from the cell index rather than from the offer;
                    // an index other than 0 to 2 keeps whatever sprite the cell had before.
                    case 0:
                        switch (mCellIndex)
                        {
                            case 0:
                                mProductSprite.spriteName = "ui_store_23";
                                break;
                            case 1:
                                mProductSprite.spriteName = "ui_store_22";
                                break;
                            case 2:
                                mProductSprite.spriteName = "ui_store_24";
                                break;
                        }
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    // Quantity offers show their amount, so nGiveValue 5 displays x5.
                    case 1:
                        mValueLabel.gameObject.SetActive(true);
                        mValueLabel.ForceText(string.Format("x{0}", mItemStoreData.nGiveValue));
                        mProductSprite.spriteName = "ui_store_35";
                        break;
                    case 2:
                        mProductSprite.spriteName = "ui_store_28";
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    // Products 2 to 7 each have a fixed sprite and no quantity label.
                    case 3:
                        mProductSprite.spriteName = "ui_store_29";
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    case 4:
                        mProductSprite.spriteName = "ui_store_31";
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    case 5:
                        mProductSprite.spriteName = "ui_store_32";
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    case 6:
                        mProductSprite.spriteName = "ui_store_34";
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    case 7:
                        mProductSprite.spriteName = "ui_store_30";
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    // The expansion price grows with sItemInventoryValue: nCost 100 with a value
                    // of 2 gives 100 + 100 × 2 = 300, capped at Common.InventoryMaxCost. It
                    // replaces the base cost written above.
                    case 9:
                        mProductSprite.spriteName = "ui_store_16";
                        mValueLabel.gameObject.SetActive(false);
                        int cost = mItemStoreData.nCost + mItemStoreData.nCost * DataManager.instance.sItemInventoryValue.Value;

                        if (Common.InventoryMaxCost <= cost)
                        {
                            cost = Common.InventoryMaxCost;
                        }

                        mCostLabel.ForceText(string.Format(Common.numberFormat, cost));
                        break;
                    // Unknown product types only hide the quantity label and keep the previous
                    // sprite name.
                    default:
                        mValueLabel.gameObject.SetActive(false);
                        break;
                }
                // Sizes the product sprite to its native size once its name is final.
                mProductSprite.MakePixelPerfect();
                break;
            //magic powder
            case 2:
                // The powder shop shows the powder icon instead of the magic icon. Its product
                // type 0 has its own fixed sprite, and it has no gold-by-index or expansion case.
                mCostButton.SetActive(true);
                mPaymentButton.SetActive(false);
                mCostLabel.ForceText(string.Format(Common.numberFormat, mItemStoreData.nCost));
                mPowderSprite.SetActive(true);
                mMagicSprite.SetActive(false);
                switch (mItemStoreData.nProductType)
                {
                    case 0:
                        mValueLabel.gameObject.SetActive(false);
                        mProductSprite.spriteName = "ui_store_27";
                        break;
                    case 1:
                        mValueLabel.gameObject.SetActive(true);
                        mValueLabel.ForceText(string.Format("x{0}", mItemStoreData.nGiveValue));
                        mProductSprite.spriteName = "ui_store_35";
                        mProductSprite.MakePixelPerfect();
                        break;
                    case 2:
                        mProductSprite.spriteName = "ui_store_28";
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    case 3:
                        mProductSprite.spriteName = "ui_store_29";
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    case 4:
                        mProductSprite.spriteName = "ui_store_31";
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    case 5:
                        mProductSprite.spriteName = "ui_store_32";
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    case 6:
                        mProductSprite.spriteName = "ui_store_34";
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    default:
                        mValueLabel.gameObject.SetActive(false);
                        break;
                }
                mProductSprite.MakePixelPerfect();
                break;
            default:
                break;
        }
        
    }

    public void Refresh(int heroIndex)
    {
        
    }


    public void ClickPaymentMoney()
    {
        

    }

    /// <summary>
    /// Performs the purchase for the offer shown. For type 1 the base cost is checked against sCash
    /// before any product is handled. For type 2 the powder balance is checked, and the reward is
    /// chosen by cell index, not by product type.
    /// </summary>
    public void ClickPaymentMagicStone()
    {
        switch (mItemStoreData.nPaymentType)
        {
            //유료캐시
            case 1:
                if (mItemStoreData.nCost <= DataManager.instance.sCash.Value)
                {
                    switch (mItemStoreData.nProductType)
                    {
                        // Gold packs spend cash first, then add the offer's nGiveValue in gold and
                        // announce it; cells 0, 1 and 2 behave the same.
                        case 0:
                            DataManager.instance.useCash(mItemStoreData.nCost);
                            switch (mCellIndex)
                            {
                                case 0:
                                    int gold1 = mItemStoreData.nGiveValue;
                                    DataManager.instance.addGold(gold1);
                                    DormeBex.PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyGoldText"), gold1), false, PopupAddType.Overlap);
                                    break;
                                case 1:
                                    int gold2 = mItemStoreData.nGiveValue;
                                    DataManager.instance.addGold(gold2);
                                    DormeBex.PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyGoldText"), gold2), false, PopupAddType.Overlap);
                                    break;
                                case 2:
                                    int gold3 = mItemStoreData.nGiveValue;
                                    DataManager.instance.addGold(gold3);
                                    DormeBex.PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyGoldText"), gold3), false, PopupAddType.Overlap);
                                    break;
                            }
                            
                            break;
                        // Repair kits: cells 11 to 13 add nGiveValue auto-repair tickets.
                        case 1:
                            DataManager.instance.useCash(mItemStoreData.nCost);
                            switch (mCellIndex)
                            {
                                case 11:
                                case 12:
                                case 13:
                                    DataManager.instance.sAutoRepairTicket.Value += mItemStoreData.nGiveValue;
                                    DormeBex.PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyRepairKitText"), mItemStoreData.nGiveValue), false, PopupAddType.Overlap);
                                    break;
                            }

                            // Refreshes the common UI of the dungeon being viewed, if DataManager
                            // holds an object for it, so the new ticket count shows.
                            if (DataManager.instance.mDungeonObjectList.ContainsKey(DataManager.instance.mNowViewDungeon))
                            {
                                DataManager.instance.mDungeonObjectList[DataManager.instance.mNowViewDungeon].CommonUIRefresh();
                            }
                            

                            break;
                        // Products 2 to 6 map to GoldAcc, PartyExpAcc, AutoSkill, GameSpeed and
                        // AttUp. Nothing is spent here: the popup gets nGiveValue × 60 as the
                        // duration (30 gives 1800), the payment kind and the cost.
                        case 2:
                            BuffSelectPopup popup2 = DormeBex.PopupManager.instance.CreatePopup<BuffSelectPopup>(PopupType.BuffSelectPopup);

                            popup2.Setting(HDDefine.BuffType.GoldAcc, mItemStoreData.nGiveValue * 60, HDDefine.PaymentType.MagicStone, mItemStoreData.nCost);

                            break;
                        case 3:
                            BuffSelectPopup popup3 = DormeBex.PopupManager.instance.CreatePopup<BuffSelectPopup>(PopupType.BuffSelectPopup);

                            popup3.Setting(HDDefine.BuffType.PartyExpAcc, mItemStoreData.nGiveValue * 60, HDDefine.PaymentType.MagicStone, mItemStoreData.nCost);

                            break;
                        case 4:
                            BuffSelectPopup popup4 = DormeBex.PopupManager.instance.CreatePopup<BuffSelectPopup>(PopupType.BuffSelectPopup);

                            popup4.Setting(HDDefine.BuffType.AutoSkill, mItemStoreData.nGiveValue * 60, HDDefine.PaymentType.MagicStone, mItemStoreData.nCost);

                            break;
                        case 5:
                            BuffSelectPopup popup5 = DormeBex.PopupManager.instance.CreatePopup<BuffSelectPopup>(PopupType.BuffSelectPopup);

                            popup5.Setting(HDDefine.BuffType.GameSpeed, mItemStoreData.nGiveValue * 60, HDDefine.PaymentType.MagicStone, mItemStoreData.nCost);

                            break;
                        case 6:
                            BuffSelectPopup popup6 = DormeBex.PopupManager.instance.CreatePopup<BuffSelectPopup>(PopupType.BuffSelectPopup);

                            popup6.Setting(HDDefine.BuffType.AttUp, mItemStoreData.nGiveValue * 60, HDDefine.PaymentType.MagicStone, mItemStoreData.nCost);

                            break;
                        // Special-dungeon tickets are paid at the base cost, and nGiveValue
                        // tickets are added.
                        case 8:
                            DataManager.instance.useCash(mItemStoreData.nCost);
                            DormeBex.PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyTicketText"), mItemStoreData.nGiveValue), false, PopupAddType.Overlap);
                            DataManager.instance.AddTicket(mItemStoreData.nGiveValue, SelectDungeonType.SpecialDungeon);
                            break;
                        // Expansion is offered while sItemInventoryValue is at most
                        // Common.InventoryPlusMax. The price is rescaled here, so the outer
                        // base-cost check alone does not settle it: with nCost 100, a value of 3
                        // and 250 cash, 100 ≤ 250 passes but the price of 400 does not, and the
                        // shortage popup opens.
                        case 9:
                            if (DataManager.instance.sItemInventoryValue.Value <= Common.InventoryPlusMax)
                            {
                                int cost = mItemStoreData.nCost + mItemStoreData.nCost * DataManager.instance.sItemInventoryValue.Value;
                                if (Common.InventoryMaxCost <= cost)
                                {
                                    cost = Common.InventoryMaxCost;
                                }

                                // The spend, the GM.ClickBuyInventory call and the success message
                                // happen only when cash covers the scaled price.
                                if (DataManager.instance.sCash.Value >= cost)
                                {
                                    DataManager.instance.useCash(cost);
                                    DataManager.instance.GM.ClickBuyInventory();
                                    DormeBex.PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("IneventoryPlusText"), false, PopupAddType.Overlap);

                                    // Recomputed from the current sItemInventoryValue after
                                    // GM.ClickBuyInventory, so the label shows the next
                                    // expansion's price if that call raised the value.
                                    cost = mItemStoreData.nCost + mItemStoreData.nCost * DataManager.instance.sItemInventoryValue.Value;
                                    if (Common.InventoryMaxCost <= cost)
                                    {
                                        cost = Common.InventoryMaxCost;
                                    }

                                    mCostLabel.ForceText(string.Format(Common.numberFormat, cost));
                                }
                                else
                                {
                                    SelectPopup popup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
                                    popup.Setting(TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(TextManager.instance.GetText("MagicStoneLackCommentText")), false, DataManager.instance.MagicStoneLackGotoShop, null, true);
                                }
                                
                            } else
                            {
                                DormeBex.PopupManager.instance.CreateToast(TextManager.instance.GetText("InventoryFullExtendText"), false);
                            }
                            
                            break;
                    }
                }
                else
                {
                    // A base cost above sCash changes nothing and opens a popup that passes
                    // DataManager.MagicStoneLackGotoShop as its callback.
                    SelectPopup popup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(PopupType.SelectPopup);
                    popup.Setting(TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(TextManager.instance.GetText("MagicStoneLackCommentText")), false, DataManager.instance.MagicStoneLackGotoShop, null, true);
                }
                break;
            //무료캐시(마법의 분말)
            case 2:
                // Cells 3 (gold) and 30 (special-dungeon tickets) spend powder here before
                // granting. Cells 9 to 13 open the same five buff popups with
                // PaymentType.MagicPowder and leave payment to them. Any other cell does nothing.
                if (mItemStoreData.nCost <= DataManager.instance.sMagicPowderPoint.Value)
                {
                    switch (mCellIndex)
                    {
                        case 3:
                            DataManager.instance.useMagicPowderPoint(mItemStoreData.nCost);
                            DataManager.instance.addGold(mItemStoreData.nGiveValue);
                            DormeBex.PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyGoldText"), mItemStoreData.nGiveValue), false, PopupAddType.Overlap);
                            break;
                        case 30:
                            DataManager.instance.useMagicPowderPoint(mItemStoreData.nCost);
                            DataManager.instance.AddTicket(mItemStoreData.nGiveValue, SelectDungeonType.SpecialDungeon);
                            DormeBex.PopupManager.instance.CreateTextPopup(string.Format(TextManager.instance.GetText("BuyTicketText"), mItemStoreData.nGiveValue), false, PopupAddType.Overlap);
                            break;
                        case 9:
                            BuffSelectPopup popup9 = DormeBex.PopupManager.instance.CreatePopup<BuffSelectPopup>(PopupType.BuffSelectPopup);

                            popup9.Setting(HDDefine.BuffType.GoldAcc, mItemStoreData.nGiveValue * 60, HDDefine.PaymentType.MagicPowder, mItemStoreData.nCost);

                            break;
                        case 10:
                            BuffSelectPopup popup10 = DormeBex.PopupManager.instance.CreatePopup<BuffSelectPopup>(PopupType.BuffSelectPopup);

                            popup10.Setting(HDDefine.BuffType.PartyExpAcc, mItemStoreData.nGiveValue * 60, HDDefine.PaymentType.MagicPowder, mItemStoreData.nCost);

                            break;
                        case 11:
                            BuffSelectPopup popup11 = DormeBex.PopupManager.instance.CreatePopup<BuffSelectPopup>(PopupType.BuffSelectPopup);

                            popup11.Setting(HDDefine.BuffType.AutoSkill, mItemStoreData.nGiveValue * 60, HDDefine.PaymentType.MagicPowder, mItemStoreData.nCost);

                            break;
                        case 12:
                            BuffSelectPopup popup12 = DormeBex.PopupManager.instance.CreatePopup<BuffSelectPopup>(PopupType.BuffSelectPopup);

                            popup12.Setting(HDDefine.BuffType.GameSpeed, mItemStoreData.nGiveValue * 60, HDDefine.PaymentType.MagicPowder, mItemStoreData.nCost);

                            break;
                        case 13:
                            BuffSelectPopup popup13 = DormeBex.PopupManager.instance.CreatePopup<BuffSelectPopup>(PopupType.BuffSelectPopup);

                            popup13.Setting(HDDefine.BuffType.AttUp, mItemStoreData.nGiveValue * 60, HDDefine.PaymentType.MagicPowder, mItemStoreData.nCost);

                            break;
                    }
                }
                else
                {
                    // Too little powder only shows a toast; unlike the cash shop, no popup leading
                    // to the shop opens.
                    DormeBex.PopupManager.instance.CreateToast(TextManager.instance.GetText("Common_MagicPowderLack"), false);
                }
                break;
        }
    }

    /// <summary>
    /// Product types 2, 3, 5, 6, 20, 21, 23 and 24 in either paid shop show the buff guide text.
    /// </summary>
    public void ClickGuidText()
    {
        if (mItemStoreData.nPaymentType == 1 || mItemStoreData.nPaymentType == 2)
        {
            switch (mItemStoreData.nProductType)
            {
                case 2:
                case 3:
                case 5:
                case 6:
				case 20:
				case 21:
                case 23:
                case 24:
					DormeBex.PopupManager.instance.CreateTextPopup(TextManager.instance.GetText("BuffGuideText"), false, PopupAddType.Overlap);
                    break;
                default:
                    break;
            }
        }

        // Payment type 0 with product 7 toggles automatic box collection; Init never draws this
        // offer, since it handles only types 1 and 2.
        if (mItemStoreData.nPaymentType == 0 && mItemStoreData.nProductType == 7)
        {
            //자동상자
            if (DataManager.instance.vBuffData[DungeonType.NormalDungeon1][HDDefine.BuffType.AutoGetBox].bUseFlag)
            {
                // The toggle works only while the AutoGetBox buff is in use in NormalDungeon1's
                // buff table, whatever dungeon is being viewed.
                DataManager.instance.mAutoGetFlag = !DataManager.instance.mAutoGetFlag;

                if (DataManager.instance.mAutoGetFlag)
                {
                    mValueLabel.ForceText("ON");
                }
                else
                {
                    mValueLabel.ForceText("OFF");
                }
            }
            else
            {
                // Without that buff the flag is forced off, whatever it was, and the label reads
                // OFF.
                DataManager.instance.mAutoGetFlag = false;
                mValueLabel.ForceText("OFF");
            }
        }
    }
	

}
