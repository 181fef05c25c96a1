/*
 * Holds one plot row. GetCondition casts the raw condition integer to the Type enum, so a
 * condition outside 1 to 5 yields an unnamed enum value rather than an error.
 */
using System;
using UnityEngine;

/// <summary>  
/// 配置文件：剧情data
/// </summary>  
public class ConfigPlotData : ConfigBase
{
    /// <summary>  
    /// 剧情类型 是新手 新英雄 新商品
    /// </summary>  
    public enum Type
    {
        FIRST_OPEN_GAME = 1,
        NEW_HERO = 2,
        NEW_COURSELLER = 3,
        DUNGEON_DETAIL = 4,
        DUNGEON_END = 5
    }

    public int id;
    public int next_id;
    public int play_type;
    public int condition;
    public int[] detail;
    public int ignore_value;
    public int gut_type;
    public string tex_id;
    public string tex_name;
    public int[] direction;
    public string laber;
    public int lab_speed;

    public ConfigPlotData.Type GetCondition()
    {
        return (ConfigPlotData.Type)condition;
    }
}
