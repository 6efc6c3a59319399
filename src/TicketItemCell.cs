/*
 * Shows one ticket shop row and carries out its purchase. Init loads the row's store entry by
 * index and fills the labels. It also picks the currency icon from the payment type and the
 * product image from the product type and row index. ClickPaymentMagicStone and ClickGuidText read
 * that stored entry, so Init has to run before either click handler. A purchase checks the balance
 * of the matching currency, deducts the cost, grants nGiveValue tickets for the mapped dungeon and
 * reports the result; world dungeon purchases also rebuild the world map and its ticket counter.
 */
using UnityEngine;
using DormeBex;
public class TicketItemCell : MonoBehaviour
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
    private System.Text.StringBuilder sb;
    /// <summary>
    /// Row index into the ticket store table. Besides selecting the entry, it picks the product
    /// image for Gem rows and, for Music payments, which dungeon receives the tickets.
    /// </summary>
    private int mCellIndex;
    /// <summary>
    /// Filled only by Init; the click handlers read payment type, product type, cost and give value
    /// from it.
    /// </summary>
    private HDStruct.ItemStoreData mTicketStore;
    
    public GameObject mPowderSprite;
    public GameObject mMagicSprite;
    public GameObject mPercentLabelObject;

    /// <summary>
    /// Stores the row index and creates the builder on first use. Unlike Init, it does not load
    /// mTicketStore or touch any label.
    /// </summary>
    public void Setting(int index, int heroIndex)
    {
        if(sb == null)
        {
            sb = new System.Text.StringBuilder();
        }
        mCellIndex = index;
    }

    public void Init(int index)
    {
        if (sb == null)
        {
            sb = new System.Text.StringBuilder();
        }

        mCellIndex = index;
        // Fetches the store row for this index; every display choice below and both click handlers
        // depend on it.
        mTicketStore = DataManager.instance.mTicketStore.GetData(index);

        mTitleLabel.ForceText(HDTextLanguage.TextManager.instance.GetText(mTicketStore.strTitle));
        mCommentLabel.ForceText(HDTextLanguage.TextManager.instance.GetText(mTicketStore.strComment));
        // The value label is hidden up front, so every path below leaves it off; the later
        // SetActive(false) calls only repeat this.
        mValueLabel.gameObject.SetActive(false);
        
        // Payment types other than Gem and Music match no case, which leaves the buttons, cost
        // label, icons and sprite as they were.
        switch(mTicketStore.nPaymentType)
        {
            case (int)HDDefine.ShopPaymentType.Gem:
                mCostButton.SetActive(true);
                mPaymentButton.SetActive(false);
                // Gem and Music rows both show the cost button and hide the payment button, with
                // the cost formatted by the shared number format.
                mCostLabel.ForceText(string.Format(Common.numberFormat, mTicketStore.nCost));

                // Gem rows show the magic icon and hide the powder icon; Music rows do the
                // reverse.
                mPowderSprite.SetActive(false);
                mMagicSprite.SetActive(true);
                // Gem rows choose the image from both product type and row index: rows 0 to 2 are
                // special dungeon, 3 to 5 gold, 6 to 8 weapon and 9 to 11 world. A gold ticket at
                // row 4 gets ui_store_53, while a gold ticket at a row outside 3 to 5 keeps
                // whatever sprite was already set.
                switch(mTicketStore.nProductType)
                {
                    case (int)HDDefine.ProductType.SpecialDungeon:
                        switch(mCellIndex)
                        {
                            case 0:
                                mProductSprite.spriteName = "ui_store_19";
                                break;
                            case 1:
                                mProductSprite.spriteName = "ui_store_20";
                                break;
                            case 2:
                                mProductSprite.spriteName = "ui_store_21";
                                break;
                        }
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    case (int)HDDefine.ProductType.GoldDungeonTicket:
                        switch (mCellIndex)
                        {
                            case 3:
                                mProductSprite.spriteName = "ui_store_52";
                                break;
                            case 4:
                                mProductSprite.spriteName = "ui_store_53";
                                break;
                            case 5:
                                mProductSprite.spriteName = "ui_store_54";
                                break;
                        }
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    case (int)HDDefine.ProductType.WeaponDungeonTicket:
                        switch (mCellIndex)
                        {
                            case 6:
                                mProductSprite.spriteName = "ui_store_56";
                                break;
                            case 7:
                                mProductSprite.spriteName = "ui_store_57";
                                break;
                            case 8:
                                mProductSprite.spriteName = "ui_store_58";
                                break;
                        }
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    case (int)HDDefine.ProductType.WorldDungeonTicket:
                        switch (mCellIndex)
                        {
                            case 9:
                                mProductSprite.spriteName = "ui_store_60";
                                break;
                            case 10:
                                mProductSprite.spriteName = "ui_store_61";
                                break;
                            case 11:
                                mProductSprite.spriteName = "ui_store_62";
                                break;
                        }
                        mValueLabel.gameObject.SetActive(false);
                        break;
                    default:
                        mValueLabel.gameObject.SetActive(false);
                        break;
                }
                // Resizes the sprite to the chosen image's native size; this runs even when no
                // case changed the sprite name.
                mProductSprite.MakePixelPerfect();
                break;
            case (int)HDDefine.ShopPaymentType.Music:
                mCostButton.SetActive(true);
                mPaymentButton.SetActive(false);
                mCostLabel.ForceText(string.Format(Common.numberFormat, mTicketStore.nCost));
                mPowderSprite.SetActive(true);
                mMagicSprite.SetActive(false);
                // Music rows use one image per product type regardless of row index; an unlisted
                // product type leaves the sprite unchanged.
                switch(mTicketStore.nProductType)
                {
                    case (int)HDDefine.ProductType.SpecialDungeon:
                        mProductSprite.spriteName = "ui_store_18";
                        break;
                    case (int)HDDefine.ProductType.GoldDungeonTicket:
                        mProductSprite.spriteName = "ui_store_51";
                        break;
                    case (int)HDDefine.ProductType.WeaponDungeonTicket:
                        mProductSprite.spriteName = "ui_store_55";
                        break;
                    case (int)HDDefine.ProductType.WorldDungeonTicket:
                        mProductSprite.spriteName = "ui_store_59";
                        break;
                    default:
                        mValueLabel.gameObject.SetActive(false);
                        break;
                }
                mProductSprite.MakePixelPerfect();
                break;
        }
    }

    /// <summary>
    /// Buys the row's product with the currency given by its payment type. A balance equal to the
    /// cost is enough, since the test is cost &lt;= balance.
    /// </summary>
    public void ClickPaymentMagicStone()
    {
        switch(mTicketStore.nPaymentType)
        {
            case (int) HDDefine.ShopPaymentType.Gem:
                if (mTicketStore.nCost <= DataManager.instance.sCash.Value)
                {
                    // Each listed product deducts cash, shows a text popup and adds nGiveValue
                    // tickets. A product type outside these four cases does nothing, not even a
                    // deduction. Weapon dungeon tickets are credited to the TreasureDungeon count.
                    switch (mTicketStore.nProductType)
                    {
                        case (int)HDDefine.ProductType.SpecialDungeon:
                            DataManager.instance.useCash(mTicketStore.nCost);
                            DormeBex.PopupManager.instance.CreateTextPopup(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyTicketText"), mTicketStore.nGiveValue));
                            DataManager.instance.AddTicket(mTicketStore.nGiveValue, HDDefine.SelectDungeonType.SpecialDungeon);
                            break;
                        case (int)HDDefine.ProductType.GoldDungeonTicket:
                            DataManager.instance.useCash(mTicketStore.nCost);
                            DormeBex.PopupManager.instance.CreateTextPopup(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyTicketText"), mTicketStore.nGiveValue));
                            DataManager.instance.AddTicket(mTicketStore.nGiveValue, HDDefine.SelectDungeonType.GoldDungeon);
                            // Gold, weapon and world purchases also raise
                            // FirstUpdateTicketFreeFlag; the special dungeon case does not.
                            DataManager.instance.FirstUpdateTicketFreeFlag = true;
                            break;
                        case (int)HDDefine.ProductType.WeaponDungeonTicket:
                            DataManager.instance.useCash(mTicketStore.nCost);
                            DormeBex.PopupManager.instance.CreateTextPopup(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyTicketText"), mTicketStore.nGiveValue));
                            DataManager.instance.AddTicket(mTicketStore.nGiveValue, HDDefine.SelectDungeonType.TreasureDungeon);
                            DataManager.instance.FirstUpdateTicketFreeFlag = true;
                            break;
                        case (int)HDDefine.ProductType.WorldDungeonTicket:
                            DataManager.instance.useCash(mTicketStore.nCost);
                            DormeBex.PopupManager.instance.CreateTextPopup(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyTicketText"), mTicketStore.nGiveValue));
                            // The tickets are added before the map is rebuilt and the label is
                            // written, so both see the new count.
                            DataManager.instance.AddTicket(mTicketStore.nGiveValue, HDDefine.SelectDungeonType.WorldDungeon);
                            DataManager.instance.GM.WorldMapInitialize(DataManager.instance.mDifficultyType);
                            DataManager.instance.FirstUpdateTicketFreeFlag = true;
                            // The label is written only when present, as the current count over
                            // Common.WorldTicketMax, for example 3 / 5.
                            if(DataManager.instance.GM.WorldTicketLabel != null)
                            {
                                DataManager.instance.GM.WorldTicketLabel.text = string.Format("{0} / {1}", DataManager.instance.mWorldDungeonTicket.Value, Common.WorldTicketMax);
                            }
                            break;
                    }
                }
                else
                {
                    // With too little cash, a select popup is shown with MagicStoneLackGotoShop
                    // passed as its callback, and nothing is deducted.
                    var SelectPopup = DormeBex.PopupManager.instance.CreatePopup<SelectPopup>(HDDefine.PopupType.SelectPopup);
                    SelectPopup.Setting(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackTitleText"), string.Format(HDTextLanguage.TextManager.instance.GetText("MagicStoneLackCommentText")),
                        false,
                        DataManager.instance.MagicStoneLackGotoShop, null,
                        true);
                }
                break;
            case (int) HDDefine.ShopPaymentType.Music:
                
                // Music payments spend magic powder points and pick the dungeon by row index, not
                // by product type. Rows 2, 5, 8 and 11 grant special, gold, treasure and world
                // tickets. Any other row spends nothing and grants nothing.
                if (mTicketStore.nCost <= DataManager.instance.sMagicPowderPoint.Value)
                {
                    switch (mCellIndex)
                    {
                        case 2:
                            DataManager.instance.useMagicPowderPoint(mTicketStore.nCost);
                            DataManager.instance.AddTicket(mTicketStore.nGiveValue, HDDefine.SelectDungeonType.SpecialDungeon);
                            // Music purchases report with a toast rather than the text popup the
                            // Gem branch uses.
                            DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyTicketText"), mTicketStore.nGiveValue));
                            break;
                        case 5:
                            DataManager.instance.useMagicPowderPoint(mTicketStore.nCost);
                            DataManager.instance.AddTicket(mTicketStore.nGiveValue, HDDefine.SelectDungeonType.GoldDungeon);
                            DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyTicketText"), mTicketStore.nGiveValue));
                            break;
                        case 8:
                            DataManager.instance.useMagicPowderPoint(mTicketStore.nCost);
                            DataManager.instance.AddTicket(mTicketStore.nGiveValue, HDDefine.SelectDungeonType.TreasureDungeon);
                            DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyTicketText"), mTicketStore.nGiveValue));
                            break;
                        case 11:
                            DataManager.instance.useMagicPowderPoint(mTicketStore.nCost);
                            DataManager.instance.AddTicket(mTicketStore.nGiveValue, HDDefine.SelectDungeonType.WorldDungeon);
                            DormeBex.PopupManager.instance.CreateToast(string.Format(HDTextLanguage.TextManager.instance.GetText("BuyTicketText"), mTicketStore.nGiveValue));
                            // As in the Gem branch, the map rebuild and label update come after
                            // the tickets are added, so they show the new count.
                            DataManager.instance.GM.WorldMapInitialize(DataManager.instance.mDifficultyType);
                            DataManager.instance.FirstUpdateTicketFreeFlag = true;
                            if (DataManager.instance.GM.WorldTicketLabel != null)
                            {
                                DataManager.instance.GM.WorldTicketLabel.text = string.Format("{0} / {1}", DataManager.instance.mWorldDungeonTicket.Value, Common.WorldTicketMax);
                            }
                            break;
                        case 9:
                            break;
                        case 10:
                            break;
                    }
                }
                else
                {
                    // Lacking powder only shows a toast; unlike the Gem branch, there is no shop
                    // shortcut.
                    DormeBex.PopupManager.instance.CreateToast(HDTextLanguage.TextManager.instance.GetText("Common_MagicPowderLack"));
                }
                break;
        }

    }


    /// <summary>
    /// Acts only on Gem or Music rows. The gem, ticket-buff and listed buff products all open the
    /// same buff guide text. Any other product, such as the dungeon tickets, shows nothing.
    /// </summary>
    public void ClickGuidText()
    {
        if (mTicketStore.nPaymentType == (int)HDDefine.ShopPaymentType.Gem || mTicketStore.nPaymentType == (int)HDDefine.ShopPaymentType.Music)
        {
            switch (mTicketStore.nProductType)
            {
                case (int)HDDefine.ProductType.Gem:
                    DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("BuffGuideText"));
                    break;
                case (int)HDDefine.ProductType.TicketBuff:
                    DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("BuffGuideText"));
                    break;
                case (int)HDDefine.ProductType.AutoBuff:
                case (int)HDDefine.ProductType.GoldBuff:
                case (int)HDDefine.ProductType.AttackBuff:
                case (int)HDDefine.ProductType.SpeedBuff:
                case (int)HDDefine.ProductType.ExpBuff:
                case (int)HDDefine.ProductType.DropBuff:
                    DormeBex.PopupManager.instance.CreateTextPopup(HDTextLanguage.TextManager.instance.GetText("BuffGuideText"));
                    break;
            }

        }
    }
}
