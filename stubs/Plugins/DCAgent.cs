// Stand-in for DataEye's analytics agent (DCAgent): nothing is sent, calls are logged.
using UnityEngine;

public class DCAgent
{
    static DCAgent s_instance;

    public static DCAgent getInstance() => s_instance ?? (s_instance = new DCAgent());

    public void initWithAppIdAndChannelId(string appId, string channelId)
    {
        Debug.Log("DCAgent init: app " + appId + ", channel " + channelId);
    }
}
