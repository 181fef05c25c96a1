/*
 * Runs a step-by-step tutorial overlay. The static CurrentNewbieGuideId selects a ConfigGuideData
 * step. A step is shown either when a window passes its name to DoGuide or DoGuiGuide, or when
 * DoFlyingGuide is handed a step directly. OnActive(true) picks a handler from guiGuide and
 * trigger_type, and that handler shows the shield, the background and the nested Cursor and gives
 * them a callback. When the player taps the cursor, taps the background or swipes, the callback
 * saves record_id2, moves the current id to next_id, then either schedules the next flying step or
 * closes, and finally invokes trigger_func by reflection on the trigger window. State is shared
 * through static fields (current id and step, data, guiGuide, isActive) and through mPointGo, the
 * mask prefab instance that both the window and Cursor create and destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GuideWindow : SingletonWindow<GuideWindow> {
    /// <summary>
    /// Invoked by onBackgroundClick. showBackground(true, ...) replaces it, showBackground(false)
    /// leaves it in place, and the flying background handler sets it to null after running.
    /// </summary>
    public System.Action onBackgroundClickEvent;

    /// <summary>
    /// Assigned only through the CurrentNewbieGuideId setter, which keeps _curGuideData in step
    /// with this id.
    /// </summary>
    private static int _currNewbieGuideId;
    private static ConfigGuideData _curGuideData;

    /// <summary>
    /// Set by a successful DoGuiGuide and cleared by _Close, but only when _Close gets past its
    /// Instance and Done check.
    /// </summary>
    private static bool _isGuiding = false;

    /// <summary>
    /// Compared with data.condition. DoGuiGuide gates on DungeonTrigger and PlayerLevel, and
    /// Cursor.OnPress skips the click sound when condition is 1.
    /// </summary>
    private enum GuideConditionType {
        None = 0, //无条件
        DistanceTrigger = 1, //距离触发引导
        DungeonTrigger = 2, //关卡触发引导
        PlayerLevel = 3, //人物等级触发引导
    }

    public GuideWindow()
        : base(WindowDef.LayerType.Full) {
    }

    public event Utils.VoidHandle OnGuideFlyComplete;

    public override string Bundle {
        get { return "GuideWindow"; }
    }

    public override void Open() {
        // DoGuide reads isActive, so no window can start a new step while the overlay is open.
        isActive = true;
        base.Open();
    }

    public override void Close() {
        isActive = false;
        base.Close();
    }

    protected override void OnStart() {
        base.OnStart();
        _cursor = new Cursor(Find("Center/Cursor"));
        _background = Find("Center/Background");
        _shieldObj = Find("Center/ShieldClick");
        _guideFxGo = Find("Center/Cursor/guide_effect001/ParticleSystem");
        _center = Find("Center");

        Register("Center/Background").onClick = onBackgroundClick;
    }

    protected override void OnDestroy() {
        base.OnDestroy();
    }

    public static void Init() {
        // A saved guide_id of 0 starts at the first configured step; any other value resumes the
        // saved step. The resumed step is then checked once against its skip rule, which may move
        // the id to next_id or to 0.
        CurrentNewbieGuideId = GameData.guideData.guide_id == 0
            ? ConfigGuideDataMgr.GetFirstGuide().id
            : GameData.guideData.guide_id;
        Logger.Debug("GameData.guideData.guide_id:{0}", GameData.guideData.guide_id);
        var guideData = _curGuideData;
        if (guideData != null) {
            CheckJumpOver(guideData);
        }
    }

    public static int CurrentNewbieGuideId {
        get { return _currNewbieGuideId; }
        // Every assignment reloads _curGuideData from config, so assigning the same id again still
        // refreshes the cached step.
        set {
            _currNewbieGuideId = value;
            _curGuideData = ConfigGuideDataMgr.Get(_currNewbieGuideId);
        }
    }

    public static bool IsTheFirstGuide() {
        return CurrentNewbieGuideId == ConfigGuideDataMgr.GetFirstGuide().id;
    }

    /// <summary>
    /// 是否在新手引导中
    /// </summary>
    public static bool HasNewbieGuide {
        get {
            // Guiding lasts while the current id is below the ceiling. For example, with a ceiling
            // of 3000, id 2990 is still guiding and 3000 is not.
            var guideMaxId = ConfigGuideDataMgr.NewbieGuideCeilId;
            return CurrentNewbieGuideId < guideMaxId;
        }
    }

    /// <summary>
    /// 是否第1章引导
    /// </summary>
    public static bool HasDungeon1Guide {
        get {
            // Chapter tests are plain id ranges: below 1085 here, 1100 to 1140 inclusive, [2000,
            // 2120) and [2130, 9999). Ids between them, such as 1090 or 2125, match no chapter.
            Logger.Debug("HasDungeon1Guide == " + (_currNewbieGuideId < 1085));
            return _currNewbieGuideId < 1085;
        }
    }

    /// <summary>
    /// 是否第2章引导
    /// </summary>
    public static bool HasDungeon2Guide {
        get {
            Logger.Debug("HasDungeon2Guide == " + (_currNewbieGuideId >= 1100 && _currNewbieGuideId <= 1140));
            return _currNewbieGuideId >= 1100 && _currNewbieGuideId <= 1140;
        }
    }

    /// <summary>
    /// 是否第3章引导
    /// </summary>
    public static bool HasDungeon3Guide {
        get {
            Logger.Debug("HasDungeon3Guide == " + (_currNewbieGuideId >= 2000 && _currNewbieGuideId < 2120));
            return _currNewbieGuideId >= 2000 && _currNewbieGuideId < 2120;
        }
    }

    /// <summary>
    /// 是否第4章引导
    /// </summary>
    public static bool HasDungeon4Guide {
        get {
            Logger.Debug("HasDungeon4Guide == " + (_currNewbieGuideId >= 2130 && _currNewbieGuideId < 9999));
            return _currNewbieGuideId >= 2130 && _currNewbieGuideId < 9999;
        }
    }

    public static bool IsFlyingGuide {
        get { return _curGuideData != null && _curGuideData.type == 1; }
    }

    public static bool CanPlayerMove {
        get {
            // Only a loaded step with player_can_move equal to 0 blocks movement; no current step
            // means movement is allowed.
            return _curGuideData == null || _curGuideData != null && _curGuideData.player_can_move != 0;
        }
    }

    /// <summary>
    /// Skip rules by ignore_type: 1 a nonzero player level, 2 at least ignore_count of item
    /// ignore_id, 3 dungeon ignore_id missing or with dung_st1 &lt;= 0, 4 player level at least
    /// ignore_count, 5 fewer than ignore_count items; any other type does not skip. Example: type 5
    /// with ignore_count 3 and 2 items held skips.
    /// </summary>
    private static bool CheckJumpOver(ConfigGuideData data) {
        var jumped = false;
        switch (data.ignore_type) {
            //玩家级数
            case 1:
                jumped = GameData.GetPlayerLevel(data.ignore_id) > 0;
                break;
            //物品
            case 2:
                jumped = GameData.GetItemNum(data.ignore_id) >= data.ignore_count;
                break;
            //章节
            case 3:
                var subData = GameData.GetDungeonData(data.ignore_id);
                jumped = (subData == null || subData.dung_st1 <= 0);
                break;
            //玩家等级达到某个值
            case 4:
                jumped = GameData.GetPlayerLevel(data.ignore_id) >= data.ignore_count;
                break;
            //物品不足
            case 5:
                jumped = GameData.GetItemNum(data.ignore_id) < data.ignore_count;
                break;
        }

        if (jumped) {
            var targetId = 0;
            // A skip moves both the saved and the current id to next_id. They become 0 instead
            // when this step's record_id is the first guide's id or next_id is not positive.
            if (data.record_id != ConfigGuideDataMgr.GetFirstGuide().id && data.next_id > 0) {
                targetId = data.next_id;
            }

            GameData.guideData.guide_id = targetId;
            CurrentNewbieGuideId = targetId;
            return true;
        }

        return false;
    }

    private static void _Close() {
        // While there is no instance or Instance.Done is false, this returns without clearing
        // _isGuiding.
        if (Instance == null || !Instance.Done) {
            return;
        }

        _isGuiding = false;
        Instance.Close();
    }

    /// <summary>
    /// 当前引导类型
    /// </summary>
    /// <returns>true:普通引导; false:飞人引导</returns>
    public static bool IsGuiding() {
        // Returns the flag that DoGuiGuide sets on success and _Close clears; DoFlyingGuide does
        // not change it.
        return _isGuiding;
    }

    /// <summary>
    /// 普通引导
    /// </summary>
    /// <returns>true:引导成功; false:引导失败</returns>
    public static bool DoGuiGuide(string window) {
        // Fails once guiding is over. Also fails when the current step belongs to another window,
        // and then an open overlay is closed.
        if (!HasNewbieGuide) {
            return false;
        }

        data = _curGuideData;
        if (data == null || data.trigger_wnd != window) {
            _Close();
            return false;
        }

        // DungeonTrigger runs the step only when dungeon cond_value[0] has stars and the dungeon
        // at its next_id has none. PlayerLevel needs GetPlayerLevel(cond_value[0]) to equal
        // cond_value[1]. A failed gate restores the current id from the saved guide_id and closes.
        switch (data.condition) {
            case (int) GuideConditionType.DungeonTrigger:
                //过了此章不再触发
                var curPassDung = GameData.GetDungeonTotalStar(data.cond_value[0]);
                var nextDung = ConfigDungeonDataMgr.Get(data.cond_value[0]).next_id;
                var nextPassDung = GameData.GetDungeonTotalStar(nextDung);
                if (curPassDung <= 0 || nextPassDung > 0) {
                    CurrentNewbieGuideId = GameData.guideData.guide_id;
                    _Close();
                    return false;
                }

                break;
            case (int) GuideConditionType.PlayerLevel:
                if (GameData.GetPlayerLevel(data.cond_value[0]) != data.cond_value[1]) {
                    CurrentNewbieGuideId = GameData.guideData.guide_id;
                    _Close();
                    return false;
                }

                break;
        }

        // A skip has already moved CurrentNewbieGuideId on, so the recursion re-runs every check
        // for the new step. It stops at a step that is not skipped, a step for another window, or
        // the end of guiding.
        if (CheckJumpOver(data)) {
            return DoGuiGuide(window);
        }

        _isGuiding = true;

        // guiGuide routes OnActive to the window-guide handlers. record_id is saved right after
        // opening, so progress is stored as soon as the step shows.
        guiGuide = true;
        Instance.Open();
        GameData.guideData.guide_id = data.record_id;
        return true;
    }

    protected override void OnActive(bool active) {
        // Window guides handle trigger types 1 and 2. Flying guides handle 1 to 7, with 3 to 6
        // sharing the swipe handler. For any other type no handler runs.
        if (active && data != null) {
            if (guiGuide) {
                //普通引导
                switch (data.trigger_type) {
                    case 1: //点击按钮触发
                        Instance.doGuiGuide_TriggerType_Cursor(data, data.trigger_wnd);
                        break;
                    case 2: //点击全屏触发
                        Instance.doGuiGuide_TriggerType_Background(data, data.trigger_wnd);
                        break;
                }
            } else {
                //飞人引导
                switch (data.trigger_type) {
                    case 1: //点击按钮触发
                        doFlyingGuide_TriggerType_Cursor(data);
                        break;
                    case 2: //点击全屏触发
                        doFlyingGuide_TriggerType_Background(data);
                        break;
                    case 3: //向左滑动切出引导
                    case 4: //向右滑动切出引导
                    case 5: //向上滑动切出引导
                    case 6:
                        doFlyingGuide_TriggerType_Direction(data);
                        break;
                    case 7: //点击全屏触发,弹出新手面板
                        doFlyingGuide_TriggerType_BackgroundAndShowMsgBox(data);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Shows a given step instead of looking it up from the current id. It saves record_id, stores
    /// the step in data and clears guiGuide.
    /// </summary>
    public void DoFlyingGuide(ConfigGuideData data) {
        GameData.guideData.guide_id = data.record_id;

        GuideWindow.data = data;
        guiGuide = false;
        if (!Instance.IsOpened) {
            Instance.Open();
        } else {
            // The window is already open, so OnActive is called directly to dispatch the new step.
            OnActive(true);
        }
    }

    /// <summary>
    /// 点击按钮触发
    /// </summary>
    private void doGuiGuide_TriggerType_Cursor(ConfigGuideData data, string window) {
        // showBackground(true) with no event clears onBackgroundClickEvent, so only a cursor press
        // can advance this step.
        setShieldActive(true);
        showBackground(true);
        hasPressed = false;

        // The cursor calls this with true on press and, through PressRelease, with false at the
        // end of that frame.
        Action<bool> action = press => {
            if (press) {
                // hasPressed ties the release to a handled press, so a false call without a
                // preceding true does not chain to the next step.
                hasPressed = true;

                Instance.setShieldActive(false);
                Instance.showBackground(false);
                Instance.setCursorActive();

                GameData.guideData.guide_id = data.record_id2;
                CurrentNewbieGuideId = data.next_id;
                Logger.Debug("next step id:" + CurrentNewbieGuideId);
                // For type 1 steps with a positive delay, the next step is shown later by
                // DoDelayGuide instead of closing. The delay is in milliseconds: 1500 becomes 1.5
                // seconds.
                if (data.type == 1 && data.next_step_delay_time > 0) {
                    StartCoroutine(DoDelayGuide(data.next_step_delay_time * 1f / 1000));
                } else {
                    _Close();
                }

                // trigger_func runs by reflection as a parameterless instance method on the window
                // found by name, so window must be both the WindowManager key and a type name
                // Type.GetType resolves. It runs after the overlay has been closed or rescheduled.
                var wnd = Singleton<WindowManager>.Instance.Find(window);
                if (!Utils.IsNullOrWhiteSpace(data.trigger_func)) {
                    Type.GetType(window).InvokeMember(
                        data.trigger_func,
                        System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public |
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                        null, wnd, null);
                }
            }
            //手指抬起
            else if (hasPressed) {
                // At this point CurrentNewbieGuideId already holds next_id, so DoGuiGuide below
                // tries the following step for the same window.
                hasPressed = false;

                //引导暂停
                if (data.pause != 1) {
                    //继续下一步
                    DoGuiGuide(window);
                }
            }
        };

        // trigger_type 1 makes the cursor treat this action as its press handler.
        setCursorActive(data, action);

        showGuideFx(true);
    }
    
    /// <summary>
    /// 点击背景触发
    /// </summary>
    private void doGuiGuide_TriggerType_Background(ConfigGuideData data, string window) {
        setShieldActive(true);
        // setCursorActive(data) re-enables the cursor collider, so EnableClick(false) must come
        // after it for taps to reach only the background.
        setCursorActive(data);
        showGuideFx(false);
        _cursor.EnableClick(false); //禁掉手指点击

        Action action = () => {
            // The collider is re-enabled before the cursor is hidden, so the next step's cursor
            // starts clickable.
            _cursor.EnableClick(true);
            Instance.setShieldActive(false);
            Instance.showBackground(false);
            setCursorActive();


            GameData.guideData.guide_id = data.record_id2;
            CurrentNewbieGuideId = data.next_id;
            Logger.Debug("nest step id:{0}", CurrentNewbieGuideId);
            if (data.type == 1 && data.next_step_delay_time > 0) {
                StartCoroutine(DoDelayGuide(data.next_step_delay_time * 1f / 1000));
            } else {
                _Close();
            }

            var wnd = Singleton<WindowManager>.Instance.Find(window);
            if (!Utils.IsNullOrWhiteSpace(data.trigger_func)) {
                Type.GetType(window).InvokeMember(
                    data.trigger_func,
                    System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                    null, wnd, null);

                // The guide effect comes back only when a trigger function was invoked.
                showGuideFx(true);
            }
        };

        showBackground(true, action);
    }

    /// <summary>
    /// 点击全屏触发,弹出新手面板
    /// </summary>
    private void doFlyingGuide_TriggerType_BackgroundAndShowMsgBox(ConfigGuideData data) {
        // mPointGo is cleared before the async mask load. The background tap checks it for trigger
        // type 7 and is ignored until the prefab is instantiated under _center.
        mPointGo = null;
        if (!Utils.IsNullOrWhiteSpace(data.mask)) {
            Singleton<AssetMgr>.Instance.LoadUI(data.mask, prefab => {
                if (data.type == 1) {
                    // Type 1 steps pause KupaoMode once the mask is ready; GuidePlay resumes it.
                    Module<KupaoModeMgr>.Instance.KupaoMode.Pause(true, true);
                }

                mPointGo = Utils.Instantiate(prefab, _center.transform);
                mPointGo.transform.localPosition = Vector3.zero;
            });
        }

        // The Msg label stays hidden because the shared background handler calls setCursorActive
        // with no step, which never reaches the conversation code.
        var lab = Find<UILabel>("Center/Msg");
        lab.gameObject.SetActive(false);

        doFlyingGuide_TriggerType_Background(data);
    }

    /// <summary>
    /// 点击按钮触发
    /// </summary>
    private void doFlyingGuide_TriggerType_Cursor(ConfigGuideData data) {
        // The background gets no event, so only a cursor press advances. The false call from
        // PressRelease falls through this action.
        showBackground(true);

        Action<bool> action = press => {
            //手指按下
            if (press) {
                //界面都没加载出来，不给点击
                if (mPointGo == null) {
                    return;
                }

                setCursorActive();
                showBackground(false);
            
                GameData.guideData.guide_id = data.record_id2;
                CurrentNewbieGuideId = data.next_id;
                Logger.Debug("next step id:" + CurrentNewbieGuideId);

                // The shield is dropped before choosing between a delayed next step and closing.
                Instance.setShieldActive(false);
                if (data.type == 1 && data.next_step_delay_time > 0) {
                    StartCoroutine(DoDelayGuide(data.next_step_delay_time * 1f / 1000));
                } else {
                    _Close();
                }

                //点击按钮触发后调用func
                var wnd = Singleton<WindowManager>.Instance.Find(data.trigger_wnd);
                if (!Utils.IsNullOrWhiteSpace(data.trigger_func)) {
                    Type.GetType(data.trigger_wnd).InvokeMember(
                        data.trigger_func,
                        System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public |
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                        null, wnd, null);
                }
            }
        };

        setCursorActive(data, action);
    }

    /// <summary>
    /// 点击全屏触发
    /// </summary>
    private void doFlyingGuide_TriggerType_Background(ConfigGuideData data) {
        // Hides the cursor, so only a background tap can advance this step.
        setCursorActive();
        Action action = () => {
            if (data.trigger_type == 7 && mPointGo == null) {
                return;
            }
            
            showBackground(false);
        
            GameData.guideData.guide_id = data.record_id2;
            CurrentNewbieGuideId = data.next_id;
            Logger.Debug("next step id:" + CurrentNewbieGuideId);

            Instance.setShieldActive(false);
            if (data.type == 1 && data.next_step_delay_time > 0) {
                StartCoroutine(DoDelayGuide(data.next_step_delay_time * 1f / 1000));
            } else {
                _Close();
            }

            //点击背景触发后调用func
            var wnd = Singleton<WindowManager>.Instance.Find(data.trigger_wnd);
            if (!Utils.IsNullOrWhiteSpace(data.trigger_func)) {
                Type.GetType(data.trigger_wnd).InvokeMember(
                    data.trigger_func,
                    System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                    null, wnd, null);
            }

            // Cleared after running, so a second background tap does nothing until a handler sets
            // a new event.
            onBackgroundClickEvent = null;
        };

        showBackground(true, action);
    }

    /// <summary>
    /// 左右移动边缘引导,包括向左滑动切出引导, 向右滑动切出引导,向上滑动切出引导
    /// </summary>
    private void doFlyingGuide_TriggerType_Direction(ConfigGuideData data) {
        showBackground(true);

        // Mapped as the cursor's drag action, so it is called with true only from Cursor.OnDragEnd
        // when the swipe matches trigger_type.
        Action<bool> action = press => {
            //手指按下
            if (press) {
                setCursorActive();
                showBackground(false);

                GameData.guideData.guide_id = data.record_id2;
                CurrentNewbieGuideId = data.next_id;
                Logger.Debug("next step id:" + CurrentNewbieGuideId);

                Instance.setShieldActive(false);
                if (data.type == 1 && data.next_step_delay_time > 0) {
                    StartCoroutine(DoDelayGuide(data.next_step_delay_time * 1f / 1000));
                } else {
                    _Close();
                }

                //向左滑动切出引导
                if (data.trigger_type == 3) {
                    Player.Instance.Left();
                }
                //向右滑动切出引导
                else if (data.trigger_type == 4) {
                    Player.Instance.Right();
                }
                //向上
                else if (data.trigger_type == 5) {
                    Player.Instance.Jump();
                }
                //向下
                else if (data.trigger_type == 6) {
                    Player.Instance.Roll();
                }
            }

            //向左或向右, 向上滑动触发后调用func
            var wnd = Singleton<WindowManager>.Instance.Find(data.trigger_wnd);
            if (!Utils.IsNullOrWhiteSpace(data.trigger_func)) {
                Type.GetType(data.trigger_wnd).InvokeMember(
                    data.trigger_func,
                    System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance,
                    null, wnd, null);
            }
        };

        setCursorActive(data, action);
    }
    
    private IEnumerator DoDelayGuide(float delay) {
        // WaitForSeconds counts scaled time.
        yield return new WaitForSeconds(delay);

        // _curGuideData is now the step after the completed one, because the handler already
        // advanced the id.
        DoFlyingGuide(_curGuideData);
        yield break;
    }

    private void onBackgroundClick(GameObject go) {
        if (onBackgroundClickEvent != null) {
            onBackgroundClickEvent();
        }
    }

    private void showGuideFx(bool show) {
        if (_guideFxGo != null) {
            _guideFxGo.SetActive(show);
        }
    }

    public void setShieldActive(bool active) {
        _shieldObj.SetActive(active);
    }

    /// <summary>
    /// Only showing the background replaces the click event; hiding it keeps the previous event.
    /// </summary>
    private void showBackground(bool show, System.Action clickEvent = null) {
        _background.SetActive(show);
        if (show) {
            onBackgroundClickEvent = clickEvent;
        }
    }

    private void setCursorActive(ConfigGuideData config = null, System.Action<bool> clickAction = null) {
        // A null config hides the cursor and disables its collider; a step shows and routes it.
        _cursor.SetActive(config, clickAction);
    }

    public static void CheckPauseQuit() {
        if (CurrentNewbieGuideId != GameData.guideData.guide_id) {
            // Handlers save record_id2 but move the current id to next_id. This puts the current
            // id back to the saved one whenever the two differ.
            CurrentNewbieGuideId = GameData.guideData.guide_id;
        }
    }

    public static void CheckSavePassDungeon() {
    }

    public void GuidePlayWithClose() {
        GuidePlay();
        _Close();
    }


    public void GuidePlay() {
        // Undoes a step's pause: hides the shield, resumes KupaoMode and destroys any mask
        // instance.
        setShieldActive(false);
        Module<KupaoModeMgr>.Instance.KupaoMode.Play();
        if (Instance.mPointGo != null) {
            UnityEngine.Object.Destroy(Instance.mPointGo);
        }
    }

    public static void DoGuide(string window) {
        // Starts a step only while guiding and while the overlay is not already open.
        if (HasNewbieGuide && !isActive) {
            DoGuiGuide(window);
        }
    }

    public static bool IsGuidingFirstDungeon() {
        // All three must hold: the map shows dungeon 1001001, it has no stars yet, and the current
        // step is 1085.
        if (MapWindow.curDungeonId == 1001001 && GameData.GetDungeonTotalStar(1001001) <= 0 &&
            CurrentNewbieGuideId == 1085) {
            return true;
        } else {
            return false;
        }
    }

    public static bool CheckIsSkillGuide() {
        // When the current step's trigger_func is GuideClickSkill, this fakes a press on the
        // cursor, which runs the press action installed by the last SetActive, then returns true.
        if (HasNewbieGuide && _curGuideData != null && _curGuideData.trigger_func.Equals("GuideClickSkill")) {
            var window = GuideWindow.Instance;

            if (window._cursor != null) {
                window._cursor.OnPress(null, true);
            }

            return true;
        }

        return false;
    }

    /* 引导大灰底上的手指点击区域 */
    public class Cursor {
        /// <summary>
        /// Animator state names that SetActive plays for trigger types 1 and 3 to 6.
        /// </summary>
        public static readonly string Click = "Base Layer.guide_effect_click";
        public static readonly string Left = "Base Layer.guide_effect_left";
        public static readonly string Right = "Base Layer.guide_effect_right";
        public static readonly string Up = "Base Layer.guide_effect_up";
        public static readonly string Down = "Base Layer.guide_effect_down";

        public Cursor(GameObject go) {
            mGo = go;
            // Presses are heard on the cursor root and drags on its Bg child; the cursor starts
            // hidden until SetActive receives a step.
            UIEventListener.Get(mGo).onPress += OnPress;
            UIEventListener.Get(mGo.transform.Find("Bg").gameObject).onDragStart = OnDragStart;
            UIEventListener.Get(mGo.transform.Find("Bg").gameObject).onDragEnd = OnDragEnd;
            direction = mGo.transform.Find("Direction").gameObject;
            left = mGo.transform.Find("Direction/left").gameObject;
            right = mGo.transform.Find("Direction/right").gameObject;
            up = mGo.transform.Find("Direction/up").gameObject;
            down = mGo.transform.Find("Direction/down").gameObject;
            animator = mGo.transform.Find("UI_guide_effect001/guide_effect002").gameObject.GetComponent<Animator>();
            mGo.SetActive(false);
        }

        public bool IsActive {
            get { return mGo.activeSelf; }
        }

        public void EnableClick(bool enable) {
            mGo.GetComponent<Collider>().enabled = enable;
        }

        public void Close() {
            mGo.SetActive(false);
        }

        private IEnumerator ModifyCursorPos(string cursorPath) {
            // The starting value differs from any real target position, so the first poll always
            // schedules a second one.
            var pos = new Vector3(999f, 999f, 999f);
            var upgrade = true;
            while (upgrade) {
                yield return new WaitForSeconds(0.033f);
                
                var tempPos = Utils.Find(cursorPath);
                // Every 0.033 s the cursor snaps to the object at cursorPath, until two reads
                // match. For example, a target still tweening keeps the loop going and a resting
                // one stops it. A hidden cursor or a missing target ends the loop and moves the
                // cursor to the origin.
                if (mGo != null && mGo.activeSelf && tempPos != null) {
                    mGo.transform.position = tempPos.transform.position;
                    upgrade = tempPos.transform.position != pos;
                    pos = tempPos.transform.position;
                } else {
                    upgrade = false;
                    mGo.transform.position = Vector3.zero;
                }
            }
        }

        public void SetActive(ConfigGuideData config = null, System.Action<bool> clickAction = null) {
            if (config == null) {
                mGo.GetComponent<Collider>().enabled = false;
                mGo.SetActive(false);
            } else {
                mGo.GetComponent<Collider>().enabled = true;
                mGo.SetActive(true);
                mConfig = config;
                // Type 1 routes the callback to presses; every other type routes it to drags, so
                // only one path can fire.
                if (config.trigger_type == 1) {
                    mPressAction = clickAction;
                    mDragAction = null;
                } else {
                    mPressAction = null;
                    mDragAction = clickAction;
                }

                // The cursor starts on the target, or at the origin when the path finds nothing,
                // then keeps following the target.
                var target = Utils.Find(config.cursor);
                if (target != null) {
                    mGo.transform.position = target.transform.position;
                } else {
                    mGo.transform.position = Vector3.zero;
                }


                Framework.Instance.StartCoroutine(ModifyCursorPos(config.cursor));

                // The previous mask instance is destroyed and the reference cleared, so readers of
                // mPointGo see null until the new prefab's load callback runs.
                if (SingletonWindow<GuideWindow>.Instance.mPointGo != null) {
                    UnityEngine.Object.Destroy(SingletonWindow<GuideWindow>.Instance.mPointGo);
                }

                SingletonWindow<GuideWindow>.Instance.mPointGo = null;
                if (!Utils.IsNullOrWhiteSpace(config.mask)) {
                    Singleton<AssetMgr>.Instance.LoadUI(config.mask, prefab => {
                        // A type 1 step pauses KupaoMode after its mask loads, or immediately when
                        // it has no mask.
                        if (config.type == 1) {
                            Module<KupaoModeMgr>.Instance.KupaoMode.Pause(true, true);
                        }

                        SingletonWindow<GuideWindow>.Instance.mPointGo =
                            Utils.Instantiate(prefab, mGo.transform);
                        SingletonWindow<GuideWindow>.Instance.mPointGo.transform.localPosition = Vector3.zero;
                    });
                } else if (config.type == 1) {
                    Module<KupaoModeMgr>.Instance.KupaoMode.Pause(true, true);
                }

                // Type 1 shows the particle tap effect; type 2 hides every visual, leaving a bare
                // target; types 3 to 6 show one arrow, the Bg drag area and the matching
                // animation.
                switch (config.trigger_type) {
                    case 1:
                        direction.SetActive(false);
                        mGo.transform.Find("Bg").gameObject.SetActive(false);
                        mGo.transform.Find("UI_guide_effect001/Particle System").gameObject.SetActive(true);
                        mGo.transform.Find("UI_guide_effect001").GetChild(1).gameObject.SetActive(true);
                        if (animator.gameObject.activeSelf) {
                            animator.Play(Click, 0, 0);
                        }

                        break;
                    case 2:
                        direction.SetActive(false);
                        mGo.transform.Find("Bg").gameObject.SetActive(false);
                        mGo.transform.Find("UI_guide_effect001/Particle System").gameObject.SetActive(false);
                        mGo.transform.Find("UI_guide_effect001").GetChild(1).gameObject.SetActive(false);
                        break;
                    //向左
                    case 3:
                        direction.SetActive(true);
                        left.SetActive(true);
                        right.SetActive(false);
                        up.SetActive(false);
                        down.SetActive(false);
                        if (animator.gameObject.activeSelf) {
                            animator.Play(Left, 0, 0);
                        }

                        mGo.transform.Find("Bg").gameObject.SetActive(true);
                        mGo.transform.Find("UI_guide_effect001/Particle System").gameObject.SetActive(false);
                        mGo.transform.Find("UI_guide_effect001").GetChild(1).gameObject.SetActive(true);
                        break;
                    //向右
                    case 4:
                        direction.SetActive(true);
                        left.SetActive(false);
                        right.SetActive(true);
                        up.SetActive(false);
                        down.SetActive(false);
                        if (animator.gameObject.activeSelf) {
                            animator.Play(Right, 0, 0);
                        }

                        mGo.transform.Find("Bg").gameObject.SetActive(true);
                        mGo.transform.Find("UI_guide_effect001/Particle System").gameObject.SetActive(false);
                        mGo.transform.Find("UI_guide_effect001").GetChild(1).gameObject.SetActive(true);
                        break;
                    //向上
                    case 5:
                        direction.SetActive(true);
                        left.SetActive(false);
                        right.SetActive(false);
                        up.SetActive(true);
                        down.SetActive(false);
                        if (animator.gameObject.activeSelf) {
                            animator.Play(Up, 0, 0);
                        }

                        mGo.transform.Find("Bg").gameObject.SetActive(true);
                        mGo.transform.Find("UI_guide_effect001/Particle System").gameObject.SetActive(false);
                        mGo.transform.Find("UI_guide_effect001").GetChild(1).gameObject.SetActive(true);
                        break;
                    //向下
                    case 6:
                        direction.SetActive(true);
                        left.SetActive(false);
                        right.SetActive(false);
                        up.SetActive(false);
                        down.SetActive(true);
                        if (animator.gameObject.activeSelf) {
                            animator.Play(Down, 0, 0);
                        }

                        mGo.transform.Find("Bg").gameObject.SetActive(true);
                        mGo.transform.Find("UI_guide_effect001/Particle System").gameObject.SetActive(false);
                        mGo.transform.Find("UI_guide_effect001").GetChild(1).gameObject.SetActive(true);
                        break;
                }

                UILabel conversation = mGo.transform.parent.Find("Msg").GetComponent<UILabel>();
                // The Msg label is hidden first, so a step without conversation text shows none.
                conversation.gameObject.SetActive(false);
                Transform spriteTransform = mGo.transform.parent.Find("Msg/Sprite");
                if (!Utils.IsNullOrWhiteSpace(config.conversation)) {
                    // Converts a literal backslash-n in the config text into a real line break.
                    var text = config.conversation.Replace("\\n", "\n");
                    conversation.gameObject.SetActive(true);
                    conversation.gameObject.transform.localPosition = new Vector3(
                        config.msg_tr[0],
                        config.msg_tr[1], 0);
                    conversation.text = text;

                    // msg_tr[2] sets the pointer sprite. 1 keeps it upright, -1 mirrors it around
                    // Y, and -2 moves it to y 17.18 and flips it. Other values leave the sprite as
                    // the previous step set it.
                    var dir = (int) config.msg_tr[2];

                    //往右
                    if (dir == 1) {
                        spriteTransform.localPosition = new Vector3(0, -11.54f, 0);
                        spriteTransform.localRotation = Quaternion.Euler(Vector3.zero);
                    }
                    //往左
                    else if (dir == -1) {
                        spriteTransform.localPosition = new Vector3(0, -11.54f, 0);
                        spriteTransform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    }
                    //往上
                    else if (dir == -2) {
                        spriteTransform.localPosition = new Vector3(0, 17.18f, 0);
                        spriteTransform.localRotation = Quaternion.Euler(new Vector3(180, 180, 0));
                    }
                }
            }
        }

        public void OnPress(GameObject go, bool press) {
            if (press) {
                // No click sound for condition 1 steps.
                if (mConfig.condition != 1) {
                    AudioManager.PlayBtnClickSnd();
                }

                // A press always removes the mask instance, before the step's action runs.
                if (SingletonWindow<GuideWindow>.Instance.mPointGo != null) {
                    UnityEngine.Object.Destroy(SingletonWindow<GuideWindow>.Instance.mPointGo);
                }

                if (mPressAction != null) {
                    mPressAction(press);
                    // Release events are ignored. The release is synthesized one frame later, so
                    // the action always gets true, then false.
                    Framework.Instance.StartCoroutine(PressRelease());
                }
            }
        }

        private IEnumerator PressRelease() {
            yield return new WaitForEndOfFrame();
            mPressAction(false);
        }

        private void OnDragStart(GameObject go) {
            _dragStartPos = Input.mousePosition;
        }

        /// <summary>
        /// A swipe counts when one axis strictly dominates and moves more than 10 pixels. Example:
        /// dx -40, dy 10 is horizontal, so a type 3 step fires. Equal magnitudes fire nothing.
        /// </summary>
        private void OnDragEnd(GameObject go) {
            float detaX = Input.mousePosition.x - _dragStartPos.x;
            float detaY = Input.mousePosition.y - _dragStartPos.y;
            if (Mathf.Abs(detaX) > Mathf.Abs(detaY) * 1 && Mathf.Abs(detaX) > 10) {
                if (mDragAction != null) {
                    //向左
                    if (mConfig.trigger_type == 3 && detaX < 0) {
                        mDragAction(true);
                    }
                    //向右
                    else if (mConfig.trigger_type == 4 && detaX > 0) {
                        mDragAction(true);
                    }
                }
            }
            else if (Mathf.Abs(detaY) > Mathf.Abs(detaX) * 1 && Mathf.Abs(detaY) > 10) {
                if (mDragAction != null) {
                    //向上
                    if (mConfig.trigger_type == 5 && detaY > 0) {
                        mDragAction(true);
                    } else if (mConfig.trigger_type == 6 && detaY < 0) {
                        mDragAction(true);
                    }
                }
            }
        }

        /// <summary>
        /// mConfig is the last step given to SetActive and is read by OnPress and OnDragEnd.
        /// </summary>
        private GameObject mGo;
        private System.Action<bool> mPressAction;
        private System.Action<bool> mDragAction;
        private ConfigGuideData mConfig;

        private GameObject direction;
        private GameObject left;
        private GameObject right;
        private GameObject up;
        private GameObject down;
        private Animator animator;
        private Vector3 _dragStartPos;
    }

    private Cursor _cursor;

    private GameObject _guideFxGo;

    private GameObject _shieldObj;

    private GameObject _background;

    /// <summary>
    /// True between a handled press and its release in doGuiGuide_TriggerType_Cursor.
    /// </summary>
    private bool hasPressed = false;

    /// <summary>
    /// Instance of the current step's mask prefab. Cursor.SetActive, the message-box handler,
    /// OnPress and GuidePlay all replace or destroy it.
    /// </summary>
    private GameObject mPointGo;

    /// <summary>
    /// True for steps started by DoGuiGuide, false for DoFlyingGuide steps; OnActive branches on
    /// it.
    /// </summary>
    private static bool guiGuide = true;

    public static bool isActive;

    /// <summary>
    /// The step being shown. It stays set after a click advances CurrentNewbieGuideId to the next
    /// step.
    /// </summary>
    private static ConfigGuideData data;

    private GameObject _center;
}
