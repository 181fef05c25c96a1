/*
 * Entry component that builds the persistent UI tree and starts the state machine. Awake records
 * the static instance, creates GUIRoot with one child panel per WindowDef layer, and loads the
 * plot window and a PluginResponse object. Start enters the Login state, and Update then drives
 * GameStateMgr before WindowManager every frame.
 */
using System;
using UnityEngine;

// 游戏入口（login场景）：建立界面根、SDK回调对象，进入登录状态
public class GameMgr : MonoBehaviour
{
    private static GameMgr ms_instance;
    private Transform m_guiRoot;

    public static GameMgr Instance
    {
        get { return ms_instance; }
    }

    public Transform GUIRoot
    {
        get { return m_guiRoot; }
    }

    void Awake()
    {
        ms_instance = this;
        DontDestroyOnLoad(gameObject);

        GameObject root = new GameObject("GUIRoot");
        root.AddComponent<UIRoot>();
        root.AddComponent<UICamera>();
        DontDestroyOnLoad(root);
        m_guiRoot = root.transform;
        foreach (WindowDef.LayerType layer in Enum.GetValues(typeof(WindowDef.LayerType)))
        {
            GameObject go = new GameObject(layer.ToString());
            go.transform.SetParent(m_guiRoot, false);
            // Depth is the layer index times 100, so Message1 (index 6) gets 600 and later layers
            // draw above earlier ones.
            go.AddComponent<UIPanel>().depth = (int)layer * 100;
        }
        // 剧情框常驻界面根（PlotWindow.Instance() 随时可用）
        Singleton<AssetMgr>.Instance.LoadUI("PlotWindow", (prefab) => Utils.Instantiate(prefab, m_guiRoot.Find("Message1")).name = "PlotWindow");

        GameObject response = new GameObject("PluginResponse");
        response.AddComponent<PluginResponse>();
        DontDestroyOnLoad(response);
    }

    void Start()
    {
        Singleton<GameStateMgr>.Instance.ChangeState(GameStateDef.Login);
    }

    void Update()
    {
        Singleton<GameStateMgr>.Instance.Update();
        Singleton<WindowManager>.Instance.Update();
    }

    // 距时间戳所在日已过去的天数（按本地日期）
    public static int DiffDay(int timestamp)
    {
        // Compares local calendar dates only: a timestamp at 23:00 yesterday, checked at 01:00
        // today, gives 1.
        return (Clock.Instance.dateTime.Date - Clock.Instance.GetTime(timestamp).Date).Days;
    }
}
