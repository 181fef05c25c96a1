/*
 * Holds one default gift-popup config row and checks whether the current hour falls in its
 * configured windows for the purchase popup and the main-window button. It uses the server clock
 * when that is synchronized and the device clock otherwise.
 */
using System;
using UnityEngine;

public class ConfigGiftDefaultData : ConfigBase
{
    public int id;
    public int bundle_id;
    public int platformId;
    public int valid;
    public int priority;
    public int[] location_id;
    public int[] location_args;
    public int[] popup_freq;
    public string open_time;
    public int[] open_lv;
    public string anniu_time;
    public int times;


    public ConfigGiftDefaultData()
    {
    }

    //检查是否满足出礼包弹窗的条件，返回true时满足
    public bool IsShowBuy()
    {
        DateTime dt;
        if (Singleton<Clock>.Instance.IsTimeSynchronized())
        {
            dt = Singleton<Clock>.Instance.GetTime((int)Singleton<Clock>.Instance.seconds);
        }
        else
        {
            dt = System.DateTime.Now;
        }
        // open_time lists half-open hour ranges separated by ';', each written as start,end. For
        // example "5,7;12,14" matches hours 5, 6, 12 and 13. The first matching range returns
        // true.
        string[] tmps = open_time.Split(';');//5,7;12,14
        bool ret = false;
        for (int i = 0; i < tmps.Length; i++)
        {
            string[] tmp = tmps[i].Split(',');
            int startTime = int.Parse(tmp[0]);
            int endTime = int.Parse(tmp[1]);
            Logger.Debug("startTime = " + startTime + " endTime = " + endTime + "  dt.Hour = " + dt.Hour);
            if (dt.Hour >= startTime && dt.Hour < endTime)
            {
                ret = true; 
                break;
            }
        }

        return ret;
    }

    //检查是否满足显示主界面按钮的条件，返回true时满足
    public bool IsShowAnniu()
    {
        DateTime dt;
        if (Singleton<Clock>.Instance.IsTimeSynchronized())
        {
            dt = Singleton<Clock>.Instance.GetTime((int)Singleton<Clock>.Instance.seconds);
        }
        else
        {
            dt = System.DateTime.Now;
        }
        // A single start,end range with the end excluded, so "7,21" accepts hours 7 through 20.
        string[] tmps = anniu_time.Split(',');//7,21
        
        int startTime = int.Parse(tmps[0]);
        int endTime = int.Parse(tmps[1]);
        if (dt.Hour >= startTime && dt.Hour < endTime)
        {
            return true;
        }

        return false;
    }

}
