// Stand-in for DOTween (DG.Tweening): transform tweens run on engine frames (scaled time) by a hidden runner, with ease and completion callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist here; DOTween's Ease has many more, such as Linear and InOutSine.
    /// </summary>
    public enum Ease { OutQuad, OutExpo }

    public abstract class Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween
    {
        internal readonly Transform target;
        readonly Func<Vector3> m_get;
        readonly Action<Vector3> m_set;
        readonly Vector3 m_to;
        readonly float m_duration;
        Vector3 m_from;
        float m_elapsed = -1f;

        internal Tweener(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
        {
            this.target = target;
            m_get = get;
            m_set = set;
            m_to = to;
            m_duration = duration;
            DOTween.Runner.tweens.Add(this);
        }

        static float Eased(Ease e, float t) =>
            e == Ease.OutQuad ? t * (2f - t) : t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);

        // Starts from the value it finds on its first frame; true once it has reached the end
        internal bool Step(float dt)
        {
            if (m_elapsed < 0f)
            {
                m_from = m_get();
                m_elapsed = 0f;
            }
            m_elapsed += dt;
            float t = m_duration > 0f ? Mathf.Clamp01(m_elapsed / m_duration) : 1f;
            m_set(Vector3.LerpUnclamped(m_from, m_to, Eased(ease, t)));
            return t >= 1f;
        }
    }

    public class TweenParams
    {
        internal TweenCallback onComplete;

        public TweenParams OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class DOTween
    {
        internal class TweenRunner : MonoBehaviour
        {
            internal readonly List<Tweener> tweens = new List<Tweener>();

            // Tweens of destroyed targets die; finished ones leave the list, then call back
            void Update()
            {
                foreach (Tweener t in tweens.ToArray())
                {
                    if (!tweens.Contains(t))
                        continue;
                    if (t.target == null)
                        tweens.Remove(t);
                    else if (t.Step(Time.deltaTime))
                    {
                        tweens.Remove(t);
                        t.onComplete?.Invoke();
                    }
                }
            }
        }

        static TweenRunner s_runner;

        internal static TweenRunner Runner
        {
            get
            {
                if (s_runner == null)
                {
                    var go = new GameObject("[DOTween]");
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    s_runner = go.AddComponent<TweenRunner>();
                }
                return s_runner;
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 to, float duration) =>
            new Tweener(t, () => t.position, v => t.position = v, to, duration);

        // no caller asks for snapping to whole units
        public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration, bool snapping = false) =>
            new Tweener(t, () => t.localPosition, v => t.localPosition = v, to, duration);

        public static Tweener DOScale(this Transform t, Vector3 to, float duration) =>
            new Tweener(t, () => t.localScale, v => t.localScale = v, to, duration);

        public static Tweener DOScale(this Transform t, float to, float duration) => t.DOScale(Vector3.one * to, duration);

        public static int DOKill(this Transform t) => DOTween.Runner.tweens.RemoveAll(x => x.target == t);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams p) where T : Tween
        {
            // Only the completion callback is copied, because these params hold nothing else;
            // DOTween's SetAs also applies ease, delay, loops and the other settings.
            t.onComplete = p.onComplete;
            return t;
        }
    }
}
