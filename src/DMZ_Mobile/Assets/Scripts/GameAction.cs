/*
 * Works as a global event hub. Each public static delegate stands for one kind of game-data or UI
 * change and starts as null, meaning no subscribers. Because the fields are public, any code can
 * add handlers with +=, replace them all with =, or invoke them. The four Call helpers check for
 * null before invoking, so firing an event with no subscribers does nothing. The other delegates
 * have no helper, so code that invokes them must do its own null check.
 */
using UnityEngine;
using System;

public static class GameAction
{
    /**
     * 道具改变事件
     */
    public static Action<int, int> itemChangeAction = null;

    /**
     * 武将改变事件
     */
    public static Action<int, int> playerChangeAction = null;

    /**
     * 武将切换事件
     */
    public static Action<int> switchPlayerAction = null;

    /**
     * 副本数据改变事件 
     */
    public static Action dungeonChangeAction = null;

    /**
     * 体力改变事件
     */
    public static Action<int, int> tiliChangeAction = null;

    /**
     * 积分倍数改变事件
     */
    public static Action scoringMultipleChangeAction = null;

    /**
     * 任务改变事件
     */
    public static Action taskChangeAction = null;

    public static Action taskComputeAction = null;

    /**
     * 礼包改变事件
     */
    public static Action giftBagChangeAction = null;

    /// <summary>
    /// This event is raised through CallMainMenuSubWindowBtnClickAction.
    /// </summary>
    public static Action mainMenuSubWindowBtnClickAction = null;
    /**
     * 君主改变事件
     */
    public static Action kingChangeAction = null;
    /**
     * 经验池改变事件
     */
    public static Action expPoolChangeAction = null;
    /**
     * 军师改变事件
     */
    public static Action counsellorChangeAction = null;

    /// <summary>
    /// Invoking a null delegate throws NullReferenceException, so the check lets the event fire
    /// safely when nothing is subscribed.
    /// </summary>
    public static void CallMainMenuSubWindowBtnClickAction()
    {
        if (GameAction.mainMenuSubWindowBtnClickAction != null)
        {
            GameAction.mainMenuSubWindowBtnClickAction();
        }
    }

    public static void CallKingChangeAction()
    {
        if (GameAction.kingChangeAction != null)
        {
            GameAction.kingChangeAction();
        }
    }

    public static void CallExpPoolChangeAction()
    {
        if (GameAction.expPoolChangeAction != null)
        {
            GameAction.expPoolChangeAction();
        }
    }
    public static void CallCounsellorChangeAction()
    {
        if (GameAction.counsellorChangeAction != null)
        {
            GameAction.counsellorChangeAction();
        }
    }
}
