/*
 * Turns scene fog on and fills RenderSettings from a fog config row, or turns fog off when the id
 * has no row.
 */
using UnityEngine;

// 按 ConfigFogData 设置雾效; 无配置时关闭雾
public class Fog : Singleton<Fog>
{
    public void Setup(int id)
    {
        ConfigFogData data = ConfigFogDataMgr.Get(id);
        RenderSettings.fog = data != null;
        if (data == null) return;

        RenderSettings.fogColor = new Color(data.rgba[0] / 255f, data.rgba[1] / 255f, data.rgba[2] / 255f, data.rgba[3] / 255f);
        // mode 1 is linear and 2 is exponential; any other value is exponential squared.
        RenderSettings.fogMode = data.mode == 1 ? FogMode.Linear : (data.mode == 2 ? FogMode.Exponential : FogMode.ExponentialSquared);
        RenderSettings.fogDensity = data.density;
        RenderSettings.fogStartDistance = data.start;
        RenderSettings.fogEndDistance = data.end;
    }
}
