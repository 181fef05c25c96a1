/*
 * Lists the purchase entries of one type (Gold, Diamond or Tili) as a horizontal row of ShopItem
 * cards, and applies the result of a completed purchase. OpenByType stores the type and the close
 * callback, clears old cards and opens the window. OnActive then calls Init, which sets the title,
 * resets the scroll view and builds one card per entry from the template. SwitchToType rebuilds
 * the cards in place without reopening. Close destroys the cards through RemoveAll and runs the
 * stored callback each time it is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopWindow : SingletonWindow<ShopWindow>
{
    private UIScrollView m_scroll_view;
    private UIPanel m_scroll_panel;
    private GameObject m_ItemPrefab;
    private GameObject m_ItemList;
    private UILabel title;
    private ConfigPurchaseDataMgr.PurchaseType type;
    public ConfigPurchaseData curPurchase;
    private System.Action action;

    private bool isAuto;
    //商店条目List
    private List<ShopItem> m_shopItemList = new List<ShopItem>();
    private float startPositionY = 245f;
    /// <summary>
    /// Horizontal step between cards used by Init.
    /// </summary>
    private float interval = 230;

	public ShopWindow():base(WindowDef.LayerType.Panel3)
	{

	}

	public override string Bundle
	{
		get{ return "ShopWindow"; }
	}

	public override void Open()
	{
		base.Open ();
	}

   

	protected override void OnStart()
	{
		base.OnStart ();
        m_scroll_view = Find("AnchorT/SCV_Items").GetComponent<UIScrollView>();
        m_scroll_panel = Find("AnchorT/SCV_Items").GetComponent<UIPanel>();
        m_ItemPrefab = Find("AnchorCenter/ShopItem");
        m_ItemList = Find("AnchorT/SCV_Items/Item");
        title = Find("AnchorT/BG/title").GetComponent<UILabel>();
        Register("AnchorT/BG/btn_close").onClick = OnClickClose;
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

    public override void Close()
    {
        base.Close();
        RemoveAll();
        Logger.Debug("action == "+action);
        // The callback is not cleared after it runs, so a later Close calls it again until
        // OpenByType replaces it.
        if (action != null)
        {
            action();
        } 
    }

    public void Init()
    {
        // The title comes from a multilingual key for each type; if the key is missing, or the
        // type is none of the three, the label keeps its previous text.
        if (type == ConfigPurchaseDataMgr.PurchaseType.Gold)
        {
            ConfigMultilingualData cmd = ConfigMultilingualDataMgr.GetByKey("Shop_Title_Gold");
            if (cmd != null)
            {
                title.text = cmd.value;
            }
        }
        else if(type == ConfigPurchaseDataMgr.PurchaseType.Diamond)
        {
			ConfigMultilingualData cmd = ConfigMultilingualDataMgr.GetByKey("Shop_Title_Diamond"); 
			if (cmd != null)
			{
                title.text = cmd.value;
			}
        }
        else if (type == ConfigPurchaseDataMgr.PurchaseType.Tili)
        {
			ConfigMultilingualData cmd = ConfigMultilingualDataMgr.GetByKey("Shop_Title_Tili"); 
			if (cmd != null)
			{
                title.text = cmd.value;
			}
        }
        // Scroll position and clip region are reset to fixed values before the build, so a
        // reopened shop starts at the first card wherever it was scrolled before.
        m_scroll_view.ResetPosition();
        m_scroll_view.transform.localPosition = new Vector3(-3f, -630f, 0);
        m_scroll_panel.baseClipRegion = new Vector4(0, 0, 700f, 400f);
        m_scroll_panel.clipOffset = new Vector2(0f,0 );
        List<ConfigPurchaseData> cpd = ConfigPurchaseDataMgr.GetPurchaseDataByType(type, ConfigPurchaseDataMgr.ShopType.Shop);
		for (int i = 0; i < cpd.Count; ++i)
		{
			// Cards are cloned from the template under the scroll content. Each clone is activated
			// explicitly, because the template itself is deactivated after the first build.
			GameObject item = Utils.Instantiate(m_ItemPrefab,m_ItemList.transform, false);
			// Card i sits at x = -22 + 230*i and y = 140, so the third card (i = 2) is at x = 438.
			item.transform.localPosition = new Vector3(-22f+interval*i, 140);
			m_shopItemList.Add(new ShopItem(item, cpd[i]));
			item.SetActive (true);
		}
        m_ItemPrefab.SetActive(false);
        // With four or fewer cards, scrolling is turned off; five or more turn it on.
        if (m_shopItemList.Count <= 4)
        {
            m_scroll_view.enabled = false;
        }
        else
        {
            m_scroll_view.enabled = true;
        }
    }
    /// <summary>
    /// Old cards are cleared before Open so that Init, run from OnActive, starts from an empty
    /// list. m_action replaces any earlier callback, even when it is null.
    /// </summary>
    public void OpenByType(ConfigPurchaseDataMgr.PurchaseType m_type,System.Action m_action = null,bool isAuto = false)
    {
        type = m_type;
        this.action = m_action;
        this.isAuto = isAuto;
        RemoveAll();
        Open();
    }

    /// <summary>
    /// For use while the window is already open: rebuilds for the new type without calling Open or
    /// changing the stored callback.
    /// </summary>
    public void SwitchToType(ConfigPurchaseDataMgr.PurchaseType m_type)
    {
        type = m_type;
        RemoveAll();
        Init();
    }
	public void OnClickClose(GameObject go)
	{
        AudioManager.PlayBtnClickSnd();
		Close();
        RemoveAll();
        Time.timeScale = 1;
	}

    /// <summary>
    /// Destroys every card, clears the list and then has Unity unload assets that are no longer
    /// referenced. On an empty list it does nothing, so a call right after a clear does no work.
    /// </summary>
    public void RemoveAll()
    {
        if (m_shopItemList.Count >0)
        {
            for (int i = 0; i < m_shopItemList.Count; i++)
            {
                m_shopItemList[i].Destroy();
            }
            m_shopItemList.Clear();
            Resources.UnloadUnusedAssets();
        }
    }

    //弹出成功购买窗口
    public void RewardForPurchase(ConfigPurchaseData m_cpd)
    {
        // The shop closes first and is reopened with the same type when the reward window closes,
        // through the close handle added below.
        Close();
        SingletonWindow<RewardWindow>.Instance.Open(3, null, ConfigMultilingualDataMgr.GetByKey("MessageBox_Sure").value, string.Empty);
        SingletonWindow<RewardWindow>.Instance.AddCloseHandle(() =>
        {
            SingletonWindow<ShopWindow>.Instance.OpenByType(type);
        });
        // The branches below read CurPurchaseData from the manager; m_cpd is used only for its
        // gift list and for the log.
        ConfigPurchaseData cpd = ConfigPurchaseDataMgr.CurPurchaseData;
        Logger.Debug("m_cpd.id == " + m_cpd.id+" curData.id == "+cpd.id);
        List<ConfigPurchaseData.GiftData> gdList;
        // For price_type 2, the gifts are added and reported, item 1's count drops by price / 100,
        // and the same amount is recorded for tasks. A price of 600 removes 6.
        if (cpd.price_type == 2)
        {
            gdList = m_cpd.GetGiftItems();
            if (gdList != null)
            {
                for (int i = 0; i < gdList.Count; i++)
                {
                    GameData.AddItem(gdList[i].base_id, gdList[i].num);
                    ConfigItemData cid = ConfigItemDataMgr.Get(gdList[i].base_id);
                    PluginRequest.Instance.GetItem(gdList[i].base_id+"", cid.name, gdList[i].num, "快速购买获得");
                }
            }
            GameData.SetItemNum(1, GameData.GetItemNum(1) - cpd.price / 100);
            //任务数据
            GameData.TaskAddSpendDiamond(cpd.price / 100);
            // The consumption report is named after cpd's first gift, so this branch needs that
            // list to be non-empty.
            ConfigItemData cid2 = ConfigItemDataMgr.Get(cpd.GetGiftItems()[0].base_id);
            PluginRequest.Instance.ConsumeItem("1",  "钻石", cpd.price / 100, "购买"+cid2.name);
        }
        else if (cpd.id == 40060403)
        {
            GameData.globalData.tili_infinite = 1;
        }
        // A quota of 0 skips the purchase tracking below.
        if (cpd.quota != 0)//有购买次数限制
        {
            PurchaseData pd = GameData.GetPurchaseDataById(cpd.id);
            if (pd != null)
            {
                // On the same day as the last recorded buy, the count goes up by one (2 becomes
                // 3). On another day, the record restarts at count 1 with the current Clock
                // seconds as its timestamp. A first purchase creates such a record.
                if (GameMgr.DiffDay(pd.buy_timestamp) == 0)
                {
                    pd.buy_num = pd.buy_num + 1;
                    GameData.SetPurchaseData(pd.purchase_id, pd.buy_num);
                }
                else
                {
                    //更新购买数据
                    GameData.SetPurchaseData(pd.purchase_id, (int)Clock.Instance.seconds, 1);
                }
            }
            else
            {
                GameData.SetPurchaseData(cpd.id, (int)Clock.Instance.seconds, 1);
            }
        }
    }
    //刷新所有商店条目的显示
    public void RefreshAll()
    {
        for (int i = 0; i < m_shopItemList.Count;i++)
        {
            m_shopItemList[i].Refresh();
        }
    }
}
