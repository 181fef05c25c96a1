/*
 * Registry of live windows keyed by runtime class name. Windows add themselves on construction,
 * Create instantiates by type name when absent, Destroy unregisters and then frees, and Update
 * ticks each window.
 */
using System;
using System.Collections.Generic;

// 已创建的窗口，按类名登记
public class WindowManager
{
    private Dictionary<string, WindowBase> m_windows = new Dictionary<string, WindowBase>();

    public void Add(WindowBase wnd)
    {
        // A second window of the same type replaces the entry.
        m_windows[wnd.GetType().Name] = wnd;
    }

    public WindowBase Find(string name)
    {
        WindowBase wnd;
        m_windows.TryGetValue(name, out wnd);
        return wnd;
    }

    public void Create(string name)
    {
        if (!m_windows.ContainsKey(name))
        {
            Activator.CreateInstance(Type.GetType(name));
        }
    }

    public void Destroy(string name)
    {
        WindowBase wnd = Find(name);
        if (wnd != null)
        {
            m_windows.Remove(name);
            wnd.Free();
        }
    }

    // 由GameMgr每帧驱动
    public void Update()
    {
        // Iterates a copy, so a Tick that creates or destroys windows does not break the loop.
        foreach (WindowBase wnd in new List<WindowBase>(m_windows.Values))
        {
            wnd.Tick();
        }
    }
}
