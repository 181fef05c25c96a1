/*
 * Holds one dungeon's configuration row. Once Init runs, it turns the row's JSON string fields
 * into typed data: per-star objective conditions, per-star reward lists for three outcomes, an
 * optional extra reward and monster stat multipliers. Init must run before any getter that reads
 * m_conds or the reward arrays, because both arrays start with null slots. The text getters pick a
 * per-star template by a 0-based index from 0 to 2. They fill its placeholders with arguments
 * chosen by that star's objective type, and look up item names and multilingual text through
 * ConfigItemDataMgr and ConfigMultilingualDataMgr. GetReward is the exception: it takes a 1-based
 * star.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using CodeTitans.JSon;

/// <summary>
/// Config dungeon.
/// </summary>
public class ConfigDungeonData : ConfigBase {
    //数据表字段
    public int id;
    public string appear_titles;
    public int type;
    public int next_id;
    public string name;
    public int block;
    public int title;
    /// <summary>
    /// JSON with an icon and a reward array of base_id/num entries, or an empty string or "{}" for
    /// none; InitDungeonReward parses it.
    /// </summary>
    public string dungeon_reward;
    /// <summary>
    /// JSON for star 1 holding objective_type, optional objective_args, and the reward_first,
    /// reward_other and reward_fail arrays. InitConditions and InitRewardList both parse it. star_2
    /// and star_3 use the same form.
    /// </summary>
    public string star_1;
    /// <summary>
    /// Format template used by GetDescription for star index 0. Its placeholders must match the
    /// arguments its objective type supplies, or String.Format throws.
    /// </summary>
    public string description_1;
    /// <summary>
    /// Format template used by GetTarget for star index 0.
    /// </summary>
    public string target_1;
    /// <summary>
    /// Format template used by GetTargetDes for star index 0; for some objective types it also
    /// receives the current progress.
    /// </summary>
    public string target_des_1;
    public string star_2;
    public string description_2;
    public string target_2;
    public string target_des_2;
    public string star_3;
    public string description_3;
    public string target_3;
    public string target_des_3;
    public int sid;
    public float vigor_loss_speed;
    public int recommend_tili;
    public string[] music;
    public float map_lenth;
    public int open;
    public int use_flag;
    public int[] tip_ids;
    public int bigdunzi;
    public string icon_1;
    public string icon_2;
    public string icon_3;
    /// <summary>
    /// Format template used by GetReviveDesc; it receives the still-missing amount.
    /// </summary>
    public string revive_desc;
    /// <summary>
    /// JSON whose hp, damage and defense values InitMonsterParms parses as floats.
    /// </summary>
    public string monster_parms;
    public float boss_hp;
    public string pass_player1_name;
    public string pass_player2_name;
    public string pass_player3_name;
    public string pass_player4_name;
    public int pass_player1_score;
    public int pass_player2_score;
    public int pass_player3_score;
    public int pass_player4_score;
    public string levelfail_desc;

    //通关条件相关
    public class Condition {
        public ObjectiveTypes type;
        public int arg1;
        /// <summary>
        /// Second objective argument; it stays 0 when objective_args has fewer than two entries.
        /// </summary>
        public int arg2;
        /// <summary>
        /// Target amount taken from arg1, from arg2 or set to 0 by InitConditionCompleteValue,
        /// depending on type.
        /// </summary>
        public int completeValue;
    }

    /// <summary>
    /// One condition per star, indexed 0 to 2; the slots stay null until InitConditions runs.
    /// </summary>
    private Condition[] m_conds = new Condition[3];
    public Condition[] Conds { get { return m_conds; } }

    //通关奖励相关
    public enum RewardType {
        /// <summary>
        /// Values 0, 1 and 2 index each reward array and match the JSON keys reward_first,
        /// reward_other and reward_fail, in that order.
        /// </summary>
        FirstSuccess,
        NormalSuccess,
        Failed,
    }

    public struct Reward {
        public int item_id;
        public int count;
    }

    /// <summary>
    /// Reward lists for star_1, indexed by RewardType and filled by InitRewardList; m_reward2 and
    /// m_reward3 do the same for star_2 and star_3.
    /// </summary>
    private List<Reward>[] m_reward1 = new List<Reward>[3];
    private List<Reward>[] m_reward2 = new List<Reward>[3];
    private List<Reward>[] m_reward3 = new List<Reward>[3];

    /// <summary>
    /// Parses the JSON fields into typed data; call it after the public fields are filled and
    /// before any getter. Calling it again replaces the conditions, reward lists and extra reward
    /// with newly parsed objects.
    /// </summary>
    public void Init() {
        InitConditions();
        InitRewardList();
        InitDungeonReward();
        InitMonsterParms();
    }

    /// <summary>
    /// Takes a 0-based star index and returns null when it is out of range, e.g. 3 or -1.
    /// </summary>
    public Condition GetConditionByStar(int star) {
        if (star >= m_conds.Length || star < 0) {
            return null;
        }
        return m_conds[star];
    }

    public List<Reward> GetReward(int star, RewardType rewardType) {
        // The star here is 1-based: 1 and 2 pick their own lists, and any other value, including 0
        // or 4, falls through to star 3. The rewardType cast is the array index, so FirstSuccess
        // reads the reward_first list.
        if (star == 1) {
            return m_reward1[(int)rewardType];
        } else if (star == 2) {
            return m_reward2[(int)rewardType];
        } else {
            return m_reward3[(int)rewardType];
        }
    }
    public int GetSceneByType(SceneController.Types type) {
        // Terrain maps to this row's sid, Rainbow and Boss map to the fixed values 6 and 7, and
        // any other type gives 0.
        switch (type) {
            case SceneController.Types.Terrain:return sid;
            case SceneController.Types.Rainbow: return 6;
            case SceneController.Types.Boss:    return 7;
            default: return 0;
        }
    }

    /// <summary>
    /// 判定玩家初始应该在那个场景
    /// </summary>
    /// <returns></returns>
    public SceneController.Types GetStartScene() {
            // Returns Terrain whatever the row holds.
            return SceneController.Types.Terrain;
    }

    public string GetIcon(int starIndex) {
        // 0-based star index; an out-of-range index gives an empty string.
        switch (starIndex) {
            case 0: return icon_1;
            case 1: return icon_2;
            case 2: return icon_3;
            default: return System.String.Empty;
        }
    }

    /// <summary>
    /// Picks description_N by 0-based index, then formats it with the arguments the condition's
    /// type needs. For Pickup_item and Kill_x_monster, {0} is the name of item arg1 and {1} is
    /// arg2; most other types pass only arg1, so Score with arg1 5000 fills {0} with 5000. An index
    /// outside 0 to 2 throws when m_conds is indexed, and a type with no case yields an empty
    /// string.
    /// </summary>
    public string GetDescription(int starIndex) {
        string result = System.String.Empty;
        string tempDescription = System.String.Empty;
        switch (starIndex) {
            case 0:
                tempDescription = description_1;
                break;
            case 1:
                tempDescription = description_2;
                break;
            case 2:
                tempDescription = description_3;
                break;
        }
        switch (m_conds[starIndex].type) {
            case ObjectiveTypes.Fly_distance:
                result = System.String.Format(tempDescription, m_conds[starIndex].arg1);
                break;
            case ObjectiveTypes.Score:
                result = System.String.Format(tempDescription, m_conds[starIndex].arg1);
                break;
            case ObjectiveTypes.Pickup_item:
                result = System.String.Format(tempDescription, ConfigItemDataMgr.Get(m_conds[starIndex].arg1).name, m_conds[starIndex].arg2);
                break;
            case ObjectiveTypes.Kill_monster:
                result = System.String.Format(tempDescription, m_conds[starIndex].arg1);
                break;
            case ObjectiveTypes.Kill_x_monster:
                result = System.String.Format(tempDescription, ConfigItemDataMgr.Get(m_conds[starIndex].arg1).name, m_conds[starIndex].arg2);
                break;
            case ObjectiveTypes.Hp_higher_pass:
                result = System.String.Format(tempDescription, m_conds[starIndex].arg1);
                break;
            case ObjectiveTypes.Not_change_body_pass:
                result = tempDescription;
                break;
            case ObjectiveTypes.Not_change_x_body_pass:
                // An arg1 of 1 or 2 selects multilingual entry 54 or 55, and any other value
                // selects 56; that entry's text fills {0}.
                result = System.String.Format(tempDescription, ConfigMultilingualDataMgr.Get(m_conds[starIndex].arg1 == 1 ? 54 : (m_conds[starIndex].arg1 == 2 ? 55 : 56)).value);
                break;
            case ObjectiveTypes.Be_attck_time:
                result = System.String.Format(tempDescription, m_conds[starIndex].arg1);
                break;
            case ObjectiveTypes.Complete_in_time:
                result = System.String.Format(tempDescription, m_conds[starIndex].arg1);
                break;
            case ObjectiveTypes.Beat_boss_time:
                result = System.String.Format(tempDescription, m_conds[starIndex].arg1);
                break;
        }
        return result;
    }

    /// <summary>
    /// The missing amount is the starIndex condition's completeValue minus value, e.g. 300 - 120 =
    /// 180. The template choice, and the item name for Pickup_item, come from the star 0 condition.
    /// Types with no case, such as Hp_higher_pass, yield an empty string.
    /// </summary>
    public string GetReviveDesc(int starIndex, int value) {
        int missingValue = m_conds[starIndex].completeValue - value;
        switch (m_conds[0].type) {
            case ObjectiveTypes.Pickup_item:
                return System.String.Format(revive_desc, ConfigItemDataMgr.Get(m_conds[0].arg1).name, missingValue);
            case ObjectiveTypes.Score:
                return System.String.Format(revive_desc, missingValue);
            case ObjectiveTypes.Fly_distance:
                return System.String.Format(revive_desc, missingValue);
            case ObjectiveTypes.Kill_monster:
                return System.String.Format(revive_desc, missingValue);
            case ObjectiveTypes.Kill_x_monster:
                return System.String.Format(revive_desc, missingValue);
            case ObjectiveTypes.Beat_boss_time:
                return System.String.Format(revive_desc, missingValue);
            default:
                return System.String.Empty;
        }
    }

    /// <summary>
    /// Returns the same amount InitConditionCompleteValue stores: arg2 for Pickup_item and
    /// Kill_x_monster, where arg1 identifies the item; 0 for Not_change_body_pass and unlisted
    /// types; arg1 for the rest.
    /// </summary>
    public int GetTargetNum(int starIndex) {
        switch (m_conds[starIndex].type) {
            case ObjectiveTypes.Fly_distance:
                return m_conds[starIndex].arg1;
            case ObjectiveTypes.Score:
                return m_conds[starIndex].arg1;
            case ObjectiveTypes.Pickup_item:
                return m_conds[starIndex].arg2;
            case ObjectiveTypes.Kill_monster:
                return m_conds[starIndex].arg1;
            case ObjectiveTypes.Kill_x_monster:
                return m_conds[starIndex].arg2;
            case ObjectiveTypes.Hp_higher_pass:
                return m_conds[starIndex].arg1;
            case ObjectiveTypes.Not_change_body_pass:
                return 0;
            case ObjectiveTypes.Not_change_x_body_pass:
                return m_conds[starIndex].arg1;
            case ObjectiveTypes.Be_attck_time:
                return m_conds[starIndex].arg1;
            case ObjectiveTypes.Complete_in_time:
                return m_conds[starIndex].arg1;
            case ObjectiveTypes.Beat_boss_time:
                return m_conds[starIndex].arg1;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Returns target_N unchanged for every listed type except Pickup_item, where {0} becomes the
    /// name of item arg1. An index outside 0 to 2 throws on m_conds, and an unlisted type returns
    /// an empty string.
    /// </summary>
    public string GetTarget(int starIndex) {
        string result = System.String.Empty;
        string tempDescription = System.String.Empty;
        switch (starIndex) {
            case 0:
                tempDescription = target_1;
                break;
            case 1:
                tempDescription = target_2;
                break;
            case 2:
                tempDescription = target_3;
                break;
        }
        switch (m_conds[starIndex].type) {
            case ObjectiveTypes.Fly_distance:
                result = tempDescription;
                break;
            case ObjectiveTypes.Score:
                result = tempDescription;
                break;
            case ObjectiveTypes.Pickup_item:
                result = System.String.Format(tempDescription, ConfigItemDataMgr.Get(m_conds[starIndex].arg1).name);
                break;
            case ObjectiveTypes.Kill_monster:
                result = tempDescription;
                break;
            case ObjectiveTypes.Kill_x_monster:
                result = tempDescription;
                break;
            case ObjectiveTypes.Hp_higher_pass:
                result = tempDescription;
                break;
            case ObjectiveTypes.Not_change_body_pass:
                result = tempDescription;
                break;
            case ObjectiveTypes.Not_change_x_body_pass:
                result = tempDescription;
                break;
            case ObjectiveTypes.Be_attck_time:
                result = tempDescription;
                break;
            case ObjectiveTypes.Complete_in_time:
                result = tempDescription;
                break;
            case ObjectiveTypes.Beat_boss_time:
                result = tempDescription;
                break;
        }
        return result;
    }

    public enum InforType {
        Description,
        TargetDes,
    }

    /// <summary>
    /// Formats target_des_N with current progress. Score, Kill_monster, Be_attck_time and
    /// Beat_boss_time pass arg1 as {0} and curNum as {1}, so Kill_monster with arg1 20 and curNum 7
    /// fills 20 and 7. Pickup_item and Kill_x_monster pass the item name, arg2 and curNum as {0} to
    /// {2}. The other listed types return the template as is.
    /// </summary>
    public string GetTargetDes(int starIndex, int curNum) {
        string result = System.String.Empty;
        string tempDescription = System.String.Empty;
        switch (starIndex) {
            case 0:
                tempDescription = target_des_1;
                break;
            case 1:
                tempDescription = target_des_2;
                break;
            case 2:
                tempDescription = target_des_3;
                break;
        }
        switch (m_conds[starIndex].type) {
            case ObjectiveTypes.Fly_distance:
                result = tempDescription;
                break;
            case ObjectiveTypes.Score:
                result = System.String.Format(tempDescription, m_conds[starIndex].arg1, curNum);
                break;
            case ObjectiveTypes.Pickup_item:
                result = System.String.Format(tempDescription, ConfigItemDataMgr.Get(m_conds[starIndex].arg1).name, m_conds[starIndex].arg2, curNum);
                break;
            case ObjectiveTypes.Kill_monster:
                result = System.String.Format(tempDescription, m_conds[starIndex].arg1, curNum);
                break;
            case ObjectiveTypes.Kill_x_monster:
                result = System.String.Format(tempDescription, ConfigItemDataMgr.Get(m_conds[starIndex].arg1).name, m_conds[starIndex].arg2, curNum);
                break;
            case ObjectiveTypes.Hp_higher_pass:
                result = tempDescription;
                break;
            case ObjectiveTypes.Not_change_body_pass:
                result = tempDescription;
                break;
            case ObjectiveTypes.Not_change_x_body_pass:
                result = tempDescription;
                break;
            case ObjectiveTypes.Be_attck_time:
                result = System.String.Format(tempDescription, m_conds[starIndex].arg1, curNum);
                break;
            case ObjectiveTypes.Complete_in_time:
                result = tempDescription;
                break;
            case ObjectiveTypes.Beat_boss_time:
                result = System.String.Format(tempDescription, m_conds[starIndex].arg1, curNum);
                break;
        }
        return result;
    }

    /// <summary>
    /// Builds one Condition per star from star_1 to star_3; objective_type must be present in each.
    /// With one or two objective_args, the entries fill arg1 and arg2 in order, and missing ones
    /// become 0. With no objective_args, or more than two entries, both keep the 0 of a new
    /// Condition. The default branch cannot run while m_conds has three slots.
    /// </summary>
    private void InitConditions() {
        for (int i = 0; i < m_conds.Length; i++) {
            m_conds[i] = new Condition();
            string starString = System.String.Empty;
            switch (i) {
                case 0:
                    starString = star_1;
                    break;
                case 1:
                    starString = star_2;
                    break;
                case 2:
                    starString = star_3;
                    break;
                default:
                    Logger.Error(System.String.Format("ConfigDungeonData : {0}的第{1}目标个数配置错误", id, i));
                    continue;
            }

            JSonReader reader = new JSonReader();
            IJSonObject obj = reader.ReadAsJSonObject(starString);
            m_conds[i].type = (ObjectiveTypes)obj["objective_type"].Int32Value;
            if (obj.Contains("objective_args")) {
                if (obj["objective_args"].Count == 1) {
                    m_conds[i].arg1 = obj["objective_args"][0].Int32Value;
                    m_conds[i].arg2 = 0;
                } else if (obj["objective_args"].Count == 2) {
                    m_conds[i].arg1 = obj["objective_args"][0].Int32Value;
                    m_conds[i].arg2 = obj["objective_args"][1].Int32Value;
                } else if (obj["objective_args"].Count == 0) {
                    m_conds[i].arg1 = 0;
                    m_conds[i].arg2 = 0;
                }
            }
            // completeValue is derived from type, arg1 and arg2, so this call must come after they
            // are set.
            InitConditionCompleteValue(m_conds[i]);
        }
    }

    /// <summary>
    /// Parses each star's JSON and reads reward_first, reward_other and reward_fail into slots 0, 1
    /// and 2 of that star's array. A missing key leaves an empty list rather than null, so
    /// GetReward never returns null after Init. Every entry must carry base_id and num.
    /// </summary>
    private void InitRewardList() {
        string[] starRewardType = { "reward_first", "reward_other", "reward_fail" };
        JSonReader reader = new JSonReader();
        IJSonObject obj = reader.ReadAsJSonObject(star_1);
        for (int i = 0; i < m_reward1.Length; i++) {
            m_reward1[i] = new List<Reward>();
            if (!obj.Contains(starRewardType[i])) {
                continue;
            }
            IJSonObject listObj = obj[starRewardType[i]];
            for (int j = 0; j < listObj.Count; j++) {
                Reward temp = new Reward();
                temp.item_id = listObj[j]["base_id"].Int32Value;
                temp.count = listObj[j]["num"].Int32Value;
                m_reward1[i].Add(temp);
            }
        }


        // Same parse for star_2, then for star_3 below, each with a new reader.
        reader = new JSonReader();
        obj = reader.ReadAsJSonObject(star_2);
        for (int i = 0; i < m_reward2.Length; i++) {
            m_reward2[i] = new List<Reward>();
            if (!obj.Contains(starRewardType[i])) {
                continue;
            }
            IJSonObject listObj = obj[starRewardType[i]];
            for (int j = 0; j < listObj.Count; j++) {
                Reward temp = new Reward();
                temp.item_id = listObj[j]["base_id"].Int32Value;
                temp.count = listObj[j]["num"].Int32Value;
                m_reward2[i].Add(temp);
            }
        }

        reader = new JSonReader();
        obj = reader.ReadAsJSonObject(star_3);
        for (int i = 0; i < m_reward3.Length; i++) {
            m_reward3[i] = new List<Reward>();
            if (!obj.Contains(starRewardType[i])) {
                continue;
            }
            IJSonObject listObj = obj[starRewardType[i]];
            for (int j = 0; j < listObj.Count; j++) {
                Reward temp = new Reward();
                temp.item_id = listObj[j]["base_id"].Int32Value;
                temp.count = listObj[j]["num"].Int32Value;
                m_reward3[i].Add(temp);
            }
        }
    }

    //翻牌额外随机奖励
    public class Dungeon_Reward {
        public string icon;
        public List<Reward> reward;
    }
    /// <summary>
    /// Null when dungeon_reward is empty or "{}", lacks icon or reward, or has an empty reward
    /// array.
    /// </summary>
    public Dungeon_Reward DungeonReward { get { return dungeon_Reward; } }
    private Dungeon_Reward dungeon_Reward;

    public struct CostStruct {
        public int type;
        public int num;
    }

    /// <summary>
    /// Either early exit leaves DungeonReward null. Otherwise icon comes from the JSON value's
    /// ToString, and each reward entry is read from base_id and num.
    /// </summary>
    private void InitDungeonReward() {
        if (dungeon_reward.Equals(string.Empty) || dungeon_reward.Equals("{}")) {
            dungeon_Reward = null;
            return;
        }
        JSonReader reader = new JSonReader();
        IJSonObject obj = reader.ReadAsJSonObject(dungeon_reward);
        if (!(obj.Contains("icon") && obj.Contains("reward") && obj["reward"].Count > 0)) {
            dungeon_Reward = null;
            return;
        }
        dungeon_Reward = new Dungeon_Reward();
        dungeon_Reward.icon = obj["icon"].ToString();

        dungeon_Reward.reward = new List<Reward>();
        IJSonObject listObj = obj["reward"];
        for (int j = 0; j < listObj.Count; j++) {
            Reward temp = new Reward();
            temp.item_id = listObj[j]["base_id"].Int32Value;
            temp.count = listObj[j]["num"].Int32Value;
            dungeon_Reward.reward.Add(temp);
        }
    }

    public MonsterParms monsterParms { get { return m_monsterParms; } }
    /// <summary>
    /// All three multipliers start at 1.0 and keep that value unless InitMonsterParms parses a
    /// replacement.
    /// </summary>
    private MonsterParms m_monsterParms = new MonsterParms();
    public class MonsterParms {
        public float hp = 1.0f;
        public float damage = 1.0f;
        public float defense = 1.0f;
    }

    /// <summary>
    /// An empty or null monster_parms leaves all three at 1.0. Otherwise hp, damage and defense are
    /// read as strings and parsed with the invariant culture, so "1.5" parses the same under any
    /// locale. A failed parse keeps the current value.
    /// </summary>
    private void InitMonsterParms() {
        if (string.IsNullOrEmpty(monster_parms)) {
            return;
        }
        IJSonObject obj = new JSonReader().ReadAsJSonObject(monster_parms);
        float v;
        if (float.TryParse(obj["hp"].StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) m_monsterParms.hp = v;
        if (float.TryParse(obj["damage"].StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) m_monsterParms.damage = v;
        if (float.TryParse(obj["defense"].StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) m_monsterParms.defense = v;
    }

    /// <summary>
    /// Stores the objective's target amount: arg2 for Pickup_item and Kill_x_monster, 0 for
    /// Not_change_body_pass, arg1 for the other listed types, and unlisted types keep 0.
    /// GetTargetNum applies the same mapping, so the two must change together.
    /// </summary>
    private void InitConditionCompleteValue(Condition targetCondition) {
        if (targetCondition == null) {
            return;
        }
        switch (targetCondition.type) {
            case ObjectiveTypes.Fly_distance:
                targetCondition.completeValue = targetCondition.arg1;
                break;
            case ObjectiveTypes.Score:
                targetCondition.completeValue = targetCondition.arg1;
                break;
            case ObjectiveTypes.Pickup_item:
                targetCondition.completeValue = targetCondition.arg2;
                break;
            case ObjectiveTypes.Kill_monster:
                targetCondition.completeValue = targetCondition.arg1;
                break;
            case ObjectiveTypes.Kill_x_monster:
                targetCondition.completeValue = targetCondition.arg2;
                break;
            case ObjectiveTypes.Hp_higher_pass:
                targetCondition.completeValue = targetCondition.arg1;
                break;
            case ObjectiveTypes.Not_change_body_pass:
                targetCondition.completeValue = 0;
                break;
            case ObjectiveTypes.Not_change_x_body_pass:
                targetCondition.completeValue = targetCondition.arg1;
                break;
            case ObjectiveTypes.Be_attck_time:
                targetCondition.completeValue = targetCondition.arg1;
                break;
            case ObjectiveTypes.Complete_in_time:
                targetCondition.completeValue = targetCondition.arg1;
                break;
            case ObjectiveTypes.Beat_boss_time:
                targetCondition.completeValue = targetCondition.arg1;
                break;
            default:
                break;
        }
    }

}
