/*
 * Turns the tutorial stage held by GameManager into overlays, tick fills and panel toggles. Update
 * applies a stage's setup when the stage differs from lastTutorialEnum and then records it, so
 * most stages act once. The waitBeforeWinds flag, cleared by WaitBeforeWindSection, holds WindHit1
 * open until its wait ends. ClickedGift moves the tutorial on and enables the gift in the main
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialVisualController : MonoBehaviour {

    [SerializeField]
    private GameManager gM;
    [SerializeField]
    private GameObject windObject;
    [SerializeField]
    private UIPanel mainMenuAlphaPanel;
    [SerializeField]
    private GameObject mainMenuTutorialOverlay;
    [SerializeField]
    TweenFillHelper[] firstTicks;
    [SerializeField]
    GameObject perfectShotsNoWindGO;
    [SerializeField]
    GameObject perfectShotsWithWingGO;
    [SerializeField]
    TweenFillHelper[] withWindTicks;
    [SerializeField]
    GameObject giftBoxSequence;
    [SerializeField]
    MainMenuManager mmManger;
    [SerializeField]
    GameObject cardSelect;

    TutorialEnum lastTutorialEnum;

    bool waitBeforeWinds = true;

	void Start () {

		
	}
	
	// Update is called once per frame
	void Update () {

        // A stage is applied once when it changes; TutorialReady is reapplied every frame, and
        // WindHit1 until its wait has shown the wind panel.
        if(lastTutorialEnum != gM.TutorialStage || gM.TutorialStage == TutorialEnum.TutorialReady)
        {
            switch (gM.TutorialStage)
            {
                case TutorialEnum.TutorialReady:
                    // This runs every frame during the stage, so the main menu stays fully
                    // transparent behind the tutorial overlay.
                    mainMenuAlphaPanel.alpha = 0;
                    mainMenuTutorialOverlay.SetActive(true);
                break;
                case TutorialEnum.PerfectHit1:
                    mainMenuTutorialOverlay.SetActive(false);
                    perfectShotsNoWindGO.SetActive(true);
                    // Restores the panel to the value its own alpha tween currently holds, undoing
                    // the zero set during TutorialReady.
                    mainMenuAlphaPanel.alpha = mainMenuAlphaPanel.GetComponent<TweenAlpha>().value;
                    windObject.SetActive(false);
                break;
                case TutorialEnum.PerfectHit2:
                    // Each stage fills one more tick: PerfectHit2 fills firstTicks[0], PerfectHit3
                    // fills firstTicks[1] and WindHit1 fills firstTicks[2]. WindHit2 and WindHit3
                    // do the same with withWindTicks.
                    firstTicks[0].StartTween();
                    windObject.SetActive(false);
                break;
                case TutorialEnum.PerfectHit3:
                    firstTicks[1].StartTween();
                    windObject.SetActive(false);
                break;
                case TutorialEnum.WindHit1:
                    // Starts a one second wait once the third no-wind tick is no longer filling;
                    // the wind panel shows only after that wait. The tick is started only until then,
                    // as the wait's end hides its panel and a hidden object can't start a coroutine.
                    if (waitBeforeWinds == true)
                    {
                        firstTicks[2].StartTween();
                    }
                    if (firstTicks[2].isFilling == false && waitBeforeWinds == true)
                    {
                        // Because Update runs this case every frame until the wind panel shows, a
                        // new wait coroutine can start each frame until the first one finishes.
                        StartCoroutine(WaitBeforeWindSection());
                    }
                    if (waitBeforeWinds == false)
                    {
                        perfectShotsNoWindGO.SetActive(false);
                        perfectShotsWithWingGO.SetActive(true);
                    }
                    

                break;
                case TutorialEnum.WindHit2:
                    withWindTicks[0].StartTween();
                break;
                case TutorialEnum.WindHit3:
                    withWindTicks[1].StartTween();
                break;
                case TutorialEnum.MenuSystem1:
                    // Brings the menu to half alpha and shows the gift box sequence. It also hides
                    // the wind tutorial panel and brings back the wind display that the no-wind
                    // stages kept off.
                    mmManger.SetMainMenuAlphaToHalf();
                    giftBoxSequence.SetActive(true);
                    perfectShotsWithWingGO.SetActive(false);
                    windObject.SetActive(true);
                break;
                case TutorialEnum.Waiting:
                    // Waiting, CardSelect and TutorialComplete share the same teardown of the
                    // tutorial panels; CardSelect adds the card select panel and TutorialComplete
                    // hides it.
                    windObject.SetActive(true);
                    giftBoxSequence.SetActive(false);
                    mainMenuTutorialOverlay.SetActive(false);
                    giftBoxSequence.SetActive(false);
                    perfectShotsWithWingGO.SetActive(false);
                    perfectShotsNoWindGO.SetActive(false);
                    break;
                case TutorialEnum.CardSelect:
                    windObject.SetActive(true);
                    giftBoxSequence.SetActive(false);
                    mainMenuTutorialOverlay.SetActive(false);
                    giftBoxSequence.SetActive(false);
                    perfectShotsWithWingGO.SetActive(false);
                    perfectShotsNoWindGO.SetActive(false);
                    cardSelect.SetActive(true);
                    break;
                case TutorialEnum.TutorialComplete:
                    windObject.SetActive(true);
                    giftBoxSequence.SetActive(false);
                    mainMenuTutorialOverlay.SetActive(false);
                    giftBoxSequence.SetActive(false);
                    perfectShotsWithWingGO.SetActive(false);
                    perfectShotsNoWindGO.SetActive(false);
                    cardSelect.SetActive(false);
                    break;
                default:
                    //do Nothing
                    break;

            }
            if (gM.TutorialStage != TutorialEnum.WindHit1 || waitBeforeWinds == false)
            {
                lastTutorialEnum = gM.TutorialStage;
            }
        }

        if(gM.TutorialStage == TutorialEnum.TutorialComplete)
        {
            lastTutorialEnum = TutorialEnum.TutorialComplete;
        }

    }

    public void ClickedGift()
    {
        // The stage change made here is picked up by the next Update.
        gM.SetTutorialToWait();

        mmManger.EnableGiftFromTutorial();
    }

    IEnumerator WaitBeforeWindSection()
    {
        yield return new WaitForSeconds(1);
        // Clearing the flag lets WindHit1 show the wind panel and lets Update record that stage.
        waitBeforeWinds = false;
    }

}
