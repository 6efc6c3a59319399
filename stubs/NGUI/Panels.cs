// Stand-in for the NGUI interface library: panels, scroll views, springs, grids and centring (layout state, no drawing).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A drawing layer: depth, render order, alpha and an optional clip rectangle that can be offset.</summary>
public partial class UIPanel : UIRect
{
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

    float mAlpha = 1f;
    int mDepth = 0;
    int mSortingOrder = 0;
    Vector2 mClipOffset = new Vector2(0f, 0f);
    Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

    public Clipping clipping = Clipping.None;
    public Vector2 clipSoftness = new Vector2(4f, 4f);
    public int startingRenderQueue = 3000;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set { mDepth = value; }
    }

    public int sortingOrder
    {
        get { return mSortingOrder; }
        set { mSortingOrder = value; }
    }

    /// <summary>Shift of the clip rectangle; scroll views move it against the panel's position.</summary>
    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    /// <summary>Clip rectangle as centre (x, y) and size (z, w).</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    /// <summary>Size of the visible area: the clip size, or the screen when the panel does not clip.</summary>
    public Vector2 GetViewSize()
    {
        if (clipping != Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        return new Vector2(Screen.width, Screen.height);
    }

    /// <summary>Visible rectangle (xMin, yMin, xMax, yMax) in the panel's space.</summary>
    public override Vector4 localRect
    {
        get
        {
            Vector2 size = GetViewSize();
            float cx = (clipping != Clipping.None ? mClipRange.x : 0f) + mClipOffset.x;
            float cy = (clipping != Clipping.None ? mClipRange.y : 0f) + mClipOffset.y;
            return new Vector4(cx - size.x * 0.5f, cy - size.y * 0.5f, cx + size.x * 0.5f, cy + size.y * 0.5f);
        }
    }
}

/// <summary>Moves a panel (and its clip offset) towards a target position; added by UICenterOnChild.</summary>
public partial class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;
    public Action onFinished;

    /// <summary>Starts (or retargets) the spring on the panel's object.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    protected void Update()
    {
        Step(Time.deltaTime);
    }

    /// <summary>One spring step; ends on the target and turns itself off.</summary>
    public void Step(float deltaTime)
    {
        Vector3 before = transform.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, deltaTime);
        if ((after - target).sqrMagnitude < 0.01f) after = target;
        UIScrollView sv = GetComponent<UIScrollView>();
        if (sv != null) sv.MoveRelative(after - before);
        else transform.localPosition = after;
        if (after == target)
        {
            enabled = false;
            if (onFinished != null) onFinished();
        }
    }
}

/// <summary>A dragged, clipped area: moves its panel and keeps the clip offset opposite, so content stays put on screen.</summary>
public partial class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }

    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public float momentumAmount = 35f;
    public Vector2 contentPivotOffset = new Vector2(0f, 1f);
    public Vector3 currentMomentum;

    UIPanel mPanel;
    bool mDragging;
    Vector3 mBoundsMin, mBoundsMax;
    bool mHasBounds;

    public UIPanel panel
    {
        get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; }
    }

    /// <summary>True between a press and its release (see Press).</summary>
    public bool isDragging { get { return mDragging; } }

    public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
    public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

    /// <summary>Starts or ends a drag; ending it lets UICenterOnChild pick the nearest page.</summary>
    public void Press(bool pressed)
    {
        if (!enabled) { mDragging = false; return; }
        mDragging = pressed;
        if (pressed) { DisableSpring(); currentMomentum = Vector3.zero; }
        else
        {
            UICenterOnChild center = GetComponentInChildren<UICenterOnChild>();
            if (center != null) center.Recenter();
        }
    }

    /// <summary>Drags by a delta in the panel's space, along the allowed axes.</summary>
    public void Drag(Vector2 delta)
    {
        if (!enabled || !mDragging) return;
        Vector3 d = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
        MoveRelative(d);
        currentMomentum = Vector3.Lerp(currentMomentum, currentMomentum + d * (0.01f * momentumAmount), 0.67f);
    }

    /// <summary>Measures the active widgets under this object.</summary>
    public void UpdateBounds()
    {
        mHasBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform, out mBoundsMin, out mBoundsMax);
    }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
    }

    /// <summary>Moves the panel by an offset and shifts the clip the other way.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        if (panel != null)
        {
            Vector2 co = panel.clipOffset;
            panel.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
        }
    }

    /// <summary>Scrolls so that the view shows the content at a fraction: 0,0 = top left edge, 1,1 = bottom right.</summary>
    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        if (panel == null) return;
        if (!mHasBounds) UpdateBounds();
        if (!mHasBounds) return;
        Vector4 view = panel.localRect;
        float viewW = view.z - view.x, viewH = view.w - view.y;
        float cw = mBoundsMax.x - mBoundsMin.x, ch = mBoundsMax.y - mBoundsMin.y;
        // Content smaller than the view sits at the view's top-left; larger content is scrolled by the fraction.
        float left = cw > viewW ? mBoundsMin.x + (cw - viewW) * x : mBoundsMin.x;
        float top = ch > viewH ? mBoundsMax.y - (ch - viewH) * y : mBoundsMax.y;
        float dx = canMoveHorizontally ? left - view.x : 0f;
        float dy = canMoveVertically ? top - view.w : 0f;
        MoveRelative(new Vector3(-dx, -dy, 0f));
    }

    /// <summary>Back to the start of the content.</summary>
    public void ResetPosition()
    {
        UpdateBounds();
        currentMomentum = Vector3.zero;
        DisableSpring();
        SetDragAmount(0f, 0f, false);
    }

    protected void LateUpdate()
    {
        if (mDragging || currentMomentum.sqrMagnitude < 0.0001f) return;
        MoveRelative(NGUIMath.SpringDampen(ref currentMomentum, 9f, Time.deltaTime));
    }
}

/// <summary>Forwards drags on its object to a scroll view.</summary>
public partial class UIDragScrollView : MonoBehaviour
{
    [NonSerialized] public UIScrollView scrollView;  // null: the nearest in the parents

    UIScrollView target
    {
        get { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); return scrollView; }
    }

    protected virtual void OnPress(bool pressed)
    {
        if (enabled && target != null) target.Press(pressed);
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (enabled && target != null) target.Drag(delta);
    }
}

/// <summary>Base of the containers that react to presses.</summary>
public partial class UIWidgetContainer : MonoBehaviour { }

/// <summary>Places its children on a grid of cellWidth × cellHeight, maxPerLine to a line.</summary>
public partial class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow = false;
    public Comparison<Transform> onCustomSort;
    public Action onReposition;

    /// <summary>The children that take a cell, in sorted order.</summary>
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || (t.gameObject != null && t.gameObject.activeSelf)) list.Add(t);
        }
        switch (sorting)
        {
            case Sorting.Alphabetic: list.Sort((a, b) => string.CompareOrdinal(a.name, b.name)); break;
            case Sorting.Horizontal: list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x)); break;
            case Sorting.Vertical: list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y)); break;
            case Sorting.Custom: if (onCustomSort != null) list.Sort(onCustomSort); break;
        }
        return list;
    }

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        int x = 0, y = 0;
        for (int i = 0; i < list.Count; i++)
        {
            Transform t = list[i];
            Vector3 pos = t.localPosition;
            if (arrangement == Arrangement.Horizontal) t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, pos.z);
            else t.localPosition = new Vector3(cellWidth * y, -cellHeight * x, pos.z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (onReposition != null) onReposition();
    }

    protected void Start()
    {
        Reposition();
    }

    protected void Update()
    {
        if (repositionNow) Reposition();
    }
}

/// <summary>Centres the scroll view on one of its children (a page) and reports it.</summary>
public partial class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    public OnCenterCallback onCenter;
    public Action onFinished;

    GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    UIScrollView scrollView { get { return NGUITools.FindInParents<UIScrollView>(gameObject); } }

    /// <summary>Centres on the active child nearest to the middle of the view.</summary>
    public void Recenter()
    {
        UIScrollView sv = scrollView;
        if (sv == null || sv.panel == null) return;
        Vector4 view = sv.panel.localRect;
        Vector3 centre = new Vector3((view.x + view.z) * 0.5f, (view.y + view.w) * 0.5f, 0f);
        Transform best = null;
        float bestDist = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (t.gameObject == null || !t.gameObject.activeSelf) continue;
            Vector3 p = NGUIMath.RelativePosition(sv.transform, t);
            float d = (new Vector3(p.x, p.y, 0f) - centre).sqrMagnitude;
            if (d < bestDist) { bestDist = d; best = t; }
        }
        if (best != null) CenterOn(best);
    }

    /// <summary>Springs the scroll view so the target sits in the middle of the view, then calls onCenter.</summary>
    public void CenterOn(Transform target)
    {
        UIScrollView sv = scrollView;
        if (sv == null || target == null) return;
        UIPanel panel = sv.panel;
        Vector4 view = panel != null ? panel.localRect : new Vector4(0f, 0f, 0f, 0f);
        Vector3 centre = new Vector3((view.x + view.z) * 0.5f, (view.y + view.w) * 0.5f, 0f);
        Vector3 p = NGUIMath.RelativePosition(sv.transform, target);
        Vector3 offset = new Vector3(sv.canMoveHorizontally ? p.x - centre.x : 0f, sv.canMoveVertically ? p.y - centre.y : 0f, 0f);
        sv.currentMomentum = Vector3.zero;
        mCenteredObject = target.gameObject;
        SpringPanel sp = SpringPanel.Begin(sv.gameObject, sv.transform.localPosition - offset, springStrength);
        sp.onFinished = onFinished;
        if (onCenter != null) onCenter(mCenteredObject);
    }
}
