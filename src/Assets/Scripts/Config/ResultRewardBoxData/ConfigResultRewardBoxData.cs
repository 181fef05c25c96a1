// 配置文件：通关奖励，角色对应的奖励物品，数量随关卡章节（title）变化
public class ConfigResultRewardBoxData : ConfigBase
{
    public int id;
    public int hero_id;
    public int item_id;
    public int[] item_num;      //第 1..n 章的数量，超出取最后一个
    public int weight;

    public int GetItemNumByLv(int lv)
    {
        // Levels below 1 clamp to the first entry and levels past the array to the last: with 3
        // entries, lv 7 reads index 2.
        return item_num[UnityEngine.Mathf.Clamp(lv - 1, 0, item_num.Length - 1)];
    }
}
