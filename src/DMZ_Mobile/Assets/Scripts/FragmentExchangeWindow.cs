/*
 * Shows a popup with a fragment and an item: the fragment's name and icon come from the player
 * config looked up by fragment id, and the item's count, icon and a tip line come from the item
 * config. Open stores the four values and then opens the window, and OnActive fills the labels
 * from those fields. If a request arrives while the popup is showing, it is queued and replayed
 * after Close, so requests are shown one at a time in order. The OK button and the mask both close
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class FragmentExchangeWindow : SingletonWindow<FragmentExchangeWindow>
{
    private GameObject item;
    private UILabel _tipLabel;
    private int fragmentId, fragmentNum, itemId, itemNum;  
    GameObject itemExchange;  

    /// <summary>
    /// A first-in-first-out queue of callbacks, one of which runs per Close. It holds deferred Open
    /// calls as well as handlers added through AddCloseHandle.
    /// </summary>
    private List<Utils.VoidHandle> closeHandle = new List<Utils.VoidHandle>();

    public FragmentExchangeWindow()
        : base(WindowDef.LayerType.Panel5)
    {
    }

    public override string Bundle
    {
        get
        {
            return "FragmentExchangeWindow";
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        _tipLabel = Find<UILabel>("AnchorC/Center/ItemExchange/tip");
        this.item = this.Find("AnchorC/Center/Item");
        this.itemExchange = this.Find("AnchorC/Center/ItemExchange");

        Register("AnchorC/Center/BtnOk").onClick = this.OnClickClose;
        Register("AnchorC/Center/mask").onClick = this.OnClickClose;
    }

    public void Open(int fragmentId, int fragmentNum, int itemId, int itemNum)
    {
        // The arguments are captured in a closure instead of overwriting the fields, so the popup
        // that is already showing keeps its content.
        if (IsOpened)
        {
            closeHandle.Add(() =>
            {
                Open(fragmentId, fragmentNum, itemId, itemNum);
            });
            return;
        }

        // These must be set before Open(), because OnActive reads them to fill the labels.
        this.fragmentId = fragmentId;
        this.fragmentNum = fragmentNum;
        this.itemId = itemId;
        this.itemNum = itemNum;
        Open();
    }
    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            _tipLabel.text = string.Empty;
            ConfigPlayerData config = ConfigPlayerDataMgr.GetByFragmentId(this.fragmentId);
            itemExchange.transform.Find("name").gameObject.GetComponent<UILabel>().text = config.name;
            itemExchange.transform.Find("icon").gameObject.GetComponent<UISprite>().spriteName = config.icon;
            // Multilingual entry 49 is used as a format string, with the item's configured name as
            // its argument.
            _tipLabel.text = string.Format(ConfigMultilingualDataMgr.Get(49).value, ConfigItemDataMgr.Get(itemId).name);
            // Appending string.Empty turns the count into text, so 5 becomes "5".
            item.transform.Find("num").gameObject.GetComponent<UILabel>().text = itemNum + string.Empty;
            item.transform.Find("icon").gameObject.GetComponent<UISprite>().spriteName = ConfigItemDataMgr.Get(itemId).icon;
        }
    }

    public override void Close()
    {
        base.Close();
        // Only the oldest handler runs. If that handler reopens the window, the next one waits
        // until that popup closes.
        if (this.closeHandle != null && this.closeHandle.Count > 0)
        {
            Utils.VoidHandle handle = this.closeHandle[0];
            this.closeHandle.RemoveAt(0);
            handle();
        }
    }

    public void AddCloseHandle(Utils.VoidHandle handle)
    {
        if (handle == null)
            return;
        this.closeHandle.Add(handle);
    }
    void OnClickClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        this.Close();
    }
}
