/*
 * Every frame, shows the player's level from GameManager and the progress within that level, as a
 * "gained/needed" label and as a bar fraction.
 */
using UnityEngine;

public class PlayerExperienceBar : MonoBehaviour {

	[SerializeField] private UILabel playerLevelLabel;
	[SerializeField] private UILabel playerExperienceLabel;
	[SerializeField] private UIProgressBar playerExperienceBar;
	
	private float previousFillamount;

	private void Start() {
	}

	private void Update() {
		playerLevelLabel.text = Singleton<GameManager>.Instance.PlayerLevel.ToString();
		if (Singleton<GameManager>.Instance.PlayerLevel != 0) { // don't show if they're on 0.
			// For example, LastLevel 200, NextLevel 500 and Experience 350 give the label
			// "150/300" and a bar value of 0.5. At level 0 both keep their last values.
			playerExperienceLabel.text = (Singleton<GameManager>.Instance.Experience - Singleton<GameManager>.Instance.LastLevel) + "/" + (Singleton<GameManager>.Instance.NextLevel - Singleton<GameManager>.Instance.LastLevel);
			playerExperienceBar.value = (float)(Singleton<GameManager>.Instance.Experience - Singleton<GameManager>.Instance.LastLevel) / (float)(Singleton<GameManager>.Instance.NextLevel - Singleton<GameManager>.Instance.LastLevel);
		}

	}
}
