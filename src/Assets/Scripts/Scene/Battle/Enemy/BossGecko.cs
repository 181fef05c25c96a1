/*
 * Drives a boss enemy as a per-frame state machine over ActionTypes: it holds a z offset from the
 * camera target, runs in when Attack is called, plays three attacks each paired with a randomly
 * chosen QTE, then opens one counter QTE whose result either costs it 35 HP or ends in a miss, and
 * retreats. Update advances the state each frame, while callers feed player input through SetQTE
 * and read IsQTE, IsSkipInput, isDead, isEnd and hpPercent. QTE callbacks assigned in Near,
 * Attack1 and Detack1 change the time scale, the HUD and m_action.
 */
using UnityEngine;

public class BossGecko : MonoBehaviour
{
    #region AnimDef
    /// <summary>
    /// Animator state names used by both IsName checks and PlayAnim, so they must match the
    /// controller's state names.
    /// </summary>
    class AnimDef
    {
        public const string Idle = "idle";
        public const string Run = "run";
        public const string Drop = "drop";
        public const string AttackUp = "attack_up";
        public const string AttackDown = "attack_down";
        public const string AttackLeft = "attack_left";
        public const string AttackRight = "attack_right";
        public const string Hurt = "hurt";
        public const string Miss = "miss";
        public const string Die = "die";
    }
    #endregion

    public Transform cachedTr;
    public Transform cachedTrHead;
    public Transform cachedTrSpine;
    /// <summary>
    /// Z offsets added to the camera target's z: the boss waits at -25 and closes to -10 to attack.
    /// </summary>
    const float AirSpacingFar = -25f;
    const float AirSpacingNear = -10f;
    const int AttackCountMax = 3;
    const int HpMax = 100;
    Animator m_animator;
    AnimatorStateInfo m_stateInfo;
    QTE m_QTE = new QTE();
    ActionTypes m_action;
    float m_airSpacing;
    int m_attackCount;
    int m_hp = HpMax;
    GameObject m_shadow;
    public bool isDead { get { return m_hp <= 0; } }
    public bool isEnd { get { return m_action == ActionTypes.End; } }
    /// <summary>
    /// Not clamped at zero: three hits from 100 leave -5, giving -0.05.
    /// </summary>
    public float hpPercent { get { return m_hp / (float)HpMax; } }

    #region Mono
    void Awake()
    {
        m_animator = GetComponentInChildren<Animator>();
        m_action = ActionTypes.Appear1;
        m_airSpacing = 0;
        // The shadow is created in a load callback, so m_shadow may still be null in early frames;
        // Update checks for that.
        Singleton<AssetMgr>.Instance.LoadEffect("role_shadow_effect01", delegate(GameObject prefab)
        {
            m_shadow = Utils.Instantiate(prefab, cachedTr, false);
            m_shadow.transform.localPosition = Vector3.zero;
            m_shadow.transform.localScale = Vector3.one * 12;
        }, false);
    }

    void Start()
    {
    }

    void OnDestroy()
    {
    }

    void Update()
    {
        if (Player.Instance == null) return;
        // Relies on enum order: every state declared before Disappear keeps the boss at x=0 and
        // the camera target's z plus m_airSpacing, while Disappear and End leave it where it died.
        if (m_action < ActionTypes.Disappear)
        {
            cachedTr.position = new Vector3(0, 0, CameraController.Instance.targetTransform.position.z + m_airSpacing);
        }
        if (m_shadow != null) m_shadow.transform.position = new Vector3(cachedTr.position.x, 0.1f, cachedTr.position.z);
        // Refreshed each frame; PlayAnim refreshes it again so later IsName checks in the same
        // frame see the new state.
        m_stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
        if (m_action == ActionTypes.Appear1)
        {
            // Appear1 passes straight to Far, so from Awake's offset of 0 the boss drops back to
            // -25 in about 0.83 s at 30 units per second.
            m_action = ActionTypes.Far;
        }
        else if (m_action == ActionTypes.Run)
        {
            if (!m_stateInfo.IsName(AnimDef.Run)) PlayAnim(AnimDef.Run);
            if (Player.Instance.isDead) m_action = ActionTypes.Idle;
        }
        else if (m_action == ActionTypes.Near)
        {
            if (!m_stateInfo.IsName(AnimDef.Run)) PlayAnim(AnimDef.Run);
            m_airSpacing += Time.deltaTime * 30;
            // Clamped so the offset stops exactly at -10; from -25 the approach takes 0.5 s.
            m_airSpacing = Mathf.Min(m_airSpacing, AirSpacingNear);
            if (m_airSpacing >= AirSpacingNear)
            {
                m_action = ActionTypes.Attack1;
                m_attackCount = 0;
                // Slow motion at 0.1 starts when the QTE begins; each handleEnd sets the time
                // scale back to 1.
                m_QTE.handleStart = delegate(QTE.Types type)
                {
                    Time.timeScale = 0.1f;
                    SingletonWindow<HUDWindow>.Instance.ShowQTE(type);
                };
                // Pushed on arrival and popped when the retreat reaches -25 or when the death
                // animation ends.
                CameraController.Instance.PushState("BossAttack", false);
            }
        }
        else if (m_action == ActionTypes.Far)
        {
            if (!m_stateInfo.IsName(AnimDef.Run)) PlayAnim(AnimDef.Run);
            m_airSpacing -= Time.deltaTime * 30;
            m_airSpacing = Mathf.Max(m_airSpacing, AirSpacingFar);
            if (m_airSpacing <= AirSpacingFar)
            {
                if (Player.Instance.isDead) m_action = ActionTypes.Idle;
                else m_action = ActionTypes.Run;
                CameraController.Instance.PopState("BossAttack");
            }
        }
        else if (m_action == ActionTypes.Attack1)
        {
            // Lasts one frame: rebuilds the result callback, sets per-direction timing and starts
            // a fresh QTE before Attack2 takes over.
            m_action = ActionTypes.Attack2;
            m_QTE.handleEnd = delegate(QTE.Types type1, QTE.Types type2)
            {
                Time.timeScale = 1.0f;
                SingletonWindow<HUDWindow>.Instance.ShowQTE(QTE.Types.Max);
                SingletonWindow<HUDWindow>.Instance.ShowQTEStatus(type1, type1 == type2);
                // A mismatched answer makes the player take the damage; a match only updates the
                // HUD.
                if (type1 != type2)
                {
                    int damage = -200;
                    if (Module<KupaoModeMgr>.Instance.taskMode)
                    {
                        KupaoModeTask task = Module<KupaoModeMgr>.Instance.To<KupaoModeTask>();
                    }
                    Item.Damage(damage, false);
                }
            };
            m_QTE.SetTime(QTE.Types.Up, 0.612f, 0.756f);
            m_QTE.SetTime(QTE.Types.Down, 0.612f, 0.774f);
            m_QTE.SetTime(QTE.Types.Left, 0.612f, 0.954f);
            m_QTE.SetTime(QTE.Types.Right, 0.612f, 0.900f);
            QTE.Types type = QTE.Types.Max;
            // Cases 0 and 1 pick Up or Down; case 2 picks the side matching the player's track, -1
            // giving Left and 1 giving Right, or a random side on any other track.
            switch (Utils.Rnd(0, 3))
            {
                case 0: type = QTE.Types.Up; break;
                case 1: type = QTE.Types.Down; break;
                case 2:
                    if (Player.Instance.targetTrack == -1) type = QTE.Types.Left;
                    else if (Player.Instance.targetTrack == 1) type = QTE.Types.Right;
                    else type = Utils.RndBool() ? QTE.Types.Left : QTE.Types.Right;
                    break;
            }
            m_QTE.Start(type);
            PlayAnim(AnimDef.Run);
        }
        else if (m_action == ActionTypes.Attack2)
        {
            string animName = string.Empty;
            string effectName = string.Empty;
            // Animation and effect mirror the QTE direction: an Up prompt plays attack_down, a
            // Left prompt plays attack_right.
            switch (m_QTE.type)
            {
                case QTE.Types.Up: animName = AnimDef.AttackDown; effectName = "role_gekoattack_down"; break;
                case QTE.Types.Down: animName = AnimDef.AttackUp; effectName = "role_gekoattack_up"; break;
                case QTE.Types.Left: animName = AnimDef.AttackRight; effectName = "role_gekoattack_right"; break;
                case QTE.Types.Right: animName = AnimDef.AttackLeft; effectName = "role_gekoattack_left"; break;
            }
            // The effect is spawned only when the animation is started, so once per attack rather
            // than every frame.
            if (!m_stateInfo.IsName(animName))
            {
                PlayAnim(animName);
                Singleton<AssetMgr>.Instance.LoadEffect(effectName, delegate(GameObject prefab)
                {
                    GameObject go = ObjectPool.Spawn(prefab, cachedTr, true);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localRotation = Quaternion.identity;
                    Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(3);
                }, true);
            }
            else
            {
                if (m_stateInfo.normalizedTime >= 1f)
                {
                    // Each finished attack animation raises the count; with AttackCountMax at 3,
                    // the third completed attack moves to the counter phase unless the player died
                    // first.
                    if (Player.Instance.isDead)
                        m_action = ActionTypes.Idle;
                    else if (++m_attackCount >= AttackCountMax)
                        m_action = ActionTypes.Detack1;
                    else
                        m_action = ActionTypes.Attack1;
                }
            }
            m_QTE.Update();
        }
        else if (m_action == ActionTypes.Detack1)
        {
            m_action = ActionTypes.Detack2;
            // Replaces Attack1's callback: here a match costs the boss 35 HP, so 100 drops to 65,
            // 30, then -5 and the third successful counter kills it, while a mismatch plays Miss.
            m_QTE.handleEnd = delegate(QTE.Types type1, QTE.Types type2)
            {
                Time.timeScale = 1.0f;
                SingletonWindow<HUDWindow>.Instance.ShowQTE(QTE.Types.Max);
                SingletonWindow<HUDWindow>.Instance.ShowQTEStatus(type1, type1 == type2);
                if (type1 != type2)
                {
                    m_action = ActionTypes.Miss;
                }
                else
                {
                    m_hp -= 35;
                    if (isDead)
                        m_action = ActionTypes.Disappear;
                    else
                        m_action = ActionTypes.Hurt;
                }
            };
            m_QTE.SetTime(QTE.Types.Max, 0.13f, 0.8f);
            m_QTE.Start(QTE.Types.Max);
        }
        else if (m_action == ActionTypes.Detack2)
        {
            switch (m_QTE.type)
            {
                case QTE.Types.Up:
                case QTE.Types.Down:
                case QTE.Types.Left:
                case QTE.Types.Right:
                    break;
            }
            // Keeps the counter QTE ticking until its handleEnd moves m_action away from Detack2.
            m_QTE.Update();
        }
        else if (m_action == ActionTypes.Idle)
        {
            if (!m_stateInfo.IsName(AnimDef.Idle)) PlayAnim(AnimDef.Idle);
            if (!Player.Instance.isDead) m_action = ActionTypes.Far;
        }
        else if (m_action == ActionTypes.Hurt)
        {
            if (!m_stateInfo.IsName(AnimDef.Hurt)) PlayAnim(AnimDef.Hurt);
            else
            {
                // Back to Far once the clip has played through once; arriving at -25 pops the
                // camera state and picks Run or Idle.
                if (m_stateInfo.normalizedTime >= 1f)
                {
                    m_action = ActionTypes.Far;
                }
            }
        }
        else if (m_action == ActionTypes.Miss)
        {
            if (!m_stateInfo.IsName(AnimDef.Miss)) PlayAnim(AnimDef.Miss);
            else
            {
                // Same return path as Hurt: after one full play of the clip the boss retreats
                // through Far.
                if (m_stateInfo.normalizedTime >= 1f)
                {
                    m_action = ActionTypes.Far;
                }
            }
        }
        else if (m_action == ActionTypes.Disappear)
        {
            if (!m_stateInfo.IsName(AnimDef.Die)) PlayAnim(AnimDef.Die);
            else
            {
                if (m_stateInfo.normalizedTime >= 1f)
                {
                    m_action = ActionTypes.End;
                    // On death the retreat through Far is skipped, so the camera state is popped
                    // here instead.
                    CameraController.Instance.PopState("BossAttack");
                }
            }
        }
        else if (m_action == ActionTypes.End)
        {
        }
    }
    #endregion

    void PlayAnim(string stateName)
    {
        if (string.IsNullOrEmpty(stateName)) return;
        // Layer -1 and time 0 restart the state even if it is already playing; Update(0) applies
        // it at once.
        m_animator.Play(stateName, -1, 0);
        m_animator.Update(0);
        m_stateInfo = m_animator.GetCurrentAnimatorStateInfo(0);
    }

    #region Logic
    /// <summary>
    /// Order matters: Update compares against Disappear with &lt;, so any state placed at or after
    /// Disappear stops following the camera.
    /// </summary>
    enum ActionTypes
    {
        None,
        Appear1,
        Run,
        Near,
        Far,
        Attack1,
        Attack2,
        Detack1,
        Detack2,
        Idle,
        Hurt,
        Miss,
        Disappear,
        End,
    }
    public void Appear()
    {
        m_action = ActionTypes.Appear1;
    }

    public void Attack()
    {
        // Only enters Near; the approach, three attacks and the counter then run on their own in
        // Update.
        m_action = ActionTypes.Near;
    }

    public void SetQTE(QTE.Types type)
    {
        // Hands the player's chosen direction to the running QTE.
        m_QTE.End(type);
    }

    public bool IsQTE()
    {
        return m_QTE.isStarted;
    }

    public bool IsSkipInput()
    {
        // True while an attack is being set up but its QTE has not started, and throughout the
        // counter phase.
        if (m_action == ActionTypes.Attack1 || (m_action == ActionTypes.Attack2 && !m_QTE.isStarted)) return true;
        if (m_action == ActionTypes.Detack1 || m_action == ActionTypes.Detack2) return true;
        return false;
    }
    #endregion
}
