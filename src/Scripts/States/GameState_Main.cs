/*
 * Drives the main-menu state. On entry it creates the MainManager module, opens the loading
 * window, caches city characters and the map window, and loads the "main" scene while extending
 * the loading bar from its current value. When that scene reports loaded, a coroutine sets the
 * model camera from config, opens the main windows, starts music and finishes the bar. It then
 * closes the loading window or shows login, depending on LoadingWindow.Logined. On exit the state
 * destroys the module and clears audio, assets and curved materials.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameState_Main : GameState
{
    public GameState_Main() { }

    public override string Name()
    { return "GameState_Main"; }
    public override bool IsState(string name)
    { return "GameState_Main" == name; }

    public override void OnEnter()
    {
        base.OnEnter();
        Module<MainManager>.Create();

        Logger.Debug("Enter GameState_Main state.");

        // 注册场景加载完成事件
        Singleton<SceneMgr>.Instance.on_scene_loaded_event += OnSceneLoaded;

        AudioManager.StopMusic();

        // 关闭LoginWindow
        if (LoginWindow.Instance != null)
        { LoginWindow.Instance.Close(); }

        // 打开LoadingWindow
        LoadingWindow.Instance.Open();
        // The progress already on the bar is captured before loading, so the scene load fills only
        // the remaining part.
        float originProgress = LoadingWindow.Instance.progress;

        // 缓存内部数据（不需要显示，但是通过LoadingWindow显示缓存进度）
        CacheData();

        // 加载场景
        Singleton<SceneMgr>.Instance.LoadScene("main", (progress) =>
        {
            // originProgress is scaled by 100, while progress is scaled by 0.95 times the unfilled
            // fraction. With originProgress 0.2 and progress 50, the bar shows 20 + 0.95 × 50 ×
            // 0.8 = 58.
            LoadingWindow.Instance.SetProgress((int)(originProgress * 100 + 0.95f * progress * (1.0f - originProgress)));
        });
    }

    private void CacheData()
    {
        Singleton<AssetMgr>.Instance.CacheCityCharacter(GameData.kingData.king_id);

        Singleton<AssetMgr>.Instance.CacheCityCharacter(GameData.globalData.heroId1);
        Singleton<AssetMgr>.Instance.CacheCityCharacter(GameData.globalData.heroId2);
        Singleton<AssetMgr>.Instance.CacheCityCharacter(GameData.globalData.heroId3);

        Singleton<AssetMgr>.Instance.LoadUI("MapWindow", null);
    }

    IEnumerator Preload()
    {
        // main_camera needs at least nine integers. All but index 6 are divided by 100, so 150
        // becomes 1.5, while index 6 is passed unchanged.
        List<int> main_camera = ConfigConstantDataMgr.GetInts("main_camera");
        CameraMgr.Instance.SetModelCamera(
            new Vector3(main_camera[0] * 0.01f, main_camera[1] * 0.01f, main_camera[2] * 0.01f),
            new Vector3(main_camera[3] * 0.01f, main_camera[4] * 0.01f, main_camera[5] * 0.01f),
            main_camera[6],
            main_camera[7] * 0.01f,
            main_camera[8] * 0.01f);

        MainFrameTopWindow.Instance.Open();
        MainWindow.Instance.Open();

        LoadingWindow.Instance.SetProgress(98);
        yield return null;

        AudioManager.ResumeMusic();
        AudioManager.PlayMusic(45);

        // 缓存完成，结束Loading
        LoadingWindow.Instance.SetProgress(100);
        yield return null;

        // When LoadingWindow.Logined is false, the loading window stays open and shows its login
        // view instead of closing.
        if (LoadingWindow.Instance.Logined) LoadingWindow.Instance.Close();
        else LoadingWindow.Instance.ShowLogin(true);
    }

    private void OnSceneLoaded(string scene_name)
    {
        if (scene_name.Equals("main"))
        {
            // Unsubscribing on the first "main" load means Preload runs once per entry into this
            // state.
            Singleton<SceneMgr>.Instance.on_scene_loaded_event -= OnSceneLoaded;

            CoroutineProvider.Instance.StartCoroutine(Preload());
        }
    }

    public override void OnExit()
    {
        Module<MainManager>.Destroy();

        Logger.Debug("Exit GameState_Main state.");

        AudioManager.StopMusic();

        CurvedMaterial.Clear();

        Singleton<AssetMgr>.Instance.ClearAll();

        AudioManager.Instance.Clear();

        base.OnExit();
    }

    public override void Update()
    {}

    protected override void AddWindowList()
    {
        window_list_.Add("MainWindow");
        window_list_.Add("MainFrameTopWindow");
        window_list_.Add("NewSignGiftWindow");
        window_list_.Add("TaskWindow");
        window_list_.Add("SettingWindow");
        window_list_.Add("ExchangeWindow");
        window_list_.Add("PurchaseWindow");
        window_list_.Add("ShopWindow");
        window_list_.Add("StrengthenWindow");
        window_list_.Add("MapWindow");
        window_list_.Add("KupaoShopWindow");
        window_list_.Add("StarRewardWindow");
        window_list_.Add("KingWindow");
        window_list_.Add("HeroCardWindow");
        window_list_.Add("CounsellorWindow");
        window_list_.Add("MiniMessageBox");
        window_list_.Add("HeroFormationWindow");
        window_list_.Add("LuckyBoxWindow");
        window_list_.Add("KefuWindow");
        window_list_.Add("MonthCardWindow");
        window_list_.Add("BornWindow");
        window_list_.Add("AdWindow");
        window_list_.Add("ShareWindow");
        window_list_.Add("ExchangeWindow");
        window_list_.Add("HeroSetWindow");
    }
}
