/*
 * Daily-task panel. It shows up to three tasks with progress bars and claim buttons, a combined
 * reward for finishing them all, and a paid reroll of the unfinished ones. OnStart finds the child
 * widgets by path and binds the click handlers. Every activation calls Reflesh, which first runs
 * CheckData (this can clear the task list and roll a new one) and then repaints every slot from
 * GameData. The claim, claim-all and reroll handlers change GameData item counts, task flags and
 * counters, then call Reflesh again so the view follows. RewardForRefreshTask performs the same
 * reroll from outside the window, without checking the item balance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TaskWindow : SingletonWindow<TaskWindow>
{
    /// <summary>
    /// Claim buttons for slots 1 to 3. OnClickTask turns button number n into task index n-1.
    /// </summary>
    private GameObject BtnTask1;
    private GameObject BtnTask2;
    private GameObject BtnTask3; 

    private GameObject BtnClose;
    private GameObject RefleshBtn;
    private GameObject AllGetBtn;

    /// <summary>
    /// LabTime shows the reset-hour constant, LabAllNum the completed count, and AllRewardIcon the
    /// first item of the combined reward.
    /// </summary>
    private UILabel LabTime;
    private UILabel LabAllNum;
    private UISprite AllRewardIcon;

    /// <summary>
    /// Root objects of the three task slots. RefleshItem hides a slot when it has no task.
    /// </summary>
    private GameObject GiftItem1;
    private GameObject GiftItem2;
    private GameObject GiftItem3;

    /// <summary>
    /// The window opens on the Panel3 layer.
    /// </summary>
    public TaskWindow()
        : base(WindowDef.LayerType.Panel3)
    {
    }

    /// <summary>
    /// Name of the asset bundle the window's UI is loaded from.
    /// </summary>
    public override string Bundle
    {
        get
        {
            return "TaskWindow";
        }
    }

    /// <summary>
    /// CAN means complete and unclaimed. CANNOT means incomplete, but the button stays clickable
    /// and jumps to a related screen. HAVE means claimed or no task, and the collider is disabled.
    /// </summary>
    private enum BtnState
    {
        CAN,
        CANNOT,
        HAVE
    }
    /// <summary>
    /// Opening plays a sound, refreshes, and hides an effect on MainWindow's btns_b. Closing asks
    /// btns_b to Reflesh, so it recomputes its own state after the tasks may have changed.
    /// </summary>
    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        if (active)
        {
            AudioManager.PlayWindowOpenSnd();
            Reflesh();
            SingletonWindow<MainWindow>.Instance.btns_b.HideEff();
        }
        else
        {
            SingletonWindow<MainWindow>.Instance.btns_b.Reflesh();
        }
    }

    /// <summary>
    /// Must call CheckData before reading the task list, because CheckData may replace the list.
    /// For example, with two tasks where task 1 has num 3 and max 5 and is unclaimed, button 2 gets
    /// CANNOT. Button 3 gets HAVE because GetTaskNum() &gt; 2 fails, and its slot is already hidden
    /// by RefleshItem.
    /// </summary>
    public void Reflesh()
    {
        // Concatenating string.Empty turns the constant's value into label text.
        LabTime.text = ConfigConstantDataMgr.Get("reflesh_task_time").value + string.Empty;
        CheckData();
        // Each slot receives a task only if the list is long enough, so short lists pass null and
        // hide the remaining slots.
        RefleshItem(GiftItem1, (GameData.GetTaskNum() > 0) ? GameData.GetTask(0) : null);
        RefleshItem(GiftItem2, (GameData.GetTaskNum() > 1) ? GameData.GetTask(1) : null);
        RefleshItem(GiftItem3, (GameData.GetTaskNum() > 2) ? GameData.GetTask(2) : null);

        // CheckData rolls tasks whenever the count is zero. Reaching here with zero tasks means
        // that roll added none, so the window closes.
        if (GameData.GetTaskNum() <= 0)
        {
            Close();
            return;
        }


        // Slot 1 has no count check because the early return above guarantees at least one task. A
        // claimed task gets HAVE. Otherwise num >= max gives CAN, so num 5 with max 5 is
        // claimable.
        if (!GameData.IsTaskRewardHasGot(0))
        {
            if (GameData.GetTask(0).num >= GameData.GetTask(0).max)
            {

                SetBtnState(BtnTask1,BtnState.CAN);
            }
            else
            {
                SetBtnState(BtnTask1,BtnState.CANNOT);
            }

        }
        else
        {
            SetBtnState(BtnTask1, BtnState.HAVE);
        }

        // A missing second or third task falls into the HAVE branch, which disables its collider.
        if (GameData.GetTaskNum() > 1 && !GameData.IsTaskRewardHasGot(1))
        {
            if (GameData.GetTask(1).num >= GameData.GetTask(1).max)
            {

                SetBtnState(BtnTask2,BtnState.CAN);
            }
            else
            {
                SetBtnState(BtnTask2, BtnState.CANNOT);
            }
        }
        else
        {
            SetBtnState(BtnTask2, BtnState.HAVE);                 
        }

        if (GameData.GetTaskNum() > 2 && !GameData.IsTaskRewardHasGot(2))
        {
            if (GameData.GetTask(2).num >= GameData.GetTask(2).max)
            {
         
                SetBtnState(BtnTask3, BtnState.CAN);
            }
            else
            {
                SetBtnState(BtnTask3, BtnState.CANNOT);   

            }
        }
        else
        {
            SetBtnState(BtnTask3, BtnState.HAVE);
          
        }

        LabAllNum.text = string.Format(ConfigMultilingualDataMgr.Get(3002).value,GameData.GetCompleteTaskNum());
        int score = GameData.GetTotalScore();
        // The reward tier is chosen by total score. Only the tier's first item and count are shown
        // on the icon.
        ConfigDailyQuestRewardData cdqrd = ConfigDailyQuestRewardDataMgr.GetByTotalScore(score);
        Logger.Debug(score);
        AllRewardIcon.spriteName = ConfigItemDataMgr.Get(cdqrd.item[0]).icon;
        AllRewardIcon.transform.Find("Num").gameObject.GetComponent<UILabel>().text = string.Empty + cdqrd.num[0];
   
        // When no reroll is allowed, the reroll button is darkened and its collider is disabled.
        bool enable = GameData.CanRefleshTask();
        RefleshBtn.GetComponent<BoxCollider>().enabled = enable;
        RefleshBtn.GetComponent<UISprite>().color = enable ? Color.white : Color.black;

        
        // The sprite shows only while the combined reward is unclaimed. Colour and collider depend
        // on at least three completed tasks. OnClickAllGet checks the claimed flag again.
        AllGetBtn.GetComponent<UISprite>().enabled = GameData.taskData.Got_Task_Reward == 0;

        AllGetBtn.GetComponent<UISprite>().color = GameData.GetCompleteTaskNum() >= 3 ? Color.white : Color.black;
        AllGetBtn.GetComponent<BoxCollider>().enabled = GameData.GetCompleteTaskNum() >= 3 ? true : false;

        // Picks which of AllGetBtn's first three children to show. 2 means already claimed, and it
        // wins over 1 (three or more complete). 0 means not ready yet.
        int type = 0;
        if (GameData.taskData.Got_Task_Reward != 0)
        {
            type = 2;
        }
        else if (GameData.GetCompleteTaskNum() >= 3)
        {
            type = 1;
        }
        else
        {
            type = 0;
        }

        // Hides all three children first so that exactly one stays visible.
        AllGetBtn.transform.GetChild(0).gameObject.SetActive(false);
        AllGetBtn.transform.GetChild(1).gameObject.SetActive(false);
        AllGetBtn.transform.GetChild(2).gameObject.SetActive(false);
        AllGetBtn.transform.GetChild(type).gameObject.SetActive(true);
        // The label is text 3005 once the combined reward is claimed, and 3003 otherwise.
        AllGetBtn.transform.GetChild(type).gameObject.GetComponent<UILabel>().text = GameData.taskData.Got_Task_Reward == 0 ? ConfigMultilingualDataMgr.Get(3003).value : ConfigMultilingualDataMgr.Get(3005).value;

    }

    /// <summary>
    /// Each state sets the collider, colour and sprite, and shows exactly one of the button's first
    /// three children: child 0 for CANNOT, child 1 for CAN, child 2 for HAVE. The button must have
    /// at least three children.
    /// </summary>
    private void SetBtnState(GameObject btn, BtnState state)
    {
        switch (state)
        {
            case BtnState.CAN:
                btn.GetComponent<BoxCollider>().enabled = true;
                btn.GetComponent<UISprite>().color = Color.white;
                btn.GetComponent<UISprite>().spriteName = "btn-anniu001";
                btn.transform.GetChild(0).gameObject.SetActive(false);
                btn.transform.GetChild(1).gameObject.SetActive(true);
                btn.transform.GetChild(2).gameObject.SetActive(false);

                btn.transform.GetChild(1).GetComponent<UILabel>().text = ConfigMultilingualDataMgr.Get(3003).value;
                break;
            case BtnState.CANNOT:
                btn.GetComponent<BoxCollider>().enabled = true;
                btn.GetComponent<UISprite>().color = Color.white;
                btn.GetComponent<UISprite>().spriteName = "btn-anniu003";
                btn.transform.GetChild(0).gameObject.SetActive(true);
                btn.transform.GetChild(1).gameObject.SetActive(false);
                btn.transform.GetChild(2).gameObject.SetActive(false);                
                btn.transform.GetChild(0).GetComponent<UILabel>().text = ConfigMultilingualDataMgr.Get(3004).value;
                break;
            case BtnState.HAVE:
                btn.GetComponent<BoxCollider>().enabled = false;
                btn.GetComponent<UISprite>().spriteName = "btn-anniu001";
                btn.GetComponent<UISprite>().color = Color.white;
                btn.transform.GetChild(0).gameObject.SetActive(false);
                btn.transform.GetChild(1).gameObject.SetActive(false);
                btn.transform.GetChild(2).gameObject.SetActive(true);
                btn.transform.GetChild(2).GetComponent<UILabel>().text = ConfigMultilingualDataMgr.Get(3005).value;
                break;
        }
        
    }

    /// <summary>
    /// A null task hides the slot and stops. Otherwise the slot's text, progress, claim marker and
    /// reward come from the task's config row.
    /// </summary>
    private void RefleshItem(GameObject giftItem, TaskItemData taskItemData)
    {
        giftItem.SetActive(taskItemData != null);
        if (taskItemData == null) return;

        ConfigDailyQuestData info = ConfigDailyQuestDataMgr.Get(taskItemData.id);
        giftItem.transform.Find("desc").gameObject.GetComponent<UILabel>().text = info.desc;
        // Multiplying by 1.0f makes the division floating point. Progress 3 of 5 gives 0.6, where
        // integer division would give 0.
        giftItem.transform.Find("Slider/Sprite").gameObject.GetComponent<UISlider>().value = taskItemData.num * 1.0f / taskItemData.max;
        giftItem.transform.Find("Slider/num").gameObject.GetComponent<UILabel>().text = string.Format("{0}/{1}", taskItemData.num,taskItemData.max);
        // The Btn sprite is visible only while the task's getTask value is 0.
        giftItem.transform.Find("Btn").gameObject.GetComponent<UISprite>().enabled = taskItemData.getTask == 0;
        giftItem.transform.Find("sprite").gameObject.GetComponent<UISprite>().spriteName = ConfigItemDataMgr.Get(info.reward_baseid).icon;
        giftItem.transform.Find("sprite/Num").gameObject.GetComponent<UILabel>().text = string.Empty + info.reward_num;
 
    }

    /// <summary>
    /// Static, so it can run without the window open. It rerolls the daily tasks when the list is
    /// empty or the reset time after the stored timestamp has passed. Example with a reset hour of
    /// 5: a stamp at 03:00 on day D gives a reset at D 05:00, while a stamp at 07:00 on day D gives
    /// D+1 05:00. The current time must be later than that reset and also later than the stamp
    /// itself.
    /// </summary>
    public static void CheckData()
    {
        // Sync is requested here, but IsTimeSynchronized is asked again below. The client-clock
        // branch covers the case where sync has not taken effect yet.
        if (!Clock.Instance.IsTimeSynchronized())
            Clock.Instance.SyncServerTime();

        bool needChangeTask = false;

        int checkHour = ConfigConstantDataMgr.GetInt("reflesh_task_time");
        // The stamp is in seconds. Multiplying by 1000L makes the product a long, so large stamps
        // do not overflow int before they become milliseconds. The result is converted to local
        // time so it can be compared against the local reset hour.
        DateTime last = (Utils.UnixEpoch + TimeSpan.FromMilliseconds(GameData.taskData.Reflesh_Task_TimeStamp * 1000L)).ToLocalTime();
        DateTime checkTime = new DateTime();
        if (last.Hour >= checkHour)
        {
            DateTime next = last.AddDays(1);
            checkTime = new DateTime(next.Year, next.Month, next.Day, checkHour, 0, 0);
        }
        else
        {
            checkTime = new DateTime(last.Year, last.Month, last.Day, checkHour, 0, 0);
        }

        // Uses the server clock when it is synced, and the client's own seconds otherwise.
        if (Clock.Instance.IsTimeSynchronized())
        {
            needChangeTask = (Clock.Instance.dateTime > checkTime && Clock.Instance.seconds > GameData.taskData.Reflesh_Task_TimeStamp);
        }
        else
        {
            needChangeTask = (Clock.Instance.GetTime((int)Clock.Instance.ClientSeconds) > checkTime && Clock.Instance.ClientSeconds > GameData.taskData.Reflesh_Task_TimeStamp);
        }

        // A reset stamps the current time, zeroes the reroll count and the combined-reward flag,
        // and empties the list before rolling.
        if (GameData.GetTaskNum() <= 0 || needChangeTask)
        {
            if (Clock.Instance.IsTimeSynchronized())
            {
                GameData.taskData.Reflesh_Task_TimeStamp = (int)Clock.Instance.seconds;
            }
            else
            {
                GameData.taskData.Reflesh_Task_TimeStamp = (int)Clock.Instance.ClientSeconds;
            }
          
            GameData.taskData.Reflesh_Task_Times = 0;
            GameData.taskData.Got_Task_Reward = 0;
            GameData.ClearAllTasks();

            List<int> taskAllId = ConfigDailyQuestDataMgr.GetAll();
            List<int> usedType =new List<int>();
            int outTimes = 0;
            // Draws random ids until three are accepted. i only advances on acceptance. Rejected
            // ids stay in the pool and can be drawn again, while accepted ids are removed. The
            // loop also ends if the pool empties. outTimes counts every draw and stops the loop at
            // 10000, so fewer than three tasks can result.
            for (int i = 0; i < 3 && taskAllId.Count > 0; )
            {
                int taskIndex = UnityEngine.Random.Range(0, taskAllId.Count);
                int taskId = taskAllId[taskIndex];
                ConfigDailyQuestData cdqd = ConfigDailyQuestDataMgr.Get(taskId);
                outTimes++;
                if (outTimes >= 10000)
                {
                    Logger.Error("随10000次随不出3个任务");
                    break;
                }
           
                // A candidate is skipped if it is closed (open is 0), if its type is already used
                // so the three tasks have distinct types, or if it has a positive open_limit whose
                // dungeon star total is still 0.
                if (cdqd.open == 0)
                {
                    continue;
                }
                else if (usedType.Contains(cdqd.type))
                {
                    continue;
                }
                else if (cdqd.open_limit != 0 && cdqd.open_limit > 0 && GameData.GetDungeonTotalStar(cdqd.open_limit) <= 0)
                {
                    continue;
                }
       
                usedType.Add(cdqd.type);
                taskAllId.RemoveAt(taskIndex);
                i++;
                // The task is appended at index GetTaskNum(), so slots fill 0, 1, 2 in order of
                // acceptance, with the maximum taken from the config row's GetMax().
                GameData.AddTask(GameData.GetTaskNum(), taskId, 0, cdqd.GetMax(), 0);
                // Each new task is reported to the plugin as a daily task, using its description.
                PluginRequest.Instance.BeginTask(cdqd.desc, DCTaskType.DC_Daily);
                Logger.Debug("BeginTask " + cdqd.desc);
            }
        }
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// These paths must match the prefab's hierarchy. The tip and heading labels are set only once
    /// here because their text does not depend on task data.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        BtnTask1 = Find("AnchorCenter/ItemList/1/Btn");
        BtnTask2 = Find("AnchorCenter/ItemList/2/Btn");
        BtnTask3 = Find("AnchorCenter/ItemList/3/Btn");
        BtnClose = Find("AnchorCenter/Bg/Btn_close");
        RefleshBtn = Find("AnchorCenter/Bg/RefleshBtn");
        AllGetBtn = Find("AnchorCenter/all/Btn");

        GiftItem1 = Find("AnchorCenter/ItemList/1");
        GiftItem2 = Find("AnchorCenter/ItemList/2");
        GiftItem3 = Find("AnchorCenter/ItemList/3");

        Register(BtnTask1).onClick = OnClickTask1;
        Register(BtnTask2).onClick = OnClickTask2;
        Register(BtnTask3).onClick = OnClickTask3;
        Register(BtnClose).onClick = OnClickClose;
        Register(RefleshBtn).onClick = OnClickReflesh;
        Register(AllGetBtn).onClick = OnClickAllGet;

        LabTime = this.Find<UILabel>("AnchorCenter/Bg/time");
        LabAllNum = this.Find<UILabel>("AnchorCenter/all/Num");
        AllRewardIcon = this.Find<UISprite>("AnchorCenter/all/icon");
        this.Find<UILabel>("AnchorCenter/Bg/tip").text = ConfigMultilingualDataMgr.Get(14).value;
        this.Find<UILabel>("AnchorCenter/Bg/label").text = ConfigMultilingualDataMgr.Get(3001).value;
    }

    public void OnClickClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close();
    }

    /// <summary>
    /// Buttons pass numbers from 1. OnClickTask subtracts one to get the task index.
    /// </summary>
    private void OnClickTask3(GameObject go)
    {
        OnClickTask(3);
    }

    private void OnClickTask2(GameObject go)
    {
        OnClickTask(2);
    }

    private void OnClickTask1(GameObject go)
    {
        OnClickTask(1);
    }

    /// <summary>
    /// Does nothing when p is beyond the task count. A complete, unclaimed task opens RewardWindow,
    /// adds the item to GameData, reports it through the plugin if the item config exists, marks
    /// the task claimed and refreshes, which moves the button to HAVE. A claimed task returns
    /// early.
    /// </summary>
    private void OnClickTask(int p)
    {
        AudioManager.PlayBtnClickSnd();
        if (GameData.GetTaskNum() < p) return;

        TaskItemData tid = GameData.GetTask(p - 1);
        ConfigDailyQuestData info = ConfigDailyQuestDataMgr.Get(tid.id);
        if (tid.num >= tid.max)
        {
            if (GameData.IsTaskRewardHasGot(p-1)) return;
     
            pbRewardItemList prewards = new pbRewardItemList();
            pbRewardItem item = new pbRewardItem();
            item.base_id = Convert.ToInt32(info.reward_baseid);
            item.num = Convert.ToInt32(info.reward_num);
            prewards.reward_list.Add(item);
            SingletonWindow<RewardWindow>.Instance.Open(1, prewards, ConfigMultilingualDataMgr.Get(22).value, string.Empty);

            List<ItemData> lid = new List<ItemData>();
            int id = Convert.ToInt32(info.reward_baseid);
            int num = Convert.ToInt32(info.reward_num);
            lid.Add(new ItemData(id, num));
            GameData.AddItem(id, num);
            ConfigItemData confItem = ConfigItemDataMgr.Get(id);
            if (confItem != null)
            {
                PluginRequest.Instance.GetItem(id.ToString(), confItem.name, num, "任务奖励");
            }
            GameData.SetTaskRewardHasGot(p - 1);
            this.Reflesh();
        }
        else
        {
            // An incomplete task closes this window and opens the MainWindow entry for which_ui 1
            // to 4. Any other value does nothing, and the window stays open.
            switch (ConfigDailyQuestDataMgr.Get(tid.id).which_ui)
            {
                case 1:
                    Close();
                    SingletonWindow<MainWindow>.Instance.btns_b.OnClickLevelStart(null);
                    break;
                case 2:
                    Close();
                    SingletonWindow<MainWindow>.Instance.btns_b.OnClickWuJingStart(null);
                    break;
                case 3:
                    Close();
                    SingletonWindow<MainWindow>.Instance.btns_tr.OnClickGift(null);
                    break;
                case 4:
                    Close();
                    SingletonWindow<MainWindow>.Instance.player.OnClickHero(null);
                    break;

            }
        }
    }

    /// <summary>
    /// Tip 10061 is shown unless every current task is complete and the combined reward is
    /// unclaimed. Otherwise, every item of the score tier is granted, with item[i] paired with
    /// num[i], so num must be at least as long as item.
    /// </summary>
    private void OnClickAllGet(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        if (GameData.GetCompleteTaskNum() < GameData.GetTaskNum() || GameData.taskData.Got_Task_Reward != 0)
        {
            ConfigTipsData ctd = ConfigTipsDataMgr.Get(10061);
            MessageBox.Open(ctd.caption, ctd.content, MessageBox.Mode.Ok, null, null, null);
        }
        else
        {
            int score = GameData.GetTotalScore();
            ConfigDailyQuestRewardData cdqrd = ConfigDailyQuestRewardDataMgr.GetByTotalScore(score);
         

            pbRewardItemList prewards = new pbRewardItemList();
            for (int i = 0; i < cdqrd.item.Length; i++)
            {
                pbRewardItem pri = new pbRewardItem();
                pri.base_id = cdqrd.item[i];
                pri.num = cdqrd.num[i];
                prewards.reward_list.Add(pri);
                GameData.AddItem(cdqrd.item[i], cdqrd.num[i]);
            }
 
            // The flag is set before Reflesh runs, so the repaint shows the claimed state.
            GameData.taskData.Got_Task_Reward = 1;
            SingletonWindow<RewardWindow>.Instance.Open(1, prewards, ConfigMultilingualDataMgr.Get(22).value, string.Empty);

            Reflesh();
        }       
    }

    /// <summary>
    /// Shows tip 10060 when no reroll is allowed. Otherwise it looks up the cost row for the number
    /// of rerolls already done, where cost[0] is an item id and cost[1] the amount, and asks for
    /// confirmation showing the item name and amount.
    /// </summary>
    private void OnClickReflesh(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        bool isNotMax = GameData.CanRefleshTask();
        if (!isNotMax)
        {
            ConfigTipsData ctd = ConfigTipsDataMgr.Get(10060);
            MessageBox.Open(ctd.caption, ctd.content, MessageBox.Mode.Ok, null, null, null);
            return;
        }

        ConfigDailyQuestRefleshCostData ocrd = ConfigDailyQuestRefleshCostDataMgr.GetByRefleshTimes(GameData.taskData.Reflesh_Task_Times);

        string item_name = string.Empty;
        TextPicture_UILabel.ReplaceItemId(ocrd.cost[0], ref item_name);
        ConfigTipsData tip = ConfigTipsDataMgr.Get(10059);

        // Config text stores the two characters backslash and n, which are turned into real line
        // breaks here.
        MessageBox.Open(tip.caption, string.Format(tip.content.Replace("\\n", "\n"), item_name, ocrd.cost[1]), MessageBox.Mode.OkCancel, (Array array) =>
        {
            // On confirm, a sufficient balance is reduced by a negative AddItem. The counter then
            // increments, so the next reroll uses the next cost row, and only unfinished tasks are
            // replaced.
            if (GameData.GetItemNum(ocrd.cost[0]) >= ocrd.cost[1])
            {
                GameData.AddItem(ocrd.cost[0], -ocrd.cost[1]);
                GameData.taskData.Reflesh_Task_Times++;
                GameData.RefleshUnCompleteTasks();

                TipsWindow.Open(ConfigMultilingualDataMgr.Get(3008).value);
                Reflesh();
            }
            else if (ocrd.cost[0] == 2)
            {

                // The purchase is looked up by item id and shortfall. A cost of 50 with 20 held
                // looks up an offer for 30.
                int purchaseId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(ocrd.cost[0], ocrd.cost[1] - GameData.GetItemNum(ocrd.cost[0]));
                ConfigPurchaseData pd = ConfigPurchaseDataMgr.Get(purchaseId);
                // A direct purchase offer is made only when all four conditions hold. Otherwise
                // the prompt below opens the shop on the Gold tab, either switching the tab if the
                // shop is already open or opening it.
                if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Clock.Instance.seconds) && purchaseId != 0 && pd != null && GameDef.PlatformId == 6)
                {
                    tip = ConfigTipsDataMgr.Get(10025);
                    if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
                    {
                        MessageBox.Open(tip.caption,
                           string.Format(tip.content, pd.name, pd.price / 100, pd.GetFirstItemNum()).Replace("\\n", "\n"),
                          string.Format("￥ {0}元", pd.price / 100), null,
                          MessageBox.Mode.Ok, (Array o) =>
                         {
                             ConfigPurchaseDataMgr.CurPurchaseData = pd;
                             // The pending purchase is tagged as a task-refresh purchase before it
                             // starts.
                             PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_RefreshTask;
                             PluginRequest.Instance.Purchase(pd, string.Empty);
                         }, null,
                         () =>
                         {
                         }, 0);
                    }
                }
                else
                {
                    tip = ConfigTipsDataMgr.Get(10008);
                    MessageBox.Open(tip.caption,
                        tip.content.Replace("\\n", "\n"),
                       MessageBox.Mode.OkCancel, (Array o) =>
                       {
                           if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
                           {
                               SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Gold);
                           }
                           else if (SingletonWindow<ShopWindow>.Instance != null)
                           {
                               SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Gold, null, false);
                           }
                       }, null, null);
                }
            }
            else if (ocrd.cost[0] == 1)
            {
                int purchaseId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(ocrd.cost[0], ocrd.cost[1] - GameData.GetItemNum(ocrd.cost[0]));
                ConfigPurchaseData pd = ConfigPurchaseDataMgr.Get(purchaseId);
                if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Clock.Instance.seconds) && purchaseId != 0 && pd != null && GameDef.PlatformId == 6)
                {
                    tip = ConfigTipsDataMgr.Get(10024);
                    if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
                    {
                        MessageBox.Open(tip.caption,
                            string.Format(tip.content, pd.name, pd.price / 100, pd.GetFirstItemNum()).Replace("\\n", "\n"),
                           string.Format("￥ {0}元", pd.price / 100), null,
                           MessageBox.Mode.Ok, (Array o) =>
                          {
                              ConfigPurchaseDataMgr.CurPurchaseData = pd;
                              PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_RefreshTask;
                              PluginRequest.Instance.Purchase(pd, string.Empty);
                          }, null,
                          () =>
                          {
                          }, 0);
                    }
                }
                else
                {
                    tip = ConfigTipsDataMgr.Get(10013);
                    MessageBox.Open(tip.caption,
                        tip.content.Replace("\\n", "\n"),
                       MessageBox.Mode.OkCancel, (Array o) =>
                       {
                           if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
                           {
                               SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Gold);
                           }
                           else if (SingletonWindow<ShopWindow>.Instance != null)
                           {
                               SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Gold, null, false);
                           }
                       }, null, null);
                }
            }
        }, null,  null);
    }

    /// <summary>
    /// Performs a reroll outside the confirm dialog. RewardWindow opens in mode 3 with no reward
    /// list. The cost row is read before Reflesh_Task_Times is incremented, so it matches the price
    /// that was offered. The cost is deducted from GameData without checking the balance, then the
    /// unfinished tasks are rerolled and the view refreshed.
    /// </summary>
    public void RewardForRefreshTask(ConfigPurchaseData data)
    {
        SingletonWindow<RewardWindow>.Instance.Open(3, null, ConfigMultilingualDataMgr.Get(22).value, string.Empty);
        ConfigDailyQuestRefleshCostData ocrd = ConfigDailyQuestRefleshCostDataMgr.GetByRefleshTimes(GameData.taskData.Reflesh_Task_Times);
        
        GameData.AddItem(ocrd.cost[0], -ocrd.cost[1]);
        GameData.taskData.Reflesh_Task_Times++;
        GameData.RefleshUnCompleteTasks();

        TipsWindow.Open(ConfigMultilingualDataMgr.Get(3008).value);
        Reflesh();
    }

}
