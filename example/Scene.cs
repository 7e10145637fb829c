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
        public static readonly Vector3 CrossbarPosition = new Vector3(0, 2.44f, 0);

        static GameObject Node(string name, GameObject parent = null, bool active = true)
        {
            var g = new GameObject(name);
            if (parent != null) g.transform.SetParent(parent.transform, false);
            g.SetActive(active);
            return g;
        }

        static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component
        {
            return Node(name, parent, active).AddComponent<T>();
        }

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
            Prefabs();

            // The managers: one object named GameManagers, tagged _Manager.
            GameObject managers = Node("GameManagers");
            managers.tag = "_Manager";
            var logic = managers.AddComponent<CardLogic>();
            logic.Cards = JsonConvert.DeserializeAnonymousType(File.ReadAllText(Path.Combine(Resources.Folder, "Cards.json")), new { Cards = new System.Collections.Generic.List<CardLogic.CardStats>() }).Cards;
            foreach (CardLogic.CardStats card in logic.Cards) card._graphic = Blank();
            var game = managers.AddComponent<GameManager>();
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
            cameraObject.AddComponent<CameraEffects>();
            cameraObject.AddComponent<ColourTone>();
            Set(game, "mainCamera", camera);
            Set(game, "crossbarCamera", Add<Camera>("CrossbarCamera"));
            Add<EventSystem>("EventSystem");
            Add<Player>("Player");
            GameObject stadium = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Stadium"));
            stadium.name = "Stadium";
            Set(game, "currentStadium", stadium);
            Set(game, "_crossbar", stadium.GetComponent<Stadium>().crossBar);
            Set(game, "_goal", stadium.GetComponent<Stadium>().crossBar.transform.parent.gameObject);
            game.splatObject = Node("Splat", cameraObject);
            game.splatObject.AddComponent<SplatObjectMaterialHolder>();

            // The UI kit's root.
            GameObject ui = Node("UI Root");
            ui.AddComponent<UIRoot>();
            ui.AddComponent<UIPanel>();
            var menu = Add<MainMenuManager>("MainMenu", ui);
            GameObject menuPanel = Node("MainMenuPanel", menu.gameObject);
            menuPanel.AddComponent<UIPanel>();
            var menuAlpha = menuPanel.AddComponent<TweenAlpha>();
            menuAlpha.enabled = false;
            Node("Panel", menuPanel);
            Set(menu, "mainMenuAlphaTween", menuAlpha);
            Set(menu, "mainMenuMainPanel", menuPanel.GetComponent<UIPanel>());
            var ballSprite = Add<UI2DSprite>("BallSprite", menuPanel);
            ballSprite.sprite2D = Blank();
            Set(menu, "ballSprite", ballSprite);
            var giftCount = Add<GiftCountFX>("GiftCount", menuPanel);
            var gameOverGiftCount = Add<GiftCountFX>("GameOverGiftCount", menuPanel);
            Set(menu, "giftCountFX", giftCount);
            Set(menu, "GOgiftCountFX", gameOverGiftCount);
            var input = Add<InputController>("Input", ui);
            var powerBar = Add<UIProgressBar>("PowerBar", input.gameObject);
            powerBar.gameObject.AddComponent<UISprite>().height = 600;
            Set(input, "barFillAmount", powerBar);
            var inGame = Add<InGameUIController>("InGame", ui, false);
            Set(menu, "inGameUI", inGame.gameObject);
            Add<UIController>("CrossbarView", ui);

            // The gift shop and its four cards, whose position tweens start at distinct x.
            var gift = Add<GiftShopUI>("GiftShop", ui);
            gift._container = Node("Container", gift.gameObject, false);
            Set(gift, "giftBoxTextures", Enumerable.Range(0, Enum.GetValues(typeof(GiftQuality)).Length).Select(i => Blank()).ToArray());
            gift._giftCounter = giftCount;
            gift._giftCounterGameOverScreen = gameOverGiftCount;
            for (int i = 0; i < 4; i++)
            {
                var card = Add<ShopCardExtras>("ShopCard" + i, gift._container);
                var tween = Add<TweenPosition>("Tween", card.gameObject);
                tween.from = new Vector3(-450 + 300 * i, 0, 0);
                tween.enabled = false;
                Set(card, "tweenPosition", tween);
                card.cardPopulator = CardFace("Card", card.gameObject);
                card.boxCollider = card.cardPopulator.GetComponent<BoxCollider>();
                gift.allShopCards[i] = card;
            }

            // The card collection.
            var shop = Add<CardShopUI>("CardShop", ui);
            shop._container = Node("Container", shop.gameObject, false);
            shop._cardContainer = Node("Cards", shop._container).transform;
            shop._cardPrefab = Engine.MakeAsset(CardFace("CardPrefab", null).gameObject);
            shop.gameOverScreenCard = CardFace("GameOverCard", shop.gameObject);
            Set(menu, "dailySpecialCardPop", CardFace("DailyCard", menuPanel));
            Set(menu, "dailySpecialInCardShop", CardFace("DailyCardInShop", shop._container));

            // The store's products, as the billing service would list them.
            foreach (var product in new[] { ("startshopiap1", "500 Stars", "$0.99"), ("startshopiap1special", "Daily 1,500 Stars", "$1.99"),
                ("startshopiap2", "2,000 Stars", "$2.99"), ("startshopiap2special", "Daily 6,000 Stars", "$4.99"), ("startshopiap3", "8,000 Stars", "$7.99"),
                ("startshopiap3special", "Daily 24,000 Stars", "$14.99"), ("giftpick1", "Pick Another", "$0.99"), ("giftpick2", "Pick Another Again", "$1.99") })
                UM_InAppPurchaseManager.InAppProducts.Add(new UM_InAppProduct { id = product.Item1, DisplayName = product.Item2, LocalizedPrice = product.Item3 });

            // Star shop, options, messages, tutorial, end screens and stores.
            var starShop = Add<StarShopUI>("StarShop", ui);
            Set(starShop, "allShopItems", new[] { "startshopiap1", "startshopiap1special", "startshopiap2", "startshopiap2special", "startshopiap3", "startshopiap3special" }
                .Select(id => { var item = Add<StarShopSingleItem>(id, starShop.gameObject); item.uniqueID = id; return item; }).ToArray());
            Add<OptionsScreen>("Options", ui);
            Add<MessageBoxController>("MessageBox", ui);
            var tutorial = Add<TutorialVisualController>("Tutorial", ui);
            Set(tutorial, "mainMenuAlphaPanel", menuPanel.GetComponent<UIPanel>());
            Set(tutorial, "firstTicks", Enumerable.Range(0, 3).Select(i => Add<TweenFillHelper>("Tick" + i, tutorial.gameObject)).ToArray());
            Set(tutorial, "withWindTicks", Enumerable.Range(0, 3).Select(i => Add<TweenFillHelper>("WindTick" + i, tutorial.gameObject)).ToArray());
            Add<GameOverScreen>("GameOver", ui, false);
            Add<NewCardsWonScreen>("NewCardsWon", ui, false);
            Add<PlayerStore>("PlayerStore", ui, false);
            var cardPick = Add<CardShopTemp>("CardPick", ui, false);
            Set(cardPick, "allCards", Enumerable.Range(0, 3).Select(i => Add<TempCardShopCard>("TempCard" + i, cardPick.gameObject)).ToArray());
            Add<WindVisualController>("Wind", ui);
            Set(game, "tutorialWindVisualController", Add<WindVisualController>("TutorialWind", tutorial.gameObject));

            // The new UI: /UINew/MainMenu with Container, /UINew/InGame whose first child has StarPointPanel/Image.
            GameObject uiNew = new GameObject("UINew", typeof(RectTransform));
            GameObject newMenu = new GameObject("MainMenu", typeof(RectTransform));
            newMenu.transform.SetParent(uiNew.transform, false);
            newMenu.AddComponent<CanvasGroup>();
            newMenu.AddComponent<UINewMainMenu>();
            Node("Container", newMenu);
            GameObject newInGame = new GameObject("InGame", typeof(RectTransform));
            newInGame.transform.SetParent(uiNew.transform, false);
            GameObject inGamePanel = Node("Panel", newInGame, false);
            Node("Image", Node("StarPointPanel", inGamePanel)).AddComponent<Image>();
            GameObject counter = Node("StarsCounter", inGamePanel);
            counter.AddComponent<UINewInGameStarsCounter>();
            Add<Text>("Text", counter);
        }

        /// <summary>A card face: the populator and the widgets it fills.</summary>
        static CardPopulator CardFace(string name, GameObject parent)
        {
            var card = Add<CardPopulator>(name, parent);
            var background = Add<UI2DSprite>("Background", card.gameObject);
            background.sprite2D = Blank();
            background.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            card._background = background;
            var graphic = Add<UI2DSprite>("Graphic", card.gameObject);
            graphic.sprite2D = Blank();
            graphic.material = new Material(Shader.Find("Unlit/Transparent Colored"));
            card._graphic = graphic;
            card.gameObject.AddComponent<BoxCollider>();
            return card;
        }

        /// <summary>The prefabs under Resources: spawns, effects, stadiums.</summary>
        static void Prefabs()
        {
            GameObject ball = Node("Football");
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<SphereCollider>().radius = 0.11f;
            var football = ball.AddComponent<Football>();
            football._positions.AddRange(new[] { new Vector3(0, 0.11f, -11), new Vector3(-6, 0.11f, -14), new Vector3(6, 0.11f, -14),
                new Vector3(-10, 0.11f, -18), new Vector3(10, 0.11f, -18), new Vector3(0, 0.11f, -20), new Vector3(-4, 0.11f, -25), new Vector3(4, 0.11f, -25) });
            football.spriteRender = Add<SpriteRenderer>("Sprite", ball);
            football.crossbarSpriteRender = Add<SpriteRenderer>("CrossbarSprite", ball);
            Resources.Register("Spawns/Football", ball);

            foreach (Type target in new[] { typeof(Chicken), typeof(Streaker), typeof(Mouse) })
            {
                GameObject g = Node(target.Name);
                var trigger = g.AddComponent<SphereCollider>();
                trigger.isTrigger = true;
                trigger.radius = target == typeof(Mouse) ? 0.1f : 0.5f;
                g.AddComponent(target);
                Resources.Register("Spawns/" + target.Name, g);
            }
            foreach (string effect in new[] { "PS_Chicken", "PS_Streaker", "PS_Crossbar" })
            {
                GameObject g = Node(effect);
                g.AddComponent<ParticleSystem>();
                Resources.Register("SFX/" + effect, g);
            }
            foreach (string name in new[] { "Stadium", "Rio", "Farmyard", "Beach", "Jungle", "Igloo", "Castle", "Volcano", "Moon" })
            {
                GameObject root = Node(name);
                var stadium = root.AddComponent<Stadium>();
                GameObject goal = Node("Goal", root);
                GameObject bar = Node("Crossbar", goal);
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
