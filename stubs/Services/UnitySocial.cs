// Stand-in for Unity Social (UnitySocial, UnitySocial.Entities): a plain stand-in whose events the example or a test raises as the service would.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnitySocial.Entities;

namespace UnitySocial
{
    // A list of listeners, so that a new start of the game (Engine.Reset) clears them as a new process would.
    public class SocialEvent : List<Action>
    {
        public void AddListener(Action listener)
        {
            Add(listener);
        }

        public void Invoke()
        {
            foreach (Action listener in ToArray())
            {
                listener();
            }
        }
    }

    public class SocialEvent<T> : List<Action<T>>
    {
        public void AddListener(Action<T> listener)
        {
            Add(listener);
        }

        public void Invoke(T arg)
        {
            foreach (Action<T> listener in ToArray())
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
