/*
 * Shows the star total in a child Text each frame. When the total changes, it pulses the object to
 * 1.25 scale and back after a one-second delay. Because previousStars starts at 0, a non-zero
 * total on the first frame also pulses.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UINewInGameStarsCounter : MonoBehaviour
{
    Text counter;
    int previousStars = 0;

    void Start()
    {
        counter = transform.FindChild("Text").GetComponent<Text>();
    }

    void Update()
    {
        if (previousStars != Singleton<ScoreManager>.Instance.Stars)
        {
            transform.DOScale(1.25f, 0.25f)
                .SetLoops(2, LoopType.Yoyo)
                .SetDelay(1.0f)
                .Play();
        }

        counter.text = Singleton<ScoreManager>.Instance.Stars.ToString();
        previousStars = Singleton<ScoreManager>.Instance.Stars;
    }
}
