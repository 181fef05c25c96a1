/*
 * Runtime effect built from a buff config row whose id packs type and level. Start plays the sound
 * and either adds a whole-run bonus to the shared KupaoData buff parameters or switches a lasting
 * effect on the player. OnUpdate advances the timer and, for Magnet, AOE and ScenePropConverter,
 * scans items just ahead of the player each frame. Destroy switches the effect off and queues
 * follow-up buffs when the buff ran out on its own.
 */
using UnityEngine;

// 运行时Buff: buffId = type*100 + level, 配置见 ConfigBuffData
public class Buff
{
    public enum Types
    {
        None = 0,
        God = 1,            // 无敌
        Zoom = 2,           // 变大, value = 缩放
        Stealth = 3,        // 隐身, 穿过障碍
        Propeller = 4,      // 竹蜻蜓, 免伤
        AOE = 5,            // 范围伤害, value = 距离, flags: 1 转金币 2 炸障碍
        Magnet = 6,         // 磁铁, flags = 吸附类别
        Shield = 7,         // 护盾
        Speedup = 8,        // 加速, value = 速度倍率
        Rage = 9,           // 怒气, value = 额外伤害
        ScenePropConverter = 190,   // 场景道具转换
        ExtraScore = 260,   // 以下为整局加成, value = 比例
        ExtraCoins = 261,
        SettlementScore = 262,
        SettlementCoin = 263,
        HeroHp = 420,
        HeroAtk = 421,
        HeroDef = 422,
        ChangeBodyTime = 423,
    }

    public enum OverlapFlags
    {
        None,
        Replace,
        Overlap,
    }

    int m_buffId;
    ConfigBuffData m_data;
    float m_elapsed;
    /// <summary>
    /// Extra seconds that remainSeconds adds on top of Duration; it is public, so it can be raised
    /// from outside to lengthen a running buff.
    /// </summary>
    public float overlapTimes;

    Buff(int buffId, ConfigBuffData data)
    {
        m_buffId = buffId;
        m_data = data;
    }

    public static Buff Create(int buffId)
    {
        ConfigBuffData data = ConfigBuffDataMgr.Get(buffId);
        // Null when the id has no config row, so callers must check before using the result.
        return data == null ? null : new Buff(buffId, data);
    }

    public int buffId { get { return m_buffId; } }
    /// <summary>
    /// Integer division and modulo unpack the id: 602 gives type 6 (Magnet) and level 2.
    /// </summary>
    public Types type { get { return (Types)(m_buffId / 100); } }
    public int level { get { return m_buffId % 100; } }
    public ConfigBuffData data { get { return m_data; } }
    public OverlapFlags overlapFlags { get { return (OverlapFlags)m_data.overlap; } }
    public float Duration { get { return m_data.duration; } }
    // duration <= 0: 一直存在直到被移除
    public float remainSeconds { get { return Mathf.Max(Duration + overlapTimes - m_elapsed, 0f); } }
    /// <summary>
    /// Only timed buffs (Duration &gt; 0) can end. With Duration 5, overlapTimes 3 and elapsed 8.2,
    /// remainSeconds clamps to 0, so isEnd is true.
    /// </summary>
    public bool isEnd { get { return Duration > 0f && remainSeconds <= 0f; } }

    public void Start()
    {
        m_elapsed = 0f;
        if (m_data.soundId != 0)
        {
            AudioManager.PlayAudio(m_data.soundId);
        }

        KupaoData.BuffParms p = Singleton<KupaoData>.Instance.buffParms;
        switch (type)
        {
            // The whole-run bonus types only add their value here; Apply's switch does not list
            // them, so Destroy does not subtract them.
            case Types.ExtraScore: p.extraScoreAdd += m_data.value; break;
            case Types.ExtraCoins: p.extraCoinsAdd += m_data.value; break;
            case Types.SettlementScore: p.settlementScoreAdd += m_data.value; break;
            case Types.SettlementCoin: p.settlementCoinAdd += m_data.value; break;
            case Types.HeroHp: p.heroHpAdd += m_data.value; break;
            case Types.HeroAtk: p.heroAtkAdd += m_data.value; break;
            case Types.HeroDef: p.heroDefAdd += m_data.value; break;
            case Types.ChangeBodyTime: p.changeBodyTimeAdd += m_data.value; break;
            // All other types go through Apply. Types Apply does not list, such as God, Propeller,
            // AOE, Magnet and ScenePropConverter, get no on/off change there.
            default: Apply(true); break;
        }
    }

    // 持续类效果的开启与撤销
    void Apply(bool on)
    {
        if (Player.Instance == null) return;
        switch (type)
        {
            // Switching off resets these to fixed defaults (scale 1, opacity 1, speed ratio 1)
            // rather than to whatever value was there before.
            case Types.Zoom: Player.Instance.SetScale(on ? m_data.value : 1f); break;
            case Types.Stealth: Player.Instance.SetTransparent(on ? 0.5f : 1f); break;
            // Shield and Rage are counters, so each switch-on must be matched by exactly one
            // switch-off to keep the totals balanced.
            case Types.Shield: Player.Instance.AddShield(on ? 1 : -1); break;
            case Types.Speedup: Player.Instance.speedRatio2 = on ? m_data.value : 1f; break;
            case Types.Rage: Singleton<KupaoData>.Instance.buffParms.rage += on ? m_data.value : -m_data.value; break;
        }
    }

    public void OnUpdate()
    {
        // The clock advances even when the player or the layer is missing, so the buff still
        // expires.
        m_elapsed += Time.deltaTime;
        if (Player.Instance == null || LayerDefine.Instance == null) return;

        float z = Player.Instance.cachedTr.position.z;
        switch (type)
        {
            case Types.Magnet:
                LayerDefine.Instance.LoopItems(item =>
                {
                    // Marks items that match the magnet flags and lie within MagnetRange ahead;
                    // the isAttracted check skips items already marked.
                    if (!item.isAttracted && item.IsAttract(m_data.flags) && IsAhead(item, z, Item.MagnetRange))
                    {
                        item.isAttracted = true;
                    }
                    return false;
                });
                break;
            case Types.AOE:
                LayerDefine.Instance.LoopItems(item =>
                {
                    if (IsAhead(item, z, m_data.value))
                    {
                        // Damage uses the player's atk. Flags 3 both turns hit items into coins
                        // and breaks obstacles.
                        item.AOEDamage(Player.Instance.playerInfo.atk, (m_data.flags & 1) != 0, (m_data.flags & 2) != 0);
                    }
                    return false;
                });
                break;
            case Types.ScenePropConverter:
                LayerDefine.Instance.LoopItems(item =>
                {
                    if (item.data != null && item.data.conv_id != 0 && IsAhead(item, z, Item.GoldCoinConvertRange))
                    {
                        item.SetGoldCoinConvert();
                    }
                    return false;
                });
                break;
        }
    }

    static bool IsAhead(Item item, float z, float range)
    {
        if (!item.gameObject.activeInHierarchy) return false;
        // Only items from the player's z up to range units ahead count: with z 10 and range 15, an
        // item at z 25 counts and one at 9.9 does not.
        float d = item.cachedTr.position.z - z;
        return d >= 0f && d <= range;
    }

    public void Destroy()
    {
        Apply(false);
        // 自然结束时接续的buff
        if (isEnd && m_data.end_buffs != null && Player.Instance != null)
        {
            // Only natural expiry queues follow-ups. Untimed buffs (Duration <= 0) never do,
            // because isEnd is false for them.
            for (int i = 0; i < m_data.end_buffs.Length; ++i)
            {
                if (m_data.end_buffs[i] != 0)
                {
                    Player.Instance.AddLateBuff(m_data.end_buffs[i]);
                }
            }
        }
    }
}
