using UnityEngine;
using System;
using UnityEngine.EventSystems;

/// <summary>
/// Class to deal with all the player input. on field taps and the shoot button.
/// </summary>
public class InputController : MonoBehaviour
{
	/// <summary>
	/// The back of the UI bar sprite
	/// </summary>
    [SerializeField]
    UISprite barBackground = null;

	/// <summary>
	/// The filling of the UI bar sprite
	/// </summary>
    [SerializeField]
    UIProgressBar barFillAmount = null;

	/// <summary>
	/// The line in the UI bar
	/// </summary>
    [SerializeField]
    UISprite aimForThis = null;

    Vector3 _startPosition;

    DateTime _dragStart;

    float _minPower;
    float _minUIPower;

    public float TargetPower { get; private set; }

    public float MaxPower { get; private set; }

    public float TopPadding { get; private set; }
    
    public float BottomPadding { get; private set; }

	/// <summary>
	/// Draws the power bar manually
	/// </summary>
	/// <param name="currentPower">Current power.</param>
	/// <param name="targetPower">Target power.</param>
	/// <param name="maxPower">Max power.</param>
	/// <param name="powerRatio">Power ratio.</param>
	/// <param name="uiRatio">User interface ratio.</param>
    public void DrawPowerBar(float currentPower, float targetPower, float maxPower, float powerRatio = 0, float uiRatio = 0)
    {
        float ratio = targetPower / maxPower;
        aimForThis.transform.localPosition = new Vector3(aimForThis.transform.localPosition.x, barFillAmount.GetComponent<UIWidget>().height * ratio);
        barFillAmount.value = currentPower - 0.05f;
    }

	/// <summary>
	/// Awake class.
	/// </summary>
    public void Awake()
    {
        TopPadding = Screen.height * 0.2f;
        BottomPadding = Screen.height * 0.2f;
    }

    public float GetUIRatio(int difficulty, float minPower)
    {
        float distance = Mathf.Abs((Input.mousePosition - _startPosition).magnitude);

        return distance / (Screen.height - TopPadding - BottomPadding);
    }

    public float GetPowerRatio(int difficulty, float minPower)
    {
        float targetRatio = TargetPower / MaxPower;

        float distance = Mathf.Abs((Input.mousePosition - _startPosition).magnitude);

        float ratio = distance / (Screen.height - TopPadding - BottomPadding);

        float powerRatio = ratio / targetRatio;

        for (int i = 0; i < Mathf.Max(0, Constants.MAX_DIFFICULTY - difficulty) + 1; i++)
            powerRatio = Mathf.Sqrt(powerRatio);

        powerRatio = Mathf.Max(minPower, powerRatio);

        return powerRatio;
    }

	/// <summary>
	/// Reset all the specified position, power, max power and UI positions.
	/// </summary>
    public void Reset()
    {
        Singleton<GameManager>.Instance.State = GameState.Idle;

        _minPower = 0;
        _minUIPower = 0;

        TargetPower = Singleton<GameManager>.Instance.Football.GetKickVector().magnitude;
        MaxPower = Singleton<GameManager>.Instance.MaxPower;

        if (MaxPower < TargetPower)
            MaxPower = TargetPower * (1 + UnityEngine.Random.Range(0.0f, 1.3f));

        DrawPowerBar(0, TargetPower, MaxPower);

    }
    float previousYTouchPos;

    // Update is called once per frame
    public void Update()
    {
        if (Singleton<GameManager>.Instance.State == GameState.Spawning)
        {
            Reset();
            previousYTouchPos = 0;
        }
#if !UNITY_EDITOR
        // A touch is checked by its finger's id; the check without one only covers the mouse.
        if (EventSystem.current.IsPointerOverGameObject() || Input.touchCount > 0 && EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            return;
        
        if(Singleton<GameManager>.Instance.State == GameState.Firing && Input.GetMouseButtonDown(0))
        {
            Singleton<GameManager>.Instance.HideReplay();
        }
        
        if (Singleton<GameManager>.Instance.State == GameState.Idle && Input.GetMouseButtonDown(0))
        {
            _dragStart = DateTime.Now;
            _startPosition = Input.mousePosition;
            Singleton<GameManager>.Instance.State = GameState.Aiming;

            previousYTouchPos = Input.mousePosition.y;
            _minUIPower = GetUIRatio(Singleton<GameManager>.Instance.Difficulty, _minUIPower);
            _minPower = GetPowerRatio(Singleton<GameManager>.Instance.Difficulty, _minPower);
            DrawPowerBar(_minUIPower, TargetPower, MaxPower, _minPower, _minUIPower);
        }

        if (Singleton<GameManager>.Instance.State == GameState.Aiming && Input.GetMouseButton(0))
        {
            _minUIPower = GetUIRatio(Singleton<GameManager>.Instance.Difficulty, Constants.MIN_POWER);
            _minPower = GetPowerRatio(Singleton<GameManager>.Instance.Difficulty, Constants.MIN_POWER);
            DrawPowerBar(_minUIPower, TargetPower, MaxPower, _minPower, _minUIPower);
        }

        TimeSpan dragTime = DateTime.Now - _dragStart;
        if (Singleton<GameManager>.Instance.State == GameState.Aiming && (!Input.GetMouseButton(0) || dragTime.TotalMilliseconds > GameManager.AIM_TIME - Singleton<GameManager>.Instance.Difficulty * Constants.AIM_SCALE_FACTOR || previousYTouchPos > Input.mousePosition.y))
        {
            _minPower = GetPowerRatio(Singleton<GameManager>.Instance.Difficulty, Constants.MIN_POWER);
            _minUIPower = GetUIRatio(Singleton<GameManager>.Instance.Difficulty, Constants.MIN_POWER);
            DrawPowerBar(_minUIPower, TargetPower, MaxPower, _minPower, _minUIPower);

            if (_minUIPower > 0.2f)
            {
                float sideSpin = ((Vector2)Input.mousePosition - (Vector2)_startPosition).x / (Screen.width * 0.5f);
                if (Mathf.Abs(_minPower - 1) < Constants.PERFECT_BUFFER)
                    _minPower = 1;
                Singleton<GameManager>.Instance.Fire(_minPower, sideSpin);
            }
            else
                Reset();
            
        }

        if (Singleton<GameManager>.Instance.State == GameState.Aiming && Input.GetMouseButton(0))
        {
            previousYTouchPos = Input.mousePosition.y;
        }
#endif
	}
}
