/*
 * Builds and runs the card inventory screen. BuildShopUI instantiates one card prefab per grid
 * slot from CardLogic's card list, skipping reward cards, and wires each card to this shop. It
 * also totals owned and available ball, character and stage cards for the labels and progress
 * bars, and rebuilds only when forced or when the inventory reports a change. Taps arrive from a
 * CardPopulator at Relay_OnClick_CardSelected. SelectCard scales the card up, brings its layers
 * forward and opens the select or purchase panel at its position, while isMidSelection blocks new
 * selections for half a second. PickCard equips the card in the InventoryManager slot for its
 * type, and DeselectCard undoes the visual changes.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;

public class CardShopUI : MonoBehaviour
{
    public Common _Common;

    public GameObject _container;
    public bool _isActive;

    [SerializeField]
    private UIScrollView        scrollView;

    /// <summary>
    /// Found on the first initialise through the object tagged "_Manager" and kept afterwards.
    /// </summary>
    CardLogic Logic;

    [SerializeField]
    private UITable             tableView;
    [SerializeField]
    private UICenterOnChild     centreChild;
    
    [SerializeField]
    public CardPopulator gameOverScreenCard;

    public Transform _cardContainer;
    public GameObject _cardPrefab;

    /// <summary>
    /// Set after the first build. Once it is set, BuildShopUI returns early unless forced or the
    /// inventory has changed.
    /// </summary>
    bool _shop_built = false;
    int _baseLayer = 2;

    /// <summary>
    /// Card objects by grid slot, 75 in all. A slot is the card's position in Logic.Cards minus the
    /// reward cards skipped before it, and it is also stored as _thisCard._index.
    /// </summary>
    GameObject[] _sceneCards;
    /// <summary>
    /// First card of each type in slot order; these are the targets of the ScrollTo methods.
    /// </summary>
    GameObject _stadiumToScrollTo;
    GameObject _playerToScrollTo;
    GameObject _ballToScrollTo;

    [SerializeField]
    private UILabel charsLabel;
    [SerializeField]
    private UILabel ballsLabel;
    [SerializeField]
    private UILabel stagesLabel;
    [SerializeField]
    private UIProgressBar charsProgress;
    [SerializeField]
    private UIProgressBar ballsProgress;
    [SerializeField]
    private UIProgressBar stagesProgress;

    int charsOwned = 0;
    int ballsOwned = 0;
    int stagesOwned = 0;
    int totalStages = 0;
    int totalBalls = 0;
    int totalChars = 0;
    /// <summary>
    /// Sum of owned ball, character and stage cards, with starting-class cards counted as owned.
    /// </summary>
    public int totalCardsOwned = 0;
    /// <summary>
    /// Holds all ball, character and stage cards not marked ComingSoon, owned or not;
    /// GetTotalCardsAll returns it.
    /// </summary>
    public int totalCardsNotOwned = 0;

    public UITweenAlpha _alpha;
    private CardPopulator _selectedCard;

    public GameObject _purchaseUI, _selectUI;
    public UILabel _purchaseStarText, _purchasePriceText;

    /// <summary>
    /// True from SelectCard until WaitTimeBeforeAllowingSelection clears it 0.5 real seconds later.
    /// While it is set, taps and OpenPurchaseUI do nothing.
    /// </summary>
    bool isMidSelection = false;

    public Sprite _commonSprite, _epicSprite, _legendarySprite, _rareSprite;

    void Awake()
    {
    }

    /// <summary>
    /// Every enable rebuilds the grid if needed and hides the purchase panels.
    /// </summary>
    void OnEnable()
    {
        Initalise();
    }

    void Initalise()
    {
        if (Logic == null)
        {
            GameObject _managerObject = GameObject.FindGameObjectWithTag("_Manager");
            Logic = _managerObject.GetComponent<CardLogic>();
        }

        // build the ui
        BuildShopUI();
        ClosePurcahseUI();
    }

    public void EarlyInitialise(bool _theWait = true)
    {
        Initalise();
    }

    IEnumerator WaitThenInit()
    {
        yield return new WaitForSeconds(1f);
        Initalise();
    }


    void Update()
    {
        // Any drag on the scroll view deselects the current card, on every frame the drag lasts.
        if( scrollView.isDragging ) {
            DeselectCard();
        }

        // Escape closes the shop only while it is active and neither the star shop nor the options
        // screen is open.
        if (_Common._STARSHOP.isStarShopOpen == false && _isActive && _Common._OPTIONS.isOptionsOpen == false)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                DismissShopWindow();
            }
        }
    }

    void BuildShopUI(bool forceRebuild = false)
    {
        if (_shop_built == true && _Common._INVENTORY.HasChanged == false && forceRebuild == false) return;

        // The change flag is cleared before building. A placeholder card sets it again at the end,
        // so the next initialise rebuilds.
        _Common._INVENTORY.HasChanged = false;

        // Old card objects are destroyed, and the scroll targets and counts are cleared, before
        // the grid is rebuilt.
        if (_sceneCards != null)
        foreach (GameObject _go in _sceneCards) {
            Destroy(_go);
        }
        _stadiumToScrollTo = null;
        _ballToScrollTo = null;
        _playerToScrollTo = null;

        charsOwned = 0;
        ballsOwned = 0;
        stagesOwned = 0;

        totalStages = 0;
        totalBalls = 0;
        totalChars = 0;

        // A 3 x 25 grid is filled from Logic.Cards in order. Reward cards are skipped without
        // using a slot, and slots past the end of Logic.Cards get a placeholder card.
        int rows = 3;
        int columns = 25;

        _sceneCards = new GameObject[rows * columns];
        bool cardDataMissing = false;
        int cardID = 0;
        int numberOfRewards = 0;
        for (int r = 0; r < rows; r++)
        {
            for (int c = 0; c < columns; c++)
            {
                // test if this is going to be a reward card, we want to ignore reward cards in the inventory view
                if (cardID >= Logic.Cards.Count || Logic.Cards[cardID]._type != CardType.Reward)
                {
                    int x = 300;
                    int y = 250;

                    // Cards are placed 300 units apart across and 250 down; for example, row 1,
                    // column 2 sits at (600, -250). The table repositions them later.
                    Vector3 pos = new Vector3(c * x, -r * y, 0);

                    GameObject newCardGO = Instantiate(_cardPrefab);
                    newCardGO.transform.parent = _cardContainer;
                    newCardGO.transform.localScale = Vector3.one;
                    newCardGO.transform.localPosition = pos;

                    // manager/card stuff
                    newCardGO.name = "Card_" + cardID;

                    if (Logic.Cards.Count > cardID)
                    {
                        newCardGO.GetComponent<CardPopulator>()._thisCard = Logic.Cards[cardID];
                    }
                    else
                    {
                        // Past the end of the card list, a Common placeholder named "Name " plus
                        // its ID is made, and its collider is turned off.
                        CardLogic.CardStats _stats = new CardLogic.CardStats();
                        _stats._class = CardClass.Common;
                        _stats._name = "Name " + cardID;

                        newCardGO.GetComponent<CardPopulator>()._thisCard = _stats;

                        BoxCollider _bc = newCardGO.GetComponent<BoxCollider>();
                        _bc.enabled = false;
                        cardDataMissing = true;
                    }

                    
                    
                    newCardGO.GetComponent<CardPopulator>()._thisCard._index = cardID - numberOfRewards;
                    
                    newCardGO.GetComponent<CardPopulator>()._shop = this;
                    newCardGO.GetComponent<CardPopulator>().Repopulate();

                    // turn on the colliders for owned cards
                    if (_Common._INVENTORY != null && Logic.Cards.Count > cardID)
                    {
                        // A collider is enabled so the card can be tapped when it is owned, is
                        // Starting class, or is the sale card while available.
                        if (_Common._INVENTORY.IsOwned(Logic.Cards[cardID]._guid) || Logic.Cards[cardID]._class == CardClass.Starting || Singleton<InventoryManager>.Instance.SaleCard != null && _Common._INVENTORY.SaleCard._guid == Logic.Cards[cardID]._guid && Singleton<InventoryManager>.Instance.SaleCardAvailable)
                        {
                            BoxCollider _bc = newCardGO.GetComponent<BoxCollider>();
                            _bc.enabled = true;
                            // The backing of each tappable card is also hidden two frames later.
                            newCardGO.GetComponent<CardPopulator>().WaitACoupleFramesThenTurnOff();
                            
                        }
                        else
                        {
                            BoxCollider _bc = newCardGO.GetComponent<BoxCollider>();
                            _bc.enabled = false;
                        }
                    }

                    _sceneCards[cardID - numberOfRewards] = newCardGO;

                    // A placeholder counts in no category.
                    switch(Logic.Cards.Count > cardID ? Logic.Cards[cardID]._type : CardType.Reward)
                    {
                        case CardType.Ball: 
                            {
                                // Owned counts include starting-class cards, while totals leave
                                // out ComingSoon cards. An owned coming-soon card therefore raises
                                // the owned count but not the total.
                                if (_ballToScrollTo == null)
                                {
                                    _ballToScrollTo = _sceneCards[cardID - numberOfRewards];
                                }

                                if (_Common._INVENTORY.IsOwned(Logic.Cards[cardID]._guid) || Logic.Cards[cardID]._class == CardClass.Starting)
                                {
                                    ballsOwned++;
                                }

                                if (Logic.Cards[cardID]._edit!="ComingSoon")
                                {
                                    totalBalls++;
                                }
                                    
                                break;
                            }

                        case CardType.Character: {
                                if (_playerToScrollTo == null)
                                {
                                    _playerToScrollTo = _sceneCards[cardID - numberOfRewards];
                                }

                                if (_Common._INVENTORY.IsOwned(Logic.Cards[cardID]._guid) || Logic.Cards[cardID]._class == CardClass.Starting)
                                {
                                    charsOwned++;
                                }

                                if (Logic.Cards[cardID]._edit != "ComingSoon")
                                {
                                    totalChars++;
                                }

                                break;
                            }

                        case CardType.Stage: {

                                if (_stadiumToScrollTo == null)
                                {
                                    _stadiumToScrollTo = _sceneCards[cardID - numberOfRewards];
                                }

                                if (_Common._INVENTORY.IsOwned(Logic.Cards[cardID]._guid) || Logic.Cards[cardID]._class == CardClass.Starting)
                                {
                                    stagesOwned++;
                                }

                                if (Logic.Cards[cardID]._edit != "ComingSoon")
                                {
                                    totalStages++;
                                }

                                break;
                            }
                        default: break;
                    }
                }
                else
                {
                    c--;
                    numberOfRewards++;
                }
                cardID++;
            }
        }

        // Display card-owned totals
        charsLabel.text = charsOwned + "/" + totalChars;
        // Example: 4 owned out of 10 characters shows "4/10" and fills the bar to 0.4.
        charsProgress.value = (float)charsOwned / (float)totalChars;

        ballsLabel.text = ballsOwned + "/" + totalBalls;
        ballsProgress.value = (float)ballsOwned / (float)totalBalls;

        stagesLabel.text = stagesOwned + "/" + totalStages;
        stagesProgress.value = (float)stagesOwned / (float)totalStages;

        totalCardsOwned = (charsOwned + ballsOwned + stagesOwned);
        totalCardsNotOwned = (totalChars + totalBalls + totalStages);

        // retrigger inventory panel because one of the cards weren't in the guid catalog
        if(cardDataMissing)
        {
            _Common._INVENTORY.HasChanged = true;
        }
        StartCoroutine(WaitFrameThenReposition());
        _shop_built = true;
    }

    /// <summary>
    /// Both totals are the values from the most recent build.
    /// </summary>
    public int GetTotalCardsOwned()
    {
        return totalCardsOwned;
    }

    public int GetTotalCardsAll()
    {
        return totalCardsNotOwned;
    }

    /// <summary>
    /// Centres the scroll view on the first ball card found by the last build; the stage and player
    /// versions below work the same way.
    /// </summary>
    public void ScrollToBall()
    {
        centreChild.CenterOn(_ballToScrollTo.transform);
    }

    public void ScrollToStage()
    {
        centreChild.CenterOn(_stadiumToScrollTo.transform);
    }

    public void ScrollToPlayer()
    {
        centreChild.CenterOn(_playerToScrollTo.transform);
	}
    
    public void ScrollToParticularCard(CardPopulator cardToGoTo)
    {
		StartCoroutine (WaitASecThenScrollToCard (cardToGoTo));
    }

	/// <summary>
	/// Waits 0.5 s, then finds the scene card with the same guid, stops the scroll momentum,
	/// centres on that card and selects it as if it had been tapped.
	/// </summary>
	IEnumerator WaitASecThenScrollToCard(CardPopulator card)
	{
		yield return new WaitForSeconds (0.5f);
		 for (int i = 0; i < _sceneCards.Length; i++) {
            if( _sceneCards[i].GetComponent<CardPopulator>()._thisCard._guid == card._thisCard._guid) {
                scrollView.currentMomentum = new Vector3(0f,0f,0f);
                centreChild.CenterOn(_sceneCards[i].transform);
                _selectedCard = _sceneCards[i].GetComponent<CardPopulator>();
                _selectedCard._isSelected = true;
                SelectCard();
                break;
            }
        }
    }

    /// <summary>
    /// Waits one frame so the table lays out the cards after the destroyed ones are gone, since
    /// Destroy takes effect at the end of the frame. Each card then sizes its graphic.
    /// </summary>
    IEnumerator WaitFrameThenReposition() {
        yield return 0;
        tableView.Reposition();
        foreach (var go in _sceneCards) {
            CardPopulator cp = go.GetComponent<CardPopulator>();
            cp.ResizeAndReposition();
        }
    }

    /// <summary>
    /// Opening always forces a full rebuild, and it clears the selection reference without running
    /// DeselectCard.
    /// </summary>
    public void EnableShopWindow()
    {
        _container.SetActive(true);
        _isActive = true;
        _alpha.FadeIn( gameObject );
        BuildShopUI(true);
        ClosePurcahseUI();
        _selectedCard = null;

    }
    
    /// <summary>
    /// Resets any selected card's scale and layers, hides the container, fades out and re-enables
    /// the main menu.
    /// </summary>
    public void DismissShopWindow()
    {
        DeselectCard();
        _container.SetActive(false);
        _isActive = false;
        _alpha.FadeOut();
        _Common._MAIN.EnableMainMenu();
    }

    public void iTween_UITweenFadeIn_OnComplete()
    {
    }

    /// <summary>
    /// Tapping the selected card again closes it; tapping another card deselects the current one
    /// first. Taps are ignored while isMidSelection is set.
    /// </summary>
    public void Relay_OnClick_CardSelected(CardPopulator _c) {
        if (isMidSelection == false)
        {
            if (_c == _selectedCard && _c._isSelected)
            {
                DeselectCard();
                _selectedCard = null;
            }
            else
            {
                DeselectCard();
                _selectedCard = _c;
                _selectedCard._isSelected = true;
                SelectCard();
            }
        }
    }

    public void PickCard(CardPopulator fromGiftShop=null) {

        // second deckshuffle is not going to have selected cards, so we will replace that
        if(fromGiftShop != null)
        {
            
            foreach(GameObject testObject in _sceneCards)
            {
                if (testObject.GetComponent<CardPopulator>()._thisCard._guid == fromGiftShop._thisCard._guid)
                {
                    _selectedCard = testObject.GetComponent<CardPopulator>();
                }
            }
        }

        // Hides the marker on every card of the chosen type, then stores the card in the matching
        // InventoryManager slot and shows its marker. A reward type matches no case, so nothing is
        // equipped for it.
        if (_selectedCard != null)
        {

            CardType _t = _selectedCard.GetCardType();
            foreach (GameObject _c in _sceneCards) {
                CardPopulator _cp = _c.GetComponent<CardPopulator>();
                if (_cp.GetCardType() == _t) {
                    _cp.HideSelectedSprite();
                }
            }

            // select the select card sprite and make sure its visible
            switch (_t) {
                case CardType.Ball:
                    Singleton<InventoryManager>.Instance.BallCard = _selectedCard._thisCard;
                    _selectedCard.ShowSelectedSprite();
                    break;

                case CardType.Character:
                    Singleton<InventoryManager>.Instance.PlayerCard = _selectedCard._thisCard;
                    _selectedCard.ShowSelectedSprite();
                    break;

                case CardType.Stage:
                    Singleton<InventoryManager>.Instance.StadiumCard = _selectedCard._thisCard;
                    _selectedCard.ShowSelectedSprite();
                    break;
            }

            _Common._GAME.LoadModifiers( );
        }

        DeselectCard();
    }

    void SelectCard() {
        if (isMidSelection == false)
        {
            _selectedCard.SetAllCardLayerDepthsForward();

            GameObject go = _selectedCard.gameObject;
            // Scales the card to twice its size over 0.2 s with an easeOutBack overshoot.
            iTween.ScaleTo(go, iTween.Hash("scale", new Vector3(2.0f, 2.0f, 2.0f), "time", 0.2f, "islocal", true, "delay", 0.0f, "easetype", "easeOutBack"));

            // The collider stays off during the 0.5 s lock, so the enlarged card ignores taps
            // until the lock ends.
            BoxCollider _bc = _selectedCard.GetComponent<BoxCollider>();
            _bc.enabled = false;

            StartCoroutine(WaitTimeBeforeAllowingSelection());
            // OpenPurchaseUI runs before isMidSelection is set, because it does nothing once the
            // flag is true.
            OpenPurchaseUI();
            isMidSelection = true;
        }
    }

    IEnumerator WaitTimeBeforeAllowingSelection()
    {
        yield return new WaitForSecondsRealtime(0.5f);

        BoxCollider _bc = _selectedCard.GetComponent<BoxCollider>();
        _bc.enabled = true;
        isMidSelection = false;
    }

    /// <summary>
    /// Undoes SelectCard's visuals at once but keeps the _selectedCard reference;
    /// Relay_OnClick_CardSelected and EnableShopWindow clear it themselves.
    /// </summary>
    void DeselectCard() {
        if (_selectedCard == null) return;

        _selectedCard.ResetAllCardLayerDepths();
        _selectedCard.transform.localScale = new Vector3(1f, 1f, 1f);
        _selectedCard._isSelected = false;

        ClosePurcahseUI();
    }


	/// <summary>
	/// Hides the star and price parents and both panels by scaling them to zero; OpenPurchaseUI
	/// scales a panel back up.
	/// </summary>
	private void ClosePurcahseUI()
    {
        GameObject goStarText = _purchaseStarText.transform.parent.gameObject;
        GameObject goCostText = _purchasePriceText.transform.parent.gameObject;

        goStarText.transform.localScale = Vector3.zero;
        goCostText.transform.localScale = Vector3.zero;
        _selectUI.transform.localScale = Vector3.zero;
        _purchaseUI.transform.localScale = Vector3.zero;
    }
    
    private void OpenPurchaseUI()
    {
        if (isMidSelection == false)
        {

            // _index is the card's slot in _sceneCards, set in BuildShopUI, so the panel is placed
            // on this card's object.
            int _index = _selectedCard._thisCard._index;

            GameObject goStarText = _purchaseStarText.transform.parent.gameObject;
            GameObject goCostText = _purchasePriceText.transform.parent.gameObject;

            string _costString = CardLogic.TariffConvert(_selectedCard._thisCard._cost_tariff);
            _purchaseStarText.text = _selectedCard._thisCard._cost_star.ToString();
            _purchasePriceText.text = _costString;

            Vector3 toTransform = new Vector3(_sceneCards[_index].transform.position.x, _sceneCards[_index].transform.position.y, _sceneCards[_index].transform.position.z);
            _purchaseUI.transform.position = toTransform;
            GameObject _whichOneToUse = _selectUI;

            _selectUI.transform.position = toTransform;

            _purchaseUI.transform.position = toTransform;

            // The purchase panel is used only for the sale card while it is unowned; every other
            // card gets the select panel.
            if (Singleton<InventoryManager>.Instance.SaleCard != null &&  
                _selectedCard._thisCard._guid == Singleton<InventoryManager>.Instance.SaleCard._guid &&
                Singleton<InventoryManager>.Instance.IsOwned(_selectedCard._thisCard._guid) == false)
            {
                _whichOneToUse = _purchaseUI;
            }

            // The chosen panel and its first child grow from zero to full size over 0.2 s after a
            // 0.1 s delay.
            iTween.ScaleTo(_whichOneToUse, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.2f, "islocal", true, "delay", 0.1f, "easetype", "easeOutBack"));
            iTween.ScaleTo(_whichOneToUse.transform.GetChild(0).gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.2f, "islocal", true, "delay", 0.1f, "easetype", "easeOutBack"));
        }
    }

    public void PurchaseDaily()
	{

        // With enough stars the purchase goes through InventoryManager, and on success the card is
        // repopulated, equipped and the inventory flagged for a rebuild. Without enough stars the
        // star shop opens and an analytics event records where it was opened from.
        if(Singleton<ScoreManager>.Instance.Stars >= _selectedCard._thisCard._cost_star) 
        {
            if (Singleton<InventoryManager>.Instance.BuyCard(null))
            {
                _selectedCard.PopulateCard();
                PickCard();
                _Common._INVENTORY.HasChanged = true;
            }
        }
        else
        {
            _Common._MAIN.OpenStarShop();
            Analytics.CustomEvent("StarShop", new Dictionary<string, object>
            {
                {"StarShopOpened", "FromDailyCardPurchase"}
            });
        }

    }

    /// <summary>
    /// Starting-class cards use the common background. Any other class not listed returns null.
    /// </summary>
    public Sprite GetCardBackground(CardClass _class)
    {
        if(_class==CardClass.Common || _class==CardClass.Starting)
        {
            return _commonSprite;
        }
        else if(_class == CardClass.Epic)
        {
            return _epicSprite;
        }
        else if (_class == CardClass.Legendary)
        {
            return _legendarySprite;
        }
        else if (_class == CardClass.Rare)
        {
            return _rareSprite;
        }
        else
        {
            return null;
        }

    }

    /// <summary>
    /// Returns sprite names for the type icon; any type not listed falls back to the character
    /// icon.
    /// </summary>
    public string GetCardIcon( CardType _type)
    {
        if ( _type == CardType.Ball)
        {
            return "card_type_ball";
        }
        else if ( _type == CardType.Character)
        {
            return "card_type_character";
        }
        else if ( _type == CardType.Reward)
        {
            return "card_type_star";
        }
        else if (_type == CardType.Stage)
        {
            return "card_type_stage";
        }
        else
        {
            return "card_type_character";
        }

    }

    public CardLogic GetCardLogic()
    {
        return Logic;
    }
}
