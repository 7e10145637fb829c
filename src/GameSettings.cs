/*
 * Serializable player progress, including shot counts, tutorial stage and level values, stored as
 * JSON in PlayerPrefs.
 */
using System;
using UnityEngine;

[Serializable]
public class GameSettings {
	[SerializeField]
	public int				ShotsTaken;
	[SerializeField]
	public int				LifetimeShots;
	[SerializeField]
	public TutorialEnum		TutorialStage;

	// Level/Experience tracking values
	[SerializeField]
	public int PlayerLevel			= 1;
	[SerializeField]
	public int Experience			= 2;
	[SerializeField]
	public int NextLevel			= 4;
	[SerializeField]
	public int LastLevel            = 2;

	#region Implementation

	public void	Save()
	{
		// Writes the JSON locally and flushes PlayerPrefs to disk, then requests the cloud save.
		PlayerPrefs.SetString("GameManager.Settings", JsonUtility.ToJson(this));
		PlayerPrefs.Save();
		SignInAndSaveDataController.Instance.SaveGameManagerToCloudOnPause();
	}


	#endregion
}
