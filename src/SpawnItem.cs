using UnityEngine;
using System.Collections;

/// <summary>
/// An object that SpawnManager pools; it is out while its object is active.
/// </summary>
public class SpawnItem : MonoBehaviour {

	public SpawnType Type { get; set; }

	public bool Active { get { return gameObject.activeSelf; } }

	public virtual void Spawn() {
		gameObject.SetActive(true);
	}

	public virtual void Reset() {
		StopAllCoroutines();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Moves it in a straight line at speed (m/s), then puts it away.
	/// </summary>
	protected IEnumerator RunCR(Vector3 from, Vector3 to, float speed) {
		float duration = Vector3.Distance(from, to) / speed;
		float time = 0f;
		while (time < duration) {
			transform.position = Vector3.Lerp(from, to, time / duration);
			yield return null;
			time += Time.deltaTime;
		}
		Reset();
	}
}
