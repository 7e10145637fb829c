/*
 * Fills one star-pack row from a store product. It shows the display name minus a fixed suffix,
 * the store's localized price, and the star count formatted with "N0" (12500 shows as "12,500"
 * under a comma-grouping culture). starAmount keeps the raw count for other code to read.
 */
using UnityEngine;

public class StarShopSingleItem : MonoBehaviour {

    [SerializeField]
    UILabel itemName;
    [SerializeField]
    UILabel itemPrice;
    [SerializeField]
    UILabel amountOfStars;
    [SerializeField]
    public string uniqueID;

    UM_InAppProduct myProduct;

    public int starAmount;

    public void Populate(UM_InAppProduct theProduct, int starCount)
    {
        myProduct = theProduct;
        if (myProduct.DisplayName.Contains(@"(Crossbar Challenge 2017)"))
        {
            itemName.text = myProduct.DisplayName.Replace(@"(Crossbar Challenge 2017)", string.Empty);
        }
        else
        {
            itemName.text = myProduct.DisplayName;
        }
        
        itemPrice.text = myProduct.LocalizedPrice;
        amountOfStars.text = starCount.ToString("N0");

        starAmount = starCount;
    }
	
}
