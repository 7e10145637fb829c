/*
 * Plays a flip animation that turns a gift box from its old sprite into its upgraded one, then
 * hands back to the real box. StartUpgrading hides the real box, shows this one and starts the
 * scale tween at duration 1. FinishedTween counts completed tweens, reversing or replaying the
 * tween, while Update picks the sprite from the sign of the x scale. After the seventh finish the
 * real box shows again and this object hides.
 */
using UnityEngine;

public class UpgradeGiftBox : MonoBehaviour
{
	public Sprite previousGBSprite;
	public Sprite nextGBSprite;

	[SerializeField]
	private UI2DSprite giftBox;

	[SerializeField]
	private TweenScale scaleTweener;

	private int tweenCount;
	private bool tweensFinished;
	private GameObject realGiftBox;

	[SerializeField]
	private ParticleSystem confettis;


	// Use this for initialization
	private void Start ()
	{
	
	}

	public void StartUpgrading (GameObject _realGiftBox, Sprite _nextGBSprite, Sprite _previousGBSprite)
	{
		realGiftBox	= _realGiftBox;
		previousGBSprite = _previousGBSprite;
		nextGBSprite = _nextGBSprite;

		realGiftBox.SetActive (false);
		this.gameObject.SetActive (true);

		scaleTweener.duration = 1f;
		tweensFinished = false;

		tweenCount = 0;
		scaleTweener.tweenFactor = 0f;
		scaleTweener.PlayForward ();
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// A negative x scale shows the new sprite; once tweensFinished is set, it stays.
		if (this.gameObject.transform.localScale.x < 0f || tweensFinished) {
			giftBox.sprite2D = nextGBSprite;
		} else {
			giftBox.sprite2D = previousGBSprite;
		}
	}

	public void FinishedTween ()
	{
		tweenCount++;

		// Confetti starts on the fourth finish; the activeSelf check keeps it from restarting.
		if (tweenCount > 3 && !confettis.gameObject.activeSelf) {
			confettis.gameObject.SetActive (true);
			confettis.Play ();
		}

		if (tweenCount < 7) {
			
			if (this.gameObject.transform.localScale.x < 0f) {
				scaleTweener.PlayReverse ();
			} else {
				scaleTweener.PlayForward ();

				if (tweenCount < 6) {
					// Halving on each forward replay speeds the flips up, e.g. 1, then 0.5, then
					// 0.25.
					scaleTweener.duration = scaleTweener.duration / 2f;
				} else {
					tweensFinished = true;
				}
			}
		} else {
			realGiftBox.SetActive (true);
			this.gameObject.SetActive (false);
		}
	}
}
