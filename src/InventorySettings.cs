/*
 * Holds a player's card collection and related save state as a Unity-serializable object, which
 * Save writes as JSON to PlayerPrefs and then hands to the cloud save controller. The chosen
 * character, stadium and ball are kept as guid strings and resolved through CardLogic.CardMap, and
 * their getters pick a random Starting card when none is set. OpenPack fills a four-card pack
 * using class odds set by GiftQuality, swaps one slot for a reward card, and inserts "Farmer Jack"
 * until the first pick. PickCard then moves one card into the inventory, or turns a duplicate or
 * reward into stars. BuyCard charges stars for a card, by default the daily sale card.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

[Serializable]
public class InventorySettings
{
    [SerializeField]
    private bool _canPick;
    /// <summary>
    /// Private and without [SerializeField], so JsonUtility leaves it out of the saved JSON; it is
    /// filled on first use by the CardLogic property.
    /// </summary>
    private CardLogic _cardLogic;
    [SerializeField]
    private string _stadiumCard;
    [SerializeField]
    private string _ballCard;
    [SerializeField]
    private string _playerCard;
    [SerializeField]
    private string _saleCard;

    /// <summary>
    /// Set by PickCard on the first successful pick; while it is false, OpenPack makes sure "Farmer
    /// Jack" is in the pack.
    /// </summary>
    [SerializeField]
    internal bool _firstDraw;

    [SerializeField]
    private List<string> _inventory;

    [SerializeField]
    private List<int> _bonuses;

    [SerializeField]
    private List<int> _bonusAmounts;

    private List<CardLogic.CardStats> _deck;
    /// <summary>
    /// Lazy caches built by CardsByClass and RewardsByClass; they are not serialized, so they are
    /// rebuilt after a load.
    /// </summary>
    private Dictionary<CardClass, List<CardLogic.CardStats>> _cardsByClass;
    private Dictionary<CardClass, List<CardLogic.CardStats>> _rewardsByClass;

    /// <summary>
    /// Guids of the cards in the currently opened pack; PickCard removes an entry each time it
    /// succeeds.
    /// </summary>
    [SerializeField]
    private List<string> _pack;

    [SerializeField]
    public bool _hasChanged = true;

    [SerializeField]
    public int _timesThroughGiftShop;

    // achievement triggers
    [SerializeField]
    public int _achievementCounterTutorial;

    [SerializeField]
    public int _achievementGiftCounter;

    [SerializeField]
    public int _achievementCrossbarHitCounter;

    [SerializeField]
    public int _achievementCrossbarHitInARow;

    [SerializeField]
    public int _achievementHitChicken;

    [SerializeField]
    public bool _reviewedTheApp;

    /// <summary>
    /// Dates are kept as "yyyy-MM-dd HH:mm:ss" strings because JsonUtility does not serialize
    /// DateTime; the matching properties below parse and format them.
    /// </summary>
    [SerializeField]
    public string _lastOpen;

    [SerializeField]
    public string _lastSale;

    [SerializeField]
    public string _lastBonus;

    /// <summary>
    /// Pack size; both loops in OpenPack expect _pack to hold exactly this many guids.
    /// </summary>
    private const int NUM_CARDS = 4;

    [SerializeField]
    public GiftQuality _giftQuality;

    public bool CanPick
    {
        get
        {
            return _canPick;
        }
        set
        {
            _canPick = value;
        }
    }

    private CardLogic CardLogic
    {
        get
        {
            // Looks up and caches the CardLogic component on the GameManager singleton, so the
            // GameManager must exist before any card property is read.
            return _cardLogic = _cardLogic ?? Singleton<GameManager>.Instance.GetComponent<CardLogic>();
        }
    }

    public CardLogic.CardStats PlayerCard
    {
        get
        {
            // On first read, a random Starting-class Character card is chosen. The getter stores
            // its guid but does not call Save, so the choice is kept only if something saves
            // later.
            if (String.IsNullOrEmpty(_playerCard))
            {
                _playerCard = CardLogic.Cards.Where(c => c._type == CardType.Character).Where(c => c._class == CardClass.Starting).OrderBy(k => UnityEngine.Random.value).FirstOrDefault()._guid;
            }

            return CardLogic.CardMap[_playerCard];
        }

        set
        {
            // Tells GameManager first and resets camera effects before storing the guid; this
            // setter does not save either.
            Singleton<GameManager>.Instance.SetPlayer (value);
            CameraEffects.instance.ResetEffects();
            _playerCard = value._guid;
        }
    }

    public CardLogic.CardStats StadiumCard
    {
        get
        {
            if (String.IsNullOrEmpty(_stadiumCard))
            {
                _stadiumCard = CardLogic.Cards.Where(c => c._type == CardType.Stage).Where(c => c._class == CardClass.Starting).OrderBy(k => UnityEngine.Random.value).FirstOrDefault()._guid;
            }

            return CardLogic.CardMap[_stadiumCard];
        }

        set
        {
            Singleton<GameManager>.Instance.SetStadium (value);
            CameraEffects.instance.ResetEffects();
            _stadiumCard = value._guid;
        }
    }

    public CardLogic.CardStats BallCard
    {
        get
        {
            if (String.IsNullOrEmpty(_ballCard))
            {
                _ballCard = CardLogic.Cards.Where(c => c._type == CardType.Ball).Where(c => c._class == CardClass.Starting).OrderBy(k => UnityEngine.Random.value).FirstOrDefault()._guid;
            }

            return CardLogic.CardMap [_ballCard];
        }

         set
        {
            Singleton<GameManager>.Instance.SetBall(value);
            _ballCard = value._guid;
            CameraEffects.instance.ResetEffects();
        }
    }

    public CardLogic.CardStats SaleCard
    {
        get
        {
            if (Inventory == null)
            {
                return null;
            }

            // The sale card is rerolled when none is set or LastSale is not today. Today is stored
            // at midnight, so the saved string parses back to an equal value for the rest of that
            // day.
            if (String.IsNullOrEmpty(_saleCard) || LastSale != DateTime.Today)
            {
                LastSale = DateTime.Today;

                // Candidates are released, non-Starting, non-Reward, non-Stage cards at or below
                // the player's level, excluding "Farmer Jack".
                var card = CardLogic.Cards.Where(c=>c._edit!="ComingSoon").Where(c => c._class != CardClass.Starting)
                    .Where(c => c._type != CardType.Reward)
                    .Where(c => c._type != CardType.Stage)
                    .Where(c => c._unlockLevel <= Singleton<GameManager>.Instance.PlayerLevel)
                    .Where(c=>c._name != "Farmer Jack")
                    .OrderBy(k => UnityEngine.Random.value).FirstOrDefault();

                // If no card qualifies, the previous _saleCard is kept even though LastSale has
                // already moved to today.
                if (card != null)
                {
                    _saleCard = card._guid;
                }

               
            }

            if (_saleCard == null)
            {
                return null;
            }

            return CardLogic.CardMap[_saleCard];
        }
    }

    public List<string> Inventory
    {
        get
        {
            // Creates the list lazily, so callers going through the property always get a list,
            // never null.
            return _inventory = _inventory ?? new List<string>();
        }

        set
        {
            _inventory = value;
        }
    }

    public List<int> Bonuses
    {
        get
        {
            return _bonuses = _bonuses ?? new List<int>();
        }

        set
        {
            _bonuses = value;
        }
    }

    public List<int> BonusAmounts
    {
        get
        {
            return _bonusAmounts = _bonusAmounts ?? new List<int>();
        }

        set
        {
            _bonusAmounts = value;
        }
    }

    Dictionary<CardClass, List<CardLogic.CardStats>> CardsByClass
    {
        get
        {
            // Built once from all non-Reward cards grouped by class. A class with no cards has no
            // key at all, and later changes to CardLogic.Cards do not reach this cache.
            return _cardsByClass = _cardsByClass ?? CardLogic.Cards.Where(c => c._type != CardType.Reward).GroupBy(c => c._class).ToDictionary(k => k.Key, k => k.ToList());
        }
    }

    Dictionary<CardClass, List<CardLogic.CardStats>> RewardsByClass
    {
        get
        {
            return _rewardsByClass = _rewardsByClass ?? CardLogic.Cards.Where(c => c._type == CardType.Reward).GroupBy(c => c._class).ToDictionary(k => k.Key, k => k.ToList());
        }
    }

    public List<CardLogic.CardStats> Pack
    {
        get
        {
            _pack = _pack ?? new List<string>();

            // Each read resolves the guids and shuffles them again, so the order is not stable
            // between calls.
            return _pack.Select(c => CardLogic.CardMap[c])
                .OrderBy(k => UnityEngine.Random.value).ToList();
        }
    }

    /// <summary>
    /// Matches the unlock level exactly, unlike the "at or below level" filters used for packs and
    /// sales.
    /// </summary>
    public List<CardLogic.CardStats> CardsOfLevel(int level)
    {
        List<CardLogic.CardStats> cards = new List<CardLogic.CardStats>();
        foreach(CardLogic.CardStats card in CardLogic.CardMap.Values)
        {
            if (card._unlockLevel == level)
            {
                cards.Add(card);
            }
        }

        return cards;
    }

    public int TimesThroughGiftShop
    {
        get{ return _timesThroughGiftShop; }
        set{ _timesThroughGiftShop = value; }
    }

    public int AchievementCounterTutorial
    {
        get{ return _achievementCounterTutorial; }
        set{ _achievementCounterTutorial = value; }
    }

    public int AchievementGiftCounter
    {
        get{ return _achievementGiftCounter; }
        set{ _achievementGiftCounter = value; }
    }

    public int AchievementCrossbarHitCounter
    {
        get{ return _achievementCrossbarHitCounter; }
        set{ _achievementCrossbarHitCounter = value; }
    }

    public int AchievementCrossbarHitInARow
    {
        get{ return _achievementCrossbarHitInARow; }
        set{ _achievementCrossbarHitInARow = value; }
    }

    public int AchievementHitChicken
    {
        get{ return _achievementHitChicken; }
        set{ _achievementHitChicken = value; }
    }

    public bool ReviewedTheApp
    {
        get{ return _reviewedTheApp; }
        set{ _reviewedTheApp = value; }
    }
    public DateTime LastOpen
    {
        get
        {
            var date = DateTime.MinValue;
            // A null or unparsable string yields DateTime.MinValue, so an unset date reads as very
            // old.
            if (DateTime.TryParse(_lastOpen, out date))
            {
                return date;
            }
            return DateTime.MinValue;
        }

        set
        {
            // Only whole seconds are kept; fractional seconds are lost when the value round-trips.
            _lastOpen = string.Format("{0:yyyy-MM-dd HH:mm:ss}", value);
        }
    }

    public DateTime LastSale
    {
        get
        {
            var date = DateTime.MinValue;
            if (DateTime.TryParse(_lastSale, out date))
            {
                return date;
            }
            return DateTime.MinValue;
        }

        set
        {
            _lastSale = string.Format("{0:yyyy-MM-dd HH:mm:ss}", value);
        }
    }

    public DateTime LastBonus
    {
        get
        {
            var date = DateTime.MinValue;
            if (DateTime.TryParse(_lastBonus, out date))
            {
                return date;
            }
            return DateTime.MinValue;
        }

        set
        {
            _lastBonus = string.Format("{0:yyyy-MM-dd HH:mm:ss}", value);
        }
    }

    public GiftQuality GiftQuality
    {
        get
        {
            return _giftQuality;
        }
        set
        {
            _giftQuality = value;
        }
    }

    /// <summary>
    /// Rolls a card class from weights ordered Legendary, Epic, Rare, Common, defaulting to 25
    /// each. Every table sums to 100. The roll subtracts weights until it reaches zero or below.
    /// Example for Bronze {2,8,40,50} with ran 7: 7-2=5 is still positive, then 5-8=-3, so the
    /// result is Epic.
    /// </summary>
    CardClass GetRandomCardClass()
    {

        var chances = new int[]{ 25, 25, 25, 25 };

        switch (GiftQuality)
        {
            case GiftQuality.Red:

                chances = new int[]{1, 4, 25, 70};
                break;
            case GiftQuality.Bronze:

                chances = new int[]{2, 8, 40, 50};
                break;
            case GiftQuality.Silver:

                chances = new int[]{4, 16, 45, 35};
                break;
            case GiftQuality.Gold:

                chances = new int[]{8, 32, 50, 10};
                break;
            
        }

        // The integer Range excludes its max, so ran is 1 to 99 and the last check always ends on
        // Common.
        var ran = UnityEngine.Random.Range(1, 100);

        if ((ran -= chances[0]) <= 0)
        {
            return CardClass.Legendary;
        }

        if ((ran -= chances[1]) <= 0)
        {
            return CardClass.Epic;
        }

        if ((ran -= chances[2]) <= 0)
        {
            return CardClass.Rare;
        }

        if ((ran -= chances[3]) <= 0)
        {
            return CardClass.Common;
        }
        return CardClass.Common;
    }

    public void OpenPack()
    {
        // Picking opens now; PickCard closes it again after one card.
        _canPick = true;
        LastOpen = DateTime.Now;

        _pack = new List<string>();

        for (var index = 0; index < NUM_CARDS; index++)
        {

            // Each slot rolls its own class and takes a random card of that class that is
            // released, not already in the pack, not a Stage, and within the player's level.
            var cardClass = GetRandomCardClass();

            var card = CardsByClass[cardClass].Where(c => c._edit!="ComingSoon").Where(c => !_pack.Contains(c._guid))
                .Where(c=>c._type != CardType.Stage)
                .Where(c=> c._unlockLevel <= Singleton<GameManager>.Instance.PlayerLevel)
                .OrderBy(k => UnityEngine.Random.value).FirstOrDefault();
            
            if (card == null)
            {
                // The fallback takes any released non-Starting card within the player's level, and
                // here Stage and Reward types are not excluded.
                card = CardLogic.Cards.Where(c=>c._edit!="ComingSoon").Where(c => c._class != CardClass.Starting)
                    .Where(c => !_pack.Contains(c._guid))
                    .Where(c => c._unlockLevel <= Singleton<GameManager>.Instance.PlayerLevel)
                    .OrderBy(k => UnityEngine.Random.value).FirstOrDefault();
            }


            if (card == null)
            {
                // If no card fits, the slot is retried with a fresh class roll; the loop only
                // moves on once some card qualifies.
                index--;
                continue;
            }
            else
            {
                _pack.Add(card._guid);
            }


        }

        for (var index = 0; index < 1; index++)
        {
            // One random slot is chosen for a possible reward swap.
            var randomIndex = NGUITools.RandomRange(0, NUM_CARDS - 1);

            // The reward must share the class of the card it replaces and must not already be in
            // the pack.
            var card = RewardsByClass[CardLogic.CardMap[_pack[randomIndex]]._class].Where(c => c._edit != "ComingSoon")
                .Where(c => !_pack.Contains(c._guid))
                .OrderBy(k => UnityEngine.Random.value).FirstOrDefault();

            if (card == null)
            {
                // With no matching reward left, the slot keeps its normal card.
                continue;
            }else
            {
                _pack[randomIndex] = card._guid;
            }
        }

        int farmerJackIndex = -1;

        if(!_firstDraw)
        {
            for(int i = 0;i<NUM_CARDS;i++)
            {
                if(CardLogic.CardMap[_pack[i]]._name == "Farmer Jack")
                {
                    farmerJackIndex = i;
                }
            }
            
            if(farmerJackIndex==-1)
            {
                // Range(1, Count) excludes Count, so the slot is 1 to 3 and slot 0 is never
                // replaced. This may overwrite the reward placed above.
                int idxToSwap = UnityEngine.Random.Range(1,_pack.Count);

                var farmerJack = CardLogic.Cards.Where(c=>c._name == "Farmer Jack").FirstOrDefault();

                _pack[idxToSwap] = farmerJack._guid;
            }
        }

        // Marks the inventory as changed and saves, so the new pack survives a restart before the
        // player picks.
        _hasChanged = true;
        Save();
    }

    public CardLogic.CardStats GetCardFromMap(string theID)
    {
        return CardLogic.CardMap[theID];
    }

    /// <summary>
    /// Returns false unless picking is open and the id is in the current pack. On success it
    /// removes the card from the pack, grants it, closes picking and saves.
    /// </summary>
    public bool PickCard(string id)
    {
        if (CanPick && _pack.Contains(id))
        {
            _firstDraw = true;
            LastOpen = DateTime.Now;

            _pack.Remove(id);

            // A card already owned, or any Reward card, is turned into stars instead of being
            // added to the inventory.
            if (Inventory.Contains(id)  || CardLogic.CardMap[id]._type == CardType.Reward)
            {
                var cardStat = CardLogic.CardMap[id];

                if (cardStat._type == CardType.Reward)
                {
                    // star cost for that
                    Singleton<ScoreManager>.Instance.AddStarsFromShop(cardStat._cost_star);
                    Singleton<GameManager>.Instance.MostRecentAwardedStars = cardStat._cost_star;
                }
                else
                {
                    // Duplicates pay by class: Starting and Common 25, Rare 50, Epic 150,
                    // Legendary 300.
                    var stars = 25;

                    switch (cardStat._class)
                    {
                        case CardClass.Starting:
                            stars = 25;
                            break;

                        case CardClass.Common:
                            stars = 25;
                            break;

                        case CardClass.Rare:
                            stars = 50;

                            break;
                        case CardClass.Epic:

                            stars = 150;
                            break;
                        case CardClass.Legendary:

                            stars = 300;
                            break;
                        default:
                            break;
                    }

                    Singleton<ScoreManager>.Instance.AddStarsFromShop(stars);
                    Singleton<GameManager>.Instance.MostRecentAwardedStars = stars;
                }

                SceneEffects.instance.EffectStarBurst();

            }
            else
            {
                // A new non-reward card goes into the inventory with no star payout.
                Inventory.Add(id);
            }

            _canPick = false;
            Save();

            return true;
        }
        else
        {
            return false;
        }
    }

    public bool BuyCard(string id)
    {
        // A null id means the current sale card; reading SaleCard can also reroll it for the day.
        if (id == null && SaleCard != null)
        {
            id = SaleCard._guid;
        }

        // Returns false for a missing id or a card already owned, before any stars are charged.
        if (id == null || Inventory.Contains(id))
            return false;

        // The charge uses the bought card's star cost. Nothing is added unless the charge succeeds.
        if (!Singleton<ScoreManager>.Instance.ChargeStars(CardLogic.CardMap[id]._cost_star))
            return false;

        Inventory.Add(id);
        Save();

        return true;
    }

    /// <summary>
    /// Grants the first Stage card in CardLogic.Cards with this exact unlock level that is not yet
    /// owned, and saves. It returns true even when no card was granted.
    /// </summary>
    public bool GiveStadiumCard(int level)
    {
        for(int i = 0;i<CardLogic.Cards.Count;i++)
        {
            if(CardLogic.Cards[i]._type == CardType.Stage && CardLogic.Cards[i]._unlockLevel == level && !Inventory.Contains(CardLogic.Cards[i]._guid))
            {
                Inventory.Add(CardLogic.Cards[i]._guid);

                _hasChanged = true;
                Save();

                break;
            }
        }

        return true;
    }

    public void Retry()
    {
        // Reopens picking only while cards remain in the pack, for example after a pick removed
        // one.
        _canPick = true && _pack.Count > 0;
    }

    public void Save()
    {
        // Serializes this whole object, meaning only its public and [SerializeField] fields, under
        // one PlayerPrefs key, flushes PlayerPrefs to disk, then asks the cloud save controller to
        // sync.
        PlayerPrefs.SetString("InventoryManager.Settings", JsonUtility.ToJson(this));
        PlayerPrefs.Save ();
        Singleton<SignInAndSaveDataController>.Instance.SaveInventoryManagerToCloud();
    }
}
