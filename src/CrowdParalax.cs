/*
 * Bobs the object up and down around its starting local y by up to half a unit each way. Both the
 * starting direction and the starting point are random.
 */
using System;
using UnityEngine;

/// <summary>
/// Controller class to bob the crowd up and down
/// </summary>
public class CrowdParalax : MonoBehaviour {

	float start;
	float offset;
	float maxOffset;
	
	void Start () {
		if(UnityEngine.Random.Range(0, 100) < 50)
		{
			maxOffset = 0.5f;
		}
		else
		{
			maxOffset = -0.5f;
		}

		start = transform.localPosition.y;
		offset = UnityEngine.Random.Range(0, maxOffset);
		transform.localPosition = new Vector3(transform.localPosition.x, start + offset, transform.localPosition.z);
	}

	void Update () {
		// Moves by three times the current limit per second, so a full swing from -0.5 to 0.5
		// takes about a third of a second. Past the limit, the offset is clamped and the direction
		// flips.
		offset += maxOffset * (Time.deltaTime * 3f);

		if(maxOffset > 0 &&
			offset > maxOffset)
		{
			offset = maxOffset;
			maxOffset *= -1;
		}
		else if(maxOffset < 0 &&
			offset < maxOffset)
		{
			offset = maxOffset;
			maxOffset *= -1;
		}
		transform.localPosition = new Vector3(transform.localPosition.x, start + offset, transform.localPosition.z);
	}
}
