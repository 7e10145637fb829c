// Stand-in for Unity Ads (UnityEngine.Advertisements): a plain stand-in, ready only once initialised, that reports a shown ad as finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool _initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            _initialized = true;
        }

        public static bool IsReady()
        {
            return _initialized;
        }

        public static void Show()
        {
            Show(null, null);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Unity Ads: " + (_initialized ? "ad shown" : "not ready"));
            // Reports Finished at once after Initialize, whereas real Unity Ads plays an ad first
            // and may report Skipped.
            options?.resultCallback?.Invoke(_initialized ? ShowResult.Finished : ShowResult.Failed);
        }
    }
}
