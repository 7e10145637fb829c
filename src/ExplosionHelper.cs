/*
 * Keeps the particle effect parked on the football while the effect is idle. Once it plays, it
 * stays where it started, and it does not move when there is no football.
 */
using UnityEngine;

/// <summary>
/// Class to deal with the particle effects around a powered up football
/// </summary>
public class ExplosionHelper : MonoBehaviour
{
	/// <summary>
	/// The particle system
	/// </summary>
    [SerializeField]
    ParticleSystem thisPS;
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update () {

        if(!thisPS.isPlaying && Singleton<GameManager>.Instance.Football != null)
            transform.position = Singleton<GameManager>.Instance.Football.transform.position;
	}
}
