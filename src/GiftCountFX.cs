/*
 * Drives the gift button's countdown from the inventory's free-gift cooldown. StartCountdown greys
 * the box, shows the timer and cost, and starts a coroutine that refreshes the text every second.
 * Update also polls the cooldown each frame, and at zero CountingComplete plays a sound, hides the
 * timer, starts the glow and notifies the gift system. The showHandTappy flag is read every frame
 * to decide the hint, the glow and the box tint.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Controller to show the time until the player gets a gift
/// </summary>
public class GiftCountFX : MonoBehaviour 
{
	public Common _Common = null;

	public CounterStatus _counterStatus = CounterStatus.Inactive;

	public UI2DSprite _giftbox = null;

	public UILabel _counter = null;
	
	public GameObject _openNowContainer = null;
	public UILabel _openNowCost = null;
    public UILabel _openNowCostOnScoreboard = null;

	public GiftGlowFX _glow = null;

    [SerializeField]
    GameObject handTappyGO = null;

    /// <summary>
    /// Set by SetCountdownToStartOnAwake and cleared by the next Update, which then restarts the
    /// glow loop and starts the countdown once.
    /// </summary>
    bool startCountDownOnAwake = false;

    public void SetCountdownToStartOnAwake()
    {
        startCountDownOnAwake = true;
    }

    //Debug
    public bool DEBUG_play = false;
	public bool DEBUG_stop = false;
	void Update ()
	{
        if(handTappyGO != null)
        {
            // Only runs when a hand object is assigned. The flag then sets the hint, the glow and
            // the box tint on every frame, overriding tints set elsewhere.
            if(showHandTappy)
            {
               handTappyGO.SetActive(true);
                _glow.PlayGlowEffect();
               _giftbox.color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
               handTappyGO.SetActive(false);
                _glow.StopGlowEffect();
               _giftbox.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            }
        }

        if (startCountDownOnAwake)
        {
            startCountDownOnAwake = false;
            _glow.StopGlowEffect();
            _glow.PlayLoop();
            StartCountdown();
        }

		if(DEBUG_play)
		{
			StartCountdown();
			DEBUG_play = false;
		}

		if(DEBUG_stop)
		{
			DEBUG_stop = false;
		}

		UpdateCounter();
	}
	
    public bool showHandTappy = true;
	public void StartCountdown ()
	{
		_counterStatus = CounterStatus.Counting;

		_counter.gameObject.SetActive(true);
		_openNowContainer.SetActive(true);

		_giftbox.color = new Color(0.5f, 0.5f, 0.5f, 1f);

      if(handTappyGO != null)
      {
         StartCoroutine(WaitASecThenChangeColour());
      }

      StartCoroutine(Counter());

      showHandTappy = false;
		UpdateText();
	}
    IEnumerator WaitASecThenChangeColour()
    {
        yield return new WaitForSeconds(0.2f);

        _giftbox.color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }
	public void StopCountdown ()
	{
		HideTimer();
		_giftbox.color = new Color(1f, 1f, 1f, 1f);

      showHandTappy = true;
	}
	IEnumerator Counter ()
	{
		// TotalMinutes is fractional, so the text keeps refreshing every second until the cooldown
		// reaches zero, not only while whole minutes remain.
		while(Singleton<InventoryManager>.Instance.FreeGiftCooldown.TotalMinutes > 0)
		{
			yield return new WaitForSeconds(1);

			UpdateText();
		}
	}
	void UpdateText ()
	{
		System.TimeSpan time = Singleton<InventoryManager>.Instance.FreeGiftCooldown;

		string timeLeft;
		// Shows hours:minutes from one hour up, minutes:seconds from one minute up, and bare
		// seconds otherwise. For example, 1 h 5 min 30 s gives 01:05, and 45 s gives 45.
		if(time.Hours >= 1)
		{
			timeLeft = string.Format("{0:00}:{1:00}", time.Hours, time.Minutes);
		}
		else if(time.Minutes >= 1)
		{
			timeLeft = string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
		}
		else
		{
			timeLeft = string.Format("{0:00}", time.Seconds);
		}

		_openNowCost.text = _Common._INVENTORY.FreeGiftStarCost.ToString();
        if(_openNowCostOnScoreboard != null)
        {
		    _openNowCostOnScoreboard.text = _Common._INVENTORY.FreeGiftStarCost.ToString();
        }

		_counter.text = timeLeft;
	}
	/// <summary>
	/// Only the Counting state can move to Complete, so completion fires once per StartCountdown
	/// even though this runs every frame.
	/// </summary>
	void UpdateCounter ()
	{
		if(_counterStatus == CounterStatus.Inactive)
			return;
		if(_counterStatus == CounterStatus.Counting)
		{
			if(Singleton<InventoryManager>.Instance.FreeGiftCooldown.TotalSeconds <= 0)
			{
				CountingComplete();
			}
		}
	}
	void CountingComplete ()
	{
        Singleton<AudioManager>.Instance.Play("Mountain Audio - Cartoon Magic Rising Accent", AudioType.SFX_Single);

		_counterStatus = CounterStatus.Complete;
		HideTimer();

        if(!startCountDownOnAwake)
        {
		    _glow.PlayGlowEffect();
        }

		_Common._GIFT.GiftCounterComplete();

        // When a hand hint exists, completion also restores the full tint and turns the hint back
        // on.
        if(handTappyGO != null)
        {
            StopCountdown();
        }
	}
	void HideTimer ()
	{
		_openNowContainer.SetActive(false);
		_counter.gameObject.SetActive(false);
      showHandTappy = true;
	}
	public void StopEffects ()
	{
		_glow.StopGlowEffect();
	}
	
	public enum CounterStatus { Inactive, Counting, Complete };
}
