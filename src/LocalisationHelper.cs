/*
 * Sets the UILabel on this object, once at start, to the localised string for locKey.
 */
using UnityEngine;

public class LocalisationHelper : MonoBehaviour 
{
	[SerializeField]
	private string locKey;
	private UILabel thisLabel;


	void Start ()
	{
		thisLabel = gameObject.GetComponent<UILabel>();
		thisLabel.text = Singleton<GameManager>.Instance.LocManager.GetString(locKey);
	}
	
	void Update () 
	{
	
	}
}
