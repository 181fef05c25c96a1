/*
 * Shows a small item-info popup on the Message1 layer. Open(item_id) stores the id and opens the
 * window, and each activation reads that item's config to fill in the name, icon sprite, price and
 * description. The close button closes the window and plays the click sound.
 */
using UnityEngine;

public class MiniMessageBox : SingletonWindow<MiniMessageBox>
{
    UILabel lb_price;
    UISprite icon;
    UILabel lb_name;
    UILabel lb_tips;

    int itemId;

    public MiniMessageBox()
        : base(WindowDef.LayerType.Message1)
    {

    }

    public override string Bundle
    {
        get
        {
            return "MiniMessageBox";
        }
    }

    public void Open(int item_id)
    {
        // Stored before Open() so that activation reads this id.
        itemId = item_id;
        Open();
    }

    protected override void OnStart()
    {
        base.OnStart();
        lb_price = Find<UILabel>("AnchorCenter/icon/price/lb_price");
        icon = Find<UISprite>("AnchorCenter/icon");
        lb_name = Find<UILabel>("AnchorCenter/icon/name");
        lb_tips = Find<UILabel>("AnchorCenter/lab_text");

		Register(Find("AnchorCenter/btn_close")).onClick =OnClickClose;
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        if (active)
        {
            AudioManager.PlayWindowOpenSnd();

            // The item is looked up again on every activation, so reopening with a new id
            // refreshes all four fields.
            ConfigItemData item = ConfigItemDataMgr.Get(itemId);
            lb_name.text = item.name;
            icon.spriteName = item.icon;
            lb_price.text = string.Format("{0}", item.price);
            lb_tips.text = item.desc;
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    void OnClickClose(GameObject go)
    {
        Logger.Debug("OnClickClose");
        Close();
        AudioManager.PlayBtnClickSnd();
    }
}
