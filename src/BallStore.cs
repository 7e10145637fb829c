using UnityEngine;

/// <summary>
/// The ball store panel that MainMenuManager holds.
/// </summary>
public class BallStore : MonoBehaviour {
}
