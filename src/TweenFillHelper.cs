/*
 * Fills a sprite from its current amount to full at half a unit per second, about two seconds from
 * empty. isFilling stays true until the fill reaches 1, and it is cleared at once if the sprite is
 * already full.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TweenFillHelper : MonoBehaviour {

    [SerializeField]
    UISprite spriteToFill;

    public bool isFilling = false;

	public void StartTween()
    {
        isFilling = true;
        StartCoroutine(StartingTween());
    }

    IEnumerator StartingTween()
    {
        while(spriteToFill.fillAmount < 1)
        {
            spriteToFill.fillAmount += Time.deltaTime * 0.5f;
            yield return null;
        }
        isFilling = false;
    }

    public float GetTweenValue()
    {
        return spriteToFill.fillAmount;
    }

    public void InstaFillTween()
    {
        spriteToFill.fillAmount = 1;
    }
}
