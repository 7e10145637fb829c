// Stand-in for the NGUI UI kit's controls (UIProgressBar, UIButton, UITable, UIScrollView, UICenterOnChild, SpringPanel): the bar, the button (its colour and its onClick handlers) and centring hold their values, and a horizontal drag over the scroll view a centre-on-child sits in centres its next child (drag left) or previous one (drag right) (working); layout and scrolling are plain stand-ins.
using System.Collections.Generic;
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
    // What a tap on the button runs, as wired in the inspector.
    public List<EventDelegate> onClick = new List<EventDelegate>();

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

    Vector3 mPress;
    bool mPressed;

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
    }

    // On release of a horizontal drag over its scroll view, centres the child after (drag left) or
    // before (drag right) the centred one.
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            mPress = Input.mousePosition;
            mPressed = true;
        }
        if (!mPressed || Input.GetMouseButton(0)) return;
        mPressed = false;
        Vector3 drag = Input.mousePosition - mPress;
        if (GetComponentInParent<UIScrollView>() == null || transform.childCount == 0 || Mathf.Abs(drag.x) <= Mathf.Abs(drag.y)) return;
        int i = -1;
        for (int c = 0; c < transform.childCount; c++)
            if (transform.GetChild(c).gameObject == centeredObject) i = c;
        CenterOn(transform.GetChild(Mathf.Clamp(drag.x < 0 ? i + 1 : i - 1, 0, transform.childCount - 1)));
    }
}

public class SpringPanel : MonoBehaviour
{
}
