/*
 * Drives one shop entry: SetData stores a purchase config and calls Refresh, which sets the icon,
 * texts, owned-box counter, price label and the buy/sold-out state from quota rules and per-id
 * overrides. While the config has a nonzero counttime, Update recomputes a free-open countdown
 * every frame and calls RefreshBtnLabel to keep the price label current. Clicking buy runs
 * OnClickBuy, which either blocks the click with a tip, opens a gift window, plays a rewarded ad,
 * opens an owned box, spends in-game currency or starts a real-money purchase through the plugin.
 * Paths that change stock or currency call Refresh again so the entry shows the new state.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseAdItem : MonoBehaviour 
{
	/// <summary>
	/// Purchase config for this entry, set by SetData; Update, Refresh, the label helpers and both
	/// click handlers all read it.
	/// </summary>
	ConfigPurchaseData m_cpd;
	public GameObject bg;

	public UISprite icon;
	public UISprite iconBg;

	public GameObject sp;

	public UILabel lb_name;
	public UISprite sp_title;

	public UILabel lb_price;
	public UILabel lb_desc;
	public UILabel lb_init_price;
	public UILabel lb_buy_num;

	public GameObject btn_sellout;
	public GameObject btn_buy;
	public GameObject sp_hot;

	public UILabel lb_max_num;
	public UILabel lb_count;
	public GameObject btn_info;
    public GameObject sp_free;

    /// <summary>
    /// Seconds left before the box can be opened for free; recomputed every frame in Update and
    /// only used there.
    /// </summary>
    int differTime = 0;

	/// <summary>
	/// Button handlers are bound once here; after that, clicks reach OnClickBuy and OnClickInfo
	/// with the config current at click time.
	/// </summary>
	void Start() 
	{
		UIEventListener.Get(btn_buy).onClick = OnClickBuy;
		UIEventListener.Get(btn_info).onClick = OnClickInfo;
	}

	/// <summary>
	/// Runs every frame and reads m_cpd, so SetData is expected to have supplied the config before
	/// the entry is shown.
	/// </summary>
	void Update()
	{
		// A counttime of 0 means the entry has no countdown, which also skips the per-frame label
		// refresh below.
		if (m_cpd.counttime == 0) {
			return;
		}

        // The countdown starts from the box's own open timestamp once box data exists, and from
        // the game's first start-up time before that.
        if (GameData.GetBoxDataById(m_cpd.id) == null)
        {
            // Client seconds stand in until the clock is synchronized; afterwards the synchronized
            // seconds are used. Example: counttime 3600, base 1000, now 1600 gives 3600 - 1600 +
            // 1000 = 3000 seconds left.
            if(!Singleton<Clock>.Instance.IsTimeSynchronized())
            {
                differTime = m_cpd.counttime - (int)Singleton<Clock>.Instance.ClientSeconds + (int)GameData.globalData.FirstStartUpTimestamp;
            }else
            {
                differTime = m_cpd.counttime - (int)Singleton<Clock>.Instance.seconds + (int)GameData.globalData.FirstStartUpTimestamp;
            }
            
        }
        else
        {
            if (!Singleton<Clock>.Instance.IsTimeSynchronized())
            {
                differTime = m_cpd.counttime - (int)Singleton<Clock>.Instance.ClientSeconds + GameData.GetBoxDataById(m_cpd.id).box_open_timestamp;
            }else
            {
                differTime = m_cpd.counttime - (int)Singleton<Clock>.Instance.seconds + GameData.GetBoxDataById(m_cpd.id).box_open_timestamp;
            }
        }

		// Once the time has run out (zero or negative), the countdown label is hidden instead of
		// showing a negative time.
		if (differTime > 0) 
		{
			lb_count.text = string.Format("{0}后免费", GetFormatTime(differTime));
			lb_count.gameObject.SetActive(true);
		} 
		else 
		{
			lb_count.gameObject.SetActive(false);
		}

		// Keeps the price label in step with the countdown and the ad state every frame, without
		// redoing the full Refresh.
		RefreshBtnLabel();
	}

	/// <summary>
	/// Splits seconds into hours, minutes and seconds, with hours unpadded and not wrapped at 24.
	/// Example: 3725 gives h = 1, m = (3725 - 3600) / 60 = 2, s = 5, so "1:02:05".
	/// </summary>
	string GetFormatTime(int seconds)
	{
		int h = (int)seconds / 3600;
		int m = (int)(seconds - h * 3600) / 60;
		int s = (int)seconds % 60;

		return string.Format("{0}:{1:D2}:{2:D2}", h, m, s);
	}

	/// <summary>
	/// Entry point for filling the item; the config is taken from the wrapper data, and every later
	/// refresh and click uses it.
	/// </summary>
	public void SetData(PurchaseAdItemData data)
	{
		m_cpd = data.config;

		Refresh();
	}

	/// <summary>
	/// Rebuilds the whole visual state from the config and saved game data. The per-id checks at
	/// the end run after the quota logic and may overrule its buy/sold-out choice.
	/// </summary>
	public void Refresh()
	{	
		icon.spriteName = m_cpd.icon;
		icon.MakePixelPerfect();
		
		// Config texts hold a literal backslash-n sequence, which is turned into a real line break
		// here.
		lb_desc.text = m_cpd.desc.Replace("\\n", "\n");
		lb_name.text = m_cpd.name.Replace("\\n", "\n");

		lb_buy_num.gameObject.SetActive(false);

		// An empty hot_icon hides the badge; otherwise the badge sprite is set from the config.
		if (string.Empty == m_cpd.hot_icon) 
		{
			sp_hot.SetActive(false);
		} 
		else 
		{
			sp_hot.GetComponent<UISprite>().spriteName = m_cpd.hot_icon;
		}
        if (string.Empty == m_cpd.sp_title)
        {
            sp_title.gameObject.SetActive(false);
        }else
        {
            sp_title.spriteName = m_cpd.sp_title;
        }
		// The owned-box counter is capped at the purchase_box_max constant and hidden at zero.
		// Example: 7 owned with a max of 5 shows "5".
		int maxNum = ConfigConstantDataMgr.GetInt("purchase_box_max");
		int num = GameData.GetBoxNumById(m_cpd.id);

		lb_max_num.text = string.Format("{0}", num >= maxNum ? maxNum : num);
		lb_max_num.gameObject.SetActive(num == 0 ? false : true);

		// The countdown label is visible only when the config has a countdown; the description
		// only when purchase_desc_flag is 1; the info button only for type 3 entries.
		lb_count.gameObject.SetActive(m_cpd.counttime == 0 ? false : true);
		lb_desc.gameObject.SetActive(m_cpd.purchase_desc_flag == 1 ? true : false);
		btn_info.SetActive(m_cpd.type == 3 ? true : false);

        //如果是广告视频箱子显示“免费开启”
        if (m_cpd.id == 40070800 || m_cpd.id == 40060800)
        {
            // While an ad-for-free open is available, the currency icon is hidden, the free marker
            // is shown and the label moves 24 units right to sit beside it.
            if (GameData.globalData.CanAdForBoxFree())
            {
                lb_price.text = "免费开启";
                sp.SetActive(false);
                sp_free.SetActive(true);
                lb_price.gameObject.transform.localPosition = new Vector3(24f, 0f, 0f);
            }
            else
            {
                // An owned box shows "开启" (open) centred with no icon, because clicking it opens a
                // stored box instead of buying.
                if (GameData.GetBoxNumById(m_cpd.id) >= 1)
                {
                    sp.SetActive(false);
                    lb_price.text = "开启";
                    sp_free.SetActive(false);
                    lb_price.gameObject.transform.localPosition = Vector3.zero;
                }
                else
                {
                    sp.SetActive(true);
                    sp_free.SetActive(false);
                    RefreshPriceLB();

                    // Price type 1 is real money with no item icon; any other type maps to item id
                    // price_type - 1, whose icon becomes the currency sprite.
                    if (m_cpd.price_type != 1)
                    {
                        ConfigItemData item = ConfigItemDataMgr.Get(m_cpd.price_type - 1);

                        if (item != null)
                        {
                            sp.GetComponent<UISprite>().spriteName = item.icon;
                        }
                    }
                }
            }
        }
        else
        {
            if (GameData.GetBoxNumById(m_cpd.id) >= 1)
            {
                sp.SetActive(false);
                lb_price.text = "开启";
                sp_free.SetActive(false);
                lb_price.gameObject.transform.localPosition = Vector3.zero;
            }
            else
            {
                sp.SetActive(true);
                sp_free.SetActive(false);
                RefreshPriceLB();

                if (m_cpd.price_type != 1)
                {
                    ConfigItemData item = ConfigItemDataMgr.Get(m_cpd.price_type - 1);

                    if (item != null)
                    {
                        sp.GetComponent<UISprite>().spriteName = item.icon;
                    }
                }
            }
        }

		// Quota 0 means unlimited: the entry is always buyable and its collider stays enabled.
		if (m_cpd.quota == 0) 
		{
			btn_buy.SetActive(true);
			btn_sellout.SetActive(false);

			GetComponent<BoxCollider>().enabled = true;
		} 
		else if (m_cpd.quota == 1)
		{
            // Quota 1 is a total purchase limit: the entry is sold out once the recorded buy_num
            // reaches quota_num, with no reset by day.
            PurchaseData data = GameData.GetPurchaseDataById(m_cpd.id);
            if (data != null)
            {
                Logger.Debug("m_cpd.id == " + m_cpd.id + "data.buy_num = " + data.buy_num);
            }

            if (data != null && data.buy_num >= m_cpd.quota_num)
			{
                btn_buy.SetActive(false);
				btn_sellout.SetActive(true);
				lb_init_price.gameObject.SetActive(false);

				GetComponent<BoxCollider>().enabled = false;
			} 
			else 
			{
                btn_buy.SetActive(true);
				btn_sellout.SetActive(false);

				GetComponent<BoxCollider>().enabled = true;

				// The remaining-count label appears only when more than one purchase is allowed.
				// Example: quota_num 3, buy_num 1 shows "限购2次".
				lb_buy_num.gameObject.SetActive( m_cpd.quota_num > 1 );

                if (data != null)
                {
                    lb_buy_num.text = string.Format("限购{0}次", m_cpd.quota_num - data.buy_num);
                }
                else
                {
                    lb_buy_num.text = string.Format("限购{0}次", m_cpd.quota_num);
                }
			}
		} 
		else if (m_cpd.quota == 2) 
		{
			// Quota 2 is a daily limit: the entry is sold out only if the last purchase was today
			// (DiffDay is 0) and buy_num has reached quota_num.
			PurchaseData data = GameData.GetPurchaseDataById(m_cpd.id);
            
			if (data != null && GameMgr.DiffDay(data.buy_timestamp) == 0 && data.buy_num >= m_cpd.quota_num) 
			{
                btn_buy.SetActive(false);
				btn_sellout.SetActive(true);
				lb_init_price.gameObject.SetActive(false);
				
				GetComponent<BoxCollider>().enabled = false;
			} 
			else 
			{
                btn_buy.SetActive(true);
				GetComponent<BoxCollider>().enabled = true;
				btn_sellout.SetActive(false);
			}
		}

        // These id checks come last, so they overrule the quota result above; each branch returns,
        // which ends Refresh.
        if (m_cpd.id == 40060401 || m_cpd.id == 40070401)
        {
            // Once player 11002 has a level, these two entries show as sold out; the collider is
            // left as it was.
            if(GameData.GetPlayerLevel(11002) >= 1)
            {
                btn_buy.SetActive(false);
                btn_sellout.SetActive(true);
                lb_init_price.gameObject.SetActive(false);

            }
            return;
        }else if(m_cpd.id == 40060901 || m_cpd.id == 40060902 || m_cpd.id == 40060309)
        {
            // HasHero starts true and drops to false if any hero in the gift is still at level 0
            // or below; so the entry is sold out only when every hero is owned, or when the gift
            // lists no heroes at all.
            List<ConfigPurchaseData.GiftData> gift = m_cpd.GetGiftItems();
            bool HasHero = true;
            for (int i = 0; i < gift.Count; i++)
            {
                if(ConfigPlayerDataMgr.IsHero(gift[i].base_id))
                {
                    if (GameData.GetPlayerLevel(gift[i].base_id) <= 0)
                    {
                        HasHero = false;
                    }
                }
            }
            if(HasHero)
            {
                btn_buy.SetActive(false);
                btn_sellout.SetActive(true);
                lb_init_price.gameObject.SetActive(false);

                GetComponent<BoxCollider>().enabled = false;
            }else
            {
                btn_buy.SetActive(true);
                btn_sellout.SetActive(false);

                GetComponent<BoxCollider>().enabled = true;
            }
            return;
        }else if(m_cpd.id == 40060310 || m_cpd.id == 40060311 || m_cpd.id == 40060312)
        {
            // The opposite rule from the hero check: a single gift player already above level 0 is
            // enough to mark the entry sold out.
            bool HasPlayer = true;
            List<ConfigPurchaseData.GiftData> gift = m_cpd.GetGiftItems();
            for (int i = 0; i < gift.Count; i++)
            {
                if (ConfigPlayerDataMgr.IsPlayer(gift[i].base_id))
                {
                    if (GameData.GetPlayerLevel(gift[i].base_id) > 0)
                    {
                        HasPlayer = false;
                        break;
                    }
                }
            }
            if (!HasPlayer)
            {
                btn_buy.SetActive(false);
                btn_sellout.SetActive(true);
                lb_init_price.gameObject.SetActive(false);
            }

            return;
        }
	}

	/// <summary>
	/// Lighter per-frame version of Refresh's label logic. It does not show the currency icon
	/// itself; RefreshPriceLB sets that icon for the price case.
	/// </summary>
	void RefreshBtnLabel()
	{
        //如果是广告视频箱子显示“免费开启”
        if ((m_cpd.id == 40070800 || m_cpd.id == 40060800) && GameData.globalData.CanAdForBoxFree())
        {
            lb_price.text = "免费开启";
            sp.SetActive(false);
            sp_free.SetActive(true);
            lb_price.gameObject.transform.localPosition = new Vector3(24f, 0f, 0f);
        }
        else
        {
            if (GameData.GetBoxNumById(m_cpd.id) >= 1)
            {
                sp.SetActive(false);
                sp_free.SetActive(false);
                lb_price.text = "开启";
                lb_price.gameObject.transform.localPosition = Vector3.zero;

            }
            else
            {
                // With no free ad and no owned box, the label falls back to the configured price.
                sp_free.SetActive(false);
                RefreshPriceLB();
            }
        }

	}

	/// <summary>
	/// Prices are stored in hundredths: real money (price_type 1) gets a currency suffix and a
	/// struck original price, and other types get a plain number beside the currency icon.
	/// </summary>
	void RefreshPriceLB()
	{
		// Multilingual entry 11 supplies the currency suffix and entry 12 the prefix placed before
		// the original price.
		ConfigMultilingualData yuan = ConfigMultilingualDataMgr.Get(11);
	    ConfigMultilingualData _old = ConfigMultilingualDataMgr.Get(12);

		if (m_cpd.price_type == 1) 
		{
			sp.SetActive(false);

			lb_price.transform.localPosition = new Vector3(0f, 0f, 0f);

			lb_init_price.gameObject.SetActive(true);

			// Example: 650 gives 650 / 100 = 6 by integer division; 45 gives "0." plus 45 / 10 =
			// 4, so "0.4"; 5 gives "0.05".
			if (m_cpd.price >= 100) {
				lb_price.text = string.Format("{0}{1}", m_cpd.price / 100, yuan.value);
			} else if (m_cpd.price >= 10) {
				lb_price.text = string.Format("0.{0}{1}", m_cpd.price / 10, yuan.value);
			} else {
				lb_price.text = string.Format("0.0{0}{1}", m_cpd.price, yuan.value);
			}

			if (m_cpd.init_price >= 100) 
			{
				lb_init_price.text = string.Format("{0}{1}{2}", _old.value, m_cpd.init_price / 100, yuan.value);
			} 
			else if (m_cpd.init_price >= 10) 
			{
				lb_init_price.text = string.Format("{0}0.{1}{2}", _old.value, m_cpd.init_price / 10, yuan.value);
			}
			else
			{
				lb_init_price.text = string.Format("{0}0.0{1}{2}", _old.value, m_cpd.init_price, yuan.value);
			}

			// An equal original price is hidden, so the old price is only shown as a discount.
			if (m_cpd.price == m_cpd.init_price)
			{
				lb_init_price.gameObject.SetActive (false);
			}
		} 
		else 
		{
			// In-game currency prices show the currency icon, no original price, and the label
			// shifted 24 units right to clear the icon.
			sp.SetActive(true);

			lb_init_price.gameObject.SetActive(false);

			lb_price.transform.localPosition = new Vector3(24f, 0f, 0f);
			
			if (m_cpd.price >= 100) {
				lb_price.text = string.Format("{0}", m_cpd.price/100);
			} else if (m_cpd.price >= 10) {
				lb_price.text = string.Format("0.{0}", m_cpd.price/10);
			} else {
				lb_price.text = string.Format("0.0{0}", m_cpd.price);
			}
		}
	}

	/// <summary>
	/// Records this config as the current purchase first, then sends the click down one of several
	/// exclusive paths; most of them end with an early return.
	/// </summary>
	void OnClickBuy(GameObject go)
	{
        AudioManager.PlayBtnClickSnd();

        //点击购买要与复购礼包的开箱调用做区分
        ConfigPurchaseDataMgr.CurPurchaseData = m_cpd;

        // Set only when a stamina gift passes both checks, so that the gift-window and box paths
        // below are skipped.
        bool isTiliGift = false;
        //体力礼包购买的时候先判断是否是无限体力，无限体力不让购买，弹出提示
        if (m_cpd.GetGiftItems() != null)
        {
            // Applies to gifts whose first item has base_id 3, except type 6. Infinite stamina
            // (tip 77) or stamina above tili_quota_num (tip 78) blocks the purchase.
            if (m_cpd.GetGiftItems()[0].base_id == 3 && m_cpd.type != 6)
            {
                int maxLimit = ConfigConstantDataMgr.GetInt("tili_quota_num");
                if (GameData.globalData.tili_infinite != 0)
                {
                    ConfigMultilingualData multiData = ConfigMultilingualDataMgr.Get(77);
                    TipsWindow.Open(multiData.value);
                    return;
                }
                if (GameData.globalData.tili > maxLimit)
                {
                    ConfigMultilingualData multiData = ConfigMultilingualDataMgr.Get(78);
                    TipsWindow.Open(multiData.value);
                    return;
                }
                isTiliGift = true;
            }
        }
        // Gift windows and box opening are skipped for stamina gifts and for gifts whose first
        // item is base_id 12; those go straight to payment.
        if (!isTiliGift && !(m_cpd.GetGiftItems() != null && m_cpd.GetGiftItems()[0].base_id == 12))
        {
            // These ids never buy directly: each opens the gift bag window for its gift type when
            // CheckOpen allows it, and the click then ends whether or not the window opened.
            if (m_cpd.id == 40070401 || m_cpd.id == 40070402 || m_cpd.id == 40060203  || m_cpd.id == 40060701 || m_cpd.id == 40060901 || m_cpd.id == 40060902 || m_cpd.id == 40060309 || m_cpd.id == 40060313 || m_cpd.id == 40060314)
            {
                if (m_cpd.id == 40060203)
                {
                    //点击~，如果弹窗信息都领取，提示今日已领取
                    if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_XinShou_AZ)))
                    {
                        SingletonWindow<GiftBagWindow>.Instance.Open();
                    }
                }
                else if (m_cpd.id == 40070401)
                {
                    if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_XinShou_IOS)))
                    {
                        SingletonWindow<GiftBagWindow>.Instance.Open();
                    }
                }
                else if (m_cpd.id == 40060701)
                {
                    if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_EveryDay_AZ)))
                    {
                        SingletonWindow<GiftBagWindow>.Instance.Open();
                    }
                }
                else if (m_cpd.id == 40070402)
                {
                    if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_YXJJ_IOS)))
                    {
                        SingletonWindow<GiftBagWindow>.Instance.Open();
                    }
                }
                else if (m_cpd.id == 40060901)
                {
                    if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_YYJJ_AZ)))
                    {
                        SingletonWindow<GiftBagWindow>.Instance.Open();
                    }
                }
                else if (m_cpd.id == 40060902)
                {
                    if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_DiWang_AZ)))
                    {
                        SingletonWindow<GiftBagWindow>.Instance.Open();
                    }
                }
                else if (m_cpd.id == 40060309)
                {
                    if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_SZEJ_AZ)))
                    {
                        SingletonWindow<GiftBagWindow>.Instance.Open();
                    }
                }
                else if (m_cpd.id == 40060313)
                {
                    if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_JSLM_AZ)))
                    {
                        SingletonWindow<GiftBagWindow>.Instance.Open();
                    }
                }
                else if (m_cpd.id == 40060314)
                {
                    if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_Tili_AZ)))
                    {
                        SingletonWindow<GiftBagWindow>.Instance.Open();
                    }
                }
                // Reached for every listed id, so none of them reaches the payment code below.
                return;
            }

            // Type 3 entries are boxes; an owned box is opened from stock before any payment is
            // considered.
            if (m_cpd.type == 3)
            {
                if (m_cpd.id == 40070800 || m_cpd.id == 40060800)
                {
                    //如果打开的是一个免费的宝箱
                    if (GameData.globalData.CanAdForBoxFree())
                    {
                        ConfigPurchaseDataMgr.CurPurchaseData = m_cpd;
                        // The reward type is set before the ad is shown so the plugin's ad
                        // response knows to grant the free box.
                        PluginResponse.Instance.curAdRewardType = PluginResponse.AdRewardType.Type_FreeBox;
                        PluginRequest.Instance.OnShowReward();
                        return;
                    }
                    else
                    {
                        if (GameData.GetBoxNumById(m_cpd.id) > 0)
                        {
                            // Takes one box from stock, updates the capped counter, refreshes,
                            // then opens the box window and records the box-opening task.
                            GameData.SetBoxDataNum(m_cpd.id, GameData.GetBoxNumById(m_cpd.id) - 1);
                            int maxNum = ConfigConstantDataMgr.GetInt("purchase_box_max");
                            int num = GameData.GetBoxNumById(m_cpd.id);
                            lb_max_num.text = string.Format("{0}", num >= maxNum ? maxNum : num);
                            lb_max_num.gameObject.SetActive(num == 0 ? false : true);

                            Refresh();
                            SingletonWindow<LuckyBoxWindow>.Instance.OpenByBoxId(m_cpd.id);

                            GameData.TaskOpenBaoXiang();
                            return;
                        }
                    }
                }

                //防止多宝箱弹出的情况下，重复购买的现象发生（此BUG仅仅会发生在免费宝箱上）
                if (GameData.GetBoxNumById(m_cpd.id) > 0)
                {
                    //如果有该宝箱，则展示宝箱，且生成相应的物品，宝箱数量减一
                    GameData.SetBoxDataNum(m_cpd.id, GameData.GetBoxNumById(m_cpd.id) - 1);
                    // Same stock-open path for every other box type: owning one means clicking
                    // opens it instead of charging again.
                    int maxNum = ConfigConstantDataMgr.GetInt("purchase_box_max");
                    int num = GameData.GetBoxNumById(m_cpd.id);
                    lb_max_num.text = string.Format("{0}", num >= maxNum ? maxNum : num);
                    lb_max_num.gameObject.SetActive(num == 0 ? false : true);

                    Refresh();
                    SingletonWindow<LuckyBoxWindow>.Instance.OpenByBoxId(m_cpd.id);

                    GameData.TaskOpenBaoXiang();
                    return;
                }
            }
        }
		//购买指定物品需要花费指定的物品的情况
		if (m_cpd.price_type != 1) 
		{
			// The item id is price_type - 1 and the cost in item units is price / 100. Example:
			// price 500 with 3 held is short by 5 - 3 = 2.
			int price = GameData.GetItemNum(m_cpd.price_type - 1);
            ConfigTipsData tips = null;
            if(price < m_cpd.price / 100)
            {
                //当钻石或者彤币不够购买的时候，需要弹出对话框进行确认
                if (m_cpd.price_type == 2)
                {
                    //钻石
                    int tmpPurchaseId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(m_cpd.price_type - 1, m_cpd.price / 100 - price);
                    // A bound money pack sized to cover the shortfall is looked up from the item
                    // id and the missing amount; id 0 means there is none.
                    ConfigPurchaseData purchaseData = ConfigPurchaseDataMgr.Get(tmpPurchaseId);

                    // The bundle offer appears only when all four hold: inside the bind window by
                    // synchronized time, a bound id exists, its config exists, and the platform id
                    // is 6.
                    if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds) && tmpPurchaseId != 0 && purchaseData != null && GameDef.PlatformId == 6)
                    {
                        tips = ConfigTipsDataMgr.Get(10024);

                        ConfigMultilingualData price1Data1 = ConfigMultilingualDataMgr.Get(19);

                        // With sdk_logic 0, a confirmation dialog shows the pack name, price and
                        // first item count, and its OK button starts the purchase; with sdk_logic
                        // 1 the purchase starts at once.
                        if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
                        {
                            MessageBox.Open(tips.caption, string.Format(tips.content, purchaseData.name, purchaseData.price / 100, purchaseData.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", purchaseData.price / 100), null, MessageBox.Mode.Ok, (arr) =>
                            {
                                PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Purchase;
                                PluginRequest.Instance.Purchase(purchaseData);
                            }
                            );
                        }
                        else if (ConfigGiftDefaultDataMgr.sdk_logic == 1)
                        {
                            //如果走的是UC的话，确认即直接调用购买
                            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Purchase;
                            PluginRequest.Instance.Purchase(purchaseData);                                
                        }
                        
                    }
                    else
                    {
                        // Otherwise tip 10013 offers to go to the diamond tab of the shop,
                        // switching the tab if the shop is open and opening the shop on that tab
                        // if not.
                        tips = ConfigTipsDataMgr.Get(10013);
                        MessageBox.Open(tips.caption, tips.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, (arr) =>
                        {
                            if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
                            {
                                SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
                            }
                            else if (SingletonWindow<ShopWindow>.Instance != null)
                            {
                                SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
                            }  
                        });
                    }
                    // A diamond shortfall always ends here, so nothing is deducted.
                    return;
                }
                else if (m_cpd.price_type == 3)
                {
                    // Gold (price_type 3) follows the same bundle-or-shop flow with tips 10025 and
                    // 10008 and the gold tab. A shortfall in any other price type matches neither
                    // branch and the click does nothing.
                    int tmpPurchaseId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(m_cpd.price_type - 1, m_cpd.price / 100 - price);
                    ConfigPurchaseData purchaseData = ConfigPurchaseDataMgr.Get(tmpPurchaseId);
                    if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds) && tmpPurchaseId != 0 && purchaseData != null && GameDef.PlatformId == 6)
                    {
                        tips = ConfigTipsDataMgr.Get(10025);
                        ConfigMultilingualData price1Data1 = ConfigMultilingualDataMgr.Get(19);

                        if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
                        {
                            MessageBox.Open(tips.caption, string.Format(tips.content, purchaseData.name, purchaseData.price / 100, purchaseData.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", purchaseData.price / 100), null, MessageBox.Mode.Ok, (arr) =>
                            {
                                PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Purchase;
                                PluginRequest.Instance.Purchase(purchaseData);
                            }
                            );
                        }
                        else if (ConfigGiftDefaultDataMgr.sdk_logic == 1)
                        {
                            //如果走的是UC的话，确认即直接调用购买
                            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Purchase;
                            PluginRequest.Instance.Purchase(purchaseData);
                        }
 
                    }
                    else
                    {
                        tips = ConfigTipsDataMgr.Get(10008);
                        MessageBox.Open(tips.caption, tips.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, (arr) =>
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
                    }
                    return;
                }
            }
            else if (m_cpd.GetGiftItems() != null && m_cpd.type == 3)
            {
                // An affordable box: the cost is deducted, diamond or gold spending is recorded
                // for tasks, and the box opens at once.
                GameData.SetItemNum(m_cpd.price_type - 1, GameData.GetItemNum(m_cpd.price_type - 1) - m_cpd.price / 100);
                //消耗的如果是“钻石”，需要抛出“花费钻石”的给SDK的通知，同时将“花费的钻石”传递过去
                if(m_cpd.price_type == 2)
                {
                    GameData.TaskAddSpendDiamond(m_cpd.price / 100);
                }else if(m_cpd.price_type == 3)
                {
                    GameData.TaskAddSpendGold(m_cpd.price / 100);
                }

                Refresh();
                SingletonWindow<LuckyBoxWindow>.Instance.OpenByBoxId(m_cpd.id);
                GameData.TaskOpenBaoXiang();
            }else
            {
                if (m_cpd.GetGiftItems() != null && m_cpd.GetGiftItems()[0].base_id == 12)//如果是体力恢复礼包并且考虑到VIP恢复情况（但是本身体力为空的情况下）
                {
                    // Gifts whose first item is base_id 12 are charged, rewarded with text 89, and
                    // recorded with the current time and 1. That record feeds the quota checks in
                    // Refresh.
                    GameData.SetItemNum(m_cpd.price_type - 1, GameData.GetItemNum(m_cpd.price_type - 1) - m_cpd.price / 100);
                    //消耗的如果是“钻石”，需要抛出“花费钻石”的给SDK的通知，同时将“花费的钻石”传递过去
                    if (m_cpd.price_type == 2)
                    {
                        GameData.TaskAddSpendDiamond(m_cpd.price / 100);
                    }
                    else if (m_cpd.price_type == 3)
                    {
                        GameData.TaskAddSpendGold(m_cpd.price / 100);
                    }
                    SingletonWindow<RewardWindow>.Instance.Open(3, null, ConfigMultilingualDataMgr.Get(89).value);
                    // The timestamp lets a daily quota (quota 2) tell a purchase made today from
                    // an older one.
                    GameData.SetPurchaseData(m_cpd.id, (int)Singleton<Clock>.Instance.seconds, 1);//购买后记录购买记录

                    Refresh();
                }else
                {
                    // Any other item-priced gift is charged and its spending recorded, then the
                    // reward window shows text 22.
                    GameData.SetItemNum(m_cpd.price_type - 1, GameData.GetItemNum(m_cpd.price_type - 1) - m_cpd.price / 100);
                    //消耗的如果是“钻石”，需要抛出“花费钻石”的给SDK的通知，同时将“花费的钻石”传递过去
                    if (m_cpd.price_type == 2)
                    {
                        GameData.TaskAddSpendDiamond(m_cpd.price / 100);
                        // Spending is also reported through the plugin: "1" for diamonds or "2"
                        // for gold, with the item name, the amount and "购买" plus the entry name.
                        PluginRequest.Instance.ConsumeItem("1", ConfigItemDataMgr.Get(m_cpd.price_type - 1).name, m_cpd.price / 100, "购买" + m_cpd.name);
                    }
                    else if (m_cpd.price_type == 3)
                    {
                        GameData.TaskAddSpendGold(m_cpd.price / 100);
                        PluginRequest.Instance.ConsumeItem("2", ConfigItemDataMgr.Get(m_cpd.price_type - 1).name, m_cpd.price / 100, "购买" + m_cpd.name);
                    }

                    SingletonWindow<RewardWindow>.Instance.Open(3, null, ConfigMultilingualDataMgr.Get(22).value);

                    Refresh();
                }


            }
		}
		else
		{
            // Real-money entries go through the platform purchase; the action is set first so the
            // plugin's response is handled as a purchase.
            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Purchase;
			PluginRequest.Instance.Purchase (m_cpd);
		}
	}

	/// <summary>
	/// Only reachable for type 3 entries, since Refresh shows the info button for no other type; it
	/// passes this config to the purchase window's info panel.
	/// </summary>
	void OnClickInfo(GameObject go)
	{
        AudioManager.PlayBtnClickSnd();
        SingletonWindow<PurchaseWindow>.Instance.ShowInfoPanel(m_cpd);
	}
	    
	/// <summary>
	/// Destroys the whole entry GameObject, not just this component.
	/// </summary>
	public void Destory() 
	{
		Destroy(gameObject);
	}
}
