/*
 * Fills a label at start with one praise phrase, picked at random from a set of localisation keys.
 */
using UnityEngine;

public class ShotDescriptionRandomiser : MonoBehaviour 
{
	[SerializeField]
	private UILabel labelToLocalise;

	void Start ()
	{
		// The drawn number picks one of the keys below. A value with no matching case falls to
		// default, which blanks the label instead of leaving its old text.
		switch (NGUITools.RandomRange(0, 12)) 
		{
			case 0:
				// Each lookup goes through the GameManager singleton's LocManager, so that must
				// exist when this Start runs. labelToLocalise must be assigned in the inspector,
				// because every branch writes to it.
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("awesomeshot");
				break;
			case 1:
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("greatshot");
				break;
			case 2:
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("beautifulshot");
				break;
			case 3:
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("sweetshot");
				break;
			case 4:
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("superbshot");
				break;
			case 5:
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("amazing");
				break;
			case 6:
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("nicejob");
				break;
			case 7:
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("perfect");
				break;
			case 8:
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("incredible");
				break;
			case 9:
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("niceone");
				break;
			case 10:
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("keepitup");
				break;
			case 11:
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("legendaryshot");
				break;
			case 12:
				labelToLocalise.text =  Singleton<GameManager>.Instance.LocManager.GetString("goodshot");
				break;
			default:
				labelToLocalise.text = "";
				break;
		}
	}
	
	void Update () 
	{
		
	}
}
