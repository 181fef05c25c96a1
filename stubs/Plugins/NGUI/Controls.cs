// Stand-in for NGUI's controls and helpers (UIEventListener, EventDelegate, UIButtonColor, UIButton, UIInput, UISlider, NGUITools).
using System.Collections.Generic;
using UnityEngine;

// Clicks are fired by whoever clicks (the host): onClick, then the button's onClick list, then the OnClick message.
// Press and drag messages come from UICamera.
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick, onDragStart, onDragEnd;
    public BoolDelegate onPress;

    void OnPress(bool isPressed) { onPress?.Invoke(gameObject, isPressed); }
    void OnDragStart() { onDragStart?.Invoke(gameObject); }
    void OnDragEnd() { onDragEnd?.Invoke(gameObject); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback m_call;

    public EventDelegate(Callback call) { m_call = call; }

    public void Execute() { m_call?.Invoke(); }

    // Handlers may change the list while it runs: run the ones it held when called
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        foreach (EventDelegate d in list.ToArray())
            d?.Execute();
    }

    public static void Set(List<EventDelegate> list, Callback call)
    {
        list.Clear();
        list.Add(new EventDelegate(call));
    }
}

public class UIButtonColor : MonoBehaviour
{
    Color? m_default;

    // The widget's colour in the normal state
    public Color defaultColor
    {
        get
        {
            UIWidget w = GetComponent<UIWidget>();
            return m_default ?? (w != null ? w.color : Color.white);
        }
        set
        {
            m_default = value;
            UIWidget w = GetComponent<UIWidget>();
            if (w != null)
                w.color = value;
        }
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    string m_normalSprite;

    public string normalSprite
    {
        get
        {
            UISprite s = GetComponent<UISprite>();
            return m_normalSprite ?? s?.spriteName;
        }
        set
        {
            m_normalSprite = value;
            UISprite s = GetComponent<UISprite>();
            if (s != null)
                s.spriteName = value;
        }
    }

    // A button takes clicks while its collider is on
    public bool isEnabled
    {
        get
        {
            Collider c = GetComponent<Collider>();
            return enabled && (c == null || c.enabled);
        }
        set
        {
            Collider c = GetComponent<Collider>();
            if (c != null)
                c.enabled = value;
            else
                enabled = value;
        }
    }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    string m_value = "", m_default;

    // The label shows the value, or the text it had at first while the value is empty
    public string value
    {
        get { return m_value; }
        set
        {
            m_value = value ?? "";
            if (label == null)
                return;
            if (m_default == null)
                m_default = label.text;
            label.text = m_value.Length > 0 ? m_value : m_default;
        }
    }
}

public class UISlider : MonoBehaviour
{
    float m_value = 1f;

    public float value { get { return m_value; } set { m_value = Mathf.Clamp01(value); } }
}

public static class NGUITools
{
    public static T FindInParents<T>(GameObject go) where T : Component => go == null ? null : go.GetComponentInParent<T>();
    public static T FindInParents<T>(Transform t) where T : Component => t == null ? null : t.gameObject.GetComponentInParent<T>();

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab, parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    public static void Destroy(Object obj)
    {
        if (obj is GameObject go)
            go.transform.parent = null;
        Object.Destroy(obj);
    }

    // Widgets find their parents when asked (UIRect.parent); nothing is cached that would need refreshing
    public static void MarkParentAsChanged(GameObject go) { }

    // Bounds of the active widgets at and under t, in t's space (widgets are centred on their positions)
    internal static Rect Bounds(Transform t)
    {
        bool any = false;
        float x0 = 0f, y0 = 0f, x1 = 0f, y1 = 0f;
        foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
        {
            Vector3 a = t.InverseTransformPoint(w.transform.TransformPoint(new Vector3(-w.width, -w.height) * 0.5f));
            Vector3 b = t.InverseTransformPoint(w.transform.TransformPoint(new Vector3(w.width, w.height) * 0.5f));
            x0 = Mathf.Min(any ? x0 : a.x, Mathf.Min(a.x, b.x));
            y0 = Mathf.Min(any ? y0 : a.y, Mathf.Min(a.y, b.y));
            x1 = Mathf.Max(any ? x1 : a.x, Mathf.Max(a.x, b.x));
            y1 = Mathf.Max(any ? y1 : a.y, Mathf.Max(a.y, b.y));
            any = true;
        }
        return new Rect(x0, y0, x1 - x0, y1 - y0);
    }
}
