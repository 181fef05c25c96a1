/*
 * Shows the leaderboard from GameData together with the player's own rank, name and high score.
 * Opening the window rebuilds the list, and the rename button opens SetNameWindow when renaming is
 * allowed. Rows are clones of a hidden template, each filled by ResultRankItem. Closing brings the
 * main window's rank button back.
 */
using System.Collections.Generic;
using UnityEngine;

//排行榜：服务器返回的榜单与自己的名次，可改名
public class RankWindow : SingletonWindow<RankWindow>
{
    private GameObject m_itemPrefab;
    private UILabel lb_rank;
    private UILabel lb_name;
    private UILabel lb_score;
    private GameObject btn_name;
    private List<GameObject> m_items = new List<GameObject>();

    public RankWindow() : base(WindowDef.LayerType.Panel4) {}

    public override string Bundle { get { return "RankWindow"; } }

    protected override void OnStart()
    {
        base.OnStart();
        m_itemPrefab = Find("AnchorCenter/List/RankItem");
        // The template row stays hidden and is only cloned, so it never shows as an entry of its
        // own.
        m_itemPrefab.SetActive(false);
        lb_rank = Find<UILabel>("AnchorCenter/Self/lb_rank");
        lb_name = Find<UILabel>("AnchorCenter/Self/lb_name");
        lb_score = Find<UILabel>("AnchorCenter/Self/lb_score");
        btn_name = Find("AnchorCenter/Self/btn_name");
        Register(btn_name).onClick = OnClickName;
        Register("AnchorCenter/btn_close").onClick = OnClickClose;
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            AudioManager.PlayWindowOpenSnd();
            Init();
        }
    }

    //刷新榜单和自己的信息（改名后也会调用）
    public void Init()
    {
        // Before OnStart has run the labels are unassigned, so calls made before then do nothing.
        if (lb_rank == null)
        {
            return;
        }
        int rank = GameData.globalData.lastRank;
        // A rank of 0 or below shows "未上榜".
        lb_rank.text = rank > 0 ? rank.ToString() : "未上榜";
        lb_name.text = GameData.globalData.name;
        lb_score.text = GameData.resultData.LastKuapoHighScore.ToString();
        btn_name.SetActive(GameData.globalData.canModifyName != 0);

        // Rows from the previous call are destroyed first so that repeated calls do not stack
        // duplicates.
        for (int i = 0; i < m_items.Count; i++)
        {
            Destroy(m_items[i]);
        }
        m_items.Clear();
        List<RankInfo> datas = GameData.GetRankDatas();
        for (int i = 0; i < datas.Count; i++)
        {
            GameObject item = Utils.Instantiate(m_itemPrefab, m_itemPrefab.transform.parent, false);
            // Each row sits 100 units below the previous one: row 2 is at the template position
            // minus 200 on y.
            item.transform.localPosition = m_itemPrefab.transform.localPosition + new Vector3(0f, -100f * i, 0f);
            item.SetActive(true);
            // ResultRankItem only fills the clone in its constructor, so the instance itself is
            // not kept.
            new ResultRankItem(item, datas[i], i);
            m_items.Add(item);
        }
    }

    void OnClickName(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        SingletonWindow<SetNameWindow>.Instance.Open();
    }

    void OnClickClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close();
        //打开榜单时排行按钮被移出屏幕，关闭后移回
        if (SingletonWindow<MainWindow>.Instance != null && SingletonWindow<MainWindow>.Instance.IsOpened)
        {
            SingletonWindow<MainWindow>.Instance.btns_tr.ShowRankBtn(true);
        }
    }
}
