// Stand-in for the Facebook SDK (Facebook.Unity.FB): a plain stand-in that initialises at once and writes one line to the log.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            Debug.Log("Facebook: app activated");
        }
    }
}
