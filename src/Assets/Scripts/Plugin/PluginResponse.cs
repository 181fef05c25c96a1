/*
 * Handles the results of login, purchases, purchase restores, rewarded ads and shares, each
 * arriving as a public method call, and passes each result to the game window or data store that
 * should react. Callers record what a pending operation is for by setting purchaseAction,
 * curAdRewardType or curShareRewardType before it starts. The success and failure handlers later
 * switch on that stored value, so it must be set first, and it stays until it is overwritten. A
 * successful purchase looks up its product config, hands the reward to the matching open window,
 * reports paid items, then closes the busy and message dialogs. Restored purchases are collected
 * into purchaseIds and granted one at a time, each waiting for the previous window to close.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PluginResponse: MonoBehaviour{

	/// <summary>
	/// Set in Awake, so it stays null until this component has awoken, and a later Awake replaces
	/// it.
	/// </summary>
	private static PluginResponse _instance;
	private PurchaseAction _purchaseAction;
	private AdRewardType _adRewardType;
	private ShareRewardType _shareRewardType;
	private bool hasOne= false;
	/// <summary>
	/// Purchase config ids gathered by the last restore, granted in order by RewardForPurchase and
	/// cleared at the start of each restore.
	/// </summary>
	private List<int>purchaseIds = new List<int>();

	public static PluginResponse Instance {
		get { return _instance ; }
	}
	/// <summary>
	/// The numbers are explicit and 12 is not assigned; an unset field holds 0, which matches no
	/// member, so PurchaseSuc then runs no window handler.
	/// </summary>
	public enum PurchaseAction{
		Action_Purchase=1,
		Action_BuyPlayer=2,
		Action_LevelUp=3,
		Action_LevelUpMax=4,
		Action_BuyPorp=5,
		Action_TreasureBox=6,
		Action_Strengthen=7,
		Action_StarGame=8,
		Action_BuySkill=9,
		Action_Revive=10,
		Action_BuyGiftBag=11,
		Action_TreasureBoxAll=13,
		Action_BuyPlayerBag=14,
		Action_BuyBagFast=15,
		Action_StrengthenAll=16,
		Action_BuyLevelUpProp=17,
		Action_BuySignleProp=18,
		Action_BuyLevelUpGold=19,
		Action_MonthCardReward=20,
		Action_BuyCounsellor=21,
		Action_CounsellorLevelUp=22,
		Action_RefreshTask=23,
		Action_AutoBuyProp=24,
	}
	public enum AdRewardType{
		Type_FreeRevive=1,
		Type_FreeDiamond,
		Type_FreeBox,
		Type_DoubleGold,
		Type_FreeTili,
	}
	public enum ShareRewardType{
		Type_MainShare=1,
		Type_OtherShare,
	}
	public PurchaseAction purchaseAction{
		set{ _purchaseAction=value;}
		get{ return _purchaseAction;}
	}
	public AdRewardType curAdRewardType{
		set{ _adRewardType=value;}
		get{ return _adRewardType;}
	}
	public ShareRewardType curShareRewardType{
		set{ _shareRewardType=value;}
		get{ return _shareRewardType;}
	}
	
	/// <summary>
	/// Publishes this component as Instance, then obtains the UnityPlayer class and its
	/// currentActivity; both Java references are released when their using blocks end.
	/// </summary>
	void Awake ()
	{
		_instance = this;
		using (AndroidJavaClass jc= new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) 
		{
			using (AndroidJavaObject jo=jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				
			}
		}
		
	} 
	/// <summary>
	/// A player still in the first guide goes straight into the newbie play; everyone else switches
	/// to the main game state.
	/// </summary>
	public void LoginSuc(string msg){
		Logger.Debug("LoginSuc " + msg);
		
		if (GuideWindow.IsTheFirstGuide ()) {
			MapWindow.IntoNewbiePlay();
		}else {
			Singleton<GameStateMgr>.Instance.ChangeState("GameState_Main");
		}
	}
	public void PurchaseSuc(string responseMsg){

		// The payload is '#'-separated and only the first field is used; it must be an integer,
		// since int.Parse throws otherwise. For "1001#x" the product id is 1001.
		string[] list =responseMsg.Split('#');
		int productId= int.Parse(list[0]);
		ConfigPurchaseData data=ConfigPurchaseDataMgr.Get(productId);
		// An unknown id only logs an error, so no handler runs and the busy window stays open.
		if (data != null) {
			// Only the handler for the stored purchaseAction runs, and most act only when their
			// window is open. LevelUp, StarGame and BuyBagFast grant nothing here and go straight
			// to the shared steps below.
			switch (purchaseAction) {
			case PurchaseAction.Action_Purchase:
				// The shop is checked first; the purchase window gets the reward only when the
				// shop is not open.
				if(SingletonWindow<ShopWindow>.Instance!=null&&SingletonWindow<ShopWindow>.Instance.IsOpened)
					SingletonWindow<ShopWindow>.Instance.RewardForPurchase(data);
				else if(SingletonWindow<PurchaseWindow>.Instance != null && SingletonWindow<PurchaseWindow>.Instance.IsOpened)
					SingletonWindow<PurchaseWindow>.Instance.RewardForPurchase(data);
				break;
			case PurchaseAction.Action_BuyPlayer:
				HeroSetWindow.PurchaseForCreate(data);
				break;
			case PurchaseAction.Action_LevelUp:
				
				break;
			case PurchaseAction.Action_LevelUpMax:
				if(SingletonWindow<HeroCardWindow>.Instance!=null&&SingletonWindow<HeroCardWindow>.Instance.IsOpened)
					SingletonWindow<HeroCardWindow>.Instance.PurchaseForMaxLv(data);
				break;
			case PurchaseAction.Action_BuyPorp:
				if(SingletonWindow<KupaoShopWindow>.Instance!=null&&SingletonWindow<KupaoShopWindow>.Instance.IsOpened)
					SingletonWindow<KupaoShopWindow>.Instance.RewardForPurchase(data);
				break;
			case PurchaseAction.Action_Strengthen:
				if(SingletonWindow<StrengthenWindow>.Instance!=null&&SingletonWindow<StrengthenWindow>.Instance.IsOpened)
					SingletonWindow<StrengthenWindow>.Instance.RewardForPurchase(data);
				break;
			case PurchaseAction.Action_StarGame:
				
				break;
			case PurchaseAction.Action_BuySkill:
				if(SingletonWindow<HUDWindow>.Instance!=null&&SingletonWindow<HUDWindow>.Instance.IsOpened)
					SingletonWindow<HUDWindow>.Instance.RewardForPurchase(data);
				break;
			case PurchaseAction.Action_Revive:
				if(SingletonWindow<HUDWindow>.Instance!=null&&SingletonWindow<HUDWindow>.Instance.IsOpened)
					SingletonWindow<HUDWindow>.Instance.ReviveForPurchase(data);
				break;
			case PurchaseAction.Action_BuyGiftBag:
				if(SingletonWindow<GiftBagWindow>.Instance!=null&&SingletonWindow<GiftBagWindow>.Instance.IsOpened)
				{
					SingletonWindow<GiftBagWindow>.Instance.BuyGiftBagSuc();
					SingletonWindow<GiftBagWindow>.Instance.Close();
				}
				break;
			case PurchaseAction.Action_TreasureBoxAll:
				if(SingletonWindow<LevelResultWindow>.Instance!=null&&SingletonWindow<LevelResultWindow>.Instance.IsOpened)
					SingletonWindow<LevelResultWindow>.Instance.RewardForBoxAll(data);
				break;
			case PurchaseAction.Action_BuyPlayerBag:
				if(SingletonWindow<GiftBagWindow>.Instance!=null&&SingletonWindow<GiftBagWindow>.Instance.IsOpened)
				{
					SingletonWindow<GiftBagWindow>.Instance.ReveiceForBuyPlayerBag(data);
					SingletonWindow<GiftBagWindow>.Instance.Close();
				}
				break;
			case PurchaseAction.Action_BuyBagFast:
				break;
			case PurchaseAction.Action_StrengthenAll:
				// This static reward runs even when no window is open; the level result window is
				// refreshed afterward if it is shown.
				StrengthenWindow.RewardForStrengthenAllSuc(data);
				if(SingletonWindow<LevelResultWindow>.Instance!=null&&SingletonWindow<LevelResultWindow>.Instance.IsOpened)
					SingletonWindow<LevelResultWindow>.Instance.RefreshStrengthenMax();
				break;
			case PurchaseAction.Action_BuyLevelUpProp:
				if(SingletonWindow<HeroCardWindow>.Instance!=null&&SingletonWindow<HeroCardWindow>.Instance.IsOpened)
					SingletonWindow<HeroCardWindow>.Instance.PurchaseForLevelUpProp(data);
				break;
			case PurchaseAction.Action_BuyLevelUpGold:
				if(SingletonWindow<HeroCardWindow>.Instance!=null&&SingletonWindow<HeroCardWindow>.Instance.IsOpened)
					SingletonWindow<HeroCardWindow>.Instance.PurchaseForLevelUpGold(data);
				break;
			case PurchaseAction.Action_MonthCardReward:
				// This case opens its own message box, which is why the closing step below skips
				// MonthCardReward.
				ConfigTipsData configData = ConfigTipsDataMgr.Get(10063);
				MessageBox.Open(configData.caption, string.Format(configData.content, data.name), 0);
				if(SingletonWindow<MonthCardWindow>.Instance!=null&&SingletonWindow<MonthCardWindow>.Instance.IsOpened)
					SingletonWindow<MonthCardWindow>.Instance.ReviveForPurchase(data);
				break;
			case PurchaseAction.Action_BuyCounsellor:
				if(SingletonWindow<CounsellorWindow>.Instance != null && SingletonWindow<CounsellorWindow>.Instance.IsOpened)
					SingletonWindow<CounsellorWindow>.Instance.RewardForBuyCounsellor(data);
				break;
			case PurchaseAction.Action_CounsellorLevelUp:
				if(SingletonWindow<CounsellorWindow>.Instance != null && SingletonWindow<CounsellorWindow>.Instance.IsOpened)
					SingletonWindow<CounsellorWindow>.Instance.RewardForCounsellorLevelUp(data);
				break;
			case PurchaseAction.Action_RefreshTask:
				if(SingletonWindow<TaskWindow>.Instance != null && SingletonWindow<TaskWindow>.Instance.IsOpened)
					SingletonWindow<TaskWindow>.Instance.RewardForRefreshTask(data);
				break;
			case PurchaseAction.Action_AutoBuyProp:
				if(SingletonWindow<KupaoShopWindow>.Instance != null && SingletonWindow<KupaoShopWindow>.Instance.IsOpened)
					SingletonWindow<KupaoShopWindow>.Instance.RewardForAutoBuyProp(data);
				break;
			}
			// Only price_type 1 is reported to PluginRequest, with the clock seconds as a string
			// and the price divided by 100; a price of 600 is sent as 6.0.
			if(data.price_type==1)
			{
				PluginRequest.Instance.paymentSuccess(Singleton<Clock>.Instance.seconds.ToString(),data.name.ToString(),data.price/100.0f);
			}
			BusyWindow.Instance.Close();
			// Closes a message box left open by the purchase flow, but not the one MonthCardReward
			// has just opened.
			if(SingletonWindow<MessageBox>.Instance != null && SingletonWindow<MessageBox>.Instance.IsOpened && purchaseAction != PurchaseAction.Action_MonthCardReward)
				SingletonWindow<MessageBox>.Instance.Close();
		
		}else
			Logger.Error("the purchaseId {0} is not pass!",productId);
	}
	public void PurchaseFail(string msg){
		Logger.Debug("msg = " + msg);

		// The callback reads purchaseAction when the box is answered, not when the failure
		// arrived. Only a revive purchase with the HUD open is told of the failure.
		BusyWindow.Instance.Close();
		ConfigTipsData configData = ConfigTipsDataMgr.Get(10037);
		MessageBox.Open(configData.caption,configData.content,MessageBox.Mode.OkCancelMiddle,delegate(System.Array args){
			if(SingletonWindow<HUDWindow>.Instance!=null && SingletonWindow<HUDWindow>.Instance.IsOpened&&purchaseAction==PurchaseAction.Action_Revive)
				SingletonWindow<HUDWindow>.Instance.PurchaseForReviveFail();
		}
		);
	}
	public void ClassifyDefaultInfo(string msg){
		Logger.Debug("ClassifyDefaultInfo " + msg);

		ConfigGiftDefaultDataMgr.ClassifySystemConfig(msg);
	}
	public void ClassifyChannelId(string msg){
		// The channel id is stored globally before the analytics agent is initialised with it.
		GameDef.ChannelId = msg;
		DCAgent.getInstance().initWithAppIdAndChannelId("YOUR_DCAGENT_APP_ID",msg);
	}
	public void ExitGame(string msg){
		Logger.Debug("ClassifyDefaultInfo " + msg);
		
		Application.Quit ();
	}
	public void RestorePurchaseSuc(string responseMsg){
		string[] list =responseMsg.Split('#');
		// State from any earlier restore is discarded first.
		hasOne = false;
		purchaseIds.Clear ();
		if (list.Length > 0) {
			for(int i = 0;i < list.Length;i++){
				// Empty fields, such as the one after a trailing '#', are skipped; for "a#b#" only
				// "a" and "b" are looked up.
				if(!list[i].Equals(string.Empty)){
					int purchaseId = ConfigPurchaseDataMgr.GetIdByProductId(list[i]);
					// A return of 0 from GetIdByProductId is treated as an unknown product and
					// dropped.
					if(purchaseId != 0){
						purchaseIds.Add(purchaseId);	
					}
				}

			}	

			Logger.Debug("purchaseIds.count = " + purchaseIds.Count);
		}

		// Granting starts only after the player confirms, beginning with the first collected id;
		// with none collected, the box just closes.
		MessageBox.Open("提示", "恢复购买成功", MessageBox.Mode.Ok, delegate(Array arr) {
			if(purchaseIds.Count > 0)
				RewardForPurchase(ConfigPurchaseDataMgr.Get(purchaseIds[0]), 0, purchaseIds);
		});


	}
	/// <summary>
	/// Grants the item at index, then chains to the next index. The next item is read from the
	/// purchaseIds field while the bounds come from Ids, so callers pass purchaseIds itself. With
	/// ids [A, B, C] and index 0, A's close handler advances to B and B's to C; C is last and
	/// registers none.
	/// </summary>
	public void RewardForPurchase(ConfigPurchaseData data, int index, List<int> Ids)
	{
		// Copied into a local that the delegates below capture and increment.
		int curIndex = index;
		ConfigPurchaseDataMgr.CurPurchaseData = data;
		// This one purchase id gets a message box instead of the reward window, and only while
		// monthcard_flag is not 1. Once the flag is set, the id is skipped and the chain moves on
		// at once.
		if (data.id != 40070410) {
			if(curIndex < Ids.Count -1){
				// The next reward waits until this reward window is closed.
				SingletonWindow<RewardWindow>.Instance.AddCloseHandle(delegate() {
					curIndex++;
					RewardForPurchase(ConfigPurchaseDataMgr.Get(purchaseIds[curIndex]), curIndex, purchaseIds);
				});
			}
			SingletonWindow<RewardWindow>.Instance.Open(8, null, ConfigMultilingualDataMgr.Get(89).value, string.Empty);
			if(SingletonWindow<MainWindow>.Instance != null && SingletonWindow<MainWindow>.Instance.IsOpened){
				SingletonWindow<MainWindow>.Instance.btns_tr.Reflesh();
			}
		} else if (GameData.globalData.monthcard_flag != 1) {
			Logger.Debug("福利卡礼包恢复购买成功");
			ConfigTipsData tipsData = ConfigTipsDataMgr.Get(10063);
			MessageBox.Open(tipsData.caption, string.Format(tipsData.content, data.name), MessageBox.Mode.Ok, delegate(Array arr) {
				if(curIndex < Ids.Count -1){
					curIndex++;
					RewardForPurchase(ConfigPurchaseDataMgr.Get(purchaseIds[curIndex]), curIndex, purchaseIds);
				}
			});
			// Once this is set, a second copy of the same id in the restore list falls to the last
			// branch and is skipped.
			GameData.globalData.monthcard_flag = 1;
			
			if(SingletonWindow<MonthCardWindow>.Instance!=null && SingletonWindow<MonthCardWindow>.Instance.IsOpened)
				SingletonWindow<MonthCardWindow>.Instance.ReviveForPurchase(data);
		} else if (curIndex < Ids.Count -1) {
			curIndex++;
			RewardForPurchase(ConfigPurchaseDataMgr.Get(purchaseIds[curIndex]), curIndex, purchaseIds);
		}

		// Purchase counts are updated for every item handled, including a skipped one. When
		// DiffDay on the stored timestamp returns 0, the count grows by one; otherwise the record
		// restarts with the current clock seconds and a count of 1, as a first purchase does.
		PurchaseData purchaseData = GameData.GetPurchaseDataById(data.id);
		if (purchaseData != null) {
			if(GameMgr.DiffDay(purchaseData.buy_timestamp) == 0){
				purchaseData.buy_num += 1;
				GameData.SetPurchaseData(purchaseData.purchase_id, purchaseData.buy_num);
			}else{
				GameData.SetPurchaseData(purchaseData.purchase_id, (int)Singleton<Clock>.Instance.seconds, 1);
			}
		} else {
			GameData.SetPurchaseData(data.id, (int)Singleton<Clock>.Instance.seconds, 1);
		}
	}
	public void RewardForAd(){
		// Dispatches on the ad kind set before the ad was shown; the default 0 matches no case.
		switch(curAdRewardType)
		{
		// KupaoResultWindow takes precedence; the level result window is rewarded only if
		// KupaoResultWindow is not open.
		case AdRewardType.Type_DoubleGold:
			if(SingletonWindow<KupaoResultWindow>.Instance!=null&&SingletonWindow<KupaoResultWindow>.Instance.IsOpened)
				SingletonWindow<KupaoResultWindow>.Instance.RewardDoubleGold();
			else if(SingletonWindow<LevelResultWindow>.Instance!=null&&SingletonWindow<LevelResultWindow>.Instance.IsOpened)
				SingletonWindow<LevelResultWindow>.Instance.RewardDoubleGold();
			break;
		case AdRewardType.Type_FreeBox:
			if(SingletonWindow<PurchaseWindow>.Instance!=null&&SingletonWindow<PurchaseWindow>.Instance.IsOpened)
				SingletonWindow<PurchaseWindow>.Instance.RewardForFreeBox();
			break;
		case AdRewardType.Type_FreeDiamond:
			// Global ad data is refreshed before the main window buttons, so the buttons show the
			// new state.
			GameData.globalData.RefleshAdForDiamondFree();
			if(SingletonWindow<MainWindow>.Instance != null&&SingletonWindow<MainWindow>.Instance.IsOpened)
				SingletonWindow<MainWindow>.Instance.btns_tr.Reflesh();
			if(SingletonWindow<AdWindow>.Instance != null&&SingletonWindow<AdWindow>.Instance.IsOpened)
				SingletonWindow<AdWindow>.Instance.RewardForFreeDiamond();
			break;
		case AdRewardType.Type_FreeRevive:
			if(SingletonWindow<HUDWindow>.Instance != null&&SingletonWindow<HUDWindow>.Instance.IsOpened)
				SingletonWindow<HUDWindow>.Instance.reviveDlg.RewardForFreeRevive();
			break;
		case AdRewardType.Type_FreeTili:
			GameData.globalData.RefleshAdFreeTiliReward();
			if(SingletonWindow<MessageBox>.Instance!=null&&SingletonWindow<MessageBox>.Instance.IsOpened)
				SingletonWindow<MessageBox>.Instance.RewardForFreeTili();
			break;
		}
	}
	public void RewardForAdFail(){
		// Mirrors RewardForAd, but FreeTili has no failure case and FreeDiamond leaves the global
		// data unchanged.
		switch(curAdRewardType)
		{
		case AdRewardType.Type_DoubleGold:
			if(SingletonWindow<KupaoResultWindow>.Instance!=null&&SingletonWindow<KupaoResultWindow>.Instance.IsOpened)
				SingletonWindow<KupaoResultWindow>.Instance.RewardDoubleGoldFail();
			else if(SingletonWindow<LevelResultWindow>.Instance!=null&&SingletonWindow<LevelResultWindow>.Instance.IsOpened)
				SingletonWindow<LevelResultWindow>.Instance.RewardDoubleGoldFail();
			break;
		case AdRewardType.Type_FreeBox:
			if(SingletonWindow<PurchaseWindow>.Instance!=null&&SingletonWindow<PurchaseWindow>.Instance.IsOpened)
				SingletonWindow<PurchaseWindow>.Instance.RewardForFreeBoxFail();
			break;
		case AdRewardType.Type_FreeDiamond:
			if(SingletonWindow<MainWindow>.Instance != null&&SingletonWindow<MainWindow>.Instance.IsOpened)
				SingletonWindow<MainWindow>.Instance.btns_tr.Reflesh();
			if(SingletonWindow<AdWindow>.Instance != null&&SingletonWindow<AdWindow>.Instance.IsOpened)
				SingletonWindow<AdWindow>.Instance.RewardForFreeDiamondFail();
			break;
		case AdRewardType.Type_FreeRevive:
			if(SingletonWindow<HUDWindow>.Instance != null&&SingletonWindow<HUDWindow>.Instance.IsOpened)
				SingletonWindow<HUDWindow>.Instance.reviveDlg.RewardForFreeReviveFail();
			break;
		}
	}
	public void ShareSuc(){
		switch(curShareRewardType)
		{
		case ShareRewardType.Type_MainShare:
			if(SingletonWindow<ShareWindow>.Instance!=null&&SingletonWindow<ShareWindow>.Instance.IsOpened)
				SingletonWindow<ShareWindow>.Instance.RewardForShareSuc();
			break;
		// Unlike the other dispatches, these checks are independent, so every one of the three
		// windows that is open gets the reward.
		case ShareRewardType.Type_OtherShare:
			if(SingletonWindow<CounsellorWindow>.Instance!=null&&SingletonWindow<CounsellorWindow>.Instance.IsOpened)
				SingletonWindow<CounsellorWindow>.Instance.RewardForShareSuc();
			if(SingletonWindow<BornWindow>.Instance!=null&&SingletonWindow<BornWindow>.Instance.IsOpened)
				SingletonWindow<BornWindow>.Instance.RewardForShareSuc();
			if(SingletonWindow<KupaoResultWindow>.Instance!=null&&SingletonWindow<KupaoResultWindow>.Instance.IsOpened)
				SingletonWindow<KupaoResultWindow>.Instance.RewardForShareSuc();
			break;
		}
	}
}
