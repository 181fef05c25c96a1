/*
 * Turns mouse-button-0 gestures into swipe directions and double taps. A persistent GameObject
 * made in the constructor drives Update every frame. A press records the start point, movement
 * past 5% of screen height fires one swipe per press, and two non-swipe releases within 0.3 s of
 * unscaled time fire onDoubleClick.
 */
using UnityEngine;
using System;

// 触屏滑动识别 (鼠标键0: 按下, 移动, 抬起) 与双击
public class InputMgr : Singleton<InputMgr>
{
    public enum DirectionTypes
    {
        Left,
        Right,
        Up,
        Down,
    }

    const float DoubleClickTime = 0.3f;

    class Runner : MonoBehaviour
    {
        void Update()
        {
            Singleton<InputMgr>.Instance.Update();
        }
    }

    public bool TouchEnable = true;
    public Action onDoubleClick;
    // 先于滑动事件处理, 返回 true 表示已消耗 (如Boss的QTE)
    public Predicate<DirectionTypes> filter;

    Action<DirectionTypes> m_touchEvent;
    bool m_pressed;
    bool m_swiped;
    Vector3 m_startPos;
    float m_lastTapTime = -1f;

    public InputMgr()
    {
        var go = new GameObject("InputMgr");
        go.AddComponent<Runner>();
        UnityEngine.Object.DontDestroyOnLoad(go);
    }

    public void SetTouchEvent(Action<DirectionTypes> handle)
    {
        m_touchEvent = handle;
        // Clearing the handler also drops the filter, so an old filter cannot swallow swipes sent
        // to a later handler.
        if (handle == null) filter = null;
    }

    void Update()
    {
        Vector3 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            m_pressed = true;
            m_swiped = false;
            m_startPos = pos;
        }
        // Checked every frame while the button is held, until one swipe fires, so a long drag
        // yields only one direction.
        if (m_pressed && !m_swiped)
        {
            CheckSwipe(pos);
        }
        if (Input.GetMouseButtonUp(0) && m_pressed)
        {
            m_pressed = false;
            if (!m_swiped)
            {
                float now = Time.unscaledTime;
                if (m_lastTapTime >= 0f && now - m_lastTapTime <= DoubleClickTime)
                {
                    // Reset so that a third quick tap starts a new pair instead of firing again.
                    m_lastTapTime = -1f;
                    if (TouchEnable && onDoubleClick != null) onDoubleClick();
                }
                else
                {
                    m_lastTapTime = now;
                }
            }
        }
    }

    void CheckSwipe(Vector3 pos)
    {
        Vector3 d = pos - m_startPos;
        // The threshold scales with screen height: on a 1080-pixel-high screen the pointer must
        // move 54 pixels.
        if (d.magnitude < Screen.height * 0.05f) return;

        m_swiped = true;
        // A swipe cancels a pending first tap.
        m_lastTapTime = -1f;
        DirectionTypes dir;
        // Equal horizontal and vertical movement counts as vertical.
        if (Mathf.Abs(d.x) > Mathf.Abs(d.y))
            dir = d.x > 0 ? DirectionTypes.Right : DirectionTypes.Left;
        else
            dir = d.y > 0 ? DirectionTypes.Up : DirectionTypes.Down;

        // The swipe is still marked when input is disabled, so this press cannot fire later.
        if (!TouchEnable) return;
        if (filter != null && filter(dir)) return;
        if (m_touchEvent != null) m_touchEvent(dir);
    }
}
