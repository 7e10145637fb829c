/*
 * Singleton object pool for spawned items, keyed by SpawnType. Awake creates an empty pooled list
 * and an empty active list for every enum value, and loads the prefab "Spawns/<TypeName>" from
 * Resources for each one. Get reuses a pooled item when one exists, or else instantiates the
 * prefab and records its type. Either way the item stays in the active list until Recycle moves it
 * back to the pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpawnManager : Singleton<SpawnManager>
{
    private Dictionary<SpawnType, List<SpawnItem>> pooledDict;
    private Dictionary<SpawnType, List<SpawnItem>> activeDict;
    private Dictionary<SpawnType, UnityEngine.Object> loadedItems;

    #region MonoBehaviour_Methods
    void Awake()
    {
        pooledDict = new Dictionary<SpawnType, List<SpawnItem>>();
        activeDict = new Dictionary<SpawnType, List<SpawnItem>>();
        loadedItems = new Dictionary<SpawnType, UnityEngine.Object>();

        foreach (SpawnType type in Enum.GetValues(typeof(SpawnType)))
        {
            pooledDict.Add(type, new List<SpawnItem>());
            activeDict.Add(type, new List<SpawnItem>());
            loadedItems.Add(type, Resources.Load("Spawns/" + type.ToString()));
        }
    }
	#endregion

	#region Public_Methods
	public SpawnItem Get(SpawnType type)
    {
        SpawnItem spawn = null;
        if (pooledDict[type].Count > 0)
        {
            spawn = pooledDict[type][0];
            pooledDict[type].Remove(spawn);
        }
        else
        {
            // The prefab root must carry a SpawnItem component. Type is set here so Recycle can
            // find the matching lists later.
            spawn = ((GameObject)Instantiate(loadedItems[type])).GetComponent<SpawnItem>();
            spawn.Type = type;
        }

        activeDict[type].Add(spawn);

        return spawn;
    }

    /// <summary>
    /// Moves the item from activeDict back to the pool, but does not deactivate it.
    /// </summary>
    public void Recycle(SpawnItem item)
    {
        // The item's Type picks the lists. An item missing from the active list is still added to
        // the pool.
        activeDict[item.Type].Remove(item);
        pooledDict[item.Type].Add(item);
    }
	#endregion
}
