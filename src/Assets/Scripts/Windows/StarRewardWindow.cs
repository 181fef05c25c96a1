/*
 * Shows the next dungeon star reward tier. When the window becomes active, InitData picks the
 * tier, lays out one StarRewardItem per reward by cloning a template cell, and sets the star count
 * label. It also shows exactly one of three things: the claim button, btn_hasget, or the
 * all-claimed label. Claiming raises the stored reward level and rebuilds the window through
 * RemoveAll and InitData.
 */
using UnityEngine;
using System.Collections.Generic;

public class StarRewardWindow : SingletonWindow<StarRewardWindow>
{
    GameObject itemTemplate;
    GameObject itemTarget;


    GameObject btn_sure;
    GameObject btn_hasget;
    UILabel lb_allget;
    UILabel lb_needstar;
    UILabel lb_curstar;
    UILabel new_lb_star;
    public ConfigDungeonStarRewardData data;
    private int m_type;
    private List<StarRewardItem> itemList = new List<StarRewardItem>();


    /// <summary>
    /// Both tables are indexed by min(reward count, 4) minus 1, giving layouts for 1, 2, 3, or 4 or
    /// more rewards. With 3 rewards, x runs -180, 0, 180. With 4 or more, rows of four step 160 in
    /// x and drop 170 in y, so item 5 (j=5) sits at (-80, -20).
    /// </summary>
    Vector3[] initPos = new Vector3[]
    {
        new Vector3(0f,80f,0f),
        new Vector3(-100f,80f,0f),
        new Vector3(-180f,80f,0f),
        new Vector3(-240f,150f,0f),
    };

    Vector2[] interval = new Vector2[]
    {
        new Vector2(0f,0f),
        new Vector2(180f,0f),
        new Vector2(180f,0f),
        new Vector2(160f,-170f)
    };

    public StarRewardWindow()
        : base(WindowDef.LayerType.Panel3)
    {

    }

    public override string Bundle
    {
        get
        {
            return "StarRewardWindow";
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        itemTarget = Find("AnchorCenter/ItemList");
        itemTemplate = Find("AnchorCenter/Item");

        lb_allget = Find<UILabel>("AnchorCenter/lb_allget");
        lb_needstar = Find<UILabel>("AnchorCenter/lb_needstar");
        lb_curstar = Find<UILabel>("AnchorCenter/lb_curstar");
        new_lb_star = Find<UILabel>("AnchorCenter/lb_star");
        btn_sure = Find("AnchorCenter/Btn_sure");
        btn_hasget = Find("AnchorCenter/Btn_hasget");
        Register("AnchorCenter/btn_reback").onClick = OnClickClose;
        Register(btn_sure).onClick = OnClickGet;
    }

    public override void Open()
    {
        base.Open();
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            InitData();
        }
    }

    private void InitData()
    {
        // Tiers are fetched as 1 to GetCount(). Once the level reaches the last tier, the last
        // tier keeps being shown.
        if (GameData.dungeonData.Cur_StarReward_Lv >= ConfigDungeonStarRewardDataMgr.GetCount())
        {
            data = ConfigDungeonStarRewardDataMgr.Get(ConfigDungeonStarRewardDataMgr.GetCount());
        }
        else
        {
            data = ConfigDungeonStarRewardDataMgr.Get(GameData.dungeonData.Cur_StarReward_Lv + 1);
        }
        if (data != null)
        {
            List<ItemData> lItem = data.GetRewardList();
            if (lItem != null)
            {
                int totalCount = lItem.Count;
                // With zero rewards, tmpIndex would be -1, but the loop below never runs, so it is
                // never used.
                int tmpIndex = totalCount < 4 ? totalCount - 1 : 3;
                for (int j = 0; j < totalCount; j++)
                {
                    // Only indices past the existing cells get new cells, and existing cells keep
                    // their old data. Refresh therefore clears the list first.
                    if (j >= itemList.Count)
                    {
                        GameObject go = Utils.Instantiate(itemTemplate, itemTarget.transform, false);
                        go.name = string.Format("Item_{0}", j + 1);
                        go.transform.localPosition = new Vector3(initPos[tmpIndex].x + interval[tmpIndex].x * (j % 4), initPos[tmpIndex].y + interval[tmpIndex].y * (j / 4), initPos[tmpIndex].z);
                        go.SetActive(true);
                        var tmp = new StarRewardItem(go, lItem[j]);
                        itemList.Add(tmp);
                    }
                }
                // The template is hidden once cloning is done, and each clone is activated on its
                // own.
                itemTemplate.SetActive(false);
            }
            new_lb_star.text = string.Format("{0}/{1}", GameData.GetAllDungeonStar(), data.star);
            // Being at the last tier wins over the star check, so a finished track shows only the
            // all-claimed label.
            if (GameData.dungeonData.Cur_StarReward_Lv >= ConfigDungeonStarRewardDataMgr.GetCount())
            {
                btn_sure.SetActive(false);
                btn_hasget.SetActive(false);
                lb_allget.gameObject.SetActive(true);
            }
            else if (GameData.GetAllDungeonStar() >= data.star)
            {
                btn_sure.SetActive(true);
                btn_hasget.SetActive(false);
                lb_allget.gameObject.SetActive(false);
            }
            else
            {
                btn_sure.SetActive(false);
                btn_hasget.SetActive(true);
                lb_allget.gameObject.SetActive(false);
            }
        }
    }
    private void Refresh()
    {
        RemoveAll();
        InitData();
    }
    public void RemoveAll()
    {
        if (itemList.Count > 0)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                itemList[i].Destroy();
            }
            itemList.Clear();
            // Unused assets are unloaded only when some cells were actually destroyed.
            Resources.UnloadUnusedAssets();
        }
    }
    public void OnClickClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close();
    }
    private void OnClickGet(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // The reward window opens before the level is raised. The level is then increased in
        // GameData, the cells are rebuilt for the next tier, and the map's star reward display is
        // refreshed if that window is open.
        SingletonWindow<RewardWindow>.Instance.Open(5, (pbRewardItemList)null, ConfigMultilingualDataMgr.Get(22).value, string.Empty);
        GameData.dungeonData.Cur_StarReward_Lv++;
        Refresh();
        if (SingletonWindow<MapWindow>.Instance != null && SingletonWindow<MapWindow>.Instance.IsOpened)
            SingletonWindow<MapWindow>.Instance.RefleshStarReward();
    }

}

public class StarRewardItem
{
    public GameObject mGO;
    UISprite icon;
    UILabel lbName;
    UILabel lbNum;
    ItemData m_data;
    UITexture itemBG;
    UISprite petInfor;
    /// <summary>
    /// The cell must have children named icon, name, num, ItemBG and PetInfor, because each lookup
    /// below expects them.
    /// </summary>
    public StarRewardItem(GameObject go, ItemData data)
    {
        mGO = go;
        m_data = data;
        icon = mGO.transform.Find("icon").GetComponent<UISprite>();
        lbName = mGO.transform.Find("name").GetComponent<UILabel>();
        lbNum = mGO.transform.Find("num").GetComponent<UILabel>();
        itemBG = mGO.transform.Find("ItemBG").GetComponent<UITexture>();
        petInfor = mGO.transform.Find("PetInfor").GetComponent<UISprite>();
        Init();
    }

    private void Init()
    {
        itemBG.gameObject.SetActive(false);
        petInfor.gameObject.SetActive(false);

        // An item config is tried first, then a player config, and only the player case shows
        // ItemBG. If neither matches, the icon and name keep the template's values.
        ConfigItemData item = ConfigItemDataMgr.Get(m_data.id);
        if (item != null)
        {
            icon.spriteName = item.icon;
            lbName.text = item.name;
        }
        else if (ConfigPlayerDataMgr.IsPlayer(m_data.id))
        {
            ConfigPlayerData player = ConfigPlayerDataMgr.Get(m_data.id);
            icon.spriteName = player.icon;
            lbName.text = player.name;
            itemBG.gameObject.SetActive(true);
        }

        lbNum.text = m_data.num.ToString();

    }
    public void Destroy()
    {
        Utils.SafeDestroy(ref mGO);
    }

}
