/*
 * Pressing S saves a PNG screenshot named after screenshotName, with screenshotSize used as the
 * resolution multiplier.
 */
using UnityEngine;

public class ScreenShot : MonoBehaviour 
{
	[SerializeField]
	private int screenshotSize = 1;

	[SerializeField]
	private string screenshotName = "lol";
	

	void Start ()
	{
		
	}

	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.S ))
		{
			Application.CaptureScreenshot("screenshot_" + screenshotName + ".png", screenshotSize);
		}
	}
}
