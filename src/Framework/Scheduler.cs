/*
 * Runs delayed callbacks as coroutines on CoroutineProvider, a host component that survives scene
 * changes. Named events keep a per-name counter, so only the latest registration under a name
 * fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 协程宿主（跨场景）
public class CoroutineProvider : SingletonMonoBehaviour<CoroutineProvider>
{
}

public class Framework : SingletonMonoBehaviour<Framework>
{
    // 首轮签到尚未完成
    public bool FirstLogin()
    {
        return GameData.signData.Login_First_Flag == 0;
    }
}

// 定时事件（毫秒）
public static class Scheduler
{
    private static Dictionary<string, int> ms_named = new Dictionary<string, int>();

    // realTime：不受 timeScale 影响（如 timeScale 为0时的变身特效）
    public static void RegisterEvent(float ms, FunctionPointer fn, bool realTime = false)
    {
        CoroutineProvider.Instance.StartCoroutine(Wait(ms, fn, realTime, null, 0));
    }

    // 同名事件只保留最后注册的一个
    public static void RegisterNamedEvent(string name, float ms, FunctionPointer fn)
    {
        int id;
        // A missing name starts at 0, so the first registration gets id 1; entries are never
        // removed.
        ms_named.TryGetValue(name, out id);
        ms_named[name] = ++id;
        CoroutineProvider.Instance.StartCoroutine(Wait(ms, fn, false, name, id));
    }

    static IEnumerator Wait(float ms, FunctionPointer fn, bool realTime, string name, int id)
    {
        float elapsed = 0f;
        // A delay of 0 runs fn at once; otherwise at least one frame passes. With scaled time and
        // timeScale 0, elapsed never grows.
        while (elapsed * 1000f < ms)
        {
            yield return null;
            elapsed += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
        }
        if (name == null || ms_named[name] == id)
        {
            fn();
        }
    }
}
