/*
 * Holds the player's whole saved state as static fields and static methods, grouped by area:
 * items, stat strengthening, characters, daily tasks, dungeons, purchases, ranks, gift bags,
 * counsellors, boxes, plots and a hero buffer. Init must run first, because it loads every record
 * from DataMgr under a fixed key and then fills defaults through InitData. Each mutating method
 * edits the in-memory list and then writes that whole list back through the area's Save method,
 * under the key Init read it from. Many Save methods also raise a GameAction callback. Item
 * changes can cascade: AddItem and SetItemNum call CheckFragmentExchange, which may call them
 * again and mirror some items into box records.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameData
{
	public static ResultData resultData;
	public static SignData signData;
	/// <summary>
	/// Every list initializer here is replaced in Init by whatever DataMgr.GetDatas returns, so it
	/// only matters for code that runs before Init.
	/// </summary>
	private static List<PropStrengthenData> propStrengthenDatas = new List<PropStrengthenData>();
	private static List<PlayerData> playerDatas = new List<PlayerData>();
	public static DungeonData dungeonData;
	public static GlobalData globalData;
	public static TaskData taskData;
	/// <summary>
	/// Public, so outside code can read and change task progress directly. Such changes are written
	/// to storage only when SaveTaskSubDatas runs next.
	/// </summary>
	public static List<TaskItemData> taskSubItemDatas = new List<TaskItemData>();
	private static List<DungeonSubData> dungeonSubDatas = new List<DungeonSubData>();
	public static ShopData shopData;
	private static List<PurchaseData> purchaseDatas = new List<PurchaseData>();
	/// <summary>
	/// Holds server-side rank rows. SetRankDatas replaces this reference as a whole rather than
	/// merging rows.
	/// </summary>
	private static List<RankInfo> rankDatas = new List<RankInfo>();//本服排行榜
	private static List<GiftBagData> giftBagDatas = new List<GiftBagData>();
	public static GuideData guideData;
    private static List<DungeonRewardData> dungeonRewardDatas = new List<DungeonRewardData>();
    public static KingData kingData;
    private static List<CounsellorData> counsellorDatas = new List<CounsellorData>();
    private static List<BoxData> boxDatas = new List<BoxData>();
	private static List<PlotData> plotDatas = new List<PlotData>();
    private static List<HeroBufferData> heroBufferDatas = new List<HeroBufferData>();

    /// <summary>
    /// Each key passed here must match the key used by the matching Save method, or data saved in
    /// one session is not found in the next. Box data is stored under "PlayerBoxDatasFlag", the
    /// same key SaveBoxDatas writes. InitData runs last because it reads globalData, kingData,
    /// playerDatas and itemDatas, which are set only here.
    /// </summary>
    public static void Init()
    {
        signData = DataMgr.GetData<SignData>("Player_SignDayFlag");
        propStrengthenDatas = DataMgr.GetDatas<PropStrengthenData>("Player_PropStrengthenDatasFlag");
        dungeonData = DataMgr.GetData<DungeonData>("Player_DungeonDataFlag");
        globalData = DataMgr.GetData<GlobalData>("Player_MainDataFlag");
        taskData = DataMgr.GetData<TaskData>("Player_TaskDataFlag");
        itemDatas = DataMgr.GetDatas<ItemData>("Player_ItemDatasFlag");
        resultData = DataMgr.GetData<ResultData>("Player_ResultDataFlag");
        playerDatas = DataMgr.GetDatas<PlayerData>("Player_PlayerDatasFlag");
        taskSubItemDatas = DataMgr.GetDatas<TaskItemData>("Player_TaskSubDatasFlag");
        dungeonSubDatas = DataMgr.GetDatas<DungeonSubData>("Player_DungeonSubDatasFlag");
        purchaseDatas = DataMgr.GetDatas<PurchaseData>("Player_PurchaseDataFlag");
        shopData = DataMgr.GetData<ShopData>("Player_ShopDataFlag");
        rankDatas = DataMgr.GetDatas<RankInfo>("Player_RankDataFlag");
        giftBagDatas = DataMgr.GetDatas<GiftBagData>("Player_GiftBagDataFlag");
        guideData = DataMgr.GetData<GuideData>("Player_GuideDataFlag");
        dungeonRewardDatas = DataMgr.GetDatas<DungeonRewardData>("Player_DungeonRewardDataFlag");
        kingData = DataMgr.GetData<KingData>("Player_KingDataFlag");
        counsellorDatas = DataMgr.GetDatas<CounsellorData>("Player_CounsellorDatasFlag");
        boxDatas = DataMgr.GetDatas<BoxData>("PlayerBoxDatasFlag");
		plotDatas = DataMgr.GetDatas<PlotData>("Player_PlotDatasFlag");
        heroBufferDatas = DataMgr.GetDatas<HeroBufferData>("Player_HeroBufferDatasFlag");
        InitData();
    }	

    //进入游戏时初始化数据，这里的数据不会影响主界面
    private static void InitData()
    {
        // Runs before any defaults are applied.
        GuideWindow.Init();
        // An empty character list marks a fresh profile, so the defaults below are applied only
        // once per profile.
        if (playerDatas.Count <= 0)
        {
            //初始化默认角色和主界面数据
            SetPlayerLevel(ConfigConstantDataMgr.GetInt("main_default_player_id"), ConfigConstantDataMgr.GetInt("main_default_player_level"));
            globalData.tili = ConfigConstantDataMgr.GetInt("tili_max");

            // default_resources is read by position and needs at least four entries: 0 goes to
            // gold, 1 to diamond, 2 to the king exp pool and 3 to tili. Entry 3 replaces the
            // tili_max value assigned just above.
            List<int> defaultResources = ConfigConstantDataMgr.GetInts("default_resources");
            // The gold and diamond setters go through SetItemNum, so each assignment saves the
            // inventory and raises itemChangeAction.
            gold = defaultResources[0];
            diamond = defaultResources[1];
            kingData.king_exp_pool = defaultResources[2];
            globalData.tili = defaultResources[3];

            globalData.MusicOpenFlag = 1;
        }

        // A null or empty name falls back to multilingual entry 32.
        if (globalData.name == null || globalData.name.Equals(string.Empty))
        {
            globalData.name = ConfigMultilingualDataMgr.Get(32).value;
        }

        // Resets dungeon progress when there is no current dungeon or the stored records are
        // inconsistent.
        CheckDungeon();

        // Every launch sets king_id to this fixed value, whatever was saved.
        if (kingData.king_id != 10001)
        {
            kingData.king_id = 10001;
        }

        // A zero level, as on a new profile, is raised to 1.
        if (kingData.king_lv == 0)
        {
            kingData.king_lv = 1;
        }
        //计算首次启动时间
        if (globalData.FirstStartUpTimestamp <= 0)
        {
            // Without a synced clock it requests a sync and records the client clock instead of
            // waiting for the server time. Both readings are cast down to int seconds.
            if (!Clock.Instance.IsTimeSynchronized())
            {
                Clock.Instance.SyncServerTime();
                globalData.FirstStartUpTimestamp = (int)Clock.Instance.ClientSeconds;
            }
            else
            {
                globalData.FirstStartUpTimestamp = (int)Clock.Instance.seconds;
            }
            Logger.Debug("首次启动，记录时间 " + globalData.FirstStartUpTimestamp);
        }
        // These two counters restart at 0 on every launch, whatever was stored.
        globalData.OpenDungeonTimes = 0;
        globalData.IntoMainPanelTimes = 0;
    }


    //----------------------------道具数据------------------------------

    private static List<ItemData> itemDatas;

    /// <summary>
    /// Gold is the stack for item id 2. Setting it has the same side effects as SetItemNum.
    /// </summary>
    public static int gold
    {
        get { return GetItemNum(2); }
        set { SetItemNum(2, value); }
    }

    /// <summary>
    /// Diamonds are the stack for item id 1.
    /// </summary>
    public static int diamond
    {
        get { return GetItemNum(1); }
        set { SetItemNum(1, value); }
    }

    /// <summary>
    /// Returns the first entry with this id, or null when the player has none.
    /// </summary>
    public static ItemData FindItem(int itemId)
    {
        return itemDatas.Find(delegate(ItemData id)
        {
            return id.id == itemId;
        });
    }

    // 增加道具，如果道具表里没有则忽略（不然会有几个未创建道具的ID，同一个的话会错乱）
    public static void AddItem(int itemId, int num)
    {
        // 购买道具时会自动增加对应的碎片，未创建的碎片直接忽略 
        if (ConfigItemDataMgr.Get(itemId) == null) return;

        // Adds num to an existing stack or creates a new one. itemChangeAction receives the
        // resulting total rather than the delta: a stack of 5 plus num 3 reports 8. A negative num
        // lowers the stack in the same way.
        bool add = false;
        for (int i = 0; i < itemDatas.Count; i++)
        {
            if (itemDatas[i].id == itemId)
            {
                itemDatas[i].num += num;
                if(GameAction.itemChangeAction != null) GameAction.itemChangeAction(itemId, itemDatas[i].num);
                add = true;
                break;
            }
        }
        if (!add)
        {
            itemDatas.Add(new ItemData(itemId, num));
            if (GameAction.itemChangeAction != null) GameAction.itemChangeAction(itemId, num);
        }
        // Items 20 and 21 are mirrored into box records whose ids depend on GameDef.PlatformId 6
        // or 7. On any other platform nothing is mirrored. Here the box count grows by num.
        if (itemId == 20)
        {
            if(GameDef.PlatformId == 6)
                SetBoxDataNum(40060800, GetBoxNumById(40060800) + num);
            if(GameDef.PlatformId == 7)
                SetBoxDataNum(40070800, GetBoxNumById(40070800) + num);
        }
        else if (itemId == 21)
        {
            if (GameDef.PlatformId == 6)
                SetBoxDataNum(40060801, GetBoxNumById(40060801) + num);
            if (GameDef.PlatformId == 7)
                SetBoxDataNum(40070801, GetBoxNumById(40070801) + num);
        }
        // Runs after the stack is updated so the fragment check sees the new count. It can call
        // SetItemNum and AddItem, which save on their own, before the save below.
        CheckFragmentExchange(itemId);
        SaveItemDatas();       
    }

    public static int GetItemNum(int itemId)
    {
        // A missing entry counts as 0, so callers never need to check for null.
        ItemData item = FindItem(itemId);
        if (item != null)
            return item.num;
        return 0;
    }

    /// <summary>
    /// Overwrites the stack instead of adding to it. Ids without an item config are ignored, as in
    /// AddItem.
    /// </summary>
    public static void SetItemNum(int itemId, int num)
    {
        if (ConfigItemDataMgr.Get(itemId) == null) return;
        bool set = false;
        for (int i = 0; i < itemDatas.Count; i++)
        {
            if (itemDatas[i].id == itemId)
            {
                itemDatas[i].num = num;
                set = true;
                break;
            }
        }
        if (!set)
        {
            itemDatas.Add(new ItemData(itemId, num));
        }
        // Raised once for both the update and the insert, always with the new absolute count.
        if (GameAction.itemChangeAction != null) GameAction.itemChangeAction(itemId, num);
        // Unlike AddItem, the mirrored box count is overwritten with num instead of increased.
        if (itemId == 20)
        {
            if (GameDef.PlatformId == 6)
                SetBoxDataNum(40060800, num);
            if (GameDef.PlatformId == 7)
                SetBoxDataNum(40070800, num);
        }
        else if (itemId == 21)
        {
            if (GameDef.PlatformId == 6)
                SetBoxDataNum(40060801, num);
            if (GameDef.PlatformId == 7)
                SetBoxDataNum(40070801, num);
        }
        CheckFragmentExchange(itemId);
        SaveItemDatas();
    }

    /// <summary>
    /// Batch version of AddItem. It applies each entry, checks fragments per entry and saves the
    /// inventory only once, after the loop.
    /// </summary>
    public static void AddItem(List<ItemData> lists)
    {
        for (int i = 0; i < lists.Count; i++)
        {
            // 购买道具时会自动增加对应的碎片，未创建的碎片直接忽略 
            if (ConfigItemDataMgr.Get(lists[i].id) == null) continue;

            bool add = false;
            for (int j = 0; j < itemDatas.Count; j++)
            {
                if (itemDatas[j].id == lists[i].id)
                {
                    itemDatas[j].num += lists[i].num;
                    if (GameAction.itemChangeAction != null) GameAction.itemChangeAction(lists[i].id, itemDatas[j].num);
                    // For an existing stack the mirrored box count grows by the entry's num.
                    if (lists[i].id == 20)
                    {
                        if (GameDef.PlatformId == 6)
                            SetBoxDataNum(40060800, GetBoxNumById(40060800) + lists[i].num);
                        if (GameDef.PlatformId == 7)
                            SetBoxDataNum(40070800, GetBoxNumById(40070800) + lists[i].num);
                    }
                    else if (lists[i].id == 21)
                    {
                        if (GameDef.PlatformId == 6)
                            SetBoxDataNum(40060801, GetBoxNumById(40060801) + lists[i].num);
                        if (GameDef.PlatformId == 7)
                            SetBoxDataNum(40070801, GetBoxNumById(40070801) + lists[i].num);
                    }
                    add = true;
                    break;
                }
            }
            if (!add)
            {
                itemDatas.Add(new ItemData(lists[i].id, lists[i].num));
                if (GameAction.itemChangeAction != null) GameAction.itemChangeAction(lists[i].id, lists[i].num);
                // For a newly created stack the mirrored box count is set to the entry's num, not
                // added to the existing box count.
                if (lists[i].id == 20)
                {
                    if (GameDef.PlatformId == 6)
                        SetBoxDataNum(40060800, lists[i].num);
                    if (GameDef.PlatformId == 7)
                        SetBoxDataNum(40070800, lists[i].num);
                }
                else if (lists[i].id == 21)
                {
                    if (GameDef.PlatformId == 6)
                        SetBoxDataNum(40060801, lists[i].num);
                    if (GameDef.PlatformId == 7)
                        SetBoxDataNum(40070801, lists[i].num);
                }
            }
            CheckFragmentExchange(lists[i].id);
        }
        SaveItemDatas();
    }

    /// <summary>
    /// Converts surplus character fragments into the item named by returnConversion. If the
    /// character is owned, every fragment is surplus. If it is not owned, anything above cost[1] is
    /// surplus, since cost[1] is what the purchase check in CanBuyPlayer needs. Items that are not
    /// the fragment of any character are left alone.
    /// </summary>
    public static void CheckFragmentExchange(int fragmentId)
    {
        int num = GetItemNum(fragmentId);
        ConfigPlayerData config = ConfigPlayerDataMgr.GetByFragmentId(fragmentId);
        if (config != null)
        {
            int playerLv = GetPlayerLevel(config.id);
            //检测已获得的角色碎片是够够
            if (playerLv > 0)
            {
                if (num > 0)
                {
                    // This SetItemNum call re-enters this method with a count of 0, which fails
                    // the num > 0 test, so the recursion stops after one level.
                    SetItemNum(fragmentId, 0);
                    // Integer division rounds down, and fragment_num must be nonzero. Example:
                    // with num 3 per fragment_num 10 and 25 fragments, the player gets 3*25/10 = 7
                    // and the remainder is lost.
                    int exchangeNum = (config.returnConversion.num * num) / config.returnConversion.fragment_num;
                    AddItem(config.returnConversion.base_id, exchangeNum);
                    //data log
                    ConfigItemData c = ConfigItemDataMgr.Get(config.returnConversion.base_id);
                    if (c != null)
                    {
                        PluginRequest.Instance.GetItem(config.returnConversion.base_id + "", c.name, exchangeNum, "角色碎片转换所得");
                    }
                    // The window is shown the fragment count from before conversion, not the
                    // amount kept.
                    SingletonWindow<FragmentExchangeWindow>.Instance.Open(fragmentId, num, config.returnConversion.base_id, exchangeNum);
                }
            }
            //检测未获得的角色碎片是否够
            else if (num > config.cost[1])
            {
                // The fragments are capped at cost[1]. Re-entering this method then sees exactly
                // cost[1], which is not greater, so the recursion stops. Example: cost[1] 50 and
                // 60 held keeps 50 and converts 10; with 3 per 10 that gives 3.
                SetItemNum(fragmentId, config.cost[1]);
                int exchangeNum = (config.returnConversion.num * (num - config.cost[1])) / config.returnConversion.fragment_num;
                AddItem(config.returnConversion.base_id, exchangeNum);
                //data log
                ConfigItemData c = ConfigItemDataMgr.Get(config.returnConversion.base_id);
                if (c != null)
                {
                    PluginRequest.Instance.GetItem(config.returnConversion.base_id + "", c.name, exchangeNum, "角色碎片转换所得");
                }
                SingletonWindow<FragmentExchangeWindow>.Instance.Open(fragmentId, num, config.returnConversion.base_id, exchangeNum);
            }
        }
    }

    public static void SaveItemDatas()
    {
        // Writes the entire inventory list under the key Init loads it from.
        DataMgr.SetDatas("Player_ItemDatasFlag", itemDatas);
    }

    //-----------------------道具 End---------------------------


    //--------------------------属性强化数据--------------------------

    public static void SetPropStrengthenData(List<PropStrengthenData> lists)
    {
        // Upserts each incoming entry by prop_id and saves once at the end. Entries already stored
        // but absent from lists keep their levels.
        for (int i = 0; i < lists.Count; i++)
        {
            bool set = false;
            for (int j = 0; j < propStrengthenDatas.Count; j++)
            {
                if (propStrengthenDatas[j].prop_id == lists[i].prop_id)
                {
                    propStrengthenDatas[j].prop_lv = lists[i].prop_lv;
                    set = true;
                    break;
                }
            }
            if (!set)
            {
                propStrengthenDatas.Add(new PropStrengthenData(lists[i].prop_id, lists[i].prop_lv));
            }
        }
        SavePropStrengthenDatas();
    }

    /// <summary>
    /// Single-entry upsert that saves on every call.
    /// </summary>
    public static void SetPropStrengthenData(int prop_id, int prop_lv)
    {
        bool set = false;
        for (int i = 0; i < propStrengthenDatas.Count; i++)
        {
            if (propStrengthenDatas[i].prop_id == prop_id)
            {
                propStrengthenDatas[i].prop_lv = prop_lv;
                set = true;
                break;
            }
        }
        if (!set)
        {
            propStrengthenDatas.Add(new PropStrengthenData(prop_id, prop_lv));
        }
        SavePropStrengthenDatas();
    }

    /// <summary>
    /// Returns 0 for a property with no record.
    /// </summary>
    public static int GetPropStrengthenLv(int prop_id)
    {
        PropStrengthenData propStrengthenData = propStrengthenDatas.Find(delegate(PropStrengthenData prop)
        {
            return prop.prop_id == prop_id;
        });
        if (propStrengthenData != null)
            return propStrengthenData.prop_lv;
        return 0;
    }

    /// <summary>
    /// Resets the level to 0 but keeps the entry. It saves even when no entry matched.
    /// </summary>
    public static void ClearStrengthenData(int propId)
    {
        PropStrengthenData propStrengthenData = propStrengthenDatas.Find(delegate(PropStrengthenData prop)
        {
            return prop.prop_id == propId;
        });
        if (propStrengthenData != null)
        {
            propStrengthenData.prop_lv = 0;
        }
        SavePropStrengthenDatas();
    }

    /// <summary>
    /// Zeroes every level in place. The number of entries does not change.
    /// </summary>
    public static void ClearAllStrengthenDatas()
    {
        for (int i = 0; i < propStrengthenDatas.Count; i++)
        {
            propStrengthenDatas[i].prop_lv = 0;
        }
        SavePropStrengthenDatas();
    }

    public static void SavePropStrengthenDatas()
    {
        DataMgr.SetDatas("Player_PropStrengthenDatasFlag", propStrengthenDatas);
    }

    //-----------------------属性强化数据 End---------------------------

    //-----------------------角色流程控制---------------------------

    public static int playerCount
    {
        // Counts every stored record, including any record whose level is 0.
        get { return playerDatas.Count; }
    }

    /// <summary>
    /// Returns null when index is at or past the end.
    /// </summary>
    public static PlayerData GetPlayer(int index)
    {
        if (index >= playerDatas.Count)
            return null;
        return playerDatas[index];
    }

    public static PlayerData FindPlayer(int playerId)
    {
        return playerDatas.Find(delegate(PlayerData player)
        {
            return player.id == playerId;
        });
    }

    /// <summary>
    /// Ownership needs a record and a level above 0, which is stricter than FindPlayer.
    /// </summary>
    public static bool HasPlayer(int playerId)
    {
        PlayerData player = FindPlayer(playerId);
        return player != null && player.level > 0;
    }

    public static int GetPlayerLevel(int playerId)
    {
        PlayerData player = FindPlayer(playerId);
        if (player != null)
            return player.level;
        return 0;
    }

    /// <summary>
    /// Ids without a character config are ignored. Levels are clamped to the range from 1 to the
    /// character's configured max level.
    /// </summary>
    public static void SetPlayerLevel(int playerId, int level)
    {
        if (ConfigPlayerDataMgr.Get(playerId) == null) return;
        PlayerData player = null;
        bool set = false;
        for (int i = 0; i < playerDatas.Count; i++)
        {
            if (playerDatas[i].id == playerId)
            {
                // For an existing record any level is clamped, so 0 becomes 1. This path saves,
                // raises playerChangeAction and returns without showing the unlock windows.
                playerDatas[i].level = Mathf.Clamp(level, 1, ConfigPlayerLvDataMgr.GetMaxLv(playerId));
                player = playerDatas[i];
                set = true;
                SavePlayerDatas();
                if (GameAction.playerChangeAction != null) GameAction.playerChangeAction(playerId, player.level);
                return;
            }
        }
        // A new record is created only when level is above 0. A call with level 0 for an unknown
        // character does nothing.
        if (!set && level > 0 && ConfigPlayerDataMgr.Get(playerId) != null)
        {
            player = new PlayerData(playerId, Mathf.Clamp(level, 1, ConfigPlayerLvDataMgr.GetMaxLv(playerId)));
            playerDatas.Add(player);
            // AddPlayer(true, ...) shows the unlock windows before the save and the change event.
            AddPlayer(true, playerId);
            SavePlayerDatas();
            if (GameAction.playerChangeAction != null) GameAction.playerChangeAction(playerId, player.level);

            //是否英雄
            if (ConfigPlayerDataMgr.IsHero(playerId) && level == 1)
                globalData.SetBattleHasNewHeroFlag(playerId);
        }
    }

    /// <summary>
    /// Grants the character at level 1 if it is not owned. If it is already owned, it pays out
    /// return_cost as compensation: the item id is return_cost[0] and the amount return_cost[1].
    /// Duplicates get nothing when return_cost has fewer than two entries.
    /// </summary>
    public static void AddPlayer(int playerId)
    {
        ConfigPlayerData config = ConfigPlayerDataMgr.Get(playerId);
        if (config == null) return;
        if (!HasPlayer(playerId))
            SetPlayerLevel(playerId, 1);
        else
        {
            //已有角色则发送奖励
            if (config.return_cost.Length >= 2)
            {
                pbRewardItemList list = new pbRewardItemList();
                pbRewardItem item = new pbRewardItem();
                item.base_id = config.return_cost[0];
                item.num = config.return_cost[1];
                list.reward_list.Add(item);

                // The reward window is opened before the items are actually added.
                SingletonWindow<RewardWindow>.Instance.Open(1, list, ConfigMultilingualDataMgr.Get(22).value,
                    string.Format(ConfigMultilingualDataMgr.Get(96).value, ConfigPlayerDataMgr.Get(playerId).name));
                
                AddItem(config.return_cost[0], config.return_cost[1]);
            }
        }
    }

    //获得所有角色（作弊用）
    public static void GetAllPlayer()
    {
        // Copies the config keys first, because SetPlayerLevel is called inside the loop.
        List<int> ids = new List<int>(ConfigPlayerDataMgr.GetAllData().Keys);
        for (int i = 0; i < ids.Count; i++)
        {
            if (GetPlayerLevel(ids[i]) <= 0)
            {
                SetPlayerLevel(ids[i], 1);
            }
        }
        // Stops at the first type-1 login reward whose character is now owned and sets the
        // purchase flag. signData is changed in memory only.
        List<ConfigLoginRewardData> configs = ConfigLoginRewardDataMgr.GetPlayerOrPetReward();
        for (int i = 0; i < configs.Count; i++)
        {
            if (configs[i].type == 1 && GetPlayerLevel(configs[i].item_id) >= 1)
            {
                signData.Buy_Player_Flag = 1;
                break;
            }
        }
    }

    /// <summary>
    /// Removes the first record with this id and saves, even when nothing matched. AddPlayer(false,
    /// ...) then shows no windows.
    /// </summary>
    public static void RemovePlayer(int playerId)
    {
        for (int i = 0; i < playerDatas.Count; i++)
        {
            if (playerDatas[i].id == playerId)
            {
                playerDatas.RemoveAt(i);
                break;
            }
        }
        SavePlayerDatas();
        AddPlayer(false, playerId);
        // Clears at most one battle slot. The else-if chain stops at the first slot holding this
        // id.
        if (globalData.heroId1 == playerId)
        {
            globalData.heroId1 = 0;
        }
        else if (globalData.heroId2 == playerId)
        {
            globalData.heroId2 = 0;
        }
        else if (globalData.heroId3 == playerId)
        {
            globalData.heroId3 = 0;
        }
    }

    /// <summary>
    /// Sorts a copy so the stored order, which GetPlayer indexes depend on, stays unchanged. At
    /// least one record must exist, since element 0 is read.
    /// </summary>
    public static int GetHighestLvByPlayers()
    {
        List<PlayerData> newList = new List<PlayerData>();
        for (int i = 0; i < playerDatas.Count; i++)
        {
            newList.Add(playerDatas[i]);
        }
        newList.Sort(mt);
        return newList[0].level;
    }

	/// <summary>
	/// Both popups need add to be true. The story window shows only once the first guide is
	/// finished.
	/// </summary>
	public static void AddPlayer(bool add, int playerId)
	{
		//弹出角色出场界面
		if (add && SingletonWindow<BornWindow>.Instance != null) {
			SingletonWindow<BornWindow>.Instance.Open(playerId);
		}
		
		//第一次引导完毕弹出角色羁绊
		if(add && !GuideWindow.IsTheFirstGuide()) {
			PlotWindow.Instance().Show(ConfigPlotData.Type.NEW_HERO, 0);
		}
	}

    /// <summary>
    /// Sorts in descending order of level. For example, levels 3 and 7 compare as 7 - 3 = 4, so 7
    /// sorts first.
    /// </summary>
    private static System.Comparison<PlayerData> mt = delegate(PlayerData a, PlayerData b)
    {
        return b.level - a.level;
    };

	public static void SavePlayerDatas()
	{
		DataMgr.SetDatas("Player_PlayerDatasFlag", playerDatas);
	}

	/// <summary>
	/// Does nothing if the character is already owned, so repeated purchase callbacks neither grant
	/// it twice nor log the event twice.
	/// </summary>
	public static void SucceedCreatePlayer(int playerId)
	{
        if (GetPlayerLevel(playerId) > 0) return;
		AddPlayer(playerId);
		ConfigPlayerData config = ConfigPlayerDataMgr.Get(playerId);
        PluginRequest.Instance.OnEvent("角色购买", "购买" + config.name + "成功");
        List<ConfigLoginRewardData> configs = ConfigLoginRewardDataMgr.GetPlayerOrPetReward();
        for (int i = 0; i < configs.Count; i++)
        {
            // Sets the purchase flag only when the bought character is itself a type-1 login
            // reward.
            if (configs[i].type == 1 && configs[i].item_id == playerId)
            {
                signData.Buy_Player_Flag = 1;
                break;
            }
        }
    }

	//是否有可升级或可解锁的英雄
	public static bool CanShowHeroTanHao()
	{
		// Returns on the first hero that is owned, not at max level and affordable to upgrade, or
		// that is unowned and affordable to buy.
		bool tanHao = false;
		List<ConfigPlayerData> heros = ConfigPlayerDataMgr.HeroLists;
		for(int i = 0; i < heros.Count; ++ i)
		{
			int heroId = heros[i].id;
			int heroLv = GetPlayerLevel(heroId);
			if(heroLv > 0) {
				// The max-level check keeps a fully upgraded hero from counting, even if the items
				// for another level are held.
				if(CanPlayerLevelUp(heroId, heroLv) && ConfigPlayerLvDataMgr.GetMaxLv(heroId) != heroLv) {//是否可升级
					tanHao = true;
					break;
				}
			} else if(heroLv == 0) {//是否可解锁
				if(CanBuyPlayer(heroId)) {
					tanHao = true;
					break;
				}
			}
		}
		return tanHao;
	}

	//该角色是否能升级
	public static bool CanPlayerLevelUp(int playerId, int lv)
	{
		// Needs every required item in stock at this level. An empty requirement list yields true.
		bool canUp = true;
		ConfigPlayerLvData config = ConfigPlayerLvDataMgr.GetData(playerId, lv);
		List<ItemData> needItems = config.GetNeedItemData();
		for(int i = 0; i < needItems.Count; ++ i) {
			if(GetItemNum(needItems[i].id) < needItems[i].num) {
				canUp = false;
				break;
			}
		}
		return canUp;
	}
	
	//该角色是否能购买
	public static bool CanBuyPlayer(int playerId)
	{
		// cost[0] is the paying item id and cost[1] the amount needed.
		ConfigPlayerData playerCData = ConfigPlayerDataMgr.Get(playerId);
		return GetItemNum(playerCData.cost[0]) >= playerCData.cost[1];
	}
	
	
	//--------------------------角色流程控制 End-------------------------------


	/// <summary>
	/// -----------------------任务控制--------------------------
	/// </summary>
    /// 必须确保 Add(type为累加类型才需要累加)，Save和Check方法先后顺序一致，不然Check方法中可能会取不到正确数据
	//任务刷新无尽单局得分
	public static void TaskRefleshInfiniteScore(int score)
	{
		// Single-run best score: progress rises only when the new score beats the stored one. It
		// is clamped to the task's max. CompleteTask is reported only when progress crosses max.
		// Example: max 1000, stored 600, score 1500 gives 1000 and reports completion once.
		Logger.Debug("任务刷新无尽单局得分 "+score);
		bool change = false;
		for(int i = 0; i < taskSubItemDatas.Count; ++ i) 
		{
			int taskSubId = taskSubItemDatas[i].id;
			ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
			if(config.trigger.Equals("single_infinite_get_score") && taskSubItemDatas[i].num < score) {
				int cur = taskSubItemDatas[i].num;
				taskSubItemDatas[i].num = Mathf.Clamp(score, 0, taskSubItemDatas[i].max);
				change = true;
				
				if(cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max) {
					PluginRequest.Instance.CompleteTask(config.desc);
					Logger.Debug("CompleteTask "+config.desc);
				}
			}
		}
		// Saves only when some task changed, so runs that set no record do not write or raise the
		// task event.
		if(change) {
			SaveTaskSubDatas();	
		}
	}

	//任务刷新过关单局得分
	public static void TaskRefleshTaskScore(int score)
	{
		// Same best-of rule as the infinite score, but for tasks with the single_level_get_score
		// trigger.
		Logger.Debug("任务刷新关卡单局得分 "+score);
		bool change = false;
		for(int i = 0; i < taskSubItemDatas.Count; ++ i) 
		{
			int taskSubId = taskSubItemDatas[i].id;
			ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
			if(config.trigger.Equals("single_level_get_score") && taskSubItemDatas[i].num < score) {
				int cur = taskSubItemDatas[i].num;
				taskSubItemDatas[i].num = Mathf.Clamp(score, 0, taskSubItemDatas[i].max);
				change = true;
				
				if(cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max) {
					PluginRequest.Instance.CompleteTask(config.desc);
					Logger.Debug("CompleteTask "+config.desc);
				}
			}
		}
		if(change) {
			SaveTaskSubDatas();	
		}
	}

	//拾取道具、击杀怪物
	public static void TaskPickUpItem(List<ItemData> items)
	{
		// Checks every reported item against every task. trigger_args_list[0] holds the item or
		// monster id a task targets, so one report can advance several tasks.
		Logger.Debug("任务刷新拾取物品或者击杀怪物 "+items);
		bool change = false;
		for(int i = 0; i < items.Count; ++ i)
		{
			for(int j = 0; j < taskSubItemDatas.Count; ++ j) {
				int taskSubId = taskSubItemDatas[j].id;
				ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
				if(config.trigger.Equals("total_pickup_item") && items[i].id == config.trigger_args_list[0]) {
					int cur = taskSubItemDatas[j].num;
					// Total pickups accumulate and are clamped at max, so later pickups after
					// completion change nothing.
					taskSubItemDatas[j].num = Mathf.Clamp(taskSubItemDatas[j].num + items[i].num, 0, taskSubItemDatas[j].max);
					change = true;
					
					if(cur < taskSubItemDatas[j].max && taskSubItemDatas[j].num >= taskSubItemDatas[j].max) {
						PluginRequest.Instance.CompleteTask(config.desc);
						Logger.Debug("CompleteTask "+config.desc);
					}
				}

                if (config.trigger.Equals("total_kill_x_monster") && items[i].id == config.trigger_args_list[0])
                {
                    int cur = taskSubItemDatas[j].num;
                    taskSubItemDatas[j].num = Mathf.Clamp(taskSubItemDatas[j].num + items[i].num, 0, taskSubItemDatas[j].max);
                    change = true;

                    if (cur < taskSubItemDatas[j].max && taskSubItemDatas[j].num >= taskSubItemDatas[j].max)
                    {
                        PluginRequest.Instance.CompleteTask(config.desc);
                        Logger.Debug("CompleteTask " + config.desc);
                    }
                }
                // Single-run pickup keeps the best count seen, and only when the new count is
                // higher.
                if (config.trigger.Equals("single_pick_up_item") && items[i].id == config.trigger_args_list[0] && items[i].num > taskSubItemDatas[j].num)
                {
                    int cur = taskSubItemDatas[j].num;
                    taskSubItemDatas[j].num = Mathf.Clamp(items[i].num, 0, taskSubItemDatas[j].max);
                    change = true;

                    if (cur < taskSubItemDatas[j].max && taskSubItemDatas[j].num >= taskSubItemDatas[j].max)
                    {
                        PluginRequest.Instance.CompleteTask(config.desc);
                        Logger.Debug("CompleteTask " + config.desc);
                    }
                }
			}
		}
		if(change) {
			SaveTaskSubDatas();	
		}
	}

	//累计跳跃
	public static void TaskAddJump(int jump) 
	{
		// Counter pattern shared by the following methods: matching tasks add the amount and clamp
		// to max. Completion is reported only on the step that moves a task from below max to max
		// or more. Tasks of other triggers are unchanged, so they cannot cross. Unlike the score
		// methods, the list is saved on every call.
		Logger.Debug("累计跳跃 " + jump);
		for(int i = 0; i < taskSubItemDatas.Count; ++ i) 
		{
			int taskSubId = taskSubItemDatas[i].id;
			int cur = taskSubItemDatas[i].num;
			ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
			if(config.trigger.Equals("total_jump")) {
				taskSubItemDatas[i].num = Mathf.Clamp(taskSubItemDatas[i].num + jump, 0, taskSubItemDatas[i].max);
			}
			if(cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max) {
				PluginRequest.Instance.CompleteTask(config.desc);
				Logger.Debug("CompleteTask "+config.desc);
			}
		}
		SaveTaskSubDatas();
	}

	//累计下滑
	public static void TaskAddRoll(int roll) 
	{
		// Same counter pattern for tasks with the total_roll trigger.
		Logger.Debug("累计下滑 " + roll);
		for(int i = 0; i < taskSubItemDatas.Count; ++ i) 
		{
			int taskSubId = taskSubItemDatas[i].id;
			int cur = taskSubItemDatas[i].num;
			ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
			if(config.trigger.Equals("total_roll")) {
				taskSubItemDatas[i].num = Mathf.Clamp(taskSubItemDatas[i].num + roll, 0, taskSubItemDatas[i].max);
			}
			if(cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max) {
				PluginRequest.Instance.CompleteTask(config.desc);
				Logger.Debug("CompleteTask "+config.desc);
			}
		}
		SaveTaskSubDatas();
	}

	//累计花费金币数
	public static void TaskAddSpendGold(int gold) 
	{
		// Same counter pattern for gold spent. The parameter hides the static gold property inside
		// this method.
		Logger.Debug("累计花费金币数 " + gold);
		for(int i = 0; i < taskSubItemDatas.Count; ++ i) 
		{
			int taskSubId = taskSubItemDatas[i].id;
			int cur = taskSubItemDatas[i].num;
			ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
			if(config.trigger.Equals("total_use_gold")) {
				taskSubItemDatas[i].num = Mathf.Clamp(taskSubItemDatas[i].num + gold, 0, taskSubItemDatas[i].max);
			}
			if(cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max) {
				PluginRequest.Instance.CompleteTask(config.desc);
				Logger.Debug("CompleteTask "+config.desc);
			}
		}
		SaveTaskSubDatas();
	}

	//累计花费钻石数
	public static void TaskAddSpendDiamond(int diamond) 
	{
		// Same counter pattern for diamonds spent. The parameter hides the static diamond
		// property.
		Logger.Debug("累计花费钻石数 " + diamond);
		for(int i = 0; i < taskSubItemDatas.Count; ++ i) 
		{
			int taskSubId = taskSubItemDatas[i].id;
			int cur = taskSubItemDatas[i].num;
			ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
			if(config.trigger.Equals("total_use_diamond")) {
				taskSubItemDatas[i].num = Mathf.Clamp(taskSubItemDatas[i].num + diamond, 0, taskSubItemDatas[i].max);
			}
			if(cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max) {
				PluginRequest.Instance.CompleteTask(config.desc);
				Logger.Debug("CompleteTask "+config.desc);
			}
		}
		SaveTaskSubDatas();
	}

	//累计花费体力
	public static void TaskAddSpendTili(int tili) 
	{
		Logger.Debug("累计花费体力 " + tili);
		for(int i = 0; i < taskSubItemDatas.Count; ++ i) 
		{
			int taskSubId = taskSubItemDatas[i].id;
			int cur = taskSubItemDatas[i].num;
			ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
			if(config.trigger.Equals("total_use_tili")) {
				taskSubItemDatas[i].num = Mathf.Clamp(taskSubItemDatas[i].num + tili, 0, taskSubItemDatas[i].max);
			}
			if(cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max) {
				PluginRequest.Instance.CompleteTask(config.desc);
				Logger.Debug("CompleteTask "+config.desc);
			}
		}
		SaveTaskSubDatas();
	}

    //累计分享游戏
    public static void TaskShareGame()
    {
        // Each call counts as one share, whatever happened before.
        Logger.Debug("累计分享游戏 ");
        for (int i = 0; i < taskSubItemDatas.Count; ++i)
        {
            int taskSubId = taskSubItemDatas[i].id;
            int cur = taskSubItemDatas[i].num;
            ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
            if (config.trigger.Equals("total_share_game"))
            {
                taskSubItemDatas[i].num = Mathf.Clamp(taskSubItemDatas[i].num + 1, 0, taskSubItemDatas[i].max);
            }
            if (cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max)
            {
                PluginRequest.Instance.CompleteTask(config.desc);
                Logger.Debug("CompleteTask " + config.desc);
            }
        }
        SaveTaskSubDatas();
    }
    //累计打开宝箱
    public static void TaskOpenBaoXiang()
    {
        // Each call counts as one opened chest.
        Logger.Debug("累计打开宝箱 ");
        for (int i = 0; i < taskSubItemDatas.Count; ++i)
        {
            int taskSubId = taskSubItemDatas[i].id;
            int cur = taskSubItemDatas[i].num;
            ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
            if (config.trigger.Equals("total_open_baoxiang"))
            {
                taskSubItemDatas[i].num = Mathf.Clamp(taskSubItemDatas[i].num + 1, 0, taskSubItemDatas[i].max);
            }
            if (cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max)
            {
                PluginRequest.Instance.CompleteTask(config.desc);
                Logger.Debug("CompleteTask " + config.desc);
            }
        }
        SaveTaskSubDatas();
    }
    //累计完成无尽次数
    public static void TaskFinishInfiniteTimes()
    {
        // Each call counts as one finished infinite run.
        Logger.Debug("累计完成无尽次数 ");
        for (int i = 0; i < taskSubItemDatas.Count; ++i)
        {
            int taskSubId = taskSubItemDatas[i].id;
            int cur = taskSubItemDatas[i].num;
            ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
            if (config.trigger.Equals("total_infinite_times"))
            {
                taskSubItemDatas[i].num = Mathf.Clamp(taskSubItemDatas[i].num + 1, 0, taskSubItemDatas[i].max);
            }
            if (cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max)
            {
                PluginRequest.Instance.CompleteTask(config.desc);
                Logger.Debug("CompleteTask " + config.desc);
            }
        }
        SaveTaskSubDatas();
    }
    //单局达到X连杀
    public static void TaskCombo(int combo)
    {
        // Best-of rule: a combo only counts if it beats the stored progress. Example: stored 12
        // and combo 9 leaves 12.
        Logger.Debug("单局达到X连杀 "+combo);
        for (int i = 0; i < taskSubItemDatas.Count;++i )
        {
            int taskSubId = taskSubItemDatas[i].id;
            int cur = taskSubItemDatas[i].num;
            ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
            if (config.trigger.Equals("single_combo") && combo > taskSubItemDatas[i].num)
            {
                taskSubItemDatas[i].num = Mathf.Clamp(combo, 0, taskSubItemDatas[i].max);
            }
            if (cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max)
            {
                PluginRequest.Instance.CompleteTask(config.desc);
                Logger.Debug("CompleteTask " + config.desc);
            }
        }
        SaveTaskSubDatas();
    }

    //单局变身次数
    public static void TaskSingleChangeBody(int times)
    {
        // Same best-of rule for transformation counts within one run.
        Logger.Debug("单局变身次数 "+times);
        for (int i = 0; i < taskSubItemDatas.Count;++i )
        {
            int taskSubId = taskSubItemDatas[i].id;
            int cur = taskSubItemDatas[i].num;
            ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
            if (config.trigger.Equals("single_change_body") && times > taskSubItemDatas[i].num)
            {
                taskSubItemDatas[i].num = Mathf.Clamp(times, 0, taskSubItemDatas[i].max);
            }
            if (cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max)
            {
                PluginRequest.Instance.CompleteTask(config.desc);
                Logger.Debug("CompleteTask " + config.desc);
            }
        }
        SaveTaskSubDatas();
    }

    //累计击杀怪物
    public static void TaskTotalKillMonster(int num)
    {
        Logger.Debug("累计击杀怪物 "+num);
        for (int i = 0; i < taskSubItemDatas.Count;++i )
        {
            int taskSubId = taskSubItemDatas[i].id;
            int cur = taskSubItemDatas[i].num;
            ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
            if (config.trigger.Equals("total_kill_monster"))
            {
                taskSubItemDatas[i].num = Mathf.Clamp(taskSubItemDatas[i].num + num, 0, taskSubItemDatas[i].max);
            }
            if (cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max)
            {
                PluginRequest.Instance.CompleteTask(config.desc);
                Logger.Debug("CompleteTask " + config.desc);
            }
        }
        SaveTaskSubDatas();
    }

    //累计释放技能次数
    public static void TaskTotalSkillTimes(int num)
    {
        Logger.Debug("累计释放技能次数 "+num);
        for (int i = 0; i < taskSubItemDatas.Count;++i )
        {
            int taskSubId = taskSubItemDatas[i].id;
            int cur = taskSubItemDatas[i].num;
            ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
            if (config.trigger.Equals("total_skill_times"))
            {
                taskSubItemDatas[i].num = Mathf.Clamp(taskSubItemDatas[i].num + num,0, taskSubItemDatas[i].max);
            }
            if (cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max)
            {
                PluginRequest.Instance.CompleteTask(config.desc);
                Logger.Debug("CompleteTask " + config.desc);
            }
        }
        SaveTaskSubDatas();
    }

    //累计变身X英雄
    public static void TaskTotalChangeXHero(List<ItemData> items)
    {
        // Like TaskPickUpItem: the item id in each entry must equal trigger_args_list[0] of a
        // total_change_x_hero task, and its num is added.
        Logger.Debug("累计变身指定英雄X次 "+items);
        bool change = false;
        for (int i = 0; i < items.Count; ++i)
        {
            for (int j = 0; j < taskSubItemDatas.Count; ++j)
            {
                int taskSubId = taskSubItemDatas[j].id;
                ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
                if (config.trigger.Equals("total_change_x_hero") && items[i].id == config.trigger_args_list[0])
                {
                    int cur = taskSubItemDatas[j].num;
                    taskSubItemDatas[j].num = Mathf.Clamp(taskSubItemDatas[j].num + items[i].num, 0, taskSubItemDatas[j].max);
                    change = true;

                    if (cur < taskSubItemDatas[j].max && taskSubItemDatas[j].num >= taskSubItemDatas[j].max)
                    {
                        PluginRequest.Instance.CompleteTask(config.desc);
                        Logger.Debug("CompleteTask " + config.desc);
                    }
                }
            }
        }
        if (change)
        {
            SaveTaskSubDatas();
        }
    }
    //变身指定英雄击杀X个怪物
    public static void TaskTotalChangeXHeroKillMonster(List<ItemData> items)
    {
        // Same matching as above for tasks with the total_change_x_hero_kill_monster trigger. It
        // saves only if a task changed.
        Logger.Debug("累计变身指定英雄击杀X个怪物 " + items);
        bool change = false;
        for (int i = 0; i < items.Count; ++i)
        {
            for (int j = 0; j < taskSubItemDatas.Count; ++j)
            {
                int taskSubId = taskSubItemDatas[j].id;
                ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
                if (config.trigger.Equals("total_change_x_hero_kill_monster") && items[i].id == config.trigger_args_list[0])
                {
                    int cur = taskSubItemDatas[j].num;
                    taskSubItemDatas[j].num = Mathf.Clamp(taskSubItemDatas[j].num + items[i].num, 0, taskSubItemDatas[j].max);
                    change = true;

                    if (cur < taskSubItemDatas[j].max && taskSubItemDatas[j].num >= taskSubItemDatas[j].max)
                    {
                        PluginRequest.Instance.CompleteTask(config.desc);
                        Logger.Debug("CompleteTask " + config.desc);
                    }
                }
            }
        }
        if (change)
        {
            SaveTaskSubDatas();
        }
    }

    //累计获得金币
    public static void TaskTotalRefleshCoins(int coins)
    {
        // Same counter pattern for coins gained.
        Logger.Debug("累计获得金币 "+coins);
        for (int i = 0; i < taskSubItemDatas.Count; ++i)
        {
            int taskSubId = taskSubItemDatas[i].id;
            int cur = taskSubItemDatas[i].num;
            ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(taskSubId);
            if (config.trigger.Equals("total_coins"))
            {
				taskSubItemDatas[i].num = Mathf.Clamp(taskSubItemDatas[i].num + coins, 0, taskSubItemDatas[i].max);
            }
            if (cur < taskSubItemDatas[i].max && taskSubItemDatas[i].num >= taskSubItemDatas[i].max)
            {
                PluginRequest.Instance.CompleteTask(config.desc);
                Logger.Debug("CompleteTask " + config.desc);
            }
        }
        SaveTaskSubDatas();
    }

	//重置某个任务进度为num
	public static void SetTaskNum(int taskId, int num)
	{
		// Sets progress directly, clamped to the range from 0 to max. It saves only if the task id
		// was found, and only the first task with that id changes.
		for(int i = 0; i < taskSubItemDatas.Count; ++ i) {
			if(taskSubItemDatas[i].id == taskId) {
				taskSubItemDatas[i].num = Mathf.Clamp(num, 0, taskSubItemDatas[i].max);
				SaveTaskSubDatas();
				break;
			}
		}
	}

	//清除所有任务（作弊用）
	public static void ClearAllTasks()
	{
		taskSubItemDatas.Clear();
		SaveTaskSubDatas();
	}

	//直接加特定任务（作弊用）
	public static void AddTask(int pos, int taskId, int cur, int max, int getmask)
	{
		// Inserts at pos, which must lie between 0 and Count. RefleshUnCompleteTasks depends on
		// this to put a new task back in a freed slot.
		taskSubItemDatas.Insert(pos, new TaskItemData(taskId, cur, max, getmask));
		SaveTaskSubDatas();
	}

	//获得已完成任务数
	public static int GetFinishTaskNum()
	{
		// Counts tasks whose progress reached max, whether or not their reward was claimed.
		int n = 0;
		for(int i = 0; i < taskSubItemDatas.Count; ++ i) {
			TaskItemData taskItem = taskSubItemDatas[i];
			if(taskItem.num >= taskItem.max) {
				++ n;
			}
		}
		return n;
	}
	
	//获得完成任务数
	public static int GetCompleteTaskNum()
	{
		// Counts tasks whose reward has been claimed, which differs from the finished count above.
		int n = 0;
		for(int i = 0; i < taskSubItemDatas.Count; ++ i) {
			TaskItemData taskItem = taskSubItemDatas[i];
			if(taskItem.getTask != 0) {
				++ n;
			}
		}
		return n;
	}

	//获得总分
	public static int GetTotalScore()
	{
		// Adds up the configured score of every task in the list, finished or not.
		int n = 0;
		for(int i = 0; i < taskSubItemDatas.Count; ++ i) {
			TaskItemData taskItem = taskSubItemDatas[i];
			n += ConfigDailyQuestDataMgr.Get(taskItem.id).score;
		}
		return n;
	}

	//刷新未完成的每日任务（注：GetTask方法用num，所以必须保证刷新后保存至原位，不能全部移位，不然会导致领取完成任务的UID错乱（内（构造函数）不会重新赋）（扩展：内容中有含数组的需要处理））
    public static void RefleshUnCompleteTasks()
    {
		// The first pass records the type of every finished task and removes its id from the pool,
		// so finished tasks are never drawn again and new draws avoid their types.
		List<int> ids = ConfigDailyQuestDataMgr.GetAll();
		List<int> types = new List<int>();
		for(int i = 0; i < GetTaskNum(); ++ i) {
			if(!CanTaskReflesh(i)) {
				//新加入的不记类型，这样新加入的任务与其他任务可以重复类型
				types.Add(ConfigDailyQuestDataMgr.Get(GetTask(i).id).type);
				ids.Remove(GetTask(i).id);
			}
		}

		// The second pass replaces each unfinished task in place. It removes the task at i and
		// then inserts the drawn one at the same i, so other tasks keep their index. The Exists
		// check makes sure a drawable config remains before the loop starts drawing.
		for(int i = 0; i < GetTaskNum(); ++ i) {
			if(CanTaskReflesh(i) && ids.Exists(delegate(int id) { return IsTaskConfigRandomable(ConfigDailyQuestDataMgr.Get(id), types); })) {
				taskSubItemDatas.RemoveAt(i);//不能交换位置，不然会导致领取完成任务的UID错乱（内不会重新赋）
				while(true)
				{
					// The integer overload of Random.Range excludes its upper bound, so rand is
					// always a valid index into ids.
					int rand = Random.Range(0, ids.Count);
					ConfigDailyQuestData config = ConfigDailyQuestDataMgr.Get(ids[rand]);
					if (IsTaskConfigRandomable(config, types))//新手引导任务中需要过关任务组的过关任务可能不能随机到
					{
						// Recording the chosen type keeps two new tasks from sharing a type, and
						// removing the id prevents a repeat.
						types.Add(config.type);
						ids.RemoveAt(rand);
						AddTask(i, config.id, 0, config.GetMax(), 0);
                        PluginRequest.Instance.BeginTask(config.desc, DCTaskType.DC_Daily);
                        Logger.Debug("BeginTask "+config.desc);
						break;
					}
				}	
			}
		}
    }

    private static bool IsTaskConfigRandomable(ConfigDailyQuestData config, List<int> types)
    {
        // A config is drawable when it is open, its type is not yet used, and, for a positive
        // open_limit, the dungeon with that id has at least one star.
        return config.open != 0 && !types.Contains(config.type) &&
            !(config.open_limit != 0 && config.open_limit > 0 && GetDungeonTotalStar(config.open_limit) <= 0);
    }

    // 奖励是否已领取
    public static bool IsTaskRewardHasGot(int num)
    {
        // num is a position in the task list, not a task id.
        return taskSubItemDatas[num].getTask != 0;
    }

    //是否可以重刷
    public static bool CanTaskReflesh(int num)
    {
        // A task can be swapped out only while its progress is below max.
        return taskSubItemDatas[num].num < taskSubItemDatas[num].max;
    }

    // 设置任务已领取
    public static void SetTaskRewardHasGot(int num)
    {
        // Marks the reward claimed by position and saves, which also raises taskChangeAction.
        taskSubItemDatas[num].getTask = 1;
        SaveTaskSubDatas();
    }

    public static int GetTaskNum()
    {
        return taskSubItemDatas.Count;
    }

    public static TaskItemData GetTask(int index)
    {
        return taskSubItemDatas[index];
    }

	//是否有可以刷的
	public static bool CanRefleshTask()
	{
		for(int i = 0; i < GetTaskNum(); ++ i) {
			if(CanTaskReflesh(i)) {
				return true;
			}
		}
		return false;
	}

    //是否可以领取奖励
    public static bool CanGetTaskReward()
    {
        // True if any finished task still has an unclaimed reward.
        for (int sub = 0; sub < taskSubItemDatas.Count; sub ++)
        {
            TaskItemData sItem = taskSubItemDatas[sub];
            // 已达成且未领取奖励
            if (sItem.num >= sItem.max && sItem.getTask == 0) return true;
        }
        //是否已领取完成的奖励
        if (GetCompleteTaskNum() >= GetTaskNum() && taskData.Got_Task_Reward == 0)
            return true;
        return false;
    }

    public static void SaveTaskSubDatas()
    {
        // Every task save raises taskChangeAction, so listeners refresh after each counter method.
        DataMgr.SetDatas("Player_TaskSubDatasFlag", taskSubItemDatas);
        // 通知任务改变
        if (GameAction.taskChangeAction != null) GameAction.taskChangeAction();
    }

	//-----------------------任务控制 End-------------------------

	//------------------------过关-------------------------------

	//设置关卡起始为第一关
    public static void CheckDungeon()
    {
        // With no records GetDungeonMinMax leaves min at int.MaxValue and max at int.MinValue, so
        // max < min is true and the reset runs.
        int min = 0, max = 0;
        GetDungeonMinMax(ref min, ref max);
        // 无任何过关记录 或者 存储的数据有问题时重置  
        if (dungeonData.cur == 0 || max < min)
        {
            // 返回第一关
            dungeonData.cur = ConfigDungeonDataMgr.GetPTDugeonList(1)[0].id;
            // 清除所有关卡
            ClearDungeon();
            // 设置起始关卡
            SetDungeonStar(dungeonData.cur, 0, 0, 0);
        }
    }

    //设置、获得过关星数和对应奖励领取情况
    public static void SetDungeonStar(int dungeon, int star1, int star2, int star3)
    {
        // Ids without a dungeon config are ignored. Once records exist, only dungeons inside the
        // recorded range can be written, and max may already point one dungeon past the highest
        // record. Example: records 101 to 105 with 105 starred and next_id 106 allow writing 106.
        if (ConfigDungeonDataMgr.Get(dungeon) == null) return;

        int min = 0, max = 0;
        GetDungeonMinMax(ref min, ref max);
        //速通关卡
        if (min <= max)
        {
            if (dungeon <= max && dungeon >= min)
            {
                _SetDungeonStar(dungeon, star1, star2, star3, max);
            }
        }
        else
        {
            _SetDungeonStar(dungeon, star1, star2, star3, max);
        }
    }

    private static void _SetDungeonStar(int dungeon, int star1, int star2, int star3, int max)
    {
        // int.MinValue means there are no records yet, so any dungeon is accepted. Otherwise
        // nothing beyond max is written.
        if (max != int.MinValue && dungeon > max) return;
        // A dungeon without its first star cannot keep the second or third star.
        star2 = star1 == 0 ? 0 : star2;
        star3 = star1 == 0 ? 0 : star3;

        bool set = false;
        for (int i = 0; i < dungeonSubDatas.Count; i++)
        {
            if (dungeonSubDatas[i].dung_id == dungeon)
            {
                dungeonSubDatas[i].dung_st3 = dungeon == max ? 
                    Mathf.Clamp(star3, 0, 1) :
                    Mathf.Clamp(star3, 0, 1);
                dungeonSubDatas[i].dung_st2 = dungeon == max ?
                    Mathf.Clamp(star2, 0, 1) :
                    Mathf.Clamp(star2, 0, 1);
                // Star flags are stored as 0 or 1. Every dungeon below max is forced to star1 = 1,
                // so only the highest reachable dungeon can be stored with its first star unset.
                dungeonSubDatas[i].dung_st1 =  dungeon == max ? 
                    Mathf.Clamp(star1, 0, 1) :
                    Mathf.Clamp(star1, 1, 1);
                set = true;
                break;
            }
        }
        if (!set)
        {
            // A new record follows the same rule. The first record, written while max is
            // int.MinValue, keeps star1 as given.
            dungeonSubDatas.Add(new DungeonSubData(dungeon,
                dungeon == max || max == int.MinValue ? Mathf.Clamp(star1, 0, 1) : Mathf.Clamp(star1, 1, 1),
                dungeon == max || max == int.MinValue ? Mathf.Clamp(star2, 0, 1) : Mathf.Clamp(star2, 0, 1),
                dungeon == max || max == int.MinValue ? Mathf.Clamp(star3, 0, 1) : Mathf.Clamp(star3, 0, 1),
                0));
        }

        SaveDungeonSubDatas();
    }

    /// <summary>
    /// 最高分
    /// </summary>
    /// <param name="dungeonId"></param>
    /// <returns></returns>
	public static int GetMaxScore(int dungeonId)
	{
		// Returns 0 when the dungeon has no record.
		for(int i = 0; i < dungeonSubDatas.Count; ++ i) {
			if(dungeonSubDatas[i].dung_id == dungeonId) {
				return dungeonSubDatas[i].max_score;
			}
		}
		return 0;
	}

    /// <summary>
    /// Only raises the stored best. A dungeon without a record stores nothing, but the list is
    /// saved either way.
    /// </summary>
    public static void SetMaxScore(int dungeonId, int score)
    {
        for (int i = 0; i < dungeonSubDatas.Count; ++i)
        {
            if (dungeonSubDatas[i].dung_id == dungeonId && score > dungeonSubDatas[i].max_score)
            {
                dungeonSubDatas[i].max_score = score;
            }
        }
        SaveDungeonSubDatas();
    }

    /// <summary>
    /// 最高积分排名，但已判断过是否破纪录，所以当前不为0时更新即可
    /// </summary>
    /// <param name="dungeonId"></param>
    /// <returns></returns>
	public static int GetMaxRank(int dungeonId)
	{
		for(int i = 0; i < dungeonSubDatas.Count; ++ i) {
			if(dungeonSubDatas[i].dung_id == dungeonId) {
				return dungeonSubDatas[i].max_rank;
			}
		}
		return 0;
	}

    /// <summary>
    /// Overwrites the rank with no comparison, per the remark above GetMaxRank.
    /// </summary>
    public static void SetMaxRank(int dungeonId, int rank)
    {
        for (int i = 0; i < dungeonSubDatas.Count; ++i)
        {
            if (dungeonSubDatas[i].dung_id == dungeonId)
            {
                dungeonSubDatas[i].max_rank = rank;
            }
        }
        SaveDungeonSubDatas();
    }

    //筛选未解锁关卡的当前关卡，返回最小和最大记录关卡
    public static void GetDungeonMinMax(ref int min, ref int max)
    {
        // min and max start at opposite extremes so the first record sets both. The star total is
        // taken from whichever record currently holds the max.
        min = int.MaxValue;
        max = int.MinValue;
        int maxOverStar = 0;
        for (int i = 0; i < dungeonSubDatas.Count; ++i)
        {
            if (dungeonSubDatas[i].dung_id < min)
            {
                min = dungeonSubDatas[i].dung_id;
            }
            if (dungeonSubDatas[i].dung_id > max)
            {
                max = dungeonSubDatas[i].dung_id;
                maxOverStar = GetDungeonTotalStar(dungeonSubDatas[i].dung_id);
            }
        }
        //最大关卡有通关并且已经不是最后一关的时候就更新最低关卡
        int lastId = 0;
        // Guards the config lookup when there are no records and max is still int.MinValue.
        if (max > 0)
        {
            lastId = ConfigDungeonDataMgr.Get(max).next_id;
        }
        // If the highest recorded dungeon has a star and its next_id exists in config, max moves
        // to that next dungeon, which is how a new dungeon becomes writable.
        if (max != int.MinValue && maxOverStar > 0 && lastId > 0 && ConfigDungeonDataMgr.Get(lastId) != null)
        {
            max = ConfigDungeonDataMgr.Get(max).next_id;
        }
    }

    //获得过关获得星数
    public static int GetDungeonTotalStar(int dungeonId)
    {
        for (int i = 0; i < dungeonSubDatas.Count; ++i)
        {
            if (dungeonSubDatas[i].dung_id == dungeonId)
            {
                // Each flag is 0 or 1, so the total runs from 0 to 3.
                return dungeonSubDatas[i].dung_st1 + dungeonSubDatas[i].dung_st2 + dungeonSubDatas[i].dung_st3;
            }
        }
        return 0;
    }

    public static DungeonSubData GetDungeonData(int dungeonId)
    {
        DungeonSubData subData = dungeonSubDatas.Find(delegate(DungeonSubData x)
        { 
            return x.dung_id == dungeonId; 
        });
        return subData;
    }

    public static bool IsPassStarForDungeon(int dungeonId, int starIndex)
    {
        DungeonSubData subData = GetDungeonData(dungeonId);
        bool flag = false;
        if (subData != null)
        {
            // starIndex 1 to 3 selects a flag. Any other value, or a missing record, gives false.
            if (starIndex == 1)
                flag = subData.dung_st1 != 0 ? true : false;
            else if (starIndex == 2)
                flag = subData.dung_st2 != 0 ? true : false;
            else if (starIndex == 3)
                flag = subData.dung_st3 != 0 ? true : false;
        }
        return flag;
    }

    //设置已领取关卡奖励
    public static void SetDungeonRewardHasGet(int dungeon)
    {
        bool set = false;
        for (int i = 0; i < dungeonSubDatas.Count; ++i)
        {
            // A reward can be marked claimed only on a dungeon that has its first star. It saves
            // only if a record matched.
            if (dungeonSubDatas[i].dung_id == dungeon && dungeonSubDatas[i].dung_st1 != 0)
            {
                dungeonSubDatas[i].get_reward = 1;
                set = true;
                break;
            }
        }
        if (set)
        {
            SaveDungeonSubDatas();
        }
    }

    //通关所有（作弊用）
    public static void PassAllDungeon()
    {
        // Writes in list order. Each starred write can move max to that dungeon's next_id, which
        // lets the next id pass the range check in SetDungeonStar.
        List<ConfigDungeonData> data = ConfigDungeonDataMgr.GetPTDugeonList(1);
        for (int i = 0; i < data.Count; ++i)
        {
            DungeonSubData subData = GetDungeonData(data[i].id);
            if (subData == null || subData.dung_st1 <= 0)
            {
                SetDungeonStar(data[i].id, 1, 0, 0);
            }
        }
        // The last dungeon of list 1 becomes current. dungeonData is changed in memory only.
        dungeonData.cur = data[data.Count - 1].id;
    }

    //清除所有关卡（注：修改关卡，保证可通关，尤其主界面中刷新关卡星数时将范围控制在排好的关卡中）
    public static void ClearDungeon()
    {
        // Saving through SaveDungeonSubDatas also raises dungeonChangeAction.
        dungeonSubDatas.Clear();
        SaveDungeonSubDatas();
    }

	//获得关卡星数总和
	public static int GetAllDungeonStar()
	{
		int n = 0;
		for(int i = 0; i < dungeonSubDatas.Count; ++ i) {
            n += dungeonSubDatas[i].dung_st1 + dungeonSubDatas[i].dung_st2 + dungeonSubDatas[i].dung_st3;
		}
		return n;
	}
    
    public static void SaveDungeonSubDatas()
	{
		// Every dungeon save raises dungeonChangeAction.
		DataMgr.SetDatas("Player_DungeonSubDatasFlag", dungeonSubDatas);
        // 关卡状态改变
        if (GameAction.dungeonChangeAction != null) GameAction.dungeonChangeAction();
	}

	//--------------------------过关------------------------------

	// --------------------------购买-------------------------------
	public static void SetPurchaseData(List<PurchaseData> lists)
	{
		// Upserts by purchase_id, copying the timestamp and count, and saves once.
		for (int i = 0; i < lists.Count; i++) {
			bool add = false;
			for (int j = 0; j < purchaseDatas.Count; j++) {
				if (purchaseDatas[j].purchase_id == lists[i].purchase_id) {
					purchaseDatas[j].buy_timestamp = lists[i].buy_timestamp;								
					purchaseDatas[j].buy_num = lists[i].buy_num;
                    add = true;
					break;
				}
			}
			if (!add) {
				purchaseDatas.Add(new PurchaseData(lists[i].purchase_id, lists[i].buy_timestamp, lists[i].buy_num));
            }
		}
		SavePurchaseDatas();
	}

	/// <summary>
	/// Updating keeps the stored timestamp. Only a new record takes the current clock time.
	/// </summary>
	public static void SetPurchaseData(int id, int num)
	{
		bool add = false;
        for (int i = 0; i < purchaseDatas.Count; i++)
        {
			if (purchaseDatas[i].purchase_id == id) {
				purchaseDatas[i].buy_num = num;
                add = true;
				break;
			}
        }
        if (!add)
        {
			purchaseDatas.Add(new PurchaseData(id,(int)Clock.Instance.seconds, num));
        }
        SavePurchaseDatas();
	}

	/// <summary>
	/// Sets both count and timestamp, for an existing record or a new one.
	/// </summary>
	public static void SetPurchaseData(int id, int timestamp, int num)
	{
		bool add = false;
		for (int i = 0; i < purchaseDatas.Count; i++)
		{
			if (purchaseDatas[i].purchase_id == id) {
				purchaseDatas[i].buy_num = num;
				purchaseDatas[i].buy_timestamp = timestamp;
				add = true;
				break;
			}
		}
		if (!add)
		{
			purchaseDatas.Add(new PurchaseData(id, timestamp, num));
		}
		SavePurchaseDatas();
	}

	public static PurchaseData GetPurchaseDataById(int id)
	{
		// Returns the record itself, so changes to it affect the stored list but are not saved
		// until SavePurchaseDatas runs.
		PurchaseData purchaseData = purchaseDatas.Find(delegate(PurchaseData purchase)
		                                               {
			return purchase.purchase_id == id;
		});
		if (purchaseData != null)
			return purchaseData;
		return null;
	}

	/// <summary>
	/// Resets every purchase record and removes each hero granted by that purchase's gift items,
	/// undoing what was bought. Each RemovePlayer call saves the characters.
	/// </summary>
	public static void ClearAllPurchaseDatas()
	{
		for (int i = 0; i < purchaseDatas.Count; i++)
		{
			purchaseDatas[i].buy_num = 0;
			purchaseDatas[i].buy_timestamp = 0;

			List<ConfigPurchaseData.GiftData> datas = ConfigPurchaseDataMgr.Get(purchaseDatas[i].purchase_id).GetGiftItems();
			for(int j = 0; j < datas.Count; ++ j) {
				if(ConfigPlayerDataMgr.IsHero(datas[j].base_id)) {
					RemovePlayer(datas[j].base_id);
				}
			}
		}
		SavePurchaseDatas();
	}

	public static void SavePurchaseDatas()
	{
		DataMgr.SetDatas("Player_PurchaseDataFlag", purchaseDatas);
	}

    //当前最新的购买时间戳对应的该计费点是否可用
    public static bool PurchaseUsedByBagId(int giftBagId)
    {
        // True only when the bag has a UI config and its purchase config is marked valid.
        ConfigGiftBagUIData uiCData = ConfigGiftBagUIDataMgr.Get(giftBagId);
        if (uiCData != null && ConfigPurchaseDataMgr.Get(uiCData.purchase_id).valid != 0)
            return true;
        return false;        
    }

	//根据计费点重置所有购买次数(年月日清除, 目前用于此)
	public static void ClearPurchaseDataById(int purchaseId)
	{
		// Zeroes every record with this purchase id and saves even if none matched.
		for (int i = 0; i < purchaseDatas.Count; i++)
		{
			if (purchaseDatas[i].purchase_id == purchaseId) {
				purchaseDatas[i].buy_timestamp = 0;
				purchaseDatas[i].buy_num = 0;
			}
		}
		SavePurchaseDatas();
	}

	//判断当前是否可以购买该礼包
	public static bool HasBuyPurchase(int bagId)
	{
		// True means the bag can be bought now.
		ConfigGiftBagUIData uiCData = ConfigGiftBagUIDataMgr.Get(bagId);
		ConfigPurchaseData cData = ConfigPurchaseDataMgr.Get(uiCData.purchase_id);

        Logger.Debug("uiData.cost_type == "+uiCData.cost_type);
        // A missing purchase config blocks the bag only when cost_type is 0. For any other
        // cost_type the quota checks below are skipped and the bag is allowed.
        if (cData == null && uiCData.cost_type == 0)
        {
            Logger.Debug("没有该计费点!");
            return false;
        }

        //当天已购买此礼包则不允许购买
        string key = string.Format("{0}", bagId);
		GiftBagData giftBagData = GetGiftBagDataById(key);
		// Quota type 1 allows one purchase per gift bag record.
		if (giftBagData != null && giftBagData.buy_num >= 1 && cData != null && cData.quota == 1) {
			Logger.Debug("已购买过限购类型为1的该礼包! "+key);
			return false;
		}

        if(cData != null)
        {
            //累计购买上限
            PurchaseData purchaseData = GetPurchaseDataById(cData.id);
            // Quota type 2 caps the total across the purchase record at quota_num. Example:
            // quota_num 3 with buy_num 3 blocks.
            if (purchaseData != null && cData.quota == 2 && purchaseData.buy_num >= cData.quota_num)
            {
                Logger.Debug("已购买过限购类型为2的该礼包! "+key);
                return false;
            }
        }

        return true;
	}

	// --------------------------购买 end-------------------------------

	// --------------------------排行榜-------------------------------
	public static void SetRankDatas(List<RankInfo> datas)
	{
		// Stores the caller's list itself and persists it right away.
		rankDatas = datas;
		DataMgr.SetDatas("Player_RankDataFlag", rankDatas);
	}

	public static List<RankInfo> GetRankDatas()
	{
		return rankDatas;
	}

	//获得包含自己的排行榜数据(将前5名加上自己排行前后2名7个数据组装成新的数据)
	public static List<RankInfo> GetFiveRankDatas(int rank, List<RankInfo> datas)
	{
		// Builds a shortened board of at most five rows around the player's own rank, found by
		// matching rank values.
		List<RankInfo> rankInfos = new List<RankInfo>();
        
        int num = -1;
        for(int i = 0; i < datas.Count; i++)
        {
			if (rank == datas[i].rank)
			{
				num = i;
				break;
			}
        }
		
        // Boards of five rows or fewer are returned whole, as a copy.
        if (datas.Count <= 5)
            return new List<RankInfo>(datas);
        // When the player is not on the board, the result is the top three plus the last two.
        if (num == -1) 
        {
            for (int i = 0; i < 3; i++)
            {
				rankInfos.Add(datas[i]);
            }
            
            for (int i = datas.Count - 2; i < datas.Count; i++)
            {
				rankInfos.Add(datas[i]);
            }
        }
        else if (0 <= num && num <= 3)
        {
            for (int i = 0; i < 5; i++)
            {
				rankInfos.Add(datas[i]);
            }
        }
        else if (datas.Count - 2 <= num && num <= datas.Count)
        {
            for (int i = datas.Count - 5; i < datas.Count; i++)
            {
				rankInfos.Add(datas[i]);
            }
        }
        else 
        {
            // Otherwise it takes a five-row window centred on the player. Example: 20 rows with
            // the player at index 10 gives indices 8 to 12.
            for (int i = num - 2; i < num + 3; i++)
            {
				rankInfos.Add(datas[i]);
            }
        }
        
        return rankInfos;
	}

	//判断自己的分数是否大于自己已上榜的分数
	public static bool BiggerThanLastHighScore(int score, List<RankInfo> datas)
	{
		// Rows belonging to this device are found by SystemInfo.deviceUniqueIdentifier. With no
		// such row the result is true, so a new entrant always counts as improving.
		bool biggerflag = true;
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].device_id == SystemInfo.deviceUniqueIdentifier && score <= datas[i].score)
            {
				biggerflag = false;
				break;
            }
        }
		return biggerflag;
	}
	// --------------------------排行榜 end-------------------------------

	// --------------------------礼包-------------------------------
	public static void SetGiftBagData(List<GiftBagData> lists)
	{
		// Upserts by string id. Opening time, open count and buy count are all copied from the
		// incoming entry.
		for (int i = 0; i < lists.Count; i++) {
			bool set = false;
			for (int j = 0; j < giftBagDatas.Count; j++) {				
				if (giftBagDatas[j].giftBagId.Equals(lists[i].giftBagId)) {
					giftBagDatas[j].open_timestamp = lists[i].open_timestamp ;
					giftBagDatas[j].open_times = lists[i].open_times;
                    giftBagDatas[j].buy_num = lists[i].buy_num;
					set = true;
					break;
				}
			}
			if (!set) {
				giftBagDatas.Add(new GiftBagData(lists[i].giftBagId, lists[i].open_timestamp, lists[i].open_times, lists[i].buy_num));
            }
		}
		SaveGiftBagDatas();
	}

    //设置已购买次数
    public static void SetGiftBagDataBuyNum(string id, int buy_num)
    {
        // A new record gets the current time and an open count of 1 along with the buy count.
        bool set = false;
        for (int i = 0; i < giftBagDatas.Count; i++)
        {
            if (giftBagDatas[i].giftBagId.Equals(id))
            {
                giftBagDatas[i].buy_num = buy_num;
                set = true;
                break;
            }
        }
        if (!set)
        {
			giftBagDatas.Add(new GiftBagData(id, (int)Clock.Instance.seconds, 1, buy_num));
        }
        SaveGiftBagDatas();
    }

	/// <summary>
	/// Changes only the open count. A new record is stamped with the current time and a buy count
	/// of 0.
	/// </summary>
	public static void SetGiftBagData(string id, int opentimes)
	{
		bool set = false;
		for (int i = 0; i < giftBagDatas.Count; i++)
		{
                if (giftBagDatas[i].giftBagId.Equals(id)) {
                    giftBagDatas[i].open_times = opentimes;
                    set = true;
                    break;
                }
		}
		if (!set)
		{
			giftBagDatas.Add(new GiftBagData(id, (int)Clock.Instance.seconds, opentimes, 0));
		}
        SaveGiftBagDatas();
	}

	/// <summary>
	/// Sets the open count and timestamp together. A new record starts with a buy count of 0.
	/// </summary>
	public static void SetGiftBagData(string id, int timestamp, int opentimes)
	{
		bool set = false;
		for (int i = 0; i < giftBagDatas.Count; i++)
		{
			if (giftBagDatas[i].giftBagId.Equals(id)) {
				giftBagDatas[i].open_times = opentimes;
				giftBagDatas[i].open_timestamp = timestamp;
				set = true;
				break;
			}
		}
		if (!set)
		{
			giftBagDatas.Add(new GiftBagData(id, timestamp, opentimes, 0));
		}
		SaveGiftBagDatas();
	}

	public static GiftBagData GetGiftBagDataById(string id)
	{
		GiftBagData giftBagData = giftBagDatas.Find(delegate(GiftBagData giftBag)
		                                            {
                                                        return giftBag.giftBagId.Equals(id);
		});
        if (giftBagData != null)
            return giftBagData;
        return null;
	}
	
	/// <summary>
	/// Resets every bag's counters. For ids with exactly two parts split by '_', it also removes
	/// the heroes granted by the linked purchase and clears that purchase's counters. Other ids are
	/// only reset.
	/// </summary>
	public static void ClearAllGiftBagDatas()
	{
		for (int i = 0; i < giftBagDatas.Count; i++)
		{
			giftBagDatas[i].open_timestamp = 0;
			giftBagDatas[i].open_times = 0;
            giftBagDatas[i].buy_num = 0;

			string[] substr = giftBagDatas[i].giftBagId.Split('_');
			if(substr.Length == 2) {			
				// The first part of the id must parse as an int. uiId holds the purchase_id taken
				// through the default gift and its bundle's UI config.
				int uiId = ConfigGiftBagUIDataMgr.Get(ConfigGiftDefaultDataMgr.Get(int.Parse(substr[0])).bundle_id).purchase_id;
				List<ConfigPurchaseData.GiftData> datas = ConfigPurchaseDataMgr.Get(uiId).GetGiftItems();
				for(int j = 0; j < datas.Count; ++ j) {
					if(ConfigPlayerDataMgr.IsHero(datas[j].base_id)) {
						RemovePlayer(datas[j].base_id);
					}
				}
				ClearPurchaseDataById(uiId);
			}
		}
		SaveGiftBagDatas();
	}

	public static void SaveGiftBagDatas()
	{
		DataMgr.SetDatas("Player_GiftBagDataFlag", giftBagDatas);
	}
	
    //根据关卡和星数设置奖励领取数据
    public static void SetDungeonRewardData(int id, int star, int num)
    {
        // Records are keyed by the pair of dungeon id and star, so each star of a dungeon has its
        // own claim count.
        bool set = false;
        for (int i = 0; i < dungeonRewardDatas.Count; i++)
        {
			if (dungeonRewardDatas[i].dungeon_id == id && dungeonRewardDatas[i].dungeon_star == star) {
				dungeonRewardDatas[i].reward_num = num;
				set = true;
				break;
			}
        }

        if (!set)
		{
            dungeonRewardDatas.Add(new DungeonRewardData(id, star, num));
		}
        SaveDungeonRewardDatas();
    }

    public static DungeonRewardData GetDungeonRewardDataById(int id, int star)
    {
        // Null when no record exists for that dungeon and star pair.
        DungeonRewardData rewardData = dungeonRewardDatas.Find(delegate(DungeonRewardData dungeonRewardData)
                                                               {
                                                                    return dungeonRewardData.dungeon_id == id && dungeonRewardData.dungeon_star == star;
                                                               });
        if (rewardData != null)
            return rewardData;
        return null;
    }

    public static void SaveDungeonRewardDatas()
    {
        DataMgr.SetDatas("Player_DungeonRewardDataFlag", dungeonRewardDatas);
    }

	// --------------------------礼域（系统更新-军师）-------------------------------
	public static int counsellorCount
	{
		get { return counsellorDatas.Count; }
	}

	public static CounsellorData FindCounsellor(int counsellorId)
	{
		return counsellorDatas.Find(delegate(CounsellorData counsellor)
		{
			return counsellor.counsellor_id == counsellorId;
		});
	}

	public static void RemoveCounsellor(int counsellorId)
	{
		// Removes the first match. It saves and raises the counsellor event even when nothing was
		// removed.
		for (int i = 0; i < counsellorDatas.Count; i++)
		{
			if (counsellorDatas[i].counsellor_id == counsellorId) {
				counsellorDatas.RemoveAt(i);
				break;
			}
		}
		SaveCounsellorDatas();
		GameAction.CallCounsellorChangeAction();
	}

	public static void AddCounsellor(int counsellorId)
	{
		// A counsellor needs a level-1 config to be valid. An existing counsellor is left
		// unchanged, so no save, event or plot happens.
		if (ConfigCounsellorDataMgr.Get(counsellorId, 1) == null) return;
		bool flag = FindCounsellor(counsellorId) != null;
        CounsellorData counsellor = null;
		if(!flag)
		{
			counsellor = new CounsellorData(counsellorId, 1);
            counsellorDatas.Add(counsellor);
			SaveCounsellorDatas();
			GameAction.CallCounsellorChangeAction();
            PlotWindow.Instance().Show(ConfigPlotData.Type.NEW_COURSELLER, 0);
		}
	}

	//升级军师，等级不超过最大等级
	public static void LevelupCounsellor(int counsellorId)
	{
		if (ConfigCounsellorDataMgr.Get(counsellorId, 1) == null) return;
		CounsellorData counsellor = FindCounsellor(counsellorId);
		if(counsellor != null)
		{
			// Clamped to the configured max, so levelling at max saves and raises the event
			// without changing anything.
			counsellor.level = Mathf.Clamp(counsellor.level + 1, 1, ConfigCounsellorDataMgr.GetMaxLv(counsellorId));
			SaveCounsellorDatas();
			GameAction.CallCounsellorChangeAction();
		}
	}

	public static int GetDefaultCounsellor()
	{
		// The first counsellor acquired is the default. 0 means none.
		if(counsellorDatas.Count <= 0) {
			return 0;
		}
		return counsellorDatas[0].counsellor_id;
	}

	//获得所有军师数组
	public static List<CounsellorData> GetAllCounsellor()
	{
		// Returns the live list, so changes made by callers bypass SaveCounsellorDatas.
		return counsellorDatas;
	}

	//成功解锁军师
	public static void SucceedCreateCounsellor(int counsellorId)
	{
        // Already-owned counsellors are skipped, so the event and tip are not repeated.
        if (FindCounsellor(counsellorId) != null) return;
		AddCounsellor(counsellorId);
		PluginRequest.Instance.OnEvent("军师购买", "购买" + ConfigCounsellorDataMgr.Get(counsellorId, 1).name + "成功");
		
		//增加军师解锁/升级提示
		if(SingletonWindow<CounsellorWindow>.Instance != null && SingletonWindow<CounsellorWindow>.Instance.IsOpened) {
			SingletonWindow<CounsellorWindow>.Instance.ShowTip(counsellorId);
		}
        if (SingletonWindow<MainWindow>.Instance != null)
        {
            SingletonWindow<MainWindow>.Instance.player.RefleshTaoHao();
        }
	}

	//成功升级军师
	public static void SucceedLevelCounsellor(int counsellorId)
	{
        // Only owned counsellors can level up. The effect and event follow the level change.
        if (FindCounsellor(counsellorId) == null) return;
		LevelupCounsellor(counsellorId);

        if (SingletonWindow<CounsellorWindow>.Instance != null && SingletonWindow<CounsellorWindow>.Instance.IsOpened)
        {
            SingletonWindow<CounsellorWindow>.Instance.PlayLevelupEff();
        }
		PluginRequest.Instance.OnEvent("军师升级", "升级" + ConfigCounsellorDataMgr.Get(counsellorId, 1).name + "成功");
	}

	//清除所有军师
	public static void ClearAllCounsellor()
	{
		counsellorDatas.Clear();
		SaveCounsellorDatas();
	}

	//是否有可以解锁或升级的军师
	public static bool CanCounsellorCreateOrLevelup()
	{
		// Checks whether any owned counsellor can reach its next level. Both the Buy and Fragment
		// ways compare the held amount of item cost[0] with cost[1]. Other ways never count.
		List<CounsellorData> counsellors = GetAllCounsellor();
		for(int i = 0; i < counsellors.Count; ++ i) {
			ConfigCounsellorData config = ConfigCounsellorDataMgr.Get(counsellors[i].counsellor_id, counsellors[i].level+1);
			if(config != null) {
				ConfigCounsellorData.Way way = config.GetWay();
				if (way == ConfigCounsellorData.Way.Buy) {
					if(GetItemNum(config.cost[0]) >= config.cost[1])
						return true;
				}
				else if(way == ConfigCounsellorData.Way.Fragment) {
					if(GetItemNum(config.cost[0]) >= config.cost[1])
						return true;
				}
			}
		}

		//解锁新军师
		if (counsellors.Count > 0) {
            // The next counsellor to unlock is taken as the last owned id plus 1. Example: if the
            // last owned is 3, it checks counsellor 4 at level 1.
            ConfigCounsellorData config = ConfigCounsellorDataMgr.Get(counsellors[counsellors.Count-1].counsellor_id+1, 1);
			if(config != null) {
				ConfigCounsellorData.Way way = config.GetWay();
				if (way == ConfigCounsellorData.Way.Buy) {
					if(GetItemNum(config.cost[0]) >= config.cost[1])
						return true;
				}
				else if(way == ConfigCounsellorData.Way.Fragment) {
					if(GetItemNum(config.cost[0]) >= config.cost[1])
						return true;
				}
			}
		}
		//开启军师新流程
		else {
			// With none owned, the first configured counsellor is checked instead.
			ConfigCounsellorData config = ConfigCounsellorDataMgr.Get(ConfigCounsellorDataMgr.GetFirst(), 1);
			if(config != null) {
				ConfigCounsellorData.Way way = config.GetWay();
				if (way == ConfigCounsellorData.Way.Buy) {
					if(GetItemNum(config.cost[0]) >= config.cost[1])
						return true;
				}
				else if(way == ConfigCounsellorData.Way.Fragment) {
					if(GetItemNum(config.cost[0]) >= config.cost[1])
						return true;
				}
			}
		}
		return false;
	}

	public static void SaveCounsellorDatas()
	{
		DataMgr.SetDatas("Player_CounsellorDatasFlag", counsellorDatas);
	}

	// --------------------------礼域 end-------------------------------
	//玩家是否有可参战的英雄，主要用于判断启动第一个英雄的引导
	public static bool HasHeroCanBattle(int battleId)
	{
		// battleId 0 to 2 selects battle slots heroId1 to heroId3 and hero camp battleId + 1. A
		// filled slot gives false before any hero is checked.
		bool hasHasHeroCanBattle = false;
        if (battleId == 0 && globalData.heroId1 != 0)
            return false;
		if (battleId == 1 && globalData.heroId2 != 0)
			return false;
		if (battleId == 2 && globalData.heroId3 != 0)
			return false;
        for (int i = 0; i < ConfigPlayerDataMgr.HeroLists.Count; i++)
        {
            if (ConfigPlayerDataMgr.HeroLists[i].camp == battleId + 1 && GetPlayerLevel(ConfigPlayerDataMgr.HeroLists[i].id) >= 1)
            {
				hasHasHeroCanBattle = true;
				break;
            }
        }
		return hasHasHeroCanBattle;
	}

    //所有宝箱数据
    public static void SetBoxDatas(List<BoxData> lists)
    {
        // Upserts each box by box_id, copying count and opening time, and saves once.
        for (int i = 0; i < lists.Count; i++)
        {
            bool set = false;
            for (int j = 0; j < boxDatas.Count; j++)
            {
                if (boxDatas[j].box_id == lists[i].box_id)
                {
                    boxDatas[j].box_num = lists[i].box_num;
                    boxDatas[j].box_open_timestamp = lists[i].box_open_timestamp;
                    set = true;
                    break;
                }
            }
            if (!set)
            {
                boxDatas.Add(new BoxData(lists[i].box_id, lists[i].box_num, lists[i].box_open_timestamp));
            }
        }
        SaveBoxDatas();
    }

    //通过ID获取宝箱数据
    public static BoxData GetBoxDataById(int id)
    {
        BoxData boxData = boxDatas.Find(delegate(BoxData box)
        {
            return box.box_id == id;
        });
        if (boxData != null)
            return boxData;
        return null;
    }

	//通过ID获取日常宝箱数量
	public static int GetBoxNumById(int id)
	{
		// Returns 0 for an unknown box. AddItem uses this when adding to the mirrored counts.
		BoxData boxData = boxDatas.Find(delegate(BoxData box)
		                                {
			return box.box_id == id;
		});
		if (boxData != null)
			return boxData.box_num;
		return 0;
	}
	
    //设置单个宝箱数据
    public static void SetBoxData(int id, int num, int timestamp)
    {
        // Sets count and opening time together for an existing box or a new one.
        bool set = false;
        for (int i = 0; i < boxDatas.Count; i++)
        {
            if (boxDatas[i].box_id == id)
            {
                boxDatas[i].box_num = num;
                boxDatas[i].box_open_timestamp = timestamp;
                set = true;
                break;
            }
        }
        if (!set)
        {
            boxDatas.Add(new BoxData(id, num, timestamp));
        }
        SaveBoxDatas();
    }

    /// <summary>
    /// A new box record takes the profile's first-start time as its timestamp.
    /// </summary>
    public static void SetBoxDataNum(int id, int num)
    {
        bool set = false;
        for (int i = 0; i < boxDatas.Count; i++)
        {
            if (boxDatas[i].box_id == id)
            {
                boxDatas[i].box_num = num;
                set = true;
                break;
            }
        }
        if (!set)
        {
            boxDatas.Add(new BoxData(id, num, GameData.globalData.FirstStartUpTimestamp));
        }
        SaveBoxDatas();
    }

    /// <summary>
    /// A new box record from this method starts with a count of 0.
    /// </summary>
    public static void SetBoxDataTime(int id, int timestamp)
    {
        bool set = false;
        for (int i = 0; i < boxDatas.Count; i++)
        {
            if (boxDatas[i].box_id == id)
            {
                boxDatas[i].box_open_timestamp = timestamp;
                set = true;
                break;
            }
        }
        if (!set)
        {
            boxDatas.Add(new BoxData(id, 0, timestamp));
        }
        SaveBoxDatas();
    }

    public static void SaveBoxDatas()
    {
        // This key is the one Init reads box data from.
        DataMgr.SetDatas("PlayerBoxDatasFlag", boxDatas);
    }

	// --------------------------剧情相关 start------------------------------------------
	public static PlotData FindPlot(int plotId)
	{
		// Null when this story has not been recorded.
		return plotDatas.Find(delegate(PlotData plot)
		                      {
			return plot.plot_id == plotId;
		});
	}

	//清空剧情
	public static void ClearPlot()
	{
		plotDatas.Clear();
		SavePlotDatas();
	}

	//增加剧情
	public static void AddPlot(int plotId)
	{
        // Records a story at most once, and saves only when it is new.
        if (FindPlot(plotId) == null)
        {
            plotDatas.Add(new PlotData(plotId));
            SavePlotDatas();
        }
	}

	public static void SavePlotDatas()
	{
		DataMgr.SetDatas("Player_PlotDatasFlag", plotDatas);
	}

	// --------------------------剧情相关 end------------------------------------------

    // --------------------------英雄回收缓冲池 start------------------------------------------

    public static void AddHeroBuffer(int id)
    {
        // Does not check for duplicates, so the same id can be buffered more than once.
        heroBufferDatas.Add(new HeroBufferData(id));
        SaveHeroBufferDatas();
    }

    public static void SaveHeroBufferDatas()
    {
        DataMgr.SetDatas("Player_HeroBufferDatasFlag", heroBufferDatas);
    }

    public static void ClearHeroBufferData(int id)
    {
        // Removes only the first entry with this id, and saves even when none matched.
        for (int i = 0; i < heroBufferDatas.Count; i++)
        {
            if (heroBufferDatas[i].id == id)
            {
                heroBufferDatas.Remove(heroBufferDatas[i]);
                break;
            }
        }
        SaveHeroBufferDatas();
    }

    public static int GetHeroBufferCount()
    {
        return heroBufferDatas.Count;
    }

    public static List<HeroBufferData> HeroBufferDatas
    {
        // Exposes the live list, not a copy.
        get { return heroBufferDatas; }
    }

// --------------------------英雄回收缓冲池 end------------------------------------------
}
