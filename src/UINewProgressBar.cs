/*
 * Shows the player level and fills a bar with progress between level thresholds. Any drop in fill
 * is treated as a level-up, with particles and a sound.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UINewProgressBar : MonoBehaviour {

    [SerializeField]
    private Image image;
    [SerializeField]
    private Text text;
    [SerializeField]
    private ParticleSystem levelupEffect;

    private float previousFillamount;

    private void Start()
    {
        
    }

    // Update is called once per frame
    void Update () {

        text.text = Singleton<GameManager>.Instance.PlayerLevel.ToString();

        previousFillamount = image.fillAmount;
        if (Singleton<GameManager>.Instance.PlayerLevel != 0)
        {
            // With Experience 150, LastLevel 100 and NextLevel 200, the fill is 50 / 100 = 0.5. At
            // level 0 the fill is left as it was.
            image.fillAmount = (float)(Singleton<GameManager>.Instance.Experience -Singleton<GameManager>.Instance.LastLevel) / (float)(Singleton<GameManager>.Instance.NextLevel - Singleton<GameManager>.Instance.LastLevel);
        }
  

        if(previousFillamount > image.fillAmount)
        {
            //wejust leveled up
            levelupEffect.Play();
            Singleton<AudioManager>.Instance.Play("4_legendary");

        }

 

    }
}
