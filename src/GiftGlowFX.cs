/*
 * Runs the glow around an openable gift. PlayGlowEffect, starting only from Inactive, zeroes both
 * glow sprites, tints the box white, pops the glows in with a staggered scale and enters Loop,
 * during which Update spins them in opposite directions. StopGlowEffect returns to Inactive and
 * shrinks both glows over a second. Outside Loop, the idle twitch tween is kept rewound and
 * disabled.
 */
using UnityEngine;

/// <summary>
/// Class to deal with all the openable gift screen effects
/// </summary>
public class GiftGlowFX : MonoBehaviour 
{
	public GlowStatus _glowStatus = GlowStatus.Inactive;

	//Debug
	public bool DEBUG_play = false;
	public bool DEBUG_stop = false;


	public UI2DSprite _giftbox = null;
	public UI2DSprite _glowSmall = null;
	public UI2DSprite _glowLarge = null;

    [SerializeField]
    TweenRotation idleTwitch = null;
	float _rotationSpeed = 24f;

	void Update ()
	{
		if(DEBUG_play)
		{
			PlayGlowEffect();
			DEBUG_play = false;
		}

		if(DEBUG_stop)
		{
			StopGlowEffect();
			DEBUG_stop = false;
		}

		UpdateEffects();
	}
		
	void Awake ()
	{
		ResetEffect();
	}
	public void PlayGlowEffect ()
	{
		// The Inactive check stops repeated calls, such as the per-frame one from GiftCountFX,
		// from restarting the intro while the glow already loops.
		if(_glowStatus == GlowStatus.Inactive)
		{
			ResetEffect();
			PlayInital();
		}
	}
	public void StopGlowEffect ()
	{
		_glowStatus = GlowStatus.Inactive;
		iTween_ResetAnim();
	}
	void iTween_ResetAnim ()
	{
		iTween.ScaleTo(_glowSmall.gameObject, Vector3.zero, 1f);
		iTween.ScaleTo(_glowLarge.gameObject, Vector3.zero, 1f);
	}
	void ResetEffect ()
	{
        if(idleTwitch != null)
        {
            idleTwitch.ResetToBeginning();
            idleTwitch.enabled = false;
        }

		_glowSmall.transform.localScale = Vector3.zero;
		_glowLarge.transform.localScale = Vector3.zero;
	}
	void PlayInital ()
	{
		iTween.ValueTo(gameObject, iTween.Hash("from", _giftbox.color, "to", new Color(1,1,1,1), "time", 0.2f, "onupdatetarget", gameObject, "onupdate", "iTween_OnUpdate_Tint"));

		iTween.ScaleTo(_glowSmall.gameObject, iTween.Hash("scale", new Vector3(1f,1f,1f), "time", 0.2f, "islocal", true, "easetype", "easeOutBack"));
		// The large glow waits 0.2 s, so it starts just as the small one finishes scaling.
		iTween.ScaleTo(_glowLarge.gameObject, iTween.Hash("scale", new Vector3(1f,1f,1f), "time", 0.2f, "islocal", true, "easetype", "easeOutBack", "delay", 0.2f));

		PlayLoop();
	}
	public void PlayLoop ()
	{
		_glowStatus = GlowStatus.Loop;

        if(idleTwitch != null)
        {
            idleTwitch.PlayForward();
        }
	}
	void iTween_OnUpdate_Tint (Color _value)
	{
		_giftbox.color = _value;
	}
	void UpdateEffects ()
	{
		if(_glowStatus != GlowStatus.Loop)
        {
            if(idleTwitch != null)
            {
			    idleTwitch.ResetToBeginning();
			    idleTwitch.enabled = false;
            }
			return;
        }

		// At 24 degrees per second, each glow takes 15 seconds to make a full turn.
		_glowSmall.transform.Rotate(new Vector3(0f,0f,1f) * (Time.deltaTime * _rotationSpeed));
		_glowLarge.transform.Rotate(new Vector3(0f,0f,-1f) * (Time.deltaTime * _rotationSpeed));
	}
	
	public enum GlowStatus { Inactive, Inital, Loop, Selected, };
}
