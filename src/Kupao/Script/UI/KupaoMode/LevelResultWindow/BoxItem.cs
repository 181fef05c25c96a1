/*
 * Drives one treasure box on a result screen. It binds to a panel's closed and open box objects
 * and shows a reward sprite, name and count. A click becomes either a paid opening or a store
 * purchase. Which result window is open (KupaoResultWindow is checked before LevelResultWindow)
 * and its ClickTime decide the cost key, where the reward comes from and where it is reported.
 * Both OpenTreasureBox overloads share the isOpen flag, so each box grants once; ShowLastAllBox
 * only reveals contents and leaves the flag unset. The constructor disables clicks, so they reach
 * the box only after ChangeClickState(true).
 */
using UnityEngine;

public class BoxItem
{

    GameObject m_panel;

    /// <summary>
    /// 箱子
    /// </summary>
    GameObject m_box_close;

    GameObject m_box_open;
    UISprite icon;
    UISprite iconBg;
    UILabel name;
    UILabel lb_num;

    /// <summary>
    /// Item shown by ChangeState when the box is built; opening can display a different reward than
    /// this one.
    /// </summary>
    ItemData m_data;
    /// <summary>
    /// Written into the result window's clickBoxIndex when this box is clicked.
    /// </summary>
    int m_index;

    GameObject _effectForOpenBox;//开箱子特效

    GameObject _effectForShouZhi;//手指

    GameObject _mBoxBg;
    /// <summary>
    /// Init must run before ChangeState, which writes to the sprites and labels Init looks up; the
    /// box starts shown open with m_data's contents and cannot be clicked.
    /// </summary>
    public BoxItem(GameObject panel, ItemData data, int index)
    {
        m_panel = panel;
        m_data = data;
        m_index = index;
        Init();
        ChangeState(false);


        isOpen = false;


    }

    /// <summary>
    /// 是否打开了宝箱,保证只能打开一次
    /// </summary>
    bool isOpen;
    /// <summary>
    /// The public setter lets callers reset or pre-mark the once-only flag that both
    /// OpenTreasureBox overloads check.
    /// </summary>
    public bool IsOpen
    {
        get { return isOpen; }
        set { isOpen = value; }
    }
    void Init()
    {
        // The icon, name and count live under box_open/sp/icon, so deactivating box_open also
        // hides them through the Unity hierarchy.
        m_box_close = Utils.Find(m_panel, "box_close");

        m_box_open = Utils.Find(m_panel, "box_open");

        icon = Utils.Find<UISprite>(m_panel, "box_open/sp/icon");
        iconBg = Utils.Find<UISprite>(m_panel, "box_open/sp/icon/iconbg");
        name = Utils.Find<UILabel>(m_panel, "box_open/sp/icon/lb_name");
        lb_num = Utils.Find<UILabel>(m_panel, "box_open/sp/icon/lb_num");
        _mBoxBg = Utils.Find(m_panel, "quan");
        //自己设置的点击方法
        UIEventListener.Get(m_box_close).onClick = OnClickBox;
    }

    /// <summary>
    /// Hides the icon and name, then replays every TweenPosition on the panel from its start, so
    /// the box slides in with its contents hidden until ShowIcon reveals them.
    /// </summary>
    public void StartAni()
    {
        icon.gameObject.SetActive(false);
        name.gameObject.SetActive(false);

        var tweens = m_panel.GetComponents<TweenPosition>();
        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i].ResetToBeginning();
            tweens[i].PlayForward();
        }
    }

    /// <summary>
    /// Disables the panel's position tweens without resetting them, leaving the panel where they
    /// stopped.
    /// </summary>
    public void ResetAni()
    {
        var tweens = m_panel.GetComponents<TweenPosition>();
        for (int i = 0; i < tweens.Length; i++)
        {
            tweens[i].enabled = false;
        }
    }

    /// <summary>
    /// Plays the closed box's rotation tween; only when it finishes is the closed box swapped for
    /// the open one, whose rotation is set to identity so it shows upright whatever the tween did.
    /// </summary>
    public void ShowIcon()
    {
        var tween = m_box_close.GetComponent<TweenRotation>();
        tween.ResetToBeginning();
        tween.PlayForward();
        tween.SetOnFinished(() =>
            {
                icon.gameObject.SetActive(true);
                name.gameObject.SetActive(true);
                icon.color = Color.white;
                m_box_close.gameObject.SetActive(false);
                m_box_open.gameObject.SetActive(true);
                m_box_open.transform.localRotation = Quaternion.identity;
            });
    }

    /// <summary>
    /// 点击事件  2016年1月27日10:43:27 打开宝箱
    /// </summary>
    /// <param name="go"></param>
    void OnClickBox(GameObject go)
    {
        // Only the first pick (ClickTime 0) on an open result window is paid here, so the key read
        // is always box_cost_1. If item 1 is below the cost, only the clicked index is recorded
        // and nothing opens.
        AudioManager.PlayBtnClickSnd();
        int costDia = 0;
        if (SingletonWindow<KupaoResultWindow>.Instance != null
            && SingletonWindow<KupaoResultWindow>.Instance.IsOpened
            && SingletonWindow<KupaoResultWindow>.Instance.ClickTime == 0)
        {

            costDia = ConfigConstantDataMgr.GetInt(string.Format("box_cost_{0}", SingletonWindow<KupaoResultWindow>.Instance.ClickTime + 1));
            SingletonWindow<KupaoResultWindow>.Instance.clickBoxIndex = m_index;
            if (GameData.GetItemNum(1) >= costDia)
            {
                OpenTreasureBox();

            }
        }
        else if (SingletonWindow<LevelResultWindow>.Instance != null
            && SingletonWindow<LevelResultWindow>.Instance.IsOpened
            && SingletonWindow<LevelResultWindow>.Instance.ClickTime == 0)
        {
            costDia = ConfigConstantDataMgr.GetInt(string.Format("box_cost_{0}", SingletonWindow<LevelResultWindow>.Instance.ClickTime + 1));
            SingletonWindow<LevelResultWindow>.Instance.clickBoxIndex = m_index;
            if (GameData.GetItemNum(1) >= costDia)
            {

                OpenTreasureBox();
            }
        }
        else
        {
            // Any other state, with no result window open or with ClickTime already above 0,
            // starts a store purchase instead of opening this box. The purchase data and action
            // are stored before Purchase is called.
            Logger.Debug("点击第2个箱子");
            ConfigPurchaseData configData = ConfigPurchaseDataMgr.Get(40060314);
            ConfigPurchaseDataMgr.CurPurchaseData = configData;
            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_TreasureBoxAll;
            PluginRequest.Instance.Purchase(configData, string.Empty);
        }
    }

    public void OpenTreasureBox()
    {

        // Both overloads share this flag, so a second call on the same box returns without
        // charging or granting.
        if (isOpen)
        {
            return;
        }
        isOpen = true;
        // The cost key follows ClickTime+1. ClickTime 0 reads box_cost_1 and ClickTime 2 reads
        // box_cost_3. With neither window open the cost stays 0.
        int costDia = 0;
        if (SingletonWindow<KupaoResultWindow>.Instance != null
            && SingletonWindow<KupaoResultWindow>.Instance.IsOpened)
        {
            costDia = ConfigConstantDataMgr.GetInt(string.Format("box_cost_{0}", SingletonWindow<KupaoResultWindow>.Instance.ClickTime + 1));
        }
        else if (SingletonWindow<LevelResultWindow>.Instance != null
            && SingletonWindow<LevelResultWindow>.Instance.IsOpened)
        {
            costDia = ConfigConstantDataMgr.GetInt(string.Format("box_cost_{0}", SingletonWindow<LevelResultWindow>.Instance.ClickTime + 1));
        }


        ConfigItemData itemData = null;


        ItemData resultItemData = new ItemData();
        if (SingletonWindow<KupaoResultWindow>.Instance != null
             && SingletonWindow<KupaoResultWindow>.Instance.IsOpened
             && SingletonWindow<KupaoResultWindow>.Instance.ClickTime == 0)
        {
            //有配置的话：按顺序获取配置中的物品.
            var boxData = ConfigTreasureboxDataMgr.GetDataByIndex();
            Logger.Debug("boxData.id == " + boxData.item_id + " num = " + boxData.num);
            // Removing the entry means the next box opened gets the following configured reward
            // rather than the same one.
            ConfigTreasureboxDataMgr.RemoveData(boxData);//删除
            itemData = ConfigItemDataMgr.Get(boxData.item_id);
            resultItemData.id = boxData.item_id;
            resultItemData.num = boxData.num;



        }
        else if (SingletonWindow<LevelResultWindow>.Instance != null
                  && SingletonWindow<LevelResultWindow>.Instance.IsOpened
                  && SingletonWindow<LevelResultWindow>.Instance.ClickTime == 0)
        {
            // A Level-mode first pick awards the first entry of freeDatas.
            itemData = ConfigItemDataMgr.Get(SingletonWindow<LevelResultWindow>.Instance.freeDatas[0].id);//have random icon
            resultItemData.id = SingletonWindow<LevelResultWindow>.Instance.freeDatas[0].id;
            resultItemData.num = SingletonWindow<LevelResultWindow>.Instance.freeDatas[0].num;

        }

        icon.spriteName = itemData.icon;
        name.text = string.Format("{0}", itemData.name);
        lb_num.text = string.Format("{0}", resultItemData.num);
        // Deducts the cost from item 1, which the ConsumeItem call below reports as diamonds;
        // OnClickBox checks the balance before calling this.
        GameData.SetItemNum(1, GameData.GetItemNum(1) - costDia);

        //增加获得物品,为了统一加数量
        GameData.AddItem(resultItemData.id, resultItemData.num);


        GameData.TaskAddSpendDiamond(costDia);


        // Reports the grant and the spend to the plugin; the spend is reported even when costDia
        // is 0.
        PluginRequest.Instance.GetItem(resultItemData.id.ToString(), itemData.name, resultItemData.num, "宝箱获得");
        PluginRequest.Instance.ConsumeItem("1", "钻石", costDia, "抽取宝箱");
        // Paid picks (ClickTime not 0) are added to the window's reward list; a Level-mode first
        // pick is not added here.
        if (SingletonWindow<LevelResultWindow>.Instance != null
            && SingletonWindow<LevelResultWindow>.Instance.IsOpened
            && SingletonWindow<LevelResultWindow>.Instance.ClickTime != 0)
        {
            //要增加到页面显示
            SingletonWindow<LevelResultWindow>.Instance.AddBoxReward(resultItemData.id, resultItemData.num);
        }

        // Notifies the Level window after every opening, whatever ClickTime is.
        if (SingletonWindow<LevelResultWindow>.Instance != null
            && SingletonWindow<LevelResultWindow>.Instance.IsOpened)
        {
            SingletonWindow<LevelResultWindow>.Instance.OnClickBox();
        }
    }


    /// <summary>
    /// Grants a known item for free, with no cost, no label update and no animation. After the
    /// first pick (ClickTime not 0) the reward goes to AddBoxReward; on the first pick it goes to
    /// AddFreeBoxReward.
    /// </summary>
    public void OpenTreasureBox(ItemData iData)
    {
        if (isOpen)
        {
            return;
        }
        isOpen = true;
        ConfigItemData itemData = null;

        itemData = ConfigItemDataMgr.Get(iData.id);

        GameData.AddItem(iData.id, iData.num);

         
        PluginRequest.Instance.GetItem(iData.id.ToString(), itemData.name, iData.num, "宝箱获得");
       
        if (SingletonWindow<LevelResultWindow>.Instance != null
            && SingletonWindow<LevelResultWindow>.Instance.IsOpened
            && SingletonWindow<LevelResultWindow>.Instance.ClickTime != 0)
        {
            SingletonWindow<LevelResultWindow>.Instance.AddBoxReward(iData.id, iData.num);
        }else if(SingletonWindow<LevelResultWindow>.Instance != null
                 && SingletonWindow<LevelResultWindow>.Instance.IsOpened
                 && SingletonWindow<LevelResultWindow>.Instance.ClickTime == 0){
            //免费的也要存
            SingletonWindow<LevelResultWindow>.Instance.AddFreeBoxReward(iData.id,iData.num);
        }


         
    }
    /// <summary>
    /// 提前显示宝箱内容
    /// </summary>
    public void ShowLastAllBox(ItemData iData)
    {
        // Boxes already opened keep what they show. The others get the given item and flip open,
        // but isOpen stays false, so this only displays and grants nothing.
        if (isOpen)
        {
            return;
        }
        ConfigItemData itemData = ConfigItemDataMgr.Get(iData.id);
        icon.spriteName = itemData.icon;
        name.text = string.Format("{0}", itemData.name);
        lb_num.text = string.Format("{0}", iData.num);

        var tween = m_box_close.GetComponent<TweenRotation>();
        tween.ResetToBeginning();
        tween.PlayForward();
        tween.SetOnFinished(() =>
        {
            icon.gameObject.SetActive(true);
            name.gameObject.SetActive(true);
            icon.color = Color.white;
            m_box_close.gameObject.SetActive(false);
            m_box_open.gameObject.SetActive(true);
            m_box_open.transform.localRotation = Quaternion.identity;
            // The Kupao window takes precedence and gets no follow-up; in Level mode each finished
            // flip re-enables the window's buttons.
            if (SingletonWindow<KupaoResultWindow>.Instance != null
                && SingletonWindow<KupaoResultWindow>.Instance.IsOpened)
            {

            }
            else if (SingletonWindow<LevelResultWindow>.Instance != null
                      && SingletonWindow<LevelResultWindow>.Instance.IsOpened)
            {
                SingletonWindow<LevelResultWindow>.Instance.ChangeBtnState(true);
            }
        });
    }
    /// <summary>
    /// isShow true shows the closed box and false the open one; either way clicks are disabled and
    /// the labels reset to m_data.
    /// </summary>
    public void ChangeState(bool isShow)
    {
        m_box_close.SetActive(isShow);
        m_box_open.SetActive(!isShow);
        ChangeClickState(false);
        ConfigItemData itemData = ConfigItemDataMgr.Get(m_data.id);
        icon.spriteName = itemData.icon;
        name.text = string.Format("{0}", itemData.name);
        lb_num.text = string.Format("{0}", m_data.num);
    }

    public void ShowOpenBox(bool isShow)
    {
        m_box_open.SetActive(isShow);
    }

    /// <summary>
    /// 是否可点击
    /// </summary>
    /// <param name="isClick"></param>
    public void ChangeClickState(bool isClick)
    {
        // NGUI delivers the click to OnClickBox only while this collider is enabled.
        m_box_close.GetComponent<BoxCollider>().enabled = isClick;
    }



}
