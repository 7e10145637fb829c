/*
 * Fills one card widget from a CardLogic.CardStats (title, cost, class background, type icon and
 * graphic), then layers on ownership, coming-soon, level-lock and sale states read from the
 * InventoryManager and GameManager singletons. A CardShopUI assigns _thisCard and _shop and calls
 * Repopulate, and after repositioning its table it calls ResizeAndReposition. During selection the
 * shop moves the card's layers forward and back with the depth methods. PopulateCard records the
 * baseline depths those methods use, so it must run before them. SetColourToFadeIn starts a reveal
 * that Update drives frame by frame until the colour amount reaches 1.
 */
using UnityEngine;
using System.Collections;

public class CardPopulator : MonoBehaviour {
    public CardShopUI _shop;
    public UILabel _title;
    public UILabel _cost;
    public UI2DSprite _background;
    public UI2DSprite _graphic;

    /// <summary>
    /// Graphic height from the first PopulateCard call, taken while this is still 0;
    /// ResizeAndReposition restores it before sizing to the sprite, so repeated calls start from
    /// the same height.
    /// </summary>
    private int origGraphicHeight;
    [SerializeField]
    private Shader transColoured;
    [SerializeField]
    private Shader blackAndWhite;

    /// <summary>
    /// Data shown by this card; the shop assigns it before calling Repopulate and overwrites its
    /// _index with the card's slot in the grid.
    /// </summary>
    public CardLogic.CardStats _thisCard;
    public bool _isSelected = false;
    /// <summary>
    /// Baseline layer depths. PopulateCard overwrites them with the widgets' current depths,
    /// ResetAllCardLayerDepths restores them and SetAllCardLayerDepthsForward adds 15 to them.
    /// </summary>
    private int origDepthTitle = 3, origDepthCost = 3, origDepthBackground = 2, origDepthGraphic = 3, origDepthSelect = 5,
                origDailyDepth = 6, origStageSilhouetteDepth=4;

    public UISprite selectedSprite;
    public UISprite cardTypeIcon;
    public UITexture dailyOutline;
    public UITexture dailySheen;
    public UITexture comingSoonBand;
    public GameObject buyNowOutline;
    public UITexture stageSilhouette;
    public Material stageBlackWhiteMat;
    private Material originalGraphicMaterial;
    /// <summary>
    /// The per-card copy made in PopulateCard; comparing against it shows whether the widget still
    /// holds a shared material.
    /// </summary>
    private Material ownBackgroundMaterial;
    public UILabel unlocksAtLevelLabel;
    public UILabel unlocksAtTitle;
    public GameObject unlocksBanner;
    // colour in
    private  bool matchColour = false;
    private float colourMatchAmount = 0;
    /// <summary>
    /// Cover shown over unowned or level-locked cards and hidden for owned ones.
    /// </summary>
    [SerializeField]
    private GameObject cardbacking;

	// Use this for initialization
	void Start () 
    {
        // Only a card that has a shop populates itself on start; any other card waits for an
        // explicit Repopulate or PopulateCard call.
        if ( _shop == null) return;
        PopulateCard();
	}

    public void Repopulate()
    {
        PopulateCard();
    }

    public void PopulateCard()
    {
        if(stageSilhouette != null || _thisCard._type != CardType.Stage)
        {
            stageSilhouette.gameObject.SetActive(false);
        }

        // The first material seen is kept, because the non-stage branch below clears
        // _graphic.material.
        if (originalGraphicMaterial == null)
        {
            originalGraphicMaterial = _graphic.material;
        }
        matchColour = false;
        colourMatchAmount = 0;

        _title.text = Singleton<GameManager>.Instance.LocManager.GetString(_thisCard._name);
        _cost.text = _thisCard._cost_star.ToString();
        // Background sprite and icon name come from the shop, so without one the widget keeps
        // whatever background and icon it already had.
        if (_shop != null)
        {
            _background.sprite2D = _shop.GetCardBackground(_thisCard._class);
            cardTypeIcon.spriteName = _shop.GetCardIcon(_thisCard._type);
        }
        _graphic.sprite2D = _thisCard._graphic;
        if (origGraphicHeight == 0) origGraphicHeight = _graphic.height;

        // These become the baselines for the forward and reset depth methods and are read fresh on
        // every populate.
        origDepthTitle = _title.depth;
        origDepthCost = _cost.depth;
        origDepthBackground = _background.depth;
        origStageSilhouetteDepth = stageSilhouette.depth;
        origDepthGraphic = _graphic.depth;
        if (dailyOutline != null)
        {
            // The outline sits one above the graphic and the sheen one above the outline; for
            // example, a graphic at depth 3 puts the outline at 4 and the sheen at 5.
            origDailyDepth = origDepthGraphic + 1;
            dailyOutline.depth = origDailyDepth;
            dailySheen.depth = origDailyDepth + 1;
        }
        if (selectedSprite != null)
        {
            origDepthSelect = selectedSprite.depth;
        }

        // The card counts as equipped when its guid matches any of the three equipped cards. This
        // branch only turns the marker on; PickCard hides the marker of a card that is no longer
        // equipped.
        if (Singleton<InventoryManager>.Instance.BallCard._guid == _thisCard._guid
            || Singleton<InventoryManager>.Instance.PlayerCard._guid == _thisCard._guid
            || Singleton<InventoryManager>.Instance.StadiumCard._guid == _thisCard._guid)
        {
            // is the selected card!
            if (selectedSprite != null)
            {
                selectedSprite.gameObject.SetActive(true);
            }
        }

        // Each card gets its own copy of the background material, so SetFloat on one card does not
        // grey or colour every card that shares it. The copy is made once and kept on later calls.
        if (_background.material != ownBackgroundMaterial)
        {
            _background.material = ownBackgroundMaterial = Instantiate(_background.material);
        }

        // Non-stage graphics are tinted through the transColoured shader with no material. Stage
        // cards keep their material, whose _EffectAmount Update animates.
        if (_thisCard._type != CardType.Stage)
        {
            _graphic.shader = transColoured;
            _graphic.material = null;
        }
        
        if (cardbacking != null)
        {
            // Starting-class cards count as owned for display, so the backing stays hidden for
            // them.
            if (Singleton<InventoryManager>.Instance.IsOwned(_thisCard._guid) || _thisCard._class == CardClass.Starting)
            {
                cardbacking.SetActive(false);
            }
            else
            {
                cardbacking.SetActive(true);
            }
        }
        
        // hide all the information if I don't own the card
        if (Singleton<InventoryManager>.Instance.IsOwned(_thisCard._guid) == false
            && _thisCard._type != CardType.Reward
            && _thisCard._class != CardClass.Starting
            )
        {
            // Non-stage graphics are tinted black, while a stage card keeps its colour and
            // material.
            if (_thisCard._type != CardType.Stage)
            {
                stageSilhouette.gameObject.SetActive(false);
                _graphic.color = new Color(0, 0,0);
            }
           
            _title.text = "? ? ?";
            
        }
        else
        {
            // Owned, reward and starting-class cards get _EffectAmount 0 on their own background
            // copy and an untinted white graphic.
            _background.material.SetFloat("_EffectAmount", 0);
            _graphic.color = new Color(1, 1, 1);
        }

        // check for coming soon thing
        if(_thisCard._edit == "ComingSoon")
        {
            // A coming-soon card shows the band and skips the level check below.
            if (comingSoonBand != null)
            {
                comingSoonBand.gameObject.SetActive(true);
            }
        }
        else
        {
            // check for unlock levels
            if(unlocksBanner != null && _thisCard._unlockLevel > Singleton<GameManager>.Instance.PlayerLevel)
            {
                unlocksBanner.SetActive(true);
                unlocksAtLevelLabel.text = "Level " + _thisCard._unlockLevel;
                if(cardbacking != null)
                {
                    // This overrides the backing state set from ownership above. Stage cards hide
                    // the backing and read "Available from"; other cards show it and read "Unlocks
                    // at".
                    if(_thisCard._type != CardType.Stage)
                    {
                        if (unlocksAtTitle != null) unlocksAtTitle.text = "Unlocks at";
                        cardbacking.SetActive(true);
                    }
                    else
                    { 
                        if (unlocksAtTitle != null) unlocksAtTitle.text = "Available from";
                        cardbacking.SetActive(false);
                    }
                    
                }
                    
            }
        }

        // check for selling card
        if (buyNowOutline != null)
        {
            if (Singleton<InventoryManager>.Instance.SaleCard != null
                && _thisCard._guid == Singleton<InventoryManager>.Instance.SaleCard._guid
                && Singleton<InventoryManager>.Instance.SaleCardAvailable
                )
            {
                buyNowOutline.SetActive(true);

                // The shop's game-over card is given this sale card's data and the same shop
                // reference.
                if(_shop!=null)
                {
                    _shop.gameOverScreenCard._thisCard = _thisCard;
                    _shop.gameOverScreenCard._shop     = _shop;
                }

            }
            else
            {
                buyNowOutline.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides the backing at once, unlike WaitACoupleFramesThenTurnOff.
    /// </summary>
    public void HardTurnOffCardBacking()
    {
        cardbacking.SetActive(false);
    }

    public void WaitACoupleFramesThenTurnOff()
    {
        StartCoroutine(IEnumWaitACoupleFramesThenTurnOff());
    }

    /// <summary>
    /// Each yield return null waits one frame, so the backing is hidden two frames later. The shop
    /// calls this for cards it makes tappable.
    /// </summary>
    IEnumerator IEnumWaitACoupleFramesThenTurnOff()
    {
        yield return null;
        yield return null;
        cardbacking.SetActive(false);
    }

    public void ResizeAndReposition()
    {
        // resize the graphics so they aren't cut off the top sometimes
        if (_thisCard._type != CardType.Stage)
        {
            // fix the height, and move it down to compensate
            if (_graphic.sprite2D != null)
            {
                _graphic.height = origGraphicHeight;
                // The height ends at the sprite's own; e.g. a 200 widget with a 260 sprite gives
                // extraSpace -60, and the height ends at 200 + 60 = 260.
                int extraSpace = _graphic.height - (int)_graphic.sprite2D.textureRect.height;
                // set the pivot to center if it is a ball or reward, otherwise bottom
                if (_thisCard._type == CardType.Ball || _thisCard._type == CardType.Reward)
                {
                    _graphic.pivot = UIWidget.Pivot.Center;
                }
                else
                {
                    _graphic.pivot = UIWidget.Pivot.Bottom;
                }

                _graphic.height -= extraSpace;
            }
        }
        else
        {
            // Stage cards are stretched to the background's width and height and centred on the
            // card.
            _graphic.pivot = UIWidget.Pivot.Center;
            _graphic.width = _background.width;
            _graphic.height = _background.height;
            _graphic.transform.localPosition = new Vector3(0, 0, 0);
        }
    }

    public CardType GetCardType()
    {
        return _thisCard._type;
    }

    /// <summary>
    /// Called by the card's click; the shop decides whether the tap selects or deselects.
    /// </summary>
    public void OnClick_CardSelected()
    {
        _shop.Relay_OnClick_CardSelected(this);
    }

    /// <summary>
    /// Adds 15 to each baseline so the selected card draws over the others; for example, a title at
    /// 3 moves to 18. The icon takes the title's raised depth.
    /// </summary>
    public void SetAllCardLayerDepthsForward()
    {
        _title.depth = origDepthTitle + 15;
        _cost.depth = origDepthCost + 15;
        stageSilhouette.depth = origStageSilhouetteDepth + 15;
        _background.depth = origDepthBackground + 15;
        _graphic.depth = origDepthGraphic + 15;
        if (selectedSprite != null)
        selectedSprite.depth = origDepthSelect + 15;

        if(dailyOutline != null)
        {
            dailyOutline.depth = origDailyDepth + 15;
            dailySheen.depth = origDailyDepth + 16;
        }
        
        cardTypeIcon.depth = _title.depth;
    }

    public int GetOneExampleDepth()
    {
        return _graphic.depth;
    }

    /// <summary>
    /// Puts every layer back to the baselines from PopulateCard. Here the icon goes to the
    /// graphic's depth, not the title's. Clearing the colour flags also stops any fade in progress.
    /// </summary>
    public void ResetAllCardLayerDepths()
    {
        _title.depth = origDepthTitle;
        _cost.depth = origDepthCost;
        _background.depth = origDepthBackground;
        stageSilhouette.depth = origStageSilhouetteDepth;
        _graphic.depth = origDepthGraphic;
        if(selectedSprite != null)
        selectedSprite.depth = origDepthSelect;

        if (dailyOutline != null)
        {
            dailyOutline.depth = origDailyDepth;
            dailySheen.depth = origDailyDepth + 1;
        }
        cardTypeIcon.depth = origDepthGraphic;
        matchColour = false;
        colourMatchAmount = 0;
    }

    public void ShowSelectedSprite()
    {
        if(selectedSprite != null)
        selectedSprite.gameObject.SetActive(true);
    }

    public void HideSelectedSprite()
    {
        if (selectedSprite != null)
        selectedSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts the reveal: after 0.5 s FadeInColour hands over to Update, which brings the colour in
    /// over about one second.
    /// </summary>
    public void SetColourToFadeIn()
    {
        StartCoroutine(FadeInColour());
    }

    /// <summary>
    /// The background is disabled here and re-enabled on Update's first fading frame, along with a
    /// rebuild of the panel's draw calls.
    /// </summary>
    IEnumerator FadeInColour()
    {
        if (stageSilhouette != null)
        {
            stageSilhouette.gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(0.5f);
        matchColour = true;
        _background.enabled = false;
    }


    /// <summary>
    /// Example: at 60 frames per second each frame adds about 0.0167. After 30 frames a non-stage
    /// graphic is tinted about (0.5, 0.5, 0.5) and a stage material's _EffectAmount is about 0.5.
    /// The fade stops once the sum reaches 1.
    /// </summary>
    void Update()
    {
        if( matchColour && colourMatchAmount < 1 )
        {
            // The localised name replaces "? ? ?" on every fading frame.
            _title.text = Singleton<GameManager>.Instance.LocManager.GetString(_thisCard._name);
            colourMatchAmount += Time.deltaTime;
            if(_background.enabled == false)
            {
                _background.enabled = true;
            }
            _background.panel.RebuildAllDrawCalls();
            _background.panel.Refresh();

            if (_thisCard._type == CardType.Stage)
            {
                
                _graphic.material.SetFloat("_EffectAmount", 1f - colourMatchAmount);
            }
            else
            {
                _graphic.color = new Color(colourMatchAmount, colourMatchAmount, colourMatchAmount);
            }

        }
    }
}
