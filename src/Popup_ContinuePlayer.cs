/*
 * Fades a popup panel with one alpha tween: rewound on Start, played forward to open, and played
 * in reverse with a button sound to close.
 */
using UnityEngine;

public class Popup_ContinuePlayer : MonoBehaviour {
    [SerializeField]
    private TweenAlpha mainPanelAlphaTween;

    void Start () {
        mainPanelAlphaTween.ResetToBeginning();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OpenThisPopup(){
        
        mainPanelAlphaTween.PlayForward();
    }

    public void CloseThisPopup(){
        Singleton<AudioManager>.Instance.Play("buttonPress");
        mainPanelAlphaTween.PlayReverse();
    }
}
