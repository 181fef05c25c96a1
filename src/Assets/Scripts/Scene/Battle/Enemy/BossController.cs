/*
 * Sets up the boss stage and runs one boss fight. BossController creates its BossScript in Awake
 * and forwards every Update to it. SetStart picks the maximum HP, spawns the boss model under the
 * controller, primes the HUD blood bar and routes swipes to OnTouch. Each frame, BossScript.Update
 * copies the boss's HP into the HUD and reports the kill once. When the boss reports its end,
 * Update removes the model, clears the input filter and hands the run back to terrain.
 */
using UnityEngine;

// Boss场景: 铺Boss跑道, 并由 bossScript 带出Boss、驱动它的攻击/QTE回合
public class BossController : SceneController
{
    public static BossController Instance;

    public string model;        // Boss模型 (Characters)
    public float hp = 100f;     // 无尽模式下Boss血量; 关卡取 boss_hp

    BossScript m_script;

    public BossScript bossScript { get { return m_script; } }
    public bool bossIsDead { get { return m_script.isDead; } }

    protected override void Awake()
    {
        base.Awake();
        type = Types.Boss;
        Instance = this;
        m_script = new BossScript(this);
    }

    void Update()
    {
        m_script.Update();
    }
}

public class BossScript
{
    BossController m_owner;
    GameObject m_bossGo;
    BossGecko m_boss;
    float m_maxHp;
    float m_hp;
    /// <summary>
    /// Guards the kill handling in Update so that the kill counter and OnBossWin fire once per
    /// fight; SetStart resets it.
    /// </summary>
    bool m_dead;

    public BossScript(BossController owner)
    {
        m_owner = owner;
    }

    public float maxHp { get { return m_maxHp; } }
    /// <summary>
    /// Reads false before a model has loaded and again after Update has cleared m_boss on isEnd.
    /// </summary>
    public bool isDead { get { return m_boss != null && m_boss.isDead; } }

    // 进入Boss场景
    public void SetStart()
    {
        Utils.SafeDestroy(ref m_bossGo);
        m_maxHp = m_owner.hp;
        var mgr = Module<KupaoModeMgr>.Instance;
        // A task-mode dungeon overrides the HP only when its boss_hp is positive; otherwise the
        // owner's hp stays.
        if (mgr.taskMode && mgr.To<KupaoModeTask>().dungeonData.boss_hp > 0)
        {
            m_maxHp = mgr.To<KupaoModeTask>().dungeonData.boss_hp;
        }
        m_hp = m_maxHp;
        m_dead = false;
        // AssetMgr runs this callback before LoadCharacter returns, and only when the prefab
        // exists, so a missing model leaves m_boss as it was.
        Singleton<AssetMgr>.Instance.LoadCharacter(m_owner.model, prefab =>
        {
            m_bossGo = Utils.Instantiate(prefab, m_owner.transform, false);
            m_boss = m_bossGo.GetComponent<BossGecko>();
            m_boss.Appear();
        }, false);
        SingletonWindow<HUDWindow>.Instance.bossBloodDialog.InitHp(m_maxHp);
        Singleton<KupaoData>.Instance.infinteEnterBossCnt++;
        // From here on, every swipe goes through OnTouch until Update clears the filter when the
        // boss ends.
        Singleton<InputMgr>.Instance.filter = OnTouch;
    }

    // QTE期间滑动用来应答, 其余攻击阶段屏蔽操作
    bool OnTouch(InputMgr.DirectionTypes dir)
    {
        // Returns false when there is no boss or it has ended; during QTE the swipe direction is
        // turned into the boss's QTE answer and true is returned; otherwise the boss's IsSkipInput
        // result is returned.
        if (m_boss == null || m_boss.isEnd) return false;
        if (m_boss.IsQTE())
        {
            m_boss.SetQTE(QTE.TypesByInputDirection(dir));
            return true;
        }
        return m_boss.IsSkipInput();
    }

    // 击杀Boss召唤的怪, 掉落反击道具
    public void OnSummonMonsterKilled(Vector3 pos)
    {
        Item.Create(ItemDef.Types.SceneProp, ItemDef.SubTypes.AttackBack, LayerDefine.Instance.Items, pos, Quaternion.identity, Vector3.one);
    }

    // 拾取反击道具: Boss逼近, 开始攻击回合
    public void OnPlayerPickAtkBackItem()
    {
        // A drop picked up while the boss is dead or in a skip-input phase starts no attack.
        if (m_boss != null && !m_boss.isDead && !m_boss.IsSkipInput())
        {
            m_boss.Attack();
        }
    }

    public void Update()
    {
        if (m_boss == null) return;

        // Example: with m_maxHp 100 and hpPercent 0.35, hp is 35; a negative result is stored and
        // shown as 0.
        float hp = m_boss.hpPercent * m_maxHp;
        if (hp != m_hp)
        {
            m_hp = Mathf.Max(hp, 0f);
            SingletonWindow<HUDWindow>.Instance.bossBloodDialog.SetHp(m_hp);
        }
        if (m_boss.isDead && !m_dead)
        {
            m_dead = true;
            Singleton<KupaoData>.Instance.taskKillBossCnt++;
            SingletonWindow<HUDWindow>.Instance.OnBossWin();
        }
        if (m_boss.isEnd)
        {
            // After this, m_boss is null, so later Update calls return at the top until SetStart
            // loads another boss.
            Utils.SafeDestroy(ref m_bossGo);
            m_boss = null;
            Singleton<InputMgr>.Instance.filter = null;
            Module<KupaoModeMgr>.Instance.KupaoMode.transmit = IKupaoMode.TransmitTypes.Terrain;
        }
    }
}
