/*
 * Each frame, rotates the object by the Euler angles in _rotateMe, with no scaling by frame time.
 */
using UnityEngine;

public class RotateWithValue : MonoBehaviour
{
	
	public Vector3 _rotateMe;
	public float _multiplier = 1;
	
	private void Start()
	{
	
	}
	
	private void Update()
	{
		transform.Rotate(_rotateMe);
	}
}
