/*
 * Plays the gift shop from a saved game: the free pack, the stars paid for duplicate and reward
 * cards, picking again after an ad, opening a locked gift early, and gift box upgrades. Saved
 * writes PlayerPrefs before start, and OwningAll then fills the inventory with every non-reward
 * card and opens a pack. After that, any non-reward card dealt is a duplicate. The Inventory,
 * Stars and Cards shortcuts read the current Play's singletons and the dealt shop cards, so they
 * are only valid after the game has started.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GiftBoxTests
    {
        /// <summary>A saved game whose tutorial is complete, with the given inventory and stars.</summary>
        static Play Saved(string inventory = "{}", int stars = 0)
        {
            return new Play(beforeStart: () =>
            {
                // Unlike the card collection tests, this file writes the settings as double-quoted
                // JSON.
                PlayerPrefs.SetString("GameManager.Settings", "{\"TutorialStage\":10}");
                PlayerPrefs.SetString("InventoryManager.Settings", inventory);
                PlayerPrefs.SetString("ScoreManager.Settings", "{\"_stars\":" + stars + "}");
            });
        }

        static InventoryManager Inventory { get { return Singleton<InventoryManager>.Instance; } }
        static int Stars { get { return Singleton<ScoreManager>.Instance.Stars; } }
        /// <summary>
        /// allShopCards holds the cards dealt in the current pack, in slot order, so Cards[2] is
        /// the card in ShopCard2.
        /// </summary>
        static ShopCardExtras[] Cards { get { return Play.Get<GiftShopUI>().allShopCards; } }

        /// <summary>Every card but the rewards owned and the first pick done, so each pick pays stars.</summary>
        static Play OwningAll()
        {
            var play = Saved("{\"_firstDraw\":true}");
            play.Run("wait 3");
            // The inventory list is filled after the game has started, because the catalogue only
            // exists then. The gift is then opened with two presses, and the eight-second wait
            // lets the deal finish.
            Inventory.GetSettings().Inventory.AddRange(Play.Get<CardLogic>().Cards.Where(c => c._type != CardType.Reward).Select(c => c._guid));
            play.Run("press MainMenuManager.ClickGift", "press MainMenuManager.ClickGift", "wait 8");
            return play;
        }

        [Fact]
        public void FreePackDealsFourCardsAndTheFirstPickIsFarmerJackThenClosingShowsTheCountdownAndRateMe()
        {
            // The save marks the gift shop as visited four times. After this visit the rate-me
            // popup is shown.
            var play = Saved("{\"_timesThroughGiftShop\":4}");
            play.Run("wait 3", "press MainMenuManager.ClickGift", "press MainMenuManager.ClickGift", "wait 1.5");
            // 1.5 s after opening, the pack animation is still running and the container stays
            // hidden. It has finished by the six-second wait.
            Assert.False(Commands.Find("/UI Root/GiftShop/Container").activeSelf);
            play.Run("wait 6");
            // Four cards are dealt 300 apart and centred on zero: −450, −150, 150 and 450. Each
            // one can be clicked.
            Assert.Equal(new float[] { -450, -150, 150, 450 }, Cards.Select(c => c.transform.localPosition.x).OrderBy(x => x));
            Assert.All(Cards, c => Assert.True(c.boxCollider.enabled));

            play.Run("press GiftShopUI.PickCard ShopCard2", "wait 1");
            Assert.Equal("Farmer Jack", Cards[2].cardPopulator._thisCard._name);
            Assert.True(Inventory.IsOwned(Cards[2].cardPopulator._thisCard._guid));
            Assert.Contains("OverlayMessaging/overlayMessagingLabel: Brings his cows and chickens to every match.", play.Screen());
            // The free pack gives one pick, so none are left after it.
            Assert.Contains("Container/PicksLeft: 0x", play.Screen());

            play.Run("press GiftShopUI.DismissGiftShopOverlayMessaging", "press GiftShopUI.DismissGiftWindow", "wait 1");
            // Closing the shop starts the next gift's countdown, which reads 05:59 at once.
            Assert.Contains("Panel/GiftCount/_counter: 05:59", play.Screen());
            // Six hours cost 101 stars, and 100 once a fifth of a second has passed on the clock.
            Assert.Matches("Panel/GiftCount/OpenNow/Cost: 10[01]\n", play.Screen());
            Assert.True(Commands.Find("RateMePopup").activeSelf);
            Assert.DoesNotContain("Exception", play.Log);
        }

        [Fact]
        public void DuplicatePaysItsClassStars()
        {
            var play = OwningAll();
            ShopCardExtras card = Cards.First(c => c.cardPopulator._thisCard._type != CardType.Reward);
            // The duplicate's payout is looked up by its class in this table: classes 0 and 1 pay
            // 25, class 2 pays 50, class 3 pays 150 and class 4 pays 300. With no starting stars,
            // the balance equals the payout.
            int pay = new[] { 25, 25, 50, 150, 300 }[(int)card.cardPopulator._thisCard._class];
            play.Run("press GiftShopUI.PickCard " + card.name, "wait 1");
            Assert.Equal(pay, Stars);
            Assert.Contains("overlayMessagingLabel: You already owned this card. Have " + pay + " stars instead!", play.Screen());
        }

        [Fact]
        public void PickAgainByAdThenThePurchaseAnswersUnpaid()
        {
            var play = OwningAll();
            // The overlay must be dismissed before the pick-again button responds. The ad path
            // then grants one more pick.
            play.Run("press GiftShopUI.PickCard " + Cards.First(c => c.cardPopulator._thisCard._type != CardType.Reward).name, "wait 1",
                "press GiftShopUI.DismissGiftShopOverlayMessaging", "press GiftShopUI.PressPickAgainButton");
            Assert.Contains("AppLovin: rewarded ad shown", play.Log);
            Assert.True(Inventory.CanPick);
            Assert.Contains("Container/PicksLeft: 1x", play.Screen());

            int before = Stars;
            ShopCardExtras reward = Cards.First(c => c.cardPopulator._thisCard._type == CardType.Reward);
            play.Run("press GiftShopUI.PickCard " + reward.name, "wait 1", "press GiftShopUI.DismissGiftShopOverlayMessaging");
            // A reward card adds its own star cost to the balance.
            Assert.Equal(before + reward.cardPopulator._thisCard._cost_star, Stars);

            // A second pick-again takes the purchase path, which answers with the offline message.
            // No pick is granted and the loading screen is hidden again.
            play.Run("press GiftShopUI.PressPickAgainButton", "wait 1");
            Assert.Contains("The shop is offline. Please try again later.", play.Screen());
            Assert.False(Inventory.CanPick);
            Assert.False(Commands.Find("LoadingScreen").activeSelf);
        }

        [Fact]
        public void LockedGiftOpensEarlyForItsStarCostOrOpensTheStarShop()
        {
            // _lastOpen is now, so the gift is still locked. With 50 stars the early open is too
            // dear, so the star shop opens and no stars are taken.
            var play = Saved("{\"_firstDraw\":true,\"_lastOpen\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\"}", 50);
            play.Run("wait 3", "press MainMenuManager.ClickGift", "press MainMenuManager.ClickGift", "wait 1", "press GiftShopUI.EnableGiftWindow", "wait 3");
            Assert.Contains("StarShop/Container", play.Screen());
            Assert.Equal(50, Stars);

            // 150 stars bring the balance to 200. The early open then costs 100 and leaves 100.
            Singleton<ScoreManager>.Instance.AddStarsFromShop(150);
            play.Run("press MainMenuManager.CloseStarShop", "press GiftShopUI.EnableGiftWindow", "wait 3");
            Assert.True(Commands.Find("/UI Root/GiftShop/Container").activeSelf);
            Assert.Equal(100, Stars);
        }

        [Fact]
        public void UpgradeChargesPlaysItsAnimationAndAsksMoreForTheNextTier()
        {
            var play = Saved(stars: 600);
            play.Run("wait 3", "press GiftShopUI.OpenGiftUpgradeStarPurchase");
            Assert.Contains("GiftUpgradeOverlay/Cost: 500", play.Screen());
            play.Run("press GiftShopUI.UpgradeGiftBox");
            // The first upgrade costs 500 of the 600 stars, leaving 100, and raises the box to
            // Bronze. During its four-second animation the main menu's gift box is hidden.
            Assert.Equal(100, Stars);
            Assert.Equal(GiftQuality.Bronze, Inventory.GiftboxQuality);
            Assert.True(Commands.Find("GiftBoxUpgrade").activeSelf);
            Assert.False(Commands.Find("/UI Root/MainMenu/MainMenuPanel/Panel/GiftBox").activeSelf);
            play.Run("wait 4");
            Assert.False(Commands.Find("GiftBoxUpgrade").activeSelf);
            Assert.Equal("Bronze", Play.Get<GiftCountFX>()._giftbox.sprite2D.name);
            Assert.True(Commands.Find("/UI Root/MainMenu/MainMenuPanel/Panel/GiftBox").activeSelf);

            play.Run("press GiftShopUI.OpenGiftUpgradeStarPurchase", "press GiftShopUI.UpgradeGiftBox", "wait 1");
            // The next tier costs 2000, which 100 stars cannot pay. The star shop opens instead,
            // and even a direct UpgradeGiftBox call leaves both the quality and the stars
            // unchanged.
            Assert.Contains("GiftUpgradeOverlay/Cost: 2000", play.Screen());
            Assert.Contains("StarShop/Container", play.Screen());
            Assert.Equal(GiftQuality.Bronze, Inventory.GiftboxQuality);
            Inventory.UpgradeGiftBox();
            Assert.Equal(GiftQuality.Bronze, Inventory.GiftboxQuality);
            Assert.Equal(100, Stars);

            // A save at quality 3 loads with the Gold sprite and no upgrade button.
            play = Saved("{\"_giftQuality\":3}");
            play.Run("wait 1");
            Assert.False(Commands.Find("upgradeGiftBoxButton").activeSelf);
            Assert.Equal("Gold", Play.Get<GiftCountFX>()._giftbox.sprite2D.name);
        }
    }
}
