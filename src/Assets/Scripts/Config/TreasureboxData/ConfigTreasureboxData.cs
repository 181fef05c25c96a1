// 配置文件：结算宝箱，结算值（关卡星数/无尽分数）达到 condition 才能抽到
public class ConfigTreasureboxData : ConfigBase
{
    public int id;
    public int condition;
    public int item_id;
    public int num;
    /// <summary>
    /// Relative chance among boxes whose condition the result meets.
    /// </summary>
    public int weight;
}
