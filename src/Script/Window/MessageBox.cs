/*
 * Shows a shared confirmation dialog on the Message1 layer. Static Open overloads write title,
 * text, button labels, mode, callbacks and a type flag into the single Instance and open it, and
 * activation runs Refresh, which shows the buttons for the mode and writes the labels. Missing
 * labels default to config text entries 22 for sure or ok and 23 for cancel. The ok, middle,
 * cancel and close buttons close the window through Close(Click), which fires closeActive once,
 * and then run their stored callback. All this state lives on the instance, so a field an overload
 * leaves unset keeps the previous message's value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class MessageBox : SingletonWindow<MessageBox>
{
    public enum Click
    {
        Ok,
        Cancel,
        Middle,
    }

    public enum Mode
    {
        Ok,
        OkCancel,
        OkCancelMiddle,
        OkMultilingual,
        OkCancelAds
    }

    /// <summary>
    /// m_sure labels btn_sure, m_cancel labels btn_cancel, and m_ok labels both btn_sure2 and
    /// btn_sure3.
    /// </summary>
    string m_text = string.Empty;
    string m_title = string.Empty;
    string m_sure = string.Empty;
    string m_cancel = string.Empty;
    string m_ok = string.Empty;

    /// <summary>
    /// The ok and middle callbacks both receive m_handle_ok_args, and every Open overload assigns
    /// the same delegate to both.
    /// </summary>
    System.Action<System.Array> m_handle_ok = null;
    System.Action<System.Array> m_handle_middle = null;
    System.Array m_handle_ok_args = null;
    Utils.VoidHandle m_handle_cancel = null;

    /// <summary>
    /// Run by the close button, which still reports Click.Cancel to closeActive.
    /// </summary>
    Utils.VoidHandle m_handle_close = null;

    /// <summary>
    /// A one-shot listener: Close(Click) invokes it and then clears it, so it must be set again for
    /// each message.
    /// </summary>
    public System.Action<Click> closeActive;

    Mode m_mode = Mode.OkCancel;

    int type = 0;//0提示框 1:重登提示框

    GameObject m_go_cancel;
    GameObject m_go_ok;
    GameObject m_go_ok_middle;
    GameObject m_go_buy;
    GameObject m_go_free;
    GameObject m_close;

    UILabel m_lab_title;
    UILabel m_lab_text;
    UILabel m_lb_sure;
    UILabel m_lb_cancel;
    UILabel m_lb_ok;
    UILabel m_lab_price;

    GameObject m_disable_middle;

    public MessageBox()
        : base(WindowDef.LayerType.Message1)
    {

    }

    public override string Bundle
    {
        get
        {
            return "MessageBox";
        }
    }

    public System.Action<System.Array> handleOk
    {
        set { m_handle_ok = value; }
    }

    public System.Action<System.Array> handleMiddle
    {
        set { m_handle_middle = value; }
    }

    public Utils.VoidHandle handleCancel
    {
        set { m_handle_cancel = value; }
    }

    public Utils.VoidHandle handleClose
    {
        set { m_handle_close = value; }
    }

    public Mode mode
    {
        get { return m_mode; }
        set { m_mode = value; }
    }

    protected override void OnStart()
    {
        base.OnStart();

        // btn_sure and btn_buy share OnClickOk, while btn_watch requests a rewarded ad instead of
        // closing.
        Register("btn_sure").onClick = OnClickOk;
        Register("btn_cancel").onClick = OnClickCancel;
        Register("btn_sure2").onClick = OnClickMiddle;
        Register("btn_close").onClick = OnClickClose;
        Register("btn_buy").onClick = OnClickOk;
        Register("btn_watch").onClick = OnClickFreeTili;

        m_go_cancel = Find("btn_cancel");
        m_go_ok = Find("btn_sure");
        m_go_ok_middle = Find("btn_sure2");
        m_close = Find("btn_close");
        m_disable_middle = Find("btn_sure3");
        m_go_buy = Find("btn_buy");
        m_go_free = Find("btn_watch");

        m_lab_title = this.Find<UILabel>("lab_title");
        m_lab_text = this.Find<UILabel>("lab_text");
        m_lb_sure = this.Find<UILabel>("btn_sure/Label");
        m_lb_cancel = this.Find<UILabel>("btn_cancel/Label");
        m_lb_ok = this.Find<UILabel>("btn_sure2/Label");
        m_lab_price = this.Find<UILabel>("btn_sure3/Label");
        // btn_cancel, btn_sure, btn_sure2, btn_close, btn_buy and btn_watch start hidden, and
        // Refresh decides which of them to show.
        m_go_cancel.SetActive(false);
        m_go_ok.SetActive(false);
        m_go_ok_middle.SetActive(false);
        m_close.SetActive(false);
        m_go_buy.SetActive(false);
        m_go_free.SetActive(false);
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        if (active)
        {
            AudioManager.PlayWindowOpenSnd();
            // Refresh runs on each activation, so the values an Open overload stored before
            // Instance.Open() are applied here.
            Refresh();
        }
    }

    public void Close(Click click)
    {
        // The window is closed before closeActive and the click callbacks run.
        base.Close();

        if (closeActive != null)
        {
            closeActive(click);
            closeActive = null;
        }
    }

    void OnClickClose(UnityEngine.GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close(Click.Cancel);
        if (m_handle_close != null)
            m_handle_close();
    }

    void OnClickOk(UnityEngine.GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close(Click.Ok);
        if (m_handle_ok != null)
            m_handle_ok(m_handle_ok_args);
    }
    void OnClickFreeTili(UnityEngine.GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // Sets the reward type before requesting the ad. This handler leaves the window open, and
        // RewardForFreeTili closes it.
        PluginResponse.Instance.curAdRewardType = PluginResponse.AdRewardType.Type_FreeTili;
        PluginRequest.Instance.OnShowReward();
    }

    void OnClickMiddle(UnityEngine.GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // Passes the ok arguments, since the middle button shares them.
        Close(Click.Middle);
        if (m_handle_middle != null)
            m_handle_middle(m_handle_ok_args);
    }

    void OnClickCancel(UnityEngine.GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close(Click.Cancel);
        if (m_handle_cancel != null)
            m_handle_cancel();
    }

    void Refresh()
    {
        // OkCancel shows btn_sure and btn_cancel; Ok shows btn_sure2 and btn_close; OkCancelMiddle
        // shows only btn_sure2; OkMultilingual shows btn_sure, btn_cancel and btn_close;
        // OkCancelAds shows btn_buy and btn_watch.
        if (m_mode == Mode.OkCancel)
        {
            m_go_cancel.SetActive(true);
            m_go_ok.SetActive(true);
            m_go_ok_middle.SetActive(false);
            m_close.SetActive(false);
            m_go_buy.SetActive(false);
            m_go_free.SetActive(false);
        }
        else if (m_mode == Mode.Ok)
        {
            m_go_cancel.SetActive(false);
            m_go_ok.SetActive(false);
            m_go_ok_middle.SetActive(true);
            m_close.SetActive(true);
            m_go_buy.SetActive(false);
            m_go_free.SetActive(false);
        }
        else if (m_mode == Mode.OkCancelMiddle)
        {
            m_go_cancel.SetActive(false);
            m_go_ok.SetActive(false);
            m_go_ok_middle.SetActive(true);
            m_close.SetActive(false);
            m_go_buy.SetActive(false);
            m_go_free.SetActive(false);
        }
        else if (m_mode == Mode.OkMultilingual)
        {
            m_go_cancel.SetActive(true);
            m_go_ok.SetActive(true);
            m_go_ok_middle.SetActive(false);
            m_close.SetActive(true);
            m_go_buy.SetActive(false);
            m_go_free.SetActive(false);
        }
        else if (m_mode == Mode.OkCancelAds)
        {
            m_go_cancel.SetActive(false);
            m_go_ok.SetActive(false);
            m_go_ok_middle.SetActive(false);
            m_close.SetActive(false);
            m_go_buy.SetActive(true);
            m_go_free.SetActive(true);
        }
        m_lab_title.text = m_title;
        // Null or empty labels are skipped, so such a label keeps the text it last showed,
        // possibly from an earlier message.
        if (m_cancel != null && m_cancel != string.Empty)
        {
            m_lb_cancel.text = m_cancel;
        }

        if (m_ok != null && m_ok != string.Empty)
        {
            m_lab_price.text = m_ok;
            m_lb_ok.text = m_ok;
        }
        if (m_sure != null && m_sure != string.Empty)
        {
            m_lb_sure.text = m_sure;
        }
        ((TextPicture_UILabel)m_lab_text).srcText = m_text;

        // A non-zero type overrides the mode: btn_close, btn_cancel, btn_sure and btn_sure2 are
        // hidden, and btn_sure3 is shown, which has no click handler registered in OnStart.
        // btn_buy and btn_watch keep what the mode set.
        if (type != 0)
        {
            m_close.SetActive(false);
            m_disable_middle.SetActive(true);
            m_go_cancel.SetActive(false);
            m_go_ok.SetActive(false);
            m_go_ok_middle.SetActive(false);
        }
        else
        {
            m_disable_middle.SetActive(false);
        }
    }

    /// <summary>
    /// In this overload the close button gets handleCancel as its callback too.
    /// </summary>
    public static void Open(string title, string message, string lb_sure = null, string lb_cancel = null,
        Mode mode = Mode.OkCancel, System.Action<System.Array> handleOk = null, System.Array okArgs = null, Utils.VoidHandle handleCancel = null, int type = 0)
    {
        Instance.type = type;
        // '^' marks line breaks in message text, so "A^B" shows as two lines.
        message = message.Replace('^', '\n');
        Instance.m_title = title;
        Instance.m_text = message;
        Instance.m_sure = lb_sure;
        Instance.m_cancel = lb_cancel;
        Instance.mode = mode;
        // m_ok starts as lb_sure in every mode, and only the Mode.Ok branch and the final branch
        // can replace it with a default.
        Instance.m_ok = lb_sure;
        if (mode == Mode.Ok)
        {
            // In Mode.Ok only null takes the default, so an empty lb_sure stays empty; Refresh
            // then skips it and the btn_sure2 label keeps its previous text.
            if (lb_sure != null)
            {
                Instance.m_ok = lb_sure;
            }
            else
            {
                ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(22);
                Instance.m_ok = config.value;
            }
        }
        else if (mode == Mode.OkCancel)
        {
            // OkCancel defaults m_sure and m_cancel separately, so passing only one label keeps
            // the default for the other.
            if (lb_sure == null || lb_sure == string.Empty)
            {
                ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(22);
                Instance.m_sure = config.value;
            }
            if (lb_cancel == null || lb_cancel == string.Empty)
            {
                ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(23);
                Instance.m_cancel = config.value;
            }
        }
        else
        {
            // OkCancelMiddle, OkMultilingual and OkCancelAds land here and default only m_ok,
            // while m_cancel stays as passed.
            if (lb_sure == null || lb_sure == string.Empty)
            {
                ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(22);
                Instance.m_ok = config.value;
            }
        }

        Instance.handleOk = handleOk;
        // The middle button runs the same handler as ok.
        Instance.handleMiddle = handleOk;
        Instance.m_handle_ok_args = okArgs;
        Instance.handleCancel = handleCancel;
        Instance.handleClose = handleCancel;
        Instance.Open();
    }

    /// <summary>
    /// Works like the overload above but gives the close button its own handleClose; the callbacks
    /// are required parameters and mode comes after them.
    /// </summary>
    public static void Open(string title, string message, string lb_sure, string lb_cancel,
        System.Action<System.Array> handleOk, System.Array okArgs, Utils.VoidHandle handleCancel, Utils.VoidHandle handleClose, Mode mode = Mode.OkCancel, int type = 0)
    {
        Instance.type = type;
        message = message.Replace('^', '\n');
        Instance.m_title = title;
        Instance.m_text = message;
        Instance.m_sure = lb_sure;
        Instance.m_cancel = lb_cancel;
        Instance.mode = mode;
        Instance.m_ok = lb_sure;
        if (mode == Mode.Ok)
        {
            if (lb_sure != null)
            {
                Instance.m_ok = lb_sure;
            }
            else
            {
                ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(22);
                Instance.m_ok = config.value;
            }
        }
        else if (mode == Mode.OkCancel)
        {
            if (lb_sure == null || lb_sure == string.Empty)
            {
                ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(22);
                Instance.m_sure = config.value;
            }
            if (lb_cancel == null || lb_cancel == string.Empty)
            {
                ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(23);
                Instance.m_cancel = config.value;
            }
        }
        else
        {
            if (lb_sure == null || lb_sure == string.Empty)
            {
                ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(22);
                Instance.m_ok = config.value;
            }
        }

        Instance.handleOk = handleOk;
        Instance.handleMiddle = handleOk;
        Instance.m_handle_ok_args = okArgs;
        Instance.handleCancel = handleCancel;
        Instance.handleClose = handleClose;
        Instance.Open();
    }

    /// <summary>
    /// This overload takes no labels and always uses the config defaults with type 0. In Mode.Ok
    /// and the final branch it sets only m_ok, so m_sure and m_cancel keep whatever the previous
    /// Open left.
    /// </summary>
    public static void Open(string title, string message, Mode mode = Mode.OkCancel, System.Action<System.Array> handleOk = null,
        System.Array okArgs = null, Utils.VoidHandle handleCancel = null)
    {
        Instance.type = 0;
        message = message.Replace('^', '\n');
        Instance.m_title = title;
        Instance.m_text = message;
        Instance.mode = mode;
        Instance.handleOk = handleOk;
        Instance.handleMiddle = handleOk;
        if (mode == Mode.Ok)
        {
            ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(22);
            Instance.m_ok = config.value;
        }
        else if (mode == Mode.OkCancel)
        {
            ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(22);
            Instance.m_sure = config.value;
            config = ConfigMultilingualDataMgr.Get(23);
            Instance.m_cancel = config.value;
        }
        else
        {
            ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(22);
            Instance.m_ok = config.value;
        }

        Instance.m_handle_ok_args = okArgs;
        Instance.handleCancel = handleCancel;
        Instance.handleClose = handleCancel;
        Instance.Open();
    }

    /// <summary>
    /// This overload takes lb_close, defaults to Mode.OkCancelMiddle with type 0, and takes
    /// separate cancel and close callbacks.
    /// </summary>
    public static void Open(string title, string message, string lb_sure = null, string lb_cancel = null, string lb_close = null,
        Mode mode = Mode.OkCancelMiddle, System.Action<System.Array> handleOk = null, System.Array okArgs = null, Utils.VoidHandle handleCancel = null, Utils.VoidHandle handleClose = null)
    {
        Instance.type = 0;
        message = message.Replace('^', '\n');
        Instance.m_title = title;
        Instance.m_text = message;
        Instance.m_sure = lb_sure;
        Instance.m_cancel = lb_cancel;
        Instance.mode = mode;
        if (mode == Mode.Ok)
        {
            if (lb_sure != null)
            {
                Instance.m_ok = lb_sure;
            }
            else
            {
                ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(22);
                Instance.m_ok = config.value;
            }
        }
        else if (mode == Mode.OkCancel)
        {
            if (lb_sure == null || lb_sure == string.Empty)
            {
                ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(22);
                lb_sure = config.value;
            }
            if (lb_cancel == null || lb_cancel == string.Empty)
            {
                ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(23);
                lb_cancel = config.value;
            }
        }
        else
        {
            if (lb_close == null || lb_close == string.Empty)
            {
                ConfigMultilingualData config = ConfigMultilingualDataMgr.Get(22);
                lb_close = config.value;
            }
        }

        Instance.handleOk = handleOk;
        Instance.handleMiddle = handleOk;
        Instance.m_handle_ok_args = okArgs;
        Instance.handleCancel = handleCancel;
        Instance.handleClose = handleClose;
        Instance.Open();
    }

    /// <summary>
    /// 完成激励视频奖励
    /// </summary>
    public void RewardForFreeTili()
    {
        // Pays out the rewarded ad: it closes this box, grants item 3 through GameData.AddItem(3,
        // 3), shows the item in RewardWindow with text entry 17, and reports the grant through
        // PluginRequest.GetItem.
        Close();
        List<ItemData> items = new List<ItemData>();
        // Read only for its name, which is passed to GetItem.
        ConfigItemData config = ConfigItemDataMgr.Get(3);
        items.Add(new ItemData(3, 3));
        GameData.AddItem(3, 3);
        SingletonWindow<RewardWindow>.Instance.Open(items, ConfigMultilingualDataMgr.Get(17).value);
        PluginRequest.Instance.GetItem("3", config.name, 3, "激励视频广告奖励");
    }

}
