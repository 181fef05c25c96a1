/*
 * Request packet for base/currentTime. It adds nothing to the base request body.
 */
using CodeTitans.JSon;

public class SyncTimePktReq : HttpPacketBase
{
    public SyncTimePktReq()
    {

        action_ = "base/currentTime";
    }

    public override string GetRequire()
    {
        return base.GetRequire();
    }
}
