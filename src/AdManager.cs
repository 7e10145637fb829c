/*
 * Decides after each game whether to offer a rewarded ad, plays it through Unity Ads or AppLovin,
 * and reports the outcome to a callback supplied by the caller. Prompt stores the callback and
 * either fails it at once or fades in the retry UI. Watch then picks a network that has an ad
 * ready, and Skip reports a skip. The ad counters live in AdSettings, which is loaded from cloud
 * text or PlayerPrefs and saved after every prompt and every completed ad. Unity Ads is
 * initialized only once a web request has succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;

public class AdManager : Singleton<AdManager> {
	/// <summary>
	/// Set by Prompt and invoked by Watch, Skip and both result handlers, so Prompt must run before
	/// any of them.
	/// </summary>
	private Action<ShowResult>	_callback;

	[SerializeField]
	TweenAlpha	retryUIAlphaTween;

	public bool	unityAdsInitialized;
	/// <summary>
	/// Set by Watch; AppLovinAdFinished ignores every result while this is false.
	/// </summary>
	private bool isWaitingForAdCallback = false;

	[SerializeField]
	private AdSettings			_settings			= new AdSettings();
	public int					AdCount				{ get { return _settings.AdCount; } }

	#region Configuration

	public void Start()
	{
		StartCoroutine(CheckInternetConnection());
	}

	public void LoadAdManager(string dataFromCloud = null)
	{
		// Cloud text shorter than 10 characters counts as absent. The stored copy defaults to
		// "{}", which yields default AdSettings.
		if (dataFromCloud == null || dataFromCloud.Length < 10)
		{
			_settings = JsonUtility.FromJson<AdSettings>(PlayerPrefs.GetString("AdManager.Settings", "{}")) ?? new AdSettings();
		}
		else
		{
			_settings = JsonUtility.FromJson<AdSettings>(dataFromCloud);
		}
	}

	public IEnumerator CheckInternetConnection()
	{
		float timeCheck = 2.0f; // in seconds
		// Retries until a request succeeds. Each attempt takes at least two seconds, so a request
		// that finishes after 0.5 s is followed by a 1.5 s wait.
		while (!unityAdsInitialized)
		{
			WWW www = new WWW("http://google.com");
			float startTime = Time.fixedTime;
			yield return www;
			if (www.error == null)
			{
				Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
				unityAdsInitialized = true;
				www.Dispose();
				break;
			}
			www.Dispose();
			
			float elapsed = Time.fixedTime - startTime;
			if (elapsed < timeCheck)
				yield return new WaitForSeconds(timeCheck - elapsed);
		}
	}

	#endregion

	#region Unity Ads

	public void Prompt(Action<ShowResult> callback)
	{
		// Counted before the checks, so the first game has GameCount 1 and never shows an ad.
		_settings.GameCount++;
		// Multiplying by 1f avoids integer division: a score of 80 out of 100 gives 0.8, which
		// passes.
		bool	performanceCriteria	= (ScoreManager.Instance.Score * 1f / ScoreManager.Instance.MaxScore) > 0.75f;
		bool	firstGameCriteria	= _settings.GameCount == 1;
		bool	gamesSinceLastAd	= _settings.LastGameAd + Constants.AD_GAMECOUNT <= _settings.GameCount;
		bool	tooManyAds			= _settings.AdCount >= Constants.AD_SESSIONCOUNT;
		// True while lifetime shots are at most LastShotAd plus AD_SHOTCOUNT, and while true it
		// blocks the ad.
		bool	shotsSinceLastAd	= _settings.LastShotAd + Constants.AD_SHOTCOUNT >= GameManager.Instance.LifetimeShots;

		_callback = callback;
		bool	adIsAvailable = false;
		if (AppLovin.IsIncentInterstitialReady())
		{
			adIsAvailable = true;
		}
		if (Advertisement.IsReady())
		{
			adIsAvailable = true;
		}

		// An ad is offered only when no blocking rule applies, the player either scored well or
		// enough games have passed, and at least one network has an ad ready. Otherwise the
		// callback receives Failed at once. Both paths save the settings, so the incremented
		// GameCount is kept either way.
		if (!firstGameCriteria && !tooManyAds && !shotsSinceLastAd)
		{
			if (performanceCriteria || gamesSinceLastAd)
			{
				if (adIsAvailable)
				{
					retryUIAlphaTween.PlayForward();
					_settings.Save();
					return;
				}
			}
		}
		_callback(ShowResult.Failed);
		_settings.Save();
	}

	public void	Watch()
	{
		isWaitingForAdCallback = true;
		var unityAdReady = Advertisement.IsReady();
		bool appLovinAdReady = false;
		if (AppLovin.IsIncentInterstitialReady())
		{
			appLovinAdReady = true;
		}
		if (unityAdReady && appLovinAdReady)
		{
			// Range returns 0 to 99, so the values 31 to 99 choose Unity Ads about 69% of the
			// time.
			if (UnityEngine.Random.Range(0, 100) > 30)
			{
				PlayUnityAd();
			}
			else
			{
				PlayAppLovinAd();
			}
		}
		else if (appLovinAdReady && !unityAdReady)
		{
			PlayAppLovinAd();
		}
		else if (!appLovinAdReady && unityAdReady)
		{
			PlayUnityAd();
		}
		else
		{
			// With no ad ready, the caller is failed at once and AppLovin is asked to load an ad
			// for a later attempt.
			_callback(ShowResult.Failed);
			AppLovin.InitializeSdk();
			AppLovin.LoadRewardedInterstitial();
		}
	}

	public void PlayAppLovinAd()
	{
		AppLovin.ShowRewardedInterstitial();
	}

	public void AppLovinAdFinished(ShowResult result)
	{
		if (isWaitingForAdCallback)
		{
			switch (result)
			{
				case ShowResult.Finished:
					isWaitingForAdCallback = false;
					// Recording the current game and shot counts restarts the spacing rules that
					// Prompt checks.
					_settings.LastGameAd = _settings.GameCount;
					_settings.LastShotAd = GameManager.Instance.LifetimeShots;
					_settings.AdTimes.Add(new AdView()
					{
						Placement = "Ad",
						ViewTimestamp = DateTime.Now
					});
					_settings.Save();
					Analytics.CustomEvent("Adverts", new Dictionary<string, object>
					{
						{ "AdvertWatchedGOScreen", "Success" }
					});
					break;
				case ShowResult.Failed:
					isWaitingForAdCallback = false;
					Analytics.CustomEvent("Adverts", new Dictionary<string, object>
					{
						{ "AdvertWatchedGOScreen", "Failed" }
					});
					break;
				case ShowResult.Skipped:
					isWaitingForAdCallback = false;
					// A skip sends the player back to the retry UI and returns without invoking
					// the callback.
					retryUIAlphaTween.PlayForward();
					Analytics.CustomEvent("Adverts", new Dictionary<string, object>
					{
						{ "AdvertWatchedGOScreen", "Skipped" }
					});
					return;
			}
			_callback(result);
		}
	}

	public void PlayUnityAd()
	{
		// Handles results the same way as AppLovinAdFinished, but does not check
		// isWaitingForAdCallback.
		ShowOptions	options = new ShowOptions
		{
			resultCallback = delegate(ShowResult state)
			{
				switch (state)
				{
					case ShowResult.Finished:
						isWaitingForAdCallback = false;
						_settings.LastGameAd = _settings.GameCount;
						_settings.LastShotAd = GameManager.Instance.LifetimeShots;
						_settings.AdTimes.Add(new AdView()
						{
							Placement = "Ad",
	
							ViewTimestamp = DateTime.Now
						});
						_settings.Save();
						Analytics.CustomEvent("Adverts", new Dictionary<string, object>
						{
							{ "AdvertWatchedGOScreen", "Success" }
						});
						break;
					case ShowResult.Failed:
						isWaitingForAdCallback = false;
						Analytics.CustomEvent("Adverts", new Dictionary<string, object>
						{
							{ "AdvertWatchedGOScreen", "Failed" }
						});
						break;
					case ShowResult.Skipped:
						isWaitingForAdCallback = false;
						retryUIAlphaTween.PlayForward();
						Analytics.CustomEvent("Adverts", new Dictionary<string, object>
						{
							{ "AdvertWatchedGOScreen", "Skipped" }
						});
	
						return;
				}
				_callback(state);
			}
		};
		Advertisement.Show(null, options);
	}

	public void	Skip()
	{
		_callback(ShowResult.Skipped);
	}

	#endregion
}
