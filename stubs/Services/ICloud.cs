// Stand-in for the plug-in's iCloudManager and iCloudData: a plain stand-in that keeps the key-value store in memory.
using System;
using System.Collections.Generic;
using SA.Common.Models;

public class iCloudManager : SA.Common.Pattern.Singleton<iCloudManager>
{
    public static event Action<Result> OnCloudInitAction;
    public static event Action<iCloudData> OnCloudDataReceivedAction;

    public static readonly Dictionary<string, string> Values = new Dictionary<string, string>();

    public void setString(string key, string val)
    {
        Values[key] = val;
    }

    public void requestDataForKey(string key)
    {
        string val;
        Values.TryGetValue(key, out val);
        // Answers at once, inside this call, from memory, whereas the plug-in answers later from
        // the device's cloud store.
        OnCloudDataReceivedAction?.Invoke(new iCloudData(val));
    }
}

public class iCloudData
{
    public iCloudData(string val)
    {
        stringValue = val;
    }

    public string stringValue { get; }
    public bool IsEmpty
    {
        get { return stringValue == null; }
    }
}
