/*
 * Holds one purchase row whose item field carries JSON text, with helpers that parse item again on
 * every call. The single-item helpers read base_id and num from the top-level object. GetGiftItems
 * reads an item array of base_id and num entries into GiftData values and defaults a missing num
 * to 1. GetFirstItemId and GetFirstItemNum take the first entry of that array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeTitans.JSon;


/// <summary>  
/// 配置文件：商品data
/// </summary>  
public class ConfigPurchaseData : ConfigBase
{
    public struct GiftData
    {
        public int base_id;
        public int num;

        public GiftData(int base_id, int num)
        {
            this.base_id = base_id;
            this.num = num;
        }
    }

    public int id;
    public string app_product_id;
    public int platform;
    public int main_type; //操作类型（1-普通运营，2-限时礼包，3-体卷商品，4-体卷团购，5-初始收藏）

    public int type; //用来命令
    public int[] reward_group_id;
    public int price_type;
    public int price;
    public int init_price;
    public string desc;
    public int purchase_desc_flag;
    public int shop_desc_flag;
    public string name;
    public string item;
    public string first_item;
    public string icon;
    public string hot_icon;
    public int sort_index;
    public int valid;
    public int quota;
    public int quota_num;
    public int counttime;
    
    public string sp_title;

    public bool Valid()
    {
        // Only a value of exactly 1 counts as valid. 0, 2 or any other number does not.
        return valid == 1;
    }

    public string GetRewardByBaseID()
    {
        IJSonReader reader = new JSonReader();
        IJSonObject jsonObject = reader.ReadAsJSonObject(item);
        if (jsonObject.Contains("base_id"))
        {
            return jsonObject["base_id"].StringValue;
        }

        return string.Empty;
    }

    public int GetItemId()
    {
        IJSonReader reader = new JSonReader();
        
        IJSonObject jsonObject = reader.ReadAsJSonObject(item);
        if (jsonObject.Contains("base_id"))
        {
            int tmp = 0;

            // base_id is read as text and parsed, so a non-numeric base_id returns 0, the same as
            // a missing one.
            if (int.TryParse(jsonObject["base_id"].StringValue, out tmp))
            {
                return tmp;
            }
        }
        
        return 0;
    }

    /// <summary>
    /// Returns the same value as GetRewardByBaseID.
    /// </summary>
    public string GetItemIdToString()
    {
        IJSonReader reader = new JSonReader();

        IJSonObject jsonObject = reader.ReadAsJSonObject(item);
        if (jsonObject.Contains("base_id"))
        {
            return jsonObject["base_id"].StringValue;
        }

        return string.Empty;
    }

    public int GetItemNum()
    {
        IJSonReader reader = new JSonReader();

        IJSonObject jsonObject = reader.ReadAsJSonObject(item);
        if (jsonObject.Contains("num"))
        {
            // A missing num gives 0 here, unlike GetGiftItems, where a missing num becomes 1.
            return jsonObject["num"].Int32Value;
        }

        return 0;
    }

    public int GetFirstItemId()
    {
        List<GiftData> list = GetGiftItems();
        // Null means item has no item array. A present array must hold at least one entry for
        // element 0 to be read.
        if (list != null)
        {
            return list[0].base_id;
        }

        return 0;
    }

    public int GetFirstItemNum()
    {
        List<GiftData> list = GetGiftItems();
        if (list != null)
        {
            return list[0].num;
        }

        return 0;
    }
    
    public List<GiftData> GetGiftItems()
    {
        List<GiftData> products = new List<GiftData>();
        int basID = 0;
        int basNum = 0;

        IJSonReader reader = new JSonReader();
        IJSonObject jsonObject = reader.ReadAsJSonObject(item);
        if (jsonObject.Contains("item"))
        {
            for (int i = 0; i < jsonObject["item"].Count; i++)
            {
                // Each entry must have a base_id. Its text form goes through int.Parse, which
                // throws on non-numeric text.
                basID = int.Parse(jsonObject["item"][i]["base_id"].ToString());
                if (jsonObject["item"][i].Contains("num"))
                {
                    basNum = int.Parse(jsonObject["item"][i]["num"].ToString());
                }
                else
                {
                    basNum = 1;
                }

                products.Add(new GiftData(basID, basNum));

            }
            return products;
        }

        // Null, not an empty list, signals that item has no item key. The first-item helpers test
        // for this.
        return null;
    }
    
}
