// 配置文件：宝箱奖励组，同组按权重抽取
public class ConfigPurchaseReward : ConfigBase
{
    public int id;
    public int group_id;
    public int item_id;
    public int item_num;
    /// <summary>
    /// Passed as the key to WeightedOrder.Sort by ConfigPurchaseRewardMgr.
    /// </summary>
    public int weight;
}
