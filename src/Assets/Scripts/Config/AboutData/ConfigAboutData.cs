/*
 * One about-table row, looked up by its platform string in ConfigAboutDataMgr.GetAboutData.
 */
using UnityEngine;

public class ConfigAboutData : ConfigBase
{
    public int id;
    public string platform;
    public int Xspacing;
    public int Yspacing;
    public string content;
    public int initY;
}
