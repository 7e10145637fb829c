/*
 * Singleton that preloads three particle-effect prefabs from Resources in Awake, keyed by their
 * resource paths, and returns new instances of them. Each accessor instantiates a fresh copy and
 * adds a DestroyParticles component to it before returning it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SFXManager : Singleton<SFXManager>
{
    private Dictionary<string, UnityEngine.Object> prefabDict;
    // Use this for initialization
    void Awake()
    {
        prefabDict = new Dictionary<string, UnityEngine.Object>();

        prefabDict.Add("SFX/PS_Chicken", Resources.Load("SFX/PS_Chicken"));
        prefabDict.Add("SFX/PS_Streaker", Resources.Load("SFX/PS_Streaker"));
        prefabDict.Add("SFX/PS_Crossbar", Resources.Load("SFX/PS_Crossbar"));
    }

    public GameObject CrossbarEffect()
    {
        return LoadEffect("SFX/PS_Crossbar");
    }

    public GameObject StreakerHit()
    {
        return LoadEffect("SFX/PS_Streaker");
    }

    public GameObject ChickenExplosion()
    {
        return LoadEffect("SFX/PS_Chicken");
    }

    private GameObject LoadEffect(string path)
    {
        // A path that was not added in Awake throws KeyNotFoundException.
        GameObject effect = (GameObject)Instantiate(prefabDict[path]);
        effect.AddComponent<DestroyParticles>();
        return effect;
    }
}
