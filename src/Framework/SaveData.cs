/*
 * Defines the objects saved through DataMgr. KingData and GuideData save themselves under a fixed
 * key from every property setter, and KingData also raises a game event on each change. The plain
 * record classes are stored as lists by key. Loading fills private fields directly, so it triggers
 * neither saves nor events.
 */
using System.Collections.Generic;

// 君主
public class KingData : Data
{
    private int m_king_id;
    private int m_king_lv;
    private int m_king_exp_pool;
    private int m_king_skill1_lv;
    private int m_king_skill2_lv;
    private int m_king_skill3_lv;
    private int m_king_skill4_lv;

    /// <summary>
    /// Each setter saves the whole object and raises the king-change event, so setting several
    /// values writes several times.
    /// </summary>
    public int king_id { get { return m_king_id; } set { m_king_id = value; KingChanged(); } }
    public int king_lv { get { return m_king_lv; } set { m_king_lv = value; KingChanged(); } }
    public int king_skill1_lv { get { return m_king_skill1_lv; } set { m_king_skill1_lv = value; KingChanged(); } }
    public int king_skill2_lv { get { return m_king_skill2_lv; } set { m_king_skill2_lv = value; KingChanged(); } }
    public int king_skill3_lv { get { return m_king_skill3_lv; } set { m_king_skill3_lv = value; KingChanged(); } }
    public int king_skill4_lv { get { return m_king_skill4_lv; } set { m_king_skill4_lv = value; KingChanged(); } }

    // 经验池
    public int king_exp_pool
    {
        get { return m_king_exp_pool; }
        // Raises the exp-pool event instead of the king-change one.
        set { m_king_exp_pool = value; DataMgr.SetData(this); GameAction.CallExpPoolChangeAction(); }
    }

    void KingChanged()
    {
        DataMgr.SetData(this);
        GameAction.CallKingChangeAction();
    }

    // 君主或任一技能可升级
    public bool CanLevelup()
    {
        // Checks index 0 through 4 inclusive: the king level plus four skills.
        for (int i = 0; i <= 4; i++)
        {
            if (CanLevelup(i))
            {
                return true;
            }
        }
        return false;
    }

    // 0：君主等级，1~4：技能
    public bool CanLevelup(int index)
    {
        if (index == 0)
        {
            // The king level uses the config entry of the current level, while skills below use
            // the entry for the next level. Neither deducts experience.
            return king_lv < ConfigKingLvDataMgr.GetMaxLv() && ConfigKingLvDataMgr.Get(king_lv).exp <= king_exp_pool;
        }
        // Any index other than 1, 2 or 3 reads skill 4. Example: skill 2 at level 3 with a max of
        // 10, entry (2, 4) costing 500 and a pool of 600 gives true.
        int lv = index == 1 ? king_skill1_lv : index == 2 ? king_skill2_lv : index == 3 ? king_skill3_lv : king_skill4_lv;
        return lv < ConfigKingSkillDataMgr.GetMaxLv(index) && ConfigKingSkillDataMgr.Get(index, lv + 1).exp <= king_exp_pool;
    }

    public override string Key()
    {
        return "Player_KingDataFlag";
    }
}

// 新手引导进度
public class GuideData : Data
{
    private int m_guide_id;

    public int guide_id
    {
        get { return m_guide_id; }
        set { m_guide_id = value; DataMgr.SetData(this); }
    }

    public override string Key()
    {
        return "Player_GuideDataFlag";
    }
}

// 军师
public class CounsellorData
{
    public int counsellor_id;
    public int level;

    /// <summary>
    /// The parameterless constructors let JsonFields build these records when loading.
    /// </summary>
    public CounsellorData() { }
    public CounsellorData(int id, int lv)
    {
        counsellor_id = id;
        level = lv;
    }
}

// 关卡星级奖励领取
public class DungeonRewardData
{
    public int dungeon_id;
    public int dungeon_star;
    public int reward_num;

    public DungeonRewardData() { }
    public DungeonRewardData(int id, int star, int num)
    {
        dungeon_id = id;
        dungeon_star = star;
        reward_num = num;
    }
}

// 已播放的剧情
public class PlotData
{
    public int plot_id;

    public PlotData() { }
    public PlotData(int id)
    {
        plot_id = id;
    }
}

// 待回收的英雄
public class HeroBufferData
{
    public int id;

    public HeroBufferData() { }
    public HeroBufferData(int id)
    {
        this.id = id;
    }
}

// 奖励物品
public class pbRewardItem
{
    public int base_id;
    public int num;
}

public class pbRewardItemList
{
    public List<pbRewardItem> reward_list = new List<pbRewardItem>();
}
