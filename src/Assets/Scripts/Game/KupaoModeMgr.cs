/*
 * Holds the one active game mode: Init resets the time scale, turns off multi-touch and enables
 * the mode, Update forwards each frame to it, and Dispose frees it.
 */
using System;

public class KupaoModeMgr : IDisposable
{
    public static KupaoModeMgr Instance { get { return Module<KupaoModeMgr>.Instance; } }
    IKupaoMode _kupaoMode;
    public IKupaoMode KupaoMode { get { return _kupaoMode; } }
    public bool infiniteMode { get { return _kupaoMode != null ? _kupaoMode.type == IKupaoMode.Types.Infinite : false; } }
    public bool taskMode { get { return _kupaoMode != null ? _kupaoMode.type == IKupaoMode.Types.Task : false; } }
    public System.Action onAppearTitlesStart;
    /// <summary>
    /// Returns null when the mode is not a T; since KupaoModeTask derives from KupaoModeInfinite,
    /// To&lt;KupaoModeInfinite&gt; also succeeds in task mode.
    /// </summary>
    public T To<T>() where T : IKupaoMode
    {
        return _kupaoMode as T;
    }
    public void Init(IKupaoMode mode)
    {
        if (mode == null)
        {
            Logger.Error("mode can not be null.");
        }
        UnityEngine.Time.timeScale = 1f;
        UnityEngine.Input.multiTouchEnabled = false;
        _kupaoMode = mode;
        _kupaoMode.Enable(true);
    }
    public void Dispose()
    {
        _kupaoMode.Free();
    }
    public void Update()
    {
        if (_kupaoMode != null)
        {
            _kupaoMode.Update();
        }
    }
}
