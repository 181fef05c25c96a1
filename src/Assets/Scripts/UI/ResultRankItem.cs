/*
 * Fills one leaderboard row from a RankInfo: rank, name, score and three hero icons. The self
 * marker is turned on when the entry's device_id equals this device's identifier.
 */
using UnityEngine;

//排行榜条目：名次、名字、分数、出战英雄，自己的条目高亮
public class ResultRankItem
{
    public ResultRankItem(GameObject go, RankInfo info, int index)
    {
        // The object is renamed with a 1-based index, so index 0 becomes "RankItem1".
        go.name = string.Format("RankItem{0}", index + 1);
        Utils.Find<UILabel>(go, "lb_rank").text = info.rank.ToString();
        Utils.Find<UILabel>(go, "lb_name").text = info.name;
        Utils.Find<UILabel>(go, "lb_score").text = info.score.ToString();
        Utils.Find(go, "self").SetActive(info.device_id == SystemInfo.deviceUniqueIdentifier);
        int[] heroIds = { info.player_id_1, info.player_id_2, info.player_id_3 };
        for (int i = 0; i < heroIds.Length; i++)
        {
            ConfigPlayerData hero = ConfigPlayerDataMgr.Get(heroIds[i]);
            UISprite icon = Utils.Find<UISprite>(go, string.Format("hero{0}", i + 1));
            // An icon whose hero id has no config entry is hidden instead of keeping the template
            // sprite.
            icon.gameObject.SetActive(hero != null);
            if (hero != null)
            {
                icon.spriteName = hero.icon;
            }
        }
    }
}
