/*
 * Developer command console: the panel is hidden on construction. OnClickSendGM reads the input as
 * comma-separated tokens, the first naming a command and the rest parsed as integers. Each command
 * writes directly into GameData or its sub-objects, and some then call Reflesh on the main
 * window's top-left or top-right buttons so their badges follow the change. A non-numeric token
 * throws inside the switch and is caught, logged, and the input cleared.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainWindow_GM : DialogBase {

	private UIInput InputGM;
	private GameObject BtnSendGM;

	public MainWindow_GM(GameObject go) : base(go) {
		Init();
	}

	public void Init() {
		panel.SetActive(false);
	}

	private void OnClickSendGM(GameObject go) {
		Logger.Debug("OnClickSendGM");
		if ( InputGM.value.Equals(string.Empty) ) {
			return;
		}
		string[] strs = InputGM.value.Split(',');
		if ( strs.Length < 1 ) {
			return;
		}

		// Any exception from parsing or from the GameData calls ends here; the input is cleared
		// only on failure or an unknown command, so a successful command stays in the box.
		try {
			switch ( strs[0] ) {
				// The plain forms add to the current value and the eq forms overwrite it, so
				// -gold,100 adds 100 while -eqgold,100 sets it to 100.
				case "-gold":{
						if ( strs.Length >= 2 ) {
							GameData.gold += int.Parse(strs[1]);
						}
						break;
					}
				case "-eqgold": {
						if ( strs.Length >= 2 ) {
							GameData.gold = int.Parse(strs[1]);
						}
						break;
					}
				case "-diamond": {
						if ( strs.Length >= 2 ) {
							GameData.diamond += int.Parse(strs[1]);
						}
						break;
					}
				case "-eqdiamond": {
						if ( strs.Length >= 2 ) {
							GameData.diamond = int.Parse(strs[1]);
						}
						break;
					}
				case "-additem": {
						if ( strs.Length > 1 ) {
							List<ItemData> additem = new List<ItemData>();
							// Arguments are read as consecutive integer pairs:
							// -additem,101,5,102,3 gives 5 tokens and (5-1)/2 = 2 pairs, (101,5)
							// and (102,3); an unpaired trailing token is ignored.
							for ( int i = 0; i < (strs.Length - 1) / 2; i++ ) {
								additem.Add(new ItemData(int.Parse(strs[i * 2 + 1]), int.Parse(strs[i * 2 + 2])));
							}
							GameData.AddItem(additem);
						}
						break;
					}
				case "-setitem": {
						if ( strs.Length >= 3 ) {
							GameData.SetItemNum(int.Parse(strs[1]), int.Parse(strs[2]));
						}
						break;
					}
				case "-addplayer": {
						if ( strs.Length >= 2 ) {
							GameData.AddPlayer(int.Parse(strs[1]));
						}
						break;
					}
				case "-removeplayer": {
						if ( strs.Length >= 2 ) {
							// Removal here, and the level change below, are applied only when
							// GetPlayerLevel returns nonzero for that id.
							if ( GameData.GetPlayerLevel(int.Parse(strs[1])) != 0 ) {
								GameData.RemovePlayer(int.Parse(strs[1]));
							}
						}
						break;
					}
				case "-setplayerlevel": {
						if ( strs.Length >= 3 ) {
							if ( GameData.GetPlayerLevel(int.Parse(strs[1])) != 0 ) {
								GameData.SetPlayerLevel(int.Parse(strs[1]), int.Parse(strs[2]));
							}
						}
						break;
					}
				case "-setdungeonstar": {
						if ( strs.Length >= 5 ) {
							GameData.SetDungeonStar(int.Parse(strs[1]), int.Parse(strs[2]), int.Parse(strs[3]), int.Parse(strs[4]));
						}
						break;
					}
				case "-cleardungeonstar": {
						if ( strs.Length >= 1 ) {
							// Sets the dungeon cur value to 0 and then calls CheckDungeon.
							GameData.dungeonData.cur = 0;
							GameData.CheckDungeon();
						}
						break;
					}
				case "-tili": {
						if ( strs.Length >= 2 ) {
							GameData.globalData.tili = int.Parse(strs[1]);
						}
						break;
					}
				case "-task": {
						if ( strs.Length >= 3 ) {
							int taskId = int.Parse(strs[1]);
							int taskNum = int.Parse(strs[2]);
							GameData.SetTaskNum(taskId, taskNum);
						}
						break;
					}
				case "-resettask": {
						GameData.ClearAllTasks();
						break;
					}
				case "-login_reward_reset": {
						// Moves the stamp back one day (24 * 3600 seconds), then refreshes the
						// top-left badges if the main window exists and is open.
						GameData.signData.Login_Reward_TimeStamp = GameData.signData.Login_Reward_TimeStamp - 24 * 3600;
						if ( SingletonWindow<MainWindow>.Instance != null && SingletonWindow<MainWindow>.Instance.IsOpened )
							SingletonWindow<MainWindow>.Instance.btns_tl.Reflesh();
						break;
					}
				case "-login_reward_day": {
						if ( strs.Length >= 2 ) {
							// Values of 2 or more reset the day to 0 and set the interrupt flag to
							// 1; smaller values are subtracted, so 1 steps the day back by one.
							if ( int.Parse(strs[1]) >= 2 ) {
								GameData.signData.Login_Reward_Day = 0;
								GameData.signData.Login_Interrupt = 1;
							} else {
								GameData.signData.Login_Reward_Day = GameData.signData.Login_Reward_Day - int.Parse(strs[1]);
							}
						}
						break;
					}
				case "-month_card_reset": {
						GameData.globalData.monthcard_flag = 0;
						// Clears the month-card flag and moves its reward stamp back one day, then
						// refreshes the top-right buttons.
						GameData.globalData.monthcard_reward_timestamp = GameData.globalData.monthcard_reward_timestamp - 24 * 3600;
						SingletonWindow<MainWindow>.Instance.btns_tr.Reflesh();
						break;
					}
				case "-month_card_reward_reset": {
						GameData.globalData.monthcard_reward_timestamp = GameData.globalData.monthcard_reward_timestamp - 24 * 3600;
						SingletonWindow<MainWindow>.Instance.btns_tr.Reflesh();
						break;
					}
				case "-guideid": {
						if ( strs.Length >= 2 ) {
							GameData.guideData.guide_id = int.Parse(strs[1]);
						}
						break;
					}
				case "-resetgift": {
						if ( strs.Length >= 2 ) {
							// The key joins the command token itself with the device identifier,
							// giving -resetgift_ followed by that identifier.
							GameData.SetGiftBagDataBuyNum(string.Format("{0}_{1}", strs[0], SystemInfo.deviceUniqueIdentifier), int.Parse(strs[1]));
						}
						break;
					}
				case "-setrolescore": {
						if ( strs.Length >= 1 ) {
							SendAgent.SendScoreReq(int.Parse(strs[1]));
						}
						break;
					}
				case "-exppool": {
						if ( strs.Length >= 2 ) {
							GameData.kingData.king_exp_pool = GameData.kingData.king_exp_pool + int.Parse(strs[1]);
						}
						break;
					}
				case "-clearallstrengthen": {
						GameData.ClearAllStrengthenDatas();
						break;
					}
				case "-clearallcounsellor": {
						GameData.ClearAllCounsellor();
						break;
					}
				case "-resetad": {
						GameData.globalData.ResetAd();
						SingletonWindow<MainWindow>.Instance.btns_tr.Reflesh();
						break;
					}
				case "-cleargiftbag": {
						GameData.ClearAllGiftBagDatas();
						SingletonWindow<MainWindow>.Instance.btns_tr.Reflesh();
						break;
					}
				case "-passalldungeon": {
						GameData.PassAllDungeon();
						break;
					}
				case "-clearallplot": {
						GameData.ClearPlot();
						break;
					}
				case "-giftbag_reset": {
						if ( strs.Length >= 1 ) {
							// strs[1] is taken as a gift UI id; an id with no config entry does
							// nothing.
							int giftId = int.Parse(strs[1]);
							ConfigGiftBagUIData giftData = ConfigGiftBagUIDataMgr.Get(giftId);
							if ( giftData != null ) {
								ConfigPurchaseData data = ConfigPurchaseDataMgr.Get(giftData.purchase_id);
								// Any hero among the gift's purchase items that the player already
								// has is removed.
								for ( int i = 0; i < data.GetGiftItems().Count; i++ ) {
									int itemId = data.GetGiftItems()[i].base_id;
									if ( ConfigPlayerDataMgr.IsHero(itemId) && GameData.GetPlayerLevel(itemId) != 0 ) {
										GameData.RemovePlayer(itemId);
									}
								}
								// Quota 1 calls SetPurchaseData with 0; quota 2 keeps buy_num and
								// moves buy_timestamp back one day.
								if ( data.quota == 1 ) {
									PurchaseData d = GameData.GetPurchaseDataById(giftData.purchase_id);
									GameData.SetPurchaseData(d.purchase_id, 0);
								} else if ( data.quota == 2 ) {
									PurchaseData d = GameData.GetPurchaseDataById(giftData.purchase_id);
									if ( d != null ) {
										GameData.SetPurchaseData(d.purchase_id, d.buy_num, d.buy_timestamp - 1 * 3600 * 24);
									}
								}
							}

						}
						break;
					}
				default: {
						// Unknown commands are logged and the input is cleared, the same as the
						// catch path.
						Logger.Error("GM命令错误");
						InputGM.value = string.Empty;
						break;
					}
			}
		} catch {
			Logger.Error("GM命令错误");
			InputGM.value = string.Empty;
		}
	}

	public void Reflesh() {
	}

}
