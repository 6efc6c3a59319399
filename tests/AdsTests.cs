using DormeBex;
using HDDefine;
using Xunit;

/// <summary>
/// Rewarded video ads, the free factories and the offerwall, all opened from the offerwall
/// popup.
/// </summary>
public class AdsTests
{
    static OfferwallPopup OpenOfferwall(Game game)
    {
        game.GM.ClickOfferwall();
        return PopupManager.instance.GetPopup<OfferwallPopup>(PopupType.OfferwallPopup);
    }

    [Fact]
    public void FinishedVideoAdPaysMagicStonesOncePerCooldown()
    {
        using (Game game = new Game())
        {
            OfferwallPopup offerwall = OpenOfferwall(game);
            int count = game.DM.sFreeMagicVideoADTodayCount.Value;
            long cash = game.DM.sCash.Value;
            Assert.True(count > 0);
            // A new day's first video waits its cooldown from the start; let it pass.
            game.DM.FreeMagicVideoADWaitDate = HDTime.Time.AddSeconds(-1);

            offerwall.ClickOfferwall6();
            PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).ClickYesButton();
            // Nothing is paid while the video plays.
            game.Run(5f);
            Assert.Equal(cash, game.DM.sCash.Value);
            Assert.True(game.RunUntil(() => game.DM.sCash.Value != cash, 30f), "the finished ad paid nothing");
            Assert.Equal(cash + Common.FreeMagicStoneVideoADRewardValue, game.DM.sCash.Value);
            Assert.Equal(count - 1, game.DM.sFreeMagicVideoADTodayCount.Value);
            Assert.Equal(1, game.DM.VideoADCount);
            game.Run(1f);
            Assert.False(PopupManager.instance.IsOpened(PopupType.SelectPopup));

            // During the cooldown the ad is not offered again.
            offerwall.ClickOfferwall6();
            Assert.False(PopupManager.instance.IsOpened(PopupType.SelectPopup));
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void FreeFactoriesPayOncePerCooldownAndOfferwallPaysWhatTheServerReports()
    {
        using (Game game = new Game())
        {
            OfferwallPopup offerwall = OpenOfferwall(game);
            offerwall.ClickOfferwall3();
            FreeFactoryPopup factory = PopupManager.instance.GetPopup<FreeFactoryPopup>(PopupType.FreeFactoryPopup);
            int count = game.DM.sFreeGoldADTodayCount.Value;
            long gold = game.DM.sGold.Value;

            factory.ClickGetItem();
            Assert.Equal(gold + Common.FreeGoldADRewardValue, game.DM.sGold.Value);
            Assert.Equal(count - 1, game.DM.sFreeGoldADTodayCount.Value);
            factory.ClickGetItem();
            Assert.Equal(gold + Common.FreeGoldADRewardValue, game.DM.sGold.Value);
            // Once the wait has run out it pays again.
            game.DM.FreeGoldADWaitDate = HDTime.Time.AddSeconds(-1);
            factory.ClickGetItem();
            Assert.Equal(gold + 2 * Common.FreeGoldADRewardValue, game.DM.sGold.Value);
            factory.CloseGamblePopup();
            game.Run(1.5f);

            // The hammer factory charges once per wait and pays a hammer at five charges.
            offerwall.ClickOfferwall4();
            FreeHammerFactoryPopup hammer = PopupManager.instance.GetPopup<FreeHammerFactoryPopup>(PopupType.FreeHammerFactoryPopup);
            int hammers = game.DM.sReinforceHammer3.Value + game.DM.sReinforceHammer4.Value + game.DM.sReinforceHammer5.Value;
            int hammerDays = game.DM.sFreeHammerADTodayCount.Value;
            hammer.ClickGetItem();
            Assert.Equal(1, game.DM.sFreeHammerADFinishCount.Value);
            hammer.ClickGetItem();
            Assert.Equal(1, game.DM.sFreeHammerADFinishCount.Value);
            for (int i = 0; i < 4; i++)
            {
                game.DM.FreeHammerADWaitDate = HDTime.Time.AddSeconds(-1);
                hammer.ClickGetItem();
            }
            Assert.Equal(5, game.DM.sFreeHammerADFinishCount.Value);
            hammer.ClickGetItem();
            Assert.Equal(hammers + 1, game.DM.sReinforceHammer3.Value + game.DM.sReinforceHammer4.Value + game.DM.sReinforceHammer5.Value);
            Assert.Equal(hammerDays - 1, game.DM.sFreeHammerADTodayCount.Value);
            Assert.Equal(0, game.DM.sFreeHammerADFinishCount.Value);
            hammer.CloseGamblePopup();
            game.Run(1.5f);

            // The offerwall pays what the server reports, once.
            game.Server.AddOfferwallReward(game.DM.UniqueID, 30);
            long cash = game.DM.sCash.Value;

            offerwall.ClickOfferwall7();
            Assert.True(game.RunUntil(() => game.DM.sCash.Value != cash, 10f), "the offerwall paid nothing");
            Assert.Equal(cash + 30, game.DM.sCash.Value);
            Assert.NotEmpty(game.Server.ReceivedAt("/prod/offerwall/tapjoy"));

            // Closing the wall again asks again; the server has nothing more.
            offerwall.ClickOfferwall7();
            game.RunUntil(() => game.Server.ReceivedAt("/prod/offerwall/tapjoy").Count > 1, 10f);
            game.Run(1f);
            Assert.Equal(cash + 30, game.DM.sCash.Value);

            // A new day refills the free counts, also once the day's gold ads are used up.
            game.DM.sFreeGoldADTodayCount.Value = 0;
            game.DM.sFreeHammerADTodayCount.Value = 0;
            HDTime.TimeInitialize(System.DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds());
            game.Run(1f);
            Assert.Equal(Common.FreeGoldADDailyMaxCount, game.DM.sFreeGoldADTodayCount.Value);
            Assert.Equal(Common.FreeHammerADDailyMaxCount, game.DM.sFreeHammerADTodayCount.Value);
            Assert.Equal("", game.Thrown());
        }
    }
}
