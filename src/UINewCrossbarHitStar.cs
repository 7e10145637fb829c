/*
 * Flies a star from a screen point to the star counter panel along a looping DOTween path, with a
 * particle trail and a fade-in. Init finds the star image and particle system, stops and hides
 * them, and reads the panel positions. Run rereads those positions, places the star and starts the
 * flight. RunComplete hides everything again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UINewCrossbarHitStar : MonoBehaviour
{
    RectTransform inGameRT;
    Vector3 uiPosMin;
    Vector3 uiPosMax;
    Vector3 starPointPos;

    Image img;
    ParticleSystem ps;

    public void Init()
    {
        img = transform.FindChild("Star").GetComponent<Image>();
        ps = transform.FindChild("PS").GetComponent<ParticleSystem>();

        ps.Stop();
        ps.Clear();

        img.enabled = false;

        InitPos();
    }

    void InitPos()
    {
        Transform UINew = GameObject.Find("/UINew").transform;
        inGameRT = GameObject.Find("/UINew/InGame").GetComponent<RectTransform>();
        starPointPos = transform.Find("/UINew/InGame").GetChild(0).FindChild("StarPointPanel/Image").GetComponent<Transform>().position;

        // Passing null as the camera suits a screen-space overlay canvas.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(inGameRT,
        Vector2.zero,
        null,
        out uiPosMin);

        // screen pixel width + height
        RectTransformUtility.ScreenPointToWorldPointInRectangle(inGameRT,
        new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight),
        null,
        out uiPosMax);
    }

    public void Run(Vector2 screenPos)
    {
        InitPos();
        Vector3 vec = Vector3.zero;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(inGameRT,
        screenPos,
        null,
        out vec);

        img.enabled = true;
        transform.position = vec;

        float time = 1.25f;

        // From (0,0) to (10,0), dist 10 and mid (5,0) give the middle points (4,0), (7.5,2),
        // (10,0), (7.5,-2) and (6,0): a loop that swings out and comes back to the end.
        Vector3[] path = new Vector3[7];
        path[0] = transform.position;
        path[6] = starPointPos;

        path[1] = Vector3.Lerp(path[0], path[6], 0.4f);
        path[5] = Vector3.Lerp(path[0], path[6], 0.6f);

        float dist = Vector3.Distance(path[0], path[6]);
        Vector3 mid = Vector3.Lerp(path[0], path[6], 0.5f);

        path[3] = new Vector3(mid.x + dist / 2f, mid.y, 0);
        path[2] = new Vector3((mid.x + path[3].x) / 2, mid.y + dist / 5f, 0);
        path[4] = new Vector3(path[2].x, mid.y - dist / 5f, 0);

        ps.Play();
        transform.DOPath(path, time, PathType.CatmullRom, PathMode.Sidescroller2D, 20, Color.red)
            .SetEase(Ease.InOutQuad)
            .OnComplete(RunComplete);

        img.DOFade(1f, 0.5f);
    }

    void RunComplete()
    {
        img.enabled = false;
        // Alpha is set to zero so the next Run's half-second fade starts from transparent.
        img.color = new Color(1f, 1f, 1f, 0f);
        ps.Stop();
    }
}
