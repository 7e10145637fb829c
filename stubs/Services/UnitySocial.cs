// Stand-in for Unity Social (UnitySocial, UnitySocial.Entities): a plain stand-in whose events a test raises as the service would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnitySocial.Entities;

namespace UnitySocial
{
    public class SocialEvent
    {
        private readonly List<Action> _listeners = new List<Action>();

        public void AddListener(Action listener)
        {
            _listeners.Add(listener);
        }

        public void Invoke()
        {
            foreach (Action listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class SocialEvent<T>
    {
        private readonly List<Action<T>> _listeners = new List<Action<T>>();

        public void AddListener(Action<T> listener)
        {
            _listeners.Add(listener);
        }

        public void Invoke(T arg)
        {
            foreach (Action<T> listener in _listeners.ToArray())
            {
                listener(arg);
            }
        }
    }

    public static class SocialCore
    {
        public static readonly SocialEvent onGameShouldPause = new SocialEvent();
        public static readonly SocialEvent onGameShouldResume = new SocialEvent();
        public static readonly SocialEvent<bool> onInitialized = new SocialEvent<bool>();
        public static readonly SocialEvent<Dictionary<string, object>> onRewardClaimed = new SocialEvent<Dictionary<string, object>>();

        public static void Initialize()
        {
        }
    }

    public static class SocialOverlay
    {
        public static void SetColorTheme(Dictionary<string, string> theme)
        {
        }

        public static void OpenOverlay()
        {
            Debug.Log("Unity Social: overlay opened");
        }
    }

    public static class Challenges
    {
        public static readonly SocialEvent<ChallengeStatus> onChallengeStarted = new SocialEvent<ChallengeStatus>();
    }

    public static class PlaySession
    {
        public static void Begin()
        {
        }

        public static void SendEvent(Dictionary<string, float> values)
        {
            Debug.Log("Unity Social: play session " + string.Join(", ", values));
        }

        public static void End()
        {
        }
    }
}

namespace UnitySocial.Entities
{
    public class ChallengeStatus
    {
        public Dictionary<string, object> metadata = new Dictionary<string, object>();
    }
}
