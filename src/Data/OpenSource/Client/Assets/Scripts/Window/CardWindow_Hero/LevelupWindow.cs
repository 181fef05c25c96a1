/*
 * Result window for a hero level-up. It shows the icon, the name, and the level, HP, attack and
 * defence before and after, taken from the two level config rows. The OK button closes it.
 */
using UnityEngine;

//英雄升级结果：等级与属性的变化
public class LevelupWindow : SingletonWindow<LevelupWindow>
{
    private UISprite m_icon;
    private UILabel lb_name;
    private UILabel lb_lv;
    private UILabel lb_hp;
    private UILabel lb_atk;
    private UILabel lb_def;

    public LevelupWindow() : base(WindowDef.LayerType.Panel5) {}

    public override string Bundle { get { return "LevelupWindow"; } }

    protected override void OnStart()
    {
        base.OnStart();
        m_icon = Find<UISprite>("AnchorCenter/icon");
        lb_name = Find<UILabel>("AnchorCenter/lb_name");
        lb_lv = Find<UILabel>("AnchorCenter/lb_lv");
        lb_hp = Find<UILabel>("AnchorCenter/lb_hp");
        lb_atk = Find<UILabel>("AnchorCenter/lb_atk");
        lb_def = Find<UILabel>("AnchorCenter/lb_def");
        Register("AnchorCenter/btn_ok").onClick = OnClickClose;
    }

    public void ShowLevelUp(int heroId, int fromLv, int toLv)
    {
        // The labels written below are assigned in OnStart, so they must exist by the time Open
        // returns.
        Open();
        AudioManager.PlayWindowOpenSnd();
        ConfigPlayerData data = ConfigPlayerDataMgr.Get(heroId);
        ConfigPlayerLvData from = ConfigPlayerLvDataMgr.GetData(heroId, fromLv);
        ConfigPlayerLvData to = ConfigPlayerLvDataMgr.GetData(heroId, toLv);
        m_icon.spriteName = data.icon;
        lb_name.text = data.name;
        // Each line shows old and new values, for example level 3 to 4 with HP 120 to 150 gives
        // "等级 3 → 4" and "生命 120 → 150".
        lb_lv.text = string.Format("等级 {0} → {1}", fromLv, toLv);
        lb_hp.text = string.Format("生命 {0} → {1}", from.hp, to.hp);
        lb_atk.text = string.Format("攻击 {0} → {1}", from.attack, to.attack);
        lb_def.text = string.Format("防御 {0} → {1}", from.defense, to.defense);
    }

    void OnClickClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close();
    }
}
