/*
 * Wraps the store plugin's purchase client. Start connects to the store, and PurchaseItem shows a
 * loading screen, subscribes a handler and starts the purchase. On success, the handler turns the
 * product id into a star amount and either passes it to the inventory's purchase bonus, for ids
 * containing "special", or adds the stars directly, then plays effects. On failure it shows an
 * error message, and in both cases it hides the loading screen.
 */
using System;
using UnityEngine;
using UnionAssets.FLE;

/// <summary>
/// controller which deals with all possible IAP interactions
/// </summary>
public class IAPController : MonoBehaviour {

	/// <summary>
	/// The loading screen to show when purchasing
	/// </summary>
    [SerializeField]
    GameObject loadingScreen;


	bool testingOnce;

	/// <summary>
	/// Use this for initialization
	/// </summary>
	void Start () {
		// subscribe to billing connection event
		UM_InAppPurchaseManager.Client.OnServiceConnected += OnBillingConnectFinishedAction;

		//Connect to the store
		UM_InAppPurchaseManager.Client.Connect();
	}

	/// <summary>
	/// When a billing connection has finished connecting
	/// </summary>
	/// <param name="result">Result.</param>
	void OnBillingConnectFinishedAction (UM_BillingConnectionResult result) {
		// unsubscribe from the event
		UM_InAppPurchaseManager.Client.OnServiceConnected -= OnBillingConnectFinishedAction;
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	void Update () {
	}

	/// <summary>
	/// Buying an item
	/// </summary>
	public void TestPurchaseItem()
	{
		UM_InAppPurchaseManager.Client.Purchase("startshopiap2");
	}

	/// <summary>
	/// purchasing an item for real
	/// </summary>
	/// <param name="whichOne">Which one.</param>
	public void PurchaseItem(string whichOne)
	{
        loadingScreen.SetActive(true);

		// subscribe to the event
		UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFlowFinishedAction;

		UM_InAppPurchaseManager.Client.Purchase(whichOne);
	}

	/// <summary>
	/// Unsubscribes on its first call, so it handles one result for each subscription made in
	/// PurchaseItem.
	/// </summary>
	void OnPurchaseFlowFinishedAction(UM_PurchaseResult result) 
	{
		// unsubscribe from the event
		UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFlowFinishedAction;

		if (result.isSuccess) {
            if (result.product.id.Contains("special")) {
                // For startshopiap2special, 6000 / 7 = 857.14, rounded up to 858, so PurchaseBonus
                // receives 7 and 858, and its result fills the confirmation message.
                Singleton<GameManager>.Instance.SpawnIAPSpecialConfirmedMessage(Singleton<InventoryManager>.Instance.PurchaseBonus(7, Mathf.CeilToInt(GetStarValue(result.product.id) / 7f)));
            } else {
                Singleton<ScoreManager>.Instance.AddStarsFromShop(GetStarValue(result.product.id));
            }

            SceneEffects.instance.EffectInAppPurchaseStars();
            Singleton<AudioManager>.Instance.Play("kaching", AudioType.SFX_Single);
            Singleton<AudioManager>.Instance.Play("4_legendary", AudioType.SFX_Single);

		} else {
			Singleton<GameManager>.Instance.SpawnIAPWentWrong();
		}

        loadingScreen.SetActive(false);
	}

	/// <summary>
	/// For the pick from another store items
	/// </summary>
	/// <param name="whichOne">Which one.</param>
	public void PurchasePickAnother(string whichOne)
	{
		// When the client is not connected, nothing happens and no handler is subscribed.
		if (UM_InAppPurchaseManager.Client.IsConnected) {
			// subscribe to the event
			UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPickAnotherPurchaseFinished;

			UM_InAppPurchaseManager.Client.Purchase(whichOne);
		}
	}


	void OnPickAnotherPurchaseFinished(UM_PurchaseResult result) 
	{
		// unsubscribe from the event
		UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPickAnotherPurchaseFinished;
	}

	/// <summary>
	/// Unknown ids give 0, which adds no stars on success. Each special id is worth three times its
	/// plain one, for example 1500 against 500.
	/// </summary>
	public int GetStarValue(string iapId)
	{
		switch(iapId)
		{
		case "startshopiap1":
			return 500;
		case "startshopiap1special":
			return 1500;
		case "startshopiap2":
			return 2000;
		case "startshopiap2special":
			return 6000;
		case "startshopiap3":
			return 8000;
		case "startshopiap3special":
			return 24000;
		default:
			return 0;
		}
	}
}
