/*
 * Runs the gift-opening flow. A gift request checks the player's stars, waits two seconds, then
 * deals a pack from InventoryManager onto the four shop cards. A chain of coroutines then flips
 * the cards face down and shuffles them. When shuffling ends, the cards become clickable. PickCard
 * gives the chosen card and shows a pick-again button whose action depends on how many cards are
 * left in the pack: first a video ad, then a first purchase, then a second purchase.
 * currentShuffleCount is shared state that controls both card clicks and closing the window. The
 * class also handles gift box quality upgrades bought with stars, and the overlay shown after a
 * pick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class GiftShopUI : MonoBehaviour
{
    //--------------------------
    //        PERSONALS
    //---------------------------
    public Common _Common;
    public GameObject _container;
    /// <summary>
    /// Counts shuffle passes. It is reset to 0 on each opening, and the window can only be closed
    /// once it reaches 3.
    /// </summary>
    private int currentShuffleCount = 0;
    /// <summary>
    /// Set when the gift window opens. Update handles Escape for the window only while this is
    /// true.
    /// </summary>
    public bool _isActive = false;
    public UITweenAlpha _alpha;

    /// <summary>
    /// Four slots, one for each position swapped during shuffling. The dealt pack must not hold
    /// more cards than this.
    /// </summary>
    [SerializeField]
    public ShopCardExtras[] allShopCards = new ShopCardExtras[4];

    /// <summary>
    /// Indexed by the integer value of GiftQuality, so the entries must follow the enum's order
    /// with one sprite per quality.
    /// </summary>
    [SerializeField]
    private Sprite[] giftBoxTextures;

    [SerializeField]
    private TweenAlpha starPurchaseOverlayTween;

    // BUTTONS ON GIFT SCREEN
    [SerializeField]
    private GameObject homeButton;

    [SerializeField]
    private GameObject pickAgainButton;

    [SerializeField]
    private GameObject pickAgainVidIcon;

    [SerializeField]
    private GameObject pickAgainIAP1;

    [SerializeField]
    private GameObject pickAgainIAP2;

    [SerializeField]
    private UILabel pickAgainIAP1Label;

    [SerializeField]
    private UILabel pickAgainIAP2Label;

    [SerializeField]
    private TweenAlpha watchAdContainer;

    [SerializeField]
    private TweenAlpha giftUpgradePurchaseOverlay;

    [SerializeField]
    private UILabel giftUpgradeCostLabel;

    [SerializeField]
    private UI2DSprite mainmenuGiftTexture;

    [SerializeField]
    private UI2DSprite gameOverGiftTexture;

    [SerializeField]
    private UITexture buttonSmallGiftBox;

    [SerializeField]
    private UITexture buttonLargeGiftBox;

    [SerializeField]
    private GameObject upgradeGiftBoxButton;

    [SerializeField]
    private TweenAlpha firstIAPPopup;

    [SerializeField]
    private UILabel firstIAPLabel;

    [SerializeField]
    private TweenAlpha secondIAPPopup;

    [SerializeField]
    private UILabel secondIAPLabel;

    /// <summary>
    /// These flags track which pick-again popup is open, so Escape closes the popups rather than
    /// the whole window.
    /// </summary>
    private bool isWatchAdShowing = false;
    private bool isIAP1showing = false;
    private bool isIAP2showing = false;
    /// <summary>
    /// Prevents a second delayed opening from starting while one is already pending.
    /// </summary>
    private bool waitingBeforeOpening = false;

    [SerializeField]
    private TweenAlpha spinRaysAlpha;

    public GiftCountFX _giftCounter;
    public GiftCountFX _giftCounterGameOverScreen;

    [SerializeField]
    private GameObject loadingScreen;

    //----------------------------
    //          BOAT LOAD O METHODS
    //-----------------------------

    public bool ClickedGiftFromMainMenu()
    {
        // Returns true only when a free gift was available and the opening flow started.
        return GiftBoxSelected();
    }

    /// <summary>
    /// Set in ActuallyGiveCard and read later by EnableGiftShopOverlayMessaging to choose which
    /// message to show.
    /// </summary>
    private bool showNewCardMessage;

    /// <summary>
    /// wasFree only changes which analytics event is sent. The star check below applies in both
    /// cases.
    /// </summary>
    public void EnableGiftWindow(bool wasFree = false)
    {
        // PREPARE FOR STARS
        if (!wasFree)
        {
            Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                { "GiftSelected", "LockedGiftOpened" }
            };

            Analytics.CustomEvent("Gifts", eventData);
        }
        else
        {
            Dictionary<string, object> eventData = new Dictionary<string, object>
            {
                { "GiftSelected", "FreeGiftOpened" }
            };

            Analytics.CustomEvent("Gifts", eventData);
        }

        // CHECK IF ENOUGH STARS, IF NO OPEN THE STAR SHOP MENU
        if (Singleton<ScoreManager>.Instance.Stars < Singleton<InventoryManager>.Instance.FreeGiftStarCost)
        {
            // With too few stars, the star shop opens and the method returns here, so nothing else
            // about the gift changes.
            _Common._MAIN.OpenStarShop();

            // GAME ANALYTICS EVENT
            Dictionary<string, object> eventData2 = new Dictionary<string, object>
            {
                { "StarShopOpened", "FromLockedGift" }
            };
            Analytics.CustomEvent("StarShop", eventData2);

            return;
        }

        CloseStarPurchaseScreen();
        _Common._MAIN.DisableGift();

        // Calls made during the two-second wait are ignored, because the flag stays set until
        // WaitThenOpenGiftShop clears it.
        if (!waitingBeforeOpening)
        {
            waitingBeforeOpening = true;
            StartCoroutine(WaitThenOpenGiftShop());
        }
    }

    /// <summary>
    /// Waits two seconds, then hides the main menu, shows the window with the pick-again button
    /// hidden, deals the pack and starts the deal animation.
    /// </summary>
    private IEnumerator WaitThenOpenGiftShop()
    {
        yield return new WaitForSeconds(2f);
        waitingBeforeOpening = false;
        _Common._MAIN.DismissMainMenu();
        _container.SetActive(true);
        pickAgainButton.SetActive(false);
        _isActive = true;
        // Resetting the count here restarts the four-pass shuffle for the new pack.
        currentShuffleCount = 0;

        // SOCIAL
        Singleton<InventoryManager>.Instance.GetSettings().AchievementGiftCounter++;

        // ONCE 5 GIFTS HAVE BEEN OPENED, UNLOCK THE ACHIEVEMENT
        if (Singleton<InventoryManager>.Instance.GetSettings().AchievementGiftCounter > 4)
        {
            // The counter goes up on every opening, so this unlock call runs on the fifth opening
            // and on every opening after it.
            SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.UnlockAchievement("Open5Gifts");
        }

        // Pick-again prices are read from the store's product list. If a product is missing, its
        // label keeps its old text.
        foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
        {
            if (product.id == "giftpick1")
            {
                pickAgainIAP1Label.text = product.LocalizedPrice;
            }
            if (product.id == "giftpick2")
            {
                pickAgainIAP2Label.text = product.LocalizedPrice;
            }
        }

        List<CardLogic.CardStats> pack = Singleton<InventoryManager>.Instance.OpenPack();
        // Each dealt card replaces the card in the same slot. Colliders stay off so cards cannot
        // be clicked until shuffling ends.
        for (int i = 0; i < pack.Count; i++)
        {
            allShopCards[i].cardPopulator._thisCard = pack[i];
            allShopCards[i].cardPopulator.ResetAllCardLayerDepths();
            allShopCards[i].boxCollider.enabled = false;
            allShopCards[i].cardPopulator.PopulateCard();
            allShopCards[i].cardPopulator.ResizeAndReposition();
            // The new-card badge shows only for cards that are not owned and are not rewards.
            if (Singleton<InventoryManager>.Instance.IsOwned(allShopCards[i].cardPopulator._thisCard._guid) || allShopCards[i].cardPopulator._thisCard._type == CardType.Reward)
            {
                allShopCards[i].newCardBacking.enabled = false;
                allShopCards[i].newCardLabel.enabled = false;
            }
            else
            {
                allShopCards[i].newCardLabel.enabled = true;
                allShopCards[i].newCardBacking.enabled = true;
            }
        }

        _alpha.FadeIn(this.gameObject);
        StartCoroutine(WaitTimeThenFlipCardsFaceDown());
    }

    /// <summary>
    /// Does nothing until the shuffle count reaches 3, so the window cannot be closed partway
    /// through the animation.
    /// </summary>
    public void DismissGiftWindow() //"Home" button (X button in top left corner)
    {
        // Dismiss
        if (currentShuffleCount >= 3)
        {
            watchAdContainer.PlayReverse();
            firstIAPPopup.PlayReverse();
            secondIAPPopup.PlayReverse();

            isWatchAdShowing = false;
            isIAP1showing = false;
            isIAP2showing = false;

            _container.SetActive(false);
            _isActive = false;
            _alpha.FadeOut();
            // Card tweens are reset so the next opening starts from the dealt layout.
            foreach (ShopCardExtras card in allShopCards)
            {
                card.ResetAllTweens();
            }

            // Playing forward and then resetting leaves the rays tween at its start before it is
            // disabled.
            spinRaysAlpha.PlayForward();
            spinRaysAlpha.ResetToBeginning();
            spinRaysAlpha.enabled = false;

            _Common._MAIN.EnableMainMenu();
            // Checks the free gift again so the counters switch to a countdown or a glow to match
            // the new state.
            StartCoroutine(CheckGift());

            Singleton<InventoryManager>.Instance.IncrementTimesThroughGiftShop();
            // Equality means the rate popup appears only on the fifth pass through the shop, not
            // on later ones.
            if (Singleton<InventoryManager>.Instance.TimesThroughGiftShop() == 5)
            {
                Singleton<GameManager>.Instance.ShowRateMePopup();
            }
            if (Singleton<GameManager>.Instance.TutorialStage == TutorialEnum.Waiting)
            {
                Singleton<GameManager>.Instance.SetTutorialToCharSelect();
            }
        }
    }

    public void SpinRaysFinished()
    {
        spinRaysAlpha.PlayReverse();
    }

    private void Start()
    {
        StartCoroutine(CheckGift());
    }

    private IEnumerator CheckGift()
    {
        // Waits until the end of the frame before reading the inventory's free gift flag.
        yield return new WaitForEndOfFrame();
        // With a free gift, both counters stop and glow. Otherwise the main menu counter counts
        // down and the game-over counter is set to start when it wakes.
        if (Singleton<InventoryManager>.Instance.FreeGiftAvailable)
        {
            _giftCounter.StopCountdown();
            _giftCounter._glow.PlayGlowEffect();
            _giftCounterGameOverScreen.StopCountdown();
            _giftCounterGameOverScreen._glow.PlayGlowEffect();
        }
        else
        {
            _giftCounter._glow.StopGlowEffect();
            _giftCounter.StartCountdown();
            _giftCounterGameOverScreen.SetCountdownToStartOnAwake();
        }

        UpgradeBoxVisuals();
    }

    /// <summary>
    /// Starts the deal animation: turn colliders off, wait one second, flip every card face down,
    /// then begin the first centring pass.
    /// </summary>
    private IEnumerator WaitTimeThenFlipCardsFaceDown() //Deal ANIMATION CODE
    {
        foreach(ShopCardExtras shopCard in allShopCards)
        {
            shopCard.boxCollider.enabled = false;
        }

        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(1.0f));
        foreach(ShopCardExtras shopCard in allShopCards)
        {
            shopCard.PlayTweenRotationForwards();
        }

        // This is started rather than awaited, so this coroutine ends while the chain carries on.
        StartCoroutine(WaitForRotationThenTranslateToCenter(1.0f));
    }

    /// <summary>
    /// One shuffle pass: after waitTime, play the whoosh and move every card to the centre. The
    /// first pass waits 1 second and later passes wait 0.25 seconds.
    /// </summary>
    private IEnumerator WaitForRotationThenTranslateToCenter(float waitTime)
    {
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(waitTime));
        Singleton<AudioManager>.Instance.Play("Swhoosh2", AudioType.SFX_Single, 1f, 1f);
        foreach(ShopCardExtras shopCard in allShopCards)
        {
            shopCard.PlayTweenPositionForwards();
        }

        StartCoroutine(WaitForCenteringThenTranslateBack());
    }

    private IEnumerator WaitForCenteringThenTranslateBack()
    {
        yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.15f));

        // Collects each card's home position (its position tween's from value), one per slot.
        Vector3[] backToPosition = new Vector3[4];
        for (int i = 0; i < backToPosition.Length; i++)
        {
            backToPosition[i] = allShopCards[i].GetTweenPos().from;
        }

        foreach (ShopCardExtras shopCard in allShopCards)
        {
            bool hasAssigned = false;
            int randUsed = 0;

            //Randomize where each card goes within its array
            while (!hasAssigned)
            {
                // Random slots are drawn until an unused one turns up. A used slot is marked by
                // zeroing its position, so each home position goes to exactly one card. This
                // depends on no home position having an x of 0.
                randUsed = NGUITools.RandomRange(0, backToPosition.Length - 1);

                if (backToPosition[randUsed].x != 0)
                {
                    shopCard.SetTweenFrom(backToPosition[randUsed]);
                    backToPosition[randUsed] = new Vector3(0, 0, 0);
                    hasAssigned = true;
                }
            }
        }

        foreach(ShopCardExtras shopCard in allShopCards)
        {
            // Each card moves from the centre to its newly assigned home position.
            shopCard.PlayTweenPositionBackwards(); //This is beginning of after picking animation.
                // On the pass where the count is already 3, the cards become clickable, get a
                // sheen and start twitching, and no further pass is scheduled.
                if (currentShuffleCount >= 3)
            {
                shopCard.boxCollider.enabled = true;
                shopCard._sheen.EffectSheen(shopCard.transform, true, 1f);
                shopCard.twitchRotation.PlayForward();
            }
        }
        // Trace: counts 0, 1 and 2 each schedule another pass and increment, so the fourth pass is
        // the one that enables the cards. That gives four shuffles per opening.
        if (currentShuffleCount < 3)
        {
            StartCoroutine(WaitForRotationThenTranslateToCenter(0.25f));
            currentShuffleCount++;
        }

    }

    /// <summary>
    /// Flips every card face up on the next frame.
    /// </summary>
    private IEnumerator WaitTimeThenFlipCardsFaceUp()
    {
        yield return null;

        foreach (ShopCardExtras shopCard in allShopCards)
        {
            shopCard.PlayTweenRotationBackwards();
        }
    }

    public void GiftCounterComplete()
    {

    }

    // PRESS BUTTONS
    private bool GiftBoxSelected()
    {
        // A free gift opens the window straight away and returns true. Otherwise the star purchase
        // overlay is shown and false is returned.
        if (Singleton<InventoryManager>.Instance.FreeGiftAvailable)
        {
            EnableGiftWindow(true);
            return true;
        }
        else
        {
            starPurchaseOverlayTween.PlayForward();
        }
        return false;
    }

    /// <summary>
    /// Gives the clicked card. It handles the forced-pick case, marks new cards, records the pick
    /// in the inventory, flips the card face up and sets up the pick-again button.
    /// </summary>
    public void ActuallyGiveCard(ShopCardExtras _theCard)
    {
        Singleton<AudioManager>.Instance.Play("on_hit_of card", AudioType.SFX_Single, 1f, 1f);

        // When ForceEpic is set, the card named "Farmer Jack" moves into the clicked slot. The
        // clicked slot's card, fetched from the inventory by guid, moves to that card's old slot.
        // The player therefore receives the named card whichever card they clicked.
        if(_Common._INVENTORY.ForceEpic)
        {
            if(_theCard.cardPopulator._thisCard._name != "Farmer Jack")
            {
                string guid1 = _theCard.cardPopulator._thisCard._guid;
                CardLogic.CardStats cardInvCopy = Singleton<InventoryManager>.Instance.GetCard(guid1);

                foreach (ShopCardExtras sC in allShopCards)
                {
                    if (sC.cardPopulator._thisCard._name == "Farmer Jack")
                    {
                        _Common._SHOP.PickCard(sC.cardPopulator);
                        _theCard.cardPopulator._thisCard = sC.cardPopulator._thisCard;
                        _theCard.cardPopulator.Repopulate();
                        _theCard.cardPopulator.ResizeAndReposition();

                        sC.cardPopulator._thisCard = cardInvCopy;
                        sC.cardPopulator.Repopulate();
                        sC.cardPopulator.ResizeAndReposition();
                        break;
                    }
                }
            }

            // The intro notification is scheduled whenever ForceEpic is set, even if the clicked
            // card was already the named one.
            StartCoroutine(WaitASecondThenSpawnFirstCardMessage());
        }

        // Checks the card now shown, after any swap above. Cards that are not owned and are not
        // rewards fade in and are passed to the shop's PickCard.
        if (!_Common._INVENTORY.IsOwned(_theCard.cardPopulator._thisCard._guid) && _theCard.cardPopulator._thisCard._type != CardType.Reward)
        {

            _theCard.cardPopulator.SetColourToFadeIn();
            showNewCardMessage = true;
            _Common._SHOP.PickCard(_theCard.cardPopulator);
        }
        else
        {
            if (_theCard.cardPopulator._thisCard._type == CardType.Reward)
            {
                showNewCardMessage = true; // We always want to display messaging for receiving the stars.
            }
            else
            {
                showNewCardMessage = false;
            }
        }

        // The inventory records the pick for every card, whether owned or not.
        _Common._INVENTORY.PickCard(_theCard.cardPopulator._thisCard._guid);

        _theCard.PlayTweenRotationBackwards();
        _theCard.cardPopulator.SetAllCardLayerDepthsForward();

        // Turn on watch video and activate states.
        pickAgainButton.GetComponent<TweenAlpha>().ResetToBeginning();
        pickAgainButton.GetComponent<TweenAlpha>().PlayForward();
        pickAgainButton.SetActive(true);
        // The pack size after the pick chooses the pick-again action: 3 left shows the video icon,
        // 2 the first purchase, and 1 the second purchase. PressPickAgainButton and
        // ShowAdContainer use the same mapping.
        if (_Common._INVENTORY.Pack.Count == 3)
        {
            pickAgainVidIcon.SetActive(true);
            pickAgainIAP1.SetActive(false);
            pickAgainIAP2.SetActive(false);
        }
        if (_Common._INVENTORY.Pack.Count == 2)
        {
            pickAgainVidIcon.SetActive(false);
            pickAgainIAP1.SetActive(true);
            pickAgainIAP2.SetActive(false);
        }
        if (_Common._INVENTORY.Pack.Count == 1)
        {
            pickAgainVidIcon.SetActive(false);
            pickAgainIAP1.SetActive(false);
            pickAgainIAP2.SetActive(true);
        }

        // We've already picked a card, since we're at the stage that we can see the picking box, so we display the number
        // of card picks remaining, until it is empty.
        amountOfPicksLabel.text = "0x";

        // We wanna do something juicy to indicate selection! !
        spinRaysAlpha.PlayForward();
    }

    private IEnumerator WaitASecondThenSpawnFirstCardMessage()
    {
        // Uses unscaled time, so the one-second delay holds even when the time scale changes.
        yield return new WaitForSecondsRealtime(1f);
        Singleton<GameManager>.Instance.messageBoxController.SpawnNotification(MessageBoxController.Style.OneButtonCentre, "Each card changes the game in a fun way. Can you unlock them all?", null, null, "Yes!", "Yes!", true);
    }

    public void PickCard(ShopCardExtras _card)
    {

        // Sheens on all cards stop before the pick is tried.
        foreach(ShopCardExtras sC in allShopCards)
        {

            sC._sheen.StopSheen();
        }
        // When no pick is allowed, the click opens the popup that matches the remaining pack size
        // instead.
        if (_Common._INVENTORY.CanPick)
        {
            ActuallyGiveCard(_card);
            _card._sheen.EffectSheen(_card.transform, false, 0.5f);

            // Epic and Legendary picks add a silver or golden scene effect on top of the card's
            // sheen.
            if(_card.cardPopulator._thisCard._class == CardClass.Epic)
            {
                SceneEffects.instance.EffectSilverCard();
            }
            else if (_card.cardPopulator._thisCard._class == CardClass.Legendary)
            {
                SceneEffects.instance.EffectGoldenCard();
            }
        }
        else
        {
            ShowAdContainer();
        }
    }

    // IF THE USER FINISHES PURCHASING
    private void OnPickFinalPurchaseFinished(UM_PurchaseResult result)
    {
        // The handler unsubscribes first, so it runs for this one purchase result only.
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPickFinalPurchaseFinished;
        if (result.isSuccess)
        {
            _Common._INVENTORY.PickAgain();
        }
        else
        {
            Singleton<GameManager>.Instance.SpawnIAPWentWrong();
        }
        // The loading screen hides whether the purchase succeeded or failed.
        loadingScreen.SetActive(false);
    }

    // IF THE USER FINISHES PURCHASING
    private void OnPickAnotherPurchaseFinished(UM_PurchaseResult result)
    {
        // Works the same way as the final-pick handler, but is tied to the first purchase.
        UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPickAnotherPurchaseFinished;
        if (result.isSuccess)
        {
            _Common._INVENTORY.PickAgain();
        }
        else
        {
            Singleton<GameManager>.Instance.SpawnIAPWentWrong();
        }
        loadingScreen.SetActive(false);
    }

    public void SetButtonNormalAlpha()
    {
        // Copies the home button's default colour but takes the alpha from the pick-again fade
        // tween, so the button's normal state keeps the faded alpha.
        Color oldColor = homeButton.GetComponent<UIButton>().defaultColor;
        pickAgainButton.GetComponent<UIButton>().defaultColor = new Color(oldColor.r,oldColor.g,oldColor.b,pickAgainButton.GetComponent<TweenAlpha>().value);
    }

    // WHILE THE PURCHASE OF GIFT BOXES SCREEN IS OPEN
    void Update()
    {
        // Each overlay is checked on its own by whether its tween value is above zero, meaning it
        // is at least partly shown.
        if (giftUpgradePurchaseOverlay.value > 0)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseGiftUpgradeStarPurchase();
            }
        }

        if (starPurchaseOverlayTween.value > 0)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                CloseStarPurchaseScreen();
            }
        }

        // The pick-again button hides whenever a pick is allowed or the pack is empty. "1x" is
        // shown only when a pick is allowed and cards remain.
        if (_Common._INVENTORY.CanPick || _Common._INVENTORY.Pack.Count == 0)
        {
            pickAgainButton.SetActive(false);

            if(_Common._INVENTORY.Pack.Count != 0)
            {
                amountOfPicksLabel.text = "1x";
            }
        }

        if (_isActive)
        {
            // Escape is ignored while options are open. If a popup is open, Escape closes all
            // popups; otherwise it tries to close the window, which still waits for the shuffle to
            // finish.
            if (Input.GetKeyDown(KeyCode.Escape) && !_Common._OPTIONS.isOptionsOpen)  
            {
                if (!isWatchAdShowing && !isIAP1showing && !isIAP2showing)
                {
                    DismissGiftWindow();
                }
                else
                {
                    CloseAdContainer();
                    CloseFirstIAPPopup();
                    CloseSecondIAPPopup();
                }
            }
        }
    }

    // IF THE USER PURCHASES A CARD REFRESH
    public void ShowAdContainer()
    {
        // These show new IAP

        if (_Common._INVENTORY.Pack.Count == 2)
        {
            // The price is formatted into the localized message. If the product is missing, the
            // label keeps its old text.
            foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
            {
                if (product.id == "giftpick1")
                {
                    firstIAPLabel.text = Singleton<GameManager>.Instance.LocManager.GetFormattedString("Message_PickAnotherForIAP1",product.LocalizedPrice.ToString());
                }
            }
            firstIAPPopup.PlayForward();
            isIAP1showing = true;
        }
        else if (_Common._INVENTORY.Pack.Count == 1)
        {
            secondIAPPopup.PlayForward();
            isIAP2showing = true;

            foreach (UM_InAppProduct product in UM_InAppPurchaseManager.InAppProducts)
            {
                if (product.id == "giftpick2")
                {
                    secondIAPLabel.text = Singleton<GameManager>.Instance.LocManager.GetFormattedString("Message_PickAnotherForIAP1", product.LocalizedPrice.ToString());
                }
            }
        }
        else
        {
            // Any other pack size, including 3, shows the watch-ad popup.
            watchAdContainer.PlayForward();
            isWatchAdShowing = true;
        }
    }
    
    /// <summary>
    /// Follows the same pack-size mapping as the pick-again visuals. Other pack sizes do nothing.
    /// </summary>
    public void PressPickAgainButton()
    {
        if (_Common._INVENTORY.Pack.Count == 3)
        {
            WatchAdvert();
        }
        else if (_Common._INVENTORY.Pack.Count == 2)
        {
            FirstIAPPurchase();
        }
        else if (_Common._INVENTORY.Pack.Count == 1)
        {
            SecondIAPPurchase();
        }
    }

    // CLICK THE IAP, BUY ANOTHER PICK!
    public void FirstIAPPurchase()
    {
        // If the store client is not connected, the call does nothing and no loading screen
        // appears.
        if (UM_InAppPurchaseManager.Client.IsConnected)
        {
            loadingScreen.SetActive(true);
            CloseFirstIAPPopup();
            // The handler is attached just before the purchase starts and removes itself when the
            // result arrives.
            UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPickAnotherPurchaseFinished;
            UM_InAppPurchaseManager.Client.Purchase("giftpick1");
        }
    }

    // CLICK THE IAP, BUY THE FINAL PICK!
    public void SecondIAPPurchase()
    {
        if (UM_InAppPurchaseManager.Client.IsConnected)
        {
            loadingScreen.SetActive(true);
            CloseSecondIAPPopup();
            UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPickFinalPurchaseFinished;
            UM_InAppPurchaseManager.Client.Purchase("giftpick2");
        }
    }

    public void CloseAdContainer()
    {
        watchAdContainer.PlayReverse();
        isWatchAdShowing = false;
    }

    public void CloseFirstIAPPopup()
    {
        firstIAPPopup.PlayReverse();
        isIAP1showing = false;
    }

    public void CloseSecondIAPPopup()
    {
        secondIAPPopup.PlayReverse();
        isIAP2showing = false;
    }

    public void CloseStarPurchaseScreen()
    {
        starPurchaseOverlayTween.PlayReverse();
    }

    // Pops up the upgrade gift box choices.
    public void OpenGiftUpgradeStarPurchase()
    {
        // The popup opens only while the gift has not started opening.
        if(!_Common._MAIN.hasGiftStartedOpening)
        {
            // GAME ANALYTICS EVENT
            Dictionary<string, object> eventData3 = new Dictionary<string, object>
            {
                { "GiftBox", "GiftBoxUpgradedPopup" }
            };
            Analytics.CustomEvent("Gifts", eventData3);


            giftUpgradePurchaseOverlay.PlayForward();

            // Cost ladder: default quality costs 500, Bronze 2000 and Silver 10000, and any other
            // quality leaves 0. UpgradeGiftBox repeats these values, so the two must be kept in
            // step.
            int valueToCheckFor = 0;

            if(Singleton<InventoryManager>.Instance.GiftboxQuality == default(GiftQuality))
            {
                valueToCheckFor = 500;
            }
            else if(Singleton<InventoryManager>.Instance.GiftboxQuality == GiftQuality.Bronze)
            {
                valueToCheckFor = 2000;
            }
            else if(Singleton<InventoryManager>.Instance.GiftboxQuality == GiftQuality.Silver)
            {
                valueToCheckFor = 10000;
            }

            giftUpgradeCostLabel.text = valueToCheckFor.ToString();
        }

    }

    public void CloseGiftUpgradeStarPurchase()
    {
        giftUpgradePurchaseOverlay.PlayReverse();
    }

    /// <summary>
    /// Closes the ad popup and grants another pick straight away.
    /// </summary>
    public void WatchAdvert()
    {
        CloseAdContainer();
        _Common._INVENTORY.PickAgain();
    }

    // If the player has enough stars, upgrade the gift box!
    public void UpgradeGiftBox()
    {
        int valueToCheckFor = 0;

        if (Singleton<InventoryManager>.Instance.GiftboxQuality == default(GiftQuality))
        {
            valueToCheckFor = 500;
        }
        else if (Singleton<InventoryManager>.Instance.GiftboxQuality == GiftQuality.Bronze)
        {
            valueToCheckFor = 2000;
        }
        else if (Singleton<InventoryManager>.Instance.GiftboxQuality == GiftQuality.Silver)
        {
            valueToCheckFor = 10000;
        }

        // Example: at Bronze the cost is 2000, so 1999 stars opens the star shop and 2000 stars
        // upgrades the box.
        if (Singleton<ScoreManager>.Instance.Stars >= valueToCheckFor)
        {
            _Common._INVENTORY.UpgradeGiftBox();
            UpgradeBoxVisuals(true);
            CloseGiftUpgradeStarPurchase();

            // GAME ANALYTICS EVENT
            Dictionary<string, object> eventData4 = new Dictionary<string, object>
            {
                { "GiftBox", "GiftBoxUpgradedSuccess" }
            };
            Analytics.CustomEvent("Gifts", eventData4);

        }
        else
        {
            _Common._STARSHOP.OpenStarShopUI();
            // GAME ANALYTICS EVENT
            Dictionary<string, object> eventData2 = new Dictionary<string, object>
            {
                { "StarShopOpened", "FromUpgradeGiftBox" }
            };
            Analytics.CustomEvent("StarShop", eventData2);
        }

    }

    /// <summary>
    /// Sprites are chosen by casting the quality to an integer index. The large button shows the
    /// next tier, so it is set only below Gold; at Gold the button is hidden instead.
    /// </summary>
    public void UpgradeBoxVisuals(bool paidUpgrade = false)
    {
        mainmenuGiftTexture.sprite2D = giftBoxTextures[(int)_Common._INVENTORY.GiftboxQuality];
        gameOverGiftTexture.sprite2D = giftBoxTextures[(int)_Common._INVENTORY.GiftboxQuality];

        if(_Common._INVENTORY.GiftboxQuality == GiftQuality.Gold)
        {
            upgradeGiftBoxButton.SetActive(false);
        }
        else
        {
            buttonSmallGiftBox.mainTexture = giftBoxTextures[(int)_Common._INVENTORY.GiftboxQuality].texture;
            buttonLargeGiftBox.mainTexture = giftBoxTextures[(int)_Common._INVENTORY.GiftboxQuality + 1].texture;
        }

        if(paidUpgrade)
        {
            // After a paid upgrade, the animation runs from the previous tier's sprite (index
            // minus one) to the new one. This must be called after the inventory has upgraded.
            upgradeAnims.StartUpgrading(mainmenuGiftTexture.gameObject, giftBoxTextures[(int)_Common._INVENTORY.GiftboxQuality], giftBoxTextures[(int)_Common._INVENTORY.GiftboxQuality - 1]);
        }
    }

    //Shop overlay messaging
    [SerializeField]
    private GameObject overlayMessaging;

    [SerializeField]
    private UILabel overlayMessagingLabel;
    [SerializeField]
    private UnityEngine.ParticleSystem overlayConfetti;
    [SerializeField]
    private UnityEngine.ParticleSystem overlayStars;
    [SerializeField]
    private UILabel newCardLabel;
    [SerializeField]
    private UILabel starsWonLabel;

    /// <summary>
    /// The card whose overlay is showing. DismissGiftShopOverlayMessaging dismisses it, so the
    /// enable call must run first.
    /// </summary>
    private ShopCardExtras cardToDismiss;

    [SerializeField]
    private UILabel amountOfPicksLabel;
    [SerializeField]
    private UpgradeGiftBox upgradeAnims;

    /// <summary>
    /// Limits the tutorial hint to one showing for the life of this component.
    /// </summary>
    private bool onceOnly = false;

    /// <summary>
    /// Both particle systems are hidden and stopped first, then only the one that matches the
    /// message is turned on.
    /// </summary>
    public void EnableGiftShopOverlayMessaging(ShopCardExtras sC)
    {  
        cardToDismiss = sC;
        overlayMessaging.SetActive(true);

        overlayConfetti.gameObject.SetActive(false);
        overlayStars.gameObject.SetActive(false);

        overlayStars.Stop();
        overlayConfetti.Stop();

        // Three cases: a new non-reward card shows its localized "_Desc" text with confetti; a
        // reward shows the stars awarded; an already-owned card shows a stars-instead message with
        // the same count.
        if (showNewCardMessage == true)
        {
            if (sC.cardPopulator.GetCardType() != CardType.Reward)
            {
                newCardLabel.gameObject.SetActive(true);
                starsWonLabel.gameObject.SetActive(false);
                overlayMessagingLabel.text = Singleton<GameManager>.Instance.LocManager.GetString(sC.cardPopulator._thisCard._name + "_Desc");
                overlayConfetti.gameObject.SetActive(true);
                overlayConfetti.Play();
            }
            else
            {
                newCardLabel.gameObject.SetActive(false);
                starsWonLabel.gameObject.SetActive(true);
                overlayMessagingLabel.text = Singleton<GameManager>.Instance.LocManager.GetFormattedString("Message_XStarsAwarded",Singleton<GameManager>.Instance.MostRecentAwardedStars);
                overlayStars.gameObject.SetActive(true);
                overlayStars.Play();
            }
        }
        else
        {
            newCardLabel.gameObject.SetActive(false);
            starsWonLabel.gameObject.SetActive(true);
            overlayMessagingLabel.text = string.Format("You already owned this card. Have {0} stars instead!", Singleton<GameManager>.Instance.MostRecentAwardedStars);
            overlayStars.gameObject.SetActive(true);
            overlayStars.Play();
        }
    }

    public void DismissGiftShopOverlayMessaging()
    {
        // Depends on EnableGiftShopOverlayMessaging having set cardToDismiss.
        cardToDismiss.DismissCard();
        overlayMessaging.SetActive(false);
        SpinRaysFinished();

        // The hint appears only during the Waiting tutorial stage.
        if (Singleton<GameManager>.Instance.TutorialStage == TutorialEnum.Waiting && !onceOnly)
        {
            onceOnly = true;
            Singleton<GameManager>.Instance.messageBoxController.SpawnNotification(MessageBoxController.Style.OneButtonCentre, "If you like, you can pick a second card by watching a short ad.");
        }
    }
}
