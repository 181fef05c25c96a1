/*
 * Shows a popup that lists reward items, and for several open types it also grants those rewards
 * into GameData before showing them. Open picks a source by type. Some types filter the reward
 * list passed in; the others build the list from config or from another window's current state
 * through the Get…RewardList helpers. All of them fill pbriServerData. If that list ends up empty
 * the window closes; otherwise OnActive lays out one pooled item GameObject per entry and wraps
 * each in a RewardItem. Calls to Open made while the window is already showing, and handlers
 * passed to AddCloseHandle, wait in one queue that Close drains one entry at a time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 每日签到奖励
/// 通关奖励
/// 获得道具
/// </summary>
public class RewardWindow : SingletonWindow<RewardWindow>
{
    /// <summary>
    /// Hidden in OnStart and never shown itself; every reward slot is a clone of it created under
    /// the same parent, so clones inherit its anchoring.
    /// </summary>
    private GameObject itemTemplate;

    /// <summary>
    /// These values match cases 2 and 3 of the switch in Open.
    /// </summary>
    public enum RewardOpenType { SIGN = 2, PURCHASE = 3 }
    /// <summary>
    /// Holds the type passed to the last Open call that got past the already-open check.
    /// </summary>
    private int m_type;

    private UILabel _tipLabel;
    private UILabel _titleLabel;
    private GameObject btn_ok;
    private GameObject bg_effect;

    /// <summary>
    /// Pool of slot GameObjects, indexed by slot position. It only grows, one clone per slot beyond
    /// its current size, and OnActive hides surplus entries instead of destroying them.
    /// </summary>
    private List<GameObject> itemList = new List<GameObject>();

    /// <summary>
    /// Entries to display. Open clears it before filling it again, and OnActive reads it to build
    /// the slots.
    /// </summary>
    private List<pbRewardItem> pbriServerData = new List<pbRewardItem>();

    /// <summary>
    /// FIFO queue run by Close. It holds deferred Open calls and handlers added through
    /// AddCloseHandle, and each Close runs at most one of them.
    /// </summary>
    private List<Utils.VoidHandle> closeHandle = new List<Utils.VoidHandle>();

    /// <summary>
    /// Starting (top-left) slot position. For 1 to 6 rewards the index is the count minus one; for
    /// 8 or more it is the last entry.
    /// </summary>
    private Vector3[] initPos = new Vector3[]
    {
        new Vector3(0,220,0),
        new Vector3(-190,220,0),
        new Vector3(-190,220,0),
        new Vector3(-190,250,0),
        new Vector3(-190,250,0),
        new Vector3(-190,250,0)
    };

    /// <summary>
    /// Per-slot step: x is added once per column and y once per row of three. For 5 rewards, index
    /// 4 gives columns at -190, 0 and 190, and rows at y 250 and 70.
    /// </summary>
    private Vector2[] interval = new Vector2[]
    {
        new Vector2(0,0),
        new Vector2(190,0),
        new Vector2(190,0),
        new Vector2(190,-180),
        new Vector2(190,-180),
        new Vector2(190,-180)
    };


    /// <summary>
    /// Eight fixed slots in two rows of four, used only when there are exactly 7 rewards, so the
    /// last slot stays empty.
    /// </summary>
    private Vector3[] bagPos = new Vector3[]
    {
        new Vector3(-210,250,0),
        new Vector3(-70,250,0),
        new Vector3(70,250,0),
        new Vector3(210,250,0),
        new Vector3(-210,70,0),
        new Vector3(-70,70,0),
        new Vector3(70,70,0),
        new Vector3(210,70,0)
    };



    /// <summary>
    /// These three strings are set in Open and copied into the tip label, title label and OK button
    /// label in OnActive.
    /// </summary>
    private string _tip = string.Empty;
    private string _title = string.Empty;
    private string _tipOK = string.Empty;

    /// <summary>
    /// Wrappers for the slots currently shown. They are destroyed before each new layout and on
    /// Close, which removes their glow effects.
    /// </summary>
    private List<RewardItem> items = new List<RewardItem>();

    private bool isShowReward = true;

    /// <summary>
    /// Places this window on the Panel5 layer through the base constructor.
    /// </summary>
    public RewardWindow() : base(WindowDef.LayerType.Panel5)
    {
    }

    /// <summary>
    /// Binds one reward entry to one slot GameObject. It fills the icon or hero avatar and the
    /// labels, scales the slot, and attaches a glow effect. Destroy undoes only what this wrapper
    /// owns.
    /// </summary>
    public class RewardItem 
    {
        public GameObject mGO;
        UISprite icon;
        UILabel lbName;
        UILabel lbNum;
        pbRewardItem pbri;
        UISprite itemBG;
        UISprite playerInfo;
        UILabel labName;

        private GameObject effect;

        /// <summary>
        /// Decides ownership in Destroy. A gift-bag wrapper destroys its GameObject, while any
        /// other wrapper leaves it to the pool and removes only the effect.
        /// </summary>
        bool m_isGiftBag;

        /// <summary>
        /// The slot must have children named icon, name, num, ItemBG, lab_name and player. If one
        /// is missing, Find returns null and the GetComponent call on it throws.
        /// </summary>
        public RewardItem(GameObject go, pbRewardItem pbri,bool isGiftBag = false)
        {
            mGO = go;
            this.pbri = pbri;
            m_isGiftBag = isGiftBag;

            icon = mGO.transform.Find("icon").GetComponent<UISprite>();
            lbName = mGO.transform.Find("name").GetComponent<UILabel>();
            lbNum = mGO.transform.Find("num").GetComponent<UILabel>();

            itemBG = mGO.transform.Find("ItemBG").GetComponent<UISprite>();

            labName = mGO.transform.Find("lab_name").GetComponent<UILabel>();

            playerInfo = mGO.transform.Find("player").GetComponent<UISprite>();

            Init();
        }


        void Init()
        {
            // An item config takes priority over a hero config for the same id. If base_id matches
            // neither, the sprites and labels keep whatever a previous use of this pooled slot
            // left in them.
            ConfigItemData item = ConfigItemDataMgr.Get(pbri.base_id);
            if (item != null)
            {
                icon.spriteName = item.icon;
                lbName.text = item.name;
                labName.text = item.name;
                // When num is 0 the name goes into the count label, but both branches below hide
                // that label for a count of 0.
                if (pbri.num != 0)
                {
                    lbNum.text = pbri.num.ToString();
                }
                else
                {
                    lbNum.text = item.name;
                }
                
                icon.gameObject.SetActive(true);
                playerInfo.gameObject.SetActive(false);
            }
            else if (ConfigPlayerDataMgr.IsHero(pbri.base_id))
            {
                ConfigPlayerData player = ConfigPlayerDataMgr.Get(pbri.base_id);
                playerInfo.spriteName = player.avatar;
                lbName.text = player.name;
                labName.text = player.name;
                lbNum.text = player.name;

                icon.gameObject.SetActive(false);
                playerInfo.gameObject.SetActive(true);

            }


            // These four ids are drawn 1.2 times larger with both text labels hidden. The else
            // branch resets the scale to one because slot GameObjects are reused between openings.
            if (pbri.base_id == 11 || pbri.base_id == 12
                || pbri.base_id == 16 || pbri.base_id == 17)
            {
                lbNum.gameObject.SetActive(false);
                labName.gameObject.SetActive(false);
                mGO.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }
            else
            {
                // The count shows only for more than one unit, so a single item or a count of 0
                // shows no number.
                lbNum.gameObject.SetActive(pbri.num > 1);
                labName.gameObject.SetActive(false);
                mGO.transform.localScale = Vector3.one;
            }

            // Gift-bag slots get no glow. For the others, the effect prefab loads through
            // AssetMgr, and the callback parents the instance to the slot 45 units below its
            // centre.
            if (!m_isGiftBag)
            {
                if (effect == null)
                {
                    Singleton<AssetMgr>.Instance.LoadEffect("ui_gxhdeglow_effect03", delegate (GameObject prefab)
                    {
                        effect = Utils.Instantiate(prefab, mGO.transform, false);
                        effect.transform.localPosition = new Vector3(0f, -45f, 0);
                        effect.SetActive(true);
                    }, false);
                }
                else
                {
                    effect.SetActive(true);
                }
            }
            
        }

        /// <summary>
        /// Called before slots are laid out again and from Close. For pooled slots only the effect
        /// is destroyed, so the GameObject can take the next reward.
        /// </summary>
        public void Destroy()
        {
            Logger.Debug("Destroy");
            if (m_isGiftBag)
            {
                Utils.SafeDestroy(ref mGO);
            }

            if (effect != null)
            {
                Utils.SafeDestroy(ref effect);
            }
        }
    }

    public override string Bundle
    {
        get
        {
            return "RewardWindow";
        }
    }

    /// <summary>
    /// Looks up the widgets by path under AnchorC/Center/Panel, hides the item template, and makes
    /// the OK button close the window.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        _tipLabel = Find<UILabel>("AnchorC/Center/Panel/Tip");
        _titleLabel = Find<UILabel>("AnchorC/Center/Panel/BG/lab_title");
        itemTemplate = Find("AnchorC/Center/Panel/Item");
        itemTemplate.SetActive(false);
        btn_ok = Find("AnchorC/Center/Panel/BtnOk");

        Register(btn_ok).onClick = OnClickBg;
    }

    /// <summary>
    /// 打开领取道具界面
    /// </summary>
    /// <param name="type">服务器下发</param>
    /// <param name="rewardList">领取奖励列表</param>
    /// <param name="lab_ok">按钮文字</param>
    /// <param name="tip">tip</param>
    public void Open(int type, pbRewardItemList rewardList, string lab_ok, string tip = "")
    {
        // While the window is showing, the request is stored as a closure and replayed by a later
        // Close, so consecutive reward popups appear one after another instead of overwriting each
        // other.
        if (IsOpened)
        {
            closeHandle.Add(()=> 
            {
                Open(type, rewardList, lab_ok, tip);
            });
            return;
        }
        m_type = type;

        // Clearing happens only after the queue check, so a deferred call does not wipe the list
        // that is currently on screen.
        pbriServerData.Clear();
        _tip = tip;
        _tipOK = lab_ok;
        // Default title; only type 0 replaces it.
        _title = ConfigMultilingualDataMgr.GetByKey("RewardWindow_Title").value;

        switch (type)
        {
            // Types 0, 1 and 6 only filter the given list, keeping entries that have an item
            // config with a non-empty icon or a hero config. They grant nothing to GameData.
            case 0:
                _title = ConfigMultilingualDataMgr.GetByKey("Reward_First_Pass").value;
                for (int i = 0; i < rewardList.reward_list.Count; ++i)
                {
                    pbRewardItem prewardItem2 = rewardList.reward_list[i];
                    ConfigItemData cfgItem2 = ConfigItemDataMgr.Get(prewardItem2.base_id);
                    if (null != cfgItem2 && !cfgItem2.icon.Equals(string.Empty))
                    {
                        pbriServerData.Add(prewardItem2);
                    }
                    else
                    {
                        ConfigPlayerData cfgHero = ConfigPlayerDataMgr.Get(prewardItem2.base_id);
                        if (null != cfgHero)
                        {
                            pbriServerData.Add(prewardItem2);
                        }
                    }
                }
                break;
            case 1:
                for (int i = 0; i < rewardList.reward_list.Count; ++i)
                {
                    pbRewardItem prewardItem = rewardList.reward_list[i];
                    ConfigItemData cfgItem = ConfigItemDataMgr.Get(prewardItem.base_id);
                    if (null != cfgItem && !cfgItem.icon.Equals(string.Empty))
                    {
                        pbriServerData.Add(prewardItem);
                    }
                    else
                    {
                        ConfigPlayerData cfgHero = ConfigPlayerDataMgr.Get(prewardItem.base_id);
                        if (null != cfgHero)
                        {
                            pbriServerData.Add(prewardItem);
                        }
                    }
                }
                break;
            // Types 2 to 5, 7 and 8 ignore rewardList. Each helper reads its own source, grants
            // the rewards to GameData and fills pbriServerData.
            case 2:
                GetLoginRewardList();
                break;
            case 3://充值商品奖励
                GetPurchaseRewardList();
                break;
            case 4://游戏内通过道具购买活动获得物品
                GetPurchaseShopRewardList();
                break;
            case 5:
                GetDungeonStarRewardList();
                break;
            case 6:
                for (int i = 0; i < rewardList.reward_list.Count; ++i)
                {
                    pbRewardItem prewardItem3 = rewardList.reward_list[i];
                    ConfigItemData cfgItem3 = ConfigItemDataMgr.Get(prewardItem3.base_id);
                    if (null != cfgItem3 && !cfgItem3.icon.Equals(string.Empty))
                    {
                        pbriServerData.Add(prewardItem3);
                    }
                    else
                    {
                        ConfigPlayerData cfgHero = ConfigPlayerDataMgr.Get(prewardItem3.base_id);
                        if (null != cfgHero)
                        {
                            pbriServerData.Add(prewardItem3);
                        }
                    }
                }
                break;
            case 7:
                GetMonthCardRewardList();
                break;
            case 8://礼包界面 //恢复购买
                GetPurchaseRestoreRewardList();
                break;

            // Like the plain filter, except that a hero reward is not shown itself. It updates
            // hero state, and the hero's gift_avatar item is shown with a count of 1, if that item
            // has an icon.
            case 9://活动礼包
                for (int i = 0; i < rewardList.reward_list.Count; ++i)
                {
                    pbRewardItem prewardItem = rewardList.reward_list[i];
                    ConfigItemData cfgItem = ConfigItemDataMgr.Get(prewardItem.base_id);
                    if (null != cfgItem && !cfgItem.icon.Equals(string.Empty))
                    {
                        pbriServerData.Add(prewardItem);
                    }
                    else
                    {
                        ConfigPlayerData cfgHero = ConfigPlayerDataMgr.Get(prewardItem.base_id);
                        if (null != cfgHero)
                        {
                            //解锁角色
                            if (SingletonWindow<MainWindow>.Instance == null && prewardItem.base_id != 11001)
                            {
                                GameData.AddHeroBuffer(cfgHero.id);
                            }
                            // Calls AddItem for the hero's first cost entry with a count of 0, so
                            // cost must have at least one element.
                            GameData.AddItem(cfgHero.cost[0], 0);

                            //增加对应的头像
                            ConfigItemData cfgItem2 = ConfigItemDataMgr.Get(cfgHero.gift_avatar);
                            if (null != cfgItem2 && !cfgItem2.icon.Equals(string.Empty))
                            {
                                pbRewardItem prewardItem2 = new pbRewardItem();
                                prewardItem2.base_id = cfgItem2.id;
                                prewardItem2.num = 1;
                                pbriServerData.Add(prewardItem2);
                            }
                        }
                    }
                }
                break;
        }

        // An empty list includes any unhandled type value. Close then also runs the next queued
        // handler, if any; otherwise the base window is opened, which leads to OnActive.
        if (null == pbriServerData || pbriServerData.Count < 1)
        {
            Close();
        }
        else
        {
            Open();
        }
    }

    /// <summary>
    /// Converts an ItemData list into a reward list and opens it as type 1, which shows the entries
    /// without granting them.
    /// </summary>
    public void Open(List<ItemData> rewardList,string lab_ok)
    {
        pbRewardItemList item = new pbRewardItemList();

        for (int i = 0; i < rewardList.Count; ++i)
        {
            pbRewardItem reward = new pbRewardItem();
            reward.base_id = rewardList[i].id;
            reward.num = rewardList[i].num;
            item.reward_list.Add(reward);
        }

        Open(1, item, lab_ok, string.Empty);
    }

    /// <summary>
    /// Same conversion as the overload above, but keeps the caller's type, so helper-driven types
    /// ignore the converted list.
    /// </summary>
    public void OpenByType(int type, List<ItemData> rewardList, string lab_ok, string tip = "")
    {
        pbRewardItemList item = new pbRewardItemList();

        for (int i = 0; i < rewardList.Count; ++i)
        {
            pbRewardItem reward = new pbRewardItem();
            reward.base_id = rewardList[i].id;
            reward.num = rewardList[i].num;
            item.reward_list.Add(reward);
        }

        Open(type, item, lab_ok, tip);
    }

    /// <summary>
    /// Each activation rebuilds the slots from pbriServerData, sets the texts and shows the
    /// background glow.
    /// </summary>
    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        if (active)
        {
            AudioManager.PlayAudio(7);

            // Destroys the previous wrappers' effects first, because their pooled GameObjects are
            // about to be rebound to new rewards.
            for (int k = 0; k < items.Count; k++)
            {
                items[k].Destroy();
            }
            items.Clear();

            //奖励的数量
            int itemCount = pbriServerData.Count;
            // For example, 3 rewards give index 2 and 10 rewards give index 5. With 0 rewards the
            // index is -1, but the loop below never reads it.
            int index = itemCount < 7 ? itemCount - 1 : initPos.Length - 1;

            int i = 0;
            for (i = 0; i < itemCount; ++i)
            {
                // The pool grows only when this opening needs more slots than any earlier one.
                // Clones are named Item0, Item1 and so on by slot index.
                if (i >= itemList.Count)
                {
                    GameObject go = Utils.Instantiate(itemTemplate, itemTemplate.transform.parent, false);
                    go.name = string.Format("Item{0}", i);
                    itemList.Add(go);
                }
                // The wrapper is created with isGiftBag false, so its Destroy leaves this
                // GameObject in itemList.
                RewardItem item = new RewardItem(itemList[i], pbriServerData[i]);
                items.Add(item);
                itemList[i].SetActive(true);

                if (itemCount == 7)
                {
                    itemList[i].transform.localPosition = bagPos[i];
                }
                else
                {
                    // Column is i % 3 and row is i / 3. With 4 rewards (index 3), slot 3 lands at
                    // (-190 + 0, 250 - 180) = (-190, 70), the first column of the second row.
                    itemList[i].transform.localPosition = new Vector3(initPos[index].x + interval[index].x * (i % 3), initPos[index].y + interval[index].y * (i / 3), initPos[index].z);
                }
            }

            // Continues from itemCount and hides pool slots left over from an earlier, larger
            // reward list.
            for (; i < itemList.Count; ++i)
            {
                itemList[i].SetActive(false);
            }

            _tipLabel.text = _tip;
            // The tip label is hidden when no tip was given, which is the default of Open.
            _tipLabel.gameObject.SetActive(!_tip.Equals(string.Empty));

            _titleLabel.text = _title;

            Find<UILabel>("AnchorC/Center/Panel/BtnOk/Label").text = _tipOK;

            // The background glow loads once through AssetMgr and is parented to the window root.
            // Later activations only show it again, and Close hides it.
            if (bg_effect == null)
            {
                Singleton<AssetMgr>.Instance.LoadEffect("ui_gxhdeglow_effect01", delegate (GameObject go)
                {
                    bg_effect = Utils.Instantiate(go, m_wnd.transform, false);
                    bg_effect.SetActive(true);
                }, false);
            }
            else
            {
                bg_effect.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Order matters. The base window closes first, then the effects and wrappers are removed, and
    /// only after that the next queued entry runs, so a queued Open finds the window closed and its
    /// slots free.
    /// </summary>
    public override void Close()
    {
        base.Close();

        if (bg_effect != null)
        {
            bg_effect.SetActive(false);
        }

        if (items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Destroy();
            }
            items.Clear();

            // Unused assets are unloaded only when wrappers existed, that is, after a popup that
            // actually showed items.
            Resources.UnloadUnusedAssets();
        }


        if (closeHandle != null && closeHandle.Count > 0)
        {
            Utils.VoidHandle handle = closeHandle[0];
            // The entry is removed before it runs, so a handler that reopens the window is not
            // still at the head of the queue when that popup closes.
            closeHandle.RemoveAt(0);

            handle();
        }
    }

    /// <summary>
    /// Null handlers are ignored. Accepted handlers share the FIFO queue with deferred Open calls
    /// and run in insertion order, one per Close.
    /// </summary>
    public void AddCloseHandle(Utils.VoidHandle handle)
    {
        Logger.Debug("handle == " + handle + " closeHandle = " + closeHandle);
        if (handle == null || closeHandle == null)
        {
            return;
        }
        closeHandle.Add(handle);
    }

    void OnClickClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close();
    }

    /// <summary>
    /// Bound to the OK button in OnStart. It plays the click sound and closes the window, which
    /// also triggers the next queued entry.
    /// </summary>
    void OnClickBg(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close();
    }

    #region 获取服务器数据列表
    /// <summary>
    /// Grants the reward for signData.Login_Reward_Day. A type-1 reward gives new_id and new_num
    /// when Buy_Player_Flag is 1, or when that day's reward flag and Login_Interrupt are both 1;
    /// every other case gives item_id and item_num. The grant goes to GameData and is reported
    /// through PluginRequest, and is reported only when the item has a config.
    /// </summary>
    void GetLoginRewardList()
    {
        ConfigLoginRewardData loginReward = ConfigLoginRewardDataMgr.Get(GameData.signData.Login_Reward_Day);
        // If no config exists for the day, this entry keeps its default fields, an error is
        // logged, and the display check below decides what happens to it.
        pbRewardItem prewardItem = new pbRewardItem();
        if (loginReward != null)
        {
            if (loginReward.type == 1 && GameData.signData.Buy_Player_Flag == 1)
            {
                prewardItem.base_id = loginReward.new_id;
                prewardItem.num = loginReward.new_num;
                GameData.AddItem(loginReward.new_id, loginReward.new_num);
                ConfigItemData itemData = ConfigItemDataMgr.Get(loginReward.new_id);
                if (null != itemData)
                {
                    PluginRequest.Instance.GetItem(loginReward.new_id.ToString(), itemData.name, loginReward.new_num, "签到获得");
                }
            }
            else if (loginReward.type == 1 && GameData.signData.GetDayRewardFlag(GameData.signData.Login_Reward_Day) == 1 && GameData.signData.Login_Interrupt == 1)
            {
                prewardItem.base_id = loginReward.new_id;
                prewardItem.num = loginReward.new_num;
                GameData.AddItem(loginReward.new_id, loginReward.new_num);
                ConfigItemData itemData = ConfigItemDataMgr.Get(loginReward.new_id);
                if (null != itemData)
                {
                    PluginRequest.Instance.GetItem(loginReward.new_id.ToString(), itemData.name, loginReward.new_num, "签到获得");
                }
            }
            else
            {
                prewardItem.base_id = loginReward.item_id;
                prewardItem.num = loginReward.item_num;
                GameData.AddItem(loginReward.item_id, loginReward.item_num);
                ConfigItemData itemData = ConfigItemDataMgr.Get(loginReward.item_id);
                if (null != itemData)
                {
                    PluginRequest.Instance.GetItem(loginReward.item_id.ToString(), itemData.name, loginReward.item_num, "签到获得");
                }
            }
        }
        else
        {
            Logger.Error("the login reward of the " + GameData.signData.Login_Reward_Day + " day is null!");
        }

        // Only an item with an icon is displayed. A hero reward is added as a player and the
        // window is closed instead, so the list stays empty.
        ConfigItemData cfgItem = ConfigItemDataMgr.Get(prewardItem.base_id);
        if (null != cfgItem && !cfgItem.icon.Equals(string.Empty))
        {
            pbriServerData.Add(prewardItem);
        }
        else
        {
            ConfigPlayerData cfgHero = ConfigPlayerDataMgr.Get(prewardItem.base_id);
            if (null != cfgHero)
            {
                GameData.AddPlayer(cfgHero.id);
                Close();
            }
        }

        // Notifies task listeners after every sign-in grant, whichever branch ran.
        if (GameAction.taskChangeAction != null)
        {
            GameAction.taskChangeAction();
        }
    }

    /// <summary>
    /// Grants the gift items of ConfigPurchaseDataMgr.CurPurchaseData. A null gift list closes the
    /// window, and the list stays empty.
    /// </summary>
    void GetPurchaseRewardList()
    {
        List<ConfigPurchaseData.GiftData> giftDatas = ConfigPurchaseDataMgr.CurPurchaseData.GetGiftItems();
        if (giftDatas == null)
        {
            Close();
        }
        else
        {
            for (int i = 0; i < giftDatas.Count; ++i)
            {
                pbRewardItem prewardItem = new pbRewardItem();
                prewardItem.base_id = giftDatas[i].base_id;
                prewardItem.num = giftDatas[i].num;
                ConfigItemData cfgItem = ConfigItemDataMgr.Get(prewardItem.base_id);
                if (null != cfgItem && !cfgItem.icon.Equals(string.Empty))
                {
                    pbriServerData.Add(prewardItem);
                }
                else
                {
                    ConfigPlayerData cfgHero = ConfigPlayerDataMgr.Get(prewardItem.base_id);
                    if (null != cfgHero)
                    {
                        //解锁角色
                        if (SingletonWindow<MainWindow>.Instance == null && prewardItem.base_id != 11001)
                        {
                            GameData.AddHeroBuffer(cfgHero.id);
                        }
                        else if (SingletonWindow<MainWindow>.Instance != null)
                        {
                            GameData.AddPlayer(cfgHero.id);
                        }
                        GameData.AddItem(cfgHero.cost[0], 0);

                        //增加对应的头像
                        ConfigItemData cfgItem2 = ConfigItemDataMgr.Get(cfgHero.gift_avatar);
                        if (null != cfgItem2 && !cfgItem2.icon.Equals(string.Empty))
                        {
                            pbRewardItem prewardItem2 = new pbRewardItem();
                            prewardItem2.base_id = cfgItem2.id;
                            prewardItem2.num = 1;
                            pbriServerData.Add(prewardItem2);
                        }
                    }
                }

                // Every gift entry, hero or not, is passed to AddItem with its count, and it is
                // reported through PluginRequest only when an item config exists for it.
                GameData.AddItem(giftDatas[i].base_id, giftDatas[i].num);
                ConfigItemData itemData = ConfigItemDataMgr.Get(giftDatas[i].base_id);
                if (null != itemData)
                {
                    PluginRequest.Instance.GetItem(giftDatas[i].base_id.ToString(), itemData.name, giftDatas[i].num, "充值获得");
                }
            }
        }
    }

    /// <summary>
    /// Restores a purchase only when GameData holds no PurchaseData for the current purchase id.
    /// Otherwise nothing is added, and Open closes the window.
    /// </summary>
    void GetPurchaseRestoreRewardList()
    {
        PurchaseData purchaseData = GameData.GetPurchaseDataById(ConfigPurchaseDataMgr.CurPurchaseData.id);
        if (purchaseData == null)
        {
            List<ConfigPurchaseData.GiftData> giftDatas = ConfigPurchaseDataMgr.CurPurchaseData.GetGiftItems();
            if (giftDatas == null)
            {
                Close();
            }
            else
            {
                for (int i = 0; i < giftDatas.Count; ++i)
                {
                    pbRewardItem prewardItem = new pbRewardItem();
                    prewardItem.base_id = giftDatas[i].base_id;
                    prewardItem.num = giftDatas[i].num;
                    ConfigItemData cfgItem = ConfigItemDataMgr.Get(prewardItem.base_id);
                    if (null != cfgItem && !cfgItem.icon.Equals(string.Empty))
                    {
                        pbriServerData.Add(prewardItem);
                    }
                    else
                    {
                        ConfigPlayerData cfgHero = ConfigPlayerDataMgr.Get(prewardItem.base_id);
                        if (null != cfgHero)
                        {
                            // A restored hero is raised to level 1 only if its level is 0 or
                            // below, so an existing level is kept. The hero does not appear in the
                            // list.
                            if (GameData.GetPlayerLevel(prewardItem.base_id) <= 0)
                            {
                                GameData.SetPlayerLevel(cfgHero.id, 1);
                            }
                            GameData.AddItem(cfgHero.cost[0], 0);
                        }
                    }

                    GameData.AddItem(giftDatas[i].base_id, giftDatas[i].num);
                    ConfigItemData itemData = ConfigItemDataMgr.Get(giftDatas[i].base_id);
                    if (null != itemData)
                    {
                        PluginRequest.Instance.GetItem(giftDatas[i].base_id.ToString(), itemData.name, giftDatas[i].num, "恢复购买获得");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Grants the single item from ConfigItemShopDataMgr.CurShopItemData. A hero is added as a
    /// player and is not displayed, and a null shop entry closes the window.
    /// </summary>
    void GetPurchaseShopRewardList()
    {
        ConfigItemShopData shopData = ConfigItemShopDataMgr.CurShopItemData;
        if (shopData == null)
        {
            Close();
        }
        else
        {
            pbRewardItem prewardItem = new pbRewardItem();
            prewardItem.base_id = shopData.GetItemId();
            prewardItem.num = shopData.GetItemNum();
            ConfigItemData cfgItem = ConfigItemDataMgr.Get(prewardItem.base_id);
            if (null != cfgItem && !cfgItem.icon.Equals(string.Empty))
            {
                pbriServerData.Add(prewardItem);
            }
            else
            {
                ConfigPlayerData cfgHero = ConfigPlayerDataMgr.Get(prewardItem.base_id);
                if (null != cfgHero)
                {
                    GameData.AddPlayer(cfgHero.id);
                    GameData.AddItem(cfgHero.cost[0], 0);
                }
            }

            Logger.Debug("giftData.GetItemId() == " + shopData.GetItemId() + " giftData.GetItemNum() = " + shopData.GetItemNum());
            GameData.AddItem(shopData.GetItemId(), shopData.GetItemNum());
            ConfigItemData itemData = ConfigItemDataMgr.Get(shopData.GetItemId());
            if (null != itemData)
            {
                PluginRequest.Instance.GetItem(shopData.GetItemId().ToString(), itemData.name, shopData.GetItemNum(), "购买道具奖励获得");
            }
        }
    }

    /// <summary>
    /// Uses the same gift source as the purchase case, but heroes are always added as players
    /// directly and are not displayed, with no gift avatar shown instead.
    /// </summary>
    public void GetMonthCardRewardList()
    {
        List<ConfigPurchaseData.GiftData> giftDatas = ConfigPurchaseDataMgr.CurPurchaseData.GetGiftItems();
        if (giftDatas == null)
        {
            Close();
        }
        else
        {
            for (int i = 0; i < giftDatas.Count; ++i)
            {
                pbRewardItem prewardItem = new pbRewardItem();
                prewardItem.base_id = giftDatas[i].base_id;
                prewardItem.num = giftDatas[i].num;
                ConfigItemData cfgItem = ConfigItemDataMgr.Get(prewardItem.base_id);
                if (null != cfgItem && !cfgItem.icon.Equals(string.Empty))
                {
                    pbriServerData.Add(prewardItem);
                }
                else
                {
                    ConfigPlayerData cfgHero = ConfigPlayerDataMgr.Get(prewardItem.base_id);
                    if (null != cfgHero)
                    {
                        GameData.AddPlayer(cfgHero.id);
                        GameData.AddItem(cfgHero.cost[0], 0);
                    }
                }

                GameData.AddItem(giftDatas[i].base_id, giftDatas[i].num);
                Logger.Debug("giftDatas[i].base_id = " + giftDatas[i].base_id);
                ConfigItemData itemData = ConfigItemDataMgr.Get(giftDatas[i].base_id);
                if (null != itemData)
                {
                    PluginRequest.Instance.GetItem(giftDatas[i].base_id.ToString(), itemData.name, giftDatas[i].num, "福利卡奖励获得");
                }
            }
        }
    }

    /// <summary>
    /// Reads the rewards from StarRewardWindow's data, so that window instance and its data must
    /// exist. Heroes are added as players without being displayed, and every entry is granted and
    /// reported.
    /// </summary>
    public void GetDungeonStarRewardList()
    {
        List<ItemData> rewardDatas = SingletonWindow<StarRewardWindow>.Instance.data.GetRewardList();
        if (rewardDatas == null)
        {
            Close();
        }
        else
        {
            for (int i = 0; i < rewardDatas.Count; ++i)
            {
                pbRewardItem prewardItem = new pbRewardItem();
                prewardItem.base_id = rewardDatas[i].id;
                prewardItem.num = rewardDatas[i].num;
                ConfigItemData cfgItem = ConfigItemDataMgr.Get(prewardItem.base_id);
                if (null != cfgItem && !cfgItem.icon.Equals(string.Empty))
                {
                    pbriServerData.Add(prewardItem);
                }
                else
                {
                    ConfigPlayerData cfgHero = ConfigPlayerDataMgr.Get(prewardItem.base_id);
                    if (null != cfgHero)
                    {
                        GameData.AddPlayer(cfgHero.id);
                        GameData.AddItem(cfgHero.cost[0], 0);
                    }
                }

                GameData.AddItem(rewardDatas[i].id, rewardDatas[i].num);
                ConfigItemData itemData = ConfigItemDataMgr.Get(rewardDatas[i].id);
                if (null != itemData)
                {
                    PluginRequest.Instance.GetItem(rewardDatas[i].id.ToString(), itemData.name, rewardDatas[i].num, "关卡星星奖励");
                }
            }
        }
    }

    #endregion

}
/// <summary>
/// Its value equals the purchase case (3) of Open.
/// </summary>
public static class RewardDef { public const int Purchas = 3; }
/// <summary>
/// Its value equals the gift-bag case (9) of Open.
/// </summary>
public static class EnumRewardWindow { public const int GiftBag = 9; }
