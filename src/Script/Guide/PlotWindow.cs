/*
 * Plays in-game story scenes from plot config entries. Show(type, userData) asks Check for the
 * first start entry whose trigger, condition detail, ignore dungeon and play-once record all pass.
 * Show(data) then fills either a portrait dialog or a full-screen tip. Background clicks follow
 * next_id through the chain; the last click, or the button, goes to OnBtnClick, which records
 * play-once scenes, hides the window, restores time scale, may open a level-pass gift and resumes
 * music. mdata holds the entry on screen and both click handlers read it, so they rely on Show
 * having run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlotWindow : MonoBehaviour
{

    public GameObject c_Background;
    public GameObject c_Show;
    public UILabel c_Show_Tip;
    public GameObject b_Dialog;
    public UITexture b_Dialog_IconLeft, b_Dialog_IconRight;
    public UILabel b_Dialog_IconLeft_Name, b_Dialog_IconRight_Name;
    public GameObject b_Dialog_text;
    public GameObject b_Show;
    public GameObject tr_Btn;

    /// <summary>
    /// Set in Awake, so Instance() returns null until the window's Awake has run.
    /// </summary>
    static PlotWindow instance;
    ConfigPlotData mdata;

    public static PlotWindow Instance() {
        return instance;
    }

    void Awake()
    {
        UIEventListener.Get(c_Background).onClick = OnBackgroundClick;
        UIEventListener.Get(tr_Btn).onClick = OnBtnClick;
        // The window starts hidden; Show(data) activates it when there is a scene to play.
        gameObject.SetActive(false);
        instance = this;
    }
    public void OnBtnClick(GameObject go) {

        // Integer division rounds down to the hundred, so entry 1203 is recorded under 1200, and
        // play_type is read from that base entry rather than from the current one.
        int id = mdata.id / 100 * 100;
        ConfigPlotData data = ConfigPlotDataMgr.Get(id);//获取主剧情ID

        if (data.play_type == 0) //如果播放类型为 只播一次 则添加记录
        {
            GameData.AddPlot(id);
        }

        gameObject.SetActive(false);
        // Undoes the pause that Show applies when no MainWindow instance exists.
        if (Time.timeScale == 0f)
        {
            Time.timeScale = 1f;
        }
        // levelpass_array is a ';'-separated list of dungeon ids, and every entry must parse as an
        // int because int.Parse throws on anything else, empty text included.
        string sz = ConfigConstantDataMgr.Get("levelpass_array").value;
        string[] szs = sz.Split(';');
        if (szs != null && szs.Length > 0)
        {
            for (int i = 0; i < szs.Length; i++)
            {
                // For each entry equal to the current dungeon, while default level-pass gifts
                // exist, the gift list is copied, shuffled by RandomSortList and reduced to one
                // gift by GetData; GiftBagWindow opens only if CheckOpen accepts that gift.
                if(ConfigGiftDefaultDataMgr.LevelPassDefaultGiftDatas.Count > 0 && MapWindow.curDungeonId == int.Parse(szs[i]))
                {
                    List<GiftBagWindow.GiftDefaultData> dataList = new List<GiftBagWindow.GiftDefaultData>();
                    for(int j=0;j<ConfigGiftDefaultDataMgr.LevelPassDefaultGiftDatas.Count;j++)
                    {
                        dataList.Add(ConfigGiftDefaultDataMgr.LevelPassDefaultGiftDatas[j]);
                    }
                    GiftBagWindow.GiftDefaultData giftData = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList<GiftBagWindow.GiftDefaultData>(dataList));
                    if(SingletonWindow<GiftBagWindow>.Instance.CheckOpen(giftData))
                    {
                        SingletonWindow<GiftBagWindow>.Instance.Open(null);
                    }
                }
            }
        }

        // Pairs with the StopMusic call in Show for the first guide.
        if(GuideWindow.IsTheFirstGuide())
        {
            AudioManager.ResumeMusic();
            AudioManager.PlayAudio(81);
        }

    }

    void OnBackgroundClick(GameObject go)
    {
        // A non-zero next_id chains straight to the next entry without calling Check, so chained
        // entries skip the trigger and play-once tests.
        if (mdata.next_id != 0)
        {
            ConfigPlotData data = ConfigPlotDataMgr.Get(mdata.next_id);
            Show(data);
        }
        else
        {
            // The end of a chain behaves like pressing the button.
            OnBtnClick(null);
        }
    }
    // Use this for initialization
    void Start()
    {
    }

    public void Reflesh()
    {
    }

    /// <summary>
    /// Scans the start list in order and returns the first entry that passes every test, or null if
    /// none does. detail[0] selects a condition on detail[1]: 2 needs a player level above zero, 3
    /// needs that counsellor to exist, 4 needs that dungeon to have no stars yet and 5 needs it to
    /// have stars, and 4 and 5 also need userData to equal detail[1]. Other selector values, or a
    /// detail of length 0 or 1, add no condition.
    /// </summary>
    ConfigPlotData Check(ConfigPlotData.Type type ,int userData)
    {
        var list = ConfigPlotDataMgr.GetStartList();

        for (int i = 0; i < list.Count; ++i)
        {
            var data = list[i];

            if (data.GetCondition() != type)
                continue;

            if (data.detail.Length > 1)
            {
                switch (data.detail[0])
                {
                    case 2://等级条件
                        if (GameData.GetPlayerLevel(data.detail[1]) <= 0)
                            continue;
                        break;
                    case 3://军师条件
                        if (GameData.FindCounsellor(data.detail[1]) == null)
                            continue;
                        break;
                    case 4://关卡条件
                        if (GameData.GetDungeonTotalStar(data.detail[1]) > 0)
                            continue;
                        if (userData != data.detail[1])
                            continue;
                        break;
                    case 5://关卡条件
                        if (GameData.GetDungeonTotalStar(data.detail[1]) <= 0)
                            continue;
                        if (userData != data.detail[1])
                            continue;
                        break;
                }
            }

            if (data.ignore_value != 0 && GameData.GetDungeonTotalStar(data.ignore_value) > 0)//如果触发过ignore id则不执行
                continue;

            // play_type 0 marks a play-once entry, so one already returned by FindPlot is skipped.
            if (data.play_type == 0 && GameData.FindPlot(data.id) != null)
                continue;

            return data;
        }

        return null;
    }

    void Show(ConfigPlotData data)
    {
        // Kept for the click handlers, which read next_id, id and play_type from it.
        mdata = data;
        // Switching c_Show off first means it is turned off and on again when two entries in a row
        // both have gut_type 1.
        c_Show.SetActive(false);
        // gut_type 1 selects the full-screen tip; any other value selects the portrait dialog.
        c_Show.SetActive(mdata.gut_type == 1);
        b_Show.SetActive(mdata.gut_type == 1);
        b_Dialog.SetActive(!(mdata.gut_type == 1));
        if (b_Dialog.activeSelf)
        {
            // A direction[0] of 1 puts the portrait and name on the left, anything else on the
            // right, and direction[1..3] become the portrait's local x, y and z. With fewer than
            // four values the portraits keep their previous state.
            if (mdata.direction.Length >= 4)
            {
                b_Dialog_IconLeft.gameObject.SetActive(mdata.direction[0] == 1);
                b_Dialog_IconRight.gameObject.SetActive(mdata.direction[0] != 1);

                b_Dialog_IconLeft_Name.gameObject.SetActive(mdata.direction[0] == 1);
                b_Dialog_IconRight_Name.gameObject.SetActive(mdata.direction[0] != 1);

                UITexture uITexture = b_Dialog_IconLeft.gameObject.activeSelf ? b_Dialog_IconLeft : b_Dialog_IconRight;

                Utils.SetUITexture(uITexture, mdata.tex_id, true);
                uITexture.transform.localPosition = new Vector3(mdata.direction[1], mdata.direction[2], (float)mdata.direction[3]);
                UILabel uILabel =  b_Dialog_IconLeft.gameObject.activeSelf ? b_Dialog_IconLeft_Name : b_Dialog_IconRight_Name;
                uILabel.text = mdata.tex_name;
            }

            // lab_speed is the typewriter's characters per second, and the effect is reset so each
            // line types from its first character.
            b_Dialog_text.GetComponent<TypewriterEffect>().charsPerSecond = mdata.lab_speed;
            b_Dialog_text.GetComponent<TypewriterEffect>().enabled = true;
            b_Dialog_text.GetComponent<TypewriterEffect>().ResetToBeginning();
            // Config text stores line breaks as the two characters backslash and n, which are
            // turned into real newlines here.
            b_Dialog_text.GetComponent<UILabel>().text = mdata.laber.Replace("\\n", "\n");
        }
        else if (b_Show.activeSelf)
        {
            c_Show_Tip.text = mdata.laber.Replace("\\n", "\n");
            // Multiplying by 1.0f makes the division fractional, so a lab_speed of 150 gives 1.5.
            c_Show_Tip.transform.parent.gameObject.GetComponent<UnpauseAnimation>().Show(mdata.lab_speed * 1.0f / 100);
        }

        gameObject.SetActive(true);

        // Game time is paused only when no MainWindow instance exists, and OnBtnClick sets it back
        // to 1.
        if (SingletonWindow<MainWindow>.Instance == null)
        {
            Time.timeScale = 0;
        }

        if(GuideWindow.IsTheFirstGuide())
        {
            AudioManager.StopMusic();
        }
    }
    /// <summary>
    /// Does nothing when Check finds no entry, leaving the window as it was.
    /// </summary>
    public void Show(ConfigPlotData.Type type,int userData = 0)
    {
        ConfigPlotData data = Check(type, userData);
        if(data != null)
            Show(data);
    }
    public  bool IsActive()
    {
        return gameObject.activeSelf;
    }
}
