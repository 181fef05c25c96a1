/*
 * Abstract base for a game mode that steps a small state machine on every Update call and hands
 * each change to virtual hooks that subclasses override. Start sets AppearTitles; the next Update
 * moves it straight to GameLoop. GameLoop and Dead switch back and forth as the player dies or
 * revives, and Pause and Play save and restore Time.timeScale.
 */
using System;

using UnityEngine;

public abstract class IKupaoMode
{
    public enum State
    {
        AppearTitles,
        Appear,
        AppearLoop,
        Disappear,
        GameLoop,
        Dead,
        Max
    }

    public enum Types
    {
        Infinite,
        Task,
        None,
    }

    public enum TransmitTypes
    {
        None,
        Terrain,
        Boss,
        Rainbow
    }

    protected State m_state = State.Max;
    protected bool m_isPaused;

    private float m_elapsedTime;
    private TransmitTypes m_transmit;
    private float m_lastTimeScale = 1f;

    protected IKupaoMode() { }

    public State state
    {
        get
        {
            return m_state;
        }
        set
        {
            m_state = value;
        }
    }

    public float elapsedTime
    {
        get
        {
            return m_elapsedTime;
        }
    }

    public TransmitTypes transmit
    {
        get
        {
            return m_transmit;
        }
        set
        {
            m_transmit = value;
        }
    }

    public abstract Types type { get; }

    /// <summary>
    /// The state is set before its hook is called, so a hook may set another state and that one
    /// stands. AppearLoop and Max do nothing here.
    /// </summary>
    public virtual void Update()
    {
        if (m_isPaused)
        {
            return;
        }

        if (m_state == State.AppearTitles)
        {
            m_state = State.GameLoop;

            OnAppearTitles();
        }
        else if (m_state == State.Appear)
        {
            m_state = State.AppearLoop;

            OnAppear();
        }
        else if (m_state == State.Disappear)
        {
            m_state = State.Max;

            OnDisapper();
        }
        else
        {
            if (m_state == State.GameLoop)
            {
                OnGameLoop();

                if (Player.Instance != null && Player.Instance.isDead)
                {
                    m_state = State.Dead;

                    OnDead();
                }
            }
            else if (m_state == State.Dead)
            {
                // OnGameLoop keeps running while dead, so elapsedTime keeps counting; a revive
                // returns to GameLoop without calling a hook.
                OnGameLoop();

                if (Player.Instance != null && Player.Instance.isDead == false)
                {
                    m_state = State.GameLoop;
                }
            }
        }
    }

    public virtual void Enable(bool val) { }

    public virtual void Prepare() { }

    public virtual void Start()
    {
        m_state = State.AppearTitles;
        m_elapsedTime = 0;
    }

    /// <summary>
    /// Restores the saved time scale, 1 if Pause has never run.
    /// </summary>
    public virtual void Play()
    {
        Time.timeScale = m_lastTimeScale;
        m_isPaused = false;
    }

    public virtual void Pause(bool pausePlayer = true, bool pauseCamera = true)
     {
        // A repeated Pause returns at once, so the saved time scale is not overwritten with 0.
        if (m_isPaused)
        {
            return;
        }

        m_lastTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        m_isPaused = true;

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    protected virtual void OnAppearTitles() { }
    protected virtual void OnAppear() { }
    protected virtual void OnAppearLoop() { }
    protected virtual void OnDisapper() { }
    /// <summary>
    /// Overrides must call this base to keep elapsedTime counting.
    /// </summary>
    protected virtual void OnGameLoop()
    {
        m_elapsedTime += Time.deltaTime;
    }
    protected virtual void OnDead() { }
    public virtual void Free() { }
}
