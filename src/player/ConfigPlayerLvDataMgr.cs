/*
 * Caches level rows by id and answers per-player level queries. A row's id encodes its owner and
 * its level as baseId * 1000 + lv, and GetData rebuilds that id to find a row. GetMaxLv probes
 * levels 1, 2, 3 and so on until a lookup fails. GetMaxStar and GetCanMaxLevelupLevelAndGold build
 * on GetMaxLv and GetData, while GetMaxLife checks rows against ConfigPlayerDataMgr.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>  
/// 配置文件：角色等级管理
/// </summary>  
public static class ConfigPlayerLvDataMgr
{
    static Dictionary<int, ConfigPlayerLvData> _playerLvDataDict;

    public static int GetMaxLv(int playerId)
    {
        if (_playerLvDataDict == null)
        {
            Load();
        }
        ConfigPlayerLvData data = null;
        int level = 1;
        // Levels must run without gaps from 1. With rows for levels 1, 2 and 4, the probe stops at
        // 3 and returns 2, and a player with no level 1 row gets 0.
        while (true)
        {
            data = GetData(playerId, level);
            if (data == null)
                return level - 1;
            level += 1;
        }
    }
    public static void Add(ConfigPlayerLvData data)
    {
        if (_playerLvDataDict == null)
        {
            _playerLvDataDict = new Dictionary<int, ConfigPlayerLvData>();
        }
        
        // A duplicate id keeps the last row read.
        if (_playerLvDataDict.ContainsKey(data.id))
        {
            _playerLvDataDict[data.id] = data;
        }
        else
        {
            _playerLvDataDict.Add(data.id, data);
        }
    }

    public static ConfigPlayerLvData Get(int id)
    {
        if (_playerLvDataDict == null)
        {
            Load();
        }
        
        if (_playerLvDataDict.ContainsKey(id))
        {
            return _playerLvDataDict[id];
        }

        return null;
    }

    public static ConfigPlayerLvData GetData(int baseId, int lv)
    {
        if (_playerLvDataDict == null)
        {
            Load();
        }
        
        // Example: baseId 12 and lv 7 give id 12007. lv is expected below 1000, since lv 1000 for
        // baseId 12 gives 13000, the id of baseId 13 at level 0.
        int id = baseId * 1000 + lv;
        if (_playerLvDataDict.ContainsKey(id))
        {
            return _playerLvDataDict[id];
        }
        
        return null;
    }
    
    public static int GetMaxLife()
    {
        if (_playerLvDataDict == null)
        {
            Load();
        }

        // Starts at 0, so the result is 0 when no row qualifies.
        int maxNum = 0;
        List<ConfigPlayerLvData> playerLvs = new List<ConfigPlayerLvData>(_playerLvDataDict.Values);

        ConfigPlayerData playerData = null;
        for (int i = 0; i < playerLvs.Count; i++)
        {
            // A row counts only if its owner is found in ConfigPlayerDataMgr. Owners with display
            // 0 are absent there because that manager's Load skips them.
            playerData = ConfigPlayerDataMgr.Get(playerLvs[i].base_id);
            if (playerData != null)
            {
                if (playerData.display != 0)
                {
                    if (playerLvs[i].hp > maxNum)
                    {
                        maxNum = playerLvs[i].hp;
                    }
                }
            }
        }

        return maxNum;
    }

    public static int GetMaxPoint()
    {
        if (_playerLvDataDict == null)
        {
            Load();
        }

        int maxNum = 0;
        List<ConfigPlayerLvData> playerLvs = new List<ConfigPlayerLvData>(_playerLvDataDict.Values);

        ConfigPlayerData playerData = null;
        for (int i = 0; i < playerLvs.Count; i++)
        {
            playerData = ConfigPlayerDataMgr.Get(playerLvs[i].base_id);
            if (playerData != null)
            {
                if (playerData.display != 0)
                {
                    maxNum = 0;
                }
            }
        }

        return maxNum;
    }

    public static int GetMaxStar(int baseId)
    {
        int maxLv = GetMaxLv(baseId);
        ConfigPlayerLvData configPlayerLvData = GetData(baseId, maxLv);
        if (configPlayerLvData != null)
        {
            return configPlayerLvData.star;
        }

        // -1 means there is no level row at the found max level, such as when GetMaxLv returns 0
        // and no row has id baseId * 1000.
        return -1;
    }
    
    public static void GetCanMaxLevelupLevelAndGold(int playerId, int curLevel, System.Action<int, int, int> cb)
    {
        int maxLevel = GetMaxLv(playerId);
        ConfigPlayerLvData configPlayerLvData = null;
        int gold = 0;
        // Sums gold for each level from curLevel through maxLevel inclusive. Example: curLevel 3,
        // maxLevel 5 and gold 10, 20, 30 give 60. The callback's third argument is fixed at 0.
        for (int i = curLevel; i <= maxLevel; i++)
        {
            configPlayerLvData = GetData(playerId, i);
            gold += configPlayerLvData.gold;
        }
        
        cb.Invoke(maxLevel, gold, 0);
    }


    public static bool hasPassLevel(int level)
    {
        // A level counts as passed when GameData.GetDungeonTotalStar reports more than 0 stars for
        // it.
        return GameData.GetDungeonTotalStar(level)>0;
    }
    public static void Load()
    {
        if (_playerLvDataDict == null)
        {
            ConfigPlayerLvData[] playerLvDatas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigPlayerLvData>();
            if (playerLvDatas != null && playerLvDatas.Length > 0)
            {
                for (int i = 0; i < playerLvDatas.Length; i++)
                {
                    Add(playerLvDatas[i]);
                }
            }
            else
            {
                Logger.Debug("角色等级信息配置表数据为null。");
            }
        }
    }

}
