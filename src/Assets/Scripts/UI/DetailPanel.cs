/*
 * Fills the endless-mode result detail panel with one row per beaten-back monster type and closes
 * it from its mask. Rows monster1 to monster3 follow the order of MonsterIds, and a monster with
 * no record shows x0 and score 0.
 */
using UnityEngine;

//无尽结算：击退怪物得分详情（怪物 23052/23054/23055，与 KupaoResultWindow.GetMonsterScore 一致）
public class DetailPanel
{
    private static readonly int[] MonsterIds = { 23052, 23054, 23055 };

    private GameObject m_panel;

    public DetailPanel(GameObject panel)
    {
        m_panel = panel;
        // Clicking the mask closes the panel through KupaoResultWindow rather than hiding the
        // panel object directly.
        UIEventListener.Get(Utils.Find(m_panel, "mask")).onClick = OnClickClose;
    }

    public void Refresh()
    {
        for (int i = 0; i < MonsterIds.Length; i++)
        {
            // Row i is the child named monster{i+1}, so index 0 fills monster1.
            GameObject item = Utils.Find(m_panel, string.Format("monster{0}", i + 1));
            BeatBackMonsterData data = Singleton<KupaoData>.Instance.FindBeatBackMonsterItem(MonsterIds[i]);
            Utils.Find<UISprite>(item, "icon").spriteName = ConfigItemDataMgr.Get(MonsterIds[i]).icon;
            Utils.Find<UILabel>(item, "num").text = string.Format("x{0}", data != null ? data.num : 0);
            Utils.Find<UILabel>(item, "score").text = string.Format("{0}", data != null ? data.score : 0);
        }
    }

    void OnClickClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        SingletonWindow<KupaoResultWindow>.Instance.ShowDetailPanel(false);
    }
}
