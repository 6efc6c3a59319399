// Stand-in for the NGUI interface library: BetterList, NGUIMath and NGUITools helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A growable array with a public size.</summary>
public partial class BetterList<T> : IEnumerable<T>
{
    public T[] buffer;
    public int size = 0;

    public T this[int i]
    {
        get
        {
            if (i < 0 || i >= size) throw new ArgumentOutOfRangeException("i");
            return buffer[i];
        }
        set
        {
            if (i < 0 || i >= size) throw new ArgumentOutOfRangeException("i");
            buffer[i] = value;
        }
    }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) Array.Resize(ref buffer, buffer == null ? 32 : Math.Max(buffer.Length << 1, 32));
        buffer[size++] = item;
    }

    public bool Contains(T item) { return IndexOf(item) >= 0; }

    public int IndexOf(T item)
    {
        if (buffer == null) return -1;
        return Array.IndexOf(buffer, item, 0, size);
    }

    public bool Remove(T item)
    {
        int i = IndexOf(item);
        if (i < 0) return false;
        RemoveAt(i);
        return true;
    }

    public void RemoveAt(int index)
    {
        if (index < 0 || index >= size) throw new ArgumentOutOfRangeException("index");
        --size;
        Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }

    public void Clear() { size = 0; if (buffer != null) Array.Clear(buffer, 0, buffer.Length); }

    public T[] ToArray()
    {
        T[] arr = new T[size];
        if (size > 0) Array.Copy(buffer, arr, size);
        return arr;
    }

    public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; i++) yield return buffer[i]; }
    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
}

public static partial class NGUIMath
{
    /// <summary>
    /// Velocity that decays by (1 - strength/1000) every millisecond. Returns the distance covered in
    /// deltaTime (velocity counts per 1/60 s, so 0.06 per millisecond) and lowers velocity to what is left.
    /// </summary>
    public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        float keep = Mathf.Clamp01(1f - strength * 0.001f);
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float left = Mathf.Pow(keep, ms);
        // Sum of keep^k for k = 0..ms-1: the share of each millisecond's travel.
        float sum = keep < 1f ? (1f - left) / (1f - keep) : ms;
        Vector3 travelled = velocity * (sum * 0.06f);
        velocity = velocity * left;
        return travelled;
    }

    /// <summary>Moves from towards to, closing the gap exponentially at the given strength per second.</summary>
    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        float t = 1f - Mathf.Exp(-strength * deltaTime);
        return from + (to - from) * t;
    }

    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        return from + (to - from) * (1f - Mathf.Exp(-strength * deltaTime));
    }

    /// <summary>Pivot as a fraction of the rectangle: x 0 left .. 1 right, y 0 bottom .. 1 top.</summary>
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        float x = 0.5f, y = 0.5f;
        if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.BottomLeft) x = 0f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) x = 1f;
        if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) y = 1f;
        else if (pv == UIWidget.Pivot.BottomLeft || pv == UIWidget.Pivot.Bottom || pv == UIWidget.Pivot.BottomRight) y = 0f;
        return new Vector2(x, y);
    }

    /// <summary>
    /// Position of target in the space of relativeTo (positions and scales along the parent chain;
    /// rotation is not applied). A null relativeTo or one that is not an ancestor uses world positions.
    /// </summary>
    public static Vector3 RelativePosition(Transform relativeTo, Transform target)
    {
        if (target == null) return Vector3.zero;
        Vector3 p = Vector3.zero;
        Vector3 scale = Vector3.one;
        Transform t = target;
        while (t != null && t != relativeTo)
        {
            Vector3 ls = t.localScale;
            p = new Vector3(p.x * ls.x, p.y * ls.y, p.z * ls.z) + t.localPosition;
            t = t.parent;
        }
        if (t == relativeTo) return p;
        // Not an ancestor: compare world positions.
        Vector3 w = target.position - relativeTo.position;
        Vector3 rs = relativeTo.lossyScale;
        return new Vector3(rs.x != 0f ? w.x / rs.x : w.x, rs.y != 0f ? w.y / rs.y : w.y, rs.z != 0f ? w.z / rs.z : w.z);
    }

    /// <summary>Bounds (min, max) of the active widgets under content, in the space of relativeTo.</summary>
    public static bool CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, out Vector3 min, out Vector3 max)
    {
        min = new Vector3(float.MaxValue, float.MaxValue, 0f);
        max = new Vector3(float.MinValue, float.MinValue, 0f);
        bool any = false;
        Collect(relativeTo, content, ref min, ref max, ref any, true);
        if (!any) { min = Vector3.zero; max = Vector3.zero; }
        return any;
    }

    static void Collect(Transform relativeTo, Transform t, ref Vector3 min, ref Vector3 max, ref bool any, bool isRoot)
    {
        if (t.gameObject == null || !t.gameObject.activeSelf) return;
        if (!isRoot)
        {
            UIWidget w = t.GetComponent<UIWidget>();
            if (w != null && w.enabled)
            {
                Vector3 p = RelativePosition(relativeTo, t);
                Vector4 r = w.localRect;
                Vector3 s = ScaleTo(relativeTo, t);
                min = new Vector3(Mathf.Min(min.x, p.x + r.x * s.x), Mathf.Min(min.y, p.y + r.y * s.y), 0f);
                max = new Vector3(Mathf.Max(max.x, p.x + r.z * s.x), Mathf.Max(max.y, p.y + r.w * s.y), 0f);
                any = true;
            }
        }
        for (int i = 0; i < t.childCount; i++) Collect(relativeTo, t.GetChild(i), ref min, ref max, ref any, false);
    }

    static Vector3 ScaleTo(Transform relativeTo, Transform t)
    {
        Vector3 s = Vector3.one;
        for (; t != null && t != relativeTo; t = t.parent)
        {
            Vector3 ls = t.localScale;
            s = new Vector3(s.x * ls.x, s.y * ls.y, s.z * ls.z);
        }
        return s;
    }
}

public static partial class NGUITools
{
    /// <summary>The first T on the object or one of its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}
