/*
 * Drives a monster obstacle through an idle, warn, attack, hurt, runaway or die sequence, one step
 * per UpdateAnim call. Stats come from config data, times per-dungeon multipliers in task mode,
 * and times global ratios in infinite mode. Awake must run before OnInit, which sets hp from those
 * values. Outside code sets isHurt and hurtValue. UpdateAnim then applies the hit once, awards
 * combo score, and picks runaway or death. A flag shared by contact and attack hits limits the
 * player to one hit per life.
 */
using UnityEngine;

public class MonsterAi : ObstacleAi
{
	public class MonAnimDef
	{
		public const string MonIdle = "mon_idle";
		public const string MonWarn = "mon_warn";
		public const string MonAttack = "mon_attack";
		public const string MonHurt = "mon_hurt";
		public const string MonRunAway = "mon_runaway";
		public const string MonDie = "mon_die";
	}
	
	/// <summary>
	/// Declaration order matters: UpdateAnim allows contact damage only while the status is below
	/// Runaway.
	/// </summary>
	private enum Status
	{
		None = 0,
		Idle,
		Warn,
		Attack,
		Hurt,
		Runaway,
		Die,
		End,
	}
	
	private ConfigMonsterData m_monsterData;
	private SkinnedMeshRenderer m_smRenderer;
	private Transform m_rootBone;
	private Status m_status;
	private int m_hp;
	private bool m_damaged;
	private bool m_hurted;
	private int m_hurtValue;
	private BloodBar m_bloodBar;
	/// <summary>
	/// Defaults apply outside task mode; Awake swaps in the dungeon's multipliers.
	/// </summary>
	private ConfigDungeonData.MonsterParms m_parms = new ConfigDungeonData.MonsterParms();

	public Transform rootBone
	{
		get { return m_rootBone; }
	}
	
	public int hp
	{
		get { return m_hp; }
	}
	
	/// <summary>
	/// For example, config hp 100, dungeon multiplier 1.5 and infinite ratio 2 give 300, truncated
	/// to an int.
	/// </summary>
	public int hpMax
	{
		get
		{
			if (Module<KupaoModeMgr>.Instance.infiniteMode)
				return (int) (m_monsterData.hp * m_parms.hp * Singleton<KupaoData>.Instance.monsterHpRatio);
			return (int) (m_monsterData.hp * m_parms.hp);
		}
	}
	
	public int damage
	{
		get
		{
			if (Module<KupaoModeMgr>.Instance.infiniteMode)
				return (int)(m_monsterData.damage * m_parms.damage * Singleton<KupaoData>.Instance.monsterAtkRatio);
			return (int) (m_monsterData.damage * m_parms.damage);
		}
	}
	
	public int defense
	{
		get 
		{
			if (Module<KupaoModeMgr>.Instance.infiniteMode)
				return (int) (m_monsterData.defense * m_parms.defense * Singleton<KupaoData>.Instance.monsterDefRatio);
			return (int)(m_monsterData.defense * m_parms.defense);
        }
	}
	
	/// <summary>
	/// Centred on the root bone, not on the collider, and sized by the collider scaled by the
	/// item's local scale, so it follows the animated body.
	/// </summary>
	public Bounds bounds
	{
		get
		{
			Vector3 size = m_item.boxCollider.size;
			Vector3 scale = m_item.cachedTr.localScale;
			size.x *= scale.x;
			size.y *= scale.y;
			size.z *= scale.z;
			return new Bounds(m_rootBone.position, size);
		}
	}
	
	/// <summary>
	/// The setter ignores the assigned value and always switches to Hurt.
	/// </summary>
	public bool isHurt
	{
		get { return m_status == Status.Hurt; }
		set { m_status = Status.Hurt; }
	}
	
	public int hurtValue
	{
		get { return m_hurtValue; }
		set { m_hurtValue = value; }
	}
	
	public bool isRunaway
	{
		get { return m_status == Status.Runaway; }
	}
	
	public bool isDie
	{
		get { return m_status == Status.Die; }
	}
	
	/// <summary>
	/// True only on the player's track, while the player isn't attacking, and while the monster's
	/// far edge is still ahead of the player in z.
	/// </summary>
	private bool checkDamage
	{
		get
		{
			return m_item.track == Player.Instance.curTrack && !Player.Instance.isAttack && bounds.max.z > Player.Instance.cachedTr.position.z;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		m_monsterData = ConfigMonsterDataMgr.GetByItemId(m_item.itemId);
		m_smRenderer = Utils.FindComponentInThisOrChildren<SkinnedMeshRenderer>(transform);
		m_rootBone = m_smRenderer.rootBone;
		// When the skin's root bone sits under a bone named Bip001, that parent is used as the
		// body anchor instead.
		if (m_rootBone.parent != null && m_rootBone.parent.name.CompareTo("Bip001") == 0)
			m_rootBone = m_rootBone.parent;
		GameObject go = Utils.Find(gameObject, "xuetiao");
		if (go != null)
			m_bloodBar = new BloodBar(go);
		if(Module<KupaoModeMgr>.Instance.taskMode)
		{
			KupaoModeTask kupao = Module<KupaoModeMgr>.Instance.To<KupaoModeTask>();
			m_parms = kupao.dungeonData.monsterParms;
		}
	}
	
	private void OnEnable()
	{
		m_animator.Play(MonAnimDef.MonIdle, -1, 0f);
	}
	
	/// <summary>
	/// Reset for each reuse. hpMax already reflects the parameters chosen in Awake.
	/// </summary>
	protected override void OnInit()
	{
		base.OnInit();
		m_status = Status.None;
		m_hp = hpMax;
		m_damaged = false;
		m_hurted = false;
		m_hurtValue = 0;
		if (m_bloodBar != null)
		{
			m_bloodBar.Reset();
			m_bloodBar.show = false;
		}
	}
	
	protected override void OnRemove()
	{
		base.OnRemove();
	}
	
	protected override void UpdateAnim()
	{
		if (m_monsterData == null || m_animator == null)
			return;
		// Touching the player deals damage at most once per life. m_damaged also blocks the later
		// attack hit.
		if (!m_damaged && !Player.Instance.isAttack && m_status < Status.Runaway)
		{
			if (bounds.Intersects(Player.Instance.bounds))
			{
				m_damaged = true;
				Damage();
			}
		}
		var asi = m_animator.GetCurrentAnimatorStateInfo(0);
		var sqrDist = (Player.Instance.cachedTr.position - m_rootBone.position).sqrMagnitude;
		switch (m_status)
		{
		case Status.None:
			m_status = Status.Idle;
			break;
		case Status.Idle:
			if (!asi.IsName(MonAnimDef.MonIdle))
				m_animator.Play(MonAnimDef.MonIdle, -1, 0f);
			// Ranges are compared squared to avoid a square root.
			if (sqrDist <= m_monsterData.warn_range * m_monsterData.warn_range)
			{
				m_status = Status.Warn;
				if (m_bloodBar != null)
					m_bloodBar.show = true;
			}
			break;
		case Status.Warn:
			if (!asi.IsName(MonAnimDef.MonWarn))
				m_animator.Play(MonAnimDef.MonWarn, -1, 0f);
			if (sqrDist <= m_monsterData.attack_range * m_monsterData.attack_range && checkDamage)
				m_status = Status.Attack;
			break;
		case Status.Attack:
			if (!asi.IsName(MonAnimDef.MonAttack))
				m_animator.Play(MonAnimDef.MonAttack, -1, 0f);
			else if (asi.normalizedTime >= m_monsterData.attack_time && !m_damaged)
			{
				m_damaged = true;
				if (checkDamage)
					Damage();
			}
			break;
		case Status.Hurt:
			// m_hurted makes the damage, combo and score run once, even though the status stays
			// Hurt for this frame.
			if (!m_hurted)
			{
				m_hurted = true;
				Hurt();
				if (m_hp > 0)
				{
					Singleton<AssetMgr>.Instance.LoadEffect("role_guaiwuwudi_effect03", delegate(GameObject prefab)
					{
						var go = ObjectPool.Spawn(prefab, m_item.cachedTr, true);
						Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(1f);
					}, false);
					m_status = Status.Runaway;
				}
				else
					m_status = Status.Die;
				if (m_item.subType != ItemDef.SubTypes.Monster01)
				{
					// Share of max hp lost. For example, hpMax 200 and hp 50 give 75.
					int percent = (hpMax-m_hp)*100/hpMax;
					Item.DoCombo(m_hp <= 0, m_item.data.score_add, percent);
					if(m_hp > 0)
					{
						int unComboTotal = Item.GetUnComboScore(m_item.data.score_add, percent);
						Singleton<KupaoData>.Instance.AddBeatBackMonsters(m_item.data.id, 1, unComboTotal);
					}
					else
					{
						Logger.Debug("Item.ComboScore = " + Item.ComboScore);
						Singleton<KupaoData>.Instance.AddBeatBackMonsters(m_item.data.id, 1, Item.ComboScore);
					}
				}
			}
			break;
		case Status.Runaway:
			if (!asi.IsName(MonAnimDef.MonRunAway))
				m_animator.Play(MonAnimDef.MonRunAway, -1, 0f);
			else if (asi.normalizedTime >= 0.3f && m_bloodBar != null && m_bloodBar.show)
				m_bloodBar.show = false;
			else if (asi.normalizedTime >= 1f)
				m_status = Status.End;
			break;
		case Status.Die:
			if (!asi.IsName(MonAnimDef.MonDie))
				m_animator.Play(MonAnimDef.MonDie, -1, 0f);
			else if (asi.normalizedTime >= 0.3f && m_bloodBar != null && m_bloodBar.show)
				m_bloodBar.show = false;
			else if (asi.normalizedTime >= 1f)
			{
				// Die plays the effects and rewards before End removes the item on the following
				// update.
				Die();
				m_status = Status.End;
			}
			break;
		case Status.End:
			m_item.Remove();
			break;
		}
		// Keeps the bar over the root bone in x and z while keeping its own height.
		if (m_bloodBar != null && m_bloodBar.show)
		{
			var pos = m_bloodBar.go.transform.localPosition;
			pos.x = m_rootBone.localPosition.x;
			pos.z = m_rootBone.localPosition.z;
			m_bloodBar.go.transform.localPosition = pos;
			m_bloodBar.Update();
		}
	}

	private void Damage()
	{
		// For example, damage 10 against player defence 15 gives -5, raised to the floor of 1. It
		// is passed as a negative change, and sound, shake and the hurt count follow only when
		// Item.Damage accepts it.
		int damage  = (this.damage - Player.Instance.playerInfo.def);
		damage = Mathf.Max(damage, 1);
		if (!Item.Damage(-damage, true))
			return;
		SetShake();
		Singleton<KupaoData>.Instance.numHurts++;
		AudioManager.PlayAudio(m_monsterData.snd_attack);
	}
	
	private void Hurt()
	{
		// Hit value plus rage buff minus defence, at least 1. For example, 30 + 5 - 10 = 25.
		int damage = m_hurtValue + (int)Singleton<KupaoData>.Instance.buffParms.rage - defense;
		damage = Mathf.Max(damage, 1);
		m_hp -= damage;
		AudioManager.PlayAudio(m_monsterData.snd_hurt);
		Utils.LoadAutoFreeEffect1(m_monsterData.effect_hurt, m_rootBone.position, false);
		if (m_bloodBar != null)
			m_bloodBar.percent = (float) m_hp / (float) hpMax;
	}
	
	public void Die()
	{
		Utils.LoadAutoFreeEffect1(m_monsterData.effect_die, m_rootBone.position, false);
		AudioManager.PlayAudio(m_monsterData.snd_die);
		// A Monster01 only reports its death to the boss, 12 units further along z. Other monsters
		// grant the item, kill counts and death effects.
		if (m_item.subType == ItemDef.SubTypes.Monster01)
		{
			var pos = m_rootBone.position;
			pos.z = pos.z + 12f;
			BossController.Instance.bossScript.OnSummonMonsterKilled(pos);
		}
		else
		{
			Singleton<KupaoData>.Instance.AddItems(m_item.itemId, 1);
			Singleton<KupaoData>.Instance.numKillMonsters++;
			if(!Player.Instance.isKing)
				Singleton<KupaoData>.Instance.AddPlayerChangeBodyKillMonster(Player.Instance.baseId, 1);
			Singleton<AssetMgr>.Instance.LoadEffect("role_guaiwuguangqiudown_effect01", delegate(GameObject prefab)
			{
				var go = ObjectPool.Spawn(prefab, true);
				go.transform.position = m_rootBone.position;
				Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(2f);
			}, false);
			Singleton<AssetMgr>.Instance.LoadEffect("monster_die_ball_fx_0" + Utils.Rnd(1, 4), delegate(GameObject prefab)
			{
				var go = Utils.Instantiate(prefab, LayerDefine.Instance.Effects, false);
				go.transform.position = m_rootBone.position;
			}, false);
		}
	}
	
	private void SetShake()
	{
		CameraController.Instance.shake = 0.2f;
		// Keeps the shake for the scheduler delay of 300, then clears it.
		Scheduler.RegisterEvent(300f, new FunctionPointer(() => { CameraController.Instance.shake = 0f; }), false);
	}

	/// <summary>
	/// Wraps the health bar object: show toggles its active state, and Update eases the inner bar's
	/// x scale toward the stored percent.
	/// </summary>
	private class BloodBar
	{
		private GameObject m_go;
		private Transform m_bar;
		private float m_percent = 1;

		public BloodBar(GameObject go)
		{
			m_go = go;
			m_bar = Utils.Find(m_go.transform, "xuetiao_02");
			m_bar.localScale = Vector3.one;
			m_percent = 1;
		}
		
		public GameObject go
		{
			get { return m_go; }
		}
		
		public bool show
		{
			get { return m_go.activeSelf; }
			set { m_go.SetActive(value); }
		}
		
		public float percent
		{
			// Clamped to 0..1, so overkill leaves the bar empty.
			set { m_percent = Mathf.Max(0f, Mathf.Min(1f, value)); }
		}
		
		public void Update()
		{
			float x = m_bar.localScale.x;
			// Moves at most 10 units of scale per second, so a drop from 1 to 0.4 takes about 0.06
			// s.
			x = Mathf.MoveTowards(x, m_percent, Time.deltaTime * 10f);
			m_bar.localScale = new Vector3(x, m_bar.localScale.y, m_bar.localScale.z);
		}

		public void Reset()
		{
			m_bar.localScale = Vector3.one;
			m_percent = 1;
		}
	}
}
