/*
 * Restarts a position tween for the crowd whenever PlayTween is called; the other methods have
 * empty bodies.
 */
using UnityEngine;

/// <summary>
/// Class to deal with the crowd in each level
/// </summary>
public class CrowdController : MonoBehaviour {

	/// <summary>
	/// The main tween game object
	/// </summary>
    [SerializeField]
    TweenPosition mainTween;

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start () {
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update () {
	}

	/// <summary>
	/// Plays the crowd tween
	/// </summary>
    public void PlayTween()
    {
        // Rewinding first makes every call replay from the start, even if an earlier play is still
        // running or has finished.
        mainTween.ResetToBeginning();
        mainTween.PlayForward();
    }

	/// <summary>
	/// Method to say that the tween has played
	/// </summary>
    public void TweenFinished()
    {
    }

	/// <summary>
	/// To set the next time any crowd reaction can play
	/// </summary>
    void SetNewTimerCountdown()
    {
    }
}
