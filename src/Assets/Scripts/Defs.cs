/*
 * Shared definitions with no behavior of their own: camera names and their draw order, enums for
 * the account, gender, report and task categories passed to analytics, string keys for the saved
 * player tables, game-state and scene names, daily-quest objective codes and server status codes.
 * None of these types hold state. Other code reads them by value. Changing a string literal
 * changes the key, scene or camera that is addressed, while renaming a constant only breaks
 * callers at compile time.
 */
using UnityEngine;

/// <summary>
/// Three-way outcome that keeps an interrupted attempt apart from a plain failure.
/// </summary>
public enum BuyResult
{
    Success,
    Fail,
    Interrupt
}


/// <summary>
/// Each string names one camera object, and the nested enum gives its depth.
/// </summary>
public static class CameraDef
{
    public const string Camera_Skybox = "Camera_Skybox";
    public const string Camera_Model = "Camera_Model";
    public const string Camera_UI_Inner = "Camera_UI_Inner";
    public const string Camera_Model_Mid = "Camera_Model_Mid";
    public const string Camera_UI = "Camera_UI";
    public const string Camera_OverlayUI = "Camera_OverlayUI";
    /// <summary>
    /// Values rise from Skybox (-5) to OverlayUI (1). Under Unity's camera depth rule, a camera
    /// with a higher depth draws after, and so over, one with a lower depth. Model2 is the one
    /// member with no name constant above.
    /// </summary>
    public enum CameraDepth
    {
        Skybox = -5,


        Model = -4,
        Model2 = -3,

        UI_Inner = -2,
        Model_Mid = -1,

        UI = 0,
        OverlayUI = 1,
    }
}

/// <summary>
/// Members are numbered in order from 0, so DC_ND91 is 5 and DC_Type10 is 15. Inserting a member
/// shifts every later value.
/// </summary>
public enum DCAccountType
{
    DC_Anonymous = 0, //匿名账户类型
    DC_Registered, //注册账户类型
    DC_SianWeibo, //新浪微博账户类型
    DC_QQ, //Tencent QQ账户类型
    DC_TencentWeibo, //腾讯微博账户类型
    DC_ND91, //91账户类型
    DC_Type1, //自定义账户类型1
    DC_Type2, //自定义账户类型2
    DC_Type3, //自定义账户类型3
    DC_Type4, //自定义账户类型4
    DC_Type5, //自定义账户类型5
    DC_Type6, //自定义账户类型6
    DC_Type7, //自定义账户类型7
    DC_Type8, //自定义账户类型8
    DC_Type9, //自定义账户类型9
    DC_Type10, //自定义账户类型10
}

/// <summary>
/// Values are explicit, and 0 stands for a gender that was never supplied.
/// </summary>
public enum DCGender
{
    DC_UNKNOWN = 0, //性别为未知, 即没有传入性别.
    DC_MALE = 1, //性别为男 
    DC_FEMALE = 2, //性别为女
}

/// <summary>
/// There is no member with value 0, so an unset field of this type, default(DCReportMode), matches
/// neither mode.
/// </summary>
public enum DCReportMode
{
    DC_DEFAULT = 1, // 数据上报模式: 启动时上报
    DC_AFTER_LOGIN = 2, //数据上报模式: 登录后上报。 
}

/// <summary>
/// Numbering starts at 1, so DC_Daily is 4. The daily task window reports new tasks with DC_Daily.
/// </summary>
public enum DCTaskType
{
    DC_GuideLine = 1,  //引导性任务
    DC_MainLine,  //主线任务
    DC_BranchLine, //支线任务
    DC_Daily, //日常任务
    DC_Activity, //活动任务
    DC_Other, //其他任务类型
}

/// <summary>
/// Each string is the key for one saved player table named in the summary above it. Most keys
/// follow "Player_" plus the table name plus "Flag". kPlayerBoxDataFlag has no underscore after
/// "Player", and kPlayerBufferDatasFlag's text says HeroBuffer. Keep the literals exactly as they
/// are, because any data stored under a key is only found again by that exact text.
/// </summary>
public static class DataKeyDef
{
    /// <summary>
    /// PlayerSignDayDatas表
    /// </summary>
    public const string kPlayerSignDayFlag = "Player_SignDayFlag";

    /// <summary>
    /// PlayerItemDatas表
    /// </summary>
    public const string kPlayerItemDatasFlag = "Player_ItemDatasFlag";

    /// <summary>
    /// PlayerPropStrengthenDatas表
    /// </summary>
    public const string kPlayerPropStrengthenDatasFlag = "Player_PropStrengthenDatasFlag";

    /// <summary>
    /// PlayerResultData表
    /// </summary>
    public const string kPlayerResultDataFlag = "Player_ResultDataFlag";

    /// <summary>
    /// PlayerDatas表
    /// </summary>
    public const string kPlayerPlayerDatasFlag = "Player_PlayerDatasFlag";

    /// <summary>
    /// PlayerTaskData表
    /// </summary>
    public const string kPlayerTaskDataFlag = "Player_TaskDataFlag";

    /// <summary>
    /// PlayerTaskSubData表
    /// </summary>
    public const string kPlayerTaskSubDatasFlag = "Player_TaskSubDatasFlag";

    /// <summary>
    /// PlayerDungeonData表
    /// </summary>
    public const string kPlayerDungeonDataFlag = "Player_DungeonDataFlag";

    /// <summary>
    /// PlayerDungeonSubData表
    /// </summary>
    public const string kPlayerDungeonSubDatasFlag = "Player_DungeonSubDatasFlag";

    /// <summary>
    /// PlayerMainFlag表
    /// </summary>
    public const string kPlayerMainDataFlag = "Player_MainDataFlag";

    /// <summary>
    /// PlayerPurchaseData表
    /// </summary>
    public const string kPlayerPurchaseDataFlag = "Player_PurchaseDataFlag";

    /// <summary>
    /// PlayerShopData表
    /// </summary>
    public const string kPlayerShopDataFlag = "Player_ShopDataFlag";

    /// <summary>
    /// PlayerRankData表
    /// </summary>
    public const string kPlayerRankDataFlag = "Player_RankDataFlag";

    /// <summary>
    /// PlayerGiftBagData表
    /// </summary>
    public const string kPlayerGiftBagDataFlag = "Player_GiftBagDataFlag";

    /// <summary>
    /// PlayerGuideData表
    /// </summary>
    public const string kPlayerGuideDataFlag = "Player_GuideDataFlag";

    /// <summary>
    /// PlayerDungeonRewardData表
    /// </summary>
    public const string kPlayerDungeonRewardDataFlag = "Player_DungeonRewardDataFlag";

    /// <summary>
    /// PlayerKingData表
    /// </summary>
    public const string kPlayerKingDataFlag = "Player_KingDataFlag";

    /// <summary>
    /// PlayerCounsellorData表
    /// </summary>
    public const string kPlayerCounsellorDatasFlag = "Player_CounsellorDatasFlag";

    /// <summary>
    /// PlayerBoxData 宝箱数据表
    /// </summary>
    public const string kPlayerBoxDataFlag = "PlayerBoxDatasFlag";

    /// <summary>
    /// PlayerPlotData表
    /// </summary>
    public const string kPlayerPlotDatasFlag = "Player_PlotDatasFlag";

    /// <summary>
    /// Unlike its neighbours, this key has no summary, and its string differs from the constant's
    /// name.
    /// </summary>
    public const string kPlayerBufferDatasFlag = "Player_HeroBufferDatasFlag";

    
}

/// <summary>
/// None is declared last, so its value is 3. The default value of this type is FadeIn, not None.
/// </summary>
public enum FadeStatus
{
    FadeIn,
    FadeWaiting,
    FadeOut,
    None
}

/// <summary>
/// Callback with no arguments and no result.
/// </summary>
public delegate void FunctionPointer();

/// <summary>
/// Each value is "GameState_" followed by a name. Login, Main, Kupao and Task match the SceneDef
/// entries of the same name.
/// </summary>
public static class GameStateDef
{
    public const string Login = "GameState_Login";
    public const string Main = "GameState_Main";
    public const string Kupao = "GameState_Kupao";
    public const string Task = "GameState_Task";
}

/// <summary>
/// One method that maps an HttpSession to the HttpDispatch that serves it.
/// </summary>
public interface IHttpDispatchFactory
{
    HttpDispatch Create(HttpSession session);
}

/// <summary>
/// Codes run without gaps from 101 to 111. They are set explicitly, so reordering members does not
/// change the number tied to each objective.
/// </summary>
public enum ObjectiveTypes
{
    Fly_distance = 101,                                     //飞行距离
    Score = 102,                                            //获取分数
    Pickup_item = 103,                                      //拾取金币
    Kill_monster = 104,                                     //杀死怪物
    Kill_x_monster = 105,                                   //杀死某种类型怪物
    Hp_higher_pass = 106,                                   //残血通关
    Not_change_body_pass = 107,                             //无变身车通关
    Not_change_x_body_pass = 108,                           //不变某种车通关
    Be_attck_time = 109,                                    //角色被攻击次数
    Complete_in_time = 110,                                 //在规定时间内完成关卡
    Beat_boss_time = 111,                                   //击败boss时的剩余时间
}

/// <summary>
/// Callback that receives any number of arguments packed into one object array.
/// </summary>
public delegate void ParameterizedFunctionPointer(params object[] paramiters);

/// <summary>
/// Scene names in lower case. Start and Test have no GameStateDef counterpart.
/// </summary>
public static class SceneDef
{
    public const string Start = "start";
    public const string Login = "login";
    public const string Main = "main";
    public const string Kupao = "kupao";
    public const string Task = "task";
    public const string Test = "test";
}

/// <summary>
/// Values 101 to 103 describe a ranking position and 104 to 105 a rename result. The same numbers
/// mean something else in ObjectiveTypes, so the type of a code matters when comparing.
/// </summary>
public static class StatusCodeDef
{
    public const int OnRankingTop = 101;           /// 在排行榜上,并且排第一		
    public const int OnRanking = 102;              /// 在排行榜上,没有第一			
    public const int NotOnRanking = 103;           /// 不在排行榜			
    public const int ModifyNameSucceed = 104;      /// 修改成功			
    public const int MOdifyNameFailed = 105;       /// 修改失败			
}
