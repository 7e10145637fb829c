// Stand-in for Ultimate Mobile's game services (sign-in, achievements, leaderboards): a plain stand-in that signs in a local player and keeps what is reported in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum UM_ConnectionState
{
    DISCONNECTED,
    CONNECTED
}

public enum UM_TimeSpan
{
    ALL_TIME
}

public enum UM_CollectionType
{
    FRIENDS
}

public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager>
{
    public static event Action OnPlayerConnected;
    public static event Action OnPlayerDisconnected;
    public static event Action<UM_LeaderboardResult> ActionScoreSubmitted;

    public static readonly List<string> UnlockedAchievements = new List<string>();
    public static readonly List<KeyValuePair<string, long>> SubmittedScores = new List<KeyValuePair<string, long>>();

    public UM_ConnectionState ConnectionSate { get; private set; }

    public void Connect()
    {
        if (ConnectionSate == UM_ConnectionState.CONNECTED)
        {
            return;
        }
        ConnectionSate = UM_ConnectionState.CONNECTED;
        Debug.Log("Game services: local player signed in");
        OnPlayerConnected?.Invoke();
    }

    public void UnlockAchievement(string id)
    {
        if (!UnlockedAchievements.Contains(id))
        {
            UnlockedAchievements.Add(id);
        }
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        SubmittedScores.Add(new KeyValuePair<string, long>(leaderboardId, score));
        // Always reports at once, inside this call, with a succeeded result and an empty
        // leaderboard. A real leaderboard service answers only after the platform replies, and it
        // can report failure.
        ActionScoreSubmitted?.Invoke(new UM_LeaderboardResult(new UM_Leaderboard()));
    }

    public void ShowAchievementsUI()
    {
        Debug.Log("Game services: achievements " + string.Join(", ", UnlockedAchievements));
    }
}

public class UM_LeaderboardResult
{
    public UM_LeaderboardResult(UM_Leaderboard leaderboard)
    {
        Leaderboard = leaderboard;
    }

    public bool IsSucceeded
    {
        get { return true; }
    }

    public UM_Leaderboard Leaderboard { get; }
}

public class UM_Leaderboard
{
    public UM_Score GetCurrentPlayerScore(UM_TimeSpan timeSpan, UM_CollectionType collection)
    {
        return new UM_Score();
    }
}

public class UM_Score
{
}
