using UnityEngine;

/// <summary>
/// The golden colour effect on the camera; CameraEffects switches it on and off through enabled.
/// </summary>
public class ColourTone : MonoBehaviour {
}
