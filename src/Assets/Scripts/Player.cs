/*
 * Runs a lane-based runner character as one Unity MonoBehaviour. On each unpaused frame, Update
 * refreshes the animator state, moves the character according to the active movement mode, eases
 * scale and plays footstep and camera-shake effects, then ticks skills and buffs and tracks
 * distance and hp drain. The public actions Left, Right, Jump, Roll, DropAttack and JumpPad write
 * a shared CharacterState plus timing fields. HandleAnimation and HandleMove read that state on
 * later frames, and when a one-shot animation reaches normalizedTime 1 the state returns to None.
 * Attacks look for monsters or statues in one lane within a forward z window and call Hurt on
 * them. Spirit energy builds toward a hero switch raised through OnSwitchRole, and buffs are built
 * from ids and resolved against mutex groups and overlap rules.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Player : MonoBehaviour
{

    #region CONST_MEMBER

    /// <summary>
    /// AddShield clamps _shield to the range 0..ShieldMax, so the shield holds at most one point.
    /// </summary>
    public const int ShieldMax = 1;
    public const float SpeedLimitMin = 25f;
    /// <summary>
    /// GetTotalSpeed caps the product of all speed factors at this value.
    /// </summary>
    public const float SpeedLimitMax = 60f;
    public const float SpeedLimitMax2 = 50f;

    #endregion

    #region STATIC_MEMEBER

    /// <summary>
    /// Used by the drop formula y = startY + 0.5 * g * t². For example, 0.5 s into a fall the body
    /// is 0.5 * 70 * 0.25 = 8.75 units below where it started.
    /// </summary>
    static readonly float GravityAccelerationY = -70f;
    /// <summary>
    /// This is the float duration for a target at the full normalAttackRange. BeginFloat scales it
    /// by dist / normalAttackRange, so a target 10 units away with range 25 gives 0.6 * 10 / 25 =
    /// 0.24 s.
    /// </summary>
    static readonly float MaxFloatDuration = 0.6f;

    #endregion


    #region STATIC_PROP

    /// <summary>
    /// Full state paths on the animator's base layer. IsPlayingAnim compares them through
    /// AnimatorStateInfo.IsName, and PlayAnim passes them to Animator.Play.
    /// </summary>
    public static class AnimDef
    {
        public const string Null = "Base Layer.null";
        public const string Idle = "Base Layer.idle";
        public const string Run = "Base Layer.run";
        public const string Left = "Base Layer.left";
        public const string LeftFloat = "Base Layer.left_float";
        public const string Right = "Base Layer.right";
        public const string RightFloat = "Base Layer.right_float";
        public const string LeftHit = "Base Layer.left_hit";
        public const string RightHit = "Base Layer.right_hit";
        public const string LeftAttack = "Base Layer.left_attack";
        public const string RightAttack = "Base Layer.right_attack";
        public const string Jump = "Base Layer.jump";
        public const string JumpAttack = "Base Layer.jump_attack";
        public const string GroundAttack = "Base Layer.ground_attack";
        public const string Roll = "Base Layer.roll";
        public const string RollAttack = "Base Layer.roll_attack";
        public const string Drop = "Base Layer.drop";
        public const string DropAttack = "Base Layer.drop_attack";
        public const string Skill = "Base Layer.skill";
        public const string Hurt = "Base Layer.hit";
        public const string Die = "Base Layer.die";
        public const string Die2 = "Base Layer.die_02";
        public const string Running = "Base Layer.running";
        public const string Revive = "Base Layer.revive";
    }

    /// <summary>
    /// Only one state is active at a time. Every bool setter below writes None when given false, so
    /// for example isRoll = false clears whatever state is active, not only Roll.
    /// </summary>
    enum CharacterState
    {
        None = 0,
        LeftFloat = 1,
        RightFloat = 2,
        SlideAttack = 3,
        Jump = 4,
        JumpAttack = 5,
        GroundAttack = 6,
        Drop = 7,
        DropAttack = 8,
        Roll = 9,
        RollAttack = 10,
    }

    #endregion


    #region STATIC_FIELD

    /// <summary>
    /// Awake assigns this, so the most recently awoken Player is the one other code reaches.
    /// </summary>
    public static Player Instance;
    public Transform CenterPoint;
    public Transform HeadPoint;
    public Transform Bip001Point;

    #endregion

    [System.NonSerialized]
    public Transform cachedTr;

    Animator _animator;
    AnimatorStateInfo _curStateInfo;
    /// <summary>
    /// Death animation that HandleAnimation keeps playing while dead. It starts as Die2, and Hurt
    /// switches it to Die if called after death.
    /// </summary>
    string _animDie = AnimDef.Die2;

    Rigidbody _rigidbody;
    BoxCollider _collider;
    SkinnedMeshRenderer _renderer;
    /// <summary>
    /// Base forward speed. GetTotalSpeed multiplies it by both speed ratios and damping.
    /// </summary>
    public float _speed = 30.0f;

    public float damping = 1.0f;
    float _defaultSpeedDelta = 1f;
    /// <summary>
    /// Target scale multiplier set by SetScale. HandleMisc eases localScale toward _originScale *
    /// _scale and sets the animator speed to 1 / _scale. Any value above 1 makes footfalls shake
    /// the camera.
    /// </summary>
    float _scale = 1f;
    Vector3 _originScale = Vector3.one;

    /// <summary>
    /// horizontalSpeed * horizontalDamping is the lateral speed, in units per second, that
    /// MoveToTrack uses when changing lanes.
    /// </summary>
    public float horizontalSpeed = 10f;
    public float horizontalDamping = 1f;

    // Run
    KupaoData.PlayerInfo _playerInfo;

    CharacterState _characterState;
    bool _isDead;
    /// <summary>
    /// Kept apart from _characterState, so a fall can run together with an attack state. The isDrop
    /// setter records the fall's start height and time.
    /// </summary>
    bool _isDrop;
    bool _isPaused;

    // Position
    int _curTrack;
    /// <summary>
    /// Lanes are integers. Left and Right clamp the target to -1..1, and lane x is track *
    /// trackWidth. _curTrack catches up once the x position is within 0.1 of the target lane.
    /// </summary>
    int _targetTrack;

    // Jump
    public const float JumpHeight = 5f;
    /// <summary>
    /// Time.time when the current jump began. GetJumpPosition measures elapsed time from here, and
    /// Jump resets it when re-jumping out of a jump attack.
    /// </summary>
    float _jumpStartTime;
    float _jumpStartY;

    // Drop
    float _dropStartY;
    /// <summary>
    /// Set together with _dropStartY whenever isDrop becomes true, or when the player falls below y
    /// -10. GetDropPosition and MoveDead evaluate the fall curve from these two values.
    /// </summary>
    float _dropStartTime;

    // Accel
    bool isAccel = false;

    // Config Data
    BezierAnimator _floatBezier = new BezierAnimator();

    // Attack
    public float normalAttackRange = 25f;
    public float jumpAttackRange = 10f;
    public float groundAttackRange = 15f;
    public float rollAttackRange = 10f;
    /// <summary>
    /// Left and Right ignore targets closer than 3 units first, so the direct attack only covers
    /// distances from 3 up to 4.
    /// </summary>
    float _directAttackRange = 4f;   // 太近就直接攻击, 不会移动

    /// <summary>
    /// Two independent multipliers that GetTotalSpeed applies to _speed before the cap.
    /// </summary>
    float _speedRatio1 = 1f;
    float _speedRatio2 = 1f;

    // Buff
    List<Skill> m_skills = new List<Skill>();
    List<Buff> m_buffs = new List<Buff>();
    List<int> m_buffIds = new List<int>();   // List of buff id that need to be added at the end of this frame

    // White Spirit
    bool _isChangingToHero;
    /// <summary>
    /// Set when a spirit's energy reaches its threshold while an action state is active.
    /// HandleDelayRoleChange performs the switch later, from MoveRun's grounded branch, and while a
    /// flag is set that colour's energy is no longer accumulated.
    /// </summary>
    bool _isDelayGreenSpiritChange;
    bool _isDelayBlueSpiritChange;
    bool _isDelayRedSpiritChange;

    // AI
    [HideInInspector]
    public bool isAvoidDistHpDec;

    // JumpPad
    bool m_isJumpPad;
    Item.JumpPadParms m_jumpPadParms;
    /// <summary>
    /// Bezier path followed while m_isJumpPad is true. It is configured in JumpPad and advanced in
    /// MoveJumpPad.
    /// </summary>
    BezierAnimator m_jumpPadPather = new BezierAnimator();


    #region SERIALIZE_FIELD

    /// <summary>
    /// Effect prefabs. Awake creates a pool for each non-null one, and every spawn below recycles
    /// its instance after a fixed delay.
    /// </summary>
    [SerializeField]
    private GameObject _leftAttackEffectGo;

    [SerializeField]
    private GameObject _rightAttackEffectGo;

    [SerializeField]
    private GameObject _jumpAttackEffectGo;

    [SerializeField]
    private GameObject _dropAttackEffectGo;

    [SerializeField]
    private GameObject _rollAttackEffectGo;

    [SerializeField]
    private GameObject _runSmokeEffectGo;

    /// <summary>
    /// Awake hides this object. ShowSecondWeapon toggles it only when it is assigned.
    /// </summary>
    [SerializeField]
    private GameObject _secondWeapon;

    #endregion

    Item _attackTarget;        // 当前状态下的攻击目标
    /// <summary>
    /// Bounds centre of the float target, captured when a float begins. BeginFloat aims 4 units
    /// short of it in z.
    /// </summary>
    Vector3 _attackTargetPos;

    int _shield;
    /// <summary>
    /// HandleMisc flips this twice per run cycle, so each foot's callback fires once per loop.
    /// </summary>
    bool _footFallStatus;    // false = left, true = right

    IEnumerator _godBlinkHandle;

    // Shake Camera
    float m_shake;

    #region ATTRIBUTE

    public bool isChangingToHero
    {
        get { return _isChangingToHero; }
    }

    /// <summary>
    /// The setter fetches a player info record for the id and runs Setup at once. Skills and hp
    /// therefore come from that record's level and hpMax.
    /// </summary>
    public int baseId
    {
        get { return _playerInfo.id; }
        set
        {
            int id = value;
            _playerInfo = Singleton<KupaoData>.Instance.AddPlayer(id);
            Setup();
        }
    }

    public KupaoData.PlayerInfo playerInfo
    {
        get { return _playerInfo; }
    }

    /// <summary>
    /// True when this character's id is the king id in GameData. Spirit energy, white energy, smoke
    /// effects and the HUD layout all depend on it.
    /// </summary>
    public bool isKing
    {
        get { return baseId == GameData.kingData.king_id; }
    }

    public float speed
    {
        get { return _speed; }
        set { _speed = value; }
    }

    public int targetTrack
    {
        get { return _targetTrack; }
        set { _targetTrack = value; }
    }

    public int curTrack
    {
        get { return _curTrack; }
        set { _curTrack = value; }
    }

    public float curY
    {
        get { return cachedTr.position.y; }
        set 
        {
            Vector3 pos = cachedTr.position;
            pos.y = value;
            cachedTr.position = pos;
        }
    }

    public bool isJump
    {
        get { return _characterState == CharacterState.Jump; }
        // Setting false writes None, which also clears attack, roll or float states.
        set { _characterState = value ? CharacterState.Jump : CharacterState.None; }
    }

    /// <summary>
    /// Counts JumpAttack, SlideAttack, DropAttack and RollAttack. Hurt returns early while any of
    /// these is active.
    /// </summary>
    public bool isAttack
    {
        get { return _characterState == CharacterState.JumpAttack || _characterState == CharacterState.SlideAttack || _characterState == CharacterState.DropAttack || _characterState == CharacterState.RollAttack; }
    }

    public bool isJumpAttack
    {
        get { return _characterState == CharacterState.JumpAttack; }
        // The setter sets isDrop = true for both true and false. Ending a jump attack therefore
        // starts a fresh fall from the current height.
        set { _characterState = value ? CharacterState.JumpAttack : CharacterState.None; isDrop = true; }
    }

    public bool isGroundAttack
    {
        get { return _characterState == CharacterState.GroundAttack; }
        set { _characterState = value ? CharacterState.GroundAttack : CharacterState.None; isDrop = true; }
    }

    public bool isDropAttack
    {
        get { return _characterState == CharacterState.DropAttack; }
        set { _characterState = value ? CharacterState.DropAttack : CharacterState.None; isDrop = true; }
    }

    /// <summary>
    /// Setting true records the current y and time as the fall's start. Setting false leaves those
    /// values as they were.
    /// </summary>
    public bool isDrop
    {
        get { return _isDrop; }
        set
        {
            _isDrop = value;
            if (_isDrop) {
                _dropStartY = cachedTr.position.y;
                _dropStartTime = Time.time;
            }
        }
    }

    public bool isRoll
    {
        get { return _characterState == CharacterState.Roll; }
        set { _characterState = value ? CharacterState.Roll : CharacterState.None; }
    }

    public bool isRollAttack
    {
        get { return _characterState == CharacterState.RollAttack; }
        set { _characterState = value ? CharacterState.RollAttack : CharacterState.None; }
    }

    public float speedRatio1
    {
        get { return _speedRatio1; }
        set { _speedRatio1 = value; }
    }

    public float speedRatio2
    {
        get { return _speedRatio2; }
        set { _speedRatio2 = value; }
    }

    /// <summary>
    /// The king also counts as dead when hp truncated to int is 0 or less. For example, hp 0.7
    /// casts to 0 and counts as dead.
    /// </summary>
    public bool isDead
    {
        get { return _isDead || (isKing && (int)_playerInfo.hp <= 0); }
        set { _isDead = value; }
    }

    bool isLeftFloat
    {
        get { return _characterState == CharacterState.LeftFloat; }
    }

    bool isRightFloat
    {
        get { return _characterState == CharacterState.RightFloat; }
    }

    bool isFloat
    {
        get { return isLeftFloat || isRightFloat; }
    }

    public bool hasShield
    {
        get { return _shield > 0;  }
    }

    /// <summary>
    /// True while any one of the Propeller, Stealth, Zoom or God buffs is present.
    /// </summary>
    public bool avoidInjury
    {
        get
        {
            return HasBuffs(Buff.Types.Propeller) || HasBuffs(Buff.Types.Stealth)
                || HasBuffs(Buff.Types.Zoom) || HasBuffs(Buff.Types.God);
        }
    }

    public List<Skill> skills
    {
        get { return m_skills; }
    }

    public List<Buff> buffs
    {
        get { return m_buffs; }
    }

    public bool isJumpPad
    {
        get { return m_isJumpPad; }
    }

    /// <summary>
    /// World-space box: localBounds moved by the position. Rotation is not applied.
    /// </summary>
    public Bounds bounds
    {
        get
        {
            Bounds bounds = localBounds;
            bounds.center += cachedTr.position;
            return bounds;
        }
    }

    /// <summary>
    /// Scales the collider's centre and size per axis by localScale. Roll halves the centre and the
    /// height. Jump halves only the height, so the box keeps its centre. For example, a collider 2
    /// high at scale 1 becomes 1 high in either state.
    /// </summary>
    public Bounds localBounds
    {
        get
        {
            Vector3 scale = cachedTr.localScale;
            Bounds bounds = new Bounds();
            bounds.center = new Vector3(_collider.center.x * scale.x, _collider.center.y * scale.y, _collider.center.z * scale.z);
            bounds.size = new Vector3(_collider.size.x * scale.x, _collider.size.y * scale.y, _collider.size.z * scale.z);
            if (isRoll) {
                // Roll状态下碰撞范围为半圆
                bounds.center = bounds.center * 0.5f;
                bounds.size = new Vector3(_collider.size.x * scale.x, _collider.size.y * scale.y * 0.5f, _collider.size.z * scale.z);
            } else if (isJump) {
                bounds.size = new Vector3(_collider.size.x * scale.x, _collider.size.y * scale.y * 0.5f, _collider.size.z * scale.z);
            }
            return bounds;
        }
    }

    #endregion


    #region EVENT

    /// <summary>
    /// Each colour reports energy / change_pay for its hero, so subscribers receive progress toward
    /// the next switch. OnSwitchRole receives the hero id to switch to.
    /// </summary>
    public Action<float> OnGreenSpiritEnergyAdd;
    public Action<float> OnBlueSpiritEnergyAdd;
    public Action<float> OnRedSpiritEnergyAdd;
    public Action<float> OnWhiteSpiritEnergyAdd;
    public Action<int> OnSwitchRole;

    /// <summary>
    /// Draws the world bounds in the editor, but only once Instance has been assigned.
    /// </summary>
    void OnDrawGizmos()
    {
        if (Instance == null) return;

        var b = bounds;
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(b.center, b.size);
    }

    #endregion


    #region LIFECYCLE

    /// <summary>
    /// Sets up a kinematic Rigidbody with gravity off, so the position comes only from the code
    /// below. A BoxCollider is created if missing, because localBounds reads its size and centre.
    /// </summary>
    void Awake() 
    {
        Instance = this;
        cachedTr = transform;       
        _originScale = cachedTr.localScale;

        _rigidbody = gameObject.GetComponent<Rigidbody>();
        if (_rigidbody == null) {
            _rigidbody = gameObject.AddComponent<Rigidbody>();
        }
        _rigidbody.isKinematic = true;
        _rigidbody.useGravity = false;
        _rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

        _collider = gameObject.GetComponent<BoxCollider>();
        if (_collider == null) {
            _collider = gameObject.AddComponent<BoxCollider>();
        }

        // The renderer and animator are taken from children. HandleAnimation relies on _animator
        // being present.
        _renderer = GetComponentInChildren<SkinnedMeshRenderer>();
        _animator = GetComponentInChildren<Animator>();

        ShowSecondWeapon(false);

        // Pools are created here so that later ObjectPool.Spawn calls for these prefabs have a
        // pool to draw from.
        if (_runSmokeEffectGo != null) ObjectPoolExtensions.CreatePool(_runSmokeEffectGo);
        if (_leftAttackEffectGo != null) ObjectPoolExtensions.CreatePool(_leftAttackEffectGo);
        if (_rightAttackEffectGo != null) ObjectPoolExtensions.CreatePool(_rightAttackEffectGo);
        if (_jumpAttackEffectGo != null) ObjectPoolExtensions.CreatePool(_jumpAttackEffectGo);
        if (_dropAttackEffectGo != null) ObjectPoolExtensions.CreatePool(_dropAttackEffectGo);
        if (_rollAttackEffectGo != null) ObjectPoolExtensions.CreatePool(_rollAttackEffectGo);
    }
	
    /// <summary>
    /// Derives the starting lane by truncating x / trackWidth toward zero. With width 3, x -3.5
    /// gives -1 and x 2.9 gives 0. The king opens hero cards (except in boss scenes) and hides the
    /// skill button. Other characters close the cards and show the skill button outside boss
    /// scenes. It always returns true.
    /// </summary>
    public bool Init()
    {
        // 计算初始车道
        _targetTrack = (int)(cachedTr.position.x / Singleton<SceneHelper>.Instance.trackWidth);
        _curTrack = _targetTrack;

        if (isKing) {
            if (!Singleton<SceneHelper>.Instance.bossType) {
                SingletonWindow<HUDWindow>.Instance.heroCardsView.Open();
            }
            SingletonWindow<HUDWindow>.Instance.skillButton.Show(false);
        } else {
            SingletonWindow<HUDWindow>.Instance.heroCardsView.Close();
            if (!Singleton<SceneHelper>.Instance.bossType) {
                SingletonWindow<HUDWindow>.Instance.skillButton.Show(true);
            }
        }
        return true;
    }

    public void ShowSecondWeapon(bool show)
    {
        if (_secondWeapon != null)
        {
            _secondWeapon.SetActive(show);
        }
    }

    /// <summary>
    /// Destroys every skill and buff and empties both lists.
    /// </summary>
    public void Free()
    {
        ClearSkills();
        ClearBuffs();
    }

    /// <summary>
    /// Returns to the base state in lane 0 with no rotation. isDrop = false leaves the drop timers
    /// as they were, and _isDead, buffs and skills are not touched.
    /// </summary>
    public void Reset()
    {
        _characterState = CharacterState.None;
        isDrop = false;
        m_isJumpPad = false;
        _curTrack = 0;
        _targetTrack = 0;
        cachedTr.rotation = Quaternion.identity;
    }

    #endregion


    #region SPIRIT

    /// <summary>
    /// Works only for a living king that is not mid-switch and has no red switch pending. Energy is
    /// added even when heroId3 is 0, but threshold checks and events need a configured hero. The
    /// threshold is change_pay for that hero's level, and a switch also requires a subscribed
    /// OnSwitchRole. With no action state the switch happens now; otherwise it is deferred.
    /// Example: 30 energy against change_pay 60 reports 0.5.
    /// </summary>
    public void AddRedSpiritEnergy(float energy)
    {
        if (!isKing || isDead || _isChangingToHero || _isDelayRedSpiritChange) return;
        _playerInfo.AddRedEnergy(energy);
        if (GameData.globalData.heroId3 != 0) {
            PlayerData heroData = GameData.FindPlayer(GameData.globalData.heroId3);
            ConfigPlayerLvData conf = ConfigPlayerLvDataMgr.GetData(heroData.id, heroData.level);

            if (_playerInfo.redEnergy >= conf.change_pay && OnSwitchRole != null) {
                if (_characterState == CharacterState.None) {
                    DoRedSpiritChange();
                } else {
                    _isDelayRedSpiritChange = true;
                }
            }

            if (OnRedSpiritEnergyAdd != null) {
                OnRedSpiritEnergyAdd(_playerInfo.redEnergy / conf.change_pay);
            }
        }
    }

    /// <summary>
    /// Empties red energy and updates the counters. _isChangingToHero then blocks all spirit energy
    /// and the hp drain until the hero-change effect's callback invokes OnSwitchRole and clears it.
    /// </summary>
    void DoRedSpiritChange()
    {
        _playerInfo.redEnergy = 0f;
        Singleton<KupaoData>.Instance.numRedChangeBody++;
        Singleton<KupaoData>.Instance.AddPlayerChangeBody(GameData.globalData.heroId3, 1);
        _isChangingToHero = true;
        SingletonWindow<HUDWindow>.Instance.heroCardsView.PlayHeroChangeFx(ConfigPlayerDataMgr.Get(GameData.globalData.heroId3).change_effect,
            () => {
                OnSwitchRole(GameData.globalData.heroId3);
                _isChangingToHero = false;
            });
        AudioManager.PlayAudio(ConfigPlayerDataMgr.Get(GameData.kingData.king_id).GetFirstAudioId());
    }

    /// <summary>
    /// Same flow as red, using blue energy and heroId2.
    /// </summary>
    public void AddBlueSpiritEnergy(float energy)
    {
        if (!isKing || isDead || _isChangingToHero || _isDelayBlueSpiritChange) return;

        _playerInfo.AddBlueEnergy(energy);
        if (GameData.globalData.heroId2 != 0) {
            PlayerData heroData = GameData.FindPlayer(GameData.globalData.heroId2);
            ConfigPlayerLvData conf = ConfigPlayerLvDataMgr.GetData(heroData.id, heroData.level);

            if (_playerInfo.blueEnergy >= conf.change_pay && OnSwitchRole != null) {
                if (_characterState == CharacterState.None) {
                    DoBlueSpiritChange();
                } else {
                    _isDelayBlueSpiritChange = true;
                }
            }

            if (OnBlueSpiritEnergyAdd != null) {
                OnBlueSpiritEnergyAdd(_playerInfo.blueEnergy / conf.change_pay);
            }
        }
    }

    /// <summary>
    /// Same switch sequence as DoRedSpiritChange, for heroId2.
    /// </summary>
    void DoBlueSpiritChange()
    {
        _playerInfo.blueEnergy = 0f;
        Singleton<KupaoData>.Instance.numBlueChangeBody++;
        Singleton<KupaoData>.Instance.AddPlayerChangeBody(GameData.globalData.heroId2, 1);
        _isChangingToHero = true;
        SingletonWindow<HUDWindow>.Instance.heroCardsView.PlayHeroChangeFx(ConfigPlayerDataMgr.Get(GameData.globalData.heroId2).change_effect,
            () => {
                OnSwitchRole(GameData.globalData.heroId2);
                _isChangingToHero = false;
            });
        AudioManager.PlayAudio(ConfigPlayerDataMgr.Get(GameData.kingData.king_id).GetFirstAudioId());
    }

    /// <summary>
    /// Same flow as red, using green energy and heroId1.
    /// </summary>
    public void AddGreenSpiritEnergy(float energy)
    {
        if (!isKing || isDead || _isChangingToHero || _isDelayGreenSpiritChange) return;

        _playerInfo.AddGreenEnergy(energy);
        if (GameData.globalData.heroId1 != 0) {
            PlayerData heroData = GameData.FindPlayer(GameData.globalData.heroId1);
            ConfigPlayerLvData conf = ConfigPlayerLvDataMgr.GetData(heroData.id, heroData.level);

            if (_playerInfo.greenEnergy >= conf.change_pay && OnSwitchRole != null) {
                if (_characterState == CharacterState.None) {
                    DoGreenSpiritChange();
                } else {
                    _isDelayGreenSpiritChange = true;
                }
            }

            if (OnGreenSpiritEnergyAdd != null) {
                OnGreenSpiritEnergyAdd(_playerInfo.greenEnergy / conf.change_pay);
            }
        }
    }

    /// <summary>
    /// Same switch sequence, for heroId1. When heroId1 equals one specific id, the king config's
    /// second audio id plays instead of the first.
    /// </summary>
    void DoGreenSpiritChange()
    {
        _playerInfo.greenEnergy = 0f;
        Singleton<KupaoData>.Instance.numGreenChangeBody++;
        Singleton<KupaoData>.Instance.AddPlayerChangeBody(GameData.globalData.heroId1, 1);
        _isChangingToHero = true;
        SingletonWindow<HUDWindow>.Instance.heroCardsView.PlayHeroChangeFx(ConfigPlayerDataMgr.Get(GameData.globalData.heroId1).change_effect,
            () => {
                OnSwitchRole(GameData.globalData.heroId1);
                _isChangingToHero = false;
            });
        if (GameData.globalData.heroId1 == 11006) {
            AudioManager.PlayAudio(ConfigPlayerDataMgr.Get(GameData.kingData.king_id).GetSecondAudioId());
        } else {
            AudioManager.PlayAudio(ConfigPlayerDataMgr.Get(GameData.kingData.king_id).GetFirstAudioId());
        }
    }

    /// <summary>
    /// Only non-king characters gain white energy. The counsellor's extraSkillEnergy is added
    /// before storing, and the event receives that boosted amount rather than a ratio: 5 energy
    /// with a bonus of 2 reports 7.
    /// </summary>
    public void AddWhiteSpiritEnergy(float energy)
    {
        if (isKing || isDead) return;

        energy += Singleton<KupaoData>.Instance.counsellorParams.extraSkillEnergy;
        _playerInfo.AddWhiteEnergy(energy);
        if (OnWhiteSpiritEnergyAdd != null) {
            OnWhiteSpiritEnergyAdd(energy);
        }
    }

    /// <summary>
    /// Performs at most one deferred switch per call, in the order green, blue, red. Any other
    /// pending flags stay set for a later grounded frame.
    /// </summary>
    void HandleDelayRoleChange()
    {
        if (_isDelayGreenSpiritChange) {
            DoGreenSpiritChange();
            _isDelayGreenSpiritChange = false;
        } else if (_isDelayBlueSpiritChange) {
            DoBlueSpiritChange();
            _isDelayBlueSpiritChange = false;
        } else if (_isDelayRedSpiritChange) {
            DoRedSpiritChange();
            _isDelayRedSpiritChange = false;
        }
    }

    #endregion


    #region INPUT

    /// <summary>
    /// Multiplies the normalized mouse position by 5 on x and by 3 on y, with z fixed at 0.
    /// </summary>
    Vector3 TouchPositionTo3DWorld()
    {
        Vector3 normalizedPos = Vector3.zero;
        normalizedPos = Utils.ScreenPositionNormalized(Input.mousePosition);
        return new Vector3(normalizedPos.x * 5f, normalizedPos.y * 3f, 0);
    }

    /// <summary>
    /// True when a raycast from the UI camera at the mouse position hits nothing.
    /// </summary>
    public bool IsTouch3DWorld()
    {
        return !UICamera.Raycast(Input.mousePosition);
    }

    public bool IsTouchDown()
    {
        return Input.GetKeyDown(KeyCode.Mouse0);
    }

    bool IsTouchMove()
    {
        return Input.GetKey(KeyCode.Mouse0);
    }

    #endregion


    #region CHECKS

    /// <summary>
    /// 得到指定位置的地板高度 等于-10表示无地板
    /// </summary>
    public float GetFloorHeight(Vector3 pos)
    {
        RaycastHit hit;

        // Casts two rays straight down, each starting 1 unit above pos and offset by half the body
        // width to either side, reaching up to 100 units on the floor layer. The higher hit wins,
        // so floor under either edge supports the body. Only when both miss is -10 returned. For
        // example, a left hit at 0 and a right miss gives 0.
        float y0 = 0f;
        float y1 = 0f;
        if (Physics.Raycast(pos + new Vector3(bounds.extents.x, 1f, 0), Vector3.down, out hit, 100f, Singleton<SceneHelper>.Instance.floorLayer))
        {
            y0 = hit.point.y;
        }
        else
        {
            y0 = -10f;
        }

        if (Physics.Raycast(pos + new Vector3(-bounds.extents.x, 1f, 0), Vector3.down, out hit, 100f, Singleton<SceneHelper>.Instance.floorLayer))
        {
            y1 = hit.point.y;
        }
        else
        {
            y1 = -10f;
        }

        return Mathf.Max(y0, y1);

    }

    /// <summary>
    /// 判断能否移动到指定车道
    /// </summary>
    /// <param name="track"></param>
    bool IsSideMove(int track)
    {
        // The probe point is the bottom front edge of the bounds: minimum y, maximum z, centre x.
        Vector3 origin = new Vector3(bounds.center.x, bounds.center.y - bounds.extents.y, bounds.center.z + bounds.extents.z);
        return Singleton<SceneHelper>.Instance.IsSideMove(track, origin, 0.0f);
    }

    /// <summary>
    /// Calls Hurt on every monster or statue that is not already hurt, sits in the given lane, has
    /// a matching air flag and is within attack range. Returns whether at least one was hit.
    /// </summary>
    bool KillMonsters(int track, bool isAir, float attackRange)
    {
        int count = 0;
        LayerDefine.Instance.LoopItems(delegate(Item item) {
            if (item.isMonster || item.isStatue) {
                if (!item.isHurt && item.track == track && item.isAirMonster == isAir) {
                    float dist = 0;
                    if (IsInAttackRange(item, attackRange, out dist)) {
                        item.Hurt();
                        count++;
                    }
                }
            }
            return false;
        });
        return count > 0;
    }

    /// <summary>
    /// The target must be strictly ahead in z by less than attackRange, and the two vertical
    /// extents must overlap. The two tests cover either box starting inside the other. With the
    /// player at z 100 and range 25, a target at z 120 passes with dist 20, while targets at z 125
    /// or z 100 fail.
    /// </summary>
    bool IsInAttackRange(Item target, float attackRange, out float dist)
    {
        dist = 0;
        bool ok = false;

        Vector3 targetPos = target.cachedTr.position;
        if (targetPos.z > cachedTr.position.z) {
            if (targetPos.z < cachedTr.position.z + attackRange) {
                if ((bounds.min.y >= target.bounds.min.y && bounds.min.y <= target.bounds.max.y) || 
                    (target.bounds.min.y >= bounds.min.y && target.bounds.min.y <= bounds.max.y)) {
                    dist = targetPos.z - cachedTr.position.z;
                    ok = true;
                }
            }
        }
        return ok;
    }

    /// <summary>
    /// Uses the same filter as KillMonsters but returns the nearest match. When nothing matches it
    /// returns null with dist float.MaxValue.
    /// </summary>
    Item FindClosestMonster(int track, float attackRange, bool isAir, out float dist)
    {
        Item target = null;
        float minDist = float.MaxValue;
        LayerDefine.Instance.LoopItems(delegate(Item item) {
            if (item.isMonster || item.isStatue) {
                if (!item.isHurt && item.track == track && item.isAirMonster == isAir) {
                    float d = 0;
                    if (IsInAttackRange(item, attackRange, out d)) {
                        if (d < minDist) {
                            target = item;
                            minDist = d;
                        }
                    }
                }
            }
            return false;
        });

        dist = minDist;
        return target;
    }

    /// <summary>
    /// Same search without the air/ground filter. Roll uses it, so it can target monsters at any
    /// height.
    /// </summary>
    Item FindClosestMonster(int track, float attackRange, out float dist)
    {
        Item target = null;
        float minDist = float.MaxValue;
        LayerDefine.Instance.LoopItems(delegate(Item item) {
            if (item.isMonster || item.isStatue) {
                if (!item.isHurt && item.track == track) {
                    float d = 0;
                    if (IsInAttackRange(item, attackRange, out d)) {
                        if (d < minDist) {
                            target = item;
                            minDist = d;
                        }
                    }
                }
            }
            return false;
        });

        dist = minDist;
        return target;
    }

    #endregion


    #region ATTACK

    /// <summary>
    /// Damage is dealt first, and the result picks the animation. The animation is swapped only if
    /// a left-side animation is already showing. The effect needs a kill, but the attack sound
    /// always plays.
    /// </summary>
    void LeftAttack()
    {
        bool isKilled = KillMonsters(_targetTrack, false, normalAttackRange);

        if (IsPlayingAnim(AnimDef.Left) || IsPlayingAnim(AnimDef.LeftAttack))
        {
            if (isKilled)
            {
                PlayAnim(AnimDef.LeftAttack);
            }
            else
            {
                PlayAnim(AnimDef.Left);
            }
        }

        if (isKilled && _leftAttackEffectGo != null) {
            GameObject go = ObjectPool.Spawn(_leftAttackEffectGo, CenterPoint, true);
            Utils.PlayEffect(go, true);
            Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(2.0f);
        }

        AudioManager.PlayAttack();
    }

    /// <summary>
    /// Mirror of LeftAttack for the right side.
    /// </summary>
    void RightAttack()
    {
        bool isKilled = KillMonsters(_targetTrack, false, normalAttackRange);

        if (IsPlayingAnim(AnimDef.Right) || IsPlayingAnim(AnimDef.RightAttack))
        {
            if (isKilled)
            {
                PlayAnim(AnimDef.RightAttack);
            }
            else
            {
                PlayAnim(AnimDef.Right);
            }
        }

        if (isKilled && _rightAttackEffectGo != null) {
            GameObject go = ObjectPool.Spawn(_rightAttackEffectGo, CenterPoint, true);
            Utils.PlayEffect(go, true);
            Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(2.0f);
        }

        AudioManager.PlayAttack();
    }

    /// <summary>
    /// Runs at the end of a left float. Animation, effect and sound happen only when something in
    /// the target lane was hit.
    /// </summary>
    void LeftFloatAttack()
    {
        bool isKilled = KillMonsters(_targetTrack, false, normalAttackRange);
        if (isKilled)
        {
            if (!IsPlayingAnim(AnimDef.LeftAttack))
            {
                PlayAnim(AnimDef.LeftAttack);
            }

            if (_leftAttackEffectGo != null) {
                GameObject go = ObjectPool.Spawn(_leftAttackEffectGo, CenterPoint, true);
                Utils.PlayEffect(go, true);
                Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(2.0f);
            }

            AudioManager.PlayAttack();
        }
    }

    /// <summary>
    /// Mirror of LeftFloatAttack for the right side.
    /// </summary>
    void RightFloatAttack()
    {
        bool isKilled = KillMonsters(_targetTrack, false, normalAttackRange);
        if (isKilled)
        {
            if (!IsPlayingAnim(AnimDef.RightAttack))
            {
                PlayAnim(AnimDef.RightAttack);
            }

            if (_rightAttackEffectGo != null) {
                GameObject go = ObjectPool.Spawn(_rightAttackEffectGo, CenterPoint, true);
                Utils.PlayEffect(go, true);
                Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(2.0f);
            }

            AudioManager.PlayAttack();
        }
    }

    /// <summary>
    /// Hurts the target passed in, which OnJumpPeaked found among air monsters. Setting
    /// isJumpAttack also restarts the fall from the current height.
    /// </summary>
    void JumpAttack(Item target)
    {
        if (!IsPlayingAnim(AnimDef.JumpAttack)) {
            PlayAnim(AnimDef.JumpAttack);
        }
        target.Hurt();

        if (_jumpAttackEffectGo != null) {
            GameObject go = ObjectPool.Spawn(_jumpAttackEffectGo, CenterPoint, true);
            Utils.PlayEffect(go, true);
            Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(2.0f);
        }

        isJumpAttack = true;

        AudioManager.PlayAttack();
    }

    void OnJumpAttackEnd()
    {
        isJumpAttack = false;
    }

    /// <summary>
    /// Shares the jump-attack effect prefab. isGroundAttack also sets isDrop, so MoveRun takes the
    /// drop branch. Because the fall starts at floor height, it reaches the floor almost at once
    /// and OnGrounded clears it.
    /// </summary>
    void GroundAttack(Item target)
    {
        if (!IsPlayingAnim(AnimDef.GroundAttack)) {
            PlayAnim(AnimDef.GroundAttack);
        }
        target.Hurt();

        if (_jumpAttackEffectGo != null) {
            GameObject go = ObjectPool.Spawn(_jumpAttackEffectGo, CenterPoint, true);
            Utils.PlayEffect(go, true);
            Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(2.0f);
        }

        isGroundAttack = true;
        AudioManager.PlayAttack();
    }

    void OnGroundAttackEnd()
    {
        isGroundAttack = false;
    }

    /// <summary>
    /// isJump = false clears the state before DropAttack is set, and the setter restarts the fall
    /// from here. The effect spawns even if no monster is hit. Damage uses rollAttackRange in the
    /// current target lane.
    /// </summary>
    public void DropAttack()
    {
        isJump = false;
        isDropAttack = true;

        if (!IsPlayingAnim(AnimDef.DropAttack))
        {
            PlayAnim(AnimDef.DropAttack);
        }

        if (_dropAttackEffectGo != null) {
            GameObject go = ObjectPool.Spawn(_dropAttackEffectGo, CenterPoint, true);
            Utils.PlayEffect(go, true);
            Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(2.0f);
        }
        KillMonsters(_targetTrack, false, rollAttackRange);

        AudioManager.PlayAttack();
    }

    void OnDropAttackEnd()
    {
        isDropAttack = false;
    }

    /// <summary>
    /// After death this only switches which death animation HandleAnimation replays. While rolling,
    /// in an attack state, or on a jump pad the hit is ignored. Otherwise the hurt animation
    /// restarts.
    /// </summary>
    public void Hurt()
    {
        if (isDead)
        {
            _animDie = AnimDef.Die;
            return;
        }
        else if (isRoll || isAttack || m_isJumpPad)  // 受击时不处理move锁
        {
            return;
        }
        else
        {
            PlayAnim(AnimDef.Hurt);
        }
    }

    public void OnBossWarning()
    {
        SingletonWindow<HUDWindow>.Instance.OnBossWarning();
    }

    #endregion


    #region MOVE

    /// <summary>
    /// If a rightward move is in progress, the current lane snaps to that target first, so the left
    /// step starts from the lane being approached. For example, cur 0 and target 1 become cur 1 and
    /// target 0. The target is clamped to -1..1, and a request that leaves it unchanged returns
    /// silently.
    /// </summary>
    public void Left()
    {
        if (isDead || m_isJumpPad) return;

        int temp = _targetTrack;

        // 打断当前移动状态
        if (_curTrack < _targetTrack)
        {
            _curTrack = _targetTrack;
        }

        _targetTrack = _curTrack - 1;
        _targetTrack = Mathf.Max(Mathf.Min(_targetTrack, 1), -1);

        if (temp == _targetTrack) return;

        // A blocked lane restores the old target and plays the bump animation, but only from run
        // or side states.
        if (!IsSideMove(_targetTrack))   // 移动前检测checkpoint
        {
            _targetTrack = temp;

            if (_curStateInfo.IsName(AnimDef.Run) ||
                _curStateInfo.IsName(AnimDef.Left) || 
                _curStateInfo.IsName(AnimDef.LeftHit) ||
                _curStateInfo.IsName(AnimDef.Right) ||
                _curStateInfo.IsName(AnimDef.RightHit))
            {
                PlayAnim(AnimDef.LeftHit);
            }
            return;
        }
        else
        {
            float dist;
            // Looks for a ground monster in the new lane. Below 3 units nothing extra happens.
            // From 3 to under 4 it attacks directly and returns without the move sound. Farther
            // away it starts a float toward the target.
            Item target = FindClosestMonster(_targetTrack, normalAttackRange, false, out dist);

            if (target != null)
            {
                this._attackTarget = target;

                if (dist < 3.0f)   // 太近, 不处理
                {

                }
                else if (dist < _directAttackRange)   // 直接攻击
                {
                    LeftAttack();
                    return;
                }
                else
                {
                    this._attackTargetPos = _attackTarget.bounds.center;
                    BeginFloat(dist);
                    _characterState = CharacterState.LeftFloat;
                }
            }
        }

        AudioManager.PlayAudio(64);
    }

    /// <summary>
    /// Mirror of Left. An in-progress leftward move snaps to its target before stepping right.
    /// </summary>
    public void Right()
    {
        if (isDead || m_isJumpPad) return;

        int temp = _targetTrack;

        // 打断当前移动状态
        if (_curTrack > _targetTrack)
        {
            _curTrack = _targetTrack;
        }

        _targetTrack = _curTrack + 1;
        _targetTrack = Mathf.Max(Mathf.Min(_targetTrack, 1), -1);

        if (temp == _targetTrack) return;

        if (!IsSideMove(_targetTrack))   // 移动前检测checkpoint
        {
            _targetTrack = temp;

            if (_curStateInfo.IsName(AnimDef.Run) ||
                _curStateInfo.IsName(AnimDef.Left) ||
                _curStateInfo.IsName(AnimDef.LeftHit) ||
                _curStateInfo.IsName(AnimDef.Right) ||
                _curStateInfo.IsName(AnimDef.RightHit))
            {
                PlayAnim(AnimDef.RightHit);
            }
            return;
        }
        else
        {
            float dist;
            Item target = FindClosestMonster(_targetTrack, normalAttackRange, false, out dist);

            if (target != null)
            {
                _attackTarget = target;

                if (dist < 3.0f)   // 太近, 不处理
                {

                }
                else if (dist < _directAttackRange)   // 直接攻击
                {
                    RightAttack();
                    return;
                }
                else
                {
                    this._attackTargetPos = _attackTarget.bounds.center;
                    BeginFloat(dist);
                    _characterState = CharacterState.RightFloat;
                }
            }
        }

        AudioManager.PlayAudio(64);
    }

    /// <summary>
    /// Records the take-off height and time that GetJumpPosition reads, and counts the jump.
    /// </summary>
    void BeginJump()
    {
        _jumpStartY = cachedTr.position.y;
        _jumpStartTime = Time.time;
        _characterState = CharacterState.Jump;

        Singleton<KupaoData>.Instance.numJumps++;
    }

    /// <summary>
    /// Blocked while dead, on a jump pad, or falling. The jump sound plays before the state checks.
    /// On the ground, a ground monster within groundAttackRange triggers a ground attack instead of
    /// a jump.
    /// </summary>
    public void Jump()
    {
        if (isDead || m_isJumpPad || isDrop) return;

        AudioManager.PlayAudio(62);

        if (!isJump)
        {
            // 首先检测地表是否有目标
            float dist;
            _attackTarget = FindClosestMonster(_targetTrack, groundAttackRange, false, out dist);
            if (_attackTarget != null) {
                GroundAttack(_attackTarget);
            } else {
                BeginJump();
            }
        }
        else if (isJumpAttack)
        {
            // Re-entering Jump from a jump attack resets only the start time; _jumpStartY keeps
            // the original take-off height.
            _jumpStartTime = Time.time;
            _characterState = CharacterState.Jump;
        }
    }

    public void Roll()
    {
        if (isDead || isJump || m_isJumpPad || isRoll || isRollAttack) return;

        float dist;
        // A target in range, at any height, turns this into a roll attack that MoveRoll drives
        // toward it. Without a target it is a plain roll with its own sound, ended by
        // HandleAnimation when the animation finishes.
        _attackTarget = FindClosestMonster(_targetTrack, rollAttackRange, out dist);

        isRollAttack = _attackTarget != null;

        if (!IsPlayingAnim(AnimDef.Roll))
        {
            PlayAnim(AnimDef.Roll);
        }

        if (!isRollAttack)
        {
            isRoll = true;

            AudioManager.PlayAudio(63);
        }
    }

    /// <summary>
    /// MoveRoll calls this once the target is within 5 units in z. It hits the lane with
    /// rollAttackRange, and the effect needs a kill.
    /// </summary>
    void RollAttack()
    {
        if (!IsPlayingAnim(AnimDef.RollAttack))
        {
            PlayAnim(AnimDef.RollAttack);
        }
        if (KillMonsters(_targetTrack, false, rollAttackRange) && _rollAttackEffectGo != null) {
            GameObject go = ObjectPool.Spawn(_rollAttackEffectGo, CenterPoint, true);
            Utils.PlayEffect(go, true);
            Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(2.0f);
        }

        AudioManager.PlayAttack();

        // 概念上，rollattack包含roll
        OnRollEnd();
    }

    /// <summary>
    /// Each setter writes None, so both roll states end here, and the roll is counted.
    /// </summary>
    void OnRollEnd()
    {
        isRoll = false;
        isRollAttack = false;

        Singleton<KupaoData>.Instance.numRolls++;
    }

    /// <summary>
    /// A cubic Bezier with both control points at the raised midpoint. It ends at the target's
    /// centre height, 4 units short in z. The duration scales with distance, for example 0.6 * 15 /
    /// 25 = 0.36 s for a target 15 units away.
    /// </summary>
    void BeginFloat(float dist)
    {        
        Vector3 p0 = cachedTr.position;
        Vector3 p2 = _attackTargetPos - new Vector3(0, 0, 4f); // special for target
        Vector3 p1 = p0 + (p2 - p0) * 0.5f;
        p1.y += 2.0f;
        _floatBezier.SetParms(p0, p1, p1, p2, MaxFloatDuration * dist / normalAttackRange);
    }

    /// <summary>
    /// Places the body directly on the curve each frame, ignoring speed, floor and lane logic,
    /// until curve time reaches 1.
    /// </summary>
    void MoveFloat()
    {
        _floatBezier.Update();

        Vector3 newPos = _floatBezier.deltaPosition;
        cachedTr.position = newPos;

        if (_floatBezier.time >= 1f)
        {
            EndFloat();
        }
    }

    /// <summary>
    /// Attacks only if the matching float animation is still showing; HandleAnimation plays it
    /// while the float is active. SlideAttack then lasts until the current animation completes.
    /// </summary>
    void EndFloat()
    {
        if (isLeftFloat && IsPlayingAnim(AnimDef.LeftFloat))
        {
            LeftFloatAttack();
        }
        else if (isRightFloat && IsPlayingAnim(AnimDef.RightFloat))
        {
            RightFloatAttack();
        }

        _characterState = CharacterState.SlideAttack;
    }

    /// <summary>
    /// Fired from HandleMisc's footstep tracking. Non-king characters leave a smoke puff recycled
    /// after 0.5 s, and any scale above 1 sets a camera shake.
    /// </summary>
    void OnLeftFootFall()
    {
        if (!isKing && _runSmokeEffectGo != null)
        {
            GameObject go = ObjectPool.Spawn(_runSmokeEffectGo, CenterPoint, true);
            Utils.PlayEffect(go, true);
            Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(0.5f);
        }

        if (_scale > 1f)
        {
            m_shake = 0.3f;
        }
    }

    /// <summary>
    /// Same handling as OnLeftFootFall, for the second half of each run cycle.
    /// </summary>
    void OnRightFootFall()
    {
        if (!isKing && _runSmokeEffectGo != null)
        {
            GameObject go = ObjectPool.Spawn(_runSmokeEffectGo, CenterPoint, true);
            Utils.PlayEffect(go, true);
            Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(0.5f);
        }

        if (_scale > 1f)
        {
            m_shake = 0.3f;
        }
    }

    void HandleInput()
    {
    }

    #endregion


    #region UPDATE

    /// <summary>
    /// With no floor below, the body follows the free-fall curve from the recorded start (35 units
    /// down after 1 s). Otherwise it settles onto the floor at 10 units per second.
    /// </summary>
    void MoveDead()
    {
        Vector3 pos = cachedTr.position;

        float floorHeight = GetFloorHeight(pos);
        if (floorHeight == -10f) {
            float t = (Time.time - _dropStartTime);
            pos.y = _dropStartY + 0.5f * GravityAccelerationY * t * t;
        } else {
            pos.y = Mathf.MoveTowards(pos.y, floorHeight, Time.deltaTime * 10f);
        }

        cachedTr.position = pos;
    }

    void MoveRun()
    {
        // Moves forward along the transform's forward axis by the capped total speed. Floor height
        // is sampled at this forward position before the lateral lane step is applied.
        Vector3 pos = cachedTr.position + cachedTr.forward * GetTotalSpeed() * Time.deltaTime;

        // 检测当前y
        float floorHeight = GetFloorHeight(pos);

        // 由于有curTrack和targetTrack，所以需要计算curX
        pos = MoveToTrack(pos);

        if (isJump) {
            pos = GetJumpPosition(pos);
        } else if (isDrop) {
            pos = GetDropPosition(pos, floorHeight);
        } else {
            // 检测掉落
            if (pos.y > floorHeight) {
                pos.y = Mathf.MoveTowards(pos.y, floorHeight, 30f * Time.deltaTime);
            }

            // 刚体一般位于通过部分的边缘
            pos.y = Mathf.Max(pos.y, floorHeight);
            if (pos.y - floorHeight > 0.5f && IsPlayingAnim(AnimDef.Run)) {
                isDrop = true;
            }

            // Deferred spirit switches run only here, on a grounded frame with no jump or fall.
            HandleDelayRoleChange();
        }

        cachedTr.position = pos;
    }

    /// <summary>
    /// Moves only in z toward the roll target, at total speed, and keeps lane x unchanged. The body
    /// is lifted to the floor but never lowered. _attackTarget is non-null here because
    /// isRollAttack is set only when a target was found.
    /// </summary>
    void MoveRoll()
    {
        Vector3 pos = cachedTr.position;
        pos.z = Mathf.MoveTowards(pos.z, _attackTarget.cachedTr.position.z, GetTotalSpeed() * Time.deltaTime);
        float floorHeight = GetFloorHeight(pos);

        pos.y = Mathf.Max(pos.y, floorHeight);

        if (_attackTarget.cachedTr.position.z - pos.z < 5f) {
            RollAttack();
        }

        cachedTr.position = pos;
    }

    /// <summary>
    /// Movement modes in priority order: dead, jump pad, roll attack, float, and otherwise run. Run
    /// also covers jumps, falls, plain rolls and the attack states.
    /// </summary>
    void HandleMove()
    {
        if (isDead)
        {
            MoveDead();
        }
        else if (m_isJumpPad)
        {
            MoveJumpPad();
        }
        else if (isRollAttack)
        {
            MoveRoll();
        }
        else if (isFloat)
        {
            MoveFloat();
        }
        else
        {
            MoveRun();
        }
    }

    void HandleMisc()
    {
        // MoveTowards on the vector moves up to 10 units per second in total. The animator slows
        // in inverse proportion to scale, so at scale 2 it plays at half speed.
        cachedTr.localScale = Vector3.MoveTowards(cachedTr.localScale, _originScale * _scale, Time.deltaTime * 10f);
        _animator.speed = 1f / _scale;

        if (_curStateInfo.IsName(AnimDef.Run) || 
            _curStateInfo.IsName(AnimDef.Left) || 
            _curStateInfo.IsName(AnimDef.Right))      
        {
            // 检测脚步
            float left = 0;
            float right = 0.5f;

            // Uses only the fractional part of the loop. Entering the first half fires the left
            // foot once and the second half fires the right foot once, with _footFallStatus
            // stopping repeats.
            float t = _curStateInfo.normalizedTime % 1;
            if (_footFallStatus) {
                if (t >= left && t < right) {
                    // switch to left
                    _footFallStatus = false;
                    OnLeftFootFall();
                }
            } else {
                if (t >= right) {
                    // switch to right
                    _footFallStatus = true;
                    OnRightFootFall();
                }
            }
        }

        // Shake
        if (m_shake > 0f)
        {
            CameraController.Instance.shake = m_shake;
            // Decays by 20% per frame. From 0.3 it passes 0.001 after 26 frames, since 0.3 *
            // 0.8^26 ≈ 0.0009, and then camera shake is set to exactly 0.
            m_shake *= 0.8f;
            if (m_shake <= 0.001f)
            {
                m_shake = 0f;
                CameraController.Instance.shake = 0f;
            }
        }
    }

    /// <summary>
    /// Order matters. Animation runs before movement, so states ended by a completed animation
    /// already affect this frame's movement.
    /// </summary>
    void Update() 
    {
        if (_isPaused) return;

        HandleInput();
        HandleAnimation();
        HandleMove();
        HandleMisc();

        // buff
        for (int i = 0; i < m_skills.Count; ++i) {
            m_skills[i].OnUpdate();
        }

        bool buffChanged = false;
        // Iterates backwards so RemoveAt does not skip entries. The HUD is refreshed only when a
        // buff expired, because AddBuff refreshes it on its own.
        for (int i = m_buffs.Count - 1; i >= 0; --i) {
            m_buffs[i].OnUpdate();
            if (m_buffs[i].isEnd) {
                m_buffs[i].Destroy();
                m_buffs.RemoveAt(i);
                buffChanged = true;
            }
        }

        // Queued buffs are added after the tick, so they start ticking on the next frame.
        for (int i = m_buffIds.Count - 1; i >= 0; --i) {
            AddBuff(m_buffIds[i]);
            m_buffIds.RemoveAt(i);
        }

        if (buffChanged) {
            SingletonWindow<HUDWindow>.Instance.RefreshBuffs();
        }        

        // dist
        KupaoModeInfinite mode = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>();
        if (mode.isStarted && !mode.isEnd) {
            if (Singleton<SceneHelper>.Instance.type == mode.startScene) {
                // Distance grows only by how far z has passed the recorded total. For example, z
                // 500 with a total of 498 adds 2, and a negative difference adds nothing.
                float dist = cachedTr.position.z - Singleton<KupaoData>.Instance.GetTotalDistance();
                if (dist > 0) {
                    _playerInfo.AddDistance(dist);
                }
            }

            if (!isAvoidDistHpDec && !m_isJumpPad && !_isChangingToHero) {
                // Hp drains by vigorLossSpeed per second of play. The drain stops while any of the
                // three flags is set.
                _playerInfo.AddHp(-Time.deltaTime * Singleton<KupaoData>.Instance.vigorLossSpeed);
            }
        }

        // drop
        if (!_isDead && cachedTr.position.y <= -10f) {
            _dropStartTime = Time.time;
            _dropStartY = cachedTr.position.y;

            cachedTr.localScale = Vector3.zero;
            Singleton<KupaoData>.Instance.switchRoleEffect.SetActive(false);

            _isDead = true;
        }
    }

    #endregion


    #region SPEED

    public float GetTotalSpeed()
    {
        // For example, 30 * 1.5 * 1.5 * 1 = 67.5 is capped to 60.
        float totalSpeed = _speed * _speedRatio1 * _speedRatio2 * damping;
        totalSpeed = Mathf.Min(totalSpeed, SpeedLimitMax);
        return totalSpeed;
    }

    #endregion

    #region TALENT

    /// <summary>
    /// Appends every skill for this job whose open level is at most the player level, then refills
    /// hp to hpMax.
    /// </summary>
    void Setup()
    {
        List<ConfigSkillData> skillDatas = ConfigSkillDataMgr.GetByJob(playerInfo.id);
        for (int i = 0; i < skillDatas.Count; ++i) {
            if (skillDatas[i].open_lv <= _playerInfo.level) {
                m_skills.Add(new Skill(skillDatas[i].id));
            }
        }

        _playerInfo.hp = _playerInfo.hpMax;
    }

    /// <summary>
    /// Among skills in the given UI slot, returns the one with the highest level. On a level tie
    /// the first one found is kept, and null is returned when the slot is empty.
    /// </summary>
    public Skill FindSkillByUIPos(int pos)
    {
        Skill skill = null;
        for (int i = 0; i < m_skills.Count; ++i) {
            if (m_skills[i].data.ui_pos == pos) {
                if (skill == null || skill.level < m_skills[i].level) {
                    skill = m_skills[i];
                }
            }
        }
        return skill;
    }

    public Skill FindMaxLvSkill(int type)
    {
        Skill skill = null;
        for (int i = 0; i < m_skills.Count; ++i) {
            if (m_skills[i].type == type) {
                if (skill == null || skill.level < m_skills[i].level) {
                    skill = m_skills[i];
                }
            }
        }
        return skill;
    }

    /// <summary>
    /// Maps a UI slot to a skill type, then returns the highest-level skill of that type from any
    /// slot.
    /// </summary>
    public Skill FindSkillByUIPosMaxLv(int pos)
    {
        Skill skill = FindSkillByUIPos(pos);
        if (skill != null) {
            skill = FindMaxLvSkill(skill.type);
        }
        return skill;
    }

    public void ClearSkills()
    {
        for (int i = 0; i < m_skills.Count; ++i)
        {
            m_skills[i].Destroy();
        }
        m_skills.Clear();
    }

    #endregion

    #region BUFF

    /// <summary>
    /// An unknown id logs an error and adds nothing. Mutex removal happens before the overlap
    /// checks, so conflicting buffs are cleared even if this buff is then rejected.
    /// </summary>
    public void AddBuff(int buffId)
    {
        Buff buff = Buff.Create(buffId);
        if (buff == null) {
            Logger.Error("Can't add buff {0}", buffId);
            return;
        }
        BuffMutex(buff);

        // Buffs with OverlapFlags.None stack without checks. Otherwise only the first existing
        // buff of the same type is compared, and a count above one is logged.
        if (buff.overlapFlags != Buff.OverlapFlags.None) {
            List<Buff> prevBuffs = FindBuffs(buff.type);
            if (prevBuffs.Count > 0) {
                if (prevBuffs.Count > 1) {
                    Logger.Error("Overlap buffs count = {0}, must be 1.", prevBuffs.Count);
                }

                // Replace: a lower level is dropped, and an equal or higher level replaces the old
                // buff.
                if (buff.overlapFlags == Buff.OverlapFlags.Replace) {
                    if (buff.level < prevBuffs[0].level) {
                        return;
                    }
                } else if (buff.overlapFlags == Buff.OverlapFlags.Overlap) {
                    if (buff.level < prevBuffs[0].level) {
                        prevBuffs[0].overlapTimes += buff.Duration;
                        return;
                    }
                    buff.overlapTimes += prevBuffs[0].remainSeconds;
                }

                prevBuffs[0].Destroy();
                m_buffs.Remove(prevBuffs[0]);
            }
        }

        buff.Start();
        m_buffs.Add(buff);
        SingletonWindow<HUDWindow>.Instance.RefreshBuffs();
    }

    /// <summary>
    /// The id is type * 100 + level, so type 3 at level 2 gives 302.
    /// </summary>
    public void AddBuff(Buff.Types type, int level)
    {
        int buffId = (int)type * 100 + level;
        AddBuff(buffId);
    }

    /// <summary>
    /// Queues the id for Update to add after this frame's buff tick.
    /// </summary>
    public void AddLateBuff(int buffId)
    {
        m_buffIds.Add(buffId);
    }

    public void AddLateBuff(Buff.Types type, int level)
    {
        int buffId = (int)type * 100 + level;
        AddLateBuff(buffId);
    }

    /// <summary>
    /// Destroys every buff of the type. The HUD is not refreshed here.
    /// </summary>
    public void RemoveBuff(Buff.Types type)
    {
        for (int i = m_buffs.Count - 1; i >= 0; --i) {
            if (m_buffs[i].type == type) {
                m_buffs[i].Destroy();
                m_buffs.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Destroys all buffs except those whose id equals ignoreBuffId.
    /// </summary>
    public void RemoveAllBuffs(int ignoreBuffId)
    {
        for (int i = m_buffs.Count - 1; i >= 0; --i) {
            if (m_buffs[i].buffId != ignoreBuffId) {
                m_buffs[i].Destroy();
                m_buffs.RemoveAt(i);
            }
        }
    }

    public bool HasBuffs(Buff.Types type)
    {
        for (int i = 0; i < m_buffs.Count; ++i) {
            if (m_buffs[i].type == type) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches both the buff type and the type field of its config data.
    /// </summary>
    public bool HasBuff(Buff.Types type, int buffType)
    {
        for (int i = 0; i < m_buffs.Count; ++i) {
            if (m_buffs[i].type == type && m_buffs[i].data.type == buffType) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a new list, so callers may change it without touching m_buffs.
    /// </summary>
    public List<Buff> FindBuffs(int buffId)
    {
        List<Buff> buffs = new List<Buff>();
        for (int i = 0; i < m_buffs.Count; ++i) {
            if (m_buffs[i].buffId == buffId) {
                buffs.Add(m_buffs[i]);
            }
        }
        return buffs;
    }

    public List<Buff> FindBuffs(Buff.Types type)
    {
        List<Buff> buffs = new List<Buff>();
        for (int i = 0; i < m_buffs.Count; ++i) {
            if (m_buffs[i].type == type) {
                buffs.Add(m_buffs[i]);
            }
        }
        return buffs;
    }

    public void ClearBuffs()
    {
        for (int i = 0; i < m_buffs.Count; ++i)
        {
            m_buffs[i].Destroy();
        }
        m_buffs.Clear();
    }

    /// <summary>
    /// A mutex of 0 means no group. Otherwise buffs of other types in the same group are destroyed,
    /// while buffs of the same type are left for AddBuff's overlap rules.
    /// </summary>
    void BuffMutex(Buff buff)
    {
        if (buff.data.mutex == 0) {
            return;
        }

        for (int i = m_buffs.Count - 1; i >= 0; --i) {
            if (m_buffs[i].type != buff.type && m_buffs[i].data.mutex == buff.data.mutex) {
                m_buffs[i].Destroy();
                m_buffs.RemoveAt(i);
            }
        }
    }

    #endregion

    #region PAUSE

    /// <summary>
    /// While paused, Update returns at once, so movement, state handling, buff ticks, distance and
    /// hp drain all stop.
    /// </summary>
    public void SetPause(bool val)
    {
        _isPaused = val;
    }

    public void SetScale(float scale)
    {
        this._scale = scale;
    }

    #endregion

    #region CHANGE_TRACK

    Vector3 MoveToTrack(Vector3 pos)
    {
        // With width 3, target lane -1 is x -3. At speed 10, damping 1 and a 0.016 s frame, x
        // moves 0.16 per frame. Reaching within 0.1 updates _curTrack, which ends the side-step
        // animation.
        float x = _targetTrack * Singleton<SceneHelper>.Instance.trackWidth;

        pos.x = Mathf.MoveTowards(pos.x, x, Time.deltaTime * horizontalSpeed * horizontalDamping);
        if (Mathf.Abs(pos.x - x) <= 0.1f) {
            _curTrack = _targetTrack;
        }

        return pos;
    }

    #endregion

    #region JUMP
    Vector3 GetJumpPosition(Vector3 pos)
    {
        // Elapsed time since take-off. Past the apex time the jump ends through OnJumpPeaked,
        // which changes state so the next frame leaves the jump branch.
        float t0 = Time.time - _jumpStartTime;
        float curY = Utils.RelativeJumpY(t0, JumpHeight, GravityAccelerationY);

        float v = Utils.JumpApexTime(JumpHeight, GravityAccelerationY);
        if (t0 > v) {
            t0 = v;
            OnJumpPeaked();
        }

        float newY = _jumpStartY + curY;

        // The max keeps the height at or above the curve while rising. If the body is above the
        // curve, the lerp lowers it only by a fraction 1 - e^(-dt) of the gap.
        pos.y = Mathf.Lerp(pos.y, newY, 1 - Mathf.Exp(-1 * Time.deltaTime));
        pos.y = Mathf.Max(pos.y, newY);

        return pos;
    }

    /// <summary>
    /// An air monster within jumpAttackRange turns the apex into a jump attack; otherwise the state
    /// returns to None. In both cases a fall starts from the current height.
    /// </summary>
    void OnJumpPeaked()
    {
        float dist;
        _attackTarget = FindClosestMonster(_targetTrack, jumpAttackRange, true, out dist);
        if (_attackTarget != null) {
            JumpAttack(_attackTarget);
        } else {
            isJump = false;
        }
        isDrop = true;
    }

    #endregion

    #region DROP
    Vector3 GetDropPosition(Vector3 pos, float floorHeight)
    {
        // For example, a fall from y 5 onto a floor at 0 follows 5 - 35t² and lands after about
        // 0.38 s, when y is clamped to the floor.
        float dur = Time.time - _dropStartTime;
        pos.y = _dropStartY + 0.5f * GravityAccelerationY * dur * dur;

        if (pos.y <= floorHeight) {
            pos.y = floorHeight;
            OnGrounded();
        }

        return pos;
    }

    void OnGrounded()
    {
        isDrop = false;
    }

    void OnJumpOverObstacle(Item item)
    {
        Logger.Debug("Jump over obstacle {0}", item.name);
    }
    #endregion

    #region ANIM

    /// <summary>
    /// Refreshes the cached state info first so every check below sees this frame's animator. Death
    /// overrides everything, and the remaining branches run in priority order.
    /// </summary>
    void HandleAnimation()
    {
        _curStateInfo = _animator.GetCurrentAnimatorStateInfo(0);

        if (isDead)
        {
            if (!IsPlayingAnim(_animDie))
            {
                PlayAnim(_animDie);
            }
            return;
        }

        if (isJump)
        {
            if (!IsPlayingAnim(AnimDef.Jump))
            {
                PlayAnim(AnimDef.Jump);
            }
        }
        else if (isJumpAttack)
        {
            if (!IsPlayingAnim(AnimDef.JumpAttack))
            {
                PlayAnim(AnimDef.JumpAttack);
            }
            else
            {
                // Ending the jump attack sets the state to None and, through the setter, restarts
                // the fall from the current height.
                if (_curStateInfo.normalizedTime >= 1f)
                {
                    OnJumpAttackEnd();
                }
            }
        }
        else if (isGroundAttack)
        {
            if (!IsPlayingAnim(AnimDef.GroundAttack)) {
                PlayAnim(AnimDef.GroundAttack);
            } else {
                if (_curStateInfo.normalizedTime >= 1f) {
                    OnGroundAttackEnd();
                }
            }
        }
        else if (isDropAttack)
        {
            if (!IsPlayingAnim(AnimDef.DropAttack))
            {
                PlayAnim(AnimDef.DropAttack);
            }
            else
            {
                if (_curStateInfo.normalizedTime >= 1f)
                {
                    OnDropAttackEnd();
                }
            }
        }
        else if (isRoll)
        {
            if (!IsPlayingAnim(AnimDef.Roll))
            {
                PlayAnim(AnimDef.Roll);
            }
            else
            {
                if (_curStateInfo.normalizedTime >= 1f)
                {
                    OnRollEnd();
                }
            }
        }
        else if (isRollAttack)
        {
            if (!IsPlayingAnim(AnimDef.Roll))
            {
                PlayAnim(AnimDef.Roll);
            }
        }
        else if (_characterState == CharacterState.LeftFloat)
        {
            if (!IsPlayingAnim(AnimDef.LeftFloat))
            {
                PlayAnim(AnimDef.LeftFloat);
            }
        }
        else if (_characterState == CharacterState.RightFloat)
        {
            if (!IsPlayingAnim(AnimDef.RightFloat))
            {
                PlayAnim(AnimDef.RightFloat);
            }
        }
        else if (_characterState == CharacterState.SlideAttack)
        {
            // SlideAttack ends when whichever animation is current finishes, normally the side
            // attack or float animation played before it.
            if (_curStateInfo.normalizedTime >= 1f)
            {
                _characterState = CharacterState.None;
            }
        }
        else if (isDrop)
        {
            if (!IsPlayingAnim(AnimDef.Drop))
            {
                PlayAnim(AnimDef.Drop);
            }
        }
        else if (m_isJumpPad)
        {
            if (!IsPlayingAnim(AnimDef.Jump))
            {
                PlayAnim(AnimDef.Jump);
            }
        }
        else if (_targetTrack < _curTrack)
        {
            if (!IsPlayingAnim(AnimDef.Left))
            {
                PlayAnim(AnimDef.Left);
            }
        }
        else if (_targetTrack > _curTrack)
        {
            if (!IsPlayingAnim(AnimDef.Right))
            {
                PlayAnim(AnimDef.Right);
            }
        }
        else if (IsPlayingAnim(AnimDef.Left) ||
            IsPlayingAnim(AnimDef.Right) ||
            IsPlayingAnim(AnimDef.LeftHit) ||
            IsPlayingAnim(AnimDef.RightHit) ||
            IsPlayingAnim(AnimDef.LeftAttack) ||
            IsPlayingAnim(AnimDef.RightAttack) ||
            IsPlayingAnim(AnimDef.JumpAttack) ||
            IsPlayingAnim(AnimDef.DropAttack) ||
            IsPlayingAnim(AnimDef.RollAttack) ||
            IsPlayingAnim(AnimDef.GroundAttack) ||
            IsPlayingAnim(AnimDef.Hurt) ||
            IsPlayingAnim(AnimDef.LeftFloat) ||
            IsPlayingAnim(AnimDef.RightFloat) ||
            IsPlayingAnim(AnimDef.Skill) ||
            IsPlayingAnim(AnimDef.Running) ||
            IsPlayingAnim(AnimDef.Revive))
        {
            // One-shot animations return to run when complete, and the update mode goes back to
            // Normal, which PlayReviveAnim may have changed.
            if (_curStateInfo.normalizedTime >= 1f)
            {
                PlayAnim(AnimDef.Run);

                if (_animator.updateMode != AnimatorUpdateMode.Normal) {
                    _animator.updateMode = AnimatorUpdateMode.Normal;
                }
            }
        }
        else
        {
            if (!_curStateInfo.IsName(AnimDef.Run))
            {
                PlayAnim(AnimDef.Run);

                if (_animator.updateMode != AnimatorUpdateMode.Normal) {
                    _animator.updateMode = AnimatorUpdateMode.Normal;
                }
            }
        }
    }

    public bool IsPlayingAnim(string stateName) 
    {
        return _curStateInfo.IsName(stateName);
    }

    /// <summary>
    /// Restarts the state from time 0. Update(0) applies it at once, so IsPlayingAnim checks later
    /// in the same frame see the new state.
    /// </summary>
    public void PlayAnim(string stateName) 
    {
        if (string.IsNullOrEmpty(stateName)) return;
        _animator.Play(stateName, -1, 0f);
        _animator.Update(0f);
        _curStateInfo = _animator.GetCurrentAnimatorStateInfo(0);
    }

    public void PlaySkillAnim()
    {
        if (!IsPlayingAnim(AnimDef.Skill))
        {
            PlayAnim(AnimDef.Skill);
        }
    }

    /// <summary>
    /// The revive animation runs on unscaled time, so time scale does not affect it. A scheduler
    /// event with delay 3300 then adds a level-1 God buff, one of the buffs that avoidInjury
    /// checks.
    /// </summary>
    public void PlayReviveAnim()
    {
        if (!IsPlayingAnim(AnimDef.Revive))
        {
            if (_animator.updateMode != AnimatorUpdateMode.UnscaledTime) {
                _animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
            PlayAnim(AnimDef.Revive);

            Scheduler.RegisterEvent(3300f, new FunctionPointer(delegate { 
                AddBuff(Buff.Types.God, 1);
            }), true);
        }
    }

    #endregion


    #region SHIELD

    /// <summary>
    /// The result is clamped to 0..ShieldMax: 1 + 1 stays 1, and 0 - 3 becomes 0.
    /// </summary>
    public void AddShield(int value)
    {
        _shield += value;
        _shield = Mathf.Max(Mathf.Min(_shield, ShieldMax), 0);
    }

    #endregion

    #region JUMP_PAD

    /// <summary>
    /// Rejected while dead, already on a pad, or for a non-positive duration. isJump = false also
    /// clears any action state.
    /// </summary>
    public void JumpPad(Vector3 jumpPadPos, Item.JumpPadParms jpp)
    {
        if (isDead || m_isJumpPad) return;

        if (jpp.duration <= 0) {
            Logger.Error("Jump pad duration illegal");
            return;
        }

        // 清除玩家当前手上的操作
        isJump = false;
        isDrop = false;

        // The path runs from the current position to the pad position plus delta, with both
        // control points at the midpoint raised by the pad height.
        Vector3 p0 = cachedTr.position;
        Vector3 p2 = jumpPadPos + jpp.delta;
        Vector3 p1 = p0 + (p2 - p0) * 0.5f;
        p1.y += jpp.height;
        m_jumpPadPather.SetParms(p0, p1, p1, p2, jpp.duration);
        m_jumpPadParms = jpp;
        m_isJumpPad = true;

        // Both lanes are set from the path's end x, so no side-step animation plays and MoveRun
        // does not slide after landing. With width 3, an end x of 3 gives lane 1.
        _targetTrack = (int)(m_jumpPadPather.bezier.GetPoint(1.0f).x / Singleton<SceneHelper>.Instance.trackWidth);
        _curTrack = _targetTrack;
    }

    /// <summary>
    /// Places the body on the pad curve each frame, and HandleMove resumes running once curve time
    /// reaches 1.
    /// </summary>
    void MoveJumpPad()
    {
        m_jumpPadPather.Update();

        Vector3 newPos = m_jumpPadPather.deltaPosition;
        cachedTr.position = newPos;

        if (m_jumpPadPather.time >= 1f) {
            OnJumpPadEnd();
        }
    }

    void OnJumpPadEnd()
    {
        m_isJumpPad = false;
    }

    #endregion


    #region SUPPORT
    public void SetTransparent(float value)
    {
    }
    #endregion
}
