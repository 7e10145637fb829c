// Stand-in for the NGUI UI kit's controls (UIProgressBar, UIButton, UITable, UIScrollView, UICenterOnChild, SpringPanel): the bar, button and centring hold their values (working); layout and scrolling are plain stand-ins.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}

public class UIButton : MonoBehaviour
{
    bool mInit;
    Color mDefaultColor;

    // The colour of the button's widget at rest; setting it recolours the widget.
    public Color defaultColor
    {
        get
        {
            Init();
            return mDefaultColor;
        }
        set
        {
            Init();
            mDefaultColor = value;
            UIWidget w = GetComponent<UIWidget>();
            if (w != null) w.color = value;
        }
    }

    void Init()
    {
        if (mInit) return;
        mInit = true;
        UIWidget w = GetComponent<UIWidget>();
        mDefaultColor = w != null ? w.color : Color.white;
    }
}

public class UITable : MonoBehaviour
{
    public void Reposition()
    {
    }
}

public class UIScrollView : MonoBehaviour
{
    public bool isDragging;

    public Vector3 currentMomentum;

    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

    public void ResetPosition()
    {
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject { get; private set; }

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
    }
}

public class SpringPanel : MonoBehaviour
{
}
