/*
 * Top bar of the main city showing gold, diamonds, stamina and the player name. It subscribes to
 * item and stamina change events in OnStart and unsubscribes in OnDestroy. Any change redraws the
 * whole bar while the window is open, and activation redraws it as well. SwitchToMainStyle hides
 * the name block for sub-screens.
 */
using UnityEngine;

// 主城顶栏：金币、钻石、体力、昵称
public class MainFrameTopWindow : SingletonWindow<MainFrameTopWindow>
{
    private UILabel m_gold;
    private UILabel m_diamond;
    private UILabel m_tili;
    private UILabel m_name;
    private GameObject m_player;

    public MainFrameTopWindow() : base(WindowDef.LayerType.Panel5) { }

    public override string Bundle { get { return "MainFrameTopWindow"; } }

    public static int GetNowSeconds()
    {
        // The cast drops the fractional part of Clock's seconds.
        return (int)Clock.Instance.seconds;
    }

    protected override void OnStart()
    {
        base.OnStart();
        m_gold = Find<UILabel>("AnchorT/Gold/Num");
        m_diamond = Find<UILabel>("AnchorT/Diamond/Num");
        m_tili = Find<UILabel>("AnchorT/Tili/Num");
        m_player = Find("AnchorTL/Player");
        m_name = Find<UILabel>("AnchorTL/Player/Name");
        GameAction.itemChangeAction += OnItemChange;
        // Both events share one handler because the whole bar is redrawn no matter which value
        // changed.
        GameAction.tiliChangeAction += OnItemChange;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameAction.itemChangeAction -= OnItemChange;
        GameAction.tiliChangeAction -= OnItemChange;
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            Reflesh();
        }
    }

    // 主城样式显示昵称，子界面只显示资源
    public void SwitchToMainStyle(bool main)
    {
        // Does nothing before the window is Done, since m_player is only assigned in OnStart.
        if (Done)
        {
            m_player.SetActive(main);
        }
    }

    public void RefleshName()
    {
        m_name.text = GameData.globalData.name;
    }

    void OnItemChange(int id, int num)
    {
        // The id and num arguments are ignored; a closed bar is refreshed when it is next
        // activated.
        if (IsOpened)
        {
            Reflesh();
        }
    }

    void Reflesh()
    {
        m_gold.text = GameData.gold.ToString();
        m_diamond.text = GameData.diamond.ToString();
        // Non-zero tili_infinite shows ∞; otherwise the current stamina over the configured
        // tili_max, for example "12/30".
        m_tili.text = GameData.globalData.tili_infinite != 0 ? "∞" : GameData.globalData.tili + "/" + ConfigConstantDataMgr.GetInt("tili_max");
        RefleshName();
    }
}
