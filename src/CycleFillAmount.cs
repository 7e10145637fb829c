/*
 * Animates a UITexture fill back and forth and shows the inventory sale-card cooldown in a label.
 * Each cycle the fill rises over timeToCycle seconds, turns and falls back, then holds for
 * pauseTime seconds before rising again.
 */
using UnityEngine;

public class CycleFillAmount : MonoBehaviour
{
	private UITexture fillWidget;
	public float timeToCycle = 0.2f;

	private float currentTime;
	private float currentPauseTime;
	public float pauseTime = 3.0f;
	public UILabel timerLabel;

	private bool goingUp = true;

	void Start ()
	{
		fillWidget = GetComponent<UITexture>();
	}

	void Update ()
	{
		if(goingUp && currentPauseTime == 0.0f)
		{
			currentTime += Time.deltaTime;
			if(currentTime > timeToCycle)
			{
				goingUp = !goingUp;
				fillWidget.invert = !goingUp;
			}
		}
		else if(currentPauseTime == 0.0f)
		{
			currentTime -= Time.deltaTime;
			if(currentTime < 0.0f)
			{
				goingUp = !goingUp;
				fillWidget.invert = !goingUp;
				currentPauseTime = pauseTime;
			}
		}

		if(currentPauseTime > 0.0f) currentPauseTime -= Time.deltaTime;
		else currentPauseTime = 0.0f;

		// With timeToCycle 0.2 and currentTime 0.1, the fill is 0.5; on a turning frame it can
		// fall slightly outside 0 to 1.
		fillWidget.fillAmount = currentTime * (1.0f / timeToCycle);		

		string timeString;

		// The label shows hh:mm from one hour up, mm:ss from one minute up, and otherwise
		// two-digit seconds; for example, 1h05m30s shows as 01:05.
		if(Singleton<InventoryManager>.Instance.SaleCardCooldown.Hours >= 1)
			timeString = string.Format ("{0:00}:{1:00}", Singleton<InventoryManager>.Instance.SaleCardCooldown.Hours, Singleton<InventoryManager>.Instance.SaleCardCooldown.Minutes);
		else if(Singleton<InventoryManager>.Instance.SaleCardCooldown.Minutes >= 1)
			timeString = string.Format ("{0:00}:{1:00}", Singleton<InventoryManager>.Instance.SaleCardCooldown.Minutes, Singleton<InventoryManager>.Instance.SaleCardCooldown.Seconds);
		else
			timeString = string.Format ("{0:00}", Singleton<InventoryManager>.Instance.SaleCardCooldown.Seconds);

		timerLabel.text = timeString;
	}
}
