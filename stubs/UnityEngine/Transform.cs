// Stand-in for Unity's Transform (UnityEngine): hierarchy and local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform m_parent;
        [NonSerialized] internal List<Transform> m_children = new List<Transform>();
        [NonSerialized] internal Vector3 m_lpos, m_lscale = Vector3.one;
        [NonSerialized] internal Quaternion m_lrot = Quaternion.identity;

        public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
        public Transform root => m_parent == null ? this : m_parent.root;
        public int childCount => m_children.Count;
        public Transform GetChild(int i) => m_children[i];
        /// <summary>
        /// This enumerates a copy of the child list, so every child is still visited even if
        /// children are reparented during a foreach. Unity's Transform enumerator instead reads the
        /// live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        public Vector3 localPosition { get { return m_lpos; } set { m_lpos = value; } }
        public Quaternion localRotation { get { return m_lrot; } set { m_lrot = value; } }
        public Vector3 localScale { get { return m_lscale; } set { m_lscale = value; } }
        public Vector3 localEulerAngles { get { return m_lrot.eulerAngles; } set { m_lrot = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return m_parent == null ? m_lpos : m_parent.TransformPoint(m_lpos); }
            set { m_lpos = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_parent == null ? m_lrot : m_parent.rotation * m_lrot; }
            set { m_lrot = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }
        public Vector3 lossyScale => m_parent == null ? m_lscale : Vector3.Scale(m_parent.lossyScale, m_lscale);

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.m_parent)
                p = t.m_lrot * Vector3.Scale(t.m_lscale, p) + t.m_lpos;
            return p;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_parent != null)
                p = m_parent.InverseTransformPoint(p);
            p = Quaternion.Inverse(m_lrot) * (p - m_lpos);
            return new Vector3(Div(p.x, m_lscale.x), Div(p.y, m_lscale.y), Div(p.z, m_lscale.z));
        }
        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public void Rotate(float x, float y, float z) { m_lrot = m_lrot * Quaternion.Euler(x, y, z); }
        public void LookAt(Vector3 p) { rotation = Quaternion.LookRotation(p - position); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (p != m_parent)
            {
                m_parent?.m_children.Remove(this);
                m_parent = p;
                p?.m_children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                m_lscale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            gameObject.Refresh();
        }

        // Path of child names ("a/b/c"), inactive children included
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = null;
                // A child marked destroyed is skipped at once here. Unity's Find still returns an
                // object passed to Destroy until the end of that frame.
                foreach (Transform c in t.m_children)
                    if (c.gameObject.name == part && !c.m_destroyed)
                    {
                        next = c;
                        break;
                    }
                if ((t = next) == null)
                    return null;
            }
            return t;
        }

        // This transform and all below it, depth first
        internal IEnumerable<Transform> Walk()
        {
            yield return this;
            foreach (Transform c in m_children.ToArray())
                foreach (Transform t in c.Walk())
                    yield return t;
        }
    }
}
