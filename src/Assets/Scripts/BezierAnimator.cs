/*
 * Moves a point along a cubic Bezier curve over a set duration. SetParms stores the four control
 * points and resets the clock. Each Update call then adds scaled frame time and samples the curve
 * at the clamped progress.
 */
using UnityEngine;

// 三次贝塞尔曲线上按时长移动
public class BezierAnimator
{
    public class Bezier
    {
        public Vector3 p0, p1, p2, p3;

        public Vector3 GetPoint(float t)
        {
            return Point(p0, p1, p2, p3, t);
        }

        public static Vector3 Point(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float t)
        {
            float u = 1f - t;
            // Bernstein form of a cubic Bezier: t=0 gives a, t=1 gives d, and t=0.5 weights the
            // four points 1/8, 3/8, 3/8, 1/8.
            return u * u * u * a + 3f * u * u * t * b + 3f * u * t * t * c + t * t * t * d;
        }
    }

    Bezier m_bezier = new Bezier();
    float m_duration;
    float m_elapsed;
    Vector3 m_position;

    public Bezier bezier { get { return m_bezier; } }
    public float time { get { return m_duration > 0f ? Mathf.Clamp01(m_elapsed / m_duration) : 1f; } }
    public Vector3 deltaPosition { get { return m_position; } }

    public void SetParms(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float duration)
    {
        m_bezier.p0 = p0;
        m_bezier.p1 = p1;
        m_bezier.p2 = p2;
        m_bezier.p3 = p3;
        m_duration = duration;
        m_elapsed = 0f;
        m_position = p0;
    }

    public void Update()
    {
        m_elapsed += Time.deltaTime;
        m_position = m_bezier.GetPoint(time);
    }
}
