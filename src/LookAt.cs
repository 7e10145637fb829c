/*
 * Turns this object every frame so that it faces the target transform.
 */
using UnityEngine;

public class LookAt : MonoBehaviour 
{
	public Transform target;
	private Transform cachedTrans;


	void Awake ()
	{
		// CACHE TRANSFORM
		cachedTrans = transform;
	}
	
	void Update () 
	{
		cachedTrans.LookAt(target);
	}
}
