using DormeBex;
using HDDefine;
using Xunit;

public class MissionTests
{
    /// <summary>
    /// Returns the open popup of the given type as T; call it only after the click that opens that
    /// popup.
    /// </summary>
    static T Popup<T>(PopupType type)
    {
        return PopupManager.instance.GetPopup<T>(type);
    }

    [Fact]
    public void KillsRaiseAchievementAndGuideCountsAndEachRewardIsTakenOnce()
    {
        using (Game game = new Game())
        {
            // Two kills short of the first stage of both.
            game.DM.vAchievementList[AchievementType.MonsterKill].nNowCompleteCount = 8;
            game.DM.sGuideMissionNowValue.Value = 8;
            // Both counts start at 8, so two kills reach the first stage of 10. Both must reach it
            // before any claim, because each reward is checked against that stage.
            Assert.True(game.RunUntil(() => game.DM.vAchievementList[AchievementType.MonsterKill].nNowCompleteCount >= 10
                && game.DM.sGuideMissionNowValue.Value >= 10, 90f), "two more monsters were not killed");

            long cash = game.DM.sCash.Value;
            game.GM.ClickAchievement();
            AchievementCell kills = Popup<AchievementPopup>(PopupType.AchievementPopup).vAchievementCell[(int)AchievementType.MonsterKill];
            kills.ClickGetButton();
            // The first kill stage pays 10 cash and moves nOrder from 0 to 1.
            Assert.Equal(cash + 10, game.DM.sCash.Value);
            Assert.Equal(1, game.DM.vAchievementList[AchievementType.MonsterKill].nOrder);
            // The next stage needs 100 kills: a second tap pays nothing.
            kills.ClickGetButton();
            Assert.Equal(cash + 10, game.DM.sCash.Value);
            Assert.Equal(1, game.DM.vAchievementList[AchievementType.MonsterKill].nOrder);

            // The guide mission "kill 10 monsters" pays 1000 gold and moves on to the next mission.
            long gold = game.DM.sGold.Value;
            game.GM.GuideMissionGetButton();
            Assert.Equal(gold + 1000, game.DM.sGold.Value);
            // Claiming moves the guide mission order from 0 to 1.
            Assert.Equal(1, game.DM.sGuideMissionOrder.Value);
            gold = game.DM.sGold.Value;
            // The order is already 1, so this tap is for the next mission, whose target is not
            // met: it pays no gold and the order does not move.
            game.GM.GuideMissionGetButton();
            Assert.Equal(gold, game.DM.sGold.Value);
            Assert.Equal(1, game.DM.sGuideMissionOrder.Value);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void DailyMissionsOpenFromStage30AndEachRewardIsTakenOnce()
    {
        using (Game game = new Game())
        {
            // Below the opening stage the list stays shut.
            game.GM.ClickDailyMission();
            Assert.False(PopupManager.instance.IsOpened(PopupType.DailyMissionPopup));

            // A best level equal to Common.AttendOpenStage is enough to open the list.
            game.Dungeon.mDungeonData.sDungeonBestLevel.Value = Common.AttendOpenStage;
            game.GM.ClickDailyMission();
            DailyMissionPopup missions = Popup<DailyMissionPopup>(PopupType.DailyMissionPopup);
            // Row 1: today's attendance, counted when the game started.
            DailyMissionCell attend = missions.vCellList[1];
            Assert.Equal(DailyMissionType.Attend, game.DM.vDailyMissionInfoList[1].eMissionType);
            long gold = game.DM.sGold.Value;
            attend.ClickGetButton();
            Assert.Equal(gold + 10000, game.DM.sGold.Value);
            Assert.True(game.DM.vDailyMissionInfoList[1].bGetFlag);
            // Claiming the attendance row also adds one to row 15's count.
            Assert.Equal(1, game.DM.vDailyMissionInfoList[15].nCompleteCount);
            attend.ClickGetButton();
            Assert.Equal(gold + 10000, game.DM.sGold.Value);

            // Row 2 counts kills.
            int kills = game.DM.vDailyMissionInfoList[2].nCompleteCount;
            // The count is read before running, so only kills made after this point satisfy the
            // wait.
            Assert.True(game.RunUntil(() => game.DM.vDailyMissionInfoList[2].nCompleteCount > kills, 60f), "kills were not counted");
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void JuniorAttendanceGivesOneRewardADay()
    {
        using (Game game = new Game())
        {
            game.Dungeon.mDungeonData.sDungeonBestLevel.Value = Common.AttendOpenStage;
            game.GM.ClickJuniorAttend();
            JuniorAttendPopup attend = Popup<JuniorAttendPopup>(PopupType.JuniorAttendPopup);
            long gold = game.DM.sGold.Value;
            long cash = game.DM.sCash.Value;

            attend.ClickGet1();
            Assert.Equal(gold + Common.Junior1RewardValue, game.DM.sGold.Value);
            // mJuniorRewardGetCount is the number of days claimed. Day 1 pays gold, day 2 pays
            // cash.
            Assert.Equal(1, game.DM.mJuniorRewardGetCount);
            // The second day's reward waits for tomorrow; the first is not paid again.
            attend.ClickGet1();
            attend.ClickGet2();
            Assert.Equal(gold + Common.Junior1RewardValue, game.DM.sGold.Value);
            Assert.Equal(cash, game.DM.sCash.Value);
            Assert.Equal(1, game.DM.mJuniorRewardGetCount);

            // A day later.
            game.DM.mJuniorRewardLastGotDate = HDTime.Time.AddDays(-1);
            attend.ClickGet2();
            Assert.Equal(cash + Common.Junior2RewardValue, game.DM.sCash.Value);
            Assert.Equal(2, game.DM.mJuniorRewardGetCount);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void MonthAttendanceTileIsTakenOnceAndTheNextOpensTomorrow()
    {
        using (Game game = new Game())
        {
            game.GM.ClickAttend7();
            EventPopup page = Popup<EventPopup>(PopupType.EventPopup);
            DayObject today = page.vDayObjects[0];
            Assert.True(today.GetButton.activeSelf);
            Assert.False(page.vDayObjects[1].GetButton.activeSelf);

            long gold = game.DM.sGold.Value;
            today.ClickGetButton();
            // Day 1 of the sheet: 10000 gold.
            Assert.Equal(gold + 10000, game.DM.sGold.Value);
            Assert.Equal(1, game.DM.mAttend28RewardGetCount);
            Assert.False(today.GetButton.activeSelf);
            Assert.True(today.GotButton.activeSelf);
            // Tiles change state only when Setting runs. Right after a claim, the next tile must
            // still be shut on the same day.
            page.Setting();
            Assert.False(page.vDayObjects[1].GetButton.activeSelf);

            // Tomorrow the second tile opens.
            game.DM.mAttend28RewardLastGotDate = HDTime.Time;
            page.Setting();
            Assert.True(page.vDayObjects[1].GetButton.activeSelf);

            // The day after day 5, day 6 is claimed.
            game.DM.mAttend28RewardGetCount = 5;
            page.Setting();
            Assert.Equal(28, page.vDayObjects.Length);
            page.vDayObjects[5].ClickGetButton();
            Assert.Equal(6, game.DM.mAttend28RewardGetCount);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void TimeAwayTurnsIntoGoldUpToTheCap()
    {
        using (Game game = new Game())
        {
            game.DM.mSpecialTicket.Value = 0;
            // Pausing and resuming the loop stands for leaving and returning to the app. The away
            // time and the timer are set in between, so the resume sees 61 minutes away.
            UnityEngine.EngineLoop.Pause(true);
            game.DM.mBackgroundModeTime = HDTime.Time.AddMinutes(-61);
            game.DM.SpecialTicketTime = 20f;
            UnityEngine.EngineLoop.Pause(false);
            Assert.True(game.RunUntil(() => PopupManager.instance.IsOpened(PopupType.OfflineRewardPopup), 30f), "no offline reward was offered");
            // The special dungeon tickets recharged meanwhile: one each full half hour, and one
            // more as the minute left over outlasts the running timer, which then starts a new
            // half hour less the rest of that minute.
            Assert.Equal(3, game.DM.mSpecialTicket.Value);
            // 61 minutes is 3660 s. Two half hours use 3600 s; the remaining 60 s outlast the 20 s
            // timer for the third ticket, leaving 1800 − 40 = 1760 s. The range allows for time
            // run since.
            Assert.InRange(game.DM.SpecialTicketTime, 1700f, 1770f);

            long gold = game.DM.sGold.Value;
            Popup<OfflineRewardPopup>(PopupType.OfflineRewardPopup).ClickOkay();
            // Two gold a second away (the server's clock counts whole seconds).
            Assert.InRange(game.DM.sGold.Value - gold, 7310, 7330);
            float timer = game.DM.SpecialTicketTime;
            // The two seconds give the popup time to close.
            game.Run(2f);
            Assert.False(PopupManager.instance.IsOpened(PopupType.OfflineRewardPopup));
            // The game loop runs again after the resume: the recharge timer counts down.
            Assert.True(game.DM.SpecialTicketTime < timer);

            // Five minutes away is not worth a reward; two days away pay the maximum.
            UnityEngine.EngineLoop.Pause(true);
            game.DM.mBackgroundModeTime = HDTime.Time.AddMinutes(-5);
            UnityEngine.EngineLoop.Pause(false);
            Assert.False(game.RunUntil(() => PopupManager.instance.IsOpened(PopupType.OfflineRewardPopup), 10f));
            UnityEngine.EngineLoop.Pause(true);
            game.DM.mBackgroundModeTime = HDTime.Time.AddDays(-2);
            UnityEngine.EngineLoop.Pause(false);
            Assert.True(game.RunUntil(() => PopupManager.instance.IsOpened(PopupType.OfflineRewardPopup), 30f));
            gold = game.DM.sGold.Value;
            Popup<OfflineRewardPopup>(PopupType.OfflineRewardPopup).ClickOkay();
            // Two days away would earn more than the cap, so exactly Common.OfflineGoldMaxReward
            // is paid.
            Assert.Equal(gold + Common.OfflineGoldMaxReward, game.DM.sGold.Value);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void DailyMagicStoneAndHammerPacksPayOnceADay()
    {
        using (Game game = new Game())
        {
            game.DM.sMagicStoneDaily30.Value = 3;
            // A last date one day back makes today's pack due. Each claim lowers the days left by
            // one: 3 becomes 2.
            game.DM.mLastDateMagicStoneDaily30 = HDTime.Time.AddDays(-1);
            long cash = game.DM.sCash.Value;
            game.GM.ClickDailyGet();
            Assert.Equal(cash + 30, game.DM.sCash.Value);
            Assert.Equal(2, game.DM.sMagicStoneDaily30.Value);

            // The first claim's popups are closed, so only the date check can stop the second
            // claim.
            PopupManager.instance.CloseAllPopup();
            game.GM.ClickDailyGet();
            Assert.Equal(cash + 30, game.DM.sCash.Value);
            Assert.Equal(2, game.DM.sMagicStoneDaily30.Value);

            // The daily hammer pack the same way.
            game.DM.sDailyHammer4.Value = 2;
            game.DM.mLastDatesDailyHammer4 = HDTime.Time.AddDays(-1);
            int hammers = game.DM.sReinforceHammer4.Value;
            PopupManager.instance.CloseAllPopup();
            game.GM.ClickDailyHammerGet();
            PopupManager.instance.CloseAllPopup();
            game.GM.ClickDailyHammerGet();
            // Two taps after a one-day-old date pay one hammer, and the days left go from 2 to 1.
            Assert.Equal(hammers + 1, game.DM.sReinforceHammer4.Value);
            Assert.Equal(1, game.DM.sDailyHammer4.Value);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void SevenDayAttendancePaysOneDayAtATime()
    {
        using (Game game = new Game())
        {
            // Nothing in the game opens this page; it is opened as the other attendance pages are.
            NormalAttendPopup attend = PopupManager.instance.CreatePopup<NormalAttendPopup>(PopupType.NormalAttendPopup);
            attend.Setting();
            int tickets = game.DM.mSpecialTicket.Value;
            attend.vCellList[0].ClickGetButton();
            // Day 1 pays Common.AttendRewardValue[0] special tickets.
            Assert.Equal(tickets + Common.AttendRewardValue[0], game.DM.mSpecialTicket.Value);
            Assert.Equal(1, game.DM.mAttend7RewardGetCount);

            // Day 2 waits for tomorrow; day 1 is not paid twice.
            attend.vCellList[0].ClickGetButton();
            attend.vCellList[1].ClickGetButton();
            Assert.Equal(tickets + Common.AttendRewardValue[0], game.DM.mSpecialTicket.Value);
            Assert.Equal(1, game.DM.mAttend7RewardGetCount);

            game.DM.mAttend7RewardLastGotDate = HDTime.Time.AddDays(-1);
            attend.vCellList[1].ClickGetButton();
            Assert.Equal(2, game.DM.mAttend7RewardGetCount);
            Assert.Equal("", game.Thrown());
        }
    }
}
