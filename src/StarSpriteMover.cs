/*
 * Flies a star sprite between two points given on each call, rewinding and replaying its position
 * and alpha tweens so every call restarts the flight.
 */
using UnityEngine;

public class StarSpriteMover : MonoBehaviour {

    [SerializeField]
    UISprite starSprite;
    [SerializeField]
    TweenPosition tweener;
    [SerializeField]
    TweenAlpha tweenerAlpha;

    public void SetSpriteTweenPositions(Vector3 from, Vector3 to)
    {
        tweener.from = from;
        tweener.to = to;
        tweener.ResetToBeginning();
        tweener.PlayForward();

        tweenerAlpha.ResetToBeginning();
        tweenerAlpha.PlayForward();
    }
}
