/*
 * Caches visible player rows by id and derives two sorted views from them. Load runs while the
 * dictionary is null: it skips rows with display 0, calls Init on each kept row and adds it by id.
 * Players holds type 1 rows sorted by sort_id, and HeroLists holds type 2 rows sorted by camp and
 * then sort_id. Each view is built on first access and then kept, so rows added afterwards are not
 * reflected in it. Many lookups, by icon, fragment, level or ownership, scan one of these lists
 * instead of the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>  
/// 配置文件：角色信息管理
/// </summary>  
public static class ConfigPlayerDataMgr
{
    /// <summary>
    /// Holds only rows whose display is not 0, because Load skips the rest. Stays null until the
    /// first Add.
    /// </summary>
    static Dictionary<int, ConfigPlayerData> _playerDataDict;
    
    public static void Add(ConfigPlayerData data)
    {
        if (_playerDataDict == null)
        {
            _playerDataDict = new Dictionary<int, ConfigPlayerData>();
        }
        
        // A repeated id replaces the earlier row, so the last one in table order wins.
        if (_playerDataDict.ContainsKey(data.id))
        {
            _playerDataDict[data.id] = data;
        }
        else
        {
            _playerDataDict.Add(data.id, data);
        }
    }

    public static ConfigPlayerData Get(int id)
    {
        if (_playerDataDict == null)
        {
            Load();
        }
        
        if (_playerDataDict.ContainsKey(id))
        {
            return _playerDataDict[id];
        }

        return null;
    }

    /// <summary>
    /// Returns the cached dictionary object itself, not a copy, so a caller's changes are seen by
    /// every later lookup.
    /// </summary>
    public static Dictionary<int, ConfigPlayerData> GetAllData()
    {
        if (_playerDataDict == null)
        {
            Load();
        }

        return _playerDataDict;
    }

    /// <summary>
    /// Cache for Players. It is null until the property is first read and is never rebuilt after
    /// that.
    /// </summary>
    static List<ConfigPlayerData> _players;
    public static List<ConfigPlayerData> Players
    {
        get
        {
            if(_players==null)
            {
                if (_playerDataDict == null)
                {
                    Load();
                }

                List<ConfigPlayerData> players = new List<ConfigPlayerData>(_playerDataDict.Values);

                List<ConfigPlayerData> working = new List<ConfigPlayerData>();
                for (int i = 0; i < players.Count; i++)
                {
                    // Keeps only type 1 rows here. Type 2 rows go to HeroLists instead.
                    if (players[i].type == 1 && players[i].display != 0)
                    {
                        working.Add(players[i]);
                    }
                }

                working.Sort((ConfigPlayerData a, ConfigPlayerData b) =>
                {
                    // Subtraction gives ascending sort_id order. Example: sort_id 3 against 7
                    // returns -4, so the row with 3 comes first.
                    return a.sort_id - b.sort_id;
                });
                _players = working;
            }
            return _players;
        }
    }
    
    static List<ConfigPlayerData> _heroLists;
    public static List<ConfigPlayerData> HeroLists
    {
        get
        {
            if (_heroLists == null)
            {
                if (_playerDataDict == null)
                {
                    Load();
                }

                List<ConfigPlayerData> players = new List<ConfigPlayerData>(_playerDataDict.Values);

                List<ConfigPlayerData> working = new List<ConfigPlayerData>();
                for (int i = 0; i < players.Count; i++)
                {
                    if (players[i].type == 2 && players[i].display != 0)
                    {
                        working.Add(players[i]);
                    }
                }

                working.Sort((ConfigPlayerData a, ConfigPlayerData b) =>
                {
                    
                    // Orders by camp first and breaks ties by sort_id. Example: camp 1 sort 5
                    // precedes camp 1 sort 9, and both precede any camp 2 row.
                    int value = a.camp - b.camp;
                    if (value == 0)
                    {
                        value = a.sort_id - b.sort_id;
                    }

                    return value;

                });
                _heroLists = working;
            }

            return _heroLists;
        }
    }
    public static List<int> GetNotOwnPlayers()
    {
        if (_playerDataDict == null)
        {
            Load();
        }
        
        List<int> notOwnHeros =new List<int>();
        // Only type 1 rows from Players are checked. A GameData.GetPlayerLevel of 0 or below
        // counts as not owned.
        var herosList = Players;
        for (int i = 0; i < herosList.Count; i++)
        {
            if (GameData.GetPlayerLevel(herosList[i].id) <= 0)
            {
                notOwnHeros.Add(herosList[i].id);
            }
        }
        return notOwnHeros;
    }
    
    /// <summary>
    /// Filters HeroLists, so within one camp the result keeps sort_id order.
    /// </summary>
    public static List<ConfigPlayerData> GetHeroListByCamp(int camp)
    {
        var herosList = HeroLists;
        var working = new List<ConfigPlayerData>();
        for (int i=0;i < herosList.Count; i++)
        {
            if (herosList[i].camp == camp)
            {
                working.Add(herosList[i]);
            }
        }

        return working;
    }

    /// <summary>
    /// Precondition: Players must hold at least one row, because element 0 seeds the minimum.
    /// </summary>
    public static int GetPlayerMinID()
    {
        int min = Players[0].id;
        for (int i = 1; i < Players.Count; i++) min = Math.Min(min, Players[i].id);
        return min;
    }
    
    public static int GetPlayerMaxID()
    {
        int max = Players[0].id;
        for (int i = 1; i < Players.Count; i++) max = Math.Max(max, Players[i].id);
        return max;
    }
    
    public static int GetPlayerIdByIcon(string icon)
    {
        if (_playerDataDict == null)
        {
            Load();
        }
        
        List<ConfigPlayerData> customers = Players;
        for (int i = 0; i < customers.Count; i++)
        {
            // Returns the first match in sort_id order. A result of 0 means no type 1 row has this
            // icon.
            if (customers[i].icon.Equals(icon))
            {
                return customers[i].id;
            }
        }

        return 0;
    }

    /// <summary>
    /// Searches only Players, so a type 2 id yields null even when Get would find it.
    /// </summary>
    public static ConfigPlayerData GetPlayerDataById(int id)
    {
        return Players.Find((ConfigPlayerData player) =>
        {
            return player.id == id;
        });
    }

    public static ConfigPlayerData GetByFragmentId(int id)
    {
        if (_playerDataDict == null)
        {
            Load();
        }

        List<ConfigPlayerData> customers = Players;
        for (int i = 0; i < customers.Count; i++)
        {
            if (customers[i].fragment_id == id)
            {
                // A fragment match also requires get_way 4 or 6. Other rows that share the
                // fragment_id are passed over.
                if (customers[i].get_way == 4 || customers[i].get_way == 6)
                {
                    return customers[i];
                }
            }
        }

        return null;
    }

    public static Dictionary<int,int> GetLevelPlayer()
    {
        if (_playerDataDict == null)
        {
            Load();
        }

        Dictionary<int, int> dict = new Dictionary<int, int>();
        List<ConfigPlayerData> customers = Players;
        for (int i = 0; i < customers.Count; i++)
        {
            // Maps cost[0] to the player id for get_way 5 rows. Two such rows with the same
            // cost[0] make Dictionary.Add throw.
            if (customers[i].get_way == 5)
            {
                dict.Add(customers[i].cost[0],customers[i].id);
            }
        }

        return dict;
    }

    /// <summary>
    /// This is only a range test, so any id between the lowest and highest Players id passes even
    /// if no row has it. Example: with ids 1001 and 1005 only, 1003 still counts as a player.
    /// </summary>
    public static bool IsPlayer(int playerId)
    {
        if (playerId >= GetPlayerMinID() && playerId <= GetPlayerMaxID())
        {
            return true;
        }

        return false;
    }



    
    /// <summary>
    /// Same precondition as GetPlayerMinID, applied to HeroLists.
    /// </summary>
    public static int GetHeroMinID()
    {
        int min = HeroLists[0].id;
        for (int i = 1; i < HeroLists.Count; i++) min = Math.Min(min, HeroLists[i].id);
        return min;
    }

    public static int GetHeroMaxID()
    {
        int max = HeroLists[0].id;
        for (int i = 1; i < HeroLists.Count; i++) max = Math.Max(max, HeroLists[i].id);
        return max;
    }
    
    /// <summary>
    /// Unlike IsPlayer, checks the dictionary, so any kept row of either type counts.
    /// </summary>
    public static bool IsHero(int heroId)
    {
        if (_playerDataDict == null)
        {
            Load();
        }

        return _playerDataDict.ContainsKey(heroId);
    }
    
    public static List<int> GetNotOwnHeros()
    {
        if (_playerDataDict == null)
        {
            Load();
        }
        
        List<int> notOwnHeros =new List<int>();
        var herosList = HeroLists;
        for (int i = 0; i < herosList.Count; i++)
        {
            if (GameData.GetPlayerLevel(herosList[i].id) <= 0)
            {
                notOwnHeros.Add(herosList[i].id);
            }
        }
        return notOwnHeros;
    }

    public static ConfigPlayerData GetHeroDataById(int id)
    {
        return HeroLists.Find((ConfigPlayerData hero) =>
        {
            return hero.id == id;
        });
    }
    
    public static void Load()
    {
        if (_playerDataDict == null)
        {
            ConfigPlayerData[] playerDatas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigPlayerData>();
            if (playerDatas != null && playerDatas.Length > 0)
            {
                for (int i = 0; i < playerDatas.Length; i++)
                {
                    // Hidden rows are dropped before Init, so they are neither parsed nor stored.
                    if (playerDatas[i].display == 0)
                    {
                        continue;
                    }
                    // Init parses return_conversion and may reset fragment_id. It must therefore
                    // run before Add and before the list caches read the row.
                    playerDatas[i].Init();
                    Add(playerDatas[i]);
                }
            }
            else
            {
                Logger.Debug("角色信息配置表数据为null。");
            }
        }
    }

    
}
