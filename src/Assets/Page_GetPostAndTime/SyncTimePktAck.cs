/*
 * Reply packet that carries the server timestamp for base/currentTime.
 */
using CodeTitans.JSon;

public class SyncTimePktAck : HttpPacketBase
{
    public int timestamp;
    public SyncTimePktAck()
    {
        action_ = "base/currentTime";
    }
}
