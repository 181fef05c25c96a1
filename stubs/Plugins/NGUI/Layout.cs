// Stand-in for NGUI's layout and scrolling (UIGrid, UITable, UIScrollView, UIDragScrollView).
using System.Collections.Generic;
using UnityEngine;

public abstract class UILayout : MonoBehaviour
{
    // Lays the children out now and again on the next frame it is asked to
    public bool repositionNow { set { if (value) enabled = true; } }

    void Update()
    {
        Reposition();
        enabled = false;
    }

    // The active children, in order
    protected List<Transform> Children()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (t.gameObject.activeSelf)
                list.Add(t);
        return list;
    }

    public abstract void Reposition();
}

public class UIGrid : UILayout
{
    public float cellWidth = 200f;

    // Cells run right along one line from the grid's origin
    public override void Reposition()
    {
        List<Transform> list = Children();
        for (int i = 0; i < list.Count; i++)
            list[i].localPosition = new Vector3(i * cellWidth, 0f, list[i].localPosition.z);
    }
}

public class UITable : UILayout
{
    // One row, each cell as wide as its child, tops aligned with the table's origin
    public override void Reposition()
    {
        float x = 0f;
        foreach (Transform t in Children())
        {
            Rect b = NGUITools.Bounds(t);
            t.localPosition = new Vector3(x - b.xMin, -b.yMax, t.localPosition.z);
            x += b.width;
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical }

    public Movement movement;
    Vector3 m_startPos;
    Vector2 m_startClip;

    void Awake()
    {
        m_startPos = transform.localPosition;
        m_startClip = GetComponent<UIPanel>()?.clipOffset ?? Vector2.zero;
    }

    public void DisableSpring()
    {
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null)
            sp.enabled = false;
    }

    // Back to where the content started
    public void ResetPosition()
    {
        DisableSpring();
        transform.localPosition = m_startPos;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
            panel.clipOffset = m_startClip;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
