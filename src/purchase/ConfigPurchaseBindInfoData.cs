/// <summary>  
/// 配置文件：商品绑定信息data
/// </summary>  

//操作类型（1-普通运营，2-限时礼包，3-体卷商品，4-体卷团购，5-初始收藏）
public class ConfigPurchaseBindInfoData : ConfigBase
{
    public int id;
    public int type;
    /// <summary>
    /// Two bounds. GetPurchaseId matches a balance above [0] and up to [1].
    /// </summary>
    public int[] balance_range;
    public int purchase_id;
}
