/*
 * Produces lightning flashes around the camera. InitiateAndPlay builds a large sphere from a
 * prefab under the pitch camera and starts a coroutine that, every 5 to 10 seconds, plays a random
 * thunder clip and flashes the sphere 2 to 4 times. StopAndShutdown clears the playing flag, stops
 * the coroutine and destroys the sphere.
 */
using UnityEngine;
using System.Collections;

public class LighteningFX : MonoBehaviour
{
	public Camera _pitchCamera;
	public GameObject _prefabSphere;
	
	private GameObject _instSphere;
	private bool _playing = false;
	
	public AudioClip[] _thunderAudio;
	
	public void InitiateAndPlay()
	{
		if(_instSphere){
			Destroy(_instSphere);
		}
		
		_instSphere = Instantiate(_prefabSphere);
		_instSphere.transform.parent = _pitchCamera.transform;
		_instSphere.transform.localPosition = Vector3.zero;
		_instSphere.transform.localScale = new Vector3(105,105,105);
		// The sphere stays hidden between strikes and is only shown during a flash.
		_instSphere.gameObject.SetActive(false);
		
		_playing = true;
		
		// Started by name so that StopAndShutdown can stop it.
		StartCoroutine("Play");
	}
	
	public void StopAndShutdown()
	{
		_playing = false;
		
		StopCoroutine("Play");
		
		if(_instSphere){
			Destroy(_instSphere);
		}
	}
	
	private IEnumerator Play()
	{
		while(_playing)
		{
			float _r_pause = Random.Range(5f,10f);
			yield return new WaitForSeconds(_r_pause);
			// Checked after every wait, so a stop during the pause ends the loop before the sphere
			// is used again.
			if(!_playing){yield break;}
			
			int _r_strikes = Random.Range(2,5);
			int _c_strikes = 0;
			
			InitiateSound();
			
			while(_c_strikes<_r_strikes)
			{
				float _r_rest = Random.Range(.1f,.4f);
				
				_instSphere.SetActive(true);
				// Each strike shows the sphere for 0.085 seconds, then rests 0.1 to 0.4 seconds.
				yield return new WaitForSeconds(0.085f);
				_instSphere.SetActive(false);
				
				_c_strikes++;
				
				yield return new WaitForSeconds(_r_rest);
				if(!_playing){yield break;}
			}
		}
	}
	
	private void InitiateSound()
	{
		// The integer Random.Range excludes its upper bound, so the index always falls inside the
		// array; the array needs at least one clip.
		int _clipIndex = Random.Range(0,_thunderAudio.Length);
		float _pitch = Random.Range(0.9f,1.1f);
		
		Singleton<AudioManager>.Instance.InstantiateAudio(_thunderAudio[_clipIndex], 1f, _pitch);
	}
}
