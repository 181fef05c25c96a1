/*
 * One buff row from the buff table, stored by id in ConfigBuffDataMgr; its fields are filled from
 * the table through ConfigManager.GetAllConfig.
 */
using UnityEngine;

public class ConfigBuffData : ConfigBase
{
    public int id;
    public string name;
    public int type;
    public float duration;
    public float value;
    public int overlap;
    public int mutex;
    public int flags;
    public int[] end_buffs;
    public string desc;
    public string icon;
    public int effect_pos;
    public string effect;                   // "path scale" eg: "Prefabs/Effects/yuanbao 2"    "Prefabs/Effects/xiaoxiaole_on_hero_01 1"
    public string camera_effect;            //Buff显示的相机滤镜特效 eg: ""    
    public int soundId;                       //Buff相关音效
    public int voice;                       //Buff相关语音
}
