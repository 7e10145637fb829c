/*
 * Plays the crossbar bring-in or dismiss animation only when the requested state differs from the
 * last one, so repeated calls do nothing.
 */
using UnityEngine;

public class UIController : MonoBehaviour {

    [SerializeField]
    Animator AN_Crossbar;

    bool _state;

	public void TransitionCrossbar(bool state)
    {
        if (state && !_state)
        {
            AN_Crossbar.Play("Crossbar_BringIn");
        }
        else if(!state && _state)
        {
            AN_Crossbar.Play("Crossbar_Dismiss");
        }

        _state = state;
    }
}
