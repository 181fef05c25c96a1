/*
 * A nickname window: each activation puts a random name from ConfigNameDataMgr in the input and
 * sets the title from multilingual text, and the OK button checks the label text before storing it
 * in new_name_. When lastRank is 0 the name is applied at once through RefreshNewName; otherwise
 * only a modify-name request is sent, so new_name_ must still hold the name when RefreshNewName is
 * called.
 */
using UnityEngine;

public class SetNameWindow : SingletonWindow<SetNameWindow>
{
	private UIInput _input;
	private UILabel lb_title;
	
	/// <summary>
	/// Set only by onModifyNickname after every check passes; RefreshNewName copies it into
	/// globalData.name.
	/// </summary>
	string new_name_=null;
	
	public SetNameWindow()
		: base(WindowDef.LayerType.Panel5)
	{
	}

    public override string Bundle
    {
        get { return "SetNameWindow"; }
    }
	
	protected override void OnStart()
	{
		base.OnStart();
		_input = Find<UIInput>("AnchorCenter/Input");

		lb_title = Find ("AnchorCenter/BG/title").GetComponent<UILabel> ();

		Register("AnchorCenter/BtnOk").onClick = onModifyNickname;
		Register("AnchorCenter/BG/btn_close").onClick = onBtnClose;
		Register("AnchorCenter/BtnRandomName").onClick = onRandomName;
	}
	
	protected override void OnActive(bool  active)
	{
		base.OnActive(active);
        if (active)
        {
            _input.value = ConfigNameDataMgr.GetRandomName();
			ConfigMultilingualData item = ConfigMultilingualDataMgr.Get(90);
			lb_title.text = item.value;
        }
        _input.value = ConfigNameDataMgr.GetRandomName();
	}
	
	void onModifyNickname(GameObject go)
	{
		// All checks read the label's text rather than _input.value. An empty or whitespace name
		// returns silently, before the click sound.
		if(_input.label.text.IsNullOrWhiteSpace())
		{
			return;
		}
		
		AudioManager.PlayBtnClickSnd();

        if (Singleton<StopWordFilter>.Instance.HasStopWord(_input.label.text))
        {
            ConfigTipsData cfg = ConfigTipsDataMgr.Get(10003);
            MessageBox.Open(cfg.caption, cfg.content, 0);
            return;
        }

        int byteCount = _input.label.text.GetByteCount();
        // The limit of 16 applies to GetByteCount's result, not to the character count.
        if (byteCount > 16)
        {
            ConfigTipsData cfg = ConfigTipsDataMgr.Get(10004);
            MessageBox.Open(cfg.caption, cfg.content, 0);
            return;
        }

        new_name_ = _input.label.text;
		
        if (GameData.globalData.lastRank == 0)
        {
            RefreshNewName();
        }
        else {
            SendAgent.SendModifyNameReq ( new_name_ );
        }

	}

    public void RefreshNewName()
    {
        Logger.Debug("改名成功");
        GameData.globalData.canModifyName = 0;
        GameData.globalData.name = new_name_;
        ConfigTipsData cfg = ConfigTipsDataMgr.Get(10005);
        MessageBox.Open(cfg.caption, cfg.content, null, null, MessageBox.Mode.Ok, args =>
        {
            return;
        });
        SingletonWindow<RankWindow>.Instance.Init();
        Close();
    }
	
	void onRandomName(GameObject go)
	{

		AudioManager.PlayBtnClickSnd();

		_input.value = ConfigNameDataMgr.GetRandomName();
	}
	
	public void onBtnClose(GameObject go)
	{
		AudioManager.PlayBtnClickSnd();
		Close();
	}
}
