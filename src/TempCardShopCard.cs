/*
 * One pickable card in a card shop. If the shop allows it, selecting the card fades it, disables
 * its button so it is picked once, and tells the shop. Reset restores the button and rewinds the
 * fade.
 */
using UnityEngine;

public class TempCardShopCard : MonoBehaviour {

    [SerializeField]
    private TweenAlpha alphaTween;
    [SerializeField]
    private UIButton button;
    [SerializeField]
    private CardShopTemp cardShop;

    public void SelectCard()
    {
        if(cardShop.CanSelectNewCard() == true)
        {
            alphaTween.ResetToBeginning();
            alphaTween.PlayForward();

            DisableButton();
            cardShop.PickACard();
        }

    }

    public void DisableButton()
    {
        button.enabled = false;
    }


    public void Reset()
    {
        button.enabled = true;
        alphaTween.ResetToBeginning();
    }


}
