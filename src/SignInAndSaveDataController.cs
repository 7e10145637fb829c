/*
 * Feeds each manager its saved data, either as a string or as null. Start loads all four managers
 * with null. CloudInitAction either does the same on failure or, on success, walks a chain in the
 * order game, inventory, ad, score. In that chain, each handler unsubscribes itself, loads its
 * manager, then subscribes the next handler and requests the next key. The Save methods copy a
 * manager's PlayerPrefs string to its cloud key, and only while usingIcloudManager is true.
 */
using UnityEngine;
using SA.Common.Pattern;
using SA.Common.Models;

/// <summary>
/// Loads the managers' saved data at start and copies it to iCloud when iCloud is in use.
/// </summary>
public class SignInAndSaveDataController : Singleton<SignInAndSaveDataController> 
{
    /// <summary>
    /// Gates every Save method; it starts as false.
    /// </summary>
    bool usingIcloudManager;

    // Use this for initialization
    void Start () 
    {
        // Called with no data, so every manager loads from null without touching the cloud. The
        // chain only continues from a cloud reply.
        OnCloudDataReceivedActionGameManager();
        OnCloudDataReceivedActionScoreManager();
        OnCloudDataReceivedActionAdManager();
        OnCloudDataReceivedActionInventoryManager();
    }

    public void CloudInitAction (Result result) 
    {
        // Unsubscribes on its first call, so the init result is handled only once.
        iCloudManager.OnCloudInitAction -= CloudInitAction;

        if (result.IsSucceeded) 
        {
            // Only the game manager's key is requested here. Each handler requests the next key,
            // so the managers load one after another.
            iCloudManager.OnCloudDataReceivedAction += OnCloudDataReceivedActionGameManager;

            iCloudManager.Instance.requestDataForKey("GameManagerSettingsiCloud");
        }
        else
        {
            OnCloudDataReceivedActionGameManager();
            OnCloudDataReceivedActionScoreManager();
            OnCloudDataReceivedActionAdManager();
            OnCloudDataReceivedActionInventoryManager();
        }
    }

    void OnCloudDataReceivedActionGameManager (iCloudData data = null)
    {
        // Removed first because the data event is shared; otherwise this handler would also
        // receive the replies for the later keys. Every handler follows this pattern.
        iCloudManager.OnCloudDataReceivedAction -= OnCloudDataReceivedActionGameManager;

        // A null argument means a direct call rather than a cloud reply, so the manager loads null
        // and the chain stops here. Empty data or an empty string also load null, but the chain
        // continues.
        if(data != null)
        {
            if(data.IsEmpty)
            {
                Singleton<GameManager>.Instance.InitFromSaveData(null);
            }
            else if(data.stringValue == string.Empty)
            {
                Singleton<GameManager>.Instance.InitFromSaveData(null);
            }
            else
            {
                Singleton<GameManager>.Instance.InitFromSaveData(data.stringValue);
            }

            iCloudManager.OnCloudDataReceivedAction += OnCloudDataReceivedActionInventoryManager;

            iCloudManager.Instance.requestDataForKey("InventoryManagerSettingsiCloud");
        }
        else
        {
            Singleton<GameManager>.Instance.InitFromSaveData(null);
        }
    }

    void OnCloudDataReceivedActionInventoryManager (iCloudData data = null) 
    {
        iCloudManager.OnCloudDataReceivedAction -= OnCloudDataReceivedActionInventoryManager;

        if(data != null)
        {
            if(data.IsEmpty)
            {
                Singleton<InventoryManager>.Instance.Load(null);
            }
            else if(data.stringValue == string.Empty)
            {
                Singleton<InventoryManager>.Instance.Load(null);
            }
            else
            {
                Singleton<InventoryManager>.Instance.Load(data.stringValue);
            }

            // The inventory is marked as changed after every load, whether or not the data came
            // from the cloud.
            Singleton<InventoryManager>.Instance.HasChanged = true;

            iCloudManager.OnCloudDataReceivedAction += OnCloudDataReceivedActionAdManager;

            iCloudManager.Instance.requestDataForKey("AdManagerSettingsiCloud");
        }
        else
        {
            Singleton<InventoryManager>.Instance.Load(null);

            Singleton<InventoryManager>.Instance.HasChanged = true;
        }
    }

    void OnCloudDataReceivedActionAdManager(iCloudData data = null) 
    {
        iCloudManager.OnCloudDataReceivedAction -= OnCloudDataReceivedActionAdManager;

        if(data != null)
        {
            if(data.IsEmpty)
            {
                Singleton<AdManager>.Instance.LoadAdManager(null);
            }
            else if(data.stringValue == string.Empty)
            {
                Singleton<AdManager>.Instance.LoadAdManager(null);
            }
            else
            {
                Singleton<AdManager>.Instance.LoadAdManager(data.stringValue);
            }

            iCloudManager.OnCloudDataReceivedAction += OnCloudDataReceivedActionScoreManager;

            iCloudManager.Instance.requestDataForKey("ScoreManagerSettingsiCloud");
        }
        else
        {
            Singleton<AdManager>.Instance.LoadAdManager(null);
        }
    }

    /// <summary>
    /// This is the last link in the chain: it loads the score manager and requests nothing further.
    /// </summary>
    void OnCloudDataReceivedActionScoreManager(iCloudData data = null) 
    {
        iCloudManager.OnCloudDataReceivedAction -= OnCloudDataReceivedActionScoreManager;

        if(data != null)
        {
            if(data == null)
            {
                Singleton<ScoreManager>.Instance.LoadFromCloud(null);
            }
            else if(data.IsEmpty)
            {
                Singleton<ScoreManager>.Instance.LoadFromCloud(null);
            }
            else if(data.stringValue == string.Empty)
            {
                Singleton<ScoreManager>.Instance.LoadFromCloud(null);
            }
            else
            {
                Singleton<ScoreManager>.Instance.LoadFromCloud(data.stringValue);
            }
        }
        else
        {
            Singleton<ScoreManager>.Instance.LoadFromCloud(null);
        }
    }

    /// <summary>
    /// Copies the locally saved string unchanged, and writes nothing while usingIcloudManager is
    /// false. The other Save methods follow the same pattern for their own keys.
    /// </summary>
    public void SaveGameManagerToCloudOnPause()
    {
        if(usingIcloudManager)
        {
            iCloudManager.Instance.setString("GameManagerSettingsiCloud", PlayerPrefs.GetString("GameManager.Settings"));
        }
    }

    public void SaveInventoryManagerToCloud()
    {
        if(usingIcloudManager)
        {
            iCloudManager.Instance.setString("InventoryManagerSettingsiCloud", PlayerPrefs.GetString("InventoryManager.Settings"));
        }
    }

    public void SaveAdManagerToCloud()
    {
        if(usingIcloudManager)
        {
            iCloudManager.Instance.setString("AdManagerSettingsiCloud", PlayerPrefs.GetString("AdManager.Settings"));
        }
    }

    public void SaveScoreManagerToCloud()
    {
        if(usingIcloudManager)
        {
            iCloudManager.Instance.setString("ScoreManagerSettingsiCloud", PlayerPrefs.GetString("ScoreManager.Settings"));
        }
    }

    // Update is called once per frame
    void Update ()
    {
	    
	}
}
