/*
 * One weighted choice of buff for an item, drawn from by
 * ConfigBlessDataMgr.GetRandomBuffIdByItemId.
 */
using UnityEngine;

public class ConfigBlessData : ConfigBase
{
    public int id;                            //buff表Id
    public int item_id;                 //物品表对应ID
    public int buffId;                //buff表对应ID
    public int weight;                  //权重
}
