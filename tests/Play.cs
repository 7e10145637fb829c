using System;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh start of the game as the example joins it, on its own persistent folder.</summary>
    public sealed class Play : IDisposable
    {
        public readonly Commands Commands = new Commands();
        public readonly string Folder;

        public Play(string folder = null, Action beforeStart = null)
        {
            Engine.Reset(typeof(GameManager).Assembly);
            Debug.Echo = false;
            UnityEngine.Random.InitState(0);
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = Folder;
            beforeStart?.Invoke();
            Commands.Start();
        }

        public void Run(params string[] lines) { foreach (string line in lines) Commands.Run(line); }
        public string Screen() { return Commands.Screen(); }
        public string Log { get { return string.Join("\n", Debug.Lines); } }
        public static T Get<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
        public static bool Active(string name) { return Commands.Find(name).activeInHierarchy; }

        /// <summary>A straight swipe up as far as the power bar's aim line on the screen asks (0.6 of the screen's height for the whole bar), times over (short of 1 it falls short), then (unless not to settle) the shot's end.</summary>
        public void Kick(float over = 1f, bool settle = true)
        {
            float aim = float.Parse(System.Text.RegularExpressions.Regex.Match(Screen(), @"PowerBar: fill [\d.]+, AimLine at ([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            Run(FormattableString.Invariant($"drag 540 100 540 {100 + over * aim * 1920 * 0.6f}"));
            if (settle) Settle();
        }

        /// <summary>Waits until the shot is over: a new ball stands ready, or the round has ended or waits on the ad offer.</summary>
        public void Settle()
        {
            var game = Singleton<GameManager>.Instance;
            Run("wait 1");
            for (int i = 0; i < 40 && game.State != GameState.Idle && game.State != GameState.Menus; i++) Run("wait 0.25");
            Run("wait 0.5");
        }

        /// <summary>Quits and starts again on the same folder, as a restart of the app.</summary>
        public Play Restart()
        {
            Run("quit");
            return new Play(Folder);
        }

        public void Dispose() { }
    }

    public class StartUp
    {
        [Fact]
        public void StartUpLoadsSettingsEquipsCardsAndReachesTheMenu()
        {
            var play = new Play();
            play.Run("wait 3");
            Assert.DoesNotContain("Exception", play.Log);
            var shop = Play.Get<CardShopUI>();
            // The label is set under the tutorial's welcome overlay, which hides the menu on a fresh install.
            Assert.Equal(shop.GetTotalCardsOwned() + "/" + shop.GetTotalCardsAll() + " CARDS COLLECTED", Commands.Find("TotalCards").GetComponent<UILabel>().text);
            Assert.Contains("/UI Root/Tutorial/Welcome/Message", play.Screen());
            Assert.DoesNotContain("TotalCards", play.Screen());
            Assert.Contains("Game services: local player signed in", play.Log);
            Assert.True(Singleton<GameManager>.Instance.Football.gameObject.activeSelf);
            string player = Singleton<InventoryManager>.Instance.PlayerCard._guid;

            play.Restart();
            Assert.Contains("GameManager.Settings", File.ReadAllText(Path.Combine(play.Folder, "PlayerPrefs.json")));
            Assert.Equal(player, Singleton<InventoryManager>.Instance.PlayerCard._guid);
        }
    }
}
