/*
 * Plays whole rounds from a saved level and XP, and checks scoring, the star power bar, ad
 * continues, level-ups, wind and spin, moving targets and the crossbar freeze view. play.Kick
 * fires a shot, and Kick(0.7f) one that misses and ends the round. Game and Score read the current
 * Play's singletons. StarPower pulls the star bar's fill out of the screen dump, and FarSpotInWind
 * puts the ball in a fixed, windy spot so that shots behave the same in every run.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RoundTests
    {
        static GameManager Game { get { return Singleton<GameManager>.Instance; } }
        static ScoreManager Score { get { return Singleton<ScoreManager>.Instance; } }
        /// <summary>
        /// The fill value is parsed with the invariant culture, so a decimal point reads the same
        /// in any locale.
        /// </summary>
        static float StarPower(Play play) { return float.Parse(System.Text.RegularExpressions.Regex.Match(play.Screen(), @"_bottomStarFill: fill ([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture); }

        /// <summary>A saved game whose tutorial is complete, at the given level and XP.</summary>
        static Play Saved(int level = 1, int experience = 2, int nextLevel = 4)
        {
            // The JSON is built with invariant formatting, so the numbers never take a local
            // decimal sign.
            return new Play(beforeStart: () => PlayerPrefs.SetString("GameManager.Settings", FormattableString.Invariant(
                $"{{\"TutorialStage\":10,\"PlayerLevel\":{level},\"Experience\":{experience},\"NextLevel\":{nextLevel},\"LastLevel\":2}}")));
        }


        [Fact]
        public void AHitScoresAndANewBallStandsElsewhereThenAMissEndsTheRoundOnTheGameOverScreen()
        {
            var play = Saved();
            play.Run("wait 3", "press MainMenuManager.PlayGame", "wait 2");
            Vector3 spot = Game.Football.Position;
            int xp = Game.Experience;
            // With the default save (level 1, XP 2 of 4), one hit adds one star, one crossbar hit
            // and one XP, and the round continues.
            play.Kick();
            Assert.Equal(1, Score.Stars);
            Assert.Equal(1, Score.CrossBarHits);
            Assert.Equal(xp + 1, Game.Experience);
            Assert.Contains("/UI Root/InGame/ingameScore: 1", play.Screen());
            Assert.Matches(@"/PS_Crossbar\(Clone\)/ShotDescription: [A-Z][a-z ]+!", play.Screen());
            // After a hit the next ball stands on another spot, and the game waits in Idle for the
            // next shot.
            Assert.NotEqual(spot, Game.Football.Position);
            Assert.Equal(GameState.Idle, Game.State);

            // A ball from the UI restarts the star bar's drain (one point a 0.15 s tick), and adds no second one.
            float power = StarPower(play);
            // In 1.5 s the bar loses about ten 0.15 s ticks. The fill drops by 0.08 to 0.11 rather
            // than by twice that, which is what a second drain would cause.
            play.Run("press GameManager.SpawnFootballFromUI", "wait 1.5");
            Assert.InRange(power - StarPower(play), 0.08f, 0.11f);

            play.Kick(0.7f);
            Assert.Equal(GameState.Menus, Game.State);
            Assert.Contains("/UI Root/GameOver/scoreThisRoundLabel: 1", play.Screen());
            Assert.Contains("/UI Root/GameOver/bestScoreEverLabel: 1", play.Screen());
            // The game-over screen shows the round's score and the best score, and the same score
            // is sent to the game services.
            Assert.Equal(1, UM_GameServiceManager.SubmittedScores.Last().Value);
            Assert.DoesNotContain("Exception", play.Log);
        }

        [Fact]
        public void AfterAMissAnAdContinuesTheRoundFromTheSameSpotAndSkippingEndsIt()
        {
            var play = Saved();
            play.Run("wait 3", "press MainMenuManager.PlayGame", "wait 2");
            play.Kick();
            play.Kick(0.7f);
            // The ad counters are kept over a restart, so the next game is the second one and an ad may be offered.
            play = play.Restart();
            play.Run("wait 3", "press MainMenuManager.PlayGame", "wait 2");
            // Two hits come before the miss, so the spot recorded is the one the third ball stands
            // on.
            play.Kick();
            play.Kick();
            Vector3 spot = Game.Football.Position;
            play.Kick(0.7f);
            // The miss holds the round in Firing while the ad offer is shown.
            Assert.Equal(GameState.Firing, Game.State);
            Assert.Contains("/UI Root/InGame/AdOffer/Message: Missed!", play.Screen());
            play.Run("press AdManager.Watch", "wait 3");
            Assert.DoesNotContain("AdOffer", play.Screen());
            Assert.Equal(GameState.Idle, Game.State);
            // Watching the ad returns the ball to the spot where it missed and counts one ad.
            Assert.Equal(spot, Game.Football.Position);
            Assert.Equal(1, Play.Get<AdManager>().AdCount);

            // The next miss offers the ad again, and skipping it ends the round with the score of
            // 2.
            play.Kick(0.7f);
            play.Run("press AdManager.Skip", "wait 1");
            Assert.Equal(GameState.Menus, Game.State);
            Assert.DoesNotContain("AdOffer", play.Screen());
            Assert.Contains("/UI Root/GameOver/scoreThisRoundLabel: 2", play.Screen());
        }

        [Fact]
        public void ALevelUpPaysItsStarsAndStageCardAndShowsTheUnlockedCardsBeforeGameOver()
        {
            // Level 4 with 3 of 4 XP: one hit reaches the next level. The star count of 51 is the
            // hit's star plus the level-up payment, and stg05 is granted.
            var play = Saved(level: 4, experience: 3, nextLevel: 4);
            play.Run("wait 3", "press MainMenuManager.PlayGame", "wait 2");
            play.Kick();
            Assert.Equal(5, Game.PlayerLevel);
            Assert.Equal(51, Score.Stars);
            Assert.True(Singleton<InventoryManager>.Instance.IsOwned("stg05"));
            Assert.Contains("/UI Root/InGame/levelupTweener: LEVEL 5", play.Screen());

            play.Kick(0.7f);
            // The unlocked cards are shown first, and the game-over screen only appears after
            // Escape.
            Assert.True(Play.Get<NewCardsWonScreen>() != null);
            Assert.Null(Play.Get<GameOverScreen>());
            play.Run("key Escape");
            Assert.Contains("/UI Root/GameOver/scoreThisRoundLabel: 1", play.Screen());

            // A level whose cards are all coming soon has nothing to show: the game-over screen comes at once.
            play = Saved(level: 5, experience: 3, nextLevel: 4);
            // The card list is changed before the wait that starts the game, so every level 6 card
            // is coming soon when the level-up happens.
            foreach (var card in Play.Get<CardLogic>().Cards.Where(c => c._unlockLevel == 6)) card._edit = "ComingSoon";
            play.Run("wait 3", "press MainMenuManager.PlayGame", "wait 2");
            play.Kick();
            play.Kick(0.7f);
            Assert.Equal(6, Game.PlayerLevel);
            Assert.Contains("/UI Root/GameOver/scoreThisRoundLabel: 1", play.Screen());
            Assert.DoesNotContain("Exception", play.Log);
        }

        [Fact]
        public void FullStarPowerSetsTheBallOnFireAndHitsPayDouble()
        {
            // NextLevel is 100, so no level-up can add stars during the kicks.
            var play = Saved(experience: 0, nextLevel: 100);
            play.Run("wait 3", "press MainMenuManager.PlayGame", "wait 2");
            // The loop stops at the first kick that fills the bar, with at most eight kicks.
            for (int i = 0; i < 8 && !Score.OnFire; i++) play.Kick();
            Assert.True(Score.OnFire);
            int stars = Score.Stars;
            play.Kick();
            // While on fire, a hit pays 2 stars instead of 1.
            Assert.Equal(stars + 2, Score.Stars);
        }

        /// <summary>Puts the ball on the scene's far left spot with a strong wind, as a new ball there would stand.</summary>
        static void FarSpotInWind(float wind)
        {
            // _positions[6] is the far left spot, and Wind is written through reflection. The
            // input is reset so the next drag starts a new shot.
            Game.Football.Position = Game.Football._positions[6];
            typeof(GameManager).GetProperty("Wind").SetValue(Game, new Vector3(wind, 0, 0));
            Play.Get<InputController>().Reset();
        }

        [Fact]
        public void WindCarriesAStraightShotPastTheBarAndSideSpinBringsItBack()
        {
            var play = Saved();
            play.Run("wait 3", "press MainMenuManager.PlayGame", "wait 2");
            FarSpotInWind(10);
            var input = Play.Get<InputController>();
            // length is the drag size that gives TargetPower, scaled to the 1920-pixel screen
            // height. spin is −216 px sideways. The upward part, √(length² − spin²), keeps the
            // drag's total length equal to length, so only its direction changes.
            float length = input.TargetPower / input.MaxPower * 1920 * 0.6f, spin = -0.4f * 540;
            play.Run(FormattableString.Invariant($"drag 540 100 {540 + spin} {100 + Mathf.Sqrt(length * length - spin * spin)}"), "wait 3");
            Assert.Equal(1, Score.CrossBarHits);

            FarSpotInWind(10);
            // A straight shot from the same spot in the same wind misses, so there are no new
            // crossbar hits and the round ends.
            play.Kick();
            Assert.Equal(1, Score.CrossBarHits);
            Assert.Equal(GameState.Menus, Game.State);
        }

        [Fact]
        public void ABallThroughTheChickenOrTheStreakerHitsItAndTheStreakerPaysNine()
        {
            var play = Saved(experience: 0, nextLevel: 100);
            play.Run("wait 3", "press MainMenuManager.PlayGame", "wait 2");
            foreach (SpawnItem target in new SpawnItem[] { Game.Chicken, Game.Streaker })
            {
                int stars = Score.Stars;
                var input = Play.Get<InputController>();
                // The drag is 1.3 times the target length, and the 0.3 s wait lets the ball get
                // moving before the target appears.
                play.Run(FormattableString.Invariant($"drag 540 100 540 {100 + 1.3f * input.TargetPower / input.MaxPower * 1920 * 0.6f}"), "wait 0.3");
                target.Spawn();
                // Stopping its coroutines keeps the target from moving, and it is placed where the
                // ball will be 0.2 s later at its current velocity.
                target.StopAllCoroutines();
                target.transform.position = Game.Football.transform.position + Game.Football.GetComponent<Rigidbody>().velocity * 0.2f;
                play.Run("wait 3");
                Assert.False(target.Active);
                // A hit target is put away. The streaker pays 9 stars and the chicken 1, and the
                // round carries on.
                Assert.Equal(stars + (target is Streaker ? 9 : 1), Score.Stars);
                Assert.Equal(GameState.Idle, Game.State);
            }
        }

        [Fact]
        public void AfterEightShotsAShotForTheBarCanFreezeIntoTheCrossbarViewAndTimeComesBack()
        {
            // The random seed is set before the Play is built, so the random freeze happens at the
            // same shot in every run.
            UnityEngine.Random.InitState(3);
            var play = Saved(experience: 0, nextLevel: 100);
            play.Run("wait 3", "press MainMenuManager.PlayGame", "wait 2");
            var crossbarView = Play.Get<UIController>().GetComponentInChildren<Animator>();
            for (int i = 0; i < 20 && crossbarView.currentState == null; i++)
            {
                play.Kick();
                // The crossbar view must never start before the eighth shot.
                Assert.True(crossbarView.currentState == null || Game.ShotsTaken >= 8);
            }
            // By the end of the loop the view has reached its dismiss state and time runs at
            // normal speed again.
            Assert.Equal("Crossbar_Dismiss", crossbarView.currentState);
            Assert.Equal(1f, Time.timeScale);

            // Escape still takes the game from the round back to the main menu after the freeze.
            play.Run("key Escape", "wait 1");
            Assert.Equal(GameState.Menus, Game.State);
            Assert.True(Play.Get<MainMenuManager>()._isActive);
        }
    }
}
