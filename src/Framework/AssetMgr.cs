/*
 * Loads assets from Resources under category folders and caches them by full path. Prefab loaders
 * run their callback right away, and only when the asset exists and a callback is given. Passing
 * resident marks a path so that ClearAll keeps it; the Cache methods preload character models by
 * loading them without a callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 资源加载（Resources 下按类别分目录），已加载的资源缓存，ClearAll 时只保留常驻的
public class AssetMgr : Singleton<AssetMgr>
{
    private Dictionary<string, UnityEngine.Object> m_cache = new Dictionary<string, UnityEngine.Object>();
    /// <summary>
    /// Once a path is added it stays resident; nothing removes it.
    /// </summary>
    private HashSet<string> m_resident = new HashSet<string>();

    T Load<T>(string path, bool resident) where T : UnityEngine.Object
    {
        UnityEngine.Object asset;
        // A cached entry that compares equal to null, such as a destroyed object, is loaded again.
        if (!m_cache.TryGetValue(path, out asset) || asset == null)
        {
            asset = Resources.Load<T>(path);
            if (asset == null)
            {
                Logger.Error("资源不存在: {0}", path);
                // A missing asset is logged and nothing is cached, so every later request for it
                // tries Resources again.
                return null;
            }
            m_cache[path] = asset;
        }
        if (resident)
        {
            // Marking happens on cache hits too, so a later resident call protects an asset that
            // was first loaded as non-resident.
            m_resident.Add(path);
        }
        return (T)asset;
    }

    void LoadPrefab(string path, Action<GameObject> cb, bool resident)
    {
        GameObject prefab = Load<GameObject>(path, resident);
        if (prefab != null && cb != null)
        {
            cb(prefab);
        }
    }

    public void LoadUI(string name, Action<GameObject> cb)
    {
        LoadPrefab("UI/" + name, cb, false);
    }

    public void LoadEffect(string name, Action<GameObject> cb = null, bool resident = false)
    {
        LoadPrefab("Effects/" + name, cb, resident);
    }

    public void LoadCharacter(string name, Action<GameObject> cb, bool resident = false)
    {
        LoadPrefab("Characters/" + name, cb, resident);
    }

    public void LoadItem(string name, Action<GameObject> cb, bool resident = false)
    {
        LoadPrefab("Items/" + name, cb, resident);
    }

    public void LoadMap(string name, Action<GameObject> cb, bool resident = false)
    {
        LoadPrefab("Maps/" + name, cb, resident);
    }

    // type：1 音乐，2 音效
    public void LoadSound(string name, int type, Action<AudioClip> cb)
    {
        // Type 1 reads from Music/; any other value reads from Sounds/.
        AudioClip clip = Load<AudioClip>((type == 1 ? "Music/" : "Sounds/") + name, false);
        if (clip != null && cb != null)
        {
            cb(clip);
        }
    }

    public Texture2D LoadTexture(string name)
    {
        return Load<Texture2D>("texture/" + name, false);
    }

    // 预载主城模型
    public void CacheCityCharacter(int playerId)
    {
        ConfigPlayerData data = ConfigPlayerDataMgr.Get(playerId);
        if (data != null)
        {
            LoadCharacter(data.city_model, null);
        }
    }

    // 预载跑酷模型
    public void CacheCharacter(int playerId)
    {
        ConfigPlayerData data = ConfigPlayerDataMgr.Get(playerId);
        if (data != null)
        {
            LoadCharacter(data.model, null);
        }
    }

    public void ClearAll()
    {
        // The keys are copied first because removing from a Dictionary while enumerating it
        // throws. Only the dictionary entries are dropped here.
        List<string> keys = new List<string>(m_cache.Keys);
        foreach (string key in keys)
        {
            if (!m_resident.Contains(key))
            {
                m_cache.Remove(key);
            }
        }
    }
}
