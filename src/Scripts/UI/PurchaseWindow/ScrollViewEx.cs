/*
 * Rebuilds a scroll list from data. Init destroys the earlier item objects, clones the template
 * once per entry, and places clone i at itemStartPos plus i steps along the scroll direction. It
 * then hands each wrapper and its data to the caller's callback to fill in. ScrollItemEx only
 * wraps the clone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//滚动列表：按数据克隆条目模板，从 itemStartPos 起沿滚动方向依次排开（条目大小取模板上的 UIWidget，间隔 gapDis）
public class ScrollViewEx : MonoBehaviour
{
    public GameObject itemPrefab;
    public Vector3 itemStartPos;
    public float gapDis;
    public List<ScrollItemEx> itemsList;

    private UIScrollView m_scrollView;

    public UIScrollView scrollView
    {
        get
        {
            if (m_scrollView == null)
            {
                m_scrollView = GetComponent<UIScrollView>();
            }
            return m_scrollView;
        }
    }

    public void Init(List<ScrollItemDataEx> datas, Action<ScrollItemEx, ScrollItemDataEx> onInitItem)
    {
        if (itemsList == null)
        {
            itemsList = new List<ScrollItemEx>();
        }
        for (int i = 0; i < itemsList.Count; i++)
        {
            Destroy(itemsList[i].widget);
        }
        itemsList.Clear();

        // Any movement other than Vertical is laid out horizontally.
        bool vertical = scrollView.movement == UIScrollView.Movement.Vertical;
        UIWidget size = itemPrefab.GetComponent<UIWidget>();
        // Vertical lists grow downward and horizontal ones rightward; for example, height 100 with
        // gapDis 10 puts item 3 (i = 2) 220 below the start.
        Vector3 step = vertical ? new Vector3(0f, -(size.height + gapDis), 0f) : new Vector3(size.width + gapDis, 0f, 0f);
        for (int i = 0; i < datas.Count; i++)
        {
            GameObject go = Utils.Instantiate(itemPrefab, transform, false);
            go.name = string.Format("Item{0}", i + 1);
            go.transform.localPosition = itemStartPos + step * i;
            go.SetActive(true);
            ScrollItemEx item = new ScrollItemEx(go);
            itemsList.Add(item);
            onInitItem(item, datas[i]);
        }
    }
}

public class ScrollItemEx
{
    public GameObject widget;

    public ScrollItemEx(GameObject go)
    {
        widget = go;
    }
}

//列表条目数据的基类
public class ScrollItemDataEx
{
}
