/*
 * While playing, flies a UFO across the screen in repeated random passes. Each pass starts it off
 * one side at x = ±1000, moves it linearly to the other side at a random height over 3.5 to 5
 * seconds, and then waits a further 3.5 to 5.5 seconds. Its size is random between 0.5 and 2,
 * except when the game state is End.
 */
using UnityEngine;
using System.Collections;

public class UFOFlyFX : MonoBehaviour
{
	public Transform _horizontal;
	public bool _isPlaying;
	
	void Start ()
	{
		
	}
		
	public void InitiateAndPlay()
	{
		if(_isPlaying){return;}
		_isPlaying = true;
		
		_horizontal.gameObject.SetActive(true);
		StartCoroutine("FlyPast");
	}
	
	public void StopAndShutdown()
	{
		_isPlaying = false;
		
		_horizontal.gameObject.SetActive(false);
		StopCoroutine("FlyPast");
	}
	
	private IEnumerator FlyPast()
	{
		while(_isPlaying)
		{
			float _x = -1000;
			// The integer range gives 0 or 1; 0 starts at +1000 and flies toward -1000.
			int _side = Random.Range(0,2);
			if(_side==0){
				_x = 1000;					
			}
			
			int _y = Random.Range(-580,580);
			
			float _scale = 1;
			if(Singleton<GameManager>.Instance.State != GameState.End){
				_scale = Random.Range(.5f,2f);
			}
			
			_horizontal.localScale = new Vector3(_scale,_scale,_scale);
			
			// The starting height is wherever the previous pass ended.
			Vector3 _from = new Vector3(_x, _horizontal.localPosition.y, 0);
			Vector3 _to = new Vector3(-_x, _y, 0);			
			
			float _time = Random.Range(3.5f,5);
			
			_horizontal.localPosition = _from;
			
			iTween.MoveTo(_horizontal.gameObject, iTween.Hash(
				"position",		_to,		
				"time",			_time,		
				"islocal",		true,
				"easetype",		"linear"
				));
			
			float _pause = Random.Range(3.5f,5.5f);
			yield return new WaitForSeconds(_time + _pause);
		}
	}
}
