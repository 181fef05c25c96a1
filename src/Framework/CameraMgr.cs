/*
 * Keeps one camera for 3D models shown in the UI. It is created on first access and kept across
 * scene loads, and it is created again if it has been destroyed.
 */
using UnityEngine;

// 模型相机：跨场景保留，用于界面上的3D模型
public class CameraMgr : Singleton<CameraMgr>
{
    private Camera m_modelCamera;

    public Camera ModelCamera
    {
        get
        {
            if (m_modelCamera == null)
            {
                GameObject go = new GameObject("ModelCamera");
                // Without this the camera would be destroyed on the next scene load and then
                // recreated by the check above.
                Object.DontDestroyOnLoad(go);
                m_modelCamera = go.AddComponent<Camera>();
            }
            return m_modelCamera;
        }
    }

    public void SetModelCamera(Vector3 pos, Vector3 rot, int fov, float near, float far)
    {
        Camera cam = ModelCamera;
        // The camera object has no parent, so these local values are its world position and
        // rotation.
        cam.transform.localPosition = pos;
        cam.transform.localRotation = Quaternion.Euler(rot);
        cam.fieldOfView = fov;
        cam.nearClipPlane = near;
        cam.farClipPlane = far;
    }

    // 恢复相机默认参数
    public void SetDefaultModel_MidCamera()
    {
        // Puts the camera at the origin with no rotation and Unity's default camera values: 60
        // degrees field of view and clip planes at 0.3 and 1000.
        SetModelCamera(Vector3.zero, Vector3.zero, 60, 0.3f, 1000f);
    }
}
