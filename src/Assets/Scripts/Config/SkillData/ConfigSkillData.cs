// 配置文件：英雄技能，id = 技能类型*100 + 技能等级
public class ConfigSkillData : ConfigBase
{
    public int id;
    public int job;             //所属英雄id
    public int type;            //1：手动释放 其他：被动
    public int skill_lv;
    public int open_lv;         //英雄达到此等级开启
    public int ui_pos;          //HUD技能按钮位置
    public string name;
    public string desc;
    public string icon;
    public string effect;
    public int snd;
    public int buff_flags;      //0：附加全部buff 1：随机附加一个
    public int[] buffs;
    public float duration;
    public float cooldown;
}
