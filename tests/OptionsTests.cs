/*
 * Checks the options screen (mute, vibrate, home, mail and links, achievements), localisation and
 * audio playback, saving on each change, and the in-round wind label, back keys, screenshot and
 * stadium switching. Most tests start from ServicesTests.Saved. Saved state is checked either by
 * reopening the same folder with new Play(folder) or by Play.Restart, and by reading
 * PlayerPrefs.json directly. Game and Audio return the current Play's singletons, so they must be
 * read again after each new Play.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class OptionsTests
    {
        static GameManager Game { get { return Singleton<GameManager>.Instance; } }
        static AudioManager Audio { get { return Singleton<AudioManager>.Instance; } }

        [Fact]
        public void OptionsMuteAndVibrateAreSavedAndHomeLeavesTheRound()
        {
            var play = ServicesTests.Saved();
            // The audio button mutes both music and effects, the vibrate button turns vibration
            // on, and both are saved before Dismiss.
            play.Run("press Options OptionsScreen.Enable", "press OptionsScreen.PressAudioButton", "press OptionsScreen.PressVibrate", "press OptionsScreen.Dismiss");
            Assert.True(Audio.MusicMuted && Audio.SFXMuted && Audio.VibrateOn);
            // The first Escape leaves the round and the second one quits the game.
            play.Run("press AdManager.Skip", "key Escape", "wait 1", "key Escape");
            Assert.Contains("Exception: System.NullReferenceException", play.Log);
            Assert.True(Engine.QuitRequested);

            // The new Play opens the same save folder, so the mute and vibrate settings must come
            // back from disk.
            play = new Play(play.Folder);
            play.Run("wait 3");
            Assert.True(Audio.MusicMuted && Audio.SFXMuted && Audio.VibrateOn);
            // Every AudioSource on the manager is muted once loading ends, not just the flags.
            Assert.All(Audio.GetComponents<AudioSource>(), s => Assert.True(s.mute));
            play.Run("press Options OptionsScreen.Enable");
            // The option icons follow the loaded settings: the sound-off icon is shown and vibrate
            // is on.
            Assert.True(Play.Active("soundOff") && !Play.Active("soundOn") && Play.Active("vibrateOn"));
            play.Run("press OptionsScreen.Dismiss", "press MainMenuManager.PlayGame", "wait 1");
            // Hit is called directly in the round, and with vibration on it writes a vibrate entry
            // to the log.
            Game.Hit();
            Assert.Contains("Handheld.Vibrate", play.Log);
            play.Run("press Options OptionsScreen.Enable", "press OptionsScreen.PressHome", "wait 1");
            Assert.Equal(GameState.Menus, Game.State);
            Assert.True(Game.mainMenuManager._isActive);
            Assert.False(Play.Active("Options") || Play.Active("/UI Root/InGame") || Play.Active("GameOver") || Play.Get<StarShopUI>().isStarShopOpen);
        }

        [Fact]
        public void OptionsLinksMailAndAchievements()
        {
            // The Disconnected flag is set before start, so the achievements button first shows
            // the sign-in message.
            var play = ServicesTests.Saved(() => PlayerPrefs.SetInt("Disconnected", 1));
            // Opening the page tries the app link first and then the web address, and both show in
            // the log after the 1.1 s wait.
            play.Run("press Options OptionsScreen.Enable", "press OptionsScreen.Email", "press GameManager.OpenFacebookFromUI", "wait 1.1");
            Assert.Contains("Mail to feedback@studio.example: ", play.Log);
            Assert.Contains("OpenURL: fb://profile/YOUR_FACEBOOK_PAGE_ID", play.Log);
            Assert.Contains("OpenURL: http://www.facebook.com/examplestudio", play.Log);
            play.Run("press GameManager.OpenTwitterFromUI");
            // With the engine paused, the wait passes without the web address being opened, so
            // only the app link is logged.
            Engine.Pause(true);
            play.Run("wait 1.1");
            Assert.Contains("OpenURL: twitter:///user?screen_name=examplestudio", play.Log);
            Assert.DoesNotContain("http://www.twitter.com", play.Log);

            play.Run("press GameManager.ViewAchievements");
            Assert.Contains("messageLabel: You need to be signed into Play Games Services to access Achievements", play.Screen());
            // Once the message box is dismissed, a second press reaches the game services and logs
            // the achievements request.
            play.Run("press MessageBoxController.PressCentreButton", "press GameManager.ViewAchievements");
            Assert.Contains("Game services: achievements", play.Log);
        }

        [Fact]
        public void LabelsShowTheirTextsAndAudioPlaysAsAsked()
        {
            var play = new Play(beforeStart: () => PlayerPrefs.SetString("GameManager.Settings", "{\"TutorialStage\":10}"));
            play.Run("wait 1");
            // The title is read through LocManager, so the check does not depend on the language.
            // A missing key returns "Not Localised".
            string title = Game.LocManager.GetString("Notification_Title");
            Assert.Contains("/UI Root/MainMenu/MainMenuPanel/Panel/Title: " + title, play.Screen());
            Assert.Contains("/UINew/MainMenu/Container/Title: " + title, play.Screen());
            Assert.Equal("Not Localised", Game.LocManager.GetString("NoSuchKey"));

            // The second AudioSource plays the menu music on a loop.
            var music = Audio.GetComponents<AudioSource>()[1];
            Assert.True(music.isPlaying && music.loop);
            Assert.Equal("main_menu_soundtrack", music.clip.name);
            // Each looping effect gets its own AudioSource, added at the end of the list.
            Audio.Play("rain", AudioType.SFX_Looping);
            var rain = Audio.GetComponents<AudioSource>().Last();
            Assert.True(rain.isPlaying && rain.loop && !rain.mute);
            // With false, only the effects are muted: the rain source goes silent while the music
            // keeps playing.
            Audio.ToggleMute(false);
            Assert.True(rain.mute && !music.mute);
            Audio.Play("Yay1");
            // One-shot effects use the first AudioSource, which is muted too.
            Assert.True(Audio.GetComponent<AudioSource>().isPlaying && Audio.GetComponent<AudioSource>().mute);
            Audio.Stop("rain");
            play.Run("wait 0.1");
            // After Stop and a short wait, the rain source is removed from the manager.
            Assert.DoesNotContain(rain, Audio.GetComponents<AudioSource>());
        }

        [Fact]
        public void ProgressIsWrittenOnEachChangeAndSurvivesARestart()
        {
            var play = ServicesTests.Saved();
            Singleton<ScoreManager>.Instance.AddStarsFromShop(5000);
            // BuyCard with no id succeeds because 5000 stars are available.
            Assert.True(Singleton<InventoryManager>.Instance.BuyCard());
            play.Run("press MainMenuManager.PlayGame", "wait 1");
            Game.Hit();
            Game.Hit();
            Singleton<AdManager>.Instance.Prompt(r => { });
            Singleton<AdManager>.Instance.Watch();
            // The file is read with no restart, so each change must already have been written.
            string saved = File.ReadAllText(Path.Combine(play.Folder, "PlayerPrefs.json"));
            int stars = Singleton<ScoreManager>.Instance.Stars, cards = Singleton<InventoryManager>.Instance.GetSettings().Inventory.Count;
            // The settings are JSON strings nested inside JSON, so their inner quotes appear as \"
            // in the file.
            Assert.Contains("_stars\\\":" + stars, saved);
            Assert.Contains("PlayerLevel\\\":2", saved);
            Assert.Contains("Ad|", saved);

            // Restart keeps the save, so stars, cards, level, tutorial stage and ad count must all
            // come back as they were.
            play = play.Restart();
            play.Run("wait 3");
            Assert.Equal(stars, Singleton<ScoreManager>.Instance.Stars);
            Assert.Equal(cards, Singleton<InventoryManager>.Instance.GetSettings().Inventory.Count);
            Assert.Equal(2, Game.PlayerLevel);
            Assert.Equal(TutorialEnum.TutorialComplete, Game.TutorialStage);
            Assert.Equal(1, Singleton<AdManager>.Instance.AdCount);
        }

        [Fact]
        public void WindLabelBackKeysScreenshotAndStadiumSwitch()
        {
            var play = ServicesTests.Saved();
            play.Run("key Escape", "wait 1", "press MainMenuManager.PlayGame", "wait 2");
            // The label shows |Wind.x| × 10 with no decimals. For example, Wind.x −1.26 is shown
            // as 13.
            Assert.Contains("/UI Root/InGame/Wind/windLabel: " + (Mathf.Abs(Game.Wind.x) * 10).ToString("0"), play.Screen());
            // The left arrow is flipped exactly when the wind blows toward positive x.
            Assert.Equal(Game.Wind.x > 0, play.Screen().Contains("/UI Root/InGame/Wind/windArrow/leftArrow: sprite arrow_left, flipped Horizontally"));
            // Equipping a player whose gameplay is "formula" turns the wind label into a sum. The
            // random seed set next fixes the wind and the sum for the next round.
            Singleton<InventoryManager>.Instance.PlayerCard = Game.GetComponent<CardLogic>().Cards.First(c => c._gameplay == "formula");
            play.Run("key Escape", "wait 1");
            UnityEngine.Random.InitState(3);
            play.Run("press MainMenuManager.PlayGame", "wait 2");
            float wind = Mathf.Abs(Game.Wind.x) * 10;
            string label = Commands.Find("/UI Root/InGame/Wind/windLabel").GetComponent<UILabel>().text;
            int[] n = Regex.Matches(label, @"\d+").Select(m => int.Parse(m.Value)).ToArray();
            // The numbers in the label are read in order. A label with "/" gives n0 / n1 × n2 in
            // integer arithmetic, and one with ") + (" gives n0 × 4. With "+" the result is n0 +
            // n1, and otherwise n0 − n1.
            float shown = label.Contains("/") ? n[0] / n[1] * n[2] : label.Contains(") + (") ? n[0] * 4 : label.Contains("+") ? n[0] + n[1] : n[0] - n[1];
            // The sum may differ from the real wind by up to 5 below or 4 above.
            Assert.InRange(shown, wind - 5, wind + 4);
            // The second wind arrow's speed is Wind.x / 600.
            Assert.Equal(Game.Wind.x / 600f, Commands.Find("/UI Root/InGame/Wind/windArrow2").GetComponent<WindArrow>().speed);

            play.Run("key Escape", "wait 1");
            Assert.Equal(GameState.Menus, Game.State);
            // Escape closes the options screen instead of quitting, and S saves a screenshot.
            // SwitchStadium moves to the next stadium.
            play.Run("press Options OptionsScreen.Enable", "key Escape", "key S", "press GameManager.SwitchStadium");
            Assert.False(Play.Active("Options") || Engine.QuitRequested);
            Assert.Contains("Screenshot saved: screenshot_lol.png", play.Log);
            Assert.Equal("Rio(Clone)", Game.Crossbar.transform.root.name);
            // A second switch loads the default stadium again.
            play.Run("press GameManager.SwitchStadium");
            Assert.Equal("Stadium(Clone)", Game.Crossbar.transform.root.name);
            // Escape on the bare main menu quits the game.
            play.Run("key Escape");
            Assert.Contains("Application.Quit", play.Log);
        }
    }
}
