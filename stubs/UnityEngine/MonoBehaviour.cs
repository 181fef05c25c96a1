// Stand-in for Unity's MonoBehaviour (UnityEngine): coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal List<Coroutine> m_routines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_gameObject.m_live || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Begin(routine, false);
        }

        Coroutine Begin(IEnumerator routine, bool invoke)
        {
            var co = new Coroutine(this, routine) { m_invoke = invoke };
            m_routines.Add(co);
            co.Run(); // runs to its first yield now
            return co;
        }

        public void StopAllCoroutines() { m_routines.FindAll(c => !c.m_invoke).ForEach(c => c.Stop()); }

        // runs on inactive objects too
        public void Invoke(string method, float time) { Begin(Invoking(method, time), true); }
        IEnumerator Invoking(string method, float time)
        {
            yield return new WaitForSeconds(time);
            Call(method);
        }
    }
}
