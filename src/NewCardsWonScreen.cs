/*
 * Shows the cards unlocked in the last game before the game over screen. MainMenuManager calls
 * AssignAllCards with the scores and then OpenScreen. AssignAllCards destroys the previous card
 * objects, creates one prefab per card not marked ComingSoon and picks the header text. OpenScreen
 * lays the cards out a few frames later. Leaving through Escape or OpenGameOverScreen passes the
 * stored scores on and hides this screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NewCardsWonScreen : MonoBehaviour {

	[SerializeField] private GameObject genericCardPrefab;
	[SerializeField] private UITable uiTable;
	[SerializeField] private UIScrollView scrollView;
	[SerializeField] private GameOverScreen goScreen;
	[SerializeField] private UILabel stadiumCardWonLabel;
	[SerializeField] private UILabel whatYouveWonLabel;
	[SerializeField] private UICenterOnChild centerOnChild;

	/// <summary>
	/// Holds only the card objects this screen created, which are destroyed at the start of the
	/// next AssignAllCards.
	/// </summary>
	public List<GameObject> allUnlockedCards;
	private int score;
	private int bestScore;

	private void Awake () {
		// Runs the same delayed layout pass that OpenScreen runs.
		StartCoroutine(WaitFrameThenReposition());
	}

	public void AssignAllCards(List<CardLogic.CardStats> unlocked, int _thisScore, int _bestScore) {
		score = _thisScore;
		bestScore = _bestScore;
		if (allUnlockedCards != null) {
			foreach (GameObject go in allUnlockedCards) {
				Destroy(go);
			}
		}
		allUnlockedCards = new List<GameObject>();
		scrollView.ResetPosition();
		uiTable.Reposition();
		foreach (CardLogic.CardStats card in unlocked) {
			if (card._edit != "ComingSoon") {
				// Each card is parented under the scroll view and shown at double scale. Its
				// collider is off, so tapping does nothing, and its card backing is hidden.
				GameObject go = NGUITools.AddChild(scrollView.gameObject, genericCardPrefab);
				go.GetComponent<CardPopulator>()._thisCard = card;
				go.GetComponent<CardPopulator>().PopulateCard();
				go.GetComponent<CardPopulator>().ResizeAndReposition();
				go.transform.localPosition = new Vector3(0f, 0f, 0f);
				go.transform.localScale = new Vector3(2f, 2f, 2f);
				go.GetComponent<BoxCollider>().enabled = false;
				go.GetComponent<CardPopulator>().HardTurnOffCardBacking();
				allUnlockedCards.Add(go);
			}
		}	

		// With more than one card, the content is pivoted top-left and the text is plural. With
		// one card, the content is pivoted to the top and the text depends on whether the card is
		// a Stage.
		if (allUnlockedCards.Count > 1 ) {
			scrollView.contentPivot = UIWidget.Pivot.TopLeft;
			stadiumCardWonLabel.text = "YOU CAN NOW WIN THESE CARDS IN YOUR GIFT BOX!";
			whatYouveWonLabel.text = "NEW CARDS UNLOCKED";
		}
		else {
			// Reached with one displayable card; OpenGameOverScreen in MainMenuManager only calls
			// this when there is at least one.
			if (allUnlockedCards[0].GetComponent<CardPopulator>().GetCardType() == CardType.Stage) {
				stadiumCardWonLabel.text = "THIS CARD IS READY TO USE. GO FIND IT IN YOUR CARD COLLECTION.";
				whatYouveWonLabel.text = "NEW STAGE AVAILABLE";
			}
			else {
				stadiumCardWonLabel.text = "YOU CAN NOW WIN THIS CARD IN YOUR GIFT BOX!";
				whatYouveWonLabel.text = "NEW CARD UNLOCKED";
			}
			scrollView.contentPivot = UIWidget.Pivot.Top;
		}
		
		// Centres on the first card immediately. WaitFrameThenReposition centres again once the
		// table has been laid out.
		centerOnChild.CenterOn(allUnlockedCards[0].transform);
	}

	public void OpenGameOverScreen() {
		goScreen.EnableThisScreen(score, bestScore);
		this.gameObject.SetActive(false);
	}

	public void OpenScreen() {
		this.gameObject.SetActive(true);
		StartCoroutine(WaitFrameThenReposition());
	}

	private IEnumerator WaitFrameThenReposition() {
		yield return null; //It wont work if you do one frame.
		yield return null;
		uiTable.Reposition();
		scrollView.ResetPosition();
		yield return null;
		yield return null;
		//Need to do a centerOnChild on the first card for some reason....
		centerOnChild.CenterOn(allUnlockedCards[0].transform);
		foreach (GameObject go in allUnlockedCards) {
			// After centring, each card's local y is set to 0 while its x and z are kept.
			go.transform.localPosition = new Vector3(go.transform.localPosition.x, 0f, go.transform.localPosition.z);
		}
	}

	private void Update() {
		// Escape goes straight on to the game over screen whenever this screen is active.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OpenGameOverScreen();
		} 
	}

}
