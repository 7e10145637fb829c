/*
 * Runs the main menu screen. It fades the menu in and out with alpha tweens, switches between the
 * menu, the in-game UI and the shops, and plays the gift box opening and closing animations. Awake
 * finds the new menu and the in-game container by their scene paths. After a short delay it fills
 * in the daily sale card and the card progress, and Update refreshes them whenever the inventory
 * reports a change. ClickGift, EnableGift and DisableGift set giftEnabled and
 * hasGiftStartedOpening, and ShakingFinished clears both once the box tweens have stopped.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class MainMenuManager : MonoBehaviour {

	/// <summary>
	/// Gives access to the shop, star shop, options, inventory and gift objects that most of the
	/// methods here use.
	/// </summary>
	public Common _Common;
	public GameObject _container;
	/// <summary>
	/// Set to true by Awake and EnableMainMenu and cleared by DismissMainMenu. ShowNewMMIfOpen
	/// reads it to decide whether the new menu may reappear.
	/// </summary>
	public bool _isActive;

	[SerializeField] public UIPanel mainMenuMainPanel;
	/// <summary>
	/// Playing this forward fades the menu out and playing it in reverse fades it in. Its first
	/// child is the menu content that gets switched on and off, and Update reads both its value and
	/// that child's active state to tell whether the menu is showing.
	/// </summary>
	[SerializeField] private TweenAlpha mainMenuAlphaTween;
	[SerializeField] private GameObject inGameUI;
	[SerializeField] private PlayerStore playerStore;
	[SerializeField] private BallStore ballStore;
	[SerializeField] private CardShopTemp cardStore;
	[SerializeField] private UITexture playerSprite;
	[SerializeField] private UI2DSprite ballSprite;

	[SerializeField] private GameOverScreen gameOverScreen;

	[SerializeField] private TweenAlpha mainMenuAlphaTweenForGift;
	[SerializeField] private TweenPosition giftBoxTweenPos;
	[SerializeField] private TweenScale giftBoxTweenScale;
	[SerializeField] private GameObject giftBoxBackButton;
	[SerializeField] private TweenAlpha giftUpgradeContainer;
	[SerializeField] private GameObject handTappy;
	[SerializeField] private GiftCountFX giftCountFX;
	[SerializeField] private GiftCountFX GOgiftCountFX;
	private UINewMainMenu uiNewMainMenu;
	private GameObject uiNewInGameContainerGO;

	private bool giftEnabled;

	[SerializeField] private GameObject giftTitle;

	[SerializeField] private UILabel totalCardsLabel;
	[SerializeField] private CardPopulator dailySpecialCardPop;
	[SerializeField] private CardPopulator dailySpecialInCardShop;
	[SerializeField] private UIProgressBar cardProgressBar;

	[SerializeField] private TweenScale shakeGiftTweenRot;

	[SerializeField] private ParticleSystem cardBackExpl;
	[SerializeField] private ParticleSystem cardBackExpl2;
	[SerializeField] private TweenAlpha boxAlphaOut;
	[SerializeField] private TweenScale boxScaleOut;
	[SerializeField] private TweenRotation boxRotationOut;
	/// <summary>
	/// DisableGift sets this when the box-opening effects start. While it is set, further gift
	/// clicks, the hand hint and opening the card shop are blocked until ShakingFinished clears it.
	/// </summary>
	public bool hasGiftStartedOpening;

	[SerializeField] private InGameUIController uiController;
	[SerializeField] private NewCardsWonScreen cardsWonScreen;

	private int origGraphicHeight; // This is used for sizing the ball sprite.

	private void Awake () {
		_isActive = true;
		_container.SetActive(true);
		// Both paths must name active objects, because GameObject.Find skips inactive ones and
		// would return null here.
		uiNewMainMenu = GameObject.Find("/UINew/MainMenu").GetComponent<UINewMainMenu>();
		// The first child of the InGame object is the container that is switched on and off
		// whenever the view moves between the menu and play.
		uiNewInGameContainerGO = GameObject.Find("/UINew/InGame").transform.GetChild(0).gameObject;
		// Stores the texture height of the ball sprite assigned in the inspector. SetBallSprite
		// uses it as the base height for each later ball.
		origGraphicHeight = (int)ballSprite.sprite2D.textureRect.height;
		StartCoroutine(WaitThenPopulateDailyAndCardProgress());
	}

	private IEnumerator WaitThenPopulateDailyAndCardProgress() {
		yield return new WaitForSeconds(0.75f); // a little bit of a wait for everything to initalise
		// The shop has to initialise before SetDailyAndCardProgress reads its card totals.
		_Common._SHOP.EarlyInitialise(true);
		SetDailyAndCardProgress (true);
		if (Singleton<GameManager>.Instance.TutorialStage == TutorialEnum.TutorialComplete) {
			uiNewMainMenu.Show();
		}
	}

	private void Update () {
		// While the gift box back button is showing, Escape closes the gift instead of quitting.
		// Quitting happens only when the menu tween value is above zero and no gift, star shop or
		// options panel is open.
		if (giftBoxBackButton.activeSelf) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				ShakingFinished();
				// The menu shows again only if the gift closed; it stays open while it animates.
				if (!giftBoxBackButton.activeSelf) {
					ShowHeyPlay();
				}
			}
		}
		else if (mainMenuAlphaTween.value > 0 && Input.GetKeyDown (KeyCode.Escape) && !_Common._STARSHOP.isStarShopOpen && !_Common._OPTIONS.isOptionsOpen) {
			Debug.Log("HIHI");
			Application.Quit();
		}
		// This bit sets up thi update for the main menu progress bar.
		if (mainMenuAlphaTween.transform.GetChild(0).gameObject.activeSelf) {
			if (_Common._INVENTORY.HasChanged) {
				SetDailyAndCardProgress (true);
			}

			// This bit turns the hand tappy on or off colliding with the other logic.
			if ((giftCountFX.showHandTappy != handTappy.activeSelf) && !hasGiftStartedOpening && Singleton<GameManager>.Instance.TutorialStage != TutorialEnum.MenuSystem1) {
				handTappy.SetActive(giftCountFX.showHandTappy);
			}
			// During these two tutorial stages the hint is forced off every frame, which overrides
			// the check above.
			if (Singleton<GameManager>.Instance.TutorialStage == TutorialEnum.MenuSystem1 || Singleton<GameManager>.Instance.TutorialStage == TutorialEnum.CardSelect) {
				handTappy.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Writes the "owned/all CARDS COLLECTED" label, refreshes the daily card in both the menu and
	/// the card shop, and sets the progress bar. For example, owning 12 of 48 cards gives the label
	/// "12/48 CARDS COLLECTED" and a bar value of 0.25.
	/// </summary>
	public void SetDailyAndCardProgress(bool wait = true) {
		totalCardsLabel.text = _Common._SHOP.GetTotalCardsOwned() + "/" + _Common._SHOP.GetTotalCardsAll() + " CARDS COLLECTED";

		// This bit manually updates the card bar thing in the game.
		if (Singleton<InventoryManager>.Instance.SaleCard._guid != dailySpecialCardPop._thisCard._guid && Singleton<InventoryManager>.Instance.SaleCardAvailable) {
			dailySpecialCardPop._thisCard = Singleton<InventoryManager>.Instance.SaleCard;
			dailySpecialInCardShop._thisCard = Singleton<InventoryManager>.Instance.SaleCard;
		}
		dailySpecialCardPop.Repopulate();
		dailySpecialCardPop.ResizeAndReposition();
		dailySpecialInCardShop.Repopulate();
		dailySpecialInCardShop.ResizeAndReposition();

		// Both counts are cast to float so the division keeps its fraction, giving a value from 0
		// to 1.
		cardProgressBar.value = (float)_Common._SHOP.GetTotalCardsOwned() / (float)_Common._SHOP.GetTotalCardsAll();
	}

	/// <summary>
	/// Brings the menu back after play or the shops. It hides both in-game containers, fades the
	/// menu in and turns its content back on.
	/// </summary>
	public void EnableMainMenu () {
		inGameUI.SetActive(false);
		uiNewInGameContainerGO.SetActive(false);
		mainMenuAlphaTween.PlayReverse();
		mainMenuAlphaTween.transform.GetChild(0).gameObject.SetActive(true);
		// Need to reset the box for the next opening.
		boxAlphaOut.ResetToBeginning();
		boxScaleOut.ResetToBeginning();
		boxRotationOut.ResetToBeginning();
		if (Singleton<GameManager>.Instance.TutorialStage != TutorialEnum.MenuSystem1) {
			handTappy.SetActive(giftCountFX.showHandTappy);
		}
		if (Singleton<GameManager>.Instance.TutorialStage == TutorialEnum.TutorialComplete) {
			uiNewMainMenu.Show();
		}
		_isActive = true;
		// Modifiers are loaded before the card progress is refreshed.
		Singleton<GameManager>.Instance.LoadModifiers ();
		SetDailyAndCardProgress (false);
	}

	/// <summary>
	/// Passing false for turnOffGO keeps the menu content active while it fades out.
	/// </summary>
	public void DismissMainMenu (bool turnOffGO = true) {
		mainMenuAlphaTween.PlayForward();
		if (turnOffGO) {
			mainMenuAlphaTween.transform.GetChild(0).gameObject.SetActive(false);
		}
		uiNewMainMenu.Hide();
		_isActive = false;
	}

	/// <summary>
	/// The first click, while giftEnabled is false, brings the box forward through EnableGift. A
	/// later click asks _GIFT.ClickedGiftFromMainMenu and starts the opening effects through
	/// DisableGift only if that call returns true. Clicks are ignored during the CardSelect stage
	/// and while a gift is opening.
	/// </summary>
	public void ClickGift () {
		if (Singleton<GameManager>.Instance.TutorialStage != TutorialEnum.CardSelect) {
			if (giftEnabled) {
				if (!hasGiftStartedOpening) {
					if (_Common._GIFT.ClickedGiftFromMainMenu()) {
						DisableGift();
					}
				}
			} else {
				EnableGift();
			}
		}
	}

	public void EnableGiftTitle() {
		giftTitle.SetActive(true);
	}

	/// <summary>
	/// Plays the fade, position, scale and upgrade tweens forward and shows the back button. Update
	/// treats that button's active state as "gift open" and sends Escape to ShakingFinished.
	/// Analytics records whether the gift was available or locked, based on showHandTappy.
	/// </summary>
	public void EnableGift () {
		uiNewMainMenu.Hide();
		mainMenuAlphaTweenForGift.PlayForward();
		giftBoxTweenPos.PlayForward();
		Singleton<AudioManager>.Instance.Play("Angel", AudioType.SFX_Single, 1f, 1f);
		giftBoxTweenScale.PlayForward();
		giftEnabled = true;
		giftBoxBackButton.SetActive(true);
		giftUpgradeContainer.PlayForward();
		if (giftCountFX.showHandTappy) {
			if (Singleton<GameManager>.Instance.TutorialStage != TutorialEnum.MenuSystem1) {
				handTappy.SetActive(true);
			}
			Analytics.CustomEvent("Gifts",
				new Dictionary<string, object>
				{
					{ "GiftSelected", "GiftAvailable" }
				});
		} else {
			handTappy.SetActive(false);
			Analytics.CustomEvent("Gifts",
				new Dictionary<string, object>
				{
					{ "GiftSelected", "GiftLocked" }
				});
		}

	}

	/// <summary>
	/// Works like EnableGift, but the fade starts from 0.5, the upgrade container tween is not
	/// played, the hint is shown regardless of showHandTappy (except in MenuSystem1), and a
	/// tutorial analytics event is logged instead.
	/// </summary>
	public void EnableGiftFromTutorial() {
		Singleton<AudioManager>.Instance.Play("Angel", AudioType.SFX_Single, 1f, 1f);
		Analytics.CustomEvent("Tutorial",
			new Dictionary<string, object>
			{
				{ "TutorialStage", "GiftOpened" }
			});
		mainMenuAlphaTweenForGift.value = 0.5f;
		mainMenuAlphaTweenForGift.PlayForward();
		if (Singleton<GameManager>.Instance.TutorialStage != TutorialEnum.MenuSystem1) {
			handTappy.SetActive(true);
		}
		giftBoxTweenPos.PlayForward();
		giftBoxTweenScale.PlayForward();

		uiNewMainMenu.Hide();
		giftEnabled = true;

		giftBoxBackButton.SetActive(true);
	}

	public void SetMainMenuAlphaToHalf() {
		mainMenuAlphaTweenForGift.GetComponent<UIWidget>().alpha = 0.5f;
	}

	/// <summary>
	/// The guard makes repeated calls do nothing once opening has begun. The particle objects are
	/// activated if needed and played unless already playing. The three box-out tweens restart from
	/// their beginning, and the twinkle sound follows 1.5 seconds later.
	/// </summary>
	public void DisableGift () {
		if (!hasGiftStartedOpening) {
			handTappy.SetActive(false);

			hasGiftStartedOpening = true;
			if (!cardBackExpl.gameObject.activeSelf) {
				cardBackExpl.gameObject.SetActive(true);
				cardBackExpl2.gameObject.SetActive(true);
			}
			if (!cardBackExpl.isPlaying) {
				cardBackExpl.Play(true);
				cardBackExpl2.Play(true);
			}
			giftCountFX.StopEffects();
			GOgiftCountFX.StopEffects();
			boxAlphaOut.ResetToBeginning();
			boxAlphaOut.PlayForward();
			boxScaleOut.ResetToBeginning();
			boxScaleOut.PlayForward();
			boxRotationOut.ResetToBeginning();
			boxRotationOut.PlayForward();
			Singleton<AudioManager>.Instance.Play("boxopening", AudioType.SFX_Single, 1f, 1f);
			StartCoroutine(PlayTwinkleSound());
		}
	}

	private IEnumerator PlayTwinkleSound() {
		yield return new WaitForSeconds(1.5f);
		Singleton<AudioManager>.Instance.Play("twinkling_stars", AudioType.SFX_Single, 1f, 1f);
	}

	/// <summary>
	/// Returns without any change while the box position tween or the alpha-out tween is still
	/// active and enabled, so pressing Escape mid-animation leaves the gift open. Otherwise it
	/// reverses the gift tweens and disables the three box-out tweens, so this check passes the
	/// next time. EnableMainMenu and DisableGift reset them later.
	/// </summary>
	public void ShakingFinished () {
		if (!giftBoxTweenPos.isActiveAndEnabled && !boxAlphaOut.isActiveAndEnabled) {
			hasGiftStartedOpening = false;
			giftTitle.SetActive(false);
			mainMenuAlphaTweenForGift.PlayReverse();
			giftBoxTweenPos.PlayReverse();
			giftBoxTweenScale.PlayReverse();
			giftBoxBackButton.SetActive(false);
			giftEnabled = false;
			giftUpgradeContainer.PlayReverse();
			boxAlphaOut.enabled = false;
			boxScaleOut.enabled = false;
			boxRotationOut.enabled = false;

		}
	}

	public void ShowHeyPlay () {
		if (Singleton<GameManager>.Instance.TutorialStage == TutorialEnum.TutorialComplete)
		{
			uiNewMainMenu.Show();
		}
	}

	/// <summary>
	/// The challenge flag is set before NewGame is called, so the new game starts with it already
	/// in place.
	/// </summary>
	public void PlayGame (bool isChallenge = false) {
		Analytics.CustomEvent("PlayGame",
			new Dictionary<string, object>
			{
				{ "NewGameStarted", true }
			});
		DismissMainMenu();
		inGameUI.SetActive(true);
		uiNewInGameContainerGO.SetActive(true);
		Singleton<GameManager>.Instance.isThisAChallengeGame = isChallenge;
		Singleton<GameManager>.Instance.NewGame();
	}

	#region ITEM STORES

	public void OpenCardShopCharacter () {
		// Ignored while a gift is opening or while the menu alpha tween is still enabled, which
		// covers a menu that is mid-fade.
		if (!hasGiftStartedOpening && !mainMenuAlphaTween.enabled) {
			OpenCardShop();
			// Scrolling waits one frame after OpenCardShop has enabled the shop window.
			StartCoroutine (WaitFrameThenScrollToPlayer ());
		}
	}

	public void OpenCardShopBall () {
		if (!hasGiftStartedOpening && !mainMenuAlphaTween.enabled) {
			OpenCardShop();
			StartCoroutine (WaitFrameThenScrollToBall ());
		}
	}

	private IEnumerator WaitFrameThenScrollToBall() {
		yield return null;
		_Common._SHOP.ScrollToBall();
	}

	private IEnumerator WaitFrameThenScrollToPlayer() {
		yield return null;
		_Common._SHOP.ScrollToPlayer();
	}

	public void OpenCardShop () {
		// Opening the shop during the CardSelect stage completes the tutorial.
		if (Singleton<GameManager>.Instance.TutorialStage == TutorialEnum.CardSelect) {
			Singleton<GameManager>.Instance.CompleteTutorial();
		}
		inGameUI.SetActive(false);
		uiNewInGameContainerGO.SetActive(false);
		DismissMainMenu();
		_Common._SHOP.EnableShopWindow();
		Singleton<AudioManager>.Instance.Play("buttonPress", AudioType.SFX_Single, 1f, 1f);
	}

	#endregion

	#region STARSHOP

	public void OpenStarShop() {
		_Common._STARSHOP.OpenStarShopUI();
		Singleton<AudioManager>.Instance.Play("buttonPress", AudioType.SFX_Single, 1f, 1f);
	}

	/// <summary>
	/// Only hides the new menu and logs the event. ShowNewMMIfOpen brings the menu back afterwards
	/// if it is still active.
	/// </summary>
	public void OpenStarShopMMEvent() {
		uiNewMainMenu.Hide();
		Analytics.CustomEvent("StarShop",
			new Dictionary<string, object>
			{
				{ "StarShopOpened", "FromMainMenu" }
			});
	}

	public void ShowNewMMIfOpen() {
		if (_isActive && Singleton<GameManager>.Instance.TutorialStage == TutorialEnum.TutorialComplete) {
			uiNewMainMenu.Show();
		}
	}

	public void OpenStarShopCardSelectEvent() {
		Analytics.CustomEvent("StarShop",
			new Dictionary<string, object>
			{
				{ "StarShopOpened", "FromCardSelect" }
			});
	}

	public void CloseStarShop () {
		_Common._STARSHOP.CloseStarShopUI();
		Singleton<AudioManager>.Instance.Play("buttonPress", AudioType.SFX_Single, 1f, 1f);
	}

	public void OpenPlayerStore() {
		DismissMainMenu();
		playerStore.gameObject.SetActive(true);
	}

	public void OpenCardStore() {
		DismissMainMenu();
		cardStore.gameObject.SetActive(true);
	}

	public void OpenBallStore() {
	}

	/// <summary>
	/// Hides both in-game containers and fully dismisses the menu before choosing which end screen
	/// to show.
	/// </summary>
	public void OpenGameOverScreen(int thisScore, int bestScore) {
		inGameUI.SetActive(false);
		uiNewInGameContainerGO.SetActive(false);
		Singleton<AudioManager>.Instance.Play("buttonPress", AudioType.SFX_Single, 1f, 1f);
		DismissMainMenu(true);
		// Newly unlocked cards that the cards-won screen shows (not ComingSoon) come first, and the
		// game over screen follows from that screen. The list is cleared so the same cards are not
		// shown after the next game.
		if (uiController.unlockedCards.Exists(card => card._edit != "ComingSoon")) {
			cardsWonScreen.AssignAllCards(uiController.unlockedCards, thisScore, bestScore);
			cardsWonScreen.OpenScreen();
			uiController.unlockedCards.Clear();
		}
		else {
			gameOverScreen.EnableThisScreen(thisScore, bestScore);
		}
		
	}

	public void DismissGOScreen() {
		gameOverScreen.DismissThisScreen();
	}

	/// <summary>
	/// The player texture is swapped without resizing, unlike the SetSprite overloads.
	/// </summary>
	public void SetMainPlayerSprite(Texture2D texture) {
		SetSpriteNoSizing(playerSprite, texture);
	}

	public void SetMainBallSprite(Sprite sprite) {
		SetBallSprite(ballSprite, sprite);
	}

	// Sets the sprite and resizes it to fit the previous bounds.
	private void SetSprite (UISprite sprite, string spriteName) {
		// For example, take an old size of 100x80 and a new image whose pixel-perfect size is
		// 64x32. Width is at least height, so the sprite keeps its width of 100 and the aspect
		// ratio brings the height to 50.
		int oldWidth = sprite.width;
		int oldHeight = sprite.height;
		sprite.spriteName = spriteName;
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		sprite.MakePixelPerfect();
		if (sprite.width >= sprite.height) {
			sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			sprite.width = oldWidth;
		} else {
			sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			sprite.height = oldHeight;
		}
	}

	private void SetSprite (UITexture sprite, Texture2D texture) {
		int oldWidth = sprite.width;
		int oldHeight = sprite.height;
		sprite.mainTexture = texture;
		sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		sprite.MakePixelPerfect();
		if (sprite.width >= sprite.height) {
			sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			sprite.width = oldWidth;
		} else {
			sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
			sprite.height = oldHeight;
		}
	}

	private void SetSpriteNoSizing (UITexture sprite, Texture2D texture) {
		sprite.mainTexture = texture;
	}

	/// <summary>
	/// Resets the height to origGraphicHeight, then compares it with the new texture's height. If
	/// the base is 100 and the texture is 80, the offset is 20 and both vertical anchors become
	/// -20. If the texture is 140, the offset is -40, halved to -20, so the anchors become +20.
	/// </summary>
	private void SetBallSprite (UI2DSprite ballsprite, Sprite sprite) {
		ballsprite.height = origGraphicHeight;
		ballSprite.sprite2D = sprite;
		int offset = ballsprite.height - (int)ballSprite.sprite2D.textureRect.height;
		if (offset < 0) {
			offset = (int)(offset * 0.5f);
		}
		ballSprite.pivot = UIWidget.Pivot.Bottom;
		// Both vertical anchors move by the same amount, so the widget shifts without changing its
		// height. The horizontal anchors are reset to zero.
		ballSprite.bottomAnchor.absolute = -offset;
		ballSprite.topAnchor.absolute = -offset;
		ballSprite.leftAnchor.absolute = 0;
		ballSprite.rightAnchor.absolute = 0;
	}

	#endregion
}
