/*
 * Runs a dungeon task on top of the endless mode. Prepare loads the dungeon config chosen on the
 * map, which then supplies the title map, start scene and objectives. Every frame the first
 * objective is checked, and once it is met the run ends, the HUD closes, a clear effect plays and
 * a second later the result window opens over the kept environment. Bless buffs are off, and the
 * base UseInitItems applies no start items because the type is Task.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using CodeTitans.JSon;

public class KupaoModeTask : KupaoModeInfinite
{
    /// <summary>
    /// Dungeon config loaded in Prepare; most members read it, so they rely on Prepare having run.
    /// </summary>
    ConfigDungeonData m_cdd;
    int m_numStars = 0;
    bool m_isEnd;
    GameObject m_portalObject;
    public override IKupaoMode.Types type { get { return IKupaoMode.Types.Task; } }
    protected override string appearTitles { get { return m_cdd.appear_titles; } }
    public override SceneController.Types startScene { get { return m_cdd.GetStartScene(); } }
    protected override int blessBuffId { get { return 0; } set { } }
    /// <summary>
    /// Uses the skybox of the scene piece at the origin, and falls back to the base skybox when no
    /// piece is found there.
    /// </summary>
    protected override string skyboxName
    {
        get
        {
            var sc = Singleton<SceneHelper>.Instance.scene as SceneController;
            var pc = sc.FindByPos(Vector3.zero);
            if (pc == null) return base.skyboxName;
            return pc.data.skybox;
        }
    }
    /// <summary>
    /// Once set, this stops game-time counting in the base loop and any further objective checks.
    /// </summary>
    public override bool isEnd { get { return m_isEnd; } }
    public ConfigDungeonData dungeonData { get { return m_cdd; } }
    public int numStars { get { return m_numStars; } }
    public override void Prepare()
    {
        base.Prepare();
        m_cdd = ConfigDungeonDataMgr.Get(MapWindow.curDungeonId);
    }
    public override void Free()
    {
        base.Free();
    }

    public override void Start()
    {
        base.Start();
    }

    public override void OnEndAppearTitles()
    {
        base.OnEndAppearTitles();
        // The start speed is fixed at 30 after the base has set up the run.
        Player.Instance.speed = 30;
    }

    protected override void OnAppear()
    {
        base.OnAppear();
    }

    protected override void OnDisapper()
    {
        base.OnDisapper();
    }

    /// <summary>
    /// Objective 0 is checked every frame until it is met; m_isEnd keeps OnTaskFinished from
    /// running twice.
    /// </summary>
    protected override void OnGameLoop()
    {
        base.OnGameLoop();
        if (Player.Instance == null) return;
        if (!m_isEnd && CheckObjectiveStatus(0))
        {
            OnTaskFinished();
        }
    }

    protected override void OnDead()
    {
        base.OnDead();
    }

    /// <summary>
    /// Ends the run: 2 of God buff covers the player during the one-second wait in Job, and the
    /// clear effect is given a delayTime of 3.
    /// </summary>
    void OnTaskFinished()
    {
        m_isEnd = true;
        Player.Instance.AddBuff(Buff.Types.God, 2);
        Framework.Instance.StartCoroutine(Job());
        SingletonWindow<HUDWindow>.Instance.Close();
        Singleton<AssetMgr>.Instance.LoadEffect("ui_tongguanchenggong_effect001", effect =>
        {
            var go = Utils.Instantiate(effect, SingletonMonoBehaviour<GameMgr>.Instance.GUIRoot, false);
            Utils.SafeGetComponent<AutoDestroy>(go).delayTime = 3;
        }, false);
    }

    /// <summary>
    /// WaitForSeconds counts scaled time. After it, the scene is hidden with the environment kept,
    /// the time scale is set to 1 and the result window opens.
    /// </summary>
    IEnumerator Job()
    {
        yield return new WaitForSeconds(1);
        KupaoModeInfinite.DisableSceneObjects(true);
        Time.timeScale = 1;
        Logger.Debug("JOB");
        SingletonWindow<LevelResultWindow>.Instance.Open();
    }

    /// <summary>
    /// Maps the star's condition to the current count kept in KupaoData, and unknown types give 0.
    /// Score example: a king skill score of 20 plus extraScoreAdd 0.1 makes 30, so 1000 points
    /// count as 1000 * 130 / 100 = 1300.
    /// </summary>
    public int GetObjectiveNum(int numStar)
    {
        var cc = m_cdd.GetConditionByStar(numStar);
        switch (cc.type)
        {
            case ObjectiveTypes.Fly_distance:
                return (int)Singleton<KupaoData>.Instance.GetTotalDistance();
            case ObjectiveTypes.Score:
                ConfigKingSkillData kingSkillData = ConfigKingSkillDataMgr.Get(2, GameData.kingData.king_skill2_lv);
                float skillScoreAdd = 0;	// 技能可以提升金币数量
                if (null != kingSkillData)
                {
                    skillScoreAdd = kingSkillData.score;
                }
                skillScoreAdd += Singleton<KupaoData>.Instance.buffParms.extraScoreAdd * 100;
                return (int)(Singleton<KupaoData>.Instance.GetTotalScore() * (100 + skillScoreAdd) / 100);
            case ObjectiveTypes.Pickup_item:
            case ObjectiveTypes.Kill_x_monster:
                var item = Singleton<KupaoData>.Instance.FindItem(cc.arg1);
                if (item != null)
                    return item.num;
                return 0;
            case ObjectiveTypes.Kill_monster:
                return Singleton<KupaoData>.Instance.numKillMonsters;
            case ObjectiveTypes.Hp_higher_pass:
                var player = Singleton<KupaoData>.Instance.FindPlayer(GameData.kingData.king_id);
                if (player != null)
                    return (int)player.hp;
                return 0;
            // Gives 1 if any colour change happened and 0 otherwise, so only 0 passes.
            case ObjectiveTypes.Not_change_body_pass:
                return (Singleton<KupaoData>.Instance.numBlueChangeBody != 0 ||
                    Singleton<KupaoData>.Instance.numRedChangeBody != 0 || Singleton<KupaoData>.Instance.numGreenChangeBody != 0) ? 1 : 0;
            case ObjectiveTypes.Not_change_x_body_pass:
                switch (cc.arg1)
                {
                    case 1:
                        return Singleton<KupaoData>.Instance.numBlueChangeBody;
                    case 2:
                        return Singleton<KupaoData>.Instance.numRedChangeBody;
                    case 3:
                        return Singleton<KupaoData>.Instance.numGreenChangeBody;
                }
                return 0;
            case ObjectiveTypes.Be_attck_time:
                return Singleton<KupaoData>.Instance.numHurts;
            case ObjectiveTypes.Complete_in_time:
                return (int)Singleton<KupaoData>.Instance.gameSeconds;
            case ObjectiveTypes.Beat_boss_time:
                return Singleton<KupaoData>.Instance.taskKillBossCnt;
        }
        return 0;
    }

    /// <summary>
    /// Change-body conditions pass at 0, hurt count and time pass when strictly below
    /// completeValue, and every other type passes at or above it. Example: Be_attck_time with
    /// completeValue 3 passes with 2 hurts and fails with 3, and 59.9 game seconds count as 59.
    /// </summary>
    public bool CheckObjectiveStatus(int numStar)
    {
        var cc = m_cdd.GetConditionByStar(numStar);
        var num = GetObjectiveNum(numStar);
        if (cc.type == ObjectiveTypes.Not_change_body_pass ||
            cc.type == ObjectiveTypes.Not_change_x_body_pass)
        {
            return num == 0;
        }
        if (cc.type == ObjectiveTypes.Be_attck_time ||
            cc.type == ObjectiveTypes.Complete_in_time)
        {
            return num < cc.completeValue;
        }
        return num >= cc.completeValue;
    }

    /// <summary>
    /// Same rules as CheckObjectiveStatus for star 0, but against half of completeValue, and a
    /// Beat_boss_time condition never passes here.
    /// </summary>
    public bool CheckFirstQuestStatus()
    {
        var cc = m_cdd.GetConditionByStar(0);
        var num = GetObjectiveNum(0);

        if (cc.type == ObjectiveTypes.Not_change_body_pass || cc.type == ObjectiveTypes.Not_change_x_body_pass)
        {
            return num == 0;
        }
        // - 少于条件值
        if (cc.type == ObjectiveTypes.Be_attck_time || cc.type == ObjectiveTypes.Complete_in_time)
        {
            return num < (cc.completeValue / 2);
        }
        if (cc.type == ObjectiveTypes.Beat_boss_time)
        {
            return false;
        }
        return num >= (cc.completeValue / 2);
    }
}
