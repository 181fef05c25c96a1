// 配置文件：通关奖励选取的角色，同类型按权重抽取
public class ConfigResultBoxData : ConfigBase
{
    public int id;
    public int type;
    public int hero_id;
    /// <summary>
    /// Relative draw chance among rows that share the same type.
    /// </summary>
    public int weight;
}
