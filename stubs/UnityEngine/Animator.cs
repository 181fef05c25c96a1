// Stand-in for Unity's Animator and legacy Animation (UnityEngine): they keep the playing state and its time (every clip lasts 1 s), and move nothing.
namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal,
        UnscaledTime = 2
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;

        public float normalizedTime { get; internal set; }
        /// <summary>
        /// Always false in this stub, whereas Unity reports whether the playing state's motion
        /// loops.
        /// </summary>
        public bool loop => false;
        public bool IsName(string name) => name == m_name || name == Animator.Layer + m_name;
    }

    public class Animator : Behaviour
    {
        internal const string Layer = "Base Layer.";

        string m_state = "";
        float m_time, m_stamp, m_speed = 1f;
        AnimatorUpdateMode m_updateMode;

        public AnimatorCullingMode cullingMode;

        public float speed { get { return m_speed; } set { Sync(); m_speed = value; } }
        public AnimatorUpdateMode updateMode { get { return m_updateMode; } set { Sync(); m_updateMode = value; } }

        float Now => m_updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;

        // the state's time runs while the animator is enabled on an active object
        void Sync()
        {
            float now = Now;
            if (isActiveAndEnabled)
                m_time += (now - m_stamp) * m_speed;
            m_stamp = now;
        }
        void OnEnable() { m_stamp = Now; }
        void OnDisable() { Sync(); }

        // "name" or "Base Layer.name"; the default time keeps a state that is already playing
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string name = stateName.StartsWith(Layer) ? stateName.Substring(Layer.Length) : stateName;
            Sync();
            if (float.IsNegativeInfinity(normalizedTime))
                normalizedTime = name == m_state ? m_time : 0f;
            m_state = name;
            m_time = normalizedTime;
        }
        /// <summary>
        /// Switches at once and ignores transitionDuration, unlike Unity, which blends from the old
        /// state over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }

        public void Update(float deltaTime)
        {
            Sync();
            m_time += deltaTime * m_speed;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            return new AnimatorStateInfo { m_name = m_state, normalizedTime = m_time };
        }
    }

    public class Animation : Behaviour
    {
        float m_start = float.NegativeInfinity;

        public bool isPlaying => isActiveAndEnabled && Time.time - m_start < 1f;

        public bool Play()
        {
            m_start = Time.time;
            return true;
        }
        public void Stop() { m_start = float.NegativeInfinity; }
    }
}
