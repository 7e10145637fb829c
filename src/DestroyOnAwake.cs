/*
 * Removes its GameObject at once in Awake, so the object never reaches Start or Update.
 */
using UnityEngine;

public class DestroyOnAwake : MonoBehaviour
{
	void Awake()
	{
		DestroyImmediate(gameObject);
	}
}
