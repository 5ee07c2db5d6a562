// Stand-in for NGUI's widgets (UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel,
// UIPanel, UIInput, UIScrollView, UIWidgetContainer, UIGrid, UIAtlas): they hold what is set;
// nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public int absolute;
    }

    public AnchorPoint topAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
}

public class UIWidget : UIRect
{
    private Color mColor = Color.white;
    private int mWidth = 100;
    private int mHeight = 100;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public int width
    {
        get { return mWidth; }
        set { mWidth = value; }
    }

    public int height
    {
        get { return mHeight; }
        set { mHeight = value; }
    }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    // No panel clips here: a widget is visible while it is enabled, active and not transparent.
    public bool isVisible
    {
        get { return enabled && gameObject.activeSelf && mColor.a > 0.001f; }
    }
}

public abstract class UIBasicSprite : UIWidget
{
}

public class UISprite : UIBasicSprite
{
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture { get; set; }
}

public class UILabel : UIWidget
{
    private string mText = "";
    private int mFontSize = 16;

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { mFontSize = value; }
    }

    public int spacingX { get; set; }

    // The line spacing; the stand-in's labels have none.
    public float effectiveSpacingY
    {
        get { return 0f; }
    }

    // No glyphs are laid out, so the label keeps its size.
    public void ProcessText()
    {
    }

    public void UpdateNGUIText()
    {
    }
}

public class UIPanel : UIRect
{
    private float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value; }
    }

    public Vector2 clipOffset { get; set; }

    // The clip region comes from the scene, which is not written: an empty view.
    public Vector2 GetViewSize()
    {
        return new Vector2(0f, 0f);
    }
}

public class UIInput : MonoBehaviour
{
    private string mValue = "";

    public string value
    {
        get { return mValue; }
        set { mValue = value; }
    }
}

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragVectorNotification(Vector2 totalDelta);

    public OnDragVectorNotification onDragBegan;
    public OnDragVectorNotification onDragEnded;
}

public class UIWidgetContainer : MonoBehaviour
{
}

public class UIGrid : UIWidgetContainer
{
}

public class UIAtlas : MonoBehaviour
{
}
