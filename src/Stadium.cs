using UnityEngine;

/// <summary>
/// The root of a stadium prefab: its crowd, crossbar, scoreboard and the cows and fountains of the cards.
/// </summary>
public class Stadium : MonoBehaviour {

	public CrowdController crowd;
	public GameObject crossBar;
	public SpriteRenderer scoreboardImage;
	/// <summary>
	/// Parents of all the cows and all the fountains.
	/// </summary>
	[SerializeField]
	private GameObject cows;
	[SerializeField]
	private GameObject fountains;

	public void EnableAllCows(bool enable) {
		cows.SetActive(enable);
	}

	public void EnableAllFountains(bool enable) {
		fountains.SetActive(enable);
	}
}
