/*
 * Shows one reusable message box in one of three button layouts. SpawnNotification turns on the
 * input-blocking collider, sets the texts, hides every button, then enables only those the style
 * needs, stores the callbacks and fades the box in. Each button press fades the box out and
 * removes the collider before running its stored callback.
 */
using System;
using UnityEngine;

/// <summary>
/// Controller to present a general tick/cross message box
/// </summary>
public class MessageBoxController : MonoBehaviour {

	/// <summary>
	/// The main tween
	/// </summary>
    [SerializeField]
    TweenAlpha mainAlphaTween;

	/// <summary>
	/// The message label.
	/// </summary>
    [SerializeField]
    UILabel messageLabel;

	/// <summary>
	/// The left widget.
	/// </summary>
    [SerializeField]
    UIWidget leftCrossNoLabel;

	/// <summary>
	/// The left widget with label.
	/// </summary>
    [SerializeField]
    UIWidget leftCrossWithLabel;

	/// <summary>
	/// The right widget.
	/// </summary>
    [SerializeField]
    UIWidget rightCrossNoLabel;

	/// <summary>
	/// The right widget.
	/// </summary>
    [SerializeField]
    UIWidget rightCrossWithLabel;

	/// <summary>
	/// The centre widget.
	/// </summary>
    [SerializeField]
    UIWidget centreOkButton;

	/// <summary>
	/// The background collider.
	/// </summary>
    [SerializeField]
    GameObject backgroundCollider;

	/// <summary>
	/// The background darky.
	/// </summary>
    [SerializeField]
    GameObject backgroundDarky;

	/// <summary>
	/// The left label.
	/// </summary>
    [SerializeField]
    UILabel leftbuttonLabel;

	/// <summary>
	/// The right label.
	/// </summary>
    [SerializeField]
    UILabel rightButtonLabel;

	/// <summary>
	/// The centre tick sprite.
	/// </summary>
    [SerializeField]
    UISprite centreTickSprite;

	/// <summary>
	/// The centre label.
	/// </summary>
    [SerializeField]
    UILabel centreLabel;

    /// <summary>
    /// OneButtonCentre shows the single OK button, TwoButtonNoLabel shows the plain left and right
    /// buttons, and TwoButtonWithLabels shows the labelled pair.
    /// </summary>
    public enum Style
    {
        OneButtonCentre,
        TwoButtonNoLabel,
        TwoButtonWithLabels
    }

    /// <summary>
    /// Replaced on every spawn and not cleared on dismiss. The centre and right buttons share the
    /// tick callback, and the left button runs the cross callback.
    /// </summary>
    Action CentreButtonAction, LeftButtonAction, RightButtonAction;

    // Use this for initialization
    void Start ()
    {
        
    }

	/// <summary>
	/// Spawns the notification.
	/// </summary>
	/// <param name="_style">Style.</param>
	/// <param name="_messageLabel">Message label.</param>
	/// <param name="tickAction">Tick action.</param>
	/// <param name="crossAction">Cross action.</param>
	/// <param name="_leftbuttonLabel">Leftbutton label.</param>
	/// <param name="_rightButtonLabel">Right button label.</param>
	/// <param name="useBackDark">If set to <c>true</c> use back dark.</param>
    public void SpawnNotification (Style _style, string _messageLabel, Action tickAction = null, Action crossAction = null, string _leftbuttonLabel = "", string _rightButtonLabel = "", bool useBackDark = false)
    {
        backgroundCollider.SetActive(true);

        messageLabel.text = _messageLabel;

        // Every button is hidden first, so no button from an earlier layout lingers when the box
        // is reused with another style.
        leftCrossNoLabel.gameObject.SetActive(false);
        leftCrossWithLabel.gameObject.SetActive(false);
        rightCrossNoLabel.gameObject.SetActive(false);
        rightCrossWithLabel.gameObject.SetActive(false);
        centreOkButton.gameObject.SetActive(false);

        // A null callback is allowed; the press handlers then only dismiss the box.
        CentreButtonAction = tickAction;
        LeftButtonAction = crossAction;
        RightButtonAction = tickAction;

        // Both labels are written even for styles that don't show them, so the empty defaults
        // clear text from the last spawn.
        leftbuttonLabel.text = _leftbuttonLabel;
        rightButtonLabel.text = _rightButtonLabel;

        switch(_style)
        {
            case Style.OneButtonCentre:
                // The centre button shows its text label instead of the tick sprite only when the
                // left label is exactly "Yes!". Any other text, including the empty default, keeps
                // the tick.
                if (_leftbuttonLabel == "Yes!")
                {
                    centreTickSprite.gameObject.SetActive(false);
                    centreLabel.gameObject.SetActive(true);
                }
                else
                {
                    centreTickSprite.gameObject.SetActive(true);
                    centreLabel.gameObject.SetActive(false);
                }
                centreOkButton.gameObject.SetActive(true);
                break;

            case Style.TwoButtonNoLabel:
                leftCrossNoLabel.gameObject.SetActive(true);
                rightCrossNoLabel.gameObject.SetActive(true);
                break;

            case Style.TwoButtonWithLabels:
                leftCrossWithLabel.gameObject.SetActive(true);
                rightCrossWithLabel.gameObject.SetActive(true);
                break;
            default:
                break;
        }

        // The same tween shows the box here and hides it in DismissWindow by playing in reverse.
        mainAlphaTween.PlayForward();

        // The darkening backdrop is set on every spawn, so it turns off unless requested.
        // DismissWindow leaves it unchanged.
        backgroundDarky.SetActive(useBackDark);
    }

	/// <summary>
	/// Presses the centre button.
	/// </summary>
    public void PressCentreButton()
    {
        // Dismissed first, so a box that the action spawns stays up.
        DismissWindow();
        if (CentreButtonAction != null)
            CentreButtonAction();
    }

	/// <summary>
	/// Presses the left button.
	/// </summary>
    public void PressLeftButton()
    {
        // Dismissed first, so a box that the action spawns stays up.
        DismissWindow();
        if (LeftButtonAction != null)
            LeftButtonAction();
    }

	/// <summary>
	/// Presses the right button.
	/// </summary>
    public void PressRightButton()
    {
        // Dismissed first, so a box that the action spawns stays up.
        DismissWindow();
        if (RightButtonAction != null)
            RightButtonAction();
    }

	/// <summary>
	/// Dismisses the window.
	/// </summary>
    public void DismissWindow()
    {
        // Only fades the box and drops the collider. Buttons, labels and callbacks stay as they
        // are until the next spawn replaces them.
        mainAlphaTween.PlayReverse();
        backgroundCollider.SetActive(false);
    }
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
}
