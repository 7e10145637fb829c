/*
 * Runs the end-of-round screen. EnableThisScreen turns it on, fills in the scores, shows the
 * selected ball and player cards with localized names and textures from InventoryManager, and
 * refreshes the daily sale card. DismissThisScreen hides it and resets the camera if the camera
 * was looking at the score screen. While the object is active, Update checks for Escape, which
 * returns to the main menu and then dismisses this screen.
 */
using UnityEngine;

public class GameOverScreen : MonoBehaviour
{

    /* Next round options */
    [SerializeField] private UILabel scoreThisRoundLabel; //*NGUI*
    [SerializeField] private UILabel bestScoreEverLabel; //*NGUI*
    [SerializeField] private MainMenuManager mainMenu;

    /* Selected card display */
    [SerializeField] private UILabel playerNameLabel; //*NGUI*
    [SerializeField] private UILabel ballNameLabel; //*NGUI*
    [SerializeField] private UITexture playerTexture; //*NGUI*
    [SerializeField] private UITexture ballTexture; //*NGUI*
    [SerializeField] private CardPopulator dailyCard;
    
	/* Lifecycle methods */
    private void Start()
    {
    }


    /* Dismisses super quick */
    public void DismissThisScreen()
    {
        this.gameObject.SetActive(false);
        // The camera is reset only when its focus equals the score screen's position. If the
        // camera is looking elsewhere, dismissing leaves it where it is.
        if (Singleton<GameManager>.Instance.GetCameraController().GetCameraFocus() == Singleton<GameManager>.Instance.ScoreScreen.transform.position)
        {
            mainMenu._Common._GAME.SetCameraToResetPosition();
        }
    }

    /// <summary>
    /// Both scores are shown as plain integers. Card names and textures come from
    /// InventoryManager's current ball and player cards, so those must be set before this is
    /// called.
    /// </summary>
    public void EnableThisScreen(int thisScore, int bestScore)
    {
        // Activate!
        this.gameObject.SetActive(true);

        // Set the score display
        scoreThisRoundLabel.text = thisScore.ToString();
        bestScoreEverLabel.text = bestScore.ToString();

        ballNameLabel.text = Singleton<GameManager>.Instance.LocManager.GetString(Singleton<InventoryManager>.Instance.BallCard._name);
        playerNameLabel.text = Singleton<GameManager>.Instance.LocManager.GetString(Singleton<InventoryManager>.Instance.PlayerCard._name);

        ballTexture.mainTexture = Singleton<InventoryManager>.Instance.BallCard._graphic.texture;
        playerTexture.mainTexture = Singleton<InventoryManager>.Instance.PlayerCard._graphic.texture;

        // The sale card is swapped in only when a sale is available and its guid differs from the
        // card already shown. Otherwise the previous card stays, but it is still repopulated and
        // resized below.
        if (Singleton<InventoryManager>.Instance.SaleCard._guid != dailyCard._thisCard._guid && Singleton<InventoryManager>.Instance.SaleCardAvailable)
        {
            dailyCard._thisCard = Singleton<InventoryManager>.Instance.SaleCard;
        }

        dailyCard.Repopulate();
        dailyCard.ResizeAndReposition();
    }

    public void PressBottomLeftButton()
    {
    }

	private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // The main menu is enabled before this screen turns itself off.
            Singleton<GameManager>.Instance.mainMenuManager.EnableMainMenu();
            DismissThisScreen();
        }
    }
}
