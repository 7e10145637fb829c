/*
 * Fades a UIWidget's alpha between _fadeOut and _fadeIn with iTween, or snaps it straight to
 * either value. Each fade starts from the current alpha and first stops any tweens running on this
 * object. iTween feeds each new value back through iTween_OnUpdate_Value.
 */
using UnityEngine;

public class UITweenAlpha : MonoBehaviour 
{
	private UIWidget _widget;
	[Range(0, 1)]
	public float _fadeOut;
	[Range(0, 1)]
	public float _fadeIn = 1f;
	public float _duration = 0.8f;

	public void FadeIn (GameObject _callback)
	{
		GetWidget();
		float _alpha = _widget.alpha;
		StopTweens();
		// When the fade ends, iTween calls iTween_UITweenFadeIn_OnComplete on the given callback
		// object; FadeOut has no completion call.
		iTween.ValueTo(gameObject, iTween.Hash("name", "UITweenAlpha_FadeIn", "from", _alpha, "to", _fadeIn, "time", _duration, "easetype", "linear", "onupdatetarget", gameObject, "onupdate", "iTween_OnUpdate_Value", "oncompletetarget", _callback, "oncomplete", "iTween_UITweenFadeIn_OnComplete"));
	}

	public void FadeOut ()
    {
        GetWidget();
        float _alpha = _widget.alpha;
        StopTweens();
        iTween.ValueTo(gameObject, iTween.Hash("name", "UITweenAlpha_FadeOut", "from", _alpha, "to", _fadeOut, "time", _duration, "easetype", "linear", "onupdatetarget", gameObject, "onupdate", "iTween_OnUpdate_Value"));
    }

    void StopTweens ()
    {
        iTween.Stop(gameObject, false);
    }

    public void SnapToOut ()
    {
        GetWidget();
        StopTweens();
        _widget.alpha = _fadeOut;
    }

    public void SnapToIn ()
    {
        GetWidget();
        StopTweens();
        _widget.alpha = _fadeIn;
    }

    public void iTween_OnUpdate_Value (float _value)
    {
        _widget.alpha = _value;
    }

    void GetWidget ()
    {
        // The widget is looked up once and then cached. iTween_OnUpdate_Value does not call this
        // itself and relies on a fade having done so.
        if(_widget) return;
        _widget = gameObject.GetComponent<UIWidget>();
    }
}
