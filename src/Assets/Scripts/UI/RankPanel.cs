/*
 * Fills a ranking panel with rows. The constructor finds an item template and the container under
 * the panel. RefreshData clones that template once for each entry from GameData.GetFiveRankDatas
 * and stacks the clones downward. SetLastRank sets a label's text on its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class RankPanel
{
    private GameObject m_panel;
    private GameObject m_item_prefab;

    private GameObject m_item_target;

    private GameObject rank_bg;

    private List<ResultRankItem> rankItemList;

    public RankPanel(GameObject panel)
    {
        m_panel = panel;
        m_item_prefab = Utils.Find(m_panel, "RankBg/rankInfo/RankItem");
        m_item_target = Utils.Find(m_panel, "RankBg/rankInfo");
        rankItemList = new List<ResultRankItem>();
    }

    public void RefreshData()
    {
        m_item_target.SetActive(true);
        // When no rank data exists, no rows are built, but the container stays active.
        if (GameData.GetRankDatas().Count > 0)
        {
            List<RankInfo> tempList = GameData.GetFiveRankDatas(GameData.globalData.lastRank, GameData.GetRankDatas());
            for (int i = 0; i < tempList.Count; i++)
            {
                GameObject item = Utils.Instantiate(m_item_prefab, m_item_target.transform, false);
                item.SetActive(true);
                // Rows sit 100 units apart starting at -108, so for example index 2 lands at y =
                // -308.
                item.transform.localPosition = new Vector3(0, -108 - 100 * i, 0);
                ResultRankItem resultRankItem = new ResultRankItem(item, tempList[i], i);
                rankItemList.Add(resultRankItem);
            }
        }
    }

    public void ShowBg()
    {

    }

    public void SetLastRank(string rank)
    {
        // This lookup passes only a path and not m_panel, unlike the lookups in the constructor.
        Utils.Find<UILabel>("RankBg/rankInfo/lab_rank_num/Label").text = rank;
    }
}
