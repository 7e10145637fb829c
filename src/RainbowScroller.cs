/*
 * Scrolls a rainbow texture down the screen without end, using the original and a clone placed
 * 2000 units above it. Update moves both down, and when one passes -2000 it is placed 2000 above
 * the other, so the strip repeats without a gap. An optional strobe coroutine tweens their shared
 * alpha to random levels until playback stops.
 */
using UnityEngine;
using System.Collections;

public class RainbowScroller : MonoBehaviour
{
	//Public
	public UITexture _rainbow;
	
	//Private
	private UITexture _clone;
	private bool _playing = false;
	
	//Debug
	public bool _testPlay = false;
	public bool _testStrobe = false;
	
	/// <summary>
	/// Starts hidden; Update scrolls nothing until InitiateAndPlay sets _playing.
	/// </summary>
	private void Awake()
	{
		StopAndShutdown();	
	}
	
	public void InitiateAndPlay()
	{
		_rainbow.transform.localPosition = Vector3.zero;
		
		// Any earlier clone is destroyed first, so repeated starts keep exactly two strips.
		if(_clone){
			Destroy(_clone.gameObject);
		}
		
		_clone = Instantiate(_rainbow);
		_clone.transform.parent = _rainbow.transform.parent;
		_clone.transform.localScale = Vector3.one;
		_clone.transform.localPosition = new Vector3(0,2000,0);
		
		_rainbow.color = new Color(1,1,1,0.5f);
		_clone.color = new Color(1,1,1,0.5f);
		
		_rainbow.gameObject.SetActive(true);
		_clone.gameObject.SetActive(true);
		
		_playing = true;
	}
	
	public void StopAndShutdown()
	{
		_playing = false;
		
		if(_clone){
			Destroy(_clone.gameObject);
		}
		
		_rainbow.gameObject.SetActive(false);
		
		StopCoroutine("Strobe");
		iTween.Stop(gameObject);
	}
	
	private void Update()
	{
		#region Testing
			if(_testPlay){
				InitiateAndPlay();
				_testPlay = false;
			}
		
			if(_testStrobe){
				UseStrobeEffect();
				_testStrobe = false;
			}
		#endregion
		
		if(!_playing){return;}
		
		float _dt = Time.deltaTime;
		
		//Move
		_rainbow.transform.Translate(0,-_dt,0);
		_clone.transform.Translate(0,-_dt,0);
		
		if(_rainbow.transform.localPosition.y < -2000){
			// For example, with the original at -2001 and the clone at -1, the original moves to
			// 1999, just above the clone.
			_rainbow.transform.localPosition = new Vector3(0,(_clone.transform.localPosition.y + 2000),0);
		}	
		
		if(_clone.transform.localPosition.y < -2000){
			_clone.transform.localPosition = new Vector3(0,(_rainbow.transform.localPosition.y + 2000),0);
		}
	}
	
	public void UseStrobeEffect()
	{
		StartCoroutine("Strobe");
	}
	
	private IEnumerator Strobe()
	{
		while(_playing)
		{
			// Each pass picks a target alpha from 0.3 to 0.7 and a duration from 0.2 to 0.4
			// seconds, tweens from the current alpha, and waits that long before the next pass.
			float _thresh = Random.Range(.3f,.7f);
			float _time = Random.Range(.2f,.4f);
			
			iTween.ValueTo(gameObject, iTween.Hash("from", _rainbow.color.a, "to", _thresh, "time", _time, "onupdatetarget", gameObject, "onupdate", "iTween_OnUpdate_Strobe"));

			yield return new WaitForSeconds(_time);			
		}
	}
	
	/// <summary>
	/// iTween calls this by name on each step; both strips get the same alpha.
	/// </summary>
	public void iTween_OnUpdate_Strobe( float _value )
	{
		_rainbow.color = new Color(1,1,1,_value);
		_clone.color = new Color(1,1,1,_value);
	}
}
