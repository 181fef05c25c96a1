/*
 * Defines a player config row plus ReturnConversion, a small holder for three parsed integers.
 * Init must run after the row's fields are filled. It parses the return_conversion JSON string
 * into returnConversion, and for rows whose get_way is FragmentOrBuy it copies cost[0] into
 * fragment_id. The audio helpers read ids from the audio array by random, first or second
 * position.
 */
using System;
using UnityEngine;
using CodeTitans.JSon;

public class ReturnConversion
{
    public ReturnConversion(int base_id, int num, int fragment_num)
    {
        this.base_id = base_id;
        this.num = num;
        this.fragment_num = fragment_num;
    }

    public int base_id;
    public int num;
    public int fragment_num;
}

public class ConfigPlayerData : ConfigBase
{
    public enum GetWay
    {
        SignOrBuy = 1,           // 签到 和  金钟
        Buy = 2,                 // 金钟
        FragmentOrBuy = 3,       // 碎片 和 金钟
    }
    
    public int id;
    public string name;
    public string eng_name;
    public int get_way;
    public int can_get_from_shop;
    public int[] cost;
    public int[] return_cost;
    public int fragment_id;
    public string return_conversion;
    public string avatar;
    public int gift_avatar;
    public string change_effect;
    public string icon;
    public string icon_card;
    public string model;
    public string city_model;
    public string desc;
    public float[] city_offset;
    public int display;
    public int sort_id;
    public int[] save_cost;
    public int save_flag;
    public string save_icon;
    // 类型为  英雄 1  或者 军师 2
    public int type;

    public int camp;
    public int[] audio;
    //0:默认 可正常获取 1：下架 获取途径失效 2：碎片状态确认
    public int statu;
    /// <summary>
    /// Stays null unless return_conversion holds all three keys: base_id, num and fragment_num.
    /// </summary>
    public ReturnConversion returnConversion;


    public void Init()
    {
        GetReturnConversion();
        if (getway() == GetWay.FragmentOrBuy)
        {
            // Overwrites any fragment_id from the table. Here cost must hold at least one element.
            fragment_id = cost[0];
        }
    }

    public ConfigPlayerData.GetWay getway()
    {
        return (ConfigPlayerData.GetWay)get_way;
    }

    public void GetReturnConversion()
    {
        IJSonReader reader = new JSonReader();
        
        IJSonObject jsonObject = reader.ReadAsJSonObject(return_conversion);
        // All three keys must be present. A JSON object that lacks any of them leaves
        // returnConversion unchanged.
        if (jsonObject.Contains("base_id") && jsonObject.Contains("num") && jsonObject.Contains("fragment_num"))
        {
            returnConversion = new ReturnConversion( jsonObject["base_id"].Int32Value, jsonObject["num"].Int32Value,jsonObject["fragment_num"].Int32Value);
        }
    }

    public int GetRandomAudioId()
    {
        int num = Utils.Rnd(0, audio.Length);
        return audio[num];
    }
    public int GetFirstAudioId()
    {
        // Needs at least one audio entry. GetSecondAudioId below needs at least two.
        return audio[0];
    }
    public int GetSecondAudioId()
    {
        return audio[1];
    }
}
