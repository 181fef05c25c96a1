/*
 * Holds one level row for a player and turns its paired arrays into ItemData objects.
 * GetNeedItemData pairs need_item[i] with need_item_num[i] by index, so need_item_num must be at
 * least as long as need_item. ItemAddTime is a nested holder for a type and a float value.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>  
/// 配置文件：角色等级data
/// </summary>  
public class ConfigPlayerLvData : ConfigBase
{
    public int id;
    public int base_id;
    public int lv;
    public int gold;
    public int hp;
    public int star;
    public int attack;
    public int defense;
    public int need_diamond_maxlv;
    public int change_pay;
    public int[] need_item;
    public int[] need_item_num;

    public List<ItemData> GetNeedItemData()
    {
        List<ItemData> needitem = new List<ItemData>();
        for (int i=0;i< need_item.Length;i++)
        {
            needitem.Add(new ItemData(need_item[i], need_item_num[i]));
        }
        return needitem;
    }
    public class ItemAddTime
    {
        public ItemAddTime(int _type, float _value)
        {
            type = _type;
            value = _value;
        }
        public int type;
        public float value;
    }
}
