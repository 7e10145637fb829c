/*
 * Drives the card collection screen, card equipping, the daily sale and the two smaller stores
 * through whole play sessions, and checks what each shows and saves. Each test builds a save with
 * Saved, which fills PlayerPrefs before the game starts. It then feeds timed presses, keys and
 * drags to Play.Run and reads the screen dump, the log, the singletons or the scene objects.
 * Marked reads a card's equipped mark straight from its CardPopulator, because the screen dump
 * does not show it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test runs on a fresh Play, so no state passes between them except the singletons that
    /// the last Play left behind.
    /// </summary>
    public class CardCollectionTests
    {
        /// <summary>A save with the tutorial done, no free gift due, Hare Raiser (chr05) on sale.</summary>
        static Play Saved(int stars, string owned = "", string ball = "bal01", string player = "chr01")
        {
            // The settings are written as single-quoted JSON, so the settings reader must accept
            // that form for these saves to load.
            return new Play(beforeStart: () =>
            {
                PlayerPrefs.SetString("GameManager.Settings", "{'TutorialStage':10,'PlayerLevel':10}");
                // _lastSale is set to today and _lastOpen to now, which keeps the sale card
                // current and the gift timer running, so no gift is due at start.
                PlayerPrefs.SetString("InventoryManager.Settings", $"{{'_stadiumCard':'stg01','_ballCard':'{ball}','_playerCard':'{player}','_firstDraw':true,"
                    + $"'_saleCard':'chr05','_lastSale':'{DateTime.Today:s}','_lastOpen':'{DateTime.Now:s}','_inventory':[{owned}]}}");
                // The star count is joined into the JSON unquoted, so it loads as a number.
                PlayerPrefs.SetString("ScoreManager.Settings", "{'_stars':" + stars + "}");
            });
        }

        /// <summary>
        /// A card counts as equipped when the selected sprite of its CardPopulator is active.
        /// </summary>
        static bool Marked(int id) { return Commands.Find("Card_" + id).GetComponent<CardPopulator>().selectedSprite.gameObject.activeSelf; }

        [Fact]
        public void CollectionIsBuiltWithItsCounts()
        {
            // Three cards are owned, one of each type, on top of the equipped defaults that Saved
            // writes.
            var play = Saved(0, "'bal03','chr15','stg02'");
            play.Run("wait 3", "press MainMenuManager.OpenCardShopBall", "wait 1");
            string screen = play.Screen();
            // Each label reads owned/total for its type, so the default cards and the saved ones
            // are counted together.
            Assert.Contains("Container/charsLabel: 3/31", screen);
            Assert.Contains("Container/ballsLabel: 3/32", screen);
            Assert.Contains("Container/stagesLabel: 2/9", screen);
            // The grid holds 75 cards, inactive ones included (true), and no card of the Reward
            // type is placed in it.
            var cards = Commands.Find("Cards").GetComponentsInChildren<CardPopulator>(true);
            Assert.Equal(75, cards.Length);
            Assert.DoesNotContain(cards, c => c._thisCard._type == CardType.Reward);
            // Stage cards are left out here, while every other card's graphic is sized to its
            // sprite's texture height.
            Assert.All(cards.Where(c => c._thisCard._type != CardType.Stage), c => Assert.Equal((int)c._graphic.sprite2D.textureRect.height, c._graphic.height));
            // Opening the collection from the ball shop entry centres the grid on Card_33.
            Assert.Equal("Card_33", Commands.Find("centreChild").GetComponent<UICenterOnChild>().centeredObject.name);

            // Escape hides the collection container and hands control back to the main menu.
            play.Run("key Escape", "wait 1");
            Assert.False(Play.Get<CardShopUI>()._container.activeSelf);
            Assert.True(Play.Get<MainMenuManager>()._isActive);

            // A catalogue shorter than the grid fills the rest with placeholder cards.
            Play.Get<CardLogic>().Cards.RemoveRange(70, 9);
            play.Run("wait 1", "press MainMenuManager.OpenCardShopBall", "wait 1");
            Assert.Equal("Name 74", Commands.Find("Card_74").GetComponent<CardPopulator>()._thisCard._name);
            Assert.DoesNotContain("Exception", play.Log);
        }

        [Fact]
        public void EquippedCardsApplyTheirModifiersInTheRound()
        {
            var play = Saved(0, "'chr15','stg09','bal03'");
            // A first click on a card enlarges it to scale 2 and shows the select panel at scale
            // 1. A second click on the same card shrinks the panel to zero.
            play.Run("wait 3", "press MainMenuManager.OpenCardShopCharacter", "wait 1", "press Card_14 CardPopulator.OnClick_CardSelected", "wait 1");
            Assert.Equal(Vector3.one * 2, Commands.Find("Card_14").transform.localScale);
            Assert.Equal(Vector3.one, Play.Get<CardShopUI>()._selectUI.transform.localScale);
            play.Run("press Card_14 CardPopulator.OnClick_CardSelected", "wait 1");
            Assert.Equal(Vector3.zero, Play.Get<CardShopUI>()._selectUI.transform.localScale);

            // Card_14 is clicked a third time here, which opens the select panel again so PickCard
            // can equip it.
            play.Run("press Card_14 CardPopulator.OnClick_CardSelected", "wait 1", "press CardShopUI.PickCard", "wait 1");
            play.Run("press Card_74 CardPopulator.OnClick_CardSelected", "wait 1", "press CardShopUI.PickCard", "wait 1");
            play.Run("press Card_10 CardPopulator.OnClick_CardSelected", "wait 1", "press CardShopUI.PickCard", "wait 1");
            // After the three picks the player card is still chr15, which is Card_14's pick.
            // Card_14 and Card_74 carry the equipped mark and Card_0 does not.
            Assert.Equal("chr15", Singleton<InventoryManager>.Instance.PlayerCard._guid);
            Assert.True(Marked(14) && !Marked(0) && Marked(74));
            // The save file holds the settings as JSON strings nested inside JSON, so the inner
            // quotes appear escaped as \".
            Assert.Contains("\\\"_playerCard\\\":\\\"chr15\\\"", File.ReadAllText(Path.Combine(play.Folder, "PlayerPrefs.json")));
            // MAX_WIND is static, so the value set by an equipped card is read straight from the
            // type.
            Assert.Equal(16f, GameManager.MAX_WIND);
            play.Run("press Card_35 CardPopulator.OnClick_CardSelected", "wait 1", "press CardShopUI.PickCard", "wait 1", "press Card_33 CardPopulator.OnClick_CardSelected", "wait 1", "press CardShopUI.PickCard", "wait 1");
            // Equipping Card_35 and then Card_33 leaves the ball with mass 1 and bounciness 0.5.
            Assert.Equal(new[] { 1f, 0.5f }, new[] { Singleton<GameManager>.Instance.Football.Mass, Singleton<GameManager>.Instance.Football.Bounciness });

            play.Run("key Escape", "wait 1", "press MainMenuManager.PlayGame", "wait 2");
            var game = Singleton<GameManager>.Instance;
            // MIN_WIND is only checked once the round has started, and the stadium loaded for the
            // round is the Moon prefab.
            Assert.Equal(3f, GameManager.MIN_WIND);
            Assert.Equal("Moon(Clone)", game.Crossbar.transform.root.name);
            Assert.DoesNotContain("Exception", play.Log);
        }

        [Fact]
        public void SavedModifiersStayOnInTheRound()
        {
            // Only the equipped ball and player differ from the defaults, and the inventory list
            // is empty, so the modifiers come from the saved equipped cards alone.
            var play = Saved(0, "", "bal10", "chr24");
            play.Run("wait 3", "press MainMenuManager.PlayGame", "wait 2");
            var game = Singleton<GameManager>.Instance;
            Assert.True(game.splatObject.activeSelf);
            // mainMaterial is private, so the test reads it through reflection and checks its
            // texture name.
            Assert.Equal("tomato", ((Material)typeof(SplatObjectMaterialHolder).GetField("mainMaterial", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.splatObject.GetComponent<SplatObjectMaterialHolder>())).mainTexture.name);
            Assert.Equal("gameTitleChampion", Commands.Find("gameTitleChampion").GetComponent<UITexture>().mainTexture.name);
        }

        [Fact]
        public void SaleCardIsBoughtForStarsOrOpensTheStarShop()
        {
            // One star count lies below the sale price of 300 and one above it. For 1000 the
            // purchase succeeds and leaves 700. For 100 nothing is bought, the player stays chr01
            // and the star shop opens.
            foreach (int stars in new[] { 100, 1000 })
            {
                var play = Saved(stars);
                play.Run("wait 3", "press MainMenuManager.OpenCardShopCharacter", "wait 1", "press Card_4 CardPopulator.OnClick_CardSelected", "wait 1");
                Assert.Contains("PurchaseUI/StarButton/StarCost: 300", play.Screen());
                play.Run("press CardShopUI.PurchaseDaily", "wait 1");
                var inventory = Singleton<InventoryManager>.Instance;
                Assert.Equal(stars >= 300, inventory.IsOwned("chr05"));
                Assert.Equal(stars >= 300 ? "chr05" : "chr01", inventory.PlayerCard._guid);
                Assert.Equal(stars >= 300 ? 700 : 100, Singleton<ScoreManager>.Instance.Stars);
                Assert.Equal(stars < 300, Play.Get<StarShopUI>().isStarShopOpen);
            }
            // A card bought by its id costs its own price (chr04, a common card: 150).
            Assert.True(Singleton<InventoryManager>.Instance.BuyCard("chr04"));
            Assert.Equal(550, Singleton<ScoreManager>.Instance.Stars);
        }

        [Fact]
        public void PlayerStoreBuysTheCentredPlayer()
        {
            var play = Saved(0);
            // A leftward drag from x 800 to x 280 scrolls the store so that another player is
            // centred. The buy button then shows that player's price.
            play.Run("wait 3", "press MainMenuManager.OpenPlayerStore", "wait 1", "drag 800 960 280 960", "wait 1");
            var store = Play.Get<PlayerStore>();
            Assert.Contains("/UI Root/PlayerStore/BuyButton/Cost: $1.99", play.Screen());
            play.Run("press PlayerStore.BuyPlayer", "wait 1");
            // Once the player is bought the cost label disappears, and SelectPlayer closes the
            // store and returns to the main menu.
            Assert.DoesNotContain("BuyButton/Cost", play.Screen());
            play.Run("press PlayerStore.SelectPlayer", "wait 1");
            Assert.False(store.gameObject.activeSelf);
            Assert.True(Play.Get<MainMenuManager>()._isActive);
        }

        [Fact]
        public void CardPickAllowsASecondPickAfterTheReroll()
        {
            var play = Saved(0);
            // Picking TempCard0 disables its button and blocks any further pick, though
            // TempCard1's button still looks enabled.
            play.Run("wait 3", "press MainMenuManager.OpenCardStore", "wait 1", "press TempCard0 TempCardShopCard.SelectCard", "press TempCard1 TempCardShopCard.SelectCard");
            var pick = Play.Get<CardShopTemp>();
            Func<int, bool> open = i => Commands.Find("TempCard" + i).GetComponentInChildren<UIButton>(true).enabled;
            Assert.True(!open(0) && open(1) && !pick.CanSelectNewCard());
            // A reroll allows exactly one more pick: TempCard1 closes and TempCard2 stays open.
            play.Run("press CardShopTemp.PressRerollButton", "press TempCard1 TempCardShopCard.SelectCard", "press TempCard2 TempCardShopCard.SelectCard");
            Assert.True(!open(1) && open(2));
            play.Run("press CardShopTemp.PressAcceptButton", "wait 1");
            Assert.False(pick.gameObject.activeSelf);
            // Accepting hides the pick screen and resets it, so every button opens again and a new
            // pick is allowed.
            Assert.True(open(0) && pick.CanSelectNewCard());
            Assert.True(Play.Get<MainMenuManager>()._isActive);
        }
    }
}
