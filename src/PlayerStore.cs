/*
 * Builds a shop of three player cards inside a scroll view and keeps its buttons matched to
 * whichever card is centered. Start clones the card prefab three times and fills each card through
 * PlayerCardPopulator. A coroutine then waits one frame, lays the table out and centers the first
 * card. Every frame, Update enlarges the centered card and shows either the select button or the
 * buy button with its price. BuyPlayer and SelectPlayer act on that same centered card.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerStore : MonoBehaviour {

    [SerializeField]
    private GameObject playerCard;

    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private UITable table;
    [SerializeField]
    private UICenterOnChild centerOnChild;
    [SerializeField]
    private GameObject buyButton;
    [SerializeField]
    private UILabel buyButtonCostLabel;
    [SerializeField]
    private GameObject selectButton;

    [SerializeField]
    private MainMenuManager mainMenu;

    private SpringPanel springPanel;

    GameObject[] playerList;

    private void Start()
    {
        //spawn our player cards
        playerList = new GameObject[3];

        playerList[0] = NGUITools.AddChild(scrollView.gameObject, playerCard);
        playerList[0].GetComponent<PlayerCardPopulator>().SetupCard("A. GUERRERO", "red", "default_player", 0f, true);

        playerList[1] = NGUITools.AddChild(scrollView.gameObject, playerCard);
        playerList[1].GetComponent<PlayerCardPopulator>().SetupCard("F. GARCIA", "green", "sporty_player", 1.99f, false);

        playerList[2] = NGUITools.AddChild(scrollView.gameObject, playerCard);
        playerList[2].GetComponent<PlayerCardPopulator>().SetupCard("G. PIQUE", "blue", "pique_player", 4.99f, false);
       
        // The table and scroll view are laid out only after a frame has passed, so the cards added
        // above have had a frame of their own before their positions are computed.
        StartCoroutine(WaitFrameThenReposition());

     }

    IEnumerator WaitFrameThenReposition()
    {
        yield return 0;
        table.Reposition();
        scrollView.ResetPosition();
        centerOnChild.CenterOn(playerList[0].transform); // as long as we have one object!
    }

    private void Update()
    {
        // Looked up again every frame until the lookup returns a component, then kept.
        if(springPanel == null)
        {
            springPanel = centerOnChild.gameObject.GetComponent<SpringPanel>();
        } 


        //wherever center on child is pointed, we should scale that thing up, and buy or select button is dependent on that
        for (int i = 0; i < playerList.Length; i++)
        {
            // Only the centered card is scaled up and every other card is set back to 1, so the
            // scaling follows the centering without storing the previous choice.
            if (centerOnChild.centeredObject == playerList[i])
            {
                playerList[i].transform.localScale = new Vector3(1.2f, 1.2f, 1);

                if (playerList[i].GetComponent<PlayerCardPopulator>().IsPlayerOwned())
                {
                    selectButton.SetActive(true);
                    buyButton.SetActive(false);
                }
                else
                {
                    // The cost is appended as float text, so 1.99f shows as "$1.99".
                    buyButtonCostLabel.text = "$" + playerList[i].GetComponent<PlayerCardPopulator>().GetPlayerCost().ToString();
                    selectButton.SetActive(false);
                    buyButton.SetActive(true);
                }
            }
            else
            {
                playerList[i].transform.localScale = new Vector3(1, 1, 1);
            }
        }

    }




    /// <summary>
    /// Needs a centered card. Once it is bought, the next Update sees it as owned and swaps the buy
    /// button for the select button.
    /// </summary>
    public void BuyPlayer()
    {
        centerOnChild.centeredObject.GetComponent<PlayerCardPopulator>().BuyPlayer();
        Singleton<AudioManager>.Instance.Play("Buy");
    }

    public void SelectPlayer()
    {
        Singleton<AudioManager>.Instance.Play("buttonPress");
        DismissThisScreen();
    }

    public void DismissThisScreen()
    {
        mainMenu.EnableMainMenu();
        this.gameObject.SetActive(false);
    }


}
