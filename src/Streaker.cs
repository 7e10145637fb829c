using UnityEngine;

/// <summary>
/// A streaker who runs across the pitch in front of the goal and leaves.
/// </summary>
public class Streaker : SpawnItem {

	private const float RUN_SPEED = 6f;
	private const float RUN_HALF_LENGTH = 25f;
	private const float IN_FRONT_OF_GOAL = 4f;

	public override void Spawn() {
		base.Spawn();
		Vector3 bar = Singleton<GameManager>.Instance.Crossbar.transform.position;
		float side = Random.Range(0, 2) == 0 ? -1f : 1f;
		Vector3 from = new Vector3(bar.x + side * RUN_HALF_LENGTH, 0f, bar.z - IN_FRONT_OF_GOAL);
		Vector3 to = new Vector3(bar.x - side * RUN_HALF_LENGTH, 0f, bar.z - IN_FRONT_OF_GOAL);
		StartCoroutine(RunCR(from, to, RUN_SPEED));
	}

	public void Hit() {
		Singleton<SFXManager>.Instance.StreakerHit().transform.position = transform.position;
		Reset();
	}
}
