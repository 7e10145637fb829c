/*
 * Plays a fresh install through the tutorial by pressing menu buttons, kicking and waiting,
 * checking TutorialStage, GameState, wind and the tutorial panels on screen. Random is seeded so
 * that wind and kick outcomes repeat from run to run. The second test restarts at chosen points to
 * check what is saved. Quitting before the gift returns the tutorial to TutorialReady, while
 * quitting after clicking the gift, or pressing Home from options, marks it complete.
 */
using System;
using Xunit;

namespace Tests
{
    public class TutorialTests
    {
        /// <summary>
        /// Re-read on every access, so it always reflects whatever instance Singleton returns at
        /// that moment, including after a Restart.
        /// </summary>
        static GameManager Game { get { return Singleton<GameManager>.Instance; } }

        /// <summary>
        /// Six counted kicks reach the gift, traced in the first test: one to PerfectHit2, two to
        /// WindHit1, then three with wind to MenuSystem1.
        /// </summary>
        static void PlayToTheGift(Play play)
        {
            play.Run("press MainMenuManager.PlayGame", "wait 2");
            for (int i = 0; i < 6; i++) play.Kick();
            play.Run("wait 2");
        }

        [Fact]
        public void AFreshInstallPlaysTheTutorialThroughTheGiftToTheCardCollection()
        {
            UnityEngine.Random.InitState(1);
            var play = new Play();
            play.Run("wait 3");
            Assert.Contains("/UI Root/Tutorial/Welcome/Message", play.Screen());
            // While the welcome message shows, the main menu panel must be fully transparent.
            Assert.Equal(0f, Play.Get<MainMenuManager>().mainMenuMainPanel.alpha);

            play.Run("press MainMenuManager.PlayGame", "wait 2");
            Assert.Equal(TutorialEnum.PerfectHit1, Game.TutorialStage);
            Assert.DoesNotContain("/UI Root/Tutorial/Welcome", play.Screen());
            Assert.Contains("/UI Root/Tutorial/NoWind/Message", play.Screen());
            // The kick with argument 1.3f must leave the stage at PerfectHit1 and the game Idle.
            play.Kick(1.3f);
            Assert.Equal(TutorialEnum.PerfectHit1, Game.TutorialStage);
            Assert.Equal(GameState.Idle, Game.State);

            // The hit that reaches PerfectHit2 starts its tick once, filling half the tick a second.
            Assert.Equal(UnityEngine.Vector3.zero, Game.Wind);
            // With settle false, the test can poll for the stage change for up to 60 × 0.05 = 3 s.
            // The extra 0.5 s at half a tick per second fills about 0.25 of the tick, hence the
            // 0.2–0.3 range. Settle runs afterwards.
            play.Kick(settle: false);
            for (int i = 0; i < 60 && Game.TutorialStage == TutorialEnum.PerfectHit1; i++) play.Run("wait 0.05");
            play.Run("wait 0.5");
            Assert.Equal(TutorialEnum.PerfectHit2, Game.TutorialStage);
            Assert.InRange(Example.Commands.Find("/UI Root/Tutorial/NoWind/Tick0").GetComponent<TweenFillHelper>().GetTweenValue(), 0.2f, 0.3f);
            play.Settle();

            var ticks = new[] { "NoWind/Tick0", "NoWind/Tick1", "NoWind/Tick2" };
            // No wind may blow before each of these kicks, and each kick must advance exactly one
            // stage.
            foreach (TutorialEnum stage in new[] { TutorialEnum.PerfectHit3, TutorialEnum.WindHit1 })
            {
                Assert.Equal(UnityEngine.Vector3.zero, Game.Wind);
                play.Kick();
                Assert.Equal(stage, Game.TutorialStage);
            }
            // After the third perfect hit, all three ticks must be full.
            foreach (string tick in ticks)
                Assert.Equal(1f, Example.Commands.Find("/UI Root/Tutorial/" + tick).GetComponent<TweenFillHelper>().GetTweenValue());
            Assert.NotEqual(UnityEngine.Vector3.zero, Game.Wind);
            // The label shows |Wind.x| × 10 rounded to a whole number; for example, Wind.x = -0.34
            // shows "3".
            Assert.Contains("/UI Root/Tutorial/WithWind/TutorialWind/windLabel: " + (Math.Abs(Game.Wind.x) * 10).ToString("0"), play.Screen());
            for (int i = 0; i < 3; i++) play.Kick();
            play.Run("wait 2");
            Assert.Equal(TutorialEnum.MenuSystem1, Game.TutorialStage);
            // No coroutine on a Tick object may fail to start because its object is inactive.
            Assert.DoesNotContain("Coroutine couldn't be started because the the game object 'Tick", play.Log);
            Assert.Equal(GameState.Menus, Game.State);
            Assert.Contains("/UI Root/Tutorial/GiftBox/Message", play.Screen());
            Assert.DoesNotContain("Exception", play.Log);

            // Clicking the gift moves the stage to Waiting and clears every tutorial panel.
            // Picking the first card must grant chr03, and the dismissals that follow lead to
            // CardSelect.
            play.Run("press TutorialVisualController.ClickedGift", "wait 2");
            Assert.Equal(TutorialEnum.Waiting, Game.TutorialStage);
            Assert.DoesNotContain("/UI Root/Tutorial/", play.Screen());
            play.Run("press MainMenuManager.ClickGift", "wait 8", "press GiftShopUI.PickCard ShopCard0", "wait 3");
            Assert.True(Singleton<InventoryManager>.Instance.IsOwned("chr03"));
            play.Run("press GiftShopUI.DismissGiftShopOverlayMessaging", "press MessageBoxController.PressCentreButton", "press GiftShopUI.DismissGiftWindow", "wait 2");
            Assert.Equal(TutorialEnum.CardSelect, Game.TutorialStage);
            Assert.Contains("/UI Root/Tutorial/CardSelect/Message", play.Screen());

            // Opening the character card shop completes the tutorial and unlocks the
            // CompleteTutorial achievement.
            play.Run("press MainMenuManager.OpenCardShopCharacter", "wait 2");
            Assert.Equal(TutorialEnum.TutorialComplete, Game.TutorialStage);
            Assert.Contains("CompleteTutorial", UM_GameServiceManager.UnlockedAchievements);
            play.Run("press CardShopUI.DismissShopWindow", "wait 2");
            Assert.Contains("/UINew/MainMenu/Container/Title", play.Screen());
            Assert.DoesNotContain("/UI Root/Tutorial/", play.Screen());
            Assert.DoesNotContain("Exception", play.Log);

            // A restart must keep TutorialComplete and go straight to the title.
            play = play.Restart();
            play.Run("wait 3");
            Assert.Equal(TutorialEnum.TutorialComplete, Game.TutorialStage);
            Assert.Contains("/UINew/MainMenu/Container/Title", play.Screen());
        }

        [Fact]
        public void QuittingEarlyRestartsTheTutorialWhileQuittingAtTheGiftOrPressingHomeCompletesIt()
        {
            UnityEngine.Random.InitState(1);
            var play = new Play();
            play.Run("wait 3", "press MainMenuManager.PlayGame", "wait 2");
            // One kick reaches PerfectHit2. After a restart the stage is back at TutorialReady
            // with the welcome shown again, so progress made before the gift is not kept.
            play.Kick();
            Assert.Equal(TutorialEnum.PerfectHit2, Game.TutorialStage);
            play = play.Restart();
            play.Run("wait 3");
            Assert.Equal(TutorialEnum.TutorialReady, Game.TutorialStage);
            Assert.Contains("/UI Root/Tutorial/Welcome/Message", play.Screen());

            PlayToTheGift(play);
            play.Run("press TutorialVisualController.ClickedGift", "wait 1");
            Assert.Equal(TutorialEnum.Waiting, Game.TutorialStage);
            // A restart after the gift has been clicked counts the tutorial as complete.
            play = play.Restart();
            play.Run("wait 3");
            Assert.Equal(TutorialEnum.TutorialComplete, Game.TutorialStage);
            Assert.DoesNotContain("/UI Root/Tutorial/", play.Screen());

            // A new Play, unlike Restart, starts again from a fresh install, so the tutorial
            // begins anew.
            play = new Play();
            play.Run("wait 3", "press MainMenuManager.PlayGame", "wait 2");
            play.Kick();
            // Pressing Home from options partway through the tutorial completes it and returns to
            // the menus.
            play.Run("press Options OptionsScreen.Enable", "press OptionsScreen.PressHome", "wait 2");
            Assert.Equal(TutorialEnum.TutorialComplete, Game.TutorialStage);
            Assert.Equal(GameState.Menus, Game.State);
            Assert.Contains("/UINew/MainMenu/Container/Title", play.Screen());
            Assert.DoesNotContain("Exception", play.Log);
        }
    }
}
