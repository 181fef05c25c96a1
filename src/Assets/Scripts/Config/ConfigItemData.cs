/*
 * Declares the fields of one item configuration row: name and type, pickup bonuses, buffs, a
 * conversion id, display assets, hit effects and sounds, bag settings and price.
 */
using UnityEngine;
public class ConfigItemData :ConfigBase
{
	public int id;
    public string name;
    public int type;
    public int sub_type;
    public int score_add;   //道具分数加成
    public int gold_add;    //道具金币加成
    public int hp_add;      //道具血量加成
    public float energy_add;   //道具能量加成
    public int attract;     //是否吸引
    public int[] buffs;
    public int conv_id;
    public string desc;
    public string model;
    public string icon;
    public int score_hud;
    public int hit_flags;
    public string hit_effect;
    public string hit_ui_effect;
    public int hit_soundfx;
    public int hit_sound_flag;
    public float snd_trigger_dist;
    public int bag_type;
    public int bag_goto;
    public int price;

    public ConfigItemData()
    {
    }
}
