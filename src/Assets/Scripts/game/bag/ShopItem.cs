/*
 * Binds one shop entry panel to a single ConfigPurchaseData record. The constructor looks up the
 * child widgets and wires the buy button, then Refresh fills in the name, description, price text
 * and sold-out state from the record and from the stored PurchaseData for its id. A click
 * publishes the record as ConfigPurchaseDataMgr.CurPurchaseData and checks the gift contents. It
 * then either spends in-game item 1 locally, prompts for more of it, or hands the record to
 * PluginRequest.Purchase. Destroy releases the panel object.
 */
using System;
using UnityEngine;

public class ShopItem {
	public GameObject m_panel;
	/// <summary>
	/// The record read by Refresh and OnClickBuy; it is set only in the constructor, so each panel
	/// stays tied to one record.
	/// </summary>
	ConfigPurchaseData m_cpd;

	UISprite icon;
	UILabel lb_name;
	UILabel lb_price;
	UILabel lb_desc;
	UILabel lb_init_price;
	UILabel lb_buy_num;

	UISprite sp_diamond;
	GameObject btn_buy;
	GameObject btn_sellout;

	UIScrollView scv;
	UIPanel scv_panel;
	GameObject target;
	GameObject item;
	GameObject bg;

	bool Is_CanBuy = true;

	public ShopItem(GameObject panel, ConfigPurchaseData cpd) {
		m_panel = panel;
		m_cpd = cpd;
		// Init must run before Refresh, because Refresh writes into the widgets that Init looks
		// up.
		Init ();
		Refresh ();
	}

	void Init() {
		icon = Utils.Find<UISprite> (m_panel, "Icon");
		lb_price = Utils.Find<UILabel> (m_panel, "btn_buy/Label");
		lb_name = Utils.Find<UILabel> (m_panel, "name");
		lb_desc = Utils.Find<UILabel> (m_panel, "desc");
		lb_init_price = Utils.Find<UILabel> (m_panel, "price");
		lb_buy_num = Utils.Find<UILabel> (m_panel, "lb_buy_num");
		sp_diamond = Utils.Find<UISprite> (m_panel, "btn_buy/sp_diamond");
		btn_buy = Utils.Find (m_panel, "btn_buy");
		btn_sellout = Utils.Find (m_panel, "btn_sellout");
		bg = Utils.Find (m_panel, "bg");

		UIEventListener.Get (btn_buy).onClick = OnClickBuy;
	}

	/// <summary>
	/// Reads only m_cpd and the stored purchase record, so calling it again re-derives every label,
	/// button and collider state.
	/// </summary>
	public void Refresh() {
		icon.spriteName = m_cpd.icon;
		icon.MakePixelPerfect ();
		// Config text stores line breaks as a backslash followed by n; Replace turns them into
		// real newlines.
		lb_desc.text = m_cpd.desc.Replace ("\\n", "\n");
		lb_name.text = m_cpd.name.Replace ("\\n", "\n");
		lb_desc.gameObject.SetActive (m_cpd.shop_desc_flag == 1);

		ConfigMultilingualData init_price = ConfigMultilingualDataMgr.Get (12);
		ConfigMultilingualData _meiyuan = ConfigMultilingualDataMgr.Get (11);

		// Prices are stored in hundredths. Type 1 appends multilingual entry 11 and may show the
		// original price; other types show the diamond sprite instead.
		if (m_cpd.price_type == 1) {
			// Integer division drops the remainder: price 650 shows "6", 45 shows "0.4" and 5
			// shows "0.05".
			if (m_cpd.price >= 100) {
				lb_price.text = string.Format ("{0}{1}", m_cpd.price / 100, _meiyuan.value);
				// init_price goes through the branch chosen by price, not by its own size.
				lb_init_price.text = string.Format ("{0}: {1}{2}", init_price.value, m_cpd.init_price / 100, _meiyuan.value);
			} else if (m_cpd.price >= 10) {
				lb_price.text = string.Format ("0.{0}{1}", m_cpd.price/10, _meiyuan.value);
				lb_init_price.text = string.Format ("{0}: 0.{1}{2}", init_price.value, m_cpd.init_price/10, _meiyuan.value);
			} else {
				lb_price.text = string.Format ("0.0{0}{1}", m_cpd.price, _meiyuan.value);
				lb_init_price.text = string.Format ("{0}: 0.0{1}{2}", init_price.value, m_cpd.init_price, _meiyuan.value);
			}
			lb_price.transform.localPosition = new Vector3 (-50, 0, 0);
			sp_diamond.gameObject.SetActive (false);
			// The original-price label appears only when the sale price differs from init_price.
			if (m_cpd.price != m_cpd.init_price) {
				lb_init_price.gameObject.SetActive (true);
			} else {
				lb_init_price.gameObject.SetActive (false);
			}
		} else {
			if (m_cpd.price >= 100) {
				lb_price.text = string.Format ("{0}", m_cpd.price / 100);
			} else if (m_cpd.price >= 10) {
				lb_price.text = string.Format ("0.{0}", m_cpd.price/10);
			} else {
				lb_price.text = string.Format ("0.0{0}", m_cpd.price);
			}
			lb_price.transform.localPosition = new Vector3 (-40, 0, 0);
			sp_diamond.gameObject.SetActive (true);
			lb_init_price.gameObject.SetActive (false);
		}

		// Quota 0 skips every purchase-record check and leaves the buy button on.
		if (m_cpd.quota == 0) {
			btn_buy.SetActive (true);
			btn_sellout.SetActive (false);
			lb_buy_num.gameObject.SetActive (false);

		}  else {
			// The record can be null for an item that was never bought, so each check below tests
			// for null first.
			PurchaseData purchase_data = GameData.GetPurchaseDataById (m_cpd.id);

			// 终身限购
			if (purchase_data != null && m_cpd.quota == 1 && purchase_data.buy_num >= 1) {
				// 卖光了
				btn_buy.SetActive (false);
				btn_sellout.SetActive (true);
				lb_init_price.gameObject.SetActive (false);
				// Turning off the background collider stops it from receiving clicks while the
				// entry is sold out.
				bg.GetComponent<BoxCollider> ().enabled = false;
			} else {
				btn_buy.SetActive (true);
				btn_sellout.SetActive (false);
				bg.GetComponent<BoxCollider> ().enabled = true;
			}

			// For quota 2 the block above always took its else branch; this block then sets the
			// final state. A record from an earlier day reopens the item, while one from today is
			// sold out once buy_num reaches quota_num.
			if (m_cpd.quota == 2) {
				// 每日限购
				if (purchase_data != null && GameMgr.DiffDay(purchase_data.buy_timestamp) == 0  &&  purchase_data.buy_num >= m_cpd.quota_num) {
					// 卖光了
					btn_buy.SetActive (false);
					btn_sellout.SetActive (true);
					lb_init_price.gameObject.SetActive (false);
					bg.GetComponent<BoxCollider> ().enabled = false;
				} else {
					btn_buy.SetActive (true);
					btn_sellout.SetActive (false);
					bg.GetComponent<BoxCollider> ().enabled = true;
				}
			} 

		}	
	}

	void OnClickBuy(GameObject go) {

		// This is set before any early return, so even a rejected click leaves this record as the
		// current purchase.
		ConfigPurchaseDataMgr.CurPurchaseData = m_cpd;

		// 礼包内容为体力时 限制  体力达到上限不能购买
		if (m_cpd.GetGiftItems () != null) {
			// Only the first gift item is checked. Base id 3 triggers the two gates below, each of
			// which shows a tip and returns before anything is spent.
			if (m_cpd.GetGiftItems () [0].base_id == 3) {
				int tili_full_flag = ConfigConstantDataMgr.GetInt ("tili_quota_num");
				if (GameData.globalData.tili_infinite != 0) {
					TipsWindow.Open (ConfigMultilingualDataMgr.Get (77).value);
					return;
				}
				if (GameData.globalData.tili >= tili_full_flag) {
					TipsWindow.Open (ConfigMultilingualDataMgr.Get (78).value);
					return;
				}
			}

		}

		// 玄晶付费
		if (m_cpd.price_type == 2) {
            // Item 1 is the currency spent here. For example, price 3000 needs 30 units, so
            // holding 20 leaves a shortfall of 10.
            int crystal = GameData.GetItemNum(1);

            if (crystal < (m_cpd.price / 100)) {

                // 绑定检测
                int add_crystal = m_cpd.price / 100 - crystal;
                // A purchase id of 0 or a missing config sends the flow to the exchange prompt
                // below.
                int purchase_id = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(1, add_crystal);
                ConfigPurchaseData cpd = ConfigPurchaseDataMgr.Get(purchase_id);

                if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds)
                    && purchase_id != 0
                    && cpd != null
                    && 6 == GameDef.PlatformId) {

                    //拉起92充值，绑定钻石数量
                    ConfigTipsData tips_data = ConfigTipsDataMgr.Get(10024);

                    // With sdk_logic 0 the player confirms first, with 1 the purchase starts at
                    // once, and with any other value nothing happens.
                    if (ConfigGiftDefaultDataMgr.sdk_logic == 0) {
                        MessageBox.Open(tips_data.caption,
                        string.Format(tips_data.content, cpd.name, cpd.price / 100, cpd.GetFirstItemNum()).Replace("\\n", "\n"),
                        string.Format("￥ {0}元", cpd.price / 100),
                        null,
                        MessageBox.Mode.Ok,
                        (arr) => {
                            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Purchase;
                            PluginRequest.Instance.Purchase(cpd);
                        },
                        null);
                    } else if (ConfigGiftDefaultDataMgr.sdk_logic == 1) {
                        PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Purchase;
                        PluginRequest.Instance.Purchase(cpd);
                    }

                }
                else {

                    //拉起MessageBox兑换钻石

                    ConfigTipsData tips_data = ConfigTipsDataMgr.Get(10013);
                    MessageBox.Open(tips_data.caption, tips_data.content.Replace("\\n", "\n"),
                        MessageBox.Mode.OkCancel,
                    (arr) => {
                        // If the shop is already open it switches tabs; otherwise it opens on the
                        // Diamond tab.
                        if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
                            SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
                        else if (SingletonWindow<ShopWindow>.Instance != null)
                            SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
                    }, null, null);
                }
            } else {
                // The balance is reduced locally before the reward window opens.
                GameData.SetItemNum(1, GameData.GetItemNum(1) - (m_cpd.price / 100));
                GameData.TaskAddSpendDiamond(m_cpd.price / 100);

                PluginRequest.Instance.ConsumeItem("1", "钻石", m_cpd.price / 100, "购买" + m_cpd.name);     //SDK消耗钻石相关
                PurchaseData pd = GameData.GetPurchaseDataById(m_cpd.id);
                if (m_cpd.quota != 0)
                    GameData.SetPurchaseData(m_cpd.id, (int)Singleton<Clock>.Instance.seconds, pd != null && GameMgr.DiffDay(pd.buy_timestamp) == 0 ? pd.buy_num + 1 : 1);
                SingletonWindow<ShopWindow>.Instance.Close();
                SingletonWindow<RewardWindow>.Instance.Open((int)RewardWindow.RewardOpenType.PURCHASE, null,
                    ConfigMultilingualDataMgr.GetByKey("MessageBox_Sure").value);
                // The shop is reopened only when the reward window closes, so the player returns
                // to it after seeing the reward.
                SingletonWindow<RewardWindow>.Instance.AddCloseHandle(()=>{
                    SingletonWindow<ShopWindow>.Instance.Open();
                });
            }
		}
		else {
			PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Purchase;
            PluginRequest.Instance.Purchase(m_cpd);
        }
	}
		
	public void Destroy() {
		Utils.SafeDestroy (ref m_panel);
	}

}
