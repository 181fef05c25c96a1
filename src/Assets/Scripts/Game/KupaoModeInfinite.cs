/*
 * Runs the endless running mode through overrides of the base mode. Prepare resets run data and
 * picks the king as the starting role, and Start sets the scene type and skybox. The title
 * sequence ends in OnEndAppearTitles, which starts the run. OnGameLoop then counts time and moves
 * the player between terrain, rainbow and boss scenes. A death goes through OnDead to a revive
 * dialog, and ReviveContinuePlay and OnAppear bring the same role back through SwitchRole. Shared
 * state lives in singletons such as KupaoData, Player.Instance, the HUD and the camera, and Free
 * tears down what the run set up.
 */
using UnityEngine;
using System;
using System.Collections;

public class KupaoModeInfinite : IKupaoMode
{
    /// <summary>
    /// Set only once the title sequence has ended; OnGameLoop adds game seconds only while it is
    /// true.
    /// </summary>
    protected bool m_kupaoStarted;
    /// <summary>
    /// The role that OnAppear respawns through SwitchRole. Prepare sets it to the king, and
    /// OnEndAppearTitles and OnDead overwrite it with the current player's baseId.
    /// </summary>
    int m_activeRoleId;
    int m_reviveCount;
    /// <summary>
    /// When true, the touch handler swaps left and right.
    /// </summary>
    bool m_invertTouch;
    bool m_popupGift;
    bool m_popupGift2;
    public override IKupaoMode.Types type { get { return IKupaoMode.Types.Infinite; } }
    public int reviveCount { get { return m_reviveCount; } set
        {
            m_reviveCount = value;
        }
    }
    public bool isStarted { get { return m_kupaoStarted; } }
    public int activeRoleId { get { return m_activeRoleId; } set { m_activeRoleId = value; } }
    public bool invertTouch { get { return m_invertTouch; } }
    public bool popupGift { get { return m_popupGift; } set { m_popupGift = value; } }
    public bool popupGift2 { get { return m_popupGift2; } set { m_popupGift2 = value; } }
    /// <summary>
    /// The task mode overrides these virtual members: it turns the bless buff off by returning 0,
    /// and takes the title map, start scene and skybox from its dungeon data.
    /// </summary>
    protected virtual bool canUseInitItems { get { return true; } }
    protected virtual string appearTitles { get { return "AppearTitles_street"; } }
    public virtual SceneController.Types startScene { get { return SceneController.Types.Terrain; } }
    /// <summary>
    /// Reads and writes the bless buff id kept in global data, so it carries over from one run to
    /// the next until UseInitItems clears it.
    /// </summary>
    protected virtual int blessBuffId { get { return GameData.globalData.bless_infinite; } set { GameData.globalData.bless_infinite = value; } }
    protected virtual string skyboxName { get { return "Skybox_city"; } }
    /// <summary>
    /// Always false here, so game time keeps counting for the whole endless run.
    /// </summary>
    public virtual bool isEnd { get { return false; } }

    /// <summary>
    /// Applies the stored bless buff once, then the start items picked in the shop, and shows each
    /// of them in the start-tool dialog, opening it first if it is closed.
    /// </summary>
    void UseInitItems()
    {
        var buffType = Buff.Types.None;
        if (blessBuffId != 0)
        {
            buffType = (Buff.Types)(blessBuffId / 100);
            Player.Instance.AddBuff(blessBuffId);
            if (!SingletonWindow<HUDWindow>.Instance.startToolDlg.opened)
            {
                SingletonWindow<HUDWindow>.Instance.startToolDlg.Open();
            }
            // t drops the last three digits: 43105 gives 43105 - 105 = 43000, so sprite "43000" is
            // shown, while any id from 42000 to 42999 shows sprite "20001" instead.
            var t = blessBuffId - blessBuffId % 1000;
            if (t == 42000)
            {
                SingletonWindow<HUDWindow>.Instance.startToolDlg.ShowSprite("20001");
            }
            else
            {
                SingletonWindow<HUDWindow>.Instance.startToolDlg.ShowSprite(t.ToString());
            }
            // Clearing the stored id makes the bless last a single run; in the task mode the
            // setter does nothing.
            blessBuffId = 0;
        }
        ConfigItemDataMgr.Loop((cid) =>
        {
            // Only items of type 1 are considered, and only the Infinite type reads the shop's
            // selection, so a subclass that reports another type uses none of them.
            if (cid.type == 1)
            {
                var used = false;
                if (type == IKupaoMode.Types.Infinite)
                {
                    used = ItemShopDataMgr.InfiniteStartUsingItemDict[cid.id];
                }
                if (used)
                {
                    // The effect, the consumption report and the dialog sprite happen only when
                    // ItemDef.Use reports success.
                    if (ItemDef.Use(cid, true, true))
                    {
                        if (!string.IsNullOrEmpty(cid.hit_ui_effect))
                        {
                            Utils.LoadAutoFreeEffect1(cid.hit_ui_effect, Vector3.zero, false);
                        }
                        PluginRequest.Instance.ConsumeItem(cid.id.ToString(), cid.name, 1, "开局道具使用");
                        if (!SingletonWindow<HUDWindow>.Instance.startToolDlg.opened)
                        {
                            SingletonWindow<HUDWindow>.Instance.startToolDlg.Open();
                        }
                        SingletonWindow<HUDWindow>.Instance.startToolDlg.ShowSprite(cid.id.ToString());
                    }
                }
            }
            return false;
        });
    }
    /// <summary>
    /// Resets run statistics and the start flag before the titles play. The king's id stays the
    /// starting role until OnEndAppearTitles reads the spawned player's baseId.
    /// </summary>
    public override void Prepare()
    {
        base.Prepare();
        Singleton<KupaoData>.Instance.Reset();
        m_kupaoStarted = false;
        m_activeRoleId = GameData.kingData.king_id;
        Piece.VeryFar = false;
        Item.VeryFar = false;
    }

    /// <summary>
    /// The scene type and skybox come from virtual properties, so the task mode's dungeon data must
    /// already be loaded in Prepare when this runs.
    /// </summary>
    public override void Start()
    {
        base.Start();
        Singleton<SceneHelper>.Instance.type = startScene;
        Skyboxes.Instance.ActiveSkybox(skyboxName);
    }
    public override void Play()
    {
        base.Play();
        if (Player.Instance != null)
        {
            Player.Instance.SetPause(false);
        }
        if (CameraController.Instance != null)
        {
            CameraController.Instance.SetPause(false);
        }
    }
    /// <summary>
    /// Player and camera are paused independently; ReviveReadyJob freezes only the player and
    /// leaves the camera unpaused.
    /// </summary>
    public override void Pause(bool pausePlayer, bool pauseCamera)
    {
        base.Pause(pausePlayer, pauseCamera);
        if (pausePlayer && Player.Instance != null)
        {
            Player.Instance.SetPause(true);
        }
        if (pauseCamera && CameraController.Instance != null)
        {
            CameraController.Instance.SetPause(true);
        }
    }
    /// <summary>
    /// Starts the actual run after the titles: it grants 1 of God buff, applies start items, sets
    /// up KupaoData, resets reviveCount, opens the HUD and installs the touch handler. The
    /// switch-role effect is kept in KupaoData, so it is loaded only when none exists yet and is
    /// reused until Free destroys it.
    /// </summary>
    public virtual void OnEndAppearTitles()
    {
        m_kupaoStarted = true;
        m_activeRoleId = Player.Instance.baseId;
        Player.Instance.AddBuff(Buff.Types.God, 1);
        if (canUseInitItems)
        {
            UseInitItems();
        }
        Singleton<KupaoData>.Instance.Setup();
        reviveCount = 0;
        SingletonWindow<HUDWindow>.Instance.Open();
        SingletonWindow<HUDWindow>.Instance.Refresh();
        if (Singleton<KupaoData>.Instance.switchRoleEffect == null)
        {
            Singleton<AssetMgr>.Instance.LoadEffect("role_juesebianshen_effect01", prefab =>
            {
                Singleton<KupaoData>.Instance.switchRoleEffect = Utils.Instantiate(prefab, LayerDefine.Instance.Effects, false);
                Singleton<KupaoData>.Instance.switchRoleEffect.SetActive(false);
            }, false);
        }
        // Input is ignored while there is no player or it is changing to hero, during a HUD
        // transition, or while the guide blocks movement. Swiping up jumps, and swiping down does
        // a drop attack in the air but a roll on the ground.
        Singleton<InputMgr>.Instance.SetTouchEvent(type =>
        {
            if (Player.Instance == null || Player.Instance.isChangingToHero) return;
            if (SingletonWindow<HUDWindow>.Instance.isTransition) return;
            if (!GuideWindow.CanPlayerMove) return;
            switch (type)
            {
                case InputMgr.DirectionTypes.Left:
                    if (m_invertTouch)
                    {
                        Player.Instance.Right();
                    }
                    else
                    {
                        Player.Instance.Left();
                    }
                    break;
                case InputMgr.DirectionTypes.Right:
                    if (m_invertTouch)
                    {
                        Player.Instance.Left();
                    }
                    else
                    {
                        Player.Instance.Right();
                    }
                    break;
                case InputMgr.DirectionTypes.Up:
                    Player.Instance.Jump();
                    break;
                case InputMgr.DirectionTypes.Down:
                    if (Player.Instance.isJump)
                    {
                        Player.Instance.DropAttack();
                    }
                    else
                    {
                        Player.Instance.Roll();
                    }
                    break;
            }
        });
    }

    /// <summary>
    /// Plays the title sequence for the appearTitles map, which loads asynchronously and is placed
    /// at the scene root along with its sounds. Fog presets 1 to 5 follow the title name, and any
    /// other name leaves the fog unchanged.
    /// </summary>
    protected override void OnAppearTitles()
    {
        SingletonWindow<HUDWindow>.Instance.Close();
        CameraController.Instance.ChangeState("Normal", true);
        AudioManager.ResumeMusic();
        AudioManager.PlayMusic(46);
        Singleton<AssetMgr>.Instance.LoadMap(appearTitles, (prefab) =>
        {
            Utils.Instantiate(prefab, null, false);
            AudioManager.PlayAudio(75);
            AudioManager.PlayAudio(81);
        }, true);
        switch (appearTitles)
        {
            case "AppearTitles_street":
                Singleton<Fog>.Instance.Setup(1);
                break;
            case "AppearTitles_glacier":
                Singleton<Fog>.Instance.Setup(2);
                break;
            case "AppearTitles_desert":
                Singleton<Fog>.Instance.Setup(3);
                break;
            case "AppearTitles_yiji":
                Singleton<Fog>.Instance.Setup(4);
                break;
            case "AppearTitles_field":
                Singleton<Fog>.Instance.Setup(5);
                break;
        }
    }

    /// <summary>
    /// Finds the spawn item whose bounds centre is nearest ahead of pos along z, counting one at
    /// the same z. Example: pos.z 100 with spawns at z 90, 130 and 115 returns the one at 115. If
    /// no spawn is at or ahead of pos, pos itself comes back.
    /// </summary>
    Vector3 GetNearSpawn(Vector3 pos)
    {
        var r = float.MaxValue;
        var p = pos;
        LayerDefine.Instance.LoopItems((item) =>
        {
            if (!item.isSpawn) return false;
            var s = item.bounds.center;
            if (s.z < pos.z) return false;
            var y = s.z - pos.z;
            if (y < r)
            {
                r = y;
                p = s;
            }
            return false;
        });
        return p;
    }
    /// <summary>
    /// Replaces the current player object with a freshly loaded model for roleId, carrying over
    /// speed, buffs, the distance-hp flag and the king's hp. The old object is hidden at once but
    /// destroyed only in the load callback, after the new player is set up, and cb runs last. The
    /// code after Instantiate treats Player.Instance as the new character.
    /// </summary>
    void SwitchRole(int roleId, bool isRevive, Action cb = null)
    {
        var pos = new Vector3(0, 0, 0);
        var speed = 0f;
        GameObject playerGo = null;
        System.Collections.Generic.List<Buff> buffs = null;
        var isAvoidDistHpDec = false;
        if (Player.Instance != null)
        {
            speed = Player.Instance.speed;
            buffs = Player.Instance.buffs;
            isAvoidDistHpDec = Player.Instance.isAvoidDistHpDec;
            // A living king's hp is saved into kingHp, and a dead player sets kingHp to 0, so the
            // restore step below skips it.
            if (Player.Instance.isKing)
            {
                if (Player.Instance.playerInfo.hp > 0)
                {
                    Player.Instance.playerInfo.kingHp = Player.Instance.playerInfo.hp;
                }
            }
            // A dead player respawns where it fell in a boss scene and at the nearest spawn ahead
            // elsewhere; a living one switches where it stands.
            if (Player.Instance.isDead)
            {
                Player.Instance.playerInfo.kingHp = 0;
                if (Singleton<SceneHelper>.Instance.bossType)
                {
                    pos = Player.Instance.cachedTr.position;
                }
                else
                {
                    pos = GetNearSpawn(Player.Instance.cachedTr.position);
                }
            }
            else
            {
                pos = Player.Instance.cachedTr.position;
            }
            Player.Instance.ClearSkills();
            playerGo = Player.Instance.gameObject;
            playerGo.SetActive(false);
        }
        var d = ConfigPlayerDataMgr.Get(roleId);
        Singleton<AssetMgr>.Instance.LoadCharacter(d.model, (prefab) =>
        {
            Utils.Instantiate(prefab, LayerDefine.Instance.Roles, false);
            if (isRevive)
            {
                Player.Instance.AddBuff(Buff.Types.God, 10);
                Player.Instance.PlayReviveAnim();
            }
            Player.Instance.baseId = roleId;
            Player.Instance.isAvoidDistHpDec = isAvoidDistHpDec;
            // The target point is raised to the floor height if it lies below it.
            var floorHeight = Player.Instance.GetFloorHeight(pos);
            if (pos.y < floorHeight)
            {
                pos.y = floorHeight;
            }
            Player.Instance.cachedTr.position = pos;
            // A carried speed of 0, as when no player existed, leaves the new player with its own
            // speed.
            if (speed > 0) Player.Instance.speed = speed;
            if (Player.Instance.isKing)
            {
                if (Player.Instance.playerInfo.kingHp > 0)
                {
                    Player.Instance.playerInfo.hp = Player.Instance.playerInfo.kingHp;
                }
            }
            Player.Instance.Init();
            // Old buffs are appended after Init, except those with id 19051, which OnBossEnter
            // also removes.
            if (buffs != null && buffs.Count > 0)
            {
                for (var i = 0; i < buffs.Count; i++)
                {
                    if (buffs[i].buffId != 19051)
                    {
                        Player.Instance.buffs.Add(buffs[i]);
                    }
                }
            }
            // Pointing OnSwitchRole back at SwitchRoleEx lets the new player trigger further
            // switches.
            Player.Instance.OnSwitchRole = new Action<int>(SwitchRoleEx);
            // A revive already got 10 of God buff above, while a plain switch gets 1.
            if (!isRevive)
            {
                Player.Instance.AddBuff(Buff.Types.God, 1);
            }
            if (!Player.Instance.isKing)
            {
                Player.Instance.AddBuff(Buff.Types.ScenePropConverter, 51);
            }
            CameraController.Instance.target = Player.Instance.cachedTr;
            SingletonWindow<HUDWindow>.Instance.Refresh();
            if (playerGo != null)
            {
                UnityEngine.Object.Destroy(playerGo);
                playerGo = null;
            }
            if (cb != null)
            {
                cb();
            }
        }, false);
    }

    public void SwitchRoleEx(int roleId)
    {
        SwitchRole(roleId, false, null);
        Utils.PlayEffect(Singleton<KupaoData>.Instance.switchRoleEffect, true);
    }

    /// <summary>
    /// Fixes the camera on a snapshot of the target's pose, waits for the frame end, freezes only
    /// the player, then opens the ready dialog after one second. It sums unscaled delta time, so
    /// the wait still ends when the time scale is 0.
    /// </summary>
    IEnumerator ReviveReadyJob()
    {
        var tt = new CameraController.TargetTransform()
        {
            position = CameraController.Instance.target.position,
            rotation = CameraController.Instance.target.rotation,
        };
        CameraController.Instance.targetTransform = tt;
        yield return new WaitForEndOfFrame();
        Pause(true, false);

        var time = 0f;
        while (time < 1f)
        {
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        SingletonWindow<HUDWindow>.Instance.readyDlg.Open();
    }

    /// <summary>
    /// Revives the role in m_activeRoleId behind a HUD transition. The state becomes GameLoop and
    /// the role respawns with isRevive true. Once it has loaded, the revive effect is spawned on
    /// the player and recycled after 2.5 seconds, and ReviveReadyJob starts.
    /// </summary>
    protected override void OnAppear()
    {
        SingletonWindow<HUDWindow>.Instance.StartTransition(() =>
        {
            m_state = State.GameLoop;
            SwitchRole(m_activeRoleId, true, () =>
            {
                AudioManager.PlayAudio(82);
                Singleton<AssetMgr>.Instance.LoadEffect("role_fuhuotexiao_effect01", effect =>
                {
                    var go = ObjectPool.Spawn(effect, Player.Instance.cachedTr, true);
                    Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(2.5f);
                }, true);
                CoroutineProvider.Instance.StartCoroutine(ReviveReadyJob());
            });
        });
    }

    protected override void OnDisapper()
    {
        base.OnDisapper();
    }

    /// <summary>
    /// Runs inside the transition that OnGameLoop starts. PushArgs saves the terrain scene's
    /// arguments so that OnRainbowLeave can restore them with PopArgs, and the player is moved to
    /// the origin at speed 30.
    /// </summary>
    void OnRainbowEnter()
    {
        Logger.Debug("OnRainbowEnter");
        AudioManager.PlayMusic(85);
        Singleton<SceneHelper>.Instance.PushArgs();
        Singleton<SceneHelper>.Instance.type = SceneController.Types.Rainbow;
        Player.Instance.speed = 30;
        Player.Instance.cachedTr.position = Vector3.zero;
        Singleton<Fog>.Instance.Setup(6);
        CameraController.Instance.isImmediate = true;
        CameraController.Instance.ChangeState("Reward", true);
        if (!Player.Instance.isKing)
        {
            SingletonWindow<HUDWindow>.Instance.skillButton.Show(false);
        }
        SingletonWindow<HUDWindow>.Instance.RefreshBuffs();
    }

    /// <summary>
    /// Undoes OnRainbowEnter's scene, camera and skill-button changes, and clears the distance-hp
    /// flag that OnGameLoop set before entering.
    /// </summary>
    void OnRainbowLeave()
    {
        Singleton<SceneHelper>.Instance.PopArgs();
        Singleton<SceneHelper>.Instance.type = SceneController.Types.Terrain;
        CameraController.Instance.isImmediate = true;
        CameraController.Instance.ChangeState("Normal", true);
        Player.Instance.isAvoidDistHpDec = false;
        if (!Player.Instance.isKing)
        {
            SingletonWindow<HUDWindow>.Instance.skillButton.Show(true);
        }
        AudioManager.PlayMusic(46);
    }

    /// <summary>
    /// Scene config 7 supplies the curve offset for the boss scene, which Free later resets with
    /// null. Buffs with id 19051 are removed before the boss starts.
    /// </summary>
    void OnBossEnter()
    {
        Singleton<SceneHelper>.Instance.PushArgs();
        TerrainCurved.Instance.SetOffset(ConfigSceneDataMgr.Get(7).fields.curved_parms_v4s);
        Singleton<Fog>.Instance.Setup(7);
        Singleton<SceneHelper>.Instance.type = SceneController.Types.Boss;
        Player.Instance.cachedTr.position = Vector3.zero;
        Player.Instance.RemoveAllBuffs(19051);
        BossController.Instance.bossScript.SetStart();
        SingletonWindow<HUDWindow>.Instance.OnBossEnter();
        CameraController.Instance.ChangeState("Boss", true);
    }

    /// <summary>
    /// Restores the saved scene arguments and terrain type, and grants 1 of God buff as play
    /// resumes on terrain.
    /// </summary>
    void OnBossLeave()
    {
        Singleton<SceneHelper>.Instance.PopArgs();
        Singleton<SceneHelper>.Instance.type = SceneController.Types.Terrain;
        SingletonWindow<HUDWindow>.Instance.OnBossLeave();
        Player.Instance.isAvoidDistHpDec = false;
        Player.Instance.AddBuff(Buff.Types.God, 1);
        CameraController.Instance.ChangeState("Normal", true);
    }

    /// <summary>
    /// Each frame this adds game time while the run has started and not ended, and keeps the switch
    /// effect 2.5 up and 1 back from the player. It also starts at most one scene change, and only
    /// while the HUD reports Done and open, no transition is in progress and the player is alive.
    /// Each change first grants 2 of God buff, then runs the matching enter or leave method inside
    /// the transition.
    /// </summary>
    protected override void OnGameLoop()
    {
        base.OnGameLoop();
        if (Player.Instance == null) return;
        if (m_kupaoStarted && !isEnd)
        {
            Singleton<KupaoData>.Instance.AddGameSeconds(Time.deltaTime);
        }
        if (Singleton<KupaoData>.Instance.switchRoleEffect != null)
        {
            Singleton<KupaoData>.Instance.switchRoleEffect.transform.position = Player.Instance.cachedTr.position + new Vector3(0f, 2.5f, -1);
        }
        if (SingletonWindow<HUDWindow>.Instance.Done && SingletonWindow<HUDWindow>.Instance.IsOpened && !SingletonWindow<HUDWindow>.Instance.isTransition && !Player.Instance.isDead)
        {
            if (Singleton<SceneHelper>.Instance.type == SceneController.Types.Terrain)
            {
                if (transmit == IKupaoMode.TransmitTypes.Rainbow)
                {
                    Player.Instance.AddBuff(Buff.Types.God, 2);
                    Player.Instance.isAvoidDistHpDec = true;
                    SingletonWindow<HUDWindow>.Instance.StartTransition(() =>
                    {
                        OnRainbowEnter();
                    });
                }
                else if (transmit == IKupaoMode.TransmitTypes.Boss)
                {
                    Player.Instance.isAvoidDistHpDec = true;
                    Player.Instance.AddBuff(Buff.Types.God, 2);
                    SingletonWindow<HUDWindow>.Instance.StartTransition(() =>
                    {
                        OnBossEnter();
                    });
                }
            }
            else if (Singleton<SceneHelper>.Instance.rainbowType)
            {
                if (transmit == IKupaoMode.TransmitTypes.Terrain)
                {
                    Player.Instance.AddBuff(Buff.Types.God, 2);
                    SingletonWindow<HUDWindow>.Instance.StartTransition(() =>
                    {
                        OnRainbowLeave();
                    });
                }
            }
            else if (Singleton<SceneHelper>.Instance.bossType)
            {
                if (transmit == IKupaoMode.TransmitTypes.Terrain)
                {
                    Player.Instance.AddBuff(Buff.Types.God, 2);
                    SingletonWindow<HUDWindow>.Instance.StartTransition(() =>
                    {
                        OnBossLeave();
                    });
                }
            }
        }
    }

    /// <summary>
    /// Resets the time scale, strips buffs and the saved king hp, and remembers the dead role so
    /// the revive brings it back. A fall to y -10 or lower opens the revive dialog at once; any
    /// other death waits for the 2500 scheduler delay first.
    /// </summary>
    protected override void OnDead()
    {
        Time.timeScale = 1f;
        AudioManager.PlayAudio(31);
        Player.Instance.ClearBuffs();
        Player.Instance.playerInfo.kingHp = 0;
        m_activeRoleId = Player.Instance.baseId;
        SingletonWindow<HUDWindow>.Instance.RefreshBuffs();
        SingletonWindow<HUDWindow>.Instance.warningTime = 0;
        CameraController.Instance.target = null;
        if (Player.Instance.cachedTr.position.y <= -10)
        {
            Pause(true, true);
            SingletonWindow<HUDWindow>.Instance.OpenReviveDialog(true);
        }
        else
        {
            Scheduler.RegisterEvent(2500, new FunctionPointer(() =>
            {
                Pause(true, true);
                SingletonWindow<HUDWindow>.Instance.OpenReviveDialog(true);
            }), false);
        }
    }

    /// <summary>
    /// Closes the revive dialog and unpauses player and camera before moving to the Appear state.
    /// </summary>
    public void ReviveContinuePlay()
    {
        SingletonWindow<HUDWindow>.Instance.OpenReviveDialog(false);
        Play();
        m_state = State.Appear;
    }

    /// <summary>
    /// Releases the player, the shared switch-role effect, the scene objects, the touch handler and
    /// the terrain curve offset.
    /// </summary>
    public override void Free()
    {
        base.Free();
        if (Player.Instance != null)
        {
            Player.Instance.Free();
        }
        Utils.SafeDestroy(ref Singleton<KupaoData>.Instance.switchRoleEffect);
        DisableSceneObjects();
        Singleton<InputMgr>.Instance.SetTouchEvent(null);
        TerrainCurved.Instance.SetOffset(null);
    }
    /// <summary>
    /// With saveScene, the environment layer stays visible while roles, items and effects are
    /// hidden; the task mode's result screen uses this. Otherwise the whole layer root is switched
    /// off. The terrain and skybox are hidden and the player freed in both cases.
    /// </summary>
    public static void DisableSceneObjects(bool saveScene = false)
    {
        SingletonWindow<HUDWindow>.Instance.Close();
        if (saveScene)
        {
            LayerDefine.Instance.Roles.gameObject.SetActive(false);
            LayerDefine.Instance.Items.gameObject.SetActive(false);
            LayerDefine.Instance.Environments.gameObject.SetActive(true);
            LayerDefine.Instance.Effects.gameObject.SetActive(false);
            LayerDefine.Instance.Effects2.gameObject.SetActive(false);
        }
        else
        {
            LayerDefine.Instance.gameObject.SetActive(false);
        }
        TerrainController.Instance.gameObject.SetActive(false);
        Skyboxes.Instance.gameObject.SetActive(false);
        Player.Instance.Free();
    }
}
