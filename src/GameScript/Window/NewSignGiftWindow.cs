/*
 * Runs the daily sign-in gift window: one SignItem per login reward config entry, up to eight,
 * driven by GameData.signData. Opening shows a message and stops until the maximum dungeon id
 * exceeds the signgift_open_limit constant. On activation each SignItem redraws and reads
 * RealLoginRewardDay, a getter that also resets the sign record after a skipped day. Only today's
 * unclaimed item keeps its collider on; clicking it lets OnClickReward advance the day, stamp the
 * time, set flags and open RewardWindow. One static effect marks the selected item.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class NewSignGiftWindow : SingletonWindow<NewSignGiftWindow>
{
	private int days;
	/// <summary>
	/// One display name per day, filled in OnStart from the keys Sign_Day_1 onward; it has eight
	/// slots.
	/// </summary>
	public string[] day_str= new string[8];
	private int curDayIndex;
	/// <summary>
	/// Backing field that the RealLoginRewardDay getter rewrites on every read.
	/// </summary>
	private int real_login_reward_day;

	private float startX = -224f;
	private float startY = 90f;
	private float intervalX = 145f;
	private float intervalY = 172f;

	private GameObject RewardList;
	private GameObject RewardItemPrefab;
	private UILabel lb_title;
	private GameObject bg_effect;// 背景特效 
	private List<SignItem> mRewardList = new List<SignItem>();
	private bool isFirstBreak = false;

	public NewSignGiftWindow() : base(WindowDef.LayerType.Panel5)
	{

	}

	public override string Bundle{ 
		get { 
			return "NewSignGiftWindow";  
		}
	}

	public override void Open()
	{
		// An unsynchronized clock is only logged; opening still continues.
		if (!Singleton<Clock>.Instance.IsTimeSynchronized()) {
			Logger.Debug ("联网失败");
		}

		ConfigConstantData conStantData = ConfigConstantDataMgr.Get("signgift_open_limit");

		int minId = 0;
		int maxId = 0;
		GameData.GetDungeonMinMax(ref minId, ref maxId);

		// Blocked while the configured limit is at least the max dungeon id: with a limit of 1005,
		// a max of 1005 is refused and 1006 opens.
		if (int.Parse(conStantData.value) >= maxId) {		
			ConfigTipsData configTipsData = ConfigTipsDataMgr.Get (10041);
			MessageBox.Open(configTipsData.caption,
			                string.Format(configTipsData.content, ConfigDungeonDataMgr.Get(int.Parse(conStantData.value)).name),
			                MessageBox.Mode.Ok);
			return;
		}

		base.Open();
	}

	protected override void OnStart()
	{
		base.OnStart();
		RewardItemPrefab = Find("AnchorCenter/GiftItem");
		RewardList = Find("AnchorCenter/ItemList");
		lb_title = Find("AnchorCenter/Bg/tip").GetComponent<UILabel>();
		// One SignItem per login reward config entry, bound to the children Icon1, Icon2 and so
		// on; since day_str has eight slots, more than eight entries do not fit.
		days = ConfigLoginRewardDataMgr.Count;
		for (int i = 0; i < days; i ++)
		{
			GameObject tmp = Find(string.Format("AnchorCenter/GiftItem/Icon{0}", i + 1));
			SignItem signItem = new SignItem(tmp,i);
			mRewardList.Add(signItem);
			day_str[i] = ConfigMultilingualDataMgr.GetByKey("Sign_Day_"+(i+1)).value;
		}

		Register("AnchorCenter/Bg/Btn_close").onClick = OnClickClose;
	}
	
	protected override void OnActive(bool active)
	{
		base.OnActive(active);
		
		if(active)
		{
			Logger.Debug("OnActive");
			AudioManager.PlayWindowOpenSnd();
			 // Redrawn on every activation because which day is claimable depends on the current
			 // date.
			 InitData();
		}
	}

	IEnumerator PlayButtonAnimation()
	{
		while(true)
		{
			yield return new WaitForSeconds(5f);
			PlayAnimation();
		}
	}
	
	public void PlayAnimation()
	{
		for(int i = 0; i < mRewardList.Count; i++)
		{
			mRewardList[i].PlayAnimation();
		}
	}

	private void InitData()
	{
		// Each init reads RealLoginRewardDay again, so any reset for a missed day happens during
		// the first item's init.
		for(int i = 0; i < days; i ++)
		{
			mRewardList[i].init();
		}
		ConfigMultilingualData cfmd = ConfigMultilingualDataMgr.GetByKey("Sign_Reward");
		lb_title.text = cfmd.value;
		if (GameMgr.DiffDay (GameData.signData.Login_Reward_TimeStamp) > 0) {
			ConfigMultilingualData cfmd1 = ConfigMultilingualDataMgr.Get(17);
		} else {
			ConfigMultilingualData cfmd1 = ConfigMultilingualDataMgr.Get(18);
		}
	}
	
	public void OnClickReward(GameObject go)
	{	
		Logger.Debug("OnClickReward");
		AudioManager.PlayBtnClickSnd ();
		ConfigMultilingualData cfmd =  ConfigMultilingualDataMgr.GetByKey("Buttton_HasReceived");
		SignItem.DestoryEffect ();
		// Read before the timestamp is overwritten below, because the getter compares against the
		// previous stamp. Example: day 3 claimed yesterday gives 3, so day 4 is claimed and item
		// index 3 is masked; a result above 8 is held at 8.
		curDayIndex = RealLoginRewardDay + 1;
		if (curDayIndex > 8) {
						curDayIndex = 8;
				}
		GameData.signData.Login_Reward_Day = curDayIndex;
		GameData.signData.Login_Reward_TimeStamp = (int)Singleton<Clock>.Instance.seconds;
		mRewardList [curDayIndex - 1].updateReceivedState(true);
		Close ();
		SingletonWindow<RewardWindow>.Instance.Open(2,null, ConfigMultilingualDataMgr.GetByKey("MessageBox_Sure").value);
		GameData.signData.SetDayRewardFlag(curDayIndex,1);
			// A type 1 day also sets the buy flag, and sets the first-login flag only when
			// Framework reports a first login; SignItem.init reads these flags to choose which
			// reward to show.
			if(ConfigLoginRewardDataMgr.Get(curDayIndex).type == 1){
				if(Framework.Instance.FirstLogin()){
					GameData.signData.Login_First_Flag = 1;
				}
				GameData.signData.Buy_Player_Flag = 1;
			}
		if(SingletonWindow<MainWindow>.Instance != null && SingletonWindow<MainWindow>.Instance.IsOpened){
						// Refreshes MainWindow's top-left button group if that window is open.
						SingletonWindow<MainWindow>.Instance.btns_tl.Reflesh();
		}
	}
	
	public void OnClickClose(GameObject go)
	{
		AudioManager.PlayBtnClickSnd ();
		Close();
		// Removes the shared selection effect so it does not stay under the hidden item.
		SignItem.DestoryEffect ();
		Logger.Debug("OnClickClose");
	}
	
	/// <summary>
	/// 是否能开启日常签到,如果通关主线未超过配置的关卡则不能开启
	/// </summary>
	/// <returns><c>true</c> if this instance can open sign window; otherwise, <c>false</c>.</returns>
	public bool CanOpenSignWindow()
	{
		// Uses the same limit test as Open, but shows no message.
		bool canOpen = true;
		ConfigConstantData conStantData = ConfigConstantDataMgr.Get("signgift_open_limit");
		
		//得到最大副本
		int maxId = 0;
		int minId = 0;
		GameData.GetDungeonMinMax(ref minId, ref maxId);

		//关卡通不过，则不能开启 
		if (int.Parse(conStantData.value) >= maxId) {
			canOpen = false;
		}
		return canOpen;
	}

	public string GetDayName(int day)
	{
		// No range check here; valid days are those filled in OnStart, at most indices 0 to 7.
		return day_str[day];
	}

	public int RealLoginRewardDay
	{
		get
		{
			// A positive DiffDay means the last claim was on an earlier day.
			if(GameMgr.DiffDay(GameData.signData.Login_Reward_TimeStamp) > 0)
			{
				// Exactly one day later keeps the streak: the stored day count becomes the index
				// of the next reward, so Login_Reward_Day 3 gives 3, the fourth item.
				if(GameMgr.DiffDay(GameData.signData.Login_Reward_TimeStamp) == 1){
						real_login_reward_day = GameData.signData.Login_Reward_Day;
				}else{
					// A gap of two or more days restarts at index 0; when the first-login flag is
					// set it also records the interruption and clears all eight day flags, which
					// changes the rewards SignItem.init shows.
					if(GameData.signData.Login_First_Flag == 1){
							GameData.signData.Login_Interrupt = 1;
							for(int i = 1;i < 9;i++){
								GameData.signData.SetDayRewardFlag(i,0);
							}
						}
						real_login_reward_day = 0;
				}
				
			}
			else
			{
				// Already claimed today: gives the index of today's claimed item, so day 3 gives 2
				// and init masks that item as received.
				real_login_reward_day = GameData.signData.Login_Reward_Day - 1;
			}
			return real_login_reward_day;
		}

		set{
			// The stored value is replaced by the next read of the getter.
			real_login_reward_day = value;
				}

	}
}

/// <summary>
/// Binds one day icon: its index id maps to login reward config id+1, and a click on it forwards to
/// the window, which works out the claimed day on its own.
/// </summary>
public class SignItem {
		private GameObject m_go;
		private UISprite icon;
		private UISprite iconBg;
		private UILabel lb_num;
		private UILabel lb_day;
		private GameObject mask;
		private GameObject spe;
		private const string normalSelectedEffectName = "ui_qiandaoxuanze_effect01";
		private const string firstSelectedEffectName = "ui_qiandaoanniu02_effect01";
		private const string secondSelectedEffectName = "ui_qiandaoanniu07_effect01";
		/// <summary>
		/// Shared by all items, so it holds only the most recently created selection effect.
		/// </summary>
		private static GameObject selectedEffectGo;
		private Animation animation;
		private bool isCanAnimation = false;
		private int id;

		public SignItem(GameObject go,int index)
	{
		m_go = go;
		id = index;
		icon = m_go.GetComponent<UISprite>();
		lb_num= Utils.Find<UILabel>(m_go, "num");
		lb_day = Utils.Find<UILabel> (m_go, "day");
		// The special child may be absent, since init checks spe for null before using it.
		mask = Utils.Find(m_go,"mask");
		iconBg = Utils.Find<UISprite> (m_go, "IconBg");
		spe = Utils.Find(m_go,"special");

		animation = m_go.GetComponent<Animation>();

		UIEventListener.Get(m_go).onClick = _OnClickReward;
	}

	public void init(){
		ConfigLoginRewardData cfld = ConfigLoginRewardDataMgr.Get (id+1);

		if (cfld != null) {
						// When the buy flag or this day's flag is set, a type 1 day after an
						// interruption shows the new_id and new_num reward without the special
						// marker; otherwise the normal item_id and item_num show with the marker.
						if(GameData.signData.Buy_Player_Flag == 1 || GameData.signData.GetDayRewardFlag(id+1) == 1){
								if(cfld.type == 1 && GameData.signData.Login_Interrupt == 1){
									// The id is tried as an item first, then as a player; the
									// player fallback uses icon in this branch and icon_card in
									// the others.
									ConfigItemData cfllda = ConfigItemDataMgr.Get(cfld.new_id);
										if(cfllda != null){
											icon.spriteName = cfllda.icon;
										}else{
											ConfigPlayerData cfpla = ConfigPlayerDataMgr.Get(cfld.new_id);
											if(cfpla != null){
												icon.spriteName = cfpla.icon;
											}
										}
										lb_num.text = string.Format ("{0}", cfld.new_num);
										if(spe != null){
												spe.SetActive(false);
										}
								}else{
									ConfigItemData cfllda = ConfigItemDataMgr.Get(cfld.item_id);
										if(cfllda != null){
											icon.spriteName = cfllda.icon;
										}else{
											ConfigPlayerData cfpla = ConfigPlayerDataMgr.Get(cfld.item_id);
											if(cfpla != null){
												icon.spriteName = cfpla.icon_card;
											}
										}
										lb_num.text = string.Format ("{0}", cfld.item_num);
										if(spe != null){
												spe.SetActive(true);
										}
								}
					}else{
						ConfigItemData cfllda = ConfigItemDataMgr.Get(cfld.item_id);
						if(cfllda != null){
							icon.spriteName = cfllda.icon;
						}else{
							ConfigPlayerData cfpla = ConfigPlayerDataMgr.Get(cfld.item_id);
							if(cfpla != null){
								icon.spriteName = cfpla.icon_card;
							}
						}
						lb_num.text = string.Format ("{0}", cfld.item_num);
						if(spe != null){
								spe.SetActive(true);
						}
					}
				} else {
					// With no config for this day the marker is hidden and the icon and number are
					// left unchanged.
					if(spe != null){
							spe.SetActive(false);
					}
		}
				lb_day.text = SingletonWindow<NewSignGiftWindow>.Instance.GetDayName (id);
				int realLoginRewardDay = SingletonWindow<NewSignGiftWindow>.Instance.RealLoginRewardDay;
				Logger.Debug("realLoginRewardDay = " + realLoginRewardDay);
				// Clamped to 7, the last of eight indices, so a streak longer than eight days
				// keeps the last item current.
				if (realLoginRewardDay > 7) {
						realLoginRewardDay = 7;
				}
				// Earlier days, and today's item once it has been claimed today, are shown as
				// received and cannot be clicked.
				if (id < realLoginRewardDay) {
						updateReceivedState (true);
						m_go.GetComponent<BoxCollider>().enabled = false;
				} else if (id == realLoginRewardDay && GameMgr.DiffDay (GameData.signData.Login_Reward_TimeStamp) <= 0) {
						updateReceivedState (true);
						m_go.GetComponent<BoxCollider>().enabled = false;
				} else {
						updateReceivedState (false);
						// Only the current item on a new day stays clickable and gets a selection
						// effect; indices 1 and 6 load other effects, and index 1 uses the normal
						// one for an interrupted type 1 day.
						if (GameMgr.DiffDay (GameData.signData.Login_Reward_TimeStamp) > 0 && id == realLoginRewardDay) {
								if(id != 1 && id != 6){
										// The effect loads through a callback that parents it
										// under this icon and stores it in the shared static
										// field.
										Singleton<AssetMgr>.Instance.LoadEffect (normalSelectedEffectName, (GameObject prefab) => {
											selectedEffectGo = Utils.Instantiate (prefab ,m_go.transform, false);
											selectedEffectGo.transform.localPosition = new Vector3 (0, -10, 0);
										});
								}else if(id == 1){
										if(GameData.signData.Buy_Player_Flag == 1 || GameData.signData.GetDayRewardFlag(id+1) == 1){
												if(cfld.type == 1 && GameData.signData.Login_Interrupt == 1){
													Singleton<AssetMgr>.Instance.LoadEffect (normalSelectedEffectName, (GameObject prefab) => {
														selectedEffectGo = Utils.Instantiate (prefab ,m_go.transform, false);
														selectedEffectGo.transform.localPosition = new Vector3 (0, -10, 0);
													});
												}else{
													Singleton<AssetMgr>.Instance.LoadEffect (firstSelectedEffectName, (GameObject prefab) => {
														selectedEffectGo = Utils.Instantiate (prefab ,m_go.transform, false);
														selectedEffectGo.transform.localPosition = new Vector3 (0, 0, 0);
													});
												}
										}else{
												Singleton<AssetMgr>.Instance.LoadEffect (firstSelectedEffectName, (GameObject prefab) => {
													selectedEffectGo = Utils.Instantiate (prefab ,m_go.transform, false);
													selectedEffectGo.transform.localPosition = new Vector3 (0, 0, 0);
												});
										}
								}else if(id == 6){
										Singleton<AssetMgr>.Instance.LoadEffect (secondSelectedEffectName, (GameObject prefab) => {
											selectedEffectGo = Utils.Instantiate (prefab ,m_go.transform, false);
											selectedEffectGo.transform.localPosition = new Vector3 (0, 0, 0);
										});
								}
								m_go.GetComponent<BoxCollider>().enabled = true;
						} else {
								m_go.GetComponent<BoxCollider>().enabled = false;
						}
				}
	}
	

	public void updateReceivedState(bool isShow)
	{
		// The mask child marks this day as received.
		mask.SetActive (isShow);
	}
		/// <summary>
		/// 主要是闪光特效
		/// </summary>
		/// <param name="show">If set to <c>true</c> show.</param>
	public static void SetSelectedEffect(bool show){
			// Does nothing before any selection effect has been created.
			if (selectedEffectGo != null) {
					selectedEffectGo.SetActive (show);
		}
	}

	public static void DestoryEffect(){
			// Destroys the effect last stored in the shared field, if there is one.
			if (selectedEffectGo != null) {
					GameObject.Destroy(selectedEffectGo);
			}
	}
		private void _OnClickReward(GameObject go)
	{
		// The clicked object is not passed on; the window derives the claimed day from
		// RealLoginRewardDay.
		SingletonWindow<NewSignGiftWindow>.Instance.OnClickReward(null);
	}
		public void PlayAnimation(){
				// Plays this icon's Animation only for the current unclaimed item on a new day,
				// using the same clamp to 7 as init.
				int maxLoginRewardDay = SingletonWindow<NewSignGiftWindow>.Instance.RealLoginRewardDay;
				if (maxLoginRewardDay > 7) {
						maxLoginRewardDay = 7;
				}
				if (id == maxLoginRewardDay && GameMgr.DiffDay (GameData.signData.Login_Reward_TimeStamp) > 0 && animation != null) {
					animation.Play ();
				}
		}
}
