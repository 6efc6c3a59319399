using System.Linq;
using DormeBex;
using HDDefine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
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
            Assert.Equal(90, dm.sCash.Value);
            Assert.Equal(gold + 10000, dm.sGold.Value);
            shop.vItemCell[3].ClickPaymentMagicStone();
            Assert.Equal(0, dm.sMagicPowderPoint.Value);
            Assert.Equal(gold + 30000, dm.sGold.Value);

            int tickets = dm.mSpecialTicket.Value;
            shop.ClickTicket();
            shop.vTicketCell[0].ClickPaymentMagicStone();
            Assert.Equal(70, dm.sCash.Value);
            Assert.Equal(tickets + 1, dm.mSpecialTicket.Value);
            game.Run(0.5f);
            Assert.Equal("70", shop.CashLabel.text);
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
            Assert.NotNull(PopupManager.instance.GetPopup<MagicStoneShopPopup>(PopupType.MagicStoneShopPopup));

            // A stone price confirmed in BuyPopup: refused when short, paid once when enough.
            int paid = 0;
            BuyPopup buy = PopupManager.instance.CreatePopup<BuyPopup>(PopupType.BuyPopup);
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
                UnityPurchasing.TestPaymentAccepted = true;
                DataManager dm = game.DM;
                ShopPopup shop = OpenShop(game);
                game.Run(0.5f);
                int cash = dm.sCash.Value;

                shop.vMagicStoneCell[2].clickBuy();
                Assert.True(game.RunUntil(() => dm.sCash.Value != cash, 10f), "the paid stones were not granted");
                int stones = dm.mMagicStoneStoreData.GetData(2).nGiveValue;
                Assert.Equal(cash + stones, dm.sCash.Value);
                Assert.Single(game.Server.ReceivedAt("/prod/iap/android/validation"));

                shop.ClickPackage();
                shop.vPackageCell[0].ClickPaymentMoney();
                Assert.True(game.RunUntil(() => dm.vPackageBuyInfo[0], 10f), "the paid package was not granted");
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
