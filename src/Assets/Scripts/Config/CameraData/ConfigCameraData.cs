/*
 * Holds one camera row and turns its text pos and lookat fields into four-element Vector3 arrays.
 * Init must run before the arrays are read. Bit 1 of motion makes pos a list of
 * semicolon-separated points, and bit 2 does the same for lookat. Otherwise only the first element
 * is set and the rest are zeroed.
 */
using System;
using UnityEngine;

public class ConfigCameraData : ConfigBase
{
    public int id;
    public string name;
    public int type;
    public float transition;
    public int fov;
    public int motion;
    public float duration;
    public string pos;
    public string lookat;
    public Vector3[] pos_v3s = new Vector3[4];
    public Vector3[] lookat_v3s = new Vector3[4];

    public void Init()
    {
        ParsePos();
        ParseLookat();
    }

    /// <summary>
    /// Expects "x,y,z" and parses with the invariant culture, so a dot is the decimal mark whatever
    /// the device locale; for example, "1.5,0,-2" gives (1.5, 0, -2).
    /// </summary>
    private Vector3 ParseVector(string str)
    {
        Vector3 v;
        string[] tmp = str.Split(',');
        v.x = float.Parse(tmp[0], System.Globalization.CultureInfo.InvariantCulture);
        v.y = float.Parse(tmp[1], System.Globalization.CultureInfo.InvariantCulture);
        v.z = float.Parse(tmp[2], System.Globalization.CultureInfo.InvariantCulture);
        return v;
    }

    /// <summary>
    /// The point count must equal the array length (four). On a mismatch the error is logged and
    /// the array is left as it was.
    /// </summary>
    private void ParseBezier(string str, Vector3[] vectors)
    {
        string[] tmp = str.Split(';');
        if (tmp.Length != vectors.Length)
        {
            Logger.Error("Invalid field '{0}', id is {1}", str, id);
            return;
        }
        for (int i = 0; i < tmp.Length; i++)
        {
            vectors[i] = ParseVector(tmp[i]);
        }
    }

    private void ParsePos()
    {
        // An empty field zeroes all four points, so later readers never see values left over from
        // an earlier Init.
        if (string.IsNullOrEmpty(pos))
        {
            for (int i = 0; i < pos_v3s.Length; ++i)
                pos_v3s[i] = Vector3.zero;
            return;
        }
        // For example, motion 3 sets both bits, so both pos and lookat are parsed as point lists.
        if ((motion & 1) != 0)
        {
            ParseBezier(pos, pos_v3s);
        }
        else
        {
            pos_v3s[0] = ParseVector(pos);
            for (int i = 1; i < pos_v3s.Length; ++i)
                pos_v3s[i] = Vector3.zero;
        }
    }

    private void ParseLookat()
    {
        if (string.IsNullOrEmpty(lookat))
        {
            for (int i = 0; i < lookat_v3s.Length; ++i)
                lookat_v3s[i] = Vector3.zero;
            return;
        }
        if ((motion & 2) != 0)
        {
            ParseBezier(lookat, lookat_v3s);
        }
        else
        {
            lookat_v3s[0] = ParseVector(lookat);
            for (int i = 1; i < lookat_v3s.Length; ++i)
                lookat_v3s[i] = Vector3.zero;
        }
    }
}
