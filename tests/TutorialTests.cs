using System;
using System.Linq;
using DormeBex;
using HDDefine;
using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial, the anti-macro check and abuse detection.
/// </summary>
public class TutorialTests
{
    static bool Until(Func<bool> condition, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds; t += 1f / 30f)
        {
            EngineLoop.Step();
            if (condition())
                return true;
        }
        return false;
    }

    /// <summary>
    /// A new game booted as the host does, stopped as soon as the game scene has initialised,
    /// before the host's autopilot would tap the tutorial's skip button.
    /// </summary>
    static Game NewGameInTutorial()
    {
        Game game = new Game(false);
        EngineLoop.Reset();
        GameHost.Boot();
        Assert.True(game.RunUntil(() => game.GM != null && game.GM.mInitFlag, 60f), "the game did not start");
        return game;
    }

    static T Popup<T>(PopupType type) where T : PopupBase
    {
        return PopupManager.instance.GetPopup<T>(type);
    }

    /// <summary>
    /// A dialogue step: the Next button, line after line, until the step moves on to next.
    /// </summary>
    static void Talk(int next)
    {
        for (int n = 0; n < 6 && DataManager.instance.mTutorialMainProgressIndex != next; n++)
        {
            Assert.True(Until(() => TutorialManager.instance.NextButtonObject.activeSelf, 5f), "no Next button at step " + DataManager.instance.mTutorialMainProgressIndex);
            TutorialManager.instance.ClickNextButton();
        }
        Assert.Equal(next, DataManager.instance.mTutorialMainProgressIndex);
    }

    /// <summary>
    /// A focus step: the highlighted control's handler, once the step has highlighted it.
    /// </summary>
    static void Tap(Action handler, int next)
    {
        TutorialManager tm = TutorialManager.instance;
        Assert.True(Until(() => tm.SelectBackground.activeSelf && !tm.TouchBlockObject.activeSelf, 5f), "nothing highlighted at step " + DataManager.instance.mTutorialMainProgressIndex);
        handler();
        Assert.Equal(next, DataManager.instance.mTutorialMainProgressIndex);
    }

    /// <summary>
    /// From a new game's first step to the crafted weapons (step 14).
    /// </summary>
    static void WalkToFirstWeapons(Game game)
    {
        TutorialManager tm = TutorialManager.instance;
        Assert.True(tm.mTutorialFlag);
        Assert.Equal(5, game.DM.mTutorialMainProgressIndex);
        Assert.True(Until(() => game.DM.mTutorialMainProgressIndex == 6, 3f));
        Talk(7);
        Tap(tm.endTutorial, 8);
        Tap(tm.endTutorial, 9);
        Talk(10);
        Tap(tm.endTutorial, 11);
        Talk(12);
        // The crafted first weapon: +2.
        Assert.True(Until(() => game.DM.mTutorialMainProgressIndex == 13, 3f));
        Assert.Equal(2, game.DM.vInventoryItemList.Single().stat.sReinforcement.Value);
        Talk(14);
        Assert.Equal(2, game.DM.vInventoryItemList.Count);
        Assert.Equal(Common.WeaponReinforceCost[0, 2], game.DM.sGold.Value);
    }

    [Fact]
    public void NewGameWalksTheTutorialFromFirstWeaponToCompletion()
    {
        using (Game game = NewGameInTutorial())
        {
            TutorialManager tm = TutorialManager.instance;
            WalkToFirstWeapons(game);

            // Reinforce the first weapon with the second: paid with exactly the gold given.
            Tap(game.GM.ClickInventoryTab, 15);
            Assert.Equal(2, game.DM.GetInventoryItem(game.GM.vInventoryCell[0].EquipmentObjects[0].mObjectIndex).stat.sReinforcement.Value);
            Tap(game.GM.vInventoryCell[0].EquipmentObjects[0].ClickItem, 16);
            InventoryItemPopup item = Popup<InventoryItemPopup>(PopupType.InventoryItemPopup);
            Tap(item.ClickReinforcement, 17);
            ReinforcePopup reinforce = Popup<ReinforcePopup>(PopupType.ReinforcePopup);
            Tap(() => reinforce.SelectItem(reinforce.vInventoryCell[0].EquipmentObjects[0].gameObject), 18);
            Tap(reinforce.ClickReinforce, 19);
            Talk(20);
            Assert.True(Until(() => PopupManager.instance.IsOpened(PopupType.SelectPopup), 5f), "no congratulation on the reinforce");
            UniversalObject weapon = game.DM.vInventoryItemList.Single();
            Assert.Equal(3, weapon.stat.sReinforcement.Value);
            Assert.Equal(0, game.DM.sGold.Value);
            Tap(Popup<SelectPopup>(PopupType.SelectPopup).ClickYesButton, 21);

            // Level it up to the cap with the stones and magic stones the dialogue hands out.
            Talk(22);
            Tap(item.ClickLevelUp, 23);
            LevelUpPopup levelUp = Popup<LevelUpPopup>(PopupType.LevelUpPopup);
            Tap(levelUp.ClickSPOkay, 24);
            Talk(25);
            Tap(levelUp.ClickMagicStoneOkay, 26);
            Tap(levelUp.ClickMagicStoneOkay, 27);
            Tap(levelUp.ClickSPOkay, 28);
            Assert.Equal(30, weapon.stat.sLevel.Value);
            Assert.Equal(0, game.DM.vAttributeStone[AttributeType.Fire].Value);
            Assert.Equal(0, game.DM.sCash.Value);
            Talk(29);
            Tap(Popup<SelectPopup>(PopupType.SelectPopup).ClickYesButton, 30);

            // Combine it with the max weapon step 29 gives, reroll the result's abilities once.
            Assert.Equal(2, game.DM.vInventoryItemList.Count);
            Tap(item.ClickMix, 31);
            CombinationPopup combine = Popup<CombinationPopup>(PopupType.CombinationPopup);
            Tap(() => combine.SelectItem(combine.vInventoryCell[0].EquipmentObjects[0].gameObject), 32);
            Talk(33);
            Tap(combine.ClickMix, 34);
            Assert.True(Until(() => PopupManager.instance.IsOpened(PopupType.CombinationResultPopup), 10f), "no combination result");
            UniversalObject combined = game.DM.vInventoryItemList.Single();
            Assert.Equal(2, combined.stat.sGrade.Value);
            CombinationResultPopup result = Popup<CombinationResultPopup>(PopupType.CombinationResultPopup);
            Tap(result.ClickAbilityReset, 35);
            Talk(36);
            Tap(Popup<AbilityChangePopup>(PopupType.AbilityChangePopup).ClickYesButton, 37);
            Assert.Equal(0, game.DM.sCash.Value);
            Tap(result.ClickClose, 38);

            // Equip the new weapon in the first dungeon's first slot; the closing story ends it.
            Tap(game.GM.vInventoryCell[0].EquipmentObjects[0].ClickItem, 39);
            Tap(Popup<InventoryItemPopup>(PopupType.InventoryItemPopup).ClickUse, 40);
            Tap(game.GM.ClickSelectUseInven1, 41);
            Talk(42);
            Assert.True(game.DM.mTutorialCompleteFlag);
            Assert.False(tm.mTutorialFlag);
            Assert.True(PopupManager.instance.IsOpened(PopupType.EventPopup));
            Assert.Equal(combined.UniversalIndex, game.Dungeon.mDungeonData.mUseEquipIndex[0]);
            Assert.True(Until(() => game.Dungeon.mDungeonData.sDungeonLevel.Value >= 2, 60f), "the new weapon does not fight");
            Assert.False(game.GM.TutorialSkipButton.activeSelf);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void RestartDuringTheReinforceStepsResumesThemWithTheirItemsRebuilt()
    {
        using (Game game = NewGameInTutorial())
        {
            WalkToFirstWeapons(game);
            Tap(game.GM.ClickInventoryTab, 15);
            Assert.Equal(2, game.DM.GetInventoryItem(game.GM.vInventoryCell[0].EquipmentObjects[0].mObjectIndex).stat.sReinforcement.Value);
            Tap(game.GM.vInventoryCell[0].EquipmentObjects[0].ClickItem, 16);
            Tap(Popup<InventoryItemPopup>(PopupType.InventoryItemPopup).ClickReinforcement, 17);
            ReinforcePopup reinforce = Popup<ReinforcePopup>(PopupType.ReinforcePopup);
            Tap(() => reinforce.SelectItem(reinforce.vInventoryCell[0].EquipmentObjects[0].gameObject), 18);

            game.DM.SaveDataFile();
            EngineLoop.Pause(true);
            EngineLoop.Reset();
            GameHost.Boot();
            Assert.True(game.RunUntil(() => game.GM != null && game.GM.mInitFlag, 60f), "the game did not start again");

            // Back at the inventory step with the two weapons rebuilt (no copies) and one reinforce's gold.
            Assert.Equal(14, game.DM.mTutorialMainProgressIndex);
            Assert.True(TutorialManager.instance.mTutorialFlag);
            Assert.Equal(2, game.DM.vInventoryItemList.Count);
            Assert.Single(game.DM.vInventoryItemList, i => i.stat.sReinforcement.Value == 2 && i.stat.sLevel.Value == 2);
            Assert.Equal(Common.WeaponReinforceCost[0, 2], game.DM.sGold.Value);

            // The reinforce steps can be played again to their end.
            Tap(game.GM.ClickInventoryTab, 15);
            Assert.Equal(2, game.DM.GetInventoryItem(game.GM.vInventoryCell[0].EquipmentObjects[0].mObjectIndex).stat.sReinforcement.Value);
            Tap(game.GM.vInventoryCell[0].EquipmentObjects[0].ClickItem, 16);
            Tap(Popup<InventoryItemPopup>(PopupType.InventoryItemPopup).ClickReinforcement, 17);
            reinforce = Popup<ReinforcePopup>(PopupType.ReinforcePopup);
            Tap(() => reinforce.SelectItem(reinforce.vInventoryCell[0].EquipmentObjects[0].gameObject), 18);
            Tap(reinforce.ClickReinforce, 19);
            Talk(20);
            Assert.True(Until(() => PopupManager.instance.IsOpened(PopupType.SelectPopup), 5f), "no congratulation on the reinforce");
            Assert.Equal(3, game.DM.vInventoryItemList.Single().stat.sReinforcement.Value);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void SkipButtonShowsAfter15SecondsAndEndsAllTutorialsWithAStarterWeapon()
    {
        using (Game game = NewGameInTutorial())
        {
            Assert.False(Until(() => game.GM.TutorialSkipButton.activeSelf, 14f));
            Assert.True(Until(() => game.GM.TutorialSkipButton.activeSelf, 2f));
            Assert.True(game.DM.mTutorialMainProgressIndex < 14);
            Assert.Empty(game.DM.vInventoryItemList);

            game.GM.ClickTutorialSkip();
            UniversalObject starter = game.DM.vInventoryItemList.Single();
            Assert.Equal(2, starter.stat.sReinforcement.Value);
            Assert.Equal(2, starter.stat.sLevel.Value);
            Assert.True(game.DM.mTutorialCompleteFlag && game.DM.mTutorialTownCompleteFlag && game.DM.mTutorialJobCompleteFlag);
            Assert.False(TutorialManager.instance.mTutorialFlag);
            Assert.False(game.GM.TutorialSkipButton.activeSelf);

            // Saved at once: a restart does not go back into the tutorial.
            game.Restart();
            Assert.True(game.DM.mTutorialCompleteFlag);
            Assert.Equal(80, game.DM.mTutorialMainProgressIndex);
            Assert.False(TutorialManager.instance.mTutorialFlag);
            Assert.Single(game.DM.vItemList);
        }
    }

    [Fact]
    public void MacroCheckOnEveryFourthRebirthHoldsTheGameUntilTheShownCodeIsEntered()
    {
        using (Game game = new Game())
        {
            game.DM.vDungeonDataList[DungeonType.NormalDungeon1].sDungeonLevel.Value = Common.RebirthStageMinValue + 1;
            game.DM.sMacroCheckCount.Value = Common.RebirthMacroRewardCount;
            game.GM.ClickRebirthMainHouse();
            Popup<RebirthHousePopup>(PopupType.RebirthHousePopup).ClickRebirth();

            UnMacroPopup check = Popup<UnMacroPopup>(PopupType.UnMacroPopup);
            Assert.NotNull(check);
            Assert.Equal(0, game.DM.sMacroCheckCount.Value);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(PopupManager.instance.mBlockFlag);
            Assert.False(game.DM.mRebirthingFlag);
            string code = check.QuestionLabel.text;
            Assert.Matches("^[1-8]{4}$", code);
            Action<string> enter = digits =>
            {
                foreach (char digit in digits)
                    check.ClickNumberButton(check.NumberButtonLabels.Single(l => l.text == digit.ToString()));
            };

            // A wrong code keeps the game held and the rebirth waiting; the entry starts again.
            string wrong = new string(code.Select(c => c == '1' ? '2' : '1').ToArray());
            long gold = game.DM.sGold.Value;
            enter(wrong);
            Assert.Equal("0000", check.AnswerTextLabel.text);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(PopupManager.instance.mBlockFlag);
            Assert.False(game.DM.mRebirthingFlag);
            Assert.Equal(gold, game.DM.sGold.Value);

            // The right code lets the game run again, starts the rebirth and pays the code in gold.
            enter(code);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(PopupManager.instance.mBlockFlag);
            Assert.True(game.DM.mRebirthingFlag);
            Assert.Equal(gold + int.Parse(code), game.DM.sGold.Value);
        }
    }

    [Fact]
    public void ServerCountsAStaleActionCountAsAbuseAndAConfirmedActionClearsTheFlag()
    {
        using (Game game = new Game())
        {
            // Grade 5 reinforcements are confirmed by the server (GET profiles/action) first.
            Func<int> confirmations = () => game.Server.ReceivedAt("/profiles/action").Count(r => r.Method == "GET");
            Func<long> reinforceOnce = () =>
            {
                game.DM.sGold.Value = 10000000;
                int baseIndex = game.DM.BuyItemSelect(50);
                game.DM.BuyItemSelect(50);
                ReinforcePopup reinforce = PopupManager.instance.CreatePopup<ReinforcePopup>(PopupType.ReinforcePopup);
                reinforce.Setting(baseIndex, true);
                reinforce.SelectItem(reinforce.vInventoryCell[0].EquipmentObjects[0].gameObject);
                long before = game.DM.sGold.Value;
                int requests = confirmations();
                reinforce.ClickReinforce();
                Assert.True(Until(() => confirmations() > requests && !game.DM.mTouchBlockFlag, 5f), "the server was not asked");
                // Read at once: the idle battle pays gold in the frames after.
                long paid = before - game.DM.sGold.Value;
                game.Run(2f);
                reinforce.ClosePopup();
                return paid;
            };

            // A normal restart after a save keeps the count in step: no abuse.
            game.Restart();
            Assert.Equal(0, game.DM.sAbusingCount.Value);
            string prefs = System.IO.Path.Combine(game.PrefsDir, "playerprefs.json");
            game.DM.SaveDataFile();
            PlayerPrefs.Save();
            byte[] olderSave = System.IO.File.ReadAllBytes(prefs);

            game.DM.IsAbusingUser = true;
            Assert.True(reinforceOnce() > 0);
            Assert.False(game.DM.IsAbusingUser);
            int serverCount = game.Server.GetActionCount(game.DM.UniqueID);

            // The older save put back: the sign-in counts the abuse, tells the webhook, takes the
            // server's count and still lets the player in.
            game.DM.SaveDataFile();
            EngineLoop.Reset();
            System.IO.File.WriteAllBytes(prefs, olderSave);
            game.Start();
            Assert.Equal(1, game.DM.sAbusingCount.Value);
            Assert.Equal(serverCount, game.DM.sActionCount.Value);
            Assert.Contains(game.Server.Received, r => r.Body.Contains("AbusingCount"));

            // The next confirmed action on that save is accepted.
            Assert.True(reinforceOnce() > 0);
            Assert.Equal(1, game.DM.sAbusingCount.Value);

            // A count behind the server's at the action itself: refused, counted, the server's count kept.
            serverCount = game.DM.sActionCount.Value;
            game.DM.sActionCount.Value = serverCount - 1;
            Assert.Equal(0, reinforceOnce());
            Assert.Equal(2, game.DM.sAbusingCount.Value);
            Assert.Equal(serverCount, game.DM.sActionCount.Value);
            Assert.True(PopupManager.instance.IsOpened(PopupType.SelectPopup));
        }
    }
}
