using UnityEngine;
using System.Collections;

/// <summary>
/// A chicken that hovers in the goal mouth for HANG_TIME, flapping every FLAP_INTERVAL, then leaves.
/// </summary>
public class Chicken : SpawnItem {

	/// <summary>
	/// How far either side of the goal's centre it may hover, and how far below the crossbar.
	/// </summary>
	private const float MOUTH_HALF_WIDTH = 2.6f;
	private const float BELOW_BAR = 0.8f;
	private const float BIG_SCALE = 2f;

	public override void Spawn() {
		base.Spawn();
		transform.localScale = Vector3.one * (Random.Range(0f, 1f) < GameManager.CHANCE_TO_BIGCHICKEN ? BIG_SCALE : 1f);
		Vector3 bar = Singleton<GameManager>.Instance.Crossbar.transform.position;
		StartCoroutine(FlyCR(bar + new Vector3(Random.Range(-MOUTH_HALF_WIDTH, MOUTH_HALF_WIDTH), -BELOW_BAR, -0.5f)));
	}

	public void Hit() {
		Singleton<SFXManager>.Instance.ChickenExplosion().transform.position = transform.position;
		Reset();
	}

	/// <summary>
	/// Each flap lifts it, and it sinks at FLAP_RATE (m/s²) back to its spot by the next flap.
	/// </summary>
	IEnumerator FlyCR(Vector3 start) {
		float time = 0f;
		while (time < Constants.HANG_TIME) {
			float beat = time % Constants.FLAP_INTERVAL;
			transform.position = start + Vector3.up * (0.5f * Constants.FLAP_RATE * beat * (Constants.FLAP_INTERVAL - beat));
			yield return null;
			time += Time.deltaTime;
		}
		Reset();
	}
}
