/*
 * Runs one configured skill. The skill's data is looked up by id from ConfigSkillDataMgr. Cast
 * starts the duration and cooldown timers and may load an effect. OnUpdate must be called every
 * frame: it counts both timers down and watches a manual skill's effect animation. While a manual
 * skill's effect plays, the player gets a God buff, the HUD is hidden and time is slowed; the
 * skill's buffs are applied only when that animation finishes. Destroy tears down an effect that
 * is still running.
 */
using UnityEngine;

public class Skill
{
    private const float SlowMotionValMin = 0.5f;
    private const float SlowMotionValMax = 1f;

    private int m_skillId;
    private ConfigSkillData m_data;
    private float m_remainSeconds;
    private float m_cdSeconds;
    private Animator m_effectAnimator;

    public Skill(int skillId)
    {
        m_skillId = skillId;
        m_data = ConfigSkillDataMgr.Get (skillId);
    }

    public int skillId
    {
        get { return m_skillId; }
    }

    public int type
    {
        get
        {
            // The id packs type and level together, so 1203 gives type 12 here and level 3 below.
            return m_skillId / 100;
        }
    }

    public int level
    {
        get
        {
            return m_skillId % 100;
        }
    }

    public bool isManual
    {
        get { return m_data.type == 1; }
    }

    public bool isCasting
    {
        get { return m_remainSeconds > 0; }
    }

    public bool isCD
    {
        get { return m_cdSeconds > 0; }
    }

    public float cdSeconds
    {
        get { return m_cdSeconds; }
        set { m_cdSeconds = value; }
    }

    public bool isEnd
    {
        get { return m_remainSeconds <= 0; }
    }

    public float remainSeconds
    {
        get { return m_remainSeconds; }
    }

    public ConfigSkillData data
    {
        get { return m_data; }
    }

    public void OnUpdate ()
    {
        if (m_remainSeconds > 0)
        {
            m_remainSeconds -= Time.deltaTime;
            // Clamping to zero keeps isCasting and isEnd consistent even when deltaTime overshoots
            // the remaining time.
            m_remainSeconds = Mathf.Max(m_remainSeconds, 0);
            if (m_remainSeconds <= 0)
            {
                OnEnd ();
            }
        }

        if (m_cdSeconds > 0)
        {
            m_cdSeconds -= Time.deltaTime;
            m_cdSeconds = Mathf.Max(m_cdSeconds, 0);
            if (m_cdSeconds <= 0)
            {
                OnCDEnd ();
            }
        }

        if (m_effectAnimator != null)
        {
            var info = m_effectAnimator.GetCurrentAnimatorStateInfo (0);
            // A normalizedTime of 1 or more on layer 0 means the current state has played through
            // once.
            if (info.normalizedTime >= 1)
            {
                ObjectPool.Recycle(m_effectAnimator.gameObject);
                m_effectAnimator = null;
                ApplyBuffs ();

                SingletonWindow<HUDWindow>.Instance.Active(true);
            }
            // Time scale follows the animation's progress, clamped to the range 0.5 to 1. On the
            // frame the animation ends, the captured normalizedTime is at least 1, so time is
            // restored to full speed.
            Time.timeScale = Mathf.Max(Mathf.Min(info.normalizedTime, 1f), 0.5f);
        }
    }

    private void OnEnd ()
    {
    }

    private void OnCDEnd()
    {
    }

    private void ApplyBuffs ()
    {
        if (m_data.snd != 0)
        {
            AudioManager.PlayAudio(m_data.snd);
        }
        // A buff_flags of 0 applies every listed buff, and 1 applies a single buff at an index
        // drawn from Utils.Rnd. Any other value applies none.
        if (m_data.buff_flags == 0)
        {
            for (int i = 0; i < m_data.buffs.Length; ++i)
            {
                Player.Instance.AddBuff(m_data.buffs[i]);
            }
        }
        else if (m_data.buff_flags == 1 && m_data.buffs.Length > 0)
        {
            Player.Instance.AddBuff(m_data.buffs[Utils.Rnd(0, m_data.buffs.Length)]);
        }
    }

    public void Cast ()
    {
        m_remainSeconds = m_data.duration;
        // The 0.1 second floor means a zero configured duration or cooldown still leaves the skill
        // casting and in cooldown right after Cast.
        m_remainSeconds = Mathf.Max(m_remainSeconds, 0.1f);
        m_cdSeconds = m_data.cooldown;
        m_cdSeconds = Mathf.Max(m_cdSeconds, 0.1f);

        if (string.IsNullOrEmpty (m_data.effect) == false)
        {
            // An effect left over from an earlier manual cast is destroyed outright, not returned
            // to the pool.
            if (m_effectAnimator != null)
            {
                GameObject.Destroy (m_effectAnimator.gameObject);
                m_effectAnimator = null;
            }
            // When the skill has an effect, its buffs are applied inside this load callback, not
            // at the end of Cast.
            Singleton<AssetMgr>.Instance.LoadEffect(m_data.effect, (prefab) =>
                {
                    var go = ObjectPool.Spawn (prefab, LayerDefine.Instance.Effects, true);
                    if(isManual)
                    {
                        m_effectAnimator = go.GetComponent<Animator> ();
                        Player.Instance.AddBuff(Buff.Types.God, 1);

                        SingletonWindow<HUDWindow>.Instance.Active(false);
                        Time.timeScale = 0.5f;
                    }
                    else
                    {
                        // A non-manual effect is handed to AutoRecycle with a delay of 3, and its
                        // buffs apply at once.
                        go.SafeGetComponent<AutoRecycle> ().RecycleDelay (3);
                        ApplyBuffs ();
                    }
                }, false);
        }
        else
        {
            ApplyBuffs ();
        }
    }

    public void Destroy ()
    {
        // OnEnd runs here only if the skill was still casting, so it is not called twice after
        // OnUpdate has already ended it.
        if (isEnd == false)
        {
            OnEnd ();
        }
        if (m_effectAnimator != null)
        {
            GameObject.Destroy (m_effectAnimator.gameObject);
            m_effectAnimator = null;
        }
    }
}
