/*
 * Top-left main-menu cluster: it binds click handlers that open sub-windows, slides a collapsible
 * button list with a pair of TweenPosition components, and drives the tanhao badges. A switch
 * click picks tween 0 or 1 by isUp and sets isMoving. The tween's onFinished calls TweenEnd, which
 * flips isUp, clears isMoving and turns the arrow. Reflesh recomputes the badges from sign data,
 * and Up lets callers send the list back to the isUp state.
 */
using UnityEngine;

public class MainWindow_Btns_TL : DialogBase {

	/// <summary>
	/// Set when a slide starts and cleared in TweenEnd, so switch clicks made while a tween is
	/// running are dropped.
	/// </summary>
	private bool isMoving = false;
	private GameObject BTNSwitch;
	private GameObject BTNSign;
	private GameObject BTNSetting;
	private GameObject BTNKefu;
	private GameObject BTNQuit;
	private GameObject BTNExchange;
	private GameObject BTNHeroset;
	private GameObject BTNAbout;
	private GameObject Down;
	private GameObject TanhouSwitch;
	private GameObject TanhouSign;
	private GameObject TanhouKefu;
	private GameObject TanhouSetting;
	private GameObject TanhouRank;
	private GameObject TanhouQuit;
	private UISprite sprite;

	public MainWindow_Btns_TL(GameObject go)
		: base(go) {
		sprite = Find<UISprite>("Down/Sub/Sprite");
		BTNSwitch = Find("Switch/BTN-Switch");
		BTNSign = Find("Down/Sub/Grid/BTN-Sign");
		BTNSetting = Find("Down/Sub/Grid/BTN-Set");
		BTNKefu = Find("Down/Sub/Grid/BTN-Kefu");
		BTNQuit = Find("Down/Sub/Grid/BTN-Quit");
		BTNExchange = Find("Down/Sub/Grid/BTN-Exchange");
		BTNAbout = Find("Down/Sub/Grid/BTN-About");
		BTNHeroset = Find("BTN-heroset");
		Register(BTNSwitch).onClick = OnClickSwitch;
		Register(BTNSign).onClick = OnClickSign;
		Register(BTNSetting).onClick = OnClickSetting;
		Register(BTNKefu).onClick = OnClickKefu;
		Register(BTNQuit).onClick = OnClickQuit;
		Register(BTNExchange).onClick = OnClickExchange;
		Register(BTNHeroset).onClick = OnClickHeroSet;
		Register(BTNAbout).onClick = OnClickKefu;

		Down = Find("Down/Sub");
		TweenPosition[] tweens = Down.GetComponents<TweenPosition>();
		if (tweens.Length > 0) {
			// Both slide tweens report to TweenEnd, so whichever direction finishes, isUp flips
			// once per slide.
			Down.GetComponents<TweenPosition>()[0].onFinished.Add(new EventDelegate(TweenEnd));

			Down.GetComponents<TweenPosition>()[1].onFinished.Add(new EventDelegate(TweenEnd));

		}
		SingletonWindow<MainWindow>.Instance.AddMoveWidget(panel.GetComponent<MoveWidget>());

		TanhouSwitch = Find("Switch/taohao");
		TanhouSign = Find("Down/Sub/Grid/BTN-Sign/tanhao");
		TanhouSetting = Find("Down/Sub/Grid/BTN-Set/tanhao");
		TanhouKefu = Find("Down/Sub/Grid/BTN-Kefu/tanhao");
		TanhouQuit = Find("Down/Sub/Grid/BTN-Quit/tanhao");

		// On this channel the quit button is hidden and the list background sprite is set to
		// height 478.
		if (GameDef.PlatformId == (int)ChannelDef.Channel_JalsaLor_Android_Id) {
			BTNQuit.SetActive(false);
			sprite.height = 478;
		}
	}

	#region 按钮点击

	private void OnClickExchange(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		GameAction.CallMainMenuSubWindowBtnClickAction();
		// Exchange needs a synchronized clock; otherwise only a tip is shown.
		if ( Singleton<Clock>.Instance.IsTimeSynchronized() ) {
			SingletonWindow<ExchangeWindow>.Instance.Open();
		} else {
			TipsWindow.Open("请检查网络连接是否正常");
		}
	}

	private void OnClickQuit(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		GameAction.CallMainMenuSubWindowBtnClickAction();
		PluginRequest.Instance.ExitGame();
	}

    public void OnClickHeroSet(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        GameAction.CallMainMenuSubWindowBtnClickAction();
        SingletonWindow<HeroSetWindow>.Instance.Open();

        HeroBtnEff(true);
    }

	private void OnClickSetting(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		GameAction.CallMainMenuSubWindowBtnClickAction();
		SingletonWindow<SettingWindow>.Instance.Open();
	}

	private void OnClickKefu(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		GameAction.CallMainMenuSubWindowBtnClickAction();
		SingletonWindow<KefuWindow>.Instance.Open();
	}

	private void OnClickTask(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		GameAction.CallMainMenuSubWindowBtnClickAction();
		SingletonWindow<TaskWindow>.Instance.Open();

	}

	private void OnClickSign(GameObject go) {
		AudioManager.PlayBtnClickSnd();
		GameAction.CallMainMenuSubWindowBtnClickAction();

		// Unlike Exchange, an unsynchronized clock sends a time-sync request instead of showing a
		// tip, and the window is not opened on this click.
		if ( Singleton<Clock>.Instance.IsTimeSynchronized() ) {
			SingletonWindow<NewSignGiftWindow>.Instance.Open();
		} else {
			SendAgent.SendSyncTimeReq();
		}
	}

	private void OnClickSwitch(GameObject go) {
		if ( isMoving == true ) {
			return;
		}

		AudioManager.PlayBtnClickSnd();
		isMoving = true;
		// Tween 0 runs while isUp is true and tween 1 otherwise; ResetToBeginning replays it from
		// its start each time.
		TweenPosition tween = Down.GetComponents<TweenPosition>()[isUp ? 0 : 1];
		tween.ResetToBeginning();
		tween.enabled = true;

		// The hero-set button moves along with the list and uses the same index choice as the list
		// tween.
		HeroBtnEff(isUp);
	}

	#endregion

	#region 主菜单动画

	private bool isUp = true;

	private void TweenEnd() {
		bool temp = true;
		isUp = !isUp;
		isMoving = false;
		// The arrow child is rotated 180 degrees on Y when isUp and 0 otherwise.
		BTNSwitch.transform.GetChild(0).localEulerAngles = isUp ? new Vector3(0, 180, 0) : new Vector3(0, 0, 0);
		TanhouSwitch.SetActive(isUp == temp);
	}

	#endregion

	private void RefleshTaoHao() {
		bool temp = GameMgr.DiffDay(GameData.signData.Login_Reward_TimeStamp) > 0;
		bool shareFree = false;
		bool service = false;
		bool quit = false;
		TanhouSign.SetActive(temp);
		TanhouSetting.SetActive(shareFree);
		TanhouKefu.SetActive(service);
		TanhouQuit.SetActive(quit);


		// The switch badge shows if any sub-button badge is on; with the other three fixed at
		// false, it follows only the sign badge.
		TanhouSwitch.transform.GetChild(0).gameObject.SetActive(shareFree || quit || temp || service);
	}
    public void Reflesh() {
		RefleshTaoHao();
	}

    public void Up()
    {
        // Reuses the switch click path, which ignores its argument; if a slide is already running,
        // the call does nothing.
        if (!isUp)
        {
            OnClickSwitch(null);
        }
    }

	public void OnExitGame() {

	}

	public void HeroBtnEff(bool active) {
		// Expects at least two TweenPosition components on the hero-set button; true plays the
		// first and false the second.
		TweenPosition tween = BTNHeroset.GetComponents<TweenPosition>()[active ? 0 : 1];
		tween.ResetToBeginning();
		tween.enabled = true;
	}
}
