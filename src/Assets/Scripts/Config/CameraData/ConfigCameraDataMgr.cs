/*
 * Caches camera rows by id, loading them on first access, and finds rows by id or by name. Load
 * calls Init on each row before Add, so rows loaded here have their vector arrays ready. Rows
 * passed to Add directly must be initialised by the caller.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeTitans.JSon;

public class ConfigCameraDataMgr
{
    private static Dictionary<int, ConfigCameraData> _cameraDataDict = null;

    public static void Add(ConfigCameraData data)
    {
        if (_cameraDataDict == null)
        {
            _cameraDataDict = new Dictionary<int, ConfigCameraData>();
        }

        if (_cameraDataDict.ContainsKey(data.id))
        {
            _cameraDataDict[data.id] = data;
        }
        else
        {
            _cameraDataDict.Add(data.id, data);
        }
    }

    public static ConfigCameraData Get(int id)
    {
        if (_cameraDataDict == null)
        {
            Load();
        }
        if (_cameraDataDict.ContainsKey(id))
        {
            return _cameraDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// Scans with Loop and returns the first row in enumeration order whose name matches, or null
    /// if none does.
    /// </summary>
    public static ConfigCameraData Get(string name)
    {
        ConfigCameraData ccd = null;
        Loop(
            delegate(ConfigCameraData data)
            {
                if (data.name == name)
                {
                    ccd = data;

                    // Returning true makes Loop stop at this first match.
                    return true;
                }
                return false;
            });

        return ccd;
    }

    /// <summary>
    /// Visits rows in dictionary order and stops as soon as func returns true.
    /// </summary>
    public static void Loop(System.Predicate<ConfigCameraData> func)
    {
        if (_cameraDataDict == null)
        {
            Load();
        }
        var enumerator = _cameraDataDict.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (func(enumerator.Current.Value))
            {
                break;
            }
        }
        enumerator.Dispose();
    }

    public static void Load()
    {
        if (_cameraDataDict == null)
        {
            ConfigCameraData[] datas = ConfigManager.Instance.GetAllConfig<ConfigCameraData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    // Init must come before Add, so lookups never see unparsed pos and lookat
                    // arrays.
                    datas[i].Init();
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("相机数据为null");
            }
        }
    }
}
