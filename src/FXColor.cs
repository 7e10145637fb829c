/*
 * Shared effect yellow: full red, green at 218/255 and no blue.
 */
using UnityEngine;

public class FXColor : MonoBehaviour {

    public static Color yellow = new Color(1f, 218f / 255f, 0f);
}
