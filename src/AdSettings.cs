/*
 * Keeps a short history of ad views and a few counters, saved as JSON in PlayerPrefs. The views
 * are stored as one string of placement|timestamp entries joined by semicolons. AdTimes parses
 * that string the first time it is read and then clears it. Save drops expired views, rebuilds the
 * string, writes the JSON and asks for a cloud save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AdSettings
{
    [SerializeField] private string _adString = null;
    private List<AdView> _adTimes;
    public int LastGameAd;
    public int LastShotAd;

    private readonly char[] SPLIT1 = {';'};
    private readonly char[] SPLIT2 = {'|'};

    public List<AdView> AdTimes
    {
        get
        {
            if (!string.IsNullOrEmpty(_adString))
            {
                // Each entry is split on '|': part 0 is the placement and part 1 the time. An
                // entry with no '|', or with a time that cannot be parsed, throws here.
                _adTimes = (_adString ?? "")
                .Split(SPLIT1, StringSplitOptions.RemoveEmptyEntries)
                .Select(entry => new {entry, parts = entry.Split(SPLIT2)})
                .Select(a => new {a, placement = a.parts[0]})
                .Select(a => new {a, time = DateTime.Parse(a.a.parts[1])})
                .Select(a => new AdView {Placement = a.a.placement, ViewTimestamp = a.time})
                .ToList();
                // Clearing the string means the parse runs only once; later reads return the
                // cached list.
                _adString = null;
            }

            return _adTimes ?? (_adTimes = new List<AdView>());
        }
        set { _adTimes = value; }
    }    
    
    public int AdCount
    {
        get
        {
            // Views older than AD_SESSION_DURATION minutes are dropped before counting, so reading
            // the count also prunes the list.
            AdTimes = AdTimes.Where(t => (DateTime.Now - t.ViewTimestamp).TotalMinutes < Constants.AD_SESSION_DURATION).ToList();
            return AdTimes.Count();
        }
    }

    public int GameCount;


    public void Save()
    {
        AdTimes = AdTimes.Where(t => (DateTime.Now - t.ViewTimestamp).TotalMinutes < Constants.AD_SESSION_DURATION).ToList();
        
        // SPLIT2 is passed as argument 2, so each entry is written as placement|yyyy-MM-dd
        // HH:mm:ss, which is the form the getter parses.
        _adString = string.Join(";",
            AdTimes
                .Select(adView => string.Format("{0}{2}{1:yyyy-MM-dd HH:mm:ss}", adView.Placement, adView.ViewTimestamp, SPLIT2[0]))
                .ToArray());
        
        PlayerPrefs.SetString("AdManager.Settings", JsonUtility.ToJson(this));
        
        PlayerPrefs.Save();
        
        Singleton<SignInAndSaveDataController>.Instance.SaveAdManagerToCloud();
    }
}
