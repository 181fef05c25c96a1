// 配置文件：道具强化，每个道具每级一行（lv 从 0 开始）
public class ConfigStrengthenData : ConfigBase
{
    public int id;
    public int item_id;
    public int lv;
    public string dec;          //当前等级效果描述
    public int open_type;       //0：英雄/君主等级解锁 1：通关关卡解锁
    public int open_lv;
    public int[] cost;          //升到下一级的消耗 [物品id, 数量]
    public int[] buff_id;       //本级拾取时附加的buff

    public int GetNeedItemId()
    {
        return cost[0];
    }

    public int GetNeedItemNum()
    {
        return cost[1];
    }
}
