using UnityEngine;

public class FXColor : MonoBehaviour {

    public static Color yellow = new Color(255, 218, 0);
}
