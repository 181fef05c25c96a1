/*
 * Runs the item shop shown before an Infinite-mode run. It builds one ShopItem row per configured
 * item, lets the player buy starting items or a blessing with in-game currency, and toggles which
 * owned items are used at the start. Each row reads its config entry and the player's counts from
 * GameData. When currency is short, a row sends the player to a bound real-money pack or to
 * ShopWindow, storing CurItemIndex and buyResultAction so RewardForPurchase can finish the
 * purchase later. Starting a run checks stamina, offers to auto-buy selected but missing items,
 * consumes blessing items, spends stamina and changes game state after a 1.6 second delay.
 * ItemShopDataMgr.InfiniteStartUsingItemDict is the shared state: it maps each item id to whether
 * that item is selected for the next run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KupaoShopWindow : SingletonWindow<KupaoShopWindow>
{
	/// <summary>
	/// One shop row, bound to its cloned panel, its config entry and its position in the window's
	/// row list. The position is what the window stores as CurItemIndex, so a purchase result that
	/// arrives later can be applied to this row.
	/// </summary>
	private class ShopItem
	{
		private UILabel name;

		private UILabel desc;

		private UISprite icon;

		private UISprite buy_icon;

		private GameObject buy;

		private GameObject use;

		private GameObject use_flag;

		private UILabel lb_count;

		private UILabel lb_price;

		private GameObject m_panel;

		private GameObject LabBless;

		private GameObject sp_des;

		/// <summary>
		/// Public because the window matches rows by item id and sums their prices when
		/// auto-buying.
		/// </summary>
		public ConfigItemShopData m_data;

		/// <summary>
		/// Set from the loop counter in the window's Init, so it equals this row's index in
		/// m_ShopItemList.
		/// </summary>
		private int m_index;

		private UILabel lb_tip;

		private UISprite bIcon;

		/// <summary>
		/// Every child path looked up here must exist in the row prefab. The buttons are wired
		/// before Init fills in the display.
		/// </summary>
		public ShopItem(GameObject panel, ConfigItemShopData data, int index)
		{
			m_panel = panel;
			m_data = data;
			m_index = index;
			name = Utils.Find(m_panel, "name").GetComponent<UILabel>();
			desc = Utils.Find(m_panel, "desc").GetComponent<UILabel>();
			lb_count = Utils.Find(m_panel, "count").GetComponent<UILabel>();
			lb_price = Utils.Find(m_panel, "btn_buy/Label").GetComponent<UILabel>();
			lb_tip = Utils.Find(m_panel, "BTN_Open/Label").GetComponent<UILabel>();
			icon = Utils.Find(m_panel, "Icon").GetComponent<UISprite>();
			bIcon = Utils.Find(m_panel, "btn_buy/Icon").GetComponent<UISprite>();
			// bIcon and buy_icon resolve to the same sprite. Init sets the currency icon through
			// buy_icon and the visibility through bIcon.
			buy_icon = Utils.Find(m_panel, "btn_buy/Icon").GetComponent<UISprite>();
			buy = Utils.Find(m_panel, "btn_buy");
			use = Utils.Find(m_panel, "BTN_Open");
			use_flag = Utils.Find(m_panel, "BTN_Open/BG");
			sp_des = Utils.Find(m_panel, "sp_des");
			UIEventListener.Get(buy).onClick = OnClickBuy;
			UIEventListener.Get(use).onClick = _OnUserFlagClick;
			UIEventListener.Get(this.sp_des).onClick = _OnClickDesc;
			Init();
		}

		/// <summary>
		/// Redraws the row from config and current counts. It is called again after a purchase or
		/// after a blessing is consumed.
		/// </summary>
		public void Init()
		{
			int itemId = m_data.GetItemId();
			int itemNum = GameData.GetItemNum(itemId);
			name.text = m_data.name;
			desc.text = m_data.desc;
			lb_price.text = string.Format("{0}", m_data.price);
			if (m_data.bless != 0)
			{
				lb_tip.text = ConfigMultilingualDataMgr.Get(85).value;
			}
			else
			{
				lb_tip.text = ConfigMultilingualDataMgr.Get(86).value;
			}
			// The owned-count label is hidden at zero, but its text is still updated.
			lb_count.gameObject.SetActive(itemNum != 0);
			lb_count.text = string.Format("{0}", itemNum);
			icon.spriteName = m_data.icon;
			// The last statement of this method sets the same object again, so the open button
			// ends up shown only on non-blessing rows.
			use.gameObject.SetActive(m_data.use_flag >= 0);
			buy_icon.spriteName = ConfigItemDataMgr.Get(m_data.price_type).icon;
			// The item id must already be a key in the selection map. OnActive fills the map
			// before the rows are built.
			use_flag.gameObject.SetActive(ItemShopDataMgr.InfiniteStartUsingItemDict[itemId]);
			sp_des.SetActive(m_data.bless != 0);
			// Normal rows always show a price. Blessing rows show it only when none are owned:
			// with 2 owned the price is hidden, because a click then uses one instead of paying.
			lb_price.gameObject.SetActive(m_data.bless == 0 || (m_data.bless != 0 && itemNum <= 0));
			bIcon.gameObject.SetActive(lb_price.gameObject.activeSelf);
			use.gameObject.SetActive(m_data.bless == 0);
		}

		public void OnClickBuy(GameObject go)
		{
			AudioManager.PlayBtnClickSnd();
			_OnClickBuy(go, null);
		}

		/// <summary>
		/// Shared by the buy button and the window's auto-buy paths, which pass a null object and a
		/// null callback. A price_type other than 1 or 2 returns without calling cb.
		/// </summary>
		public void _OnClickBuy(GameObject go, Action<BuyResult> cb)
		{
			AudioManager.PlayBtnClickSnd();
			if (m_data.price_type != 1 && m_data.price_type != 2)
			{
				return;
			}
			// Stored before branching so that RewardForPurchase can find this row and the callback
			// after an asynchronous platform purchase.
			SingletonWindow<KupaoShopWindow>.Instance.CurItemIndex = m_index;
			SingletonWindow<KupaoShopWindow>.Instance.buyResultAction = cb;
			// itemNum here is the player's balance of the price currency, not a count of the item
			// being sold.
			int itemNum = GameData.GetItemNum(m_data.price_type);
			int itemId = m_data.GetItemId();
			int ownedNum = GameData.GetItemNum(itemId);
			// Normal items, and blessings with none owned, take the paying path. Owned blessings
			// take the consume path below.
			if (m_data.bless == 0 || (m_data.bless != 0 && ownedNum <= 0))
			{
				if (itemNum < m_data.price)
				{
					if (m_data.price_type == 2)
					{
						// Looks up a bound pack sized to the shortfall. For example, a price of
						// 300 with 120 gold owned asks for a pack covering 180.
						int purchaseId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(m_data.price_type, m_data.price - itemNum);
						ConfigPurchaseData data = ConfigPurchaseDataMgr.Get(purchaseId);
						// The bound pack is offered only inside the bind time window, with a
						// nonzero id, found data and platform 6. Otherwise the plain tip below is
						// shown.
						if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds) && purchaseId != 0 && data != null && GameDef.PlatformId == 6)
						{
							ConfigTipsData configTipsData = ConfigTipsDataMgr.Get(10025);
							// sdk_logic 0 shows a confirm dialog whose cancel reports Fail. Mode 1
							// shows the dialog and also schedules DelayClickBuy. Mode 2 buys at
							// once with no dialog. Any other value shows nothing and leaves cb
							// uncalled.
							if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
							{
								// The pack price is divided by 100 with integer division for
								// display, so 600 is shown as 6.
								MessageBox.Open(configTipsData.caption, string.Format(configTipsData.content, data.name, data.price / 100, data.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", data.price / 100), null, MessageBox.Mode.Ok, delegate
								{
									ConfigPurchaseDataMgr.CurPurchaseData = data;
									PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPorp;
									PluginRequest.Instance.Purchase(data);
								}, null, delegate
								{
									if (cb != null)
									{
										cb(BuyResult.Fail);
									}
								});
							}
							else if (ConfigGiftDefaultDataMgr.sdk_logic == 1)
							{
								MessageBox.Open(configTipsData.caption, string.Format(configTipsData.content, data.name, data.price / 100, data.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", data.price / 100), null, MessageBox.Mode.Ok, delegate
								{
									ConfigPurchaseDataMgr.CurPurchaseData = data;
									PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_TreasureBox;
									PluginRequest.Instance.Purchase(data);
								});
								// Set immediately, not only in the dialog callback, because
								// ClickBuyProp reads CurPurchaseData when it fires 1.6 seconds
								// later.
								ConfigPurchaseDataMgr.CurPurchaseData = data;
								SingletonWindow<KupaoShopWindow>.Instance.DelayClickBuy();
							}
							else if (ConfigGiftDefaultDataMgr.sdk_logic == 2)
							{
								ConfigPurchaseDataMgr.CurPurchaseData = data;
								PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPorp;
								PluginRequest.Instance.Purchase(data);
							}
						}
						else
						{
							// A gold shortfall with no bound pack offers to open or switch
							// ShopWindow to the gold tab. cb receives Interrupt right away,
							// without waiting for the dialog.
							ConfigTipsData tipsData = ConfigTipsDataMgr.Get(10008);
							MessageBox.Open(tipsData.caption, tipsData.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate
							{
								if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
								{
									SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Gold);
								}
								else if (SingletonWindow<ShopWindow>.Instance != null)
								{
									SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Gold);
								}
							});
							if (cb != null)
							{
								cb(BuyResult.Interrupt);
							}
						}
					}
					else
					{
						// This branch handles price_type 1, the diamond currency, which BuySuc
						// counts as diamond spending.
						int purchaseId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(m_data.price_type, m_data.price - itemNum);
						ConfigPurchaseData data = ConfigPurchaseDataMgr.Get(purchaseId);
						if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds) && purchaseId != 0 && data != null && GameDef.PlatformId == 6)
						{
							ConfigTipsData tipsData;
							// The tip text depends on whether a callback was passed.
							if (cb != null)
							{
								tipsData = ConfigTipsDataMgr.Get(10031);
							}
							else
							{
								tipsData = ConfigTipsDataMgr.Get(10024);
							}
							MessageBox.Open(tipsData.caption, string.Format(tipsData.content, data.name, data.price / 100, data.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", data.price / 100), null, MessageBox.Mode.Ok, delegate
							{
								ConfigPurchaseDataMgr.CurPurchaseData = data;
								PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPorp;
								PluginRequest.Instance.Purchase(data);
							}, null, delegate
							{
								if (cb != null)
								{
									cb(BuyResult.Fail);
								}
							});
						}
						else
						{
							// The OK button leads to the diamond tab of ShopWindow. The dialog's
							// last handler reports Fail to cb.
							ConfigTipsData tipsData = ConfigTipsDataMgr.Get(10013);
							MessageBox.Open(tipsData.caption, tipsData.content.Replace("\\n", "\n"), MessageBox.Mode.Ok, delegate
							{
								if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
								{
									SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
								}
								else if (SingletonWindow<ShopWindow>.Instance != null)
								{
									SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
								}
							}, null, delegate
							{
								if (cb != null)
								{
									cb(BuyResult.Fail);
								}
							});
						}
					}
				}
				else
				{
					// The balance covers the price, so the currency is deducted and the item
					// granted synchronously.
					BuySuc();
					if (cb != null)
					{
						cb(BuyResult.Success);
					}
				}
			}
			else if (m_data.bless != 0 && ownedNum > 0)
			{
				// Uses one owned blessing item and rolls a buff without charging. Passing false
				// skips the spending analytics, and Init redraws the price visibility.
				GameData.SetItemNum(itemId, ownedNum - 1);
				SingletonWindow<KupaoShopWindow>.Instance.SucceedBuyBless(m_data.GetItemId(), m_data.price_type, m_data.price, false);
				Init();
				if (cb != null)
				{
					cb(BuyResult.Success);
				}
			}
			else
			{
				Logger.Error("error!");
			}
		}

		/// <summary>
		/// Flips this item's selection for the next run, and the flag sprite mirrors the new value.
		/// </summary>
		private void _OnUserFlagClick(GameObject go)
		{
			AudioManager.PlayBtnClickSnd();
			ItemShopDataMgr.InfiniteStartUsingItemDict[m_data.GetItemId()] = !ItemShopDataMgr.InfiniteStartUsingItemDict[m_data.GetItemId()];
			use_flag.gameObject.SetActive(ItemShopDataMgr.InfiniteStartUsingItemDict[m_data.GetItemId()]);
		}

		private void _OnClickDesc(GameObject go)
		{
			AudioManager.PlayBtnClickSnd();
			SingletonWindow<KupaoShopWindow>.Instance.ShowDescPanel();
		}

		/// <summary>
		/// Deducts the price from the currency balance and records gold or diamond spending. It
		/// does no balance check itself. Normal items then grant GetItemNum units and are
		/// auto-selected; blessings roll a buff instead.
		/// </summary>
		public void BuySuc()
		{
			GameData.SetItemNum(m_data.price_type, GameData.GetItemNum(m_data.price_type) - m_data.price);
			if (m_data.price_type == 2)
			{
				GameData.TaskAddSpendGold(m_data.price);
			}
			else if (m_data.price_type == 1)
			{
				GameData.TaskAddSpendDiamond(m_data.price);
			}
			if (m_data.bless == 0)
			{
				List<ItemData> list = new List<ItemData>();
				list.Add(new ItemData(m_data.GetItemId(), m_data.GetItemNum()));
				// Buying selects the item automatically. Init runs only when the flag actually
				// changed, to redraw it.
				if (!ItemShopDataMgr.InfiniteStartUsingItemDict[m_data.GetItemId()])
				{
					ItemShopDataMgr.InfiniteStartUsingItemDict[m_data.GetItemId()] = true;
					Init();
				}
				GameData.AddItem(m_data.GetItemId(), m_data.GetItemNum());
				// The count label is refreshed directly, because Init ran before AddItem or not at
				// all.
				lb_count.gameObject.SetActive(m_data.bless == 0 && GameData.GetItemNum(m_data.GetItemId()) != 0);
				lb_count.text = string.Format("{0}", GameData.GetItemNum(m_data.GetItemId()));
				ConfigItemData configItemData = ConfigItemDataMgr.Get(m_data.GetItemId());
				PluginRequest.Instance.ConsumeItem("1", "钻石", m_data.price, "无尽_购买" + configItemData.name);
				PluginRequest.Instance.BuyItem(m_data.id.ToString(), "无尽_" + configItemData.name, 1, m_data.price, "钻石", "无尽开局道具");
			}
			else
			{
				SingletonWindow<KupaoShopWindow>.Instance.SucceedBuyBless(m_data.GetItemId(), m_data.price_type, m_data.price, true);
			}
		}

		public void Destroy()
		{
			Utils.SafeDestroy(ref m_panel);
		}
	}

	/// <summary>
	/// Static flag that is true while the description panel is open.
	/// </summary>
	public static bool openInstruct = false;

	private UIScrollView m_scroll_view;

	private UIPanel m_scroll_panel;

	private GameObject m_ItemPrefab;

	private GameObject m_ItemList;

	private UISprite icon;

	private UILabel score;

	private UILabel lb_tips;

	private UILabel LabBless;

	private GameObject descPanel;

	private UILabel instrucDesc;

	private List<ShopItem> m_ShopItemList = new List<ShopItem>();

	private UILabel LabBeiNum;

	/// <summary>
	/// Row layout: the first row sits at y 205 and each next row is one step lower. On platform 6
	/// the third row (index 2) sits at 205 - 2×125 = -45. On platforms other than 6 and 7, rows
	/// keep the prefab's position.
	/// </summary>
	private float startPositionY = 205f;

	private float interval = 125f;

	private float intervalIos = 120f;

	/// <summary>
	/// Index of the row whose purchase may still be pending, written by ShopItem._OnClickBuy.
	/// </summary>
	private int curItemIndex;

	public bool canClickGo = true;

	/// <summary>
	/// Callback from the last _OnClickBuy. It is invoked with Success when a platform purchase
	/// completes.
	/// </summary>
	public Action<BuyResult> buyResultAction;

	/// <summary>
	/// Shown during the launch delay; set hidden each time the window becomes active.
	/// </summary>
	private GameObject mask_panel;

	public int CurItemIndex
	{
		get
		{
			return curItemIndex;
		}
		set
		{
			curItemIndex = value;
		}
	}

	/// <summary>
	/// Bundle name depends on the platform. It is also the key passed to GuideWindow.DoGuide.
	/// </summary>
	public override string Bundle
	{
		get
		{
			if (GameDef.PlatformId == 6)
			{
				return "KupaoShopWindow";
			}
			return "KupaoShopWindow_IOS";
		}
	}

	public KupaoShopWindow()
		: base(WindowDef.LayerType.Panel2)
	{
	}

	public override void Open()
	{
		base.Open();
	}

	/// <summary>
	/// Caches child references; the paths must match the window prefab.
	/// </summary>
	protected override void OnStart()
	{
		base.OnStart();
		m_scroll_view = Find("AnchorCenter/SCV_Items").GetComponent<UIScrollView>();
		m_scroll_panel = Find("AnchorCenter/SCV_Items").GetComponent<UIPanel>();
		m_ItemPrefab = Find("AnchorCenter/ShopItem");
		m_ItemList = Find("AnchorCenter/SCV_Items/Item");
		score = Find("AnchorCenter/Bg/Top/score").GetComponent<UILabel>();
		lb_tips = Find("AnchorCenter/Bg/Top/lb_tips").GetComponent<UILabel>();
		LabBless = Find("AnchorBottom/lb_bless").GetComponent<UILabel>();
		descPanel = Find("AnchorCenter/instruc");
		instrucDesc = Find<UILabel>("AnchorCenter/instruc/desc");
		LabBeiNum = Find<UILabel>("AnchorCenter/Bg/Bei/num");
		mask_panel = Find("AnchorCenter/Panel");
		Register("AnchorCenter/Bg/Btn_return").onClick = OnClickClose;
		Register("AnchorBottom/btn_start").onClick = OnClickStartGame;
		Register("AnchorCenter/instruc/mask").onClick = OnClickInstrucMask;
	}

	/// <summary>
	/// On activation, the selection map is rebuilt before Init because every row reads it. A
	/// default gift bag may then be offered and the guide started. MainWindow is closed while this
	/// window is active and reopened when it is deactivated.
	/// </summary>
	protected override void OnActive(bool active)
	{
		base.OnActive(active);
		if (active)
		{
			ItemShopDataMgr.InitInfiniteStartUsingItemDict();
			mask_panel.SetActive(false);
			Init();
			if (ConfigGiftDefaultDataMgr.KupaoShopDefaultGiftDatas.Count > 0)
			{
				List<GiftBagWindow.GiftDefaultData> list = new List<GiftBagWindow.GiftDefaultData>();
				for (int i = 0; i < ConfigGiftDefaultDataMgr.KupaoShopDefaultGiftDatas.Count; i++)
				{
					list.Add(ConfigGiftDefaultDataMgr.KupaoShopDefaultGiftDatas[i]);
				}
				// One gift entry is chosen from a randomly sorted copy of the configured list.
				GiftBagWindow.GiftDefaultData data = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList(list));
				if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(data))
				{
					SingletonWindow<GiftBagWindow>.Instance.Open();
				}
			}
			GuideWindow.DoGuide(Bundle);
		}
		if (active)
		{
			SingletonWindow<MainWindow>.Instance.Close();
		}
		else
		{
			SingletonWindow<MainWindow>.Instance.Open();
		}
	}

	/// <summary>
	/// Resets the scroll view and clip region, then clones one row per Infinite-mode item. Rows are
	/// appended to m_ShopItemList; OnClickClose clears them through RemoveAll.
	/// </summary>
	public void Init()
	{
		m_scroll_view.ResetPosition();
		m_scroll_view.transform.localPosition = new Vector3(0f, -80f, 0f);
		m_scroll_panel.baseClipRegion = new Vector4(0f, 0f, 640f, 580f);
		m_scroll_panel.clipOffset = new Vector2(0f, 0f);
		List<ConfigItemShopData> flyAwayItemsList = ConfigItemShopDataMgr.GetFlyAwayItemsList(IKupaoMode.Types.Infinite);
		for (int i = 0; i < flyAwayItemsList.Count; i++)
		{
			GameObject gameObject = Utils.Instantiate(m_ItemPrefab, m_ItemList.transform, false);
			if (GameDef.PlatformId == 6)
			{
				gameObject.transform.localPosition = new Vector3(7f, startPositionY - interval * (float)i, 0f);
			}
			else if (GameDef.PlatformId == 7)
			{
				gameObject.transform.localPosition = new Vector3(7f, startPositionY - intervalIos * (float)i, 0f);
			}
			m_ShopItemList.Add(new ShopItem(gameObject, flyAwayItemsList[i], i));
			// Clones are activated explicitly because the prefab is deactivated after the first
			// pass, and Instantiate copies that inactive state.
			gameObject.SetActive(true);
		}
		m_ItemPrefab.SetActive(false);
		score.text = string.Format("{0}", GameData.resultData.LastKuapoHighScore);
		// The high-score age label is hidden when no timestamp is stored. It shows one fixed text
		// for the same day, the day count for 1 to 30 days, and another fixed text beyond that; 45
		// days gets the latter.
		if (GameData.resultData.KuapoHighScoreTimestamp == 0)
		{
			lb_tips.gameObject.SetActive(false);
		}
		else if (GameMgr.DiffDay(GameData.resultData.KuapoHighScoreTimestamp) == 0)
		{
			lb_tips.text = "刚刚创建";
		}
		else if (GameMgr.DiffDay(GameData.resultData.KuapoHighScoreTimestamp) >= 1 && GameMgr.DiffDay(GameData.resultData.KuapoHighScoreTimestamp) <= 30)
		{
			lb_tips.text = string.Format("{0}天前创建", GameMgr.DiffDay(GameData.resultData.KuapoHighScoreTimestamp));
		}
		else
		{
			lb_tips.text = "30天前创建";
		}
		RefleshBless();
		// With four rows or fewer, everything fits, so the scroll view component is disabled.
		if (flyAwayItemsList.Count <= 4)
		{
			(m_scroll_view as Behaviour).enabled = false;
		}
		else
		{
			m_scroll_panel.enabled = true;
		}
		descPanel.SetActive(false);
	}

	/// <summary>
	/// Closes the window, destroys the rows and returns to the main sub-window. Its callback may
	/// offer a city gift bag before re-initialising the main window's gm.
	/// </summary>
	public void OnClickClose(GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		Close();
		RemoveAll();
		if (KupaoResultWindow.HasReturnToMainShop)
		{
			KupaoResultWindow.HasReturnToMainShop = false;
		}
		SingletonWindow<MainWindow>.Instance.ShowSubWindow(false, null, delegate
		{
			if (ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count > 0)
			{
				Logger.Debug("ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count == " + ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count);
				List<GiftBagWindow.GiftDefaultData> list = new List<GiftBagWindow.GiftDefaultData>();
				for (int i = 0; i < ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count; i++)
				{
					list.Add(ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas[i]);
				}
				GiftBagWindow.GiftDefaultData data = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList(list));
				if (data != null)
				{
					Logger.Debug("data == " + data.BundleId + " Open_lv = " + data.Open_lv);
				}
				if (data != null && SingletonWindow<GiftBagWindow>.Instance.CheckOpen(data))
				{
					SingletonWindow<GiftBagWindow>.Instance.Open();
				}
			}
			SingletonWindow<MainWindow>.Instance.gm.Init();
		});
	}

	/// <summary>
	/// Stamina is checked only when tili_infinite is 0. When stamina is short, the method always
	/// returns without starting.
	/// </summary>
	private void OnClickStartGame(GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		if (GameData.globalData.tili_infinite == 0)
		{
			int cost = ConfigConstantDataMgr.GetInt("tili_wujing_cost");
			if (GameData.globalData.tili < cost)
			{
				// With an ad reward available, a dialog offers ads or the stamina shop. Otherwise,
				// only that one specific bound pack id leads to a gift bag or a tip; any other id
				// shows nothing.
				if (GameData.globalData.CanAdFreeTiliReward())
				{
					ConfigTipsData data = ConfigTipsDataMgr.Get(10064);
					MessageBox.Open(data.caption, data.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancelAds, delegate
					{
						SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Tili);
					}, null, delegate
					{
					});
				}
				else
				{
					int purchaseId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(3, cost - GameData.globalData.tili);
					if (purchaseId == 40060314 && ConfigPurchaseDataMgr.Get(purchaseId) != null)
					{
						if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_Tili_AZ)))
						{
							SingletonWindow<GiftBagWindow>.Instance.Open();
						}
						else
						{
							ConfigTipsData tipsData = ConfigTipsDataMgr.Get(10026);
							MessageBox.Open(tipsData.caption, tipsData.content, ConfigMultilingualDataMgr.Get(57).value, ConfigMultilingualDataMgr.Get(13).value, MessageBox.Mode.OkMultilingual, delegate
							{
								SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Tili);
							}, null, delegate
							{
							});
						}
					}
				}
				return;
			}
		}
		_OnClickPlay();
	}

	/// <summary>
	/// Sums the prices of items that are selected but not owned. For example, two such items at 100
	/// and 200 give a total of 300, and the dialog offers to buy them before the run. Cancelling
	/// starts the run without them.
	/// </summary>
	private void _OnClickPlay()
	{
		int total = 0;
		int curNum = 0;
		List<int> lists = new List<int>(ItemShopDataMgr.InfiniteStartUsingItemDict.Keys);
		for (int j = 0; j < lists.Count; j++)
		{
			if (ItemShopDataMgr.InfiniteStartUsingItemDict[lists[j]] && GameData.GetItemNum(lists[j]) <= 0)
			{
				for (int i = 0; i < m_ShopItemList.Count; i++)
				{
					if (m_ShopItemList[i].m_data.GetItemId() == lists[j])
					{
						total += m_ShopItemList[i].m_data.price;
						// curNum is the balance of the price currency of the last matching row.
						curNum = GameData.GetItemNum(m_ShopItemList[i].m_data.price_type);
					}
				}
			}
		}
		if (total > 0)
		{
			ConfigTipsData data = ConfigTipsDataMgr.Get(10066);
			MessageBox.Open(data.caption, string.Format(data.content.Replace("\\n", "\n"), total), MessageBox.Mode.OkCancel, delegate
			{
				// On a shortfall, a bound pack with currency type 1 is bought with
				// Action_AutoBuyProp, whose result arrives in RewardForAutoBuyProp. Otherwise the
				// diamond shop is offered, and closing that tip starts the run.
				if (curNum < total)
				{
					int purchaseId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(1, total - curNum);
					ConfigPurchaseData pdata = ConfigPurchaseDataMgr.Get(purchaseId);
					if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds) && purchaseId != 0 && pdata != null && GameDef.PlatformId == 6)
					{
						ConfigTipsData tipsData = ConfigTipsDataMgr.Get(10024);
						MessageBox.Open(tipsData.caption, string.Format(tipsData.content, pdata.name, pdata.price / 100, pdata.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", pdata.price / 100), null, MessageBox.Mode.Ok, delegate
						{
							ConfigPurchaseDataMgr.CurPurchaseData = pdata;
							PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_AutoBuyProp;
							PluginRequest.Instance.Purchase(pdata);
						}, null, delegate
						{
						});
					}
					else
					{
						data = ConfigTipsDataMgr.Get(10013);
						MessageBox.Open(data.caption, data.content.Replace("\\n", "\n"), MessageBox.Mode.Ok, delegate
						{
							if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
							{
								SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
							}
							else if (SingletonWindow<ShopWindow>.Instance != null)
							{
								SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
							}
						}, null, delegate
						{
							OnPlay();
						});
					}
				}
				else
				{
					// With enough currency, each missing selected item is bought through its row
					// before playing.
					for (int j = 0; j < lists.Count; j++)
					{
						if (ItemShopDataMgr.InfiniteStartUsingItemDict[lists[j]] && GameData.GetItemNum(lists[j]) <= 0)
						{
							for (int i = 0; i < m_ShopItemList.Count; i++)
							{
								if (m_ShopItemList[i].m_data.GetItemId() == lists[j])
								{
									m_ShopItemList[i]._OnClickBuy(null, null);
								}
							}
						}
					}
					OnPlay();
				}
			}, null, delegate
			{
				OnPlay();
			});
		}
		else
		{
			OnPlay();
		}
	}

	/// <summary>
	/// When no blessing is active, each selected and owned blessing item is consumed through its
	/// row, and each consumption rolls bless_infinite again. Then stamina is spent, input is
	/// masked, an effect is loaded and the state change is started.
	/// </summary>
	private void OnPlay()
	{
		if (GameData.globalData.bless_infinite == 0)
		{
			List<int> list = new List<int>(ItemShopDataMgr.InfiniteStartUsingItemDict.Keys);
			for (int i = 0; i < list.Count; i++)
			{
				if (ItemShopDataMgr.InfiniteStartUsingItemDict[list[i]] && GameData.GetItemNum(list[i]) > 0)
				{
					for (int j = 0; j < m_ShopItemList.Count; j++)
					{
						if (m_ShopItemList[j].m_data.GetItemId() == list[i] && m_ShopItemList[j].m_data.bless != 0)
						{
							m_ShopItemList[j]._OnClickBuy(null, null);
						}
					}
				}
			}
		}
		int cost = ConfigConstantDataMgr.GetInt("tili_wujing_cost");
		if (cost > 0)
		{
			if (GameData.globalData.tili_infinite == 0)
			{
				// Stamina is deducted only without infinite stamina, but the spending task is
				// recorded either way.
				GameData.globalData.tili -= cost;
				PluginRequest.Instance.ConsumeItem("3", "仙桃", cost, "无尽消耗");
			}
			GameData.TaskAddSpendTili(cost);
			mask_panel.SetActive(true);
			Singleton<AssetMgr>.Instance.LoadEffect("ui_xiantaofei_effect01", delegate(GameObject prefab)
			{
				// The effect loads asynchronously, so the window instance is checked again before
				// the effect is attached to it.
				if (SingletonWindow<KupaoShopWindow>.Instance != null)
				{
					Utils.Instantiate(prefab, SingletonWindow<KupaoShopWindow>.Instance.m_wnd.transform, false);
				}
			});
			StartCoroutine(ChangeState());
		}
		else
		{
			StartCoroutine(ChangeState());
		}
	}

	private IEnumerator ChangeState()
	{
		AudioManager.PlayConsumeTiliSnd();
		// The 1.6 second wait lets the stamina sound and effect play before the game state
		// switches.
		yield return new WaitForSeconds(1.6f);
		PluginRequest.Instance.OnEvent("无尽模式开始");
		Singleton<GameStateMgr>.Instance.ChangeState("GameState_Kupao");
		if (KupaoResultWindow.HasReturnToMain)
		{
			KupaoResultWindow.HasReturnToMain = false;
		}
	}

	/// <summary>
	/// Destroys every row panel and empties the list. Unused assets are unloaded only when rows
	/// existed.
	/// </summary>
	public void RemoveAll()
	{
		if (m_ShopItemList.Count > 0)
		{
			for (int i = 0; i < m_ShopItemList.Count; i++)
			{
				m_ShopItemList[i].Destroy();
			}
			m_ShopItemList.Clear();
			Resources.UnloadUnusedAssets();
		}
	}

	/// <summary>
	/// The blessing label is shown only for a nonzero buff id, and is filled from that buff's
	/// description and icon.
	/// </summary>
	public void RefleshBless()
	{
		LabBless.gameObject.SetActive(!(GameData.globalData.bless_infinite == 0));
		if (LabBless.gameObject.activeSelf)
		{
			ConfigBuffData configBuffData = ConfigBuffDataMgr.Get(GameData.globalData.bless_infinite);
			LabBless.text = configBuffData.desc;
			LabBless.transform.Find("icon").gameObject.GetComponent<UISprite>().spriteName = configBuffData.icon;
		}
		RefleshBeiNum();
	}

	/// <summary>
	/// Completes a platform purchase started from a row. It relies on CurItemIndex and
	/// buyResultAction stored earlier by _OnClickBuy.
	/// </summary>
	public void RewardForPurchase(ConfigPurchaseData data)
	{
		SingletonWindow<RewardWindow>.Instance.Open(3, null, ConfigMultilingualDataMgr.Get(89).value, string.Empty);
		m_ShopItemList[CurItemIndex].BuySuc();
		if (buyResultAction != null)
		{
			buyResultAction(BuyResult.Success);
		}
	}

	/// <summary>
	/// Completes an auto-buy pack purchase. It buys every selected but missing item, then starts
	/// the run when the reward window closes.
	/// </summary>
	public void RewardForAutoBuyProp(ConfigPurchaseData data)
	{
		SingletonWindow<RewardWindow>.Instance.Open(3, null, ConfigMultilingualDataMgr.Get(89).value, string.Empty);
		int num = 0;
		List<int> lists = new List<int>(ItemShopDataMgr.InfiniteStartUsingItemDict.Keys);
		for (int j = 0; j < lists.Count; j++)
		{
			if (ItemShopDataMgr.InfiniteStartUsingItemDict[lists[j]] && GameData.GetItemNum(lists[j]) <= 0)
			{
				for (int i = 0; i < m_ShopItemList.Count; i++)
				{
					if (m_ShopItemList[i].m_data.GetItemId() == lists[j])
					{
						num += m_ShopItemList[i].m_data.price;
						m_ShopItemList[i]._OnClickBuy(null, null);
					}
				}
			}
		}
		SingletonWindow<RewardWindow>.Instance.AddCloseHandle(delegate
		{
			OnPlay();
		});
	}

	/// <summary>
	/// Opens the description panel with multilingual text 94, turning escaped newlines into real
	/// ones.
	/// </summary>
	public void ShowDescPanel()
	{
		descPanel.SetActive(true);
		openInstruct = true;
		instrucDesc.text = ConfigMultilingualDataMgr.Get(94).value.Replace("\\n", "\n");
	}

	public void OnClickInstrucMask(GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		descPanel.SetActive(false);
		openInstruct = false;
	}

	/// <summary>
	/// Shows a multiplier only for buff ids from 26000 to 26999. The buff value is truncated to an
	/// int, so 1.5 shows as 1 in green; 0 shows in white.
	/// </summary>
	private void RefleshBeiNum()
	{
		int num = 0;
		if (GameData.globalData.bless_infinite != 0)
		{
			ConfigBuffData configBuffData = ConfigBuffDataMgr.Get(GameData.globalData.bless_infinite);
			if (configBuffData.id >= 26000 && configBuffData.id <= 26999)
			{
				num = (int)configBuffData.value;
			}
		}
		LabBeiNum.color = ((num <= 0) ? Color.white : Color.green);
		LabBeiNum.text = num + string.Empty;
	}

	public void DelayClickBuy()
	{
		StartCoroutine(ClickBuyProp());
	}

	/// <summary>
	/// After 1.6 seconds, if any MessageBox is still open, starts the purchase of CurPurchaseData
	/// without waiting for the dialog.
	/// </summary>
	private IEnumerator ClickBuyProp()
	{
		yield return new WaitForSeconds(1.6f);
		if (SingletonWindow<MessageBox>.Instance != null && SingletonWindow<MessageBox>.Instance.IsOpened)
		{
			PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPorp;
			PluginRequest.Instance.Purchase(ConfigPurchaseDataMgr.CurPurchaseData);
		}
	}

	/// <summary>
	/// Rolls a random buff for the blessing item and redraws the label. When isBuy is true, the
	/// spending is also reported to analytics.
	/// </summary>
	private void SucceedBuyBless(int itemId, int price_type, int price, bool isBuy)
	{
		GameData.globalData.bless_infinite = ConfigBlessDataMgr.GetRandomBuffIdByItemId(itemId);
		RefleshBless();
		if (isBuy)
		{
			ConfigItemData configItemData = ConfigItemDataMgr.Get(price_type);
			PluginRequest.Instance.ConsumeItem(price_type.ToString(), configItemData.name, price, "购买祝福");
			PluginRequest.Instance.BuyItem(itemId.ToString(), "无尽_购买祝福", 1, price, "钻石", "无尽祝福");
		}
	}

	/// <summary>
	/// Entry point for the guide, which starts the game with no button object.
	/// </summary>
	public void GuideClickStartGame()
	{
		OnClickStartGame(null);
	}
}
