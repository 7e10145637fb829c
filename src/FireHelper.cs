/*
 * Moves the fire effect onto the football's position every frame, so it trails the ball without
 * being parented to it.
 */
using UnityEngine;

/// <summary>
/// A class to manage the fire effect behind a powered up football
/// </summary>
public class FireHelper : MonoBehaviour {

	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update () {
        transform.position = Singleton<GameManager>.Instance.Football.transform.position;
	}
}
