/*
 * Shows the month card offer and its daily reward. Refresh picks one purchase config by
 * GameDef.PlatformId and switches among three states from the global month card fields: not bought
 * shows buy and prices, bought and claimable shows claim, claimed today shows the received button.
 * Buying stores the purchase action and config in shared state, then calls PluginRequest.Purchase.
 * ReviveForPurchase marks the card owned and redraws. Claiming stamps the clock time, closes this
 * window, opens RewardWindow and refreshes MainWindow's button group if that window is open.
 */
using UnityEngine;

public class MonthCardWindow : SingletonWindow<MonthCardWindow>
{
	private GameObject btn_buy;
	private GameObject btn_get;
	private GameObject btn_hasget;
	private GameObject price;
	private UILabel lb_init_price;
	private UILabel lb_price;
	private UISprite sp_title;
	private UISprite icon;
	private UILabel lb_num;
	private UILabel lb_name;
	private GameObject btn_close;
	private UILabel lab;
	
	public MonthCardWindow() : base(WindowDef.LayerType.Panel4)
	{
		
	}
	public override string Bundle{ 
		get { 
			return "MonthCardWindow";  
		}
	}
	
	protected override void OnStart()
	{
		base.OnStart();
		
		lb_init_price = this.Find<UILabel>("AnchorTop/price/lb_init_price");
		lb_price = this.Find<UILabel>("AnchorTop/price/lb_price");
		
		sp_title = this.Find<UISprite> ("AnchorTop/Bg/title");
		lb_name = this.Find<UILabel>("AnchorTop/bg-left/title");
		icon = this.Find<UISprite>("AnchorTop/bg-left/bg/ico");
		lb_num = this.Find<UILabel>("AnchorTop/bg-left/bg/num");
		lab = this.Find<UILabel>("AnchorTop/bg-left/lab");
		
		btn_buy = Find("AnchorTop/btn_buy");
		btn_get = Find("AnchorTop/btn_get");
		btn_hasget = Find("AnchorTop/btn_hasget");
		price = Find("AnchorTop/price");
		btn_close = Find("AnchorTop/bg-left/btn-close");
		Register (btn_buy).onClick = OnBuyMonthCardClick;
		Register (btn_get).onClick = OnGetMonthCardRewardClick;
		Register (btn_close).onClick = OnCloseClick;
	}
	
	protected override void OnActive(bool active)
	{
		base.OnActive(active);
		
		if(active)
		{
			AudioManager.PlayWindowOpenSnd();
			
			Refresh();
		}
	}
	
	protected override void OnUpdate()
	{
		base.OnUpdate();
	}
	
	private void Refresh()
	{
		ConfigPurchaseData cpd = null;
		// A platform id other than 6 or 7 leaves cpd null, and Refresh then changes nothing.
		if(GameDef.PlatformId == 6)
		{
			cpd = ConfigPurchaseDataMgr.Get(40060310);
		}
		else if(GameDef.PlatformId == 7)
		{
			cpd = ConfigPurchaseDataMgr.Get(40070410);
		}
		
		if (cpd != null) {
			ConfigMultilingualData cm = ConfigMultilingualDataMgr.Get(12);
			// Prices are divided by 100 with integer division, so a value of 3000 is shown as 30.
			lb_init_price.text = string.Format ("{0}{1}元",cm.value, cpd.init_price/100);
			cm = ConfigMultilingualDataMgr.Get(59);
			lb_price.text = string.Format ("{0}元", cpd.price/100);
			lb_name.text = cpd.name;
			icon.spriteName = ConfigItemDataMgr.Get (cpd.GetFirstItemId ()).icon;
			lb_num.text = cpd.GetFirstItemNum ().ToString ();
			lab.text = string.Format (cpd.desc);
			// Any flag value other than 1 counts as not bought and shows the buy state with
			// prices.
			if (GameData.globalData.monthcard_flag != 1) {
					btn_buy.SetActive (true);
					btn_get.SetActive (false);
					btn_hasget.SetActive (false);
					price.SetActive (true);
			}else{
					// Claimable when no claim is recorded or when GameMgr.DiffDay reports the last
					// claim stamp is at least one day old; otherwise today's reward is already
					// taken.
					if(GameData.globalData.monthcard_reward_flag != 1 || GameMgr.DiffDay(GameData.globalData.monthcard_reward_timestamp) > 0){
							btn_buy.SetActive (false);
							btn_get.SetActive (true);
							btn_hasget.SetActive (false);
							price.SetActive (false);
					}else{
							btn_buy.SetActive (false);
							btn_get.SetActive (false);
							btn_hasget.SetActive (true);
							price.SetActive (false);
					}
			}
		}
	}
	
	private void OnBuyMonthCardClick(GameObject go)
	{
		AudioManager.PlayBtnClickSnd ();
		ConfigPurchaseData cpd = null;
		if (GameDef.PlatformId == 6) {
			cpd = ConfigPurchaseDataMgr.Get (40060310);
		} else if (GameDef.PlatformId == 7) {
			cpd = ConfigPurchaseDataMgr.Get (40070410);
		}
		// Sets the shared purchase action and current config before the purchase request is
		// issued.
		PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_MonthCardReward;
		ConfigPurchaseDataMgr.CurPurchaseData = cpd;
		PluginRequest.Instance.Purchase(cpd, string.Empty);
	}

	public void OnCloseClick(GameObject go)
	{
		AudioManager.PlayBtnClickSnd ();
		Close ();
	}

	private void OnGetMonthCardRewardClick(GameObject go)
	{
		AudioManager.PlayBtnClickSnd ();
		// Without a synchronized clock the claim is refused, because the stamp written below comes
		// from that clock and drives the next-day test in Refresh.
		if (!Singleton<Clock>.Instance.IsTimeSynchronized ()) {
			TipsWindow.Open ("请检查网络连接是否正常", 0, 0);
			return;
		}
		GameData.globalData.monthcard_reward_flag = 1;
		GameData.globalData.monthcard_reward_timestamp = (int)Singleton<Clock>.Instance.seconds;
		// Any platform other than 6 uses the 40070410 config here, whereas Refresh handles only 6
		// and 7.
		if (GameDef.PlatformId == 6) {
			ConfigPurchaseDataMgr.CurPurchaseData = ConfigPurchaseDataMgr.Get (40060310);
		} else {
			ConfigPurchaseDataMgr.CurPurchaseData = ConfigPurchaseDataMgr.Get (40070410);
		}
		Close ();
		SingletonWindow<RewardWindow>.Instance.Open(7,null,ConfigMultilingualDataMgr.Get (17).value);
		if(SingletonWindow<MainWindow>.Instance != null && SingletonWindow<MainWindow>.Instance.IsOpened){
						SingletonWindow<MainWindow>.Instance.btns_tr.Reflesh();
		}
	}

	//更新数据
	public void ReviveForPurchase(ConfigPurchaseData m_cpd){
		// Marks the card owned so Refresh leaves the buy state, then refreshes MainWindow's button
		// group if that window is open.
		GameData.globalData.monthcard_flag = 1;
		Refresh ();
		if(SingletonWindow<MainWindow>.Instance != null && SingletonWindow<MainWindow>.Instance.IsOpened){
						SingletonWindow<MainWindow>.ms_instance.btns_tr.Reflesh();
		}
	}
}
