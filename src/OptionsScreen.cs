/*
 * Options panel. It shows AudioManager's mute and vibrate states as paired on/off sprites, toggles
 * them, and offers a feedback email and a home button. MainMenuManager reads isOptionsOpen so that
 * Escape does not quit while the panel is open. Enable and Dismiss are the only methods here that
 * change that flag. Start always shows the Android options and hides the iOS ones.
 */
using UnityEngine;

public class OptionsScreen : MonoBehaviour {

	[SerializeField] private UISprite soundOn;
	[SerializeField] private UISprite soundOff;
	[SerializeField] private UISprite vibrateOn;
	[SerializeField] private UISprite vibrateOff;
	private bool audioEnabled = true;
	private bool vibrateEnabled = true;
	[SerializeField] private Common common;
	[SerializeField] private GameObject androidOptions;
	[SerializeField] private GameObject iOSOptions;
	public bool isOptionsOpen;

	private void Start() {
		// The initial states are read from AudioManager once. Later presses flip these local
		// copies instead of reading the manager again.
		audioEnabled = !Singleton<AudioManager>.Instance.MusicMuted;
		soundOn.gameObject.SetActive(audioEnabled);
		soundOff.gameObject.SetActive(!audioEnabled);
		vibrateEnabled = Singleton<AudioManager>.Instance.VibrateOn;
		vibrateOn.gameObject.SetActive(vibrateEnabled);
		vibrateOff.gameObject.SetActive(!vibrateEnabled);
		iOSOptions.SetActive(false);
		androidOptions.SetActive(true);
	}

	public void PressAudioButton() {
		audioEnabled = !audioEnabled;
		soundOn.gameObject.SetActive(audioEnabled);
		soundOff.gameObject.SetActive(!audioEnabled);
		Singleton<AudioManager>.Instance.ToggleMute(true);
		Singleton<AudioManager>.Instance.ToggleMute(false);
	}

	public void PressVibrate() {
		vibrateEnabled = !vibrateEnabled;
		vibrateOn.gameObject.SetActive(vibrateEnabled);
		vibrateOff.gameObject.SetActive(!vibrateEnabled);
		Singleton<AudioManager>.Instance.ToggleVibrate();
	}

	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape only closes the panel when it is marked open.
			if (isOptionsOpen) {
				Dismiss();
			}
		} 
	}

	public void Dismiss() {
		isOptionsOpen = false;
		this.gameObject.SetActive(false);
	}

	public void Enable() {
		isOptionsOpen = true;
		this.gameObject.SetActive(true);
	}

	public void Email() {
		UM_ShareUtility.SendMail("CC17 Feedback", "Thanks for playing! Everything OK? What would you like to tell us? \nPS - We like jokes and tweet our favourites.", "feedback@studio.example", null);
	}

	/// <summary>
	/// Completes the tutorial if it is unfinished, then calls GameManager.Quit(false). It then
	/// closes the star shop, gift window, shop window and game over screen before dismissing the
	/// panel itself.
	/// </summary>
	public void PressHome() {
		if (Singleton<GameManager>.Instance.TutorialStage != TutorialEnum.TutorialComplete) {
			Singleton<GameManager>.Instance.CompleteTutorialByExitingWithHomeButton();
		}
		Singleton<GameManager>.Instance.Quit(false);
		common._MAIN.CloseStarShop();
		common._GIFT.DismissGiftWindow();
		common._SHOP.DismissShopWindow();
		common._MAIN.DismissGOScreen();
		Dismiss();
	}




}
