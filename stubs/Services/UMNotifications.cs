// Stand-in for Ultimate Mobile's local notifications: a plain stand-in that gives fresh ids and keeps what is scheduled.
using System.Collections.Generic;

public class UM_NotificationController : SA.Common.Pattern.Singleton<UM_NotificationController>
{
    public record Notification(string Title, string Message, int Seconds);

    private static int _lastId;

    public readonly Dictionary<int, Notification> Scheduled = new Dictionary<int, Notification>();

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        _lastId++;
        Scheduled[_lastId] = new Notification(title, message, seconds);
        UnityEngine.Debug.Log("Notification " + _lastId + " scheduled in " + seconds + " s: " + message);
        return _lastId;
    }

    public void CancelLocalNotification(int id)
    {
        Scheduled.Remove(id);
    }

    public void CancelAllLocalNotifications()
    {
        Scheduled.Clear();
    }
}
