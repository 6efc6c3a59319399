using System.Linq;
using DormeBex;
using HDDefine;
using HDTextLanguage;
using LanviRex;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's requests to its server (rankings, nickname, coupon, support
/// message and log, bookkeeping and auto reward, chat announcements), each through the game's own
/// popup or request class, checked on DataManager and on what the server stand-in received.
/// </summary>
public class NetworkTests
{
    static bool Toasted(string key)
    {
        return Object.FindObjectsOfType<ToastPopup>().Any(t => t.gameObject.activeSelf && t.TextLabel.text == TextManager.instance.GetText(key));
    }

    static bool TextShown(string key)
    {
        return Object.FindObjectsOfType<TextPopup>().Any(t => t.TextLabel.text == TextManager.instance.GetText(key));
    }

    [Fact]
    public void CouponGrantsItsRewardOnceAndBadCodesAreRefused()
    {
        using (Game game = new Game())
        {
            game.Server.AddCoupon("WELCOME", ("MagicStone", 7), ("MPowder", 40));
            game.GM.ClickPreference();
            PopupManager.instance.GetPopup<PreferencePopup>(PopupType.PreferencePopup).ClickCoupon();
            CouponPopup coupon = PopupManager.instance.GetPopup<CouponPopup>(PopupType.CouponPopup);
            long cash = game.DM.sCash.Value;
            long powder = game.DM.sMagicPowderPoint.Value;

            coupon.CouponTextLabel.text = "WELCOME";
            coupon.ClickYesButton();
            Assert.True(game.RunUntil(() => game.DM.sCash.Value != cash, 10f), "the coupon granted nothing");
            Assert.Equal(cash + 7, game.DM.sCash.Value);
            Assert.Equal(powder + 40, game.DM.sMagicPowderPoint.Value);
            Assert.True(PopupManager.instance.IsOpened(PopupType.TodayRewardPopup));
            Assert.Contains("WELCOME", game.Server.ReceivedAt("/prod/sign/coupon")[0].Body);

            // The same code again, then an unknown one: the server refuses both.
            foreach (string code in new[] { "WELCOME", "NOSUCHCODE" })
            {
                int sent = game.Server.ReceivedAt("/prod/sign/coupon").Count;
                coupon.CouponTextLabel.text = code;
                coupon.ClickYesButton();
                Assert.True(game.RunUntil(() => Toasted("CouponNotText"), 10f), "no refusal for " + code);
                Assert.Equal(sent + 1, game.Server.ReceivedAt("/prod/sign/coupon").Count);
                game.Run(2f);
            }
            Assert.Equal(cash + 7, game.DM.sCash.Value);
            Assert.Equal(powder + 40, game.DM.sMagicPowderPoint.Value);

            // With the server gone the request fails and says so.
            game.Server.AddCoupon("LATER", ("MagicStone", 100));
            game.Server.Stop();
            coupon.CouponTextLabel.text = "LATER";
            coupon.ClickYesButton();
            Assert.True(game.RunUntil(() => TextShown("Common_NetworkError"), 10f), "no network error shown");
            Assert.Equal(cash + 7, game.DM.sCash.Value);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void BookkeepingReachesTheServerAndAutoRewardIsCollectedOnce()
    {
        using (Game game = new Game())
        {
            string me = game.DM.UniqueID;
            // Sign-in at the start registered the push token and gave the uuid.
            Assert.False(string.IsNullOrEmpty(me));
            Assert.Contains(me, game.Server.Uuids);

            game.DM.sActionCount.Value = 42;
            NetworkManager.instance.Web_Request(new Web_ActionCount(null));
            Assert.True(game.RunUntil(() => game.Server.GetActionCount(me) == 42, 10f), "the action count did not arrive");

            game.Server.AddAutoReward(me, ("MagicStone", 9));
            NetworkManager.instance.Web_Request(new Web_AutoReward(null));
            Assert.True(game.RunUntil(() => game.GM.TodayRewardButtonObject.activeSelf, 10f), "the waiting reward was not offered");
            Assert.True(game.DM.mTodayRewardFlag);

            long cash = game.DM.sCash.Value;
            game.GM.ClickTodayReward();
            Assert.False(game.GM.TodayRewardButtonObject.activeSelf);
            Assert.True(game.RunUntil(() => game.DM.sCash.Value != cash, 10f), "the auto reward granted nothing");
            Assert.Equal(cash + 9, game.DM.sCash.Value);

            // Nothing is left to collect.
            game.GM.ClickTodayReward();
            game.Run(2f);
            Assert.Equal(cash + 9, game.DM.sCash.Value);
            Assert.Equal(2, game.Server.ReceivedAt("/prod/sign/autoreward").Count);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void RankingsShowTheServersRanksAndANicknameIsStoredByTheServer()
    {
        using (Game game = new Game())
        {
            string me = game.DM.UniqueID;
            game.Server.SetScore("NormalDungeon1", "rival-a", 50, "Alice");
            game.Server.SetScore("NormalDungeon1", "rival-b", 5, "Bob");
            game.DM.vDungeonDataList[DungeonType.NormalDungeon1].sDungeonBestLevel.Value = 30;

            int infos = game.Server.ReceivedAt("/rank/dinfo").Count;

            game.DM.TotalNewRecord();
            // The party info goes with the new record, so others can look at it.
            Assert.True(game.RunUntil(() => game.DM.vRankingList[DungeonType.NormalDungeon1].nNowRanking == 2 && game.DM.vTotalRankingScore.Max == 1 && game.Server.ReceivedAt("/rank/dinfo").Count > infos, 10f), "no rank came back");
            Assert.Equal(30, game.Server.GetScore("NormalDungeon1", me));
            Assert.Equal(Enumerable.Range(0, 16).Sum(i => game.DM.vRankingList[(DungeonType)i].nFloor.Value), game.Server.GetScore("TotalRanking", me));

            game.GM.ClickWorldRankingView();
            RankingPopup ranking = PopupManager.instance.GetPopup<RankingPopup>(PopupType.RankingPopup);
            game.Run(1f);
            ranking.ClickNormalRanking();
            Assert.True(game.RunUntil(() => ranking.vRankingDataList[(int)DungeonType.NormalDungeon1].Count == 3, 10f), "the rankers were not listed");
            Assert.Equal(new[] { "Alice", null, "Bob" }.Select(n => n ?? "empty"), ranking.vRankingDataList[0].Select(r => r.strNickName));
            Assert.Equal(me, ranking.vRankingDataList[0][1].strUUID);
            Assert.True(ranking.vSpecialRankingCell[2].gameObject.activeSelf);
            Assert.False(ranking.vSpecialRankingCell[3].gameObject.activeSelf);
            Assert.Equal("ui_history_1", ranking.vSpecialRankingCell[1].mBackgroundSprite.spriteName);
            // Once the refresh limit has passed, the list is asked for again.
            int asked = game.Server.ReceivedAt("/rank/rankers").Count;
            game.DM.vRankingRefreshLimitTime[(int)DungeonType.NormalDungeon1] = HDTime.Time.AddMinutes(-Common.RankingRefreshLimitTime - 1).Ticks;
            ranking.ClickNormalRanking();
            Assert.True(game.RunUntil(() => game.Server.ReceivedAt("/rank/rankers").Count > asked, 10f), "the list was not asked for again");

            // Tapping a row shows that player's party from the server.
            ranking.vSpecialRankingCell[1].ClickInfoView();
            Assert.True(game.RunUntil(() => PopupManager.instance.IsOpened(PopupType.RankingInfoPopup), 10f), "no ranker info shown");
            Assert.Contains(game.Server.ReceivedAt("/rank/dinfo"), r => r.QueryValue("target") == me);
            Assert.Equal("30", PopupManager.instance.GetPopup<RankingInfoPopup>(PopupType.RankingInfoPopup).vNormalCellList[0].FloorLabel.text);
            // The weapon in the first dungeon's first slot opens its details.
            PopupManager.instance.GetPopup<RankingInfoPopup>(PopupType.RankingInfoPopup).vNormalCellList[0].WeaponObjects[0].ClickItem();
            Assert.True(PopupManager.instance.IsOpened(PopupType.RankingItemInfoPopup));

            // The player's name is changed from the ranking popup; an empty one is refused.
            ranking.ClickNameChange();
            NicknameChangePopup nick = PopupManager.instance.GetPopup<NicknameChangePopup>(PopupType.NicknameChangePopup);

            string name = game.DM.mNickName;
            nick.NameLabel.text = "";
            nick.ClickYesButton();
            Assert.True(game.RunUntil(() => game.Server.ReceivedAt("/profiles/nick").Count == 1, 10f));
            game.Run(1f);
            Assert.Null(game.Server.GetNickName(me));
            Assert.Equal(name, game.DM.mNickName);
            Assert.True(PopupManager.instance.IsOpened(PopupType.NicknameChangePopup));

            nick.NameLabel.text = "Hero";
            nick.ClickYesButton();
            Assert.True(game.RunUntil(() => Toasted("NicknameChangePopup_CompleteText"), 10f), "the new name was not confirmed");
            Assert.Equal("Hero", game.Server.GetNickName(me));
            Assert.Equal("Hero", game.DM.mNickName);
            game.Run(1f);
            Assert.False(PopupManager.instance.IsOpened(PopupType.NicknameChangePopup));

            ranking.ClickNameChange();
            Assert.Equal("Hero", PopupManager.instance.GetPopup<NicknameChangePopup>(PopupType.NicknameChangePopup).NameLabel.text);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void SupportMessageLogAndRareWeaponAnnouncementReachTheServer()
    {
        using (Game game = new Game())
        {
            game.GM.ClickPreference();
            PopupManager.instance.GetPopup<PreferencePopup>(PopupType.PreferencePopup).ClickBugReport();
            VocPopup voc = PopupManager.instance.GetPopup<VocPopup>(PopupType.VocPopup);

            // The untouched form is refused.
            voc.ClickYesButton();
            Assert.True(TextShown("VocErrorEmailEmptyText"));

            voc.emailLabel.text = "player@example.com";
            voc.messageLabel.text = "My sword vanished";
            voc.ClickYesButton();
            Assert.True(game.RunUntil(() => game.Server.ReceivedAt("/dev/voc").Count > 0, 10f), "the message did not arrive");
            string json = game.Server.ReceivedAt("/dev/voc")[0].FormValue("json");
            Assert.Contains("My sword vanished", json);
            Assert.Contains("player@example.com", json);
            Assert.Contains(game.DM.UniqueID, json);
            Assert.True(Toasted("VocSendCompleteText"));

            NetworkManager.instance.Web_Request(new Web_Log(null));
            Assert.True(game.RunUntil(() => game.Server.ReceivedAt("/prod/log").Count > 0, 10f), "the log did not arrive");
            Assert.Contains(game.DM.UniqueID, game.Server.ReceivedAt("/prod/log")[0].Body);

            // A six-star weapon is announced in chat; a one-star one is not.
            Assert.True(HDChat.HDChat.instance.CanChat());
            int star6 = Enumerable.Range(0, 1000).First(i => game.DM.mWeaponData.GetWeaponInfo(i).mGrade == Grade.Star6);

            game.DM.SendNotiMessage(0);
            game.DM.SendNotiMessage(star6);
            Assert.True(game.RunUntil(() => game.Server.ReceivedAt("/chat/send").Count > 0, 10f), "no announcement arrived");
            game.Run(0.5f);
            GameServer.ReceivedRequest sent = Assert.Single(game.Server.ReceivedAt("/chat/send"));
            Assert.Contains(game.DM.UniqueID, sent.Body);
            Assert.Contains("\\\"index\\\":" + star6, sent.Body);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void RequestsNoScreenSendsReachTheServerAndTheirAnswersTakeEffect()
    {
        using (Game game = new Game())
        {
            bool? answered = null;
            NetworkCallBack answer = ok => answered = ok;
            System.Func<bool> done = () => game.RunUntil(() => answered != null, 5f) && answered == true;

            // A single draw is registered: the server echoes its option and the weapon is granted.
            UniversalObject rolled = game.DM.GetInventoryItem(game.DM.BuyItemSelect(10));
            int items = game.DM.vItemList.Count;
            NetworkManager.instance.Web_Request(new Web_GambleRegists(rolled, ItemGambleType.Best, answer));
            Assert.True(done());
            Assert.Equal(items + 1, game.DM.vItemList.Count);
            Assert.Equal(rolled.stat.sMinAtt.Value, game.DM.vItemList.Last().stat.sMinAtt.Value);

            // Ten draws registered at once are all granted, then one is confirmed.
            Web_Gamble10Regist ten = new Web_Gamble10Regist(Common.GambleBestKeyword, answer);
            for (int i = 0; i < 10; i++)
                ten.addObject(rolled);
            answered = null;
            NetworkManager.instance.Web_Request(ten);
            Assert.True(done());
            Assert.Equal(items + 11, game.DM.vItemList.Count);
            answered = null;
            NetworkManager.instance.Web_Request(new Web_GambleConfirm(rolled, rolled.UniversalIndex, ItemGambleType.Best, answer));
            Assert.True(done());
            Assert.Single(game.Server.ReceivedAt("/gotcha/confirm"));

            // The rankings in one request: the ranks come back from the server's answer.
            game.Server.SetScore(DungeonType.GoldDungeon.ToString(), "rival", 1000000, "Rival");
            Web_RankingInfo info = new Web_RankingInfo(null);
            info.mSnedingRankingList.Add(DungeonType.GoldDungeon, 5);
            NetworkManager.instance.Web_Request(info);
            game.Run(0.5f);
            Assert.Equal(2, game.DM.vRankingList[DungeonType.GoldDungeon].nNowRanking);

            answered = null;
            NetworkManager.instance.Web_Request(new Web_RegistBossRanking(answer));
            Assert.True(done());
            Assert.Single(game.Server.ReceivedAt("/rank/normal"));
            NetworkManager.instance.Web_Request(new Web_RegistNormalRanking(null));
            game.Run(0.5f);
            Assert.Single(game.Server.ReceivedAt("/rank/dungeon"));

            // Two direct requests in flight at once each answer their own caller.
            string rankers = null, party = null;
            NetworkManager.instance.DirectWeb_Request(Common.rURL + "/rankers?type=GoldDungeon", (code, text) => rankers = text);
            NetworkManager.instance.DirectWeb_Request(Common.rURL + "/dinfo?target=" + game.DM.UniqueID, (code, text) => party = text);
            Assert.True(game.RunUntil(() => rankers != null && party != null, 10f), "a caller got no answer");
            Assert.Contains("Rival", rankers);
            Assert.DoesNotContain("Rival", party);
        }
    }
}
