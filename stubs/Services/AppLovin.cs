// Stand-in for the AppLovin rewarded video plug-in: a plain stand-in, ready after a load, whose shown ad reports its reward to the listener object.
using UnityEngine;

public static class AppLovin
{
    private static bool _ready;
    private static string _listener;

    public static void InitializeSdk()
    {
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        _listener = gameObjectName;
    }

    public static void LoadRewardedInterstitial()
    {
        _ready = true;
    }

    public static bool IsIncentInterstitialReady()
    {
        return _ready;
    }

    public static void ShowRewardedInterstitial()
    {
        if (!_ready)
        {
            return;
        }
        _ready = false;
        Debug.Log("AppLovin: rewarded ad shown");
        GameObject listener = _listener == null ? null : GameObject.Find(_listener);
        if (listener != null)
        {
            listener.SendMessage("onAppLovinEventReceived", "REWARDAPPROVEDINFO");
            listener.SendMessage("onAppLovinEventReceived", "HIDDENREWARDED");
        }
    }
}
