using System;
using System.Linq;
using DormeBex;
using HDDefine;
using HDSocial;
using UnityEngine;
using Xunit;

/// <summary>
/// Round trips of the local save through restarts, and the cloud save and load against the test
/// server.
/// </summary>
public class SaveTests
{
    [Fact]
    public void SavedStateIsReadBackAfterRestart()
    {
        using (Game game = new Game())
        {
            // Clearing a floor first means the floor checked after the restart is one that was
            // reached in play.
            Assert.True(game.RunUntil(() => game.Dungeon.mDungeonData.sDungeonLevel.Value >= 2, 120f), "no floor was cleared");
            game.DM.sGold.Value = 123456;
            UniversalObject weapon = game.DM.vItemList[0];
            weapon.stat.mLock = true;
            weapon.stat.sReinforcement.Value = 3;
            int floor = game.Dungeon.mDungeonData.sDungeonLevel.Value;
            // The snapshot is taken after the lock and reinforcement are set, so both must survive
            // the restart.
            string items = Items(game);

            game.Restart();

            Assert.Equal(123456, game.DM.sGold.Value);
            Assert.Equal(floor, game.Dungeon.mDungeonData.sDungeonLevel.Value);
            Assert.Equal(items, Items(game));
            // The first equipped slot must still name the same weapon by its universal index.
            Assert.Equal(weapon.UniversalIndex, game.Dungeon.mDungeonData.mUseEquipIndex[0]);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void DamagedSaveFallsBackToTheBackup()
    {
        using (Game game = new Game())
        {
            game.DM.sGold.Value = 5000;
            // The first save of the next run keeps this one as the backup.
            game.Restart();
            Assert.Equal(5000, game.DM.sGold.Value);
            game.DM.sGold.Value = 9000;
            game.DM.SaveDataFile();

            // The loop is paused before the stored save is altered, so Start reads the altered
            // bytes.
            EngineLoop.Pause(true);
            byte[] save = Convert.FromBase64String(PlayerPrefs.GetString("SaveData"));
            // XOR with a nonzero mask changes one byte in the middle of the save. The load must
            // then fall back to the backup holding 5000, not 9000.
            save[save.Length / 2] ^= 0x5a;
            PlayerPrefs.SetString("SaveData", Convert.ToBase64String(save));
            game.Start();

            Assert.Equal(5000, game.DM.sGold.Value);
            Assert.True(game.DM.vItemList.Count > 0);
        }
    }

    [Fact]
    public void CloudSaveIsKeptByTheServerAndLoadedBackOnRestart()
    {
        // Signed out before the start: the title's sign-in signs the player in.
        SocialManager.instance.m_bLoginFlag = false;
        using (Game game = new Game())
        {
            game.DM.sGold.Value = 777;
            game.DM.SaveDataFile();
            game.GM.ClickPreference();
            PreferencePopup popup = PopupManager.instance.GetPopup<PreferencePopup>(PopupType.PreferencePopup);
            popup.ClickSaveData();
            Assert.True(game.RunUntil(() => Toast("CloudSaveSuccessText"), 5f), "the cloud save was not confirmed");
            // The server's copy must match the local save byte for byte once the base64 is
            // decoded.
            Assert.Equal(Convert.FromBase64String(PlayerPrefs.GetString("SaveData")), game.Server.GetCloudSave(game.DM.UniqueID));
            Assert.False(game.DM.mTouchBlockFlag);

            // Local gold is lowered and saved, so 777 after the restart can only come from the
            // cloud.
            game.DM.sGold.Value = 1;
            game.DM.SaveDataFile();
            popup.ClickLoadData();
            Assert.True(game.RunUntil(() => PopupManager.instance.IsOpened(PopupType.SelectPopup), 5f), "the cloud load asked for no restart");
            PopupManager.instance.GetPopup<SelectPopup>(PopupType.SelectPopup).ClickYesButton();
            // Accepting the cloud load requests a quit instead of applying the save in the running
            // game.
            Assert.True(EngineLoop.QuitRequested);

            game.Restart();
            Assert.Equal(777, game.DM.sGold.Value);
        }
    }

    [Fact]
    public void CloudButtonsAskForSignInAndAMissingCloudSaveChangesNothing()
    {
        using (Game game = new Game())
        {
            // A player signed out: the first tap signs in and sends nothing, the next one acts.
            SocialManager.instance.m_bLoginFlag = false;
            game.GM.ClickPreference();
            PreferencePopup popup = PopupManager.instance.GetPopup<PreferencePopup>(PopupType.PreferencePopup);
            popup.ClickSaveData();
            game.Run(1f);
            Assert.True(Toast("LoginPleaseText"));
            Assert.Empty(game.Server.ReceivedAt("/cloud/save"));

            string save = PlayerPrefs.GetString("SaveData");
            popup.ClickLoadData();
            Assert.True(game.RunUntil(() => Toast("CloudLoadFailText"), 5f), "a missing cloud save was not refused");
            // A refused load leaves the stored save string untouched.
            Assert.Equal(save, PlayerPrefs.GetString("SaveData"));
            Assert.False(PopupManager.instance.IsOpened(PopupType.SelectPopup));
            Assert.False(game.DM.mTouchBlockFlag);
            Assert.False(game.DM.NotSaveFlag);
        }
    }

    static string Items(Game game)
    {
        // Six fields per item are joined by '/' and the items by ';', so a change in item order or
        // in any field fails the comparison.
        return string.Join(";", game.DM.vItemList.Select(i => i.ItemInfoIndex + "/" + i.UniversalIndex + "/" + i.stat.sReinforcement.Value + "/" + i.stat.mLock + "/" + i.stat.sGrade.Value + "/" + i.stat.sMaxAtt.Value));
    }

    static bool Toast(string text)
    {
        // Only toasts whose objects are active count.
        return PopupManager.instance.ToastPopups.Storage.Any(t => t.gameObject.activeSelf && t.TextLabel.text == text);
    }
}
