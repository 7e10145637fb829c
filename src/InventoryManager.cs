/*
 * Singleton that wraps a persisted InventorySettings object. It exposes the equipped player, ball
 * and stadium cards, the gift pack and sale card, star-priced upgrades and day-based bonuses, and
 * it charges or credits stars through ScoreManager. The card setters, OpenPack, the bonus methods
 * and UpgradeGiftBox call _settings.Save(). Changing an equipped card raises HaveModifiersChanged;
 * ActiveModifiers is built from the three cards' gameplay tags. Load should run once before use:
 * it reads settings from cloud data or PlayerPrefs and pushes the equipped cards into GameManager.
 * A second class, LocalNotificationManager, schedules local reminders for inactivity, the free
 * gift cooldown and remaining bonus days.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DoozyUI;
using static CardLogic;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;

public class InventoryManager : Singleton<InventoryManager>
{
    // Inspector-friendly version of the stats we store - set defaults here, and they'll be used for new saves
    [SerializeField]
    InventorySettings _settings = new InventorySettings();
    /// <summary>
    /// Set when PickAgain starts an ad for a three-card pack. PickAfterTask only acts on a result
    /// while this is true and clears it first, so a result arriving when no ad was requested does
    /// nothing.
    /// </summary>
    private bool waitingForAdResult=false;

    /// <summary>
    /// Raised when an equipped-card setter stores a different card, and again by Load. It starts
    /// true, so the first reader sees a change. Nothing in this class clears it.
    /// </summary>
    public bool HaveModifiersChanged = true;
    /// <summary>
    /// Makes Load read storage only on its first call. Later calls do nothing, even when they carry
    /// cloud data.
    /// </summary>
    bool _loaded = false;

    /// <summary>
    /// The same pattern applies to all three equipped cards. Assigning the card already held is a
    /// no-op. A different card is stored, saved at once and flags the modifiers as changed.
    /// </summary>
    public CardStats PlayerCard
    {
        get
        {
            return _settings.PlayerCard;
        }

        set
        {
            if (value != _settings.PlayerCard)
            {
                _settings.PlayerCard = value;
                _settings.Save();
                HaveModifiersChanged = true;
            }
        }
    }
    /// <summary>
    /// ScoreManager.LevelUp calls this with the new level number; the result comes straight from
    /// InventorySettings.
    /// </summary>
    public bool GiveStadiumCard(int lev) { return _settings.GiveStadiumCard(lev); }

    public CardStats StadiumCard
    {
        get
        {
            return _settings.StadiumCard;
        }

        set
        {
            if (value != _settings.StadiumCard)
            {
                _settings.StadiumCard = value;
                _settings.Save();
                HaveModifiersChanged = true;
            }
        }
    }

    public CardStats BallCard
    {
        get
        {
            return _settings.BallCard;
        }
        set
        {
            if (value != _settings.BallCard)
            {
                _settings.BallCard = value;
                _settings.Save();
                HaveModifiersChanged = true;
            }
        }
    }
    public void Start()
    {
    }



    public CardStats SaleCard
    {
        get
        {
            return _settings.SaleCard;
        }
    }

    public List<CardStats> Pack
    {
        get
        {
            return _settings.Pack;
        }
    }

    public bool ForceEpic
    {
        get
        {
            return !_settings._firstDraw;
        }
    }

    public bool SaleCardAvailable
    {
        get
        {
            return _settings.SaleCard != null;
        }
    }
    /// <summary>
    /// The gift counts as ready once the remaining cooldown is zero or negative.
    /// </summary>
    public bool FreeGiftAvailable
    {
        get
        {
            return FreeGiftCooldown.TotalSeconds <= 0;
        }
    }

    /// <summary>
    /// Time left until six hours after the last pack opening, in local time, and negative once that
    /// moment has passed. Example: last opened at 09:00 and now 13:30 leaves 1h30m.
    /// </summary>
    public TimeSpan FreeGiftCooldown
    {
        get
        {
            return _settings.LastOpen.AddHours(6) - DateTime.Now;
        }
    }
    /// <summary>
    /// Time left until the next local midnight, whatever time the sale card was set. At 18:00 this
    /// is 6 hours.
    /// </summary>
    public TimeSpan SaleCardCooldown
    {
        get
        {
            return DateTime.Today.AddDays(1) - DateTime.Now;
        }
    }
    /// <summary>
    /// Star price to skip the wait: the remaining minutes times 0.27778, rounded up. With all 360
    /// minutes left this is ceil(100.0008) = 101; with 30 minutes left it is ceil(8.33) = 9. Once
    /// the cooldown is negative the price drops to zero or below.
    /// </summary>
    public int FreeGiftStarCost
    {
        get { return Mathf.CeilToInt((float)FreeGiftCooldown.TotalMinutes * 0.27778f); }
    }
    /// <summary>
    /// Returns zero when there is no sale card, so the null SaleCard is never read.
    /// </summary>
    public int SaleCardStarCost
    {
        get { return SaleCardAvailable? SaleCard._cost_star:0; }
    }

    public bool CanPick
    {
        get { return _settings.CanPick; }
    }

    public CardStats GetCard(string theIDToGet)
    {
        return _settings.GetCardFromMap(theIDToGet);
    }

    // Addition to make sure players can afford buying cards from the IAP store (needed because I changed how much they cost)
    public bool CanAffordToBuyCard
    {
        get
        {
            bool retBool = false;
            // The threshold is compared with ScoreManager.TotalStars, which is the lifetime total
            // of stars gained rather than the current balance.
            if (ScoreManager.Instance.TotalStars >= 500)
                retBool = true;
            return retBool;
        }
    }

    public bool HasChanged
    {
        get
        {
            return _settings._hasChanged;
        }
        set
        {
            _settings._hasChanged = value;
        }
    }

    public void IncrementTimesThroughGiftShop()
    {
        _settings.TimesThroughGiftShop++;
    }
    public int TimesThroughGiftShop()
    {
        return _settings.TimesThroughGiftShop;
    }
    public void HasReviewedTheApp()
    {
        _settings.ReviewedTheApp = true;
    }

    public GiftQuality GiftboxQuality
    {
        get
        {
            return _settings.GiftQuality;
        }
    }

    /// <summary>
    /// Joins the gameplay strings of the ball, player and stadium cards with spaces, lowercases the
    /// result, splits it on spaces dropping empty pieces, and returns a case-insensitive set.
    /// Example: ball "Heavy Sticky", player "" and stadium "rain" give {heavy, sticky, rain}. Each
    /// call builds a new set, and all three cards must be non-null.
    /// </summary>
    public HashSet<string> ActiveModifiers
    {
        get
        {
            return new HashSet<string>((string.Format("{0} {1} {2}", _settings.BallCard._gameplay, _settings.PlayerCard._gameplay, _settings.StadiumCard._gameplay)).ToLowerInvariant().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Distinct(), StringComparer.InvariantCultureIgnoreCase);
        }
    }

    /// <summary>
    /// Lowercase tag names. They match the entries ActiveModifiers produces, which are also
    /// lowercased.
    /// </summary>
    public static class MODIFIERS
    {
        public const string streaker = "streaker", chicken = "chicken", hare = "hare", slowmo = "slowmo",
            heavy = "heavy", light = "light", basketball = "basketball", sticky = "sticky",
            starboost1 = "starboost1", rainolives = "rainolives", windy = "windy",
            bullettime = "bullettime", invisible = "invisible", blueeffect = "blueeffect",
            blackandwhite = "blackandwhite", rainbow = "rainbow", darkthunder = "darkthunder",
            golden = "golden", eyepatch = "eyepatch", nutsbolts = "nutsbolts", ufo = "ufo",
            raintennis = "raintennis", snow = "snow", rainbones = "rainbones",
            confetti = "confetti", rain = "rain", fire = "fire", tomato = "tomato",
            zombie = "zombie", poo = "poo", egg = "egg", watermelon = "watermelon",
            worldcup = "worldcup", bomb = "bomb", formula = "formula", giant = "giant",
            tiny = "tiny", cows = "cows", fountains = "fountains", magician = "magician",
            mouse = "mouse";
    }

    /// <summary>
    /// Hands out the live settings object. Changes made through it bypass the setters' Save calls
    /// and the HaveModifiersChanged flag.
    /// </summary>
    public InventorySettings GetSettings()
    {
        return _settings;
    }


    /// <summary>
    /// A null inventory list counts as owning nothing.
    /// </summary>
    public bool IsOwned(string id)
    {
        if(this._settings.Inventory != null)
            return this._settings.Inventory.Contains(id);

        return false;
    }

    public List<CardStats> GetCardsForLevel(int lev)
    {
        return this._settings.CardsOfLevel(lev);
    }

    /// <summary>
    /// Opens for free when the cooldown has run out. Otherwise it tries to charge FreeGiftStarCost
    /// and opens only if the charge succeeds. Because the free check runs first, a zero or negative
    /// price is never charged. Returns the new pack, or null when the player could not pay, so
    /// callers must check for null.
    /// </summary>
    public List<CardStats> OpenPack()
    {
        if (FreeGiftAvailable || ScoreManager.Instance.ChargeStars(FreeGiftStarCost))
        {
            _settings.OpenPack();
            _settings.Save();
            return _settings.Pack;
        }
        return null;
    }

    public bool BuyCard(string id = null)
    {
        return _settings.BuyCard(id);
    }

    public bool PickCard(string id)
    {
        return _settings.PickCard(id);
    }

    /// <summary>
    /// Stores the bonus as duration - 1 remaining days, because the purchase day pays out here:
    /// AddStars credits the amount at once, with the OnFire multiplier if it is set. LastBonus
    /// becomes today, so ActivateBonus pays nothing more today. Example: a 7-day bonus is stored as
    /// 6. The returned value is the unmultiplied amount.
    /// </summary>
    public int PurchaseBonus(int duration, int amount)
    {
        this._settings.Bonuses.Add(duration - 1);
        this._settings.BonusAmounts.Add(amount);
        this._settings.LastBonus = DateTime.Today;
        this._settings.Save();
        ScoreManager.Instance.AddStars(amount);
        return amount;
    }

    /// <summary>
    /// Pays each stored bonus once for the whole gap since LastBonus. If it already ran today, it
    /// returns 0 and changes nothing. Otherwise every bonus loses one remaining day per calendar
    /// day elapsed. Missed days shorten the bonus but pay only once.
    /// </summary>
    public int ActivateBonus()
    {
        if (_settings.LastBonus.Date == DateTime.Today)
        {
            return 0;
        }
        // LastBonus is written as DateTime.Today in this class, so days is normally a whole
        // number, for example 3 when the last payout was three days ago.
        double days = (DateTime.Today - _settings.LastBonus).TotalDays;
        int totalAmount = 0;
        // Example: stored 6 and paid yesterday gives days = 1, so it drops to 5, pays and is kept.
        // Stored 2 and paid two days ago drops to 0, pays and is then removed. Stored 1 and paid
        // three days ago drops to -2, pays nothing and is removed.
        for (int i = 0, j = _settings.Bonuses.Count; i < j; ++i)
        {
            // For each day missed, consume an extra day duration.
            for (double d = days; d > 1; d--)
            {
                _settings.Bonuses[i]--;
            }
            // This final decrement covers the current day; when days is 1 it is the only one that
            // runs.
            _settings.Bonuses[i]--;
            // A bonus that has gone past its end pays nothing. One that lands exactly on 0 still
            // pays today and is dropped below.
            if (_settings.Bonuses[i] < 0)
                _settings.BonusAmounts[i] = 0;
            totalAmount += _settings.BonusAmounts[i];
        }
        // Keeps the decremented list before Bonuses is replaced, so the amounts can be filtered
        // with the same per-index test and stay aligned with their days.
        List<int> remainingDays = _settings.Bonuses;
        _settings.Bonuses = _settings.Bonuses.Where(b => b > 0).ToList();
        _settings.BonusAmounts = _settings.BonusAmounts.Where((b, i) => i < remainingDays.Count && remainingDays[i] > 0).ToList();
        // LastBonus only moves when stars were paid. The credit goes through AddStarsFromShop, so
        // the OnFire multiplier does not apply.
        if (totalAmount > 0)
        {
            _settings.LastBonus = DateTime.Today;
            ScoreManager.Instance.AddStarsFromShop(totalAmount);
        }
        _settings.Save();
        return totalAmount;
    }


    public DateTime GetLastBonusDate()
    {
        return _settings.LastBonus.Date;
    }


    /// <summary>
    /// Returns the largest remaining day count among the stored bonuses, or 0 when there are none
    /// or the list is null. LocalNotificationManager schedules this many daily reminders.
    /// </summary>
    public int GetBonusCount()
    {
        int longestBonus = 0;
        if (_settings.Bonuses != null)
        {
            for (int i = 0; i < _settings.Bonuses.Count; i++)
            {
                if (_settings.Bonuses[i] > longestBonus)
                {
                    longestBonus = _settings.Bonuses[i];
                }
            }
        }
        return longestBonus;
    }

    public bool HasBonusesInList()
    {

        if (_settings.Bonuses.Count > 0)
        {
            return true;
        }
        else
            return false;
    }

    public void PromptPickAgain()
    {
        switch (_settings.Pack.Count)
        {
            case 3:
                {
     
                    break;
                }
            case 2:
                {
                  
                    break;
                }
            case 1:
                {
                  

                    break;
                }
        }
    }

    public void PlayAppLovinAd()
    {
        AppLovin.ShowRewardedInterstitial();
    }
    /// <summary>
    /// The options carry the resultCallback that PickAgain sets to PickAfterTask.
    /// </summary>
    public void PlayUnityAd(ShowOptions options)
    {
        Advertisement.Show(null, options);
    }
    /// <summary>
    /// The price of a re-pick depends on how many cards remain in the pack. Three cards need a
    /// rewarded ad first; two or one retry at once and save. Any other count does nothing.
    /// </summary>
    public void PickAgain()
    {
        switch (_settings.Pack.Count)
        {
            case 3:
                {
                   // Set before any ad is requested, so PickAfterTask accepts the outcome,
                   // including the immediate Failed call when no network is ready.
                   waitingForAdResult = true;
                 

                    ShowOptions theOptions = new ShowOptions();
                    theOptions.resultCallback = PickAfterTask;

                    bool unityReady = Advertisement.IsReady();

                    bool appLovinReady = false;
                    if (AppLovin.IsIncentInterstitialReady())
                    {
                        appLovinReady = true;
                    }
                  
                    if (unityReady && appLovinReady)
                    {
                        // Random.Range(0, 100) yields 0..99, and only 71..99 choose the Unity ad.
                        // That is about 29% of the time; the rest go to AppLovin.
                        if (UnityEngine.Random.Range(0, 100) > 70)
                        {
                            PlayUnityAd(theOptions);
                        }
                        else
                        {
                            PlayAppLovinAd();
                        }
                    }
                    else if (appLovinReady && !unityReady)
                    {
                        PlayAppLovinAd();
                    }
                    else if (!appLovinReady && unityReady)
                    {
                        PlayUnityAd(theOptions);
                    }
                    else
                    {
          
                        // With no network ready, the ad counts as failed at once, which shows the
                        // no-advert message. The AppLovin SDK is then initialised and a rewarded
                        // ad requested for a later attempt.
                        PickAfterTask(ShowResult.Failed);
                        AppLovin.InitializeSdk();
                        AppLovin.LoadRewardedInterstitial();
                    }

       

                    break;
                }
            case 2:
                {
                    // First again free
                    _settings.Retry();
                    _settings.Save();
                    break;
                }
            case 1:
                {
                    _settings.Retry();
                    _settings.Save();

                    break;
                }
        }
    }

    /// <summary>
    /// Coroutine that waits one second of scaled game time and then calls PickAgain. It must be
    /// started with StartCoroutine.
    /// </summary>
    public IEnumerator WaitASec()
    {
        yield return new WaitForSeconds(1);
        PickAgain();
    }
    /// <summary>
    /// Only a Finished result grants the retry. Skipped and Failed both take the failure branch,
    /// which re-initialises ads and shows a message whose action calls PickAgain again. Each
    /// outcome is also logged as an analytics custom event.
    /// </summary>
    public void PickAfterTask(ShowResult result)
    {
        if (waitingForAdResult)
        {
            waitingForAdResult = false;
            if (result == ShowResult.Finished)
            {
                _settings.Retry();
                _settings.Save();
                Analytics.CustomEvent("Adverts", new Dictionary<string, object>
                {
                    {"AdvertWatchedGiftShop", "Success" }
                });
            }
            else
            {
                Singleton<GameManager>.Instance.InitializeAds();
                Singleton<GameManager>.Instance.SpawnNoAdvertMessage(PickAgain);
                Analytics.CustomEvent("Adverts", new Dictionary<string, object>
                {
                    {"AdvertWatchedGiftShop", "Failed" }
                });
            }
        }
       
    }


    #region PlayerPrefData

    /// <summary>
    /// Cloud data shorter than 10 characters is treated as absent, and the PlayerPrefs copy under
    /// "InventoryManager.Settings" is used instead, with "{}" as the default. Example: a cloud
    /// string "{}" has 2 characters and falls back to local storage.
    /// </summary>
    public void Load(string dataFromCloud = null)
    {
        if (!_loaded)
        {
            if (dataFromCloud == null || dataFromCloud.Length < 10)
            {
                _settings = JsonUtility.FromJson<InventorySettings>(PlayerPrefs.GetString("InventoryManager.Settings", "{}")) ?? new InventorySettings();
            }
            else
            {
                _settings = JsonUtility.FromJson<InventorySettings>(dataFromCloud);
            }

            // The equipped cards are pushed into GameManager before LoadModifiers runs, so the
            // modifiers are built from the cards just loaded.
            GameManager.Instance.SetPlayer(_settings.PlayerCard);
            Singleton<InventoryManager>.Instance.PlayerCard = _settings.PlayerCard;

            GameManager.Instance.SetBall(_settings.BallCard);
            Singleton<InventoryManager>.Instance.BallCard = _settings.BallCard;

            GameManager.Instance.SetStadium(_settings.StadiumCard);
            Singleton<InventoryManager>.Instance.StadiumCard = _settings.StadiumCard;

            Singleton<InventoryManager>.Instance.HaveModifiersChanged = true;
            GameManager.Instance.LoadModifiers();
            _loaded = true;
            HasChanged = true;
        }
    }

    /// <summary>
    /// Steps the gift quality up one level, up to Gold. The tier is raised before charging, and a
    /// failed charge puts it back.
    /// </summary>
    public void UpgradeGiftBox()
    {
        if (_settings.GiftQuality != GiftQuality.Gold)
        {
            _settings.GiftQuality = _settings.GiftQuality + 1;
            bool charged = false;

            // The price depends on the tier just reached: 500 stars for Bronze, 2000 for Silver
            // and 10000 for Gold. Example: going from Bronze to Silver charges 2000. Any other
            // tier has no price, stays uncharged and is rolled back.
            if(_settings.GiftQuality == GiftQuality.Bronze)
            {
                charged = ScoreManager.Instance.ChargeStars(500);
            }
            else if (_settings.GiftQuality == GiftQuality.Silver)
            {
                charged = ScoreManager.Instance.ChargeStars(2000);
            }
            else if (_settings.GiftQuality == GiftQuality.Gold)
            {
                charged = ScoreManager.Instance.ChargeStars(10000);
            }
            if (!charged)
            {
                _settings.GiftQuality = _settings.GiftQuality - 1;
            }
            // Saves in both cases, so a failed attempt still writes the unchanged tier.
            _settings.Save();
        }
        
    }

    #endregion
}

/// <summary>
/// Component that reacts to app lifecycle events. On start and whenever the app regains focus or
/// resumes, it clears all pending local notifications and schedules the 3-day and 28-day inactivity
/// reminders. When the app loses focus, pauses or quits, it schedules free-gift and daily-bonus
/// reminders.
/// </summary>
public class LocalNotificationManager : MonoBehaviour
{
    string locTitle;

    /// <summary>
    /// Ids returned by the last gift scheduling, kept so the next scheduling can cancel them; 0
    /// means nothing has been scheduled yet.
    /// </summary>
    int freeGiftID;
    int freeGiftNextDayID;
    /// <summary>
    /// Localisation keys, resolved through GameManager's LocManager each time a notification is
    /// scheduled.
    /// </summary>
    string daysInactivity3 = "Notification_3Day";
    string daysInactivity28 = "Notification_28Day";
    string freeGiftReminder = "Notification_GiftReady";
    string freeGiftReminderNextDay = "Notification_GiftReadyNext";
    string title = "Notification_Title";

    string dailyBonusMessage = "Notification_DailyIAP";


    void Start()
    {
        locTitle = Singleton<GameManager>.Instance.LocManager.GetString(title);

        TimeSpan notify = new TimeSpan(3, 0, 0, 0);
        TimeSpan notify28 = new TimeSpan(28, 0, 0, 0);

        // Cancels every pending notification, including gift and bonus ones, then zeroes the
        // stored bonus ids to match. Only then are the inactivity pair rescheduled, so both count
        // from the latest start or return to focus.
        SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.CancelAllLocalNotifications();
        DeleteBonusPlayerPrefs();
        // The delay is given in seconds: 3 days is 259200 and 28 days is 2419200.
        SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification(locTitle, Singleton<GameManager>.Instance.LocManager.GetString(daysInactivity3), (int)notify.TotalSeconds);
        SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification(locTitle, Singleton<GameManager>.Instance.LocManager.GetString(daysInactivity28), (int)notify28.TotalSeconds);
    }


    /// <summary>
    /// Losing focus schedules the reminders. Regaining it reruns Start, which cancels them all
    /// again. OnApplicationPause below follows the same rule.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus == false)
        {
            ScheduleGiftNotifications();
        }
        else
        {
            Start();
        }
    }
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            ScheduleGiftNotifications();
        }
        else
        {
            Start();
        }
    }
    void OnApplicationQuit()
    {
        ScheduleGiftNotifications();
    }

    void ScheduleGiftNotifications()
    {
        if (SA.Common.Pattern.Singleton<UM_NotificationController>.Instance != null) 
        {
            TimeSpan diff = Singleton<InventoryManager>.Instance.FreeGiftCooldown;
            // Gift reminders are only set when more than 30 seconds remain, so a gift that is
            // already or almost available gets none.
            if (diff.TotalSeconds > 30)
            {
                // Cancels the pair from the previous call before scheduling new ones, so repeated
                // pauses do not stack reminders.
                if (freeGiftID != 0)
                {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.CancelLocalNotification(freeGiftID);
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.CancelLocalNotification(freeGiftNextDayID);
                }

                freeGiftID = SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification(locTitle, Singleton<GameManager>.Instance.LocManager.GetString(freeGiftReminder), (int)diff.TotalSeconds);
                // The second reminder fires one day after the gift becomes available. Example: a
                // 2h cooldown gives reminders at 2h and 26h.
                diff = diff.Add(new TimeSpan(1, 0, 0, 0));
                freeGiftNextDayID = SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification(locTitle, Singleton<GameManager>.Instance.LocManager.GetString(freeGiftReminderNextDay), (int)diff.TotalSeconds);

            }

        }
        // Schedules one reminder per remaining day of the longest bonus. Reminder j fires at local
        // midnight j+1 days after the last bonus date. Example: a bonus paid today with 3 days
        // left gives reminders at the next three midnights. Each id is kept in PlayerPrefs under
        // BonusList0, BonusList1 and so on, so the next run can cancel it.
        if (Singleton<InventoryManager>.Instance.HasBonusesInList())
        {
            for (int j = 0; j < Singleton<InventoryManager>.Instance.GetBonusCount(); j++)
            {
                if (PlayerPrefs.GetInt("BonusList" + j.ToString()) != 0)
                {
                    SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.CancelLocalNotification(PlayerPrefs.GetInt("BonusList" + j.ToString()));
                }
                TimeSpan bonusTime = Singleton<InventoryManager>.Instance.GetLastBonusDate().AddDays(j + 1) - DateTime.Now;
                int notificationId = SA.Common.Pattern.Singleton<UM_NotificationController>.Instance.ScheduleLocalNotification(locTitle, Singleton<GameManager>.Instance.LocManager.GetString(dailyBonusMessage), (int)bonusTime.TotalSeconds);
                PlayerPrefs.SetInt("BonusList" + j.ToString(), notificationId);
                Debug.Log("Set up notification number " + j);
            }
        }

  
    }
    /// <summary>
    /// Zeroes the seven id slots BonusList0 to BonusList6 and flushes PlayerPrefs. Start calls this
    /// right after cancelling every notification.
    /// </summary>
    public void DeleteBonusPlayerPrefs()
    {
        for (int i = 0; i < 7; i++)
        {
            PlayerPrefs.SetInt("BonusList" + i.ToString(), 0);
        }
        PlayerPrefs.Save();
    }
}
