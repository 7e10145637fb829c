/*
 * Sets the UI Text on this object, once at start, to the localised string looked up by locKey.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalisationHelperUGUI : MonoBehaviour 
{
	[SerializeField]
	private string locKey;
	private Text thisLabel;


	void Start ()
	{
		thisLabel = gameObject.GetComponent<Text>();
		thisLabel.text = Singleton<GameManager>.Instance.LocManager.GetString(locKey);
	}
	
	void Update () 
	{
	
	}
}
