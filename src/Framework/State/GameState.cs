/*
 * Base for game states. Subclasses fill window_list_ in AddWindowList, which the constructor
 * calls, and OnEnter and OnExit create and destroy those windows by name through WindowManager.
 */
using System.Collections.Generic;

// 游戏状态：进入时创建本状态的窗口，退出时销毁
public abstract class GameState
{
    protected List<string> window_list_ = new List<string>();

    protected GameState()
    {
        AddWindowList();
    }

    public abstract string Name();
    public abstract bool IsState(string name);

    public bool HasWindow(string name)
    {
        return window_list_.Contains(name);
    }

    public virtual void OnEnter()
    {
        foreach (string name in window_list_)
        {
            Singleton<WindowManager>.Instance.Create(name);
        }
    }

    public virtual void OnExit()
    {
        foreach (string name in window_list_)
        {
            Singleton<WindowManager>.Instance.Destroy(name);
        }
    }

    /// <summary>
    /// Called each frame only for the current state, through GameStateMgr.Update.
    /// </summary>
    public virtual void Update() { }

    protected virtual void AddWindowList() { }
}
