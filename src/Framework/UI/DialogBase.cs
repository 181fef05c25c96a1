/*
 * Wraps a child GameObject of a window as a sub-panel. Open shows it and then calls Refresh, Close
 * only hides it, and opened reads the object's own active flag.
 */
using UnityEngine;

// 窗口内的子面板
public class DialogBase
{
    protected GameObject m_panel;

    public DialogBase(GameObject go)
    {
        m_panel = go;
    }

    public GameObject panel
    {
        get { return m_panel; }
    }

    public bool opened
    {
        // activeSelf ignores parents, so this can be true while a hidden window keeps the panel
        // invisible.
        get { return m_panel.activeSelf; }
    }

    public virtual void Open()
    {
        m_panel.SetActive(true);
        Refresh();
    }

    public virtual void Close()
    {
        m_panel.SetActive(false);
    }

    protected virtual void Refresh() { }

    public GameObject Find(string path)
    {
        return Utils.Find(m_panel, path);
    }

    public T Find<T>(string path) where T : Component
    {
        return Utils.Find<T>(m_panel, path);
    }

    public UIEventListener Register(string path)
    {
        return UIEventListener.Get(Find(path));
    }

    public UIEventListener Register(GameObject go)
    {
        return UIEventListener.Get(go);
    }
}
