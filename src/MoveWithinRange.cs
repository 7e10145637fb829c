/*
 * Moves the object back and forth between two local positions for as long as it exists. Awake
 * tweens it to _minVector, and each iTween completion callback starts the tween to the other end,
 * with every leg taking _time seconds.
 */
using UnityEngine;

public class MoveWithinRange : MonoBehaviour
{
	public Vector3 _minVector;
	public Vector3 _maxVector;
	public iTween.EaseType _easeType;
	public float _time = 1.5f;
	
	private void Awake()
	{
		MoveToMin();
	}
	
	private void MoveToMin()
	{
		iTween.MoveTo(gameObject, iTween.Hash(
			"position",		_minVector,
			"time",			_time,		
			"islocal",		true,
			"easetype",		_easeType,
			"oncompletetarget", gameObject, "oncomplete", "iTween_OnComplete_Min"
			));
	}
	
	private void MoveToMax()
	{
		iTween.MoveTo(gameObject, iTween.Hash(
			"position",		_maxVector,		
			"time",			_time,		
			"islocal",		true,
			"easetype",		_easeType,
			"oncompletetarget", gameObject, "oncomplete", "iTween_OnComplete_Max"
			));
	}
	
	/// <summary>
	/// iTween calls this by name, so renaming it would end the back-and-forth.
	/// </summary>
	public void iTween_OnComplete_Min()
	{
		print("Min complete");
		MoveToMax();
	}
	
	public void iTween_OnComplete_Max()
	{
		print("Max complete");
		MoveToMin();
	}
}
