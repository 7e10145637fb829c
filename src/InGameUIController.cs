/*
 * Updates the in-game star counter every frame and reacts to changes in stars and player level.
 * Rising to a level above 3 plays level-up tweens and particles and fetches the cards unlocked at
 * that level. A change in stars pulses the score and sometimes spawns a shot description. Awake
 * records the current values so that only later changes count, and each Update stores the new
 * values so each change triggers once.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGameUIController : MonoBehaviour
{
    /* Real time score updaters */
    [SerializeField] private UILabel ingameScore;

    /* Tweeners */
    [SerializeField]
    private TweenScale tweenScaler;

    /* Play desc */
    [SerializeField]
    private GameObject shotDesc;

    private int previousStars;

    //Level ups
    [SerializeField]
    private UILabelAlphaEffect levelupTweener;

    [SerializeField]
    private UILabelAlphaEffect levelupDescTweener;

    [SerializeField]
    private UILabelAlphaEffect backingBar;

    [SerializeField]
    private ParticleSystem confettiPE;

    [SerializeField]
    private ParticleSystem starsPE;

    private int previousLevel;

    /// <summary>
    /// Refilled on each qualifying level-up and cleared in Awake.
    /// </summary>
    public List<CardLogic.CardStats> unlockedCards;

    // LIFECYCLE METHODS

    bool first = true;

    private void Start()
    {        
        
    }

    private void Awake()
    {
        // Reset so the first star change after waking skips the shot description.
        first = true;
        previousStars = Singleton<ScoreManager>.Instance.Stars;
        previousLevel = Singleton<GameManager>.Instance.PlayerLevel;
        unlockedCards.Clear();
    }

    // Update is called once per frame
    void Update()
    {

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            Singleton<GameManager>.Instance.mainMenuManager._Common._OPTIONS.PressHome();
        }

        bool justLevelled = false;
        // Reaching levels 1 to 3 just updates the stored level quietly. Only reaching level 4 or
        // higher plays the celebration.
        if(previousLevel != Singleton<GameManager>.Instance.PlayerLevel && Singleton<GameManager>.Instance.PlayerLevel > 3)
        {
            unlockedCards = Singleton<InventoryManager>.Instance.GetCardsForLevel(Singleton<GameManager>.Instance.PlayerLevel);

            levelupTweener.PlayTweens();
            levelupDescTweener.PlayTweens();
            backingBar.PlayTweens();

            justLevelled = true;
            levelupTweener.label.text = "LEVEL " + Singleton<GameManager>.Instance.PlayerLevel;

            if(!confettiPE.gameObject.activeSelf)
            {
                confettiPE.gameObject.SetActive(true);
            }
            confettiPE.Play();

            if (!starsPE.gameObject.activeSelf)
            {
                starsPE.gameObject.SetActive(true);
            }
            starsPE.Play();
        }

        // A level-up in the same frame suppresses the score pulse. Example: stars going from 10 to
        // 12 plays the pulse once, because previousStars becomes 12 at the end of this frame.
        if(previousStars != Singleton<ScoreManager>.Instance.Stars)
        {
            if(!justLevelled)
            {
                tweenScaler.ResetToBeginning();
                tweenScaler.PlayForward();

                if(!first)
                {
                    // A random draw decides whether a copy of the shot description prefab is added
                    // as a child.
                    if(NGUITools.RandomRange(1, 3) > 2)
                    {
                        GameObject desc = NGUITools.AddChild(this.gameObject, shotDesc);
                        desc.SetActive(true);
                    }
                }
                else
                {
                    first = false;
                }
            }
        }

        ingameScore.text = Singleton<ScoreManager>.Instance.Stars.ToString();
        previousStars = Singleton<ScoreManager>.Instance.Stars;
        previousLevel = Singleton<GameManager>.Instance.PlayerLevel;
    }
}
