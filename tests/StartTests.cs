using System.Linq;
using DormeBex;
using HDDefine;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void LogoTitleAndGameSceneLoadInTurn()
    {
        using (Game game = new Game())
        {
            // The Game constructor has already passed the logo and the title.
            Assert.Equal("Scene", SceneManager.GetActiveScene().name);
            Assert.Equal(HDDefine.SceneType.Game, game.DM.mSceneState);
            Assert.True(game.DM.mWeaponData.GetCount() > 0);
            // GameMain.Initialize reports its catch to customer support; a clean start sends none.
            Assert.DoesNotContain(game.Server.Received, r => r.Body.Contains("ERROR Check"));
            Assert.NotEmpty(game.Server.ReceivedAt("/prod/sign/sign"));
            // The title is tapped once its sign-in has shown the button: the server's switches
            // reach the game scene.
            Assert.Single(game.Server.ReceivedAt("/sign"));
            Assert.True(game.GM.JuniorAttendObject.activeSelf && game.GM.Attend7Object.activeSelf);
            Assert.True(game.GM.DailyMissionObject.activeSelf && game.GM.AutoSellObject.activeSelf);
            Assert.Equal("", game.Thrown());

            // A sign-in the server answers with -1 shows the network error popup; its button signs
            // in again and the title lets the player through.
            game.Server.SignInResult = -1;
            game.DM.SaveDataFile();
            EngineLoop.Pause(true);
            EngineLoop.Reset();
            GameHost.Boot();
            // The title's second sign-in request must reach the server.
            Assert.True(game.RunUntil(() => game.Server.ReceivedAt("/sign").Count == 2, 30f));
            game.Run(1f);
            // Success is restored before the retry is tapped, so the retry gets through.
            game.Server.SignInResult = 0;
            PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).ClickYesButton();
            Assert.True(game.RunUntil(() => game.GM != null && game.GM.mInitFlag, 30f), "the title did not sign in again");
        }
    }

    [Fact]
    public void IdleBattleClimbsFloorsAndPaysGold()
    {
        using (Game game = new Game())
        {
            long gold = game.DM.sGold.Value;
            Assert.True(game.RunUntil(() => game.Dungeon.mDungeonData.sDungeonLevel.Value >= 3, 120f), "no floor was cleared");
            Assert.True(game.DM.sGold.Value > gold);
            Assert.True(game.DM.vAchievementList[HDDefine.AchievementType.MonsterKill].nNowCompleteCount >= 2);
            // While the dungeon climbs, the best floor follows the current one.
            Assert.Equal(game.Dungeon.mDungeonData.sDungeonLevel.Value, game.Dungeon.mDungeonData.sDungeonBestLevel.Value);
        }
    }

    [Fact]
    public void BossThatTimesOutOffersRetry()
    {
        using (Game game = new Game())
        {
            Assert.True(game.RunUntil(() => game.GM.PublicBossTimeSlider.gameObject.activeSelf, 180f), "no boss came");
            int floor = game.Dungeon.mDungeonData.sDungeonLevel.Value;
            Assert.True(game.RunUntil(() => game.GM.PublicBossReTryButtonObject.activeSelf, 60f), "the boss did not time out");
            // Twenty more seconds with the retry showing must not change the floor.
            game.Run(20f);
            Assert.Equal(floor, game.Dungeon.mDungeonData.sDungeonLevel.Value);

            // Retry tapped while a farm monster plays its death still brings the boss.
            game.Dungeon.mMonsterData.HP = 1;
            game.Dungeon.mMonsterData.Def = 0;
            Assert.True(game.RunUntil(() => game.Dungeon.mDungeonState == HDDefine.DungeonState.MonsterDeadCeremony, 10f), "no monster died");
            // Waiting 0.3 s places the retry tap inside the death ceremony.
            game.Run(0.3f);
            game.GM.ClickBossChallange();
            Assert.False(game.GM.PublicBossReTryButtonObject.activeSelf);
            Assert.True(game.RunUntil(() => game.Dungeon.mDungeonState == HDDefine.DungeonState.Playing, 3f));
            Assert.Equal(floor, game.Dungeon.mDungeonData.sDungeonLevel.Value);
            Assert.True(game.GM.PublicBossTimeSlider.gameObject.activeSelf);
        }
    }
}
