/*
 * Returns its GameObject to ObjectPool once a delay set by RecycleDelay runs out in scaled time; a
 * negative delay means idle, and disabling cancels any pending recycle.
 */
using UnityEngine;

// 延时回收到对象池
public class AutoRecycle : MonoBehaviour
{
    float m_delay = -1f;

    public void RecycleDelay(float delay)
    {
        m_delay = delay;
    }

    void Update()
    {
        if (m_delay < 0f) return;
        m_delay -= Time.deltaTime;
        if (m_delay < 0f)
        {
            ObjectPool.Recycle(gameObject);
        }
    }

    void OnDisable()
    {
        m_delay = -1f;
    }
}
