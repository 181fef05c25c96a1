/*
 * Reuses instances per prefab. s_pooled holds inactive spares under a root node, and s_spawned
 * maps each live instance to its prefab. Spawn takes a spare or instantiates a new one; Recycle
 * deactivates and stores it again, or destroys objects the pool did not spawn. Once the root has
 * been destroyed, the next access clears both maps and makes a new root.
 */
using UnityEngine;
using System.Collections.Generic;

// 对象池: 回收的对象挂在场景里的 ObjectPool 节点下, 换场景时随之销毁
public static class ObjectPool
{
    static Transform s_root;
    static readonly Dictionary<GameObject, List<GameObject>> s_pooled = new Dictionary<GameObject, List<GameObject>>();
    static readonly Dictionary<GameObject, GameObject> s_spawned = new Dictionary<GameObject, GameObject>();

    static Transform root
    {
        get
        {
            if (s_root == null)
            {
                // Entries from the old root refer to destroyed objects, so they are dropped before
                // the new root is made.
                s_pooled.Clear();
                s_spawned.Clear();
                s_root = new GameObject("ObjectPool").transform;
            }
            return s_root;
        }
    }

    static List<GameObject> GetList(GameObject prefab)
    {
        List<GameObject> list;
        if (!s_pooled.TryGetValue(prefab, out list))
        {
            list = new List<GameObject>();
            s_pooled[prefab] = list;
        }
        return list;
    }

    public static void CreatePool(GameObject prefab, int initialSize)
    {
        Transform r = root;
        List<GameObject> list = GetList(prefab);
        // Only tops up to initialSize; a pool that is already that large gets nothing new.
        while (list.Count < initialSize)
        {
            GameObject go = Object.Instantiate(prefab, r, false);
            go.SetActive(false);
            list.Add(go);
        }
    }

    public static GameObject Spawn(GameObject prefab, bool resetTransform)
    {
        return Spawn(prefab, null, resetTransform);
    }

    // resetTransform: 本地位置/旋转/缩放取预制体的
    public static GameObject Spawn(GameObject prefab, Transform parent = null, bool resetTransform = false)
    {
        Transform r = root;
        List<GameObject> list = GetList(prefab);
        GameObject go = null;
        // Spares destroyed outside the pool compare equal to null in Unity, so they are thrown
        // away until a live one turns up.
        while (go == null && list.Count > 0)
        {
            go = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
        }
        if (go == null)
        {
            go = Object.Instantiate(prefab, r, false);
        }
        s_spawned[go] = prefab;

        Transform t = go.transform;
        // With worldPositionStays false the local values are kept; a null parent puts the object
        // at the scene root.
        t.SetParent(parent, false);
        if (resetTransform)
        {
            t.localPosition = prefab.transform.localPosition;
            t.localRotation = prefab.transform.localRotation;
            t.localScale = prefab.transform.localScale;
        }
        go.SetActive(true);
        return go;
    }

    public static void Recycle(GameObject go)
    {
        if (go == null) return;
        GameObject prefab;
        // If the root is gone, the object is destroyed too, since there is no node to keep it
        // under.
        if (s_root != null && s_spawned.TryGetValue(go, out prefab))
        {
            s_spawned.Remove(go);
            go.SetActive(false);
            go.transform.SetParent(s_root, false);
            GetList(prefab).Add(go);
        }
        else
        {
            Object.Destroy(go);
        }
    }
}

public static class ObjectPoolExtensions
{
    public static void CreatePool(this GameObject prefab)
    {
        // Size 0 only registers an empty list for the prefab.
        ObjectPool.CreatePool(prefab, 0);
    }
}
