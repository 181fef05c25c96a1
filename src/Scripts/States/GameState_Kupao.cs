/*
 * Drives the running game state. On entry it sets up the mode manager with the mode from Alloc,
 * shows the loading window and loads sceneName. When that scene reports loaded, a coroutine
 * preloads characters, sounds and pooled objects, starts the mode and finishes the loading bar.
 * While the state is active, Update is forwarded to the mode manager; on exit the manager is
 * destroyed and cached assets, curved materials and audio are cleared. Alloc and sceneName are
 * virtual, so GameState_Task can swap the mode and scene while keeping this flow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameState_Kupao: GameState
{
    public GameState_Kupao() { }

    public override string Name()
    { return "GameState_Kupao"; }
    public override bool IsState(string name)
    { return "GameState_Kupao" == name; }

    /// <summary>
    /// Supplies the mode object that KupaoModeMgr.Init receives on entry; this base version returns
    /// the infinite mode.
    /// </summary>
    protected virtual IKupaoMode Alloc()
    {
        return new KupaoModeInfinite();   //无限跑模式
    }

    protected virtual string sceneName
    {
        get { return "kupao"; }
    }
    protected override void AddWindowList()
    {
        window_list_.Add("HUDWindow");
        window_list_.Add("KupaoResultWindow");
        window_list_.Add("PurchaseWindow");
        window_list_.Add("ShopWindow");
        window_list_.Add("StrengthenWindow");
    }
    public override void OnEnter()
    {
        base.OnEnter();

        Logger.Debug("Enter {0} state.", Name());

        CameraMgr.Instance.SetDefaultModel_MidCamera();

        // The manager is created and prepared before the scene load starts, so it already exists
        // when Preload calls KupaoMode.Start and when Update forwards to it.
        Module<KupaoModeMgr>.Create();
        {
            var mgr = Module<KupaoModeMgr>.Instance;
            mgr.Init(Alloc()); //无限跑模式
            mgr.KupaoMode.Prepare();
        }

        // 注册场景加载完成事件
        Singleton<SceneMgr>.Instance.on_scene_loaded_event += OnSceneLoaded;

        LoginWindow.Instance.Close();

        // 打开LoadingWindow
        LoadingWindow.Instance.Open();
        CameraMgr.Instance.ModelCamera.enabled = false;

        // Both return-to-main flags are reset on every entry, whichever mode is being started.
        KupaoResultWindow.HasReturnToMain = false;
        LevelResultWindow.HasReturnToMain = false;

        AudioManager.StopMusic();

        LoadingWindow.Instance.Open();

        // 加载场景
        Singleton<SceneMgr>.Instance.LoadScene(sceneName, (progress) =>
        {
            // Scene progress is scaled by 0.95 and truncated, which keeps the bar below the 98 and
            // 100 that Preload sets; a reported 60 shows as 57.
            LoadingWindow.Instance.SetProgress((int)(progress * 0.95f));
        });
    }

    IEnumerator Preload()
    {
        // CacheData issues the asset loads. Pools are created inside the load callbacks, so each
        // pool exists only once its own load reports back.
        CacheData();

        // 缓存内部数据（不需要显示，但是通过LoadingWindow显示缓存进度）
        LoadingWindow.Instance.SetProgress(98);
        // yield return null resumes on the next frame, so 98 is shown for at least one frame
        // before KupaoMode.Start runs.
        yield return null;

        Module<KupaoModeMgr>.Instance.KupaoMode.Start();

        // Closes only the result window of the active mode; if neither infiniteMode nor taskMode
        // is set, neither window is closed.
        if(Module<KupaoModeMgr>.Instance.infiniteMode) SingletonWindow<KupaoResultWindow>.Instance.Close();
        else if (Module<KupaoModeMgr>.Instance.taskMode)  SingletonWindow<LevelResultWindow>.Instance.Close();

        // 缓存完成，结束Loading
        LoadingWindow.Instance.SetProgress(100);
        yield return null;
    }

    private void OnSceneLoaded(string scene_name)
    {
        if (scene_name.Equals(sceneName))
        {
            // The handler unsubscribes itself on the first matching scene, so Preload runs once
            // per entry and handlers do not pile up across repeated entries. Other scene names are
            // ignored, and the handler stays registered for them.
            Singleton<SceneMgr>.Instance.on_scene_loaded_event -= OnSceneLoaded;

            // Post-Loading
            CoroutineProvider.Instance.StartCoroutine(Preload());
        }
    }

    public override void OnExit()
    {
        Logger.Debug("Exit {0} state.", Name());
        // The loading window is opened before teardown, and the mode manager is destroyed before
        // the asset and audio caches are cleared.
        LoadingWindow.Instance.Open();

        Module<KupaoModeMgr>.Destroy();

        Fog.Instance.Setup(0);
        CameraMgr.Instance.ModelCamera.enabled = true;

        AudioManager.StopMusic();

        CurvedMaterial.Clear();

        Singleton<AssetMgr>.Instance.ClearAll();

        AudioManager.Instance.Clear();

        base.OnExit();
    }

    public override void Update()
    {
        Module<KupaoModeMgr>.Instance.Update();
    }

    private void CacheData()
    {
        // Characters are cached for the king and the three selected heroes, using the GameData ids
        // as they stand at preload time.
        Singleton<AssetMgr>.Instance.CacheCharacter(GameData.kingData.king_id);
        Singleton<AssetMgr>.Instance.CacheCharacter(GameData.globalData.heroId1);
        Singleton<AssetMgr>.Instance.CacheCharacter(GameData.globalData.heroId2);
        Singleton<AssetMgr>.Instance.CacheCharacter(GameData.globalData.heroId3);

        Singleton<AssetMgr>.Instance.LoadSound("bg_fight", 2, null);
        Singleton<AssetMgr>.Instance.LoadSound("bg_pvp", 2, null);

        Singleton<AssetMgr>.Instance.LoadSound("get_gold1", 2, null);
        Singleton<AssetMgr>.Instance.LoadSound("get_gold2", 2, null);
        Singleton<AssetMgr>.Instance.LoadSound("get_gold3", 2, null);
        Singleton<AssetMgr>.Instance.LoadSound("get_gold4", 2, null);
        Singleton<AssetMgr>.Instance.LoadSound("get_gold5", 2, null);
        Singleton<AssetMgr>.Instance.LoadSound("get_gold6", 2, null);
        Singleton<AssetMgr>.Instance.LoadSound("get_gold7", 2, null);
        Singleton<AssetMgr>.Instance.LoadSound("get_gold8", 2, null);

        //金币
        Singleton<AssetMgr>.Instance.LoadItem("item_gold", (prefab) =>
        {
            // Each item prefab gets a pool whose size is the second argument, such as 30 for gold
            // and 10 for each spirit colour.
            ObjectPool.CreatePool(prefab, 30);
        });

        //灵力
        Singleton<AssetMgr>.Instance.LoadItem("item_spirit_blue", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 10);
        });
        Singleton<AssetMgr>.Instance.LoadItem("item_spirit_red", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 10);
        });
        Singleton<AssetMgr>.Instance.LoadItem("item_spirit_green", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 10);
        });
        Singleton<AssetMgr>.Instance.LoadItem("item_spirit_white", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 10);
        });

        Singleton<AssetMgr>.Instance.LoadItem("item_spider01", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 10);
        });

        Singleton<AssetMgr>.Instance.LoadItem("item_pangolin", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 10);
        });

        //桌子
        Singleton<AssetMgr>.Instance.LoadItem("item_table", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 15);
        });

        // 大地块
        Singleton<AssetMgr>.Instance.LoadItem("item_land4", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 10);
        });

        // 取出jianghun
        Singleton<AssetMgr>.Instance.LoadItem("item_lurker", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 20);
        });

        // 取出jianghun
        Singleton<AssetMgr>.Instance.LoadUI("HudJiangHunText", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 15);
        });

        // 取出money
        Singleton<AssetMgr>.Instance.LoadUI("HUDMoneyText", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 15);
        });

        // 金币计数
        Singleton<AssetMgr>.Instance.LoadUI("HUDScoreText", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 10);
        });

        //道具
        Singleton<AssetMgr>.Instance.LoadEffect("props_sanguoshiqu02_effect01", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 15);
        });

        Singleton<AssetMgr>.Instance.LoadEffect("props_sanguoshiqu01_effect01", (prefab) =>
        {
            ObjectPool.CreatePool(prefab, 15);
        });

        // 吸金币
        Singleton<AssetMgr>.Instance.LoadEffect("role_guaiwuguangqiudown_effect01", (prefab) =>
        {
            // These effects use the CreatePool extension with no size argument, unlike the sized
            // pools above.
            prefab.CreatePool();
        });

        // 吸灵力
        Singleton<AssetMgr>.Instance.LoadEffect("role_guaiwuguangqiudown_effect02", (prefab) =>
        {
            prefab.CreatePool();
        });

        // 吸降魔
        Singleton<AssetMgr>.Instance.LoadEffect("role_guaiwusiwangbaozha_effect002", (prefab) =>
        {
            prefab.CreatePool();
        });

        // These five effects are loaded with no callback, so no pool is created for them here.
        Singleton<AssetMgr>.Instance.LoadEffect("monster_die_ball_fx_01");
        Singleton<AssetMgr>.Instance.LoadEffect("monster_die_ball_fx_02");
        Singleton<AssetMgr>.Instance.LoadEffect("monster_die_ball_fx_03");
        Singleton<AssetMgr>.Instance.LoadEffect("monster_die_ball_fx_04");
        Singleton<AssetMgr>.Instance.LoadEffect("monster_die_ball_fx_05");

        Singleton<AssetMgr>.Instance.LoadEffect("role_guaiwuwudi_effect03", (prefab) =>
        {
            prefab.CreatePool();
        });

        // 战旗复活
        Singleton<AssetMgr>.Instance.LoadEffect("role_fuhuotexiao_effect01", (prefab) =>
        {
            prefab.CreatePool();
        });
    }
}
