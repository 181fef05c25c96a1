/*
 * Handles a name change over HTTP. ModifyNamePktReq builds the query for the "modifyname?" action,
 * ModifyNamePktFactory turns the JSON reply into a ModifyNamePktAck, and ModifyNameHandle closes
 * the busy window and refreshes SetNameWindow when the change succeeded.
 */
using UnityEngine;
using CodeTitans.JSon;

public class ModifyNamePktReq : HttpPacketBase
{
    public string id;
    public string name;
    public int image_id;
    public ModifyNamePktReq()
    {
        action_ = "modifyname?";
    }

    public override string GetRequire()
    {
        // The values are joined exactly as given, so id "12", name "Ann" and image_id 5 give
        // "id=12&name=Ann&image_id=5".
        return "id=" + id + "&name=" + name + "&image_id=" + image_id;
    }
}

public class ModifyNamePktAck : HttpPacketBase
{
    public bool is_modify_succeed = false;

    public ModifyNamePktAck()
    {
        action_ = "modifyname?";
    }
}

public class ModifyNamePktFactory : HttpPacketFactory
{
    public ModifyNamePktFactory()
    {

    }

    public override HttpPacketBase Create(IJSonObject json)
    {
        // Success means status_code equals StatusCodeDef.ModifyNameSucceed; any other code gives
        // false.
        return new ModifyNamePktAck
        {
            is_modify_succeed = json["status_code"].Int32Value == StatusCodeDef.ModifyNameSucceed

        };
    }

    public override string GetPacketAction()
    {
        return "modifyname?";
    }
}

public class ModifyNameHandle : HttpHandleBase
{
    public ModifyNameHandle()
    {
    }

    public override bool Excute(HttpPacketBase packet)
    {
        // Closed before the error check, so the busy window goes away on failure as well.
        BusyWindow.Instance.Close();
        var res = packet as ModifyNamePktAck;
        if (res.error_code != 0)
        {
            return false;
        }
        if (res.is_modify_succeed)
        {
            SingletonWindow<SetNameWindow>.Instance.RefreshNewName();
        }

        return true;
    }


    public override string GetAction()
    {
        return "modifyname?";
    }
}
