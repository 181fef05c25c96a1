/*
 * Cost row for one refresh count, stored by id in its manager.
 */
using UnityEngine;
using CodeTitans.JSon;

public class ConfigDailyQuestRefleshCostData : ConfigBase
{
    public int id;              //刷新次数(0次代表第一次购买，任何参数表的1代表第二次购买，其余以此类推)
    public int[] cost;          //购买物品的花费
}
