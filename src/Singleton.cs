using UnityEngine;

/// <summary>
/// Be aware this will not prevent a non singleton constructor
///   such as `T myT = new T();`
/// To prevent that, add `protected T () {}` to your singleton class.
/// 
/// As a note, this is made as MonoBehaviour because we need Coroutines.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	
    private static T _instance;
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;
    private static bool quitting = false;

    public static T Instance
    {
        get
        {
            // Once this singleton has been destroyed as the application quits, this returns null.
            // Callers must check for null while the game is shutting down.
            if (applicationIsQuitting) {
                Debug.LogWarning(string.Format("[Singleton] Instance '{0}' already destroyed on application quit." +
                    " Won't create again - returning null.", typeof(T).Name));
                return null;
            }
			

            // The lock only covers the lookup and creation of the instance. It does not cover
            // Unity API calls made from other threads.
            lock(_lock)
            {
                if (_instance == null)
                {
                    _instance = (T) FindObjectOfType(typeof(T));

                    // If there are several instances in the scene, one of them is returned and no
                    // new one is created.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    // A new GameObject is only made when there is none in the scene. It lives on
                    // through scene loads.
                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = string.Format("{0} (singleton)", typeof(T).Name);

                        DontDestroyOnLoad(singleton);
                    }
                }

                return _instance;
            }
        }
    }
	
    public void OnApplicationQuit ()
    {
        quitting = true;
    }

    public void OnDestroy () 
    {
        // Set only when the instance is destroyed as the application quits; one destroyed when a
        // scene unloads is found or made again.
        if (quitting)
            applicationIsQuitting = true;
    }
}
