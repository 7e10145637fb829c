using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The ball: its kick spots, the kick that carries it onto the crossbar, its flight and what it hits.
/// The goal line runs along x through the crossbar, and the pitch lies on its -z side.
/// </summary>
public class Football : SpawnItem {

	/// <summary>
	/// The kick spots, set on the prefab, and those not yet used.
	/// </summary>
	public List<Vector3> _positions = new List<Vector3>();
	public List<Vector3> _eligiblePositions = new List<Vector3>();
	public SpriteRenderer spriteRender;
	public SpriteRenderer crossbarSpriteRender;
	[SerializeField]
	private GameObject _magicianEffect;

	/// <summary>
	/// Shots from MIN_DISTANCE or nearer fly for MIN_SHOT_TIME, from MAX_DISTANCE or further for MAX_SHOT_TIME.
	/// </summary>
	private const float MIN_DISTANCE = 11f;
	private const float MAX_DISTANCE = 30f;
	/// <summary>
	/// Newtons of push per unit of GameManager.Wind: from the far spots a wind of 8 or more carries a straight shot past the bar.
	/// </summary>
	private const float WIND_FORCE = 0.35f;
	/// <summary>
	/// The pitch ends this far past the goal line, in front of it and either side of the goal's centre.
	/// </summary>
	private const float PAST_GOAL_LINE = 1f;
	private const float PITCH_LENGTH = 45f;
	private const float PITCH_HALF_WIDTH = 35f;
	private const float REST_SPEED = 0.25f;

	private Rigidbody _rigidbody;
	private SphereCollider _collider;
	private Vector3 _position;
	private float _time;
	private bool _fired;
	private bool _hitCrossbar;
	private bool _hitChicken;
	private bool _hitStreaker;
	private bool _askedFreeze;

	public bool Finished { get; private set; }

	public int Tier { get; private set; }

	public Vector3 Position {
		get { return _position; }
		set {
			_position = value;
			transform.position = value;
		}
	}

	public float DistanceToGoal {
		get {
			Vector3 toGoal = Singleton<GameManager>.Instance.Crossbar.transform.position - _position;
			toGoal.y = 0f;
			return toGoal.magnitude;
		}
	}

	public float Mass {
		get { return _rigidbody.mass; }
		set { _rigidbody.mass = value; }
	}

	public float Bounciness {
		get { return _collider.material.bounciness; }
		set { _collider.material.bounciness = value; }
	}

	void Awake() {
		_rigidbody = GetComponent<Rigidbody>();
		_collider = GetComponent<SphereCollider>();
		_position = transform.position;
	}

	/// <summary>
	/// Takes an unused kick spot; once all are used they all come back.
	/// </summary>
	public Vector3 GetRandomPosition() {
		if (_eligiblePositions.Count == 0) {
			_eligiblePositions.AddRange(_positions);
		}
		int index = Random.Range(0, _eligiblePositions.Count);
		Vector3 position = _eligiblePositions[index];
		_eligiblePositions.RemoveAt(index);
		return position;
	}

	/// <summary>
	/// The kick that puts the ball's centre on the crossbar's centre after a whole number of fixed steps, for a
	/// body that adds gravity to its velocity and then its velocity to its position each step. Power
	/// scales it, side spin turns it up to MAX_SHOT_ANGLE degrees right (positive) or left.
	/// </summary>
	public Vector3 GetKickVector(float powerRatio = 1f, float adjustmentRatio = 0f) {
		float step = Time.fixedDeltaTime;
		float time = Mathf.Lerp(Constants.MIN_SHOT_TIME, Constants.MAX_SHOT_TIME, Mathf.InverseLerp(MIN_DISTANCE, MAX_DISTANCE, DistanceToGoal));
		time = Mathf.Round(time / step) * step;
		Vector3 kick = (Singleton<GameManager>.Instance.Crossbar.transform.position - _position - Physics.gravity * (0.5f * time * (time + step))) / time;
		return Quaternion.Euler(0f, adjustmentRatio * Constants.MAX_SHOT_ANGLE, 0f) * kick * powerRatio;
	}

	public void Fire(Vector3 kick) {
		_rigidbody.isKinematic = false;
		_rigidbody.velocity = kick;
		_fired = true;
	}

	/// <summary>
	/// Stands it still at its Position, ready for the next kick.
	/// </summary>
	public override void Reset() {
		gameObject.SetActive(true);
		_rigidbody.velocity = Vector3.zero;
		_rigidbody.angularVelocity = Vector3.zero;
		_rigidbody.isKinematic = true;
		transform.position = _position;
		_time = 0f;
		_fired = false;
		_hitCrossbar = false;
		_hitChicken = false;
		_hitStreaker = false;
		_askedFreeze = false;
		Finished = false;
	}

	public void SetMagicianEffect(bool show) {
		_magicianEffect.SetActive(show);
	}

	public void SetTier(int tier) {
		Tier = tier;
	}

	void FixedUpdate() {
		if (!_fired || Finished) {
			return;
		}
		_time += Time.fixedDeltaTime;
		Vector3 wind = Singleton<GameManager>.Instance.Wind * WIND_FORCE;
		_rigidbody.AddForce(wind, ForceMode.Force);

		if (!_askedFreeze && !_hitCrossbar && WillReachCrossbar(wind / _rigidbody.mass)) {
			_askedFreeze = true;
			Singleton<GameManager>.Instance.FreezeInSession();
		}

		Vector3 fromBar = transform.position - Singleton<GameManager>.Instance.Crossbar.transform.position;
		Finished = _time >= Constants.HANG_TIME || _rigidbody.velocity.magnitude < REST_SPEED || transform.position.y < -1f
			|| fromBar.z > PAST_GOAL_LINE || fromBar.z < -PITCH_LENGTH || Mathf.Abs(fromBar.x) > PITCH_HALF_WIDTH;
	}

	/// <summary>
	/// Whether the ball, flying on under gravity and the wind, touches the crossbar within FREEZE_TIME.
	/// </summary>
	bool WillReachCrossbar(Vector3 windAcceleration) {
		Bounds bar = Singleton<GameManager>.Instance.Crossbar.GetComponent<Collider>().bounds;
		Vector3 velocity = _rigidbody.velocity;
		if (velocity.z <= 0f) {
			return false;
		}
		float time = (bar.center.z - transform.position.z) / velocity.z;
		if (time < 0f || time > Constants.FREEZE_TIME) {
			return false;
		}
		Vector3 arrival = transform.position + velocity * time + (Physics.gravity + windAcceleration) * (0.5f * time * (time + Time.fixedDeltaTime));
		bar.size += Vector3.one * (2f * _collider.radius);
		return bar.Contains(arrival);
	}

	void OnCollisionEnter(Collision collision) {
		if (!_fired || Finished || _hitCrossbar || collision.gameObject != Singleton<GameManager>.Instance.Crossbar) {
			return;
		}
		_hitCrossbar = true;
		Singleton<GameManager>.Instance.Hit(TargetEnum.Crossbar);
		Singleton<SFXManager>.Instance.CrossbarEffect().transform.position = collision.contacts[0].point;
		if (Singleton<GameManager>.Instance.playExplosionEffect) {
			Singleton<GameManager>.Instance.explodePS.Play();
		}
	}

	void OnTriggerEnter(Collider other) {
		if (!_fired || Finished) {
			return;
		}
		if (!_hitChicken && other.GetComponent<Chicken>() != null) {
			_hitChicken = true;
			Singleton<GameManager>.Instance.Hit(TargetEnum.Chicken);
		} else if (!_hitStreaker && other.GetComponent<Streaker>() != null) {
			_hitStreaker = true;
			Singleton<GameManager>.Instance.Hit(TargetEnum.Streaker);
		}
	}
}
