/*
 * Destroys its own GameObject one second after the assigned AudioSource clip's length, timing from
 * Start.
 */
using UnityEngine;
using System.Collections;

public class AudioModule : MonoBehaviour
{
	public AudioSource _source;
	
	void Start ()
	{
		StartCoroutine(TriggerDeath());
	}
	
	IEnumerator TriggerDeath()
	{
		yield return new WaitForSeconds(_source.clip.length + 1);
		
		Destroy(this.gameObject);
	}
}
