/*
 * Drives the counsellor screen: a paged grid of counsellor icons, a detail panel for the selected
 * one, and buttons that unlock, upgrade and share it. OnStart caches the UI nodes and fills each
 * icon from level 1 config. Reflesh then redraws the grid and detail panel from GameData when the
 * window opens, when a counsellor changes and when certain items change. OnClickBuy picks one of
 * three routes: spend fragments directly, confirm a currency payment in PurchaseBuy or
 * PurchaseLevel, or open a gift bag. The RewardFor methods settle purchases made outside the
 * window. curSelectCounsellorId and indexPage are state shared by the refresh, click, drag and
 * effect methods.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CounsellorWindow : SingletonWindow<CounsellorWindow>
{
	/// <summary>
	/// Mouse position captured by OnDragStart; OnDragEnd measures the horizontal distance from it
	/// to decide whether the swipe turns the page.
	/// </summary>
	private Vector3 _dragStartPos;
	private UILabel NameLab;
	private UISprite NameIcon;
	private UILabel SkillName;
	private UILabel SkillDesc;
	private UnityEngine.GameObject BuyBtn;
	private UnityEngine.GameObject BtnBack;
	private UnityEngine.GameObject Levelmax;
	private UnityEngine.GameObject counsellor;
	private UnityEngine.GameObject star;
	private UnityEngine.GameObject Skilllvup;
	private UITexture head;
	private UITexture headtip;
	private UILabel tips;
	private UILabel lb_tips;
	private UILabel shareName;
	private UISprite shareIcon;
	private UILabel shareSkill;
	/// <summary>
	/// Index of the page child of counsellor that is shown. OnLeft and OnRight keep it between 0
	/// and maxPage-1, and RefleshAllItem sets it to the page holding the selected item.
	/// </summary>
	private int indexPage;
	/// <summary>
	/// Page count, incremented once per child of counsellor in OnStart; the wrap-around modulo in
	/// OnLeft and OnRight divides by it.
	/// </summary>
	private int maxPage;
	/// <summary>
	/// Selected counsellor id. 0 means nothing is selected yet, and RefleshAllItem replaces it with
	/// the first configured id.
	/// </summary>
	private int curSelectCounsellorId;
	/// <summary>
	/// Item node, named by counsellor id, whose scale/kg highlight is on; OnClickItem turns that
	/// highlight off before moving it to the new item.
	/// </summary>
	private Transform curSelectItemTr;
	private UnityEngine.GameObject drag;
	/// <summary>
	/// Multilingual id of the random tip chosen on a share click. The capture coroutine reuses it
	/// as the share text, so the message matches the tip visible in the screenshot.
	/// </summary>
	private int curTipId;
	private UnityEngine.GameObject levelEff;
	/// <summary>
	/// Set as soon as the level-up effect starts loading, before levelEff exists. PlayLevelupEff
	/// reuses the effect only when both this flag and levelEff are set.
	/// </summary>
	private bool hasLevelEff;
	private UnityEngine.GameObject starEff;
	private UnityEngine.GameObject jihuoEff;
	private UnityEngine.GameObject couTip;
	private UnityEngine.GameObject couTipMask;
	private UnityEngine.GameObject share;
	private UnityEngine.GameObject bg;
	private UnityEngine.GameObject share_grid;
	private UnityEngine.GameObject BtnShareWX;
	private UnityEngine.GameObject BtnShareFriend;
	private UnityEngine.GameObject BtnShareQQ;
	private UnityEngine.GameObject BtnShareQzone;
	private UnityEngine.GameObject lb_share;
	private UnityEngine.GameObject btn_close;
	/// <summary>
	/// Label colour pairs for the buy button, applied by RefleshBuyBtn: brown text with a gold
	/// outline when enabled, white text with a black outline when disabled.
	/// </summary>
	private Color colorEnabled = new Color(0.5176471f, 0.16470589f, 0.02745098f);
	private Color colorDeenabled = new Color(1f, 1f, 1f);
	private Color colorEdgeEnabled = new Color(1f, 0.8745098f, 0.45490196f);
	private Color colorEdgeDeenabled = new Color(0f, 0f, 0f);
	public override string Bundle
	{
		get
		{
			return "CounsellorWindow";
		}
	}
	/// <summary>
	/// The window opens on the Panel1 layer.
	/// </summary>
	public CounsellorWindow() : base(WindowDef.LayerType.Panel1)
	{
	}
	protected override void OnStart()
	{
		base.OnStart();
		// The header label is filled once here from multilingual entry 2001.
		base.Find<UILabel>("AnchorC/content/Labeljunshiji").text = ConfigMultilingualDataMgr.Get(2001).value;
		this.NameLab = base.Find<UILabel>("AnchorC/content/NameLab");
		this.NameIcon = base.Find<UISprite>("AnchorC/content/ico_name");
		this.SkillName = base.Find<UILabel>("AnchorC/content/SkillName");
		this.SkillDesc = base.Find<UILabel>("AnchorC/content/SkillDesc");
		this.Skilllvup = base.Find("AnchorC/content/Skilllvup");
		this.head = base.Find<UITexture>("AnchorC/content/head");
		this.tips = base.Find<UILabel>("AnchorC/content/tips");
		this.headtip = base.Find<UITexture>("AnchorC/content/tip/head");
		this.counsellor = base.Find("AnchorC/content/counsellor");
		this.star = base.Find("AnchorC/content/star");
		this.drag = base.Find("AnchorC/content/drag");
		this.share = base.Find("AnchorC/content/tip/share");
		this.bg = base.Find("AnchorC/content/tip/bg");
		this.lb_tips = base.Find<UILabel>("AnchorC/content/tip/share/AnchorBR/lb_tips");
		this.shareName = base.Find<UILabel>("AnchorC/content/tip/head/name");
		this.shareIcon = base.Find<UISprite>("AnchorC/content/tip/head/ico_name");
		this.shareSkill = base.Find<UILabel>("AnchorC/content/tip/head/skillname");
		this.BuyBtn = base.Find("AnchorC/content/BuyBtn");
		this.BtnBack = base.Find("AnchorTL/panel/BTN-Back");
		this.Levelmax = base.Find("AnchorC/content/Levelmax");
		this.jihuoEff = base.Find("AnchorC/content/ui_jihuo_effect01");
		this.couTip = base.Find("AnchorC/content/tip");
		this.couTipMask = base.Find("AnchorC/content/tip/mask");
		this.share_grid = base.Find("AnchorC/content/tip/bg/grid");
		this.BtnShareWX = base.Find("AnchorC/content/tip/bg/grid/btn_shareWX");
		this.BtnShareFriend = base.Find("AnchorC/content/tip/bg/grid/btn_shareFriend");
		this.BtnShareQQ = base.Find("AnchorC/content/tip/bg/grid/btn_shareQQ");
		this.BtnShareQzone = base.Find("AnchorC/content/tip/bg/grid/btn_shareQzone");
		this.lb_share = base.Find("AnchorC/content/tip/bg/grid/Tip");
		this.btn_close = base.Find("AnchorC/content/tip/bg/AnchorTR/btn_close");
		// Click and drag handlers are bound here; the popup's close button is also routed to
		// OnClickTipMask.
		base.Register(this.BuyBtn).onClick = new UIEventListener.VoidDelegate(this.OnClickBuy);
		base.Register(this.BtnBack).onClick = new UIEventListener.VoidDelegate(this.OnClickBack);
		base.Register(this.drag).onDragStart = new UIEventListener.VoidDelegate(this.OnDragStart);
		base.Register(this.drag).onDragEnd = new UIEventListener.VoidDelegate(this.OnDragEnd);
		base.Register(this.btn_close).onClick = new UIEventListener.VoidDelegate(this.OnClickTipMask);
		base.Register(this.BtnShareWX).onClick = new UIEventListener.VoidDelegate(this.OnClickShareWX);
		base.Register(this.BtnShareFriend).onClick = new UIEventListener.VoidDelegate(this.OnClickShareFriend);
		base.Register(this.BtnShareQQ).onClick = new UIEventListener.VoidDelegate(this.OnClickShareQQ);
		base.Register(this.BtnShareQzone).onClick = new UIEventListener.VoidDelegate(this.OnClickShareQzone);
		// Each child of counsellor is one page, and each child of a page's btn node is one
		// counsellor item named by its id, so int.Parse throws if a name is not a number.
		for (int i = 0; i < this.counsellor.transform.childCount; i++)
		{
			Transform child = this.counsellor.transform.GetChild(i);
			Transform transform = child.Find("btn");
			for (int j = 0; j < transform.childCount; j++)
			{
				Transform child2 = transform.GetChild(j);
				// Grid names and icons always come from level 1 config, whatever level the player
				// owns.
				ConfigCounsellorData configCounsellorData = ConfigCounsellorDataMgr.Get(int.Parse(child2.gameObject.name), 1);
				child2.Find("scale/Name").gameObject.GetComponent<UILabel>().text = configCounsellorData.name;
				child2.Find("scale/icon").gameObject.GetComponent<UISprite>().spriteName = configCounsellorData.icon;
				base.Register(child2.Find("scale/icon").gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickItem);
			}
			// One increment per page child, so maxPage ends equal to the child count.
			this.maxPage++;
		}
		// Event listeners are added here and removed in OnDestroy. They therefore fire whether or
		// not the window is showing, which is why ItemChange checks Wnd first.
		this.RegisterCb(true);
		// The popup and share panel start hidden; ShowTip and the share clicks reveal them.
		this.couTip.SetActive(false);
		this.share.SetActive(false);
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.RegisterCb(false);
	}
	/// <summary>
	/// Swaps the main screen for this one. On open it plays the sound, redraws and hides any old
	/// level-up effect. On both open and close it sets the top bar style, the player camera and the
	/// main window to the opposite of this window's state.
	/// </summary>
	protected override void OnActive(bool active)
	{
		base.OnActive(active);
		if (active)
		{
			AudioManager.PlayWindowOpenSnd();
			this.Reflesh();
			// A level-up effect left from an earlier visit is hidden so it does not show again on
			// reopening.
			if (this.levelEff != null)
			{
				this.levelEff.SetActive(false);
			}
		}
		// The flag is inverted, so the top bar leaves main style and the camera turns off while
		// this window is active, and both return when it closes.
		SingletonWindow<MainFrameTopWindow>.Instance.SwitchToMainStyle(!active);
		Module<MainManager>.Instance.SetPlayerCamera(!active);
		if (active)
		{
			SingletonWindow<MainWindow>.Instance.Close();
		}
		else
		{
			SingletonWindow<MainWindow>.Instance.Open();
		}
	}
	/// <summary>
	/// Besides closing, hides the activation and star effects so they do not stay visible; levelEff
	/// is hidden in OnActive instead.
	/// </summary>
	public override void Close()
	{
		base.Close();
		this.jihuoEff.SetActive(false);
		if (this.starEff != null)
		{
			this.starEff.SetActive(false);
		}
	}
	/// <summary>
	/// Full redraw. RefleshAllItem must run first because it replaces an unset selection with the
	/// first counsellor id, which RefleshSelectCounsellor then reads.
	/// </summary>
	public void Reflesh()
	{
		this.jihuoEff.SetActive(false);
		this.RefleshAllItem();
		this.RefleshSelectCounsellor();
		// When default gift data exists for this window, one entry is picked from a shuffled list,
		// and the gift bag window opens if its CheckOpen accepts that entry.
		if (ConfigGiftDefaultDataMgr.CounsellorWindowDefaultGiftDatas.Count > 0)
		{
			Logger.Debug("ConfigGiftDefaultDataMgr.CounsellorWindowDefaultGiftDatas.Count == " + ConfigGiftDefaultDataMgr.CounsellorWindowDefaultGiftDatas.Count);
			List<GiftBagWindow.GiftDefaultData> list = new List<GiftBagWindow.GiftDefaultData>();
			for (int i = 0; i < ConfigGiftDefaultDataMgr.CounsellorWindowDefaultGiftDatas.Count; i++)
			{
				list.Add(ConfigGiftDefaultDataMgr.CounsellorWindowDefaultGiftDatas[i]);
			}
			// The shuffle receives a fresh copy, so the CounsellorWindowDefaultGiftDatas list
			// itself is handed over unchanged.
			GiftBagWindow.GiftDefaultData data = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList<GiftBagWindow.GiftDefaultData>(list));
			if (data != null && SingletonWindow<GiftBagWindow>.Instance.CheckOpen(data))
			{
				SingletonWindow<GiftBagWindow>.Instance.Open(null);
			}
		}
	}
	/// <summary>
	/// Redraws every item: selection highlight, lock and dark overlays, and enlarged scale plus
	/// activation effect on the next unlockable counsellor when it is affordable. Only the page
	/// holding the selected item stays visible.
	/// </summary>
	private void RefleshAllItem()
	{
		if (this.curSelectCounsellorId == 0)
		{
			this.curSelectCounsellorId = ConfigCounsellorDataMgr.GetFirst();
		}
		// The last entry of this list is taken as the newest owned counsellor, and the next to
		// unlock has that id plus one, so the unlock order depends on consecutive ids.
		List<CounsellorData> allCounsellor = GameData.GetAllCounsellor();
		for (int i = 0; i < this.counsellor.transform.childCount; i++)
		{
			Transform child = this.counsellor.transform.GetChild(i);
			Transform transform = child.Find("btn");
			// Set true only for the page that contains the selected id; after the loop only that
			// page is active.
			bool active = false;
			for (int j = 0; j < transform.childCount; j++)
			{
				Transform child2 = transform.GetChild(j);
				int num = int.Parse(child2.gameObject.name);
				if (this.curSelectCounsellorId == num)
				{
					this.curSelectItemTr = child2;
					this.indexPage = i;
					active = true;
				}
				// Each item's tip label is always hidden on redraw.
				child2.Find("scale/lb_tips").gameObject.SetActive(false);
				child2.Find("scale/kg").gameObject.SetActive(this.curSelectCounsellorId == num);
				// A counsellor that GameData cannot find is not owned, so it shows both the lock
				// and the dark overlay.
				bool active2 = GameData.FindCounsellor(num) == null;
				child2.Find("scale/lock").gameObject.SetActive(active2);
				child2.Find("scale/dark").gameObject.SetActive(active2);
				if (allCounsellor.Count > 0)
				{
					// Example: if the newest owned id is 5, only item 6 is the candidate. If the
					// player holds at least cost[1] of item cost[0], item 6 is scaled to 1.2 and
					// the single jihuoEff object is moved under it.
					if (allCounsellor[allCounsellor.Count - 1].counsellor_id + 1 == num)
					{
						ConfigCounsellorData configCounsellorData = ConfigCounsellorDataMgr.Get(num, 1);
						if (GameData.GetItemNum(configCounsellorData.cost[0]) >= configCounsellorData.cost[1])
						{
							child2.Find("scale").localScale = new Vector3(1.2f, 1.2f, 1.2f);
							this.jihuoEff.SetActive(true);
							this.jihuoEff.transform.parent = child2;
							this.jihuoEff.transform.localPosition = Vector3.zero;
						}
						else
						{
							child2.Find("scale").localScale = Vector3.one;
						}
						// The candidate loses its lock even when unaffordable, but keeps the dark
						// overlay because it is still unowned.
						child2.Find("scale/lock").gameObject.SetActive(false);
					}
					else
					{
						child2.Find("scale").localScale = Vector3.one;
					}
				}
				else if (ConfigCounsellorDataMgr.GetFirst() == num)
				{
					// With nothing owned, the first configured counsellor is the candidate and
					// follows the same affordability rule.
					ConfigCounsellorData configCounsellorData2 = ConfigCounsellorDataMgr.Get(num, 1);
					if (GameData.GetItemNum(configCounsellorData2.cost[0]) >= configCounsellorData2.cost[1])
					{
						child2.Find("scale").localScale = new Vector3(1.2f, 1.2f, 1.2f);
						this.jihuoEff.SetActive(true);
						this.jihuoEff.transform.parent = child2;
						this.jihuoEff.transform.localPosition = Vector3.zero;
					}
					else
					{
						child2.Find("scale").localScale = Vector3.one;
					}
					child2.Find("scale/lock").gameObject.SetActive(false);
				}
				else
				{
					child2.Find("scale").localScale = Vector3.one;
				}
			}
			child.gameObject.SetActive(active);
		}
	}
	/// <summary>
	/// Fills the detail panel for curSelectCounsellorId. Name, icon, skill, portrait and stars come
	/// from the owned level's config, or level 1 if unowned. The buy button is then set up for
	/// unlocking, for the next level, or hidden at max level.
	/// </summary>
	private void RefleshSelectCounsellor()
	{
		// The owned level selects the config row; an unowned counsellor shows its level 1 row.
		CounsellorData counsellorData = GameData.FindCounsellor(this.curSelectCounsellorId);
		ConfigCounsellorData configCounsellorData = null;
		ConfigCounsellorData configCounsellorData2 = null;
		if (counsellorData != null)
		{
			configCounsellorData = ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId, counsellorData.level);
		}
		else
		{
			configCounsellorData = ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId, 1);
		}
		this.NameLab.text = configCounsellorData.name;
		this.NameIcon.spriteName = configCounsellorData.name_icon;
		this.SkillName.text = configCounsellorData.skill_name;
		this.SkillDesc.text = configCounsellorData.skill_dec;
		Utils.SetUITexture(this.head, configCounsellorData.pic, true);
		for (int i = 0; i < this.star.transform.childCount; i++)
		{
			// Stars below the config star count use ico-star001 and the rest ico-star002. With
			// star = 3 and five children, children 0 to 2 get the first sprite and 3 and 4 the
			// second.
			this.star.transform.GetChild(i).gameObject.GetComponent<UISprite>().spriteName = ((i >= configCounsellorData.star) ? "ico-star002" : "ico-star001");
		}
		// flag means not owned; flag2 below means this counsellor is next in unlock order, the
		// only unowned case in which the button is enabled.
		bool flag = counsellorData == null;
		if (flag)
		{
			bool flag2 = true;
			List<CounsellorData> allCounsellor = GameData.GetAllCounsellor();
			if (allCounsellor.Count > 0)
			{
				// Same unlock-order rule as RefleshAllItem: newest owned id plus one, or the first
				// configured id when nothing is owned.
				if (allCounsellor[allCounsellor.Count - 1].counsellor_id + 1 != this.curSelectCounsellorId)
				{
					flag2 = false;
				}
			}
			else if (ConfigCounsellorDataMgr.GetFirst() != this.curSelectCounsellorId)
			{
				flag2 = false;
			}
			this.RefleshBuyBtn(flag2);
			this.tips.gameObject.SetActive(!flag2);
			if (this.tips.gameObject.activeSelf)
			{
				// Shown when the selection is not next in line; the message names the counsellor
				// with id minus one, again relying on consecutive ids.
				this.tips.text = string.Format("召唤{0}后开启", ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId - 1, 1).name);
			}
			// The button stays visible for every unowned counsellor; RefleshBuyBtn above decides
			// whether it can be pressed.
			this.BuyBtn.SetActive(true);
			this.Levelmax.SetActive(false);
			ConfigCounsellorData.Way way = configCounsellorData.GetWay();
			// Buy way: cost[0] is the currency item and cost[1] the price shown in Detail.
			if (ConfigCounsellorData.Way.Buy == way)
			{
				Utils.Find(this.BuyBtn, "Label").SetActive(true);
				Utils.Find(this.BuyBtn, "icon").SetActive(true);
				Utils.Find(this.BuyBtn, "Detail").SetActive(true);
				Utils.Find(this.BuyBtn, "Label2").SetActive(false);
				Utils.Find<UISprite>(this.BuyBtn, "icon").spriteName = ConfigItemDataMgr.Get(configCounsellorData.cost[0]).icon;
				Utils.Find<UILabel>(this.BuyBtn, "Label").text = ConfigMultilingualDataMgr.Get(2003).value;
				Utils.Find<UILabel>(this.BuyBtn, "Detail").text = string.Empty + configCounsellorData.cost[1];
				// The tanhao marker needs both the unlock order and enough of the currency.
				Utils.Find(this.BuyBtn, "tanhao").SetActive(flag2 && GameData.GetItemNum(configCounsellorData.cost[0]) >= configCounsellorData.cost[1]);
			}
			else if (ConfigCounsellorData.Way.Fragment == way)
			{
				// Fragment way: Detail shows held over needed fragments of item cost[0], e.g.
				// "12/30".
				Utils.Find(this.BuyBtn, "Label").SetActive(true);
				Utils.Find(this.BuyBtn, "icon").SetActive(true);
				Utils.Find(this.BuyBtn, "Detail").SetActive(true);
				Utils.Find(this.BuyBtn, "Label2").SetActive(true);
				Utils.Find(this.BuyBtn, "Label2").SetActive(false);
				Utils.Find<UISprite>(this.BuyBtn, "icon").spriteName = ConfigItemDataMgr.Get(configCounsellorData.cost[0]).icon;
				Utils.Find<UILabel>(this.BuyBtn, "Label").text = ConfigMultilingualDataMgr.Get(2002).value;
				Utils.Find<UILabel>(this.BuyBtn, "Detail").text = string.Format("{0}/{1}", GameData.GetItemNum(configCounsellorData.cost[0]), configCounsellorData.cost[1]);
				Utils.Find(this.BuyBtn, "tanhao").SetActive(flag2 && GameData.GetItemNum(configCounsellorData.cost[0]) >= configCounsellorData.cost[1]);
			}
			else if (ConfigCounsellorData.Way.Gift == way)
			{
				// Gift way: only Label2 is shown, filled with the gift bag's purchase price
				// divided by 100 using integer division, so 650 shows as 6.
				Utils.Find(this.BuyBtn, "Label").SetActive(false);
				Utils.Find(this.BuyBtn, "icon").SetActive(false);
				Utils.Find(this.BuyBtn, "Detail").SetActive(false);
				Utils.Find(this.BuyBtn, "Label2").SetActive(true);
				Utils.Find<UILabel>(this.BuyBtn, "Label2").text = string.Format(ConfigMultilingualDataMgr.Get(2004).value, ConfigPurchaseDataMgr.Get(ConfigGiftBagUIDataMgr.Get(configCounsellorData.cost[0]).purchase_id).price / 100);
				Utils.Find(this.BuyBtn, "tanhao").SetActive(false);
			}
			// The level-up preview applies only to owned counsellors, so it is hidden here.
			this.Skilllvup.SetActive(false);
		}
		else
		{
			this.tips.gameObject.SetActive(false);
			// An owned counsellor's button is always enabled; the max level check below decides
			// whether it is shown at all.
			this.RefleshBuyBtn(true);
			int maxLv = ConfigCounsellorDataMgr.GetMaxLv(this.curSelectCounsellorId);
			if (counsellorData.level < maxLv)
			{
				this.BuyBtn.SetActive(true);
				this.Levelmax.SetActive(false);
				configCounsellorData = ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId, counsellorData.level);
				// The next level's config supplies the cost and the after-value of the preview;
				// the current level's config supplies the before-value.
				configCounsellorData2 = ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId, counsellorData.level + 1);
				ConfigCounsellorData.Way way2 = configCounsellorData2.GetWay();
				if (ConfigCounsellorData.Way.Buy == way2)
				{
					Utils.Find(this.BuyBtn, "Label").SetActive(true);
					Utils.Find(this.BuyBtn, "icon").SetActive(true);
					Utils.Find(this.BuyBtn, "Detail").SetActive(true);
					Utils.Find(this.BuyBtn, "Label2").SetActive(false);
					Utils.Find<UISprite>(this.BuyBtn, "icon").spriteName = ConfigItemDataMgr.Get(configCounsellorData2.cost[0]).icon;
					Utils.Find<UILabel>(this.BuyBtn, "Label").text = ConfigMultilingualDataMgr.Get(2009).value;
					Utils.Find<UILabel>(this.BuyBtn, "Detail").text = string.Empty + configCounsellorData2.cost[1];
					Utils.Find(this.BuyBtn, "tanhao").SetActive(GameData.GetItemNum(configCounsellorData2.cost[0]) >= configCounsellorData2.cost[1]);
				}
				else if (ConfigCounsellorData.Way.Fragment == way2)
				{
					Utils.Find(this.BuyBtn, "Label").SetActive(true);
					Utils.Find(this.BuyBtn, "icon").SetActive(true);
					Utils.Find(this.BuyBtn, "Detail").SetActive(true);
					Utils.Find(this.BuyBtn, "Label2").SetActive(true);
					Utils.Find(this.BuyBtn, "Label2").SetActive(false);
					Utils.Find<UISprite>(this.BuyBtn, "icon").spriteName = ConfigItemDataMgr.Get(configCounsellorData2.cost[0]).icon;
					Utils.Find<UILabel>(this.BuyBtn, "Label").text = ConfigMultilingualDataMgr.Get(2009).value;
					Utils.Find<UILabel>(this.BuyBtn, "Detail").text = string.Format("{0}/{1}", GameData.GetItemNum(configCounsellorData2.cost[0]), configCounsellorData2.cost[1]);
					Utils.Find(this.BuyBtn, "tanhao").SetActive(GameData.GetItemNum(configCounsellorData2.cost[0]) >= configCounsellorData2.cost[1]);
				}
				else
				{
					// Upgrade levels are expected to use Buy or Fragment. Any other way only logs
					// an error and leaves the button's parts as they were.
					Logger.Error("逻辑错误");
				}
				this.Skilllvup.SetActive(true);
				// attribute_add is JSON whose shape depends on attribute_add_type. Types 1 and 5
				// hold fractions shown as percents, so 0.15 becomes 15%; types 2 to 4 show the raw
				// value. Any other type leaves the preview labels unchanged.
				switch (configCounsellorData.attribute_add_type)
				{
				case 1:
					Utils.Find<UILabel>(this.Skilllvup, "before").text = ConfigMultilingualDataMgr.Get(2010).value;
					Utils.Find<UILabel>(this.Skilllvup, "before/num").text = string.Empty + JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData1>(configCounsellorData.attribute_add).addition * 100f + "%";
					Utils.Find<UILabel>(this.Skilllvup, "afternum").text = string.Empty + JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData1>(configCounsellorData2.attribute_add).addition * 100f + "%";
					break;
				case 2:
					Utils.Find<UILabel>(this.Skilllvup, "before").text = ConfigMultilingualDataMgr.Get(2011).value;
					Utils.Find<UILabel>(this.Skilllvup, "before/num").text = string.Empty + JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData2>(configCounsellorData.attribute_add).score;
					Utils.Find<UILabel>(this.Skilllvup, "afternum").text = string.Empty + JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData2>(configCounsellorData2.attribute_add).score;
					break;
				case 3:
					Utils.Find<UILabel>(this.Skilllvup, "before").text = ConfigMultilingualDataMgr.Get(2012).value;
					Utils.Find<UILabel>(this.Skilllvup, "before/num").text = string.Empty + JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData3>(configCounsellorData.attribute_add).extra_energy;
					Utils.Find<UILabel>(this.Skilllvup, "afternum").text = string.Empty + JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData3>(configCounsellorData2.attribute_add).extra_energy;
					break;
				case 4:
					Utils.Find<UILabel>(this.Skilllvup, "before").text = ConfigMultilingualDataMgr.Get(2013).value;
					Utils.Find<UILabel>(this.Skilllvup, "before/num").text = string.Empty + JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData4>(configCounsellorData.attribute_add).distance;
					Utils.Find<UILabel>(this.Skilllvup, "afternum").text = string.Empty + JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData4>(configCounsellorData2.attribute_add).distance;
					break;
				case 5:
					Utils.Find<UILabel>(this.Skilllvup, "before").text = ConfigMultilingualDataMgr.Get(2014).value;
					Utils.Find<UILabel>(this.Skilllvup, "before/num").text = string.Empty + JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData5>(configCounsellorData.attribute_add).extra_score_add * 100f + "%";
					Utils.Find<UILabel>(this.Skilllvup, "afternum").text = string.Empty + JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData5>(configCounsellorData2.attribute_add).extra_score_add * 100f + "%";
					break;
				}
			}
			else
			{
				// At max level there is no next config to read, so the button and preview are
				// hidden and the max-level marker is shown.
				this.BuyBtn.SetActive(false);
				this.Skilllvup.SetActive(false);
				this.Levelmax.SetActive(true);
			}
		}
	}
	/// <summary>
	/// Plays the sound and level-up effect, then a star effect on the star matching the current
	/// star count. The selected counsellor must be owned, because its level is read directly.
	/// </summary>
	public void PlayLevelupEff()
	{
		AudioManager.PlayAudio(52);
		if (this.hasLevelEff && this.levelEff != null)
		{
			Utils.PlayEffect(this.levelEff, true);
		}
		else
		{
			this.hasLevelEff = true;
			// Loading is asynchronous: the effect is created under this window's root only when
			// the callback runs, and only if the MapWindow singleton exists at that moment.
			Singleton<AssetMgr>.Instance.LoadEffect("ui_shengxingcg01_effect001", delegate(UnityEngine.GameObject prefab)
			{
				if (SingletonWindow<MapWindow>.Instance != null)
				{
					this.levelEff = Utils.Instantiate(prefab, SingletonWindow<CounsellorWindow>.Instance.m_wnd.transform, false);
					Utils.PlayEffect(this.levelEff, true);
				}
			}, false);
		}
		CounsellorData counsellorData = GameData.FindCounsellor(this.curSelectCounsellorId);
		ConfigCounsellorData configCounsellorData = ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId, counsellorData.level);
		// The index is star minus one, clamped to the children: star 0 picks child 0, and a star
		// count above the number of children picks the last child.
		Transform theStar = this.star.transform.GetChild(Mathf.Clamp(configCounsellorData.star - 1, 0, this.star.transform.childCount - 1));
		if (this.starEff == null)
		{
			Singleton<AssetMgr>.Instance.LoadEffect("ui_junshixingxing_effect01", delegate(UnityEngine.GameObject prefab)
			{
				if (SingletonWindow<MapWindow>.Instance != null)
				{
					this.starEff = Utils.Instantiate(prefab, theStar, false);
					this.starEff.transform.GetChild(0).localPosition = Vector3.zero;
					Utils.PlayEffect(this.starEff, true);
				}
			}, false);
		}
		else
		{
			// The existing star effect is moved to the new star and reset to its local origin and
			// unit scale before it replays.
			this.starEff.transform.parent = theStar;
			this.starEff.transform.localPosition = Vector3.zero;
			this.starEff.transform.localScale = Vector3.one;
			this.starEff.transform.GetChild(0).localPosition = Vector3.zero;
			Utils.PlayEffect(this.starEff, true);
		}
	}
	/// <summary>
	/// Disabling the BoxCollider blocks clicks. The sprite turns black and both labels switch to
	/// the disabled colour pair.
	/// </summary>
	public void RefleshBuyBtn(bool enabled)
	{
		this.BuyBtn.gameObject.GetComponent<BoxCollider>().enabled = enabled;
		this.BuyBtn.gameObject.GetComponent<UISprite>().color = ((!enabled) ? Color.black : Color.white);
		Utils.Find<UILabel>(this.BuyBtn, "Label").color = (enabled ? this.colorEnabled : this.colorDeenabled);
		Utils.Find<UILabel>(this.BuyBtn, "Label").effectColor = (enabled ? this.colorEdgeEnabled : this.colorEdgeDeenabled);
		Utils.Find<UILabel>(this.BuyBtn, "Label2").color = (enabled ? this.colorEnabled : this.colorDeenabled);
		Utils.Find<UILabel>(this.BuyBtn, "Label2").effectColor = (enabled ? this.colorEdgeEnabled : this.colorEdgeDeenabled);
	}
	/// <summary>
	/// Shows the popup for a newly obtained counsellor using its level 1 config. It hides the back
	/// button, top bar and activation effect, and loads the popup effect once as a child named eff.
	/// </summary>
	internal void ShowTip(int counsellorId)
	{
		ConfigCounsellorData configCounsellorData = ConfigCounsellorDataMgr.Get(counsellorId, 1);
		this.couTip.SetActive(true);
		// Share buttons appear only when GameDef.IsIosOrTiny is set.
		if (GameDef.IsIosOrTiny)
		{
			this.share_grid.SetActive(true);
		}
		else
		{
			this.share_grid.SetActive(false);
		}
		this.jihuoEff.SetActive(false);
		Utils.SetUITexture(this.headtip, configCounsellorData.pic, true);
		this.BtnBack.SetActive(false);
		// The share-reward hint shows only while another share reward can still be claimed.
		this.lb_share.SetActive(GameData.globalData.CanOtherShareReward());
		SingletonWindow<MainFrameTopWindow>.Instance.Close();
		this.shareName.text = configCounsellorData.name;
		this.shareIcon.spriteName = configCounsellorData.name_icon;
		this.shareSkill.text = configCounsellorData.skill_name;
		AudioManager.PlayAudio(7);
		// The eff child is created once and kept, so later popups skip loading. OnClickTipMask
		// also depends on whether it exists.
		Transform transform = this.couTip.transform.Find("eff");
		if (transform == null)
		{
			Singleton<AssetMgr>.Instance.LoadEffect("ui_junshihuode_effect01", delegate(UnityEngine.GameObject prefab)
			{
				if (SingletonWindow<MapWindow>.Instance != null)
				{
					UnityEngine.GameObject gameObject = Utils.Instantiate(prefab, this.couTip.transform, false);
					gameObject.name = "eff";
					Utils.PlayEffect(gameObject, true);
				}
			}, false);
		}
	}
	/// <summary>
	/// Called after a share succeeds. While a reward is available, it grants share_reward[1] of
	/// item share_reward[0], shows the reward window and reports the grant. The share reward state
	/// is refreshed either way and the hint label updated.
	/// </summary>
	public void RewardForShareSuc()
	{
		if (GameData.globalData.CanOtherShareReward())
		{
			List<ItemData> list = new List<ItemData>();
			ConfigItemData configItemData = ConfigItemDataMgr.Get(ConfigConstantDataMgr.GetInts("share_reward")[0]);
			list.Add(new ItemData(configItemData.id, ConfigConstantDataMgr.GetInts("share_reward")[1]));
			GameData.AddItem(configItemData.id, ConfigConstantDataMgr.GetInts("share_reward")[1]);
			SingletonWindow<RewardWindow>.Instance.Open(list, ConfigMultilingualDataMgr.Get(17).value);
			PluginRequest.Instance.GetItem(configItemData.id.ToString(), configItemData.name, ConfigConstantDataMgr.GetInts("share_reward")[1], "分享奖励");
		}
		GameData.globalData.RefleshOtherShareReward();
		this.lb_share.SetActive(GameData.globalData.CanOtherShareReward());
	}
	/// <summary>
	/// Settles an unlock paid through an external purchase. It charges the remaining shortfall in
	/// currency cost[2], clears the fragment item, records the spend and creates the counsellor.
	/// </summary>
	public void RewardForBuyCounsellor(ConfigPurchaseData data)
	{
		SingletonWindow<RewardWindow>.Instance.Open(3, null, ConfigMultilingualDataMgr.Get(22).value, string.Empty);
		CounsellorData counsellorData = GameData.FindCounsellor(this.curSelectCounsellorId);
		ConfigCounsellorData configCounsellorData;
		if (counsellorData != null)
		{
			configCounsellorData = ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId, counsellorData.level);
		}
		else
		{
			configCounsellorData = ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId, 1);
		}
		int itemNum = GameData.GetItemNum(configCounsellorData.cost[0]);
		int num = configCounsellorData.cost[2];
		// Shortfall price example: with cost[1] = 30 needed, 12 held and cost[3] = 5 per fragment,
		// value = (30 - 12) * 5 = 90, taken from item cost[2].
		int value = (configCounsellorData.cost[1] - itemNum) * configCounsellorData.cost[3];
		GameData.SetItemNum(num, GameData.GetItemNum(num) - value);
		int num2 = configCounsellorData.cost[0];
		// A cost[0] of 0 means there is no fragment item to clear.
		if (num2 != 0)
		{
			GameData.SetItemNum(num2, 0);
		}
		// Spending is recorded only for currency ids 2 and 1, the same ids PurchaseBuy maps to the
		// Gold and Diamond shop types.
		if (num == 2)
		{
			GameData.TaskAddSpendGold(value);
			PluginRequest.Instance.ConsumeItem("2", "金币", value, "角色购买");
		}
		else if (num == 1)
		{
			GameData.TaskAddSpendDiamond(value);
			PluginRequest.Instance.ConsumeItem("1", "钻石", value, "角色购买");
		}
		GameData.SucceedCreateCounsellor(this.curSelectCounsellorId);
	}
	/// <summary>
	/// Same settlement as RewardForBuyCounsellor but for an upgrade. The cost comes from the next
	/// level's config, and the window is redrawn once the level is raised.
	/// </summary>
	public void RewardForCounsellorLevelUp(ConfigPurchaseData data)
	{
		SingletonWindow<RewardWindow>.Instance.Open(3, null, ConfigMultilingualDataMgr.Get(22).value, string.Empty);
		CounsellorData counsellorData = GameData.FindCounsellor(this.curSelectCounsellorId);
		ConfigCounsellorData configCounsellorData;
		if (counsellorData != null)
		{
			configCounsellorData = ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId, counsellorData.level + 1);
		}
		else
		{
			configCounsellorData = ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId, 1);
		}
		int num = configCounsellorData.cost[2];
		int value = (configCounsellorData.cost[1] - GameData.GetItemNum(configCounsellorData.cost[0])) * configCounsellorData.cost[3];
		int num2 = configCounsellorData.cost[0];
		GameData.SetItemNum(num, GameData.GetItemNum(num) - value);
		if (num2 != 0)
		{
			GameData.SetItemNum(num2, 0);
		}
		if (num == 2)
		{
			GameData.TaskAddSpendGold(value);
			PluginRequest.Instance.ConsumeItem("2", "金币", value, "军师升星");
		}
		else if (num == 1)
		{
			GameData.TaskAddSpendDiamond(value);
			PluginRequest.Instance.ConsumeItem("1", "钻石", value, "军师升星");
		}
		GameData.SucceedLevelCounsellor(this.curSelectCounsellorId);
		SingletonWindow<CounsellorWindow>.Instance.Reflesh();
	}
	private void OnDragStart(UnityEngine.GameObject go)
	{
		this._dragStartPos = Input.mousePosition;
	}
	/// <summary>
	/// Swipes shorter than 20 pixels horizontally are ignored. A leftward swipe shows the next page
	/// and a rightward one the previous: start x 300 and end x 250 give -50, which calls OnRight.
	/// </summary>
	private void OnDragEnd(UnityEngine.GameObject go)
	{
		float num = Input.mousePosition.x - this._dragStartPos.x;
		if (Mathf.Abs(num) > 20f)
		{
			if (num < 0f)
			{
				this.OnRight();
			}
			else
			{
				this.OnLeft();
			}
		}
	}
	/// <summary>
	/// Steps back one page with wrap-around: with maxPage 3, page 0 becomes -1, then 2, and 2 % 3
	/// stays 2.
	/// </summary>
	private void OnLeft()
	{
		this.indexPage--;
		if (this.indexPage < 0)
		{
			this.indexPage += this.maxPage;
		}
		this.indexPage %= this.maxPage;
		for (int i = 0; i < this.counsellor.transform.childCount; i++)
		{
			Transform child = this.counsellor.transform.GetChild(i);
			child.gameObject.SetActive(i == this.indexPage);
		}
	}
	/// <summary>
	/// Steps forward with wrap-around: with maxPage 3, page 2 becomes 3 % 3 = 0. Only the new page
	/// is active afterwards; the selection highlight does not move.
	/// </summary>
	private void OnRight()
	{
		this.indexPage++;
		this.indexPage %= this.maxPage;
		for (int i = 0; i < this.counsellor.transform.childCount; i++)
		{
			Transform child = this.counsellor.transform.GetChild(i);
			child.gameObject.SetActive(i == this.indexPage);
		}
	}
	/// <summary>
	/// Every share click follows the same steps: show the share panel, hide the button background,
	/// pick a random tip, and mark the pending share reward as Type_OtherShare before the capture
	/// coroutine starts.
	/// </summary>
	private void OnClickShareQzone(UnityEngine.GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		this.share.SetActive(true);
		this.bg.SetActive(false);
		// Kept in curTipId so the coroutine sends the same tip text that the screenshot shows.
		this.curTipId = Utils.Rnd(101, 103);
		this.lb_tips.text = ConfigMultilingualDataMgr.Get(this.curTipId).value;
		PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_OtherShare;
		base.StartCoroutine(this.QzoneUploadPNG());
	}
	private void OnClickShareQQ(UnityEngine.GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		this.share.SetActive(true);
		this.bg.SetActive(false);
		this.curTipId = Utils.Rnd(101, 103);
		this.lb_tips.text = ConfigMultilingualDataMgr.Get(this.curTipId).value;
		PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_OtherShare;
		base.StartCoroutine(this.QQUploadPNG());
	}
	private void OnClickShareFriend(UnityEngine.GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		this.share.SetActive(true);
		this.bg.SetActive(false);
		this.curTipId = Utils.Rnd(101, 103);
		this.lb_tips.text = ConfigMultilingualDataMgr.Get(this.curTipId).value;
		PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_OtherShare;
		base.StartCoroutine(this.WXMomentUploadPNG());
	}
	private void OnClickShareWX(UnityEngine.GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		this.share.SetActive(true);
		this.bg.SetActive(false);
		this.curTipId = Utils.Rnd(101, 103);
		this.lb_tips.text = ConfigMultilingualDataMgr.Get(this.curTipId).value;
		PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_OtherShare;
		base.StartCoroutine(this.WXUploadPNG());
	}
	/// <summary>
	/// Waits for the end of the frame so ReadPixels copies the finished frame with the share panel
	/// showing. The PNG is saved to a fixed file under persistentDataPath, replacing any previous
	/// one. The panels are then restored and the plugin share is called.
	/// </summary>
	private System.Collections.IEnumerator QQUploadPNG()
	{
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0f, 0f, (float)width, (float)height), 0, 0);
		tex.Apply();
		byte[] bytes = tex.EncodeToPNG();
		// The texture is not needed after encoding, so it is destroyed to release it.
		UnityEngine.Object.Destroy(tex);
		string filename = Application.persistentDataPath + "/Screenshot.png";
		System.IO.File.WriteAllBytes(filename, bytes);
		UnityEngine.Debug.Log(string.Format("截屏了一张照片: {0}", filename));
		this.share.SetActive(false);
		this.bg.SetActive(true);
		PluginRequest.Instance.OnQQShare(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(this.curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
		yield break;
	}
	/// <summary>
	/// Same capture as QQUploadPNG, sent through OnWechatShare.
	/// </summary>
	private System.Collections.IEnumerator WXUploadPNG()
	{
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0f, 0f, (float)width, (float)height), 0, 0);
		tex.Apply();
		byte[] bytes = tex.EncodeToPNG();
		UnityEngine.Object.Destroy(tex);
		string filename = Application.persistentDataPath + "/Screenshot.png";
		System.IO.File.WriteAllBytes(filename, bytes);
		UnityEngine.Debug.Log(string.Format("截屏了一张照片: {0}", filename));
		this.share.SetActive(false);
		this.bg.SetActive(true);
		PluginRequest.Instance.OnWechatShare(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(this.curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
		yield break;
	}
	/// <summary>
	/// Same capture as QQUploadPNG, sent through OnQQzoneShare.
	/// </summary>
	private System.Collections.IEnumerator QzoneUploadPNG()
	{
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0f, 0f, (float)width, (float)height), 0, 0);
		tex.Apply();
		byte[] bytes = tex.EncodeToPNG();
		UnityEngine.Object.Destroy(tex);
		string filename = Application.persistentDataPath + "/Screenshot.png";
		System.IO.File.WriteAllBytes(filename, bytes);
		UnityEngine.Debug.Log(string.Format("截屏了一张照片: {0}", filename));
		this.share.SetActive(false);
		this.bg.SetActive(true);
		PluginRequest.Instance.OnQQzoneShare(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(this.curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
		yield break;
	}
	/// <summary>
	/// Same capture as QQUploadPNG, sent through OnWechatMoments.
	/// </summary>
	private System.Collections.IEnumerator WXMomentUploadPNG()
	{
		yield return new WaitForEndOfFrame();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		tex.ReadPixels(new Rect(0f, 0f, (float)width, (float)height), 0, 0);
		tex.Apply();
		byte[] bytes = tex.EncodeToPNG();
		UnityEngine.Object.Destroy(tex);
		string filename = Application.persistentDataPath + "/Screenshot.png";
		System.IO.File.WriteAllBytes(filename, bytes);
		UnityEngine.Debug.Log(string.Format("截屏了一张照片: {0}", filename));
		this.share.SetActive(false);
		this.bg.SetActive(true);
		PluginRequest.Instance.OnWechatMoments(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(this.curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
		yield break;
	}
	/// <summary>
	/// Closes the popup only once its eff child exists, so a click while the effect is still
	/// loading does nothing. After closing it restores the back button and top bar and redraws.
	/// </summary>
	private void OnClickTipMask(UnityEngine.GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		Transform transform = this.couTip.transform.Find("eff");
		if (transform == null)
		{
			return;
		}
		this.couTip.SetActive(false);
		this.BtnBack.SetActive(true);
		SingletonWindow<MainFrameTopWindow>.Instance.Open();
		SingletonWindow<MainFrameTopWindow>.Instance.SwitchToMainStyle(false);
		this.Reflesh();
	}
	public void OnClickBack(UnityEngine.GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		this.Close();
	}
	/// <summary>
	/// Routes a press by ownership and acquisition way. Unowned counsellors use the level 1 config.
	/// Owned ones use the next level's config, which exists because the button is hidden at max
	/// level.
	/// </summary>
	private void OnClickBuy(UnityEngine.GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		CounsellorData counsellorData = GameData.FindCounsellor(this.curSelectCounsellorId);
		bool flag = counsellorData == null;
		ConfigCounsellorData configCounsellorData = null;
		if (counsellorData != null)
		{
			configCounsellorData = ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId, counsellorData.level);
		}
		else
		{
			configCounsellorData = ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId, 1);
		}
		if (flag)
		{
			ConfigCounsellorData.Way way = configCounsellorData.GetWay();
			if (ConfigCounsellorData.Way.Buy == way)
			{
				// Buy way: pay cost[1] of currency cost[0]; fid 0 means there is no fragment item
				// to clear afterwards.
				CounsellorWindow.PurchaseBuy(this.curSelectCounsellorId, configCounsellorData.cost[0], configCounsellorData.cost[1], 0);
			}
			else if (ConfigCounsellorData.Way.Fragment == way)
			{
				Utils.Find(this.BuyBtn, "Label").SetActive(true);
				Utils.Find(this.BuyBtn, "icon").SetActive(true);
				Utils.Find(this.BuyBtn, "Detail").SetActive(true);
				Utils.Find(this.BuyBtn, "Label2").SetActive(true);
				Utils.Find(this.BuyBtn, "Label2").SetActive(false);
				Utils.Find<UISprite>(this.BuyBtn, "icon").spriteName = ConfigItemDataMgr.Get(configCounsellorData.cost[0]).icon;
				Utils.Find<UILabel>(this.BuyBtn, "Label").text = ConfigMultilingualDataMgr.Get(2002).value;
				Utils.Find<UILabel>(this.BuyBtn, "Detail").text = string.Format("{0}/{1}", GameData.GetItemNum(configCounsellorData.cost[0]), configCounsellorData.cost[1]);
				// With enough fragments they are spent directly. Otherwise the shortfall is priced
				// as in RewardForBuyCounsellor and paid in currency cost[2], and cost[0] is passed
				// as fid so the fragments are cleared once payment succeeds.
				int itemNum = GameData.GetItemNum(configCounsellorData.cost[0]);
				if (itemNum < configCounsellorData.cost[1])
				{
					int fid = configCounsellorData.cost[2];
					int value = (configCounsellorData.cost[1] - itemNum) * configCounsellorData.cost[3];
					CounsellorWindow.PurchaseBuy(this.curSelectCounsellorId, fid, value, configCounsellorData.cost[0]);
				}
				else
				{
					GameData.SetItemNum(configCounsellorData.cost[0], itemNum - configCounsellorData.cost[1]);
					GameData.SucceedCreateCounsellor(this.curSelectCounsellorId);
				}
			}
			else if (ConfigCounsellorData.Way.Gift == way)
			{
				// Gift way: cost[0] selects the default gift data, and the gift window opens only
				// if its CheckOpen accepts it.
				GiftBagWindow.GiftDefaultData giftDefaultDataById = ConfigGiftDefaultDataMgr.GetGiftDefaultDataById(configCounsellorData.cost[0]);
				if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(giftDefaultDataById))
				{
					SingletonWindow<GiftBagWindow>.Instance.Open(null);
				}
			}
		}
		else
		{
			configCounsellorData = ConfigCounsellorDataMgr.Get(this.curSelectCounsellorId, counsellorData.level + 1);
			ConfigCounsellorData.Way way2 = configCounsellorData.GetWay();
			if (ConfigCounsellorData.Way.Buy == way2)
			{
				CounsellorWindow.PurchaseLevel(this.curSelectCounsellorId, configCounsellorData.cost[0], configCounsellorData.cost[1], 0);
			}
			else if (ConfigCounsellorData.Way.Fragment == way2)
			{
				int itemNum2 = GameData.GetItemNum(configCounsellorData.cost[0]);
				if (itemNum2 < configCounsellorData.cost[1])
				{
					int fid2 = configCounsellorData.cost[2];
					int value2 = (configCounsellorData.cost[1] - itemNum2) * configCounsellorData.cost[3];
					CounsellorWindow.PurchaseLevel(this.curSelectCounsellorId, fid2, value2, configCounsellorData.cost[0]);
				}
				else
				{
					GameData.SetItemNum(configCounsellorData.cost[0], itemNum2 - configCounsellorData.cost[1]);
					GameData.SucceedLevelCounsellor(this.curSelectCounsellorId);
				}
			}
			else if (ConfigCounsellorData.Way.Gift == way2)
			{
				// Upgrades through a gift are not supported here; only an error is logged.
				Logger.Error("逻辑错误");
			}
		}
	}
	/// <summary>
	/// Confirms and pays for an unlock. The balance num is read before the dialog opens, and that
	/// earlier value is what the confirm handler compares. If it covers the cost, the cost is
	/// deducted, fid cleared and the counsellor created; otherwise a purchase or shop prompt
	/// follows.
	/// </summary>
	private static void PurchaseBuy(int _counsellorId, int costItemId, int costItemNum, int fid)
	{
		int num = 0;
		num = GameData.GetItemNum(costItemId);
		int _counsellorId2 = _counsellorId;
		string tag = string.Empty;
		TextPicture_UILabel.ReplaceItemId(costItemId, ref tag);
		ConfigTipsData configTipsData = ConfigTipsDataMgr.Get(10058);
		MessageBox.Open(configTipsData.caption, string.Format(configTipsData.content, costItemNum, tag).Replace("\\n", "\n"), ConfigMultilingualDataMgr.Get(22).value, ConfigMultilingualDataMgr.Get(23).value, MessageBox.Mode.OkCancel, delegate(Array arr)
		{
			// Only currency ids 2 and 1 have a top-up path; any other currency with a shortfall
			// just closes the dialog.
			if (num < costItemNum)
			{
				if (costItemId == 2)
				{
					// Looks up a bound purchase sized for the missing amount; a key of 0 means
					// none was found.
					int key = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(costItemId, costItemNum - num);
					ConfigPurchaseData configPurchaseData = ConfigPurchaseDataMgr.Get(key);
					// The direct purchase offer needs bind time to be active, a nonzero key, a
					// found purchase entry and GameDef.PlatformId 6. Even then it shows only when
					// sdk_logic is 0, otherwise nothing happens. If any of the first checks fails,
					// the shop prompt is shown instead.
					if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds) && key != 0 && configPurchaseData != null && GameDef.PlatformId == 6)
					{
						configTipsData = ConfigTipsDataMgr.Get(10025);
						if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
						{
							MessageBox.Open(configTipsData.caption, string.Format(configTipsData.content, configPurchaseData.name, configPurchaseData.price / 100, configPurchaseData.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", configPurchaseData.price / 100), null, MessageBox.Mode.Ok, delegate(Array o)
							{
								// The chosen entry and the Action_BuyCounsellor marker are stored
								// on shared objects before Purchase starts.
								ConfigPurchaseDataMgr.CurPurchaseData = configPurchaseData;
								PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyCounsellor;
								PluginRequest.Instance.Purchase(configPurchaseData, string.Empty);
							}, null, delegate
							{
							}, 0);
						}
					}
					else
					{
						// Without a bound purchase, the confirm opens the shop on the gold tab,
						// switching tabs if the shop is already open.
						configTipsData = ConfigTipsDataMgr.Get(10008);
						MessageBox.Open(configTipsData.caption, configTipsData.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate(Array o)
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
				else if (costItemId == 1)
				{
					int key = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(costItemId, costItemNum - num);
					ConfigPurchaseData configPurchaseData = ConfigPurchaseDataMgr.Get(key);
					if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds) && key != 0 && configPurchaseData != null && GameDef.PlatformId == 6)
					{
						configTipsData = ConfigTipsDataMgr.Get(10024);
						if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
						{
							MessageBox.Open(configTipsData.caption, string.Format(configTipsData.content, configPurchaseData.name, configPurchaseData.price / 100, configPurchaseData.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", configPurchaseData.price / 100), null, MessageBox.Mode.Ok, delegate(Array o)
							{
								ConfigPurchaseDataMgr.CurPurchaseData = configPurchaseData;
								PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyCounsellor;
								PluginRequest.Instance.Purchase(configPurchaseData, string.Empty);
							}, null, delegate
							{
							}, 0);
						}
					}
					else
					{
						configTipsData = ConfigTipsDataMgr.Get(10013);
						MessageBox.Open(configTipsData.caption, configTipsData.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate(Array o)
						{
							if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
							{
								SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
							}
							else if (SingletonWindow<ShopWindow>.Instance != null)
							{
								SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Diamond, null, false);
							}
						}, null, null);
					}
				}
			}
			else
			{
				// Paid in full: deduct the cost, clear the fragment item when one was given,
				// record the gold or diamond spend, then create the counsellor.
				GameData.SetItemNum(costItemId, num - costItemNum);
				if (fid != 0)
				{
					GameData.SetItemNum(fid, 0);
				}
				if (costItemId == 2)
				{
					GameData.TaskAddSpendGold(costItemNum);
					PluginRequest.Instance.ConsumeItem("2", "金币", costItemNum, "角色购买");
				}
				else if (costItemId == 1)
				{
					GameData.TaskAddSpendDiamond(costItemNum);
					PluginRequest.Instance.ConsumeItem("1", "钻石", costItemNum, "角色购买");
				}
				GameData.SucceedCreateCounsellor(_counsellorId2);
			}
		}, null, null, 0);
	}
	/// <summary>
	/// Same confirm-and-pay flow as PurchaseBuy, but for upgrades. It uses its own tip entry, marks
	/// external purchases with Action_CounsellorLevelUp, and on success raises the level and
	/// redraws the window.
	/// </summary>
	private static void PurchaseLevel(int _counsellorId, int costItemId, int costItemNum, int fid)
	{
		int num = 0;
		num = GameData.GetItemNum(costItemId);
		int _counsellorId2 = _counsellorId;
		string tag = string.Empty;
		TextPicture_UILabel.ReplaceItemId(costItemId, ref tag);
		ConfigTipsData configTipsData = ConfigTipsDataMgr.Get(10062);
		MessageBox.Open(configTipsData.caption, string.Format(configTipsData.content, costItemNum, tag).Replace("\\n", "\n"), ConfigMultilingualDataMgr.Get(22).value, ConfigMultilingualDataMgr.Get(23).value, MessageBox.Mode.OkCancel, delegate(Array arr)
		{
			if (num < costItemNum)
			{
				if (costItemId == 2)
				{
					int key = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(costItemId, costItemNum - num);
					ConfigPurchaseData configPurchaseData = ConfigPurchaseDataMgr.Get(key);
					if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds) && key != 0 && configPurchaseData != null && GameDef.PlatformId == 6)
					{
						configTipsData = ConfigTipsDataMgr.Get(10025);
						if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
						{
							MessageBox.Open(configTipsData.caption, string.Format(configTipsData.content, configPurchaseData.name, configPurchaseData.price / 100, configPurchaseData.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", configPurchaseData.price / 100), null, MessageBox.Mode.Ok, delegate(Array o)
							{
								ConfigPurchaseDataMgr.CurPurchaseData = configPurchaseData;
								PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_CounsellorLevelUp;
								PluginRequest.Instance.Purchase(configPurchaseData, string.Empty);
							}, null, delegate
							{
							}, 0);
						}
					}
					else
					{
						configTipsData = ConfigTipsDataMgr.Get(10008);
						MessageBox.Open(configTipsData.caption, configTipsData.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate(Array o)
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
				else if (costItemId == 1)
				{
					int key = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(costItemId, costItemNum - num);
					ConfigPurchaseData configPurchaseData = ConfigPurchaseDataMgr.Get(key);
					if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds) && key != 0 && configPurchaseData != null && GameDef.PlatformId == 6)
					{
						configTipsData = ConfigTipsDataMgr.Get(10024);
						if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
						{
							MessageBox.Open(configTipsData.caption, string.Format(configTipsData.content, configPurchaseData.name, configPurchaseData.price / 100, configPurchaseData.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", configPurchaseData.price / 100), null, MessageBox.Mode.Ok, delegate(Array o)
							{
								ConfigPurchaseDataMgr.CurPurchaseData = configPurchaseData;
								PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_CounsellorLevelUp;
								PluginRequest.Instance.Purchase(configPurchaseData, string.Empty);
							}, null, delegate
							{
							}, 0);
						}
					}
					else
					{
						configTipsData = ConfigTipsDataMgr.Get(10013);
						MessageBox.Open(configTipsData.caption, configTipsData.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate(Array o)
						{
							if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
							{
								SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
							}
							else if (SingletonWindow<ShopWindow>.Instance != null)
							{
								SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Diamond, null, false);
							}
						}, null, null);
					}
				}
			}
			else
			{
				GameData.SetItemNum(costItemId, num - costItemNum);
				if (fid != 0)
				{
					GameData.SetItemNum(fid, 0);
				}
				if (costItemId == 2)
				{
					GameData.TaskAddSpendGold(costItemNum);
				}
				else if (costItemId == 1)
				{
					GameData.TaskAddSpendDiamond(costItemNum);
				}
				// The redraw after the level rises makes the button show the following level's
				// cost, or the max-level marker.
				GameData.SucceedLevelCounsellor(_counsellorId2);
				SingletonWindow<CounsellorWindow>.Instance.Reflesh();
			}
		}, null, null, 0);
	}
	/// <summary>
	/// The clicked object is the icon; its grandparent is the item named by counsellor id. That
	/// item becomes the selection and receives the highlight, then the detail panel is redrawn.
	/// </summary>
	private void OnClickItem(UnityEngine.GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		int num = int.Parse(go.transform.parent.parent.gameObject.name);
		this.curSelectItemTr.Find("scale/kg").gameObject.SetActive(false);
		this.curSelectItemTr = go.transform.parent.parent;
		this.curSelectItemTr.Find("scale/kg").gameObject.SetActive(true);
		this.curSelectCounsellorId = num;
		this.RefleshSelectCounsellor();
	}
	/// <summary>
	/// Subscribes or unsubscribes both game events. Removal works with a new delegate instance
	/// because delegates compare equal by target and method.
	/// </summary>
	private void RegisterCb(bool register)
	{
		if (register)
		{
			GameAction.counsellorChangeAction += new Action(this.CounsellorChangeCb);
			GameAction.itemChangeAction += new Action<int, int>(this.ItemChange);
		}
		else
		{
			GameAction.counsellorChangeAction -= new Action(this.CounsellorChangeCb);
			GameAction.itemChangeAction -= new Action<int, int>(this.ItemChange);
		}
	}
	/// <summary>
	/// Any counsellor change redraws the whole window.
	/// </summary>
	private void CounsellorChangeCb()
	{
		this.Reflesh();
	}
	/// <summary>
	/// Wnd is null while the window is not loaded, so nothing is redrawn then. Otherwise only
	/// changes to item ids 22 to 28 trigger a redraw.
	/// </summary>
	private void ItemChange(int itemId, int num)
	{
		if (this.Wnd == null)
		{
			return;
		}
		if (itemId >= 22 && itemId <= 28)
		{
			this.Reflesh();
		}
	}
}
