/*
 * Builds the whole scene in code so the scripts find what they look up. Prefabs registers the
 * spawns, effects and stadiums under Resources. Build then creates the managers object, the
 * cameras and the loaded stadium, the UI kit's tree and a smaller uGUI tree, and wires each
 * script's fields in turn. Private fields are filled through Set, which finds them by reflection,
 * so a renamed field stops the build with MissingFieldException instead of staying null. Later
 * screens are created inactive and tweens disabled, so nothing shows or animates until a script
 * starts it.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Example
{
    /// <summary>
    /// The game's scene as the saved scene would hold it: the objects, names, paths and tags the
    /// scripts look up, which screens start inactive, the arrays and values they index, and the
    /// prefabs. No game logic: the engine stand-in fills every other reference as it loads.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// Shared by every stadium built in Prefabs, so the bar sits at the same world point
        /// whichever stadium is loaded.
        /// </summary>
        public static readonly Vector3 CrossbarPosition = new Vector3(0, 2.44f, 0);

        /// <summary>
        /// Attaches under parent keeping the local transform (worldPositionStays false), then sets
        /// the active state. With active false the object and all its children count as hidden
        /// until a script activates it.
        /// </summary>
        static GameObject Node(string name, GameObject parent = null, bool active = true)
        {
            var g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent.transform, false);
            g.SetActive(active);
            return g;
        }

        /// <summary>
        /// Shorthand used throughout Build: a new object carrying one component of type T, returned
        /// so the caller can fill its fields.
        /// </summary>
        static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
        {
            return Node(name, parent, active).AddComponent<T>();
        }

        /// <summary>
        /// Searches the runtime type first, then each base type. DeclaredOnly makes each GetField
        /// see only fields declared on that exact type, so a private field of a base class is found
        /// at its own level. For example, Set(game, "mainCamera", camera) looks on GameManager,
        /// then on its bases. A name found nowhere throws MissingFieldException naming the type.
        /// The value is not converted, so it must be assignable to the field's type.
        /// </summary>
        static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        static Sprite Blank() { return (Sprite)Engine.Placeholder(typeof(Sprite)); }

        public static void Build()
        {
            // Must come first: the Stadium instantiated below is only in Resources after Prefabs
            // registers it.
            Prefabs();

            // The managers: one object named GameManagers, tagged _Manager.
            GameObject managers = Node("GameManagers");
            managers.tag = "_Manager";
            var logic = managers.AddComponent<CardLogic>();
            // Reads Cards.json from the Resources folder and keeps only its top-level Cards array.
            // The anonymous template gives Json.NET the shape, so any other top-level keys are
            // ignored.
            logic.Cards = JsonConvert.DeserializeAnonymousType(File.ReadAllText(Path.Combine(Resources.Folder, "Cards.json")), new { Cards = new System.Collections.Generic.List<CardLogic.CardStats>() }).Cards;
            // The JSON carries no images, so each card's graphic is filled after loading.
            foreach (CardLogic.CardStats card in logic.Cards) card._graphic = Blank();
            var game = managers.AddComponent<GameManager>();
            // All on the same object as GameManager and CardLogic, so a GetComponent on
            // GameManagers finds any of them; they are added in the order of this array.
            foreach (Type t in new[] { typeof(LocalisationManager), typeof(AudioManager), typeof(ScoreManager), typeof(InventoryManager),
                typeof(AdManager), typeof(SpawnManager), typeof(SFXManager), typeof(SignInAndSaveDataController), typeof(LocalNotificationManager),
                typeof(ScreenShot), typeof(Common) })
                managers.AddComponent(t);

            // Cameras and the world.
            GameObject cameraObject = Node("Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.position = new Vector3(0, 2, -12);
            var camera = cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<AudioListener>();
            var cameraController = cameraObject.AddComponent<CameraController>();
            Set(cameraController, "_camera", camera);
            // The colour-correction component is added in the same statement and handed to
            // CameraEffects as its _correction target.
            cameraObject.AddComponent<CameraEffects>()._correction = cameraObject.AddComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>();
            cameraObject.AddComponent<ColourTone>();
            Set(game, "mainCamera", camera);
            // GameManager gets two cameras: the main view, and a separate CrossbarCamera object at
            // the origin with default settings.
            Set(game, "crossbarCamera", Add<Camera>("CrossbarCamera"));
            Add<EventSystem>("EventSystem");
            Add<Player>("Player");
            // Copies the Stadium root that Prefabs registered, so the fields set next refer to
            // this copy, not the prefab.
            GameObject stadium = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Stadium"));
            stadium.name = "Stadium";
            Set(game, "currentStadium", stadium);
            Set(game, "_crossbar", stadium.GetComponent<Stadium>().crossBar);
            // The goal is reached through the crossbar's parent, which is the Goal node that
            // Prefabs places between the stadium root and the bar.
            Set(game, "_goal", stadium.GetComponent<Stadium>().crossBar.transform.parent.gameObject);
            game.splatObject = Node("Splat", cameraObject);
            var splat = game.splatObject.AddComponent<SplatObjectMaterialHolder>();
            // Field names are the kind plus Texture, so tomato fills tomatoTexture. Each is a 4 by
            // 4 texture named after its kind.
            foreach (string kind in new[] { "tomato", "zombie", "poo", "egg", "watermeloooon" }) Set(splat, kind + "Texture", new Texture2D(4, 4) { name = kind });
            var lightening = Add<LighteningFX>("Lightening", cameraObject);
            // The lightning effect shares the main camera rather than the crossbar camera.
            lightening._pitchCamera = camera;
            Add<SceneEffects>("SceneEffects", cameraObject);

            // The UI kit's root.
            GameObject ui = Node("UI Root");
            ui.AddComponent<UIRoot>();
            ui.AddComponent<UIPanel>();
            var menu = Add<MainMenuManager>("MainMenu", ui);
            GameObject menuPanel = Node("MainMenuPanel", menu.gameObject);
            menuPanel.AddComponent<UIPanel>();
            // The menu's fade-out: it is disabled so it does not run on start, and it targets
            // alpha 0. It is kept as mainMenuAlphaTween below.
            var menuAlpha = menuPanel.AddComponent<TweenAlpha>();
            menuAlpha.enabled = false;
            menuAlpha.to = 0;
            GameObject menuContent = Node("Panel", menuPanel);
            // The same key Notification_Title also labels the new UI's title near the end of
            // Build.
            Set(Add<UILabel>("Title", menuContent).gameObject.AddComponent<LocalisationHelper>(), "locKey", "Notification_Title");
            Set(menu, "totalCardsLabel", Add<UILabel>("TotalCards", menuContent));
            Set(menu, "mainMenuAlphaTween", menuAlpha);
            Set(menu, "mainMenuMainPanel", menuPanel.GetComponent<UIPanel>());
            var ballSprite = Add<UI2DSprite>("BallSprite", menuPanel);
            ballSprite.sprite2D = Blank();
            Set(menu, "ballSprite", ballSprite);
            var giftCount = Add<GiftCountFX>("GiftCount", menuContent);
            var gameOverGiftCount = Add<GiftCountFX>("GameOverGiftCount", menuPanel);
            Set(menu, "giftCountFX", giftCount);
            Set(menu, "GOgiftCountFX", gameOverGiftCount);
            var input = Add<InputController>("Input", ui);
            var powerBar = Add<UIProgressBar>("PowerBar", input.gameObject);
            powerBar.gameObject.AddComponent<UISprite>().height = 600;
            Set(input, "barFillAmount", powerBar);
            Set(input, "aimForThis", Add<UISprite>("AimLine", powerBar.gameObject));
            // Created inactive and stored on the menu as inGameUI, so the in-game screen stays
            // hidden until something activates it.
            var inGame = Add<InGameUIController>("InGame", ui, false);
            Set(menu, "inGameUI", inGame.gameObject);
            // Each name is used three ways: as the label object's name, as the field on
            // InGameUIController, and through labelEffect.label to tie the effect to its own
            // label.
            foreach (string effect in new[] { "levelupTweener", "levelupDescTweener", "backingBar" })
            {
                var label = Add<UILabel>(effect, inGame.gameObject);
                var labelEffect = label.gameObject.AddComponent<UILabelAlphaEffect>();
                labelEffect.label = label;
                Set(inGame, effect, labelEffect);
            }
            Add<UIController>("CrossbarView", ui);
            // The ad offer after a miss: its buttons run the ad manager's Watch or Skip and fade the offer out.
            var adOffer = Overlay("AdOffer", inGame.gameObject);
            // Found by type on the managers object, where the loop near the top added it.
            var ads = managers.GetComponent<AdManager>();
            Set(ads, "retryUIAlphaTween", adOffer);
            Add<UILabel>("Message", adOffer.gameObject).text = "Missed! Watch a video to play on from here?";
            foreach (string choice in new[] { "Watch", "Skip" })
            {
                var button = Add<UIButton>(choice + "Button", adOffer.gameObject);
                // Only the Skip button's text differs from its method name, showing No thanks.
                Add<UILabel>("Label", button.gameObject).text = choice == "Watch" ? "Watch" : "No thanks";
                button.onClick.Add(new EventDelegate(ads, choice));
                button.onClick.Add(new EventDelegate(adOffer, "PlayReverse"));
            }

            // The gift shop and its four cards, whose position tweens start at distinct x; the menu's gift box with its
            // countdown, glow, fade-out and upgrade animation; the popups and labels of the shop.
            var gift = Add<GiftShopUI>("GiftShop", ui);
            // The shop's contents live under an inactive Container, so the whole shop starts
            // hidden while GiftShopUI itself stays active.
            gift._container = Node("Container", gift.gameObject, false);
            // One sprite per GiftQuality name, in the order Enum.GetNames returns them (by value),
            // each renamed to its quality. Their names stay distinct only if each Blank call gives
            // its own sprite.
            Set(gift, "giftBoxTextures", Enum.GetNames(typeof(GiftQuality)).Select(q => { Sprite s = Blank(); s.name = q; return s; }).ToArray());
            gift._giftCounter = giftCount;
            gift._giftCounterGameOverScreen = gameOverGiftCount;
            gift.gameObject.AddComponent<UIWidget>();
            gift._alpha = gift.gameObject.AddComponent<UITweenAlpha>();
            foreach (GiftCountFX count in new[] { giftCount, gameOverGiftCount })
            {
                // Both counters get the same parts. The main menu's gift box goes under the menu
                // content rather than under its counter; the game-over one stays under its own
                // counter.
                count._giftbox = Add<UI2DSprite>("GiftBox", count == giftCount ? menuContent : count.gameObject);
                count._glow = Add<GiftGlowFX>("Glow", count.gameObject);
                // The glow and the counter share one box sprite.
                count._glow._giftbox = count._giftbox;
                count._openNowContainer = Node("OpenNow", count.gameObject);
                count._openNowCost = Add<UILabel>("Cost", count._openNowContainer);
            }
            Set(gift, "mainmenuGiftTexture", giftCount._giftbox);
            Set(gift, "gameOverGiftTexture", gameOverGiftCount._giftbox);
            var upgrade = Add<UpgradeGiftBox>("GiftBoxUpgrade", menuContent, false);
            var flipBox = upgrade.gameObject.AddComponent<TweenScale>();
            // An x scale of -1 mirrors the box, so the tween ends with the box flipped.
            flipBox.to = new Vector3(-1, 1, 1);
            flipBox.enabled = false;
            // When the flip finishes, the upgrade's FinishedTween is called by name.
            flipBox.onFinished.Add(new EventDelegate(upgrade, "FinishedTween"));
            Set(upgrade, "scaleTweener", flipBox);
            Set(upgrade, "confettis", Add<ParticleSystem>("Confetti", upgrade.gameObject, false));
            Set(gift, "upgradeAnims", upgrade);
            var boxOut = giftCount._giftbox.gameObject.AddComponent<TweenAlpha>();
            boxOut.to = 0;
            boxOut.enabled = false;
            // When the menu's gift box has faded to 0, the menu's ShakingFinished is called.
            boxOut.onFinished.Add(new EventDelegate(menu, "ShakingFinished"));
            Set(menu, "boxAlphaOut", boxOut);
            Set(menu, "giftBoxBackButton", Node("GiftBackButton", menuContent, false));
            Set(menu, "giftTitle", Node("GiftTitle", menuContent, false));
            // A separate widget under the menu panel carries the fade used for the gift, leaving
            // mainMenuAlphaTween for the ordinary fade.
            var menuFadeForGift = Add<UIWidget>("FadeForGift", menuPanel).gameObject.AddComponent<TweenAlpha>();
            menuFadeForGift.to = 0;
            menuFadeForGift.enabled = false;
            Set(menu, "mainMenuAlphaTweenForGift", menuFadeForGift);
            var upgradeOverlay = Overlay("GiftUpgradeOverlay", gift.gameObject);
            Set(gift, "giftUpgradePurchaseOverlay", upgradeOverlay);
            Set(gift, "giftUpgradeCostLabel", Add<UILabel>("Cost", upgradeOverlay.gameObject));
            Set(gift, "buttonSmallGiftBox", Add<UITexture>("CurrentBox", upgradeOverlay.gameObject));
            Set(gift, "buttonLargeGiftBox", Add<UITexture>("NextBox", upgradeOverlay.gameObject));
            Set(gift, "starPurchaseOverlayTween", Overlay("StarPurchaseOverlay", gift.gameObject));
            Set(gift, "loadingScreen", Node("LoadingScreen", gift.gameObject, false));
            // homeButton receives the GameObject, not the UIButton, so that field must accept a
            // GameObject or Set's SetValue throws.
            Set(gift, "homeButton", Add<UIButton>("HomeButton", gift._container).gameObject);
            GameObject pickAgain = Add<UIButton>("PickAgainButton", gift._container).gameObject;
            pickAgain.AddComponent<TweenAlpha>().enabled = false;
            Set(gift, "pickAgainButton", pickAgain);
            Set(gift, "pickAgainVidIcon", Node("VideoIcon", pickAgain));
            // Fills pickAgainIAP1 and pickAgainIAP1Label, then pickAgainIAP2 and
            // pickAgainIAP2Label. Each IAP object sits under the pick-again button.
            foreach (int n in new[] { 1, 2 })
            {
                GameObject iap = Node("IAP" + n, pickAgain);
                Set(gift, "pickAgainIAP" + n, iap);
                Set(gift, "pickAgainIAP" + n + "Label", Add<UILabel>("Price", iap));
            }
            Set(gift, "watchAdContainer", Overlay("WatchAdPopup", gift._container));
            // Fills firstIAPPopup and firstIAPLabel, then secondIAPPopup and secondIAPLabel. Each
            // popup is an overlay holding its message label.
            foreach (string popup in new[] { "first", "second" })
            {
                var tween = Overlay(popup + "IAPPopup", gift._container);
                Set(gift, popup + "IAPPopup", tween);
                Set(gift, popup + "IAPLabel", Add<UILabel>("Message", tween.gameObject));
            }
            Set(gift, "amountOfPicksLabel", Add<UILabel>("PicksLeft", gift._container));
            GameObject message = Node("OverlayMessaging", gift._container, false);
            Set(gift, "overlayMessaging", message);
            foreach (string label in new[] { "overlayMessagingLabel", "newCardLabel", "starsWonLabel" }) Set(gift, label, Add<UILabel>(label, message));
            Set(gift, "overlayConfetti", Add<ParticleSystem>("Confetti", message));
            Set(gift, "overlayStars", Add<ParticleSystem>("Stars", message));
            // Four cards spaced 300 apart about the centre: i from 0 to 3 gives x of -450, -150,
            // 150 and 450. Each card is placed at its tween's from, so it already stands where the
            // move begins. All four tweens start disabled.
            for (int i = 0; i < 4; i++)
            {
                var card = Add<ShopCardExtras>("ShopCard" + i, gift._container);
                var tween = card.gameObject.AddComponent<TweenPosition>();
                tween.from = new Vector3(-450 + 300 * i, 0, 0);
                tween.enabled = false;
                card.transform.localPosition = tween.from;
                Set(card, "tweenPosition", tween);
                var flip = card.gameObject.AddComponent<TweenRotation>();
                flip.to = new Vector3(0, 180, 0);
                flip.enabled = false;
                Set(card, "tweenRotation", flip);
                var fade = card.gameObject.AddComponent<TweenAlpha>();
                fade.to = 0;
                fade.enabled = false;
                Set(card, "tweenAlpha", fade);
                var grow = card.gameObject.AddComponent<TweenScale>();
                grow.enabled = false;
                Set(card, "tweenScale", grow);
                card._sheen = Add<SheenFX>("Sheen", card.gameObject);
                card.cardPopulator = CardFace("Card", card.gameObject);
                // This is the collider CardFace adds to the card's own object, not to the
                // ShopCardExtras object.
                card.boxCollider = card.cardPopulator.GetComponent<BoxCollider>();
                // allShopCards must already hold at least four slots, or this assignment throws
                // IndexOutOfRangeException.
                gift.allShopCards[i] = card;
            }

            // The card collection.
            var shop = Add<CardShopUI>("CardShop", ui);
            shop._container = Node("Container", shop.gameObject, false);
            shop._cardContainer = Node("Cards", shop._container).transform;
            // A card face made with no parent and passed to Engine.MakeAsset. NewCardsWonScreen
            // later receives this same object as genericCardPrefab.
            shop._cardPrefab = Engine.MakeAsset(CardFace("CardPrefab", null).gameObject);
            shop.gameObject.AddComponent<UIWidget>();
            shop._alpha = shop.gameObject.AddComponent<UITweenAlpha>();
            // Each label and progress-bar object is named after the field it fills.
            foreach (string field in new[] { "charsLabel", "ballsLabel", "stagesLabel" }) Set(shop, field, Add<UILabel>(field, shop._container));
            foreach (string field in new[] { "charsProgress", "ballsProgress", "stagesProgress" }) Set(shop, field, Add<UIProgressBar>(field, shop._container));
            shop._selectUI = Node("SelectUI", shop._container);
            Node("SelectButton", shop._selectUI);
            shop._purchaseUI = Node("PurchaseUI", shop._container);
            shop._purchaseStarText = Add<UILabel>("StarCost", Node("StarButton", shop._purchaseUI));
            shop._purchasePriceText = Add<UILabel>("Price", Node("PriceButton", shop._purchaseUI));
            shop.gameOverScreenCard = CardFace("GameOverCard", shop.gameObject);
            Set(menu, "dailySpecialCardPop", CardFace("DailyCard", menuContent));
            Set(menu, "dailySpecialInCardShop", CardFace("DailyCardInShop", shop._container));

            // The store's products, as the billing service would list them.
            foreach (var product in new[] { ("startshopiap1", "500 Stars", "$0.99"), ("startshopiap1special", "Daily 1,500 Stars", "$1.99"),
                ("startshopiap2", "2,000 Stars", "$2.99"), ("startshopiap2special", "Daily 6,000 Stars", "$4.99"), ("startshopiap3", "8,000 Stars", "$7.99"),
                ("startshopiap3special", "Daily 24,000 Stars", "$14.99"), ("giftpick1", "Pick Another", "$0.99"), ("giftpick2", "Pick Another Again", "$1.99") })
                UM_InAppPurchaseManager.InAppProducts.Add(new UM_InAppProduct { id = product.Item1, DisplayName = product.Item2, LocalizedPrice = product.Item3 });

            // Star shop, options, messages, tutorial, end screens and stores.
            var starShop = Add<StarShopUI>("StarShop", ui);
            GameObject starShopContainer = Node("Container", starShop.gameObject, false);
            Set(starShop, "mainContainer", starShopContainer);
            Set(starShop, "mainTweenPos", starShopContainer.AddComponent<TweenPosition>());
            // The tween is fetched back to disable it, because AddComponent's result went straight
            // into Set.
            starShopContainer.GetComponent<TweenPosition>().enabled = false;
            Set(starShop.gameObject.AddComponent<IAPController>(), "loadingScreen", Node("LoadingScreen", starShop.gameObject, false));
            // Each id names its item object and sets its uniqueID; ToArray keeps the order of the
            // list.
            Set(starShop, "allShopItems", new[] { "startshopiap1", "startshopiap1special", "startshopiap2", "startshopiap2special", "startshopiap3", "startshopiap3special" }
                .Select(id => { var item = Add<StarShopSingleItem>(id, starShopContainer); item.uniqueID = id; return item; }).ToArray());
            Add<OptionsScreen>("Options", ui, false);
            // The rate popup is a plain inactive node under the UI root, stored on GameManager.
            Set(game, "makeYouFeelPopup", Node("RateMePopup", ui, false));
            // The message box fades in and out as a whole; each button holds its label.
            var messageBox = Add<MessageBoxController>("MessageBox", ui);
            // The box widget starts fully transparent and its fade runs from 0, so the box stays
            // invisible until the tween plays forward.
            messageBox.gameObject.AddComponent<UIWidget>().alpha = 0;
            var boxFade = messageBox.gameObject.AddComponent<TweenAlpha>();
            boxFade.from = 0;
            boxFade.enabled = false;
            Set(messageBox, "mainAlphaTween", boxFade);
            // Each pair names the button's field and its label's field; the label object takes its
            // field's name and sits under the button widget. Only the centre button also gets a
            // tick sprite.
            foreach (var (button, label) in new[] { ("leftCrossWithLabel", "leftbuttonLabel"), ("rightCrossWithLabel", "rightButtonLabel"), ("centreOkButton", "centreLabel") })
            {
                var widget = Add<UIWidget>(button, messageBox.gameObject);
                Set(messageBox, button, widget);
                Set(messageBox, label, Add<UILabel>(label, widget.gameObject));
                if (button == "centreOkButton") Set(messageBox, "centreTickSprite", Add<UISprite>("centreTickSprite", widget.gameObject));
            }
            var tutorial = Add<TutorialVisualController>("Tutorial", ui);
            Set(tutorial, "mainMenuAlphaPanel", menuPanel.GetComponent<UIPanel>());
            // Makes an inactive tutorial panel with a Message label and assigns it to the named
            // field. It returns the panel so the two shot panels can take ticks and, for the wind
            // panel, the tutorial wind.
            Func<string, string, string, GameObject> step = (field, name, text) => { GameObject g = Node(name, tutorial.gameObject, false); Add<UILabel>("Message", g).text = text; Set(tutorial, field, g); return g; };
            step("mainMenuTutorialOverlay", "Welcome", "Tap to play and hit the crossbar!");
            GameObject noWind = step("perfectShotsNoWindGO", "NoWind", "Hit the crossbar 3 times");
            GameObject withWind = step("perfectShotsWithWingGO", "WithWind", "Now with wind: 3 more hits");
            step("giftBoxSequence", "GiftBox", "Tap your free gift");
            step("cardSelect", "CardSelect", "Open your card collection");
            // Each tick's fill sprite starts empty, at fillAmount 0.
            Func<GameObject, int, TweenFillHelper> tick = (panel, i) => { var t = Add<TweenFillHelper>("Tick" + i, panel); var fill = Add<UISprite>("Fill", t.gameObject); fill.fillAmount = 0; Set(t, "spriteToFill", fill); return t; };
            // Three ticks per panel, matching the three hits each panel's message asks for.
            Set(tutorial, "firstTicks", Enumerable.Range(0, 3).Select(i => tick(noWind, i)).ToArray());
            Set(tutorial, "withWindTicks", Enumerable.Range(0, 3).Select(i => tick(withWind, i)).ToArray());
            // Moves the game-over counter from the menu panel into the inactive GameOver screen,
            // keeping its local transform. Its gift box moves with it, because it was made as the
            // counter's child.
            gameOverGiftCount.transform.SetParent(Add<GameOverScreen>("GameOver", ui, false).transform, false);
            // The counter's parent is now the GameOver object, so the shop's game-over card joins
            // the same screen.
            shop.gameOverScreenCard.transform.SetParent(gameOverGiftCount.transform.parent, false);
            Set(Add<NewCardsWonScreen>("NewCardsWon", ui, false), "genericCardPrefab", shop._cardPrefab);
            var playerStore = Add<PlayerStore>("PlayerStore", ui, false);
            Set(playerStore, "playerCard", Engine.MakeAsset(new GameObject("PlayerCard", typeof(PlayerCardPopulator))));
            var playerScroll = Add<UIScrollView>("ScrollView", playerStore.gameObject);
            Set(playerStore, "scrollView", playerScroll);
            Set(playerStore, "table", playerScroll.gameObject.AddComponent<UITable>());
            Set(playerStore, "centerOnChild", playerScroll.gameObject.AddComponent<UICenterOnChild>());
            GameObject buyPlayer = Node("BuyButton", playerStore.gameObject);
            Set(playerStore, "buyButton", buyPlayer);
            Set(playerStore, "buyButtonCostLabel", Add<UILabel>("Cost", buyPlayer));
            var cardPick = Add<CardShopTemp>("CardPick", ui, false);
            Set(cardPick, "allCards", Enumerable.Range(0, 3).Select(i => Add<TempCardShopCard>("TempCard" + i, cardPick.gameObject)).ToArray());
            // The in-game wind and the tutorial wind under the WithWind panel are built alike; the
            // object's name chooses which GameManager field receives each one.
            foreach (var wind in new[] { Add<WindVisualController>("Wind", inGame.gameObject), Add<WindVisualController>("TutorialWind", withWind) })
            {
                Set(game, wind.name == "Wind" ? "windVisualController" : "tutorialWindVisualController", wind);
                foreach (string arrow in new[] { "windArrow", "windArrow2", "topWindArrow", "topWindArrow2" })
                {
                    var windArrow = Add<WindArrow>(arrow, wind.gameObject);
                    Set(wind, arrow, windArrow);
                    // The arrow art points left; flipped, it points right.
                    foreach (string sprite in new[] { "leftArrow", "rightArrow" })
                    {
                        var arrowSprite = Add<UISprite>(sprite, windArrow.gameObject);
                        arrowSprite.spriteName = "arrow_left";
                        Set(windArrow, sprite, arrowSprite);
                    }
                }
            }
            // Find looks only at direct children, so it returns the in-game controller named Wind,
            // not TutorialWind, which sits under another panel.
            Set(tutorial, "windObject", inGame.transform.Find("Wind").gameObject);

            // The new UI: /UINew/MainMenu with Container, /UINew/InGame whose first child has StarPointPanel/Image.
            GameObject uiNew = new GameObject("UINew", typeof(RectTransform));
            GameObject newMenu = new GameObject("MainMenu", typeof(RectTransform));
            newMenu.transform.SetParent(uiNew.transform, false);
            newMenu.AddComponent<CanvasGroup>();
            newMenu.AddComponent<UINewMainMenu>();
            // Same localisation key as the old menu title, here on a uGUI Text.
            Set(Add<Text>("Title", Node("Container", newMenu)).gameObject.AddComponent<LocalisationHelperUGUI>(), "locKey", "Notification_Title");
            GameObject newInGame = new GameObject("InGame", typeof(RectTransform));
            newInGame.transform.SetParent(uiNew.transform, false);
            // The in-game panel starts inactive, so its star panel and counter stay hidden until
            // it is shown.
            GameObject inGamePanel = Node("Panel", newInGame, false);
            Node("Image", Node("StarPointPanel", inGamePanel)).AddComponent<Image>();
            GameObject counter = Node("StarsCounter", inGamePanel);
            counter.AddComponent<UINewInGameStarsCounter>();
            Add<Text>("Text", counter);
        }

        /// <summary>A popup that fades in from nothing.</summary>
        static TweenAlpha Overlay(string name, GameObject parent)
        {
            var tween = Add<TweenAlpha>(name, parent);
            tween.gameObject.AddComponent<UIWidget>().alpha = 0;
            tween.from = 0;
            // Left disabled, so the popup stays transparent until it plays forward; PlayReverse
            // fades it back to transparent.
            tween.enabled = false;
            return tween;
        }

        /// <summary>A card face: the populator and the widgets it fills.</summary>
        static CardPopulator CardFace(string name, GameObject parent)
        {
            var card = Add<CardPopulator>(name, parent);
            var background = Add<UI2DSprite>("Background", card.gameObject);
            background.sprite2D = Blank();
            // Background and Graphic each get their own material on the Unlit/Transparent Colored
            // shader, so the two never share one material instance.
            background.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            card._background = background;
            var graphic = Add<UI2DSprite>("Graphic", card.gameObject);
            graphic.sprite2D = Blank();
            graphic.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            card._graphic = graphic;
            // Selected, ComingSoon and UnlocksBanner start inactive. The banner's two labels are
            // active under it, so showing the banner shows them too.
            card.selectedSprite = Add<UISprite>("Selected", card.gameObject, false);
            card.comingSoonBand = Add<UITexture>("ComingSoon", card.gameObject, false);
            card.unlocksBanner = Node("UnlocksBanner", card.gameObject, false);
            card.unlocksAtTitle = Add<UILabel>("UnlocksAtTitle", card.unlocksBanner);
            card.unlocksAtLevelLabel = Add<UILabel>("UnlocksAtLevel", card.unlocksBanner);
            // The gift shop reads this collider back as each shop card's boxCollider.
            card.gameObject.AddComponent<BoxCollider>();
            return card;
        }

        /// <summary>The prefabs under Resources: spawns, effects, stadiums.</summary>
        static void Prefabs()
        {
            GameObject ball = Node("Football");
            var body = ball.AddComponent<Rigidbody>();
            // Kinematic, so physics does not move the ball until a script changes it.
            body.isKinematic = true;
            var ballCollider = ball.AddComponent<SphereCollider>();
            // A radius of 0.11 equals the y of every spawn position below, so the ball rests
            // touching y 0.
            ballCollider.radius = 0.11f;
            ballCollider.material.bounciness = 0.5f;
            var football = ball.AddComponent<Football>();
            // Eight spots between z -11 and -25: one centred spot at each end, plus three pairs
            // mirrored in x.
            football._positions.AddRange(new[] { new Vector3(0, 0.11f, -11), new Vector3(-6, 0.11f, -14), new Vector3(6, 0.11f, -14),
                new Vector3(-10, 0.11f, -18), new Vector3(10, 0.11f, -18), new Vector3(0, 0.11f, -20), new Vector3(-4, 0.11f, -25), new Vector3(4, 0.11f, -25) });
            football.spriteRender = Add<SpriteRenderer>("Sprite", ball);
            football.crossbarSpriteRender = Add<SpriteRenderer>("CrossbarSprite", ball);
            // Registered as Spawns/Football; Resources.Load must use that same path.
            Resources.Register("Spawns/Football", ball);

            foreach (Type target in new[] { typeof(Chicken), typeof(Streaker), typeof(Mouse) })
            {
                GameObject g = Node(target.Name);
                var trigger = g.AddComponent<SphereCollider>();
                trigger.isTrigger = true;
                // Every spawn is a trigger sphere, radius 0.1 for Mouse and 0.5 for Chicken and
                // Streaker. Each is registered as Spawns/ plus the type name, for example
                // Spawns/Chicken.
                trigger.radius = target == typeof(Mouse) ? 0.1f : 0.5f;
                g.AddComponent(target);
                Resources.Register("Spawns/" + target.Name, g);
            }
            foreach (string effect in new[] { "PS_Chicken", "PS_Streaker", "PS_Crossbar" })
            {
                GameObject g = Node(effect);
                g.AddComponent<ParticleSystem>().playOnAwake = true;
                Resources.Register("SFX/" + effect, g);
            }
            // Loads the crossbar effect registered just above and hangs the shot description label
            // on it, so every copy of PS_Crossbar carries its own label and randomiser.
            var praise = Add<UILabel>("ShotDescription", (GameObject)Resources.Load("SFX/PS_Crossbar"));
            Set(praise.gameObject.AddComponent<ShotDescriptionRandomiser>(), "labelToLocalise", praise);
            // Nine stadiums are built alike, but Build instantiates only the one named Stadium.
            // Each has Goal, then Crossbar under it, and Build finds the goal as the crossbar's
            // parent.
            foreach (string name in new[] { "Stadium", "Rio", "Farmyard", "Beach", "Jungle", "Igloo", "Castle", "Volcano", "Moon" })
            {
                GameObject root = Node(name);
                var stadium = root.AddComponent<Stadium>();
                GameObject goal = Node("Goal", root);
                GameObject bar = Node("Crossbar", goal);
                // A world position; since Goal and the root sit at the origin, the local position
                // is the same.
                bar.transform.position = CrossbarPosition;
                bar.AddComponent<BoxCollider>().size = new Vector3(7.32f, 0.12f, 0.12f);
                stadium.crossBar = bar;
                stadium.crowd = Add<CrowdController>("Crowd", root);
                stadium.scoreboardImage = Add<SpriteRenderer>("Scoreboard", root);
                Resources.Register(name, root);
            }
        }
    }
}
