/*
 * Reuses the whole running-state flow of GameState_Kupao. It changes only the mode object created
 * (KupaoModeTask), the scene loaded ("task") and the window list, which swaps KupaoResultWindow
 * for LevelResultWindow.
 */
using UnityEngine;

public class GameState_Task : GameState_Kupao
{
    public GameState_Task() { }

    public override string Name()
    { return "GameState_Task"; }
    public override bool IsState(string name)
    { return "GameState_Task" == name; }

    protected override IKupaoMode Alloc()
    {
        return new KupaoModeTask();
    }

    protected override string sceneName
    {
        get { return "task"; }
    }

    protected override void AddWindowList()
    {
        window_list_.Add("HUDWindow");
        window_list_.Add("LevelResultWindow");
        window_list_.Add("PurchaseWindow");
        window_list_.Add("ShopWindow");
        window_list_.Add("StrengthenWindow");
    }

}
