/*
 * Shows the king and up to three deployed heroes as 3D models with name labels in the main city.
 * It keeps curPlayerId as the hero whose name and level appear in the info panel, and horizontal
 * drags step it through the deployed heroes. Models load through MainManager and are placed by
 * Place at fixed slots plus a per-hero offset from the config; m_loading counts loads still
 * pending. The buttons play the click sound, fire the sub-window action and open the hero,
 * counsellor, king or strengthen windows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 主城中的君主与上阵英雄（3D模型+名牌），以及英雄/军师/君主/宝物入口
public class MainWindow_Player : DialogBase
{
    // 站位：君主居中，三名英雄在两侧与身后
    private static readonly Vector3[] ms_slots = { new Vector3(0f, 0f, 0f), new Vector3(-1.6f, 0f, 0.8f), new Vector3(1.6f, 0f, 0.8f), new Vector3(0f, 0f, 2f) };

    private UILabel m_name;
    private UILabel m_lv;
    private UILabel[] m_roles = new UILabel[4];
    private GameObject m_tanhaoHero;
    private GameObject m_tanhaoJunshi;
    private GameObject m_tanhaoJunzhu;
    private GameObject m_mask;
    private GameObject m_drag;
    private GameObject m_unlockEff;
    /// <summary>
    /// Incremented before each LoadPlayer request and decremented in its callback, so LoadDone is
    /// true only when every requested model has been placed.
    /// </summary>
    private int m_loading;
    private float m_dragStartX;

    public int curPlayerId;

    public bool LoadDone
    {
        get { return m_loading == 0; }
    }

    public MainWindow_Player(GameObject go) : base(go)
    {
        m_name = Find<UILabel>("Info/Name");
        m_lv = Find<UILabel>("Info/Lv");
        m_unlockEff = Find("Info/eff_unlock");
        for (int i = 0; i < m_roles.Length; i++)
        {
            m_roles[i] = Find<UILabel>("Roles/" + i);
        }
        m_tanhaoHero = Find("BTN-Hero/tanhao");
        m_tanhaoJunshi = Find("BTN-Junshi/tanhao");
        m_tanhaoJunzhu = Find("BTN-Junzhu/tanhao");
        m_mask = Find("Mask");
        m_drag = Find("Drag");

        Register("BTN-Hero").onClick = OnClickHero;
        Register("BTN-Junshi").onClick = OnClickJunshi;
        Register("BTN-Junzhu").onClick = OnClickJunzhu;
        Register("BTN-Items").onClick = OnClickItems;
        Register(m_drag).onDragStart = OnDragStart;
        Register(m_drag).onDragEnd = OnDragEnd;
        SetMaskActive(false);
    }

    static List<int> Heroes()
    {
        // Keeps the slot order of heroId1 to heroId3 and drops empty slots (id 0), so [5, 0, 7]
        // becomes [5, 7].
        List<int> ids = new List<int> { GameData.globalData.heroId1, GameData.globalData.heroId2, GameData.globalData.heroId3 };
        ids.RemoveAll(id => id == 0);
        return ids;
    }

    public void RefleshUI()
    {
        List<int> heroes = Heroes();
        // A current player who is no longer deployed falls back to the first deployed hero, or to
        // the configured default when none is deployed.
        if (!heroes.Contains(curPlayerId))
        {
            curPlayerId = heroes.Count > 0 ? heroes[0] : ConfigConstantDataMgr.GetInt("main_default_player_id");
        }
        m_name.text = ConfigPlayerDataMgr.Get(curPlayerId).name;
        m_lv.text = string.Format("等级{0}", GameData.GetPlayerLevel(curPlayerId));
        RefleshTaoHao();
    }

    public void RefleshTaoHao()
    {
        m_tanhaoHero.SetActive(GameData.CanShowHeroTanHao());
        m_tanhaoJunshi.SetActive(GameData.CanCounsellorCreateOrLevelup());
        m_tanhaoJunzhu.SetActive(GameData.kingData.CanLevelup());
    }

    // 君主和三名上阵英雄
    public void RefleshAllPlayer()
    {
        HideAllPlayer();
        // Index 0 is the king and 1 to 3 are the heroes; the same index selects the name label and
        // the slot in ms_slots.
        int[] ids = { GameData.kingData.king_id, GameData.globalData.heroId1, GameData.globalData.heroId2, GameData.globalData.heroId3 };
        for (int i = 0; i < ids.Length; i++)
        {
            // slot copies i because the for-loop variable is shared by all iterations, and a
            // callback that runs after the loop advances would otherwise read a later value.
            int id = ids[i], slot = i;
            m_roles[i].gameObject.SetActive(id != 0);
            if (id == 0)
            {
                continue;
            }
            // The king's level comes from kingData, and each hero's level comes from
            // GameData.GetPlayerLevel.
            m_roles[i].text = string.Format("{0} 等级{1}", ConfigPlayerDataMgr.Get(id).name, i == 0 ? GameData.kingData.king_lv : GameData.GetPlayerLevel(id));
            m_loading++;
            Module<MainManager>.Instance.LoadPlayer(id, (obj) =>
            {
                Place(obj, id, slot);
                m_loading--;
            });
        }
    }

    static void Place(GameObject obj, int playerId, int slot)
    {
        float[] offset = ConfigPlayerDataMgr.Get(playerId).city_offset;
        // World position is the slot plus the hero's city_offset: slot 1 (-1.6, 0, 0.8) with
        // offset (0, 0.1, 0) gives (-1.6, 0.1, 0.8). The offset array needs at least three
        // elements.
        obj.transform.position = ms_slots[slot] + new Vector3(offset[0], offset[1], offset[2]);
        // CityPlayer uses playerId to pick the hero's voice in PlaySkill.
        obj.GetComponent<CityPlayer>().playerId = playerId;
        obj.SetActive(true);
    }

    public static void HideAllPlayer()
    {
        Module<MainManager>.Instance.HideAllPlayer();
    }

    // 单独展示一个角色（英雄卡、出场界面）
    public static void ShowSinglePlayer(int playerId, Action<GameObject> cb, bool playSkill)
    {
        HideAllPlayer();
        Module<MainManager>.Instance.LoadPlayer(playerId, (obj) =>
        {
            Place(obj, playerId, 0);
            if (playSkill)
            {
                // The skill plays once with its voice and then returns to idle.
                obj.GetComponent<CityPlayer>().PlaySkill(true, false);
            }
            cb(obj);
        });
    }

    public void ShowUnlockEff()
    {
        Utils.PlayEffect(m_unlockEff, true);
    }

    public void SetMaskActive(bool active)
    {
        m_mask.SetActive(active);
    }

    public void SetDragActive(bool active)
    {
        m_drag.SetActive(active);
    }

    // 左右滑动切换当前英雄
    void OnDragStart(GameObject go)
    {
        m_dragStartX = Input.mousePosition.x;
    }

    void OnDragEnd(GameObject go)
    {
        List<int> heroes = Heroes();
        if (heroes.Count == 0)
        {
            return;
        }
        // Count - 1 steps backwards modulo Count. With heroes [A, B, C] and current B, a left drag
        // gives C and a right drag gives A.
        int step = Input.mousePosition.x < m_dragStartX ? 1 : heroes.Count - 1;
        // If curPlayerId is not in the list, IndexOf returns -1, so a left drag lands on the first
        // hero.
        curPlayerId = heroes[(heroes.IndexOf(curPlayerId) + step) % heroes.Count];
        if (GameAction.switchPlayerAction != null)
        {
            GameAction.switchPlayerAction(curPlayerId);
        }
    }

    public void OnClickHero(GameObject go)
    {
        OpenHeroCard(false);
    }

    public void OnClickHeroLevelup()
    {
        OpenHeroCard(true);
    }

    void OpenHeroCard(bool levelup)
    {
        AudioManager.PlayBtnClickSnd();
        GameAction.CallMainMenuSubWindowBtnClickAction();
        MainWindow main = SingletonWindow<MainWindow>.Instance;
        // The callback hides the city models, switches to hero_camera and opens the hero card for
        // curPlayerId, either in level-result mode or in default mode, before closing main.gm.
        main.ShowSubWindow(true, null, () =>
        {
            HideAllPlayer();
            main.SetCamera("hero_camera");
            if (levelup)
            {
                SingletonWindow<HeroCardWindow>.Instance.OpenFromLevelResult(curPlayerId);
            }
            else
            {
                SingletonWindow<HeroCardWindow>.Instance.OpenDefault(curPlayerId);
            }
            main.gm.Close();
        });
    }

    public void OnClickJunshi(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        GameAction.CallMainMenuSubWindowBtnClickAction();
        SingletonWindow<CounsellorWindow>.Instance.Open();
    }

    public void OnClickJunzhu(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        GameAction.CallMainMenuSubWindowBtnClickAction();
        SingletonWindow<KingWindow>.Instance.Open();
    }

    public void OnClickItems(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        GameAction.CallMainMenuSubWindowBtnClickAction();
        SingletonWindow<StrengthenWindow>.Instance.Open();
    }
}
