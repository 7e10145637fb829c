/*
 * Drives full-screen camera effects: colour grading through a ColorCorrectionCurves component, a
 * ColourTone toggle, an eye-patch overlay, and a set of particle systems and helper effects that
 * are switched on one at a time. Awake records the grading component's starting saturation and
 * channel curves. ResetEffects restores those cached values and switches every effect off, so
 * everything layered since then is cleared in one call. No Effect method calls ResetEffects, so
 * effects stack until a reset. Inspector test flags, polled each frame in Update, fire one effect
 * and clear themselves.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class CameraEffects : MonoBehaviour
{
	//Collector
	public static CameraEffects instance;
	
	//References
	public AnimationCurve _highCurve;
	/// <summary>
	/// Per-channel grading curves: DarkThunder uses low for red and green and high for blue, while
	/// UFO uses low for red and blue and normal for green.
	/// </summary>
	public AnimationCurve _normalCurve;
	public AnimationCurve _lowCurve;
	
	/// <summary>
	/// Must be assigned before Awake, which reads its saturation and curves straight away.
	/// </summary>
	public ColorCorrectionCurves _correction;
	/// <summary>
	/// Overwritten in Awake with the ColourTone on this same GameObject, so any value set in the
	/// inspector is replaced.
	/// </summary>
	public ColourTone _golden;
	public GameObject _eyePatch;
	
	public RainbowScroller _rainbow;
	public ParticleSystem _rain;
	public LighteningFX _lightening;
	public ParticleSystem _confetti;
	public ParticleSystem _snow;
	public ParticleSystem _tennis;
	public ParticleSystem _olivesPeper;
	public ParticleSystem _nutsBolts;
	public ParticleSystem _bones;
	public ParticleSystem _potato;
	public ParticleSystem _fire;
	
	public UFOFlyFX _ufo;
	
	//Cache	
	private float _cacheSaturation;
	/// <summary>
	/// Together with the cached saturation, these hold the grading as it was at Awake; ResetEffects
	/// puts all of them back, and EffectBlue restores the red and green curves.
	/// </summary>
	private AnimationCurve _cacheRed;
	private AnimationCurve _cacheGreen;
	private AnimationCurve _cacheBlue;
	
	//Debuggers-------------------------------------------------------
	[Header("-- Debuggers --")]
	[Space]
	public bool _testGrayscale;
	public bool _testBlue;
	public bool _testGolden;
	public bool _testEyepatch;
	public bool _testRainbow;
	public bool _testDarkThunder;
	public bool _testLightening;
	public bool _testConfetti;
	public bool _testSnow;
	public bool _testTennis;
	public bool _testOlivesPeper;
	public bool _testNutsBolts;
	public bool _testPotato;
	public bool _testBones;
	public bool _testUfo;
	[Space]
	public bool _resetEffects;
	
	//--------------------------------------------------------
	private void Awake()
	{
		// Only the first instance claims the static slot, so a second CameraEffects does not
		// replace the one callers reach through instance.
		if(instance == null){
			instance = this;
		}
		
		_golden = gameObject.GetComponent<ColourTone>();
		
		// The snapshot is taken before ResetEffects runs, so the reset that follows writes back
		// the component's own starting values.
		_cacheSaturation = _correction.saturation;
		_cacheRed = _correction.redChannel;
		_cacheGreen = _correction.greenChannel;
		_cacheBlue = _correction.blueChannel;
		
		// The scene starts with every effect off and the rain sound stopped.
		ResetEffects();
	}
	
	/// <summary>
	/// Restores the cached grading first, then hides each particle effect and asks the rainbow,
	/// lightning and UFO helpers to stop their coroutines and remove what they spawned.
	/// </summary>
	public void ResetEffects()
	{
		_correction.saturation = _cacheSaturation;
		_correction.redChannel = _cacheRed;
		_correction.greenChannel = _cacheGreen;
		_correction.blueChannel = _cacheBlue;
		_correction.UpdateParameters();
		
		_golden.enabled = false;
		_eyePatch.SetActive(false);
			
		_rainbow.StopAndShutdown();
		
		_rain.gameObject.SetActive(false);
		// Rain is played as a looping sound through the AudioManager, so hiding the particle
		// object alone would leave it audible.
		Singleton<AudioManager>.Instance.Stop("rain");
		
		_lightening.StopAndShutdown();
		
		_confetti.gameObject.SetActive(false);
		_snow.gameObject.SetActive(false);
		
		_tennis.gameObject.SetActive(false);
		_olivesPeper.gameObject.SetActive(false);
		_nutsBolts.gameObject.SetActive(false);
		
		_bones.gameObject.SetActive(false);
		
		_potato.gameObject.SetActive(false);
		
		_fire.gameObject.SetActive(false);
		
		_ufo.StopAndShutdown();
	}
	
	#region Grayscale
	public void EffectGrayscale()
	{
		// The channel curves are left as they are; only saturation changes.
		_correction.saturation = 0;
		_correction.UpdateParameters();
	}
	
	private void TestGrayscale()
	{
		if(_testGrayscale){
			EffectGrayscale();
			_testGrayscale = false;
		}
	}
	#endregion
	
	#region Blue
	public void EffectBlue()
	{
		// Red and green go back to their cached curves, so an earlier thunder or UFO tint does not
		// mix in; blue gets a flat curve at 1, which maps every input to full blue.
		_correction.redChannel = _cacheRed;
		_correction.greenChannel = _cacheGreen;
		
		AnimationCurve _curve = new AnimationCurve(new Keyframe(0,1),new Keyframe(1,1));
		_correction.blueChannel = _curve;
		
		_correction.UpdateParameters();
	}
	
	private void TestBlue()
	{
		if(_testBlue){
			EffectBlue();
			_testBlue = false;
		}
	}
	#endregion
	
	#region Golden
	public void EffectGolden()
	{
		_golden.enabled = true;
	}
	
	private void TestGolden()
	{
		if(_testGolden){
			EffectGolden();
			_testGolden = false;
		}
	}
	#endregion
	
	#region Eyepatch
	public void EffectEyePatch()
	{
		_eyePatch.SetActive(true);
	}
	
	private void TestEyePatch()
	{
		if(_testEyepatch){
			EffectEyePatch();
			_testEyepatch = false;
		}
	}
	#endregion
	
	#region Rainbow
	/// <summary>
	/// Each call restarts the rainbow scroll; with strobe true, the helper also starts its random
	/// alpha pulsing.
	/// </summary>
	public void EffectRainbow(bool strobe)
	{
		_rainbow.InitiateAndPlay();
		if(strobe){
			_rainbow.UseStrobeEffect();
		}
	}
	
	private void TestRainbow()
	{
		if(_testRainbow)
		{
			EffectRainbow(true);
			_testRainbow = false;
		}
	}
	#endregion
	
	#region DarkThunder
	public void EffectDarkThunder()
	{
		// The effect partly desaturates the image to 0.58 and tints it toward blue through low red
		// and green curves and a high blue curve, then starts the rain and its looping sound.
		_correction.saturation = 0.58f;
		
		_correction.redChannel = _lowCurve;
		_correction.greenChannel = _lowCurve;
		_correction.blueChannel = _highCurve;
		_correction.UpdateParameters();
		
		_rain.gameObject.SetActive(true);
		Singleton<AudioManager>.Instance.Play("rain", AudioType.SFX_Looping, 1, 1);
	}
	
	/// <summary>
	/// Rain particles and sound without any change to grading; ResetEffects stops both.
	/// </summary>
	public void EffectJustRain()
	{
		_rain.gameObject.SetActive(true);
		Singleton<AudioManager>.Instance.Play("rain", AudioType.SFX_Looping, 1, 1);
	}
	
	private void TestDarkThunder()
	{
		if(_testDarkThunder)
		{
			EffectDarkThunder();
			_testDarkThunder = false;
		}
	}
	#endregion
	
	#region Lightening
	public void EffectLightening()
	{
		// Each call restarts the lightning loop with a freshly built sphere.
		_lightening.InitiateAndPlay();
	}
	
	private void TestLightening()
	{
		if(_testLightening){
			EffectLightening();
			_testLightening = false;
		}
	}
	#endregion
	
	#region Confetti
	public void EffectConfetti()
	{
		_confetti.gameObject.SetActive(true);
	}
	
	private void TestConfetti()
	{
		if(_testConfetti){
			EffectConfetti();
			_testConfetti = false;
		}
	}
	#endregion
	
	#region Snow
	public void EffectSnow()
	{
		_snow.gameObject.SetActive(true);
		// Snow also lowers saturation to 0.6.
		_correction.saturation = 0.6f;
		_correction.UpdateParameters();
	}
	
	private void TestSnow()
	{
		if(_testSnow){
			EffectSnow();
			_testSnow = false;
		}
	}
	#endregion
	
	#region Tennis
	public void EffectTennis()
	{
		_tennis.gameObject.SetActive(true);
	}
	
	private void TestTennis()
	{
		if(_testTennis){
			EffectTennis();
			_testTennis = false;
		}
	}
	#endregion
	
	#region Olives & Peperonni
	public void EffectOlivesPeperonni()
	{
		_olivesPeper.gameObject.SetActive(true);
	}
	
	private void TestOlives()
	{
		if(_testOlivesPeper){
			EffectOlivesPeperonni();
			_testOlivesPeper = false;
		}
	}
	#endregion
	
	#region Nuts & Bolts
	public void EffectNutsBolts()
	{
		_nutsBolts.gameObject.SetActive(true);
	}
	
	private void TestNuts()
	{
		if(_testNutsBolts){
			EffectNutsBolts();
			_testNutsBolts = false;
		}
	}
	#endregion
	
	#region Potato
	public void EffectPotato()
	{
		_potato.gameObject.SetActive(true);
	}
	
	private void TestPotato()
	{
		if(_testPotato){
			EffectPotato();
			_testPotato = false;
		}
	}
	#endregion
	
	#region Fire
	/// <summary>
	/// Fire has no test flag in Update, so this call is the only way to turn it on.
	/// </summary>
	public void EffectFire()
	{
		_fire.gameObject.SetActive(true);
	}
	#endregion
	
	#region Bones
	public void EffectBones()
	{
		_bones.gameObject.SetActive(true);
	}
	
	private void TestBones()
	{
		if(_testBones){
			EffectBones();
			_testBones = false;
		}
	}
	#endregion
	
	#region UFO
	public void EffectUFO()
	{
		// The fly-past ignores repeat calls while it is running; the grading is still reapplied to
		// favour green.
		_ufo.InitiateAndPlay();
		
		_correction.redChannel = _lowCurve;
		_correction.greenChannel = _normalCurve;
		_correction.blueChannel = _lowCurve;
		_correction.UpdateParameters();
	}
	
	private void TestUFO()
	{
		if(_testUfo){
			EffectUFO();
			_testUfo = false;
		}
	}
	#endregion
	
	/// <summary>
	/// The reset runs before the test flags, so ticking reset and an effect in the same frame
	/// leaves that effect applied.
	/// </summary>
	private void Update()
	{
		if(_resetEffects){
			ResetEffects();
			_resetEffects = false;
		}
		
		TestGrayscale();
		TestBlue();
		TestGolden();
		TestEyePatch();
		TestRainbow();
		TestDarkThunder();
		TestLightening();
		TestConfetti();
		TestSnow();
		TestTennis();
		TestOlives();
		TestNuts();
		TestPotato();
		TestBones();
		TestUFO();
	}
}
