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
            Folder = folder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = Folder;
            beforeStart?.Invoke();
            Commands.Start();
        }

        public void Run(params string[] lines) { foreach (string line in lines) Commands.Run(line); }
        public string Screen() { return Commands.Screen(); }
        public string Log { get { return string.Join("\n", Debug.Lines); } }
        public static T Get<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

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
            Assert.Contains("/UI Root/MainMenu/totalCardsLabel: " + shop.GetTotalCardsOwned() + "/" + shop.GetTotalCardsAll() + " CARDS COLLECTED", play.Screen());
            Assert.Contains("Game services: local player signed in", play.Log);
            Assert.True(Singleton<GameManager>.Instance.Football.gameObject.activeSelf);
            string player = Singleton<InventoryManager>.Instance.PlayerCard._guid;

            play.Restart();
            Assert.Contains("GameManager.Settings", File.ReadAllText(Path.Combine(play.Folder, "PlayerPrefs.json")));
            Assert.Equal(player, Singleton<InventoryManager>.Instance.PlayerCard._guid);
        }
    }
}
