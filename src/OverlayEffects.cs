/*
 * Shows the explosion star particle object by activating it, optionally setting its start colour
 * first.
 */
using UnityEngine;

public class OverlayEffects : MonoBehaviour 
{
	public ParticleSystem _explosionStar;
	

	public void EffectExplosiveStar ()
	{
		_explosionStar.gameObject.SetActive(true);
	}

	public void EffectExplosiveStar (Color _colour)
	{
		_explosionStar.startColor = _colour;
		_explosionStar.gameObject.SetActive(true);
	}
}
