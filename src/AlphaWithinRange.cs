/*
 * Fades the sprite's alpha back and forth without end. Awake starts a one-second tween to 0, and
 * each tween's completion callback starts the opposite tween, so alpha swings between 0 and 1 once
 * per second.
 */
using UnityEngine;

/// <summary>
/// Class to tween in and out the alpha
/// </summary>
public class AlphaWithinRange : MonoBehaviour {
	public UI2DSprite _sprite = null;

	void Awake ()
	{
		AlphaToMin();
	}
	void AlphaToMin ()
	{
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", _sprite.alpha,
			"to", 0f,
			"time", 1f,
			"onupdatetarget", gameObject,
			"onupdate", "iTween_OnUpdate_Alpha",
			"oncompletetarget", gameObject,
			"oncomplete", "iTween_OnComplete_Min"
			));
	}
	void AlphaToMax ()
	{
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", _sprite.alpha,
			"to", 1f,
			"time", 1f,
			"onupdatetarget", gameObject,
			"onupdate", "iTween_OnUpdate_Alpha",
			"oncompletetarget", gameObject,
			"oncomplete", "iTween_OnComplete_Max"
			));
	}
	/// <summary>
	/// iTween calls this by the name given in the hash, so renaming it stops the fade without any
	/// error.
	/// </summary>
	public void iTween_OnUpdate_Alpha (float _v)
	{
		_sprite.alpha = _v;
	}
	public void iTween_OnComplete_Min ()
	{
		AlphaToMax ();
	}
	public void iTween_OnComplete_Max ()
	{
		AlphaToMin ();
	}
}
