/*
 * Keeps the player's stars and per-run statistics in a serializable ScoreSettings. That object
 * saves itself as JSON in PlayerPrefs and asks the cloud save controller to upload. Its setters
 * track running maxima and a lifetime total of stars gained, so raising a value also updates its
 * record. ScoreManager is the singleton that other code calls to add, charge or clear values. Each
 * change saves at once and raises the static scoreAddedEvent, except ChargeStars, which saves
 * without raising it.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;


[System.Serializable]
public class ScoreSettings
{
    // Persistent storage
    [SerializeField]
    private int _stars = 0;
    [SerializeField]
    private int _score = 0;
    [SerializeField]
    private int _crossBarHits = 0;
    [SerializeField]
    private float _distance = 0;
    [SerializeField]
    private int _maxScore = 0;
    [SerializeField]
    private int _maxCrossBarHits = 0;
    [SerializeField]
    public int _maxStars = 0;

    [SerializeField]
    public int _totalStarsEver = 0;
    [SerializeField]
    public float _maxDistance = 0;

    public int Stars
    {
        get
        {
            return _stars;
        }
        set
        {
            // Only increases add to TotalStarsEver, so spending lowers the balance but never the
            // lifetime total. Example: 100 to 130 adds 30, while 130 to 80 adds 0.
            TotalStarsEver += Mathf.Max(0, value - _stars);
            _stars = value;
            MaxStars = Mathf.Max(_stars, MaxStars);
        }
    }
    public int Score
    {
        get
        {
            return _score;
        }
        set
        {
            _score = value;
            // The maximum only grows, so resetting the current value to 0 in Clear keeps the
            // record.
            MaxScore = Mathf.Max(_score, MaxScore);
        }
    }
    public int CrossBarHits
    {
        get
        {
            return _crossBarHits;
        }
        set
        {
            _crossBarHits = value;
            MaxCrossBarHits = Mathf.Max(_crossBarHits, MaxCrossBarHits);
        }
    }
    public float Distance
    {
        get
        {
            return _distance;
        }
        set
        {
            _distance = value;
            MaxDistance = Mathf.Max(_distance, MaxDistance);
        }
    }
    public int MaxScore
    {
        get
        {
            return _maxScore;
        }
        private set
        {
            _maxScore = value;
        }
    }
    public int MaxCrossBarHits
    {
        get
        {
            return _maxCrossBarHits;
        }
        private set
        {
            _maxCrossBarHits = value;
        }
    }
    public int MaxStars
    {
        get
        {
            return _maxStars;
        }
        private set
        {
            _maxStars = value;
        }
    }
    public int TotalStarsEver
    {
        get
        {
            return _totalStarsEver;
        }
        private set
        {
            _totalStarsEver = value;
        }
    }
    public float MaxDistance
    {
        get
        {
            return _maxDistance;
        }
        private set
        {
            _maxDistance = value;
        }
    }

    /// <summary>
    /// Writes the JSON locally, flushes PlayerPrefs, then requests a cloud save. Every change in
    /// ScoreManager calls this, so each star or score update triggers both saves.
    /// </summary>
    public void Save()
    {
        PlayerPrefs.SetString("ScoreManager.Settings", JsonUtility.ToJson(this));
        PlayerPrefs.Save();
        Singleton<SignInAndSaveDataController>.Instance.SaveScoreManagerToCloud();
    }
}

public class ScoreManager : Singleton<ScoreManager>
{
    // Inspector-friendly version of the stats we store - set defaults here, and they'll be used for new saves
    [SerializeField]
    private ScoreSettings _settings = new ScoreSettings();

    public int Score
    {
        get
        {
            return _settings.Score;
        }
    }
    public int MaxScore
    {
        get
        {
            return _settings.MaxScore;
        }
    }
    public int CrossBarHits
    {
        get
        {
            return _settings.CrossBarHits;
        }
    }
    public int MaxCrossBarHits
    {
        get
        {
            return _settings.MaxCrossBarHits;
        }
    }
    public int Stars
    {
        get
        {
            return _settings.Stars;
        }
    }
    public int MaxStars
    {
        get
        {
            return _settings.MaxStars;
        }
    }
    public float Distance
    {
        get
        {
            return _settings.Distance;
        }
    }
    public float MaxDistance
    {
        get
        {
            return _settings.MaxDistance;
        }
    }

    public int TotalStars
    {
        get
        {
            return _settings.TotalStarsEver;
        }
    }

    /// <summary>
    /// While true, AddStars and AddScore multiply the stars they grant by
    /// Constants.ONFIRE_MULTIPLIER. Clear resets it to false.
    /// </summary>
    public bool OnFire
    {
        get;
        set;
    }
    public void Start()
    {
    }

    #region PlayerPrefData
    /// <summary>
    /// Cloud data shorter than 10 characters falls back to the "ScoreManager.Settings" PlayerPrefs
    /// entry, and ?? supplies defaults if parsing returns null. Nothing stops repeat calls, so each
    /// call replaces the current stats.
    /// </summary>
    public void LoadFromCloud(string dataFromCloud = null)
    {
        if (dataFromCloud == null || dataFromCloud.Length < 10)
            _settings = JsonUtility.FromJson<ScoreSettings>(PlayerPrefs.GetString("ScoreManager.Settings", "{}")) ?? new ScoreSettings();
        else
            _settings = JsonUtility.FromJson<ScoreSettings>(dataFromCloud);
    }
    #endregion

    /// <summary>
    /// Raised after the save by every method here that changes stats, except ChargeStars.
    /// </summary>
    public static event System.Action scoreAddedEvent;


    /// <summary>
    /// Zero stars does nothing at all, not even the event. With OnFire set, 5 stars become 5 ×
    /// ONFIRE_MULTIPLIER.
    /// </summary>
    public void AddStars(int numStars)
    {
        if (numStars != 0)
        {
            int mult = OnFire ? Constants.ONFIRE_MULTIPLIER : 1;
            _settings.Stars += numStars * mult;
            _settings.Save();

            if (scoreAddedEvent != null)
            {
                scoreAddedEvent();
            }
        }
    }

    /// <summary>
    /// Purchased and bonus stars skip the OnFire multiplier and are added even when zero.
    /// </summary>
    public void AddStarsFromShop(int numStars)
    {
        _settings.Stars += numStars;
        _settings.Save();

        if (scoreAddedEvent != null)
        {
            scoreAddedEvent();
        }
    }

    /// <summary>
    /// All or nothing: a short balance takes nothing and returns false. Example: a balance of 400
    /// charged 500 returns false and keeps 400.
    /// </summary>
    public bool ChargeStars(int numStars)
    {
        if (Stars >= numStars)
        {
            _settings.Stars -= numStars;
            _settings.Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Logs the level as an analytics event, then grants a flat 50 stars with no multiplier and a
    /// stadium card for level bonusLevel + 1.
    /// </summary>
    public void LevelUp(int bonusLevel)
    {
        Analytics.CustomEvent("PlayerProgress", new Dictionary<string, object>
    {
        { "PlayerLevelUp", bonusLevel},
    });
        _settings.Stars += (50);
        _settings.Save();
        Singleton<InventoryManager>.Instance.GiveStadiumCard(bonusLevel+1);
        if (scoreAddedEvent != null)
        {
            scoreAddedEvent();
        }
    }

    public void AddScore(int difficulty, float powerRatio, float adjustmentRatio, float distance, int numStars)
    {
        // Convert ratios from 1..{1.5, 2.0, 3.0} range into 0..1 range.
        // There are 3 difficulties to choose from in GameManager's enum GameDifficulty. Hence...
        powerRatio = 1f - Mathf.Abs(1f - powerRatio);
        adjustmentRatio = 1f - Mathf.Abs(1f - adjustmentRatio);

        int mult = OnFire ? Constants.ONFIRE_MULTIPLIER : 1;
        // Each call counts as one crossbar hit. Score grows by the rounded distance, so 17.6 adds
        // 18. Distance holds the latest value, and MaxDistance keeps the best.
        _settings.Stars += numStars * mult;
        _settings.Score += Mathf.RoundToInt(distance);
        _settings.CrossBarHits += 1;
        _settings.Distance = distance;
        _settings.Save();

        if (scoreAddedEvent != null)
        {
            scoreAddedEvent();
        }
    }

    /// <summary>
    /// Resets per-run values only; Stars and every maximum stay as they are.
    /// </summary>
    public void Clear()
    {
        _settings.Score = 0;
        _settings.Distance = 0;
        _settings.CrossBarHits = 0;
        _settings.Save();
        OnFire = false;

        if (scoreAddedEvent != null)
        {
            scoreAddedEvent();
        }
    }
}
