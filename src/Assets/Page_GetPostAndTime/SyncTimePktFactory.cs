/*
 * Builds a SyncTimePktAck from the reply JSON, reading the "time" field as an Int32 into
 * timestamp.
 */
using CodeTitans.JSon;


public class SyncTimePktFactory : HttpPacketFactory
{
    public override HttpPacketBase Create(IJSonObject json)
    {
        return new SyncTimePktAck()
        {
            timestamp = json["time"].Int32Value
        };
    }

    public override string GetPacketAction()
    {
        return "base/currentTime";
    }
}
