// Stand-in for NGUI's UIRoot, UICamera (hit tests, press and drag messages from the mouse) and drag and drop (UIDragDropItem, UIDragDropContainer).
using System.Collections.Generic;
using UnityEngine;

// The UI's root: its space measures manualHeight units over the screen's height, from the screen's centre
public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
}

// Sits at or under the UI root.
// Each frame it turns the mouse into OnPress / OnDragStart / OnDrag / OnDragEnd messages to the object hit at the press;
// clicks are fired by the host, not from here.
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos, totalDelta;
        public GameObject current, pressed, dragged, last;
        public bool dragStarted;
    }

    public static MouseOrTouch currentTouch;
    public static GameObject hoveredObject;
    public float mouseDragThreshold = 4f;

    static readonly List<UICamera> s_list = new List<UICamera>();

    void OnEnable() { s_list.Add(this); }
    void OnDisable() { s_list.Remove(this); }

    // The enabled collider under the point whose widget is drawn on top (panel depth first, then widget depth)
    GameObject Hit(Vector3 screen)
    {
        UIRoot ui = transform.root.GetComponent<UIRoot>();
        float unit = ui != null ? (float)ui.manualHeight / Screen.height : 1f;
        Vector3 p = transform.root.TransformPoint(new Vector3(screen.x - Screen.width * 0.5f, screen.y - Screen.height * 0.5f) * unit);
        GameObject best = null;
        int bestDepth = int.MinValue;
        foreach (Collider c in transform.root.GetComponentsInChildren<Collider>())
        {
            if (!c.enabled)
                continue;
            UIWidget w = c.GetComponent<UIWidget>();
            bool inside;
            if (w != null)
            {
                Vector3 q = c.transform.InverseTransformPoint(p);
                inside = Mathf.Abs(q.x) <= w.width * 0.5f && Mathf.Abs(q.y) <= w.height * 0.5f;
            }
            else
            {
                Bounds b = c.bounds;
                inside = b.Contains(new Vector3(p.x, p.y, b.center.z));
            }
            UIPanel panel = c.GetComponentInParent<UIPanel>();
            int depth = (panel != null ? panel.depth * 1000 : 0) + (w != null ? w.depth : 0);
            if (inside && depth >= bestDepth)
            {
                best = c.gameObject;
                bestDepth = depth;
            }
        }
        return best;
    }

    public static bool Raycast(Vector3 screenPos)
    {
        hoveredObject = s_list.Count > 0 ? s_list[0].Hit(screenPos) : null;
        return hoveredObject != null;
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
            go.SendMessage(funcName, obj);
    }

    void Update()
    {
        if (s_list[0] != this)
            return;
        Vector2 pos = Input.mousePosition;
        MouseOrTouch t = currentTouch;
        if (Input.GetMouseButtonDown(0))
        {
            Raycast(pos);
            t = currentTouch = new MouseOrTouch { pos = pos, pressed = hoveredObject, current = hoveredObject, last = hoveredObject };
            Notify(t.pressed, "OnPress", true);
        }
        else if (t != null && Input.GetMouseButton(0))
        {
            Vector2 delta = pos - t.pos;
            t.pos = pos;
            t.totalDelta += delta;
            if (!t.dragStarted && t.totalDelta.magnitude > mouseDragThreshold)
            {
                t.dragStarted = true;
                t.dragged = t.pressed;
                Notify(t.dragged, "OnDragStart", null);
            }
            if (t.dragStarted && delta != Vector2.zero)
                Notify(t.dragged, "OnDrag", delta);
        }
        if (t != null && Input.GetMouseButtonUp(0))
        {
            Raycast(pos);
            if (t.dragStarted)
                Notify(t.dragged, "OnDragEnd", null);
            Notify(t.pressed, "OnPress", false);
            currentTouch = null;
        }
    }
}

public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}

// Pressed and dragged through UICamera's messages: it follows the drag and, on release, is dropped where the subclass says
public abstract class UIDragDropItem : MonoBehaviour
{
    public bool cloneOnDrag, interactable = true;

    public static List<UIDragDropItem> draggedItems = new List<UIDragDropItem>();

    protected Transform mTrans, mParent;
    protected Collider mCollider;
    protected Collider2D mCollider2D;
    protected UIButton mButton;
    protected UIDragScrollView mDragScrollView;
    protected UIGrid mGrid;
    protected UITable mTable;
    protected UICamera.MouseOrTouch mTouch;
    protected bool mPressed, mDragging;

    protected void Start()
    {
        mTrans = transform;
        mCollider = GetComponent<Collider>();
        mCollider2D = GetComponent<Collider2D>();
        mButton = GetComponent<UIButton>();
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    void OnPress(bool isPressed)
    {
        mPressed = isPressed;
        if (isPressed)
            mTouch = UICamera.currentTouch;
    }

    void OnDragStart()
    {
        if (mPressed)
            StartDragging();
    }

    void OnDrag(Vector2 delta)
    {
        if (mDragging)
            mTrans.localPosition += (Vector3)delta;
    }

    void OnDragEnd()
    {
        if (!mDragging)
            return;
        mDragging = false;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    public abstract void StartDragging();

    protected void OnClone(GameObject original) { }

    // Lets go of its collider while it is carried, so that the drop finds what lies beneath
    protected virtual void OnDragDropStart()
    {
        draggedItems.Add(this);
        if (mButton != null)
            mButton.isEnabled = false;
        else if (mCollider != null)
            mCollider.enabled = false;
        if (mDragScrollView != null)
            mDragScrollView.enabled = false;
        mParent = mTrans.parent;
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
    }

    protected abstract void OnDragDropRelease(GameObject surface);

    protected abstract void OnDragDropEnd();

    void EnableDragScrollView() { mDragScrollView.enabled = true; }
}
