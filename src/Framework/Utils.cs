/*
 * Static helpers used across the game: child lookups, instantiation and self-freeing effects,
 * pooled floating HUD text, conversion to NGUI coordinates, random values and a shuffled sequence,
 * jump kinematics, Unix-second time math and display-width counting.
 */
using System;
using UnityEngine;

public static class Utils
{
    public delegate void VoidHandle();

    public enum FormatTimeFlags
    {
        All,
    }

    public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    // 不重复的随机序列，取完一轮后重新洗牌
    public class RndSequences<T>
    {
        private T[] m_items;
        private int m_index;

        public RndSequences(T[] items)
        {
            m_items = (T[])items.Clone();
            // Starting at Length forces a shuffle on the first Gen.
            m_index = m_items.Length;
        }

        public T Gen()
        {
            if (m_index >= m_items.Length)
            {
                // Fisher–Yates shuffle. Rnd's upper bound is exclusive, so j ranges over 0..i. An
                // empty array makes the indexing below throw.
                for (int i = m_items.Length - 1; i > 0; i--)
                {
                    int j = Rnd(0, i + 1);
                    T t = m_items[i];
                    m_items[i] = m_items[j];
                    m_items[j] = t;
                }
                m_index = 0;
            }
            // Every item is returned once per round. The next round reshuffles, so an item may
            // repeat across the boundary.
            return m_items[m_index++];
        }
    }

    #region 查找
    public static GameObject Find(this GameObject go, string path)
    {
        Transform t = Find(go.transform, path);
        return t != null ? t.gameObject : null;
    }

    public static Transform Find(Transform tr, string path)
    {
        // Transform.Find takes a slash-separated path relative to tr and returns null when nothing
        // matches.
        return tr.Find(path);
    }

    public static T Find<T>(this GameObject go, string path) where T : Component
    {
        return Find<T>(go.transform, path);
    }

    public static T Find<T>(Transform tr, string path) where T : Component
    {
        Transform t = tr.Find(path);
        return t != null ? t.GetComponent<T>() : null;
    }

    public static GameObject Find(string path)
    {
        return GameObject.Find(path);
    }

    public static T Find<T>(string path) where T : Component
    {
        GameObject go = GameObject.Find(path);
        return go != null ? go.GetComponent<T>() : null;
    }

    public static T FindComponentInThisOrChildren<T>(Transform tr) where T : Component
    {
        return tr.GetComponentInChildren<T>(true);
    }

    public static T SafeGetComponent<T>(this GameObject go) where T : Component
    {
        T c = go.GetComponent<T>();
        // Adds the component only when absent, so repeated calls reuse one instance.
        return c != null ? c : go.AddComponent<T>();
    }
    #endregion

    #region 对象与特效
    public static GameObject Instantiate(this GameObject prefab, Transform parent, bool worldPositionStays = false)
    {
        return UnityEngine.Object.Instantiate(prefab, parent, worldPositionStays);
    }

    public static void SafeDestroy(ref GameObject go)
    {
        if (go != null)
        {
            UnityEngine.Object.Destroy(go);
        }
        // Clears the caller's reference even when it was already null.
        go = null;
    }

    // 重新激活以从头播放特效
    public static void PlayEffect(GameObject go, bool play)
    {
        if (go == null)
        {
            return;
        }
        // Deactivating first restarts the effect even if it was already active; play false leaves
        // it hidden.
        go.SetActive(false);
        go.SetActive(play);
    }

    // 场景特效，播放后自动销毁
    public static void LoadAutoFreeEffect1(string name, Vector3 pos, bool local = false)
    {
        Singleton<AssetMgr>.Instance.LoadEffect(name, prefab =>
        {
            GameObject go = Instantiate(prefab, LayerDefine.Instance.Effects);
            if (local)
            {
                go.transform.localPosition = pos;
            }
            else
            {
                go.transform.position = pos;
            }
            SafeGetComponent<AutoDestroy>(go).delayTime = 2f;
        });
    }

    // 场景特效，取自对象池，播放后回收
    public static void LoadAutoFreeEffect2(string name, Vector3 pos)
    {
        Singleton<AssetMgr>.Instance.LoadEffect(name, prefab =>
        {
            GameObject go = ObjectPool.Spawn(prefab, LayerDefine.Instance.Effects);
            go.transform.position = pos;
            SafeGetComponent<AutoRecycle>(go).RecycleDelay(2f);
        });
    }

    public static void SetUITexture(UITexture tex, string name, bool makePixelPerfect)
    {
        tex.mainTexture = Singleton<AssetMgr>.Instance.LoadTexture(name);
        if (makePixelPerfect)
        {
            tex.MakePixelPerfect();
        }
    }

    // 飘字：从对象池取出HUD文字，放到界面上对应位置
    public static void CreateHUDText(string name, Vector3 pos, string text)
    {
        CreateHUDText(name, pos, text, Color.white);
    }

    public static void CreateHUDText(string name, Vector3 pos, string text, Color color, float delay = 0f, bool isUIPos = false)
    {
        // The delay is in seconds and is converted to milliseconds for Scheduler; loading and
        // spawning happen when it fires.
        Scheduler.RegisterEvent(delay * 1000f, () => Singleton<AssetMgr>.Instance.LoadUI(name, prefab =>
        {
            GameObject go = ObjectPool.Spawn(prefab, GameMgr.Instance.GUIRoot, false);
            // isUIPos means pos is already in UI space and is used unchanged.
            go.transform.position = isUIPos ? pos : WorldToNGUI(pos);
            UILabel label = go.GetComponentInChildren<UILabel>();
            label.text = text;
            label.color = color;
            SafeGetComponent<AutoRecycle>(go).RecycleDelay(1f);
        }));
    }

    // 世界坐标转到NGUI界面坐标（正交UI相机，高为2）
    public static Vector3 WorldToNGUI(Vector3 world)
    {
        Vector3 vp = Camera.main.WorldToViewportPoint(world);
        // The viewport centre (0.5, 0.5) maps to (0, 0). y spans -1 to 1 and x is scaled by the
        // aspect ratio, so at 1920×1080 the right edge is about 1.78.
        return new Vector3((vp.x * 2f - 1f) * Screen.width / Screen.height, vp.y * 2f - 1f, 0f);
    }

    // 屏幕坐标归一化到[-1,1]
    public static Vector3 ScreenPositionNormalized(Vector3 pos)
    {
        // Example: the screen centre gives (0, 0), and the bottom-left corner gives (-1, -1).
        return new Vector3(pos.x / Screen.width * 2f - 1f, pos.y / Screen.height * 2f - 1f, 0f);
    }
    #endregion

    #region 随机
    public static int Rnd(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    public static float Rnd(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    public static bool RndBool()
    {
        // Range(0, 2) yields 0 or 1, giving even odds.
        return UnityEngine.Random.Range(0, 2) == 0;
    }
    #endregion

    #region 跳跃：高度h、重力g(负)时的相对高度与到达顶点的时间
    public static float RelativeJumpY(float t, float h, float g)
    {
        // A launch speed of sqrt(-2gh) reaches height h exactly at the apex. Example: h 1 and g -8
        // give speed 4, with the apex at t 0.5 where y is 1.
        return Mathf.Sqrt(-2f * g * h) * t + 0.5f * g * t * t;
    }

    public static float JumpApexTime(float h, float g)
    {
        return Mathf.Sqrt(-2f * h / g);
    }
    #endregion

    #region 时间
    public static int UnixNowTicksInSecond()
    {
        // Truncates to whole seconds in an int.
        return (int)(DateTime.UtcNow - UnixEpoch).TotalSeconds;
    }

    public static int TimestampInSecond(int year, int month, int day, int hour, int minute, int second)
    {
        // The arguments are local time; converting to UTC first makes the result a Unix timestamp.
        return (int)(new DateTime(year, month, day, hour, minute, second, DateTimeKind.Local).ToUniversalTime() - UnixEpoch).TotalSeconds;
    }

    // 时:分:秒
    public static string FormatTime(int seconds, FormatTimeFlags flags)
    {
        // Example: 3725 gives 01:02:05. Hours are not capped at 24 and widen past 99.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
    }
    #endregion

    #region 字符串
    public static bool IsNullOrWhiteSpace(this string s)
    {
        return string.IsNullOrWhiteSpace(s);
    }

    // 显示宽度的字节数：非ASCII字符按2字节计
    public static int GetByteCount(this string s)
    {
        int n = 0;
        foreach (char c in s)
        {
            // Every char above 0x7F counts 2, so "a中" counts 3 and a surrogate pair counts 4.
            n += c > 0x7f ? 2 : 1;
        }
        return n;
    }
    #endregion
}
