/// <summary>
/// Plain row of the monster table holding stats, ranges, attack time, effect names and sound ids;
/// ConfigMonsterDataMgr looks rows up by id or item id.
/// </summary>
public class ConfigMonsterData : ConfigBase
{
    public int id;
    public int item_id;
    public string name;
    public int hp;
    public int damage;
    public int defense;
    public float warn_range;
    public float attack_range;
    public float attack_time;
    public string effect_hurt;
    public string effect_die;
    public int snd_attack;
    public int snd_die;
    public int snd_hurt;

    public ConfigMonsterData()
    {

    }
}
