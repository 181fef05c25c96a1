/*
 * Holds the curve offsets and pushes the first one to every registered curved material; with no
 * offsets set, offset is zero.
 */
using UnityEngine;

// 弯曲地形参数: 交给 CurvedMaterial 下的材质 (_QOffset)
public class TerrainCurved : Singleton<TerrainCurved>
{
    Vector4[] m_offsets;

    public Vector4 offset
    {
        get { return m_offsets != null && m_offsets.Length > 0 ? m_offsets[0] : Vector4.zero; }
    }

    public void SetOffset(Vector4[] offsets)
    {
        m_offsets = offsets;
        CurvedMaterial.Apply(offset);
    }
}
