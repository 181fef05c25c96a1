/*
 * Window lifecycle on top of WindowManager. Creating a WindowBase registers it. Open loads the
 * prefab under the layer's panel in GUIRoot, shows it and calls OnActive(true); Close hides it and
 * calls OnActive(false); Free destroys the object. SingletonWindow exposes one instance per type,
 * created on demand unless a game state owns that window, in which case it exists only after that
 * state has created it.
 */
using System.Collections;
using UnityEngine;

// 窗口：首次打开时把 UI/<Bundle> 实例化到 GUIRoot 的对应层下
public abstract class WindowBase
{
    private WindowDef.LayerType m_layer;
    private bool m_opened;
    /// <summary>
    /// Set while OnActive(true) runs, so a reentrant Open does not call it again.
    /// </summary>
    private bool m_activating;
    public GameObject m_wnd;

    protected WindowBase(WindowDef.LayerType layer)
    {
        m_layer = layer;
        // Registration happens before the subclass constructor body runs.
        Singleton<WindowManager>.Instance.Add(this);
    }

    public abstract string Bundle { get; }

    public GameObject Wnd
    {
        get { return m_wnd; }
    }

    // 界面已加载
    public bool Done
    {
        get { return m_wnd != null; }
    }

    public bool IsOpened
    {
        get { return m_opened && m_wnd != null; }
    }

    public virtual void Open()
    {
        if (IsOpened)
        {
            // 已打开时按新内容重新显示（如消息框上再开一个消息框）；显示过程中再次打开不重复
            if (!m_activating)
            {
                Activate();
            }
            return;
        }
        // Open proceeds only if the prefab was instantiated by the time LoadUI returned.
        if (!Load())
        {
            return;
        }
        m_opened = true;
        m_wnd.SetActive(true);
        Activate();
    }

    void Activate()
    {
        m_activating = true;
        // try/finally clears the flag even if OnActive throws, so later Opens still activate.
        try
        {
            OnActive(true);
        }
        finally
        {
            m_activating = false;
        }
    }

    // 界面未加载时先加载
    bool Load()
    {
        if (m_wnd == null)
        {
            Singleton<AssetMgr>.Instance.LoadUI(Bundle, (prefab) =>
            {
                m_wnd = Utils.Instantiate(prefab, GameMgr.Instance.GUIRoot.Find(m_layer.ToString()));
                m_wnd.name = Bundle;
                OnStart();
            });
        }
        // True only when the load callback has already set m_wnd; otherwise the window stays
        // unopened.
        return m_wnd != null;
    }

    // 关闭未加载的窗口：加载后隐藏（如跑酷开始前预载HUD）
    public virtual void Close()
    {
        // A window closed before it was ever loaded gets loaded and hidden. IsOpened is still
        // false, so the return below follows.
        if (m_wnd == null && Load())
        {
            m_wnd.SetActive(false);
        }
        if (!IsOpened)
        {
            return;
        }
        m_opened = false;
        m_wnd.SetActive(false);
        OnActive(false);
    }

    // 只显隐，不改变打开状态
    public void Active(bool active)
    {
        // m_opened is left as is, so a hidden open window keeps receiving OnUpdate.
        if (m_wnd != null)
        {
            m_wnd.SetActive(active);
        }
    }

    public GameObject Find(string path)
    {
        return Utils.Find(m_wnd, path);
    }

    public T Find<T>(string path) where T : Component
    {
        return Utils.Find<T>(m_wnd, path);
    }

    public UIEventListener Register(string path)
    {
        return UIEventListener.Get(Find(path));
    }

    public UIEventListener Register(GameObject go)
    {
        return UIEventListener.Get(go);
    }

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        return CoroutineProvider.Instance.StartCoroutine(routine);
    }

    protected static void Destroy(Object obj)
    {
        Object.Destroy(obj);
    }

    protected virtual void OnStart() { }
    protected virtual void OnActive(bool active) { }
    protected virtual void OnUpdate() { }
    protected virtual void OnDestroy() { }

    internal void Tick()
    {
        if (IsOpened)
        {
            OnUpdate();
        }
    }

    internal virtual void Free()
    {
        if (m_wnd != null)
        {
            // OnDestroy runs only when an instance exists; the flags reset either way.
            OnDestroy();
            Object.Destroy(m_wnd);
        }
        m_wnd = null;
        m_opened = false;
    }
}

public abstract class SingletonWindow<T> : WindowBase where T : SingletonWindow<T>, new()
{
    public static T ms_instance;

    // 属于某个状态的窗口由状态创建和销毁，其余首次使用时创建
    public static T Instance
    {
        get
        {
            // For a window listed by any state, this returns null until that state creates it.
            if (ms_instance == null && !Singleton<GameStateMgr>.Instance.HasWindow(typeof(T).Name))
            {
                new T();
            }
            return ms_instance;
        }
    }

    protected SingletonWindow(WindowDef.LayerType layer) : base(layer)
    {
        ms_instance = (T)this;
    }

    internal override void Free()
    {
        base.Free();
        // Clears the static only if it still points here, leaving a newer instance alone.
        if (ms_instance == this)
        {
            ms_instance = null;
        }
    }
}
