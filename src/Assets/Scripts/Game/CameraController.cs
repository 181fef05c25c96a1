/*
 * Follows a target and places the camera from named camera states. SetState snapshots the current
 * offset, look-at point and field of view, then starts a blend. Each LateUpdate smooths the follow
 * point, advances the state's motion time and blends from the snapshot toward the state's values.
 * A stack lets PopState return to the state PushState left, and ChangeState discards it.
 */
using UnityEngine;
using System.Collections.Generic;

// 跑酷相机: 跟随目标, 按 ConfigCameraData 的机位(可为贝塞尔运动)切换与过渡
public class CameraController : MonoBehaviour
{
    public struct TargetTransform
    {
        public Vector3 position;
        public Quaternion rotation;
    }

    const float FollowSpeed = 8f;

    public static CameraController Instance;

    public Transform target;
    public float shake;
    public bool isImmediate;
    public TargetTransform targetTransform;

    Camera m_camera;
    bool m_paused;
    string m_stateName;
    ConfigCameraData m_state;
    Stack<string> m_stack = new Stack<string>();
    float m_time;
    float m_blend = 1f;
    Vector3 m_fromPos;
    Vector3 m_fromLookat;
    float m_fromFov;
    Vector3 m_curPos;
    Vector3 m_curLookat;
    float m_curFov = 60f;

    void Awake()
    {
        Instance = this;
        m_camera = GetComponent<Camera>();
        if (m_camera != null) m_curFov = m_camera.fieldOfView;
    }

    void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    public void SetPause(bool pause)
    {
        m_paused = pause;
    }

    public void ChangeState(string name, bool immediate)
    {
        m_stack.Clear();
        SetState(name, immediate);
    }

    public void PushState(string name, bool immediate)
    {
        // Remembers the state being left so PopState can return to it.
        m_stack.Push(m_stateName);
        SetState(name, immediate);
    }

    public void PopState(string name)
    {
        // Pops only when the named state is the current one, so a PopState for a state that has
        // already been replaced does nothing.
        if (m_stateName == name && m_stack.Count > 0)
        {
            SetState(m_stack.Pop(), false);
        }
    }

    void SetState(string name, bool immediate)
    {
        ConfigCameraData data = ConfigCameraDataMgr.Get(name);
        if (data == null)
        {
            Logger.Error("Camera state '{0}' not found", name);
            return;
        }
        m_stateName = name;
        m_state = data;
        m_time = 0f;
        m_fromPos = m_curPos;
        m_fromLookat = m_curLookat;
        m_fromFov = m_curFov;
        // Immediate or zero-transition states take their values at once, which also keeps
        // LateUpdate from dividing by a zero transition.
        m_blend = immediate || data.transition <= 0f ? 1f : 0f;
        // Also makes the next LateUpdate snap the follow point onto the target.
        if (immediate) isImmediate = true;
    }

    static Vector3 Eval(Vector3[] v, bool bezier, float t)
    {
        return bezier ? BezierAnimator.Bezier.Point(v[0], v[1], v[2], v[3], t) : v[0];
    }

    void LateUpdate()
    {
        if (m_paused || m_state == null) return;

        float dt = Time.deltaTime;
        if (target != null)
        {
            Vector3 p = target.position;
            Vector3 c = targetTransform.position;
            if (isImmediate)
            {
                c = p;
                isImmediate = false;
            }
            else
            {
                // Frame-rate-independent smoothing: at 60 fps k is about 1 - e^-0.133 ≈ 0.125, so
                // x and y close 12.5% of the gap per frame, while z tracks the target exactly.
                float k = 1f - Mathf.Exp(-FollowSpeed * dt);
                c = new Vector3(Mathf.Lerp(c.x, p.x, k), Mathf.Lerp(c.y, p.y, k), p.z);
            }
            targetTransform.position = c;
            targetTransform.rotation = target.rotation;
        }

        m_time += dt;
        float t = m_state.duration > 0f ? Mathf.Clamp01(m_time / m_state.duration) : 1f;
        if (m_blend < 1f) m_blend = Mathf.Min(1f, m_blend + dt / m_state.transition);
        // motion bit 1 moves the position along a Bezier through pos_v3s, and bit 2 does the same
        // for the look-at point.
        m_curPos = Vector3.Lerp(m_fromPos, Eval(m_state.pos_v3s, (m_state.motion & 1) != 0, t), m_blend);
        m_curLookat = Vector3.Lerp(m_fromLookat, Eval(m_state.lookat_v3s, (m_state.motion & 2) != 0, t), m_blend);
        m_curFov = Mathf.Lerp(m_fromFov, m_state.fov, m_blend);

        Vector3 center = targetTransform.position;
        // Shake jitters x and y by up to ±shake each frame, while the look-at point stays steady.
        Vector3 offset = shake > 0f ? new Vector3(Random.Range(-shake, shake), Random.Range(-shake, shake), 0f) : Vector3.zero;
        transform.position = center + m_curPos + offset;
        transform.LookAt(center + m_curLookat);
        if (m_camera != null) m_camera.fieldOfView = m_curFov;
    }
}
