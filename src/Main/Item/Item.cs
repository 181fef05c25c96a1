/*
 * Drives one pooled runner-game object (pickup, obstacle, trigger or monster), whose behaviour
 * comes from the item config row found by `itemId`. `Awake` caches the transform, collider, config
 * row and AI component. Each `Create` overload loads the prefab asynchronously, spawns it from
 * `ObjectPool`, places it, then calls `Init`, which resets per-spawn state and registers the item
 * with `LayerDefine`. Every frame, `Update` pulls attracted items toward the player, and
 * `CheckHit` decides whether the player touched the item. A hit runs `OnHit`, which applies
 * damage, buffs, score and coins, then effects and sounds, and usually ends in `Remove`. Combo
 * counters and hit-sound throttling live in static fields, so all items share them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class Item : MonoBehaviour {
	/// <summary>
	/// Set in Awake; every Create overload writes position, rotation and scale through it, so Awake
	/// must have run on the spawned instance first.
	/// </summary>
	[NonSerialized] public Transform cachedTr;

	public const float MagnetRange = 20f;
	public const float GoldCoinConvertRange = 20f;

	const string ComboEventName = "ComboEvent1";

    /// <summary>
    /// Cached combo window in seconds. It is read lazily from the first "combo" config value, which
    /// is in milliseconds: 800 becomes 0.8.
    /// </summary>
    private static float _ComboInterval;
    public static float ComboInterval
    {
        get
        {
            // The cache test is "> 0", so a configured value of 0 is reread from config on every
            // access.
            if (_ComboInterval > 0) { return _ComboInterval; }
            _ComboInterval = ConfigConstantDataMgr.GetInts("combo")[0] * 0.001f;
            return _ComboInterval;
        }
    }

    private static int _ComboN;
    /// <summary>
    /// Second "combo" config value: the points added for each combo step beyond the first (see
    /// GetComboScore).
    /// </summary>
    public static int ComboN
    {
        get
        {
            if (_ComboN > 0) { return _ComboN; }
            _ComboN = ConfigConstantDataMgr.GetInts("combo")[1];
            return _ComboN;
        }
    }

    /// <summary>
    /// Time.time of the last DoCombo call. It is updated for combo and non-combo calls alike, and
    /// all items share it.
    /// </summary>
    private static float m_comboTime;
    /// <summary>
    /// Current streak length, shared by all items: a non-combo kill resets it to 0, and a combo
    /// kill after a gap of at least ComboInterval resets it to 1.
    /// </summary>
    private static int m_combo;

    /// <summary>
    /// Score of the most recent combo kill, including the base score added at the end of DoCombo.
    /// </summary>
    private static int m_score;
    public static int ComboScore
    {
        get
        {
            return m_score;
        }
        set
        {
            m_score = value;
        }
    }

    public int itemId;
    public bool isAirMonster;
	/// <summary>
	/// Null when itemId is 0 or unknown; Update then returns at once, so the item never moves or
	/// gets hit.
	/// </summary>
	private ConfigItemData m_data;
	public Transform rootBone { get { return m_mai.rootBone; } }
	private BoxCollider m_collider;

	/// <summary>
	/// Holds a MonsterAi when the config marks the item as a monster, otherwise any ObstacleAi
	/// found on this object or its children.
	/// </summary>
	private ObstacleAi m_oai;
	/// <summary>
	/// The same component as m_oai cast to MonsterAi; null for non-monsters. Bounds, Hurt and
	/// AOEDamage branch on it.
	/// </summary>
	private MonsterAi m_mai;

	/// <summary>
	/// When set, Remove only deactivates the GameObject instead of returning it to the pool.
	/// </summary>
	private bool m_isIntegrated;

	/// <summary>
	/// None until the item is handled. CheckHit sets Ok so OnHit runs once per spawn, and the gift
	/// path sets Gift once the reward window closes.
	/// </summary>
	private HitTypes m_hitType = HitTypes.None;
	private bool m_isAttracted = false;
    /// <summary>
    /// One-shot guard so a gift item is checked for its popup only once per spawn. Only the
    /// map-object Init resets it.
    /// </summary>
    private bool isHitGift = true;

    public ConfigItemData data { get { return m_data; } }
	public ItemDef.Types type { get { return (ItemDef.Types)m_data.type; } }
	public ItemDef.SubTypes subType { get { return (ItemDef.SubTypes)m_data.sub_type; } }

	public bool isIntegrated {
		get { return m_isIntegrated; }
		set { m_isIntegrated = value; }
	}

	public bool isHit { get { return m_hitType == HitTypes.Ok; } }

	public bool isAttracted {
		get { return m_isAttracted; }
		// Pausing the obstacle AI while attracted stops it from fighting the magnet movement in
		// Update over the position.
		set {
			m_isAttracted = value;

			if (m_oai != null) {
				m_oai.paused = value;
			}
		}
	}

	public bool isHurt { get { return m_mai != null && m_mai.isHurt; } }

	/// <summary>
	/// True once the player has moved past the item along z by more than 30 units, or 150 when
	/// VeryFar is set. Example: bounds center z 100, player at z 131 gives true.
	/// </summary>
	public bool isFar {
		get {
			if (Player.Instance == null) {
				return false;
			}
            float baseHeight=30;
            if (VeryFar)
            {
                baseHeight = 30 * 5;
            }
            return Player.Instance.cachedTr.position.z > bounds.center.z + baseHeight;
        }
	}

    public bool isGift
    {
        get {
            // Relies on the enum order: every sub type from Gift1 through Gift2 inclusive counts
            // as a gift.
            return type == ItemDef.Types.SceneProp && subType >= ItemDef.SubTypes.Gift1 && subType <= ItemDef.SubTypes.Gift2;
        }
    }

	public bool isFreeGift {
		get { 
            return false;
		}
	}

	public bool isMonster {
		get { return type == ItemDef.Types.Obstacle && subType >= ItemDef.SubTypes.Monster1 && subType <= ItemDef.SubTypes.Monster5; }
	}

	public bool isStatue {
		get { return type == ItemDef.Types.Obstacle && subType == ItemDef.SubTypes.Statue; }
	}

	/// <summary>
	/// Only these obstacle sub types can be blown up by AOEDamage when it is asked to explode
	/// obstacles.
	/// </summary>
	public bool isCanExplode {
		get {
            return type == ItemDef.Types.Obstacle && (subType == ItemDef.SubTypes.GoldCoin || subType == ItemDef.SubTypes.IronBall || subType == ItemDef.SubTypes.ElectricityDrill || subType == ItemDef.SubTypes.Role6 || subType == ItemDef.SubTypes.Role7);
		}
	}

    public bool isSpawn {
        get { return type == ItemDef.Types.SceneProp && subType == ItemDef.SubTypes.Spawn; }
    }

    /// <summary>
    /// Used by the SkillDrug trigger as Player.JumpPad parameters. Init() zeroes it; the map-object
    /// Init copies it from map data.
    /// </summary>
    JumpPadParms m_jumpPadParms = new JumpPadParms(Vector3.zero, 0f, 0f);

	private bool m_trialRole = false;

	/// <summary>
	/// A missing collider yields a unit box at the origin. A dying or fleeing monster is moved to
	/// x,y -10000 with its real z, so it no longer intersects the player but z-based checks such as
	/// isFar and CheckHit still see where it is.
	/// </summary>
	public Bounds bounds {
		get {
			if (m_collider == null) {
				return new Bounds(Vector3.zero, Vector3.one);
			}

			if (m_mai == null) {
				return m_collider.bounds;
			} else if (m_mai.isDie || m_mai.isRunaway) {
				return new Bounds(new Vector3(-10000f, -10000f, m_collider.bounds.center.z), Vector3.zero);
			} else {
				return m_collider.bounds;
			}
		}
	}

	/// MonoBehaviour.enabled
	public bool enabledScripts {
		get { return enabled; }
		// Toggling the AI together with this component keeps movement and hit checks switched on
		// or off as one.
		set {
			enabled = value;
			if (m_oai != null) {
				m_oai.enabled = value;
			}
		}
	}

	/// <summary>
	/// Lane index: collider x divided by the scene's track width, truncated toward zero. Example: x
	/// 25 with width 10 gives lane 2.
	/// </summary>
	public int track { get { return (int)(m_collider.transform.position.x / SceneHelper.Instance.trackWidth); } }

	public BoxCollider boxCollider { get { return m_collider; } }

	void OnDrawGizmos() {
		// Draws the same bounds that CheckHit and isFar use, including the off-screen box of a
		// dead monster.
		Bounds bounds = this.bounds;
		Gizmos.matrix = Matrix4x4.identity;
		Gizmos.color = new Color(1f, 0.4f, 0f);
		Gizmos.DrawWireCube(bounds.center, bounds.size);
	}

	void Awake() {
		// An id of 0 leaves m_data null instead of looking up config.
		if (itemId == 0) {
			Logger.Error("Item id is 0 by {0}", gameObject.name);
		}
		else
		{
			m_data = ConfigItemDataMgr.Get(itemId);
			if (m_data == null) {
				Logger.Error("Item config is null by {0}", gameObject.name);
			}
		}

        cachedTr = transform;
		m_collider = Utils.FindComponentInThisOrChildren<BoxCollider>(cachedTr);

		if (isMonster) {
			m_oai = Utils.FindComponentInThisOrChildren<MonsterAi>(cachedTr);
		}
		else {
			m_oai = Utils.FindComponentInThisOrChildren<ObstacleAi>(cachedTr);
		}

		if (m_oai != null) {
			m_oai.item = this;
		}

		// The "as" cast leaves m_mai null when the found component is only an ObstacleAi.
		m_mai = m_oai as MonsterAi;
	}

	/// <summary>
	/// Pooled instances are reused, so hit and attraction state must be cleared on every spawn
	/// before the item is registered again.
	/// </summary>
	public void Init() {
		m_hitType = HitTypes.None;
		m_isAttracted = false;

		m_jumpPadParms = new JumpPadParms(Vector3.zero, 0f, 0f);
		m_trialRole = false;

		if (m_oai != null) {
			m_oai.Init();
		}

		LayerDefine.Instance.AddItemToManager(this);
	}

	/// <summary>
	/// Used for map-placed objects: collider shape and jump-pad values come from the map entry
	/// instead of the prefab.
	/// </summary>
	private void Init(ConfigMapObjectData cmod) {
		m_hitType = HitTypes.None;
		m_isAttracted = false;

		m_jumpPadParms = cmod.fields.jump_pad_jpp;
		m_trialRole = false;

		m_collider.center = cmod.fields.box_collider_center;
		m_collider.size = cmod.fields.box_collider_size;

		if (m_oai != null) {
			m_oai.Init(cmod);
		}

		LayerDefine.Instance.AddItemToManager(this);
        isHitGift = true;
    }

	void Update() {
		if (Player.Instance == null || m_data == null) {
			return;
		}

		// Magnet Coin.
		if (m_data.attract != 0 && m_isAttracted) {
			Vector3 direction = Player.Instance.CenterPoint.position - cachedTr.position;
			direction.Normalize();
			
			// Chases at 1.2 times the player's total speed, with a floor of 60. Example: total
			// speed 40 gives 48, raised to 60; total speed 100 gives 120.
			float absMoveSpeed = Player.Instance.GetTotalSpeed()*1.2f;
            if (absMoveSpeed <= 60f)
            {
                absMoveSpeed = 60f;
            }

            // The direction is normalized, so each frame the item moves speed × deltaTime units
            // toward the player's center point.
            cachedTr.position += direction * Time.deltaTime * absMoveSpeed ;
		}

		// CheckHit marks the item as hit before returning true, so OnHit fires only once.
		if (CheckHit()) {
			OnHit();
		}
	}

	/// <summary>
	/// The checks run cheapest first: already hit, monster, distance, overlap, roll flag, then
	/// per-type rules. Returning false leaves m_hitType unchanged, so the test repeats next frame.
	/// </summary>
	bool CheckHit() {
		if (m_hitType == HitTypes.Ok) {
			return false;
		}

		// Monsters are never hit through this path.
		if (isMonster) {
			return false;
		}

        // Check range of hit.
        Bounds bounds = this.bounds;
        //碰撞距离优化
        float playerpos = Player.Instance.transform.position.z;
        float ObstaclePos = bounds.center.z;
        // Skips the bounds test while the item is more than 25 units ahead of the player along z.
        // Example: item center at z 130, player at z 100 gives 30, which is more than 25, so no
        // hit.
        if (ObstaclePos - playerpos > 25)
        {
            return false;
        }
        if (!bounds.Intersects(Player.Instance.bounds)) {
			return false;
		}

		// Config hit flag bit 2 lets a rolling player pass without a hit.
		if ((m_data.hit_flags & 2) != 0) {
			if (Player.Instance.isRoll) {
				return false;
			}
		}
			
		// Check type.
		switch (type) {
		case ItemDef.Types.Obstacle:
			// Check obstacle type.
			if (Player.Instance.HasBuffs(Buff.Types.Stealth)) {
				return false;
			}

			if (Player.Instance.HasBuff(Buff.Types.AOE, 2)
				|| Player.Instance.HasBuff(Buff.Types.AOE, 6)) {
				return false;
			}

			// Once the player is past the obstacle's center z, the obstacle no longer counts as a
			// hit.
			if (Player.Instance.cachedTr.position.z > bounds.center.z) {
				return false;
			}

			break;
		case ItemDef.Types.SceneProp: {
                // Gift.
                if (isGift && isHitGift)
                {
                    // Cleared before any other test, so even when no popup is shown, this spawn
                    // never checks the gift again.
                    isHitGift = false;
                    KupaoModeInfinite kmt = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>();
                    // After the run has ended, a gift never triggers.
                    if (kmt.isEnd)
                        return false;
                    bool bOpenGift = false;
                    // Both gift sub types pick one entry from a shuffled copy of the level gift
                    // list; CheckOpen decides whether that gift may pop up.
                    if (subType == ItemDef.SubTypes.Gift1)
                    {
                        List<GiftBagWindow.GiftDefaultData> TempList = new List<GiftBagWindow.GiftDefaultData>();
                        for (int i = 0; i < ConfigGiftDefaultDataMgr.LevelInsideDefaultGiftDatas.Count; i++)
                        {
                            TempList.Add(ConfigGiftDefaultDataMgr.LevelInsideDefaultGiftDatas[i]);
                        }
                        GiftBagWindow.GiftDefaultData data = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList(TempList));
                        bOpenGift = SingletonWindow<GiftBagWindow>.Instance.CheckOpen(data);
                    }else if (subType == ItemDef.SubTypes.Gift2)
                    {
                        List<GiftBagWindow.GiftDefaultData> TempList = new List<GiftBagWindow.GiftDefaultData>();
                        for (int i = 0; i < ConfigGiftDefaultDataMgr.LevelInsideDefaultGiftDatas.Count; i++)
                        {
                            TempList.Add(ConfigGiftDefaultDataMgr.LevelInsideDefaultGiftDatas[i]);
                        }
                        GiftBagWindow.GiftDefaultData data = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList(TempList));
                        bOpenGift = SingletonWindow<GiftBagWindow>.Instance.CheckOpen(data);
                    }
                    // popupGift2 is set when the gift window closes, so at most one such popup is
                    // shown per run.
                    if (!kmt.popupGift2 && bOpenGift)
                    {
                        if (m_hitType != HitTypes.Gift)
                        {
                            Logger.Debug("itemid = " + itemId);
                            // Pauses the run while the reward window and then the gift window are
                            // open; both gift-window callbacks resume it with Play.
                            kmt.Pause(true,true);
                        pbRewardItemList pbRewardItemList = new pbRewardItemList();
                        pbRewardItem item = new pbRewardItem();
                        item.base_id = 2;//金币
                        item.num = data.gold_add;
                        pbRewardItemList.reward_list.Add(item);
                       
                            SingletonWindow<RewardWindow>.Instance.Open(EnumRewardWindow.GiftBag, pbRewardItemList, ConfigMultilingualDataMgr.Get(22).value, string.Empty);//22:奖励内容
                            // The gift bag window opens only after the reward window closes. Both
                            // of its callbacks resume play and set popupGift2.
                            SingletonWindow<RewardWindow>.Instance.AddCloseHandle(() =>
                            {
                                SingletonWindow<GiftBagWindow>.Instance.Open(() =>
                                {
                                    Logger.Debug("取消了购买的话，下回撞到依然弹出");
                                    kmt.Play();
                                    kmt.popupGift2 = true;
                                }, () =>
                                {
                                    Logger.Debug("购买，下回撞到不会弹出");
                                    kmt.Play();
                                    kmt.popupGift2 = true;
                                }
                                );
                                // Set inside the close handler, so until the reward window closes,
                                // further frames of this check do not reopen it.
                                m_hitType = HitTypes.Gift;
                            });
                        }
                        // A gift that shows a popup never counts as a normal hit, so it runs no
                        // OnHit and is not removed.
                        return false;
                    }
                }
            // FreeGift.
            else if (isFreeGift && Module<KupaoModeMgr>.Instance.taskMode)
            {
                    KupaoModeInfinite kmt = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>();
                    if (kmt.isEnd)
                        return false;
                    if (!kmt.popupGift && ConfigGiftDefaultDataMgr.player_change_flag != 0)
                    {
                        if (m_hitType != HitTypes.Gift)
                        {
                            kmt.Pause(true,true);
                            pbRewardItemList pbRewardItemList = new pbRewardItemList();
                            pbRewardItem item = new pbRewardItem();
                            item.base_id = this.m_data.id;
                            item.num = 0;
                            pbRewardItemList.reward_list.Add(item);
                            SingletonWindow<RewardWindow>.Instance.Open(EnumRewardWindow.GiftBag, pbRewardItemList, ConfigMultilingualDataMgr.Get(22).value, string.Empty);//22:奖励内容
                            SingletonWindow<RewardWindow>.Instance.AddCloseHandle(() =>
                            {
                                kmt.popupGift = true;
                                kmt.Play();
                            });
                            m_hitType = HitTypes.Gift;
                        }
                        return false;
                    }
                }
            // Scene props that are not gifts fall through and count as a normal hit.
            break; }
		}
			
		// Marks the item so CheckHit returns false on every later frame of this spawn.
		m_hitType = HitTypes.Ok;
		return true;
	}

	/// <summary>
	/// A monster only takes the player's attack value and is flagged as hurt. Any other item pays
	/// its gold at once, shows effects and is removed.
	/// </summary>
	public void Hurt() {
		if (m_mai != null) {
			m_mai.hurtValue = Player.Instance.playerInfo.atk;
			m_mai.isHurt = true;
		}
		else {
			AudioManager.PlayAudio(18);

			Player.Instance.playerInfo.AddCoins(data.gold_add);
            // Gold of 20 or more uses the big money HUD text; smaller amounts use the normal one.
            if (data.gold_add >= 20)
            {
                Utils.CreateHUDText("HudBigMoneyText", Player.Instance.cachedTr.position, string.Format("#e001+{0}", m_data.gold_add));
            }
            else
            {
                Utils.CreateHUDText("HudMoneyText", Player.Instance.cachedTr.position, string.Format("#e001+{0}", m_data.gold_add));
            }

			Singleton<AssetMgr>.Instance.LoadEffect("role_guaiwuguangqiudown_effect02", (prefab) => {
				GameObject go = ObjectPool.Spawn(prefab);
				// This effect and the last one are placed 20 units ahead along z of the item's
				// position.
				go.transform.position = cachedTr.position + new Vector3(0f, 0f, 20f);

                Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(2.0f);
            }, false);

            
            Singleton<AssetMgr>.Instance.LoadEffect("role_guaiwusiwangbaozha_effect002", (prefab) =>
            {
				GameObject go = ObjectPool.Spawn(prefab, LayerDefine.Instance.Effects);
				go.transform.position = cachedTr.position;

                Utils.SafeGetComponent<AutoRecycle>(go).RecycleDelay(2.0f);
            }, false);

            // A random variant number is appended to the effect name.
            Singleton<AssetMgr>.Instance.LoadEffect("monster_die_ball_fx_0" + Utils.Rnd(4, 6), (effect) =>
            {
				GameObject go = Utils.Instantiate(effect, LayerDefine.Instance.Effects);
				go.transform.position = cachedTr.position + new Vector3(0f, 0f, 20f);
			}, false);

			Remove();
		}
	}

	/// <summary>
	/// The event step (damage, buffs, score, possible Remove) runs first. All effects are then
	/// anchored at the player's Bip001Point, not at the item.
	/// </summary>
	void OnHit() {
		OnHitEvent();

		Transform target = Player.Instance.Bip001Point;
		OnHitEffect(target.position);
		OnHitUIEffect(target.position);
		OnHitPickupEffect(target.position);
		OnHitSoundFx(target.position);
	}

	void OnHitEffect(Vector3 effectPos) {
		if (string.IsNullOrEmpty(m_data.hit_effect)) {
			return;
		}

		Utils.LoadAutoFreeEffect2(m_data.hit_effect, effectPos);
	}

	void OnHitUIEffect(Vector3 effectPos) {
		if (string.IsNullOrEmpty(m_data.hit_ui_effect)) {
			return;
		}

		// UI effects ignore the hit position and are placed at the zero vector.
		Utils.LoadAutoFreeEffect1(m_data.hit_ui_effect, Vector3.zero);
	}

	void OnHitPickupEffect(Vector3 effectPos) {
		// Gold
		if (m_data.gold_add > 0 && !isStatue) {
			if (data.gold_add >= 20)
            {
                Utils.CreateHUDText("HudBigMoneyText", Player.Instance.cachedTr.position, string.Format("#e001+{0}", m_data.gold_add));
            }
            else
            {
                Utils.CreateHUDText("HudMoneyText", Player.Instance.cachedTr.position, string.Format("#e001+{0}", m_data.gold_add));
            }
		}

		// Spirit energy.
		if (m_data.energy_add > 0f) {
			ItemDef.SubTypes spiritType = (ItemDef.SubTypes)m_data.sub_type;
			string effectName = string.Empty;
			// A red, blue or green spirit shows its trail only when the matching hero slot is
			// filled; white spirits always show one.
			if ((spiritType == ItemDef.SubTypes.RedSpirit && GameData.globalData.heroId3 != 0)
				|| (spiritType == ItemDef.SubTypes.BlueSpirit && GameData.globalData.heroId2 != 0)
				|| (spiritType == ItemDef.SubTypes.GreenSpirit && GameData.globalData.heroId1 != 0)
				|| spiritType == ItemDef.SubTypes.WhiteSpirit) {
				Vector3 target = Vector3.zero;
				string textFormat = string.Empty;
				switch (spiritType) {
				case ItemDef.SubTypes.RedSpirit:
					textFormat = "#e004+{0}";
					target = SingletonWindow<HUDWindow>.Instance.heroCardsView.hero3.GetPos();
					effectName = "ui_coruscatetrail_005";
					break;
				case ItemDef.SubTypes.BlueSpirit:
					textFormat = "#e005+{0}";
					target = SingletonWindow<HUDWindow>.Instance.heroCardsView.hero2.GetPos();
					effectName = "ui_coruscatetrail_003";
					break;
				case ItemDef.SubTypes.GreenSpirit:
					textFormat = "#e006+{0}";
					target = SingletonWindow<HUDWindow>.Instance.heroCardsView.hero1.GetPos();
					effectName = "ui_coruscatetrail_004";
					break;
				default:
					textFormat = "#e007+{0}";
					target = SingletonWindow<HUDWindow>.Instance.skillBtnPosition;
					effectName = "ui_coruscatetrail_006";
					break;
				}

				Singleton<AssetMgr>.Instance.LoadEffect(effectName, (prefab) => {
					GameObject eff = ObjectPool.Spawn(prefab, LayerDefine.Instance.Effects);
					// Starts at the hit position converted to NGUI space, tweens to the HUD target
					// in 0.5, then goes back to the pool.
					eff.transform.position = Utils.WorldToNGUI(effectPos);
					eff.transform.rotation = Quaternion.identity;
					eff.transform.localScale = Vector3.one;
					eff.transform.DOMove(target, 0.5f).SetAs(new TweenParams().OnComplete(() => {
						ObjectPool.Recycle(eff);
					}));
				}, false);

				// King skill 3 gives a percentage bonus to the displayed energy. Example: jianghun
				// 15 gives 0.15, so energy 10 is shown as 11.5.
				float jianghunAddition = 0f;
				if (GameData.kingData.king_skill3_lv > 0) {
					jianghunAddition = ConfigKingSkillDataMgr.Get(3, GameData.kingData.king_skill3_lv).jianghun * 0.01f;
				}

				if (spiritType == ItemDef.SubTypes.WhiteSpirit) {
					// White spirit text adds the counsellor's flat extra skill energy instead of
					// the king-skill percentage.
					Utils.CreateHUDText("HudJiangHunText", target, string.Format(textFormat, m_data.energy_add + Singleton<KupaoData>.Instance.counsellorParams.extraSkillEnergy), Color.white, 0f, true);
				}
				else {
					Utils.CreateHUDText("HudJiangHunText", target, string.Format(textFormat, m_data.energy_add * (1f + jianghunAddition)), Color.white, 0f, true);
				}
			}
		}
    }

    /// <summary>
    /// Calls less than 0.05 after the last one are dropped. Within 0.5, the continuous count rises
    /// and is capped at 8, so the sound id steps up from 19 to 26. After a longer gap, the plain
    /// count cycles from 1 to 8 and plays 17 plus the count.
    /// </summary>
    void _PlayCoinSnd()
    {
        float curT = Time.time - _lastCoinSndPlayTime;
        if (curT < 0.05f)
        {
            return;
        }
        if (curT <= 0.5f)
        {            
            _lastCoinSndPlayTime = Time.time;
            _coinSndPlayContinuousCnt++;
            if (_coinSndPlayContinuousCnt > 8) _coinSndPlayContinuousCnt = 8;
            AudioManager.PlayAudio(18 + _coinSndPlayContinuousCnt);
            _coinSndPlayCnt = 0;
        }
        else
        {           
            _lastCoinSndPlayTime = Time.time;
            _coinSndPlayCnt++;
            if (_coinSndPlayCnt > 8) _coinSndPlayCnt = 1;
            AudioManager.PlayAudio(17 + _coinSndPlayCnt);
            _coinSndPlayContinuousCnt = 0;
        }
    }
    /// <summary>
    /// Sound throttling state is static, so all items share one timeline.
    /// </summary>
    static int _shuiguoSndPlayContinuousCnt = 0;
    static int _shuiguoSndPlayCnt = 0;
    static float _lastShuiguoSndPlayTime = 0f;
    static int _coinSndPlayContinuousCnt = 0;
    static int _coinSndPlayCnt = 0;
    static float _lastCoinSndPlayTime = 0f;

    static int _SndPlayContinuousCnt = 0;
    static int _SndPlayCnt = 0;
    static float _lastSndPlayTime = 0f;
    /// <summary>
    /// Id of the scene prop that last played an escalating hit sound. PlayScenePropSnd updates it
    /// after each call.
    /// </summary>
    public static int _lastItemId = 0;
    /// <summary>
    /// Repeated hits on the same item id within 0.5 raise the sound id above hit_soundfx by one
    /// step each, up to 7 steps. Example: three same-id hits at 1.0, 1.2 and 1.4 after a long gap
    /// play base, base+1, base+2. A different id plays the base sound and zeroes the counters.
    /// </summary>
    void _PlayHitItemSnd()
    {
        float curTime = Time.time - _lastSndPlayTime;
        if (curTime < 0.05f)
        {
            return;
        }
        if (curTime <= 0.5f && m_data.id == _lastItemId)
        {
            _lastSndPlayTime = Time.time;
            _SndPlayContinuousCnt++;
            if (_SndPlayContinuousCnt > 8)
            {
                _SndPlayContinuousCnt = 8;
            }
            AudioManager.PlayAudio(m_data.hit_soundfx + _SndPlayContinuousCnt -1);
        }
        else if(m_data.id == _lastItemId)
        {
            _lastSndPlayTime = Time.time;
            AudioManager.PlayAudio(m_data.hit_soundfx);
            _SndPlayContinuousCnt = 1;
        }
        else if(_lastItemId == 0)
        {
            _SndPlayContinuousCnt = 1;
            _lastSndPlayTime = Time.time;
            AudioManager.PlayAudio(m_data.hit_soundfx);
        }
        else
        {
            _SndPlayCnt = 0;
            _SndPlayContinuousCnt = 0;
            // Zeroing the time makes the next same-id hit take the "later" branch and restart the
            // count at 1.
            _lastSndPlayTime = 0;
            AudioManager.PlayAudio(m_data.hit_soundfx);
        }
    }
	void OnHitSoundFx(Vector3 effectPos) {
		// Scene props use their configured sound logic; obstacles all play one fixed sound.
		switch (type) {
		case ItemDef.Types.SceneProp:
			PlayScenePropSnd();
			break;
		case ItemDef.Types.Obstacle:
			AudioManager.PlayAudio(28);
			break;
		}
	}

	void PlayScenePropSnd(){
        //一次性的音效不要点荡
        if (m_data.hit_soundfx != 0 && m_data.hit_sound_flag != 0)
        {
            _PlayHitItemSnd();
            // Updated after the call, so _PlayHitItemSnd compares against the previous prop's id.
            _lastItemId = m_data.id;
            
        }
        else if (m_data.hit_soundfx != 0)
        {
            AudioManager.PlayAudio(m_data.hit_soundfx);
        }
    }
    /// <summary>
    /// Early exits are ordered: no player or already dead, run ended, boss dead, HUD transition,
    /// avoid-injury. A shield then absorbs the hit by using one charge, even when damage is 0.
    /// Returns true whenever damage was not blocked, including while the player is changing to a
    /// hero, when no HP change is applied.
    /// </summary>
    public static bool Damage(int damage, bool addGodBuff = true) {
        if (Player.Instance == null || Player.Instance.isDead) {
			return false;
		}
        KupaoModeInfinite kmt = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>();
        if (kmt.isEnd)
            return false;

        if (SceneHelper.Instance.bossType && BossController.Instance.bossIsDead)
        {
            return false; //boss 死亡
        }
        if (SingletonWindow<HUDWindow>.Instance.isTransition)
        {
            return false;
        }
        if (Player.Instance.avoidInjury) {
            return false;
        }

		if (Player.Instance.hasShield) {
			Player.Instance.AddShield(-1);
			return false;
		}

		if (damage == 0) {
			return false;
		}

		if (!Player.Instance.isChangingToHero) {
			AudioManager.PlayAudio(30);

			Player.Instance.playerInfo.AddHp(damage);
			Logger.Debug("damage  =  " + damage);
			Player.Instance.Hurt();
			// After a hit that did not kill, a level-1 God buff follows unless the caller turned
			// it off.
			if (!Player.Instance.isDead && addGodBuff) {
				Player.Instance.AddBuff(Buff.Types.God, 1);
			}

            Vector3 pos = Player.Instance.cachedTr.position + Vector3.up * 4f;
            // Randomly jitters the damage text by up to 1 unit on each axis above the player.
            pos += new Vector3(Utils.Rnd(-1f, 1f), Utils.Rnd(-1f, 1f), Utils.Rnd(-1f, 1f));

            Utils.CreateHUDText("HudDamageText", pos, string.Format("#e008{0}", damage));
            SingletonWindow<HUDWindow>.Instance.warningTime = 1.5f;

			AudioManager.Vibrate();
		}

		return true;
	}

	/// <summary>
	/// Applies the hit by item type. At the end the item is removed unless config hit flag bit 1
	/// keeps it in the scene.
	/// </summary>
	void OnHitEvent() {
		switch (type) {
		case ItemDef.Types.Obstacle: {
			int hp = m_data.hp_add;
			if (Module<KupaoModeMgr>.Instance.taskMode) {
				KupaoModeTask kmt = Module<KupaoModeMgr>.Instance.To<KupaoModeTask>();
			}

			// Config hit flag bit 4 decides whether this hit grants the God buff.
			Damage(hp, (m_data.hit_flags & 4) != 0);
			// If the hit killed the player, buffs, score and removal are all skipped.
			if (Player.Instance.isDead) {
				return;
			}

			// Zoom Score.
			if (Player.Instance.HasBuffs(Buff.Types.Zoom) && m_data.score_add != 0) {
				DoScore(m_data.score_add);
			}

			// Add buffs.
			for (int i = 0; i < m_data.buffs.Length; i++) {
				// Zero buff ids are skipped here, while the scene-prop loop below passes every id
				// to AddBuff.
				if (m_data.buffs[i] != 0) {
					Player.Instance.AddBuff(m_data.buffs[i]);
				}
			}

			break; }
		case ItemDef.Types.Trigger:
			if (subType == ItemDef.SubTypes.BossWarning) {
				Player.Instance.OnBossWarning();
			}
			else if (subType == ItemDef.SubTypes.HpExtra) {
				// The HpExtra and EnergyFill triggers set the transmit type only in terrain
				// scenes.
				if (SceneHelper.Instance.scene.type == SceneController.Types.Terrain) {
					Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().transmit = IKupaoMode.TransmitTypes.Boss;
				}
			}
			else if (subType == ItemDef.SubTypes.EnergyFill) {
				if (SceneHelper.Instance.scene.type == SceneController.Types.Terrain) {
					Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().transmit = IKupaoMode.TransmitTypes.Rainbow;
				}
			}
			else if (subType == ItemDef.SubTypes.SkillDrug) {
				Player.Instance.JumpPad(Player.Instance.cachedTr.position, m_jumpPadParms);
			}
            else if (subType == ItemDef.SubTypes.SkyboxSwitch)
            {
                SceneController sc = SceneHelper.Instance.scene;
                // The piece under the player's current position decides which skybox is activated;
                // outside any piece nothing changes.
                PieceController pc = sc.FindByPos(Player.Instance.cachedTr.position);
                if (pc != null)
                {
                        Skyboxes.Instance.ActiveSkybox(pc.data.skybox);
                }
            }
			break;
		case ItemDef.Types.SceneProp: {
			// Multiplier for energy, score and gold; it is fixed at 1 here.
			int scale = 1;

			switch (subType) {
			case ItemDef.SubTypes.RedSpirit:
				Player.Instance.AddRedSpiritEnergy(data.energy_add * scale);
				break;
			case ItemDef.SubTypes.BlueSpirit:
				Player.Instance.AddBlueSpiritEnergy(data.energy_add * scale);
				break;
			case ItemDef.SubTypes.GreenSpirit:
				Player.Instance.AddGreenSpiritEnergy(data.energy_add * scale);
				break;
			case ItemDef.SubTypes.WhiteSpirit:
				Player.Instance.AddWhiteSpiritEnergy(data.energy_add * scale);
				break;
			case ItemDef.SubTypes.AttackBack:
                    BossController.Instance.bossScript.OnPlayerPickAtkBackItem();
				break;
			}

			if (m_data.score_add != 0) {
				int comboScore = 0;
				DoScore((m_data.score_add + comboScore) * scale);
			}

			if (m_data.gold_add != 0) {
				Player.Instance.playerInfo.AddCoins(m_data.gold_add * scale);
			
			}

			// Config hit flag bit 16 takes buff ids from the strengthen table at the player's
			// level for this prop, instead of from the item config.
			if ((m_data.hit_flags & 16) != 0) {
				// Fetch buff id by strengthen.
				int lv = GameData.GetPropStrengthenLv(m_data.id);

				var data = ConfigStrengthenDataMgr.GetStrengthenData(m_data.id, lv);
				if (data != null) {
					for (int i = 0; i < data.buff_id.Length; i++) {
						Player.Instance.AddBuff(data.buff_id[i]);
					}
				}
			}
			else {
				// Add buffs.
				for (int i = 0; i < m_data.buffs.Length; i++) {
					Player.Instance.AddBuff(m_data.buffs[i]);
				}
			}

            // Add item.
            Singleton<KupaoData>.Instance.AddItems(m_data.id, 1);

			break; }
		}

		if ((m_data.hit_flags & 1) == 0) {
			Remove();
		}
	}

	/// <summary>
	/// Zero adds nothing. Otherwise the score is always added; score_hud 0 returns before the HUD
	/// position is worked out.
	/// </summary>
	public void DoScore(int score) {
		if (score == 0) {
			return;
		}

		Player.Instance.playerInfo.AddScore(score);

		if (m_data.score_hud == 0) {
			return;
		}

		Vector3 pos = SingletonWindow<HUDWindow>.Instance.comboPosition;
		pos.x = Utils.WorldToNGUI(cachedTr.position).x;
		pos.y += 0.2f;
	}
    
	/// <summary>
	/// Example with ComboN 5, score_add 30, counsellor addition 0.1 and a third kill inside the
	/// window: m_combo becomes 3, ComboScore = (2×5+30)×1.1 = 44, then score_add is added again,
	/// for a total of 74.
	/// </summary>
	public static void DoCombo(bool isCombo, int score_add, int hurtper) {
		float curT = Time.time;
		float deltaT = curT - m_comboTime;
		m_comboTime = curT;

		if (isCombo) {
			// A kill within ComboInterval of the previous DoCombo call extends the streak;
			// otherwise the streak restarts at 1.
			if (deltaT < ComboInterval) {
				m_combo++;
			}else {
				m_combo = 1;
			}
				
			if (m_combo >= 1) {
				if (m_combo > Singleton<KupaoData>.Instance.maxCombo) {
					Singleton<KupaoData>.Instance.maxCombo = m_combo;
				}

				SingletonWindow<HUDWindow>.Instance.ShowCombo(m_combo, score_add, Singleton<KupaoData>.Instance.buffParms.rage > 900);

				ComboScore = (int)(GetComboScore(m_combo, score_add) 
                    * (1+Singleton<KupaoData>.Instance.counsellorParams.comboKillScoreAddition));
				int baseId = Player.Instance.baseId;
				Singleton<KupaoData>.Instance.FindPlayer(baseId).AddScore(ComboScore);

                // From a streak of 6, every even streak plays the special sound and sprite, unless
                // the revive dialog is open.
                if (m_combo >= 6 && !SingletonWindow<HUDWindow>.Instance.reviveDlg.opened)
                {
                    if (m_combo % 2 == 0)
                    {
                        AudioManager.PlayCombotMoreThan6();
                        SingletonWindow<HUDWindow>.Instance.ShowJunShiSp();
                    }
                }

				// The score text shows score_add / 3 (integer division) three times: once here and
				// once for each scheduled delay of 0 and 200.
				Utils.CreateHUDText("HudScoreText", Player.Instance.cachedTr.position, string.Format("#e009+{0}", score_add / 3));

				for(int i = 0; i < 2; i++){
					Scheduler.RegisterEvent(200 * i, new FunctionPointer(() => {
						Utils.CreateHUDText("HudScoreText", Player.Instance.cachedTr.position, string.Format("#e009+{0}", score_add / 3));
					}));
				}

				Singleton<KupaoData>.Instance.FindPlayer(baseId).AddScore(score_add);
				ComboScore += score_add;
			}
		}
		else {
			// A non-combo kill breaks the streak and scores through the hurt-percent formula.
			m_combo = 0;
			int delta = GetUnComboScore(score_add, hurtper);
			int baseId = Player.Instance.baseId;
			Singleton<KupaoData>.Instance.FindPlayer(baseId).AddScore(delta);
			SingletonWindow<HUDWindow>.Instance.ShowUnCombo(delta);
		}
	}

	/// <summary>
	/// Integer math: base × (2h² + 10h) / 21000, at least 10. Example: h 100 gives 21000, so the
	/// full base; h 50 with base 100 gives 550000 / 21000 = 26.
	/// </summary>
	public static int GetUnComboScore(int baseAddScore, int hurtper) {
		Logger.Debug(string.Format("baseAddScore={0}", baseAddScore));
		Logger.Debug(string.Format("Mathf.Max(baseAddScore * (2 * hurtper * hurtper + 10 * hurtper) / 21000, 10)={0}", Mathf.Max(baseAddScore * (2 * hurtper * hurtper + 10 * hurtper) / 21000, 10)));
		return Mathf.Max(baseAddScore * (2 * hurtper * hurtper + 10 * hurtper) / 21000, 10);
	}

	/// <summary>
	/// Linear in streak length. Example: combo 3, ComboN 5, base 30 gives 40.
	/// </summary>
	public static int GetComboScore(int combo, int baseAddScore) {
		return (combo - 1) * ComboN + baseAddScore;
	}

	public bool IsAttract(int bit) {
		// The caller's bit is tested against the config attract mask.
		return (m_data.attract & bit) != 0;
	}

	/// <summary>
	/// Replaces this item with copies of the conversion item at configured offsets and uniform
	/// scale, then removes it. A single copy inherits the original AI's origin position.
	/// </summary>
	public void SetGoldCoinConvert() {
		if (m_data.conv_id == 0) {
			return;
		}

		ConfigItemConvData convData = ConfigItemConvDataMgr.Get(m_data.conv_id);

		List<Vector3> posList = convData.GetConvPosList();
		Vector3 scale = new Vector3(convData.scale, convData.scale, convData.scale);
		for (int i = 0; i < posList.Count; i++) {
			Vector3 pos = cachedTr.position + posList[i];
			Create(convData.item_id, cachedTr.parent, pos, cachedTr.rotation, scale, (item) => {
				if (posList.Count == 1 && item.m_oai != null && m_oai != null) {
					item.m_oai.originPos = m_oai.originPos;
				}
			});
		}

		Remove();
	}

	/// <summary>
	/// Only a monster that is not already hurt, fleeing or dead is affected. Example: hp 50 and
	/// defense 10 mean damage 59 hurts it and damage 60 explodes it. Other items explode only if
	/// they are explodable and the caller asked for it.
	/// </summary>
	public void AOEDamage(float damage, bool isConvertCoin, bool isExplodeObstacle) {
		if (isMonster) {
			if (!m_mai.isHurt && !m_mai.isRunaway && !m_mai.isDie) {
				if (damage < m_mai.hp + m_mai.defense) {
					m_mai.hurtValue = (int)damage;
					m_mai.isHurt = true;
				}else {
					Explode(isConvertCoin);
				}
			}
		}else {
			if (isCanExplode && isExplodeObstacle) {
				Explode();
			}
		}
	}

	/// <summary>
	/// Monsters die through their AI and score as combo kills. Other items score as non-combo with
	/// hurt percent 100, which gives their full base score, at least 10.
	/// </summary>
	void Explode(bool isConvertCoin = false) {
		if (m_mai != null) {
			m_mai.Die();
		}

		if (isConvertCoin) {
			// The optional converted coin item is spawned 2 units above the item.
			Create(21011, cachedTr.parent, cachedTr.position + new Vector3(0f, 2f, 0f), cachedTr.rotation, Vector3.one);
		}

		DoCombo(isMonster ? true : false, data.score_add, 100);
		Remove();
	}

	/// <summary>
	/// Unregisters first so the manager stops tracking the item, whatever way it leaves the scene.
	/// </summary>
	public void Remove() {
		LayerDefine.Instance.RemoveItemFromManager(this);

		if (m_oai != null) {
			m_oai.Remove();
		}

		if (m_isIntegrated) {
            gameObject.SetActive(false);
            return;
        }
        // This one config id is destroyed instead of being returned to the pool.
        if(m_data.id == 24020)
        {
            GameObject.Destroy(gameObject);
        }else
		    ObjectPool.Recycle(gameObject);
	}

	/// <summary>
	/// Decides whether a map entry is spawned at all, and may swap its config row. Role props spawn
	/// half the time, and only when friendshop_control is nonzero, as a randomly chosen role. Gift
	/// props need a non-empty level gift list and a random gift that CheckOpen accepts. Other
	/// entries pass.
	/// </summary>
	static bool CheckDynamicObject(ref ConfigItemData cid) {
		if (cid.type == (int)ItemDef.Types.SceneProp) {
			if (cid.sub_type == (int)ItemDef.SubTypes.Role1
				|| cid.sub_type == (int)ItemDef.SubTypes.Role4
				|| cid.sub_type == (int)ItemDef.SubTypes.Role5) {
				if (Utils.RndBool() || ConfigGiftDefaultDataMgr.friendshop_control==0) {
					return false;
				}

				var subTypes = new ItemDef.SubTypes[] {
					ItemDef.SubTypes.Role1,
					ItemDef.SubTypes.Role4,
					ItemDef.SubTypes.Role5
				};
				int i = Utils.Rnd(0, subTypes.Length);

				int id = ItemDef.RoleTypeToId(subTypes[i]);
				KupaoModeInfinite kmt = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>();
				// If the chosen role is the active one, the next one in the list is used, wrapping
				// around: index 2 becomes 0.
				if (id == kmt.activeRoleId) {
					i = (i + 1) % subTypes.Length;
				}

				cid = ConfigItemDataMgr.Get(ItemDef.Types.SceneProp, subTypes[i]);
			}else if (cid.sub_type ==(int)ItemDef.SubTypes.Gift1) {
                if (ConfigGiftDefaultDataMgr.LevelInsideDefaultGiftDatas.Count <= 0)
                    return false;
                List<GiftBagWindow.GiftDefaultData> TempList = new List<GiftBagWindow.GiftDefaultData>();
                for (int i = 0; i < ConfigGiftDefaultDataMgr.LevelInsideDefaultGiftDatas.Count; i++)
                {
                    TempList.Add(ConfigGiftDefaultDataMgr.LevelInsideDefaultGiftDatas[i]);
                }
                GiftBagWindow.GiftDefaultData data = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList(TempList));
                if (!SingletonWindow<GiftBagWindow>.Instance.CheckOpen(data))
                    return false;
            }
            else if (cid.sub_type == (int)ItemDef.SubTypes.Gift2)
            {
                if (ConfigGiftDefaultDataMgr.LevelInsideDefaultGiftDatas.Count <= 0)
                    return false;
                List<GiftBagWindow.GiftDefaultData> TempList = new List<GiftBagWindow.GiftDefaultData>();
                for (int i = 0; i < ConfigGiftDefaultDataMgr.LevelInsideDefaultGiftDatas.Count; i++)
                {
                    TempList.Add(ConfigGiftDefaultDataMgr.LevelInsideDefaultGiftDatas[i]);
                }
                GiftBagWindow.GiftDefaultData data = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList(TempList));
                if (!SingletonWindow<GiftBagWindow>.Instance.CheckOpen(data))
                    return false;
            }
        }else if (cid.type == (int)ItemDef.Types.Trigger) {
			if (cid.sub_type == (int)ItemDef.SubTypes.Rainbow) {
				int dis = 1;

				if (Module<KupaoModeMgr>.Instance.taskMode) {
					return dis <= 30;
				}
				else {
					if (dis > Singleton<KupaoData>.Instance.itemParms.rainbowRnd) {
						Singleton<KupaoData>.Instance.itemParms.rainbowRnd += 10;
						return false;
					}

					Singleton<KupaoData>.Instance.itemParms.rainbowRnd = 20;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Called with the spawned item after its Init has run.
	/// </summary>
	public delegate void Handle(Item item);

	/// <summary>
	/// Asynchronous: true means only that the load was requested. The item appears, and handle
	/// runs, when the prefab load callback fires.
	/// </summary>
	private static bool Create(ConfigItemData cid, Transform parent, Vector3 pos, Quaternion rot, Vector3 scale, Handle handle = null) {
		if (cid == null) {
			return false;
		}

		Singleton<AssetMgr>.Instance.LoadItem(cid.model, (prefab) => {
			Item item = ObjectPool.Spawn(prefab, parent).GetComponent<Item>();

			item.cachedTr.position = pos;
			item.cachedTr.rotation = rot;
			item.cachedTr.localScale = scale;

			item.Init();

			if (handle != null) {
				handle(item);
			}
		});

		return true;
	}

	public static bool Create(int itemId, Transform parent, Vector3 pos, Quaternion rot, Vector3 scale, Handle handle = null) {
		// An unknown id gives false before any load starts.
		ConfigItemData cid = ConfigItemDataMgr.Get(itemId);
		if (cid == null) {
			return false;
		}

		return Create(cid, parent, pos, rot, scale, handle);
	}

	public static bool Create(ItemDef.Types type, ItemDef.SubTypes subType, Transform parent, Vector3 pos, Quaternion rot, Vector3 scale, Handle handle = null) {
		// Looks up the config row by type and sub type instead of by id.
		ConfigItemData cid = ConfigItemDataMgr.Get(type, subType);
		if (cid == null) {
			return false;
		}

		return Create(cid, parent, pos, rot, scale, handle);
	}

	/// <summary>
	/// Map placement uses local transforms under the parent. CheckDynamicObject may reject the
	/// entry or swap its config row before loading.
	/// </summary>
	public static bool Create(ConfigMapObjectData cmod, Transform parent, Handle handle = null) {
		ConfigItemData cid = ConfigItemDataMgr.Get(cmod.item_id);
		if (cid == null) {
			return false;
		}

		if (!CheckDynamicObject(ref cid)) {
			return false;
		}

		Singleton<AssetMgr>.Instance.LoadItem(cid.model, (prefab) => {
			Item item = ObjectPool.Spawn(prefab, parent).GetComponent<Item>();
			item.cachedTr.localPosition = cmod.fields.trans_pos;
			item.cachedTr.localRotation = cmod.fields.trans_rot;
			item.cachedTr.localScale = cmod.fields.trans_scale;

			item.Init(cmod);

			var instCoords = cmod.fields.inst_coords;
			if (instCoords != null) {
				// Each extra coordinate spawns another copy with the same rotation, scale and map
				// data; handle runs only for the first item.
				for (int i = 0; i < instCoords.Length; i++) {
					Item create = ObjectPool.Spawn(prefab, parent).GetComponent<Item>();
					create.cachedTr.localPosition = instCoords[i];
					create.cachedTr.localRotation = cmod.fields.trans_rot;
					create.cachedTr.localScale = cmod.fields.trans_scale;
					create.Init(cmod);
				}
			}

			if (handle != null) {
				handle(item);
			}
		});

		return true;
	}
    #region  距离相关  
    //一些道具元素距离玩家过远时暂时关闭的问题  地块大时间
    public static bool VeryFar = false;
    #endregion
    /// <summary>
    /// Passed to Player.JumpPad by the SkillDrug trigger.
    /// </summary>
    public struct JumpPadParms {
		public Vector3 delta;
		public float height;
		public float duration;

		public JumpPadParms(Vector3 delta, float height, float duration) {
			this.delta = delta;
			this.height = height;
			this.duration = duration;
		}
	}

	/// <summary>
	/// CheckHit sets Ok for a normal hit and Gift once a gift reward window closes; None means not
	/// handled yet.
	/// </summary>
	private enum HitTypes {
		None = 0,
		Ok = 1,
		Save = 2,
		Gift = 3,
	}
}
