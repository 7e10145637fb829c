// Stand-in for the NGUI UI kit's widgets and panels (UIRect, UIWidget, sprites, texture, label, UIPanel, UIRoot): a working replacement that holds their values; nothing is drawn.
using UnityEngine;

/// <summary>
/// Holds each widget's size, colour, material, texture and text as plain values, while the drawing
/// methods below do nothing.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();

    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    [SerializeField] protected Material mMat;
    [SerializeField] protected Shader mShader;

    protected int mWidth = 100;
    protected int mHeight = 100;
    Color mColor = Color.white;
    AspectRatioSource mKeep = AspectRatioSource.Free;
    float mAspectRatio = 1f;

    public int depth { get; set; }

    public Pivot pivot { get; set; } = Pivot.Center;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    // Width and height follow each other by the ratio they had when the aspect ratio was locked.
    public AspectRatioSource keepAspectRatio
    {
        get { return mKeep; }
        set
        {
            mKeep = value;
            if (value != AspectRatioSource.Free && mHeight != 0) mAspectRatio = (float)mWidth / mHeight;
        }
    }

    public int width
    {
        get { return mWidth; }
        set
        {
            mWidth = value;
            if (mKeep == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / mAspectRatio);
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            mHeight = value;
            if (mKeep == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * mAspectRatio);
        }
    }

    public Material material
    {
        get { return mMat; }
        set { mMat = value; }
    }

    public Shader shader
    {
        get { return mShader; }
        set { mShader = value; }
    }

    // The panel that draws this widget: the nearest one up the hierarchy, else a new one on the
    // root, as the kit makes one when a widget has none.
    public UIPanel panel
    {
        get
        {
            for (Transform t = transform; ; t = t.parent)
            {
                UIPanel p = t.GetComponent<UIPanel>();
                if (p != null) return p;
                if (t.parent == null) return t.gameObject.AddComponent<UIPanel>();
            }
        }
    }

    /// <summary>
    /// Empty here, unlike NGUI, whose widget version snaps the widget's position and size to whole
    /// screen pixels.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
    }

    /// <summary>
    /// Empty here; in NGUI this marks the widget so its panel rebuilds the widget's geometry.
    /// </summary>
    public void MarkAsChanged()
    {
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    float mFillAmount = 1f;

    public Flip flip { get; set; }

    public bool invert { get; set; }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    public string spriteName { get; set; }
}

public class UI2DSprite : UIBasicSprite
{
    [SerializeField] protected Sprite mSprite;

    public Sprite sprite2D
    {
        get { return mSprite; }
        set { mSprite = value; }
    }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] protected Texture mTexture;

    public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture
    {
        get { return mTexture; }
        set { mTexture = value; }
    }

    // Sizes the widget to the shown part of its texture.
    public override void MakePixelPerfect()
    {
        if (mTexture == null) return;
        mWidth = Mathf.RoundToInt(mTexture.width * uvRect.width);
        mHeight = Mathf.RoundToInt(mTexture.height * uvRect.height);
    }
}

public class UILabel : UIWidget
{
    public string text { get; set; } = "";

    public Color effectColor { get; set; } = Color.black;
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    /// <summary>
    /// Empty here, unlike NGUI, where the panel rebuilds all of its draw calls.
    /// </summary>
    public void RebuildAllDrawCalls()
    {
    }

    public void Refresh()
    {
    }
}

public class UIRoot : MonoBehaviour
{
}
