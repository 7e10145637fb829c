/*
 * Turns groups of yellow particle effects on for card and purchase events, and off again on reset.
 * The first instance to run Awake becomes the static instance, and every effect starts hidden. The
 * debugger booleans work as inspector buttons: when one is ticked, Update runs the matching effect
 * once and then clears the flag.
 */
using UnityEngine;

public class SceneEffects : MonoBehaviour 
{
    // SINGLETON INSTANCE
    public static SceneEffects instance;

	public ParticleSystem _lightwallTopYellow;
	public ParticleSystem _lightwallBtmYellow;
	public ParticleSystem _popCtrYellow;

	public ParticleSystem _rainStarsYellow;

    [Header("-- Debuggers --")]
	[Space(10)]
	public bool _testGoldenCard = false;
	public bool _testSilverCard = false;
	public bool _testPurchase = false;
	
	[Space(10)]
	public bool _resetEffects;



	void Awake ()
    {
        if (instance == null)
        {
            // Later instances leave the static reference alone but still reset their own effects.
            instance = this;
        }
		
		ResetEffects();
    }

	public void ResetEffects ()
	{
		_lightwallTopYellow.gameObject.SetActive(false);
		_lightwallBtmYellow.gameObject.SetActive(false);
		_popCtrYellow.gameObject.SetActive(false);
		_rainStarsYellow.gameObject.SetActive(false);
	}

	public void EffectGoldenCard ()
	{
		_lightwallBtmYellow.gameObject.SetActive(true);
		_popCtrYellow.gameObject.SetActive(true);
	}

	private void TestGoldenCard ()
	{
		if(_testGoldenCard)
		{
			EffectGoldenCard();
			_testGoldenCard = false;
		}
	}

	public void EffectSilverCard ()
	{
	}

	private void TestSilverCard ()
	{
		if(_testSilverCard)
		{
			EffectSilverCard();
			_testSilverCard = false;
		}
	}

	/// <summary>
	/// Turns on all four effects, the same full set that ResetEffects turns off.
	/// </summary>
	public void EffectInAppPurchaseStars ()
	{
		_lightwallTopYellow.gameObject.SetActive(true);
		_lightwallBtmYellow.gameObject.SetActive(true);
		_popCtrYellow.gameObject.SetActive(true);
		_rainStarsYellow.gameObject.SetActive(true);
	}

	private void TestPurchase ()
	{
		if(_testPurchase)
		{
			EffectInAppPurchaseStars();
			_testPurchase = false;
		}
	}

	public void EffectStarBurst ()
	{
		_popCtrYellow.gameObject.SetActive(true);
	}

	
	void Update () 
	{
		if(_resetEffects)
		{
			// Clearing the flag after acting makes each tick fire only once.
			ResetEffects();
			_resetEffects = false;
		}

		TestGoldenCard();
		TestSilverCard();
		TestPurchase();
	}
}
