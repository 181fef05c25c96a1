/*
 * Three access patterns. Singleton creates a plain object lazily, even through a private
 * constructor. SingletonMonoBehaviour reuses a component already in the scene or creates a
 * persistent one. Module holds an instance only between explicit Create and Destroy calls.
 */
using System;
using UnityEngine;

// 普通单例：首次访问时创建（允许私有构造）
public class Singleton<T> where T : class
{
    private static T ms_instance;

    public static T Instance
    {
        get
        {
            if (ms_instance == null)
            {
                ms_instance = (T)Activator.CreateInstance(typeof(T), true);
            }
            return ms_instance;
        }
    }
}

// MonoBehaviour单例：先找场景中已有的，没有则创建一个跨场景保留的对象
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T ms_instance;

    public static T Instance
    {
        get
        {
            if (ms_instance == null)
            {
                // A component found in the scene is used as is and is not marked here to survive
                // scene loads.
                ms_instance = FindObjectOfType<T>();
                if (ms_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    ms_instance = go.AddComponent<T>();
                }
            }
            return ms_instance;
        }
    }
}

// 模块：由状态显式创建和销毁
public static class Module<T> where T : class, IDisposable
{
    private static T ms_instance;

    public static T Instance
    {
        // Null outside a Create and Destroy pair; a repeated Create keeps the existing instance.
        get { return ms_instance; }
    }

    public static void Create()
    {
        if (ms_instance == null)
        {
            ms_instance = (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    public static void Destroy()
    {
        if (ms_instance != null)
        {
            ms_instance.Dispose();
            ms_instance = null;
        }
    }
}
