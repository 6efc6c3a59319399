// Stand-in for the NGUI interface library: rects, widgets, labels, sprites and atlases (state and layout, no drawing).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of widgets and panels: alpha and the four anchors.</summary>
public abstract partial class UIRect : MonoBehaviour
{
    /// <summary>One side's anchor: a target and a point on it (relative 0..1) plus an offset in pixels.</summary>
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
    }

    // Set in code only: the engine stand-in must not fill anchor targets with blank placeholders.
    [NonSerialized] public AnchorPoint leftAnchor = new AnchorPoint(0f);
    [NonSerialized] public AnchorPoint rightAnchor = new AnchorPoint(1f);
    [NonSerialized] public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    [NonSerialized] public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }


    public bool isAnchored
    {
        get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
    }

    /// <summary>Rectangle (xMin, yMin, xMax, yMax) in this rect's own space.</summary>
    public abstract Vector4 localRect { get; }

    /// <summary>Re-applies the anchors now.</summary>
    public void UpdateAnchors()
    {
        if (isAnchored) OnAnchor();
    }

    protected virtual void OnAnchor() { }

    /// <summary>Position of a point on the anchor's target, in the space of this rect's parent.</summary>
    protected float AnchorValue(AnchorPoint anchor, bool horizontal, float fallback)
    {
        if (anchor.target == null) return fallback;
        Vector4 r;
        UIRect rect = anchor.target.GetComponent<UIRect>();
        if (rect != null) r = rect.localRect;
        else r = new Vector4(0f, 0f, 0f, 0f);
        Vector3 offset = NGUIMath.RelativePosition(transform.parent, anchor.target);
        float min = horizontal ? r.x + offset.x : r.y + offset.y;
        float max = horizontal ? r.z + offset.x : r.w + offset.y;
        return Mathf.Lerp(min, max, anchor.relative) + anchor.absolute;
    }
}

/// <summary>Base of everything that has a size, a colour and a depth.</summary>
public partial class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100;
    protected int mHeight = 100;
    protected int mDepth = 0;

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; color = c; }
    }

    public virtual int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(value, minWidth); }
    }

    public virtual int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(value, minHeight); }
    }

    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set { mPivot = value; }
    }

    /// <summary>Where the pivot sits in the rectangle: x 0 left .. 1 right, y 0 bottom .. 1 top.</summary>
    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    public override Vector4 localRect
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth;
            float y0 = -po.y * mHeight;
            return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
        }
    }

    /// <summary>Re-applies the anchors at once, for callers that change sizes and need the layout this frame.</summary>
    public void FixedUpdateAnchors()
    {
        UpdateAnchors();
    }

    /// <summary>Sets size and position from the anchors; a side without a target keeps its current place.</summary>
    protected override void OnAnchor()
    {
        Vector3 pos = transform.localPosition;
        Vector4 r = localRect;
        float left = AnchorValue(leftAnchor, true, pos.x + r.x);
        float right = AnchorValue(rightAnchor, true, pos.x + r.z);
        float bottom = AnchorValue(bottomAnchor, false, pos.y + r.y);
        float top = AnchorValue(topAnchor, false, pos.y + r.w);
        Vector2 po = pivotOffset;
        width = Mathf.RoundToInt(right - left);
        height = Mathf.RoundToInt(top - bottom);
        transform.localPosition = new Vector3(Mathf.Lerp(left, right, po.x), Mathf.Lerp(bottom, top, po.y), pos.z);
    }

    /// <summary>Snaps the position to whole pixels (sprites also take their native size).</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
    }
}

/// <summary>A text label. The printed size is measured on each text or font change (no glyphs are drawn).</summary>
public partial class UILabel : UIWidget
{
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    string mText = "";
    Font mTrueTypeFont;
    int mFontSize = 16;
    FontStyle mFontStyle = FontStyle.Normal;
    Overflow mOverflow = Overflow.ShrinkContent;
    int mFinalFontSize = 16;
    Vector2 mPrintedSize;

    public int spacingX = 0;
    public int spacingY = 0;
    public bool supportEncoding = true;

    public string text
    {
        get { return mText; }
        set
        {
            string v = value ?? "";
            if (v == mText) return;
            mText = v;
            ProcessText();
        }
    }

    public Font trueTypeFont
    {
        get { return mTrueTypeFont; }
        set { if (mTrueTypeFont != value) { mTrueTypeFont = value; ProcessText(); } }
    }

    public int fontSize
    {
        get { return mFontSize; }
        set { value = Mathf.Max(1, value); if (mFontSize != value) { mFontSize = value; ProcessText(); } }
    }

    public FontStyle fontStyle
    {
        get { return mFontStyle; }
        set { if (mFontStyle != value) { mFontStyle = value; ProcessText(); } }
    }

    public Overflow overflowMethod
    {
        get { return mOverflow; }
        set { if (mOverflow != value) { mOverflow = value; ProcessText(); } }
    }

    /// <summary>Font size after ShrinkContent has fitted the text into the label.</summary>
    public int finalFontSize { get { return mFinalFontSize; } }

    /// <summary>Measured size of the text at finalFontSize.</summary>
    public Vector2 printedSize { get { return mPrintedSize; } }

    /// <summary>The text without colour/style markup, as it would be printed.</summary>
    public string processedText { get { return supportEncoding ? NGUIText.StripSymbols(mText) : mText; } }

    public override int width
    {
        get { return mWidth; }
        set { if (mWidth != Mathf.Max(value, minWidth)) { base.width = value; ProcessText(); } }
    }

    public override int height
    {
        get { return mHeight; }
        set { if (mHeight != Mathf.Max(value, minHeight)) { base.height = value; ProcessText(); } }
    }

    /// <summary>Measures the text and applies the overflow rule to the size or the font size.</summary>
    public void ProcessText()
    {
        string shown = processedText;
        mFinalFontSize = mFontSize;
        mPrintedSize = NGUIText.Measure(shown, mFinalFontSize, spacingX, spacingY);
        switch (mOverflow)
        {
            case Overflow.ResizeFreely:
                mWidth = Mathf.Max(minWidth, Mathf.RoundToInt(mPrintedSize.x));
                mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mPrintedSize.y));
                break;
            case Overflow.ResizeHeight:
                mPrintedSize = NGUIText.Measure(NGUIText.Wrap(shown, mWidth, mFinalFontSize, spacingX), mFinalFontSize, spacingX, spacingY);
                mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mPrintedSize.y));
                break;
            case Overflow.ShrinkContent:
                while (mFinalFontSize > 1)
                {
                    mPrintedSize = NGUIText.Measure(NGUIText.Wrap(shown, mWidth, mFinalFontSize, spacingX), mFinalFontSize, spacingX, spacingY);
                    if (mPrintedSize.x <= mWidth && mPrintedSize.y <= mHeight) break;
                    mFinalFontSize--;
                }
                break;
            case Overflow.ClampContent:
                mPrintedSize = NGUIText.Measure(NGUIText.Wrap(shown, mWidth, mFinalFontSize, spacingX), mFinalFontSize, spacingX, spacingY);
                mPrintedSize = new Vector2(Mathf.Min(mPrintedSize.x, mWidth), Mathf.Min(mPrintedSize.y, mHeight));
                break;
        }
    }

    public void AssumeNaturalSize()
    {
        mPrintedSize = NGUIText.Measure(processedText, mFontSize, spacingX, spacingY);
        mWidth = Mathf.Max(minWidth, Mathf.RoundToInt(mPrintedSize.x));
        mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(mPrintedSize.y));
    }

    public override void MakePixelPerfect()
    {
        if (mOverflow == Overflow.ResizeFreely) AssumeNaturalSize();
        base.MakePixelPerfect();
    }
}

/// <summary>Text measuring without a font: full-width characters count as one em, others as half.</summary>
public static class NGUIText
{
    static bool IsWide(char c) { return c >= 0x1100 && !(c >= 0xFF61 && c <= 0xFFDC); }

    public static float CharWidth(char c, int size) { return IsWide(c) ? size : size * 0.5f; }

    public static Vector2 Measure(string text, int size, int spacingX, int spacingY)
    {
        if (string.IsNullOrEmpty(text)) return new Vector2(0f, 0f);
        string[] lines = text.Split('\n');
        float w = 0f;
        foreach (string line in lines)
        {
            float lw = 0f;
            foreach (char c in line) lw += CharWidth(c, size) + spacingX;
            if (lw > w) w = lw;
        }
        return new Vector2(w, lines.Length * size + (lines.Length - 1) * spacingY);
    }

    /// <summary>Breaks lines so that none is wider than width.</summary>
    public static string Wrap(string text, int width, int size, int spacingX)
    {
        if (string.IsNullOrEmpty(text)) return text;
        var sb = new System.Text.StringBuilder();
        float lw = 0f;
        foreach (char c in text)
        {
            if (c == '\n') { sb.Append(c); lw = 0f; continue; }
            float cw = CharWidth(c, size) + spacingX;
            if (lw > 0f && lw + cw > width) { sb.Append('\n'); lw = 0f; }
            sb.Append(c);
            lw += cw;
        }
        return sb.ToString();
    }

    /// <summary>Removes [RRGGBB], [-], [b], [/b], [i], [/i], [u], [/u], [s], [/s], [c], [/c], [sub], [sup] markup.</summary>
    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text) || text.IndexOf('[') < 0) return text;
        return System.Text.RegularExpressions.Regex.Replace(text,
            @"\[(?:[0-9A-Fa-f]{6}|[0-9A-Fa-f]{8}|-|/?[biusc]|/?sub|/?sup)\]", "");
    }
}

/// <summary>Size of one sprite in an atlas.</summary>
[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;

    public UISpriteData() { }
    public UISpriteData(string name, int width, int height) { this.name = name; this.width = width; this.height = height; }
}

/// <summary>A sprite sheet: names and sizes of its sprites (no texture).</summary>
public partial class UIAtlas : UnityEngine.Object
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    public UISpriteData GetSprite(string spriteName)
    {
        if (string.IsNullOrEmpty(spriteName)) return null;
        for (int i = 0; i < spriteList.Count; i++)
            if (spriteList[i].name == spriteName) return spriteList[i];
        return null;
    }
}

/// <summary>A sprite from an atlas, by name; Filled sprites show fillAmount of their area.</summary>
public partial class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

    UIAtlas mAtlas;
    string mSpriteName;
    float mFillAmount = 1f;

    public Type type = Type.Simple;

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }

    /// <summary>The atlas entry for spriteName, when the atlas knows it.</summary>
    public UISpriteData GetAtlasSprite()
    {
        return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
    }

    public bool isValid { get { return GetAtlasSprite() != null; } }

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Mathf.Clamp01(value); }
    }

    /// <summary>Simple and Filled sprites take the sprite's native size; all snap to whole pixels.</summary>
    public override void MakePixelPerfect()
    {
        UISpriteData sp = GetAtlasSprite();
        if (sp != null && (type == Type.Simple || type == Type.Filled))
        {
            width = sp.width;
            height = sp.height;
        }
        base.MakePixelPerfect();
    }
}

/// <summary>A widget that shows a Unity Sprite.</summary>
public partial class UI2DSprite : UIWidget
{
    Sprite mSprite;

    public Sprite sprite2D
    {
        get { return mSprite; }
        set { mSprite = value; }
    }
}
