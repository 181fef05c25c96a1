/*
 * Tracks the state of one running game as a singleton: one PlayerInfo per character played,
 * tallies of items, transformations and beaten-back monsters, action counters, and parameters
 * drawn from counsellor and buff configuration. Setup reads the counsellor records and constant
 * config into CounsellorParams, the monster growth step and the vigor loss speed, and Reset clears
 * all of it back. PlayerInfo scales hpMax, atk and def by CounsellorParams and BuffParms, so those
 * should be filled before characters are added. PlayerInfo.AddDistance forwards to
 * KupaoData.AddDistance, which drives every distance-based timer. Setup must run before
 * AddDistance, since AddDistance reads m_monsterAttriInc with no null check.
 */
using UnityEngine;
using System.Collections.Generic;

public class KupaoData : Singleton<KupaoData>
{
    /// <summary>
    /// Initial value of ItemParms.rainbowRnd, and the value ItemParms.Reset restores.
    /// </summary>
    public const int RAINBOW_RND_MIN = 20;

    [System.Serializable]
    private class MonsterAttriInc
    {
        public float distance;
        public float atk_ratio;
        public float def_ratio;
        public float hp_ratio;

        public MonsterAttriInc() { }

        public void Reset()
        {
            distance = 0f;
            atk_ratio = 0f;
            def_ratio = 0f;
            hp_ratio = 0f;
        }
    }

    [System.Serializable]
    private class VigorLossSpeed
    {
        public float min;
        public float max;
        public float distance;
        public float inc;

        public VigorLossSpeed() { }

        public void Reset()
        {
            min = 0f;
            max = 0f;
            distance = 0f;
            inc = 0f;
        }
    }

    /// <summary>
    /// Per-character run record, created through KupaoData.AddPlayer and kept for the whole run, so
    /// a character that is played again resumes its hp, energies, score and distance.
    /// </summary>
    public class PlayerInfo
    {
        public const int SKILL_WHITE_ENERGY_PAY = 100;

        public ConfigPlayerData data;
        public ConfigPlayerLvData lvData;

        public int id;
        public int level;

        public float hp;
        public float hpEx;
        public float hpMax;
        public float kingHp;

        public float greenEnergy;
        public float blueEnergy;
        public float redEnergy;
        public float whiteEnergy;

        public float score;
        public float coins;
        public int treasure;
        public float distance;

        /// <summary>
        /// Fraction added on top of every green, blue and red energy gain; it stays 0 unless king
        /// skill 3 is learned.
        /// </summary>
        private float _energyAdd;

        /// <summary>
        /// hp, hpEx and the energies are not set here and start at 0; only hpMax and the energy
        /// bonus are worked out from config.
        /// </summary>
        public PlayerInfo(int _id, int _level)
        {
            data = ConfigPlayerDataMgr.Get(_id);
            lvData = ConfigPlayerLvDataMgr.GetData(_id, _level);

            id = _id;
            level = _level;

            // The king keeps plain level hp; every other character gets the bonuses below.
            // Example: hp 100, skill 4 changetime 20, changeBodyTimeAdd 10 gives 130; a camp
            // addition of 0.5 gives 195; heroHpAdd 0.25 gives (int)243.75 = 243.
            hpMax = lvData.hp;

            if (id != GameData.kingData.king_id)
            {
                if (GameData.kingData.king_skill4_lv > 0)
                {
                    hpMax += ConfigKingSkillDataMgr.Get(4, GameData.kingData.king_skill4_lv).changetime;
                }
                hpMax += Singleton<KupaoData>.Instance.buffParms.changeBodyTimeAdd;

                // Camps 1, 2 and 3 each read their own counsellor addition; any other camp gets no
                // camp bonus but still gets heroHpAdd.
                if (data.camp == 1)
                {
                    hpMax = (int)(hpMax * (1 + Singleton<KupaoData>.Instance.counsellorParams.woodAttributeAddition));
                    Logger.Debug("军师技木系英雄生命值加成：{0}", Singleton<KupaoData>.Instance.counsellorParams.woodAttributeAddition);
                }
                else if (data.camp == 2)
                {
                    hpMax = (int)(hpMax * (1 + Singleton<KupaoData>.Instance.counsellorParams.waterAttributeAddition));
                    Logger.Debug("军师技水系英雄生命值加成：{0}", Singleton<KupaoData>.Instance.counsellorParams.waterAttributeAddition);
                }
                else if (data.camp == 3)
                {
                    hpMax = (int)(hpMax * (1 + Singleton<KupaoData>.Instance.counsellorParams.fireAttributeAddition));
                    Logger.Debug("军师技火系英雄生命值加成：{0}", Singleton<KupaoData>.Instance.counsellorParams.fireAttributeAddition);
                }
                hpMax = (int)(hpMax * (1 + Singleton<KupaoData>.Instance.buffParms.heroHpAdd));
                Logger.Debug("开场道具和神秘buff生命值加成：{0}", Singleton<KupaoData>.Instance.buffParms.heroHpAdd);
            }

            // Set outside the king check, so the king also gets the energy bonus. Example:
            // jianghun 20 gives 0.2, so AddGreenEnergy(10) adds 12.
            if (GameData.kingData.king_skill3_lv > 0)
            {
                _energyAdd = ConfigKingSkillDataMgr.Get(3, GameData.kingData.king_skill3_lv).jianghun * 0.01f;
            }
        }

        /// <summary>
        /// Worked out again on every read, and logged each time, so later changes to
        /// CounsellorParams or BuffParms show up at once. Unlike hpMax, there is no king check.
        /// Example: attack 200, addition 0.5 gives 300, heroAtkAdd 0.25 gives 375.
        /// </summary>
        public int atk
        {
            get
            {
                int atk = lvData.attack;

                if (data.camp == 1)
                {
                    atk = (int)(atk * (1 + Singleton<KupaoData>.Instance.counsellorParams.woodAttributeAddition));
                    Logger.Debug("军师技木系英雄攻击力加成：{0}", Singleton<KupaoData>.Instance.counsellorParams.woodAttributeAddition);
                }
                else if (data.camp == 2)
                {
                    atk = (int)(atk * (1 + Singleton<KupaoData>.Instance.counsellorParams.waterAttributeAddition));
                    Logger.Debug("军师技水系英雄攻击力加成：{0}", Singleton<KupaoData>.Instance.counsellorParams.waterAttributeAddition);
                }
                else if (data.camp == 3)
                {
                    atk = (int)(atk * (1 + Singleton<KupaoData>.Instance.counsellorParams.fireAttributeAddition));
                    Logger.Debug("军师技火系英雄攻击力加成：{0}", Singleton<KupaoData>.Instance.counsellorParams.fireAttributeAddition);
                }
                atk = (int)(atk * (1 + Singleton<KupaoData>.Instance.buffParms.heroAtkAdd));
                Logger.Debug("开场道具和神秘buff攻击力加成：{0}", Singleton<KupaoData>.Instance.buffParms.heroAtkAdd);

                return atk;
            }
        }

        /// <summary>
        /// Same steps as atk, applied to the level defense and heroDefAdd.
        /// </summary>
        public int def
        {
            get
            {
                int def = lvData.defense;

                if (data.camp == 1)
                {
                    def = (int)(def * (1 + Singleton<KupaoData>.Instance.counsellorParams.woodAttributeAddition));
                    Logger.Debug("军师技木系英雄防御力加成：{0}", Singleton<KupaoData>.Instance.counsellorParams.woodAttributeAddition);
                }
                else if (data.camp == 2)
                {
                    def = (int)(def * (1 + Singleton<KupaoData>.Instance.counsellorParams.waterAttributeAddition));
                    Logger.Debug("军师技水系英雄防御力加成：{0}", Singleton<KupaoData>.Instance.counsellorParams.waterAttributeAddition);
                }
                else if (data.camp == 3)
                {
                    def = (int)(def * (1 + Singleton<KupaoData>.Instance.counsellorParams.fireAttributeAddition));
                    Logger.Debug("军师技火系英雄防御力加成：{0}", Singleton<KupaoData>.Instance.counsellorParams.fireAttributeAddition);
                }
                def = (int)(def * (1 + Singleton<KupaoData>.Instance.buffParms.heroDefAdd));
                Logger.Debug("开场道具和神秘buff防御力加成：{0}", Singleton<KupaoData>.Instance.buffParms.heroDefAdd);

                return def;
            }
        }

        /// <summary>
        /// Share of the skill cost gathered: 0 to 1 while whiteEnergy comes only through
        /// AddWhiteEnergy, which caps it at 100.
        /// </summary>
        public float skillEnergyPercent
        {
            get
            {
                return whiteEnergy / SKILL_WHITE_ENERGY_PAY;
            }
        }

        public bool skillEnergyFull
        {
            get
            {
                return whiteEnergy >= SKILL_WHITE_ENERGY_PAY;
            }
        }

        /// <summary>
        /// Clears only whiteEnergy; AddPlayer calls it when a character comes back, so hp, score
        /// and distance carry over.
        /// </summary>
        public void Reset()
        {
            whiteEnergy = 0;
        }

        /// <summary>
        /// Losses come out of hpEx first and only what hpEx cannot cover reaches hp. Example: hpEx
        /// 30, hp 50, val -50 leaves hpEx at -20, so hp falls to 30 and hpEx goes back to 0. Gains,
        /// and losses while hpEx is 0, go straight to hp. The result is kept between 0 and hpMax.
        /// </summary>
        public float AddHp(float val)
        {
            if (val < 0 && hpEx > 0f)
            {
                hpEx += val;

                if (hpEx < 0)
                {
                    hp += hpEx;
                    hpEx = 0;
                }
            }
            else
            {
                hp += val;
            }
            hp = Mathf.Max(Mathf.Min(hp, hpMax), 0);
            // At 0 hp, while the active character is not the king, the switch callback is told to
            // swap back to the king's id.
            if (hp <= 0 && !Player.Instance.isKing && Player.Instance.OnSwitchRole != null)
            {
                Player.Instance.OnSwitchRole(GameData.kingData.king_id);
            }

            return hp;
        }

        /// <summary>
        /// The bonus scales only positive and negative amounts the same way; AddBlueEnergy and
        /// AddRedEnergy do the same.
        /// </summary>
        public float AddGreenEnergy(float val)
        {
            greenEnergy += val * (1f + _energyAdd);

            return greenEnergy;
        }

        public float AddBlueEnergy(float val)
        {
            blueEnergy += val * (1f + _energyAdd);

            return blueEnergy;
        }

        public float AddRedEnergy(float val)
        {
            redEnergy += val * (1f + _energyAdd);

            return redEnergy;
        }

        /// <summary>
        /// Has no energy bonus and is capped at the skill cost of 100.
        /// </summary>
        public float AddWhiteEnergy(float val)
        {
            whiteEnergy += val;
            if (whiteEnergy > SKILL_WHITE_ENERGY_PAY)
            {
                whiteEnergy = SKILL_WHITE_ENERGY_PAY;
            }

            return whiteEnergy;
        }

        public float AddScore(float val)
        {
            score += val;

            return score;
        }

        public float AddCoins(float val)
        {
            coins += val;

            return coins;
        }

        public int AddTreasure(int val)
        {
            treasure += val;

            return treasure;
        }

        /// <summary>
        /// The record's own distance always grows, while the shared KupaoData.AddDistance does
        /// nothing when the player is missing or dead, so the two totals can drift apart.
        /// </summary>
        public float AddDistance(float val)
        {
            distance += val;
            Singleton<KupaoData>.Instance.AddDistance(val);

            return distance;
        }
    }

    /// <summary>
    /// Filled by KupaoData.Setup; the three camp additions are fractions applied as a factor of (1
    /// + addition), and zero distances turn the matching timers in AddDistance off.
    /// </summary>
    public class CounsellorParams
    {
        public float woodAttributeAddition;
        public float waterAttributeAddition;
        public float fireAttributeAddition;
        public float buffDistance;
        public int buffId;
        public float extraScoreDistance;
        public int extraScore;
        public int extraSkillEnergy;
        public float comboKillScoreAddition;

        public void Reset()
        {
            woodAttributeAddition = 0f;
            waterAttributeAddition = 0f;
            fireAttributeAddition = 0f;
            buffDistance = 0f;
            buffId = 0;
            extraScoreDistance = 0f;
            extraScore = 0;
            extraSkillEnergy = 0;
            comboKillScoreAddition = 0f;
        }
    }

    /// <summary>
    /// scoreRatio and coinsRatio are factors that start at 1; every other field adds to a base and
    /// starts at 0.
    /// </summary>
    public class BuffParms
    {
        public float rage;
        public float scoreRatio = 1f;
        public float coinsRatio = 1f;
        public float settlementScoreAdd;
        public float settlementCoinAdd;
        public float extraScoreAdd;
        public float extraCoinsAdd;
        public float rageTimeAdd;
        public float hpAdd;
        public float extraHp;
        public float magnetTimeAdd;
        public float shieldTimeAdd;
        public float changeBodyTimeAdd;
        public float heroHpAdd;
        public float heroAtkAdd;
        public float heroDefAdd;

        public void Reset()
        {
            scoreRatio = 1f;
            coinsRatio = 1f;
            rage = 0;
            extraScoreAdd = 0;
            extraCoinsAdd = 0;
            rageTimeAdd = 0;
            hpAdd = 0;
            magnetTimeAdd = 0;
            shieldTimeAdd = 0;
            changeBodyTimeAdd = 0;
            extraHp = 0f;
            settlementScoreAdd = 0;
            settlementCoinAdd = 0;
            heroHpAdd = 0;
            heroAtkAdd = 0;
            heroDefAdd = 0;
        }
    }

    public class ItemParms
    {
        public int rainbowRnd = RAINBOW_RND_MIN;

        public void Reset()
        {
            rainbowRnd = RAINBOW_RND_MIN;
        }
    }

    private float m_gameSeconds;

    private List<ItemData> m_itemDatas = new List<ItemData>();
    private List<ItemData> m_playerChangeBodyDatas = new List<ItemData>();
    private List<ItemData> m_playerChangeBodyKillMonsterDatas = new List<ItemData>();
    private List<BeatBackMonsterData> m_beatbackMonsterDatas = new List<BeatBackMonsterData>();
    /// <summary>
    /// One entry per character id, filled by AddPlayer and searched by FindPlayer; the totals add
    /// up over all of them.
    /// </summary>
    private List<PlayerInfo> m_playerInfos = new List<PlayerInfo>();

    /// <summary>
    /// Null after Reset until Setup parses it again.
    /// </summary>
    private MonsterAttriInc m_monsterAttriInc;
    /// <summary>
    /// Non-null only after Setup in infinite mode, which is what turns on the vigor speed growth in
    /// AddDistance.
    /// </summary>
    private VigorLossSpeed m_infiniteVigorLossSpeed;
    private CounsellorParams m_counsellorParams = new CounsellorParams();
    private BuffParms m_buffParms = new BuffParms();
    private ItemParms m_itemParms = new ItemParms();
    /// <summary>
    /// Monster factors start at 1 and are multiplied by the MonsterAttriInc ratios at each growth
    /// step.
    /// </summary>
    private float m_monsterAtkRatio = 1f;
    private float m_monsterDefRatio = 1f;
    private float m_monsterHpRatio = 1f;
    /// <summary>
    /// This and the other three distance counters below add up run distance and go back to 0 when
    /// their step is reached, dropping any overshoot: with a step of 500, going from 495 to 505
    /// fires once and restarts at 0.
    /// </summary>
    private float m_monsterAttriIncDistance;
    private int m_numJumps;
    private int m_numRolls;
    private int m_numHurts;
    private int m_numKillMonsters;
    private int m_numBlueChangeBody;
    private int m_numRedChangeBody;
    private int m_numGreenChangeBody;
    private int m_numskillTimes;
    private int m_maxCombo;
    private float m_distance;
    private float m_buffDistanceElapsed;
    private float m_extraScoreDistance;
    private float m_vigorLossSpeed;
    private float m_vigorLossSpeedDistance;
    private int m_infinteEnterBossCnt;
    private int m_taskKillBossCnt;

    public GameObject switchRoleEffect;

    public float gameSeconds
    {
        get
        {
            return m_gameSeconds;
        }
    }

    public List<ItemData> itemDatas
    {
        get
        {
            return m_itemDatas;
        }
    }

    public List<ItemData> playerChangeBodyDatas
    {
        get
        {
            return m_playerChangeBodyDatas;
        }
    }

    public List<ItemData> playerChangeBodyKillMonsterDatas
    {
        get
        {
            return m_playerChangeBodyKillMonsterDatas;
        }
    }

    public List<BeatBackMonsterData> beatbackMonsterDatas
    {
        get
        {
            return m_beatbackMonsterDatas;
        }
    }

    public CounsellorParams counsellorParams
    {
        get
        {
            return m_counsellorParams;
        }
    }
    public BuffParms buffParms
    {
        get
        {
            return m_buffParms;
        }
    }

    public ItemParms itemParms
    {
        get
        {
            return m_itemParms;
        }
    }

    public float monsterAtkRatio
    {
        get
        {
            return m_monsterAtkRatio;
        }
    }

    public float monsterDefRatio
    {
        get
        {
            return m_monsterDefRatio;
        }
    }

    public float monsterHpRatio
    {
        get
        {
            return m_monsterHpRatio;
        }
    }

    public int numJumps
    {
        get
        {
            return m_numJumps;
        }
        set
        {
            m_numJumps = value;
        }
    }

    public int numRolls
    {
        get
        {
            return m_numRolls;
        }
        set
        {
            m_numRolls = value;
        }
    }

    public int numHurts
    {
        get
        {
            return m_numHurts;
        }
        set
        {
            m_numHurts = value;
        }
    }

    public int numKillMonsters
    {
        get
        {
            return m_numKillMonsters;
        }
        set
        {
            m_numKillMonsters = value;
        }
    }

    public int numBlueChangeBody
    {
        get
        {
            return m_numBlueChangeBody;
        }
        set
        {
            m_numBlueChangeBody = value;
        }
    }

    public int numRedChangeBody
    {
        get
        {
            return m_numRedChangeBody;
        }
        set
        {
            m_numRedChangeBody = value;
        }
    }

    public int numGreenChangeBody
    {
        get
        {
            return m_numGreenChangeBody;
        }
        set
        {
            m_numGreenChangeBody = value;
        }
    }

    public int numSkillTimes
    {
        get
        {
            return m_numskillTimes;
        }
        set
        {
            m_numskillTimes = value;
        }
    }

    public int maxCombo
    {
        get
        {
            return m_maxCombo;
        }
        set
        {
            m_maxCombo = value;
        }
    }

    public float vigorLossSpeed
    {
        get
        {
            return m_vigorLossSpeed;
        }
        set
        {
            m_vigorLossSpeed = value;
        }
    }

    public int infinteEnterBossCnt
    {
        get
        {
            return m_infinteEnterBossCnt;
        }
        set
        {
            m_infinteEnterBossCnt = value;
        }
    }

    public int taskKillBossCnt
    {
        get
        {
            return m_taskKillBossCnt;
        }
        set
        {
            m_taskKillBossCnt = value;
        }
    }

    /// <summary>
    /// Reads each owned counsellor's config and parses its attribute_add JSON by
    /// attribute_add_type. Counsellor params are not cleared first, and a later counsellor of the
    /// same type overwrites an earlier one.
    /// </summary>
    public void Setup()
    {
        List<CounsellorData> counsellorDatas = GameData.GetAllCounsellor();
        if (counsellorDatas != null && counsellorDatas.Count > 0)
        {
            for (int i = 0; i < counsellorDatas.Count; i++)
            {
                ConfigCounsellorData info = ConfigCounsellorDataMgr.Get(counsellorDatas[i].counsellor_id, counsellorDatas[i].level);
                // Types other than 1 to 5, and in type 1 camps other than 1 to 3, leave the params
                // unchanged.
                switch (info.attribute_add_type)
                {
                    case 1:
                        ConfigCounsellorData.CounsellorAddData1 counsellorData = JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData1>(info.attribute_add);
                        if (counsellorData.camp == 1)
                        {
                            Singleton<KupaoData>.Instance.counsellorParams.woodAttributeAddition = counsellorData.addition;
                        }
                        else if (counsellorData.camp == 2)
                        {
                            Singleton<KupaoData>.Instance.counsellorParams.waterAttributeAddition = counsellorData.addition;
                        }
                        else if (counsellorData.camp == 3)
                        {
                            Singleton<KupaoData>.Instance.counsellorParams.fireAttributeAddition = counsellorData.addition;
                        }
                        break;
                    case 2:
                        ConfigCounsellorData.CounsellorAddData2 counsellorData2 = JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData2>(info.attribute_add);
                        Singleton<KupaoData>.Instance.counsellorParams.extraScoreDistance = counsellorData2.distance;
                        Singleton<KupaoData>.Instance.counsellorParams.extraScore = counsellorData2.score;
                        break;
                    case 3:
                        ConfigCounsellorData.CounsellorAddData3 counsellorData3 = JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData3>(info.attribute_add);
                        Singleton<KupaoData>.Instance.counsellorParams.extraSkillEnergy = counsellorData3.extra_energy;
                        break;
                    case 4:
                        ConfigCounsellorData.CounsellorAddData4 counsellorData4 = JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData4>(info.attribute_add);
                        Singleton<KupaoData>.Instance.counsellorParams.buffDistance = counsellorData4.distance;
                        Singleton<KupaoData>.Instance.counsellorParams.buffId = counsellorData4.buff;
                        break;
                    case 5:
                        ConfigCounsellorData.CounsellorAddData5 counsellorData5 = JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData5>(info.attribute_add);
                        Singleton<KupaoData>.Instance.counsellorParams.comboKillScoreAddition = counsellorData5.extra_score_add;
                        break;
                }
            }
        }

        // Loaded in every mode; AddDistance needs it for the monster growth step.
        ConfigConstantData cfg = ConfigConstantDataMgr.Get("monster_attribute_inc");
        m_monsterAttriInc = JsonUtility.FromJson<MonsterAttriInc>(cfg.value);

        // Infinite mode starts at the config minimum and grows with distance; task mode keeps the
        // dungeon's fixed speed, since m_infiniteVigorLossSpeed stays null.
        if (Module<KupaoModeMgr>.Instance.infiniteMode)
        {
            cfg = ConfigConstantDataMgr.Get("vigor_loss_speed");
            m_infiniteVigorLossSpeed = JsonUtility.FromJson<VigorLossSpeed>(cfg.value);

            m_vigorLossSpeed = m_infiniteVigorLossSpeed.min;
        }
        else
        {
            m_vigorLossSpeed = Module<KupaoModeMgr>.Instance.To<KupaoModeTask>().dungeonData.vigor_loss_speed;
        }
        
        Logger.Debug("体力流失速度: speed={0}", m_vigorLossSpeed);
    }

    /// <summary>
    /// Returns every run value to its default, including the config loaded by Setup, so Setup has
    /// to be called again before the next run.
    /// </summary>
    public void Reset()
    {
        m_gameSeconds = 0;

        m_itemDatas.Clear();
        m_playerChangeBodyDatas.Clear();
        m_playerChangeBodyKillMonsterDatas.Clear();
        m_playerInfos.Clear();
        m_beatbackMonsterDatas.Clear();

        m_counsellorParams.Reset();
        m_buffParms.Reset();
        m_itemParms.Reset();

        m_monsterAttriInc = null;
        m_infiniteVigorLossSpeed = null;
        m_monsterAtkRatio = 1f;
        m_monsterDefRatio = 1f;
        m_monsterHpRatio = 1f;
        m_monsterAttriIncDistance = 0;

        m_numJumps = 0;
        m_numRolls = 0;
        m_numHurts = 0;
        m_numKillMonsters = 0;
        m_numBlueChangeBody = 0;
        m_numRedChangeBody = 0;
        m_numGreenChangeBody = 0;
        m_numskillTimes = 0;
        m_maxCombo = 0;
        m_distance = 0;
        m_buffDistanceElapsed = 0;
        m_extraScoreDistance = 0;
        m_vigorLossSpeed = 0f;
        m_vigorLossSpeedDistance = 0;
        m_infinteEnterBossCnt = 0;
        m_taskKillBossCnt = 0;
    }

    /// <summary>
    /// Called from PlayerInfo.AddDistance. Each distance step is checked once per call, so one
    /// large val fires a step at most once.
    /// </summary>
    public void AddDistance(float val)
    {
        // With no player, or a dead one, no timer moves and no reward is given.
        if (Player.Instance == null || Player.Instance.isDead)
        {
            return;
        }

        m_distance += val;
        m_monsterAttriIncDistance += val;
        if (m_monsterAttriIncDistance >= m_monsterAttriInc.distance)
        {
            // Example: atk_ratio 1.1 over two steps gives a factor of 1.21.
            m_monsterAtkRatio *= m_monsterAttriInc.atk_ratio;
            m_monsterDefRatio *= m_monsterAttriInc.def_ratio;
            m_monsterHpRatio *= m_monsterAttriInc.hp_ratio;

            // The level tip appears only when the current mode reports the Infinite type.
            if (Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().type == IKupaoMode.Types.Infinite)
            {
                SingletonWindow<HUDWindow>.Instance.ShowLevelTip(ConfigMultilingualDataMgr.Get(97).value, string.Empty);
            }

            Logger.Debug("m_monsterAtkRatio: {0}, m_monsterDefRatio: {1}, m_monsterHpRatio: {2}",
                m_monsterAtkRatio, m_monsterDefRatio, m_monsterHpRatio);

            m_monsterAttriIncDistance = 0;
        }
        if (Singleton<KupaoData>.Instance.counsellorParams.buffDistance > 0)
        {
            m_buffDistanceElapsed += val;
            if (m_buffDistanceElapsed >= Singleton<KupaoData>.Instance.counsellorParams.buffDistance)
            {
                // A buffId of 0 gives no buff, but the HUD text still shows when the distance is
                // reached.
                if (Singleton<KupaoData>.Instance.counsellorParams.buffId != 0)
                    Player.Instance.AddBuff(Singleton<KupaoData>.Instance.counsellorParams.buffId);
                Utils.CreateHUDText("HUDCounsellorText",
                    SingletonWindow<HUDWindow>.Instance.junShiPosition,
                    ConfigMultilingualDataMgr.Get(2016).value,
                    Color.white);
                m_buffDistanceElapsed = 0;
            }
        }
        if (Singleton<KupaoData>.Instance.counsellorParams.extraScoreDistance > 0)
        {
            m_extraScoreDistance += val;
            if (m_extraScoreDistance >= Singleton<KupaoData>.Instance.counsellorParams.extraScoreDistance)
            {
                if (Singleton<KupaoData>.Instance.counsellorParams.extraScore != 0)
                    Player.Instance.playerInfo.AddScore(Singleton<KupaoData>.Instance.counsellorParams.extraScore);
                Utils.CreateHUDText("HUDCounsellorText",
                    SingletonWindow<HUDWindow>.Instance.junShiPosition,
                    ConfigMultilingualDataMgr.Get(2017).value,
                    Color.white);
                m_extraScoreDistance = 0;
            }
        }

        // Example: min 1, inc 0.5, max 2 goes 1, 1.5, 2, then stays at 2 for later steps.
        if (m_infiniteVigorLossSpeed != null)
        {
            m_vigorLossSpeedDistance += val;
            if (m_vigorLossSpeedDistance >= m_infiniteVigorLossSpeed.distance)
            {
                m_vigorLossSpeed += m_infiniteVigorLossSpeed.inc;
                m_vigorLossSpeed = Mathf.Min(m_vigorLossSpeed, m_infiniteVigorLossSpeed.max);

                Logger.Debug("体力流失速度增长: speed={0}, inc={1}", m_vigorLossSpeed, m_infiniteVigorLossSpeed.inc);

                m_vigorLossSpeedDistance = 0;
            }
        }
    }

    public void AddGameSeconds(float time)
    {
        m_gameSeconds += time;
    }

    /// <summary>
    /// A missing id gets a new entry at 0 before num is added, so the list holds at most one entry
    /// per id.
    /// </summary>
    public void AddItems(int itemId, int num)
    {
        ItemData it = FindItem(itemId);
        if (it == null)
        {
            it = new ItemData(itemId, 0);
            m_itemDatas.Add(it);
        }
        it.num += num;
    }

    /// <summary>
    /// False when the id has no entry, even for num 0 or less.
    /// </summary>
    public bool HasItems(int itemId, int num)
    {
        ItemData it = FindItem(itemId);
        if (it == null)
        {
            return false;
        }
        return it.num >= num;
    }

    public ItemData FindItem(int itemId)
    {
        for (int i = 0; i < m_itemDatas.Count; i++)
        {
            if (m_itemDatas[i].id == itemId)
            {
                return m_itemDatas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Lowers the first match and drops the entry once it reaches 0 or less; an unknown id changes
    /// nothing.
    /// </summary>
    public void RemoveItems(int itemId, int num)
    {
        for (int i = 0; i < m_itemDatas.Count; i++)
        {
            if (m_itemDatas[i].id == itemId)
            {
                m_itemDatas[i].num -= num;
                if (m_itemDatas[i].num <= 0)
                {
                    m_itemDatas.RemoveAt(i);
                }
                break;
            }
        }
    }

    public BeatBackMonsterData FindBeatBackMonsterItem(int itemId)
    {
        for (int i = 0; i < m_beatbackMonsterDatas.Count; i++)
        {
            if (m_beatbackMonsterDatas[i].id == itemId)
            {
                return m_beatbackMonsterDatas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Adds to both the count and the score for the monster id, making an entry at 0 the first
    /// time.
    /// </summary>
    public void AddBeatBackMonsters(int _id, int num, int score)
    {
        BeatBackMonsterData it = FindBeatBackMonsterItem(_id);
        if (it == null)
        {
            it = new BeatBackMonsterData(_id, 0, 0);
            m_beatbackMonsterDatas.Add(it);
        }
        it.num += num;
        it.score += score;
    }

    /// <summary>
    /// Same find-or-create and add pattern as AddItems, over the transformation tally.
    /// </summary>
    public void AddPlayerChangeBody(int playerId, int num)
    {
        ItemData it = FindPlayerChangeBody(playerId);
        if (it == null)
        {
            it = new ItemData(playerId, 0);
            m_playerChangeBodyDatas.Add(it);
        }
        it.num += num;
    }

    public bool HasPlayerChangeBody(int playerId, int num)
    {
        ItemData it = FindPlayerChangeBody(playerId);
        if (it == null)
        {
            return false;
        }
        return it.num >= num;
    }

    public ItemData FindPlayerChangeBody(int playerId)
    {
        for (int i = 0; i < m_playerChangeBodyDatas.Count; i++)
        {
            if (m_playerChangeBodyDatas[i].id == playerId)
            {
                return m_playerChangeBodyDatas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Drops the entry once its count reaches 0 or less, as RemoveItems does.
    /// </summary>
    public void RemovePlayerChangeBody(int playerId, int num)
    {
        for (int i = 0; i < m_playerChangeBodyDatas.Count; i++)
        {
            if (m_playerChangeBodyDatas[i].id == playerId)
            {
                m_playerChangeBodyDatas[i].num -= num;
                if (m_playerChangeBodyDatas[i].num <= 0)
                {
                    m_playerChangeBodyDatas.RemoveAt(i);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Same pattern again, counting kills per transformed character.
    /// </summary>
    public void AddPlayerChangeBodyKillMonster(int playerId, int num)
    {
        ItemData it = FindPlayerChangeBodyKillMonster(playerId);
        if (it == null)
        {
            it = new ItemData(playerId, 0);
            m_playerChangeBodyKillMonsterDatas.Add(it);
        }
        it.num += num;
    }

    public bool HasPlayerChangeBodyKillMonster(int playerId, int num)
    {
        ItemData it = FindPlayerChangeBodyKillMonster(playerId);
        if (it == null)
        {
            return false;
        }
        return it.num >= num;
    }

    public ItemData FindPlayerChangeBodyKillMonster(int playerId)
    {
        for (int i = 0; i < m_playerChangeBodyKillMonsterDatas.Count; i++)
        {
            if (m_playerChangeBodyKillMonsterDatas[i].id == playerId)
            {
                return m_playerChangeBodyKillMonsterDatas[i];
            }
        }
        return null;
    }

    public void RemovePlayerChangeBodyKillMonster(int playerId, int num)
    {
        for (int i = 0; i < m_playerChangeBodyKillMonsterDatas.Count; i++)
        {
            if (m_playerChangeBodyKillMonsterDatas[i].id == playerId)
            {
                m_playerChangeBodyKillMonsterDatas[i].num -= num;
                if (m_playerChangeBodyKillMonsterDatas[i].num <= 0)
                {
                    m_playerChangeBodyKillMonsterDatas.RemoveAt(i);
                }
                break;
            }
        }
    }

    /// <summary>
    /// Returns the existing record after clearing its white energy, so a character played again
    /// keeps the rest of its state.
    /// </summary>
    public PlayerInfo AddPlayer(int baseId)
    {
        PlayerInfo p = FindPlayer(baseId);
        if (p != null)
        {
            p.Reset();
            return p;
        }

        // The king uses the king level from kingData.
        if (baseId == GameData.kingData.king_id)
        {
            p = new PlayerInfo(baseId, GameData.kingData.king_lv);
            m_playerInfos.Add(p);
            return p;
        }

        // Owned characters use their own level; any other id falls back to the highest level in
        // config.
        PlayerData data = GameData.FindPlayer(baseId);
        if (data != null)
        {
            p = new PlayerInfo(data.id, data.level);
        }
        else
        {
            p = new PlayerInfo(baseId, ConfigPlayerLvDataMgr.GetMaxLv(baseId));
        }
        m_playerInfos.Add(p);

        return p;
    }

    public PlayerInfo FindPlayer(int baseId)
    {
        for (int i = 0; i < m_playerInfos.Count; i++)
        {
            if (m_playerInfos[i].id == baseId)
            {
                return m_playerInfos[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Distance counts as score: each record adds distance + score, and the sum is cut to int only
    /// once at the end, so 10.6 + 20.6 gives 31, not 30.
    /// </summary>
    public int GetTotalScore()
    {
        float score = 0;

        for (int i = 0; i < m_playerInfos.Count; i++)
        {
            score += m_playerInfos[i].distance + m_playerInfos[i].score;
        }

        return (int)score;
    }

    /// <summary>
    /// Cut to int once after adding up the float coins.
    /// </summary>
    public int GetTotalCoins()
    {
        float tcoins = 0;

        for (int i = 0; i < m_playerInfos.Count; i++)
        {
            tcoins += m_playerInfos[i].coins;
        }

        return (int)tcoins;
    }

    /// <summary>
    /// Sums every character's own distance, which can exceed the shared total gathered while the
    /// player was alive.
    /// </summary>
    public float GetTotalDistance()
    {
        float distance = 0;
        for (int i = 0; i < m_playerInfos.Count; i++)
        {
            distance += m_playerInfos[i].distance;
        }

        return distance;
    }

    public int GetTotalTreasure()
    {
        int treasure = 0;

        for (int i = 0; i < m_playerInfos.Count; i++)
        {
            treasure += m_playerInfos[i].treasure;
        }

        return treasure;
    }
}
