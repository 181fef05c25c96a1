/// <summary>
/// Handles the server's current-time reply. It closes the busy window, sets the game clock from the
/// returned timestamp, and then opens the sign-in gift window unless the month card window is
/// already open.
/// </summary>
public class SyncTimeHandle : HttpHandleBase
{
    public override bool Excute(HttpPacketBase packet)
    {
        BusyWindow.Instance.Close();
        SyncTimePktAck ack = packet as SyncTimePktAck;
        // The busy window is closed even on failure, and any nonzero error code stops here.
        if (ack.error_code != 0)
            return false;
        Singleton<Clock>.Instance.SetGameTime(ack.timestamp);

        if (SingletonWindow<MonthCardWindow>.Instance != null && SingletonWindow<MonthCardWindow>.Instance.IsOpened)
        {
            return true;
        }

        SingletonWindow<NewSignGiftWindow>.Instance.Open();

        return true;

    }

    public override string GetAction()
    {
        return "base/currentTime";
    }
}
