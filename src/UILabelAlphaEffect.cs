/*
 * Pulses the alpha of a label's effect colour up and down every frame. Separately, it restarts or
 * stops an alpha tween and an optional position tween when asked.
 */
using UnityEngine;

public class UILabelAlphaEffect : MonoBehaviour 
{
	public UILabel label;
	
	private int minValue = 0;
	private float maxValue = .45f;

    [SerializeField]
    private TweenAlpha alphaTween;

    [SerializeField]
    private TweenPosition positionTween;
    
    [SerializeField]
    private float speed = .005f;
	
	private bool goingUp = true;
	private float currentAlpha;


	void Start ()
	{
        // This replaces any label set in the inspector with the one on this object. currentAlpha
        // is still 0 here, so the effect starts fully transparent.
        label = gameObject.GetComponent<UILabel>();

        if(label != null) label.effectColor = new Color(label.effectColor.r, label.effectColor.g, label.effectColor.b, 
            currentAlpha);
	}

    public void PlayTweens ()
    {
        alphaTween.ResetToBeginning();
        alphaTween.PlayForward();

        if(positionTween != null)
        {
            positionTween.ResetToBeginning();
            positionTween.PlayForward();
        }
    }

    public void ResetTweens ()
    {
        alphaTween.ResetToBeginning();
        alphaTween.enabled = false;

        if(positionTween != null)
        {
            positionTween.ResetToBeginning();
            positionTween.enabled = false;
        }
    }

	void Update () 
	{
        if (goingUp)
        {
            // Speed is applied per frame, not per second, so the pulse rate follows the frame
            // rate; at 0.005, climbing from 0 past 0.45 takes about 90 frames.
            currentAlpha += speed;

            if (currentAlpha > maxValue)
            {
                goingUp = !goingUp;
            }
        }
        else
        {
            currentAlpha -= speed;

            if (currentAlpha < minValue)
            {
                goingUp = !goingUp;
            }
        }
		
        if(label != null) 
        {
            label.effectColor = new Color(label.effectColor.r, label.effectColor.g, label.effectColor.b, currentAlpha);
            label.MarkAsChanged();
        }
	}
}
