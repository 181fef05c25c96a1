/*
 * Top-right main-menu cluster: it finds the grid buttons and their tanhao badges, and wires clicks
 * that open shop, gift, share and ad windows or send rank requests. It also keeps the grid layout
 * matched to which buttons are visible. Reflesh updates the badges first. It then shows or hides
 * the new-player, epoch, ad and share buttons from config and global data, re-enabling the parent
 * UIGrid so it repositions. Some checks, such as the dungeon unlock test for ranking, appear both
 * in a click handler and in the badge logic.
 */
using DG.Tweening;
using UnityEngine;

public class MainWindow_Btns_TR : DialogBase {

	private GameObject BtnGift;
	private GameObject BtnShop;
	private GameObject BtnFirst;
	private GameObject BtnJiJie;
	private GameObject BTNRank;
	private GameObject BTNShare;
	private GameObject BTNGG;
	private GameObject BTNMoreGame;


	private GameObject TanhouGift;
	private GameObject TanhouShop;
	private GameObject TanhouFirst;
	private GameObject TanhouJiJie;
	private GameObject TanhouRank;
	private GameObject TanhouFreeDiamond;
	private GameObject TanhouShare;

	public MainWindow_Btns_TR(GameObject go)
		: base(go) {
		BtnGift = Find("grid/BTN-Gift");
		BtnShop = Find("grid/BTN-Shop");
		BtnFirst = Find("grid/BTN-First");
		BtnJiJie = Find("grid/BTN-JiJie");
		BTNShare = Find("grid/BTN-Share");
		BTNMoreGame = Find("grid/BTN-Moregame");

		// The labels come from multilingual config entries 6 and 7.
		Utils.Find<UILabel>(BtnGift, "Name").text = ConfigMultilingualDataMgr.Get(6).value;
		Utils.Find<UILabel>(BtnShop, "Name").text = ConfigMultilingualDataMgr.Get(7).value;

		Register(BtnShop).onClick = OnClickShop;
		Register(BtnGift).onClick = OnClickGift;
		Register(BtnFirst).onClick = OnClickFirst;
		Register(BtnJiJie).onClick = OnClickJiJie;
		Register(BTNShare).onClick = OnClickShare;
		Register(BTNMoreGame).onClick = OnClickMoreGame;

		BTNRank = Find("BTN-Rank");
		Register(BTNRank).onClick = OnClickRank;
		BTNGG = Find("grid/BTN-GG");
		Register(BTNGG).onClick = OnClickFreeDiamond;

		TanhouGift = Find("grid/BTN-Gift/tanhao");
		TanhouShop = Find("grid/BTN-Shop/tanhao");
		TanhouFirst = Find("grid/BTN-First/tanhao");
		TanhouJiJie = Find("grid/BTN-JiJie/tanhao");
		TanhouFreeDiamond = Find("grid/BTN-GG/tanhao");
		TanhouShare = Find("grid/BTN-Share/tanhao");
		TanhouRank = Find("BTN-Rank/tanhao");

		SingletonWindow<MainWindow>.Instance.AddMoveWidget(panel.GetComponent<MoveWidget>());
		// The shop and more-game buttons start hidden; enabling the UIGrid makes NGUI lay out the
		// remaining visible children again.
		BtnShop.SetActive(false);
		BTNMoreGame.SetActive(false);
		BtnFirst.transform.parent.GetComponent<UIGrid>().enabled = true;
	}

	#region 按钮点击
	private void OnClickMoreGame(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		GameAction.CallMainMenuSubWindowBtnClickAction();

		PluginRequest.Instance.ShowMoreGame();
	}

	private void OnClickShare(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		GameAction.CallMainMenuSubWindowBtnClickAction();
		SingletonWindow<ShareWindow>.Instance.Open();
	}

	private void OnClickShop(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		GameAction.CallMainMenuSubWindowBtnClickAction();
		SingletonWindow<MonthCardWindow>.Instance.Open();
	}

	public void OnClickGift(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		GameAction.CallMainMenuSubWindowBtnClickAction();
		SingletonWindow<PurchaseWindow>.Instance.OpenByMainType(ConfigPurchaseDataMgr.PurchaseMainType.Main_Prop);
	}

	public void OnClickFirst(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		GameAction.CallMainMenuSubWindowBtnClickAction();
		// Only two channels act on this click, each with its own gift type; on any other channel
		// it only plays the sound and fires the menu action. The window opens only if CheckOpen
		// accepts the gift data.
		if ( GameDef.PlatformId == (int)ChannelDef.Channel_AnZhi_Android_Id ) {
			if ( SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_XinShou_AZ)) ) {
				SingletonWindow<GiftBagWindow>.Instance.Open();
			}
		} else if (GameDef.PlatformId == (int)ChannelDef.Channel_JalsaLor_Android_Id) {
			if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_XinShou_IOS))) {
				SingletonWindow<GiftBagWindow>.Instance.Open();
			}
		}
	}

	public void OnClickJiJie(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		GameAction.CallMainMenuSubWindowBtnClickAction();
		// Same channel split as OnClickFirst, with a different gift type for each channel.
		if ( GameDef.PlatformId == (int)ChannelDef.Channel_AnZhi_Android_Id ) {
			if ( SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_DiWang_AZ)) ) {
				SingletonWindow<GiftBagWindow>.Instance.Open();
			}
		} else if ( GameDef.PlatformId == (int)ChannelDef.Channel_JalsaLor_Android_Id ) {
			if ( SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_YXJJ_IOS)) ) {
				SingletonWindow<GiftBagWindow>.Instance.Open();
			}
		}
	}

	private void OnClickRank(GameObject go) {
		AudioManager.PlayBtnClickSnd();

		int min = 0;
		int max = 0;

		// Only max is used here; it is compared against the configured unlock dungeon id.
		GameData.GetDungeonMinMax(ref min, ref max);

		int rank_dungeon_id = ConfigConstantDataMgr.GetInt("wujing_can_play_level");

		// The check is strict: with a configured id of 10, a max of 10 is still refused and 11
		// passes. The tip fills the unlock dungeon's name into a localized template.
		if ( max <= rank_dungeon_id ) { // 未解锁副本不能进入
			TipsWindow.Open(string.Format(ConfigMultilingualDataMgr.GetByKey("HeroCard_Upgrade_tips").value, ConfigDungeonDataMgr.Get(rank_dungeon_id).name));
			return;
		}

		if ( GameData.resultData.LastKuapoHighScore > 0 ) {
			SendAgent.SendScoreReq(GameData.resultData.LastKuapoHighScore); // 发送上传积分协议而不是获取排名
		} else {
			// With no stored high score there is nothing to upload, so the rank list is requested
			// directly.
			SendAgent.SendGetRankReq();
		}
	}

	private void OnClickFreeDiamond(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		SingletonWindow<AdWindow>.Instance.Open();
	}
	#endregion

	public void Reflesh() {
		RefleshTaoHao();
		RefreshGiftIcon();
		RefreshDiamondFreeIcon();
		RefreshShareIcon();
	}

	private void RefleshTaoHao() {
		// The shop badge needs an active month card (flag 1) and a positive day difference since
		// its last reward timestamp.
		bool shopTanhao = GameData.globalData.monthcard_flag == 1 && GameMgr.DiffDay(GameData.globalData.monthcard_reward_timestamp) > 0;
		bool giftTanhao = GameData.globalData.CanAdForBoxFree();
		bool firstCharge = false;
		bool jijieTanhao = false;
		
		bool freeDiamondTanhao = GameData.globalData.CanAdForDiamondFree();
		bool shareReward = GameData.globalData.CanShareReward();

		int min = 0;
		int max = 0;
		GameData.GetDungeonMinMax(ref min, ref max);
		int rank_dungeon_id = ConfigConstantDataMgr.GetInt("wujing_can_play_level");	// ID
		// The rank badge repeats OnClickRank's unlock test (max > configured id). It also needs a
		// nonzero last rank and a positive day difference since the rank reward timestamp, so keep
		// both tests in step.
		bool rankTanhao = GameData.globalData.lastRank != 0 && GameMgr.DiffDay(GameData.resultData.RankRewardTimestamp) > 0 && max > rank_dungeon_id;

		TanhouShop.gameObject.SetActive(shopTanhao);
		TanhouGift.gameObject.SetActive(giftTanhao);
		TanhouFirst.gameObject.SetActive(firstCharge);
		TanhouJiJie.gameObject.SetActive(jijieTanhao);
		TanhouRank.gameObject.SetActive(rankTanhao);
		TanhouFreeDiamond.gameObject.SetActive(freeDiamondTanhao);
		TanhouShare.gameObject.SetActive(shareReward);
	}

	public void ShowRankBtn(bool isShow) {
		// DOTween moves the rank button over 0.3 seconds to x -195 when shown or x 40 when hidden,
		// keeping y at -450.
		BTNRank.transform.DOLocalMove(isShow ? new Vector3(-195, -450, 0) : new Vector3(40, -450, 0), 0.3f, false);
	}

	#region 礼包
	private void RefreshGiftIcon() {
		// 新手大礼包
		if ( ConfigGiftBagUIDataMgr.GetGiftsByMainWindowGifts((int)GiftBagWindow.GiftBagMainWindowGiftType.GiftBagMainWindowGiftType_XinShou).Count > 0 ) {
			// Shown when at least one gift maps to the new-player slot; the label takes the first
			// gift's name.
			BtnFirst.SetActive(true);
			Utils.Find<UILabel>(BtnFirst, "Name").text = ConfigGiftBagUIDataMgr.Get(ConfigGiftBagUIDataMgr.GetGiftsByMainWindowGifts((int)GiftBagWindow.GiftBagMainWindowGiftType.GiftBagMainWindowGiftType_XinShou)[0]).gift_name;
		} else {
			BtnFirst.SetActive(false);
			// Hiding leaves a gap until the grid is re-enabled and repositions its children.
			BtnFirst.transform.parent.GetComponent<UIGrid>().enabled = true;
		}

		// 游戏纪元
		if ( ConfigGiftBagUIDataMgr.GetGiftsByMainWindowGifts((int)GiftBagWindow.GiftBagMainWindowGiftType.GiftBagMainWindowGiftType_JiYuan).Count > 0 ) {
			// Same rule as the new-player button, applied to the epoch slot.
			BtnJiJie.SetActive(true);
			Utils.Find<UILabel>(BtnJiJie, "Name").text = ConfigGiftBagUIDataMgr.Get(ConfigGiftBagUIDataMgr.GetGiftsByMainWindowGifts((int)GiftBagWindow.GiftBagMainWindowGiftType.GiftBagMainWindowGiftType_JiYuan)[0]).gift_name;
		} else {
			BtnJiJie.SetActive(false);
			BtnJiJie.transform.parent.GetComponent<UIGrid>().enabled = true;
		}
	}

	private void RefreshDiamondFreeIcon() {
		// Visibility uses the same predicates as the ad and share badges in RefleshTaoHao, so
		// those badges are only seen on a visible button.
		BTNGG.SetActive(GameData.globalData.CanAdForDiamondFree());
		BTNGG.transform.parent.GetComponent<UIGrid>().enabled = true;
	}

	private void RefreshShareIcon() {
		BTNShare.SetActive(GameData.globalData.CanShareReward());
		BTNShare.transform.parent.GetComponent<UIGrid>().enabled = true;
	}
	#endregion
}
