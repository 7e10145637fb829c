/*
 * Drives one camera toward a target position, focus point and field of view, chosen by the current
 * transition mode. Transition, ZoomScreen, Reset and Chase only set that state, and Update does
 * the movement each frame. Immediate snaps in one frame. Animated eases in until close enough, and
 * then both set the mode to NONE and raise transitionEvent. Chase follows the football while it is
 * in flight. Every active mode also turns the football to face the camera.
 */
using System;
using UnityEngine;

public class CameraController : MonoBehaviour
{
	public enum TransitionType
	{
		NONE,
		Immediate,
		Animated,
		Chase
	}

	/// <summary>
	/// Starts as NONE, the enum's first value, so Update does nothing until one of the public
	/// methods sets a mode.
	/// </summary>
	private TransitionType _type;

	[SerializeField]
	private Camera _camera;

	private Vector3 _targetPosition;

	private Vector3 _cameraFocus;

	private Vector3 _startPosition;

	/// <summary>
	/// Used as the lerp factor Time.deltaTime * 5, so at 60 fps each frame covers about 8% of the
	/// remaining gap.
	/// </summary>
	private float _speed = 5f;

	private float _fov = GameManager.PLAYER_FOV;

	public static event Action transitionEvent;

	private void Awake()
	{
	}

	public Vector3 GetCameraFocus()
	{
		return _cameraFocus;
	}

	/// <summary>
	/// The target lies on the line from the crossbar through the football, PLAYER_DISTANCE beyond
	/// the ball and PLAYER_HEIGHT above it. The camera looks back at the crossbar from there.
	/// </summary>
	public void Transition(float fov, TransitionType transitionType = TransitionType.Animated)
	{
		_cameraFocus = Singleton<GameManager>.Instance.Crossbar.transform.position;
		_fov = fov;
		_type = transitionType;
		Vector3 direction = Vector3.Normalize(Singleton<GameManager>.Instance.Football.transform.position - Singleton<GameManager>.Instance.Crossbar.transform.position);
		_targetPosition = Singleton<GameManager>.Instance.Football.transform.position + Vector3.up * GameManager.PLAYER_HEIGHT + direction * GameManager.PLAYER_DISTANCE;
		// Keeps the target at or above y = 0 when the direction points steeply downward.
		_targetPosition.y = Math.Max(0f, _targetPosition.y);
	}

	public void ZoomScreen(float fov = 90f)
	{
		// The focus is 2 units below the score screen. The target takes the same height at x 0 and
		// a fixed z, so the camera views it level.
		Vector3 focus = new Vector3(Singleton<GameManager>.Instance.ScoreScreen.transform.position.x, Singleton<GameManager>.Instance.ScoreScreen.transform.position.y - 2f, Singleton<GameManager>.Instance.ScoreScreen.transform.position.z);
		_cameraFocus = focus;
		_fov = fov;
		_type = TransitionType.Animated;
		_targetPosition = new Vector3(0f, focus.y, 39.62f);
	}

	public void Reset(float fov = 90f)
	{
		_cameraFocus = Singleton<GameManager>.Instance.Crossbar.transform.position;
		_fov = fov;
		_type = TransitionType.Animated;
		_targetPosition = new Vector3(0f, 2f, -12f);
	}

	public void Chase()
	{
		_type = TransitionType.Chase;
		// The starting position becomes a floor for the chase target's y and z, so the chase never
		// drops below it or moves back behind it.
		_startPosition = _camera.transform.position;
	}

	private void Update()
	{
		switch (_type)
		{
		case TransitionType.Chase:
			// Following happens only while the ball is unfinished and the game is Firing.
			// Otherwise the camera holds still, but the football still turns toward it.
			if (!Singleton<GameManager>.Instance.Football.Finished && Singleton<GameManager>.Instance.State == GameState.Firing)
			{
				Vector3 fromCrossbar = Singleton<GameManager>.Instance.Football.transform.position - Singleton<GameManager>.Instance.Crossbar.transform.position;
				Vector3 chasePosition = Singleton<GameManager>.Instance.Football.transform.position + fromCrossbar.normalized * GameManager.PLAYER_DISTANCE;
				// x is clamped to [-25, 25]. y is capped at 25 and raised to at least
				// PLAYER_HEIGHT and the start y, and z is clamped to [-36, 20] and raised to at
				// least the start z. For example, a chase x of 30 becomes 25.
				_targetPosition = new Vector3(Mathf.Max(Mathf.Min(25f, chasePosition.x), -25f), Mathf.Max(_startPosition.y, Mathf.Max(Mathf.Min(25f, chasePosition.y), GameManager.PLAYER_HEIGHT)), Mathf.Max(_startPosition.z, Mathf.Max(Mathf.Min(20f, chasePosition.z), -36f)));
				_camera.transform.position = Vector3.Lerp(_camera.transform.position, _targetPosition, Time.deltaTime * _speed);
				_camera.transform.LookAt(Singleton<GameManager>.Instance.Football.transform);
			}
			Singleton<GameManager>.Instance.Football.transform.LookAt(_camera.transform);
			break;
		case TransitionType.Immediate:
			_camera.fieldOfView = _fov;
			_camera.transform.position = _targetPosition;
			// The mode is cleared before the event fires, so a handler that starts a new
			// transition keeps its mode.
			_type = TransitionType.NONE;
			_camera.transform.LookAt(_cameraFocus);
			Singleton<GameManager>.Instance.Football.transform.LookAt(_camera.transform);
			if (CameraController.transitionEvent != null)
			{
				CameraController.transitionEvent();
			}
			break;
		case TransitionType.Animated:
			// Taking the x of a Vector2 lerp gives a clamped scalar lerp of the field of view.
			_camera.fieldOfView = Vector2.Lerp(new Vector2(_camera.fieldOfView, 0f), new Vector2(_fov, 0f), Time.deltaTime * _speed).x;
			_camera.transform.position = Vector3.Lerp(_camera.transform.position, _targetPosition, Time.deltaTime * _speed);
			_camera.transform.LookAt(_cameraFocus);
			Singleton<GameManager>.Instance.Football.transform.LookAt(_camera.transform);
			// A lerp by a fraction of the gap never lands exactly, so these thresholds end the
			// animation and then snap to the exact values.
			if (Vector3.Distance(_camera.transform.position, _targetPosition) < 0.001f && Mathf.Abs(_camera.fieldOfView - _fov) < 0.01f)
			{
				_type = TransitionType.NONE;
				_camera.fieldOfView = _fov;
				_camera.transform.position = _targetPosition;
				if (CameraController.transitionEvent != null)
				{
					CameraController.transitionEvent();
				}
			}
			break;
		}
	}
}
