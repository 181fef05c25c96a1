/*
 * Shows a purchase box being opened. OpenByBoxId sets box_id before Open, so the Refresh that runs
 * on activation reads the new id. Refresh adds the first reward of each reward group to the
 * player's data. It then builds one hidden icon per reward from a template and starts a timed
 * animation that swaps the closed box for the open one and spreads the icons in a row. The confirm
 * button does nothing until that animation ends. Confirming closes the window and destroys the
 * spawned icons, so the next opening starts from an empty list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class LuckyBoxWindow : SingletonWindow<LuckyBoxWindow>
{
	private GameObject btn_sure;
	private GameObject box_close;
	private GameObject itemPrefab;
	private GameObject itemTarget;
	private GameObject open_effect;
	private GameObject box_open;
	/// <summary>
	/// Icon copies spawned by Refresh for the current box; OnClickSure destroys them and clears
	/// this list.
	/// </summary>
	private List<GameObject> objs = new List<GameObject>();
	private int box_id;
	/// <summary>
	/// Reset to false on each activation and set true only at the end of ShowBoxAnimation;
	/// OnClickSure returns early while it is false.
	/// </summary>
	private bool isAnimator = false;

	public LuckyBoxWindow() : base(WindowDef.LayerType.Message1)
	{
		
	}
	
	public override string Bundle
	{
		get { return "LuckyBoxWindow"; }
	}
	
	public void OpenByBoxId(int boxId)
	{
		box_id = boxId;
		Open();
	}

	protected override void OnStart()
	{
		base.OnStart();
		
		box_close = Find("AnchorCenter/box_close");
		box_open = Find("AnchorCenter/box_open");
		btn_sure = Find("AnchorCenter/btn_sure");
		itemPrefab = Find("AnchorCenter/icon");
		itemTarget = Find("AnchorCenter");
		open_effect = Find("AnchorCenter/ui_boxopen_effect03");

		Register(btn_sure).onClick = OnClickSure;
	}
	
	protected override void OnActive(bool active)
	{
		base.OnActive(active);
		
		if (active) {
			AudioManager.PlayWindowOpenSnd();
			Refresh();
			isAnimator = false;
		}
	}
	
	private void Refresh()
	{
		box_open.SetActive (false);
		btn_sure.SetActive (false);
		box_close.SetActive (true);
		// Both box sprites come from the purchase config icon name, the open one with an "_open"
		// suffix, so an icon named box_a also needs a sprite named box_a_open.
		box_close.GetComponent<UISprite> ().spriteName = ConfigPurchaseDataMgr.Get (box_id).icon;
		box_close.GetComponent<UISprite> ().MakePixelPerfect ();
		box_open.GetComponent<UISprite> ().spriteName = string.Format ("{0}_open", ConfigPurchaseDataMgr.Get (box_id).icon);
		box_open.GetComponent<UISprite> ().MakePixelPerfect ();
		
		TweenRotation tween = box_close.GetComponent<TweenRotation> ();
		tween.ResetToBeginning ();
		tween.PlayForward ();
		
		// Only these four box ids show the opening effect; OnClickSure hides it again.
		if (box_id == 40060800 || box_id == 40070800) {
			open_effect.SetActive (true);
		} else if (box_id == 40060801 || box_id == 40070801) {
			open_effect.SetActive (true);
		}
		
		ConfigPurchaseData purchaseData = ConfigPurchaseDataMgr.Get (box_id);
		List<ItemData> items = new List<ItemData> ();
		// Only the first reward of each group is taken and empty groups are skipped, so three
		// groups with one empty yield two icons; items are added to GameData here, before any
		// animation plays.
		for (int i = 0; i < purchaseData.reward_group_id.Length; i++) {
			List<ConfigPurchaseReward> purchaseRewards = ConfigPurchaseRewardMgr.GetPurchaseRewardDatas (purchaseData.reward_group_id [i]);
			if (purchaseRewards != null && purchaseRewards.Count > 0) {
				items.Add (new ItemData (purchaseRewards [0].item_id, purchaseRewards [0].item_num));
				GameData.AddItem (purchaseRewards [0].item_id, purchaseRewards [0].item_num);
				PluginRequest.Instance.GetItem (purchaseRewards [0].item_id.ToString(), ConfigItemDataMgr.Get (purchaseRewards [0].item_id).name, purchaseRewards [0].item_num, "开启宝箱获得");
			}
		}
		
		for (int i = 0; i < items.Count; i++) {
			// Copies start hidden at the centre; ShowBoxAnimation reveals and moves them.
			GameObject go = Utils.Instantiate (itemPrefab, itemTarget.transform, false);
			go.transform.localPosition = Vector3.zero;
			go.SetActive(false);
			go.GetComponent<UISprite>().spriteName = ConfigItemDataMgr.Get(items[i].id).icon;
			Utils.Find<UILabel>(go,"num").text = string.Format("{0}",items[i].num);
			Utils.Find<UILabel>(go,"name").text = ConfigItemDataMgr.Get(items[i].id).name;
			objs.Add(go);
		}
		// The template itself stays hidden so only the copies appear.
		itemPrefab.SetActive (false);
		StartCoroutine (ShowBoxAnimation());
	}
	
	/// <summary>
	/// Waits one second while the closed box rotates, then swaps in the open sprite with a sound,
	/// fades and slides it, and fades each icon in while moving it to y 260 over half a second. The
	/// x formula centres the row with 150 units between icons: for three icons it gives -150, 0 and
	/// 150. After one more second the confirm button appears and clicks are accepted.
	/// </summary>
	IEnumerator ShowBoxAnimation(){
		yield return new WaitForSeconds (1f);
		box_open.SetActive (true);
		box_close.SetActive (false);
		AudioManager.PlayAudio (6);
		
		TweenAlpha tweenAlpha = box_open.GetComponent<TweenAlpha> ();
		tweenAlpha.ResetToBeginning ();
		tweenAlpha.PlayForward ();
		
		TweenPosition tweenPosition = box_open.GetComponent<TweenPosition> ();
		tweenPosition.ResetToBeginning ();
		tweenPosition.PlayForward ();
		
		for (int i = 0; i < objs.Count; i++) {
			objs[i].SetActive(true);
			TweenAlpha item_tweenAlpha = objs[i].GetComponent<TweenAlpha> ();
			item_tweenAlpha.ResetToBeginning ();
			item_tweenAlpha.PlayForward ();
			objs[i].transform.DOLocalMove(new Vector3(-75*(objs.Count-1) + i*150,260,0),0.5f,false);
		}
		
		yield return new WaitForSeconds (1f);
		btn_sure.SetActive (true);
		isAnimator = true;
	}
	
	public void OnClickSure(GameObject go)
	{
		// Clicks made before the animation finishes are ignored.
		if (!isAnimator) {
			return;
		}
		AudioManager.PlayBtnClickSnd ();
		Close ();
		for (int i = 0; i < objs.Count; i++) {
			GameObject.Destroy(objs[i]);
		}
		objs.Clear ();
		open_effect.SetActive (false);
	}
}
