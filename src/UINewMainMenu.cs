/*
 * Fades the main menu's CanvasGroup in or out at three alpha units per second, about a third of a
 * second for a full fade. Show and Hide set the target state and interactivity, and Update moves
 * the alpha until it settles at 1 or 0.
 */
using UnityEngine;

public class UINewMainMenu : MonoBehaviour {

    enum States
    {
        Show,
        Hiding,
        Hide,
        Showing

    }

    [SerializeField]
    GameObject sEPC;

    States state;

    CanvasGroup canvasGroup;
    GameObject container;

    float canvasGroupAlphaSpeed = 3f;
    
    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        container = transform.FindChild("Container").gameObject;

        canvasGroup.alpha = 0;
        // Starting in Hiding at alpha 0 makes the first Update settle on Hide and deactivate the
        // container.
        state = States.Hiding;

        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    void Update()
    {
        if (state == States.Hiding)
        {
            float alpha = Mathf.Max(0, canvasGroup.alpha - (canvasGroupAlphaSpeed * Time.deltaTime));
            canvasGroup.alpha = alpha;

            if(alpha == 0)
            {
                state = States.Hide;
                container.SetActive(false);
                
            }
        }
        else if(state == States.Showing)
        {
            float alpha = Mathf.Min(1, canvasGroup.alpha + (canvasGroupAlphaSpeed * Time.deltaTime));
            canvasGroup.alpha = alpha;

            if (alpha == 1)
            {
                state = States.Show;
            }
        }

    }

    public void Hide()
    {
        state = States.Hiding;

        // Input is cut off at once, but the container is deactivated only when the fade reaches
        // zero.
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }

    public void Show()
    {
        
        if(!sEPC.activeSelf)
            sEPC.SetActive(true);

        state = States.Showing;

        container.SetActive(true);

        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

}
