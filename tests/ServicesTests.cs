/*
 * Drives the game through scripted Play sessions to check the star shop, a paid pack with daily
 * bonuses, social rewards and a challenge round, the rate-me flow and message box buttons. Each
 * test starts from Saved, sends text commands through Run, and then reads back the flattened
 * screen text, the log and singleton state. Star totals are captured before an action, so each
 * assertion checks only the change that action made. Restart keeps saved settings, which lets a
 * test check a bonus that is paid on a later launch.
 */
using System;
using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ServicesTests
    {
        /// <summary>A saved game whose tutorial is complete, at the menu.</summary>
        public static Play Saved(Action more = null)
        {
            var play = new Play(beforeStart: () => { PlayerPrefs.SetString("GameManager.Settings", "{\"TutorialStage\":10}"); more?.Invoke(); });
            play.Run("wait 3");
            return play;
        }

        /// <summary>
        /// Each access reads the live score, so a test must copy it into a local before acting if
        /// it wants to compare afterwards.
        /// </summary>
        static int Stars { get { return Singleton<ScoreManager>.Instance.Stars; } }

        [Fact]
        public void StarShopListsTheStoreAndAnswersUnpaid()
        {
            var play = Saved();
            play.Run("press MainMenuManager.OpenStarShop");
            string screen = play.Screen();
            // Each entry is a path under the shop container followed by its label text. Checking
            // with Contains against the whole screen means order and extra lines do not matter.
            foreach (string line in new[] { "startshopiap2/itemName: 2,000 Stars", "startshopiap2/itemPrice: $2.99", "startshopiap2/amountOfStars: 2,000", "startshopiap3special/itemName: Daily 24,000 Stars" })
                Assert.Contains("/UI Root/StarShop/Container/" + line, screen);
            int stars = Stars;
            // NextPurchasePaidByTest is not set in this test, and the test expects the offline
            // message with the star total unchanged.
            play.Run("press StarShopUI.PurchaseStars startshopiap2");
            Assert.Contains("MessageBox/messageLabel: The shop is offline. Please try again later.", play.Screen());
            Assert.Equal(stars, Stars);
            play.Run("press MainMenuManager.CloseStarShop");
            Assert.False(Play.Get<StarShopUI>().isStarShopOpen);
            // The first Escape arrives with the shop already closed and the second with it open.
            // After both, the shop must be closed and no quit may have been requested.
            play.Run("key Escape", "press MainMenuManager.OpenStarShop", "key Escape", "wait 1");
            Assert.False(Play.Get<StarShopUI>().isStarShopOpen);
            Assert.False(Engine.QuitRequested);
            Assert.DoesNotContain("Exception", play.Log);
        }

        [Fact]
        public void PaidSpecialPackPaysASeventhNowAndThenOnceADay()
        {
            var play = Saved();
            int stars = Stars;
            // This lets the next purchase go through as paid.
            UM_InAppPurchaseManager.NextPurchasePaidByTest = true;
            play.Run("press MainMenuManager.OpenStarShop", "press StarShopUI.PurchaseStars startshopiap1special");
            // The pack pays 215 at once and sets Bonuses to 6, a count that each daily payout
            // lowers by one (6 to 5 below).
            Assert.Equal(stars + 215, Stars);
            Assert.Contains("messageLabel: Thanks! You get 215 stars now and every day this week.", play.Screen());
            Assert.True(SceneEffects.instance._rainStarsYellow.gameObject.activeSelf);
            Assert.True(Singleton<AudioManager>.Instance.GetComponent<AudioSource>().isPlaying);
            InventorySettings bonus = Singleton<InventoryManager>.Instance.GetSettings();
            Assert.Equal(new List<int> { 6 }, bonus.Bonuses);

            // Backdating LastBonus to yesterday and saving makes the next start see a new day.
            // Restart keeps the saved settings, so the total becomes stars + 215 + 215 = 430.
            bonus.LastBonus = DateTime.Today.AddDays(-1);
            bonus.Save();
            play = play.Restart();
            play.Run("wait 3");
            Assert.Equal(stars + 430, Stars);
            Assert.Contains("messageLabel: Your daily bonus: 215 stars!", play.Screen());
            Assert.Equal(new List<int> { 5 }, Singleton<InventoryManager>.Instance.GetSettings().Bonuses);

            // A second restart on the same day must leave the total at stars + 430, so the bonus
            // is paid at most once a day.
            play = play.Restart();
            play.Run("wait 3");
            Assert.Equal(stars + 430, Stars);
        }

        [Fact]
        public void SocialRewardsPayAndAChallengeRoundReportsItsHits()
        {
            var play = Saved();
            int stars = Stars;
            // Two rewards are granted in one command, giving 300 + 200 = 500; the message checked
            // is the one for 200.
            play.Run("reward ChallengeStarReward 300 signupreward 200");
            Assert.Equal(stars + 500, Stars);
            Assert.Contains("messageLabel: Congratulations! Here's 200 Stars.", play.Screen());

            // A challenge command with no kind must leave the main menu active.
            play.Run("challenge");
            Assert.True(Singleton<GameManager>.Instance.mainMenuManager._isActive);
            // Seeding Random makes the round play out the same way on every run.
            UnityEngine.Random.InitState(1);
            play.Run("challenge highscore");
            Assert.True(Singleton<GameManager>.Instance.isThisAChallengeGame);
            // The drag is a swipe across the screen. The round must end reporting a score of 0
            // under highscorechallenge and return to the main menu with no GameOver panel, and
            // sharing must still log a message afterwards.
            play.Run("wait 2", "drag 540 300 1000 900", "wait 6");
            Assert.Contains("Unity Social: play session [highscorechallenge, 0]", play.Log);
            Assert.True(Singleton<GameManager>.Instance.mainMenuManager._isActive);
            Assert.False(Play.Active("GameOver"));
            play.Run("press GameManager.ShareFromGameOver");
            Assert.Contains("Share: New High Score! - Boom! I just scored 0 in ", play.Log);
        }

        [Fact]
        public void RateMeAsksForAReviewOrForFeedback()
        {
            var play = Saved();
            play.Run("press GameManager.ShowRateMePopup");
            Assert.True(Play.Active("RateMePopup"));
            // Choosing the store path closes the rate-me popup and opens a message box. Its right
            // button sets ReviewedTheApp and logs an OpenURL to the store page.
            play.Run("press GameManager.ShowRateOnStorePopup");
            Assert.False(Play.Active("RateMePopup"));
            Assert.Contains("messageLabel: Would you be so kind as to leave us a review?", play.Screen());
            play.Run("press MessageBoxController.PressRightButton");
            Assert.True(Singleton<InventoryManager>.Instance.GetSettings().ReviewedTheApp);
            Assert.Contains("OpenURL: market://details?id=com.examplestudio.crossbarchallenege", play.Log);
            // The feedback path reopens the popup, and its right button logs a mail instead of a
            // URL.
            play.Run("press GameManager.ShowRateMePopup", "press GameManager.ShowFeedbackPopup");
            Assert.Contains("messageLabel: Would you be so kind as to provide us with feedback?", play.Screen());
            play.Run("press MessageBoxController.PressRightButton");
            Assert.Contains("Mail to feedback@studio.example: ", play.Log);
        }

        [Fact]
        public void MessageBoxesShowTheirButtonsAndRunTheirActions()
        {
            var play = Saved();
            // The same controller is reused for both notifications. ran collects the text from
            // each callback in order, so it shows both which callbacks fired and their sequence.
            var box = Play.Get<MessageBoxController>();
            string ran = "";
            box.SpawnNotification(MessageBoxController.Style.OneButtonCentre, "One", () => ran += "tick");
            play.Run("wait 1");
            Assert.Contains("/UI Root/MessageBox/messageLabel: One", play.Screen());
            // A OneButtonCentre box shows only the centre OK button with its tick; the cross
            // buttons and centre label stay hidden.
            Assert.True(Play.Active("centreOkButton") && Play.Active("centreTickSprite"));
            Assert.False(Play.Active("leftCrossNoLabel") || Play.Active("rightCrossNoLabel") || Play.Active("centreLabel"));
            play.Run("press MessageBoxController.PressCentreButton", "wait 1");
            Assert.Equal("tick", ran);
            // Pressing the centre button runs its callback once and removes the box and its
            // background collider.
            Assert.False(Play.Active("backgroundCollider"));
            Assert.DoesNotContain("MessageBox", play.Screen());

            // The two callbacks are followed by the left label No and the right label Yes.
            box.SpawnNotification(MessageBoxController.Style.TwoButtonWithLabels, "Two", () => ran += " yes", () => ran += " no", "No", "Yes");
            // These are checked before any wait, so the buttons switch as soon as the box spawns;
            // the label text is checked only after a second.
            Assert.True(Play.Active("leftCrossWithLabel") && Play.Active("rightCrossWithLabel") && Play.Active("backgroundCollider"));
            Assert.False(Play.Active("centreOkButton"));
            play.Run("wait 1");
            Assert.Contains("/UI Root/MessageBox/rightCrossWithLabel/rightButtonLabel: Yes", play.Screen());
            // Pressing the left button must run the second callback, so ran ends as "tick no".
            play.Run("press MessageBoxController.PressLeftButton");
            Assert.Equal("tick no", ran);
            Assert.False(Play.Active("backgroundCollider"));
        }
    }
}
