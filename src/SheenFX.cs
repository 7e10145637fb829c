/*
 * Sweeps a sheen object in a straight line from a fixed start to a fixed finish over half a
 * second, either once or repeatedly. EffectSheen ignores calls while a sheen is playing.
 * StopSheen, which also runs on disable, stops the loop and the tweens and returns the sheen to
 * its start.
 */
using UnityEngine;
using System.Collections;

public class SheenFX : MonoBehaviour
{
	//Public
	public GameObject _sheen;
	
	//Private
	private float _delay = 0;
	private bool _loop = false;
	
	private bool isPlaying;
	
	private Vector3 _start = new Vector3(-210,310,0);
	private Vector3 _finish = new Vector3(355,-500,0);
	
	private float _time = 0.5f;
	
	private bool _debug = true;
	private float _pause = 1.5f;
	
	private void Awake()
	{
		_sheen.transform.localPosition = _start;
	}
	
	public void EffectSheen(Transform _target, bool _loop, float _delay)
	{
		// Only StopSheen clears isPlaying, so even a one-shot sweep blocks further calls until the
		// sheen is stopped.
		if(isPlaying){return;}
		
		// Reading transform.parent.name here and in StopSheen requires a parent.
		if(_debug){Debug.Log("[Effect] Playing Sheen " + transform.parent.name,transform);}
		
		iTween.Stop(gameObject, true);		
		StopCoroutine("LoopSheen");
		
		_sheen.transform.localPosition = _start;
		
		isPlaying = true;
		
		this._delay = _delay;
		this._loop = _loop;
		
		if(!_loop)
		{
			iTween.MoveTo(_sheen, iTween.Hash(
				"position",		_finish,		
				"time",			_time,		
				"islocal",		true,
				"easetype",		"linear",
				"delay",		_delay
				));
		}
		else
		{
			StartCoroutine("LoopSheen");
		}
	}
	
	public void StopSheen()
	{
		if(_debug){Debug.Log("[Effect] Stopping Sheen " + transform.parent.name,transform);}
		
		isPlaying = false;
		StopCoroutine("LoopSheen");
		
		iTween.Stop(gameObject, true);
		
		_sheen.transform.localPosition = _start;
	}
	
	private IEnumerator LoopSheen()
	{
		while(isPlaying && _loop)
		{		
			if(!_loop){yield return null;}
			
			_sheen.transform.localPosition = _start;
			
			iTween.MoveTo(_sheen, iTween.Hash(
				"position",		_finish,		
				"time",			_time,		
				"islocal",		true,
				"easetype",		"linear",
				"delay",		_delay
				));		
				
			// With a delay of 0, each pass lasts 0.5 + 0 + 1.5 = 2 seconds before the sheen jumps
			// back to start.
			float _wait = _time + _delay + _pause;
			
			yield return new WaitForSeconds(_wait);
			
			if(!_loop){yield return null;}
		}
	}
	
	private void OnDisable()
	{
		StopSheen();
	}
}
