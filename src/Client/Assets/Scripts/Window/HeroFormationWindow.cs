/*
 * Shows the heroes of one camp (1 to 3) as up to four cards around the centre. The player can pick
 * a hero and put it into, or take it out of, that camp's battle slot in GameData.globalData, or
 * move on to the hero card window to upgrade it. OpenByCamp sets the camp and the selected hero id
 * before Open, and activation then runs Refresh, which builds a HeroInfoItem per card and updates
 * the title, buttons, slot flags and tips. Cards call back into the singleton instance on click to
 * change the selection. Close, or a swipe to another camp, destroys the cards with RemoveAll. Slot
 * occupancy is mirrored in the static hasHeroFlags array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class HeroFormationWindow :  SingletonWindow<HeroFormationWindow>
{
	/// <summary>
	/// One hero card. It wraps a cloned item GameObject and its config data, fills the card in once
	/// on construction, and reports clicks to the window's singleton instance.
	/// </summary>
	public class HeroInfoItem
	{
		ConfigPlayerData m_data;
		int curIndex;
		GameObject       m_go;
		UISprite         icon;
		UILabel          lb_lv;
		UILabel          lb_name;
		GameObject       lb_battle;
		private GameObject sp_battle;
		private GameObject sp_lock;
		private GameObject star;
		private GameObject blackstar;
		/// <summary>
		/// Local positions for the star slots along the card's lower arc; star number i+1 is placed
		/// at pos[i].
		/// </summary>
		private Vector3[] pos = new Vector3[]{new Vector3(-72f,-53f,0),new Vector3(-44f,-71f,0),new Vector3(-15.5f,-90f,0),new Vector3(15.5f,-90f,0),new Vector3(44f,-71f,0),new Vector3(72f,-53f,0)};
		public HeroInfoItem(GameObject go , ConfigPlayerData data , int index){
			m_go    = go;
			m_data  = data;
			curIndex = index;
			Init();
			Refresh();
		}
		public void Init()
		{
			icon      = Utils.Find<UISprite>(m_go,"icon");
			lb_lv     = Utils.Find<UILabel>(m_go,"sp_lv/Label");
			lb_name   = Utils.Find<UILabel>(m_go,"lb_name");
			lb_battle = Utils.Find(m_go,"lb_tips");
			sp_battle = Utils.Find(m_go,"sp_sz");
			star       = Utils.Find(m_go,"star");
			blackstar  = Utils.Find(m_go,"blackstar");
			sp_lock = Utils.Find(m_go,"sp_lock");
			UIEventListener.Get(icon.gameObject).onClick = OnClickHero;
		}
		
		/// <summary>
		/// Level 0 from GameData means the hero is not owned, so the lock shows and the level label
		/// hides. The level is then clamped to 1 only for the config lookup, so an unowned hero
		/// shows the star count of level 1.
		/// </summary>
		public void Refresh()
		{
			icon.spriteName = m_data.icon;
			int cur_level = GameData.GetPlayerLevel(m_data.id);
			
			sp_lock.SetActive(cur_level == 0);
			lb_lv.text = string.Format("{0}",cur_level);
			lb_lv.gameObject.SetActive(cur_level != 0);
			lb_name.text = m_data.name;
			
			cur_level    = cur_level == 0 ? 1 : cur_level;
			
			ConfigPlayerLvData lvCfdata  = ConfigPlayerLvDataMgr.GetData(m_data.id,cur_level);
			ConfigPlayerLvData lvCfdataMax =  ConfigPlayerLvDataMgr.GetData(m_data.id,ConfigPlayerLvDataMgr.GetMaxLv(m_data.id));
			
			int star_num = lvCfdata.star;
			int star_num_max = lvCfdataMax.star;
			// Each current star gets a lit clone and a dim clone from the templates at the same
			// slot, and the second loop adds a dim clone for every slot up to the max-level star
			// count. For example, 2 stars of a max 5 gives lit clones at slots 0-1 and dim clones
			// at slots 0-4, with slots 0-1 dimmed twice.
			for(int i = 0; i < star_num;i ++)
			{
				GameObject star_item  = Utils.Instantiate(star,m_go.transform,false);
				GameObject star_black = Utils.Instantiate(blackstar, m_go.transform, false);
				star_item.name = string.Format("star_{0}",i+1);
				star_item.transform.localPosition = pos[i];
				star_black.transform.localPosition = pos[i];
				star_item.SetActive(true);
				star_black.SetActive(true);
			}
			for(int j = 0; j < star_num_max; j++)
			{
				GameObject star_black_max  =  Utils.Instantiate(blackstar,m_go.transform,false);
				star_black_max.transform.localPosition = pos[j];
				star_black_max.SetActive(true);
			}
			// The templates stay under the card and are hidden only after cloning, which is why
			// every clone is activated explicitly above.
			star.SetActive(false);
			blackstar.SetActive(false);
			// Reads the window's current selection, so the window's curPlayerIndex must already be
			// set before the cards are built.
			RefreshClickState(HeroFormationWindow.Instance.curPlayerIndex);
			RefreshBattleInfo();
		}
		/// <summary>
		/// The window passes curPlayerIndex, which holds a hero config id; the battle marker shows
		/// only on the card whose id matches.
		/// </summary>
		public void RefreshClickState(int heroId)
		{
			sp_battle.SetActive(m_data.id == heroId);
		}
		
		public void RefreshBattleInfo()
		{
			lb_battle.SetActive(false);
		}

		/// <summary>
		/// Selects this card's hero on the window, refreshes the battle and level-up buttons for
		/// it, and moves the selection marker across all cards.
		/// </summary>
		void OnClickHero(GameObject go)
		{
			Logger.Debug("OnClickHero");
			AudioManager.PlayBtnClickSnd();
			HeroFormationWindow.Instance.curPlayerIndex = m_data.id;
			HeroFormationWindow.Instance.RefreshBattleButton();
			HeroFormationWindow.Instance.RefreshLevelUpButton();							
			HeroFormationWindow.Instance.RefreshAllClickState();
		}
		
		public void Destroy()
		{
			GameObject.Destroy(m_go);
		}
	}


	private UISprite title;
	private UISprite sp_battle;
	private UILabel lb_tip;
	private UILabel lb_num;
	private UILabel lb_battle;
	private UILabel lb_levelup;
	
	private GameObject btn_levelup;
	private GameObject btn_battle;
	private GameObject btn_leftBattle;
	
	private GameObject itemTarget;
	private GameObject item;
		
	private GameObject drag;

	private GameObject lb_tip_up;
	private GameObject lb_tip_down;
	private GameObject lb_tip_left;
	private GameObject lb_tip_right;
	
	/// <summary>
	/// Pointer position taken at drag start and compared on drag end to detect a horizontal swipe.
	/// </summary>
	Vector3 _dragStartPos;
	/// <summary>
	/// Card slots indexed by list position: top, right, bottom, left. RefreshBattleTips relies on
	/// this order.
	/// </summary>
	private Vector3 [] initPos = new Vector3[]{new Vector3(0,305,0),
											  new Vector3(255,43,0),
											  new Vector3(0,-190,0),
											  new Vector3(-255,43,0)};
	
	/// <summary>
	/// Static, so it is shared by every instance. Index k is true when
	/// GameData.globalData.heroId(k+1) is nonzero.
	/// </summary>
	public static bool[] hasHeroFlags = new bool[3];
	List<ConfigPlayerData> curPlayerDatas;
	
	/// <summary>
	/// Camp number, expected to be 1 to 3. It picks the hero list, the title and which heroId slot
	/// the battle buttons write.
	/// </summary>
	int curBattleIndex = 0;
	/// <summary>
	/// Holds the selected hero's config id, not a list index, and is 0 when the camp has no heroes.
	/// </summary>
	int curPlayerIndex; 
	
	List<HeroInfoItem> heroInfoList = new List<HeroInfoItem>();

	public HeroFormationWindow()
		:base(WindowDef.LayerType.Message1)
	{
	}
	
	public override string Bundle
	{
		get
		{
			return "HeroFormationWindow";
		}
	}

	/// <summary>
	/// False hides the level-up button and centres the battle buttons.
	/// </summary>
	private bool isShowCreateBtn = true;

	/// <summary>
	/// A nonzero heroId preselects that hero; otherwise the first hero in the camp's list is
	/// selected, or 0 for an empty list. Both fields are set before Open so the Refresh run on
	/// activation sees them.
	/// </summary>
	public void OpenByCamp(int camp,int heroId=0,bool _isShowCreateBtn =true)
	{
		curBattleIndex = camp;
		if(heroId!=0)
		{
			curPlayerIndex = heroId;
		}
		else
		{
			curPlayerIndex = GetDefaultHeroId(camp);
		}
		this.isShowCreateBtn=_isShowCreateBtn;
		Open();
	}
	
	public override void Open ()
	{
		base.Open ();
	}
	
	/// <summary>
	/// Card GameObjects are destroyed on close so the next Refresh starts from an empty list. The
	/// guide is then resumed for the king window.
	/// </summary>
	public override void Close ()
	{
		base.Close ();
		RemoveAll();
		GuideWindow.DoGuide(SingletonWindow<KingWindow>.Instance.Bundle);
	}
	
	protected override void OnStart ()
	{
		base.OnStart ();

		title = this.Find<UISprite>( "AnchorCenter/BG/title" );
		sp_battle = this.Find<UISprite>( "AnchorCenter/BG/Sprite" );
		lb_tip = this.Find<UILabel>( "AnchorCenter/BG/title/lb_first" );
		lb_num = this.Find<UILabel>( "AnchorCenter/BG/title/lb_num" );
		lb_battle = this.Find<UILabel>( "AnchorCenter/btn_battle/Label" );
		lb_levelup = this.Find<UILabel>( "AnchorCenter/btn_levelup/Label" );
		btn_levelup =  Find("AnchorCenter/btn_levelup");
		
		itemTarget = Find( "AnchorCenter" );
		item = Find( "AnchorCenter/Item" );
		
		drag = Find("AnchorCenter/drag");

		lb_tip_up = Find("AnchorCenter/BG/lb_tip_up");
		lb_tip_down = Find("AnchorCenter/BG/lb_tip_down");
		lb_tip_left = Find("AnchorCenter/BG/lb_tip_left");
		lb_tip_right = Find("AnchorCenter/BG/lb_tip_right");

		btn_battle = Find("AnchorCenter/btn_battle");
		btn_leftBattle = Find("AnchorCenter/btn_battle2");

		Register( btn_battle ).onClick = _OnClickBattle;
		Register( btn_leftBattle ).onClick = _OnClickLeftBattle;
		Register( "AnchorCenter/btn_close" ).onClick = _OnClickClose;
		Register( btn_levelup ).onClick = _OnClickLevelUp;
	}
	
	protected override void OnActive (bool active)
	{
		base.OnActive (active);
		if (active) {
			AudioManager.PlayWindowOpenSnd ();
			Refresh ();
			GuideWindow.DoGuide (this.Bundle);
		}
	}
	
	/// <summary>
	/// Builds cards from scratch on each call without clearing old ones, so callers must run
	/// RemoveAll first when cards already exist. Only the first four heroes get cards: six heroes
	/// gives four cards, while the count label still reads owned/6.
	/// </summary>
	private void Refresh()
	{
		curPlayerDatas = ConfigPlayerDataMgr.GetHeroListByCamp(curBattleIndex);
		
		int length  = curPlayerDatas.Count;
		
		int num     = length > 4 ? 4 : length;
		for(int i = 0;i < num; i++)
		{
			GameObject go = Utils.Instantiate(item,itemTarget.transform,false);
			go.transform.localPosition = initPos[i];
 
			HeroInfoItem infoItem = new HeroInfoItem(go,curPlayerDatas[i],i);
			
			heroInfoList.Add(infoItem);
			
			go.SetActive(true);
		}
		
		// Hides the template after cloning so only the positioned copies show.
		item.SetActive(false);
		
		RefreshBattleTitle();
		RefreshBattleButton();
		RefreshLevelUpButton();
		RefreshBattleFlag();
		RefreshBattleTips();
		
		// Owned heroes (level 1 or more) over all heroes in the camp, e.g. 2 owned of 5 shows
		// "2/5".
		lb_num.text = string.Format("{0}/{1}",GetHasHeroNum(curPlayerDatas),length);
	}
	
	public int GetDefaultHeroId(int camp)
	{
		List<ConfigPlayerData> playerDatas = ConfigPlayerDataMgr.GetHeroListByCamp(camp);
		if(playerDatas != null && playerDatas.Count >= 1)
		{
			return playerDatas[0].id;
		}
		return 0;
	}
	
	public void RefreshBattleFlag()
	{

		hasHeroFlags[0] = GameData.globalData.heroId1 != 0;
		hasHeroFlags[1] = GameData.globalData.heroId2 != 0;
		hasHeroFlags[2] = GameData.globalData.heroId3 != 0;
	}
	
	/// <summary>
	/// curHdx is the list position plus one of the last camp hero that sits in any of the three
	/// battle slots, or 0 for none. For example, a deployed hero at index 1 (the right card) gives
	/// curHdx 2 and shows the right tip. A match past the fourth hero shows no tip.
	/// </summary>
	public void RefreshBattleTips()
	{
		int curHdx = 0;
		for(int i = 0;i < curPlayerDatas.Count; i ++)
		{
			if(curPlayerDatas[i].id == GameData.globalData.heroId1 || 
			   curPlayerDatas[i].id == GameData.globalData.heroId2 || 
			   curPlayerDatas[i].id == GameData.globalData.heroId3)
			{
				curHdx = i + 1;
			}
		}

		lb_tip_down.SetActive(false);
		lb_tip_up.SetActive(false);
		lb_tip_left.SetActive(false);
		lb_tip_right.SetActive(false);;

		switch(curHdx)
		{
		case 0:
			break;
		case 1:
			lb_tip_up.SetActive(true);
			break;
		case 2:
			lb_tip_right.SetActive(true);
			break;
		case 3:
			lb_tip_down.SetActive(true);
			break;
		case 4:
			lb_tip_left.SetActive(true);
			break;
		}
	}
	
	/// <summary>
	/// Counts filled slots from the static flags, so the result is only as current as the last
	/// RefreshBattleFlag or battle click.
	/// </summary>
	public int GetBattleHeroNum()
	{
		int num = 0;
		
		for(int i = 0;i < 3; i ++)
		{
			if(hasHeroFlags[i])
			{
				num ++;
			}
		}
		
		return num;
	}
	
	public int GetHasHeroNum(List<ConfigPlayerData> curPlayerDatas)
	{
		int num = 0;
		
		for(int i = 0; i <curPlayerDatas.Count; i ++)
		{
			if(GameData.GetPlayerLevel(curPlayerDatas[i].id) >= 1)
			{
				num ++;
			}
		}
		
		return num;
	}
	
	public void RefreshAllClickState()
	{
		for(int i = 0; i < heroInfoList.Count;i ++)
		{
			heroInfoList[i].RefreshClickState(curPlayerIndex);
		}
	}
	
	public void RefreshAllBattleState()
	{
		for(int i = 0; i < heroInfoList.Count;i ++)
		{
			heroInfoList[i].RefreshBattleInfo();
		}
	}
	
	/// <summary>
	/// Camps other than 1, 2 or 3 leave the title, icon and tip text unchanged.
	/// </summary>
	private void RefreshBattleTitle()
	{
		if(curBattleIndex == 1 )
		{
			title.spriteName = "bg-biandu007";
			sp_battle.spriteName = "ico-geen001";
			lb_tip.text = ConfigMultilingualDataMgr.Get(56).value;
		}
		else if(curBattleIndex == 2)
		{
			title.spriteName = "bg-biandu006";
			sp_battle.spriteName = "ico-buld001";
			lb_tip.text = ConfigMultilingualDataMgr.Get(54).value;
		}
		else if(curBattleIndex == 3)
		{
			title.spriteName = "bg-biandu008";
			sp_battle.spriteName = "ico-red001";
			lb_tip.text = ConfigMultilingualDataMgr.Get(55).value;
		}
	}
	
	/// <summary>
	/// A hero already in any of the three slots gets the withdraw button, otherwise the deploy
	/// button. Both buttons share one position, centred when the create button is hidden and
	/// shifted left otherwise.
	/// </summary>
	public void RefreshBattleButton()
	{
		if(curPlayerIndex == GameData.globalData.heroId1 ||
		   curPlayerIndex == GameData.globalData.heroId2 ||
		   curPlayerIndex == GameData.globalData.heroId3)
		{
			btn_battle.SetActive(false);
			btn_leftBattle.SetActive(true);
		}
		else
		{
			btn_battle.SetActive(true);
			btn_leftBattle.SetActive(false);
		}

		if(!isShowCreateBtn)
		{
			btn_leftBattle.transform.localPosition = new Vector3(0, -410, 0);
			btn_battle.transform.localPosition = new Vector3(0, -410, 0);
		}
		else
		{
			btn_leftBattle.transform.localPosition = new Vector3(-149, -410, 0);
			btn_battle.transform.localPosition = new Vector3(-149, -410, 0);
		}
	}

	public void RefreshLevelUpButton()
	{
		if(GameData.GetPlayerLevel(curPlayerIndex) >= 1)
		{
			lb_levelup.text = ConfigMultilingualDataMgr.GetByKey("King_Label13").value;//升级
		}
		else
		{
			lb_levelup.text = ConfigMultilingualDataMgr.GetByKey("Counsellor_Label3").value;//召唤
		}

		// Hidden when the hero is at max level or when the window was opened with the create
		// button off.
		btn_levelup.SetActive(GameData.GetPlayerLevel(curPlayerIndex)  != ConfigPlayerLvDataMgr.GetMaxLv(curPlayerIndex) && isShowCreateBtn);
	}

	
	private void RemoveAll()
	{
		for(int i =0; i < heroInfoList.Count;i++)
		{
			heroInfoList[i].Destroy();
		}
		
		heroInfoList.Clear();
	}
	
	/// <summary>
	/// Cycles camp 1 to 2 to 3 to 1: the modulo maps 3+1=4 to 1, and maps 2+1=3 to 0, which is set
	/// back to 3. The selection resets to the new camp's first hero before the cards are rebuilt.
	/// </summary>
	private void OnTurnRight()
	{
		
		curBattleIndex ++;
		
		curBattleIndex = curBattleIndex%3;
		
		if(curBattleIndex == 0)
		{
			curBattleIndex = 3;
		}
		
		curPlayerIndex = GetDefaultHeroId(curBattleIndex);
		
		RemoveAll();
		
		Refresh();
	}
	
	/// <summary>
	/// Cycles 3 to 2 to 1 to 3; only 0 needs wrapping because camps start at 1.
	/// </summary>
	private void OnTurnLeft()
	{
		curBattleIndex --;
		
		if(curBattleIndex == 0)
		{
			curBattleIndex = 3;
		}
		
		curPlayerIndex = GetDefaultHeroId(curBattleIndex);
		
		RemoveAll();
		
		Refresh();
	}
	
	/// <summary>
	/// Calls the click handlers without a button object; both handlers ignore that argument.
	/// </summary>
	private void GuideClickBattle()
	{
		_OnClickBattle(null);
	}
	
	private void GuideClickClose()
	{
		_OnClickClose(null);
	}

	/// <summary>
	/// Heroes below level 1 are refused. Otherwise the hero is written into the current camp's
	/// slot, replacing any hero already there. The flag, the buttons, the tips and an open king
	/// window are then refreshed.
	/// </summary>
	void _OnClickBattle(GameObject go)
	{
		Logger.Debug("_OnClickBattle : " + curPlayerIndex);
		AudioManager.PlayBtnClickSnd();
		
		if(GameData.GetPlayerLevel(curPlayerIndex) < 1)
		{
			TipsWindow.Open(ConfigMultilingualDataMgr.GetByKey("HeroFormation_NotHas").value,0.0f,0.0f);
			return;
		}
		
		if(curBattleIndex == 1)
		{
			GameData.globalData.heroId1 = curPlayerIndex;
			hasHeroFlags[0] = true;
		}
		else if(curBattleIndex == 2)
		{
			GameData.globalData.heroId2 = curPlayerIndex;
			hasHeroFlags[1] = true;
		}
		else if(curBattleIndex == 3)
		{
			GameData.globalData.heroId3 = curPlayerIndex;
			hasHeroFlags[2] = true;
		}
		RefreshAllBattleState();
		RefreshBattleButton();
		RefreshBattleTips();
		if(SingletonWindow<KingWindow>.Instance!=null && SingletonWindow<KingWindow>.Instance.IsOpened)
		{
			SingletonWindow<KingWindow>.Instance.RefleshAllHero();
		}
		// Config text stores line breaks as a literal backslash-n pair, and Replace turns them
		// into real newlines.
		TipsWindow.Open(ConfigMultilingualDataMgr.GetByKey("HeroFormation_SZ_SUC").value.Replace(@"\n","\n"),0.0f,0.0f);	
		Logger.Debug("出战成功");
	}
	
	void _OnClickLeftBattle(GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		
		if(GameData.GetPlayerLevel(curPlayerIndex) < 1)
		{
			TipsWindow.Open(ConfigMultilingualDataMgr.GetByKey("HeroFormation_NotHas").value,0.0f,0.0f);
			return;
		}
		
		// When exactly one slot is filled, the withdrawal is refused with tip 10049, so this path
		// cannot empty the last filled slot.
		if(GetBattleHeroNum() == 1)
		{
			Logger.Debug("下阵失败 " );
			ConfigTipsData tipsData = ConfigTipsDataMgr.Get(10049);
			TipsWindow.Open(tipsData.content.Replace(@"\n","\n"),0.0f,0.0f);
		}
		else
		{
			// Clears the slot of the current camp; it does not search for the slot that holds the
			// hero.
			if(curBattleIndex == 1)
			{
				GameData.globalData.heroId1 = 0;
				hasHeroFlags[0] = false;
			}
			else if(curBattleIndex == 2)
			{
				GameData.globalData.heroId2 = 0;
				hasHeroFlags[1] = false;
			}
			else if(curBattleIndex == 3)
			{
				GameData.globalData.heroId3 = 0;
				hasHeroFlags[2] = false;
			} 
			RefreshAllBattleState();
			RefreshBattleButton();
			RefreshBattleTips();
			
			if(SingletonWindow<KingWindow>.Instance!=null && SingletonWindow<KingWindow>.Instance.IsOpened)
			{
				SingletonWindow<KingWindow>.Instance.RefleshAllHero();
			}

			TipsWindow.Open(ConfigMultilingualDataMgr.GetByKey("HeroFormation_XZ_SUC").value.Replace(@"\n","\n"),0.0f,0.0f);
			Logger.Debug("下阵成功");
		}
	}
	
	/// <summary>
	/// Set while the sub-window transition is pending, so repeated clicks are ignored until its
	/// callback runs.
	/// </summary>
	bool isClickLevelUp = false;

	void _OnClickLevelUp(GameObject go)
	{
		Logger.Debug("_OnClickLevelUp : " + curPlayerIndex);

		if(isClickLevelUp)
		{
			return;
		}

		AudioManager.PlayBtnClickSnd();

		int minDungeon = 0;
		int maxDungeon = 0;
		// Upgrading is allowed only when maxDungeon from GameData exceeds the
		// hero_can_upgrade_level constant. With a threshold of 10, for example, 10 is refused and
		// 11 passes.
		GameData.GetDungeonMinMax(ref minDungeon,ref maxDungeon);
		int canUp = ConfigConstantDataMgr.GetInt("hero_can_upgrade_level");
		if(maxDungeon <= canUp)
		{
			TipsWindow.Open(string.Format(ConfigMultilingualDataMgr.GetByKey("HeroCard_Upgrade_tips").value,ConfigDungeonDataMgr.Get(canUp).name),0.0f,0.0f);
			return;
		}
		
		isClickLevelUp = true;
		// The callback closes this window and the king window, switches to the hero camera, opens
		// the hero card window on the selected hero, and then clears the guard.
		SingletonWindow<MainWindow>.Instance.ShowSubWindow(true, null, delegate {
			Close();
			SingletonWindow<KingWindow>.Instance.Close();
			MainWindow_Player.HideAllPlayer();
			SingletonWindow<MainWindow>.Instance.SetCamera("hero_camera");
			SingletonWindow<HeroCardWindow>.Instance.OpenFromFormation(curPlayerIndex);
			SingletonWindow<MainWindow>.Instance.gm.Close();
			isClickLevelUp = false;
		});

	}
	
	public void _OnClickClose(GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		
		Close();
	}
	
	private void OnDragStart(GameObject go)
	{
		Logger.Debug("OnDragEnd");
		
		_dragStartPos  = Input.mousePosition;
	}
	
	/// <summary>
	/// A horizontal move of more than 20 pixels counts as a swipe. Moving left (negative offset)
	/// goes to the next camp, and moving right goes to the previous one.
	/// </summary>
	private void OnDragEnd(GameObject go)
	{
		Logger.Debug("OnDragEnd");
		
		float offsetX = Input.mousePosition.x - _dragStartPos.x;
		
		if(Mathf.Abs(offsetX) > 20)
		{
			if(offsetX < 0)
			{
				OnTurnRight();
			}
			else
			{
				OnTurnLeft();
			}
		}
	}
}
