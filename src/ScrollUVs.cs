/*
 * Scrolls a texture by shifting its UV rect's x by speed on each frame.
 */
using UnityEngine;

public class ScrollUVs : MonoBehaviour {

    [SerializeField]
    private UITexture textureToScroll;
    [SerializeField]
    private float speed;

    private Rect rect;

    private void Start()
    {
        rect = textureToScroll.uvRect;
    }

    // Update is called once per frame
    void Update () {
        rect.x += speed;

        // Only negative travel wraps: at speed -0.01, x passes -1 after about a hundred frames and
        // returns to 0.
        if(rect.x < -1)
        {
            rect.x = 0;
        }
        textureToScroll.uvRect = rect;
    }
}
