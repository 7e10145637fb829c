using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Star purchase panel. It only shows items whose uniqueID matches a product id that the store
/// returned.
/// </summary>
public class StarShopUI : MonoBehaviour {

    [SerializeField]
    TweenPosition mainTweenPos;
    [SerializeField]
    GameObject mainContainer;

    [SerializeField]
    IAPController iapController;

    [SerializeField]
    StarShopSingleItem[] allShopItems;

    public bool isStarShopOpen;
    
    //Called by other button in main menu
    public void OpenStarShopUI()
    {
        mainContainer.SetActive(true);
        CheckShopStateAndPopulate();
        mainTweenPos.PlayForward();
        isStarShopOpen = true;
    }

    void CheckShopStateAndPopulate()
    {
        //first, close everything so we don't spin on the shop!!!!
        foreach(StarShopSingleItem s in allShopItems)
        {
            // Every item is hidden first, so an item with no matching product stays hidden instead
            // of showing old data.
            s.gameObject.SetActive(false);
        }

        if (UM_InAppPurchaseManager.Client.IsConnected) { //check if this device is connected to IAP before we access them all

            foreach (UM_InAppProduct iap in UM_InAppPurchaseManager.InAppProducts) //Loop through all our in app purchases
            {
                
                foreach (StarShopSingleItem myStarShopItem in allShopItems) //loop through all of the items we have
                {                       
                    if (myStarShopItem.uniqueID == iap.id)
                    {
                        myStarShopItem.gameObject.SetActive(true);
                        // The item is activated before Populate; several items with the same
                        // uniqueID would all be shown.
                        myStarShopItem.Populate(iap, iapController.GetStarValue(iap.id));
                    } 
                }
            }
        }
        else {
            // If the store is not connected, this starts a connection and hands itself to the
            // alert as a callback so the list can be filled again afterwards.
            UM_InAppPurchaseManager.Client.Connect(); 
            Singleton<GameManager>.Instance.SpawnNoAppStoreMessage(CheckShopStateAndPopulate); //pops up alert, if we don't pass calback, last state will be preserved
        }

    }

    void Update()
    {
        // The back key only closes the shop while it is marked open.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isStarShopOpen)
            {
                CloseStarShopUI();
            }
        }

    }

    //Called by close button on star shop
    public void CloseStarShopUI()
    {
        isStarShopOpen = false;
        // The tween plays in reverse, but mainContainer is left active.
        mainTweenPos.PlayReverse();
        Singleton<GameManager>.Instance.MainMenuManagerCheck();

    }

    IEnumerator WaitThenDisable()
    {
        yield return new WaitForSeconds(mainTweenPos.duration);      
    }

    /*
     * Specific logic for each shop item
     * */

    public void PurchaseStars(StarShopSingleItem whichOne)
    {
        iapController.PurchaseItem(whichOne.uniqueID);
    }

}
