/*
 * Runs the crossbar-shooting game loop as a scene singleton that ties together the camera, UI,
 * stadium, spawned actors and several service singletons. Start-up runs Awake (social and Facebook
 * SDK hooks), then Start (the XP table), then InitFromSaveData, which loads the saved
 * GameSettings, fetches the spawned actors and schedules the start-up bonus check. A round begins
 * with NewGame, which applies modifiers and starts the star-bar and spawn coroutines. Each shot
 * runs Fire, then Hit on contact, while the string-started EndCR coroutine decides whether to
 * respawn the ball, end the game or leave the tutorial. The State property is shared by all of
 * these: the loops run until it becomes Menus, Hit sets it to Hit so EndCR can tell a scoring
 * shot, and Quit tears the round down and returns to the menus.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using SA.Common.Pattern;
using DeadMosquito.AndroidGoodies;

using Facebook.Unity;
using UnitySocial;
using UnitySocial.Entities;

using UnityEngine.Advertisements;
using UnityEngine.Analytics;
#pragma warning disable 0618


/// <summary>
/// RequireComponent makes Unity add a CardLogic to the same GameObject whenever this component is
/// added in the editor.
/// </summary>
[RequireComponent(typeof(CardLogic))]
public class GameManager : Singleton<GameManager> {

	/// <summary>
	/// Scripts and Gameobjects that are in the game scene
	/// </summary>
	public UIController uiController;
	[SerializeField]
	public Camera mainCamera;
	[SerializeField]
	public Camera crossbarCamera;
	[SerializeField]
	private TweenAlpha retryUIAlphaTween;
	[SerializeField]
	public MainMenuManager mainMenuManager;
	[SerializeField]
	private InputController inputController;
	[SerializeField]
	private UIRoot uiRoot;
	[SerializeField]
	private GameObject currentStadium;
	[SerializeField]
	private CameraController _cameraController;
	[SerializeField]
	private CrowdController crowdToTween;
	[SerializeField]
	private TweenPosition introAnim1;
	[SerializeField]
	private TweenPosition introAnim2;

	/// <summary>
	/// Passed unchanged to ScoreManager.AddScore on every hit; only SetDifficulty changes it after
	/// start-up.
	/// </summary>
	private int _difficulty = Constants.DEFAULT_DIFFICULTY;
	private float _maxPower = Constants.MAX_POWER;

	/// <summary>
	/// Indexed by player level, each entry is the experience needed for the level after it; Start
	/// refills all 22 entries, so values set in the inspector are overwritten.
	/// </summary>
	public int[] LevelXPList = new int[22];
	public int MostRecentAwardedStars;
	private float _time;
	/// <summary>
	/// Limits slow-motion freezes to one per spawned ball: FreezeCR sets it and SpawnFootball
	/// clears it.
	/// </summary>
	private bool _frozenInSession;
	/// <summary>
	/// Item references in our game prefabs
	/// </summary>
	[SerializeField]
	private Football _football;
	[SerializeField]
	private Player _player;
	[SerializeField]
	private Chicken _chicken;
	[SerializeField]
	private Stadium _stadium;
	[SerializeField]
	private Streaker _streaker;	
	[SerializeField]
	private Mouse _mouse;
	[SerializeField]
	private GameObject _crossbar;
	[SerializeField]
	private GameObject _goal;
	[SerializeField]
	private GameObject _scoreScreen;
	[SerializeField]
	private GameObject _starBar;
	[SerializeField]
	private UISprite _starBarBackground;
	[SerializeField]
	private UIWidget _starBarFill;
	[SerializeField]
	private UIProgressBar _bottomStarFill;
	[SerializeField]
	private GameObject _topStarObj;
	[SerializeField]
	private ParticleSystem _x2PS;
	[SerializeField]
	private TweenScale _starBarTweenScale;
	/// <summary>
	/// Star meter from 0 to 100; Hit adds 30 and clamps, StarBarCR drains one per tick, and at 100
	/// the x2 fire mode starts.
	/// </summary>
	[SerializeField]
	private int _starPower;
	[SerializeField]
	private WindVisualController windVisualController;
	[SerializeField]
	private WindVisualController tutorialWindVisualController;
    
    private bool weInRio;
	private float _value;
	/// <summary>
	/// Both ratios are stored by Fire and later read by Hit for scoring and by the ActionCam check.
	/// </summary>
	private float _powerRatio;
	private float _adjustmentRatio;
	/// <summary>
	/// Set in Fire when the ball starts closer to goal than MIN_CHASE_DISTANCE. ActionCam also
	/// needs the power ratio within 0.1 of 1 and the adjustment under 0.2 in size: power 0.95 with
	/// adjustment -0.1 qualifies, power 0.85 does not.
	/// </summary>
	private bool _actionCam;
	public bool isWindFormularised = false;
	public GameObject splatObject;
	public ParticleSystem explodePS;
	public bool playExplosionEffect = false;
	[SerializeField]
	private GameObject perfectPowerLabel;
	/// <summary>
	/// Counts hits since the last Quit; after the third hit the perfect-power label is hidden until
	/// Quit shows it again.
	/// </summary>
	private int perfectPowerCount;
	[SerializeField]
	private UITexture gameTitleSprite;
	/// <summary>
	/// We persist this data in PlayerPrefs
	/// </summary>
	[SerializeField]
	private GameSettings _settings = new GameSettings();
	[SerializeField]
	public LocalisationManager LocManager;
	/// <summary>
	/// Body text prefilled into the feedback mail sent by SupportEmail.
	/// </summary>
	private const string PotentialEmail = "Thanks for playing! Everything OK? What would you like to tell us? \nPS - We like jokes and tweet our favourites.";

	private int m_NotificationCount;

    public List<GameObject> listOfObjectsToDelete = new List<GameObject>();

	/// <summary>
	/// Debugging information
	/// </summary>
	private int shotsTaken = 0;
	private int crossbarHits = 0;
	private int streakersSeen = 0;
	private int streakersHit = 0;
	private int chickensSeen = 0;
	private int chickensHit = 0;

    [SerializeField]
    private GameObject starBarTut;
    /// <summary>
    /// Only the x component is ever set, by SpawnFootball, and both wind visuals are set up from
    /// that same x value.
    /// </summary>
    public Vector3 Wind { get; private set; }

    /// <summary>
    /// Set by LoadModifiers when the mouse modifier is active; SpawnCR then respawns the mouse
    /// whenever it is inactive.
    /// </summary>
    private bool isMouseShowing = false;

    /// <summary>
    /// Accumulates only while the star-bar tutorial is visible; Update hides the tutorial once it
    /// passes 15 seconds.
    /// </summary>
    private float starBarCounter = 0;

    public bool isThisAChallengeGame = false;

    public MessageBoxController messageBoxController;
    [SerializeField]
    private ParticleSystem firebar;

    /// <summary>
    /// Raised by CompleteTutorial and cleared by Update or Quit; NewGame shows the star-bar
    /// tutorial while it is set.
    /// </summary>
    bool showStarBarTut = false;
    /// <summary>
    /// Set by OnApplicationPause so that OpenFacebook and OpenTwitter can tell whether opening the
    /// app link moved focus away from the game.
    /// </summary>
    bool mIsAppLeft;
    // The running star-bar and spawn loops, so SpawnFootballFromUI can stop them.
    Coroutine starBarLoop, spawnLoop;

	[SerializeField]
	private GameObject makeYouFeelPopup;

	/// <summary>
	/// Retrieval methods
	/// </summary>
	/// <returns>The camera controller.</returns>
	public CameraController GetCameraController() {
		return _cameraController;
	}


	/// <summary>
	/// PlayerLevel through LifetimeShots read and write straight into _settings, which
	/// InitFromSaveData replaces wholesale; these setters do not save, so the values persist only
	/// when _settings.Save runs, as in Hit, EndGame and the tutorial methods.
	/// </summary>
	public int PlayerLevel
	{
		get { return _settings.PlayerLevel; }
		private set { _settings.PlayerLevel = value; }
	}

	public int Experience
	{
		get { return _settings.Experience; }
		private set { _settings.Experience = value; }
	}

	public int NextLevel
	{
		get { return _settings.NextLevel; }
		private set { _settings.NextLevel = value; }
	}

	public int LastLevel
	{
		get { return _settings.LastLevel; }
		private set { _settings.LastLevel = value; }
	}

	public int ShotsTaken
	{
		get { return _settings.ShotsTaken; }
		private set { _settings.ShotsTaken = value; }
	}

	public int LifetimeShots
	{
		get { return _settings.LifetimeShots; }
		private set { _settings.LifetimeShots = value; }
	}

	/// <summary>
	/// Unlike the other settings properties, every assignment here saves the settings immediately,
	/// so tutorial progress survives a crash between shots.
	/// </summary>
	public TutorialEnum TutorialStage
	{
		get { return _settings.TutorialStage; }
		private set {
			_settings.TutorialStage = value;
			_settings.Save();
		}
	}

	public Football Football { get { return _football; } }
	public Player Player { get { return _player; } }
	public Chicken Chicken { get { return _chicken; } }
	public Stadium Stadium { get { return _stadium; } }
	public Streaker Streaker { get { return _streaker; } }
	public Mouse Mouse { get { return _mouse; } }
	public GameObject Crossbar { get { return _crossbar; } }
	public GameObject Goal { get { return _goal; } }
	public GameObject ScoreScreen { get { return _scoreScreen; } }
	public GameObject StarBar { get { return _starBar; } }
	public UISprite StarBarBackground { get { return _starBarBackground; } }
	public UIWidget StarBarFill { get { return _starBarFill; } }
	/// <summary>
	/// Drives the flow: StarBarCR and SpawnCR loop until it is Menus, StarBarCR pauses the drain
	/// while it is Hit, and EndCR reads it to tell a scoring shot from a miss.
	/// </summary>
	public GameState State { get; set; }
    /// <summary>
    /// My Functions
    /// </summary>
    /// <returns></returns>
    public UIRoot GetUIRoot() { return uiRoot; }

    /// <summary>
    /// Retrieval Methods for _difficulty
    /// </summary>
    /// <returns></returns>
    public int Difficulty { get { return _difficulty; } }
    /// <summary>
    /// Retrieval methods for _maxPower
    /// </summary>
    /// <value></value>
    public float MaxPower { get { return _maxPower; } }
    /// <summary>
    /// Determines whether the conditions for Action Cam are met.
    /// </summary>
    /// <value><c>true</c> if the action cam is to be activated; otherwise, <c>false</c>.</value>
    public bool ActionCam { get { return _actionCam && Mathf.Abs(1f - _powerRatio) < 0.1f && Mathf.Abs(_adjustmentRatio) < 0.2f; } }

    /// <summary>
    /// These tunables are static and shared; LoadModifiers first resets each to its Constants
    /// default and then lets the active modifiers override it.
    /// </summary>
    public static float MAX_WIND { get; private set; }
    public static float MIN_WIND { get; private set; }
    public static float AIM_TIME { get; private set; }
	public static float CHANCE_TO_BIGCHICKEN { get; private set; }
    public static float CHANCE_TO_CHICKEN { get; private set; }
    public static float CHANCE_TO_STREAK { get; private set; }
    public static float PLAYER_HEIGHT { get; private set; }
    public static float PLAYER_FOV { get; private set; }
    public static float PLAYER_DISTANCE { get; private set; }


	/// <summary>
	/// Activates the Facebook SDK, initialising it first if needed so that activation runs in the
	/// init callback, then starts the social layer and subscribes the pause, resume, reward and
	/// challenge handlers.
	/// </summary>
	private void Awake()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}
		else
		{
			FB.Init( () =>
			{

				FB.ActivateApp();

			} );

		}

		SocialCore.Initialize();
		SocialOverlay.SetColorTheme( new Dictionary<string, string> { { "main", "#5CB500" }, { "accent", "#00CCF8" } } );
		SocialCore.onGameShouldPause.AddListener(HandleGameShouldPause);
		SocialCore.onGameShouldResume.AddListener(HandleGameShouldResume);

		SocialCore.onInitialized.AddListener(HandleInitialized);
		SocialCore.onRewardClaimed.AddListener(HandleRewardClaimed);
		Challenges.onChallengeStarted.AddListener(HandleChallengeStarted);
	}


    /// <summary>
    /// Subscribed to both the connect and disconnect events in AfterDataInitialisation; removing
    /// itself from both means the intro plays once, whichever event arrives first.
    /// </summary>
    public void PlayIntroAnimation()
    {
        introAnim1.PlayForward();
        introAnim2.PlayForward();
        UM_GameServiceManager.OnPlayerConnected -= PlayIntroAnimation;
        UM_GameServiceManager.OnPlayerDisconnected -= PlayIntroAnimation;
    }


    /// <summary>
    /// Utilituy methods
    /// </summary>
    /// <param name="difficulty"></param>
    public void SetDifficulty(int difficulty) { _difficulty = difficulty; }

    /// <summary>
    /// unity methods
    /// </summary>
	public void Start() {

		// Replaces the serialized array, so the table below is the one LevelLookup uses; for
		// example, level 4 needs 14 XP and any level from 21 up needs 500.
		LevelXPList = new int[22];
		LevelXPList[0] = 2;
		LevelXPList[1] = 4;
		LevelXPList[2] = 6;
		LevelXPList[3] = 8;
		LevelXPList[4] = 14;
		LevelXPList[5] = 25;
		LevelXPList[6] = 40;
		LevelXPList[7] = 60;
		LevelXPList[8] = 70;
		LevelXPList[9] = 80;
		LevelXPList[10] = 90;
		LevelXPList[11] = 100;
		LevelXPList[12] = 150;
		LevelXPList[13] = 200;
		LevelXPList[14] = 300;
		LevelXPList[15] = 300;
		LevelXPList[16] = 300;
		LevelXPList[17] = 300;
		LevelXPList[18] = 400;
		LevelXPList[19] = 400;
		LevelXPList[20] = 400;
		LevelXPList[21] = 500;
	}

	/// <summary>
	/// An argument that is null or shorter than 10 characters is treated as no data, and the
	/// settings come from PlayerPrefs instead.
	/// </summary>
	public void InitFromSaveData (string gmData = null)
	{
		// Load settings
		if(gmData == null || gmData.Length < 10)
		{
			// With nothing saved the "{}" default parses to a GameSettings holding its field
			// defaults; the ?? is a further fallback if parsing yields null.
			_settings = JsonUtility.FromJson<GameSettings>(PlayerPrefs.GetString("GameManager.Settings", "{}")) ?? new GameSettings();
			Debug.Log("DEFAULT SETTINGS BEING SETTINGED");
		}
		else
		{
			// A string of 10 or more characters is parsed as given, with no PlayerPrefs fallback.
			_settings = JsonUtility.FromJson<GameSettings>(gmData);
		}

		// Must follow the settings load, since AfterDataInitialisation and the bonus check read
		// TutorialStage and other saved values.
		AfterDataInitialisation();
		InitializeAds();
	}

	/// <summary>
	/// Also called from OnApplicationPause on resume, so the daily bonus check runs again each time
	/// the app returns to the foreground.
	/// </summary>
	public void InitializeAds()
	{
		StartCoroutine(WaitASecondThenAwardSpecialAmounts());
	}

	/// <summary>
	/// Each check is a substring match tried in order, so the first branch whose token appears in
	/// the event string wins; strings matching none are ignored.
	/// </summary>
	void onAppLovinEventReceived(string ev)
	{
		if (ev.Contains( "REWARDAPPROVEDINFO" ))
		{
			Debug.Log("REWARDAPPROVEDINFO");
			// An approved reward reports Finished to both the inventory and the ad manager.
			Singleton<InventoryManager> .Instance.PickAfterTask((ShowResult.Finished));
			Singleton<AdManager>       .Instance.AppLovinAdFinished((ShowResult.Finished));
		}
		else if (ev.Contains( "LOADEDREWARDED" ))
		{
			Debug.Log("LOADEDREWARDED");
		}
		else if (ev.Contains( "LOADREWARDEDFAILED" ))
		{
			Debug.Log("LOADREWARDEDFAILED");
		}
		else if (ev.Contains( "HIDDENREWARDED" ))
		{
			Debug.Log("HIDDENREWARDED");
			// Once a rewarded ad is hidden, the next one is loaded right away so it is ready for
			// the following request.
			AppLovin.LoadRewardedInterstitial();
		}
		else if (ev.Contains( "USERCLOSEDEARLY" ) ||
			ev.Contains( "REWARDREJECTED"  ) ||
			ev.Contains( "REWARDTIMEOUT"    ))
		{
			// Early close, rejection and timeout all count as Failed for the inventory but as
			// Skipped for the ad manager.
			Singleton<InventoryManager> .Instance.PickAfterTask((ShowResult.Failed));
			Singleton<AdManager>       .Instance.AppLovinAdFinished((ShowResult.Skipped));
		}
	}
	
	/// <summary>
	/// Sets up rewarded ads, fetches the pooled actors, resets them, blanks the power bar and
	/// starts the menu music and sign-in flow.
	/// </summary>
	public void AfterDataInitialisation() {
		AppLovin.InitializeSdk();
		AppLovin.LoadRewardedInterstitial();
		AppLovin.SetUnityAdListener( "GameManagers" );


		// These components come from SpawnManager instances rather than the serialized references,
		// so everything after this uses the spawned objects.
		_football = Singleton<SpawnManager>.Instance.Get(SpawnType.Football).GetComponent<Football>();
		_chicken = Singleton<SpawnManager>.Instance.Get(SpawnType.Chicken).GetComponent<Chicken>();
		_streaker = Singleton<SpawnManager>.Instance.Get(SpawnType.Streaker).GetComponent<Streaker>();
		_mouse = Singleton<SpawnManager>.Instance.Get(SpawnType.Mouse).GetComponent<Mouse>();

		_mouse.Reset();
		_streaker.Reset();
		_chicken.Reset();
		
		
		// Draws an empty power bar at MAX_POWER scale so the UI starts cleared.
		inputController.DrawPowerBar(0f, 0f, Constants.MAX_POWER, 0f, 0f);

        Singleton<AudioManager>.Instance.Play("main_menu_soundtrack", AudioType.Music, 0.5f, 1f);
		mainMenuManager.mainMenuMainPanel.alpha = 1f;
        // Both events lead to PlayIntroAnimation, so the intro waits for the sign-in attempt to
        // resolve either way.
        UM_GameServiceManager.OnPlayerConnected += PlayIntroAnimation;
        UM_GameServiceManager.OnPlayerDisconnected += PlayIntroAnimation;

        // A non-zero "Disconnected" preference skips the sign-in attempt and plays the intro at
        // once.
        if (PlayerPrefs.GetInt("Disconnected", 0) == 0) {
            SA.Common.Pattern.Singleton<UM_GameServiceManager>.Instance.Connect();
        }
        else {
            PlayIntroAnimation();
        }
	}


	/// <summary>
	/// Shows the daily purchase bonus if one is due and otherwise may offer the free gift, after a
	/// delay so the menus are up.
	/// </summary>
	IEnumerator WaitASecondThenAwardSpecialAmounts()
	{
		// Waits two seconds of scaled time, so a changed timeScale lengthens or shortens the
		// delay.
		yield return new WaitForSeconds(2.0f);
		
		// ActivateBonus returns the star amount granted now; zero or less means no bonus, so no
		// message or effect plays.
		int dailyAmount = Singleton<InventoryManager>.Instance.ActivateBonus();
		bool hasGivenBonus = false;
		
		if(dailyAmount > 0)
		{
			SpawnIAPDailyStartUpMessage(dailyAmount);
			SceneEffects.instance.EffectInAppPurchaseStars();
			hasGivenBonus = true;
		}
		
		Analytics.CustomEvent("Stars", new Dictionary<string, object>
		                      {
			{ "OnGameStartUp", Singleton<ScoreManager>.Instance.Stars },
		});
		
		// The gift is offered only after the tutorial, only when no bonus was just shown, and only
		// while the main menu is active.
		if(Singleton<InventoryManager>.Instance.FreeGiftAvailable && TutorialStage == TutorialEnum.TutorialComplete && !hasGivenBonus && mainMenuManager._isActive)
		{
			mainMenuManager.EnableGift();
			mainMenuManager.EnableGiftTitle();
		}
	}

	/// <summary>
	/// Starts a round: resets per-round counters, starts the two loops, spawns the first ball and
	/// applies modifiers.
	/// </summary>
	public void NewGame() {
		//Shot based reset
		if(TutorialStage == TutorialEnum.MenuSystem1 || TutorialStage == TutorialEnum.Waiting)
		{
			// No round starts while the tutorial is at MenuSystem1 or Waiting.
			return;
		}

		// Reaching play from the card-select stage counts as finishing the tutorial.
		if(TutorialStage == TutorialEnum.CardSelect)
		{
			CompleteTutorial();
		}

		// These per-round counters feed the RoundFinished analytics event sent by Quit.
		shotsTaken = 0;
		crossbarHits = 0;
		// Resetting the in-a-row counter means the 15Shots achievement needs 15 crossbar hits
		// within one round.
		Singleton<InventoryManager>.Instance.GetSettings().AchievementCrossbarHitInARow = 0;
		streakersSeen = 0;
		streakersHit = 0;
		chickensSeen = 0;
		chickensHit = 0;
		_settings.ShotsTaken = 0;
		// Cleared before LoadModifiers runs, so starboost1 applies its 25-point start to an empty
		// meter.
		_starPower = 0;

		Chicken.Reset();

		State = GameState.Idle;

		// Kept in fields so SpawnFootballFromUI can stop these exact loops; both run until State
		// becomes Menus.
		starBarLoop = StartCoroutine(StarBarCR);
		spawnLoop = StartCoroutine(SpawnCR);

		// Moves the ball to a random position and animates the camera into place.
		SpawnFootball(true, true);

		Singleton<ScoreManager>.Instance.Clear();

		if (TutorialStage != TutorialEnum.TutorialComplete)
		{
			// Any unfinished tutorial restarts at PerfectHit1; the setter saves this stage
			// straight away.
			TutorialStage = TutorialEnum.PerfectHit1;

			Analytics.CustomEvent("Tutorial", new Dictionary<string, object>
				{
					{ "TutorialStageStarted", (int)TutorialStage },
				});
		}

		Singleton<AudioManager>.Instance.Play("ambience", AudioType.Music, 0.5f, 1f);
		Singleton<AudioManager>.Instance.Play("whistleShort", AudioType.SFX_Single, 1f, 1f);

        if (showStarBarTut) {
            starBarTut.SetActive(true);
        }
        // Runs after SpawnFootball, so the heavy, light and magician settings land on the freshly
        // reset ball.
        LoadModifiers();
		_cameraController.Transition(PLAYER_FOV, CameraController.TransitionType.Animated);
		// Cleared after the load, so camera effects are not re-applied on later loads until the
		// inventory flags a change.
		Singleton<InventoryManager>.Instance.HaveModifiersChanged = false;

		// Only challenge games open a social play session; Quit ends it.
		if (isThisAChallengeGame)
		{
			PlaySession.Begin();
		}
	}

	/// <summary>
	/// Resets physics, time scale, ball and static tunables to defaults, then applies each active
	/// modifier in list order.
	/// </summary>
	public void LoadModifiers()
	{
        // Gravity, time scale and ball mass are global or shared, so they are reset here every
        // time; otherwise a modifier from an earlier round would carry over.
        Physics.gravity = Vector3.down * 9.807f;
        Time.timeScale = 1f;
        _football.Mass = 1f;
        _football.Bounciness = 0.5f;
		MIN_WIND = Constants.MIN_WIND;
		MAX_WIND = Constants.MAX_WIND;
		AIM_TIME = Constants.AIM_TIME;
        CHANCE_TO_STREAK = Constants.CHANCE_TO_STREAK;
        CHANCE_TO_CHICKEN = Constants.CHANCE_TO_CHICKEN;
		PLAYER_HEIGHT = Constants.PLAYER_HEIGHT;
		PLAYER_FOV = Constants.PLAYER_FOV;
        PLAYER_DISTANCE = Constants.PLAYER_DISTANCE;
		// The big-chicken chance stays zero unless the chicken modifier raises it.
		CHANCE_TO_BIGCHICKEN = 0.0f;
        isMouseShowing = false;
        playExplosionEffect = false;
        bool tempWorldCup = false;
		isWindFormularised = false;
        
        // Cows start off and are turned back on only by the cows modifier.
        _stadium.EnableAllCows(false);
		
        // Camera effects are rebuilt only when the modifier set changed, and each effect case
        // below checks the same flag.
        if (Singleton<InventoryManager>.Instance.HaveModifiersChanged) {
            CameraEffects.instance.ResetEffects();
        }
       splatObject.SetActive(false);
        
       bool turnOnFountainsAtEndOfLoop = false;
       bool turnOnMagician = false;
       
        // Later entries override earlier ones that set the same value; with heavy then light
        // active, mass ends at 0.1 and bounciness at 0.9.
        foreach (string mod in Singleton<InventoryManager>.Instance.ActiveModifiers)
        {

            switch (mod) {
                case InventoryManager.MODIFIERS.streaker:
                // Raised from the Constants default to 0.02, a per-tick chance checked by SpawnCR
                // every AI_INTERVAL.
                CHANCE_TO_STREAK = 0.020000001f;
                break;

                case InventoryManager.MODIFIERS.chicken:
    					CHANCE_TO_CHICKEN = 0.03f;
				// Per-tick chicken chance becomes 0.03, and CHANCE_TO_BIGCHICKEN is set to 0.5.
				CHANCE_TO_BIGCHICKEN = 0.5f;
                break;

                case InventoryManager.MODIFIERS.hare:
             // The time-scale modifiers apply only outside the main menu, so menus keep normal
             // speed.
             if (!mainMenuManager._isActive) {
                    Time.timeScale = 2f;
                    }
                break;

                case InventoryManager.MODIFIERS.slowmo:
             if (!mainMenuManager._isActive) {
                    Time.timeScale = 0.5f;
                    }
                break;

                case InventoryManager.MODIFIERS.heavy:
						// Sets the ball through the singleton instance.
						Singleton<GameManager>.Instance.Football.Mass = 1.1f;
						Singleton<GameManager>.Instance.Football.Bounciness = 0.2f;
                break;

                case InventoryManager.MODIFIERS.light:
						Singleton<GameManager>.Instance.Football.Mass = .1f;
						Singleton<GameManager>.Instance.Football.Bounciness = .9f;
                break;

                
                case InventoryManager.MODIFIERS.basketball:
						Singleton<GameManager>.Instance.Football.Bounciness = .9f;
                break;

                
                case InventoryManager.MODIFIERS.sticky:
						Singleton<GameManager>.Instance.Football.Bounciness = 0;
                break;

                case InventoryManager.MODIFIERS.starboost1:
                // Only raises the star meter to 25, and only when rainolives is also in the active
                // list.
                if (Singleton<InventoryManager>.Instance.ActiveModifiers.Contains(InventoryManager.MODIFIERS.rainolives) && _starPower < 25)
                        {
                            _starPower = 25;
                        }
                break;

                case InventoryManager.MODIFIERS.windy:
                    MAX_WIND = Constants.TORNADO_MAX_WIND;
                    MIN_WIND = Constants.TORNADO_MIN_WIND;
                break;
                    
                case InventoryManager.MODIFIERS.bullettime:
                    // Overrides the Constants aim time with 1400.
                    AIM_TIME = 1400f;
                break;

                case InventoryManager.MODIFIERS.invisible:
                
                break;

                case InventoryManager.MODIFIERS.blueeffect:
                    // All the effect cases below work the same way: they call a CameraEffects
                    // method only when the modifier set changed.
                    if (Singleton<InventoryManager>.Instance.HaveModifiersChanged) {
                        CameraEffects.instance.EffectBlue();
                    }
                break;

                case InventoryManager.MODIFIERS.blackandwhite:
                    if (Singleton<InventoryManager>.Instance.HaveModifiersChanged)
                    {
                        CameraEffects.instance.EffectGrayscale();
                    }
                break;

                case InventoryManager.MODIFIERS.rainbow:
                    if (Singleton<InventoryManager>.Instance.HaveModifiersChanged)
                    {
                        CameraEffects.instance.EffectRainbow(true);
                    }
                break;

                case InventoryManager.MODIFIERS.darkthunder:
                    if (Singleton<InventoryManager>.Instance.HaveModifiersChanged)
                    {
                        CameraEffects.instance.EffectDarkThunder();
                    }
                break;

                case InventoryManager.MODIFIERS.golden:
                    if (Singleton<InventoryManager>.Instance.HaveModifiersChanged) {
                        CameraEffects.instance.EffectGolden();
                    }
                break;

                case InventoryManager.MODIFIERS.eyepatch:
                    if (Singleton<InventoryManager>.Instance.HaveModifiersChanged) {
                        CameraEffects.instance.EffectEyePatch();
                    }
                break;

                case InventoryManager.MODIFIERS.nutsbolts:
                    if (Singleton<InventoryManager>.Instance.HaveModifiersChanged) {
                        CameraEffects.instance.EffectNutsBolts();
                    }
                break;

                case InventoryManager.MODIFIERS.ufo:
                     if (Singleton<InventoryManager>.Instance.HaveModifiersChanged)
                     {
                         CameraEffects.instance.EffectUFO();
                     }
                break;

                case InventoryManager.MODIFIERS.rainolives:
                     if (Singleton<InventoryManager>.Instance.HaveModifiersChanged)
                     {
                         CameraEffects.instance.EffectOlivesPeperonni();
                     }
                break;

                case InventoryManager.MODIFIERS.raintennis:
                     if (Singleton<InventoryManager>.Instance.HaveModifiersChanged)
                     {
                         CameraEffects.instance.EffectTennis();
                     }
                break;

                case InventoryManager.MODIFIERS.snow:
                     if (Singleton<InventoryManager>.Instance.HaveModifiersChanged) {
                         CameraEffects.instance.EffectSnow();
                     }
                break;

                case InventoryManager.MODIFIERS.rainbones:
                     if (Singleton<InventoryManager>.Instance.HaveModifiersChanged) {
                         CameraEffects.instance.EffectBones();
                     }
                break;

                case InventoryManager.MODIFIERS.confetti:
                     if (Singleton<InventoryManager>.Instance.HaveModifiersChanged) {
                         CameraEffects.instance.EffectConfetti();
                     }
                break;

                case InventoryManager.MODIFIERS.rain:
                     if (Singleton<InventoryManager>.Instance.HaveModifiersChanged) {
                         CameraEffects.instance.EffectJustRain();
                     }
                break;

                case InventoryManager.MODIFIERS.fire:
                     if (Singleton<InventoryManager>.Instance.HaveModifiersChanged) {
                         CameraEffects.instance.EffectFire();
                     }
                break;

                case InventoryManager.MODIFIERS.tomato:
                    // The splat cases share one object and differ only in the material name; when
                    // several are active, the last one in the list sets the material.
                    splatObject.SetActive(true);
                     splatObject.GetComponent<SplatObjectMaterialHolder>().SetNewMaterial("tomato");
                break;

                case InventoryManager.MODIFIERS.zombie:
                     splatObject.SetActive(true);
                     splatObject.GetComponent<SplatObjectMaterialHolder>().SetNewMaterial("zombie");
                break;

                case InventoryManager.MODIFIERS.poo:
                     splatObject.SetActive(true);
                     splatObject.GetComponent<SplatObjectMaterialHolder>().SetNewMaterial("poo");
                break;

                case InventoryManager.MODIFIERS.egg:
                     splatObject.SetActive(true);
                     splatObject.GetComponent<SplatObjectMaterialHolder>().SetNewMaterial("egg");
                break;

                case InventoryManager.MODIFIERS.watermelon:
                     splatObject.SetActive(true);
                     splatObject.GetComponent<SplatObjectMaterialHolder>().SetNewMaterial("watermelon");
                break;

                case InventoryManager.MODIFIERS.worldcup:
                     tempWorldCup = true;
                     // The object name records which logo is loaded, so the texture is loaded from
                     // Resources only when it actually changes.
                     if (gameTitleSprite.gameObject.name != "gameTitleChampion") {
                        gameTitleSprite.mainTexture = Resources.Load("gameTitleChampion") as Texture2D;
                        gameTitleSprite.gameObject.name = "gameTitleChampion";
                     }
                    break;

                case InventoryManager.MODIFIERS.bomb:
                    playExplosionEffect = true;
                break;

                case InventoryManager.MODIFIERS.formula:
                    isWindFormularised = true;
                break;

                case InventoryManager.MODIFIERS.giant:
                    PLAYER_FOV = Constants.GIANT_FOV;
                    PLAYER_HEIGHT = Constants.GIANT_HEIGHT;
                    PLAYER_DISTANCE = Constants.GIANT_DISTANCE;
                break;

                case InventoryManager.MODIFIERS.tiny:
                    PLAYER_FOV = Constants.FLEA_FOV;
                    PLAYER_HEIGHT = Constants.FLEA_HEIGHT;
                    PLAYER_DISTANCE = Constants.FLEA_DISTANCE;
                break;

                case InventoryManager.MODIFIERS.cows:
                     _stadium.EnableAllCows(true);
                break;

                case InventoryManager.MODIFIERS.fountains:
                    _stadium.EnableAllFountains(true);
                    turnOnFountainsAtEndOfLoop = true;
                break;

                case InventoryManager.MODIFIERS.magician:
                    _football.SetMagicianEffect(true);
                    turnOnMagician = true;
                break;

                case InventoryManager.MODIFIERS.mouse:
                    // Picked up by SpawnCR on its next tick.
                    isMouseShowing = true;
                break;
            }
        }
        // Checked after the loop, so fountains and magician go off when no modifier turned them
        // on, also when there are no modifiers at all.
        if (turnOnFountainsAtEndOfLoop == false) {
            _stadium.EnableAllFountains(false);
        }

        if (turnOnMagician == false) {
            _football.SetMagicianEffect(false);
        }

        // Restores the normal logo only when it is not already showing and worldcup is not active.
        if (!tempWorldCup) {
            if (gameTitleSprite.gameObject.name != "normalLogo") {
                gameTitleSprite.gameObject.name = "normalLogo";
                gameTitleSprite.mainTexture = Resources.Load("CC2016_logoLRG") as Texture2D;                
            }
        }
	}

    /// <summary>
    /// Stops the running star-bar and spawn loops and starts one of each again.
    /// </summary>
    public void SpawnFootballFromUI() {
		// Stopping the stored loops first keeps only one star-bar loop and one spawn loop running.
		if (starBarLoop != null) StopCoroutine(starBarLoop);
		if (spawnLoop != null) StopCoroutine(spawnLoop);

		starBarLoop = StartCoroutine(StarBarCR);
		spawnLoop = StartCoroutine(SpawnCR);

		// Passing false keeps the ball where it was, and the camera still animates into place.
		SpawnFootball(false, true);
		
		Singleton<AudioManager>.Instance.Play("ambience", AudioType.Music, 0.5f, 1f);
		Singleton<AudioManager>.Instance.Play("whistleShort", AudioType.SFX_Single, 1f, 1f);
	}

    //** studio passes the data through on asset load. the data contains the image for the ball and texture for card selection  
    public void SetBall(CardLogic.CardStats ballCard) {
		// The card graphic is applied to both of the ball's renderers and to the menu ball.
		Football.spriteRender.sprite = ballCard._graphic;
		Football.crossbarSpriteRender.sprite = ballCard._graphic;

		mainMenuManager.SetMainBallSprite(ballCard._graphic);

	}

	public void SetPlayer(CardLogic.CardStats selectedPlayerInnit) {
		_player.selectedCard = selectedPlayerInnit;
		// The card is stored before its graphic is read, so the menu and scoreboard show the new
		// player.
		mainMenuManager.SetMainPlayerSprite(_player.selectedCard._graphic.texture);
        _stadium.scoreboardImage.sprite = _player.selectedCard._graphic;
    }

    /// <summary>
    /// Needs SetPlayer to have run first, because the new stadium's scoreboard takes
    /// _player.selectedCard's graphic; the new stadium is instantiated before the old one is
    /// deactivated.
    /// </summary>
    public void SetStadium(CardLogic.CardStats selectedStadiumInnit) {
        //** old scene stadium is stored until it is deactivated
        GameObject tempOldSceneCurrentStadium = currentStadium;
        //** instantiate the new scene that was passed through
        currentStadium = GameObject.Instantiate(Resources.Load(selectedStadiumInnit._gameplay)) as GameObject;
        //** get our stadium script off our gameplay scene
        _stadium = currentStadium.GetComponent<Stadium>();
        //** assign our crowd to a variable to be tweened
        crowdToTween = _stadium.crowd;

        // crossbar
		_crossbar = _stadium.crossBar;

		// SCOREBOARD PLAYER IMAGE
		_stadium.scoreboardImage.sprite = _player.selectedCard._graphic;

        //** then deactivate the old scene
		tempOldSceneCurrentStadium.SetActive(false);
    }



    /// <summary>
    /// Counts the star-bar tutorial's visible time and hides it after 15 seconds.
    /// </summary>
    void Update() {
        if (showStarBarTut && starBarTut.activeSelf) {
            starBarCounter += Time.deltaTime;
            // With the flag cleared, NewGame will not show the star-bar tutorial again until
            // CompleteTutorial raises the flag.
            if (starBarCounter > 15f) {
                showStarBarTut = false;
                starBarTut.SetActive(false);
            }
        }
    }

    public void SpawnNoAppStoreMessage(Action action) {
        // The Action is bound to the notification's single button.
        messageBoxController.SpawnNotification(MessageBoxController.Style.OneButtonCentre, LocManager.GetString("Message_ShopOffline"),action, null, string.Empty, string.Empty);
    }

    /// <summary>
    /// Adds one XP per hit; on reaching NextLevel the threshold is looked up for the current level
    /// before the level is increased.
    /// </summary>
    public void AddXP()
    {
        Experience++;

        if (Experience >= NextLevel)
        {
            LastLevel = 0;
            // Trace: with PlayerLevel 3, NextLevel becomes LevelXPList[3], which is 8; LevelUp
            // receives 3 and PlayerLevel then becomes 4.
            NextLevel = LevelLookup(PlayerLevel);
            Singleton<ScoreManager>.Instance.LevelUp(PlayerLevel++);
            // Experience restarts from zero for each level, so extra XP does not carry over.
            Experience = 0;
        }
    }


    /// <summary>
    /// Returns LevelXPList[level] for levels 0 to 21; any other value, negative included, falls
    /// through to the last entry, 500.
    /// </summary>
    public int LevelLookup(int level)
    {
        for (int i = 0; i < LevelXPList.Length; i++)
        {
            if (i == level)
            {
                return LevelXPList[i];
            }

        }

        return LevelXPList[LevelXPList.Length-1];
    }


    public void SpawnIAPWentWrong(Action action = null) {
            messageBoxController.SpawnNotification(MessageBoxController.Style.OneButtonCentre, LocManager.GetString("Message_ShopOffline"), action, null, string.Empty, string.Empty);
    }

    public void SpawnComingSoonMessage(Action action = null) {
        // Opens the social overlay; the action argument is not used.
        SocialOverlay.OpenOverlay();
    }

    private void HandleInitialized(bool success)
    {
        Debug.Log("Unity Social Initialized, success: " + success);
    }

    private void HandleGameShouldPause()
    {
        Debug.Log("Game will pause");
    }

    private void HandleGameShouldResume()
    {
        Debug.Log("Game will resume");
    }

    /// <summary>
    /// Grants stars for the two known reward keys, showing a message each time; other keys are only
    /// logged.
    /// </summary>
    void HandleRewardClaimed(Dictionary<string, object> metadata)
    {
        foreach (KeyValuePair<string, object> e in metadata)
        {
            Debug.Log("Reward: " + e.Key + " - " + e.Value + "!");
            if (e.Key == "ChallengeStarReward")
            {
                // Convert.ToInt32 turns the boxed metadata value into the star count for both the
                // message and the grant.
                messageBoxController.SpawnNotification(MessageBoxController.Style.OneButtonCentre, "Congratulations! Here's " + Convert.ToInt32(e.Value) + " Stars.", null, null, string.Empty, string.Empty);
                Singleton<ScoreManager>.Instance.AddStarsFromShop(Convert.ToInt32(e.Value));
            }

            if (e.Key == "signupreward")
            {
                messageBoxController.SpawnNotification(MessageBoxController.Style.OneButtonCentre, "Congratulations! Here's " + Convert.ToInt32(e.Value) + " Stars.", null, null, string.Empty, string.Empty);
                Singleton<ScoreManager>.Instance.AddStarsFromShop(Convert.ToInt32(e.Value));
            }
        }
    }

    /// <summary>
    /// Starts a game only when the challenge metadata includes a ChallengeType key; otherwise it
    /// only logs.
    /// </summary>
    void HandleChallengeStarted(ChallengeStatus status)
    {
        String challengeType = String.Empty;

        Debug.Log("Challenge starts");
        foreach (KeyValuePair<string, object> e in status.metadata)
        {
            Debug.Log("Challenge metadata: " + e.Key + ", " + e.Value);
            if (e.Key == "ChallengeType")
            {
                challengeType = Convert.ToString(e.Value);
            }

        }

        if (challengeType != string.Empty)
        {
            
            // The true argument is passed through to MainMenuManager.PlayGame.
            mainMenuManager.PlayGame(true);
        }
        else
        {
            Debug.Log("Something went wrong, we didn't get all the data we needed!");
        }
    }

	/// <summary>
	/// Takes the raw star amount as the format argument, whereas the start-up message formats it
	/// with N0 thousands separators.
	/// </summary>
	public void SpawnIAPSpecialConfirmedMessage(int starAmount) {
		messageBoxController.SpawnNotification(MessageBoxController.Style.OneButtonCentre, LocManager.GetFormattedString("Message_DailyStarsPurchase", starAmount),null, null, string.Empty, string.Empty);
	}
	
	public void SpawnIAPDailyStartUpMessage(int starAmount) {
		messageBoxController.SpawnNotification(MessageBoxController.Style.OneButtonCentre, LocManager.GetFormattedString("Message_DailyStars", starAmount.ToString("N0")),null, null, string.Empty, string.Empty);
	}

    public void SpawnNoAdvertMessage(Action action)
    {
        messageBoxController.SpawnNotification(MessageBoxController.Style.OneButtonCentre, LocManager.GetString("Message_NoAds"), action, null, string.Empty, string.Empty);
    }

	/// <summary>
	/// Maybe starts a one-time slow-motion freeze for the current ball and reports whether it did.
	/// </summary>
	public bool FreezeInSession()
	{
		float maximumProbability = 80;

		// The fewer eligible positions left, the higher the chance: with 10 positions and 4
		// eligible, (10-4)*(80/10) = 48, plus MIN_CHANCE_TO_FREEZE.
		float probability = ((Football._positions.Count - Football._eligiblePositions.Count) * (maximumProbability / Football._positions.Count) + Constants.MIN_CHANCE_TO_FREEZE);

		// Range(1, 101) gives an integer from 1 to 100, so the comparison is a percentage roll;
		// MIN_FREEZE_SHOTS saved shots must be taken first.
		if (ShotsTaken >= Constants.MIN_FREEZE_SHOTS && UnityEngine.Random.Range(1, 101) <= probability && !_frozenInSession)
		{
			StartCoroutine(FreezeCR());
			return true;
		}

		return false;
	}


    /// <summary>
    /// An iterator property: each read builds a fresh enumerator, so every
    /// StartCoroutine(StarBarCR) runs an independent loop.
    /// </summary>
    IEnumerator StarBarCR {
        get {
            // Ends on the next tick after Quit sets State to Menus.
            while (State != GameState.Menus) {
                // While State is Hit the meter neither drains nor changes fire mode; only the bar
                // drawing below still runs.
                if (State != GameState.Hit) {
                    // Handle _x2 logic
                    if(Singleton<ScoreManager>.Instance.OnFire) {
                        // Fire mode, once on, lasts until the meter drains to exactly zero.
                        if (_starPower == 0) {
                            Singleton<ScoreManager>.Instance.OnFire = false;
                            firebar.Stop();
                        }
                    } else if (_starPower >= 100) {
                        // A full meter switches on the x2 mode and its effects, turning on the
                        // fire bar object if needed.
                        Singleton<ScoreManager>.Instance.OnFire = true;
                        _x2PS.Play();
                        _topStarObj.SetActive(true);

                        if (!firebar.isPlaying) {
                            if (!firebar.gameObject.activeSelf) {
                                firebar.gameObject.SetActive(true);
                            }
                            firebar.Play();
                        }
                    } else if (_topStarObj.activeSelf){
                        // When fire mode is off and the meter is below 100, stale top-star effects
                        // are switched off.
                        firebar.Stop();
                        _topStarObj.SetActive(false);
                        _x2PS.Stop();
                    }

                    // Drains one point per tick and never below zero.
                    if (_starPower > 0) {
                        _starPower--;
                    }
                }

                // The 80 units are left unfilled from the background width; with a width of 580
                // and 50 power the fill is 500 * 0.5 = 250.
                _starBarFill.width = Mathf.RoundToInt((_starBarBackground.width - 80) *  Mathf.Min(_starPower / 100f, 1f));
                _starBarFill.height = _starBarBackground.height;
                _bottomStarFill.value = (_starPower / 100f);

                // STARBAR_INTERVAL is in scaled time, so hare and slowmo speed up or slow down the
                // drain.
                yield return new WaitForSeconds(Constants.STARBAR_INTERVAL);
            }
        }
    }

    /// <summary>
    /// Slows time to 0.2 and shows the crossbar view until the ball stops, then holds for
    /// FREEZE_TIME before restoring normal speed.
    /// </summary>
    IEnumerator FreezeCR()
    {
        _frozenInSession = true;

        // Lag out time
        Time.timeScale = 0.2f;
		// The crossbar view opens here and stays open until the hold below ends.
		uiController.TransitionCrossbar(true);

		// WaitForSeconds counts scaled time, so while the scale stays 0.2 the FREEZE_TIME*0.2 wait
		// that follows lasts FREEZE_TIME real seconds.
		yield return new WaitWhile(() => Football.Active && !Football.Finished);

		// WAIT for time to freeze
		yield return new WaitForSeconds(Constants.FREEZE_TIME*Time.timeScale);

		// TIMEOUT
		uiController.TransitionCrossbar(false);
		// Sets the scale to 1, not back to the hare or slowmo value LoadModifiers chose.
		Time.timeScale = 1f;
    }

    /// <summary>
    /// Helper Methods
    /// </summary>
    IEnumerator EndCR() {
        // Wait for ball to finish moving OR for ball to go off screen
        yield return new WaitUntil(() => Football.Finished || !Football.Active);

        // Wait
        yield return new WaitForSeconds(1f);

        // Spawn a new one to roll around freely as background
        if (TutorialStage < TutorialEnum.MenuSystem1)
		{
            // Tutorial shots always respawn, but only a hit moves the ball; a miss retries the
            // same position.
            SpawnFootball(State == GameState.Hit);
        }
        else if (TutorialStage == TutorialEnum.MenuSystem1)
        {
            // At MenuSystem1 the tutorial round ends quietly and the menus return.
            Singleton<AudioManager>.Instance.Play("main_menu_soundtrack", AudioType.Music, 0.5f, 1f);
            Quit(false);
        }
        else
        {
            // Outside the tutorial a hit moves on to a new position, and a miss ends the game.
            if (State == GameState.Hit)
            {
                SpawnFootball(State == GameState.Hit);
            }
            else
            {
                EndGame();
                starBarTut.SetActive(false);
            }
        }
    }

    /// <summary>
    /// An iterator property like StarBarCR; each tick rolls spawns for inactive actors until State
    /// is Menus.
    /// </summary>
    IEnumerator SpawnCR {
        get {
            while (State != GameState.Menus)
            {
                // Range(0f, 1f) against the chance: 0.03 gives roughly a 3% chance per AI_INTERVAL
                // tick while the chicken is absent.
                if (!Chicken.Active && UnityEngine.Random.Range(0f, 1f) <= CHANCE_TO_CHICKEN)
                {
                    Chicken.Spawn();
                    chickensSeen++;
                }

                // Increment Streaker
                if (!Streaker.Active && UnityEngine.Random.Range(0f, 1f) <= CHANCE_TO_STREAK)
                {
                    Streaker.Spawn();
                    streakersSeen++;
                }

                // The mouse needs no roll: it returns on every tick it is absent while the
                // modifier is on.
                if (!Mouse.Active && isMouseShowing) {
                    Mouse.Spawn();
                }

                yield return new WaitForSeconds(Constants.AI_INTERVAL);
            }
        }
    }

    /// <summary>
    /// Puts the time scale back to 1, whatever value the modifiers had set.
    /// </summary>
    public void HideReplay() {
        // Restore time
        Time.timeScale = 1f;
    }

    /// <summary>
    /// Handles a scoring contact with the crossbar, chicken or streaker, updating achievements,
    /// stars, XP and score, then restarting EndCR.
    /// </summary>
    public void Hit(TargetEnum target = TargetEnum.Crossbar)
    {
        // Every target type triggers the crowd tween.
        crowdToTween.PlayTween();

		switch (target)
		{
			case TargetEnum.Crossbar:
                Singleton<InventoryManager>.Instance.GetSettings().AchievementCrossbarHitCounter++;

                // Greater than 99 means the unlock is requested on the 100th lifetime crossbar hit
                // and on every later one.
                if (Singleton<InventoryManager>.Instance.GetSettings().AchievementCrossbarHitCounter > 99) {
                    UM_GameServiceManager.Instance.UnlockAchievement("HitCrossbar100");
                }

                Singleton<InventoryManager>.Instance.GetSettings().AchievementCrossbarHitInARow++;

                // The in-a-row counter is reset by NewGame, so this fires from the 15th crossbar
                // hit in one round onward.
                if (Singleton<InventoryManager>.Instance.GetSettings().AchievementCrossbarHitInARow > 14) {
                    UM_GameServiceManager.Instance.UnlockAchievement("15Shots");
                }

                crossbarHits++;
				State = GameState.Hit;
				// Can exceed 100 here; the clamp after the switch brings it back, so 85 + 30
				// becomes 100.
				_starPower += 30;

                AddXP();

				// The last argument is 1 for the crossbar and chicken and 9 for the streaker; the
				// distance is measured from the ball to the crossbar.
				Singleton<ScoreManager>.Instance.AddScore(_difficulty, _powerRatio, _adjustmentRatio, (Crossbar.transform.position - Football.Position).magnitude, 1);
				
				Singleton<AudioManager>.Instance.Play("hit_Crossbar", AudioType.SFX_Single, 1f, 1f);
				
                // EndCR was started by name in Fire; stopping and starting it by name restarts its
                // wait from this hit.
                StopCoroutine("EndCR");
                StartCoroutine("EndCR");



				perfectPowerCount += 1;

				if (Singleton<AudioManager>.Instance.VibrateOn) {
					Handheld.Vibrate();
				}
				
				// Each branch below plays one cheer for the value 1, 2 or 3.
				int randomNumber = NGUITools.RandomRange(1, 3);

				if (randomNumber == 1) {
					Singleton<AudioManager>.Instance.Play("Yay1", AudioType.SFX_Single, 1f, 1f);
				} else if (randomNumber == 2) {
					Singleton<AudioManager>.Instance.Play("Yay2", AudioType.SFX_Single, 1f, 1f);
				} else if (randomNumber == 3) {
					Singleton<AudioManager>.Instance.Play("Wahoo", AudioType.SFX_Single, 1f, 1f);
				}

				break;
			case TargetEnum.Chicken:
                Singleton<InventoryManager>.Instance.GetSettings().AchievementHitChicken++;

                // The counter was just incremented, so this check holds on every chicken hit.
                if (Singleton<InventoryManager>.Instance.GetSettings().AchievementHitChicken >= 1)
                {
                    UM_GameServiceManager.Instance.UnlockAchievement("HitTheChicken");
                }

				chickensHit++;
				State = GameState.Hit;
				_starPower += 30;

                AddXP();

				Singleton<ScoreManager>.Instance.AddScore(_difficulty, _powerRatio, _adjustmentRatio, (Crossbar.transform.position - Football.Position).magnitude, 1);
				Singleton<AudioManager>.Instance.Play("hit_Chicken", AudioType.SFX_Single, 1f, 1f);
				Chicken.Hit();
                StopCoroutine("EndCR");
                StartCoroutine("EndCR");
                perfectPowerCount += 1;

				if (Singleton<AudioManager>.Instance.VibrateOn) {
					Handheld.Vibrate();
				}

				break;
			case TargetEnum.Streaker:

				streakersHit++;
				State = GameState.Hit;
				_starPower += 30;

                AddXP();

				Singleton<ScoreManager>.Instance.AddScore(_difficulty, _powerRatio, _adjustmentRatio, (Crossbar.transform.position - Football.Position).magnitude, 9);
				Singleton<AudioManager>.Instance.Play("hit_Streaker", AudioType.SFX_Single, 1f, 1f);
				Streaker.Hit();
                StopCoroutine("EndCR");
                StartCoroutine("EndCR");
                perfectPowerCount += 1;

				if (Singleton<AudioManager>.Instance.VibrateOn) {
					Handheld.Vibrate();
				}
				break;
		}

		// More than two hits in this round hides the perfect-power label.
		if (perfectPowerCount > 2) {
			perfectPowerLabel.SetActive(false);
		}
		
		if (_starPower > 100) {
			_starPower = 100;
		}


		// Tutorial stages between the first and MenuSystem1 advance by one per successful hit.
		// Reaching MenuSystem1 restarts EndCR by name, so one EndCR returns to the menus.
		if (State == GameState.Hit && TutorialStage < TutorialEnum.MenuSystem1 && 0 < TutorialStage) {
			TutorialStage = TutorialStage + 1;
			Analytics.CustomEvent("Tutorial", new Dictionary<string, object>
				
				{
					{ "TutorialStageStarted", (int)TutorialStage },
				});
			
			
			if (TutorialStage == TutorialEnum.MenuSystem1) {
				StopCoroutine("EndCR");
				StartCoroutine("EndCR");
			}
		}

		// Saves the XP, level and tutorial changes made by this hit.
		_settings.Save();
    }

	/// <summary>
	/// Fires the ball with the given power and aim ratios, chooses the camera mode and starts EndCR
	/// to await the outcome.
	/// </summary>
	public void Fire(float powerRatio, float adjustmentRatio) {
		//set to firing state
        shotsTaken++;
        // Leaving Spawning or Hit for Firing is what lets a later miss reach EndGame in EndCR.
        State = GameState.Firing;
		// The kick vector comes straight from the arguments, before they are stored for scoring.
		Vector3 kDir = Singleton<GameManager>.Instance.Football.GetKickVector(powerRatio, adjustmentRatio);
		// Close shots keep the fixed view; others switch to the chase camera.
		_actionCam = Football.DistanceToGoal < Constants.MIN_CHASE_DISTANCE;
		// Action camera replaces main game cam
		if (!_actionCam) {
			_cameraController.Chase();
		}
		_powerRatio = powerRatio;
		_adjustmentRatio = adjustmentRatio;
		Football.Fire(kDir);

		// The saved ShotsTaken gates FreezeInSession through MIN_FREEZE_SHOTS, and LifetimeShots
		// keeps counting across rounds.
		ShotsTaken++;
		LifetimeShots++;

        Singleton<AudioManager>.Instance.Play("footballHit", AudioType.SFX_Single, 1f, 1f);
		
		// Started by name so that Hit and SpawnFootball can stop it with StopCoroutine("EndCR").
		StartCoroutine("EndCR");
	}

    /// <summary>
    /// Saves progress and lets the ad manager decide between a continue and a game over.
    /// </summary>
    public void EndGame() {
			_settings.Save();
			Singleton<AudioManager>.Instance.Play("missSound", AudioType.SFX_Single, 1f, 1f);


			// The callback runs when the ad prompt resolves, so the ball stays still until then.
			Singleton<AdManager>.Instance.Prompt(result =>
				{
					switch (result)
					{
						case ShowResult.Finished:
							// A finished ad continues the round from the same position.
							SpawnFootball(false, true);
							break;
						case ShowResult.Skipped:
						case ShowResult.Failed:
							// Skipped or failed ads end the round with sound and the game-over
							// screen.
							Quit();
							break;
					}
				}
                );
    
    }

    /// <summary>
    /// Prepares the next shot: picks the wind, resets the ball, clears the freeze flag and moves
    /// the camera.
    /// </summary>
    public void SpawnFootball(bool increment, bool transition = true) {
		// Does nothing at MenuSystem1, so EndCR's quit path is not interrupted.
		if(TutorialStage == TutorialEnum.MenuSystem1)
		{
			return;
		}

		State = GameState.Spawning;
		// Stops any pending EndCR so an older shot cannot end this one.
		StopCoroutine("EndCR");
		
        // Only a true argument moves the ball to a new random position; otherwise it stays put.
        if (increment) {
            Football.Position = Football.GetRandomPosition();
        }

		// Wind only applies from the WindHit1 tutorial stage onward; earlier stages shoot with
		// zero wind.
		if(TutorialStage >= TutorialEnum.WindHit1) {
			float newMultiplier = 2.1f;
			// Centres the random wind around zero and scales it by 2.1. With defaults 0..10, Range
			// gives 0..10 minus 5, times 2.1, which is -10.5..10.5. With windy (3..16) it is
			// (3..16 - 9.5) * 2.1, which is -13.65..13.65.
			float randomMultiplesWind = (UnityEngine.Random.Range(GameManager.MIN_WIND, GameManager.MAX_WIND) - (GameManager.MAX_WIND+GameManager.MIN_WIND) /2) * newMultiplier;
			
            Wind = new Vector3 (randomMultiplesWind, 0f, 0f);
		}
		else
		{
            Wind = Vector3.zero;
		}

        // Both visuals get the same value, including zero during the early tutorial.
        windVisualController.Setup(Wind.x);
		tutorialWindVisualController.Setup(Wind.x);
	
        Football.Reset();

		// Allows FreezeInSession to trigger once again for this new ball.
		_frozenInSession = false;

		if (transition) {
			// Each animated transition adds this handler once, and it removes itself when the
			// camera raises the event.
			CameraController.transitionEvent += transitionEvent;
			_cameraController.Transition(PLAYER_FOV, CameraController.TransitionType.Animated);
		} else {		
			_cameraController.Transition(PLAYER_FOV, CameraController.TransitionType.Immediate);
		}
	}

	/// <summary>
	/// Moves any unfinished tutorial to Waiting and leaves a completed one alone.
	/// </summary>
	public void SetTutorialToWait()
	{
		if (TutorialStage != TutorialEnum.TutorialComplete)
		{
			TutorialStage = TutorialEnum.Waiting;
		}
	}

	/// <summary>
	/// Advances only from Waiting, so repeated calls or out-of-order calls do nothing.
	/// </summary>
	public void SetTutorialToCharSelect()
	{
		if(TutorialStage == TutorialEnum.Waiting)
		{
			TutorialStage = TutorialEnum.CardSelect;
		}
	}

	/// <summary>
	/// Marks the tutorial done once, arms the star-bar tutorial, unlocks the achievement, reports
	/// analytics and saves.
	/// </summary>
	public void CompleteTutorial()
	{
		if (TutorialStage != TutorialEnum.TutorialComplete)
		{
            showStarBarTut = true;

			TutorialStage = TutorialEnum.TutorialComplete;

            // The counter is set to 100 just before the check, so the achievement unlock runs
            // every time this branch runs.
            Singleton<InventoryManager>.Instance.GetSettings().AchievementCounterTutorial = 100;

			if (Singleton<InventoryManager>.Instance.GetSettings().AchievementCounterTutorial == 100) {
				UM_GameServiceManager.Instance.UnlockAchievement("CompleteTutorial");
			}

			Analytics.CustomEvent("Tutorial", new Dictionary<string, object>
				{
					{ "TutorialCompleted", "ByPlayingGame" },
				});

			_settings.Save();
		}
	}

	/// <summary>
	/// Ends an unfinished tutorial from the home button and starts a regular round.
	/// </summary>
	public void CompleteTutorialByExitingWithHomeButton()
	{
		if (TutorialStage != TutorialEnum.TutorialComplete)
		{

			Analytics.CustomEvent("Tutorial", new Dictionary<string, object>
				{
					{ "TutorialCompleted", "ByPressingHome" },
				});


			// Runs while the stage is still unfinished: NewGame may return early at Waiting or
			// MenuSystem1 and may set PerfectHit1, and the next line then overrides that stage.
			NewGame();

			TutorialStage = TutorialEnum.TutorialComplete;
			_settings.Save();
		}
	}

	/// <summary>
	/// Snaps the camera back to its reset pose using the current PLAYER_FOV.
	/// </summary>
	public void SetCameraToResetPosition()
	{
		_cameraController.Reset(GameManager.PLAYER_FOV);
	}

	/// <summary>
	/// With playSound true this is a round ending with game over or challenge reporting; with false
	/// it only returns to the main menu.
	/// </summary>
	public void Quit(bool playSound = true) {
        showStarBarTut = false;
        starBarTut.SetActive(false);
        firebar.Stop();
        // Destroy is deferred to the end of the frame, and the list is replaced so the next round
        // starts empty.
        foreach (GameObject gameObj in listOfObjectsToDelete) {
            Destroy(gameObj);
        }
        listOfObjectsToDelete = new List<GameObject>();

		// Sends the per-round counters that NewGame reset.
		Analytics.CustomEvent("RoundFinished", new Dictionary<string, object>
		                      {
		                      	{ "ShotsTaken", shotsTaken },
		                      	{ "CrossbarHits", crossbarHits },
		                      	{ "StreakersSeen", streakersSeen },
		                      	{ "StreakersHit", streakersHit },
		                      	{ "ChickensSeen", chickensSeen },
		                      	{ "ChickensHit", chickensHit },
		                      });
		
		_starBar.SetActive(false);
		_cameraController.Reset(90f); //Off screen
		// Both loops see Menus on their next tick and end.
		State = GameState.Menus;
		// Restores the perfect-power label for the next round.
		perfectPowerCount = 0;
		perfectPowerLabel.SetActive(true);

		if (playSound) {
			if (isThisAChallengeGame) {
				// Challenge rounds report the crossbar hits as the challenge score and then close
				// the play session NewGame opened.
				PlaySession.SendEvent(new Dictionary<string, float>{
					{"highscorechallenge", Singleton<ScoreManager>.Instance.CrossBarHits}
				});
				PlaySession.End();
			}

			Singleton<AudioManager>.Instance.Play("missSound", AudioType.SFX_Single, 1f, 1f);
			Singleton<AudioManager>.Instance.Play("whistleLong", AudioType.SFX_Single, 1f, 1f);
            Singleton<AudioManager>.Instance.Play("main_menu_soundtrack", AudioType.Music, 0.5f, 1f);

            if (!isThisAChallengeGame) {
				mainMenuManager.OpenGameOverScreen(Singleton<ScoreManager>.Instance.CrossBarHits, Singleton<ScoreManager>.Instance.MaxCrossBarHits);

                // The score is submitted only when signed in; the handler unsubscribes itself
                // after one result.
                if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
                    UM_GameServiceManager.ActionScoreSubmitted += HandleActionScoreSubmitted;

					Debug.Log("Hits: "+Singleton<ScoreManager>.Instance.CrossBarHits);

                    UM_GameServiceManager.Instance.SubmitScore("cc16leaderboard", Singleton<ScoreManager>.Instance.CrossBarHits);
                }
            }
            else {
                // The challenge flag is cleared here, so the next round is a normal one unless a
                // new challenge starts.
                isThisAChallengeGame = false;

                mainMenuManager._Common._OPTIONS.PressHome();
            }

			Football.SetTier(0);
		} else {		
			//If we Quit from menus
			mainMenuManager.EnableMainMenu();
			// Both paths put the ball back on tier 0.
			Football.SetTier(0);

		}

		// Clears the power bar, as AfterDataInitialisation does.
		inputController.DrawPowerBar(0f, 0f, Constants.MAX_POWER, 0f, 0f);
	}


	/// <summary>
	/// Unsubscribes before anything else, so each submission is handled once.
	/// </summary>
	private void HandleActionScoreSubmitted(UM_LeaderboardResult res) {
		UM_GameServiceManager.ActionScoreSubmitted -= HandleActionScoreSubmitted;

		if (res.IsSucceeded)
		{
			UM_Score score = res.Leaderboard.GetCurrentPlayerScore(UM_TimeSpan.ALL_TIME, UM_CollectionType.FRIENDS);
		}
	}

    public void MainMenuManagerCheck() {
        mainMenuManager.ShowNewMMIfOpen();
	}
	
	/// <summary>
	/// Removes itself from the static event after one call, balancing the subscription added in
	/// SpawnFootball.
	/// </summary>
	void transitionEvent() {
		CameraController.transitionEvent -= transitionEvent;
	}

	void OnGUI()
	{

	}



    /// <summary>
    /// Switches between the two stadium prefabs and finds the new crossbar.
    /// </summary>
    public void SwitchStadium() {
        Singleton<AudioManager>.Instance.Play("buttonPress", AudioType.SFX_Single, 1f, 1f);

        // DestroyImmediate removes the old stadium at once, so GameObject.Find below cannot return
        // the old crossbar, as a deferred Destroy could.
        DestroyImmediate(currentStadium);

        // The flag is flipped after loading, so alternate calls load "Rio" and "Stadium".
        if (weInRio) {
            currentStadium = GameObject.Instantiate(Resources.Load("Stadium")) as GameObject;
        }
        else {
            currentStadium = GameObject.Instantiate(Resources.Load("Rio")) as GameObject;
        }
        weInRio = !weInRio;
        // Finds the first active object named Crossbar in the scene.
        _crossbar = GameObject.Find("Crossbar");
    }


	/// <summary>
	/// Shares the current crossbar hit count with a bundled image.
	/// </summary>
	public void ShareFromGameOver() {
		Analytics.CustomEvent("SocialMedia", new Dictionary<string, object>
			{
				{ "PressedFromGameOver", true },
			});

		UM_ShareUtility.ShareMedia("New High Score!", "Boom! I just scored " + Singleton<ScoreManager>.Instance.CrossBarHits + " in #CrossbarChallenge! Can you beat that?\n\n iOS: https://store.example/ios \n\nAndroid: https://store.example/android", Resources.Load<Texture2D>("social_share"));
	}

    void OnApplicationPause(bool inIsPause) {
        mIsAppLeft = true; // Track if we have navigated away from this app

        // On resume the Facebook SDK is activated again, initialising it first if needed, and the
        // ad and bonus check runs again.
        if (!inIsPause) 
		{
			if (FB.IsInitialized) 
			{
				FB.ActivateApp();
			}
			else
			{
				FB.Init( () =>
					{

						FB.ActivateApp();

					} );
				
			}

            InitializeAds();
        }
    }


	/// <summary>
	/// Hides the base OnApplicationQuit with new and calls it first, then saves the tutorial stage.
	/// </summary>
	new void OnApplicationQuit() {
		base.OnApplicationQuit();
		// A player at Waiting or CardSelect already played the tutorial, so it is saved as
		// complete.
		if (TutorialStage == TutorialEnum.Waiting || TutorialStage == TutorialEnum.CardSelect) {
			TutorialStage = TutorialEnum.TutorialComplete;
			_settings.Save();
		} else if (TutorialStage != TutorialEnum.TutorialComplete) { 
			// Any other unfinished stage is saved as TutorialReady rather than the stage reached.
			TutorialStage = TutorialEnum.TutorialReady;
			_settings.Save();
		}
	}

    public void OpenFacebookFromUI() {
        StartCoroutine(OpenFacebook());
    }

    public void OpenTwitterFromUI() {
        StartCoroutine(OpenTwitter());
    }

    /// <summary>
    /// Tries the app link first, then opens the web page if the game did not lose focus within a
    /// second.
    /// </summary>
    IEnumerator OpenFacebook() {
        Analytics.CustomEvent("SocialMedia", new Dictionary<string, object>
			{
				{ "PressedFromOptions", "Facebook" },
			});

        // Cleared before the link opens so that only a pause caused by this attempt counts.
        mIsAppLeft = false;
        Application.OpenURL("fb://profile/YOUR_FACEBOOK_PAGE_ID");

        // One second of scaled time is given for the other app to take focus.
        yield return new WaitForSeconds(1f);

        // A pause in that window means the app opened, so no web fallback is needed.
        if (mIsAppLeft) {
            mIsAppLeft = false;
        }
        else {
            Application.OpenURL("http://www.facebook.com/examplestudio");
        }
    }

    /// <summary>
    /// Follows the same app-first, web-fallback flow as OpenFacebook.
    /// </summary>
    IEnumerator OpenTwitter() {
        Analytics.CustomEvent("SocialMedia", new Dictionary<string, object>
			{
				{ "PressedFromOptions", "Twitter" },
			});

        mIsAppLeft = false;
        Application.OpenURL("twitter:///user?screen_name=examplestudio");

        yield return new WaitForSeconds(1f);

        if (mIsAppLeft) {
            mIsAppLeft = false;
        }
        else {
            Application.OpenURL("http://www.twitter.com/examplestudio");
        }

    }

	/// <summary>
	/// Opens the first rating prompt; the two handlers below follow its two answers.
	/// </summary>
	public void ShowRateMePopup()
	{
		makeYouFeelPopup.SetActive(true);
	}

	public void CloseRateMePopup() 
	{
		makeYouFeelPopup.SetActive(false);
	}

	public void ShowRateOnStorePopup()
	{
		CloseRateMePopup();
		// The confirm button leads to RateAppOnStores.
		messageBoxController.SpawnNotification(MessageBoxController.Style.TwoButtonNoLabel, "Would you be so kind as to leave us a review?", RateAppOnStores, null, string.Empty, string.Empty);
		Analytics.CustomEvent("RateUs", new Dictionary<string, object>
			{
				{ "ClickedSmile", true },
			});
	}

	public void ShowFeedbackPopup()
	{
		CloseRateMePopup();
		
		Analytics.CustomEvent("RateUs", new Dictionary<string, object>
			{
				{ "ClickedSadFace", true },
			});
		// The confirm button leads to SupportEmail.
		messageBoxController.SpawnNotification(MessageBoxController.Style.TwoButtonNoLabel, "Would you be so kind as to provide us with feedback?", SupportEmail, null, string.Empty, string.Empty);
	}

	/// <summary>
	/// Opens a mail draft with a fixed subject and the PotentialEmail body.
	/// </summary>
	public void SupportEmail() {

		Analytics.CustomEvent("RateUs", new Dictionary<string, object>
			{
				{ "ClickedSendFeedback", true },
			});
		UM_ShareUtility.SendMail("CC17 Feedback", GameManager.PotentialEmail, "feedback@studio.example", null);
	}

	public void RateAppOnStores()
	{
		// Records the review with the inventory before opening the store page.
		Singleton<InventoryManager>.Instance.HasReviewedTheApp();
		Analytics.CustomEvent("RateUs", new Dictionary<string, object>
			{
				{ "ClickedReviewOnStore", true },
			});
		Application.OpenURL("market://details?id=com.examplestudio.crossbarchallenege");
	}
		
	/// <summary>
	/// Shows achievements only while signed in; otherwise a message offers to sign in.
	/// </summary>
	public void ViewAchievements() {
		if (UM_GameServiceManager.Instance.ConnectionSate == UM_ConnectionState.CONNECTED) {
			Analytics.CustomEvent("RewardsPageEvent.ShowRewardsPage", new Dictionary<string, object>
				{
					{ "ShowRewardsPage", "PressedFromMain" },
				});

			UM_GameServiceManager.Instance.ShowAchievementsUI();
		} else {
			string message = "You need to be signed into Play Games Services to access Achievements";
			// Connect is passed as the button action, so pressing it starts sign-in.
			messageBoxController.SpawnNotification(MessageBoxController.Style.OneButtonCentre, message, UM_GameServiceManager.Instance.Connect, null, string.Empty, string.Empty);
		}
	}
}
