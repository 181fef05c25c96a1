// Stand-in for Unity's coroutine types (UnityEngine): Coroutine, WaitForSeconds, WaitForEndOfFrame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour m_owner;
        readonly List<IEnumerator> m_stack = new List<IEnumerator>();
        internal bool m_invoke;
        internal bool m_done;
        Coroutine m_waiter;
        object m_wait;
        float m_until;
        int m_frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Add(routine);
            EngineHost.s_routines.Add(this);
        }

        internal void Stop()
        {
            m_done = true;
            m_owner.m_routines.Remove(this);
        }

        // May it go on now? (in the coroutine pass after Update, or at the end of the frame)
        internal bool Ready(bool endOfFrame)
        {
            if (m_done || endOfFrame != m_wait is WaitForEndOfFrame)
                return false;
            if (endOfFrame)
                return true;
            if (Time.frameCount <= m_frame)
                return false;
            if (m_wait is WaitForSeconds)
                return Time.time >= m_until;
            if (m_wait is Coroutine c)
                return c.m_done;
            return true;
        }

        // Runs the routine (and the routines it yields) until the next thing it waits for
        internal void Run()
        {
            while (!m_done && m_stack.Count > 0)
            {
                IEnumerator it = m_stack[m_stack.Count - 1];
                bool more;
                try
                {
                    more = it.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_done)
                    return;
                if (!more)
                {
                    m_stack.RemoveAt(m_stack.Count - 1);
                    continue;
                }
                m_wait = it.Current;
                if (m_wait is IEnumerator sub)
                {
                    m_stack.Add(sub);
                    continue;
                }
                m_frame = Time.frameCount;
                if (m_wait is Coroutine co)
                    co.m_waiter = this;
                if (m_wait is WaitForSeconds w)
                    m_until = Time.time + w.m_seconds;
                return;
            }
            Stop();
            // a routine that yielded this one goes on at once
            if (m_waiter != null && m_waiter.m_wait == this && !m_waiter.m_done)
                m_waiter.Run();
        }
    }
}
