using System.Linq;
using DormeBex;
using HDDefine;
using HDSound;
using UnityEngine;
using Xunit;

public class PreferenceTests
{
    [Fact]
    public void MusicSoundAndLanguageChoicesPersistAcrossRestart()
    {
        using (Game game = new Game())
        {
            Assert.True(SoundManager.instance.mBGMPlaying);
            HDLabel keyed = new GameObject("KeyedLabel").AddComponent<HDLabel>();
            keyed.TextKeyValue = "Common_Got";
            // The label is created after start and keyed by text key. One short run lets it take
            // its text.
            game.Run(0.1f);
            Assert.Equal("Got", keyed.text);

            game.GM.ClickPreference();
            PreferencePopup popup = PopupManager.instance.GetPopup<PreferencePopup>(PopupType.PreferencePopup);
            Assert.Equal("English", popup.LanguageLabel.text);
            popup.ClickBGM();
            popup.ClickSound();
            Assert.False(SoundManager.instance.mBGMPlaying);
            Assert.True(popup.BGMOffSpriteObject.activeSelf);
            Assert.True(popup.SoundOffSpriteObject.activeSelf);

            popup.ClickLanguage();
            PopupManager.instance.GetPopup<LanguagePopup>(PopupType.LanguagePopup).ClickChangeLangauge3();
            Assert.Equal(HDCountryCode.KR, game.DM.m_eCountryCode);
            // The keyed label follows the language change without running the loop.
            Assert.Equal("획득", keyed.text);

            // After the restart, every choice must come from saved data.
            game.Restart();

            Assert.False(game.DM.mBGMFlag);
            Assert.False(game.DM.mSoundFlag);
            Assert.False(SoundManager.instance.mBGMPlaying);
            int played = SoundManager.instance.mPlayedSounds.Count;
            // With sound off, SoundPlay records no played sound.
            SoundManager.instance.SoundPlay(eSound.Hit1);
            Assert.Equal(played, SoundManager.instance.mPlayedSounds.Count);
            Assert.Equal(HDCountryCode.KR, game.DM.m_eCountryCode);
            Assert.Equal("획득", HDTextLanguage.TextManager.instance.GetText("Common_Got"));

            game.GM.ClickPreference();
            popup = PopupManager.instance.GetPopup<PreferencePopup>(PopupType.PreferencePopup);
            Assert.Equal("한국어", popup.LanguageLabel.text);
            Assert.True(popup.BGMOffSpriteObject.activeSelf);
            popup.ClickBGM();
            Assert.True(SoundManager.instance.mBGMPlaying);
            Assert.Equal("", game.Thrown());
        }
    }

    [Fact]
    public void NotificationsOffCancelsRemindersSchedulesNoneAndPersists()
    {
        using (Game game = new Game())
        {
            // Going to the background schedules reminders while notifications are on.
            EngineLoop.Pause(true);
            Assert.NotEmpty(HDNative.Notifications);
            EngineLoop.Pause(false);
            game.Run(0.5f);

            game.GM.ClickPreference();
            PreferencePopup popup = PopupManager.instance.GetPopup<PreferencePopup>(PopupType.PreferencePopup);
            popup.ClickNoti();
            Assert.False(game.DM.mNotiFlag);
            // Turning notifications off cancels the pending reminders at once.
            Assert.Empty(HDNative.Notifications);
            Assert.True(popup.NotiOffSpriteObject.activeSelf);

            // With notifications off, going to the background schedules none.
            EngineLoop.Pause(true);
            Assert.Empty(HDNative.Notifications);

            EngineLoop.Pause(false);
            game.Restart();
            Assert.False(game.DM.mNotiFlag);
        }
    }

    [Fact]
    public void ReviewBannerEventAndExitPopupsOpenAndTheirButtonsAct()
    {
        using (Game game = new Game())
        {
            bool reviewed = false;
            ReviewPopup review = PopupManager.instance.CreatePopup<ReviewPopup>(PopupType.ReviewPopup);
            // The last argument is the Yes callback.
            review.Setting("Review", "Rate us", false, () => reviewed = true);
            review.ClickYesButton();
            Assert.True(reviewed);
            review.ClickNoButton();
            // The run gives the popup time to close.
            game.Run(1f);
            Assert.False(PopupManager.instance.IsOpened(PopupType.ReviewPopup));

            BannerPopup banner = PopupManager.instance.CreatePopup<BannerPopup>(PopupType.BannerPopup);
            banner.Setting();
            // Exactly one ad is shown at a time, before and after switching.
            Assert.Single(banner.GameADs, ad => ad.activeSelf);
            banner.ClickGameChange_Zombie();
            Assert.Single(banner.GameADs, ad => ad.activeSelf);
            Assert.True(banner.GameADs[(int)BannerType.Zombie].activeSelf);
            banner.ClickBannerButton();
            Assert.Contains(Application.OpenedUrls, url => url.Contains("zombie"));
            banner.ExitButton();
            game.Run(1f);
            Assert.False(PopupManager.instance.IsOpened(PopupType.BannerPopup));

            PopupManager.instance.CreatePopup<EventBannerPopup>(PopupType.EventBannerPopup).ClickBanner();
            game.Run(1f);
            Assert.False(PopupManager.instance.IsOpened(PopupType.EventBannerPopup));
            Assert.True(PopupManager.instance.IsOpened(PopupType.EventPopup));
            PopupManager.instance.GetPopup<EventPopup>(PopupType.EventPopup).ClickClose();
            game.Run(1f);
            Assert.False(PopupManager.instance.IsOpened(PopupType.EventPopup));

            game.GM.ClickAttend7();
            Assert.True(PopupManager.instance.IsOpened(PopupType.EventPopup));
            // The first Escape closes the top popup and does not open the exit popup.
            Input.SimulateKeyUp(KeyCode.Escape);
            game.Run(1f);
            Assert.False(PopupManager.instance.IsOpened(PopupType.EventPopup));
            Assert.False(PopupManager.instance.IsOpened(PopupType.ExitPopup));

            // With no popup open, Escape opens the exit popup.
            Input.SimulateKeyUp(KeyCode.Escape);
            game.Run(0.1f);
            ExitPopup exit = PopupManager.instance.GetPopup<ExitPopup>(PopupType.ExitPopup);
            Assert.NotNull(exit);
            exit.ClickCancel();
            game.Run(1f);
            Assert.False(PopupManager.instance.IsOpened(PopupType.ExitPopup));
            Assert.False(EngineLoop.QuitRequested);

            Input.SimulateKeyUp(KeyCode.Escape);
            game.Run(0.1f);
            // The gold is set just before exiting, so 4321 after Start shows the exit saved it.
            game.DM.sGold.Value = 4321;
            PopupManager.instance.GetPopup<ExitPopup>(PopupType.ExitPopup).ClickExit();
            Assert.True(EngineLoop.QuitRequested);
            // The game starts again inside the same Game, which reloads the saved data.
            game.Start();
            Assert.Equal(4321, game.DM.sGold.Value);
        }
    }
}
