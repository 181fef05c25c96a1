using System;
using UnityEngine;

/// <summary>
/// One level of a counsellor. The manager finds a level by id baseid * 100 + lv, so baseid 12 at lv
/// 3 is id 1203.
/// </summary>
public class ConfigCounsellorData : ConfigBase
{
    public int id;                        //每个等级的id，id即为baseid+lv
    public int baseid;                    //圣女基础Id
    public int lv;                            //等级
    public string name;                    //圣女名
    public string pic;                        //卡牌展示图片
    public string icon;                    //卡牌图标
    public string name_icon;        //卡牌名字
    public int star;                        //品质等级
    public int attribute_add_type;        //属性增益类型 0 无，1 阵营增益，2 距离增益，3 吃项链增益，4 我吃你也吃增益，5 我们的距离增益
    /// <summary>
    /// For type 1 the manager parses this with JsonUtility into CounsellorAddData1, e.g.
    /// {"camp":2,"addition":0.1}.
    /// </summary>
    public string attribute_add;        //属性增益效果，1：阵营增益对应属性1CounsellorAddData1 （阵营，属性加成）
                                        //                2：距离增益对应属性2CounsellorAddData2（距离，分数）
                                        //                3：地图上有项链时，内存对应属性3CounsellorAddData3（额外回复内存数）
                                        //                4：圣女的增幅buff会额外分享给范围内的圣女对应属性4 CounsellorAddData4 （距离，buffID）
                                        //                5：我们的距离增益对应属性5CounsellorAddData5 （额外分数百分比增益）
    public string skill_name;            //技能名
    public string skill_dec;            //技能描述
    public int get_way;                    //获得方式 1付费获得 2整卡碎片获得 3活动赠送
    public int[] cost;                    //第一个元素为花费类型gold或者diamond，第二个元素为花费数值

    /// <summary>
    /// Casts without checking, so a get_way outside 1 to 3 yields an unnamed Way value.
    /// </summary>
    public ConfigCounsellorData.Way GetWay()
    {
        return (ConfigCounsellorData.Way)get_way;
    }

    public enum Way
    {
        Buy = 1,
        Fragment = 2,
        Gift = 3,
    }

    /// <summary>
    /// 阵营增益效果类
    /// </summary>
    [Serializable]
    public class CounsellorAddData1
    {
        /// <summary>
        /// Field names must match the JSON keys in attribute_add, because JsonUtility maps by field
        /// name.
        /// </summary>
        public int camp;                //阵营1、2、3
        public float addition;            //属性加成比例，0.1为10%
    }

    /// <summary>
    /// 距离增益效果类
    /// </summary>
    [Serializable]
    public class CounsellorAddData2
    {
        public float distance;            //距离米数
        public int score;                //分数
    }

    /// <summary>
    /// 项链增益类
    /// </summary>
    [Serializable]
    public class CounsellorAddData3
    {
        public int extra_energy;            //额外回复内存数
    }

    /// <summary>
    /// 圣女选中加法buff增益效果类
    /// </summary>
    [Serializable]
    public class CounsellorAddData4
    {
        public float distance;                //buff施加范围，-1表示全地图
        public int buff;                    //加了buff效果ID
    }

    /// <summary>
    /// 我们的距离增益效果类
    /// </summary>
    [Serializable]
    public class CounsellorAddData5
    {
        public float extra_score_add;    //额外分数的百分比，0.1表示10%
    }
}
