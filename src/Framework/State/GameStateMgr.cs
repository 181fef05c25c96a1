/*
 * Owns the four game states and the current one. ChangeState exits the old state before entering
 * the new one, and Update forwards to the current state.
 */
using System.Collections.Generic;

public class GameStateMgr
{
    private List<GameState> m_states = new List<GameState>();
    private GameState m_current;

    public GameStateMgr()
    {
        m_states.Add(new GameState_Login());
        m_states.Add(new GameState_Main());
        m_states.Add(new GameState_Kupao());
        m_states.Add(new GameState_Task());
    }

    public void ChangeState(string name)
    {
        GameState next = m_states.Find(s => s.IsState(name));
        if (next == null)
        {
            // An unknown name leaves the current state untouched.
            Logger.Error("没有状态 {0}", name);
            return;
        }
        if (m_current != null)
        {
            m_current.OnExit();
        }
        m_current = next;
        m_current.OnEnter();
    }

    // 是否为某个状态的窗口
    public bool HasWindow(string name)
    {
        // Checks every state, not only the current one; SingletonWindow uses this to avoid
        // creating state-owned windows on demand.
        return m_states.Exists(s => s.HasWindow(name));
    }

    public void Update()
    {
        if (m_current != null)
        {
            m_current.Update();
        }
    }
}
