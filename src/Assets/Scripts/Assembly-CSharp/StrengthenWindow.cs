/*
 * Builds a strengthen window with one row per configured strengthen prop. Each row shows its level
 * pips, its cost and an upgrade or lock button. Init clones a hidden template into a scroll list
 * of StrengthenItem rows. A row's OnClickBuy either spends the required item at once through
 * StrengthenSuc, or sends the player to a store purchase or the gold shop. Purchase results come
 * back through RewardForPurchase, which grants gifts and then finishes the upgrade of the row
 * stored in CurStrengthenId, and RewardForStrengthenAllSuc, which records daily purchase counts
 * and raises every prop to its max level. Rows are indexed by position, and Init appends to the
 * list, so RemoveAll must clear the rows before Init runs again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 强化窗口
/// </summary>
public class StrengthenWindow : SingletonWindow<StrengthenWindow>
{
	/// <summary>
	/// The scroll view and its panel are components on the same node; Init resets both every time
	/// the window is shown.
	/// </summary>
	private UIScrollView m_scroll_view;
	private UIPanel m_scroll_panel;

	private GameObject m_ItemPrefab;
	private GameObject m_ItemList;
	private List<StrengthenItem> m_strengthenItemList = new List<StrengthenItem>();
	/// <summary>
	/// Row i is placed at y = 254 - 140 * i, so row 0 sits at 254 and row 2 at -26.
	/// </summary>
	float startPositionY = 254f;
	float interval = 140f;

	/// <summary>
	/// Holds the index of the row last clicked. OnClickBuy sets it, and RewardForPurchase reads it
	/// to finish that row's upgrade after a purchase.
	/// </summary>
	private int curStrengthenId = 0;//当前强化的材料id
	/// <summary>
	/// Only OnClickStrengthenMax sets this. RewardForPurchase grants its gifts and then sets it
	/// back to null, so the gifts apply once per purchase.
	/// </summary>
	private ConfigPurchaseData curPurchaseData;
	public StrengthenWindow() : base (WindowDef.LayerType.Panel2)
	{
	}

	public int CurStrengthenId {
		get { return curStrengthenId; }
		set { curStrengthenId = value; }
	}

	/// <summary>
	/// The upgrade effect instance; PlayEffect loads it on first use and reuses it after that.
	/// </summary>
	private GameObject effect;

	public override string Bundle
	{
		get
		{
			return "StrengthenWindow";
		}
	}

	public override void Open()
	{
		base.Open();

	}

	protected override void OnStart()
	{
		base.OnStart();
		m_scroll_view = Find("AnchorT/SCV_Items").GetComponent<UIScrollView>();
		m_scroll_panel = Find("AnchorT/SCV_Items").GetComponent<UIPanel>();
		m_ItemPrefab = Find("AnchorCenter/StrengthenItem");
		m_ItemList = Find("AnchorT/SCV_Items/Item");
		btn_allstrengthen = Find("AnchorCenter/btn_Max");
		// Closing through the back button also destroys every row through RemoveAll.
		Register("AnchorTL/panel/BTN-Back").onClick = OnClickClose;
		Register (btn_allstrengthen).onClick = OnClickStrengthenMax;

	}

	/// <summary>
	/// While the window is active, the top bar leaves its main style, the main window is closed and
	/// the player camera is turned off. Deactivating the window reverses all three.
	/// </summary>
	protected override void OnActive(bool active)
	{
		base.OnActive(active);
		if (active) {
			Init ();
			AudioManager.PlayWindowOpenSnd ();
		}
		SingletonWindow<MainFrameTopWindow>.Instance.SwitchToMainStyle (!active);
		if (active)
			SingletonWindow<MainWindow>.Instance.Close ();
		else
			SingletonWindow<MainWindow>.Instance.Open ();

		if (Module<MainManager>.Instance != null)
			Module<MainManager>.Instance.SetPlayerCamera (!active);
	}

	void Init()
	{
		// Reopening the window clears the click gate and hides the effect, so a gate left by an
		// earlier upgrade does not block clicks.
		isCanClick = true;
		if (effect != null)
			effect.SetActive (false);
		
		// The max button's rule: show it when not every prop is maxed and, if a purchase record
		// exists, its buy_num is not 1.
		PurchaseData strengthenPurch = GameData.GetPurchaseDataById (40060902);
		if (strengthenPurch == null)
			btn_allstrengthen.SetActive (!IsAllMax());
		else
			btn_allstrengthen.SetActive (GameData.GetPurchaseDataById (40060902).buy_num != 1 && !IsAllMax());
		// Whatever the checks above chose, the button starts hidden here; RefreshAll applies the
		// same rule later without this override.
		btn_allstrengthen.SetActive (false);
		m_scroll_view.ResetPosition ();
		m_scroll_view.transform.localPosition = new Vector3 (0f, -850, 0f);
		// The clip region is 710 wide and 635 tall (530 + 105).
		m_scroll_panel.baseClipRegion = new Vector4 (0f, 0f, 710f, 530f + 105);
		m_scroll_panel.clipOffset = new Vector2 (0f, 0f);

		int count = ConfigStrengthenDataMgr.GetStrengthenDataCount ();
		for (int i = 0; i < count; i++) {
			// Each row gets the config entry for its prop at the player's current strengthen
			// level.
			ConfigStrengthenData m_std = ConfigStrengthenDataMgr.GetStrengthenData (ConfigStrengthenDataMgr.StrengthenPropIdList[i], GameData.GetPropStrengthenLv (ConfigStrengthenDataMgr.StrengthenPropIdList [i]));
			GameObject itemGo = Utils.Instantiate (m_ItemPrefab, m_ItemList.transform, false);
			itemGo.transform.localPosition = new Vector3 (0f, startPositionY- (interval * i), 0f);
			// Row i matches position i in StrengthenPropIdList; RefreshItem depends on this when
			// it walks both with the same index.
			m_strengthenItemList.Add(new StrengthenItem (itemGo, m_std, i));
			itemGo.name = string.Format ("StrengthenItem{0}", i + 1);
			itemGo.SetActive (true);
		}
		// The template is hidden after cloning, because each clone was turned on one by one.
		m_ItemPrefab.SetActive (false);
		// Four rows take 560 units, which fits in the 635-unit clip height, so scrolling is turned
		// off.
		if (count <= 4)
			m_scroll_view.enabled = false;
	}
		
	public void OnClickClose(GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		Close();
		RemoveAll ();
	}

	//强化所有
	GameObject btn_allstrengthen;
	/// <summary>
	/// Starts the all-max bundle purchase. It sets the shared current purchase and keeps a copy
	/// here so RewardForPurchase can grant its gifts. It also tags the pending response as
	/// Action_StrengthenAll before sending the request.
	/// </summary>
	void OnClickStrengthenMax(GameObject go)
	{
        AudioManager.PlayBtnClickSnd();
		ConfigPurchaseDataMgr.CurPurchaseData = ConfigPurchaseDataMgr.Get(40060902);
		SingletonWindow<StrengthenWindow>.Instance.curPurchaseData = ConfigPurchaseDataMgr.CurPurchaseData;
		PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_StrengthenAll;
		PluginRequest.Instance.Purchase(ConfigPurchaseDataMgr.CurPurchaseData, string.Empty);
	}

	/// <summary>
	/// Destroys each row's panel and empties the list; when the list is already empty, the asset
	/// unload is skipped.
	/// </summary>
	public void RemoveAll()
	{
		if (m_strengthenItemList.Count > 0) {
			for (int i = 0; i < m_strengthenItemList.Count; i++)
				m_strengthenItemList [i].Destroy ();
			m_strengthenItemList.Clear ();
			// 删除所有未使用的资源。
			Resources.UnloadUnusedAssets ();
		}
	}

	/// <summary>
	/// 购买礼包给予商品
	/// </summary>
	/// <param name="data"></param>
	public void RewardForPurchase(ConfigPurchaseData data)
	{
		// The reward window opens first. Gifts are granted only when curPurchaseData is set. A
		// player id is added to the roster only if not yet owned (level <= 0); any other id is
		// added as an item and reported.
		SingletonWindow<RewardWindow>.Instance.Open (3, null, ConfigMultilingualDataMgr.Get (22).value, string.Empty);
		if (curPurchaseData != null) {
			List<ConfigPurchaseData.GiftData> gifts = curPurchaseData.GetGiftItems ();
			if (gifts != null) {
				for (int i = 0; i < gifts.Count; i++) {
					//玩家存到大厅，其他物品走获得物品接口
					if (ConfigPlayerDataMgr.IsPlayer (gifts [i].base_id)) {
						if (GameData.GetPlayerLevel (gifts [i].base_id) <= 0)
							GameData.AddPlayer (gifts [i].base_id);
					}
					else if (!ConfigPlayerDataMgr.IsPlayer (gifts [i].base_id)) {
						GameData.AddItem (gifts [i].base_id, gifts[i].num);
						ConfigItemData mData = ConfigItemDataMgr.Get (gifts [i].base_id);
						PluginRequest.Instance.GetItem (gifts [i].base_id.ToString (), mData.name, gifts[i].num, "充值获得");
					}
				}
			}
			// The price is deducted from item 1 divided by 100, so a price of 600 removes 6, and
			// the same amount counts as task spend.
			GameData.SetItemNum (1, GameData.GetItemNum (1) - data.price / 100);
			GameData.TaskAddSpendDiamond(data.price / 100);
			PluginRequest.Instance.ConsumeItem ("1", "钻石", data.price / 100, "购买金币");

			curPurchaseData = null;
		}

		// This runs even when curPurchaseData is null. StrengthenSuc then spends the needed item
		// and raises the stored row by one level.
		m_strengthenItemList [curStrengthenId].StrengthenSuc ();

	}



	#region 
	//强化所有请求回调
	public static void RewardForStrengthenAllSuc(ConfigPurchaseData curData)
	{
		// This is static, so it can run while the window is closed. When quota is non-zero, a
		// purchase on the same day adds 1 to buy_num. A purchase on a different day resets the
		// count to 1 with the current clock time. With no record, a new one is created with count
		// 1. The rows are refreshed only if the window is open.
		Logger.Debug ("curData== "+curData.quota);
		if (curData.quota != 0) {
			PurchaseData m_pData = GameData.GetPurchaseDataById (curData.id);
			if (m_pData != null) {
				if (GameMgr.DiffDay (m_pData.buy_timestamp) == 0) {
					m_pData.buy_num = m_pData.buy_num + 1;
					GameData.SetPurchaseData (m_pData.purchase_id, m_pData.buy_num);
				}
				else
					GameData.SetPurchaseData (m_pData.purchase_id, (int)Singleton<Clock>.Instance.seconds, 1);
			}
			else
				GameData.SetPurchaseData (curData.id, (int)Singleton<Clock>.Instance.seconds, 1);
		}
		if (SingletonWindow<StrengthenWindow>.Instance != null && SingletonWindow<StrengthenWindow>.Instance.IsOpened)
			SingletonWindow<StrengthenWindow>.Instance.RefreshItem (curData);
	}

	public void RefreshItem(ConfigPurchaseData curData)
	{
		// Only this purchase id raises every prop to its max level. The button is hidden for any
		// id.
		if (curData.id == 40060902) {
			int count = ConfigStrengthenDataMgr.GetStrengthenDataCount ();
			for (int i = 0; i < count; i++) {
				GameData.SetPropStrengthenData (ConfigStrengthenDataMgr.StrengthenPropIdList [i], ConfigStrengthenDataMgr.GetMaxStrengthenLv(ConfigStrengthenDataMgr.StrengthenPropIdList [i]));
				m_strengthenItemList [i].Refresh ();
			}
		}
		btn_allstrengthen.SetActive(false);
	}
	//从礼包跳转到金币购买,首先扣钻石
	public void BuyFirst()
	{
		// Runs the first row's buy handler with a null sender; OnClickBuy never reads its
		// argument.
		m_strengthenItemList [0].OnClickBuy (null);
	}
	public void PlayEffect()
	{
		if (effect == null) {
			// The load is asynchronous; its callback puts the effect under the window root only if
			// the window instance still exists.
			Singleton<AssetMgr>.Instance.LoadEffect ("ui_shengjicg01_effect001", (GameObject prefab) => {
				if (SingletonWindow<StrengthenWindow>.Instance != null) {
					effect = Utils.Instantiate (prefab, SingletonWindow<StrengthenWindow>.Instance.m_wnd.transform, false);
					effect.SetActive (true);
				}
			}, false);
		} else {
			effect.SetActive (true);
		}
		// Clicks stay blocked until ShowEffect reopens the gate 0.5 seconds later.
		isCanClick = false;
		StartCoroutine (ShowEffect ());
	}

	public bool isCanClick = true;

	IEnumerator ShowEffect()
	{
		yield return new WaitForSeconds (0.5f);
		isCanClick = true;
		if (effect != null)
			effect.SetActive (false);
	}

	public void DelayClickStrengthen()
	{
		StartCoroutine (ClickStrengthen ());
	}

	IEnumerator ClickStrengthen()
	{
		// After 1.6 seconds, and only if a message box is still open, this repeats the
		// single-strengthen purchase with the shared current purchase data.
		yield return new WaitForSeconds (1.6f);
		if (SingletonWindow<MessageBox>.Instance != null && SingletonWindow<MessageBox>.Instance.IsOpened) {
			PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Strengthen;
			PluginRequest.Instance.Purchase (ConfigPurchaseDataMgr.CurPurchaseData, string.Empty);
		}
	}

	public void RefreshAll()
	{
		// Re-reads every row, then applies the max button rule again.
		for (int i = 0; i < m_strengthenItemList.Count; i++) {
			m_strengthenItemList [i].Refresh ();
		}
		if (GameData.GetPurchaseDataById (40060902) == null)
			btn_allstrengthen.SetActive (!IsAllMax());
		else
			btn_allstrengthen.SetActive (GameData.GetPurchaseDataById (40060902).buy_num != 1 && !IsAllMax());
	}

	/// <summary>
	/// A prop is at max when its level equals its config entry count minus one; 6 entries give
	/// levels 0 to 5, so the max is 5. The loop stops at the first prop below max, and it returns
	/// true when no props are configured.
	/// </summary>
	public static bool IsAllMax()
	{
		bool isAllMax = true;
		int count = ConfigStrengthenDataMgr.GetStrengthenDataCount ();
		for (int i = 0; i < count; i++) {
			ConfigStrengthenData m_std = ConfigStrengthenDataMgr.GetStrengthenData (ConfigStrengthenDataMgr.StrengthenPropIdList[i], GameData.GetPropStrengthenLv (ConfigStrengthenDataMgr.StrengthenPropIdList [i]));
			int curPropStrengthenLv = GameData.GetPropStrengthenLv (m_std.item_id);
			if (curPropStrengthenLv != ConfigStrengthenDataMgr.GetStrengthenDataByItemId(m_std.item_id).Count - 1) {
				isAllMax = false;
				break;
			}
		}
		return isAllMax;
	}

	/// <summary>
	/// Returns true as soon as any prop passes CanPayNext, so it reports whether any upgrade is
	/// possible right now.
	/// </summary>
	public static bool CanPayNextStrengthen()
	{
		bool isCanPayNext = false;
		int count = ConfigStrengthenDataMgr.GetStrengthenDataCount ();
		for (int i = 0; i < count; i++) {
			ConfigStrengthenData m_std = ConfigStrengthenDataMgr.GetStrengthenData (ConfigStrengthenDataMgr.StrengthenPropIdList[i], GameData.GetPropStrengthenLv (ConfigStrengthenDataMgr.StrengthenPropIdList [i]));
			if (CanPayNext (m_std)) {
				isCanPayNext = true;
				break;
			}
		}
		return isCanPayNext;
	}

	public static bool CanPayNext(ConfigStrengthenData m_std)
	{
		bool canLvup = false;
		// open_type 0 needs at least one player whose highest level is strictly above open_lv:
		// with open_lv 10, level 10 stays locked and level 11 unlocks. open_type 1 compares the
		// dungeon max the same way, and any other type never unlocks.
		if (m_std.open_type == 0) {
			if (GameData.playerCount > 0) {
				int curLevelPlayer = GameData.GetHighestLvByPlayers ();//已上阵英雄最高等级
				if (curLevelPlayer > m_std.open_lv)
					canLvup = true;
			}
		} else if (m_std.open_type == 1) {
			int min = 0;
			int max = 0;
			GameData.GetDungeonMinMax (ref min, ref max);
			Logger.Debug ("current_data.lv == " + m_std.open_lv + " max == " + max);
			if (max > m_std.open_lv)
				canLvup = true;
		}
		int curPropStrengthenLv = GameData.GetPropStrengthenLv (m_std.item_id);
		//是否达到最高级
		if (curPropStrengthenLv == ConfigStrengthenDataMgr.GetStrengthenDataByItemId(m_std.item_id).Count - 1)
			return false;
		// The cost comes from a fresh lookup at the current level and is compared against item 2's
		// count, whatever GetNeedItemId returns.
		return canLvup && !(ConfigStrengthenDataMgr.GetStrengthenData(m_std.item_id, GameData.GetPropStrengthenLv(m_std.item_id)).GetNeedItemNum() > GameData.GetItemNum(2));
	}

	/// <summary>
	/// Updates the red-dot marker on every row.
	/// </summary>
	public void RefreshTanhao()
	{
		for (int i = 0; i < m_strengthenItemList.Count; i++) {

			m_strengthenItemList [i].RefreshTanhao ();
		}
	}
	#endregion

	#region 子节点
	/// <summary>
	/// One row wrapping a cloned panel. m_std is the config entry for the current level, and
	/// StrengthenSuc moves it forward.
	/// </summary>
	class StrengthenItem
	{
		public GameObject m_panel;
		ConfigStrengthenData m_std;
		int m_index = 0;
		UISprite icon;
		UILabel lb_price;//消耗的价格
		UILabel lb_tips;//等级限制,未达到的提示
		UISprite sp_gold;
		UILabel lb_name;
		GameObject btn_levelup;//升级按钮
		GameObject btn_maxlv;//最高级按钮
		GameObject sp_white,sp_gray;
		GameObject tanhao;
		UILabel lb_desc;
		List<GameObject> spLists = new List<GameObject> ();
		public StrengthenItem(GameObject panel,ConfigStrengthenData std,int index)
		{
			this.m_panel = panel;
			this.m_std = std;
			m_index = index;
			// Init must run first, because Refresh and RefreshTanhao use the widgets it finds.
			Init ();
			Refresh ();
			RefreshTanhao ();
		}

		private float startX = 1f;//闪光起始位置

		void Init()
		{
			icon = Utils.Find<UISprite> (m_panel, "Icon");
			lb_price = Utils.Find<UILabel> (m_panel, "cost/lb_num");
			lb_name = Utils.Find<UILabel> (m_panel, "lb_name");
			lb_desc = Utils.Find<UILabel> (m_panel, "lb_name/dec");
			sp_gold = Utils.Find<UISprite> (m_panel, "cost");
			lb_tips = Utils.Find<UILabel> (m_panel, "btn_lock/Tips");
			tanhao = Utils.Find (m_panel, "btn_buy/tanhao");
			btn_levelup = Utils.Find (m_panel, "btn_buy");
			btn_maxlv = Utils.Find (m_panel, "btn_lock");
			sp_white = Utils.Find (m_panel, "sp_white");
			sp_gray = Utils.Find (m_panel, "sp_gray");
			// Creates one pip per upgrade step, which is the entry count minus one. With 6 entries
			// there are 5 pips at x = -197, -161, -125, -89 and -53. Each gray clone sits under a
			// white one and is not kept in a list, so only the white pips are switched.
			for (int i = 0; i < ConfigStrengthenDataMgr.GetStrengthenDataByItemId(m_std.item_id).Count - 1; i++)
			{
				GameObject spLight = Utils.Instantiate (sp_white, m_panel.transform, false);
				GameObject spGray = Utils.Instantiate (sp_gray, m_panel.transform, false);
				spLight.transform.localPosition = new Vector3 (-197 + 36 * i, -35f, 0f);
				spLight.name = string.Format ("sp_white_{0}", i + 1);
				spLight.SetActive (true);
				spGray.transform.localPosition = new Vector3 (-197 + 36 * i, -35f, 0f);
				spGray.name = string.Format ("sp_gray_{0}", i + 1);
				spGray.SetActive (true);
				spLists.Add (spLight);
			}
			UIEventListener.Get( btn_levelup ).onClick = OnClickBuy;
		}

		public void Refresh()
		{
			ConfigItemData mData = ConfigItemDataMgr.Get (m_std.item_id);
			icon.spriteName = mData.icon;
			lb_desc.text = string.Format("当前：{0}", m_std.dec);
			ConfigMultilingualData data = ConfigMultilingualDataMgr.Get (28);//数值 咒语/技能
			ConfigMultilingualData data1 = ConfigMultilingualDataMgr.Get (73);//buff/技能
			ConfigItemData itemData = ConfigItemDataMgr.Get(m_std.item_id);
			if(m_std.item_id != 21007)
				lb_name.text = string.Format(data.value, mData.name);
			else
			lb_name.text = string.Format (data1.value, mData.name);

			// Whether a next-level entry exists decides between showing the cost and showing the
			// max button.
			ConfigStrengthenData nextstd = ConfigStrengthenDataMgr.GetStrengthenData (m_std.item_id, GameData.GetPropStrengthenLv (m_std.item_id) + 1);
			if (nextstd != null) {
				lb_price.text = string.Format("{0}", m_std.GetNeedItemNum());
				sp_gold.spriteName = string.Format(ConfigItemDataMgr.Get(m_std.GetNeedItemId()).icon);
				btn_maxlv.SetActive (false);
				btn_levelup.SetActive (true);
				sp_gold.gameObject.SetActive (true);
			} else {
				btn_maxlv.SetActive (true);
				btn_levelup.SetActive (false);
				sp_gold.gameObject.SetActive (false);
			}
			ConfigStrengthenData curstd = ConfigStrengthenDataMgr.GetStrengthenData (m_std.item_id, GameData.GetPropStrengthenLv (m_std.item_id));

			// This lock check uses the king level, while CanPayNext uses the highest player level.
			// The row is locked when the level is at or below open_lv, and then a tip and the lock
			// button replace the upgrade button.
			if (curstd.open_type == 0) {
				if (GameData.playerCount > 0) {
					int curLevelPlayer = GameData.kingData.king_lv;
					if (curLevelPlayer <= curstd.open_lv) {
						lb_tips.text = string.Format (ConfigMultilingualDataMgr.Get (68).value, curstd.open_lv);
						btn_maxlv.SetActive (true);
						btn_levelup.SetActive (false);
					}
				}
			} else if (curstd.open_type == 1) {
				int min = 0;
				int max = 0;
				GameData.GetDungeonMinMax (ref min, ref max);
				if (max <= curstd.open_lv) {
					lb_tips.text = string.Format (ConfigMultilingualDataMgr.Get (67).value, ConfigDungeonDataMgr.Get (curstd.open_lv).name);
					btn_maxlv.SetActive (true);
					btn_levelup.SetActive (false);
				}
			}
			int curPropStrengthenLv = GameData.GetPropStrengthenLv (m_std.item_id);
			Logger.Debug ("curPropStrengthenLv = " + curPropStrengthenLv);
			// At level 0 no pip is lit. At level L below max, the first L pips are lit: level 2 of
			// 5 lights pips 0 and 1 and turns off pips 2 to 4. At max, every pip is lit and the
			// full-level label is shown.
			if (curPropStrengthenLv == 0) {
				for (int i = 0; i < spLists.Count; i++)
					spLists [i].SetActive (false);
			} else if (curPropStrengthenLv != ConfigStrengthenDataMgr.GetStrengthenDataByItemId (m_std.item_id).Count - 1) {
				for (int i = curPropStrengthenLv; i < spLists.Count; i++)
					spLists [i].SetActive (false);
				for (int i = 0; i < curPropStrengthenLv; i++)
					spLists [i].SetActive (true);
			} else {
				for (int i = 0; i < curPropStrengthenLv; i++)
					spLists [i].SetActive (true);
				btn_maxlv.SetActive (true);
				btn_levelup.SetActive (false);
				lb_tips.text = "已满级";
			}
		}

		public void Destroy()
		{
			Utils.SafeDestroy (ref m_panel);
		}

		/// <summary>
		/// 消耗资源强化
		/// </summary>
		/// <param name="go"></param>
		public void OnClickBuy(GameObject go)
		{
			// Clicks are ignored while the post-upgrade effect gate is closed.
			if (!( SingletonWindow<StrengthenWindow>.Instance).isCanClick)
				return;
			AudioManager.PlayBtnClickSnd();
			// Records this row so RewardForPurchase can finish it after a purchase.
			SingletonWindow<StrengthenWindow>.Instance.CurStrengthenId = m_index;
			int itemId = m_std.GetNeedItemId ();
			int itemNum = m_std.GetNeedItemNum ();
			if (GameData.GetItemNum (itemId) >= itemNum) {
				StrengthenSuc ();
			} else {
				// Only the shortfall is passed to the bind lookup: needing 500 with 320 owned
				// passes 180.
				int purchId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId (itemId, itemNum - GameData.GetItemNum (itemId));
				ConfigPurchaseData purData = ConfigPurchaseDataMgr.Get (purchId);
				// The purchase prompt needs the bind time window, a non-zero id, loaded purchase
				// data and platform id 6; otherwise the player is offered the gold shop.
				if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds)&&purchId != 0 && purData != null && GameDef.PlatformId == 6) {
					string str = string.Empty;
					string textData = string.Empty;
					TextPicture_UILabel.ReplaceItemId(purData.GetFirstItemId(), ref str);
					TextPicture_UILabel.ReplaceItemId(1, ref textData);
					ConfigTipsData data = ConfigTipsDataMgr.Get(10025);//弹出提示购买强化液
					// When sdk_logic is 0, a confirm box shows the price in yuan (price / 100)
					// before purchasing; any other value purchases right away.
					if (ConfigGiftDefaultDataMgr.sdk_logic == 0) {
						MessageBox.Open(data.caption, string.Format(data.content, purData.name, string.Format ("{0}", purData.price / 100), purData.GetFirstItemNum(), str).Replace("\\n", "\n"), string.Format("￥ {0}元", purData.price / 100), null, MessageBox.Mode.Ok, delegate(Array arr) {
							ConfigPurchaseDataMgr.CurPurchaseData = purData;
							PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Strengthen;
							PluginRequest.Instance.Purchase(purData, string.Empty);

						}, null);
					} else {
						ConfigPurchaseDataMgr.CurPurchaseData = purData;
						PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Strengthen;
						PluginRequest.Instance.Purchase(purData, string.Empty);

					}
				} else {
					ConfigTipsData data = ConfigTipsDataMgr.Get(10008);
					// On confirm, the gold tab is shown, either by switching an open shop or by
					// opening the shop at that tab.
					MessageBox.Open(data.caption, data.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate(Array arr) {
						if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened) {
							SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Gold);
						} else {
							if (SingletonWindow<ShopWindow>.Instance != null)
								SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Gold, null, false);
						}
					}, null);
				}
			}
		}

        public void StrengthenSuc()
        {
			// The steps are: report the spend, raise the level by one, deduct the cost and add it
			// to gold spend. The cost calls still read the old m_std until it is replaced by the
			// next-level entry. Refresh then shows the new cost, and the effect closes the click
			// gate.
			AudioManager.PlayAudio (52);
			ConfigItemData mData = ConfigItemDataMgr.Get (m_std.item_id);
			PluginRequest.Instance.ConsumeItem (m_std.GetNeedItemId ().ToString(), ConfigItemDataMgr.Get(m_std.GetNeedItemId()).name, m_std.GetNeedItemNum (), mData.name + "_技能强化");
            GameData.SetPropStrengthenData (m_std.item_id, GameData.GetPropStrengthenLv (m_std.item_id) + 1);

            GameData.SetItemNum (m_std.GetNeedItemId (), GameData.GetItemNum (m_std.GetNeedItemId ()) - m_std.GetNeedItemNum ());
            GameData.TaskAddSpendGold (m_std.GetNeedItemNum ());
			int curStrengthenLv = GameData.GetPropStrengthenLv (m_std.item_id);
			m_std = ConfigStrengthenDataMgr.GetStrengthenData (m_std.item_id, m_std.lv + 1);
			Refresh ();
           
			SingletonWindow<StrengthenWindow>.Instance.PlayEffect ();
        }

		//刷新红点提示
		public void RefreshTanhao(){
			// The red dot shows when CanPayNext allows this row's next upgrade.
			tanhao.SetActive(StrengthenWindow.CanPayNext (m_std));
		}
	}

	#endregion
}
