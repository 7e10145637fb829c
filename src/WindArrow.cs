/*
 * Moves arrow sprites sideways at a wind-derived speed and wraps this object to the mirrored x
 * position when it leaves a bounding box. SetSpeed scales the input, sets the direction and hides
 * both sprites at zero speed. Update translates the left arrow each frame and mirrors this
 * object's x once it passes the box on the side it is heading.
 */
using UnityEngine;

public class WindArrow : MonoBehaviour
{
	[SerializeField]
	private UISprite leftArrow;

	[SerializeField]
	private UISprite rightArrow;

	[SerializeField]
	private BoxCollider outerBox;

	public float speed;
	private bool goingLeft;
	private float stopChecking = 1f;

	public void FlipLeft ()
	{
		goingLeft = true;
		leftArrow.flip = UIBasicSprite.Flip.Nothing;
		rightArrow.flip = UIBasicSprite.Flip.Nothing;
	}

	public void FlipRight ()
	{
		goingLeft = false;
		leftArrow.flip = UIBasicSprite.Flip.Horizontally;
		rightArrow.flip = UIBasicSprite.Flip.Horizontally;
	}

	public void SetSpeed (float xSpeed)
	{
		// Example: xSpeed 300 gives 0.5 units per frame, since Update moves by speed without
		// deltaTime.
		speed = xSpeed / 600f;

		if (xSpeed < 0f) {
			FlipLeft ();
		} else {
			FlipRight ();
		}

		if (speed == 0f) {
			leftArrow.alpha = 0f;
			rightArrow.alpha = 0f;
		} else {
			leftArrow.alpha = 1f;
			rightArrow.alpha = 1f;
		}
	}

	// Update is called once per frame
	private void Update ()
	{
		if (stopChecking > 0f) {
			stopChecking -= UnityEngine.Time.deltaTime;
		}

		// Check to see if arrow has gone out of bounds
		if (!outerBox.bounds.Contains (this.transform.position)) {
			if ((goingLeft && this.transform.position.x < outerBox.transform.position.x)
				|| (!goingLeft && this.transform.position.x > outerBox.transform.position.x)) {
				stopChecking = 1f;
				// Mirroring x about zero assumes the box is centred at x = 0.
				this.transform.position = new Vector3 (this.transform.position.x * -1f, this.transform.position.y, this.transform.position.z);
			}
		}
        leftArrow.transform.Translate (speed, 0f, 0f);
	}
}
