/*
 * Holds one row of scene settings; Init turns the curved_parms text into Vector4 values in fields,
 * so code that reads fields needs Init called first.
 */
using UnityEngine;

// 配置文件：场景参数
public class ConfigSceneData : ConfigBase
{
    public struct Fields
    {
        public Vector4[] curved_parms_v4s;
    }

    public int id;
    public string curved_parms;     //地形弯曲参数 "x,y,z,w;x,y,z,w"
    public Fields fields;

    public void Init()
    {
        // Null or empty text leaves curved_parms_v4s null.
        if (string.IsNullOrEmpty(curved_parms))
        {
            return;
        }
        // Each ';' group becomes one Vector4, so "1,0,0,0;0,1,0,0" gives two; a group with fewer
        // than four numbers throws.
        string[] tmp = curved_parms.Split(';');
        fields.curved_parms_v4s = new Vector4[tmp.Length];
        for (int i = 0; i < tmp.Length; i++)
        {
            string[] v = tmp[i].Split(',');
            fields.curved_parms_v4s[i] = new Vector4(float.Parse(v[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(v[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(v[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(v[3], System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
