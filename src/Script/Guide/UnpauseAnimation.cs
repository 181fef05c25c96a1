/*
 * Fades a UIRect in over unscaled seconds: Show sets alpha to 0 and enables the component, and
 * Update raises it, then disables itself at full.
 */
using UnityEngine;

//不受 Time.timeScale 影响的淡入（剧情暂停游戏时提示框仍能出现）
public class UnpauseAnimation : MonoBehaviour
{
    private UIRect m_rect;
    private float m_duration;
    private float m_time;

    public void Show(float duration)
    {
        if (m_rect == null)
        {
            m_rect = GetComponent<UIRect>();
        }
        m_duration = duration;
        m_time = 0f;
        m_rect.alpha = 0f;
        enabled = true;
    }

    void Update()
    {
        m_time += Time.unscaledDeltaTime;
        // A duration of 0 gives alpha 1 on the first frame rather than dividing by zero.
        m_rect.alpha = m_time >= m_duration ? 1f : m_time / m_duration;
        if (m_time >= m_duration)
        {
            enabled = false;
        }
    }
}
