using System.Linq;
using DormeBex;
using HDDefine;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    /// <summary>
    /// Opens the shop through the main screen's button, as a player would.
    /// </summary>
    static ShopPopup OpenShop(Game game)
    {
        game.GM.ClickShop();
        return PopupManager.instance.GetPopup<ShopPopup>(PopupType.ShopPopup);
    }

    [Fact]
    public void ShopSellsGoldAndTicketsForStonesAndPowder()
    {
        using (Game game = new Game())
        {
            DataManager dm = game.DM;
            ShopPopup shop = OpenShop(game);
            dm.sCash.Value = 100;
            dm.sMagicPowderPoint.Value = 100;
            long gold = dm.sGold.Value;

            shop.ClickItem();
            shop.vItemCell[0].ClickPaymentMagicStone();
            // Item cell 0 takes 10 stones for 10000 gold.
            Assert.Equal(90, dm.sCash.Value);
            Assert.Equal(gold + 10000, dm.sGold.Value);
            shop.vItemCell[3].ClickPaymentMagicStone();
            // Cell 3 takes all 100 powder for 20000 more gold, bringing the total gain to 30000.
            Assert.Equal(0, dm.sMagicPowderPoint.Value);
            Assert.Equal(gold + 30000, dm.sGold.Value);

            int tickets = dm.mSpecialTicket.Value;
            shop.ClickTicket();
            shop.vTicketCell[0].ClickPaymentMagicStone();
            // Ticket cell 0 costs 20 stones: 90 to 70.
            Assert.Equal(70, dm.sCash.Value);
            Assert.Equal(tickets + 1, dm.mSpecialTicket.Value);
            // The stone label catches up only after the loop runs.
            game.Run(0.5f);
            Assert.Equal("70", shop.CashLabel.text);

            // Dragged to their ends, the lists show their last rows, and a lower row is bought.
            shop.ClickTicket();
            // Moving a list by 12 cell heights scrolls it to its end. The reused cells show their
            // last rows only after a frame.
            shop.TicketTrans.localPosition = new Vector3(0, shop.TicketGrid.cellHeight * 12, 0);
            game.Run(0.1f);
            Assert.Contains(shop.vTicketCell, c => c.mTitleLabel.text == "TicketStore_WorldDungeon3Title");
            shop.ClickPackage();
            shop.PackageTrans.localPosition = new Vector3(0, shop.PackageGrid.cellHeight * 12, 0);
            game.Run(0.1f);
            shop.ClickItem();
            shop.ItemTrans.localPosition = new Vector3(0, shop.ItemGrid.cellHeight * 16, 0);
            game.Run(0.1f);
            Assert.Contains(shop.vItemCell, c => c.mTitleLabel.text == "ItemStore_AutoBoxTitle");
            int kits = dm.sAutoRepairTicket.Value;
            shop.vItemCell.Single(c => c.mTitleLabel.text == "ItemStore_RepairKit1Title").ClickPaymentMagicStone();
            // Repair kit 1 gives 10 kits for 10 stones: 70 to 60.
            Assert.Equal(kits + 10, dm.sAutoRepairTicket.Value);
            Assert.Equal(60, dm.sCash.Value);
            string thrown = game.Thrown();
            Assert.True(thrown == "", thrown);
        }
    }

    [Fact]
    public void NotEnoughStonesOrPowderIsRefusedAndOffersTheStoneShop()
    {
        using (Game game = new Game())
        {
            DataManager dm = game.DM;
            ShopPopup shop = OpenShop(game);
            dm.sCash.Value = 5;
            dm.sMagicPowderPoint.Value = 50;
            long gold = dm.sGold.Value;
            int tickets = dm.mSpecialTicket.Value;

            shop.ClickItem();
            // With 5 stones and 50 powder, all three buys are refused: cell 3 needs 100 powder,
            // the ticket 20 stones and cell 0 10 stones.
            shop.vItemCell[3].ClickPaymentMagicStone();
            shop.ClickTicket();
            shop.vTicketCell[0].ClickPaymentMagicStone();
            shop.ClickItem();
            shop.vItemCell[0].ClickPaymentMagicStone();
            Assert.Equal(5, dm.sCash.Value);
            Assert.Equal(50, dm.sMagicPowderPoint.Value);
            Assert.Equal(gold, dm.sGold.Value);
            Assert.Equal(tickets, dm.mSpecialTicket.Value);

            // The stone shortage offers the stone shop.
            PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).ClickYesButton();
            MagicStoneShopPopup stoneShop = PopupManager.instance.GetPopup<MagicStoneShopPopup>(PopupType.MagicStoneShopPopup);
            Assert.Equal(7, stoneShop.vMagicStoneCell.Length);
            // The last cell pays one powder for a finished ad.
            stoneShop.vMagicStoneCell[6].clickAdView();
            Assert.True(game.RunUntil(() => dm.sMagicPowderPoint.Value == 51, 30f), "the ad cell paid no powder");

            // A stone price confirmed in BuyPopup: refused when short, paid once when enough.
            int paid = 0;
            BuyPopup buy = PopupManager.instance.CreatePopup<BuyPopup>(PopupType.BuyPopup);
            // A price of 30 against 5 stones is refused. Against 40 it is paid once, leaving 10,
            // and the second tap neither charges nor calls back again.
            buy.Setting("title", "comment", 30, () => paid++);
            buy.ClickYesButton();
            Assert.Equal(0, paid);
            Assert.Equal(5, dm.sCash.Value);
            dm.sCash.Value = 40;
            buy = PopupManager.instance.CreatePopup<BuyPopup>(PopupType.BuyPopup);
            buy.Setting("title", "comment", 30, () => paid++);
            buy.ClickYesButton();
            buy.ClickYesButton();
            Assert.Equal(1, paid);
            Assert.Equal(10, dm.sCash.Value);
            string thrown = game.Thrown();
            Assert.True(thrown == "", thrown);
        }
    }

    [Fact]
    public void InAppPurchaseTheBillingStandInLeavesUnpaidGrantsNothing()
    {
        using (Game game = new Game())
        {
            DataManager dm = game.DM;
            ShopPopup shop = OpenShop(game);
            game.Run(0.5f);
            int cash = dm.sCash.Value;

            // Without TestPaymentAccepted the billing leaves both purchases unpaid. Nothing is
            // granted, no validation is sent, and the busy flags are cleared.
            shop.vMagicStoneCell[2].clickBuy();
            game.Run(1f);
            shop.ClickPackage();
            shop.vPackageCell[0].ClickPaymentMoney();
            game.Run(1f);

            Assert.Equal(cash, dm.sCash.Value);
            Assert.False(dm.vPackageBuyInfo[0]);
            Assert.Empty(game.Server.Received.Where(r => r.Path.StartsWith("/prod/iap/")));
            Assert.False(HDStore.StoreManager.instance.m_bNowBuyFlag);
            Assert.False(dm.misPurchasing);

            game.GM.ClickMoneyPopupButton();
            MoneyStorePopup money = PopupManager.instance.GetPopup<MoneyStorePopup>(PopupType.MoneyStorePopup);
            // The money store shows the unchanged stone count.
            Assert.Equal(string.Format(Common.numberFormat, cash), money.mMagicStoneLabel.text);
            string thrown = game.Thrown();
            Assert.True(thrown == "", thrown);
        }
    }

    [Fact]
    public void InAppPurchasePaidIsValidatedByTheServerAndGrantedOnce()
    {
        using (Game game = new Game())
        {
            try
            {
                // This is a static flag; the finally block resets it so other tests see unpaid
                // billing.
                UnityPurchasing.TestPaymentAccepted = true;
                DataManager dm = game.DM;
                ShopPopup shop = OpenShop(game);
                game.Run(0.5f);
                int cash = dm.sCash.Value;

                shop.vMagicStoneCell[2].clickBuy();
                Assert.True(game.RunUntil(() => dm.sCash.Value != cash, 10f), "the paid stones were not granted");
                // The grant must equal the stone table's give value for cell 2.
                int stones = dm.mMagicStoneStoreData.GetData(2).nGiveValue;
                Assert.Equal(cash + stones, dm.sCash.Value);
                Assert.Single(game.Server.ReceivedAt("/prod/iap/android/validation"));

                shop.ClickPackage();
                shop.vPackageCell[0].ClickPaymentMoney();
                Assert.True(game.RunUntil(() => dm.vPackageBuyInfo[0], 10f), "the paid package was not granted");
                // Package 0 gives 600 stones. Running on and checking again shows it was granted
                // only once.
                Assert.Equal(cash + stones + 600, dm.sCash.Value);
                game.Run(1f);
                Assert.Equal(cash + stones + 600, dm.sCash.Value);
                string thrown = game.Thrown();
                Assert.True(thrown == "", thrown);
            }
            finally
            {
                UnityPurchasing.TestPaymentAccepted = false;
            }
        }
    }
}
