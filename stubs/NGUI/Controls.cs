// Stand-in for the NGUI interface library: buttons, toggles, sliders, the event camera and event delegates.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>A callback kept in a list (onClick, onChange …): a delegate, or a method named on a target.</summary>
[Serializable]
public partial class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    public bool oneShot;
    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public bool isValid { get { return mCallback != null || (target != null && !string.IsNullOrEmpty(methodName)); } }

    /// <summary>Runs the callback; a named method is found on the target's type (any visibility, no parameters).</summary>
    public bool Execute()
    {
        if (mCallback != null) { mCallback(); return true; }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
            null, Type.EmptyTypes, null);
        if (m == null) return false;
        m.Invoke(target, null);
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del == null) { list.RemoveAt(i); continue; }
            del.Execute();
            if (i >= list.Count || list[i] != del) continue;
            if (del.oneShot) { list.RemoveAt(i); continue; }
            ++i;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
    {
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        for (int i = 0; i < list.Count; i++)
            if (list[i].mCallback == callback) { list.RemoveAt(i); return true; }
        return false;
    }
}

/// <summary>Colours a target widget by state: defaultColor, hover, pressed, disabledColor.</summary>
public partial class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }

    [NonSerialized] public GameObject tweenTarget;  // null: this object
    public Color hover = new Color(0.88f, 1f, 0.88f, 1f);
    public Color pressed = new Color(0.72f, 0.72f, 0.72f, 1f);
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public float duration = 0.2f;

    protected Color mDefaultColor = Color.white;
    protected State mState = State.Normal;
    protected UIWidget mWidget;
    protected bool mInitDone;

    public State state
    {
        get { return mState; }
        set { SetState(value, false); }
    }

    /// <summary>Colour in the normal state (taken from the target widget on init); setting it recolours a normal button.</summary>
    public Color defaultColor
    {
        get { if (!mInitDone) OnInit(); return mDefaultColor; }
        set
        {
            if (!mInitDone) OnInit();
            mDefaultColor = value;
            State st = mState;
            mState = State.Disabled;
            SetState(st, true);
        }
    }

    public virtual bool isEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    /// <summary>The widget on tweenTarget, looked up again while missing (it may be added after the button).</summary>
    protected UIWidget targetWidget
    {
        get
        {
            if (mWidget == null && tweenTarget != null) mWidget = tweenTarget.GetComponent<UIWidget>();
            return mWidget;
        }
    }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        if (tweenTarget != null) mWidget = tweenTarget.GetComponent<UIWidget>();
        if (mWidget != null) mDefaultColor = mWidget.color;
    }

    protected virtual void Awake()
    {
        if (!mInitDone) OnInit();
    }

    /// <summary>Press (true) and release (false); UICamera.Notify delivers it.</summary>
    protected virtual void OnPress(bool isPressed)
    {
        if (!mInitDone) OnInit();
        if (!isEnabled) return;
        SetState(isPressed ? State.Pressed : State.Normal, false);
    }

    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        if (mState == state) return;
        mState = state;
        UIWidget w = targetWidget;
        if (w == null) return;
        switch (state)
        {
            case State.Hover: w.color = hover; break;
            case State.Pressed: w.color = pressed; break;
            case State.Disabled: w.color = disabledColor; break;
            default: w.color = mDefaultColor; break;
        }
    }
}

/// <summary>A button: state colours and sprites, isEnabled, and the onClick list run by a tap.</summary>
public partial class UIButton : UIButtonColor
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool dragHighlight = false;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    bool mEnabled = true;
    string mNormalSprite;

    UISprite mSprite { get { return targetWidget as UISprite; } }

    /// <summary>Whether the button reacts; a disabled button shows its disabled colour and sprite.</summary>
    public override bool isEnabled
    {
        get { return enabled && mEnabled; }
        set
        {
            if (mEnabled == value) return;
            mEnabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }

    /// <summary>Sprite of the normal state; the target sprite shows it at once while the button is normal.</summary>
    public string normalSprite
    {
        get { if (!mInitDone) OnInit(); return mNormalSprite; }
        set
        {
            if (!mInitDone) OnInit();
            mNormalSprite = value;
            if (mSprite != null && mState == State.Normal) mSprite.spriteName = value;
        }
    }

    protected override void OnInit()
    {
        base.OnInit();
        if (mSprite != null && mNormalSprite == null) mNormalSprite = mSprite.spriteName;
    }

    /// <summary>A tap: runs onClick while enabled, with UIButton.current set to this button.</summary>
    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        if (mSprite == null) return;
        string name = mNormalSprite;
        if (state == State.Hover && !string.IsNullOrEmpty(hoverSprite)) name = hoverSprite;
        else if (state == State.Pressed && !string.IsNullOrEmpty(pressedSprite)) name = pressedSprite;
        else if (state == State.Disabled && !string.IsNullOrEmpty(disabledSprite)) name = disabledSprite;
        if (name != null) mSprite.spriteName = name;
    }
}

/// <summary>A bar showing a value 0..1 on its foreground widget; onChange runs on every change.</summary>
public partial class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;

    [NonSerialized] public UIWidget foregroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public int numberOfSteps = 0;

    protected float mValue = 1f;
    int mFullWidth = -1;

    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            float before = this.value;
            mValue = v;
            if (before == this.value) return;
            ForceUpdate();
            if (current == null)
            {
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = null; }
            }
        }
    }

    /// <summary>Filled sprites show the value as fillAmount; other foregrounds are cut to the value's share of their width.</summary>
    public void ForceUpdate()
    {
        if (foregroundWidget == null) return;
        UISprite sprite = foregroundWidget as UISprite;
        if (sprite != null && sprite.type == UISprite.Type.Filled)
        {
            sprite.fillAmount = value;
            return;
        }
        if (mFullWidth < 0) mFullWidth = foregroundWidget.width;
        foregroundWidget.width = Mathf.RoundToInt(mFullWidth * value);
    }
}

public partial class UISlider : UIProgressBar { }

/// <summary>An on/off switch; in a group (group != 0) turning one on turns the others off.</summary>
public partial class UIToggle : UIWidgetContainer
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    public int group = 0;
    [NonSerialized] public UIWidget activeSprite;
    public bool startsActive = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive;
    bool mStarted;

    /// <summary>Setting false on a grouped toggle is refused unless optionCanBeNone (one must stay on).</summary>
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) { startsActive = value; Set(value, true); }
            else if (group == 0 || value || optionCanBeNone) Set(value, true);
        }
    }

    protected void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected void OnDisable() { list.Remove(this); }

    protected void Start()
    {
        if (mStarted) return;
        mStarted = true;
        mIsActive = !startsActive;
        Set(startsActive, false);
    }

    protected virtual void OnClick()
    {
        if (enabled) value = !value;
    }

    /// <summary>Sets the state; with notify the onChange list runs (UIToggle.current = this).</summary>
    public void Set(bool state, bool notify = true)
    {
        if (!mStarted) { mStarted = true; mIsActive = !state; startsActive = state; }
        if (!list.Contains(this) && enabled) list.Add(this);
        if (mIsActive == state) return;
        if (group != 0 && state)
        {
            for (int i = 0; i < list.Count; )
            {
                UIToggle other = list[i];
                if (other != this && other != null && other.group == group) other.Set(false, notify);
                if (i < list.Count && list[i] != other) continue;
                ++i;
            }
        }
        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        if (notify && current == null)
        {
            UIToggle prev = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = prev; }
        }
    }
}

/// <summary>The camera that turns touches into widget events; Notify delivers one event to an object.</summary>
public partial class UICamera : MonoBehaviour
{
    public static GameObject hoveredObject;
    public static GameObject selectedObject;

    /// <summary>Calls funcName (OnClick, OnPress, OnDrag …) on every script of the object that has it,
    /// with obj as the argument when the method takes one.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || string.IsNullOrEmpty(funcName)) return;
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            if (mb == null || !mb.enabled) continue;
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = Find(t, funcName, obj);
                if (m == null) continue;
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { obj });
                break;
            }
        }
    }

    static MethodInfo Find(Type t, string name, object obj)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        foreach (MethodInfo m in t.GetMethods(flags))
        {
            if (m.Name != name) continue;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 0 && obj == null) return m;
            if (ps.Length == 1 && obj != null && ps[0].ParameterType.IsInstanceOfType(obj)) return m;
        }
        return null;
    }
}
