/*
 * Collects the shared materials of this object's renderers, inactive children included, into one
 * static list, so TerrainCurved can set _QOffset on all of them at once through Apply.
 */
using UnityEngine;
using System.Collections.Generic;

// 挂在使用弯曲shader的模型上, 登记其材质以便统一设置弯曲参数
public class CurvedMaterial : MonoBehaviour
{
    const string OffsetName = "_QOffset";
    static readonly List<Material> s_materials = new List<Material>();

    void Awake()
    {
        Vector4 offset = TerrainCurved.Instance.offset;
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            Material m = r.sharedMaterial;
            // The list holds each shared material once, however many renderers or objects use it.
            if (m != null && !s_materials.Contains(m))
            {
                s_materials.Add(m);
                m.SetVector(OffsetName, offset);
            }
        }
    }

    public static void Apply(Vector4 offset)
    {
        for (int i = 0; i < s_materials.Count; ++i)
        {
            if (s_materials[i] != null) s_materials[i].SetVector(OffsetName, offset);
        }
    }

    public static void Clear()
    {
        s_materials.Clear();
    }
}
