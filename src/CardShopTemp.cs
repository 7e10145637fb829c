/*
 * Runs a card-pick screen. Each PickACard counts one pick up to maxAcceptable, and
 * ShowHideUIBasedOnStage maps the pick count to the reroll and accept buttons. Pressing reroll
 * shows an advert when one is ready and raises the limit to two picks. Accepting dismisses the
 * screen, which resets every card and both counters, re-enables the main menu and deactivates this
 * object.
 */
using UnityEngine;

public class CardShopTemp : MonoBehaviour {
    [SerializeField]
    private GameObject rerollButton;
    [SerializeField]
    private GameObject acceptButton;
    [SerializeField]
    private MainMenuManager mainMenu;
    
    [SerializeField]
    private TempCardShopCard[] allCards;

    /// <summary>
    /// Picks made so far. At 0 both buttons are hidden, at 1 reroll and accept show, and at 2 only
    /// accept shows.
    /// </summary>
    private int currentlyAccepted = 0;
    /// <summary>
    /// Pick limit: 1 normally, 2 after a reroll, and back to 1 on dismiss.
    /// </summary>
    private int maxAcceptable = 1;
    // Use this for initialization
	void Start () 
    {
        ShowHideUIBasedOnStage();
	}

    public void ShowHideUIBasedOnStage()
    {
        switch(currentlyAccepted)
        {
            case 0: 
                rerollButton.SetActive(false);
                acceptButton.SetActive(false);
                break;
            case 1:
                rerollButton.SetActive(true);
                acceptButton.SetActive(true);
                break;
            case 2:
                rerollButton.SetActive(false);
                acceptButton.SetActive(true);
                break;
            default:
                break;
        }
    }

    public void PickACard()
    {
        // Example: with the limit at 1, the first call moves the count to 1 and shows both
        // buttons. A second call does nothing until a reroll raises the limit.
        if (currentlyAccepted < maxAcceptable)
        {
           
            currentlyAccepted++;
            Singleton<AudioManager>.Instance.Play("buttonPress", AudioType.SFX_Single, 1.0f, 1.0f);
            ShowHideUIBasedOnStage();
        }
    }

    /// <summary>
    /// Reports whether PickACard would accept another pick, using the same test.
    /// </summary>
    public bool CanSelectNewCard()
    {
        if (currentlyAccepted < maxAcceptable)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void PressRerollButton()
    {
        Singleton<AudioManager>.Instance.Play("buttonPress", AudioType.SFX_Single, 1.0f, 1.0f);
        if (UnityEngine.Advertisements.Advertisement.IsReady())
        {
            UnityEngine.Advertisements.Advertisement.Show();
        }
        // The limit is raised whether or not an advert was shown.
        maxAcceptable = 2;
        rerollButton.SetActive(false);
    }

    public void PressAcceptButton()
    {
        Singleton<AudioManager>.Instance.Play("buttonPress", AudioType.SFX_Single, 1.0f, 1.0f);
        DismissThisScreen();
    }

    public void DismissThisScreen()
    {
        // Every card is reset and the counters return to stage 0 with limit 1 for the next visit.
        foreach(TempCardShopCard card in allCards)
        {
            card.Reset();
        }
        maxAcceptable = 1;
        currentlyAccepted = 0;
        mainMenu.EnableMainMenu();
        gameObject.SetActive(false);
    }
}
