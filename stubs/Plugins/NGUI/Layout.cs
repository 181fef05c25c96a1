// Stand-in for NGUI's layout and scrolling (UIGrid, UITable, UIScrollView, UIDragScrollView).
using System.Collections.Generic;
using UnityEngine;

public abstract class UILayout : MonoBehaviour
{
    public enum Sorting { None, Alphabetic }

    public bool hideInactive = true;
    public Sorting sorting;

    // Lays the children out now and again on the next frame it is asked to
    public bool repositionNow { set { if (value) enabled = true; } }

    protected virtual void Start()
    {
        Reposition();
        enabled = false;
    }

    protected virtual void Update()
    {
        Reposition();
        enabled = false;
    }

    protected List<Transform> Children()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeSelf)
                list.Add(t);
        if (sorting == Sorting.Alphabetic)
            list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }

    public abstract void Reposition();
}

public class UIGrid : UILayout
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement;
    public float cellWidth = 200f, cellHeight = 200f;
    public int maxPerLine;

    // Cells run along a line from the grid's origin (right, or down), wrapping after maxPerLine
    public override void Reposition()
    {
        List<Transform> list = Children();
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i, across = maxPerLine > 0 ? i / maxPerLine : 0;
            Vector3 p = arrangement == Arrangement.Horizontal ? new Vector3(along * cellWidth, -across * cellHeight) : new Vector3(across * cellWidth, -along * cellHeight);
            p.z = list[i].localPosition.z;
            list[i].localPosition = p;
        }
    }
}

public class UITable : UILayout
{
    public int columns;
    public Vector2 padding;

    // Rows of `columns` cells (one row if 0), each column as wide and each row as tall as its largest child plus padding
    public override void Reposition()
    {
        List<Transform> list = Children();
        int n = list.Count, cols = columns > 0 ? columns : Mathf.Max(n, 1);
        var b = new Rect[n];
        float[] colW = new float[cols], rowH = new float[(n + cols - 1) / cols];
        for (int i = 0; i < n; i++)
        {
            b[i] = NGUITools.Bounds(list[i]);
            colW[i % cols] = Mathf.Max(colW[i % cols], b[i].width + 2f * padding.x);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], b[i].height + 2f * padding.y);
        }
        float x = 0f, y = 0f;
        for (int i = 0; i < n; i++)
        {
            if (i % cols == 0)
            {
                x = 0f;
                y = i == 0 ? 0f : y + rowH[i / cols - 1];
            }
            list[i].localPosition = new Vector3(x + padding.x - b[i].xMin, -y - padding.y - b[i].yMax, list[i].localPosition.z);
            x += colW[i % cols];
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }

    public Movement movement;
    Vector3 m_startPos;
    Vector2 m_startClip;
    UIPanel m_panel;

    public UIPanel panel => m_panel != null ? m_panel : m_panel = GetComponent<UIPanel>();

    void Awake()
    {
        m_startPos = transform.localPosition;
        if (panel != null)
            m_startClip = panel.clipOffset;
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
        if (panel != null)
            panel.clipOffset = m_startClip;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
