/*
 * Shows a dialog offering a free item for watching a rewarded ad. The item id and amount come from
 * the "ad_free_reward" constant, index 0 and index 1. Confirming records the pending reward type
 * on PluginResponse and asks PluginRequest to show the ad. RewardForFreeDiamond and
 * RewardForFreeDiamondFail handle the outcome and both close the window. On success the item is
 * granted, RewardWindow is opened and the grant is reported through PluginRequest.GetItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdWindow : SingletonWindow<AdWindow>
{
    private UILabel lb_tips;
    private UILabel lb_num;
    private UISprite icon;
	
	public AdWindow() : base(WindowDef.LayerType.Message1) {}
	
	public override string Bundle { get { return "AdWindow"; } }
	
	protected override void OnStart()
	{
		base.OnStart();
        // Refresh uses these three widgets, so they must be found before the window is first
        // activated.
        lb_tips = Utils.Find<UILabel>("AnchorT/bg/lab");
        lb_num = Utils.Find<UILabel>("AnchorT/bg/bg/num");
        icon = Utils.Find<UISprite>("AnchorT/bg/bg/ico");
        
        Register("AnchorT/bg/btn-close").onClick = OnClickClose;
        Register("AnchorT/Btn").onClick = OnClickOk;
	}

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            AudioManager.PlayWindowOpenSnd();
            Refresh();
        }
    }


    private void Refresh()
    {
        // Example: if the constant were [5, 100], the icon and name come from item 5, lb_num shows
        // "100", and Free_tips is formatted with 100 as {0} and the item name as {1}.
        icon.spriteName = ConfigItemDataMgr.Get(ConfigConstantDataMgr.GetInts("ad_free_reward")[0]).icon;
        lb_num.text = string.Format("{0}", ConfigConstantDataMgr.GetInts("ad_free_reward")[1]);
        lb_tips.text = string.Format(ConfigMultilingualDataMgr.GetByKey("Free_tips").value, ConfigConstantDataMgr.GetInts("ad_free_reward")[1], ConfigItemDataMgr.Get(ConfigConstantDataMgr.GetInts("ad_free_reward")[0]).name);
    }

    void OnClickClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close();
    }
    
    void OnClickOk(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();

        // 播放广告，等回调处理奖励
        PluginResponse.Instance.curAdRewardType = PluginResponse.AdRewardType.Type_FreeDiamond;
        PluginRequest.Instance.OnShowReward();
    }

    // 广告成功回调
    public void RewardForFreeDiamond()
    {
        Close();
        
        List<ItemData> itemDatas = new List<ItemData>();
        ConfigItemData config = ConfigItemDataMgr.Get(ConfigConstantDataMgr.GetInts("ad_free_reward")[0]);

        itemDatas.Add(new ItemData(config.id, ConfigConstantDataMgr.GetInts("ad_free_reward")[1]));

        // itemDatas only feeds RewardWindow's display; this call is the actual grant, using the
        // same id and amount.
        GameData.AddItem(config.id, ConfigConstantDataMgr.GetInts("ad_free_reward")[1]);

        SingletonWindow<RewardWindow>.Instance.Open(itemDatas, ConfigMultilingualDataMgr.Get(17).value);

        PluginRequest.Instance.GetItem(config.id.ToString(), config.name, ConfigConstantDataMgr.GetInts("ad_free_reward")[1], "激励视频广告奖励");   
    }

    // 广告失败回调
    public void RewardForFreeDiamondFail()
    {
        Close();
    }
}
