/*
 * Shows one game value in a Text label, chosen by the resource field: the score, the wind strength
 * with a direction arrow, or the crossbar hit count. Update rewrites the label every frame. Only
 * the score case also listens to the score-added event.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceListener : MonoBehaviour
{
    public ResourceType resource;
    private Text text;
    public SpriteRenderer arrowSprite;

	void Awake ()
    {
        text = GetComponent<Text>();

        switch (resource)
        {
            case ResourceType.Score:
                ScoreManager.scoreAddedEvent += ResourceAdded;
                break;
        }
    }

    void Update ()
    {
        switch (resource)
        {
            case ResourceType.Score:
                text.text = Singleton<ScoreManager>.Instance.Score.ToString();
                break;

            case ResourceType.Wind:
                arrowSprite.flipX = Singleton<GameManager>.Instance.Wind.x < 0f;
                // The arrow carries the wind's direction, so the text shows x times ten without
                // its sign: x = -0.35 flips the arrow and shows "3.5".
                text.text = Mathf.Abs(Singleton<GameManager>.Instance.Wind.x * 10).ToString("0.0");
                break;

            case ResourceType.CrossBarHits:
                text.text = Singleton<ScoreManager>.Instance.CrossBarHits.ToString();
                break;
        }
    }

    void OnDestroy()
    {
        switch (resource)
        {
            case ResourceType.Score:
                // Removing the handler keeps the static event from holding this destroyed
                // listener.
                ScoreManager.scoreAddedEvent -= ResourceAdded;
                break;
        }
    }

    private void ResourceAdded()
    {
        switch (resource)
        {
            case ResourceType.Score:
                break;
        }
    }
}
