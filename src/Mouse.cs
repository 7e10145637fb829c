using UnityEngine;

/// <summary>
/// The mouse card's mouse: it runs along the top of the crossbar from one post to the other and leaves.
/// </summary>
public class Mouse : SpawnItem {

	private const float RUN_SPEED = 1.5f;
	private const float HALF_GOAL_WIDTH = 3.66f;
	private const float ABOVE_BAR = 0.1f;

	public override void Spawn() {
		base.Spawn();
		Vector3 bar = Singleton<GameManager>.Instance.Crossbar.transform.position;
		float side = Random.Range(0, 2) == 0 ? -1f : 1f;
		StartCoroutine(RunCR(bar + new Vector3(side * HALF_GOAL_WIDTH, ABOVE_BAR, 0f), bar + new Vector3(-side * HALF_GOAL_WIDTH, ABOVE_BAR, 0f), RUN_SPEED));
	}
}
