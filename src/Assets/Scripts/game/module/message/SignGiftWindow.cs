/*
 * Shows a grid of daily login rewards and lets the player claim one reward per day. Open refuses
 * to show the window until dungeon progress passes the signgift_open_limit constant. OnStart
 * builds one SignItem per ConfigLoginRewardData entry. Each activation calls InitData, which
 * refreshes every cell and the claim button from GameData.signData. RealLoginRewardDay turns the
 * stored day count and timestamp into the zero-based index of the current cell. OnClickReward
 * writes the claim back to signData before opening RewardWindow. All SignItem cells share one
 * static highlight effect, which is destroyed when the window closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;

public class SignGiftWindow : SingletonWindow<SignGiftWindow>
{
    /// <summary>
    /// The number of cells, taken from ConfigLoginRewardDataMgr.Count in OnStart; InitData loops
    /// over this many items.
    /// </summary>
    int days;
    int curDayIndex;
    int real_login_reward_day;             //实际上要领取的签到ID
    GameObject RewardList;		        //奖励列表
    GameObject RewardItemPrefab;	        //奖励预设
    bool isFirstBreak;
    /// <summary>
    /// Filled in OnStart with one label per cell and read by GetDayName; it has eight slots, so
    /// OnStart relies on no more than eight reward entries.
    /// </summary>
    public string[] day_str = new string[8];

    /// <summary>
    /// The grid has four columns, starting at the top-left cell and stepping right by intervalX and
    /// down by intervalY.
    /// </summary>
    float startX = -224.0f;
    float startY = 90.0f;
    float intervalX = 145;
    float intervalY = 172;

	#region lable
	UILabel lb_reward;
	UILabel lb_title;
	#endregion

	List<SignItem> mRewardList = new List<SignItem> ();
	GameObject btn_get;
	GameObject btn_hasget;


	public SignGiftWindow() : base(WindowDef.LayerType.Panel5) {
	}

	public override string Bundle {
		get {
			return "NewSignGiftWindow";
		}
	}

    public override void Open()
    {
        // An unsynchronized clock is only logged; Open carries on.
        if (!Singleton<Clock>.Instance.IsTimeSynchronized())
        {
            Logger.Debug("链接失败");
        }

        ConfigConstantData cc = ConfigConstantDataMgr.Get("signgift_open_limit");
        int maxdungeonCount = 0, mindungeonCount = 0;
        GameData.GetDungeonMinMax(ref mindungeonCount, ref maxdungeonCount);
        // The window is refused while the constant is at or above the highest dungeon reached. The
        // message names the dungeon whose id equals the constant. CanOpenSignWindow repeats this
        // test without the message.
        if(int.Parse(cc.value) >= maxdungeonCount)
        {
            ConfigTipsData td = ConfigTipsDataMgr.Get(10041);
            MessageBox.Open(td.caption, string.Format(td.content, ConfigDungeonDataMgr.Get(int.Parse(cc.value)).name), 
                MessageBox.Mode.Ok, null);
            return;
        }
        base.Open();
    }

	protected override void OnActive(bool active) {
		base.OnActive (active);
		if (active) {
            Logger.Debug("OnActive");
            AudioManager.PlayWindowOpenSnd();
			// Runs on every activation, so the grid reflects the current signData each time it is
			// shown.
			InitData ();
		}
	}

	protected override void OnStart() {
		base.OnStart ();
		RewardItemPrefab = Find ("AnchorCenter/GiftItem");
		RewardList = Find ("AnchorCenter/ItemList");
		lb_reward = Find ("AnchorCenter/Btn_get/Label").GetComponent<UILabel> ();
		lb_title = Find ("AnchorCenter/Bg/tip").GetComponent<UILabel> ();

		// mRewardList is filled here, so InitData depends on OnStart having run.
		days = ConfigLoginRewardDataMgr.Count;

		for (int i = 0; i < days; i++) {
			GameObject go = Utils.Instantiate (RewardItemPrefab, RewardList.transform,false);
			go.name = string.Format ("RewardList{0}", i);
			// For example, i = 5 gives column 1 and row 1, placing the cell at x = -224 + 145 =
			// -79 and y = 90 - 172 = -82.
			go.transform.localPosition = new Vector3 (startX + (intervalX * (i % 4)), startY - (intervalY * (i / 4)), 0);
			SignItem item = new SignItem (go,i);
			mRewardList.Add (item);
            day_str[i] = ConfigMultilingualDataMgr.GetByKey(string.Format("Sign_Day_{0}", i + 1)).value;
        }
			// The prefab is hidden only after the cloning, so the clones are made from an active
			// object.
			RewardItemPrefab.SetActive (false);
			
			btn_get = Find ("AnchorCenter/Btn_get");
			btn_hasget = Find ("AnchorCenter/Btn_hasget");
			btn_hasget.SetActive (false);
			Register ("AnchorCenter/Btn_get").onClick = OnClickReward;
			Register ("AnchorCenter/Bg/Btn_close").onClick = OnClickClose;
	}


	void InitData(){

		for (int i = 0; i < days; i++) {
			mRewardList [i].init ();
		}

		ConfigMultilingualData td3 = ConfigMultilingualDataMgr.GetByKey("Sign_Reward");
        lb_title.text = td3.value;

        // A DiffDay above zero means a new day since the last claim, so the claim button is shown;
        // otherwise today is already claimed.
        if (GameMgr.DiffDay (GameData.signData.Login_Reward_TimeStamp) > 0) {
			ConfigMultilingualData td = ConfigMultilingualDataMgr.Get (17);
			lb_reward.text = td.value;
			btn_get.SetActive (true);
			btn_hasget.SetActive (false);
		} else {
			ConfigMultilingualData td = ConfigMultilingualDataMgr.Get (18);
			lb_reward.text = td.value;
			btn_get.SetActive (false);
			btn_hasget.SetActive (true);
		}
		
	}

	void OnClickReward(GameObject go){
        Logger.Debug("OnClickReward");
        AudioManager.PlayBtnClickSnd();
        
		ConfigMultilingualData td = ConfigMultilingualDataMgr.GetByKey ("Buttton_HasReceived");
		lb_reward.text = td.value;
		btn_get.SetActive (false);
		btn_hasget.SetActive (true);
		SignGiftWindow.SignItem.SetSelectedEffect (false);
        // This is read before the timestamp update below. For example, if the last claim was
        // yesterday with Login_Reward_Day 3, RealLoginRewardDay gives 3, so curDayIndex is 4.
        curDayIndex = (RealLoginRewardDay + 1);
        // The index is clamped so the claimed day stays at 8 or below; a streak past 8 keeps
        // claiming day 8.
        if (curDayIndex > 8)
            curDayIndex = 8;

        if(ConfigLoginRewardDataMgr.Get(curDayIndex).type == 1 &&
             Framework.Instance.FirstLogin())
        {
            // This flag makes RealLoginRewardDay set Login_Interrupt when a later streak breaks.
            GameData.signData.Login_First_Flag = 1;
        }

        GameData.signData.Login_Reward_Day = curDayIndex;

        // After this, DiffDay returns 0, so RealLoginRewardDay gives Login_Reward_Day minus 1,
        // which is the cell just claimed.
        GameData.signData.Login_Reward_TimeStamp = (int)Singleton<Clock>.Instance.seconds;
        // curDayIndex is 1-based and the list is 0-based.
        mRewardList [curDayIndex-1].updateReceivedState (true);
		Close ();

		SingletonWindow<RewardWindow>.Instance.Open ((int)RewardWindow.RewardOpenType.SIGN,null, 
			ConfigMultilingualDataMgr.GetByKey("MessageBox_Sure").value);

        GameData.signData.SetDayRewardFlag(curDayIndex, 1);

        // The gift offer is the same as in OnClickClose, but here it waits until the reward window
        // closes.
        SingletonWindow<RewardWindow>.Instance.AddCloseHandle(() => {
            if (ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count > 0 && !GuideWindow.HasNewbieGuide)
            {
                Logger.Debug("ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count == " + ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count);
                List<GiftBagWindow.GiftDefaultData> Datas = new List<GiftBagWindow.GiftDefaultData>();
                for (int i = 0; i < ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count; i++)
                {
                    Datas.Add(ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas[i]);
                }

                // The candidates are copied, passed through RandomSortList, and one is chosen by
                // GetData. CheckOpen decides whether the gift window actually opens.
                GiftBagWindow.GiftDefaultData data = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList(Datas));
                if (data != null &&
                    SingletonWindow<GiftBagWindow>.Instance.CheckOpen(data))
                {
                    SingletonWindow<GiftBagWindow>.Instance.Open();
                }
            }
        });

    }

	/// <summary>
	/// Closing without claiming runs the gift offer at once.
	/// </summary>
	public void OnClickClose(GameObject go){

        AudioManager.PlayBtnClickSnd();
        Close();
        
        if (ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count > 0 && !GuideWindow.HasNewbieGuide)
        {
            Logger.Debug("ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count == " + ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count);
            List<GiftBagWindow.GiftDefaultData> Datas = new List<GiftBagWindow.GiftDefaultData>();
            for (int i = 0; i < ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count; i++)
            {
                Datas.Add(ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas[i]);
            }

            GiftBagWindow.GiftDefaultData data = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList(Datas));
            if (data != null &&
                SingletonWindow<GiftBagWindow>.Instance.CheckOpen(data))
            {
                SingletonWindow<GiftBagWindow>.Instance.Open();
            }
        }
    }

	/// <summary>
	/// day is a zero-based cell index into day_str.
	/// </summary>
	public string GetDayName(int day){
		return day_str [day];
	}

	public override void Close ()
	{
		base.Close ();
		// Destroying the shared highlight on close lets the next InitData create a fresh one.
		SignItem.DestoryEffect ();
	}

    public int RealLoginRewardDay
    {
        get
        {
           
            // If more than one day has passed, the streak resets to index 0. If exactly one day
            // has passed, the stored count is the next index. On the same day, the index is the
            // count minus 1, which is the cell already claimed.
            if (GameMgr.DiffDay(GameData.signData.Login_Reward_TimeStamp) > 0)
            {
                if (GameMgr.DiffDay(GameData.signData.Login_Reward_TimeStamp) == 1)
                {
                    real_login_reward_day = GameData.signData.Login_Reward_Day;
                }
                else
                {
                    if(GameData.signData.Login_First_Flag == 1)
                    {
                        // Reading this property writes Login_Interrupt as a side effect.
                        GameData.signData.Login_Interrupt = 1;
                    }
                    real_login_reward_day = 0;
                }
            }
            else
            {
                real_login_reward_day = (GameData.signData.Login_Reward_Day - 1);
            }

            return real_login_reward_day;
        }

        set
        {
            // The getter recomputes the value on every read, so a value assigned here is replaced
            // on the next read.
            real_login_reward_day = value;
        }
    }

    public bool CanOpenSignWindow()
    {
        bool isOpen = true;

        ConfigConstantData cc = ConfigConstantDataMgr.Get("signgift_open_limit");
        int maxdungeonCount = 0, mindungeonCount = 0;
        GameData.GetDungeonMinMax(ref mindungeonCount, ref maxdungeonCount);
        if (int.Parse(cc.value) >= maxdungeonCount)
        {
            isOpen = false;
        }

        return isOpen;
    }

	/// <summary>
	/// One grid cell. id is its zero-based position, and its reward config id is id + 1.
	/// </summary>
	public class SignItem{
		GameObject m_go;
		UISprite icon;
		UISprite iconBg;
		UILabel lb_num;
		UILabel lb_day;
		GameObject mask;
		GameObject m_effect;
        private const string selectedEffectName = "ui_qiandaoquanzi_effect01";
        /// <summary>
        /// The field is static so SetSelectedEffect and DestoryEffect can reach the highlight
        /// without knowing which cell holds it.
        /// </summary>
        static GameObject selectedEffectGo = null;

        int id;
		public SignItem(GameObject go,int index){
			m_go = go;
			id = index;
			icon = m_go.transform.Find ("Icon").GetComponent<UISprite> ();
			lb_num = m_go.transform.Find ("num").GetComponent<UILabel> ();
			lb_day = m_go.transform.Find ("day").GetComponent<UILabel> ();
			mask = m_go.transform.Find ("mask").gameObject;
            iconBg = m_go.transform.Find("Icon/IconBg").GetComponent<UISprite>();
		}

		public void init(){

			ConfigLoginRewardData cs = ConfigLoginRewardDataMgr.Get (id + 1);

            if(cs != null)
            {
                // When Buy_Player_Flag is 1, type-1 days show new_id and new_num with an "x"
                // prefix instead of item_id and item_num.
                if(GameData.signData.Buy_Player_Flag == 1 && cs.type == 1)
                {
                    ConfigItemData td = ConfigItemDataMgr.Get(cs.new_id);
                    if(td != null)
                    {
                        icon.spriteName = td.icon;
                    }
                    else
                    {
                        // The item config is tried first, with the player config as a fallback; a
                        // missing config leaves the icon unchanged.
                        ConfigPlayerData pd = ConfigPlayerDataMgr.Get(cs.new_id);
                        if(pd != null)
                        {
                            icon.spriteName = pd.icon;
                        }
                    }
                    
                    lb_num.text = string.Format("x{0}",cs.new_num);
                }
                else
                {
                    ConfigItemData td = ConfigItemDataMgr.Get(cs.item_id);
                    if(td != null)
                    {
                        icon.spriteName = td.icon;
                    }
                    else
                    {
                        ConfigPlayerData pd = ConfigPlayerDataMgr.Get(cs.item_id);
                        if(pd != null)
                        {
                            icon.spriteName = pd.icon_card;
                        }
                    }
                    
                    lb_num.text = string.Format("{0}", cs.item_num);
                }
            }

			lb_day.text = SingletonWindow<SignGiftWindow>.Instance.GetDayName (id);
			int realLoginRewardDay = SingletonWindow<SignGiftWindow> .Instance.RealLoginRewardDay;
            Logger.Debug("realLoginRewardDay = " + realLoginRewardDay);
            // The index is clamped to 7, the last cell, so longer streaks keep the last cell
            // current.
            if (realLoginRewardDay > 7)
            {
                realLoginRewardDay = 7;
            }
			// Cells before the current index are claimed. The current cell counts as claimed only
			// if it was claimed today.
			if (id < realLoginRewardDay) {
				updateReceivedState (true);
			} else if (id == realLoginRewardDay && 
               GameMgr.DiffDay (GameData.signData.Login_Reward_TimeStamp) <= 0) {
				updateReceivedState (true);
			}
			else {
				updateReceivedState (false);

				// Only the current, unclaimed cell gets the highlight. The effect loads
				// asynchronously, and the callback parents it under this cell.
				if(GameMgr.DiffDay(GameData.signData.Login_Reward_TimeStamp) > 0 && id == realLoginRewardDay)
				{
                    Singleton<AssetMgr>.Instance.LoadEffect(selectedEffectName, (prefab) => {
                        selectedEffectGo = Utils.Instantiate(prefab, m_go.transform, false);
                        selectedEffectGo.transform.localPosition = new Vector3(0f, -10, 0f);
                    });
				}
			}
		}

		public void updateReceivedState(bool isShow){
			// Claimed cells get the mask and a black tint on both the icon and its background.
			mask.SetActive (isShow);
            if(isShow)
            {
                icon.color = Color.black;
                iconBg.color = Color.black;
            }
            else
            {
                icon.color = Color.white;
                iconBg.color = Color.white;
            }
            
       
        }

        public static void SetSelectedEffect(bool show)
        {
            if (selectedEffectGo != null)
                selectedEffectGo.SetActive(show); 
        }

        public static void DestoryEffect()
        {
            if (selectedEffectGo != null)
                UnityEngine.Object.Destroy(selectedEffectGo); 
        }
	}

}
