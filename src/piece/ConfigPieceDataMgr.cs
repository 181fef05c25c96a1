/*
 * Caches piece rows by id. Load reads ConfigManager's rows and passes each through Add, which
 * replaces an earlier row that has the same id. Get triggers Load while the dictionary is still
 * null and returns null for an unknown id.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>  
/// 配置文件：碎片管理
/// </summary>  
public static class ConfigPieceDataMgr
{
    static Dictionary<int, ConfigPieceData> _pieceDataDict;
    
    public static void Add(ConfigPieceData data)
    {
        if (_pieceDataDict == null)
        {
            _pieceDataDict = new Dictionary<int, ConfigPieceData>();
        }
        
        // Assigning through the indexer replaces the earlier row, so for duplicate ids the last
        // row in table order wins.
        if (_pieceDataDict.ContainsKey(data.id))
        {
            _pieceDataDict[data.id] = data;
        }
        else
        {
            _pieceDataDict.Add(data.id, data);
        }
    }
    
    public static ConfigPieceData Get(int id)
    {
        if (_pieceDataDict == null)
        {
            Load();
        }
        
        if (_pieceDataDict.ContainsKey(id))
        {
            return _pieceDataDict[id];
        }

        return null;
    }
    
    
    public static void Load()
    {
        // With an empty table no Add runs, so the dictionary stays null and the next Get calls
        // Load again.
        if (_pieceDataDict == null)
        {
            ConfigPieceData[] pieceDatas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigPieceData>();
            if (pieceDatas != null && pieceDatas.Length > 0)
            {
                for (int i = 0; i < pieceDatas.Length; i++)
                {
                    Add(pieceDatas[i]);
                }
            }
            else
            {
                Logger.Debug("Piece列表数据为null。");
            }
        }
    }

    
}
