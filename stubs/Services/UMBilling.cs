// Stand-in for Ultimate Mobile's in-app purchases: a plain stand-in that lists the scene's products and answers every purchase unpaid unless a test pays for it.
using System;
using System.Collections.Generic;

public class UM_InAppPurchaseManager
{
    public static readonly UM_InAppPurchaseManager Client = new UM_InAppPurchaseManager();

    // The store's products, filled by the scene.
    public static List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();

    // Set only by a test: the next purchase of a listed product is paid.
    public static bool NextPurchasePaidByTest;

    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;

    public bool IsConnected { get; private set; }

    public void Connect()
    {
        IsConnected = true;
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult());
    }

    public void Purchase(string productId)
    {
        UM_InAppProduct product = InAppProducts.Find(p => p.id == productId);
        bool paid = NextPurchasePaidByTest && product != null;
        NextPurchasePaidByTest = false;
        OnPurchaseFinished?.Invoke(new UM_PurchaseResult(product, paid));
    }
}

public class UM_InAppProduct
{
    public string id { get; set; }
    public string DisplayName { get; set; }
    public string LocalizedPrice { get; set; }
}

public class UM_BillingConnectionResult
{
}

public class UM_PurchaseResult
{
    public UM_PurchaseResult(UM_InAppProduct product, bool isSuccess)
    {
        this.product = product;
        this.isSuccess = isSuccess;
    }

    public UM_InAppProduct product { get; }
    public bool isSuccess { get; }
}
