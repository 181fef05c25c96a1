/*
 * Holds the player's saved records and the small value types they use: ranking rows, items,
 * monster tallies, daily quest progress, heroes, prop levels, stages, purchases, boxes and gift
 * bags. Classes deriving from Data keep counters behind properties whose setters call Save, and
 * Save passes the whole object to DataMgr.SetData, so every single assignment writes its record.
 * GlobalData limits ad and share rewards per local calendar day. Each Can* check needs a
 * synchronized Clock, resets its counter when the stored stamp falls on another day, and compares
 * the counter with one index of a config int array; the matching Reflesh* call raises the counter
 * up to that cap.
 */
using UnityEngine;
using System.Xml.Serialization;
using CodeTitans.JSon;

/// <summary>
/// 排行榜信息
/// </summary>
public  class RankInfo {
    /// <summary>
    /// 排行榜上的玩家名字
    /// </summary>
    public string name;
    /// <summary>
    /// 玩家唯一标识
    /// </summary>
    public string device_id;
    /// <summary>
    /// 玩家的分数
    /// </summary>
    public int score;
    /// <summary>
    /// 玩家选择的player
    /// </summary>
    public int player_id_1, player_id_2, player_id_3;
    /// <summary>
    /// 玩家的排名
    /// </summary>
    public int rank;

} 

/// <summary>
/// 物品
/// </summary>
public class ItemData
{
    /// <summary>
    /// Item id, used as the key when KupaoData looks items up; num is the count held for that id.
    /// </summary>
    public int id;
    public int num;

    /// <summary>
    /// Leaves id and num at 0, so an instance can be built empty and its public fields filled
    /// afterwards.
    /// </summary>
    public ItemData()
    {

    }

    /// <summary>
    /// Copies both arguments straight into the fields with no range check, so zero or negative
    /// counts are stored as given.
    /// </summary>
    public ItemData(int _id,int _num) 
    {
        this.id = _id;
        this.num = _num;
    }
}

/// <summary>
/// 当前关卡，怪物数据
/// </summary>
public class BeatBackMonsterData
{
    /// <summary>
    /// One monster entry of the current stage; id, count and score are plain public fields with no
    /// validation.
    /// </summary>
    public int id;
    public int num;
    public int score;

    public BeatBackMonsterData()
    {

    }

    /// <summary>
    /// Arguments arrive as id, count, score; the score comes last, after the count.
    /// </summary>
    public BeatBackMonsterData(int _id, int _num,int _score)
    {
        this.id = _id;
        this.num = _num; ;
        this.score = _score;
    }
}

/// <summary>
/// 每日任务
/// </summary>
public class TaskItemData
{
    /// <summary>
    /// Quest id, looked up in ConfigDailyQuestDataMgr by GetTemporaryNum to find the trigger rule
    /// that applies.
    /// </summary>
    public int id;
    /// <summary>
    /// Progress saved so far; GetTemporaryNum adds the current run's statistics to it, or compares
    /// them with it, without ever writing it back.
    /// </summary>
    public int num;
    /// <summary>
    /// Target value kept alongside num; GetTemporaryNum does not cap its result at this value, so
    /// reported progress can exceed it.
    /// </summary>
    public int max;
    /// <summary>
    /// 玩家是否领取该任务的奖励 0 未领取 1 已领取
    /// </summary>
    public int getTask;

    public TaskItemData()
    {

    }

    /// <summary>
    /// Argument order is id, saved progress, target, then the reward-claimed flag.
    /// </summary>
    public TaskItemData(int _id, int _num,int _max,int _getTask)
    {
        this.id = _id;
        this.num = _num;
        this.max = _max;
        this.getTask = _getTask;
    }

    /// <summary>
    /// 计算任务进度
    /// </summary>
    /// <returns></returns>
    public int GetTemporaryNum() 
    {
        // When the KupaoData singleton is absent, the saved num is returned at once and the quest
        // config is never read.
        if (Singleton<KupaoData>.Instance==null)
        {
            return num;
        }
        // The quest's trigger string picks the rule below. "total_" triggers add this run's count
        // to num, while "single_" triggers keep the larger of num and this run's value, so a
        // weaker run never lowers saved progress.
        ConfigDailyQuestData data = ConfigDailyQuestDataMgr.Get(id);
        switch (data.trigger)
        {
            // Example: num 10 saved and 4 jumps in this run give 14.
            case "total_jump":
                //累计跳跃次数
                return num + Singleton<KupaoData>.Instance.numJumps;
                
            case "total_roll":
                //累计翻滚次数
                return num + Singleton<KupaoData>.Instance.numRolls;
            
            // The first trigger argument is the item key; if the run holds no such item, the saved
            // num is returned unchanged.
            case "total_pickup_item":
                ItemData item = Singleton<KupaoData>.Instance.FindItem(data.trigger_args_list[0]);
                return item == null ? num : num + item.num;
                
            // Adds the coin total reported by KupaoData for this run to the saved amount.
            case "total_coins":
                //获得金币
                return num + Singleton<KupaoData>.Instance.GetTotalCoins();

            case "total_kill_monster":
                // 消灭怪物数量
                return num + Singleton<KupaoData>.Instance.numKillMonsters;
               
            // This trigger, like the others that return num as is, gets no contribution from the
            // current run here; its progress moves only through num itself.
            case "total_use_gold":
                //消费金币
                return num; 
                
            case "total_use_diamond":
                //消费钻石
                return num;
                
            case "total_use_tili":
                //消费体力
                return num;
                
            case "single_pick_up_item":
                //单局时间捡到物品
                item = Singleton<KupaoData>.Instance.FindItem(data.trigger_args_list[0]);
                // Keeps the larger of saved progress and this run's pickup count: num 5 with 8
                // picked up gives 8, while num 9 with 8 picked up gives 9.
                return item == null ? num : ((num > item.num) ? num : item.num);
            // Score counts only when the active KupaoModeInfinite mode type is Task; otherwise
            // levelScore is 0 and the saved num wins the comparison.
            case "single_level_get_score":
                // 单局闯关获得分数
                int levelScore = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().type == IKupaoMode.Types.Task ? Singleton<KupaoData>.Instance.GetTotalScore() : 0;
                return (num > levelScore) ? num : levelScore;
                
            // Adds the green, blue and red change counts of this run before comparing: 2 + 1 + 0 =
            // 3 against a saved 2 gives 3.
            case "single_change_body":
                //单局变意志体次数
                int changeBody = Singleton<KupaoData>.Instance.numGreenChangeBody + Singleton<KupaoData>.Instance.numBlueChangeBody + Singleton<KupaoData>.Instance.numRedChangeBody;
                return (num > changeBody) ? num : changeBody;
                
            // Mirrors the level-score rule, but the run's score counts only when the mode type is
            // Infinite.
            case "single_infinite_get_score":
                //单局无尽中获得分数
                int score = (Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().type == IKupaoMode.Types.Infinite) ? Singleton<KupaoData>.Instance.GetTotalScore() : 0;
                return (num > score) ? num : score;
                
            // Counts the current run as one extra game when its mode is Infinite: num 6 becomes 7,
            // and stays 6 for any other mode.
            case "total_infinite_times":
                //无尽玩的局数
                int type = (Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().type == IKupaoMode.Types.Infinite) ? 1 : 0;
                return num + type;
                
            // Adds the run's skill-use count to the saved total.
            case "total_skill_times":
                //释放技能次数
                return num + Singleton<KupaoData>.Instance.numSkillTimes;
                
            // Looks up the change count for the body named by the first trigger argument; a
            // missing entry falls back to num.
            case "total_change_x_hero":
                //成为x意志体的总次数
                item = Singleton<KupaoData>.Instance.FindPlayerChangeBody(data.trigger_args_list[0]);
                return item == null ? num : num + item.num;
                
            // Same pattern as the change count, using the kill count that KupaoData keeps per
            // changed body.
            case "total_change_x_hero_kill_monster":
                //X意志体杀死的怪物总次数
                item = Singleton<KupaoData>.Instance.FindPlayerChangeBodyKillMonster(data.trigger_args_list[0]);
                return item == null ? num : num + item.num;
                
            case "total_open_baoxiang":
                //开宝箱次数
                return num;
                
            // The run's best combo is compared with the saved best: num 12 and maxCombo 15 give
            // 15.
            case "single_combo":
                //在单局游戏中连击的最高数
                int combo = Singleton<KupaoData>.Instance.maxCombo;
                return (num > combo) ? num : combo;
                
            // Uses the same FindItem lookup as the pickup triggers, keyed by the first trigger
            // argument, and adds its count to num.
            case "total_kill_x_monster":
                //杀死单个特定怪物的总次数
                item = Singleton<KupaoData>.Instance.FindItem(data.trigger_args_list[0]);
                return item == null ? num : num + item.num;
                
            case "total_share_game":
                // 分享游戏
                return num;
                
            // Any trigger string not listed above reports the saved progress unchanged.
            default:
                return num;
                
        }
    }
}

/// <summary>
/// 角色
/// </summary>
public class PlayerData
{
    /// <summary>
    /// 角色id
    /// </summary>
    public int id;
    /// <summary>
    /// 角色强化等级
    /// </summary>
    public int level;

    public PlayerData() { }
    /// <summary>
    /// Stores the hero id and its strengthen level in that argument order.
    /// </summary>
    public PlayerData(int _id,int _level)
    {
        this.id = _id;
        this.level = _level;
    }
}

/// <summary>
/// 道具强化
/// </summary>
public class PropStrengthenData {
    public int prop_id;
    public int prop_lv;

    public PropStrengthenData()
    {
    }

    /// <summary>
    /// The _id and _level arguments fill prop_id and prop_lv.
    /// </summary>
    public PropStrengthenData(int _id, int _level)
    {
        this.prop_id = _id;
        this.prop_lv = _level;
    }

}

/// <summary>
/// 关卡
/// </summary>
public class DungeonSubData
{
    /// <summary>
    /// 关卡id
    /// </summary>
    public int dung_id;

    /// <summary>
    /// 一星是否完成
    /// </summary>
    public int dung_st1;
    /// <summary>
    /// 二星是否完成
    /// </summary>
    public int dung_st2;
    /// <summary>
    /// 三星是否完成
    /// </summary>
    public int dung_st3;

    /// <summary>
    /// 是否领取过副本奖励
    /// </summary>
    public int get_reward;

    /// <summary>
    /// 最高分数
    /// </summary>
    public int max_score;

    /// <summary>
    /// 玩家通关该关卡的最高排名 默认为0
    /// </summary>
    public int max_rank;
    
    public DungeonSubData()
    { }

    /// <summary>
    /// Sets the id, the three star flags and the reward flag; max_score and max_rank keep their
    /// default of 0.
    /// </summary>
    public DungeonSubData(int id, int star1, int star2, int star3, int reward)
    {
        this.dung_id = id;
        this.dung_st1 = star1;
        this.dung_st2 = star2;
        this.dung_st3 = star3;
        this.get_reward = reward;
    }
    
}

/// <summary>
/// 签到
/// </summary>
public class SignData : Data
{
    /// <summary>
    /// 最近一次签到时间戳（设备）
    /// </summary>
    private int m_login_reward_timestamp = 0;
    /// <summary>
    /// 签到累计次数
    /// </summary>
    private int m_login_reward_day = 0;
    /// <summary>
    /// 连续签到中断
    /// </summary>
    private int m_login_interrupt = 0;
    /// <summary>
    /// 是否首次签到 0--是，1--否
    /// </summary>
    private int m_login_first_flag = 0;
    /// <summary>
    /// 购买玩家计数flag
    /// </summary>
    private int m_buy_player_flag = 0;

    /// <summary>
    /// Claim flags for sign-in days 1 to 8. They are reached only through SetDayRewardFlag and
    /// GetDayRewardFlag, which map a day number onto these fields.
    /// </summary>
    int sign_flag_day1;
    int sign_flag_day2;
    int sign_flag_day3;
    int sign_flag_day4;
    int sign_flag_day5;
    int sign_flag_day6;
    int sign_flag_day7;
    int sign_flag_day8;

    /// <summary>
    /// Returns this record's fixed key; each Data subclass in this file returns a different string.
    /// </summary>
    public override string Key()
    {
        return "Player_SignDayFlag";
    }

    /// <summary>
    /// Every setter here stores the value and then calls Save, which both writes the record and
    /// raises taskChangeAction, so listeners hear of each sign-in change.
    /// </summary>
    public int Login_Reward_TimeStamp
    {
        get { return m_login_reward_timestamp; }
        set { m_login_reward_timestamp = value; this.Save(); }
    }

    public int Login_Reward_Day
    {
        get { return m_login_reward_day; }
        set { m_login_reward_day = value; this.Save(); }
    }

    public int Login_Interrupt
    {
        get { return m_login_interrupt; }
        set { m_login_interrupt = value; this.Save(); }
    }

    public int Login_First_Flag
    {
        get { return m_login_first_flag; }
        set { m_login_first_flag = value; this.Save(); }
    }

    public int Buy_Player_Flag
    {
        get { return m_buy_player_flag; }
        set { m_buy_player_flag = value; this.Save(); }
    }


    /// <summary>
    /// A day outside 1 to 8 changes no flag, yet Save still runs, so the record is written and
    /// taskChangeAction fires even then.
    /// </summary>
    public void SetDayRewardFlag(int day,int flag)
    {
        switch (day)
        {
            case 1:
                sign_flag_day1 = flag;
                break;
            case 2:
                sign_flag_day2 = flag;
                break;
            case 3:
                sign_flag_day3 = flag;
                break;
            case 4:
                sign_flag_day4 = flag;
                break;
            case 5:
                sign_flag_day5 = flag;
                break;
            case 6:
                sign_flag_day6 = flag;
                break;
            case 7:
                sign_flag_day7 = flag;
                break;
            case 8:
                sign_flag_day8 = flag;
                break;
        }
        this.Save();
    }

    /// <summary>
    /// An out-of-range day logs an error and reads as 0, the same value an unset day returns, so
    /// callers cannot tell the two apart from the result.
    /// </summary>
    public int GetDayRewardFlag(int day)
    {
        switch (day)
        {
            
            case 1:
                return sign_flag_day1;
            case 2:
                return sign_flag_day2;
            case 3:
                return sign_flag_day3;
            case 4:
                return sign_flag_day4;
            case 5:
                return sign_flag_day5;
            case 6:
                return sign_flag_day6;
            case 7:
                return sign_flag_day7;
            case 8:
                return sign_flag_day8;
            default:
                Debug.LogError("GetDayRewardFlag() - illegal, day:" + day);
                return 0;
        }
    }

    /// <summary>
    /// Writes first and notifies second, so taskChangeAction handlers run only after the record has
    /// been handed to DataMgr.
    /// </summary>
    public void Save()
    {
        DataMgr.SetData(this);
        if (GameAction.taskChangeAction != null)
        {
            GameAction.taskChangeAction();
        }
    }
}

/// <summary>
/// 每日任务
/// </summary>
public class TaskData : Data
{
    /// <summary>
    /// 重置时间戳
    /// </summary>
    public int m_reflesh_task_timestamp = 0;
    /// <summary>
    /// 重置次数
    /// </summary>
    public int m_reflesh_task_times = 0;
    /// <summary>
    /// 已经领取的奖励flag
    /// </summary>
    public int m_got_task_reward = 0;

    /// <summary>
    /// As in the other records, each setter saves on every assignment, including assignments of an
    /// unchanged value.
    /// </summary>
    public int Reflesh_Task_TimeStamp
    {
        get { return m_reflesh_task_timestamp; }
        set { m_reflesh_task_timestamp = value; this.Save(); }
    }
    public int Reflesh_Task_Times
    {
        get { return m_reflesh_task_times; }
        set { m_reflesh_task_times= value; this.Save(); }
    }
    /// <summary>
    /// TaskData.Save raises no event, so this setter raises taskChangeAction itself after saving;
    /// the other two setters of this class stay silent.
    /// </summary>
    public int Got_Task_Reward
    {
        get { return m_got_task_reward; }
        set { m_got_task_reward = value; this.Save();

        if (GameAction.taskChangeAction != null)
        {
            GameAction.taskChangeAction();
        }
        }
    }

    /// <summary>
    /// Fixed key for the task record.
    /// </summary>
    public override string Key()
    {
        return "Player_TaskDataFlag";
    }

    /// <summary>
    /// Only persists; unlike SignData.Save it does not notify task listeners.
    /// </summary>
    public void Save()
    {
        DataMgr.SetData(this);
    }
}

/// <summary>
/// 主界面数据 
/// </summary>
public class GlobalData : Data
{
    /// <summary>
    /// 昵称
    /// </summary>
    public string _name = string.Empty;

    private int _bless_infinite;
    private int _tili_infinite;
    #region tili

    /// <summary>
    /// Time of the last stamina credit, in the seconds scale of MainFrameTopWindow.GetNowSeconds.
    /// Writing this public field directly skips Save; the lastAddTiliTime property saves.
    /// </summary>
    public int _lastAddTiliTime;

    #endregion
    /// <summary>
    /// Starts at 1, so a fresh record allows changing the nickname until canModifyName is set
    /// otherwise.
    /// </summary>
    private int _canModifyName = 1;
    /// <summary>
    /// 玩家排名
    /// </summary>
    private int _lastRank = 0;
    /// <summary>
    /// 首次启动时间戳
    /// </summary>
    private int first_startup_timestamp = 0;
    #region  players
    /// <summary>
    /// the Id battle_1
    /// </summary>
    private int m_heroId1 = 0;
    /// <summary>
    /// Hero chosen for each of the three slots; 0 means the slot is empty, since GetHeroNum counts
    /// only nonzero ids.
    /// </summary>
    private int m_heroId2 = 0;
    private int m_heroId3 = 0;
    //当前进入的副本
    private int m_curBattleIndex = 0;
    private int m_curHeroIndex = 0;

    /// <summary>
    /// 入魔派是否有新英雄
    /// </summary>
    private int hasNewHero_1 = 0;
    /// <summary>
    /// Per-camp flags that SetBattleHasNewHeroFlag sets to 1 for camps 1 to 3.
    /// </summary>
    private int hasNewHero_2 = 0;
    private int hasNewHero_3 = 0;

    #endregion

    #region 月卡
    private int _monthcard_reward_flag = 0;
    /// <summary>
    /// Month-card state, read and written through the monthcard_ properties, which save on each
    /// change.
    /// </summary>
    private int _monthcard_flag = 0;
    private int _monthcard_reward_timestamp = 0;
    #endregion

    #region 广告类激励
    /// <summary>
    /// 广告复活次数
    /// </summary>
    private int _infiniteReLifeTimes = 0;
    /// <summary>
    /// Revive counter for the Task mode; reLifeTime holds the day stamp shared by both revive
    /// counters.
    /// </summary>
    private int _dungeonReLifeTimes = 0;
    private int _reLifeTime = 0;
    #region 双倍金币
    /// <summary>
    /// 双倍金币时间
    /// </summary>
    private int _double_reward_time = 0;

    /// <summary>
    /// 双倍金币领取次数
    /// </summary>
    private int _double_infinite_nums = 0;

    /// <summary>
    /// 双倍金币领取次数
    /// </summary>
    private int _double_task_nums = 0;
    #endregion
    #region 免费钻石
    /// <summary>
    /// 免费钻石次数
    /// </summary>
    private int _diamondFreeTimes = 0;
    /// <summary>
    /// 免费钻石时间
    /// </summary>
    private int _reDiamondFreeTime = 0;
    #endregion
    #region 免费宝箱
    /// <summary>
    /// 免费宝箱次数
    /// </summary>
    private int _boxFreeTimes = 0;
    /// <summary>
    /// 免费宝箱时间
    /// </summary>
    private int _reBoxFreeTime = 0;
    #endregion
    #region 分享奖励

    /// <summary>
    /// 分享奖励次数
    /// </summary>
    private int _shareTimes = 0;
    /// <summary>
    ///  分享奖励时间
    /// </summary>
    private int _shareTime = 0;
    #region 游戏其他地方的分享奖励
    /// <summary>
    /// 分享奖励次数
    /// </summary>
    private int _otherShareTimes = 0;
    /// <summary>
    ///  分享奖励时间
    /// </summary>
    private int _otherShareTimestamp = 0;
    #endregion
    #endregion
    #region 广告下的体力
    /// <summary>
    /// 广告下领取体力奖励次数
    /// </summary>
    private int _tiliTimes;
    /// <summary>
    /// 广告下领取体力奖励时间
    /// </summary>
    private int _tiliTime;

    #endregion
    /// <summary>
    /// 进入结算界面次数统计
    /// </summary>
    private int _open_dungeon_times = 0;
    #endregion
    /// <summary>
    /// Read and written through MusicOpenFlag, which saves on each change.
    /// </summary>
    private int music_open_flag = 0;

    #region 引导
    /// <summary>
    /// 进入主页面的次数
    /// </summary>
    private int into_main_times = 0;
    #endregion
    public int MusicOpenFlag
    {
        get { return music_open_flag; }
        set { music_open_flag = value; Save(); }
    }

    /// <summary>
    /// 昵称
    /// </summary>
    public string name
    {
        get
        {
            return this._name;
        }
        // Saves before touching the interface, and refreshes the top window's name only when that
        // window exists and is opened.
        set
        {
            this._name = value;
            this.Save();
            if (SingletonWindow<MainFrameTopWindow>.Instance != null && SingletonWindow<MainFrameTopWindow>.Instance.IsOpened)
            {
                SingletonWindow<MainFrameTopWindow>.Instance.RefleshName();
            }
        }
    }
    /// <summary>
    /// HasNewHero1 to HasNewHero3 save on each set; SetBattleHasNewHeroFlag assigns them.
    /// </summary>
    public int HasNewHero1
    {
        get
        {
            return this.hasNewHero_1;
        }
        set
        {
            this.hasNewHero_1 = value;
            this.Save();
        }
    }
    public int HasNewHero2
    {
        get
        {
            return this.hasNewHero_2;
        }
        set
        {
            this.hasNewHero_2 = value;
            this.Save();
        }
    }
    public int HasNewHero3
    {
        get
        {
            return this.hasNewHero_3;
        }
        set
        {
            this.hasNewHero_3 = value;
            this.Save();
        }
    }

    /// <summary>
    /// 当前进入的副本
    /// </summary>
    public int CurBattleIndex
    {
        get { return this.m_curBattleIndex; }
        set { this.m_curBattleIndex = value; this.Save(); }
    }
    /// <summary>
    /// 当前进入的英雄盒
    /// </summary>
    public int CurHeroIndex
    {
        get { return this.m_curHeroIndex; }
        set { this.m_curHeroIndex = value; this.Save(); }
    }

    /// <summary>
    /// 是否可以修改昵称 
    /// </summary>
    public int canModifyName
    {
        get { return this._canModifyName; }
        set { this._canModifyName = value; this.Save(); }
    }

    /// <summary>
    /// 玩家排名

    /// </summary>
    public int lastRank
    {
        get { return this._lastRank; }
        set { this._lastRank = value; this.Save(); }
    }

    public int bless_infinite
    {
        get { return this._bless_infinite; }
        set { this._bless_infinite = value; Save(); }
    }


    /// <summary>
    /// Saves, then broadcasts the current stamina and this flag together through tiliChangeAction.
    /// </summary>
    public int tili_infinite {
        get { return _tili_infinite; }
        set { this._tili_infinite = value; Save(); if (GameAction.tiliChangeAction != null) { GameAction.tiliChangeAction(tili, tili_infinite); } }
    }
    
    /// <summary>
    /// 当前体力
    /// </summary>
    public int tili
    {
        // Stamina has no field of its own; it is the count of item 3 kept in GameData, so changes
        // made through that item store show up here too.
        get { return GameData.GetItemNum(3); }
        set
        {
            // Checked before the new value is written: when stamina is already at or above
            // tili_max, or the infinite flag is nonzero, lastAddTiliTime is reset to now. Example:
            // max 30 and current 30, spending to 29 starts the timing from this moment.
            int tili_max = ConfigConstantDataMgr.GetInt("tili_max");
            if (GameData.globalData.tili >= tili_max || GameData.globalData.tili_infinite != 0)
                GameData.globalData.lastAddTiliTime = MainFrameTopWindow.GetNowSeconds();

            // Negative values are clamped to 0; the upper bound is int.MaxValue, so amounts above
            // tili_max are kept as given.
            GameData.SetItemNum(3, Mathf.Clamp(value,0, int.MaxValue));
            // Listeners receive the stamina value read back after the write, together with the
            // infinite flag.
            if (GameAction.tiliChangeAction != null)
            {
                GameAction.tiliChangeAction(tili, tili_infinite);
            }
        }
    }

    public int lastAddTiliTime
    {
        get { return _lastAddTiliTime; }
        set { _lastAddTiliTime = value; this.Save(); }
    }
    public int heroId1
    {
        get { return this.m_heroId1; }
        set { this.m_heroId1 = value; this.Save(); }
    }
    public int heroId2
    {
        get { return this.m_heroId2; }
        set { this.m_heroId2 = value; this.Save(); }
    }
    public int heroId3
    {
        get { return this.m_heroId3; }
        set { this.m_heroId3 = value; this.Save(); }
    }
    /// <summary>
    /// Counts filled slots: ids 5, 0 and 8 give 2.
    /// </summary>
    public int GetHeroNum()
    {
        return (this.heroId1 != 0 ? 1 : 0) + (this.heroId2 != 0 ? 1 : 0) + (this.heroId3 != 0 ? 1 : 0);
       
    }
    public int FirstStartUpTimestamp
    {
        set
        {
            this.first_startup_timestamp = value;
            this.Save();
        }
        get{return this.first_startup_timestamp;}
    }
    /// <summary>
    /// 设置英雄是否有新魔法师标记
    /// </summary>
    /// <param name="playerId"></param>
    public void SetBattleHasNewHeroFlag(int playerId)
    {
       // Camps 1, 2 and 3 set HasNewHero1, 2 and 3, each of which saves; any other camp value
       // leaves every flag unchanged.
       ConfigPlayerData data= ConfigPlayerDataMgr.GetHeroDataById(playerId);
       if (data.camp == 1)
       {
           this.HasNewHero1 = 1;
       }
       else if (data.camp == 2)
       {
           this.HasNewHero2 = 1;
       }else if (data.camp==3)
       {
           this.HasNewHero3 = 1;
       }
    }
    #region 月卡
    public int monthcard_reward_timestamp
    {
        get { return this._monthcard_reward_timestamp; }
        set { this._monthcard_reward_timestamp = value; this.Save(); }
    }
    public int monthcard_flag
    {
        get { return this._monthcard_flag; }
        set { this._monthcard_flag = value; this.Save(); }
    }
    public int monthcard_reward_flag
    {
        get { return this._monthcard_reward_flag; }
        set { this._monthcard_reward_flag = value; this.Save(); }
    }
    #endregion

    #region 广告激励  
    /// <summary>
    /// Private counters for ad revives per mode; their setters log the new value and save.
    /// </summary>
    int infiniteReLifeTimes
    {
        get { return _infiniteReLifeTimes; }
        set { _infiniteReLifeTimes = value; Logger.Debug("无尽看广告复活次数  === " + _infiniteReLifeTimes); this.Save(); }
    }
    int dungeonReLifeTimes
    {
        get { return _dungeonReLifeTimes; }
        set { _dungeonReLifeTimes = value; Logger.Debug("关卡看广告复活次数  === " + _dungeonReLifeTimes); this.Save(); }
    }
    int reLifeTime
    {
        get { return _reLifeTime; }
        set { _reLifeTime = value; this.Save(); }
    }
    /// <summary>
    /// Returns false and asks for a server time sync whenever the clock is not yet synchronized or
    /// GameDef.IsIosOrTiny is false, so the caller gets true only on a later call.
    /// </summary>
    public bool CanAdRelifeForFree(IKupaoMode.Types type)
    {
        //已经联网校正过时间
        if (!Singleton<Clock>.Instance.IsTimeSynchronized() || !GameDef.IsIosOrTiny)
        {
            Singleton<Clock>.Instance.SyncServerTime();
            return false;
        }
        // The stored stamp and the clock's seconds become local dates through UnixEpoch plus
        // seconds times 1000 milliseconds, so the daily limit resets at local midnight.
        System.DateTime lastTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)reLifeTime * 1000)).ToLocalTime();
        System.DateTime nowTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)Singleton<Clock>.Instance.seconds * 1000)).ToLocalTime();
        // Any difference in day, month or year clears both revive counters and stamps the current
        // time. A stamp of 0 maps to the epoch date, so the first check after a reset always
        // starts a fresh day.
        if (lastTime.Day != nowTime.Day || lastTime.Month != nowTime.Month || lastTime.Year != nowTime.Year)
        {
            dungeonReLifeTimes = 0;
            infiniteReLifeTimes = 0;
            reLifeTime = (int)Singleton<Clock>.Instance.seconds;
        }
        // Index 0 of ad_relifetimes caps the Task mode and index 1 caps Infinite; any other mode
        // type gets false.
        switch (type)
        {
            case IKupaoMode.Types.Task:
                return dungeonReLifeTimes < ConfigConstantDataMgr.GetInts("ad_relifetimes")[0];
            case IKupaoMode.Types.Infinite:
                return infiniteReLifeTimes < ConfigConstantDataMgr.GetInts("ad_relifetimes")[1];
        }
        return false;
    }
    /// <summary>
    /// Adds one use, clamped to the cap, so cap 3 with count 3 stays 3; other mode types change
    /// nothing. The day rollover happens only inside CanAdRelifeForFree, not here.
    /// </summary>
    public void RefleshAdRelifeForFree(IKupaoMode.Types type)
    {
        switch (type)
        {
            case IKupaoMode.Types.Task:
                dungeonReLifeTimes = Mathf.Clamp(dungeonReLifeTimes + 1, 0, ConfigConstantDataMgr.GetInts("ad_relifetimes")[0]);
                break;
            case IKupaoMode.Types.Infinite:
                infiniteReLifeTimes = Mathf.Clamp(infiniteReLifeTimes + 1, 0, ConfigConstantDataMgr.GetInts("ad_relifetimes")[1]);
                break;
        }
    }
    /// <summary>
    /// Clears only the chosen mode's counter and leaves reLifeTime as it is.
    /// </summary>
    public void ReSetAdRelifeForFree(IKupaoMode.Types type)
    {
        switch (type)
        {
            case IKupaoMode.Types.Task:
                dungeonReLifeTimes = 0;
                break;
            case IKupaoMode.Types.Infinite:
                infiniteReLifeTimes = 0;
                break;
        }
    }
    #region 双倍金币
    /// <summary>
    /// Day stamp shared by both double-gold counters.
    /// </summary>
    public int DoubleGoldRewardTime
    {
        get { return _double_reward_time; }
        set { _double_reward_time = value; this.Save(); }
    }
    /// <summary>
    /// 获取双倍金币奖励的次数 无尽
    /// </summary>
    public int DoubleInfiniteRewardNum
    {
        get { return _double_infinite_nums; }
        set { _double_infinite_nums = value; Logger.Debug("无尽双倍金币领取次数  === " + _double_infinite_nums); this.Save(); }
    }
    /// <summary>
    /// 获取双倍金币奖励的次数 关卡
    /// </summary>
    public int DoubleTaskRewardNum
    {
        get { return _double_task_nums; }
        set { _double_task_nums = value; Logger.Debug("关卡双倍金币领取次数  === " + _double_task_nums); this.Save(); }
    }
    /// <summary>
    /// Same clock gate and daily reset as CanAdRelifeForFree; index 0 of ad_double_gold_times caps
    /// Task and index 1 caps Infinite.
    /// </summary>
    public bool CanAdForDoubleGold(IKupaoMode.Types type)
    {
        //已经联网校正过时间
        if (!Singleton<Clock>.Instance.IsTimeSynchronized() || !GameDef.IsIosOrTiny)
        {
            Singleton<Clock>.Instance.SyncServerTime();
            return false;
        }
        System.DateTime lastTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)DoubleGoldRewardTime * 1000)).ToLocalTime();
        System.DateTime nowTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)Singleton<Clock>.Instance.seconds * 1000)).ToLocalTime();
        if (lastTime.Day != nowTime.Day || lastTime.Month != nowTime.Month || lastTime.Year != nowTime.Year)
        {
            DoubleInfiniteRewardNum = 0;
            DoubleTaskRewardNum = 0;
            DoubleGoldRewardTime = (int)Singleton<Clock>.Instance.seconds;
        }
        switch (type)
        {
            case IKupaoMode.Types.Task:
                return DoubleTaskRewardNum < ConfigConstantDataMgr.GetInts("ad_double_gold_times")[0];
            case IKupaoMode.Types.Infinite:
                return DoubleInfiniteRewardNum < ConfigConstantDataMgr.GetInts("ad_double_gold_times")[1];
        }
        return false;
    }
    /// <summary>
    /// Adds one use for the mode, clamped to the same index as the check, e.g. cap 2 with count 1
    /// gives 2.
    /// </summary>
    public void RefleshAdForDoubleGold(IKupaoMode.Types type)
    {
        switch (type)
        {
            case IKupaoMode.Types.Task:
                DoubleTaskRewardNum = Mathf.Clamp(DoubleTaskRewardNum + 1, 0, ConfigConstantDataMgr.GetInts("ad_double_gold_times")[0]);
                break;
            case IKupaoMode.Types.Infinite:
                DoubleInfiniteRewardNum = Mathf.Clamp(DoubleInfiniteRewardNum + 1, 0, ConfigConstantDataMgr.GetInts("ad_double_gold_times")[1]);
                break;
        }
    }
    /// <summary>
    /// Resets one mode's double-gold counter; the day stamp is left unchanged.
    /// </summary>
    public void ReSetAdRelifeForDoubleGold(IKupaoMode.Types type)
    {
        switch (type)
        {
            case IKupaoMode.Types.Task:
                DoubleTaskRewardNum = 0;
                break;
            case IKupaoMode.Types.Infinite:
                DoubleInfiniteRewardNum = 0;
                break;
        }
    }
    #endregion
    #region 免费钻石
    public int reDiamondFreeTime
    {
        get { return _reDiamondFreeTime; }
        set { _reDiamondFreeTime = value; this.Save(); }
    }
    public int DiamondFreeTimes
    {
        get { return _diamondFreeTimes; }
        set { _diamondFreeTimes = value; Logger.Debug("广告免费钻石领取次数  === " + _diamondFreeTimes); this.Save(); }
    }
    /// <summary>
    /// Same gate and daily reset, with the limit taken from index 2 of ad_double_gold_times, the
    /// array also used for double gold.
    /// </summary>
    public bool CanAdForDiamondFree()
    {
        //已经联网校正过时间
        if (!Singleton<Clock>.Instance.IsTimeSynchronized() || !GameDef.IsIosOrTiny)
        {
            Singleton<Clock>.Instance.SyncServerTime();
            return false;
        }
        System.DateTime lastTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)reDiamondFreeTime * 1000)).ToLocalTime();
        System.DateTime nowTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)Singleton<Clock>.Instance.seconds * 1000)).ToLocalTime();
        if (lastTime.Day != nowTime.Day || lastTime.Month != nowTime.Month || lastTime.Year != nowTime.Year)
        {
            DiamondFreeTimes = 0;
            reDiamondFreeTime = (int)Singleton<Clock>.Instance.seconds;
        }
        return DiamondFreeTimes < ConfigConstantDataMgr.GetInts("ad_double_gold_times")[2];
    }
    /// <summary>
    /// Example: cap 5 and count 4 give 5; further calls keep it at 5.
    /// </summary>
    public void RefleshAdForDiamondFree()
    {
        DiamondFreeTimes = Mathf.Clamp(DiamondFreeTimes + 1, 0, ConfigConstantDataMgr.GetInts("ad_double_gold_times")[2]);
    }
    #endregion
    #region 免费宝箱
    public int reBoxFreeTime
    {
        get { return _reBoxFreeTime; }
        set { _reBoxFreeTime = value; this.Save(); }
    }
    public int BoxFreeTimes
    {
        get { return _boxFreeTimes; }
        set { _boxFreeTimes = value; Logger.Debug("广告免费宝箱领取次数  === " + _boxFreeTimes); this.Save(); }
    }
    /// <summary>
    /// Same pattern, using reBoxFreeTime as the day stamp and index 3 of ad_double_gold_times as
    /// the limit.
    /// </summary>
    public bool CanAdForBoxFree()
    {
        //已经联网校正过时间
        if (!Singleton<Clock>.Instance.IsTimeSynchronized() || !GameDef.IsIosOrTiny)
        {
            Singleton<Clock>.Instance.SyncServerTime();
            return false;
        }
        System.DateTime lastTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)reBoxFreeTime * 1000)).ToLocalTime();
        System.DateTime nowTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)Singleton<Clock>.Instance.seconds * 1000)).ToLocalTime();
        if (lastTime.Day != nowTime.Day || lastTime.Month != nowTime.Month || lastTime.Year != nowTime.Year)
        {
            BoxFreeTimes = 0;
            reBoxFreeTime = (int)Singleton<Clock>.Instance.seconds;
        }
        return BoxFreeTimes < ConfigConstantDataMgr.GetInts("ad_double_gold_times")[3];
    }
    public void RefleshAdForBoxFree()
    {
        BoxFreeTimes = Mathf.Clamp(BoxFreeTimes + 1, 0, ConfigConstantDataMgr.GetInts("ad_double_gold_times")[3]);
    }
    #endregion
    public int OpenDungeonTimes
    {
        get { return _open_dungeon_times; }
        set { _open_dungeon_times = value; Logger.Debug("关卡结算次数 " + _open_dungeon_times); this.Save(); }
    }
    /// <summary>
    /// Has no daily reset: it becomes true once the count exceeds index 4, strictly greater, so a
    /// limit of 2 gives true from the third counted result onward.
    /// </summary>
    public bool CanAdForDungeonResult()
    {
        //已经联网校正过时间
        if (!Singleton<Clock>.Instance.IsTimeSynchronized() || !GameDef.IsIosOrTiny)
        {
            Singleton<Clock>.Instance.SyncServerTime();
            return false;
        }
        return OpenDungeonTimes > ConfigConstantDataMgr.GetInts("ad_double_gold_times")[4];
    }
    /// <summary>
    /// Increments through the property, so each call logs and saves; no cap is applied.
    /// </summary>
    public void RefleshAdForDungeonResult()
    {
        OpenDungeonTimes++;
    }
    /// <summary>
    /// Each assignment goes through a saving property, so the record is written once per line. The
    /// zeroed stamps map to the epoch date, so each Can* check that follows sees a new day and
    /// stamps the current time.
    /// </summary>
    public void ResetAd()
    {
        infiniteReLifeTimes = 0;
        dungeonReLifeTimes = 0;
        OpenDungeonTimes = 0;
        reLifeTime = 0;

        DoubleGoldRewardTime = 0;
        DoubleInfiniteRewardNum = 0;
        DoubleTaskRewardNum = 0;
        DiamondFreeTimes = 0;
        reDiamondFreeTime = 0;
        BoxFreeTimes = 0;
        reBoxFreeTime = 0;
        shareTimestamp = 0;
        shareTimes = 0;
        otherShareTimestamp = 0;
        otherShareTimes = 0;
        tiliTimes = 0;
        tiliTimestamp = 0;
    }
    #endregion
    #region 游戏其他地方分享奖励
    public int otherShareTimestamp
    {
        get { return _otherShareTimestamp; }
        set { _otherShareTimestamp = value; this.Save(); }
    }
    public int otherShareTimes
    {
        get { return _otherShareTimes; }
        set { _otherShareTimes = value; Logger.Debug("其他界面分享奖励领取次数  === " + _otherShareTimes); this.Save(); }
    }
    /// <summary>
    /// Same gate and daily reset, using otherShareTimestamp and index 6 of ad_double_gold_times.
    /// </summary>
    public bool CanOtherShareReward()
    {
        //已经联网校正过时间
        if (!Singleton<Clock>.Instance.IsTimeSynchronized() || !GameDef.IsIosOrTiny)
        {
            Singleton<Clock>.Instance.SyncServerTime();
            return false;
        }
        System.DateTime lastTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)otherShareTimestamp * 1000)).ToLocalTime();
        System.DateTime nowTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)Singleton<Clock>.Instance.seconds * 1000)).ToLocalTime();
        if (lastTime.Day != nowTime.Day || lastTime.Month != nowTime.Month || lastTime.Year != nowTime.Year)
        {
            otherShareTimes = 0;
            otherShareTimestamp = (int)Singleton<Clock>.Instance.seconds;
        }
        return otherShareTimes < ConfigConstantDataMgr.GetInts("ad_double_gold_times")[6];
    }
    /// <summary>
    /// Clamped to the index-6 limit.
    /// </summary>
    public void RefleshOtherShareReward()
    {
        otherShareTimes = Mathf.Clamp(otherShareTimes + 1, 0, ConfigConstantDataMgr.GetInts("ad_double_gold_times")[6]);
    }
    #endregion
    #region 主界面分享奖励
    /// <summary>
    /// 分享奖励时间
    /// </summary>
    public int shareTimestamp
    {
        // Backed by _shareTime; this stamp belongs to main-screen sharing only, separate from
        // otherShareTimestamp.
        get { return _shareTime; }
        set { _shareTime = value; this.Save(); }
    }
    public int shareTimes
    {
        get { return _shareTimes; }
        set { _shareTimes = value; Logger.Debug("主界面分享奖励领取次数  === " + _shareTimes); this.Save(); }
    }
    /// <summary>
    /// Same gate and daily reset, using shareTimestamp and index 5 of ad_double_gold_times.
    /// </summary>
    public bool CanShareReward()
    {
        //已经联网校正过时间
        if (!Singleton<Clock>.Instance.IsTimeSynchronized() || !GameDef.IsIosOrTiny)
        {
            Singleton<Clock>.Instance.SyncServerTime();
            return false;
        }
        System.DateTime lastTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)shareTimestamp * 1000)).ToLocalTime();
        System.DateTime nowTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)Singleton<Clock>.Instance.seconds * 1000)).ToLocalTime();
        if (lastTime.Day != nowTime.Day || lastTime.Month != nowTime.Month || lastTime.Year != nowTime.Year)
        {
            shareTimes = 0;
            shareTimestamp = (int)Singleton<Clock>.Instance.seconds;
        }
        return shareTimes < ConfigConstantDataMgr.GetInts("ad_double_gold_times")[5];
    }
    public void RefleshShareReward()
    {
        // Clamped to the index-5 limit.
        shareTimes = Mathf.Clamp(shareTimes + 1, 0, ConfigConstantDataMgr.GetInts("ad_double_gold_times")[5]);
    }
    #endregion

    #region 广告下的激励体力奖励
    public int tiliTimestamp
    {
        get { return _tiliTime; }
        set { _tiliTime = value; this.Save(); }
    }
    public int tiliTimes
    {
        get { return _tiliTimes; }
        set { _tiliTimes = value; Logger.Debug("免费体力奖励领取次数  === " + _tiliTimes); this.Save(); }
    }
    /// <summary>
    /// Same gate and daily reset, using tiliTimestamp and index 7 of ad_double_gold_times.
    /// </summary>
    public bool CanAdFreeTiliReward()
    {
        //已经联网校正过时间
        if (!Singleton<Clock>.Instance.IsTimeSynchronized() || !GameDef.IsIosOrTiny)
        {
            Singleton<Clock>.Instance.SyncServerTime();
            return false;
        }
        System.DateTime lastTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)tiliTimestamp * 1000)).ToLocalTime();
        System.DateTime nowTime = (Utils.UnixEpoch + System.TimeSpan.FromMilliseconds((double)Singleton<Clock>.Instance.seconds * 1000)).ToLocalTime();
        if (lastTime.Day != nowTime.Day || lastTime.Month != nowTime.Month || lastTime.Year != nowTime.Year)
        {
            tiliTimes = 0;
            tiliTimestamp = (int)Singleton<Clock>.Instance.seconds;
        }
        return tiliTimes < ConfigConstantDataMgr.GetInts("ad_double_gold_times")[7];
    }
    public void RefleshAdFreeTiliReward()
    {
        // Clamped to the index-7 limit.
        tiliTimes = Mathf.Clamp(tiliTimes + 1, 0, ConfigConstantDataMgr.GetInts("ad_double_gold_times")[7]);
    }
    #endregion


    #region 引导

   /// <summary>
   /// Count of entries to the main panel; it saves on each change and is never reset by ResetAd.
   /// </summary>
   public int IntoMainPanelTimes
    {
        get { return into_main_times; }
        set { into_main_times = value; this.Save(); }
    }
    #endregion
    public override string Key()
    {
        return "Player_MainDataFlag";
    }

    /// <summary>
    /// Only persists; setters in this class that need listeners call GameAction themselves.
    /// </summary>
    public void Save()
    {
        DataMgr.SetData(this);
    }

}

/// <summary>
/// 副本数据
/// </summary>
public class DungeonData : Data
{
    /// <summary>
    /// 进行的副本关卡最新
    /// </summary>
    public int m_cur;
    /// <summary>
    /// Public fields, so direct writes to them skip Save; the cur and Cur_StarReward_Lv properties
    /// save.
    /// </summary>
    public int cur_StarReward_Lv = 0;

    public int cur
    {
        get { return m_cur; }
        set { m_cur = value; this.Save(); }
    }
    public int Cur_StarReward_Lv
    {
        get { return cur_StarReward_Lv; }
        set { cur_StarReward_Lv = value; this.Save(); }
    }
    public override string Key()
    {
        return "Player_DungeonDataFlag";
    }
    /// <summary>
    /// Persists the stage progress record.
    /// </summary>
    public void Save()
    {
        DataMgr.SetData(this);
    }
}

/// <summary>
/// 副本结算
/// </summary>
public class ResultData : Data
{
    private int m_kupao_highscore = 0;
    private int m_kupao_highscore_timestamp = 0;
    private int m_level_highscore = 0;
    private int m_level_highscore_timestamp = 0;
    private int m_rank_reward_timestamp = 0;

    /// <summary>
    /// Each of the five setters saves separately, so updating a high score and its timestamp writes
    /// the record twice.
    /// </summary>
    public int LastKuapoHighScore
    {
        get { return m_kupao_highscore; }
        set { m_kupao_highscore = value; this.Save(); }
    }

    public int KuapoHighScoreTimestamp
    {
        get { return m_kupao_highscore_timestamp; }
        set { m_kupao_highscore_timestamp = value; this.Save(); }
    }

    public int LastLevelHighScore
    {
        get { return m_level_highscore;}
        set { m_level_highscore = value; this.Save();}
    }

    public int LevelHighScoreTimestamp
    {
        get { return m_level_highscore_timestamp; }
        set { m_level_highscore_timestamp = value; this.Save();}
    }

    public int RankRewardTimestamp
    {
        get { return m_rank_reward_timestamp; }
        set { m_rank_reward_timestamp = value; this.Save();}
    }

    public override string Key()
    {
        return "Player_ResultDataFlag";
    }

    /// <summary>
    /// Persists the result record.
    /// </summary>
    public void Save()
    {
        DataMgr.SetData(this);
    }
}

/// <summary>
/// 购买
/// </summary>
public class PurchaseData
{
    /// <summary>
    /// 购买我的编号
    /// </summary>
    public int purchase_id;

    /// <summary>
    /// 购买时间
    /// </summary>
    public int buy_timestamp;

    /// <summary>
    /// 购买次数
    /// </summary>
    public int buy_num;

    public PurchaseData()
    {

    }

    /// <summary>
    /// Argument order is id, timestamp, count.
    /// </summary>
    public PurchaseData(int id,int timestamp,int num)
    {
        this.purchase_id = id;
        this.buy_timestamp = timestamp;
        this.buy_num = num;
    }
}

/// <summary>
/// 宝箱
/// </summary>
public class BoxData
{
    /// <summary>
    /// id
    /// </summary>
    public int box_id;
    /// <summary>
    /// 剩余次数
    /// </summary>
    public int box_num;
    /// <summary>
    /// 打开时间
    /// </summary>
    public int box_open_timestamp;

    public BoxData()
    {

    }

    /// <summary>
    /// Argument order is id, remaining count, open timestamp.
    /// </summary>
    public BoxData(int id, int num, int open_timestamp)
    {
        this.box_id = id;
        this.box_num = num;
        this.box_open_timestamp = open_timestamp;
    }
}

/// <summary>
/// 道具商店
/// </summary>
public class ShopData:Data
{
    /// <summary>
    /// 体力 限时商店已购买次数
    /// </summary>
    private int shop_tili_num = 0;

    /// <summary>
    /// Saves on each change through Save, which calls DataMgr.SetData.
    /// </summary>
    public int Shop_Tili_Num
    {
        get { return shop_tili_num; }
        set { shop_tili_num = value; Save(); }
    }



    public override string Key()
    {
        return "Player_ShopDataFlag";
    }
    public void Save()
    {
        DataMgr.SetData(this);
    }
}


/// <summary>
/// 礼包
/// </summary>
public class GiftBagData {

    /// <summary>
    /// 礼包Id
    /// </summary>
    public string giftBagId;

    /// <summary>
    /// 打开时间
    /// </summary>
    public int open_timestamp;

    /// <summary>
    /// 购买次数
    /// </summary>
    public int open_times;

    /// <summary>
    /// 购买数量
    /// </summary>
    public int buy_num;

    public GiftBagData()
    {

    }

    /// <summary>
    /// giftBagId is a string, unlike the int ids of the other records; the remaining arguments are
    /// timestamp, open count and bought amount, in that order.
    /// </summary>
    public GiftBagData(string giftId, int timestamp, int times,int num)
    {
        this.giftBagId = giftId;
        this.open_timestamp = timestamp;
        this.open_times = times;
        this.buy_num = num;
    }
}
