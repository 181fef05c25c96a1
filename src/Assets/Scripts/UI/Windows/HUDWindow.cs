/*
 * Builds and drives the in-run heads-up display. One singleton window owns nested widgets for
 * health, quest stars, buffs, the skill button, combo text and hero cards, plus dialogs for
 * revive, pause, the ready countdown, item purchase, boss health and screen transitions. OnStart
 * looks up each widget by hierarchy path and wraps it, and OnUpdate then ticks every widget each
 * frame, the dialogs only while opened. Several paths re-enter the window through
 * SingletonWindow<HUDWindow>.Instance, for example purchase timers calling ClickRevive or
 * ClickBuySkill, or the ready dialog resuming play in its Close. Most public refresh methods
 * return early until Done is set, and the revive, ready and purchase timers use real time, so they
 * keep counting while timeScale is zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;

/// <summary>
/// Kupao:  Heads-Up Display窗体
/// </summary>
public class HUDWindow : SingletonWindow<HUDWindow>
{
    #region 类和结构
    /// <summary>
    /// 血条
    /// </summary>
    class HpBar : DialogBase
    {
        /// <summary>
        /// Health below this value turns on the blinking warning, but only while the player is in
        /// king form. The HUD's own HP tip uses the same threshold without that condition.
        /// </summary>
        public const float WarningVal = 30f;

        UISprite m_sprBar;
        Animation m_sprBarAni;
        UILabel m_labHp;
        UISprite m_sprWarning;
        GameObject m_effect;
        GameObject m_effect2;
        UISprite m_icon;
        UISprite m_iconBg;
        UISprite m_sprBarBg;
        UISlider m_iconsli;
        /// <summary>
        /// Seconds of forced warning blink left. It is set from outside through
        /// HUDWindow.warningTime and counted down to zero in OnUpdate.
        /// </summary>
        float m_warningTime;

        GameObject m_thrumb;

        /// <summary>
        /// Starts true, so the first OnUpdate with a non-king player takes the switch branch: it
        /// sets the non-king bar sprite, plays the bar animation and shows the first effect.
        /// </summary>
        bool isPreKing = true;
        /// <summary>
        /// Child widgets are looked up by path under the panel. The same "Sprite" node supplies
        /// both the icon sprite and the icon slider.
        /// </summary>
        public HpBar(GameObject go):
            base(go)
        {
            m_sprBar = Utils.Find<UISprite>(m_panel, "spr_bar");
            m_sprBarAni = m_sprBar.GetComponent<Animation>();
            m_labHp = Utils.Find<UILabel>(m_panel, "lab_hp");
            m_sprWarning = Utils.Find<UISprite>(m_panel, "spr_warning");
            m_icon = Utils.Find<UISprite>(m_panel, "Sprite");
            m_sprBarBg = Utils.Find<UISprite>(m_panel, "spr_bar/BG");
            m_iconsli = Utils.Find<UISlider>(m_panel, "Sprite");
            m_iconBg = Utils.Find<UISprite>(m_panel, "Sprite/bg");
            m_thrumb = Utils.Find(m_panel, "Sprite/Thumb");

            // Effects load through callbacks, so m_effect and m_effect2 stay null until their
            // prefabs arrive. Open, Close and the position updates check for null before touching
            // them.
            Singleton<AssetMgr>.Instance.LoadEffect("ui_tilixiaoshi_effect01", delegate (GameObject prefab)
            {
                m_effect = Utils.Instantiate(prefab, m_panel.transform);
                m_effect.SetActive(false);
            });
            Singleton<AssetMgr>.Instance.LoadEffect("ui_tilixiaoshi_effect03", delegate (GameObject prefab)
            {
                m_effect2 = Utils.Instantiate(prefab, m_panel.transform);
                m_effect2.SetActive(false);
            });
        }

        public float warningTime
        {
            get { return m_warningTime; }
            set { m_warningTime = value; }
        }

        /// <summary>
        /// Exposes the warning sprite's current alpha so the HUD's HP tip can blink in step with
        /// it.
        /// </summary>
        public float warningTransparent
        {
            get { return this.m_sprWarning.alpha; }
        }

        /// <summary>
        /// On open the second effect is shown and the first hidden, matching the king-form state
        /// that isPreKing starts in.
        /// </summary>
        public override void Open()
        {
            base.Open();
            if (m_effect != null)
                m_effect.SetActive(false);

            if(m_effect2 != null)
                m_effect2.SetActive(true);
        }
        public override void Close()
        {
            base.Close();
            if (m_effect != null)
                m_effect.SetActive(false);

            if (m_effect2 != null)
                m_effect2.SetActive(false);
        }

        public UISprite hpIcon
        {
            get { return m_icon; }
        }

        public UISprite hpIconBg
        {
            get { return m_iconBg; }
        }

        public UISprite sprBarBg
        {
            get { return m_sprBarBg; }
        }

        /// <summary>
        /// Per-frame refresh. It sets the fill from the health ratio, pins the visible effect to
        /// the fill edge, swaps the bar sprite when king form changes, writes the health text and
        /// drives the warning blink. It does nothing while the bar is closed or no player exists.
        /// </summary>
        public void OnUpdate()
        {
            if (Player.Instance == null || !this.opened)
                return;
            var playerInfo = Player.Instance.playerInfo;
            // Fill ratio from current to maximum health; for example, 45 of 100 gives 0.45. It is
            // forced to 0 once the player is dead.
            var val = playerInfo.hp / playerInfo.hpMax;
            if (Player.Instance.isDead)
                val = 0f;

            // While the bar animation runs it owns fillAmount, so the health ratio is applied only
            // after the animation stops.
            if (!m_sprBarAni.isPlaying)
                m_sprBar.fillAmount = val;

            if (m_effect != null && m_effect.activeSelf)
            {
                var pos = m_effect.transform.localPosition;
                var atlasSprite = m_sprBar.GetAtlasSprite();
                // X offset of the fill edge inside the sprite: left padding plus the inner width
                // scaled by the fill. With width 300, padding 10 on each side and fill 0.5, this
                // is 10 + 280 × 0.5 = 150, so the effect sits 150 units right of the bar origin,
                // at a fixed height of −35.
                var width = atlasSprite.paddingLeft + (m_sprBar.width - atlasSprite.paddingLeft - atlasSprite.paddingRight) * (m_sprBar.fillAmount);
                pos.x = m_sprBar.transform.localPosition.x + width;
                pos.y = -35;
                m_effect.transform.localPosition = pos;
            }

            if (m_effect2 != null && m_effect2.activeSelf)
            {
                var pos = m_effect.transform.localPosition;
                var atlasSprite = m_sprBar.GetAtlasSprite();
                var width = atlasSprite.paddingLeft + (m_sprBar.width - atlasSprite.paddingLeft - atlasSprite.paddingRight) * (m_sprBar.fillAmount);
                pos.x = m_sprBar.transform.localPosition.x + width;
                pos.y = -35;
                m_effect2.transform.localPosition = pos;
            }
            
            // The sprite and effects change only on the frame king form flips, tracked by
            // isPreKing. This way the bar animation restarts once per change rather than every
            // frame.
            if (Player.Instance.isKing)
            {
                if (!isPreKing)
                {
                    isPreKing = true;
                    m_sprBar.spriteName = "bg-kupaodkx004";
                    m_effect.SetActive(false);
                    m_effect2.SetActive(true);
                }
            }
            else
            {
                if (isPreKing)
                {
                    isPreKing = false;
                    m_sprBar.spriteName = "bg-kupaodkx003";
                    // Stopping first rewinds the clip, so Play starts it from the beginning even
                    // if it was still running.
                    m_sprBarAni.Stop();
                    m_sprBarAni.Play();
                    if (m_effect != null)
                        m_effect.SetActive(true);
                    if (m_effect2 != null)
                        m_effect2.SetActive(false);
                }
            }

            // The shown health adds the extra pool hpEx to hp and truncates both sides, so 27.9 +
            // 5 out of 100 displays as "32/100".
            m_labHp.text = string.Format("{0}/{1}", (int)(playerInfo.hp + playerInfo.hpEx), (int)playerInfo.hpMax);

            // The forced warning time decays by frame time and is clamped so it never drops below
            // zero.
            m_warningTime -= Time.deltaTime;
            m_warningTime = Mathf.Max(m_warningTime, 0);
            if (m_warningTime > 0f || (playerInfo.hp < WarningVal && playerInfo.hp > 0 && Player.Instance.isKing))
            {
                // Sine of time × 2π completes one full cycle per second, swinging the alpha
                // between −1 and 1.
                m_sprWarning.alpha = Mathf.Sin(Time.time * Mathf.PI * 2);
            }
            else
            {
                m_sprWarning.alpha = 0;
            }
        }
    }
    
    /// <summary>
    /// 任务状态
    /// </summary>
    class QuestStatus
    {
        /// <summary>
        /// One star objective of the current dungeon, bound to its row widgets. Star indices 0, 1
        /// and 2 select the dungeon condition and the icon_1, icon_2 or icon_3 field.
        /// </summary>
        class Quest
        {
            int m_star;
            ConfigDungeonData m_cdd;
            ConfigDungeonData.Condition m_cond;
            GameObject m_panel;
            UILabel m_labDesc;
            UISprite m_sprStar;
            UISprite m_icon;
            /// <summary>
            /// Latches after the completion sound has played, so the sound plays once per
            /// objective.
            /// </summary>
            bool isDone = false;

            public Quest(int star, GameObject panel)
            {
                m_star = star;
                m_cdd = Module<KupaoModeMgr>.Instance.To<KupaoModeTask>().dungeonData;
                m_cond = m_cdd.GetConditionByStar(star);
                m_panel = panel;
                m_labDesc = Utils.Find<UILabel>(m_panel, "dec");
                m_sprStar = Utils.Find<UISprite>(m_panel, "star");
                m_icon= Utils.Find<UISprite>(m_panel, "ico");

                // Star 0 maps to icon_1, star 1 to icon_2 and any other value to icon_3.
                string sprName = m_star == 0 ? m_cdd.icon_1 : ((m_star == 1 ? m_cdd.icon_2 : m_cdd.icon_3));
                m_icon.spriteName = sprName;

                // Rows with no configured icon hide their icon sprite.
                if (sprName.Equals(string.Empty) || sprName.Equals(""))
                    m_icon.gameObject.SetActive(false);
            }

            public GameObject panel
            {
                get { return m_panel; }
            }

            /// <summary>
            /// Rewrites the description with the current objective count every frame, and shows the
            /// filled or the empty star sprite according to completion.
            /// </summary>
            public void OnUpdate()
            {
                var taskMode = Module<KupaoModeMgr>.Instance.To<KupaoModeTask>();
                m_labDesc.text = m_cdd.GetTargetDes(m_star, taskMode.GetObjectiveNum(m_star));

                var col = m_sprStar.color;
                if (taskMode.CheckObjectiveStatus(m_star))
                {
                    m_sprStar.spriteName = "ico-star001";
                }
                else
                {
                    m_sprStar.spriteName = "ico-star002";
                }

                if(taskMode.CheckObjectiveStatus(m_star) && !isDone)
                {
                    AudioManager.PlayAudio(12);
                    isDone = true;
                }
            }
        }

        private GameObject m_panel;
        /// <summary>
        /// Set once the first quest completes while the revive dialog is closed. After that, the
        /// completion sound and the JunShi sprite do not trigger again for this HUD.
        /// </summary>
        private bool IsStatus_Done;
        private List<Quest> m_quests = new List<Quest>();

        #region 生活周期
        /// <summary>
        /// Rows are created only in task mode, from panel children named "1", "2" and "3". In other
        /// modes the list stays empty.
        /// </summary>
        public QuestStatus(GameObject go)
        {
            m_panel = go;
            if (Module<KupaoModeMgr>.Instance.taskMode)
            {
                for (var i = 0; i < 3; i++)
                {
                    var quest = new Quest(i, Utils.Find(m_panel, string.Empty + (i + 1)));
                    m_quests.Add(quest);
                }
            }
        }
        #endregion

        #region 属性
        public bool show
        {
            get { return m_panel.activeSelf; }

            set { m_panel.SetActive(value); }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Does nothing outside task mode. Otherwise it refreshes each row, then checks for
        /// first-quest completion.
        /// </summary>
        public void OnUpdate()
        {
            if(!Module<KupaoModeMgr>.Instance.taskMode)
                return;
            for (var i = 0; i < m_quests.Count; i++)
            {
                m_quests[i].OnUpdate();
            }

            var taskMode = Module<KupaoModeMgr>.Instance.To<KupaoModeTask>();

            if (!IsStatus_Done)
            {
                // While the revive dialog is open the announcement waits. The check repeats every
                // frame until it fires, so it happens once the player is back in play.
                if (taskMode.CheckFirstQuestStatus() && !SingletonWindow<HUDWindow>.Instance.m_reviveDlg.opened)
                {
                    IsStatus_Done = true;
                    AudioManager.PlayQuestDone();
                    SingletonWindow<HUDWindow>.Instance.ShowJunShiSp();
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// BUFF状态
    /// </summary>
    class Status
    {
        /// <summary>
        /// One buff slot. Assigning buff fills the icon and the remaining-seconds label and shows
        /// the slot; assigning null hides it.
        /// </summary>
        GameObject m_panel;
        UISprite m_sprIcon;
        UILabel m_labTime;
        Buff m_buff;

        public Status(GameObject go)
        {
            m_panel = go;
            m_sprIcon = Utils.Find<UISprite>(m_panel, "spr_icon");
            m_labTime = Utils.Find<UILabel>(m_panel, "lab_time");
        }

        public Buff buff
        {
            get { return m_buff; }
            set
            {
                m_buff = value;
                Refresh();
            }
        }

        public void OnUpdate()
        {
            if (m_buff == null)
                return;

            m_labTime.text = string.Empty;
        }

        void Refresh()
        {
            if (m_buff != null)
            {
                m_sprIcon.spriteName = m_buff.data.icon;
                // Remaining time rounds up, so 2.1 seconds shows as 3 and 0.2 as 1.
                m_labTime.text = Mathf.CeilToInt(m_buff.remainSeconds).ToString();
                m_panel.SetActive(true);
            }
            else
            {
                m_panel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 按钮
    /// </summary>
    public class BaseButton
    {
        /// <summary>
        /// Base for HUD buttons: it holds the panel and its UIButton and routes presses on the
        /// panel to the virtual OnPress.
        /// </summary>
        protected GameObject m_panel;
        protected UIButton m_button;

        #region 生活周期
        public BaseButton(GameObject go)
        {
            this.m_panel = go;
            this.m_button = m_panel.GetComponent<UIButton>();
            // Assigning onPress replaces any earlier press handler on this panel, so this wrapper
            // alone receives the panel's press events.
            UIEventListener.Get(m_panel).onPress = OnPress;
        }
        #endregion

        #region 返回值和属性
        /// <summary>
        /// Setting enable also calls the OnEnable hook so subclasses can react.
        /// </summary>
        public bool enable
        {
            get { return m_button.isEnabled; }

            set
            {
                m_button.isEnabled = value;
                OnEnable(value);
            }
        }

        public bool show
        {
            // Reads false instead of throwing when no panel is set.
            get { return m_panel != null && m_panel.activeSelf; }

            set
            {
                m_panel.SetActive(value);
            }
        }
        #endregion

        #region 方法
        protected virtual void OnPress(GameObject go, bool press)
        {
        }

        protected virtual void OnEnable(bool enable)
        {
        }
        #endregion
    }

    /// <summary>
    /// 技能按钮
    /// </summary>
    public class SkillButton : BaseButton
    {
        /// <summary>
        /// The icon fill shows skill energy, the energy sprite fill shows cooldown, and lab_num
        /// shows the count of item 21005.
        /// </summary>
        UISprite m_sprIcon;
        UISprite m_sprEnergy;
        UILabel m_labCd;
        Skill m_skill;
        GameObject m_effect;
        UILabel m_labNum;
        Animation m_ani;
        UISprite m_sprIconBg;

        #region 生活周期
        public SkillButton(GameObject go) : base(go)
        {
            m_panel = go;
            m_sprIcon = Utils.Find<UISprite>(m_panel, "spr_icon");
            m_sprIconBg = Utils.Find<UISprite>(m_panel, "spr_icon_bg");
            m_sprEnergy = Utils.Find<UISprite>(m_panel, "spr_energy");
            m_labCd = Utils.Find<UILabel>(m_panel, "lab_cd");
            m_labNum = Utils.Find<UILabel>(m_panel, "lab_num");
            m_ani = m_panel.GetComponent<Animation>();
            // The ready effect is loaded asynchronously and starts stopped. CanPlayAni treats a
            // missing effect as not ready, so no ready cue runs before the effect loads.
            Singleton<AssetMgr>.Instance.LoadEffect("ui_yuanquan_effect002", delegate (GameObject prefab)
            {
                this.m_effect = Utils.Instantiate(prefab, m_panel.transform);
                Utils.PlayEffect(m_effect, false);
            });
            // Plain assignment makes this button the only double-click handler; constructing
            // another button would replace it.
            Singleton<InputMgr>.Instance.onDoubleClick = DoubleClickUseSkill;
        }
        #endregion

        /// <summary>
        /// Assigning a skill refreshes both icons and the item count.
        /// </summary>
        public Skill skill
        {
            get { return m_skill; }
            set
            {
                m_skill = value;
                Refresh();
            }
        }

        /// <summary>
        /// Shows or hides the button and keeps the shared skill tip in step. The tip is visible
        /// only when the button is shown, energy is full and the skill is off cooldown.
        /// </summary>
        public void Show(bool show)
        {
            m_panel.SetActive(show);

            if (show)
            {
                Refresh();
                if (Player.Instance.playerInfo.skillEnergyFull && !m_skill.isCD)
                {
                    SingletonWindow<HUDWindow>.Instance.skillTip.SetActive(true);
                }
            }
            else
            {
                SingletonWindow<HUDWindow>.Instance.skillTip.SetActive(false);
            }
        }

        #region 方法
        /// <summary>
        /// Per-frame refresh of both fills. It also drives a ready cue that starts once when the
        /// skill becomes usable and stops once when it no longer is.
        /// </summary>
        public void OnUpdate()
        {
            if (m_skill == null || Player.Instance == null)
                return;

            var percentEnergy = Player.Instance.playerInfo.skillEnergyPercent;
            m_sprIcon.fillAmount = percentEnergy;

            // Cooldown fill is remaining time over total; for example, 3 of 10 seconds gives 0.3,
            // shrinking to 0 as the cooldown ends.
            var percentCD = m_skill.cdSeconds / m_skill.data.cooldown;
            m_sprEnergy.fillAmount = percentCD;
            if (CanPlayAni())
            {
                // m_playingAni latches the ready state, so the animation, effect and tip fire on
                // the transition rather than every frame.
                if (!m_playingAni)
                {
                    m_ani.Play();
                    Utils.PlayEffect(m_effect, CanPlayAni());
                    SingletonWindow<HUDWindow>.Instance.skillTip.SetActive(true);
                    m_playingAni = true;
                }
            }
            else
            {
                if (m_playingAni)
                {
                    if (m_effect != null && m_effect.activeSelf)
                        Utils.PlayEffect(m_effect, false);
                    m_playingAni = false;
                }
            }
        }

        /// <summary>
        /// True while the ready cue is showing; it is reset when the skill becomes unusable.
        /// </summary>
        private bool m_playingAni = false;

        /// <summary>
        /// Ready means a skill is set, the effect has loaded, cooldown is over and energy is full.
        /// </summary>
        bool CanPlayAni()
        {
            return (m_skill != null) && (m_effect != null) &&
                !m_skill.isCD && Player.Instance.playerInfo.skillEnergyFull;
        }

        /// <summary>
        /// Double-click cast path. Unlike a press, it never spends an item, so it needs full
        /// energy. It ignores taps while time is stopped, a guide window is open, the button is
        /// hidden or a skill guide step is active.
        /// </summary>
        void DoubleClickUseSkill()
        {
            if (Time.timeScale == 0 || SingletonWindow<GuideWindow>.Instance.IsOpened || !show || m_skill == null || m_skill.isCasting || m_skill.isCD)
                return;
            if (Player.Instance.isDead || !Player.Instance.playerInfo.skillEnergyFull || Player.Instance.isJump || Player.Instance.isRoll)
                return;
            if (GuideWindow.CheckIsSkillGuide())
                return;
            // Casting spends 100 white energy, then counts the use, plays the animation and casts.
            Player.Instance.playerInfo.AddWhiteEnergy(-100);
            ++KupaoData.Instance.numSkillTimes;
            Player.Instance.PlaySkillAnim();
            m_skill.Cast();
            SingletonWindow<HUDWindow>.Instance.RefreshSkills();
            SingletonWindow<HUDWindow>.Instance.skillTip.SetActive(false);
        }

        /// <summary>
        /// Acts on press-down only; release events return right at this check.
        /// </summary>
        protected override void OnPress(GameObject go, bool press)
        {
            if (!press)
                return;
            AudioManager.PlayBtnClickSnd();
            if (m_skill == null || m_skill.isCasting || m_skill.isCD)
                return;
            if (Player.Instance.isDead || Player.Instance.isJump || Player.Instance.isRoll)
                return;
            // Without full energy, the cast is paid with one skill-drug item. If ItemDef.Use
            // reports failure the press does nothing; otherwise the use of item 21005 is reported
            // to the plugin.
            if (!Player.Instance.playerInfo.skillEnergyFull)
            {
                if (!ItemDef.Use(ItemDef.Types.SceneProp, ItemDef.SubTypes.SkillDrug, true))
                    return;
                var item = ConfigItemDataMgr.Get(21005);
                PluginRequest.Instance.ConsumeItem("21005", item.name, 1, "游戏中使用");
            }
            else {
                Player.Instance.playerInfo.AddWhiteEnergy(-100);
            }
            ++KupaoData.Instance.numSkillTimes;
            Player.Instance.PlaySkillAnim();
            m_skill.Cast();
            // Refreshing skills afterwards re-reads this button's skill from the player and
            // updates the item count.
            SingletonWindow<HUDWindow>.Instance.RefreshSkills();
            SingletonWindow<HUDWindow>.Instance.skillTip.SetActive(false);
        }

        protected override void OnEnable(bool enable)
        {
            base.OnEnable(enable);
        }

        /// <summary>
        /// Simulates a full tap. The second call only reaches the release check, so it casts at
        /// most once.
        /// </summary>
        public void OnClick()
        {
            OnPress(null, true);
            OnPress(null, false);
        }

        void Refresh()
        {
            if (m_skill != null)
            {
                m_sprIcon.spriteName = m_skill.data.icon;
                m_sprIconBg.spriteName = m_skill.data.icon;
            }
            // The count label always shows item 21005, even when no skill is assigned.
            m_labNum.text = string.Format("{0}", GameData.GetItemNum(21005));
        }

        public Vector3 GetPosition()
        {
            return m_panel.transform.position;
        }

        /// <summary>
        /// Only the effect is hidden; the panel's active state is unchanged.
        /// </summary>
        public void Close()
        {
            if (m_effect != null)
                m_effect.SetActive(false);
        }
        #endregion
    }

    /// <summary>
    /// 复活
    /// </summary>
    public class ReviveDialog : DialogBase
    {
        /// <summary>
        /// Seconds on the revive countdown. The progress bar divides by 5, so a full countdown
        /// shows 0.98.
        /// </summary>
        const float TimeMax = 4.9f;

        UILabel m_labTime;
        UISprite m_sprTime;

        UILabel m_labContent;
        GameObject m_btnFreeRevive;
        GameObject m_btnFree;
        GameObject m_btnDiamondRevive;
        GameObject m_btnTehuiRevive;
        GameObject m_btnExit;

        UILabel m_tehui_label;
        UILabel m_fuhuo_price;

        GameObject libaogugu_effect;
        GameObject goumai_shouzhi_effect;

        /// <summary>
        /// m_lastTime is the real-time start of the countdown, with 0 meaning stopped.
        /// m_advanceTime holds extra seconds added by tapping the mask. m_tick is the remaining
        /// seconds and m_tick_2 its whole part, used to detect each second boundary.
        /// </summary>
        float m_lastTime;
        float m_advanceTime;
        float m_tick;
        int m_tick_2;

        const int m_diamondReviveCount = 1;
        /// <summary>
        /// Seconds already elapsed when the countdown was stopped for a purchase, used to resume
        /// from the same point.
        /// </summary>
        float diff_Time;
        UISlider m_progress;
        /// <summary>
        /// Real-time start of a pending automatic purchase, with 0 meaning none. After PayTimeMax
        /// seconds, OnUpdate calls HUDWindow.ClickRevive.
        /// </summary>
        float m_pay_lastTime = 0;
        float PayTimeMax = 1.6f;
        #region 生活周期
        /// <summary>
        /// Buttons are wired by name. btn_freerevive runs the rewarded-ad path, and the background
        /// mask speeds up the countdown.
        /// </summary>
        public ReviveDialog(GameObject go) :
            base(go)
        {
            Register("BackgroundMask").onClick = OnClickMask;
            Register("btn_free").onClick = OnClickFree;
            Register("btn_revive").onClick = OnClickRevive;
            Register("btn_tehui").onClick = OnClickTehui;
            Register("btn_exit").onClick = OnClickExit;
            Register("btn_freerevive").onClick = OnClickFreeReward;
            m_labTime = Find<UILabel>("lab_time");
            m_sprTime = Find<UISprite>("spr_time");
            m_labContent = Find<UILabel>("lab_content");
            m_btnFreeRevive = Find("btn_freerevive");
            m_btnFree = Find("btn_free");
            m_btnDiamondRevive = Find("btn_revive");
            m_btnTehuiRevive = Find("btn_tehui");
            m_btnExit = Find("btn_exit");
            m_progress = this.Find<UISlider>("ProgressBar");
            m_tehui_label = this.Find<UILabel>("btn_tehui/fuhuo");
            m_fuhuo_price = this.Find<UILabel>("lab_price");
        }
        #endregion

        #region 方法
        /// <summary>
        /// Resets the countdown to TimeMax and labels the paid option by
        /// ConfigGiftDefaultDataMgr.pattern. It then writes the encouragement text and picks which
        /// revive buttons are visible, all before opening.
        /// </summary>
        public override void Open()
        {
            m_tick = TimeMax;
            m_tick_2 = Mathf.FloorToInt(TimeMax);
            m_advanceTime = 0;
            m_labTime.text = m_tick.ToString();
            m_lastTime = Time.realtimeSinceStartup;
            m_btnExit.SetActive(false);
            // Patterns 0, 1 and 2 differ in the paid button's text and in whether, and how dimly,
            // the separate price label shows. All three read the price of purchase 40060315
            // divided by 100. Any other pattern leaves the labels as they were.
            if (ConfigGiftDefaultDataMgr.pattern == 0)
            {
                m_tehui_label.text = string.Format("{0}元购买", ConfigPurchaseDataMgr.Get(40060315).price / 100);
                m_fuhuo_price.alpha = 1.0f;
                m_fuhuo_price.gameObject.SetActive(false);
                m_fuhuo_price.text = string.Format("[FFFFFF]{0}元[-]", ConfigPurchaseDataMgr.Get(40060315).price / 100);
            } else if (ConfigGiftDefaultDataMgr.pattern == 1)
            {
                m_tehui_label.text = "立即复活";
                m_fuhuo_price.alpha = 1.0f;
                m_fuhuo_price.gameObject.SetActive(true);
                m_fuhuo_price.text = string.Format("[FFFFFF]{0}元[-]", ConfigPurchaseDataMgr.Get(40060315).price / 100);
            } else if (ConfigGiftDefaultDataMgr.pattern == 2)
            {
                m_tehui_label.text = "继续游戏";
                // An alpha of 180 out of 255, about 0.71.
                m_fuhuo_price.alpha = 180.0f / 255.0f;
                m_fuhuo_price.gameObject.SetActive(true);
                m_fuhuo_price.text = string.Format("[46659E]{0}元[-]", ConfigPurchaseDataMgr.Get(40060315).price / 100);
            }
            if (m_progress != null)
                m_progress.value = m_tick * 1f / 5;
            m_progress.gameObject.SetActive(true);

            if (Module<KupaoModeMgr>.Instance.taskMode)
            {
                var taskMode = Module<KupaoModeMgr>.Instance.To<KupaoModeTask>();
                m_labContent.text = taskMode.dungeonData.GetReviveDesc(taskMode.numStars, taskMode.GetObjectiveNum(taskMode.numStars)).Replace("\\n", "\n");
            }
            else
            {
                // A positive diff is the points still needed to beat the stored best. Otherwise
                // −diff is the margin already beaten, so a best of 5000 against a score of 5200
                // shows 200.
                var diff = GameData.resultData.LastKuapoHighScore - KupaoData.Instance.GetTotalScore();
                if (diff > 0)
                    m_labContent.text = string.Format("差{0}分可超越历史最佳", diff);
                else
                    m_labContent.text = string.Format("已超越历史最佳{0}分", -diff);
            }

            // Early task dungeons, with ids up to 1001003, offer only the free button, with no
            // countdown bar and no price.
            if (Module<KupaoModeMgr>.Instance.taskMode && MapWindow.curDungeonId <= 1001003)
            {
                // Using TimeMax as the start timestamp places the start 4.9 seconds after startup.
                // OnUpdate then finds the countdown already expired in any session longer than
                // about ten seconds, and the exit button stays hidden for these dungeons.
                m_lastTime = TimeMax;
                m_progress.gameObject.SetActive(false);
                m_btnFree.SetActive(true);
                m_btnDiamondRevive.SetActive(false);
                m_btnTehuiRevive.SetActive(false);
                m_btnFreeRevive.SetActive(false);
                m_fuhuo_price.gameObject.SetActive(false);
            }
            else
            {
                var infinite = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>();
                // Remaining free revives take priority. Once they are used up, the diamond and
                // purchase buttons show, and RewardForFreeReviveFail decides whether the ad button
                // appears.
                if (infinite.reviveCount > 0)
                {
                    m_btnFree.SetActive(true);
                    m_btnDiamondRevive.SetActive(false);
                    m_btnTehuiRevive.SetActive(false);
                    m_btnFreeRevive.SetActive(false);
                }
                else
                {
                    m_btnFree.SetActive(false);
                    m_btnDiamondRevive.SetActive(true);
                    m_btnTehuiRevive.SetActive(true);
                    RewardForFreeReviveFail();
                }
            }

            AudioManager.PlayAudio(90);

            // base.Open runs last, after every widget has its final state.
            base.Open();
        }

        /// <summary>
        /// Ticks the revive countdown and the pending automatic purchase; each stays idle while its
        /// timestamp is 0.
        /// </summary>
        public void OnUpdate()
        {
            if (m_lastTime > 0)
            {
                // Elapsed real time plus the mask-tap bonus. Opened 1.2 s ago with two taps gives
                // 3.2, leaving 1.7: the ring fill is 1.7 / 4.9 ≈ 0.35, the bar 0.34 and the whole
                // part 1.
                var tick = Time.realtimeSinceStartup - m_lastTime + m_advanceTime;
                tick = Mathf.Min(tick, TimeMax);
                if (tick < TimeMax)
                {
                    var tmp = TimeMax - tick;
                    var tmp2 = Mathf.FloorToInt(tmp);
                    if (m_tick != tmp)
                    {
                        m_tick = tmp;
                    }

                    // OnTickSound fires once each time the whole-second part changes.
                    if (m_tick_2 != tmp2)
                    {
                        m_tick_2 = tmp2;
                        OnTickSound();
                    }

                    m_labTime.text = m_tick.ToString();
                    m_sprTime.fillAmount = tmp / TimeMax;
                    if (m_progress != null)
                        m_progress.value = m_tick * 1f / 5;
                }
                else
                {
                    // At expiry the timer stays at zero and the exit button appears, except in
                    // early task dungeons, where only the free revive is offered. This branch
                    // repeats every frame while m_lastTime is nonzero.
                    m_labTime.text = "0";
                    m_sprTime.fillAmount = 0f;
                    m_btnExit.SetActive((Module<KupaoModeMgr>.Instance.taskMode) && (MapWindow.curDungeonId <= 1001003) ? false : true);
                    if (m_progress != null)
                    {
                        m_progress.gameObject.SetActive(false);
                    }
                }
            }
            // Pending purchase timer, armed by the sdk_logic 1 path in OnClickRevive.
            if (m_pay_lastTime > 0)
            {
                var tick = Time.realtimeSinceStartup - m_pay_lastTime;
                if (tick >= PayTimeMax)
                {
                    m_pay_lastTime = 0;
                    SingletonWindow<HUDWindow>.Instance.ClickRevive();
                }
            }
        }

        /// <summary>
        /// Returns true when no purchase timestamp is stored for this device. Otherwise it returns
        /// true when the current month, or day-of-month number, is greater than the stored one. The
        /// timestamp is written by HUDWindow.ReviveForPurchase.
        /// </summary>
        public bool IsShowPurchaseTimestamp()
        {
            string purchaseTimestampKey = string.Format("purchase_timestamp_{0}", SystemInfo.deviceUniqueIdentifier);
            if (PlayerPrefs.HasKey(purchaseTimestampKey))
            {
                Logger.Debug("key == " + purchaseTimestampKey);
                int unixSeconds = PlayerPrefs.GetInt(purchaseTimestampKey);
                DateTime lastDataTime = Singleton<Clock>.Instance.GetTime(unixSeconds);
                int now = Utils.UnixNowTicksInSecond();
                DateTime nowDataTime = Singleton<Clock>.Instance.GetTime(now);
                return nowDataTime.Month > lastDataTime.Month || nowDataTime.Day > lastDataTime.Day;
            }
            return true;
        }

        /// <summary>
        /// Each tap on the background moves the countdown one second closer to expiry.
        /// </summary>
        void OnClickMask(GameObject go)
        {
            AudioManager.PlayBtnClickSnd();
            m_advanceTime += 1;
        }

        /// <summary>
        /// Uses a free revive; the infinite-mode object resumes play.
        /// </summary>
        void OnClickFree(GameObject go)
        {
            AudioManager.PlayBtnClickSnd();
            KupaoModeInfinite infinite = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>();
            infinite.ReviveContinuePlay();
        }

        /// <summary>
        /// Marks the pending ad reward as a free revive before requesting the rewarded ad.
        /// </summary>
        void OnClickFreeReward(GameObject go)
        {
            AudioManager.PlayBtnClickSnd();
            PluginResponse.Instance.curAdRewardType = PluginResponse.AdRewardType.Type_FreeRevive;
            PluginRequest.Instance.OnShowReward();
        }

        /// <summary>
        /// Revive for diamonds. With enough diamonds, the countdown stops, play resumes and the
        /// cost is deducted and reported. Otherwise the countdown pauses, saving the elapsed time
        /// in diff_Time, and the player is offered a bundle or the diamond shop. Each cancel path
        /// restores m_lastTime so the countdown resumes where it stopped.
        /// </summary>
        void OnClickRevive(GameObject go)
        {
            AudioManager.PlayBtnClickSnd();
            var diaCost = GetDiamondReviveCost();
            if (diaCost <= GameData.diamond)
            {
                m_lastTime = 0;
                KupaoModeInfinite infinite = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>();
                infinite.ReviveContinuePlay();

                GameData.diamond -= diaCost;
                GameData.TaskAddSpendDiamond(diaCost);

                PluginRequest.Instance.ConsumeItem("1", "钻石", diaCost, "游戏中复活");
            }
            else
            {
                diff_Time = Time.realtimeSinceStartup - m_lastTime;
                m_lastTime = 0;
                // Bundle chosen for the shortfall; with 20 diamonds needed and 5 held, the lookup
                // uses 15.
                int purchaseId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(1, diaCost - GameData.diamond);
                // Bundles are offered only inside the bind-time window, for a valid purchase id,
                // on the SDK platform. Otherwise the generic not-enough-diamonds tip is shown.
                ConfigPurchaseData purchase_data = ConfigPurchaseDataMgr.Get(purchaseId);
                // 判断是否是活动期
                if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds) && purchaseId != 0 && purchase_data != null && GameDef.PlatformId == (int)PluginDefine.PlatformDefine.SDK)
                {
                    ConfigTipsData confirm_data = ConfigTipsDataMgr.Get(10024);
                    // sdk_logic 0 shows a confirm box with the price. Value 1 shows the same box
                    // and also arms the automatic purchase timer. Value 2 buys at once without
                    // asking.
                    if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
                    {
                        MessageBox.Open(confirm_data.caption, string.Format(confirm_data.content, purchase_data.name, purchase_data.price / 100, purchase_data.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", purchase_data.price / 100), null, MessageBox.Mode.Ok, delegate (Array arr)
                        {
                            ConfigPurchaseDataMgr.CurPurchaseData = purchase_data;
                            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Revive;
                            PluginRequest.Instance.Purchase(purchase_data);
                        }, null, delegate ()
                        {
                            m_lastTime = Time.realtimeSinceStartup - diff_Time;
                        }, 0);
                    }
                    else if (ConfigGiftDefaultDataMgr.sdk_logic == 1)
                    {
                        MessageBox.Open(confirm_data.caption, string.Format(confirm_data.content, purchase_data.name, purchase_data.name, purchase_data.GetFirstItemNum()), string.Format("￥ {0}元", purchase_data.price / 100), null, MessageBox.Mode.Ok, delegate (Array arr)
                        {
                            ConfigPurchaseDataMgr.CurPurchaseData = purchase_data;
                            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Revive;
                            PluginRequest.Instance.Purchase(purchase_data);
                        }, null, delegate ()
                        {
                            m_lastTime = Time.realtimeSinceStartup - diff_Time;
                        }, 0);
                        // Arms the timer: if the message box is still open after 1.6 s,
                        // HUDWindow.ClickRevive starts the purchase of CurPurchaseData.
                        ConfigPurchaseDataMgr.CurPurchaseData = purchase_data;
                        m_pay_lastTime = Time.realtimeSinceStartup;
                        PayTimeMax = 1.6f;
                    } else if (ConfigGiftDefaultDataMgr.sdk_logic == 2)
                    {
                        ConfigPurchaseDataMgr.CurPurchaseData = purchase_data;
                        PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Revive;
                        PluginRequest.Instance.Purchase(purchase_data);
                    }
                }
                else
                {
                    var data = ConfigTipsDataMgr.Get(10013);
                    // Confirming opens the diamond shop, whose close callback resumes the
                    // countdown; cancelling resumes it directly.
                    MessageBox.Open(data.caption, data.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate (Array args)
                    {
                        SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Diamond, delegate()
                        {
                            m_lastTime = Time.realtimeSinceStartup - diff_Time;
                        }, false);
                    }, null, delegate ()
                    {
                        m_lastTime = Time.realtimeSinceStartup - diff_Time;
                    });
                }
            }
        }

        /// <summary>
        /// Paid revive through purchase 40060315. The countdown pauses here, and
        /// RefreshReviveCountTime, called from HUDWindow.PurchaseForReviveFail, resumes it.
        /// </summary>
        void OnClickTehui(GameObject go)
        {
            AudioManager.PlayBtnClickSnd();
            diff_Time = Time.realtimeSinceStartup - m_lastTime;
            m_lastTime = 0;

            var purchase = ConfigPurchaseDataMgr.Get(40060315);
            ConfigPurchaseDataMgr.CurPurchaseData = purchase;
            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Revive;
            PluginRequest.Instance.Purchase(purchase);
        }

        /// <summary>
        /// Gives up the run: closes the dialog, disables scene objects, restores normal time scale
        /// and opens the result window for the current mode.
        /// </summary>
        void OnClickExit(GameObject go)
        {
            AudioManager.PlayBtnClickSnd();

            Close();
            KupaoModeInfinite.DisableSceneObjects(true);
            Time.timeScale = 1;
            if (Module<KupaoModeMgr>.Instance.infiniteMode)
            {
                SingletonWindow<KupaoResultWindow>.Instance.Open();
            }
            else if (Module<KupaoModeMgr>.Instance.taskMode)
            {
                SingletonWindow<LevelResultWindow>.Instance.Open();
            }
        }
        #endregion

        /// <summary>
        /// Always returns 20; the Min caps the value at 100.
        /// </summary>
        public int GetDiamondReviveCost()
        {
            var cost = 20;
            cost = Mathf.Min(cost, 100);
            return cost;
        }

        void OnTickSound()
        {
        }

        /// <summary>
        /// Resumes a paused countdown from the elapsed time saved in diff_Time; for example, 2 s
        /// elapsed leaves 2.9 s.
        /// </summary>
        public void RefreshReviveCountTime()
        {
            m_lastTime = Time.realtimeSinceStartup - diff_Time;
        }

        /// <summary>
        /// Ad reward success: resumes play and records the used free ad revive for the current
        /// mode.
        /// </summary>
        public void RewardForFreeRevive()
        {
            KupaoModeInfinite infinite = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>();
            infinite.ReviveContinuePlay();
            if (Module<KupaoModeMgr>.Instance.infiniteMode)
                GameData.globalData.RefleshAdRelifeForFree(IKupaoMode.Types.Infinite);
            else if (Module<KupaoModeMgr>.Instance.taskMode)
                GameData.globalData.RefleshAdRelifeForFree(IKupaoMode.Types.Task);
        }

        /// <summary>
        /// Decides the ad button. If the mode still allows a free ad revive, the button shows and
        /// the diamond button moves to x = 160. Otherwise the ad button hides and the diamond
        /// button is centred at x = 0.
        /// </summary>
        public void RewardForFreeReviveFail()
        {
            if (Module<KupaoModeMgr>.Instance.infiniteMode)
            {
                if (GameData.globalData.CanAdRelifeForFree(IKupaoMode.Types.Infinite))
                {
                    m_btnFreeRevive.SetActive(true);
                    m_btnDiamondRevive.transform.localPosition = new Vector3(160, -50, 0);
                }
                else
                {
                    m_btnFreeRevive.SetActive(false);
                    m_btnDiamondRevive.transform.localPosition = new Vector3(0, -50, 0);
                }
            }
            else
            {
                if (GameData.globalData.CanAdRelifeForFree(IKupaoMode.Types.Task))
                {
                    m_btnFreeRevive.SetActive(true);
                    m_btnDiamondRevive.transform.localPosition = new Vector3(160, -50, 0);
                }
                else
                {
                    m_btnFreeRevive.SetActive(false);
                    m_btnDiamondRevive.transform.localPosition = new Vector3(0, -50, 0);
                }
            }
        }
    }

    /// <summary>
    /// 暂停窗口
    /// </summary>
    public class PauseDialog : DialogBase
    {
        #region 生活周期
        /// <summary>
        /// The pause dialog shows a summary of up to three daily tasks. Resume goes through the
        /// ready countdown, and quit returns to the main state.
        /// </summary>
        public PauseDialog(GameObject go) :
            base(go)
        {
            Register("btn_resume").onClick = OnClickResume;
            Register("btn_quit").onClick = OnClickQuit;
        }
        #endregion

        #region 方法
        /// <summary>
        /// Refreshed on every open: title, three task rows, the empty notice and the quit button.
        /// </summary>
        void Init()
        {
            Find<UILabel>("Title").text = ConfigMultilingualDataMgr.GetByKey("HUDWindow_Pause").value;

            var task1 = Find("QuestInfos/1");
            var task2 = Find("QuestInfos/2");
            var task3 = Find("QuestInfos/3");

            // Rows beyond the number of tasks receive null and are hidden.
            RefleshItem(task1, GameData.GetTaskNum() > 0 ? GameData.GetTask(0) : null);
            RefleshItem(task2, GameData.GetTaskNum() > 1 ? GameData.GetTask(1) : null);
            RefleshItem(task3, GameData.GetTaskNum() > 2 ? GameData.GetTask(2) : null);

            Find("Bg/None").gameObject.SetActive(false);
            // The empty notice shows only when there are no tasks.
            Find("Bg/None").gameObject.SetActive(GameData.GetTaskNum() <= 0);
            Find("Bg/None").gameObject.GetComponent<UILabel>().text = ConfigTipsDataMgr.Get(10002).content;

            // Quitting is hidden while a newbie guide is running.
            Find("btn_quit").SetActive(!GuideWindow.HasNewbieGuide);
        }

        /// <summary>
        /// Fills one task row. The progress text is capped at the maximum, so 7 of 5 shows "5/5",
        /// while the slider gets the raw ratio, 1.4 here. The done mark and the pending label swap
        /// at num ≥ max.
        /// </summary>
        void RefleshItem(GameObject giftItem, TaskItemData taskItemData)
        {
            giftItem.SetActive(taskItemData != null);
            if (taskItemData == null)
                return;
            var temporaryNum = taskItemData.GetTemporaryNum();
            giftItem.transform.Find("desc").gameObject.GetComponent<UILabel>().text = ConfigDailyQuestDataMgr.Get(taskItemData.id).desc;
            giftItem.transform.Find("Slider/Sprite").gameObject.GetComponent<UISlider>().value = (temporaryNum * 1f) / (taskItemData.max); ;
            giftItem.transform.Find("Slider/num").gameObject.GetComponent<UILabel>().text = string.Format("{0}/{1}", temporaryNum > taskItemData.max ? taskItemData.max : temporaryNum, taskItemData.max);
            giftItem.transform.Find("sprite").gameObject.GetComponent<UISprite>().spriteName = ConfigItemDataMgr.Get(ConfigDailyQuestDataMgr.Get(taskItemData.id).reward_baseid).icon;
            giftItem.transform.Find("sprite/Num").gameObject.GetComponent<UILabel>().text = "" + ConfigDailyQuestDataMgr.Get(taskItemData.id).reward_num;
            giftItem.transform.Find("Hasget").gameObject.SetActive(temporaryNum >= taskItemData.max);
            giftItem.transform.Find("Label").gameObject.SetActive(temporaryNum < taskItemData.max);
        }

        /// <summary>
        /// Mutes all audio through AudioListener.volume and flags the pause for the plugin. The run
        /// itself was paused by SetPause before this opens.
        /// </summary>
        public override void Open()
        {
            base.Open();
            AudioManager.PlayWindowOpenSnd();
            Init();
            AudioListener.volume = 0;

            PluginRequest.KupaoPauseState = true;
        }

        /// <summary>
        /// Resume opens the ready countdown, whose Close resumes play and restores the volume.
        /// </summary>
        void OnClickResume(GameObject go)
        {
            AudioManager.PlayBtnClickSnd();

            SingletonWindow<HUDWindow>.Instance.m_readyDlg.Open();
            Close();
            PluginRequest.KupaoPauseState = false;
        }

        /// <summary>
        /// Quit cancels the run. Infinite mode clears bless_infinite and logs an event; task mode
        /// reports the level as cancelled. Audio and time scale are then restored and the
        /// result-window return flags set before switching to the main state.
        /// </summary>
        void OnClickQuit(GameObject go)
        {
            AudioManager.PlayBtnClickSnd();
            ConfigTipsData data = ConfigTipsDataMgr.Get(10030);

            Close();
            PluginRequest.KupaoPauseState = false;

            if (Module<KupaoModeMgr>.Instance.infiniteMode)
            {
                GameData.globalData.bless_infinite = 0;
                PluginRequest.Instance.OnEvent("无尽模式退出");
            }
            else if (Module<KupaoModeMgr>.Instance.taskMode)
            {
                PluginRequest.Instance.CancelLevel(Module<KupaoModeMgr>.Instance.To<KupaoModeTask>().dungeonData.id.ToString());
            }
            AudioListener.volume = 1;
            Time.timeScale = 1;
            LevelResultWindow.ReturnToMap = false;
            LevelResultWindow.HasReturnToMap = false;
            LevelResultWindow.HasReturnToMain = true;
            KupaoResultWindow.ReturnToMain = false;
            KupaoResultWindow.HasReturnToMainShop = false;
            KupaoResultWindow.HasReturnToMain = true;
            Singleton<GameStateMgr>.Instance.ChangeState("GameState_Main");
        }
        #endregion

    }

    /// <summary>
    /// 开始执行道具
    /// </summary>
    public class StartToolDialog : DialogBase
    {
        #region 属性和字段
        /// <summary>
        /// Container whose children are named sprites. All are hidden on open, and ShowSprite
        /// reveals one by name.
        /// </summary>
        GameObject m_sprite;
        #endregion

        #region 生活周期
        public StartToolDialog(GameObject go) :
            base(go)
        {
            m_sprite = Find("sprite");
        }
        #endregion

        #region 方法
        public override void Open()
        {
            base.Open();
            for (int i = 0; i < m_sprite.transform.childCount; ++i)
            {
                m_sprite.transform.GetChild(i).gameObject.SetActive(false);
            }
            // Schedules its own close through Scheduler with a delay of 10000.
            Scheduler.RegisterEvent(10000, delegate ()
            {
                Close();
            });
        }

        public void ShowSprite(string name)
        {
            // An unknown name finds nothing and is ignored.
            var go = m_sprite.transform.Find(name);
            if(go != null)
            {
                go.gameObject.SetActive(true);
            }
        }
        #endregion
    }

    /// <summary>
    /// 准备倒计时
    /// </summary>
    public class ReadyDialog : DialogBase
    {
        /// <summary>
        /// Countdown length in displayed seconds. OnUpdate runs it 1.5 times faster than real time,
        /// so it lasts 2 real seconds.
        /// </summary>
        const float TimeMax = 3f;

        UILabel m_labTime;
        float m_lastTime;

        #region 生活周期
        public ReadyDialog(GameObject go) :
            base(go)
        {
            m_labTime = Find<UILabel>("lab_num");
        }
       
        #endregion

        #region 方法
        /// <summary>
        /// Starts the label at "3" and records the real-time start.
        /// </summary>
        public override void Open()
        {
            m_labTime.text = Mathf.CeilToInt(TimeMax).ToString();
            m_lastTime = Time.realtimeSinceStartup;
            base.Open();
        }

        /// <summary>
        /// Closing always resumes play and unmutes audio, whether reached by the countdown or
        /// called directly.
        /// </summary>
        public override void Close()
        {
            Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().Play();
            m_lastTime = 0;
            base.Close();

            AudioListener.volume = 1;
        }

        public void OnUpdate()
        {
            if (m_lastTime > 0)
            {
                // Scaled elapsed time: 0.8 real seconds gives 1.2, and 3 − 1.2 = 1.8 rounds up to
                // "2".
                var tick = (Time.realtimeSinceStartup - m_lastTime) * 1.5f;
                tick = Mathf.Min(tick, TimeMax);
                if (tick < TimeMax)
                {
                    m_labTime.text = Mathf.CeilToInt(TimeMax - tick).ToString();
                }
                else
                {
                    Close();
                }
            }
        }
        #endregion

    }

    /// <summary>
    /// 购买
    /// </summary>
    public class PurchaseDialog : DialogBase
    {
        #region 属性和字段
        /// <summary>
        /// m_itemId selects the in-game shop entry. m_lastTime and TimeMax drive the automatic
        /// purchase timer in the same way as the revive dialog's.
        /// </summary>
        int m_itemId;
        float m_lastTime;
        float m_advanceTime;
        float TimeMax = 1.6f;
        bool m_sync = true;
        static Action<Array> no = null;
        #endregion

        #region 生活周期
        public PurchaseDialog(GameObject go) :
            base(go)
        {
            Register("btn_close").onClick = OnClickClose;
            Register("btn_purchase").onClick = OnClickPurchase;
        }
        #endregion

        #region 属性和字段
        public int itemId
        {
            get { return m_itemId; }
            set
            {
                m_itemId = value;
                Refresh();
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// After TimeMax seconds of a pending sdk_logic 1 offer, hands off to
        /// HUDWindow.ClickBuySkill, which buys only while a message box is open.
        /// </summary>
        public void OnUpdate()
        {
            if (m_lastTime > 0)
            {
                var tick = Time.realtimeSinceStartup - m_lastTime;
                Logger.Debug("time == " + tick);
                if (tick >= TimeMax)
                {
                    m_lastTime = 0f;
                    SingletonWindow<HUDWindow>.Instance.ClickBuySkill();
                }
            }
        }

        void OnClickClose(GameObject go)
        {
            Close();
        }

        /// <summary>
        /// Only item 21005 is handled. Affordability compares item 1's count with the price divided
        /// by 100.
        /// </summary>
        void OnClickPurchase(GameObject go)
        {
            AudioManager.PlayBtnClickSnd();

            if (m_itemId == 21005)
            {
                var numCoins = GameData.GetItemNum(1);
                ConfigTipsData tips = null;
                var purchase_data = ConfigPurchaseDataMgr.GetInGameShopItemData(m_itemId);
                // Short of funds: offers a bundle in the same way as the revive dialog, tagged
                // Action_BuySkill, or falls through to the diamond-shop tip.
                if (numCoins < purchase_data.price / 100)
                {
                    int purchaseId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(1, purchase_data.price / 100 - numCoins);
                    var data = ConfigPurchaseDataMgr.Get(purchaseId);
                    if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Singleton<Clock>.Instance.seconds) && purchaseId != 0 && data != null && GameDef.PlatformId == (int)PluginDefine.PlatformDefine.SDK)
                    {
                        tips = ConfigTipsDataMgr.Get(10024);
                        if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
                        {
                            MessageBox.Open(tips.caption, string.Format(tips.content, data.name, data.price / 100, data.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", data.price / 100), null, MessageBox.Mode.Ok, delegate (Array arr)
                            {
                                ConfigPurchaseDataMgr.CurPurchaseData = data;
                                PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuySkill;
                                PluginRequest.Instance.Purchase(data);
                            });
                        }
                        else if (ConfigGiftDefaultDataMgr.sdk_logic == 1)
                        {
                            MessageBox.Open(tips.caption, string.Format(tips.content, data.name, data.name, data.GetFirstItemNum()).Replace("\\n", "\n"), string.Format("￥ {0}元", data.price / 100), null, MessageBox.Mode.Ok, delegate (Array arr)
                            {
                                ConfigPurchaseDataMgr.CurPurchaseData = data;
                                PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuySkill;
                                PluginRequest.Instance.Purchase(data);
                            });
                            ConfigPurchaseDataMgr.CurPurchaseData = data;
                            m_lastTime = UnityEngine.Time.realtimeSinceStartup;
                            TimeMax = 1.6f;
                        }
                        else if (ConfigGiftDefaultDataMgr.sdk_logic == 2)
                        {
                            ConfigPurchaseDataMgr.CurPurchaseData = data;
                            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuySkill;
                            PluginRequest.Instance.Purchase(data);
                        }
                        // The bundle paths return here, so the generic tip below is skipped.
                        return;
                    }
                    else
                    {
                        tips = ConfigTipsDataMgr.Get(10013);
                    }
                    MessageBox.Open(tips.caption, tips.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate (Array arr)
                    {
                        // Switches the shop tab if the shop is already open, otherwise opens it on
                        // the diamond tab.
                        if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
                        {
                            SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
                        }
                        else if (SingletonWindow<ShopWindow>.Instance != null)
                        {
                            SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
                        }
                    });
                }
                else
                {
                    // Enough funds: deducts the price over 100 from item 1, records and reports
                    // the spend, and grants the entry's first item. It then refreshes the skill
                    // count, closes, and casts the skill through GuideClickSkill.
                    TipsWindow.Open("购买成功", 0f, 0f);
                    var item = ConfigItemDataMgr.Get(m_itemId);
                    PluginRequest.Instance.BuyItem(m_itemId.ToString(), item.name, 5, purchase_data.price / 100, "钻石", "游戏中");
                    PluginRequest.Instance.ConsumeItem("1", "钻石", purchase_data.price / 100, "购买技能丹");
                    GameData.SetItemNum(1, GameData.GetItemNum(1) - purchase_data.price / 100);
                    GameData.TaskAddSpendDiamond(purchase_data.price / 100);
                    GameData.AddItem(purchase_data.GetFirstItemId(), purchase_data.GetFirstItemNum());
                    SingletonWindow<HUDWindow>.Instance.RefreshSkills();

                    Close();
                    SingletonWindow<HUDWindow>.Instance.GuideClickSkill();
                }
            }
        }

        /// <summary>
        /// Opening pauses the run; Close resumes it.
        /// </summary>
        public override void Open()
        {
            m_sync = true;
            Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().Pause(true, true);
            base.Open();
        }

        public override void Close()
        {
            base.Close();
            Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().Play();
        }

        /// <summary>
        /// Fills icon, name, count, description and cost from the item and its shop entry, and
        /// hides the tip bubble.
        /// </summary>
        protected override void Refresh()
        {
            var purchase_data = ConfigPurchaseDataMgr.GetInGameShopItemData(m_itemId);
            var item = ConfigItemDataMgr.Get(m_itemId);

            var sprItem = Find<UISprite>("spr_item");
            sprItem.spriteName = item.icon;

            var labName = Find<UILabel>("lab_name");
            labName.text = item.name;

            var labCount = Find<UILabel>("lab_count");
            labCount.text = string.Format("{0}", purchase_data.GetFirstItemNum());

            var labDesc = Find<UILabel>("lab_desc");
            labDesc.text = purchase_data.desc;

            var labCost = Find<UILabel>("btn_purchase/lab_cost");

            Find("Tips").SetActive(false);

            labCost.text = string.Format("{0}", purchase_data.price / 100);

        }

        /// <summary>
        /// Restarts both tweens from their beginning so the tip replays each time.
        /// </summary>
        public void ShowTips()
        {
            var go = Find("Tips");
            var tweenAlpha = go.GetComponent<TweenAlpha>();
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
            var tweenPosition = go.GetComponent<TweenPosition>();
            tweenPosition.ResetToBeginning();
            tweenPosition.PlayForward();
            go.SetActive(true);
        }
        #endregion

    }

    class Transition : DialogBase
    {
        /// <summary>
        /// Lower alpha bound for the fade; the sprite never reaches full transparency while
        /// animating.
        /// </summary>
        const float AlphaValMin = 0.01f;

        UISprite m_sprTransition;
        /// <summary>
        /// Callback run once the screen is fully covered; it is set through handle before each
        /// open.
        /// </summary>
        Utils.VoidHandle m_handle;

        public Transition(GameObject go) :
            base(go)
        {
            m_sprTransition = Find<UISprite>("spr_transition");
        }

        public Utils.VoidHandle handle
        {
            set { m_handle = value; }
        }
        
        public override void Open()
        {
            base.Open();
            // The fade runs as a coroutine started on the HUD window.
            SingletonWindow<HUDWindow>.Instance.StartCoroutine(Job());
        }

        public void Open2()
        {
            base.Open();
            SingletonWindow<HUDWindow>.Instance.StartCoroutine(Job2());
        }

        /// <summary>
        /// Fades in at one alpha unit per unscaled second, about 1 s, so it also runs with
        /// timeScale 0. It calls the handle at full cover, fades out twice as fast, then closes.
        /// </summary>
        IEnumerator Job()
        {
            m_sprTransition.alpha = AlphaValMin;
            while (m_sprTransition.alpha < 1)
            {
                m_sprTransition.alpha += Time.unscaledDeltaTime;
                m_sprTransition.alpha = Mathf.Min(m_sprTransition.alpha, 1);
                yield return null;
            }
            if (m_handle != null)
            {
                m_handle();
            }
            while (m_sprTransition.alpha > AlphaValMin)
            {
                m_sprTransition.alpha -= Time.unscaledDeltaTime * 2;
                m_sprTransition.alpha = Mathf.Max(m_sprTransition.alpha, AlphaValMin);
                yield return null;
            }
            Close();
        }

        /// <summary>
        /// Fades in with scaled time at half speed: about 2 s at timeScale 1, and stalled while
        /// timeScale is 0. It then calls the handle, jumps back to the low alpha and closes without
        /// fading out.
        /// </summary>
        IEnumerator Job2()
        {
            m_sprTransition.alpha = AlphaValMin;
            while (m_sprTransition.alpha < 1)
            {
                m_sprTransition.alpha += Time.deltaTime*0.5f;
                m_sprTransition.alpha = Mathf.Min(m_sprTransition.alpha, 1);
                yield return null;
            }
            // Errors in the handle are logged, and the finally block still resets alpha and
            // closes, so the overlay is removed even when the handle throws.
            try
            {
                if (m_handle != null)
                {
                    m_handle();
                }
            }
            catch (Exception e)
            {
                Logger.Error("Transition exception {0}", e.Message);
            }
            finally
            {
                m_sprTransition.alpha = AlphaValMin;
                Close();
            }
        }
    }


    public class BossBloodDialog : DialogBase
    {
        /// <summary>
        /// Only the background slider and the percentage label track health; the front slider is
        /// hidden on open.
        /// </summary>
        UISlider progress_blood_bg;
        UISlider progress_blood;
        UISprite spr_time;
        UILabel lb_spr_time;
        float m_lastTime;
        float m_advanceTime;
        float m_tick;
        int m_tick_2;
        float TimeMax = 1f;
        float m_init_bloodpresent = 1f;
        float cur_blood;
        float max_blood = 3;
        public BossBloodDialog(GameObject go)
        : base(go)
        {
            progress_blood_bg = Find<UISlider>("progress_blood_bg");
            progress_blood = Find<UISlider>("progress_blood");
            spr_time = Find<UISprite>("progress_blood/spr_time");
            lb_spr_time = Find<UILabel>("progress_blood_bg/Progress");
        }

        public override void Open()
        {
            base.Open();
            Init();
        }
        /// <summary>
        /// Resets to full health on every open.
        /// </summary>
        void Init()
        {
            m_tick = TimeMax;
            m_tick_2 = Mathf.FloorToInt(TimeMax);
            m_init_bloodpresent = 1f;
            cur_blood = max_blood;
            m_advanceTime = 0;
            progress_blood.gameObject.SetActive(false);
            if (progress_blood_bg != null)
                progress_blood_bg.value = 1f;
            lb_spr_time.text = "100%";
        }

        /// <summary>
        /// Sets both current and maximum health. Call it before SetHp so the ratio uses the boss's
        /// real maximum.
        /// </summary>
        public void InitHp(float maxHp)
        {
            cur_blood = max_blood = maxHp;
        }

        /// <summary>
        /// hp 1.5 of 3 gives slider 0.5 and "50%"; the percentage truncates.
        /// </summary>
        public void SetHp(float hp)
        {
            cur_blood = hp;
            progress_blood_bg.value = hp / max_blood;
            lb_spr_time.text = string.Format("{0}%", (int)(cur_blood * 100 / max_blood));
        }
    }
    /// <summary>
    /// Combo popup. Showing it hides the non-combo popup and vice versa, so only one of the two is
    /// visible.
    /// </summary>
    class ComboText
    {
        private GameObject m_panel;
        private UISprite m_labCombo;
        private UISprite m_baoji;
        private UILabel m_labNum;
        private UILabel m_labCScore;
        private Animation m_ani;

        public ComboText(GameObject panel)
        {
            m_panel = panel;
            m_panel.SetActive(false);
            m_ani = m_panel.GetComponent<Animation>();
            m_labCombo = Utils.Find<UISprite>(m_panel, "lab_combo");
            m_baoji = Utils.Find<UISprite>(m_panel, "baoji");
            m_labNum = Utils.Find<UILabel>(m_panel, "lab_num");
            m_labCScore = Utils.Find<UILabel>(m_panel, "lab_score");
        }

        public Vector3 position
        {
            get { return m_labCombo.transform.position; }
        }

        public void OnUpdate()
        {

        }

        /// <summary>
        /// Shows the combo count and bonus, recolours the number for rage, and hides itself after
        /// the combo interval.
        /// </summary>
        public void ShowCombo(int combo, int baseAddScore, bool rage)
        {
            SingletonWindow<HUDWindow>.Instance.m_uncomboText.SetActive(false);

            // The bonus is the combo score scaled by 1 plus the counsellor addition, truncated:
            // 200 with 0.25 gives 250.
            var a = (int)(Item.GetComboScore(combo, baseAddScore) * (1 + KupaoData.Instance.counsellorParams.comboKillScoreAddition));
            if (!m_panel.activeSelf)
                m_panel.SetActive(true);
            m_labCScore.text = string.Format("+{0}", a);
            m_labNum.text = string.Format("{0}", combo);
            // Kills any running tween on the number and resets its scale before the animation
            // restarts.
            m_labNum.transform.DOKill();
            m_labNum.transform.localScale = Vector3.one;
            m_labNum.gradientTop = rage ? new Color(254f / 255, 4f / 255, 3f / 255) : new Color(249f / 255, 187f / 255, 7f / 255);
            m_labNum.gradientBottom = rage ? new Color(244f / 255, 216f / 255, 9f / 255) : new Color(234f / 255, 221f / 255, 186f / 255);
            m_baoji.gameObject.SetActive(rage);

            m_ani.Stop();
            m_ani.Play();
            
            // Uses the named event "ShowCombo", with a delay of the combo interval × 1000, to hide
            // the popup.
            Scheduler.RegisterNamedEvent("ShowCombo", 1000f * Item.ComboInterval, delegate()
            {
                SetActive(false);
            });
        }

        public void SetActive(bool active)
        {
            if (m_panel != null)
                m_panel.SetActive(active);
        }
    }

    /// <summary>
    /// Score popup for points gained outside a combo.
    /// </summary>
    class UnComboText
    {
        private GameObject m_panel;
        private UILabel m_labCScore;
        private Animation m_ani;

        public UnComboText(GameObject panel)
        {
            m_panel = panel;
            m_panel.SetActive(false);
            m_labCScore = Utils.Find<UILabel>(m_panel, "lab_score");
            m_ani = m_panel.GetComponent<Animation>();
        }

        public void ShowCombo(int score)
        {
            SingletonWindow<HUDWindow>.Instance.m_comboText.SetActive(false);
            if (!m_panel.activeSelf)
                m_panel.SetActive(true);
            m_labCScore.text = "+" + score;
            // DOKill stops the previous scale tween without completing it, so that tween's
            // OnComplete does not hide the new popup.
            m_panel.transform.DOKill();
            m_panel.transform.localScale = Vector3.one;
            m_ani.Stop();
            m_ani.Play();
            // Grows to 1.3× over 0.5 s with an exponential ease-out, then hides at the end.
            var tweener = m_panel.transform.DOScale(1.3f, 0.5f);
            tweener.SetEase(Ease.OutExpo);
            tweener.OnComplete(delegate ()
            {
                m_panel.SetActive(false);
            });
        }

        public void SetActive(bool active)
        {
            m_panel.SetActive(active);
        }
    }

    /// <summary>
    /// Three hero cards whose masks show the energy gathered toward each hero change.
    /// </summary>
    public class HeroCardsView
    {
        public class Card
        {
            private UISprite _icon;
            private UISprite _mask;

            public Card(UISprite icon, UISprite mask)
            {
                _icon = icon;
                _mask = mask;
            }

            /// <summary>
            /// Id 0 means an empty slot and hides the card. An unknown id logs an error and leaves
            /// the card as it was.
            /// </summary>
            public void Show(int heroId)
            {
                if (heroId == 0)
                {
                    Hide();
                    return;
                }

                var config = ConfigPlayerDataMgr.Get(heroId);
                if (config != null)
                {
                    _icon.spriteName = config.icon_card;
                    _icon.MakePixelPerfect();
                    _icon.enabled = true;
                    _mask.fillAmount = 1f;
                }
                else
                {
                    Logger.Error("不存在id为{0}的英雄！", heroId);
                }
            }

            public void Hide()
            {
                _icon.enabled = false;
                _mask.fillAmount = 1f;
            }

            /// <summary>
            /// The mask covers the part not yet charged: 0.3 charged leaves a mask fill of 0.7.
            /// </summary>
            public void FillMask(float fillAmount)
            {
                _mask.fillAmount = 1f - fillAmount;
            }

            public Vector3 GetPos()
            {
                return _icon.transform.position;
            }
        }

        private GameObject _panel;
        private Card _hero1;
        private Card _hero2;
        private Card _hero3;

        /// <summary>
        /// Slots "1" to "3" map to heroId1 to heroId3. In dungeon 1001001 under the newbie guide,
        /// the panel starts hidden.
        /// </summary>
        public HeroCardsView(GameObject panel)
        {
            _panel = panel;
            _hero1 = new Card(Utils.Find<UISprite>(_panel, "1/spr_icon"), Utils.Find<UISprite>(_panel, "1/BG"));
            _hero2 = new Card(Utils.Find<UISprite>(_panel, "2/spr_icon"), Utils.Find<UISprite>(_panel, "2/BG"));
            _hero3 = new Card(Utils.Find<UISprite>(_panel, "3/spr_icon"), Utils.Find<UISprite>(_panel, "3/BG"));
            _hero1.Show(GameData.globalData.heroId1);
            _hero2.Show(GameData.globalData.heroId2);
            _hero3.Show(GameData.globalData.heroId3);

            if(MapWindow.curDungeonId == 1001001 && GuideWindow.HasNewbieGuide)
            {
                _panel.SetActive(false);
            }
        }

        public Card hero1
        {
            get { return _hero1; }
        }

        public Card hero2
        {
            get { return _hero2; }
        }

        public Card hero3
        {
            get { return _hero3; }
        }

        /// <summary>
        /// Freezes play for the change effect. Once the prefab loads, touch is turned off and
        /// timeScale set to 0. After the 2500 delay, the effect is destroyed, input and time are
        /// restored and cb is invoked.
        /// </summary>
        public void PlayHeroChangeFx(string effect, Action cb)
        {
            Singleton<AssetMgr>.Instance.LoadEffect(effect, delegate (GameObject prefab)
            {
                Singleton<InputMgr>.Instance.TouchEnable = false;
                Time.timeScale = 0;
                GameObject heroChangeFx = Utils.Instantiate(prefab, SingletonWindow<HUDWindow>.Instance.Find("Panel_Center").transform);
                Scheduler.RegisterEvent(2500, delegate
                {
                    GameObject.Destroy(heroChangeFx);
                    Singleton<InputMgr>.Instance.TouchEnable = true;
                    Time.timeScale = 1;
                    if (cb != null) cb();
                }, true);
            });
        }

        /// <summary>
        /// Recomputes masks only in king form. Each set slot divides its colour of energy by the
        /// hero's change_pay at its level, so 40 of 100 leaves the mask 0.6 filled.
        /// </summary>
        public void Refresh()
        {
            if (!Player.Instance.isKing)
                return;

            PlayerData data;
            ConfigPlayerLvData config;
            if (GameData.globalData.heroId1 != 0)
            {
                data = GameData.FindPlayer(GameData.globalData.heroId1);
                config = ConfigPlayerLvDataMgr.GetData(data.id, data.level);
                _hero1.FillMask(Player.Instance.playerInfo.greenEnergy / config.change_pay);
            }

            if (GameData.globalData.heroId2 != 0)
            {
                data = GameData.FindPlayer(GameData.globalData.heroId2);
                config = ConfigPlayerLvDataMgr.GetData(data.id, data.level);
                _hero2.FillMask(Player.Instance.playerInfo.blueEnergy / config.change_pay);
            }

            if (GameData.globalData.heroId3 != 0)
            {
                data = GameData.FindPlayer(GameData.globalData.heroId3);
                config = ConfigPlayerLvDataMgr.GetData(data.id, data.level);
                _hero3.FillMask(Player.Instance.playerInfo.redEnergy / config.change_pay);
            }
        }

        /// <summary>
        /// Reopening re-reads the hero ids so changed slots show correctly, then refreshes the
        /// masks.
        /// </summary>
        public void Open()
        {
            _panel.SetActive(true);
            _hero1.Show(GameData.globalData.heroId1);
            _hero2.Show(GameData.globalData.heroId2);
            _hero3.Show(GameData.globalData.heroId3);
            Refresh();
        }

        public void Close()
        {
            _panel.SetActive(false);
        }
    }
    #endregion

    #region 属性和字段
    /// <summary>
    /// Widgets and dialogs are created in OnStart and used every frame by OnUpdate.
    /// </summary>
    HpBar m_hpBar;
    QuestStatus m_questStatus;
    List<Status> m_statuses;
    List<SkillButton> m_skillButtons;
    ReviveDialog m_reviveDlg;
    PauseDialog m_pauseDlg;
    StartToolDialog m_startToolDlg;
    ReadyDialog m_readyDlg;
    PurchaseDialog m_purchaseDlg;
    Transition m_transition;
    BossBloodDialog m_bossBloodDlg;

    HeroCardsView _heroCardsView;

    UILabel m_labScore;
    UILabel m_labGold;
    UISprite m_sprGold;
    UILabel m_labRatio;
    UILabel m_labRatio2;
    UILabel m_labTreasure;
    UISprite m_iconTreasure;
    UILabel m_labSpeed;
    UILabel m_labInfo;
    UITable m_buffStatus;
    ComboText m_comboText;
    UnComboText m_uncomboText;
    float m_speedRefreshTicks;
    GameObject m_taskTip;
    GameObject m_QTEArrow;
    GameObject m_QTEOk;
    GameObject m_QTEError;
    /// <summary>
    /// True while the task-complete tip is sliding; further completions stay queued until it ends.
    /// </summary>
    bool isTaskTipMoving = false;
    UILabel m_first_level_tip;
    UISprite m_goal_icon;
    GameObject m_level_tip;
    GameObject m_level_tip_icon;
    GameObject m_skill_tip;
    UILabel m_hp_tip;
    GameObject btn_pause;
    GameObject sp_junshi;
    GameObject junshiTip;
    TweenAlpha _bossTip;
    GameObject _bossWinTip;
    GameObject _skillTip;
    #endregion

    public override string Bundle
    {
        get { return "HUDWindow"; }
    }

    public Vector3 comboPosition
    {
        get { return m_comboText.position; }
    }

    public Vector3 goldCoinPosition
    {
        get { return m_sprGold.transform.position; }
    }

    public Vector3 hpIconPosition
    {
        get { return m_hpBar.hpIcon.transform.position; }
    }

    public Vector3 hpBarPosition
    {
        get { return m_hpBar.sprBarBg.transform.position; }
    }

    public Vector3 scorePosition
    {
        get { return m_labScore.transform.position; }
    }

    /// <summary>
    /// OnStart creates exactly one skill button, so index 0 is that button.
    /// </summary>
    public Vector3 skillBtnPosition
    {
        get { return m_skillButtons[0].GetPosition(); }
    }

    public Vector3 junShiPosition
    {
        get { return junshiTip.transform.position; }
    }

    public SkillButton skillButton
    {
        get { return m_skillButtons[0]; }
    }

    public ReviveDialog reviveDlg
    {
        get { return m_reviveDlg; }
        set { m_reviveDlg = value; }
    }

    public PauseDialog pauseDlg
    {
        get { return m_pauseDlg; }
        set { m_pauseDlg = value; }
    }

    public ReadyDialog readyDlg
    {
        get { return m_readyDlg; }
        set { m_readyDlg = value; }
    }

    public PurchaseDialog purchaseDlg
    {
        get { return m_purchaseDlg; }
        set { m_purchaseDlg = value; }
    }

    public HeroCardsView heroCardsView
    {
        get { return _heroCardsView; }
    }

    public BossBloodDialog bossBloodDialog
    {
        get { return m_bossBloodDlg; }
    }

    public GameObject skillTip
    {
        get { return _skillTip; }
    }

    public StartToolDialog startToolDlg
    {
        get { return m_startToolDlg; }
        set { m_startToolDlg = value; }
    }

    /// <summary>
    /// Forwards to the HP bar's forced warning timer: seconds of blinking regardless of health.
    /// </summary>
    public float warningTime
    {
        set { m_hpBar.warningTime = value; }
    }

    bool isTryOut = false;
    public bool IsTryOut { get { return isTryOut; } }

    int playerId;
    public int PlayerId
    {
        get { return playerId; }
    }

    #region 生活周期
    /// <summary>
    /// Subscribes ComputeTaskDatas to the static task action; OnDestroy removes it again. taskDatas
    /// holds one done flag per task slot, three in total.
    /// </summary>
    public HUDWindow()
      : base(WindowDef.LayerType.Menu1)
    {
        m_statuses = new List<Status>();
        m_skillButtons = new List<SkillButton>();

        taskDatas = new List<bool>() { false, false, false };
        GameAction.taskComputeAction += ComputeTaskDatas;
    }

    /// <summary>
    /// Percent added to the shown score, set by RefleshScoreAdd.
    /// </summary>
    float scoreAdd;
    /// <summary>
    /// Boss phase: hides the hero cards, skill button and score, and shows boss health.
    /// </summary>
    public void OnBossEnter()
    {
        heroCardsView.Close();
        skillButton.Show(false);
        OpenBossBloodDialog();

        m_labScore.gameObject.SetActive(false);
    }

    public Action action;
    public void OnBossWin()
    {
        AudioManager.PlayAudio(100);
        // The boss reward is 150 points per unit of maximum health, truncated: maxHp 3 gives 450.
        var score = (int)(BossController.Instance.bossScript.maxHp * 150f);
        Player.Instance.playerInfo.AddScore(score);
        _bossWinTip.SetActive(true);
        _bossWinTip.transform.Find("lab_score").GetComponent<UILabel>().text = string.Format(ConfigTipsDataMgr.Get(10065).content, score);
    }

    /// <summary>
    /// Restores whichever control matches the current form: hero cards in king form, otherwise the
    /// skill button.
    /// </summary>
    public void OnBossLeave()
    {
        CloseBossBloodDialog();
        if (Player.Instance.isKing)
        {
            heroCardsView.Open();
        }
        else
        {
            skillButton.Show(true);
        }
        m_labScore.gameObject.SetActive(true);
        _bossWinTip.SetActive(false);
    }

    /// <summary>
    /// Builds every widget from fixed hierarchy paths. Later methods assume these exist once Done
    /// is set.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        
        btn_pause = Find("Panel_BottomRight/btn_pause");
        Register(btn_pause).onClick = OnClickPause;

        m_hpBar = new HpBar(Find("Panel_TopLeft/HpBar"));
        // Created closed; OnActive opens it when the window becomes active.
        m_hpBar.Close();

        m_questStatus = new QuestStatus(Find("Panel_TopRight/goal"));

        // Four buff slots, buff1 to buff4; player buffs beyond four are not shown.
        for (var i = 1; i <= 4; i++)
        {
            m_statuses.Add(new Status(Find("Panel_TopLeft/BuffStatus/buff" + i)));
        }
        for (var i = 0; i < 1; i++)
        {
            m_skillButtons.Add(new SkillButton(Find("Panel_BottomLeft/Buttons/btn_skill")));
        }

        m_reviveDlg = new ReviveDialog(Find("Panel_Center/ReviveDialog"));
        m_pauseDlg = new PauseDialog(Find("Panel_Center/PauseDialog"));
        m_startToolDlg = new StartToolDialog(Find("Panel_Center/StartToolDialog"));
        m_readyDlg = new ReadyDialog(Find("Panel_Center/ReadyDialog"));
        m_purchaseDlg = new PurchaseDialog(Find("Panel_Center/PurchaseDialog"));
        m_transition = new Transition(Find("Panel_Center/Transition"));

        m_comboText = new ComboText(Find("Panel_TopLeft/Combo"));
        m_uncomboText = new UnComboText(Find("Panel_TopRight/UnCombo"));

        m_bossBloodDlg = new BossBloodDialog(Find("Panel_Bottom/BossBloodDialog"));

        _heroCardsView = new HeroCardsView(Find("Panel_BottomLeft/Heros"));

        m_labScore = Find<UILabel>("Panel_TopRight/lab_score");
        m_labGold = Find<UILabel>("Panel_TopLeft/GoldBg/lab_gold");
        m_sprGold = Find<UISprite>("Panel_TopLeft/GoldBg/spr_gold");

        m_labRatio = Find<UILabel>("Panel_TopRight/lab_ratio");
        m_labRatio2 = Find<UILabel>("Panel_TopRight/lab_ratio2");
        m_labInfo = Find<UILabel>("Panel_Top/lab_info");
        m_first_level_tip = Find<UILabel>("Panel_Top/level_tip/lab_tips");
        m_goal_icon = Find<UISprite>("Panel_Top/level_tip/start");
        m_level_tip = Find("Panel_Top/level_tip");
        m_level_tip_icon = Find("Panel_Top/level_tip/icon");
        m_buffStatus = Find<UITable>("Panel_TopLeft/BuffStatus");

        m_taskTip = Find("Panel_TopLeft/TaskTip");
        // Chains the two slide tweens: the first finishing starts the second, and the second
        // finishing shows the next queued task.
        m_taskTip.GetComponents<TweenPosition>()[0].onFinished.Add(new EventDelegate(TaskTipTweenStart));
        m_taskTip.GetComponents<TweenPosition>()[1].onFinished.Add(new EventDelegate(TaskTipTweenEnd));

        m_skill_tip = Find("Panel_Top/skill_tip");
        m_hp_tip = Find<UILabel>("Panel_Top/life_tip/lab_tips");
        sp_junshi = Find("Panel_TopLeft/junshi");
        junshiTip = Find("Panel_TopRight/JunshiTip");

        _bossTip = Find<TweenAlpha>("Panel_Top/boss_tip");
        _bossWinTip = Find("Panel_Top/bosswin_tip");
        _skillTip = Find("Panel_Top/skilltime_tip");
        m_QTEArrow = Find("Panel_Center/QTE/arrow");
        m_QTEOk = Find("Panel_Center/QTE/ok");
        m_QTEError = Find("Panel_Center/QTE/error");

        m_labInfo.gameObject.SetActive(false);
        if (Module<KupaoModeMgr>.Instance.infiniteMode)
        {
            m_questStatus.show = false;
        }
        else if (Module<KupaoModeMgr>.Instance.taskMode)
        {
            m_questStatus.show = true;
        }

        // Snapshots which tasks are already complete, so only tasks finished during this run are
        // announced.
        RefleshTaskDatas(0);
        RefleshTaskDatas(1);
        RefleshTaskDatas(2);

        if (Module<KupaoModeMgr>.Instance.infiniteMode)
        {
            // Infinite mode resets the free-ad revive and double-gold counters for each new HUD.
            GameData.globalData.ReSetAdRelifeForFree(IKupaoMode.Types.Infinite);
            GameData.globalData.ReSetAdRelifeForDoubleGold(IKupaoMode.Types.Infinite);
        }
    }

    /// <summary>
    /// Also sets isAvoidDistHpDec on the player; the tip hides after a 3000 delay.
    /// </summary>
    public void OnBossWarning()
    {
        AudioManager.PlayAudio(93);
        _bossTip.gameObject.SetActive(true);
        _bossTip.ResetToBeginning();
        Player.Instance.isAvoidDistHpDec = true;
        Scheduler.RegisterEvent(3000, delegate
        {
            _bossTip.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Dialogs update only while opened, so their timers freeze while closed.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        m_hpBar.OnUpdate();
        if (m_questStatus.show)
        {
            m_questStatus.OnUpdate();
        }
        for (var i = 0; i < m_statuses.Count; i++)
        {
            m_statuses[i].OnUpdate();
        }
        for (var i = 0; i < m_skillButtons.Count; i++)
        {
            m_skillButtons[i].OnUpdate();
        }
        if (m_reviveDlg.opened)
        {
            m_reviveDlg.OnUpdate();
        }
        if (m_readyDlg.opened)
        {
            m_readyDlg.OnUpdate();
        }
        if (m_purchaseDlg.opened)
        {
            m_purchaseDlg.OnUpdate();
        }
        // Applies scoreAdd as a percentage: a score of 1000 with 25 shows 1250.
        m_labScore.text = string.Format("{0}", (int)(KupaoData.Instance.GetTotalScore() * (100 + scoreAdd) / 100));
        m_labGold.text = string.Format("{0}", KupaoData.Instance.GetTotalCoins());
        m_labRatio.text = string.Empty;
        m_labRatio2.text = string.Empty;

        // The countdown tip appears in the last 3 seconds of a cast, for non-Defense skills
        // outside boss scenes; 2.3 s left shows "3".
        if (m_skillButtons.Count > 0 && m_skillButtons[0].skill != null && m_skillButtons[0].skill.data.job != (int)CommonDefine.JobType.Defense && m_skillButtons[0].skill.isCasting && m_skillButtons[0].skill.remainSeconds < 3.0f && SceneHelper.Instance.type != SceneController.Types.Boss)
        {
            if (!m_skill_tip.activeSelf)
                m_skill_tip.SetActive(true);
            UILabel num = Utils.Find<UILabel>(m_skill_tip, "num");
            num.text = Mathf.CeilToInt(m_skillButtons[0].skill.remainSeconds).ToString();
        }
        else if (m_skill_tip.activeSelf)
        {
            m_skill_tip.SetActive(false);
        }

        // Blinks in step with the HP bar's warning sprite whenever health is below 30, in either
        // form.
        if (Player.Instance != null && Player.Instance.playerInfo.hp < HpBar.WarningVal)
        {
            m_hp_tip.alpha = m_hpBar.warningTransparent;
        }
        else
        {
            m_hp_tip.alpha = 0f;
        }

        var dist = 0f;
        var score = 0;
        var infinite = Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>();
        dist = KupaoData.Instance.GetTotalDistance();
        score = KupaoData.Instance.GetTotalScore();

        // Info line of elapsed time, distance, score and speed; the label itself is hidden in
        // OnStart.
        m_labInfo.text = string.Format("{0}, {1}, {2}, {3}", Utils.FormatTime((int)infinite.elapsedTime, Utils.FormatTimeFlags.All) , (int)dist,
        score, (int)(Player.Instance != null ? Player.Instance.speed : 0));

        CheckTask();
    }

    long lastTaskRefleshTime = 0;
    /// <summary>
    /// Throttles the task check to once per clock second; every subscriber of the static action
    /// runs each time.
    /// </summary>
    void CheckTask()
    {
        if (Singleton<Clock>.Instance.seconds - lastTaskRefleshTime < 1)
            return;
        lastTaskRefleshTime = Singleton<Clock>.Instance.seconds;
        if (GameAction.taskComputeAction != null)
            GameAction.taskComputeAction();
    }

    protected override void OnDestroy()
    {
        GameAction.taskComputeAction -= ComputeTaskDatas;
    }

    /// <summary>
    /// Also hides each skill button's effect.
    /// </summary>
    public override void Close()
    {
        base.Close();
        for (var i = 0; i < m_skillButtons.Count; i++)
        {
            m_skillButtons[i].Close();
        }
    }
    #endregion

    #region 方法
    void OnClickPause(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // Ignored while touch is disabled, for instance during a hero change effect.
        if (Singleton<InputMgr>.Instance.TouchEnable)
        {
            SetPause();
        }
    }

    /// <summary>
    /// Fills the slots in order from the player's buffs, clears the rest, then repositions the
    /// table.
    /// </summary>
    public void RefreshBuffs()
    {
        if (!Done)
            return;
        for (var i = 0; i < m_statuses.Count; i++)
        {
            if (i < Player.Instance.buffs.Count)
            {
                m_statuses[i].buff = Player.Instance.buffs[i];
            }
            else
            {
                m_statuses[i].buff = null;
            }
        }

        m_buffStatus.Reposition();
    }

    /// <summary>
    /// Button i takes the player's highest-level skill at UI position i.
    /// </summary>
    public void RefreshSkills()
    {
        if (!Done)
            return;
        for (var i = 0; i < m_skillButtons.Count; i++)
        {
            m_skillButtons[i].skill = Player.Instance.FindSkillByUIPosMaxLv(i);
        }
    }

    /// <summary>
    /// Refreshes the player-dependent parts: HP icon, energy callbacks to the hero-card masks,
    /// skills and buffs. Assigning the callbacks replaces any earlier ones.
    /// </summary>
    public void Refresh()
    {
        if (!Done)
            return;
        m_hpBar.hpIcon.spriteName = Player.Instance.playerInfo.data.icon;
        m_hpBar.hpIcon.fillAmount = 1f;
        m_hpBar.hpIconBg.spriteName = Player.Instance.playerInfo.data.icon;
        Player.Instance.OnGreenSpiritEnergyAdd = heroCardsView.hero1.FillMask;
        Player.Instance.OnBlueSpiritEnergyAdd = heroCardsView.hero2.FillMask;
        Player.Instance.OnRedSpiritEnergyAdd = heroCardsView.hero3.FillMask;
        RefreshSkills();
        RefreshBuffs();
    }

    /// <summary>
    /// Reward for an in-game shop purchase. It shows the reward window, then charges the price over
    /// 100 from item 1 and grants the item, except for entries whose first gift has base_id 12.
    /// Closing the reward window closes the purchase dialog and casts the skill.
    /// </summary>
    public void RewardForPurchase(ConfigPurchaseData data)
    {
        SingletonWindow<RewardWindow>.Instance.Open(RewardDef.Purchas, null, ConfigMultilingualDataMgr.Get(89).value, string.Empty);
        ConfigPurchaseData purchase_data = ConfigPurchaseDataMgr.GetInGameShopItemData(m_purchaseDlg.itemId);

        if (purchase_data.GetGiftItems() != null && purchase_data.GetGiftItems()[0].base_id == 12) // 看视频获得道具
        {
        }
        else
        {
            GameData.SetItemNum(1, GameData.GetItemNum(1) - purchase_data.price / 100);
            GameData.TaskAddSpendDiamond(purchase_data.price / 100);
            GameData.AddItem(purchase_data.GetFirstItemId(), purchase_data.GetFirstItemNum());
        }
        RefreshSkills();

        SingletonWindow<RewardWindow>.Instance.AddCloseHandle(delegate ()
        {
            if (m_purchaseDlg.opened)
            {
                m_purchaseDlg.Close();
                SingletonWindow<HUDWindow>.Instance.GuideClickSkill();
            }
        });
    }

    /// <summary>
    /// Successful revive purchase. A bundle with gift items grants every item, then spends the
    /// 20-diamond revive cost. Purchase 40060315 without gift items restores the time scale and
    /// stamps the purchase time. Play resumes in every case.
    /// </summary>
    public void ReviveForPurchase(ConfigPurchaseData data)
    {
        int diaCost = diamondReviveCost;

        List<ConfigPurchaseData.GiftData> gift_items = ConfigPurchaseDataMgr.CurPurchaseData.GetGiftItems();
        if (gift_items != null)
        {
            for (int i = 0; i < gift_items.Count; i++)
            {
                GameData.AddItem(gift_items[i].base_id, gift_items[i].num);
                ConfigItemData itemData = ConfigItemDataMgr.Get(gift_items[i].base_id);
                if (itemData != null)
                {
                    PluginRequest.Instance.GetItem(gift_items[i].base_id.ToString(), itemData.name, gift_items[i].num, "充值获得");
                }
            }
            GameData.diamond -= diaCost;
            GameData.TaskAddSpendDiamond(diaCost);
            PluginRequest.Instance.ConsumeItem("1", "钻石", diaCost, "游戏中复活");
        }
        else if (data.id == 40060315)
        {
            Time.timeScale = 1;
            // This per-device key is read back by ReviveDialog.IsShowPurchaseTimestamp.
            PlayerPrefs.SetInt(string.Format("purchase_timestamp_{0}", SystemInfo.deviceUniqueIdentifier), Utils.UnixNowTicksInSecond());
            PlayerPrefs.Save();
        }

        Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().ReviveContinuePlay();
    }

    /// <summary>
    /// A failed purchase resumes the revive countdown from where it paused.
    /// </summary>
    public void PurchaseForReviveFail()
    {
        Logger.Debug("PurchaseForReviveFail");
        m_reviveDlg.RefreshReviveCountTime();
    }

    /// <summary>
    /// Refused while the player is changing to a hero or playing the revive animation.
    /// </summary>
    void SetPause()
    {
        if(!Player.Instance.isChangingToHero && Player.Instance.IsPlayingAnim("Base Layer.revive") == false)
        {
            Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().Pause(true, true);
            m_pauseDlg.Open();
            PluginRequest.Instance.OnGamePause();
        }
    }

    /// <summary>
    /// Simulates a tap on the skill button, then lets the guide window advance.
    /// </summary>
    public void GuideClickSkill()
    {
        if (!Done)
            return;
        if (m_skillButtons.Count <= 0)
            return;

        m_skillButtons[0].OnClick();

        if (SingletonWindow<GuideWindow>.Instance != null)
        {
            SingletonWindow<GuideWindow>.Instance.GuidePlayWithClose();
        }
    }

    /// <summary>
    /// Either way, the time scale goes back to 1.
    /// </summary>
    public void OpenReviveDialog(bool open = true)
    {
        if (!Done)
            return;
        if (open)
        {
            m_reviveDlg.Open();
        }
        else
        {
            m_reviveDlg.Close();
        }
        Time.timeScale = 1;
    }

    /// <summary>
    /// The handle is shared: calling again before the fade reaches full cover replaces the callback
    /// the running fade will invoke.
    /// </summary>
    public void StartTransition(Utils.VoidHandle handle)
    {
        if (!Done)
            return;
        m_transition.handle = handle;
        m_transition.Open();
    }

    public void StartTransition2(Utils.VoidHandle handle)
    {
        if (!Done)
            return;
        m_transition.handle = handle;
        m_transition.Open2();
    }

    /// <summary>
    /// False until the window has finished starting.
    /// </summary>
    public bool isTransition
    {
        get
        {
            if (!Done)
                return false;
            return m_transition.opened;
        }
    }

    public int diamondReviveCost
    {
        get
        {
            return m_reviveDlg.GetDiamondReviveCost();
        }
    }

    public void OpenControlButton(bool open = true)
    {
        if (!Done)
            return;
        Find("Panel_BottomRight/Buttons/btn_skill").SetActive(open);
    }

    /// <summary>
    /// Locking hides the skill buttons rather than disabling them.
    /// </summary>
    public void SetLockedButtons(bool locked)
    {
        if (!Done)
            return;
        for (var i = 0; i < m_skillButtons.Count; i++)
        {
            m_skillButtons[i].show = !locked;
        }
    }

    /// <summary>
    /// On app pause, opens the pause dialog. It skips this when the HUD is missing, not done or not
    /// open, when a ready or revive dialog is up, or when time is already stopped.
    /// </summary>
    public static void OnApplicationPause(bool pause)
    {
        if (SingletonWindow<HUDWindow>.Instance == null || !SingletonWindow<HUDWindow>.Instance.Done ||
            !SingletonWindow<HUDWindow>.Instance.IsOpened)
            return;

        if (pause)
        {
            if(!SingletonWindow<HUDWindow>.Instance.m_readyDlg.opened &&
                !SingletonWindow<HUDWindow>.Instance.m_reviveDlg.opened && Time.timeScale != 0f)
                SingletonWindow<HUDWindow>.Instance.SetPause();
        }
    }

    /// <summary>
    /// Waits 2 scaled seconds, hides the JunShi sprite and restores audioVolumeFactor to 1.
    /// </summary>
    IEnumerator DisplayJunShiSp()
    {
        yield return new WaitForSeconds(2f);
        sp_junshi.SetActive(false);
        IsShowJunShiSp = false;
        AudioManager.Instance.audioVolumeFactor = 1.0f;
    }

    bool IsShowJunShiSp = false;
    public void ShowJunShiSp()
    {
        if (!Done && IsShowJunShiSp)
            return;
        // The sprite shows only when audio is enabled, but the hide timer runs regardless.
        sp_junshi.SetActive(AudioManager.AudioEnable);
        IsShowJunShiSp = true;
        StartCoroutine(DisplayJunShiSp());
    }

    public void ShowCombo(int combo, int baseAddScore, bool rage)
    {
        if (!Done)
            return;
        m_comboText.ShowCombo(combo, baseAddScore, rage);
    }

    public void ShowUnCombo(int score)
    {
        if (!Done)
            return;
        m_uncomboText.ShowCombo(score);
    }

    /// <summary>
    /// Percent score bonus: the level score of king skill 2, plus both buff fractions × 100, so a
    /// fraction of 0.1 adds 10.
    /// </summary>
    void RefleshScoreAdd()
    {
        ConfigKingSkillData kingskillData = ConfigKingSkillDataMgr.Get(2, GameData.kingData.king_skill2_lv);
        if (kingskillData != null)
        {
            scoreAdd = kingskillData.score;
        }

        scoreAdd += KupaoData.Instance.buffParms.extraScoreAdd * 100;
        scoreAdd += KupaoData.Instance.buffParms.settlementScoreAdd * 100;
    }

    #region 任务提示
    /// <summary>
    /// taskDatas[i] is true once slot i is complete or empty; finishTaskDatas queues the slots
    /// still to announce.
    /// </summary>
    List<bool> taskDatas;
    List<int> finishTaskDatas = new List<int>();
    /// <summary>
    /// A missing task counts as done, so it is never announced.
    /// </summary>
    void RefleshTaskDatas(int index)
    {
        TaskItemData taskData = null;
        if (GameData.GetTaskNum() > index)
        {
            taskData = GameData.GetTask(index);
        }
        else
        {
            taskData = null;
        }
        if (taskData != null)
        {
            taskDatas[index] = taskData.num >= taskData.max;
        }
        else
        {
            taskDatas[index] = true;
        }
    }

    /// <summary>
    /// Marks tasks whose temporary progress has reached max, queues their index and tries to show a
    /// tip.
    /// </summary>
    void ComputeTaskDatas()
    {
        for (int i = 0; i < taskDatas.Count; i++)
        {
            if (taskDatas[i]) continue;
            TaskItemData taskData = GameData.GetTask(i);
            if (taskData != null && taskData.GetTemporaryNum() >= taskData.max)
            {
                taskDatas[i] = true;
                finishTaskDatas.Add(i);
                RefleshTaskTip();
            }
        }
    }

    void TaskTipTweenStart()
    {
        Utils.Find(m_taskTip, "mask").SetActive(false);
        Utils.Find(m_taskTip, "flag").SetActive(true);
        var tweenPositions = m_taskTip.GetComponents<TweenPosition>();
        tweenPositions[1].ResetToBeginning();
        tweenPositions[1].enabled = true;
    }

    void TaskTipTweenEnd()
    {
        isTaskTipMoving = false;
        RefleshTaskTip();
    }

    /// <summary>
    /// Shows one queued completion at a time; the tween chain calls back here for the next one.
    /// </summary>
    void RefleshTaskTip()
    {
        if (isTaskTipMoving == true) return;
        if (finishTaskDatas.Count <= 0) return;
        isTaskTipMoving = true;

        int index = finishTaskDatas[0];
        finishTaskDatas.RemoveAt(0);
        TaskItemData taskData = GameData.GetTask(index);

        m_taskTip.SetActive(true);
        var tweenPositions = m_taskTip.GetComponents<TweenPosition>();
        tweenPositions[0].ResetToBeginning();
        tweenPositions[0].enabled = true;

        Utils.Find<UILabel>(m_taskTip, "desc").text = ConfigDailyQuestDataMgr.Get(taskData.id).desc;
        Utils.Find<UISlider>(m_taskTip, "Slider/Sprite").value = 1;
        Utils.Find<UILabel>(m_taskTip, "Slider/num").text = string.Format("{0}/{1}", taskData.max, taskData.max);
        Utils.Find(m_taskTip, "flag").SetActive(false);
        Utils.Find(m_taskTip, "mask").SetActive(true);
        Utils.Find<UISprite>(m_taskTip, "sprite").spriteName = ConfigItemDataMgr.Get(ConfigDailyQuestDataMgr.Get(taskData.id).reward_baseid).icon;
        Utils.Find<UILabel>(m_taskTip, "sprite/num").text = "" + ConfigDailyQuestDataMgr.Get(taskData.id).reward_num;
    }
    #endregion

    #region QTE
    /// <summary>
    /// Max means no direction and stops the arrow effect. Rotations are Right 0, Up 90, Left 180
    /// and Down −90 degrees.
    /// </summary>
    public void ShowQTE(QTE.Types type)
    {
        //当前是中间状态
        if (type == QTE.Types.Max)
        {
            Utils.PlayEffect(m_QTEArrow, false);
        }
        else//方向
        {
            float rota = 0f;
            switch (type)
            {
                case QTE.Types.Up:
                    rota = 90f;
                    break;
                case QTE.Types.Down:
                    rota = -90f;
                    break;
                case QTE.Types.Left:
                    rota = 180f;
                    break;
                case QTE.Types.Right:
                    rota = 0f;
                    break;
                default:
                    break;
            }
            m_QTEArrow.transform.localRotation = Quaternion.Euler(0, 0, rota);

            Utils.PlayEffect(m_QTEArrow, true);
        }
    }

    /// <summary>
    /// Same mapping for the result marker; any other value keeps 0.
    /// </summary>
    public void ShowQTEStatus(QTE.Types type, bool status)
    {
        float rota = 0f;
        switch (type)
        {
            case QTE.Types.Up:
                rota = 90f;
                break;
            case QTE.Types.Down:
                rota = -90f;
                break;
            case QTE.Types.Left:
                rota = 180f;
                break;
            case QTE.Types.Right:
                rota = 0f;
                break;
            default:
                break;
        }
        if (status)
        {
            m_QTEOk.transform.localRotation = Quaternion.Euler(0, 0, rota);
            Utils.PlayEffect(m_QTEOk, true);
        }
        else
        {
            m_QTEError.transform.localRotation = Quaternion.Euler(0, 0, rota);
            Utils.PlayEffect(m_QTEError, true);
        }
    }
    #endregion

    #region Boss

    /// <summary>
    /// In task mode, the quest stars hide while the boss bar shows.
    /// </summary>
    public void OpenBossBloodDialog()
    {
        SingletonWindow<HUDWindow>.Instance.m_bossBloodDlg.Open();
        if (Module<KupaoModeMgr>.Instance.taskMode)
        {
            m_questStatus.show = false;
        }
    }

    public void CloseBossBloodDialog()
    {
        SingletonWindow<HUDWindow>.Instance.m_bossBloodDlg.Close();
        
        if (Module<KupaoModeMgr>.Instance.taskMode)
        {
            m_questStatus.show = true;
        }
    }
    #endregion

    /// <summary>
    /// Activation opens the HP bar, shows the level goal in task mode, hides pause during the
    /// newbie guide and recomputes the score bonus.
    /// </summary>
    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            m_hpBar.Open();
            if (Module<KupaoModeMgr>.Instance.taskMode)
            {
                var taskMode = Module<KupaoModeMgr>.Instance.To<KupaoModeTask>();
                string desc = taskMode.dungeonData.GetDescription(taskMode.numStars);
                ShowLevelTip("关卡目标：" + desc, taskMode.dungeonData.icon_1);
            }
            else if(Module<KupaoModeMgr>.Instance.infiniteMode)
            {
                m_level_tip.SetActive(false);
            }

            btn_pause.SetActive(!GuideWindow.HasNewbieGuide);
            RefleshScoreAdd();
        }
        else
        {
            m_hpBar.Close();
        }
    }

    /// <summary>
    /// Hidden again after 1.6 scaled seconds.
    /// </summary>
    public void ShowLevelTip(string text, string icon)
    {
        m_level_tip.SetActive(true);
        m_first_level_tip.text = text;
        m_level_tip_icon.GetComponent<UISprite>().spriteName = icon;
        StartCoroutine(DisShowLevelTips());
    }

    private IEnumerator DisShowLevelTips()
    {
        yield return new WaitForSeconds(1.6f);
        if (m_level_tip != null)
        {
            m_level_tip.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Automatic purchase after the timer; it proceeds only while a message box is still open,
    /// buying CurPurchaseData.
    /// </summary>
    public void ClickRevive()
    {
        if (SingletonWindow<MessageBox>.Instance != null && SingletonWindow<MessageBox>.Instance.IsOpened)
        {
            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Revive;
            PluginRequest.Instance.Purchase(ConfigPurchaseDataMgr.CurPurchaseData);
        }
    }

    /// <summary>
    /// Same as ClickRevive, for the skill-item offer.
    /// </summary>
    public void ClickBuySkill()
    {
        Logger.Debug("ClickBuySkill");
        if (SingletonWindow<MessageBox>.Instance != null && SingletonWindow<MessageBox>.Instance.IsOpened)
        {
            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuySkill;
            PluginRequest.Instance.Purchase(ConfigPurchaseDataMgr.CurPurchaseData);
        }
    }
    #endregion
}
