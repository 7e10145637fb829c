/*
 * Drives one flippable shop card: its tweens for turning, moving, scaling and fading, the draw
 * depths of its back and labels, and its reveal sound. Update shows the star cost only for Reward
 * cards. It also reorders depths when the rotation crosses 90 degrees, so the back either covers
 * the face or falls behind it. PlayTweenRotationBackwards reveals a fully turned card and hands it
 * to the gift shop overlay. ResetAllTweens returns the card to its start pose.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopCardExtras : MonoBehaviour {
    
    [SerializeField]
    private TweenRotation tweenRotation;

    [SerializeField]
    private TweenPosition tweenPosition;

    [SerializeField]
    private TweenAlpha tweenAlpha;

    [SerializeField]
    private UITexture backingSprite;

    [SerializeField]
    private TweenScale tweenScale;

    [SerializeField]
    public CardPopulator cardPopulator;

    [SerializeField]
    public BoxCollider boxCollider;

    [SerializeField]
    public UILabel newCardLabel;

    [SerializeField]
    public UISprite newCardBacking;

    [SerializeField]
    private GiftShopUI giftShopUI;

    [SerializeField]
    public TweenRotation twitchRotation;

    [SerializeField]
    UILabel starAmount;

    public SheenFX _sheen;

    void Start () {    
            
    }
	
	// Update is called once per frame
	void Update () {
        if (cardPopulator._thisCard._type == CardType.Reward)
        {
            starAmount.gameObject.SetActive(true);
            starAmount.text = cardPopulator._thisCard._cost_star.ToString();
        } else
        {
            starAmount.gameObject.SetActive(false);
        }


        // eulerAngles.y runs from 0 to 360, so any angle above 90 takes this branch. The depth
        // checks make each branch assign only once per crossing. With GetOneExampleDepth at 5,
        // this branch sets the backing to 6, the label to 4 and its backing to 3. The other branch
        // sets the backing to -1, the label to 6 and its backing to 5.
        if (tweenRotation.value.eulerAngles.y > 90 )
        {
            //we need to set the backing sprite to a proper depth
            if(backingSprite.depth != cardPopulator.GetOneExampleDepth() + 1)
            {
                backingSprite.depth = cardPopulator.GetOneExampleDepth() + 1;
                newCardLabel.depth = cardPopulator.GetOneExampleDepth() - 1;
                newCardBacking.depth = newCardLabel.depth - 1;
                starAmount.depth = newCardLabel.depth;
            }
        }
        else
        {
            //we need back
            if(backingSprite.depth != -1)
            {
                backingSprite.depth = -1;
                newCardLabel.depth = cardPopulator.GetOneExampleDepth() + 1;
                newCardBacking.depth = newCardLabel.depth - 1;
                starAmount.depth = newCardLabel.depth;
            }
        }
    }

    /// <summary>
    /// PlayForward sets the direction first, so ResetToBeginning then rewinds to the start of a
    /// forward run.
    /// </summary>
    public void PlayTweenRotationForwards()
    {        
        tweenRotation.PlayForward();
        tweenRotation.ResetToBeginning();
    }

    public void PlayTweenRotationBackwards()
    {
        // A tweenFactor of exactly 1 means the turn has finished; calls made during the turn are
        // ignored.
        if (tweenRotation.tweenFactor == 1)
        {
            tweenRotation.PlayReverse();
            tweenPosition.PlayForward();
            tweenScale.PlayForward();
            // With the collider off, taps on the revealed card no longer reach it.
            boxCollider.enabled = false;
            twitchRotation.ResetToBeginning();
            twitchRotation.enabled = false;
            StartCoroutine(WaitAndPlaySFX());

            giftShopUI.EnableGiftShopOverlayMessaging(this);
        }

    }

    public void DismissCard()
    {
        tweenAlpha.PlayForward();
    }

    IEnumerator WaitAndPlaySFX()
    {
        yield return new WaitForSeconds(0.5f);
        PlayRevealSoundEffect();
    }

    public void PlayRevealSoundEffect()
    {
        switch (cardPopulator._thisCard._class)
        {
            case CardClass.Common:
                Singleton<AudioManager>.Instance.Play("1_Common");
                break;
            case CardClass.Rare:
                Singleton<AudioManager>.Instance.Play("2_rare");
                break;
            case CardClass.Epic:
                Singleton<AudioManager>.Instance.Play("3_epic");
                break;
            case CardClass.Legendary:
                Singleton<AudioManager>.Instance.Play("4_legendary");
                break;
            default:
                break;
        }
    }

    public void ResetTweenRotation()
    {
        tweenRotation.ResetToBeginning();
    }

    public void PlayTweenPositionForwards()
    {
        tweenPosition.tweenFactor = 0;
        tweenPosition.PlayForward();
        tweenPosition.ResetToBeginning();
    }

    public void PlayTweenPositionBackwards()
    {
        tweenPosition.PlayReverse();
    }

    public void ResetTweenPosition()
    {
        tweenPosition.ResetToBeginning();
    }

    /// <summary>
    /// Returns the live component, so a caller's changes affect this card's move.
    /// </summary>
    public TweenPosition GetTweenPos()
    {
        return tweenPosition;
    }

    public void SetTweenFrom(Vector3 newFrom)
    {
        // The card travels from newFrom back to the tween's existing end point.
        tweenPosition.from = newFrom;
    }

    /// <summary>
    /// Each tween is rewound and disabled so it stops sampling. A disabled tween no longer moves
    /// the card, so the position and rotation are written directly from the tweens' from values.
    /// </summary>
    public void ResetAllTweens()
    {
        twitchRotation.tweenFactor = 0;
        twitchRotation.enabled = false;

        tweenPosition.tweenFactor = 0;
        tweenPosition.PlayForward();
        tweenPosition.ResetToBeginning();
        tweenPosition.enabled = false;
        transform.localPosition = tweenPosition.from;

        tweenRotation.tweenFactor = 0;
        tweenRotation.PlayForward();
        tweenRotation.ResetToBeginning();
        tweenRotation.enabled = false;
        transform.localRotation = Quaternion.Euler(tweenRotation.from);

        tweenAlpha.PlayForward();
        tweenAlpha.ResetToBeginning();
        tweenAlpha.enabled = false;

        tweenScale.PlayForward();
        tweenScale.ResetToBeginning();
        tweenScale.enabled = false;

    }


}
