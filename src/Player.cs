using UnityEngine;

/// <summary>
/// The player in the scene and the card that it wears.
/// </summary>
public class Player : MonoBehaviour {

	public CardLogic.CardStats selectedCard;
}
